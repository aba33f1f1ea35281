namespace EncoreClientDashboard.Connections
{
    partial class SerialConnectionEditForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cmbDialFrame = new System.Windows.Forms.ComboBox();
            this.lblDialFrame = new System.Windows.Forms.Label();
            this.cmbDialNumber = new System.Windows.Forms.ComboBox();
            this.cmbPrefix = new System.Windows.Forms.ComboBox();
            this.lblPrefix = new System.Windows.Forms.Label();
            this.tbPreview = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.lblDialNumber = new System.Windows.Forms.Label();
            this.gbSettings = new System.Windows.Forms.GroupBox();
            this.cbIgnoreSignalCheck = new System.Windows.Forms.CheckBox();
            this.cmbBaudRate = new System.Windows.Forms.ComboBox();
            this.lblBaudRate = new System.Windows.Forms.Label();
            this.cmbCOMPort = new System.Windows.Forms.ComboBox();
            this.lblCOMPort = new System.Windows.Forms.Label();
            this.tcSettings.SuspendLayout();
            this.tpGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.gbSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(293, 435);
            this.btnSave.TabIndex = 4;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(374, 435);
            this.btnCancel.TabIndex = 5;
            // 
            // tcSettings
            // 
            this.tcSettings.Size = new System.Drawing.Size(462, 429);
            // 
            // tpGeneral
            // 
            this.tpGeneral.Controls.Add(this.gbSettings);
            this.tpGeneral.Controls.Add(this.groupBox2);
            this.tpGeneral.Size = new System.Drawing.Size(454, 403);
            this.tpGeneral.Controls.SetChildIndex(this.groupBox2, 0);
            this.tpGeneral.Controls.SetChildIndex(this.gbSettings, 0);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cmbDialFrame);
            this.groupBox2.Controls.Add(this.lblDialFrame);
            this.groupBox2.Controls.Add(this.cmbDialNumber);
            this.groupBox2.Controls.Add(this.cmbPrefix);
            this.groupBox2.Controls.Add(this.lblPrefix);
            this.groupBox2.Controls.Add(this.tbPreview);
            this.groupBox2.Controls.Add(this.label13);
            this.groupBox2.Controls.Add(this.lblDialNumber);
            this.groupBox2.Location = new System.Drawing.Point(6, 267);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(439, 130);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Remote Connection";
            // 
            // cmbDialFrame
            // 
            this.cmbDialFrame.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDialFrame.Enabled = false;
            this.cmbDialFrame.FormattingEnabled = true;
            this.cmbDialFrame.Location = new System.Drawing.Point(226, 72);
            this.cmbDialFrame.Name = "cmbDialFrame";
            this.cmbDialFrame.Size = new System.Drawing.Size(121, 21);
            this.cmbDialFrame.TabIndex = 5;
            this.cmbDialFrame.SelectedIndexChanged += new System.EventHandler(this.UpdatePreview_Handler);
            // 
            // lblDialFrame
            // 
            this.lblDialFrame.AutoSize = true;
            this.lblDialFrame.Location = new System.Drawing.Point(13, 75);
            this.lblDialFrame.Name = "lblDialFrame";
            this.lblDialFrame.Size = new System.Drawing.Size(57, 13);
            this.lblDialFrame.TabIndex = 4;
            this.lblDialFrame.Text = "Dial Frame";
            // 
            // cmbDialNumber
            // 
            this.cmbDialNumber.FormattingEnabled = true;
            this.cmbDialNumber.Location = new System.Drawing.Point(226, 18);
            this.cmbDialNumber.Name = "cmbDialNumber";
            this.cmbDialNumber.Size = new System.Drawing.Size(188, 21);
            this.cmbDialNumber.TabIndex = 1;
            this.cmbDialNumber.TextChanged += new System.EventHandler(this.UpdatePreview_Handler);
            // 
            // cmbPrefix
            // 
            this.cmbPrefix.FormattingEnabled = true;
            this.cmbPrefix.Location = new System.Drawing.Point(226, 45);
            this.cmbPrefix.Name = "cmbPrefix";
            this.cmbPrefix.Size = new System.Drawing.Size(121, 21);
            this.cmbPrefix.TabIndex = 3;
            this.cmbPrefix.TextChanged += new System.EventHandler(this.UpdatePreview_Handler);
            // 
            // lblPrefix
            // 
            this.lblPrefix.AutoSize = true;
            this.lblPrefix.Location = new System.Drawing.Point(13, 48);
            this.lblPrefix.Name = "lblPrefix";
            this.lblPrefix.Size = new System.Drawing.Size(33, 13);
            this.lblPrefix.TabIndex = 2;
            this.lblPrefix.Text = "P&refix";
            // 
            // tbPreview
            // 
            this.tbPreview.Location = new System.Drawing.Point(226, 99);
            this.tbPreview.Name = "tbPreview";
            this.tbPreview.ReadOnly = true;
            this.tbPreview.Size = new System.Drawing.Size(188, 20);
            this.tbPreview.TabIndex = 7;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(13, 102);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(45, 13);
            this.label13.TabIndex = 6;
            this.label13.Text = "Preview";
            // 
            // lblDialNumber
            // 
            this.lblDialNumber.AutoSize = true;
            this.lblDialNumber.Location = new System.Drawing.Point(13, 22);
            this.lblDialNumber.Name = "lblDialNumber";
            this.lblDialNumber.Size = new System.Drawing.Size(65, 13);
            this.lblDialNumber.TabIndex = 0;
            this.lblDialNumber.Text = "&Dial Number";
            // 
            // gbSettings
            // 
            this.gbSettings.Controls.Add(this.cbIgnoreSignalCheck);
            this.gbSettings.Controls.Add(this.cmbBaudRate);
            this.gbSettings.Controls.Add(this.lblBaudRate);
            this.gbSettings.Controls.Add(this.cmbCOMPort);
            this.gbSettings.Controls.Add(this.lblCOMPort);
            this.gbSettings.Location = new System.Drawing.Point(6, 164);
            this.gbSettings.Name = "gbSettings";
            this.gbSettings.Size = new System.Drawing.Size(439, 97);
            this.gbSettings.TabIndex = 1;
            this.gbSettings.TabStop = false;
            this.gbSettings.Text = "Settings";
            // 
            // cbIgnoreSignalCheck
            // 
            this.cbIgnoreSignalCheck.AutoSize = true;
            this.cbIgnoreSignalCheck.Enabled = false;
            this.cbIgnoreSignalCheck.Location = new System.Drawing.Point(16, 74);
            this.cbIgnoreSignalCheck.Name = "cbIgnoreSignalCheck";
            this.cbIgnoreSignalCheck.Size = new System.Drawing.Size(122, 17);
            this.cbIgnoreSignalCheck.TabIndex = 4;
            this.cbIgnoreSignalCheck.Text = "Ignore Signal Check";
            this.cbIgnoreSignalCheck.UseVisualStyleBackColor = true;
            // 
            // cmbBaudRate
            // 
            this.cmbBaudRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBaudRate.FormattingEnabled = true;
            this.cmbBaudRate.Items.AddRange(new object[] {
            "110",
            "300",
            "1200",
            "2400",
            "4800",
            "9600",
            "19200",
            "38400",
            "57600",
            "115200",
            "230400",
            "460800",
            "921600"});
            this.cmbBaudRate.Location = new System.Drawing.Point(226, 47);
            this.cmbBaudRate.Name = "cmbBaudRate";
            this.cmbBaudRate.Size = new System.Drawing.Size(91, 21);
            this.cmbBaudRate.TabIndex = 3;
            // 
            // lblBaudRate
            // 
            this.lblBaudRate.AutoSize = true;
            this.lblBaudRate.Location = new System.Drawing.Point(13, 50);
            this.lblBaudRate.Name = "lblBaudRate";
            this.lblBaudRate.Size = new System.Drawing.Size(91, 13);
            this.lblBaudRate.TabIndex = 2;
            this.lblBaudRate.Text = "D&TE / Baud Rate";
            // 
            // cmbCOMPort
            // 
            this.cmbCOMPort.DropDownHeight = 80;
            this.cmbCOMPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCOMPort.FormattingEnabled = true;
            this.cmbCOMPort.IntegralHeight = false;
            this.cmbCOMPort.Location = new System.Drawing.Point(226, 20);
            this.cmbCOMPort.Name = "cmbCOMPort";
            this.cmbCOMPort.Size = new System.Drawing.Size(91, 21);
            this.cmbCOMPort.TabIndex = 1;
            // 
            // lblCOMPort
            // 
            this.lblCOMPort.AutoSize = true;
            this.lblCOMPort.Location = new System.Drawing.Point(13, 23);
            this.lblCOMPort.Name = "lblCOMPort";
            this.lblCOMPort.Size = new System.Drawing.Size(53, 13);
            this.lblCOMPort.TabIndex = 0;
            this.lblCOMPort.Text = "&COM Port";
            // 
            // SerialConnectionEditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(461, 470);
            this.Name = "SerialConnectionEditForm";
            this.Text = "Serial Connection";
            this.tcSettings.ResumeLayout(false);
            this.tpGeneral.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.gbSettings.ResumeLayout(false);
            this.gbSettings.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ComboBox cmbPrefix;
        private System.Windows.Forms.Label lblPrefix;
        private System.Windows.Forms.TextBox tbPreview;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label lblDialNumber;
        private System.Windows.Forms.GroupBox gbSettings;
        private System.Windows.Forms.ComboBox cmbBaudRate;
        private System.Windows.Forms.Label lblBaudRate;
        private System.Windows.Forms.ComboBox cmbCOMPort;
        private System.Windows.Forms.Label lblCOMPort;
        private System.Windows.Forms.ComboBox cmbDialNumber;
        private System.Windows.Forms.ComboBox cmbDialFrame;
        private System.Windows.Forms.Label lblDialFrame;
        protected System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox cbIgnoreSignalCheck;
    }
}
