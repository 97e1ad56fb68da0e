/*
 * Lets the user read and write four RS485 settings of the connected device: baudrate, device
 * address, 120 Ohm termination and reply delay. Each setting has a read button, which copies the
 * device value into its control, and a write button, which sends the control value to the device
 * and then raises DeviceSettingsChanged through the notifier. AppEventHandler drives the panel as
 * a whole. On DeviceConnected or DeviceSettingsChanged it rebinds the baudrate list from the
 * connector and reloads every value through ReadFromDevice. On DeviceWillDisconnect it disables
 * the panel. The _ChangeBaudrateOnComboboxChange flag is cleared around programmatic combobox
 * selections so the selection handler can tell them apart from user clicks.
 */
using System;
using System.Windows.Forms;
using Melmevan.SHDLC;

namespace SensorCable_GuiComponents
{
    public partial class RS485ConfigPanel : SensorCablePanel
    {
        // The SelectedIndexChanged event of the combobox is fired every time the selection is changed also when
        // the selection is changed programatically. It is sometimes helpful to control whether the new selection
        // was caused by the user by a click or programatically. This is achieved by using an additional flag.
        // The flag is set true every time a new selection was caused by the user. The flag is also set to true
        // when a new device is connected.
        bool _ChangeBaudrateOnComboboxChange;

        public RS485ConfigPanel(AppEventNotifier aAppEventNotifier, DeviceConnector aConnector)
            : base(aAppEventNotifier, aConnector)
        {
            InitializeComponent();

            // The tooltips are attached after InitializeComponent because the controls they target
            // are only created there.
            SensorCableToolTip tooltip = new SensorCableToolTip();
            tooltip.SetToolTip(_CbxDeviceBaudrate, "Available baudrates on device.");
            tooltip.SetToolTip(_NudDeviceAddress, "Device RS485 address.");
            tooltip.SetToolTip(_BtnReadBaudrate, "Read baudrate from device.");
            tooltip.SetToolTip(_BtnReadAddress, "Read RS485 address from device.");
            tooltip.SetToolTip(_BtnReadTermination, "Read state of Termination from device.");
            tooltip.SetToolTip(_BtnWriteBaudrate, "Change baudrate on device and Configurator.");
            tooltip.SetToolTip(_BtnWriteAddress, "Change RS485 address on device and Configurator.");
            tooltip.SetToolTip(_BtnWriteTermination, "Write state of Termination to device.");
            tooltip.SetToolTip(_BtnReadReplyDelay, "Read Reply Delay from device.");
            tooltip.SetToolTip(_BtnWriteReplyDelay, "Write new Reply Delay to device.");
        }

          /// <summary>
          /// Keeps the button pairs pinned to the right edge while their Y stays fixed: read
          /// buttons at width - 279 and write buttons at width - 142, which leaves 18 px between
          /// two 119 px buttons. At the designer width of 957, read lands at 678 and write at 815.
          /// </summary>
          public override void ResizeHandler(Object sender, System.EventArgs e)
          {
            _BtnReadBaudrate.Location = new System.Drawing.Point(this.Size.Width - 279, _BtnReadBaudrate.Location.Y);
            _BtnWriteBaudrate.Location = new System.Drawing.Point(this.Size.Width - 142, _BtnWriteBaudrate.Location.Y);
            _BtnReadAddress.Location = new System.Drawing.Point(this.Size.Width - 279, _BtnReadAddress.Location.Y);
            _BtnWriteAddress.Location = new System.Drawing.Point(this.Size.Width - 142, _BtnWriteAddress.Location.Y);
            _BtnReadTermination.Location = new System.Drawing.Point(this.Size.Width - 279, _BtnReadTermination.Location.Y);
            _BtnWriteTermination.Location = new System.Drawing.Point(this.Size.Width - 142, _BtnWriteTermination.Location.Y);
            _BtnReadReplyDelay.Location = new System.Drawing.Point(this.Size.Width - 279, _BtnReadReplyDelay.Location.Y);
            _BtnWriteReplyDelay.Location = new System.Drawing.Point(this.Size.Width - 142, _BtnWriteReplyDelay.Location.Y);
        }

