/*
 * Opens a modal firmware update form for the connected device from a menu entry. The entry is
 * enabled on DeviceConnected and disabled on DeviceWillDisconnect. The same notifier and connector
 * the entry was built with are handed on to the form, and any exception from the event handler or
 * the click is shown in an error message box.
 */
using Melmevan.SHDLC.SensorCable;
using System;
using System.Windows.Forms;

namespace SensorCable_GuiComponents
{
    public class FirmwareUpdateMenuItem : SensorCableMenuItem
    {


		// ---------------------------------------------------------------------
		// Constructor
        // 
        public FirmwareUpdateMenuItem(AppEventNotifier aAppEventNotifier, DeviceConnector aConnector)
            : base(aAppEventNotifier, aConnector, "Firmware Update", "Update device firmware (using\nSHDLC bootloader).", Properties.Resources.IconFirmwareUpdate)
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
                        // Event values missing from this switch throw here and end up as an error
                        // dialog from the catch below. The six no-op cases after the default label
                        // still match, because label order does not matter in C#.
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
                // ShowDialog blocks until the form closes, so the click handler returns only after
                // the update dialog is finished. The form is then disposed explicitly, because
                // WinForms does not dispose forms shown with ShowDialog when they close.
                FirmwareUpdateForm frm = new FirmwareUpdateForm(_AppEventNotifier, _Connector);
                frm.ShowDialog();
                frm.Dispose();
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK);
            }
        }


    }
}
