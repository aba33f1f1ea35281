namespace EncoreClientDashboard.Connections
{
    partial class BaseIPConnectionForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TabPage advancedTabPage;
        private System.Windows.Forms.GroupBox remoteConnectionGroupBox;
        private System.Windows.Forms.CheckBox overrideRemoteAddressCheckBox;
        private System.Windows.Forms.ComboBox cmbRemoteAddress;
        private System.Windows.Forms.TextBox tbRemotePort;
        private System.Windows.Forms.Label lblRemotePort;
        private System.Windows.Forms.GroupBox gatewayRoutingGroupBox;
        private System.Windows.Forms.TextBox tbGatewayAddress;
        private System.Windows.Forms.CheckBox cbGatewayAddress;
        private System.Windows.Forms.GroupBox advancedGroupBox;
        private System.Windows.Forms.CheckBox encryptSession;
        private System.Windows.Forms.NumericUpDown streamTimeoutUpDown;
        private System.Windows.Forms.Label streamTimeoutLabel;
        private System.Windows.Forms.CheckBox routeRemovalCheckBox;
        private System.Windows.Forms.ComboBox blockSizeComboBox;
        private System.Windows.Forms.Label blockSizeLabel;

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
            this.advancedTabPage = new System.Windows.Forms.TabPage();
            this.advancedGroupBox = new System.Windows.Forms.GroupBox();
            this.blockSizeComboBox = new System.Windows.Forms.ComboBox();
            this.blockSizeLabel = new System.Windows.Forms.Label();
            this.routeRemovalCheckBox = new System.Windows.Forms.CheckBox();
            this.streamTimeoutLabel = new System.Windows.Forms.Label();
            this.encryptSession = new System.Windows.Forms.CheckBox();
            this.streamTimeoutUpDown = new System.Windows.Forms.NumericUpDown();
            this.remoteConnectionGroupBox = new System.Windows.Forms.GroupBox();
            this.overrideRemoteAddressCheckBox = new System.Windows.Forms.CheckBox();
            this.cmbRemoteAddress = new System.Windows.Forms.ComboBox();
            this.tbRemotePort = new System.Windows.Forms.TextBox();
            this.lblRemotePort = new System.Windows.Forms.Label();
            this.gatewayRoutingGroupBox = new System.Windows.Forms.GroupBox();
            this.tbGatewayAddress = new System.Windows.Forms.TextBox();
            this.cbGatewayAddress = new System.Windows.Forms.CheckBox();
            this.tcSettings.SuspendLayout();
            this.tpGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            this.advancedTabPage.SuspendLayout();
            this.advancedGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.streamTimeoutUpDown)).BeginInit();
            this.remoteConnectionGroupBox.SuspendLayout();
            this.gatewayRoutingGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(293, 259);
            this.btnSave.TabIndex = 2;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(374, 259);
            this.btnCancel.TabIndex = 3;
            // 
            // tcSettings
            // 
            this.tcSettings.Controls.Add(this.advancedTabPage);
            this.tcSettings.Size = new System.Drawing.Size(462, 253);
            this.tcSettings.Controls.SetChildIndex(this.tpCustom, 0);
            this.tcSettings.Controls.SetChildIndex(this.advancedTabPage, 0);
            this.tcSettings.Controls.SetChildIndex(this.tpGeneral, 0);
            // 
            // tpGeneral
            // 
            this.tpGeneral.Controls.Add(this.gatewayRoutingGroupBox);
            this.tpGeneral.Size = new System.Drawing.Size(454, 227);
            this.tpGeneral.Controls.SetChildIndex(this.gatewayRoutingGroupBox, 0);
            // 
            // tpCustom
            // 
            this.tpCustom.Size = new System.Drawing.Size(454, 227);
            // 
            // advancedTabPage
            // 
            this.advancedTabPage.Controls.Add(this.advancedGroupBox);
            this.advancedTabPage.Controls.Add(this.remoteConnectionGroupBox);
            this.advancedTabPage.Location = new System.Drawing.Point(4, 22);
            this.advancedTabPage.Name = "advancedTabPage";
            this.advancedTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.advancedTabPage.Size = new System.Drawing.Size(454, 227);
            this.advancedTabPage.TabIndex = 2;
            this.advancedTabPage.Text = "Advanced";
            this.advancedTabPage.UseVisualStyleBackColor = true;
            // 
            // advancedGroupBox
            // 
            this.advancedGroupBox.Controls.Add(this.blockSizeComboBox);
            this.advancedGroupBox.Controls.Add(this.blockSizeLabel);
            this.advancedGroupBox.Controls.Add(this.routeRemovalCheckBox);
            this.advancedGroupBox.Controls.Add(this.streamTimeoutLabel);
            this.advancedGroupBox.Controls.Add(this.encryptSession);
            this.advancedGroupBox.Controls.Add(this.streamTimeoutUpDown);
            this.advancedGroupBox.Location = new System.Drawing.Point(8, 90);
            this.advancedGroupBox.Name = "advancedGroupBox";
            this.advancedGroupBox.Size = new System.Drawing.Size(437, 131);
            this.advancedGroupBox.TabIndex = 1;
            this.advancedGroupBox.TabStop = false;
            this.advancedGroupBox.Text = "Advanced";
            // 
            // blockSizeComboBox
            // 
            this.blockSizeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.blockSizeComboBox.FormattingEnabled = true;
            this.blockSizeComboBox.Items.AddRange(new object[] {
            "512",
            "1024",
            "1536",
            "2048",
            "2560",
            "3072",
            "3584",
            "4096"});
            this.blockSizeComboBox.Location = new System.Drawing.Point(226, 96);
            this.blockSizeComboBox.Name = "blockSizeComboBox";
            this.blockSizeComboBox.Size = new System.Drawing.Size(78, 21);
            this.blockSizeComboBox.TabIndex = 5;
            // 
            // blockSizeLabel
            // 
            this.blockSizeLabel.AutoSize = true;
            this.blockSizeLabel.Location = new System.Drawing.Point(13, 103);
            this.blockSizeLabel.Name = "blockSizeLabel";
            this.blockSizeLabel.Size = new System.Drawing.Size(57, 13);
            this.blockSizeLabel.TabIndex = 4;
            this.blockSizeLabel.Text = "&Block Size";
            // 
            // routeRemovalCheckBox
            // 
            this.routeRemovalCheckBox.AutoSize = true;
            this.routeRemovalCheckBox.Location = new System.Drawing.Point(16, 73);
            this.routeRemovalCheckBox.Name = "routeRemovalCheckBox";
            this.routeRemovalCheckBox.Size = new System.Drawing.Size(265, 17);
            this.routeRemovalCheckBox.TabIndex = 3;
            this.routeRemovalCheckBox.Text = "Remove &Gateway Routes on initiating connections";
            this.routeRemovalCheckBox.UseVisualStyleBackColor = true;
            // 
            // streamTimeoutLabel
            // 
            this.streamTimeoutLabel.AutoSize = true;
            this.streamTimeoutLabel.Location = new System.Drawing.Point(13, 45);
            this.streamTimeoutLabel.Name = "streamTimeoutLabel";
            this.streamTimeoutLabel.Size = new System.Drawing.Size(95, 13);
            this.streamTimeoutLabel.TabIndex = 1;
            this.streamTimeoutLabel.Text = "&Stream Timeout (s)";
            // 
            // encryptSession
            // 
            this.encryptSession.AutoSize = true;
            this.encryptSession.Location = new System.Drawing.Point(16, 20);
            this.encryptSession.Name = "encryptSession";
            this.encryptSession.Size = new System.Drawing.Size(102, 17);
            this.encryptSession.TabIndex = 0;
            this.encryptSession.Text = "Encrypt &Session";
            this.encryptSession.UseVisualStyleBackColor = true;
            // 
            // streamTimeoutUpDown
            // 
            this.streamTimeoutUpDown.Location = new System.Drawing.Point(226, 38);
            this.streamTimeoutUpDown.Maximum = new decimal(new int[] {
            120,
            0,
            0,
            0});
            this.streamTimeoutUpDown.Minimum = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.streamTimeoutUpDown.Name = "streamTimeoutUpDown";
            this.streamTimeoutUpDown.Size = new System.Drawing.Size(78, 20);
            this.streamTimeoutUpDown.TabIndex = 2;
            this.streamTimeoutUpDown.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
            // 
            // remoteConnectionGroupBox
            // 
            this.remoteConnectionGroupBox.Controls.Add(this.overrideRemoteAddressCheckBox);
            this.remoteConnectionGroupBox.Controls.Add(this.cmbRemoteAddress);
            this.remoteConnectionGroupBox.Controls.Add(this.tbRemotePort);
            this.remoteConnectionGroupBox.Controls.Add(this.lblRemotePort);
            this.remoteConnectionGroupBox.Location = new System.Drawing.Point(8, 3);
            this.remoteConnectionGroupBox.Name = "remoteConnectionGroupBox";
            this.remoteConnectionGroupBox.Size = new System.Drawing.Size(437, 80);
            this.remoteConnectionGroupBox.TabIndex = 0;
            this.remoteConnectionGroupBox.TabStop = false;
            this.remoteConnectionGroupBox.Text = "Remote Connection";
            // 
            // overrideRemoteAddressCheckBox
            // 
            this.overrideRemoteAddressCheckBox.AutoSize = true;
            this.overrideRemoteAddressCheckBox.Location = new System.Drawing.Point(16, 20);
            this.overrideRemoteAddressCheckBox.Name = "overrideRemoteAddressCheckBox";
            this.overrideRemoteAddressCheckBox.Size = new System.Drawing.Size(147, 17);
            this.overrideRemoteAddressCheckBox.TabIndex = 0;
            this.overrideRemoteAddressCheckBox.Text = "&Override Remote Address";
            this.overrideRemoteAddressCheckBox.UseVisualStyleBackColor = true;
            this.overrideRemoteAddressCheckBox.CheckedChanged += new System.EventHandler(this.Handle_CheckChange);
            // 
            // cmbRemoteAddress
            // 
            this.cmbRemoteAddress.FormattingEnabled = true;
            this.cmbRemoteAddress.Location = new System.Drawing.Point(226, 18);
            this.cmbRemoteAddress.Name = "cmbRemoteAddress";
            this.cmbRemoteAddress.Size = new System.Drawing.Size(188, 21);
            this.cmbRemoteAddress.TabIndex = 1;
            // 
            // tbRemotePort
            // 
            this.tbRemotePort.Location = new System.Drawing.Point(226, 45);
            this.tbRemotePort.Name = "tbRemotePort";
            this.tbRemotePort.Size = new System.Drawing.Size(78, 20);
            this.tbRemotePort.TabIndex = 3;
            // 
            // lblRemotePort
            // 
            this.lblRemotePort.AutoSize = true;
            this.lblRemotePort.Location = new System.Drawing.Point(13, 48);
            this.lblRemotePort.Name = "lblRemotePort";
            this.lblRemotePort.Size = new System.Drawing.Size(66, 13);
            this.lblRemotePort.TabIndex = 2;
            this.lblRemotePort.Text = "R&emote Port";
            // 
            // gatewayRoutingGroupBox
            // 
            this.gatewayRoutingGroupBox.Controls.Add(this.tbGatewayAddress);
            this.gatewayRoutingGroupBox.Controls.Add(this.cbGatewayAddress);
            this.gatewayRoutingGroupBox.Location = new System.Drawing.Point(6, 164);
            this.gatewayRoutingGroupBox.Name = "gatewayRoutingGroupBox";
            this.gatewayRoutingGroupBox.Size = new System.Drawing.Size(439, 53);
            this.gatewayRoutingGroupBox.TabIndex = 1;
            this.gatewayRoutingGroupBox.TabStop = false;
            this.gatewayRoutingGroupBox.Text = "Gateway Routing";
            // 
            // tbGatewayAddress
            // 
            this.tbGatewayAddress.Location = new System.Drawing.Point(226, 19);
            this.tbGatewayAddress.MaxLength = 100;
            this.tbGatewayAddress.Name = "tbGatewayAddress";
            this.tbGatewayAddress.Size = new System.Drawing.Size(188, 20);
            this.tbGatewayAddress.TabIndex = 1;
            // 
            // cbGatewayAddress
            // 
            this.cbGatewayAddress.AutoSize = true;
            this.cbGatewayAddress.Location = new System.Drawing.Point(16, 21);
            this.cbGatewayAddress.Name = "cbGatewayAddress";
            this.cbGatewayAddress.Size = new System.Drawing.Size(109, 17);
            this.cbGatewayAddress.TabIndex = 0;
            this.cbGatewayAddress.Text = "&Gateway Address";
            this.cbGatewayAddress.UseVisualStyleBackColor = true;
            this.cbGatewayAddress.CheckedChanged += new System.EventHandler(this.Handle_CheckChange);
            // 
            // BaseIPConnectionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(461, 294);
            this.Name = "BaseIPConnectionForm";
            this.Text = "IP Connection";
            this.tcSettings.ResumeLayout(false);
            this.tpGeneral.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            this.advancedTabPage.ResumeLayout(false);
            this.advancedGroupBox.ResumeLayout(false);
            this.advancedGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.streamTimeoutUpDown)).EndInit();
            this.remoteConnectionGroupBox.ResumeLayout(false);
            this.remoteConnectionGroupBox.PerformLayout();
            this.gatewayRoutingGroupBox.ResumeLayout(false);
            this.gatewayRoutingGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
