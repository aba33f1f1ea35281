namespace EncoreClientDashboard.Forms {
    partial class IxmerenConfiguration {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IxmerenConfiguration));
            this.pnlStart = new System.Windows.Forms.Panel();
            this.lblIxmerenDisabled = new System.Windows.Forms.Label();
            this.pnlIxmerenSettings = new System.Windows.Forms.Panel();
            this.lblIxmerenAccountValue = new System.Windows.Forms.Label();
            this.lblIxmerenAccount = new System.Windows.Forms.Label();
            this.lblIxmerenPortValue = new System.Windows.Forms.Label();
            this.lblIxmerenAddressValue = new System.Windows.Forms.Label();
            this.lblIxmerenPort2 = new System.Windows.Forms.Label();
            this.lblIxmerenAddress2 = new System.Windows.Forms.Label();
            this.lblIxmerenEnabled = new System.Windows.Forms.Label();
            this.pnlSearching = new System.Windows.Forms.Panel();
            this.lblSearching = new System.Windows.Forms.Label();
            this.pnlManual = new System.Windows.Forms.Panel();
            this.lblTestUnsuccessful = new System.Windows.Forms.Label();
            this.lblIxmerenManual = new System.Windows.Forms.Label();
            this.nudIxmerenPort = new System.Windows.Forms.NumericUpDown();
            this.lblIxmerenPort = new System.Windows.Forms.Label();
            this.lblIxmerenAddress = new System.Windows.Forms.Label();
            this.tbIxmerenAddress = new System.Windows.Forms.TextBox();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnFinish = new System.Windows.Forms.Button();
            this.pnlMultiple = new System.Windows.Forms.Panel();
            this.lblSelectIxmeren = new System.Windows.Forms.Label();
            this.encoreListView1 = new EncoreControls.EncoreListView();
            this.chAccount = new System.Windows.Forms.ColumnHeader();
            this.chAddress = new System.Windows.Forms.ColumnHeader();
            this.chPort = new System.Windows.Forms.ColumnHeader();
            this.label6 = new System.Windows.Forms.Label();
            this.pnlLegacySettings = new System.Windows.Forms.Panel();
            this.cbLegacyPOP3 = new System.Windows.Forms.CheckBox();
            this.lblRAFTAccount = new System.Windows.Forms.Label();
            this.cmbRAFTAccount = new System.Windows.Forms.ComboBox();
            this.lblSentinelAccount = new System.Windows.Forms.Label();
            this.cmbSentinelAccount = new System.Windows.Forms.ComboBox();
            this.lblENOADPlusAccount = new System.Windows.Forms.Label();
            this.cmbENOADPlusAccount = new System.Windows.Forms.ComboBox();
            this.lblLegacyWarning = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            this.pnlStart.SuspendLayout();
            this.pnlIxmerenSettings.SuspendLayout();
            this.pnlSearching.SuspendLayout();
            this.pnlManual.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudIxmerenPort)).BeginInit();
            this.pnlMultiple.SuspendLayout();
            this.pnlLegacySettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlStart
            // 
            this.pnlStart.Controls.Add(this.lblIxmerenDisabled);
            this.pnlStart.Location = new System.Drawing.Point(12, 10);
            this.pnlStart.Name = "pnlStart";
            this.pnlStart.Size = new System.Drawing.Size(305, 202);
            this.pnlStart.TabIndex = 0;
            // 
            // lblIxmerenDisabled
            // 
            this.lblIxmerenDisabled.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblIxmerenDisabled.Location = new System.Drawing.Point(0, 0);
            this.lblIxmerenDisabled.Name = "lblIxmerenDisabled";
            this.lblIxmerenDisabled.Size = new System.Drawing.Size(305, 202);
            this.lblIxmerenDisabled.TabIndex = 0;
            this.lblIxmerenDisabled.Text = "GTIxmeren is currently disabled, if you successfully enable GTIxmeren, all data t" +
    "ransfer will be performed by GTIxmeren.\r\n\r\nClick \'Next\' to start the configurat" +
    "ion of GTIxmeren.\r\n";
            this.lblIxmerenDisabled.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlIxmerenSettings
            // 
            this.pnlIxmerenSettings.Controls.Add(this.lblIxmerenAccountValue);
            this.pnlIxmerenSettings.Controls.Add(this.lblIxmerenAccount);
            this.pnlIxmerenSettings.Controls.Add(this.lblIxmerenPortValue);
            this.pnlIxmerenSettings.Controls.Add(this.lblIxmerenAddressValue);
            this.pnlIxmerenSettings.Controls.Add(this.lblIxmerenPort2);
            this.pnlIxmerenSettings.Controls.Add(this.lblIxmerenAddress2);
            this.pnlIxmerenSettings.Controls.Add(this.lblIxmerenEnabled);
            this.pnlIxmerenSettings.Location = new System.Drawing.Point(663, 14);
            this.pnlIxmerenSettings.Name = "pnlIxmerenSettings";
            this.pnlIxmerenSettings.Size = new System.Drawing.Size(305, 200);
            this.pnlIxmerenSettings.TabIndex = 1;
            // 
            // lblIxmerenAccountValue
            // 
            this.lblIxmerenAccountValue.AutoSize = true;
            this.lblIxmerenAccountValue.Location = new System.Drawing.Point(143, 58);
            this.lblIxmerenAccountValue.Name = "lblIxmerenAccountValue";
            this.lblIxmerenAccountValue.Size = new System.Drawing.Size(70, 13);
            this.lblIxmerenAccountValue.TabIndex = 2;
            this.lblIxmerenAccountValue.Text = "GB12345678";
            // 
            // lblIxmerenAccount
            // 
            this.lblIxmerenAccount.AutoSize = true;
            this.lblIxmerenAccount.Location = new System.Drawing.Point(34, 58);
            this.lblIxmerenAccount.Name = "lblIxmerenAccount";
            this.lblIxmerenAccount.Size = new System.Drawing.Size(103, 13);
            this.lblIxmerenAccount.TabIndex = 1;
            this.lblIxmerenAccount.Text = "GTIxmeren Account:";
            // 
            // lblIxmerenPortValue
            // 
            this.lblIxmerenPortValue.AutoSize = true;
            this.lblIxmerenPortValue.Location = new System.Drawing.Point(143, 111);
            this.lblIxmerenPortValue.Name = "lblIxmerenPortValue";
            this.lblIxmerenPortValue.Size = new System.Drawing.Size(37, 13);
            this.lblIxmerenPortValue.TabIndex = 6;
            this.lblIxmerenPortValue.Text = "50321";
            // 
            // lblIxmerenAddressValue
            // 
            this.lblIxmerenAddressValue.AutoSize = true;
            this.lblIxmerenAddressValue.Location = new System.Drawing.Point(143, 85);
            this.lblIxmerenAddressValue.Name = "lblIxmerenAddressValue";
            this.lblIxmerenAddressValue.Size = new System.Drawing.Size(49, 13);
            this.lblIxmerenAddressValue.TabIndex = 4;
            this.lblIxmerenAddressValue.Text = "localhost";
            // 
            // lblIxmerenPort2
            // 
            this.lblIxmerenPort2.AutoSize = true;
            this.lblIxmerenPort2.Location = new System.Drawing.Point(34, 111);
            this.lblIxmerenPort2.Name = "lblIxmerenPort2";
            this.lblIxmerenPort2.Size = new System.Drawing.Size(82, 13);
            this.lblIxmerenPort2.TabIndex = 5;
            this.lblIxmerenPort2.Text = "GTIxmeren Port:";
            // 
            // lblIxmerenAddress2
            // 
            this.lblIxmerenAddress2.AutoSize = true;
            this.lblIxmerenAddress2.Location = new System.Drawing.Point(34, 85);
            this.lblIxmerenAddress2.Name = "lblIxmerenAddress2";
            this.lblIxmerenAddress2.Size = new System.Drawing.Size(101, 13);
            this.lblIxmerenAddress2.TabIndex = 3;
            this.lblIxmerenAddress2.Text = "GTIxmeren Address:";
            // 
            // lblIxmerenEnabled
            // 
            this.lblIxmerenEnabled.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblIxmerenEnabled.Location = new System.Drawing.Point(0, 0);
            this.lblIxmerenEnabled.Name = "lblIxmerenEnabled";
            this.lblIxmerenEnabled.Size = new System.Drawing.Size(305, 31);
            this.lblIxmerenEnabled.TabIndex = 0;
            this.lblIxmerenEnabled.Text = "GTIxmeren will be enabled with the following details, click \'Next\' to review Lega" +
    "cy POP3 Synchronisation configuration.";
            // 
            // pnlSearching
            // 
            this.pnlSearching.Controls.Add(this.lblSearching);
            this.pnlSearching.Location = new System.Drawing.Point(12, 220);
            this.pnlSearching.Name = "pnlSearching";
            this.pnlSearching.Size = new System.Drawing.Size(305, 200);
            this.pnlSearching.TabIndex = 3;
            // 
            // lblSearching
            // 
            this.lblSearching.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSearching.Location = new System.Drawing.Point(0, 0);
            this.lblSearching.Name = "lblSearching";
            this.lblSearching.Size = new System.Drawing.Size(305, 200);
            this.lblSearching.TabIndex = 0;
            this.lblSearching.Text = "Searching for GTIxmeren, please wait ...";
            this.lblSearching.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlManual
            // 
            this.pnlManual.Controls.Add(this.lblTestUnsuccessful);
            this.pnlManual.Controls.Add(this.lblIxmerenManual);
            this.pnlManual.Controls.Add(this.nudIxmerenPort);
            this.pnlManual.Controls.Add(this.lblIxmerenPort);
            this.pnlManual.Controls.Add(this.lblIxmerenAddress);
            this.pnlManual.Controls.Add(this.tbIxmerenAddress);
            this.pnlManual.Location = new System.Drawing.Point(342, 12);
            this.pnlManual.Name = "pnlManual";
            this.pnlManual.Size = new System.Drawing.Size(305, 202);
            this.pnlManual.TabIndex = 1;
            this.pnlManual.Visible = false;
            // 
            // lblTestUnsuccessful
            // 
            this.lblTestUnsuccessful.Location = new System.Drawing.Point(0, 139);
            this.lblTestUnsuccessful.Name = "lblTestUnsuccessful";
            this.lblTestUnsuccessful.Size = new System.Drawing.Size(305, 34);
            this.lblTestUnsuccessful.TabIndex = 5;
            this.lblTestUnsuccessful.Text = "Test was not successful, check the address and port and click \'Next\' or click \'Ca" +
    "ncel\'";
            this.lblTestUnsuccessful.Visible = false;
            // 
            // lblIxmerenManual
            // 
            this.lblIxmerenManual.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblIxmerenManual.Location = new System.Drawing.Point(0, 0);
            this.lblIxmerenManual.Name = "lblIxmerenManual";
            this.lblIxmerenManual.Size = new System.Drawing.Size(305, 47);
            this.lblIxmerenManual.TabIndex = 0;
            this.lblIxmerenManual.Text = "No GTIxmeren instances have been found. Please enter the details of where GTFastn" +
    "et can be found and click \'Next\' to continue.";
            // 
            // nudIxmerenPort
            // 
            this.nudIxmerenPort.Location = new System.Drawing.Point(128, 87);
            this.nudIxmerenPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.nudIxmerenPort.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudIxmerenPort.Name = "nudIxmerenPort";
            this.nudIxmerenPort.Size = new System.Drawing.Size(120, 20);
            this.nudIxmerenPort.TabIndex = 4;
            this.nudIxmerenPort.Value = new decimal(new int[] {
            50321,
            0,
            0,
            0});
            // 
            // lblIxmerenPort
            // 
            this.lblIxmerenPort.AutoSize = true;
            this.lblIxmerenPort.Location = new System.Drawing.Point(21, 89);
            this.lblIxmerenPort.Name = "lblIxmerenPort";
            this.lblIxmerenPort.Size = new System.Drawing.Size(82, 13);
            this.lblIxmerenPort.TabIndex = 3;
            this.lblIxmerenPort.Text = "GTIxmeren Port:";
            // 
            // lblIxmerenAddress
            // 
            this.lblIxmerenAddress.AutoSize = true;
            this.lblIxmerenAddress.Location = new System.Drawing.Point(21, 63);
            this.lblIxmerenAddress.Name = "lblIxmerenAddress";
            this.lblIxmerenAddress.Size = new System.Drawing.Size(101, 13);
            this.lblIxmerenAddress.TabIndex = 1;
            this.lblIxmerenAddress.Text = "GTIxmeren Address:";
            // 
            // tbIxmerenAddress
            // 
            this.tbIxmerenAddress.Location = new System.Drawing.Point(128, 60);
            this.tbIxmerenAddress.Name = "tbIxmerenAddress";
            this.tbIxmerenAddress.Size = new System.Drawing.Size(143, 20);
            this.tbIxmerenAddress.TabIndex = 2;
            // 
            // btnBack
            // 
            this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBack.Location = new System.Drawing.Point(732, 464);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(75, 23);
            this.btnBack.TabIndex = 14;
            this.btnBack.Text = "Back";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnNext
            // 
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNext.Location = new System.Drawing.Point(813, 464);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(75, 23);
            this.btnNext.TabIndex = 13;
            this.btnNext.Text = "Next";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(898, 464);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnFinish
            // 
            this.btnFinish.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFinish.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnFinish.Location = new System.Drawing.Point(898, 464);
            this.btnFinish.Name = "btnFinish";
            this.btnFinish.Size = new System.Drawing.Size(75, 23);
            this.btnFinish.TabIndex = 15;
            this.btnFinish.Text = "Finish";
            this.btnFinish.UseVisualStyleBackColor = true;
            this.btnFinish.Click += new System.EventHandler(this.btnFinish_Click);
            // 
            // pnlMultiple
            // 
            this.pnlMultiple.Controls.Add(this.lblSelectIxmeren);
            this.pnlMultiple.Controls.Add(this.encoreListView1);
            this.pnlMultiple.Controls.Add(this.label6);
            this.pnlMultiple.Location = new System.Drawing.Point(345, 220);
            this.pnlMultiple.Name = "pnlMultiple";
            this.pnlMultiple.Size = new System.Drawing.Size(305, 200);
            this.pnlMultiple.TabIndex = 3;
            // 
            // lblSelectIxmeren
            // 
            this.lblSelectIxmeren.AutoSize = true;
            this.lblSelectIxmeren.Location = new System.Drawing.Point(3, 180);
            this.lblSelectIxmeren.Name = "lblSelectIxmeren";
            this.lblSelectIxmeren.Size = new System.Drawing.Size(178, 13);
            this.lblSelectIxmeren.TabIndex = 2;
            this.lblSelectIxmeren.Text = "Please select a GTIxmeren instance.";
            this.lblSelectIxmeren.Visible = false;
            // 
            // encoreListView1
            // 
            this.encoreListView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chAccount,
            this.chAddress,
            this.chPort});
            this.encoreListView1.FullRowSelect = true;
            this.encoreListView1.HideSelection = false;
            this.encoreListView1.Location = new System.Drawing.Point(3, 34);
            this.encoreListView1.MultiSelect = false;
            this.encoreListView1.Name = "encoreListView1";
            this.encoreListView1.Size = new System.Drawing.Size(299, 143);
            this.encoreListView1.SortColumn = 0;
            this.encoreListView1.TabIndex = 1;
            this.encoreListView1.UseCompatibleStateImageBehavior = false;
            this.encoreListView1.View = System.Windows.Forms.View.Details;
            // 
            // chAccount
            // 
            this.chAccount.Text = "Account";
            // 
            // chAddress
            // 
            this.chAddress.Text = "Address";
            // 
            // chPort
            // 
            this.chPort.Text = "Port";
            // 
            // label6
            // 
            this.label6.Dock = System.Windows.Forms.DockStyle.Top;
            this.label6.Location = new System.Drawing.Point(0, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(305, 31);
            this.label6.TabIndex = 0;
            this.label6.Text = "Multiple instances of GTIxmeren have been found, please select the correct instan" +
    "ce and click \'Next\'";
            // 
            // pnlLegacySettings
            // 
            this.pnlLegacySettings.Controls.Add(this.cbLegacyPOP3);
            this.pnlLegacySettings.Controls.Add(this.lblRAFTAccount);
            this.pnlLegacySettings.Controls.Add(this.cmbRAFTAccount);
            this.pnlLegacySettings.Controls.Add(this.lblSentinelAccount);
            this.pnlLegacySettings.Controls.Add(this.cmbSentinelAccount);
            this.pnlLegacySettings.Controls.Add(this.lblENOADPlusAccount);
            this.pnlLegacySettings.Controls.Add(this.cmbENOADPlusAccount);
            this.pnlLegacySettings.Controls.Add(this.lblLegacyWarning);
            this.pnlLegacySettings.Location = new System.Drawing.Point(663, 220);
            this.pnlLegacySettings.Name = "pnlLegacySettings";
            this.pnlLegacySettings.Size = new System.Drawing.Size(305, 200);
            this.pnlLegacySettings.TabIndex = 12;
            // 
            // cbLegacyPOP3
            // 
            this.cbLegacyPOP3.AutoSize = true;
            this.cbLegacyPOP3.Checked = true;
            this.cbLegacyPOP3.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbLegacyPOP3.Location = new System.Drawing.Point(37, 81);
            this.cbLegacyPOP3.Name = "cbLegacyPOP3";
            this.cbLegacyPOP3.Size = new System.Drawing.Size(168, 17);
            this.cbLegacyPOP3.TabIndex = 9;
            this.cbLegacyPOP3.Text = "Enable POP3 Synchronisation";
            this.cbLegacyPOP3.UseVisualStyleBackColor = true;
            this.cbLegacyPOP3.CheckedChanged += new System.EventHandler(this.cbLegacyPOP3_CheckedChanged);
            // 
            // lblRAFTAccount
            // 
            this.lblRAFTAccount.AutoSize = true;
            this.lblRAFTAccount.Location = new System.Drawing.Point(23, 107);
            this.lblRAFTAccount.Name = "lblRAFTAccount";
            this.lblRAFTAccount.Size = new System.Drawing.Size(93, 13);
            this.lblRAFTAccount.TabIndex = 2;
            this.lblRAFTAccount.Text = "GT&RAFT Account";
            // 
            // cmbRAFTAccount
            // 
            this.cmbRAFTAccount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRAFTAccount.FormattingEnabled = true;
            this.cmbRAFTAccount.Location = new System.Drawing.Point(160, 104);
            this.cmbRAFTAccount.Name = "cmbRAFTAccount";
            this.cmbRAFTAccount.Size = new System.Drawing.Size(121, 21);
            this.cmbRAFTAccount.TabIndex = 3;
            // 
            // lblSentinelAccount
            // 
            this.lblSentinelAccount.AutoSize = true;
            this.lblSentinelAccount.Location = new System.Drawing.Point(22, 134);
            this.lblSentinelAccount.Name = "lblSentinelAccount";
            this.lblSentinelAccount.Size = new System.Drawing.Size(103, 13);
            this.lblSentinelAccount.TabIndex = 4;
            this.lblSentinelAccount.Text = "GT&Sentinel Account";
            // 
            // cmbSentinelAccount
            // 
            this.cmbSentinelAccount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSentinelAccount.FormattingEnabled = true;
            this.cmbSentinelAccount.Location = new System.Drawing.Point(160, 131);
            this.cmbSentinelAccount.Name = "cmbSentinelAccount";
            this.cmbSentinelAccount.Size = new System.Drawing.Size(121, 21);
            this.cmbSentinelAccount.TabIndex = 5;
            // 
            // lblENOADPlusAccount
            // 
            this.lblENOADPlusAccount.AutoSize = true;
            this.lblENOADPlusAccount.Location = new System.Drawing.Point(22, 161);
            this.lblENOADPlusAccount.Name = "lblENOADPlusAccount";
            this.lblENOADPlusAccount.Size = new System.Drawing.Size(122, 13);
            this.lblENOADPlusAccount.TabIndex = 6;
            this.lblENOADPlusAccount.Text = "GT&eNOADPlus Account";
            // 
            // cmbENOADPlusAccount
            // 
            this.cmbENOADPlusAccount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbENOADPlusAccount.FormattingEnabled = true;
            this.cmbENOADPlusAccount.Location = new System.Drawing.Point(160, 158);
            this.cmbENOADPlusAccount.Name = "cmbENOADPlusAccount";
            this.cmbENOADPlusAccount.Size = new System.Drawing.Size(121, 21);
            this.cmbENOADPlusAccount.TabIndex = 7;
            // 
            // lblLegacyWarning
            // 
            this.lblLegacyWarning.Location = new System.Drawing.Point(-3, 0);
            this.lblLegacyWarning.Name = "lblLegacyWarning";
            this.lblLegacyWarning.Size = new System.Drawing.Size(305, 59);
            this.lblLegacyWarning.TabIndex = 0;
            this.lblLegacyWarning.Text = resources.GetString("lblLegacyWarning.Text");
            // 
            // IxmerenConfiguration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(985, 499);
            this.Controls.Add(this.pnlLegacySettings);
            this.Controls.Add(this.pnlMultiple);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnFinish);
            this.Controls.Add(this.pnlManual);
            this.Controls.Add(this.pnlSearching);
            this.Controls.Add(this.pnlIxmerenSettings);
            this.Controls.Add(this.pnlStart);
            this.MinimumSize = new System.Drawing.Size(358, 307);
            this.Name = "IxmerenConfiguration";
            this.Text = "GTIxmeren Configuration";
            this.Load += new System.EventHandler(this.IxmerenConfiguration_Load);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            this.pnlStart.ResumeLayout(false);
            this.pnlIxmerenSettings.ResumeLayout(false);
            this.pnlIxmerenSettings.PerformLayout();
            this.pnlSearching.ResumeLayout(false);
            this.pnlManual.ResumeLayout(false);
            this.pnlManual.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudIxmerenPort)).EndInit();
            this.pnlMultiple.ResumeLayout(false);
            this.pnlMultiple.PerformLayout();
            this.pnlLegacySettings.ResumeLayout(false);
            this.pnlLegacySettings.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel pnlStart;
        private System.Windows.Forms.Label lblIxmerenDisabled;
        private System.Windows.Forms.Panel pnlIxmerenSettings;
        private System.Windows.Forms.Label lblIxmerenEnabled;
        private System.Windows.Forms.Label lblIxmerenPort2;
        private System.Windows.Forms.Label lblIxmerenAddress2;
        private System.Windows.Forms.Panel pnlSearching;
        private System.Windows.Forms.Label lblSearching;
        private System.Windows.Forms.Panel pnlManual;
        private System.Windows.Forms.Label lblIxmerenPort;
        private System.Windows.Forms.Label lblIxmerenAddress;
        private System.Windows.Forms.TextBox tbIxmerenAddress;
        private System.Windows.Forms.Label lblIxmerenManual;
        private System.Windows.Forms.NumericUpDown nudIxmerenPort;
        private System.Windows.Forms.Label lblTestUnsuccessful;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnFinish;
        private System.Windows.Forms.Label lblIxmerenPortValue;
        private System.Windows.Forms.Label lblIxmerenAddressValue;
        private System.Windows.Forms.Panel pnlMultiple;
        private System.Windows.Forms.Label label6;
        private EncoreControls.EncoreListView encoreListView1;
        private System.Windows.Forms.ColumnHeader chAccount;
        private System.Windows.Forms.ColumnHeader chAddress;
        private System.Windows.Forms.ColumnHeader chPort;
        private System.Windows.Forms.Label lblSelectIxmeren;
        private System.Windows.Forms.Label lblIxmerenAccountValue;
        private System.Windows.Forms.Label lblIxmerenAccount;
        private System.Windows.Forms.Panel pnlLegacySettings;
        private System.Windows.Forms.Label lblLegacyWarning;
        private System.Windows.Forms.CheckBox cbLegacyPOP3;
        private System.Windows.Forms.Label lblRAFTAccount;
        private System.Windows.Forms.ComboBox cmbRAFTAccount;
        private System.Windows.Forms.Label lblSentinelAccount;
        private System.Windows.Forms.ComboBox cmbSentinelAccount;
        private System.Windows.Forms.Label lblENOADPlusAccount;
        private System.Windows.Forms.ComboBox cmbENOADPlusAccount;
    }
}
