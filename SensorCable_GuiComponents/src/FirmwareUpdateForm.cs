/*
 * A fixed dialog that reads the chosen file whole and hands it to the connected device's
 * UpdateFirmware. The write runs on the UI thread, which stays blocked until every block is
 * written. Around the write, the notifier sends DeviceWillDisconnect and then DeviceConnected. Any
 * failure, from reading the file to the update, ends in the status label and a message box.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace SensorCable_GuiComponents
{
    /// <summary>
    /// Dialog to choose a firmware file and write it to the device through its SHDLC bootloader.
    /// The other items are told DeviceWillDisconnect before the update and DeviceConnected after it.
    /// </summary>
    public class FirmwareUpdateForm : Form
    {
        private readonly AppEventNotifier _AppEventNotifier;
        private readonly DeviceConnector _Connector;
        private TextBox _TbFirmwareFile;
        private Label _LblStatus;

        public FirmwareUpdateForm(AppEventNotifier aAppEventNotifier, DeviceConnector aConnector)
        {
            _AppEventNotifier = aAppEventNotifier;
            _Connector = aConnector;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Label label = new Label { Text = "Firmware file:", Location = new System.Drawing.Point(12, 15), AutoSize = true };
            _TbFirmwareFile = new TextBox { Name = "_TbFirmwareFile", Location = new System.Drawing.Point(95, 12), Size = new System.Drawing.Size(270, 20) };
            Button btnBrowse = new Button { Name = "_BtnBrowse", Text = "Browse...", Location = new System.Drawing.Point(375, 10), Size = new System.Drawing.Size(80, 23) };
            Button btnUpdate = new Button { Name = "_BtnUpdate", Text = "Update", Location = new System.Drawing.Point(375, 42), Size = new System.Drawing.Size(80, 23) };
            _LblStatus = new Label { Name = "_LblStatus", Location = new System.Drawing.Point(12, 47), Size = new System.Drawing.Size(355, 20) };
            Button btnClose = new Button { Name = "_BtnClose", Text = "Close", DialogResult = DialogResult.Cancel, Location = new System.Drawing.Point(375, 74), Size = new System.Drawing.Size(80, 23) };
            btnBrowse.Click += new EventHandler(_BtnBrowse_Click);
            btnUpdate.Click += new EventHandler(_BtnUpdate_Click);
            Controls.AddRange(new Control[] { label, _TbFirmwareFile, btnBrowse, btnUpdate, btnClose, _LblStatus });
            CancelButton = btnClose;
            ClientSize = new System.Drawing.Size(467, 109);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Text = "Firmware Update";
        }

        private void _BtnBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK) _TbFirmwareFile.Text = dialog.FileName;
            }
        }

        private void _BtnUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                // The file is read before any event, so a missing or unreadable file fails without
                // telling the other items anything.
                byte[] image = File.ReadAllBytes(_TbFirmwareFile.Text);
                _AppEventNotifier.SendEvent(AppEventNotifier.AppEventType.DeviceWillDisconnect);
                // Handles queued window messages before the blocking update starts.
                Application.DoEvents();
                try
                {
                    _LblStatus.Text = "Writing " + image.Length + " bytes...";
                    // When not connected, Device is null and this throws NullReferenceException,
                    // which is reported below.
                    _Connector.Device.UpdateFirmware(image);
                    _LblStatus.Text = "Firmware written: " + image.Length + " bytes.";
                }
                finally
                {
                    // Sent even when the update failed, so subscribers resume either way.
                    _AppEventNotifier.SendEvent(AppEventNotifier.AppEventType.DeviceConnected);
                }
            }
            catch (Exception ex)
            {
                _LblStatus.Text = "Firmware update failed.";
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK);
            }
        }
    }
}
