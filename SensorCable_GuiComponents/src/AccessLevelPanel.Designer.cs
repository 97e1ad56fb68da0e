namespace SensorCable_GuiComponents
{
    partial class AccessLevelPanel
    {
        /// <summary> Required designer variable. </summary>
        private System.ComponentModel.IContainer components = null;


        /// <summary> Clean up any resources being used. </summary>
        /// <param name="disposing"> true if managed resources should be disposed; otherwise, false. </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> Required method for Designer support - do not modify
        /// the contents of this method with the code editor. </summary>
        private void InitializeComponent()
        {
            this._CheckboxVolatile = new System.Windows.Forms.CheckBox();
            this._CbxDeviceAccessLevel = new System.Windows.Forms.ComboBox();
            this._BtnWriteToDevice = new System.Windows.Forms.Button();
            this._BtnReadFromDevice = new System.Windows.Forms.Button();
            System.Windows.Forms.GroupBox groupBox1 = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.Label label4 = new System.Windows.Forms.Label();
            groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.BackColor = System.Drawing.SystemColors.Control;
            groupBox1.Controls.Add(this._CheckboxVolatile);
            groupBox1.Controls.Add(this._CbxDeviceAccessLevel);
            groupBox1.Controls.Add(this._BtnWriteToDevice);
            groupBox1.Controls.Add(this._BtnReadFromDevice);
            groupBox1.Controls.Add(label4);
            groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            groupBox1.Location = new System.Drawing.Point(0, 0);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(957, 55);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "Access Level";
            // 
            // _CheckboxVolatile
            // 
            this._CheckboxVolatile.AutoSize = true;
            this._CheckboxVolatile.Location = new System.Drawing.Point(280, 25);
            this._CheckboxVolatile.Name = "_CheckboxVolatile";
            this._CheckboxVolatile.Size = new System.Drawing.Size(60, 17);
            this._CheckboxVolatile.TabIndex = 21;
            this._CheckboxVolatile.Text = "Volatile";
            this._CheckboxVolatile.UseVisualStyleBackColor = true;
            // 
            // _CbxDeviceAccessLevel
            // 
            this._CbxDeviceAccessLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._CbxDeviceAccessLevel.FormattingEnabled = true;
            this._CbxDeviceAccessLevel.Location = new System.Drawing.Point(118, 23);
            this._CbxDeviceAccessLevel.Name = "_CbxDeviceAccessLevel";
            this._CbxDeviceAccessLevel.Size = new System.Drawing.Size(142, 21);
            this._CbxDeviceAccessLevel.TabIndex = 16;
            // 
            // _BtnWriteToDevice
            // 
            this._BtnWriteToDevice.Location = new System.Drawing.Point(816, 21);
            this._BtnWriteToDevice.Name = "_BtnWriteToDevice";
            this._BtnWriteToDevice.Size = new System.Drawing.Size(119, 23);
            this._BtnWriteToDevice.TabIndex = 20;
            this._BtnWriteToDevice.Text = "Write to Device";
            this._BtnWriteToDevice.UseVisualStyleBackColor = true;
            this._BtnWriteToDevice.Click += new System.EventHandler(this._BtnWriteToDevice_Click);
            // 
            // _BtnReadFromDevice
            // 
            this._BtnReadFromDevice.Location = new System.Drawing.Point(679, 21);
            this._BtnReadFromDevice.Name = "_BtnReadFromDevice";
            this._BtnReadFromDevice.Size = new System.Drawing.Size(119, 23);
            this._BtnReadFromDevice.TabIndex = 19;
            this._BtnReadFromDevice.Text = "Read from Device";
            this._BtnReadFromDevice.UseVisualStyleBackColor = true;
            this._BtnReadFromDevice.Click += new System.EventHandler(this._BtnReadFromDevice_Click);
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(6, 26);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(111, 13);
            label4.TabIndex = 17;
            label4.Text = "Device Access Level:";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(groupBox1);
            this.MinimumSize = new System.Drawing.Size(0, 55);
            this.Name = "AccessLevelPanel";
            this.Size = new System.Drawing.Size(957, 55);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.ComboBox _CbxDeviceAccessLevel;
        private System.Windows.Forms.Button _BtnWriteToDevice;
        private System.Windows.Forms.Button _BtnReadFromDevice;
        private System.Windows.Forms.CheckBox _CheckboxVolatile;


    }
}