        private void ReadFromDevice()
        {
          // Does nothing when no device is connected, so callers may invoke it unconditionally.
          if (_Connector.Connected)
          {
            // All controls are disabled while the device is queried one setting at a time, so no
            // button can start a second request mid-sequence. If any device call throws, the
            // exception leaves this method with the controls still disabled and reaches the
            // caller's catch.
            _CbxDeviceBaudrate.Enabled = false;
            _BtnReadBaudrate.Enabled = false;
            _BtnWriteBaudrate.Enabled = false;
            _BtnReadAddress.Enabled = false;
            _BtnWriteAddress.Enabled = false;
            _BtnReadTermination.Enabled = false;
            _BtnWriteTermination.Enabled = false;
            _BtnReadReplyDelay.Enabled = false;
            _BtnWriteReplyDelay.Enabled = false;

            // Move the selection to the current baudrate of the device.
            _ChangeBaudrateOnComboboxChange = false;
            // The flag is false during this assignment and during the DoEvents call that follows.
            // Any SelectedIndexChanged raised by this programmatic selection, including one queued
            // and processed by DoEvents, is therefore treated as not user-caused.
            _CbxDeviceBaudrate.SelectedItem = _Connector.Device.GetBaudrate();
            Application.DoEvents();
            _ChangeBaudrateOnComboboxChange = true; 
            _CbxDeviceBaudrate.Enabled = true;

            // NumericUpDown.Value throws ArgumentOutOfRangeException outside Minimum..Maximum, so
            // an address above 254 or a reply delay above 399 aborts the reload here.
            _NudDeviceAddress.Value = _Connector.Device.GetDeviceAddress(AddressType.Current);
            _cbTermination.Checked = _Connector.Device.Termination;
            _NudReplyDelay.Value = _Connector.Device.ReplyDelay;

            // Allows the address to be typed directly as well as stepped with the arrows.
            _NudDeviceAddress.ReadOnly = false;

            _BtnReadBaudrate.Enabled = true;
            _BtnWriteBaudrate.Enabled = true;
            _BtnReadAddress.Enabled = true;
            _BtnWriteAddress.Enabled = true;
            _BtnReadTermination.Enabled = true;
            _BtnWriteTermination.Enabled = true;
            _BtnReadReplyDelay.Enabled = true;
            _BtnWriteReplyDelay.Enabled = true;
          }
        }

        /// <summary>
        /// Every exception raised while handling an event, including the one for an unlisted event
        /// type, is caught and shown in a message box instead of propagating to the notifier.
        /// </summary>
        public override void AppEventHandler(AppEventNotifier.AppEventType aEventReason)
        {
            try
            {
                switch (aEventReason)
                {
                    case AppEventNotifier.AppEventType.ConnectionOpened:
                        // Pending window messages are pumped while the flag is false, so selection
                        // changes already queued when the connection opens are treated as
                        // programmatic.
                        _ChangeBaudrateOnComboboxChange = false;
                        Application.DoEvents();
                        _ChangeBaudrateOnComboboxChange = true;
                        break;
                    case AppEventNotifier.AppEventType.DeviceWillDisconnect:
                        // The whole panel is disabled before the device goes away, so no button
                        // can reach a disconnecting device. The DeviceConnected or
                        // DeviceSettingsChanged branch re-enables it.
                        this.Enabled = false;
                        break;
                    case AppEventNotifier.AppEventType.DeviceConnected:
                    case AppEventNotifier.AppEventType.DeviceSettingsChanged:
                        // Rebinding DataSource replaces the item list with the connector's
                        // baudrates. The following SelectedItem assignment runs with the flag in
                        // whatever state it holds, and ReadFromDevice then repeats it with the
                        // flag cleared.
                        _CbxDeviceBaudrate.DataSource = _Connector.PortBaudrates;
                        _CbxDeviceBaudrate.SelectedItem = _Connector.Device.GetBaudrate();
                        ReadFromDevice();
                        this.Enabled = true;
                        break;
                    case AppEventNotifier.AppEventType.ApplicationWillClose:
                    case AppEventNotifier.AppEventType.ConnectionWillClose:
                    // These events need no action from this panel but are listed so they do not
                    // reach the default branch.
                    case AppEventNotifier.AppEventType.TabPageEntersFocus:
                    case AppEventNotifier.AppEventType.TabPageLeavesFocus:
                        break;
                    default:
                        // Any enum value without a case throws here, which the catch below turns
                        // into an error box.
                        throw new Exception(this.GetType().Name + ".AppEventHandler: there is not case for the enum '" +
                                           aEventReason.ToString() + "'.");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK);
            }
        }

