/*
 * Provides a menu entry that, when clicked, asks the shared connector to discover a device. It
 * switches itself on or off as application events report the device connecting or about to
 * disconnect. The constructor leaves it enabled, the event handler disables it on DeviceConnected
 * and re-enables it on DeviceWillDisconnect, and failures in either handler are shown in an error
 * message box instead of propagating.
 */
using Melmevan.SHDLC.SensorCable;
using System;
using System.Windows.Forms;

namespace SensorCable_GuiComponents
{
    public class DiscoverMenuItem : SensorCableMenuItem
    {

        // ---------------------------------------------------------------------
		// Constructor
        // 
        public DiscoverMenuItem(AppEventNotifier aAppEventNotifier, DeviceConnector aConnector)
            : base(aAppEventNotifier, aConnector, "Recover Device", "Recover a Sensor Cable with unknown Address and Baudrate", Properties.Resources.IconShowInternalSignals)
        { 
            // Starts enabled, so the entry can be used before any DeviceConnected event has
            // arrived.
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
                        // Any event value not listed in this switch throws here, and the catch
                        // below turns it into an error dialog. The default label sits above the
                        // no-op cases, but C# matches case labels regardless of their order, so
                        // those six values still reach the empty break.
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
                _Connector.Discover();
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK);
            }
        }

    }
}
