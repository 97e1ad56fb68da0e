/*
 * Runs the Sensor Cable menu items and configuration panels against a simulated device on a port
 * of its own, and checks both the device state they leave and the message boxes they show. Each
 * test builds its controls on one shared connector and notifier, then drives them through Run. Run
 * answers modal windows from a timer, so a click that opens a message box or dialog returns
 * instead of blocking the test. Show places a panel on a visible form before its combo boxes and
 * check boxes are read. Find reaches nested controls by their designer names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Melmevan.SHDLC;
using Melmevan.SHDLC.SensorCable;
using SensorCable_GuiComponents;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test gets a new instance, so every test has its own port name, simulated device,
    /// connector and host form; Dispose closes only the form.
    /// </summary>
    public class GuiTests : IDisposable
    {
        /// <summary>
        /// NewPort hands out a new name on each call, so devices on one port never collide with
        /// those of another test.
        /// </summary>
        readonly string _Port = SensorCableTests.NewPort();
        readonly SimulatedDevice _Device;
        readonly AppEventNotifier _Notifier = new AppEventNotifier();
        readonly DeviceConnector _Connector;
        readonly Form _Form = new Form();

        public GuiTests()
        {
            // Takes the first device on this port's simulated bus; tests change its settings
            // directly to arrange or check what the GUI did.
            _Device = SimulatedBus.Devices(_Port)[0];
            // The connector starts at 115200 baud, and tests that change the device's baudrate or
            // address also update the connector so it can still reach the device.
            _Connector = new DeviceConnector(_Notifier, new ConnectionSettings { ComPort = _Port, Baudrate = 115200 });
        }

        public void Dispose()
        {
            _Form.Dispose();
        }

        /// <summary>
        /// Runs aAction and answers each message box it opens with aAnswer, keeping its text; any other
        /// modal window goes to aOnDialog, then is closed.
        /// </summary>
        static List<string> Run(Action aAction, DialogResult aAnswer = DialogResult.OK, Action<Form> aOnDialog = null)
        {
            // Message-box texts are collected in the order the boxes appear; an empty list means
            // the action opened no message box.
            List<string> texts = new List<string>();
            // HashSet.Add returns false for a form already handled, so a window still open on a
            // later tick is not answered twice.
            HashSet<Form> seen = new HashSet<Form>();
            // Holds the last exception raised inside a tick; Run rethrows it after the action
            // returns so the test fails.
            Exception error = null;
            // A Windows Forms timer ticks on the UI thread, including inside a modal window's own
            // message loop, so it fires while aAction is blocked in ShowDialog.
            using (Timer timer = new Timer { Interval = 20 })
            {
                timer.Tick += (s, e) =>
                {
                    // ToList takes a copy first because answering or closing a form changes
                    // Application.OpenForms during the loop.
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && seen.Add(f)).ToList())
                    {
                        // Only forms with a private msgbox_text field are treated as message
                        // boxes; for any other modal form the field lookup returns null.
                        FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        try
                        {
                            if (text != null)
                            {
                                texts.Add((string)text.GetValue(form));
                                // Button captions can carry '&' mnemonic markers, so "&Yes"
                                // becomes "Yes" and matches DialogResult.Yes.ToString(); First
                                // throws when no button matches, and that error reaches the test.
                                form.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == aAnswer.ToString()).PerformClick();
                                // Clicking the answer button closes the message box itself, so the
                                // form.Close below is skipped.
                                continue;
                            }
                            // With no aOnDialog given this throws, so an unexpected dialog is
                            // recorded as the error and fails the test.
                            aOnDialog(form);
                        }
                        catch (Exception ex)
                        {
                            error = ex;
                        }
                        // Closing after aOnDialog ends the dialog's modal loop, so aAction can go
                        // on even if the callback left the dialog open.
                        form.Close();
                    }
                };
                timer.Start();
                // Runs synchronously; the using block disposes the timer only after aAction has
                // returned.
                aAction();
            }
            if (error != null) throw error;
            return texts;
        }

        /// <summary>
        /// Adding the control to the shared form and showing it creates its handles, so combo box
        /// selections and bound values can be read and set.
        /// </summary>
        T Show<T>(T aControl) where T : Control
        {
            _Form.Controls.Add(aControl);
            _Form.Show();
            return aControl;
        }

        static T Find<T>(Control aParent, string aName) where T : Control
        {
            // Searches all nested child controls by Name and takes the first match; a missing name
            // throws instead of returning null.
            return (T)aParent.Controls.Find(aName, true)[0];
        }

        [Fact]
        public void AdvancedConnectOpensTheSessionAndCloseEndsIt()
        {
            // These six items are expected to be enabled exactly while a device session is open;
            // the first one, CloseSessionMenuItem, is clicked later to end the session.
            SensorCableMenuItem[] needDevice = {
                new CloseSessionMenuItem(_Notifier, _Connector), new DeviceResetMenuItem(_Notifier, _Connector),
                new FactoryResetMenuItem(_Notifier, _Connector), new SaveFactoryDefaultsMenuItem(_Notifier, _Connector),
                new SelftestMenuItem(_Notifier, _Connector), new FirmwareUpdateMenuItem(_Notifier, _Connector) };
            SensorCableMenuItem open = new OpenSessionMenuItem(_Notifier, _Connector);
            SensorCableMenuItem discover = new DiscoverMenuItem(_Notifier, _Connector);
            // An empty result shows that opening the session raised no message box.
            Assert.Empty(Run(() => open.PerformClick()));
            Assert.True(_Connector.Connected);
            Assert.All(needDevice, i => Assert.True(i.Enabled));
            // Opening a session and discovery are expected to be disabled while connected and
            // enabled again once disconnected.
            Assert.False(open.Enabled || discover.Enabled);
            Assert.Empty(Run(() => needDevice[0].PerformClick()));
            Assert.False(_Connector.Connected);
            Assert.All(needDevice, i => Assert.False(i.Enabled));
            Assert.True(open.Enabled && discover.Enabled);
        }

        [Fact]
        public void SelftestReportsEachFailedCheck()
        {
            SelftestMenuItem selftest = new SelftestMenuItem(_Notifier, _Connector);
            _Connector.Connect();
            // Sets a failure mask with two bits set; the expected text below lists two failed
            // checks, one per line.
            _Device.FailedChecks = 0x05;
            string text = Assert.Single(Run(() => selftest.PerformClick()));
            Assert.Equal("Error for:\n\n- Error with EEPROM\n- Failure on I2C Line\n", text);
            // With a zero mask the selftest reports success in a single box.
            _Device.FailedChecks = 0;
            Assert.Equal(new[] { "Selftest OK" }, Run(() => selftest.PerformClick()));
        }
        [Fact]
        public void RecoverDeviceFindsAnUnknownBaudrateAndAddress()
        {
            DiscoverMenuItem discover = new DiscoverMenuItem(_Notifier, _Connector);
            // The device is moved to a baudrate and address the connector does not know, so
            // discovery has to search for them.
            _Device.Settings.Baudrate = 38400;
            _Device.Settings.Address = 17;
            Assert.Empty(Run(() => discover.PerformClick()));
            Assert.True(_Connector.Connected);
            Assert.Equal(17, _Connector.DeviceAddress);
            Assert.Equal(38400, _Connector.PortBaudrate);
            // After a successful discovery the connector holds the found address and baudrate, and
            // discovery is disabled like any other connect action.
            Assert.False(discover.Enabled);

            // With the device moved to address 255, discovery finds no device and reports the port
            // it searched.
            _Device.Settings.Address = 255;
            _Connector.Disconnect();
            Assert.Equal(new[] { "No Sensor Cable device answers on " + _Port + "." }, Run(() => discover.PerformClick()));
            Assert.False(_Connector.Connected);
        }

        [Fact]
        public void ResetFactoryResetAndSaveFactoryDefaults()
        {
            DeviceResetMenuItem reset = new DeviceResetMenuItem(_Notifier, _Connector);
            FactoryResetMenuItem factoryReset = new FactoryResetMenuItem(_Notifier, _Connector);
            SaveFactoryDefaultsMenuItem save = new SaveFactoryDefaultsMenuItem(_Notifier, _Connector);
            _Connector.Connect();
            ((SensorCableAtlas)_Connector.Device).StartContinuousMeasurement(10);
            // A device reset stops the continuous measurement that was started just before.
            Assert.Empty(Run(() => reset.PerformClick()));
            Assert.False(_Device.ContinuousEnabled);
            Assert.True(reset.Enabled);

            _Connector.Device.Termination = true;
            // Saving factory defaults while termination is on makes termination part of the
            // defaults that the factory reset restores later.
            Assert.Empty(Run(() => save.PerformClick()));
            _Connector.Device.Termination = false;
            // The baudrate and address are changed on the device and then mirrored on the
            // connector, or the next command would go to the old port speed and address.
            _Connector.Device.SetBaudrate(57600, true);
            _Connector.PortBaudrate = 57600;
            _Connector.Device.SetDeviceAddress(AddressType.New, 5);
            _Connector.DeviceAddress = 5;
            // The factory reset asks for confirmation in one message box; answering Cancel leaves
            // the device at address 5.
            Assert.Single(Run(() => factoryReset.PerformClick(), DialogResult.Cancel));
            Assert.Equal(5, _Device.Settings.Address);
            Assert.Single(Run(() => factoryReset.PerformClick()));
            Assert.Equal(0, _Device.Settings.Address);
            Assert.Equal(115200, _Device.Settings.Baudrate);
            // After a confirmed factory reset the connector is still connected and follows the
            // device back to address 0 at 115200.
            Assert.True(_Connector.Connected && factoryReset.Enabled);
            Assert.Equal(0, _Connector.DeviceAddress);
            Assert.Equal(115200, _Connector.PortBaudrate);
            Assert.True(_Connector.Device.Termination);
        }

        [Fact]
        public void FirmwareUpdateWritesTheChosenFile()
        {
            FirmwareUpdateMenuItem update = new FirmwareUpdateMenuItem(_Notifier, _Connector);
            SelftestMenuItem selftest = new SelftestMenuItem(_Notifier, _Connector);
            _Connector.Connect();
            // Builds a 450-byte image; (byte)(i * 7) wraps past 255, so the bytes are not all
            // ascending.
            byte[] image = Enumerable.Range(0, 450).Select(i => (byte)(i * 7)).ToArray();
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, image);
            List<bool> enabledDuringUpdate = new List<bool>();
            // Records the selftest item's Enabled state on each app event, showing when the update
            // disables other device actions and when it enables them again.
            _Notifier.AppEvent += e => enabledDuringUpdate.Add(selftest.Enabled);
            string status = null;
            // The update opens its own dialog; the callback enters the file path, starts the write
            // and reads the status label before Run closes the dialog.
            Assert.Empty(Run(() => update.PerformClick(), DialogResult.OK, form =>
            {
                Find<TextBox>(form, "_TbFirmwareFile").Text = file;
                Find<Button>(form, "_BtnUpdate").PerformClick();
                status = Find<Label>(form, "_LblStatus").Text;
            }));
            File.Delete(file);
            Assert.Equal(image, _Device.Firmware);
            Assert.Equal("Firmware written: 450 bytes.", status);
            // Two events are expected: the first sees selftest disabled while the update runs, the
            // second sees it enabled again afterwards.
            Assert.Equal(new[] { false, true }, enabledDuringUpdate);
        }

        [Fact]
        public void AccessLevelPanelReadsAndWritesLevelAndVolatileFlag()
        {
            AccessLevelPanel panel = Show(new AccessLevelPanel(_Notifier, _Connector));
            ComboBox level = Find<ComboBox>(panel, "_CbxDeviceAccessLevel");
            CheckBox isVolatile = Find<CheckBox>(panel, "_CheckboxVolatile");
            _Connector.Connect();
            Assert.True(panel.Enabled);
            // Right after connecting, the panel shows the device's current level, Operator.
            Assert.Equal(AccessLevels.Operator_Access_Level, level.SelectedValue);
            level.SelectedValue = AccessLevels.R_and_D_Access_Level;
            isVolatile.Checked = true;
            Assert.Empty(Run(() => Find<Button>(panel, "_BtnWriteToDevice").PerformClick()));
            Assert.Equal(AccessLevels.R_and_D_Access_Level, _Device.Settings.AccessLevel);
            // Changes the level directly on the device so the following read has to update the
            // panel.
            _Connector.Device.SetAccessLevel(AccessLevels.Operator_Access_Level, false, 0UL);
            Assert.Empty(Run(() => Find<Button>(panel, "_BtnReadFromDevice").PerformClick()));
            Assert.Equal(AccessLevels.Operator_Access_Level, level.SelectedValue);
            // The read also clears the volatile check box, because the level was last set with
            // volatile false.
            Assert.False(isVolatile.Checked);
        }

        [Fact]
        public void RS485PanelReadsAndWritesBaudrateAddressTerminationAndReplyDelay()
        {
            RS485ConfigPanel panel = Show(new RS485ConfigPanel(_Notifier, _Connector));
            ComboBox baudrate = Find<ComboBox>(panel, "_CbxDeviceBaudrate");
            NumericUpDown address = Find<NumericUpDown>(panel, "_NudDeviceAddress");
            CheckBox termination = Find<CheckBox>(panel, "_cbTermination");
            NumericUpDown replyDelay = Find<NumericUpDown>(panel, "_NudReplyDelay");
            // Termination and reply delay are set on the device before connecting, so the panel's
            // first read on connect has to show them.
            _Device.Settings.Termination = true;
            _Device.Settings.ReplyDelay = 120;
            _Connector.Connect();
            Assert.True(panel.Enabled);
            Assert.Equal(115200, baudrate.SelectedItem);
            Assert.Equal(0, address.Value);
            Assert.True(termination.Checked);
            Assert.Equal(120, replyDelay.Value);

            baudrate.SelectedItem = 57600;
            // Writing a new baudrate asks for confirmation in one message box; after answering Yes
            // both the device and the connector use 57600.
            Assert.Single(Run(() => Find<Button>(panel, "_BtnWriteBaudrate").PerformClick(), DialogResult.Yes));
            Assert.Equal(57600, _Device.Settings.Baudrate);
            Assert.Equal(57600, _Connector.PortBaudrate);
            Assert.Empty(Run(() =>
            {
                address.Value = 9;
                Find<Button>(panel, "_BtnWriteAddress").PerformClick();
                termination.Checked = false;
                Find<Button>(panel, "_BtnWriteTermination").PerformClick();
                replyDelay.Value = 250;
                Find<Button>(panel, "_BtnWriteReplyDelay").PerformClick();
            }));
            Assert.Equal(9, _Device.Settings.Address);
            // Writing the address also moves the connector to address 9, so the following writes
            // and reads still reach the device.
            Assert.Equal(9, _Connector.DeviceAddress);
            Assert.False(_Device.Settings.Termination);
            Assert.Equal(250, _Device.Settings.ReplyDelay);

            // Changes the device directly so the read buttons have to pull the new values into the
            // panel.
            _Device.Settings.Termination = true;
            _Device.Settings.ReplyDelay = 7;
            Assert.Empty(Run(() =>
            {
                Find<Button>(panel, "_BtnReadTermination").PerformClick();
                Find<Button>(panel, "_BtnReadReplyDelay").PerformClick();
                Find<Button>(panel, "_BtnReadAddress").PerformClick();
            }));
            Assert.True(termination.Checked);
            Assert.Equal(7, replyDelay.Value);
            // The address read comes last and still reports 9, because the connector now talks to
            // the device at address 9.
            Assert.Equal(9, address.Value);
        }

        [Fact]
        public void ShdlcCommandPanelShowsTheReplyInHexAndDecimal()
        {
            ShdlcCommandsPanel panel = Show(new ShdlcCommandsPanel(_Notifier, _Connector));
            _Device.SerialNumber = 12345678;
            _Connector.Connect();
            Button send = Find<Button>(panel, "_BtnSend");
            // The transmit checksum is filled in from the panel's default command before anything
            // is sent.
            Assert.Equal("2D", Find<TextBox>(panel, "_tbTxChecksum").Text);
            Find<RadioButton>(panel, "_RbChar").Checked = true;
            Assert.Empty(Run(() => send.PerformClick()));
            // The reply's twelve bytes are shown in hex, and in character mode as the text they
            // encode; the size field "0C" is 12.
            Assert.Equal("53 65 6E 73 6F 72 20 43 61 62 6C 65", Find<TextBox>(panel, "_tbRxData").Text);
            Assert.Equal("Sensor Cable", Find<TextBox>(panel, "_tbRxDataDez").Text);
            Assert.Equal("0C", Find<TextBox>(panel, "_tbRxSize").Text);
            Assert.Equal("00", Find<TextBox>(panel, "_tbRxErrorstate").Text);
            Assert.Equal("B2", Find<TextBox>(panel, "_tbRxChecksum").Text);

            Find<TextBox>(panel, "_tbTxCommand").Text = "91";
            Find<TextBox>(panel, "_tbTxData").Text = "";
            Assert.Empty(Run(() => send.PerformClick()));
            // The four reply bytes 00 01 C2 00 are read below in 8-, 16- and 32-bit groups, each
            // signed and unsigned.
            Assert.Equal("00 01 C2 00", Find<TextBox>(panel, "_tbRxData").Text);
            CheckBox signed = Find<CheckBox>(panel, "_CbSigned");
            // Worked numbers: byte C2 is 194 unsigned and -62 signed; the words 0001 and C200 are
            // 1 and 49664, or -15872 signed; the 32-bit value 0x0001C200 is 115200 either way,
            // since its top bit is clear.
            Dictionary<string, string[]> expected = new Dictionary<string, string[]>
            {
                { "_Rb8Bit", new[] { "0 1 -62 0 ", "0 1 194 0 " } },
                { "_Rb16Bit", new[] { "1 -15872 ", "1 49664 " } },
                { "_Rb32Bit", new[] { "115200 ", "115200 " } },
            };
            foreach (KeyValuePair<string, string[]> mode in expected)
            {
                Find<RadioButton>(panel, mode.Key).Checked = true;
                // The decimal box is rebuilt each time the width or the signed option changes, so
                // every combination is checked without sending again.
                signed.Checked = true;
                Assert.Equal(mode.Value[0], Find<TextBox>(panel, "_tbRxDataDez").Text);
                signed.Checked = false;
                Assert.Equal(mode.Value[1], Find<TextBox>(panel, "_tbRxDataDez").Text);
            }

            Find<TextBox>(panel, "_tbTxCommand").Text = "D0";
            Find<TextBox>(panel, "_tbTxData").Text = "03";
            // Selecting 64-bit mode before sending makes the new reply appear as one 64-bit
            // decimal number.
            Find<RadioButton>(panel, "_Rb64Bit").Checked = true;
            Assert.Empty(Run(() => send.PerformClick()));
            Assert.Equal("3544952156018063160 ", Find<TextBox>(panel, "_tbRxDataDez").Text);

            Find<TextBox>(panel, "_tbTxCommand").Text = "55";
            // A command the device does not support produces one message box with the device's
            // error text.
            Assert.Equal(new[] { "Unknown command." }, Run(() => send.PerformClick()));
        }

        [Fact]
        public void MeanValueOfSamples()
        {
            Assert.Equal(3f, MathHelper.GetMeanValue(new float[] { 1, 2, 6 }));
            // An empty sample array gives NaN instead of throwing.
            Assert.True(float.IsNaN(MathHelper.GetMeanValue(new float[0])));
        }
    }
}
