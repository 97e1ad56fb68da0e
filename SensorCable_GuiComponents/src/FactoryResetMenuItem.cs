/*
 * Offers a factory reset of the connected device and then reconnects to it with the defaults the
 * reset leaves behind. The entry is enabled on DeviceConnected and disabled on
 * DeviceWillDisconnect. On click it asks for confirmation, announces the disconnect, sends the
 * reset and rebuilds the connection settings with baudrate 115200 and address 0. It then
 * reconnects and, on success, announces ConnectionOpened and DeviceConnected.
 */
using Melmevan.SHDLC;
using Melmevan.SHDLC.SensorCable;
using System;
using System.Windows.Forms;

namespace SensorCable_GuiComponents
{
    public class FactoryResetMenuItem : SensorCableMenuItem
    {

        // ---------------------------------------------------------------------
		// Constructor
        // 
        public FactoryResetMenuItem(AppEventNotifier aAppEventNotifier, DeviceConnector aConnector)
            : base(aAppEventNotifier, aConnector, "Factory Reset", "Resets all settings to factory\ndefaults (delivery state)", Properties.Resources.IconFactoryReset)
        { 
        }


		// ---------------------------------------------------------------------
		// Public functions
        //
        public override void AppEventHandler(AppEventNotifier.AppEventType aEventReason)
        {
            try
            {
                switch (aEventReason)
                {
                    case AppEventNotifier.AppEventType.DeviceConnected:
                        Enabled = true;
                        break;
                    case AppEventNotifier.AppEventType.DeviceWillDisconnect:
                        Enabled = false;
                        break;
                    default:
                        throw new Exception(GetType().Name + ".AppEventHandler: there is not case for the enum '" + aEventReason.ToString() + "'.");
                    case AppEventNotifier.AppEventType.ApplicationWillClose:
                    case AppEventNotifier.AppEventType.ConnectionOpened:
                    case AppEventNotifier.AppEventType.ConnectionWillClose:
                    case AppEventNotifier.AppEventType.TabPageEntersFocus:
                    case AppEventNotifier.AppEventType.TabPageLeavesFocus:
                    case AppEventNotifier.AppEventType.DeviceSettingsChanged:
                        // no code necessary
                        break;
                }
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK);
            }
        }
		// ---------------------------------------------------------------------
		// Protected functions
        //
        protected override void ClickEventHandler(object sender, EventArgs e)
        {
            try
            {
                // Nothing happens unless the user presses OK; Cancel or closing the dialog leaves
                // the device and the connection untouched.
                if (MessageBox.Show("Warning:\nThe Factory Reset will reset all modifications since delivery.\nThe device will be set to baudrate 115200 and address 0.\n\nDo you want to continue?", 
                                    "Factory Reset", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
                {
                    // Announcing the disconnect first lets every listening item disable itself.
                    // DoEvents then processes pending UI messages, so the change is painted before
                    // the device call and the sleep below.
                    _AppEventNotifier.SendEvent(AppEventNotifier.AppEventType.DeviceWillDisconnect);
                    Application.DoEvents();

                    _Connector.Device.FactoryReset();

                    // Waits half a second on the UI thread after the reset command before the
                    // connection is rebuilt.
                    System.Threading.Thread.Sleep(500);

                    // The current settings are reused and only baudrate and address are
                    // overwritten, to match the values the warning dialog states.
                    ConnectionSettings connectionSettings = _Connector.GetCurrentConnectionSettings();
                    connectionSettings.Baudrate = 115200;
                    connectionSettings.DeviceAddress = 0;

                    _Connector.Disconnect();
                    try
                    {
                        _Connector.Connect(connectionSettings, false);
                        _AppEventNotifier.SendEvent(AppEventNotifier.AppEventType.ConnectionOpened);
                        _AppEventNotifier.SendEvent(AppEventNotifier.AppEventType.DeviceConnected);
                        Application.DoEvents();
                    }
                    catch (Exception ex)
                    {
                        // If reconnecting fails, the connection is closed again and no
                        // DeviceConnected is sent, so items disabled above stay disabled.
                        _Connector.Disconnect();
                        MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK);
                    }
                }                
            }
            catch (Exception ex)
            {                
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK);
                // An error before reconnection may leave items disabled by the earlier
                // DeviceWillDisconnect. If the connector still reports a connection,
                // DeviceConnected is sent again to re-enable them.
                if (_Connector.Connected) _AppEventNotifier.SendEvent(AppEventNotifier.AppEventType.DeviceConnected);
            }
        }
    }
}
