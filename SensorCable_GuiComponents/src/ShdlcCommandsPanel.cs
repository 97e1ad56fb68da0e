/*
 * A WinForms panel that lets the user type a hex command byte and space-separated hex data bytes,
 * shows the resulting frame size and checksum, sends the frame through the shared connector and
 * displays the reply. The text boxes are the panel's only state. StringToByteArray parses them,
 * UpdateTxChecksum and UpdateRxChecksum recompute checksums from them, and UpdateDezimalTextbox
 * reinterprets the received hex text by the chosen width and sign. AppEventHandler enables or
 * disables the panel and clears stale received fields when the connection or device settings
 * change. A send fills the received boxes first and only then computes the receive checksum and
 * decimal view, because both read those boxes back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Melmevan.SHDLC;

namespace SensorCable_GuiComponents
{
    // panel for sending low level SHDLC commands and showing the response
    public class ShdlcCommandsPanel : SensorCablePanel
    {
        // constructor
        public ShdlcCommandsPanel(AppEventNotifier aAppEventNotifier, DeviceConnector aConnector)
            : base(aAppEventNotifier, aConnector)
        {
            // Must run first, because it creates the text boxes that the tooltips and the address
            // line below use.
            this.InitializeComponent();

            SensorCableToolTip tooltip = new SensorCableToolTip();
            tooltip.SetToolTip(_tbTxCommand, "Command in Hexformat: 00");
            tooltip.SetToolTip(_tbTxData, "Data in Hexformat: {00 01 02}");

            // Shown as two uppercase hex digits, e.g. address 0 becomes "00", matching the "0x"
            // label placed before the box.
            this._tbTxAddress.Text = this._Connector.DeviceAddress.ToString("X2");
        }


        /// <summary>
        /// Keeps the Send button 100 px from the right edge and stretches the data boxes with the
        /// panel. At the designer width of 957 this gives button x 857, transmit data width 866 and
        /// receive box widths 895, which are exactly the designer's values.
        /// </summary>
        public override void ResizeHandler(Object sender, EventArgs e)
        {
            _BtnSend.Location = new System.Drawing.Point(this.Size.Width - 100, _BtnSend.Location.Y);
            _tbTxData.Size = new System.Drawing.Size(this.Size.Width - 91, _tbTxData.Size.Height);
            _tbRxData.Size = new System.Drawing.Size(this.Size.Width - 62, _tbRxData.Size.Height);
            _tbRxDataDez.Size = new System.Drawing.Size(this.Size.Width - 62, _tbRxDataDez.Size.Height);
        }

        /// <summary>
        /// Writes each byte as two uppercase hex digits, separated by one space and with no
        /// trailing space, e.g. {0x01, 0xAB} gives "01 AB" and an empty array gives "". Three
        /// characters per byte is enough capacity.
        /// </summary>
        public static string ByteArrayToString(byte[] ba)
        {
            StringBuilder hex = new StringBuilder(ba.Length * 3);
            for (int i = 0; i < ba.Length; i++)
            {
                hex.AppendFormat("{0:X2}", ba[i]);
                // True for every byte except the last, so the separator never ends the string.
                if (i <= ba.Length - 2) 
                {
                    hex.AppendFormat(" "); 
                }
            }
            return hex.ToString();
        }

        /// <summary>
        /// Parses space-separated hex words into bytes. Empty words from repeated, leading or
        /// trailing spaces are dropped, so " 01  a 0B" gives {0x01, 0x0A, 0x0B} and an empty string
        /// gives zero bytes. Only the space character separates words. A word that is not hex or
        /// exceeds FF makes Convert.ToByte throw, and the exception goes to the caller.
        /// </summary>
        public static byte[] StringToByteArray(String aString)
        {
            int NumberWords = 0;

            string[] words = aString.Split(' ');
            // Sized to the word count as an upper bound; only the first NumberWords entries are
            // filled and read.
            string[] filtered = new string[words.Length];
            for (int i = 0; i < words.Length; i++)
            {
                if (words[i].Length >= 1)
                {
                    filtered[NumberWords] = words[i];
                    NumberWords++;
                }
            }

            byte[] bytes = new byte[NumberWords];

            for (int i = 0; i < NumberWords; ++i)
            {
                bytes[i] = Convert.ToByte(filtered[i], 16);
            }

            return bytes;
        }

        /// <summary>
        /// Rebuilds the decimal view from the hex text in _tbRxData, not from the last reply array,
        /// so it must run after that box is filled. Multi-byte values are read big-endian, with the
        /// first byte most significant. Loop counts use integer division, so trailing bytes that do
        /// not fill a whole value are skipped: five bytes in 32-bit mode give one value. Each
        /// number is followed by a space. Parse exceptions are not caught here.
        /// </summary>
        private void UpdateDezimalTextbox()
        {
            StringBuilder lStringBuilder = new StringBuilder();
            byte[] RxDataByteArray = StringToByteArray(_tbRxData.Text);
            
            if (this._CbSigned.Checked)
            {
                // Each byte becomes one char with no separator, so bytes 48 69 give "Hi".
                if (_RbChar.Checked)
                {
                    for (int i = 0; i < RxDataByteArray.Length; i++)
                    {
                        lStringBuilder.Append((char)RxDataByteArray[i]);
                    }
                }
                if (_Rb8Bit.Checked)
                {
                    for (int i = 0; i < RxDataByteArray.Length; i++)
                    {
                        // The sbyte cast reinterprets the bit pattern, e.g. FF gives -1 and 7F
                        // gives 127.
                        lStringBuilder.Append((sbyte)RxDataByteArray[i] + " ");
                    }
                }
                if (_Rb16Bit.Checked)
                {
                    for (int i = 0; i < RxDataByteArray.Length / 2; i++)
                    {
                        // The sum is built as an int up to 65535 and the short cast wraps it, e.g.
                        // FF FE gives 65534 and then -2.
                        short lValue = (short)(256 * (RxDataByteArray[2 * i + 0]) + (RxDataByteArray[2 * i + 1]));
                        lStringBuilder.Append(lValue + " ");
                    }
                }
                if (_Rb32Bit.Checked)
                {
                    for (int i = 0; i < RxDataByteArray.Length / 4; i++)
                    {
                        // With the default unchecked int arithmetic, a top byte of 80 or more
                        // wraps negative, giving two's complement: FF FF FF FF gives -1.
                        int lValue = 16777216 * (RxDataByteArray[4 * i + 0]) + 65536 * (RxDataByteArray[4 * i + 1]) + 256 * (RxDataByteArray[4 * i + 2]) + (RxDataByteArray[4 * i + 3]);
                        lStringBuilder.Append(lValue + " ");
                    }
                }
                if (_Rb64Bit.Checked)
                {
                    for (int i = 0; i < RxDataByteArray.Length / 8; i++)
                    {
                        // Shifting the first byte into bit 63 makes the Int64 negative when that
                        // byte is 80 or more, e.g. eight FF bytes give -1.
                        Int64 lValue = (Int64)RxDataByteArray[8 * i + 0] << 56;
                        lValue += (Int64)RxDataByteArray[8 * i + 1] << 48;
                        lValue += (Int64)RxDataByteArray[8 * i + 2] << 40;
                        lValue += (Int64)RxDataByteArray[8 * i + 3] << 32;
                        lValue += (Int64)RxDataByteArray[8 * i + 4] << 24;
                        lValue += (Int64)RxDataByteArray[8 * i + 5] << 16;
                        lValue += (Int64)RxDataByteArray[8 * i + 6] << 8;
                        lValue += (Int64)RxDataByteArray[8 * i + 7];

                        lStringBuilder.Append(lValue + " ");
                    }
                }
            }
            else
            {
                if (_RbChar.Checked)
                {
                    for (int i = 0; i < RxDataByteArray.Length; i++)
                    {
                        lStringBuilder.Append((char)RxDataByteArray[i]);
                    }
                }
                if (_Rb8Bit.Checked)
                {
                    for (int i = 0; i < RxDataByteArray.Length; i++)
                    {
                        lStringBuilder.Append(RxDataByteArray[i] + " ");
                    }
                }
                if (_Rb16Bit.Checked)
                {
                    for (int i = 0; i < RxDataByteArray.Length / 2; i++)
                    {
                        // Unsigned 16-bit: FF FE gives 65534.
                        lStringBuilder.Append(256 * (RxDataByteArray[2 * i + 0]) + (RxDataByteArray[2 * i + 1]) + " ");
                    }
                }
                if (_Rb32Bit.Checked)
                {
                    for (int i = 0; i < RxDataByteArray.Length / 4; i++)
                    {
                        // The long factors keep values above int range exact, e.g. FF FF FF FF
                        // gives 4294967295.
                        lStringBuilder.Append((
                            16777216L * (RxDataByteArray[4 * i + 0]) +
                               65536L * (RxDataByteArray[4 * i + 1]) +
                                 256L * (RxDataByteArray[4 * i + 2]) +
                                        (RxDataByteArray[4 * i + 3]) + " "));
                    }
                }
                if (_Rb64Bit.Checked)
                {
                    for (int i = 0; i < RxDataByteArray.Length / 8; i++)
                    {
                        // Unsigned 64-bit: eight FF bytes give 18446744073709551615.
                        UInt64 lValue = (UInt64)RxDataByteArray[8 * i + 0] << 56;
                        lValue += (UInt64)RxDataByteArray[8 * i + 1] << 48;
                        lValue += (UInt64)RxDataByteArray[8 * i + 2] << 40;
                        lValue += (UInt64)RxDataByteArray[8 * i + 3] << 32;
                        lValue += (UInt64)RxDataByteArray[8 * i + 4] << 24;
                        lValue += (UInt64)RxDataByteArray[8 * i + 5] << 16;
                        lValue += (UInt64)RxDataByteArray[8 * i + 6] << 8;
                        lValue += (UInt64)RxDataByteArray[8 * i + 7];

                        lStringBuilder.Append(lValue + " ");
                    }
                }
            }
            _tbRxDataDez.Text = lStringBuilder.ToString();
        }

        /// <summary>
        /// The checksum is the byte sum of address, command, data length and every data byte,
        /// wrapping modulo 256, then bitwise inverted. Example with address 00, command D0 and data
        /// 01: 00 + D0 + 01 + 01 = D2, inverted gives 2D.
        /// </summary>
        private void UpdateTxChecksum(Boolean aCorrectTxData)
        {
            try
            {
                byte[] TxDataByteArray = StringToByteArray(_tbTxData.Text);
                byte TxCommand = Convert.ToByte(_tbTxCommand.Text, 16);
                byte TxChecksum = 0;

                TxChecksum += (byte)(_Connector.DeviceAddress);
                TxChecksum += TxCommand;
                // Only the low 8 bits of the length enter the sum.
                TxChecksum += (byte)(TxDataByteArray.Length);

                for (int i = 0; i < TxDataByteArray.Length; ++i)
                {
                    TxChecksum += TxDataByteArray[i];
                }
                TxChecksum = (byte)~TxChecksum;

                _tbTxChecksum.Text = TxChecksum.ToString("X2");
                _tbTxSize.Text = TxDataByteArray.Length.ToString("X2");

                // The data box is rewritten in canonical form, e.g. "1  a" becomes "01 0A". The
                // TextChanged path passes false, because setting Text there would fire TextChanged
                // again.
                if (aCorrectTxData)
                {
                    _tbTxData.Text = ByteArrayToString(TxDataByteArray);
                }
            }
            catch (Exception lException)
            {
                // On a parse error the size and checksum boxes keep their previous values.
                MessageBox.Show(lException.Message, "Error", MessageBoxButtons.OK);
            }
        }


        /// <summary>
        /// Same sum-and-invert scheme as the transmit checksum, with the error-state byte added. It
        /// reads the receive boxes, so the send handler fills them before calling this.
        /// </summary>
        private void UpdateRxChecksum()
        {
            try
            {
                byte[] RxDataByteArray = StringToByteArray(_tbRxData.Text);
                byte RxCommand = Convert.ToByte(_tbRxCommand.Text, 16);
                byte RxErrorstate = Convert.ToByte(_tbRxErrorstate.Text, 16);

                byte RxChecksum = 0;

                RxChecksum += (byte)(_Connector.DeviceAddress);
                RxChecksum += RxCommand;
                RxChecksum += RxErrorstate;
                RxChecksum += (byte)(RxDataByteArray.Length);

                for (int i = 0; i < RxDataByteArray.Length; ++i)
                {
                    RxChecksum += RxDataByteArray[i];
                }
                RxChecksum = (byte)~RxChecksum;

                _tbRxChecksum.Text = RxChecksum.ToString("X2");
            }
            catch (Exception lException)
            {
                MessageBox.Show(lException.Message, "Error", MessageBoxButtons.OK);
            }
        }


        // event handler routine shall be implemented for any aAppEventNotifier.AppEventType
        public override void AppEventHandler(AppEventNotifier.AppEventType aEventReason)
        {
            try
            {
                // Disabling the panel before a disconnect also disables its child controls, so
                // nothing can be sent meanwhile. On connect, focus or settings change, the address
                // may differ, so the transmit checksum and address are refreshed and the old reply
                // is cleared.
                switch (aEventReason)
                {
                    case AppEventNotifier.AppEventType.DeviceWillDisconnect:
                        this.Enabled = false;
                        break;
                    case AppEventNotifier.AppEventType.DeviceConnected:
                    case AppEventNotifier.AppEventType.TabPageEntersFocus:
                    case AppEventNotifier.AppEventType.DeviceSettingsChanged:
                        // Not connected: the panel keeps its current enabled state and fields.
                        if (!(_Connector.Connected))
                        {
                            break;
                        }
                        this.Enabled = true;

                        UpdateTxChecksum(false);

                        _tbRxAddress.Text = "";
                        _tbRxCommand.Text = "";
                        _tbRxSize.Text = "";
                        _tbRxData.Text = "";
                        _tbRxDataDez.Text = "";
                        _tbRxErrorstate.Text = "";
                        _tbRxChecksum.Text = "";

                        this._tbTxAddress.Text = this._Connector.DeviceAddress.ToString("X2");

                        break;

                    case AppEventNotifier.AppEventType.ApplicationWillClose:
                    case AppEventNotifier.AppEventType.ConnectionOpened:
                    case AppEventNotifier.AppEventType.ConnectionWillClose:
                    case AppEventNotifier.AppEventType.TabPageLeavesFocus:
                        break;
                    default:
                        // Any enum value not listed throws here and ends up in the message box
                        // below.
                        throw new Exception(GetType().Name + ".AppEventHandler: there is not case for the enum '" + aEventReason + "'.");
                }
            }
            catch (Exception lException)
            {
                MessageBox.Show(lException.Message, "Error", MessageBoxButtons.OK);
            }
        }

        private void _BtnSend_Click(object sender, EventArgs e)
        {
            byte[] TxData = new byte[0];
            byte   RxErrorstate = 0;
            byte[] RxData = new byte[0];
            byte TxCommand = 0;

            try
            {
                // Cleared first, so a failed send leaves the reply fields empty instead of showing
                // an older reply.
                _tbRxAddress.Text = "";
                _tbRxCommand.Text = "";
                _tbRxSize.Text = "";
                _tbRxData.Text = "";
                _tbRxDataDez.Text = "";
                _tbRxErrorstate.Text = "";
                _tbRxChecksum.Text = "";

                // Stays empty if parsing below throws, because it is refilled only after both
                // parses succeed.
                _tbTxAddress.Text = "";

                TxData = StringToByteArray(_tbTxData.Text);
                TxCommand =  Convert.ToByte(this._tbTxCommand.Text,16);

                this._tbTxAddress.Text = this._Connector.DeviceAddress.ToString("X2");
                // Normalises the command box to two hex digits, e.g. "d" becomes "0D".
                this._tbTxCommand.Text = TxCommand.ToString("X2");

                UpdateTxChecksum(true);

                // Reply fields below are filled only if this call returns without throwing.
                _Connector.Transceive(500, TxCommand, TxData, out RxErrorstate, out RxData);

                _tbRxData.Text = ByteArrayToString(RxData);
                
                _tbRxAddress.Text = this._Connector.DeviceAddress.ToString("X2");
                // Address, command and error state shown here come from the connector and the sent
                // command, not from the received array.
                _tbRxCommand.Text = TxCommand.ToString("X2");
                _tbRxSize.Text = RxData.Length.ToString("X2");
                _tbRxErrorstate.Text = "00";

                // Both read the receive boxes just set, so this order is required.
                UpdateRxChecksum();
                UpdateDezimalTextbox();
            }
            catch (Exception lException)
            {
                // If the third space-separated word of the message contains a colon, that word is
                // trimmed of colons at both ends, parsed as a decimal byte and passed to
                // TranslateErrorCode. For example, a third word "67:" gives code 67. A non-numeric
                // word or a value above 255 makes Convert.ToByte throw from inside this catch
                // block.
                string[] words = lException.Message.Split(' ');
                if (words.Length > 2 && words[2].Contains(":"))
                {
                    words[2] = words[2].Trim(':');
                    UInt32 errorCode = Convert.ToByte(words[2], 10);
                    MessageBox.Show(_Connector.Device.TranslateErrorCode(errorCode), "Error", MessageBoxButtons.OK);
                 }
                else
                {
                    MessageBox.Show(lException.Message, "Error", MessageBoxButtons.OK);
                 }
            }
        }

        private void _tbTxCommand_Leave(object sender, EventArgs e)
        {
            // Recomputes the checksum for the new command without rewriting the data text.
            UpdateTxChecksum(false);
        }

        private void _tbTxData_TextChanged(object sender, EventArgs e)
        {
            // Runs on every keystroke, so any intermediate text that does not parse shows the
            // error box.
            UpdateTxChecksum(false);
        }

        private void _tbTxData_Leave(object sender, EventArgs e)
        {
            // On leaving the box the data is also rewritten in canonical spaced hex.
            UpdateTxChecksum(true);
        }

        private void _CbSigned_CheckedChanged(object sender, EventArgs e)
        {
            // The display options only re-render existing reply text; with an empty reply the view
            // stays empty.
            UpdateDezimalTextbox();
        }

        private void _Rb8Bit_CheckedChanged(object sender, EventArgs e)
        {
            // RadioButton raises CheckedChanged for both the button being unchecked and the one
            // being checked, so one switch re-renders twice with the same final result.
            UpdateDezimalTextbox();
        }

        private void _Rb16Bit_CheckedChanged(object sender, EventArgs e)
        {
            UpdateDezimalTextbox();
        }

        private void _Rb32Bit_CheckedChanged(object sender, EventArgs e)
        {
            UpdateDezimalTextbox();
        }

        private void _RbChar_CheckedChanged(object sender, EventArgs e)
        {
            UpdateDezimalTextbox();
        }

        private void _Rb64Bit_CheckedChanged(object sender, EventArgs e)
        {
            UpdateDezimalTextbox();
        }

        private void _tbTxCommand_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the command box sends, as if Send were clicked.
            if (e.KeyCode == Keys.Enter)
            {
                _BtnSend.PerformClick();
            }
        }

        private void _tbTxData_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Enter in the data box also sends.
                _BtnSend.PerformClick();
            }
        }

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit dispose, then the base class
            // releases the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.GroupBox groupBox1 = new System.Windows.Forms.GroupBox();
            this.label23 = new System.Windows.Forms.Label();
            this._tbRxAddress = new System.Windows.Forms.TextBox();
            this.label24 = new System.Windows.Forms.Label();
            this._RbChar = new System.Windows.Forms.RadioButton();
            this._Rb64Bit = new System.Windows.Forms.RadioButton();
            this.label22 = new System.Windows.Forms.Label();
            this._CbSigned = new System.Windows.Forms.CheckBox();
            this._Rb32Bit = new System.Windows.Forms.RadioButton();
            this._Rb16Bit = new System.Windows.Forms.RadioButton();
            this._Rb8Bit = new System.Windows.Forms.RadioButton();
            this._tbRxDataDez = new System.Windows.Forms.TextBox();
            this.label21 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this._tbTxAddress = new System.Windows.Forms.TextBox();
            this.label20 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this._tbRxData = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this._tbRxChecksum = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this._tbRxSize = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this._tbRxErrorstate = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this._tbRxCommand = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this._tbTxData = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this._tbTxChecksum = new System.Windows.Forms.TextBox();
            this._tbTxSize = new System.Windows.Forms.TextBox();
            this._tbTxCommand = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this._lbChecksum = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this._BtnSend = new System.Windows.Forms.Button();
            groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.BackColor = System.Drawing.SystemColors.Control;
            groupBox1.Controls.Add(this.label23);
            groupBox1.Controls.Add(this._tbRxAddress);
            groupBox1.Controls.Add(this.label24);
            groupBox1.Controls.Add(this._RbChar);
            groupBox1.Controls.Add(this._Rb64Bit);
            groupBox1.Controls.Add(this.label22);
            groupBox1.Controls.Add(this._CbSigned);
            groupBox1.Controls.Add(this._Rb32Bit);
            groupBox1.Controls.Add(this._Rb16Bit);
            groupBox1.Controls.Add(this._Rb8Bit);
            groupBox1.Controls.Add(this._tbRxDataDez);
            groupBox1.Controls.Add(this.label21);
            groupBox1.Controls.Add(this.label19);
            groupBox1.Controls.Add(this._tbTxAddress);
            groupBox1.Controls.Add(this.label20);
            groupBox1.Controls.Add(this.label18);
            groupBox1.Controls.Add(this.label17);
            groupBox1.Controls.Add(this.label16);
            groupBox1.Controls.Add(this.label15);
            groupBox1.Controls.Add(this.label14);
            groupBox1.Controls.Add(this.label13);
            groupBox1.Controls.Add(this.label12);
            groupBox1.Controls.Add(this.label2);
            groupBox1.Controls.Add(this.label11);
            groupBox1.Controls.Add(this.label10);
            groupBox1.Controls.Add(this._tbRxData);
            groupBox1.Controls.Add(this.label9);
            groupBox1.Controls.Add(this._tbRxChecksum);
            groupBox1.Controls.Add(this.label8);
            groupBox1.Controls.Add(this._tbRxSize);
            groupBox1.Controls.Add(this.label7);
            groupBox1.Controls.Add(this._tbRxErrorstate);
            groupBox1.Controls.Add(this.label5);
            groupBox1.Controls.Add(this._tbRxCommand);
            groupBox1.Controls.Add(this.label6);
            groupBox1.Controls.Add(this._tbTxData);
            groupBox1.Controls.Add(this.label4);
            groupBox1.Controls.Add(this._tbTxChecksum);
            groupBox1.Controls.Add(this._tbTxSize);
            groupBox1.Controls.Add(this._tbTxCommand);
            groupBox1.Controls.Add(this.label3);
            groupBox1.Controls.Add(this._lbChecksum);
            groupBox1.Controls.Add(this.label1);
            groupBox1.Controls.Add(this._BtnSend);
            groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            groupBox1.Location = new System.Drawing.Point(0, 0);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(957, 382);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "SHDLC low level Command";
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.BackColor = System.Drawing.Color.Transparent;
            this.label23.Location = new System.Drawing.Point(63, 117);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(18, 13);
            this.label23.TabIndex = 64;
            this.label23.Text = "0x";
            // 
            // _tbRxAddress
            // 
            this._tbRxAddress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._tbRxAddress.Location = new System.Drawing.Point(81, 115);
            this._tbRxAddress.Name = "_tbRxAddress";
            this._tbRxAddress.ReadOnly = true;
            this._tbRxAddress.Size = new System.Drawing.Size(30, 20);
            this._tbRxAddress.TabIndex = 63;
            this._tbRxAddress.TabStop = false;
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(6, 117);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(48, 13);
            this.label24.TabIndex = 62;
            this.label24.Text = "Address:";
            // 
            // _RbChar
            // 
            this._RbChar.AutoSize = true;
            this._RbChar.Location = new System.Drawing.Point(172, 250);
            this._RbChar.Name = "_RbChar";
            this._RbChar.Size = new System.Drawing.Size(47, 17);
            this._RbChar.TabIndex = 4;
            this._RbChar.Text = "Char";
            this._RbChar.UseVisualStyleBackColor = true;
            this._RbChar.CheckedChanged += new System.EventHandler(this._RbChar_CheckedChanged);
            // 
            // _Rb64Bit
            // 
            this._Rb64Bit.AutoSize = true;
            this._Rb64Bit.Location = new System.Drawing.Point(392, 251);
            this._Rb64Bit.Name = "_Rb64Bit";
            this._Rb64Bit.Size = new System.Drawing.Size(52, 17);
            this._Rb64Bit.TabIndex = 8;
            this._Rb64Bit.Text = "64 Bit";
            this._Rb64Bit.UseVisualStyleBackColor = true;
            this._Rb64Bit.CheckedChanged += new System.EventHandler(this._Rb64Bit_CheckedChanged);
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(54, 253);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(48, 13);
            this.label22.TabIndex = 61;
            this.label22.Text = "Decimal:";
            // 
            // _CbSigned
            // 
            this._CbSigned.AutoSize = true;
            this._CbSigned.Checked = true;
            this._CbSigned.CheckState = System.Windows.Forms.CheckState.Checked;
            this._CbSigned.Location = new System.Drawing.Point(107, 252);
            this._CbSigned.Name = "_CbSigned";
            this._CbSigned.Size = new System.Drawing.Size(59, 17);
            this._CbSigned.TabIndex = 3;
            this._CbSigned.Text = "Signed";
            this._CbSigned.UseVisualStyleBackColor = true;
            this._CbSigned.CheckedChanged += new System.EventHandler(this._CbSigned_CheckedChanged);
            // 
            // _Rb32Bit
            // 
            this._Rb32Bit.AutoSize = true;
            this._Rb32Bit.Location = new System.Drawing.Point(334, 251);
            this._Rb32Bit.Name = "_Rb32Bit";
            this._Rb32Bit.Size = new System.Drawing.Size(52, 17);
            this._Rb32Bit.TabIndex = 7;
            this._Rb32Bit.Text = "32 Bit";
            this._Rb32Bit.UseVisualStyleBackColor = true;
            this._Rb32Bit.CheckedChanged += new System.EventHandler(this._Rb32Bit_CheckedChanged);
            // 
            // _Rb16Bit
            // 
            this._Rb16Bit.AutoSize = true;
            this._Rb16Bit.Checked = true;
            this._Rb16Bit.Location = new System.Drawing.Point(276, 251);
            this._Rb16Bit.Name = "_Rb16Bit";
            this._Rb16Bit.Size = new System.Drawing.Size(52, 17);
            this._Rb16Bit.TabIndex = 6;
            this._Rb16Bit.TabStop = true;
            this._Rb16Bit.Text = "16 Bit";
            this._Rb16Bit.UseVisualStyleBackColor = true;
            this._Rb16Bit.CheckedChanged += new System.EventHandler(this._Rb16Bit_CheckedChanged);
            // 
            // _Rb8Bit
            // 
            this._Rb8Bit.AutoSize = true;
            this._Rb8Bit.Location = new System.Drawing.Point(224, 251);
            this._Rb8Bit.Name = "_Rb8Bit";
            this._Rb8Bit.Size = new System.Drawing.Size(46, 17);
            this._Rb8Bit.TabIndex = 5;
            this._Rb8Bit.Text = "8 Bit";
            this._Rb8Bit.UseVisualStyleBackColor = true;
            this._Rb8Bit.CheckedChanged += new System.EventHandler(this._Rb8Bit_CheckedChanged);
            // 
            // _tbRxDataDez
            // 
            this._tbRxDataDez.BackColor = System.Drawing.SystemColors.Window;
            this._tbRxDataDez.Location = new System.Drawing.Point(56, 273);
            this._tbRxDataDez.Multiline = true;
            this._tbRxDataDez.Name = "_tbRxDataDez";
            this._tbRxDataDez.ReadOnly = true;
            this._tbRxDataDez.Size = new System.Drawing.Size(895, 102);
            this._tbRxDataDez.TabIndex = 56;
            this._tbRxDataDez.TabStop = false;
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.BackColor = System.Drawing.Color.Transparent;
            this.label21.Location = new System.Drawing.Point(38, 145);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(18, 13);
            this.label21.TabIndex = 55;
            this.label21.Text = "0x";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.BackColor = System.Drawing.Color.Transparent;
            this.label19.Location = new System.Drawing.Point(63, 38);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(18, 13);
            this.label19.TabIndex = 54;
            this.label19.Text = "0x";
            // 
            // _tbTxAddress
            // 
            this._tbTxAddress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._tbTxAddress.Location = new System.Drawing.Point(81, 36);
            this._tbTxAddress.Name = "_tbTxAddress";
            this._tbTxAddress.ReadOnly = true;
            this._tbTxAddress.Size = new System.Drawing.Size(30, 20);
            this._tbTxAddress.TabIndex = 53;
            this._tbTxAddress.TabStop = false;
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(6, 38);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(48, 13);
            this.label20.TabIndex = 52;
            this.label20.Text = "Address:";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.BackColor = System.Drawing.Color.Transparent;
            this.label18.Location = new System.Drawing.Point(63, 64);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(18, 13);
            this.label18.TabIndex = 51;
            this.label18.Text = "0x";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.BackColor = System.Drawing.Color.Transparent;
            this.label17.Location = new System.Drawing.Point(173, 38);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(18, 13);
            this.label17.TabIndex = 50;
            this.label17.Text = "0x";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.BackColor = System.Drawing.Color.Transparent;
            this.label16.Location = new System.Drawing.Point(259, 38);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(18, 13);
            this.label16.TabIndex = 49;
            this.label16.Text = "0x";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.BackColor = System.Drawing.Color.Transparent;
            this.label15.Location = new System.Drawing.Point(488, 117);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(18, 13);
            this.label15.TabIndex = 48;
            this.label15.Text = "0x";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.BackColor = System.Drawing.Color.Transparent;
            this.label14.Location = new System.Drawing.Point(375, 117);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(18, 13);
            this.label14.TabIndex = 47;
            this.label14.Text = "0x";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.BackColor = System.Drawing.Color.Transparent;
            this.label13.Location = new System.Drawing.Point(292, 117);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(18, 13);
            this.label13.TabIndex = 46;
            this.label13.Text = "0x";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.BackColor = System.Drawing.Color.Transparent;
            this.label12.Location = new System.Drawing.Point(174, 117);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(18, 13);
            this.label12.TabIndex = 45;
            this.label12.Text = "0x";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Location = new System.Drawing.Point(373, 38);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(18, 13);
            this.label2.TabIndex = 44;
            this.label2.Text = "0x";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label11.Location = new System.Drawing.Point(6, 93);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(103, 13);
            this.label11.TabIndex = 43;
            this.label11.Text = "Received Frame:";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label10.Location = new System.Drawing.Point(6, 16);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(97, 13);
            this.label10.TabIndex = 42;
            this.label10.Text = "Transmit Frame:";
            // 
            // _tbRxData
            // 
            this._tbRxData.BackColor = System.Drawing.SystemColors.Window;
            this._tbRxData.Location = new System.Drawing.Point(56, 142);
            this._tbRxData.Multiline = true;
            this._tbRxData.Name = "_tbRxData";
            this._tbRxData.ReadOnly = true;
            this._tbRxData.Size = new System.Drawing.Size(895, 102);
            this._tbRxData.TabIndex = 3;
            this._tbRxData.TabStop = false;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(6, 145);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(33, 13);
            this.label9.TabIndex = 40;
            this.label9.Text = "Data:";
            // 
            // _tbRxChecksum
            // 
            this._tbRxChecksum.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._tbRxChecksum.Location = new System.Drawing.Point(506, 115);
            this._tbRxChecksum.Name = "_tbRxChecksum";
            this._tbRxChecksum.ReadOnly = true;
            this._tbRxChecksum.Size = new System.Drawing.Size(30, 20);
            this._tbRxChecksum.TabIndex = 39;
            this._tbRxChecksum.TabStop = false;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(429, 117);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(60, 13);
            this.label8.TabIndex = 38;
            this.label8.Text = "Checksum:";
            // 
            // _tbRxSize
            // 
            this._tbRxSize.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._tbRxSize.Location = new System.Drawing.Point(393, 115);
            this._tbRxSize.Name = "_tbRxSize";
            this._tbRxSize.ReadOnly = true;
            this._tbRxSize.Size = new System.Drawing.Size(30, 20);
            this._tbRxSize.TabIndex = 37;
            this._tbRxSize.TabStop = false;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(346, 117);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(30, 13);
            this.label7.TabIndex = 36;
            this.label7.Text = "Size:";
            // 
            // _tbRxErrorstate
            // 
            this._tbRxErrorstate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._tbRxErrorstate.Location = new System.Drawing.Point(310, 115);
            this._tbRxErrorstate.Name = "_tbRxErrorstate";
            this._tbRxErrorstate.ReadOnly = true;
            this._tbRxErrorstate.Size = new System.Drawing.Size(30, 20);
            this._tbRxErrorstate.TabIndex = 0;
            this._tbRxErrorstate.TabStop = false;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(229, 117);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(63, 13);
            this.label5.TabIndex = 2;
            this.label5.Text = "Error status:";
            // 
            // _tbRxCommand
            // 
            this._tbRxCommand.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._tbRxCommand.Location = new System.Drawing.Point(192, 115);
            this._tbRxCommand.Name = "_tbRxCommand";
            this._tbRxCommand.ReadOnly = true;
            this._tbRxCommand.Size = new System.Drawing.Size(30, 20);
            this._tbRxCommand.TabIndex = 33;
            this._tbRxCommand.TabStop = false;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(117, 117);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(57, 13);
            this.label6.TabIndex = 32;
            this.label6.Text = "Command:";
            // 
            // _tbTxData
            // 
            this._tbTxData.Location = new System.Drawing.Point(81, 61);
            this._tbTxData.Name = "_tbTxData";
            this._tbTxData.Size = new System.Drawing.Size(866, 20);
            this._tbTxData.TabIndex = 1;
            this._tbTxData.Text = "01";
            this._tbTxData.TextChanged += new System.EventHandler(this._tbTxData_TextChanged);
            this._tbTxData.KeyDown += new System.Windows.Forms.KeyEventHandler(this._tbTxData_KeyDown);
            this._tbTxData.Leave += new System.EventHandler(this._tbTxData_Leave);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 64);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(33, 13);
            this.label4.TabIndex = 30;
            this.label4.Text = "Data:";
            // 
            // _tbTxChecksum
            // 
            this._tbTxChecksum.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._tbTxChecksum.Location = new System.Drawing.Point(391, 36);
            this._tbTxChecksum.Name = "_tbTxChecksum";
            this._tbTxChecksum.ReadOnly = true;
            this._tbTxChecksum.Size = new System.Drawing.Size(27, 20);
            this._tbTxChecksum.TabIndex = 29;
            this._tbTxChecksum.TabStop = false;
            // 
            // _tbTxSize
            // 
            this._tbTxSize.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._tbTxSize.Location = new System.Drawing.Point(277, 36);
            this._tbTxSize.Name = "_tbTxSize";
            this._tbTxSize.ReadOnly = true;
            this._tbTxSize.Size = new System.Drawing.Size(31, 20);
            this._tbTxSize.TabIndex = 28;
            this._tbTxSize.TabStop = false;
            // 
            // _tbTxCommand
            // 
            this._tbTxCommand.Location = new System.Drawing.Point(191, 35);
            this._tbTxCommand.Name = "_tbTxCommand";
            this._tbTxCommand.Size = new System.Drawing.Size(33, 20);
            this._tbTxCommand.TabIndex = 0;
            this._tbTxCommand.Text = "D0";
            this._tbTxCommand.KeyDown += new System.Windows.Forms.KeyEventHandler(this._tbTxCommand_KeyDown);
            this._tbTxCommand.Leave += new System.EventHandler(this._tbTxCommand_Leave);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(230, 38);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(30, 13);
            this.label3.TabIndex = 26;
            this.label3.Text = "Size:";
            // 
            // _lbChecksum
            // 
            this._lbChecksum.AutoSize = true;
            this._lbChecksum.Location = new System.Drawing.Point(314, 38);
            this._lbChecksum.Name = "_lbChecksum";
            this._lbChecksum.Size = new System.Drawing.Size(60, 13);
            this._lbChecksum.TabIndex = 24;
            this._lbChecksum.Text = "Checksum:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(117, 38);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(57, 13);
            this.label1.TabIndex = 22;
            this.label1.Text = "Command:";
            // 
            // _BtnSend
            // 
            this._BtnSend.Location = new System.Drawing.Point(857, 32);
            this._BtnSend.Name = "_BtnSend";
            this._BtnSend.Size = new System.Drawing.Size(90, 23);
            this._BtnSend.TabIndex = 2;
            this._BtnSend.Text = "Send";
            this._BtnSend.UseVisualStyleBackColor = true;
            this._BtnSend.Click += new System.EventHandler(this._BtnSend_Click);
            // 
            // ShdlcCommandsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(groupBox1);
            this.MinimumSize = new System.Drawing.Size(0, 382);
            this.Name = "ShdlcCommandsPanel";
            this.Size = new System.Drawing.Size(957, 382);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        // all controls get defined here (below)

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label _lbChecksum;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button _BtnSend;
        /// <summary>
        /// Read-only; written by UpdateTxChecksum.
        /// </summary>
        private System.Windows.Forms.TextBox _tbTxChecksum;
        private System.Windows.Forms.TextBox _tbTxSize;
        private System.Windows.Forms.TextBox _tbTxCommand;
        /// <summary>
        /// Editable; its text is the data source for each send and for the transmit size and
        /// checksum.
        /// </summary>
        private System.Windows.Forms.TextBox _tbTxData;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox _tbRxSize;
        private System.Windows.Forms.Label label7;
        /// <summary>
        /// Read-only; parsed as hex by UpdateRxChecksum, so it must hold a valid byte before that
        /// runs.
        /// </summary>
        private System.Windows.Forms.TextBox _tbRxErrorstate;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox _tbRxCommand;
        private System.Windows.Forms.Label label6;
        /// <summary>
        /// Read-only hex reply; source text for both the decimal view and the receive checksum.
        /// </summary>
        private System.Windows.Forms.TextBox _tbRxData;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox _tbRxChecksum;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.TextBox _tbTxAddress;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label21;
        /// <summary>
        /// Checked by default, so the decimal view starts signed.
        /// </summary>
        private System.Windows.Forms.CheckBox _CbSigned;
        private System.Windows.Forms.RadioButton _Rb32Bit;
        /// <summary>
        /// Checked by default; the radio buttons share one group box, so at most one width is
        /// active.
        /// </summary>
        private System.Windows.Forms.RadioButton _Rb16Bit;
        private System.Windows.Forms.RadioButton _Rb8Bit;
        /// <summary>
        /// Read-only; rebuilt entirely on each UpdateDezimalTextbox call.
        /// </summary>
        private System.Windows.Forms.TextBox _tbRxDataDez;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.RadioButton _RbChar;
        private System.Windows.Forms.RadioButton _Rb64Bit;
        #endregion

        private Label label23;
        /// <summary>
        /// Read-only; set from the connector address after a successful send and cleared by resets.
        /// </summary>
        private TextBox _tbRxAddress;
        private Label label24;
    }
}
