/*
 * Menu entry that calls the shared connector's parameterless Connect when clicked, and is meant
 * for use while no device is connected. It starts enabled, turns off on DeviceConnected and back
 * on on DeviceWillDisconnect, the reverse of the device command entries. Any exception from an
 * event or from connecting is reported in an error message box.
 */
using Melmevan.SHDLC.SensorCable;
using System;
using System.Windows.Forms;

namespace SensorCable_GuiComponents
{
    public class OpenSessionMenuItem : SensorCableMenuItem
    {

        // ---------------------------------------------------------------------
		// Constructor
        // 
        public OpenSessionMenuItem(AppEventNotifier aAppEventNotifier, DeviceConnector aConnector)
            : base(aAppEventNotifier, aConnector, "Advanced Connect", "Opens a session to \r\nan Sensor Cable device which\r\nis connected on a COM\r\nport.", Properties.Resources.IconConnect)
        { 
            // Enabled explicitly here, since no DeviceConnected event can have reached the item
            // while it is being built.
            Enabled = true;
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
                        Enabled = false;
                        break;
                    case AppEventNotifier.AppEventType.DeviceWillDisconnect:
                        Enabled = true;
                        break;
                    default:
                        // An event value not covered by the cases is reported through the catch as
                        // an error dialog rather than ignored.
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
                // Exceptions from Connect are caught and shown, and the item's enabled state is
                // left as it was.
                _Connector.Connect();
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK);
            }
        }

    }
}
