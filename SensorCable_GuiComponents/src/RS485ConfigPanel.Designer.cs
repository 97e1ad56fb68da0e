namespace SensorCable_GuiComponents
{
    partial class RS485ConfigPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
            this._BtnWriteReplyDelay = new System.Windows.Forms.Button();
            this._BtnReadReplyDelay = new System.Windows.Forms.Button();
            this._NudReplyDelay = new System.Windows.Forms.NumericUpDown();
            System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
            this._NudDeviceAddress = new System.Windows.Forms.NumericUpDown();
            this._BtnWriteTermination = new System.Windows.Forms.Button();
            this._BtnReadTermination = new System.Windows.Forms.Button();
            this._cbTermination = new System.Windows.Forms.CheckBox();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            this._BtnWriteAddress = new System.Windows.Forms.Button();
            this._BtnReadAddress = new System.Windows.Forms.Button();
            this._BtnWriteBaudrate = new System.Windows.Forms.Button();
            this._BtnReadBaudrate = new System.Windows.Forms.Button();
            this._CbxDeviceBaudrate = new System.Windows.Forms.ComboBox();
            System.Windows.Forms.Label label6 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label4 = new System.Windows.Forms.Label();
            System.Windows.Forms.GroupBox gbxSystem = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this._NudReplyDelay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._NudDeviceAddress)).BeginInit();
            gbxSystem.SuspendLayout();
            this.SuspendLayout();
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(208, 104);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(18, 13);
            label3.TabIndex = 31;
            label3.Text = "us";
            // 
            // _BtnWriteReplyDelay
            // 
            this._BtnWriteReplyDelay.Location = new System.Drawing.Point(824, 99);
            this._BtnWriteReplyDelay.Name = "_BtnWriteReplyDelay";
            this._BtnWriteReplyDelay.Size = new System.Drawing.Size(119, 23);
            this._BtnWriteReplyDelay.TabIndex = 30;
            this._BtnWriteReplyDelay.Text = "Write to Device";
            this._BtnWriteReplyDelay.UseVisualStyleBackColor = true;
            this._BtnWriteReplyDelay.Click += new System.EventHandler(this._BtnWriteReplyDelay_Click);
            // 
            // _BtnReadReplyDelay
            // 
            this._BtnReadReplyDelay.Location = new System.Drawing.Point(687, 99);
            this._BtnReadReplyDelay.Name = "_BtnReadReplyDelay";
            this._BtnReadReplyDelay.Size = new System.Drawing.Size(119, 23);
            this._BtnReadReplyDelay.TabIndex = 29;
            this._BtnReadReplyDelay.Text = "Read from Device";
            this._BtnReadReplyDelay.UseVisualStyleBackColor = true;
            this._BtnReadReplyDelay.Click += new System.EventHandler(this._BtnReadReplyDelay_Click);
            // 
            // _NudReplyDelay
            // 
            this._NudReplyDelay.Location = new System.Drawing.Point(146, 102);
            this._NudReplyDelay.Maximum = new decimal(new int[] {
            399,
            0,
            0,
            0});
            this._NudReplyDelay.Name = "_NudReplyDelay";
            this._NudReplyDelay.Size = new System.Drawing.Size(56, 20);
            this._NudReplyDelay.TabIndex = 28;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(6, 104);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(73, 13);
            label2.TabIndex = 27;
            label2.Text = "Reply Delay:";
            // 
            // _NudDeviceAddress
            // 
            this._NudDeviceAddress.Location = new System.Drawing.Point(146, 48);
            this._NudDeviceAddress.Maximum = new decimal(new int[] {
            254,
            0,
            0,
            0});
            this._NudDeviceAddress.Name = "_NudDeviceAddress";
            this._NudDeviceAddress.Size = new System.Drawing.Size(56, 20);
            this._NudDeviceAddress.TabIndex = 26;
            // 
            // _BtnWriteTermination
            // 
            this._BtnWriteTermination.Location = new System.Drawing.Point(824, 72);
            this._BtnWriteTermination.Name = "_BtnWriteTermination";
            this._BtnWriteTermination.Size = new System.Drawing.Size(119, 23);
            this._BtnWriteTermination.TabIndex = 8;
            this._BtnWriteTermination.Text = "Write to Device";
            this._BtnWriteTermination.UseVisualStyleBackColor = true;
            this._BtnWriteTermination.Click += new System.EventHandler(this._BtnWriteTermination_Click);
            // 
            // _BtnReadTermination
            // 
            this._BtnReadTermination.Location = new System.Drawing.Point(687, 72);
            this._BtnReadTermination.Name = "_BtnReadTermination";
            this._BtnReadTermination.Size = new System.Drawing.Size(119, 23);
            this._BtnReadTermination.TabIndex = 7;
            this._BtnReadTermination.Text = "Read from Device";
            this._BtnReadTermination.UseVisualStyleBackColor = true;
            this._BtnReadTermination.Click += new System.EventHandler(this._BtnReadTermination_Click);
            // 
            // _cbTermination
            // 
            this._cbTermination.AutoSize = true;
            this._cbTermination.Location = new System.Drawing.Point(146, 76);
            this._cbTermination.Name = "_cbTermination";
            this._cbTermination.Size = new System.Drawing.Size(65, 17);
            this._cbTermination.TabIndex = 6;
            this._cbTermination.Text = "Enabled";
            this._cbTermination.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(6, 77);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(111, 13);
            label1.TabIndex = 25;
            label1.Text = "120 Ohm Termination:";
            // 
            // _BtnWriteAddress
            // 
            this._BtnWriteAddress.Location = new System.Drawing.Point(824, 45);
            this._BtnWriteAddress.Name = "_BtnWriteAddress";
            this._BtnWriteAddress.Size = new System.Drawing.Size(119, 23);
            this._BtnWriteAddress.TabIndex = 5;
            this._BtnWriteAddress.Text = "Write to Device";
            this._BtnWriteAddress.UseVisualStyleBackColor = true;
            this._BtnWriteAddress.Click += new System.EventHandler(this._BtnWriteAddress_Click);
            // 
            // _BtnReadAddress
            // 
            this._BtnReadAddress.Location = new System.Drawing.Point(687, 45);
            this._BtnReadAddress.Name = "_BtnReadAddress";
            this._BtnReadAddress.Size = new System.Drawing.Size(119, 23);
            this._BtnReadAddress.TabIndex = 4;
            this._BtnReadAddress.Text = "Read from Device";
            this._BtnReadAddress.UseVisualStyleBackColor = true;
            this._BtnReadAddress.Click += new System.EventHandler(this._BtnReadAddress_Click);
            // 
            // _BtnWriteBaudrate
            // 
            this._BtnWriteBaudrate.Location = new System.Drawing.Point(824, 18);
            this._BtnWriteBaudrate.Name = "_BtnWriteBaudrate";
            this._BtnWriteBaudrate.Size = new System.Drawing.Size(119, 23);
            this._BtnWriteBaudrate.TabIndex = 2;
            this._BtnWriteBaudrate.Text = "Write to Device";
            this._BtnWriteBaudrate.UseVisualStyleBackColor = true;
            this._BtnWriteBaudrate.Click += new System.EventHandler(this._BtnWriteBaudrate_Click);
            // 
            // _BtnReadBaudrate
            // 
            this._BtnReadBaudrate.Location = new System.Drawing.Point(687, 18);
            this._BtnReadBaudrate.Name = "_BtnReadBaudrate";
            this._BtnReadBaudrate.Size = new System.Drawing.Size(119, 23);
            this._BtnReadBaudrate.TabIndex = 1;
            this._BtnReadBaudrate.Text = "Read from Device";
            this._BtnReadBaudrate.UseVisualStyleBackColor = true;
            this._BtnReadBaudrate.Click += new System.EventHandler(this._BtnReadBaudrate_Click);
            // 
            // _CbxDeviceBaudrate
            // 
            this._CbxDeviceBaudrate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._CbxDeviceBaudrate.FormattingEnabled = true;
            this._CbxDeviceBaudrate.Location = new System.Drawing.Point(146, 20);
            this._CbxDeviceBaudrate.Name = "_CbxDeviceBaudrate";
            this._CbxDeviceBaudrate.Size = new System.Drawing.Size(133, 21);
            this._CbxDeviceBaudrate.TabIndex = 0;
            this._CbxDeviceBaudrate.SelectedIndexChanged += new System.EventHandler(this._CbxDeviceBaudrate_SelectedIndexChanged);
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(6, 23);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(134, 13);
            label6.TabIndex = 10;
            label6.Text = "RS485 (SHDLC) Baudrate:";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(6, 50);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(121, 13);
            label4.TabIndex = 8;
            label4.Text = "RS485 Device Address:";
            // 
            // gbxSystem
            // 
            gbxSystem.BackColor = System.Drawing.SystemColors.Control;
            gbxSystem.Controls.Add(label3);
            gbxSystem.Controls.Add(this._BtnWriteReplyDelay);
            gbxSystem.Controls.Add(this._BtnReadReplyDelay);
            gbxSystem.Controls.Add(this._NudReplyDelay);
            gbxSystem.Controls.Add(label2);
            gbxSystem.Controls.Add(this._NudDeviceAddress);
            gbxSystem.Controls.Add(this._BtnWriteTermination);
            gbxSystem.Controls.Add(this._BtnReadTermination);
            gbxSystem.Controls.Add(this._cbTermination);
            gbxSystem.Controls.Add(label1);
            gbxSystem.Controls.Add(this._BtnWriteAddress);
            gbxSystem.Controls.Add(this._BtnReadAddress);
            gbxSystem.Controls.Add(this._BtnWriteBaudrate);
            gbxSystem.Controls.Add(this._BtnReadBaudrate);
            gbxSystem.Controls.Add(this._CbxDeviceBaudrate);
            gbxSystem.Controls.Add(label6);
            gbxSystem.Controls.Add(label4);
            gbxSystem.Dock = System.Windows.Forms.DockStyle.Fill;
            gbxSystem.Location = new System.Drawing.Point(0, 0);
            gbxSystem.Name = "_GbxSystem";
            gbxSystem.Size = new System.Drawing.Size(957, 136);
            gbxSystem.TabIndex = 0;
            gbxSystem.TabStop = false;
            gbxSystem.Text = "Communication Interface (RS485)";
            // 
            // RS485ConfigPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(gbxSystem);
            this.MinimumSize = new System.Drawing.Size(0, 136);
            this.Name = "RS485ConfigPanel";
            this.Size = new System.Drawing.Size(957, 136);
            ((System.ComponentModel.ISupportInitialize)(this._NudReplyDelay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._NudDeviceAddress)).EndInit();
            gbxSystem.ResumeLayout(false);
            gbxSystem.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ComboBox _CbxDeviceBaudrate;
        private System.Windows.Forms.Button _BtnWriteBaudrate;
        private System.Windows.Forms.Button _BtnReadBaudrate;
        private System.Windows.Forms.Button _BtnWriteAddress;
        private System.Windows.Forms.Button _BtnReadAddress;
        private System.Windows.Forms.Button _BtnWriteTermination;
        private System.Windows.Forms.Button _BtnReadTermination;
        private System.Windows.Forms.CheckBox _cbTermination;
        private System.Windows.Forms.NumericUpDown _NudDeviceAddress;
        private System.Windows.Forms.Button _BtnWriteReplyDelay;
        private System.Windows.Forms.Button _BtnReadReplyDelay;
        private System.Windows.Forms.NumericUpDown _NudReplyDelay;
    }
}
