/*
 * Runs the device selftest from a menu entry and reports the outcome in a message box. The entry
 * is enabled on DeviceConnected and disabled on DeviceWillDisconnect. On click, the selftest
 * returns a 16-bit result word. Zero is shown as success; otherwise each of the four low bits that
 * is set adds one line to an error report.
 */
using Melmevan.SHDLC.SensorCable;
using System;
using System.Windows.Forms;

namespace SensorCable_GuiComponents
{
    public class SelftestMenuItem : SensorCableMenuItem
    {


		// ---------------------------------------------------------------------
		// Constructor
        // 
        public SelftestMenuItem(AppEventNotifier aAppEventNotifier, DeviceConnector aConnector)
            : base(aAppEventNotifier, aConnector, "Selftest", "Execute Selftest on Sensor Cable", Properties.Resources.IconGetErrorState)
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
                        // Unlisted event values throw, and the catch below shows them as an error
                        // dialog.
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
                ushort selftestResult = _Connector.Device.DeviceSelftest();
                // A result of zero has no bit set, so the success dialog is shown.
                if (selftestResult == 0)
                {
                    MessageBox.Show("Selftest OK", "Selftest Result", MessageBoxButtons.OK);
                }
                else
                {
                    // The report is built by appending one line per set bit, in bit order. For
                    // example, a result of 0x05 has bits 0x01 and 0x04 set, giving the header
                    // followed by the EEPROM and I2C lines. A nonzero result with only bits above
                    // 0x08 set matches none of the checks, so the dialog shows just the header.
                    string resultText = "Error for:\n\n";

                     // check for error in internal eeprom.
                     if ((selftestResult & 0x01) != 0) resultText += "- Error with EEPROM\n"; 

                     // check for supply voltage to high or low.  
                     if ((selftestResult & 0x02) != 0) resultText += "- Microcontroller supply voltage to high or low\n"; 

                     // check for i2c errors.
                     if ((selftestResult & 0x04) != 0) resultText += "- Failure on I2C Line\n"; 

                     // check for errors on the sensor supply voltage.
                     if ((selftestResult & 0x08) != 0) resultText += "- Failure on sensor supply voltage\n"; 
                    
                    
                    MessageBox.Show(resultText, "Selftest Result", MessageBoxButtons.OK);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the selftest call are shown as an error dialog, separate from
                // the selftest result dialog.
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK);
            }
        }

    }
}
