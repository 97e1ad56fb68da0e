/*
 * Menu entry that tells the connected device to store its current state as its factory defaults.
 * It is enabled on DeviceConnected and disabled on DeviceWillDisconnect, so it is clickable only
 * between those two events. Other listed events are ignored, and unlisted ones raise an exception
 * that the handler itself shows as an error dialog.
 */
using Melmevan.SHDLC;
using Melmevan.SHDLC.SensorCable;
using System;
using System.Windows.Forms;

namespace SensorCable_GuiComponents
{
    public class SaveFactoryDefaultsMenuItem : SensorCableMenuItem
    {


		// ---------------------------------------------------------------------
		// Constructor
        // 
        public SaveFactoryDefaultsMenuItem(AppEventNotifier aAppEventNotifier, DeviceConnector aConnector)
            : base(aAppEventNotifier, aConnector, "Save Factory Defaults", "Save the current state as\nfactory defaults", Properties.Resources.IconSaveFactoryDefaults)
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
                        // The default label is placed before the no-op cases. C# picks the
                        // matching label whatever its position, so only values absent from the
                        // list reach this throw.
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
                // Unlike the factory reset entry, this command runs with no confirmation dialog,
                // and no connection events are sent before or after it. A failure only produces an
                // error message box.
                _Connector.Device.SaveFactoryDefaults();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK);
            }
        }
    }
}