        private void _CbxDeviceBaudrate_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!_ChangeBaudrateOnComboboxChange)
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK);
            }
        }

        private void _BtnChangeAddress_Click(object sender, EventArgs e)
        {
            try
            {
                _Connector.Device.SetDeviceAddress(AddressType.New, (int) _NudDeviceAddress.Value);
                _AppEventNotifier.SendEvent(AppEventNotifier.AppEventType.DeviceSettingsChanged);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK);
            }
        }

        private void _BtnReadAddress_Click(object sender, EventArgs e)
        {
            try
            {
                // Replaces the edited address with the device's current address, discarding unsent
                // edits.
                _NudDeviceAddress.Value = _Connector.Device.GetDeviceAddress(AddressType.Current);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK);
            }
        }

        private void _BtnWriteAddress_Click(object sender, EventArgs e)
        {
            try
            {
                // The device is told first and only then is the connector's DeviceAddress set to
                // the same value. If SetDeviceAddress throws, the connector keeps its old address
                // and no event is sent.
                _Connector.Device.SetDeviceAddress(AddressType.New, (int)_NudDeviceAddress.Value);
                _Connector.DeviceAddress = (int) _NudDeviceAddress.Value;
                _AppEventNotifier.SendEvent(AppEventNotifier.AppEventType.DeviceSettingsChanged);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK);
            }
        }

        private void _BtnWriteBaudrate_Click(object sender, EventArgs e)
        {
            try
            {
                // If the selected baudrate already equals the device's, the method returns without
                // asking or writing. For example, if both are 115200, nothing happens.
                if ((int)_CbxDeviceBaudrate.SelectedItem == _Connector.Device.GetBaudrate())
                {
                    // The current selection is equal to the current baudrate, abort operation.
                    return;
                }

                DialogResult result = MessageBox.Show(
                    "Changing the baudrate will change SHDLC baudrate on\nthe device and on the PC. The setting on the device\nis non-volatile.\n\nDo you want to change the baudrate?",
                    "Change Baudrate", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                // The dialog offers only Yes and No, so any result other than No continues with
                // the change.
                if (result == DialogResult.No)
                {
                    // The user declined: cancel action.
                    _ChangeBaudrateOnComboboxChange = false;
                    // On refusal the combobox is put back to the device baudrate with the flag
                    // cleared, the same way ReadFromDevice does it.
                    _CbxDeviceBaudrate.SelectedItem = _Connector.Device.GetBaudrate();
                    Application.DoEvents();
                    _ChangeBaudrateOnComboboxChange = true;
                    return;
                }

                // The device is switched before the PC port, so both end up on the same value.
                // Without a ValueMember, SelectedValue is the selected item itself, which is the
                // same int compared above.
                _Connector.Device.SetBaudrate((int)_CbxDeviceBaudrate.SelectedValue, true);
                _Connector.PortBaudrate = (int)_CbxDeviceBaudrate.SelectedValue;
                _AppEventNotifier.SendEvent(AppEventNotifier.AppEventType.DeviceSettingsChanged);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK);
            }
        }

        private void _BtnReadBaudrate_Click(object sender, EventArgs e)
        {
            try
            {
                // This selection is set without clearing the flag, so its SelectedIndexChanged
                // passes the flag check as if the user had made it.
                _CbxDeviceBaudrate.SelectedItem = _Connector.Device.GetBaudrate();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK);
            }
        }

        private void _BtnReadTermination_Click(object sender, EventArgs e)
        {
            try
            {
                // Overwrites the checkbox with the device's termination state, discarding an
                // unsent change.
                _cbTermination.Checked = _Connector.Device.Termination;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK);
            }
        }

        private void _BtnWriteTermination_Click(object sender, EventArgs e)
        {
            try
            {
                // The event is raised only after the property assignment returns, so a failed
                // write skips the reload of other panels.
                _Connector.Device.Termination = _cbTermination.Checked;
                _AppEventNotifier.SendEvent(AppEventNotifier.AppEventType.DeviceSettingsChanged);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK);
            }
        }

        private void _BtnReadReplyDelay_Click(object sender, EventArgs e)
        {
            try
            {
                // A device value above 399 makes the Value assignment throw, and the message box
                // shows it.
                _NudReplyDelay.Value = _Connector.Device.ReplyDelay;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK);
            }
        }

        private void _BtnWriteReplyDelay_Click(object sender, EventArgs e)
        {
            try
            {
                // The control's range of 0..399 fits in a ushort, so the cast cannot overflow.
                _Connector.Device.ReplyDelay = (ushort)_NudReplyDelay.Value;
                _AppEventNotifier.SendEvent(AppEventNotifier.AppEventType.DeviceSettingsChanged);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK);
            }
        }
    }
}
