/*
 * Lets the user view and change a connected device's access level and whether that level is
 * volatile. A combo box bound to a name-to-level dictionary shows two labels and holds the integer
 * levels from AccessLevels. Reading asks the device for its level, selects the matching entry by
 * value and sets the volatile checkbox; writing sends the selected value, the checkbox state and a
 * fixed key. Application events disable the panel before a disconnect, and refresh and re-enable
 * it on connect, focus or a settings change. Every device call is skipped unless the connector
 * reports a connection, and exceptions are shown in a message box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Melmevan.SHDLC;


namespace SensorCable_GuiComponents
{
    /// <summary> Provides GUI support for writing the access level of the device and for reading (refreshing)
    ///           the actual level. </summary>
    public partial class AccessLevelPanel : SensorCablePanel
    {
        /// <summary> Key passed to the device when the access level is written. </summary>
        private const ulong USER_ACCESS_KEY = 0x0000000000000000UL; // placeholder, set the device user key here

        public AccessLevelPanel(AppEventNotifier aAppEventNotifier, DeviceConnector aConnector)
                                : base(aAppEventNotifier, aConnector)
        {
            InitializeComponent();

            // register tooltips
            SensorCableToolTip loToolTip = new SensorCableToolTip();
            loToolTip.SetToolTip( _CbxDeviceAccessLevel, "Access level on the devied."); 
            loToolTip.SetToolTip(_CheckboxVolatile, "Unchecked: access level is set in non volatile memory\nChecked: access level is set volatile (until next reset).");
            loToolTip.SetToolTip(_BtnReadFromDevice, "Reads the access level settings from the device.");
            loToolTip.SetToolTip(_BtnWriteToDevice, "Writes the access level settings to the device.");

            // With DisplayMember "Key" and ValueMember "Value", the list shows the names while
            // SelectedValue yields the integer level, so ReadFromDevice can select an entry from
            // the level number alone.
            Dictionary<string, int> loDataSource = new Dictionary<string, int>();
            loDataSource.Add("Operator", AccessLevels.Operator_Access_Level);
            loDataSource.Add("R&D", AccessLevels.R_and_D_Access_Level);
            _CbxDeviceAccessLevel.DisplayMember = "Key";
            _CbxDeviceAccessLevel.ValueMember = "Value";
            _CbxDeviceAccessLevel.DataSource = new BindingSource(loDataSource, null);
        }

        public override void ResizeHandler(object sender, EventArgs e)
        {
            // Keeps the buttons pinned to the right edge as the panel resizes: at the designer
            // width of 957, read moves to x=678 and write to x=815, 137 pixels apart.
            _BtnReadFromDevice.Location = new System.Drawing.Point(this.Size.Width - 279, _BtnReadFromDevice.Location.Y);
            _BtnWriteToDevice.Location = new System.Drawing.Point(this.Size.Width - 142, _BtnWriteToDevice.Location.Y);
        }

        private void ReadFromDevice()
        {
            if (_Connector.Connected)
            {
                bool lbIsVolatile;
                int liAccessLevel = _Connector.Device.GetAccessLevel(out lbIsVolatile);
                // Selection is by value, so the returned integer must equal one of the two levels
                // bound in the constructor for an entry to be selected.
                _CbxDeviceAccessLevel.SelectedValue = liAccessLevel;
                _CheckboxVolatile.Checked = lbIsVolatile;
            }
        }

        private void WriteToDevice()
        {
            if (_Connector.Connected)
            {
                // SelectedValue is an object holding the bound int, so Convert.ToInt32 turns it
                // back into the level number.
                _Connector.Device.SetAccessLevel( Convert.ToInt32(_CbxDeviceAccessLevel.SelectedValue),
                                                  _CheckboxVolatile.Checked,
                                                  USER_ACCESS_KEY);
            }
        }
        public override void AppEventHandler(AppEventNotifier.AppEventType aEventReason)
        {
            try
            {
                // Once DeviceWillDisconnect has disabled the panel, it stays disabled until a
                // later connect, focus or settings event finds the connector connected.
                switch (aEventReason)
                {
                    case AppEventNotifier.AppEventType.DeviceWillDisconnect:  // device will be disconnected.
                        Enabled = false;
                        break;
                    case AppEventNotifier.AppEventType.DeviceConnected:      // device was connected or app start.
                    case AppEventNotifier.AppEventType.TabPageEntersFocus:          // Tab page entered focus.
                    case AppEventNotifier.AppEventType.DeviceSettingsChanged: // some EEPROM parameter was chaned (includes parameters not related to the gethered data)
                        // Without a connection these events change nothing, so a panel disabled
                        // earlier remains disabled.
                        if (_Connector.Connected)
                        {
                            ReadFromDevice();
                            Enabled = true;
                        }
                        break;
                    case AppEventNotifier.AppEventType.ApplicationWillClose:
                    case AppEventNotifier.AppEventType.ConnectionOpened:
                    case AppEventNotifier.AppEventType.ConnectionWillClose: // connection will be closed.
                    case AppEventNotifier.AppEventType.TabPageLeavesFocus:
                        break;
                    default:
                        // Any event type not listed above ends here, and the catch below reports
                        // it in a message box, so each new event type needs its own case.
                        throw new Exception(GetType().Name + ".AppEventHandler: there is not case for the enum '" + aEventReason.ToString() + "'.");
                }
            }
            catch (Exception loException)
            {
                // Failures from the device read are shown to the user here rather than passed back
                // to the notifier.
                MessageBox.Show(loException.Message, "Error", MessageBoxButtons.OK);
            }
        }

        private void _BtnReadFromDevice_Click(object sender, EventArgs e)
        {
            try
            {
                // While disconnected, ReadFromDevice does nothing, so the click has no visible
                // effect.
                ReadFromDevice();
            }
            catch (Exception loException)
            {
                MessageBox.Show(loException.Message, "Error", MessageBoxButtons.OK);
            }
        }

        private void _BtnWriteToDevice_Click(object sender, EventArgs e)
        {
            try
            {
                // Like the read button, a click while disconnected writes nothing; device errors
                // are shown in the message box below.
                WriteToDevice();
            }
            catch (Exception loException)
            {
                MessageBox.Show(loException.Message, "Error", MessageBoxButtons.OK);
            }        
        }
    }
}
