namespace EncoreClientDashboard.Forms
{
    partial class SettingsForm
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
            this.btnCancel = new System.Windows.Forms.Button();
            this.gbAccountInfo = new System.Windows.Forms.GroupBox();
            this.tbLicenceType = new System.Windows.Forms.TextBox();
            this.lblLicenceType = new System.Windows.Forms.Label();
            this.btnShowAccountPassword = new System.Windows.Forms.Button();
            this.tbLicenseKey = new System.Windows.Forms.TextBox();
            this.lblLicenseKey = new System.Windows.Forms.Label();
            this.tbEmailAddress = new System.Windows.Forms.TextBox();
            this.lblEmailAddress = new System.Windows.Forms.Label();
            this.tbAccountName = new System.Windows.Forms.TextBox();
            this.lblAccountName = new System.Windows.Forms.Label();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.tbAccountID = new System.Windows.Forms.TextBox();
            this.lblAccountID = new System.Windows.Forms.Label();
            this.gbGeneral = new System.Windows.Forms.GroupBox();
            this.smtpMaxTransactionsNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.smtpMaxTransactionsLabel = new System.Windows.Forms.Label();
            this.enableAutoHoldCheckBox = new System.Windows.Forms.CheckBox();
            this.encryptMailbagsCheckBox = new System.Windows.Forms.CheckBox();
            this.lblPostmaster = new System.Windows.Forms.Label();
            this.cmbPostmaster = new System.Windows.Forms.ComboBox();
            this.nudSMTPMaxMessageSize = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.cbEnableSmtpAuthentication = new System.Windows.Forms.CheckBox();
            this.lblDefaultUserName = new System.Windows.Forms.Label();
            this.cmbDefaultUsername = new System.Windows.Forms.ComboBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.gbPorts = new System.Windows.Forms.GroupBox();
            this.tlsLabel = new System.Windows.Forms.Label();
            this.smtpTLSTextBox = new System.Windows.Forms.TextBox();
            this.imapTLSTextBox = new System.Windows.Forms.TextBox();
            this.pop3TLSTextBox = new System.Windows.Forms.TextBox();
            this.cbSMTP = new System.Windows.Forms.CheckBox();
            this.cbIMAP = new System.Windows.Forms.CheckBox();
            this.cbPOP3 = new System.Windows.Forms.CheckBox();
            this.enableTLSCheckBox = new System.Windows.Forms.CheckBox();
            this.tbSMTPPort = new System.Windows.Forms.TextBox();
            this.tbIMAPPort = new System.Windows.Forms.TextBox();
            this.tbPOP3Port = new System.Windows.Forms.TextBox();
            this.tbWebMailPort = new System.Windows.Forms.TextBox();
            this.tcSettings = new System.Windows.Forms.TabControl();
            this.tpGeneral = new System.Windows.Forms.TabPage();
            this.tpAccount = new System.Windows.Forms.TabPage();
            this.tpPorts = new System.Windows.Forms.TabPage();
            this.otherPortsGroupBox = new System.Windows.Forms.GroupBox();
            this.cbWebMail = new System.Windows.Forms.CheckBox();
            this.tpDashboard = new System.Windows.Forms.TabPage();
            this.gbDashboard = new System.Windows.Forms.GroupBox();
            this.nudDashboardTimeout = new System.Windows.Forms.NumericUpDown();
            this.chkDashboardTimeout = new System.Windows.Forms.CheckBox();
            this.cbShowNotifications = new System.Windows.Forms.CheckBox();
            this.lblTIme = new System.Windows.Forms.Label();
            this.nudNotificationTime = new System.Windows.Forms.NumericUpDown();
            this.lblDashboardTimeout = new System.Windows.Forms.Label();
            this.tpIxmeren = new System.Windows.Forms.TabPage();
            this.lblRAFTAccount = new System.Windows.Forms.Label();
            this.cmbRAFTAccount = new System.Windows.Forms.ComboBox();
            this.lblSentinelAccount = new System.Windows.Forms.Label();
            this.cmbSentinelAccount = new System.Windows.Forms.ComboBox();
            this.lblENOADPlusAccount = new System.Windows.Forms.Label();
            this.cmbENOADPlusAccount = new System.Windows.Forms.ComboBox();
            this.cbLegacyPOP3Sync = new System.Windows.Forms.CheckBox();
            this.tpMaintenance = new System.Windows.Forms.TabPage();
            this.gbMaintenance = new System.Windows.Forms.GroupBox();
            this.backupLocationLabel = new System.Windows.Forms.Label();
            this.backupLocationButton = new System.Windows.Forms.Button();
            this.backupLocation = new System.Windows.Forms.TextBox();
            this.enableMailbagRepairCheckBox = new System.Windows.Forms.CheckBox();
            this.serviceRestartAlertRecipientsLabel = new System.Windows.Forms.Label();
            this.serviceRestartAlertRecipientsTextBox = new System.Windows.Forms.TextBox();
            this.serviceRestartAlertCheckBox = new System.Windows.Forms.CheckBox();
            this.nudBackupLimit = new System.Windows.Forms.NumericUpDown();
            this.lblBackups = new System.Windows.Forms.Label();
            this.lblKeepTheLast = new System.Windows.Forms.Label();
            this.nudRetentionLimit = new System.Windows.Forms.NumericUpDown();
            this.lblMonths = new System.Windows.Forms.Label();
            this.lblRemoveOldFilesAfter = new System.Windows.Forms.Label();
            this.tpLDAP = new System.Windows.Forms.TabPage();
            this.gbLDAP = new System.Windows.Forms.GroupBox();
            this.btnShowLDAPPassword = new System.Windows.Forms.Button();
            this.tbLDAPPassword = new System.Windows.Forms.TextBox();
            this.lblLDAPPassword = new System.Windows.Forms.Label();
            this.tbLDAPUsername = new System.Windows.Forms.TextBox();
            this.lblLDAPUsername = new System.Windows.Forms.Label();
            this.tbLDAPBaseDN = new System.Windows.Forms.TextBox();
            this.lblLDAPBaseDN = new System.Windows.Forms.Label();
            this.tbLDAPPort = new System.Windows.Forms.TextBox();
            this.lblLDAPPort = new System.Windows.Forms.Label();
            this.tbLDAPServerIP = new System.Windows.Forms.TextBox();
            this.lblLDAPServerIP = new System.Windows.Forms.Label();
            this.tpJournaling = new System.Windows.Forms.TabPage();
            this.gbJournaling = new System.Windows.Forms.GroupBox();
            this.lblJournalingExclusions = new System.Windows.Forms.Label();
            this.tbJournalingExclusions = new System.Windows.Forms.TextBox();
            this.cmbJournalingAccount = new System.Windows.Forms.ComboBox();
            this.cbEnableJournaling = new System.Windows.Forms.CheckBox();
            this.lblJournalingAccount = new System.Windows.Forms.Label();
            this.networkCredentialsTabPage = new System.Windows.Forms.TabPage();
            this.domainTextBox = new System.Windows.Forms.TextBox();
            this.domainLabel = new System.Windows.Forms.Label();
            this.showPasswordButton = new System.Windows.Forms.Button();
            this.passwordTextBox = new System.Windows.Forms.TextBox();
            this.passwordLabel = new System.Windows.Forms.Label();
            this.usernameTextBox = new System.Windows.Forms.TextBox();
            this.usernameLabel = new System.Windows.Forms.Label();
            this.advancedTabPage = new System.Windows.Forms.TabPage();
            this.cbEnableScheduler = new System.Windows.Forms.CheckBox();
            this.cbEnableAlerts = new System.Windows.Forms.CheckBox();
            this.inboxToINBOXCheckBox = new System.Windows.Forms.CheckBox();
            this.accountsLabel = new System.Windows.Forms.Label();
            this.accountsTextBox = new System.Windows.Forms.TextBox();
            this.backupLocationBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            this.gbAccountInfo.SuspendLayout();
            this.gbGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.smtpMaxTransactionsNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSMTPMaxMessageSize)).BeginInit();
            this.gbPorts.SuspendLayout();
            this.tcSettings.SuspendLayout();
            this.tpGeneral.SuspendLayout();
            this.tpAccount.SuspendLayout();
            this.tpPorts.SuspendLayout();
            this.otherPortsGroupBox.SuspendLayout();
            this.tpDashboard.SuspendLayout();
            this.gbDashboard.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudDashboardTimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudNotificationTime)).BeginInit();
            this.tpIxmeren.SuspendLayout();
            this.tpMaintenance.SuspendLayout();
            this.gbMaintenance.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudBackupLimit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRetentionLimit)).BeginInit();
            this.tpLDAP.SuspendLayout();
            this.gbLDAP.SuspendLayout();
            this.tpJournaling.SuspendLayout();
            this.gbJournaling.SuspendLayout();
            this.networkCredentialsTabPage.SuspendLayout();
            this.advancedTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(380, 317);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // gbAccountInfo
            // 
            this.gbAccountInfo.Controls.Add(this.tbLicenceType);
            this.gbAccountInfo.Controls.Add(this.lblLicenceType);
            this.gbAccountInfo.Controls.Add(this.btnShowAccountPassword);
            this.gbAccountInfo.Controls.Add(this.tbLicenseKey);
            this.gbAccountInfo.Controls.Add(this.lblLicenseKey);
            this.gbAccountInfo.Controls.Add(this.tbEmailAddress);
            this.gbAccountInfo.Controls.Add(this.lblEmailAddress);
            this.gbAccountInfo.Controls.Add(this.tbAccountName);
            this.gbAccountInfo.Controls.Add(this.lblAccountName);
            this.gbAccountInfo.Controls.Add(this.tbPassword);
            this.gbAccountInfo.Controls.Add(this.lblPassword);
            this.gbAccountInfo.Controls.Add(this.tbAccountID);
            this.gbAccountInfo.Controls.Add(this.lblAccountID);
            this.gbAccountInfo.Location = new System.Drawing.Point(6, 6);
            this.gbAccountInfo.Name = "gbAccountInfo";
            this.gbAccountInfo.Size = new System.Drawing.Size(445, 177);
            this.gbAccountInfo.TabIndex = 0;
            this.gbAccountInfo.TabStop = false;
            this.gbAccountInfo.Text = "Account Info";
            // 
            // tbLicenceType
            // 
            this.tbLicenceType.Enabled = false;
            this.tbLicenceType.Location = new System.Drawing.Point(125, 149);
            this.tbLicenceType.Name = "tbLicenceType";
            this.tbLicenceType.Size = new System.Drawing.Size(181, 20);
            this.tbLicenceType.TabIndex = 12;
            this.ttHints.SetToolTip(this.tbLicenceType, "The type of Licence for your client");
            // 
            // lblLicenceType
            // 
            this.lblLicenceType.AutoSize = true;
            this.lblLicenceType.Location = new System.Drawing.Point(9, 152);
            this.lblLicenceType.Name = "lblLicenceType";
            this.lblLicenceType.Size = new System.Drawing.Size(65, 13);
            this.lblLicenceType.TabIndex = 11;
            this.lblLicenceType.Text = "Subscription";
            // 
            // btnShowAccountPassword
            // 
            this.btnShowAccountPassword.Location = new System.Drawing.Point(261, 44);
            this.btnShowAccountPassword.Name = "btnShowAccountPassword";
            this.btnShowAccountPassword.Size = new System.Drawing.Size(45, 21);
            this.btnShowAccountPassword.TabIndex = 4;
            this.btnShowAccountPassword.Text = "Show";
            this.btnShowAccountPassword.UseVisualStyleBackColor = true;
            this.btnShowAccountPassword.Click += new System.EventHandler(this.btnShowAccountPassword_Click);
            // 
            // tbLicenseKey
            // 
            this.tbLicenseKey.Location = new System.Drawing.Point(125, 71);
            this.tbLicenseKey.MaxLength = 16;
            this.tbLicenseKey.Name = "tbLicenseKey";
            this.tbLicenseKey.Size = new System.Drawing.Size(180, 20);
            this.tbLicenseKey.TabIndex = 6;
            this.ttHints.SetToolTip(this.tbLicenseKey, "The password used to access your mailbag on the server");
            // 
            // lblLicenseKey
            // 
            this.lblLicenseKey.AutoSize = true;
            this.lblLicenseKey.Location = new System.Drawing.Point(9, 74);
            this.lblLicenseKey.Name = "lblLicenseKey";
            this.lblLicenseKey.Size = new System.Drawing.Size(65, 13);
            this.lblLicenseKey.TabIndex = 5;
            this.lblLicenseKey.Text = "&License Key";
            // 
            // tbEmailAddress
            // 
            this.tbEmailAddress.Location = new System.Drawing.Point(125, 123);
            this.tbEmailAddress.Name = "tbEmailAddress";
            this.tbEmailAddress.Size = new System.Drawing.Size(218, 20);
            this.tbEmailAddress.TabIndex = 10;
            this.ttHints.SetToolTip(this.tbEmailAddress, "The main email address for your client");
            // 
            // lblEmailAddress
            // 
            this.lblEmailAddress.AutoSize = true;
            this.lblEmailAddress.Location = new System.Drawing.Point(9, 126);
            this.lblEmailAddress.Name = "lblEmailAddress";
            this.lblEmailAddress.Size = new System.Drawing.Size(73, 13);
            this.lblEmailAddress.TabIndex = 9;
            this.lblEmailAddress.Text = "&Email Address";
            // 
            // tbAccountName
            // 
            this.tbAccountName.Location = new System.Drawing.Point(125, 97);
            this.tbAccountName.Name = "tbAccountName";
            this.tbAccountName.Size = new System.Drawing.Size(180, 20);
            this.tbAccountName.TabIndex = 8;
            this.ttHints.SetToolTip(this.tbAccountName, "The account name for your client");
            // 
            // lblAccountName
            // 
            this.lblAccountName.AutoSize = true;
            this.lblAccountName.Location = new System.Drawing.Point(9, 100);
            this.lblAccountName.Name = "lblAccountName";
            this.lblAccountName.Size = new System.Drawing.Size(78, 13);
            this.lblAccountName.TabIndex = 7;
            this.lblAccountName.Text = "Account &Name";
            // 
            // tbPassword
            // 
            this.tbPassword.Location = new System.Drawing.Point(125, 45);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.Size = new System.Drawing.Size(121, 20);
            this.tbPassword.TabIndex = 3;
            this.ttHints.SetToolTip(this.tbPassword, "The password used to access your mailbag on the server");
            this.tbPassword.UseSystemPasswordChar = true;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(9, 48);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(53, 13);
            this.lblPassword.TabIndex = 2;
            this.lblPassword.Text = "&Password";
            // 
            // tbAccountID
            // 
            this.tbAccountID.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.tbAccountID.Location = new System.Drawing.Point(125, 19);
            this.tbAccountID.MaxLength = 10;
            this.tbAccountID.Name = "tbAccountID";
            this.tbAccountID.Size = new System.Drawing.Size(121, 20);
            this.tbAccountID.TabIndex = 1;
            this.ttHints.SetToolTip(this.tbAccountID, "This AccountID that identifies your mailbag on the server");
            this.tbAccountID.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbAccountID_KeyPress);
            this.tbAccountID.Validating += new System.ComponentModel.CancelEventHandler(this.tbAccountID_Validating);
            // 
            // lblAccountID
            // 
            this.lblAccountID.AutoSize = true;
            this.lblAccountID.Location = new System.Drawing.Point(9, 22);
            this.lblAccountID.Name = "lblAccountID";
            this.lblAccountID.Size = new System.Drawing.Size(61, 13);
            this.lblAccountID.TabIndex = 0;
            this.lblAccountID.Text = "&Account ID";
            // 
            // gbGeneral
            // 
            this.gbGeneral.Controls.Add(this.smtpMaxTransactionsNumericUpDown);
            this.gbGeneral.Controls.Add(this.smtpMaxTransactionsLabel);
            this.gbGeneral.Controls.Add(this.enableAutoHoldCheckBox);
            this.gbGeneral.Controls.Add(this.encryptMailbagsCheckBox);
            this.gbGeneral.Controls.Add(this.lblPostmaster);
            this.gbGeneral.Controls.Add(this.cmbPostmaster);
            this.gbGeneral.Controls.Add(this.nudSMTPMaxMessageSize);
            this.gbGeneral.Controls.Add(this.label1);
            this.gbGeneral.Controls.Add(this.cbEnableSmtpAuthentication);
            this.gbGeneral.Controls.Add(this.lblDefaultUserName);
            this.gbGeneral.Controls.Add(this.cmbDefaultUsername);
            this.gbGeneral.Location = new System.Drawing.Point(6, 6);
            this.gbGeneral.Name = "gbGeneral";
            this.gbGeneral.Size = new System.Drawing.Size(445, 273);
            this.gbGeneral.TabIndex = 0;
            this.gbGeneral.TabStop = false;
            this.gbGeneral.Text = "General";
            // 
            // smtpMaxTransactionsNumericUpDown
            // 
            this.smtpMaxTransactionsNumericUpDown.Location = new System.Drawing.Point(251, 230);
            this.smtpMaxTransactionsNumericUpDown.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.smtpMaxTransactionsNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.smtpMaxTransactionsNumericUpDown.Name = "smtpMaxTransactionsNumericUpDown";
            this.smtpMaxTransactionsNumericUpDown.Size = new System.Drawing.Size(98, 20);
            this.smtpMaxTransactionsNumericUpDown.TabIndex = 10;
            this.smtpMaxTransactionsNumericUpDown.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // smtpMaxTransactionsLabel
            // 
            this.smtpMaxTransactionsLabel.AutoSize = true;
            this.smtpMaxTransactionsLabel.Location = new System.Drawing.Point(9, 232);
            this.smtpMaxTransactionsLabel.Name = "smtpMaxTransactionsLabel";
            this.smtpMaxTransactionsLabel.Size = new System.Drawing.Size(212, 13);
            this.smtpMaxTransactionsLabel.TabIndex = 9;
            this.smtpMaxTransactionsLabel.Text = "SMT&P Maximum Messages per Transaction";
            // 
            // enableAutoHoldCheckBox
            // 
            this.enableAutoHoldCheckBox.AutoSize = true;
            this.enableAutoHoldCheckBox.Location = new System.Drawing.Point(12, 197);
            this.enableAutoHoldCheckBox.Margin = new System.Windows.Forms.Padding(2);
            this.enableAutoHoldCheckBox.Name = "enableAutoHoldCheckBox";
            this.enableAutoHoldCheckBox.Size = new System.Drawing.Size(109, 17);
            this.enableAutoHoldCheckBox.TabIndex = 8;
            this.enableAutoHoldCheckBox.Text = "Ena&ble Auto Hold";
            this.ttHints.SetToolTip(this.enableAutoHoldCheckBox, "Enabling 'Auto Hold' will require at least one user to have 'Approve Auto Hold Messages' set to true in their assigned policy");
            this.enableAutoHoldCheckBox.UseVisualStyleBackColor = true;
            // 
            // encryptMailbagsCheckBox
            // 
            this.encryptMailbagsCheckBox.AutoSize = true;
            this.encryptMailbagsCheckBox.Location = new System.Drawing.Point(12, 176);
            this.encryptMailbagsCheckBox.Margin = new System.Windows.Forms.Padding(2);
            this.encryptMailbagsCheckBox.Name = "encryptMailbagsCheckBox";
            this.encryptMailbagsCheckBox.Size = new System.Drawing.Size(107, 17);
            this.encryptMailbagsCheckBox.TabIndex = 7;
            this.encryptMailbagsCheckBox.Text = "Encrypt &Mailbags";
            this.encryptMailbagsCheckBox.UseVisualStyleBackColor = true;
            // 
            // lblPostmaster
            // 
            this.lblPostmaster.AutoSize = true;
            this.lblPostmaster.Location = new System.Drawing.Point(9, 49);
            this.lblPostmaster.Name = "lblPostmaster";
            this.lblPostmaster.Size = new System.Drawing.Size(59, 13);
            this.lblPostmaster.TabIndex = 2;
            this.lblPostmaster.Text = "Post&master";
            // 
            // cmbPostmaster
            // 
            this.cmbPostmaster.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPostmaster.FormattingEnabled = true;
            this.cmbPostmaster.Location = new System.Drawing.Point(125, 46);
            this.cmbPostmaster.Name = "cmbPostmaster";
            this.cmbPostmaster.Size = new System.Drawing.Size(121, 21);
            this.cmbPostmaster.TabIndex = 3;
            this.cmbPostmaster.SelectedIndexChanged += new System.EventHandler(this.cmbPostmaster_SelectedIndexChanged);
            // 
            // nudSMTPMaxMessageSize
            // 
            this.nudSMTPMaxMessageSize.Location = new System.Drawing.Point(251, 100);
            this.nudSMTPMaxMessageSize.Maximum = new decimal(new int[] {
            25,
            0,
            0,
            0});
            this.nudSMTPMaxMessageSize.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.nudSMTPMaxMessageSize.Name = "nudSMTPMaxMessageSize";
            this.nudSMTPMaxMessageSize.Size = new System.Drawing.Size(98, 20);
            this.nudSMTPMaxMessageSize.TabIndex = 6;
            this.nudSMTPMaxMessageSize.Value = new decimal(new int[] {
            25,
            0,
            0,
            0});
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 102);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(178, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "SM&TP Maximum Message Size (MB)";
            // 
            // cbEnableSmtpAuthentication
            // 
            this.cbEnableSmtpAuthentication.AutoSize = true;
            this.cbEnableSmtpAuthentication.Location = new System.Drawing.Point(12, 73);
            this.cbEnableSmtpAuthentication.Name = "cbEnableSmtpAuthentication";
            this.cbEnableSmtpAuthentication.Size = new System.Drawing.Size(163, 17);
            this.cbEnableSmtpAuthentication.TabIndex = 4;
            this.cbEnableSmtpAuthentication.Text = "E&nable SMTP Authentication";
            this.cbEnableSmtpAuthentication.UseVisualStyleBackColor = true;
            // 
            // lblDefaultUserName
            // 
            this.lblDefaultUserName.AutoSize = true;
            this.lblDefaultUserName.Location = new System.Drawing.Point(9, 22);
            this.lblDefaultUserName.Name = "lblDefaultUserName";
            this.lblDefaultUserName.Size = new System.Drawing.Size(92, 13);
            this.lblDefaultUserName.TabIndex = 0;
            this.lblDefaultUserName.Text = "&Default Username";
            // 
            // cmbDefaultUsername
            // 
            this.cmbDefaultUsername.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDefaultUsername.FormattingEnabled = true;
            this.cmbDefaultUsername.Location = new System.Drawing.Point(125, 19);
            this.cmbDefaultUsername.Name = "cmbDefaultUsername";
            this.cmbDefaultUsername.Size = new System.Drawing.Size(121, 21);
            this.cmbDefaultUsername.TabIndex = 1;
            this.cmbDefaultUsername.SelectedIndexChanged += new System.EventHandler(this.cmbDefaultUsername_SelectedIndexChanged);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnSave.Location = new System.Drawing.Point(299, 317);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 0;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // gbPorts
            // 
            this.gbPorts.Controls.Add(this.tlsLabel);
            this.gbPorts.Controls.Add(this.smtpTLSTextBox);
            this.gbPorts.Controls.Add(this.imapTLSTextBox);
            this.gbPorts.Controls.Add(this.pop3TLSTextBox);
            this.gbPorts.Controls.Add(this.cbSMTP);
            this.gbPorts.Controls.Add(this.cbIMAP);
            this.gbPorts.Controls.Add(this.cbPOP3);
            this.gbPorts.Controls.Add(this.enableTLSCheckBox);
            this.gbPorts.Controls.Add(this.tbSMTPPort);
            this.gbPorts.Controls.Add(this.tbIMAPPort);
            this.gbPorts.Controls.Add(this.tbPOP3Port);
            this.gbPorts.Location = new System.Drawing.Point(6, 6);
            this.gbPorts.Name = "gbPorts";
            this.gbPorts.Size = new System.Drawing.Size(445, 153);
            this.gbPorts.TabIndex = 0;
            this.gbPorts.TabStop = false;
            this.gbPorts.Text = "Mail Ports";
            // 
            // tlsLabel
            // 
            this.tlsLabel.AutoSize = true;
            this.tlsLabel.Location = new System.Drawing.Point(296, 13);
            this.tlsLabel.Name = "tlsLabel";
            this.tlsLabel.Size = new System.Drawing.Size(27, 13);
            this.tlsLabel.TabIndex = 0;
            this.tlsLabel.Text = "TLS";
            // 
            // smtpTLSTextBox
            // 
            this.smtpTLSTextBox.Location = new System.Drawing.Point(296, 84);
            this.smtpTLSTextBox.Name = "smtpTLSTextBox";
            this.smtpTLSTextBox.Size = new System.Drawing.Size(68, 20);
            this.smtpTLSTextBox.TabIndex = 9;
            this.smtpTLSTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ttHints.SetToolTip(this.smtpTLSTextBox, "The TLS port of the SMTP mailserver, this is usually 465");
            // 
            // imapTLSTextBox
            // 
            this.imapTLSTextBox.Location = new System.Drawing.Point(296, 58);
            this.imapTLSTextBox.Name = "imapTLSTextBox";
            this.imapTLSTextBox.Size = new System.Drawing.Size(68, 20);
            this.imapTLSTextBox.TabIndex = 6;
            this.imapTLSTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ttHints.SetToolTip(this.imapTLSTextBox, "The TLS port of the IMAP mailserver, this is usually 993");
            // 
            // pop3TLSTextBox
            // 
            this.pop3TLSTextBox.Location = new System.Drawing.Point(296, 32);
            this.pop3TLSTextBox.Name = "pop3TLSTextBox";
            this.pop3TLSTextBox.Size = new System.Drawing.Size(68, 20);
            this.pop3TLSTextBox.TabIndex = 3;
            this.pop3TLSTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ttHints.SetToolTip(this.pop3TLSTextBox, "The TLS port of the POP3 mailserver, this is usually 995");
            // 
            // cbSMTP
            // 
            this.cbSMTP.AutoSize = true;
            this.cbSMTP.Location = new System.Drawing.Point(12, 86);
            this.cbSMTP.Name = "cbSMTP";
            this.cbSMTP.Size = new System.Drawing.Size(56, 17);
            this.cbSMTP.TabIndex = 7;
            this.cbSMTP.Text = "&SMTP";
            this.cbSMTP.UseVisualStyleBackColor = true;
            this.cbSMTP.CheckedChanged += new System.EventHandler(this.encoreSettingsCheckedChanged);
            // 
            // cbIMAP
            // 
            this.cbIMAP.AutoSize = true;
            this.cbIMAP.Location = new System.Drawing.Point(12, 60);
            this.cbIMAP.Name = "cbIMAP";
            this.cbIMAP.Size = new System.Drawing.Size(52, 17);
            this.cbIMAP.TabIndex = 4;
            this.cbIMAP.Text = "&IMAP";
            this.cbIMAP.UseVisualStyleBackColor = true;
            this.cbIMAP.CheckedChanged += new System.EventHandler(this.encoreSettingsCheckedChanged);
            // 
            // cbPOP3
            // 
            this.cbPOP3.AutoSize = true;
            this.cbPOP3.Location = new System.Drawing.Point(12, 34);
            this.cbPOP3.Name = "cbPOP3";
            this.cbPOP3.Size = new System.Drawing.Size(54, 17);
            this.cbPOP3.TabIndex = 1;
            this.cbPOP3.Text = "P&OP3";
            this.cbPOP3.UseVisualStyleBackColor = true;
            this.cbPOP3.CheckedChanged += new System.EventHandler(this.encoreSettingsCheckedChanged);
            // 
            // enableTLSCheckBox
            // 
            this.enableTLSCheckBox.AutoSize = true;
            this.enableTLSCheckBox.Location = new System.Drawing.Point(12, 119);
            this.enableTLSCheckBox.Name = "enableTLSCheckBox";
            this.enableTLSCheckBox.Size = new System.Drawing.Size(82, 17);
            this.enableTLSCheckBox.TabIndex = 10;
            this.enableTLSCheckBox.Text = "&Enable TLS";
            this.enableTLSCheckBox.UseVisualStyleBackColor = true;
            this.enableTLSCheckBox.CheckedChanged += new System.EventHandler(this.enableTLSCheckBox_CheckedChanged);
            // 
            // tbSMTPPort
            // 
            this.tbSMTPPort.Location = new System.Drawing.Point(125, 84);
            this.tbSMTPPort.Name = "tbSMTPPort";
            this.tbSMTPPort.Size = new System.Drawing.Size(68, 20);
            this.tbSMTPPort.TabIndex = 8;
            this.tbSMTPPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ttHints.SetToolTip(this.tbSMTPPort, "The port of the SMTP mailserver, this is usually 25");
            // 
            // tbIMAPPort
            // 
            this.tbIMAPPort.Location = new System.Drawing.Point(125, 58);
            this.tbIMAPPort.Name = "tbIMAPPort";
            this.tbIMAPPort.Size = new System.Drawing.Size(68, 20);
            this.tbIMAPPort.TabIndex = 5;
            this.tbIMAPPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ttHints.SetToolTip(this.tbIMAPPort, "The port of the IMAP mailserver, this is usually 143");
            // 
            // tbPOP3Port
            // 
            this.tbPOP3Port.Location = new System.Drawing.Point(125, 32);
            this.tbPOP3Port.Name = "tbPOP3Port";
            this.tbPOP3Port.Size = new System.Drawing.Size(68, 20);
            this.tbPOP3Port.TabIndex = 2;
            this.tbPOP3Port.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ttHints.SetToolTip(this.tbPOP3Port, "The port of the POP3 mailserver, this is usually 110");
            // 
            // tbWebMailPort
            // 
            this.tbWebMailPort.Location = new System.Drawing.Point(125, 19);
            this.tbWebMailPort.Name = "tbWebMailPort";
            this.tbWebMailPort.Size = new System.Drawing.Size(68, 20);
            this.tbWebMailPort.TabIndex = 1;
            this.tbWebMailPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ttHints.SetToolTip(this.tbWebMailPort, "The port of the WebMail server");
            // 
            // tcSettings
            // 
            this.tcSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tcSettings.Controls.Add(this.tpGeneral);
            this.tcSettings.Controls.Add(this.tpAccount);
            this.tcSettings.Controls.Add(this.tpPorts);
            this.tcSettings.Controls.Add(this.tpDashboard);
            this.tcSettings.Controls.Add(this.tpIxmeren);
            this.tcSettings.Controls.Add(this.tpMaintenance);
            this.tcSettings.Controls.Add(this.tpLDAP);
            this.tcSettings.Controls.Add(this.tpJournaling);
            this.tcSettings.Controls.Add(this.networkCredentialsTabPage);
            this.tcSettings.Controls.Add(this.advancedTabPage);
            this.tcSettings.Location = new System.Drawing.Point(0, 0);
            this.tcSettings.Name = "tcSettings";
            this.tcSettings.SelectedIndex = 0;
            this.tcSettings.Size = new System.Drawing.Size(465, 311);
            this.tcSettings.TabIndex = 0;
            // 
            // tpGeneral
            // 
            this.tpGeneral.Controls.Add(this.gbGeneral);
            this.tpGeneral.Location = new System.Drawing.Point(4, 22);
            this.tpGeneral.Name = "tpGeneral";
            this.tpGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tpGeneral.Size = new System.Drawing.Size(457, 285);
            this.tpGeneral.TabIndex = 0;
            this.tpGeneral.Text = "General";
            this.tpGeneral.UseVisualStyleBackColor = true;
            // 
            // tpAccount
            // 
            this.tpAccount.Controls.Add(this.gbAccountInfo);
            this.tpAccount.Location = new System.Drawing.Point(4, 22);
            this.tpAccount.Name = "tpAccount";
            this.tpAccount.Padding = new System.Windows.Forms.Padding(3);
            this.tpAccount.Size = new System.Drawing.Size(457, 285);
            this.tpAccount.TabIndex = 1;
            this.tpAccount.Text = "Account";
            this.tpAccount.UseVisualStyleBackColor = true;
            // 
            // tpPorts
            // 
            this.tpPorts.Controls.Add(this.otherPortsGroupBox);
            this.tpPorts.Controls.Add(this.gbPorts);
            this.tpPorts.Location = new System.Drawing.Point(4, 22);
            this.tpPorts.Name = "tpPorts";
            this.tpPorts.Padding = new System.Windows.Forms.Padding(3);
            this.tpPorts.Size = new System.Drawing.Size(457, 285);
            this.tpPorts.TabIndex = 2;
            this.tpPorts.Text = "Ports";
            this.tpPorts.UseVisualStyleBackColor = true;
            // 
            // otherPortsGroupBox
            // 
            this.otherPortsGroupBox.Controls.Add(this.cbWebMail);
            this.otherPortsGroupBox.Controls.Add(this.tbWebMailPort);
            this.otherPortsGroupBox.Location = new System.Drawing.Point(6, 165);
            this.otherPortsGroupBox.Name = "otherPortsGroupBox";
            this.otherPortsGroupBox.Size = new System.Drawing.Size(445, 47);
            this.otherPortsGroupBox.TabIndex = 1;
            this.otherPortsGroupBox.TabStop = false;
            this.otherPortsGroupBox.Text = "Other Ports";
            // 
            // cbWebMail
            // 
            this.cbWebMail.AutoSize = true;
            this.cbWebMail.Location = new System.Drawing.Point(12, 21);
            this.cbWebMail.Name = "cbWebMail";
            this.cbWebMail.Size = new System.Drawing.Size(68, 17);
            this.cbWebMail.TabIndex = 0;
            this.cbWebMail.Text = "&WebMail";
            this.cbWebMail.UseVisualStyleBackColor = true;
            this.cbWebMail.CheckedChanged += new System.EventHandler(this.encoreSettingsCheckedChanged);
            // 
            // tpDashboard
            // 
            this.tpDashboard.Controls.Add(this.gbDashboard);
            this.tpDashboard.Controls.Add(this.lblDashboardTimeout);
            this.tpDashboard.Location = new System.Drawing.Point(4, 22);
            this.tpDashboard.Name = "tpDashboard";
            this.tpDashboard.Padding = new System.Windows.Forms.Padding(3);
            this.tpDashboard.Size = new System.Drawing.Size(457, 285);
            this.tpDashboard.TabIndex = 3;
            this.tpDashboard.Text = "Dashboard";
            this.tpDashboard.UseVisualStyleBackColor = true;
            // 
            // gbDashboard
            // 
            this.gbDashboard.Controls.Add(this.nudDashboardTimeout);
            this.gbDashboard.Controls.Add(this.chkDashboardTimeout);
            this.gbDashboard.Controls.Add(this.cbShowNotifications);
            this.gbDashboard.Controls.Add(this.lblTIme);
            this.gbDashboard.Controls.Add(this.nudNotificationTime);
            this.gbDashboard.Location = new System.Drawing.Point(8, 6);
            this.gbDashboard.Name = "gbDashboard";
            this.gbDashboard.Size = new System.Drawing.Size(443, 110);
            this.gbDashboard.TabIndex = 0;
            this.gbDashboard.TabStop = false;
            this.gbDashboard.Text = "Dashboard";
            // 
            // nudDashboardTimeout
            // 
            this.nudDashboardTimeout.Location = new System.Drawing.Point(154, 80);
            this.nudDashboardTimeout.Margin = new System.Windows.Forms.Padding(4);
            this.nudDashboardTimeout.Maximum = new decimal(new int[] {
            240,
            0,
            0,
            0});
            this.nudDashboardTimeout.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudDashboardTimeout.Name = "nudDashboardTimeout";
            this.nudDashboardTimeout.Size = new System.Drawing.Size(74, 20);
            this.nudDashboardTimeout.TabIndex = 2;
            this.nudDashboardTimeout.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // chkDashboardTimeout
            // 
            this.chkDashboardTimeout.AutoSize = true;
            this.chkDashboardTimeout.Location = new System.Drawing.Point(10, 81);
            this.chkDashboardTimeout.Margin = new System.Windows.Forms.Padding(4);
            this.chkDashboardTimeout.Name = "chkDashboardTimeout";
            this.chkDashboardTimeout.Size = new System.Drawing.Size(136, 17);
            this.chkDashboardTimeout.TabIndex = 3;
            this.chkDashboardTimeout.Text = "Dashboard Timeout (m)";
            this.chkDashboardTimeout.UseVisualStyleBackColor = true;
            // 
            // cbShowNotifications
            // 
            this.cbShowNotifications.AutoSize = true;
            this.cbShowNotifications.Location = new System.Drawing.Point(10, 19);
            this.cbShowNotifications.Name = "cbShowNotifications";
            this.cbShowNotifications.Size = new System.Drawing.Size(114, 17);
            this.cbShowNotifications.TabIndex = 0;
            this.cbShowNotifications.Text = "&Show Notifications";
            this.cbShowNotifications.UseVisualStyleBackColor = true;
            this.cbShowNotifications.CheckedChanged += new System.EventHandler(this.Click_Handler);
            // 
            // lblTIme
            // 
            this.lblTIme.AutoSize = true;
            this.lblTIme.Location = new System.Drawing.Point(24, 44);
            this.lblTIme.Name = "lblTIme";
            this.lblTIme.Size = new System.Drawing.Size(44, 13);
            this.lblTIme.TabIndex = 1;
            this.lblTIme.Text = "&Time (s)";
            // 
            // nudNotificationTime
            // 
            this.nudNotificationTime.Location = new System.Drawing.Point(74, 42);
            this.nudNotificationTime.Maximum = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.nudNotificationTime.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.nudNotificationTime.Name = "nudNotificationTime";
            this.nudNotificationTime.Size = new System.Drawing.Size(74, 20);
            this.nudNotificationTime.TabIndex = 2;
            this.nudNotificationTime.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // lblDashboardTimeout
            // 
            this.lblDashboardTimeout.AutoSize = true;
            this.lblDashboardTimeout.Location = new System.Drawing.Point(16, 88);
            this.lblDashboardTimeout.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblDashboardTimeout.Name = "lblDashboardTimeout";
            this.lblDashboardTimeout.Size = new System.Drawing.Size(100, 13);
            this.lblDashboardTimeout.TabIndex = 1;
            this.lblDashboardTimeout.Text = "Dashboard Timeout";
            // 
            // tpIxmeren
            // 
            this.tpIxmeren.Controls.Add(this.lblRAFTAccount);
            this.tpIxmeren.Controls.Add(this.cmbRAFTAccount);
            this.tpIxmeren.Controls.Add(this.lblSentinelAccount);
            this.tpIxmeren.Controls.Add(this.cmbSentinelAccount);
            this.tpIxmeren.Controls.Add(this.lblENOADPlusAccount);
            this.tpIxmeren.Controls.Add(this.cmbENOADPlusAccount);
            this.tpIxmeren.Controls.Add(this.cbLegacyPOP3Sync);
            this.tpIxmeren.Location = new System.Drawing.Point(4, 22);
            this.tpIxmeren.Name = "tpIxmeren";
            this.tpIxmeren.Padding = new System.Windows.Forms.Padding(3);
            this.tpIxmeren.Size = new System.Drawing.Size(457, 285);
            this.tpIxmeren.TabIndex = 5;
            this.tpIxmeren.Text = "GTIxmeren";
            this.tpIxmeren.UseVisualStyleBackColor = true;
            // 
            // lblRAFTAccount
            // 
            this.lblRAFTAccount.AutoSize = true;
            this.lblRAFTAccount.Location = new System.Drawing.Point(38, 49);
            this.lblRAFTAccount.Name = "lblRAFTAccount";
            this.lblRAFTAccount.Size = new System.Drawing.Size(93, 13);
            this.lblRAFTAccount.TabIndex = 1;
            this.lblRAFTAccount.Text = "GT&RAFT Account";
            // 
            // cmbRAFTAccount
            // 
            this.cmbRAFTAccount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRAFTAccount.FormattingEnabled = true;
            this.cmbRAFTAccount.Location = new System.Drawing.Point(154, 46);
            this.cmbRAFTAccount.Name = "cmbRAFTAccount";
            this.cmbRAFTAccount.Size = new System.Drawing.Size(121, 21);
            this.cmbRAFTAccount.TabIndex = 2;
            // 
            // lblSentinelAccount
            // 
            this.lblSentinelAccount.AutoSize = true;
            this.lblSentinelAccount.Location = new System.Drawing.Point(38, 76);
            this.lblSentinelAccount.Name = "lblSentinelAccount";
            this.lblSentinelAccount.Size = new System.Drawing.Size(88, 13);
            this.lblSentinelAccount.TabIndex = 3;
            this.lblSentinelAccount.Text = "&Sentinel Account";
            // 
            // cmbSentinelAccount
            // 
            this.cmbSentinelAccount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSentinelAccount.FormattingEnabled = true;
            this.cmbSentinelAccount.Location = new System.Drawing.Point(154, 73);
            this.cmbSentinelAccount.Name = "cmbSentinelAccount";
            this.cmbSentinelAccount.Size = new System.Drawing.Size(121, 21);
            this.cmbSentinelAccount.TabIndex = 4;
            // 
            // lblENOADPlusAccount
            // 
            this.lblENOADPlusAccount.AutoSize = true;
            this.lblENOADPlusAccount.Location = new System.Drawing.Point(38, 103);
            this.lblENOADPlusAccount.Name = "lblENOADPlusAccount";
            this.lblENOADPlusAccount.Size = new System.Drawing.Size(122, 13);
            this.lblENOADPlusAccount.TabIndex = 5;
            this.lblENOADPlusAccount.Text = "GT&eNOADPlus Account";
            // 
            // cmbENOADPlusAccount
            // 
            this.cmbENOADPlusAccount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbENOADPlusAccount.FormattingEnabled = true;
            this.cmbENOADPlusAccount.Location = new System.Drawing.Point(154, 100);
            this.cmbENOADPlusAccount.Name = "cmbENOADPlusAccount";
            this.cmbENOADPlusAccount.Size = new System.Drawing.Size(121, 21);
            this.cmbENOADPlusAccount.TabIndex = 6;
            // 
            // cbLegacyPOP3Sync
            // 
            this.cbLegacyPOP3Sync.AutoSize = true;
            this.cbLegacyPOP3Sync.Location = new System.Drawing.Point(24, 19);
            this.cbLegacyPOP3Sync.Name = "cbLegacyPOP3Sync";
            this.cbLegacyPOP3Sync.Size = new System.Drawing.Size(168, 17);
            this.cbLegacyPOP3Sync.TabIndex = 0;
            this.cbLegacyPOP3Sync.Text = "Enable POP3 Synchronisation";
            this.cbLegacyPOP3Sync.UseVisualStyleBackColor = true;
            this.cbLegacyPOP3Sync.CheckedChanged += new System.EventHandler(this.cbLegacyPOP3Sync_CheckedChanged);
            // 
            // tpMaintenance
            // 
            this.tpMaintenance.Controls.Add(this.gbMaintenance);
            this.tpMaintenance.Location = new System.Drawing.Point(4, 22);
            this.tpMaintenance.Name = "tpMaintenance";
            this.tpMaintenance.Padding = new System.Windows.Forms.Padding(3);
            this.tpMaintenance.Size = new System.Drawing.Size(457, 285);
            this.tpMaintenance.TabIndex = 4;
            this.tpMaintenance.Text = "Maintenance";
            this.tpMaintenance.UseVisualStyleBackColor = true;
            // 
            // gbMaintenance
            // 
            this.gbMaintenance.Controls.Add(this.backupLocationButton);
            this.gbMaintenance.Controls.Add(this.backupLocationLabel);
            this.gbMaintenance.Controls.Add(this.backupLocation);
            this.gbMaintenance.Controls.Add(this.enableMailbagRepairCheckBox);
            this.gbMaintenance.Controls.Add(this.serviceRestartAlertRecipientsLabel);
            this.gbMaintenance.Controls.Add(this.serviceRestartAlertRecipientsTextBox);
            this.gbMaintenance.Controls.Add(this.serviceRestartAlertCheckBox);
            this.gbMaintenance.Controls.Add(this.nudBackupLimit);
            this.gbMaintenance.Controls.Add(this.lblBackups);
            this.gbMaintenance.Controls.Add(this.lblKeepTheLast);
            this.gbMaintenance.Controls.Add(this.nudRetentionLimit);
            this.gbMaintenance.Controls.Add(this.lblMonths);
            this.gbMaintenance.Controls.Add(this.lblRemoveOldFilesAfter);
            this.gbMaintenance.Location = new System.Drawing.Point(8, 6);
            this.gbMaintenance.Name = "gbMaintenance";
            this.gbMaintenance.Size = new System.Drawing.Size(443, 259);
            this.gbMaintenance.TabIndex = 3;
            this.gbMaintenance.TabStop = false;
            this.gbMaintenance.Text = "Maintenance";
            // 
            // backupLocationLabel
            // 
            this.backupLocationLabel.AutoSize = true;
            this.backupLocationLabel.Location = new System.Drawing.Point(21, 193);
            this.backupLocationLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.backupLocationLabel.Name = "backupLocationLabel";
            this.backupLocationLabel.Size = new System.Drawing.Size(91, 13);
            this.backupLocationLabel.TabIndex = 13;
            this.backupLocationLabel.Text = "Backup Location:";
            // 
            // backupLocationButton
            // 
            this.backupLocationButton.Location = new System.Drawing.Point(350, 208);
            this.backupLocationButton.Margin = new System.Windows.Forms.Padding(5);
            this.backupLocationButton.Name = "backupLocationButton";
            this.backupLocationButton.Size = new System.Drawing.Size(81, 24);
            this.backupLocationButton.TabIndex = 12;
            this.backupLocationButton.Text = "...";
            this.backupLocationButton.UseVisualStyleBackColor = true;
            this.backupLocationButton.Click += new System.EventHandler(this.backupLocationButton_Click);
            // 
            // backupLocation
            // 
            this.backupLocation.Location = new System.Drawing.Point(24, 210);
            this.backupLocation.Margin = new System.Windows.Forms.Padding(5);
            this.backupLocation.Name = "backupLocation";
            this.backupLocation.ReadOnly = true;
            this.backupLocation.Size = new System.Drawing.Size(320, 20);
            this.backupLocation.TabIndex = 11;
            // 
            // enableMailbagRepairCheckBox
            // 
            this.enableMailbagRepairCheckBox.AutoSize = true;
            this.enableMailbagRepairCheckBox.Checked = true;
            this.enableMailbagRepairCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.enableMailbagRepairCheckBox.Location = new System.Drawing.Point(9, 162);
            this.enableMailbagRepairCheckBox.Name = "enableMailbagRepairCheckBox";
            this.enableMailbagRepairCheckBox.Size = new System.Drawing.Size(133, 17);
            this.enableMailbagRepairCheckBox.TabIndex = 9;
            this.enableMailbagRepairCheckBox.Text = "&Enable Mailbag Repair";
            this.enableMailbagRepairCheckBox.UseVisualStyleBackColor = true;
            // 
            // serviceRestartAlertRecipientsLabel
            // 
            this.serviceRestartAlertRecipientsLabel.AutoSize = true;
            this.serviceRestartAlertRecipientsLabel.Location = new System.Drawing.Point(21, 111);
            this.serviceRestartAlertRecipientsLabel.Name = "serviceRestartAlertRecipientsLabel";
            this.serviceRestartAlertRecipientsLabel.Size = new System.Drawing.Size(192, 13);
            this.serviceRestartAlertRecipientsLabel.TabIndex = 8;
            this.serviceRestartAlertRecipientsLabel.Text = "Alert the following additional recipient(s)";
            // 
            // serviceRestartAlertRecipientsTextBox
            // 
            this.serviceRestartAlertRecipientsTextBox.Location = new System.Drawing.Point(24, 127);
            this.serviceRestartAlertRecipientsTextBox.Name = "serviceRestartAlertRecipientsTextBox";
            this.serviceRestartAlertRecipientsTextBox.Size = new System.Drawing.Size(413, 20);
            this.serviceRestartAlertRecipientsTextBox.TabIndex = 7;
            // 
            // serviceRestartAlertCheckBox
            // 
            this.serviceRestartAlertCheckBox.AutoSize = true;
            this.serviceRestartAlertCheckBox.Checked = true;
            this.serviceRestartAlertCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.serviceRestartAlertCheckBox.Location = new System.Drawing.Point(9, 80);
            this.serviceRestartAlertCheckBox.Name = "serviceRestartAlertCheckBox";
            this.serviceRestartAlertCheckBox.Size = new System.Drawing.Size(138, 17);
            this.serviceRestartAlertCheckBox.TabIndex = 6;
            this.serviceRestartAlertCheckBox.Text = "Alert on Service Restart";
            this.serviceRestartAlertCheckBox.UseVisualStyleBackColor = true;
            this.serviceRestartAlertCheckBox.CheckedChanged += new System.EventHandler(this.alertOnServiceFailCheckBox_CheckedChanged);
            // 
            // nudBackupLimit
            // 
            this.nudBackupLimit.Location = new System.Drawing.Point(121, 45);
            this.nudBackupLimit.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.nudBackupLimit.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudBackupLimit.Name = "nudBackupLimit";
            this.nudBackupLimit.Size = new System.Drawing.Size(120, 20);
            this.nudBackupLimit.TabIndex = 4;
            this.nudBackupLimit.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // lblBackups
            // 
            this.lblBackups.AutoSize = true;
            this.lblBackups.Location = new System.Drawing.Point(247, 47);
            this.lblBackups.Name = "lblBackups";
            this.lblBackups.Size = new System.Drawing.Size(48, 13);
            this.lblBackups.TabIndex = 5;
            this.lblBackups.Text = "backups";
            // 
            // lblKeepTheLast
            // 
            this.lblKeepTheLast.AutoSize = true;
            this.lblKeepTheLast.Location = new System.Drawing.Point(6, 47);
            this.lblKeepTheLast.Name = "lblKeepTheLast";
            this.lblKeepTheLast.Size = new System.Drawing.Size(69, 13);
            this.lblKeepTheLast.TabIndex = 3;
            this.lblKeepTheLast.Text = "Keep the last";
            // 
            // nudRetentionLimit
            // 
            this.nudRetentionLimit.Location = new System.Drawing.Point(121, 19);
            this.nudRetentionLimit.Maximum = new decimal(new int[] {
            12,
            0,
            0,
            0});
            this.nudRetentionLimit.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudRetentionLimit.Name = "nudRetentionLimit";
            this.nudRetentionLimit.Size = new System.Drawing.Size(120, 20);
            this.nudRetentionLimit.TabIndex = 1;
            this.nudRetentionLimit.Value = new decimal(new int[] {
            6,
            0,
            0,
            0});
            // 
            // lblMonths
            // 
            this.lblMonths.AutoSize = true;
            this.lblMonths.Location = new System.Drawing.Point(247, 21);
            this.lblMonths.Name = "lblMonths";
            this.lblMonths.Size = new System.Drawing.Size(47, 13);
            this.lblMonths.TabIndex = 2;
            this.lblMonths.Text = "month(s)";
            // 
            // lblRemoveOldFilesAfter
            // 
            this.lblRemoveOldFilesAfter.AutoSize = true;
            this.lblRemoveOldFilesAfter.Location = new System.Drawing.Point(6, 21);
            this.lblRemoveOldFilesAfter.Name = "lblRemoveOldFilesAfter";
            this.lblRemoveOldFilesAfter.Size = new System.Drawing.Size(109, 13);
            this.lblRemoveOldFilesAfter.TabIndex = 0;
            this.lblRemoveOldFilesAfter.Text = "Remove old files after";
            // 
            // tpLDAP
            // 
            this.tpLDAP.Controls.Add(this.gbLDAP);
            this.tpLDAP.Location = new System.Drawing.Point(4, 22);
            this.tpLDAP.Margin = new System.Windows.Forms.Padding(2);
            this.tpLDAP.Name = "tpLDAP";
            this.tpLDAP.Size = new System.Drawing.Size(457, 285);
            this.tpLDAP.TabIndex = 6;
            this.tpLDAP.Text = "LDAP";
            this.tpLDAP.UseVisualStyleBackColor = true;
            // 
            // gbLDAP
            // 
            this.gbLDAP.Controls.Add(this.btnShowLDAPPassword);
            this.gbLDAP.Controls.Add(this.tbLDAPPassword);
            this.gbLDAP.Controls.Add(this.lblLDAPPassword);
            this.gbLDAP.Controls.Add(this.tbLDAPUsername);
            this.gbLDAP.Controls.Add(this.lblLDAPUsername);
            this.gbLDAP.Controls.Add(this.tbLDAPBaseDN);
            this.gbLDAP.Controls.Add(this.lblLDAPBaseDN);
            this.gbLDAP.Controls.Add(this.tbLDAPPort);
            this.gbLDAP.Controls.Add(this.lblLDAPPort);
            this.gbLDAP.Controls.Add(this.tbLDAPServerIP);
            this.gbLDAP.Controls.Add(this.lblLDAPServerIP);
            this.gbLDAP.Location = new System.Drawing.Point(5, 2);
            this.gbLDAP.Margin = new System.Windows.Forms.Padding(2);
            this.gbLDAP.Name = "gbLDAP";
            this.gbLDAP.Padding = new System.Windows.Forms.Padding(2);
            this.gbLDAP.Size = new System.Drawing.Size(446, 159);
            this.gbLDAP.TabIndex = 0;
            this.gbLDAP.TabStop = false;
            this.gbLDAP.Text = "LDAP";
            // 
            // btnShowLDAPPassword
            // 
            this.btnShowLDAPPassword.Location = new System.Drawing.Point(280, 130);
            this.btnShowLDAPPassword.Name = "btnShowLDAPPassword";
            this.btnShowLDAPPassword.Size = new System.Drawing.Size(45, 21);
            this.btnShowLDAPPassword.TabIndex = 10;
            this.btnShowLDAPPassword.Text = "Show";
            this.btnShowLDAPPassword.UseVisualStyleBackColor = true;
            this.btnShowLDAPPassword.Click += new System.EventHandler(this.btnShowLDAPPassword_Click);
            // 
            // tbLDAPPassword
            // 
            this.tbLDAPPassword.Location = new System.Drawing.Point(127, 131);
            this.tbLDAPPassword.Margin = new System.Windows.Forms.Padding(2);
            this.tbLDAPPassword.Name = "tbLDAPPassword";
            this.tbLDAPPassword.Size = new System.Drawing.Size(126, 20);
            this.tbLDAPPassword.TabIndex = 9;
            this.tbLDAPPassword.UseSystemPasswordChar = true;
            // 
            // lblLDAPPassword
            // 
            this.lblLDAPPassword.AutoSize = true;
            this.lblLDAPPassword.Location = new System.Drawing.Point(10, 131);
            this.lblLDAPPassword.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblLDAPPassword.Name = "lblLDAPPassword";
            this.lblLDAPPassword.Size = new System.Drawing.Size(53, 13);
            this.lblLDAPPassword.TabIndex = 8;
            this.lblLDAPPassword.Text = "Password";
            // 
            // tbLDAPUsername
            // 
            this.tbLDAPUsername.Location = new System.Drawing.Point(127, 105);
            this.tbLDAPUsername.Margin = new System.Windows.Forms.Padding(2);
            this.tbLDAPUsername.Name = "tbLDAPUsername";
            this.tbLDAPUsername.Size = new System.Drawing.Size(198, 20);
            this.tbLDAPUsername.TabIndex = 7;
            // 
            // lblLDAPUsername
            // 
            this.lblLDAPUsername.AutoSize = true;
            this.lblLDAPUsername.Location = new System.Drawing.Point(10, 105);
            this.lblLDAPUsername.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblLDAPUsername.Name = "lblLDAPUsername";
            this.lblLDAPUsername.Size = new System.Drawing.Size(55, 13);
            this.lblLDAPUsername.TabIndex = 6;
            this.lblLDAPUsername.Text = "Username";
            // 
            // tbLDAPBaseDN
            // 
            this.tbLDAPBaseDN.Location = new System.Drawing.Point(127, 79);
            this.tbLDAPBaseDN.Margin = new System.Windows.Forms.Padding(2);
            this.tbLDAPBaseDN.Name = "tbLDAPBaseDN";
            this.tbLDAPBaseDN.Size = new System.Drawing.Size(145, 20);
            this.tbLDAPBaseDN.TabIndex = 5;
            // 
            // lblLDAPBaseDN
            // 
            this.lblLDAPBaseDN.AutoSize = true;
            this.lblLDAPBaseDN.Location = new System.Drawing.Point(10, 79);
            this.lblLDAPBaseDN.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblLDAPBaseDN.Name = "lblLDAPBaseDN";
            this.lblLDAPBaseDN.Size = new System.Drawing.Size(50, 13);
            this.lblLDAPBaseDN.TabIndex = 4;
            this.lblLDAPBaseDN.Text = "Base DN";
            // 
            // tbLDAPPort
            // 
            this.tbLDAPPort.Location = new System.Drawing.Point(127, 51);
            this.tbLDAPPort.Margin = new System.Windows.Forms.Padding(2);
            this.tbLDAPPort.Name = "tbLDAPPort";
            this.tbLDAPPort.Size = new System.Drawing.Size(68, 20);
            this.tbLDAPPort.TabIndex = 3;
            this.ttHints.SetToolTip(this.tbLDAPPort, "The port of the LDAP server, this is usually 389");
            // 
            // lblLDAPPort
            // 
            this.lblLDAPPort.AutoSize = true;
            this.lblLDAPPort.Location = new System.Drawing.Point(10, 51);
            this.lblLDAPPort.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblLDAPPort.Name = "lblLDAPPort";
            this.lblLDAPPort.Size = new System.Drawing.Size(26, 13);
            this.lblLDAPPort.TabIndex = 2;
            this.lblLDAPPort.Text = "Port";
            // 
            // tbLDAPServerIP
            // 
            this.tbLDAPServerIP.Location = new System.Drawing.Point(127, 23);
            this.tbLDAPServerIP.Margin = new System.Windows.Forms.Padding(2);
            this.tbLDAPServerIP.Name = "tbLDAPServerIP";
            this.tbLDAPServerIP.Size = new System.Drawing.Size(126, 20);
            this.tbLDAPServerIP.TabIndex = 1;
            // 
            // lblLDAPServerIP
            // 
            this.lblLDAPServerIP.AutoSize = true;
            this.lblLDAPServerIP.Location = new System.Drawing.Point(10, 25);
            this.lblLDAPServerIP.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblLDAPServerIP.Name = "lblLDAPServerIP";
            this.lblLDAPServerIP.Size = new System.Drawing.Size(57, 13);
            this.lblLDAPServerIP.TabIndex = 0;
            this.lblLDAPServerIP.Text = "Server (IP)";
            // 
            // tpJournaling
            // 
            this.tpJournaling.Controls.Add(this.gbJournaling);
            this.tpJournaling.Location = new System.Drawing.Point(4, 22);
            this.tpJournaling.Name = "tpJournaling";
            this.tpJournaling.Size = new System.Drawing.Size(457, 285);
            this.tpJournaling.TabIndex = 7;
            this.tpJournaling.Text = "Journaling";
            this.tpJournaling.UseVisualStyleBackColor = true;
            // 
            // gbJournaling
            // 
            this.gbJournaling.Controls.Add(this.lblJournalingExclusions);
            this.gbJournaling.Controls.Add(this.tbJournalingExclusions);
            this.gbJournaling.Controls.Add(this.cmbJournalingAccount);
            this.gbJournaling.Controls.Add(this.cbEnableJournaling);
            this.gbJournaling.Controls.Add(this.lblJournalingAccount);
            this.gbJournaling.Location = new System.Drawing.Point(8, 6);
            this.gbJournaling.Name = "gbJournaling";
            this.gbJournaling.Size = new System.Drawing.Size(443, 139);
            this.gbJournaling.TabIndex = 1;
            this.gbJournaling.TabStop = false;
            this.gbJournaling.Text = "Journaling";
            // 
            // lblJournalingExclusions
            // 
            this.lblJournalingExclusions.AutoSize = true;
            this.lblJournalingExclusions.Location = new System.Drawing.Point(9, 70);
            this.lblJournalingExclusions.Name = "lblJournalingExclusions";
            this.lblJournalingExclusions.Size = new System.Drawing.Size(108, 13);
            this.lblJournalingExclusions.TabIndex = 4;
            this.lblJournalingExclusions.Text = "Journaling &Exclusions";
            // 
            // tbJournalingExclusions
            // 
            this.tbJournalingExclusions.Location = new System.Drawing.Point(10, 86);
            this.tbJournalingExclusions.Multiline = true;
            this.tbJournalingExclusions.Name = "tbJournalingExclusions";
            this.tbJournalingExclusions.Size = new System.Drawing.Size(330, 43);
            this.tbJournalingExclusions.TabIndex = 3;
            this.ttHints.SetToolTip(this.tbJournalingExclusions, "Separate multiple entries with \";\"\r\nEnter sender or recipient address(es) to exclude from journaling. Messages to or from these addresses will not be journaled");
            // 
            // cmbJournalingAccount
            // 
            this.cmbJournalingAccount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbJournalingAccount.FormattingEnabled = true;
            this.cmbJournalingAccount.Location = new System.Drawing.Point(192, 41);
            this.cmbJournalingAccount.Name = "cmbJournalingAccount";
            this.cmbJournalingAccount.Size = new System.Drawing.Size(121, 21);
            this.cmbJournalingAccount.TabIndex = 2;
            this.cmbJournalingAccount.SelectedIndexChanged += new System.EventHandler(this.cmbJournalingAccount_SelectedIndexChanged);
            // 
            // cbEnableJournaling
            // 
            this.cbEnableJournaling.AutoSize = true;
            this.cbEnableJournaling.Location = new System.Drawing.Point(10, 19);
            this.cbEnableJournaling.Name = "cbEnableJournaling";
            this.cbEnableJournaling.Size = new System.Drawing.Size(110, 17);
            this.cbEnableJournaling.TabIndex = 0;
            this.cbEnableJournaling.Text = "&Enable Journaling";
            this.cbEnableJournaling.UseVisualStyleBackColor = true;
            this.cbEnableJournaling.CheckedChanged += new System.EventHandler(this.cbEnableJournaling_CheckedChanged);
            // 
            // lblJournalingAccount
            // 
            this.lblJournalingAccount.AutoSize = true;
            this.lblJournalingAccount.Location = new System.Drawing.Point(9, 44);
            this.lblJournalingAccount.Name = "lblJournalingAccount";
            this.lblJournalingAccount.Size = new System.Drawing.Size(98, 13);
            this.lblJournalingAccount.TabIndex = 1;
            this.lblJournalingAccount.Text = "&Journaling Account";
            // 
            // networkCredentialsTabPage
            // 
            this.networkCredentialsTabPage.Controls.Add(this.domainTextBox);
            this.networkCredentialsTabPage.Controls.Add(this.domainLabel);
            this.networkCredentialsTabPage.Controls.Add(this.showPasswordButton);
            this.networkCredentialsTabPage.Controls.Add(this.passwordTextBox);
            this.networkCredentialsTabPage.Controls.Add(this.passwordLabel);
            this.networkCredentialsTabPage.Controls.Add(this.usernameTextBox);
            this.networkCredentialsTabPage.Controls.Add(this.usernameLabel);
            this.networkCredentialsTabPage.Location = new System.Drawing.Point(4, 22);
            this.networkCredentialsTabPage.Name = "networkCredentialsTabPage";
            this.networkCredentialsTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.networkCredentialsTabPage.Size = new System.Drawing.Size(457, 285);
            this.networkCredentialsTabPage.TabIndex = 9;
            this.networkCredentialsTabPage.Text = "Network Credentials";
            this.networkCredentialsTabPage.UseVisualStyleBackColor = true;
            // 
            // domainTextBox
            // 
            this.domainTextBox.Location = new System.Drawing.Point(127, 18);
            this.domainTextBox.Margin = new System.Windows.Forms.Padding(2);
            this.domainTextBox.Name = "domainTextBox";
            this.domainTextBox.Size = new System.Drawing.Size(198, 20);
            this.domainTextBox.TabIndex = 1;
            // 
            // domainLabel
            // 
            this.domainLabel.AutoSize = true;
            this.domainLabel.Location = new System.Drawing.Point(10, 21);
            this.domainLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.domainLabel.Name = "domainLabel";
            this.domainLabel.Size = new System.Drawing.Size(43, 13);
            this.domainLabel.TabIndex = 0;
            this.domainLabel.Text = "Domain";
            // 
            // showPasswordButton
            // 
            this.showPasswordButton.Location = new System.Drawing.Point(280, 65);
            this.showPasswordButton.Name = "showPasswordButton";
            this.showPasswordButton.Size = new System.Drawing.Size(45, 21);
            this.showPasswordButton.TabIndex = 6;
            this.showPasswordButton.Text = "Show";
            this.showPasswordButton.UseVisualStyleBackColor = true;
            this.showPasswordButton.Click += new System.EventHandler(this.showPasswordButton_Click);
            // 
            // passwordTextBox
            // 
            this.passwordTextBox.Location = new System.Drawing.Point(127, 66);
            this.passwordTextBox.Margin = new System.Windows.Forms.Padding(2);
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.Size = new System.Drawing.Size(126, 20);
            this.passwordTextBox.TabIndex = 5;
            this.passwordTextBox.UseSystemPasswordChar = true;
            // 
            // passwordLabel
            // 
            this.passwordLabel.AutoSize = true;
            this.passwordLabel.Location = new System.Drawing.Point(10, 69);
            this.passwordLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.passwordLabel.Name = "passwordLabel";
            this.passwordLabel.Size = new System.Drawing.Size(53, 13);
            this.passwordLabel.TabIndex = 4;
            this.passwordLabel.Text = "Password";
            // 
            // usernameTextBox
            // 
            this.usernameTextBox.Location = new System.Drawing.Point(127, 42);
            this.usernameTextBox.Margin = new System.Windows.Forms.Padding(2);
            this.usernameTextBox.Name = "usernameTextBox";
            this.usernameTextBox.Size = new System.Drawing.Size(198, 20);
            this.usernameTextBox.TabIndex = 3;
            // 
            // usernameLabel
            // 
            this.usernameLabel.AutoSize = true;
            this.usernameLabel.Location = new System.Drawing.Point(10, 45);
            this.usernameLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.usernameLabel.Name = "usernameLabel";
            this.usernameLabel.Size = new System.Drawing.Size(55, 13);
            this.usernameLabel.TabIndex = 2;
            this.usernameLabel.Text = "Username";
            // 
            // advancedTabPage
            // 
            this.advancedTabPage.Controls.Add(this.cbEnableScheduler);
            this.advancedTabPage.Controls.Add(this.cbEnableAlerts);
            this.advancedTabPage.Controls.Add(this.inboxToINBOXCheckBox);
            this.advancedTabPage.Controls.Add(this.accountsLabel);
            this.advancedTabPage.Controls.Add(this.accountsTextBox);
            this.advancedTabPage.Location = new System.Drawing.Point(4, 22);
            this.advancedTabPage.Name = "advancedTabPage";
            this.advancedTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.advancedTabPage.Size = new System.Drawing.Size(457, 285);
            this.advancedTabPage.TabIndex = 8;
            this.advancedTabPage.Text = "Advanced";
            this.advancedTabPage.UseVisualStyleBackColor = true;
            // 
            // cbEnableScheduler
            // 
            this.cbEnableScheduler.AutoSize = true;
            this.cbEnableScheduler.Location = new System.Drawing.Point(347, 234);
            this.cbEnableScheduler.Name = "cbEnableScheduler";
            this.cbEnableScheduler.Size = new System.Drawing.Size(110, 17);
            this.cbEnableScheduler.TabIndex = 3;
            this.cbEnableScheduler.Text = "Enable Sc&heduler";
            this.cbEnableScheduler.UseVisualStyleBackColor = true;
            // 
            // cbEnableAlerts
            // 
            this.cbEnableAlerts.AutoSize = true;
            this.cbEnableAlerts.Location = new System.Drawing.Point(347, 260);
            this.cbEnableAlerts.Name = "cbEnableAlerts";
            this.cbEnableAlerts.Size = new System.Drawing.Size(88, 17);
            this.cbEnableAlerts.TabIndex = 4;
            this.cbEnableAlerts.Text = "Enable &Alerts";
            this.cbEnableAlerts.UseVisualStyleBackColor = true;
            // 
            // inboxToINBOXCheckBox
            // 
            this.inboxToINBOXCheckBox.AutoSize = true;
            this.inboxToINBOXCheckBox.Location = new System.Drawing.Point(8, 248);
            this.inboxToINBOXCheckBox.Name = "inboxToINBOXCheckBox";
            this.inboxToINBOXCheckBox.Size = new System.Drawing.Size(285, 17);
            this.inboxToINBOXCheckBox.TabIndex = 2;
            this.inboxToINBOXCheckBox.Text = "Correct 'Inbox' to 'INBOX' for responses to IMAP clients";
            this.inboxToINBOXCheckBox.UseVisualStyleBackColor = true;
            // 
            // accountsLabel
            // 
            this.accountsLabel.Location = new System.Drawing.Point(9, 7);
            this.accountsLabel.Name = "accountsLabel";
            this.accountsLabel.Size = new System.Drawing.Size(361, 53);
            this.accountsLabel.TabIndex = 0;
            this.accountsLabel.Text = "Accounts which will not be revoked from accessing the 'Encore' data directory.\r\n\r\nEach account must be on a separate line. ";
            // 
            // accountsTextBox
            // 
            this.accountsTextBox.Location = new System.Drawing.Point(8, 63);
            this.accountsTextBox.Multiline = true;
            this.accountsTextBox.Name = "accountsTextBox";
            this.accountsTextBox.Size = new System.Drawing.Size(362, 161);
            this.accountsTextBox.TabIndex = 1;
            // 
            // SettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(467, 352);
            this.Controls.Add(this.tcSettings);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSave);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "SettingsForm";
            this.Text = "System Configuration";
            this.Load += new System.EventHandler(this.GeneralOptions_Load);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            this.gbAccountInfo.ResumeLayout(false);
            this.gbAccountInfo.PerformLayout();
            this.gbGeneral.ResumeLayout(false);
            this.gbGeneral.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.smtpMaxTransactionsNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSMTPMaxMessageSize)).EndInit();
            this.gbPorts.ResumeLayout(false);
            this.gbPorts.PerformLayout();
            this.tcSettings.ResumeLayout(false);
            this.tpGeneral.ResumeLayout(false);
            this.tpAccount.ResumeLayout(false);
            this.tpPorts.ResumeLayout(false);
            this.otherPortsGroupBox.ResumeLayout(false);
            this.otherPortsGroupBox.PerformLayout();
            this.tpDashboard.ResumeLayout(false);
            this.tpDashboard.PerformLayout();
            this.gbDashboard.ResumeLayout(false);
            this.gbDashboard.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudDashboardTimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudNotificationTime)).EndInit();
            this.tpIxmeren.ResumeLayout(false);
            this.tpIxmeren.PerformLayout();
            this.tpMaintenance.ResumeLayout(false);
            this.gbMaintenance.ResumeLayout(false);
            this.gbMaintenance.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudBackupLimit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRetentionLimit)).EndInit();
            this.tpLDAP.ResumeLayout(false);
            this.gbLDAP.ResumeLayout(false);
            this.gbLDAP.PerformLayout();
            this.tpJournaling.ResumeLayout(false);
            this.gbJournaling.ResumeLayout(false);
            this.gbJournaling.PerformLayout();
            this.networkCredentialsTabPage.ResumeLayout(false);
            this.networkCredentialsTabPage.PerformLayout();
            this.advancedTabPage.ResumeLayout(false);
            this.advancedTabPage.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox gbAccountInfo;
        private System.Windows.Forms.TextBox tbEmailAddress;
        private System.Windows.Forms.Label lblEmailAddress;
        private System.Windows.Forms.TextBox tbAccountName;
        private System.Windows.Forms.Label lblAccountName;
        private System.Windows.Forms.TextBox tbPassword;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox tbAccountID;
        private System.Windows.Forms.Label lblAccountID;
        private System.Windows.Forms.GroupBox gbGeneral;
        private System.Windows.Forms.Label lblPostmaster;
        private System.Windows.Forms.ComboBox cmbPostmaster;
        private System.Windows.Forms.NumericUpDown nudSMTPMaxMessageSize;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox cbEnableSmtpAuthentication;
        private System.Windows.Forms.Label lblDefaultUserName;
        private System.Windows.Forms.ComboBox cmbDefaultUsername;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.GroupBox gbPorts;
        private System.Windows.Forms.TextBox tbWebMailPort;
        private System.Windows.Forms.TextBox tbSMTPPort;
        private System.Windows.Forms.TextBox tbIMAPPort;
        private System.Windows.Forms.TextBox tbPOP3Port;
        private System.Windows.Forms.TextBox tbLicenseKey;
        private System.Windows.Forms.Label lblLicenseKey;
        private System.Windows.Forms.TabControl tcSettings;
        private System.Windows.Forms.TabPage tpGeneral;
        private System.Windows.Forms.TabPage tpAccount;
        private System.Windows.Forms.TabPage tpPorts;
        private System.Windows.Forms.TabPage tpDashboard;
        private System.Windows.Forms.GroupBox gbDashboard;
        private System.Windows.Forms.CheckBox cbShowNotifications;
        private System.Windows.Forms.Label lblTIme;
        private System.Windows.Forms.NumericUpDown nudNotificationTime;
        private System.Windows.Forms.TabPage tpMaintenance;
        private System.Windows.Forms.GroupBox gbMaintenance;
        private System.Windows.Forms.NumericUpDown nudBackupLimit;
        private System.Windows.Forms.Label lblBackups;
        private System.Windows.Forms.Label lblKeepTheLast;
        private System.Windows.Forms.NumericUpDown nudRetentionLimit;
        private System.Windows.Forms.Label lblMonths;
        private System.Windows.Forms.Label lblRemoveOldFilesAfter;
        private System.Windows.Forms.TabPage tpIxmeren;
        private System.Windows.Forms.Label lblENOADPlusAccount;
        private System.Windows.Forms.ComboBox cmbENOADPlusAccount;
        private System.Windows.Forms.CheckBox cbLegacyPOP3Sync;
        private System.Windows.Forms.Label lblRAFTAccount;
        private System.Windows.Forms.ComboBox cmbRAFTAccount;
        private System.Windows.Forms.Label lblSentinelAccount;
        private System.Windows.Forms.ComboBox cmbSentinelAccount;
        private System.Windows.Forms.Label serviceRestartAlertRecipientsLabel;
        private System.Windows.Forms.TextBox serviceRestartAlertRecipientsTextBox;
        private System.Windows.Forms.CheckBox serviceRestartAlertCheckBox;
        private System.Windows.Forms.CheckBox enableTLSCheckBox;
        private System.Windows.Forms.GroupBox otherPortsGroupBox;
        private System.Windows.Forms.CheckBox encryptMailbagsCheckBox;
        private System.Windows.Forms.TabPage tpLDAP;
        private System.Windows.Forms.GroupBox gbLDAP;
        private System.Windows.Forms.TextBox tbLDAPPassword;
        private System.Windows.Forms.Label lblLDAPPassword;
        private System.Windows.Forms.TextBox tbLDAPUsername;
        private System.Windows.Forms.Label lblLDAPUsername;
        private System.Windows.Forms.TextBox tbLDAPBaseDN;
        private System.Windows.Forms.Label lblLDAPBaseDN;
        private System.Windows.Forms.TextBox tbLDAPPort;
        private System.Windows.Forms.Label lblLDAPPort;
        private System.Windows.Forms.TextBox tbLDAPServerIP;
        private System.Windows.Forms.Label lblLDAPServerIP;
        private System.Windows.Forms.Button btnShowLDAPPassword;
        private System.Windows.Forms.Button btnShowAccountPassword;
        private System.Windows.Forms.CheckBox enableAutoHoldCheckBox;
        private System.Windows.Forms.TabPage tpJournaling;
        private System.Windows.Forms.GroupBox gbJournaling;
        private System.Windows.Forms.CheckBox cbEnableJournaling;
        private System.Windows.Forms.Label lblJournalingAccount;
        private System.Windows.Forms.ComboBox cmbJournalingAccount;
        private System.Windows.Forms.CheckBox cbSMTP;
        private System.Windows.Forms.CheckBox cbIMAP;
        private System.Windows.Forms.CheckBox cbPOP3;
        private System.Windows.Forms.CheckBox cbWebMail;
        private System.Windows.Forms.CheckBox enableMailbagRepairCheckBox;
        private System.Windows.Forms.Label lblJournalingExclusions;
        private System.Windows.Forms.TextBox tbJournalingExclusions;
        private System.Windows.Forms.TabPage advancedTabPage;
        private System.Windows.Forms.Label accountsLabel;
        private System.Windows.Forms.TextBox accountsTextBox;
        private System.Windows.Forms.TextBox smtpTLSTextBox;
        private System.Windows.Forms.TextBox imapTLSTextBox;
        private System.Windows.Forms.TextBox pop3TLSTextBox;
        private System.Windows.Forms.Label tlsLabel;
        private System.Windows.Forms.TabPage networkCredentialsTabPage;
        private System.Windows.Forms.TextBox domainTextBox;
        private System.Windows.Forms.Label domainLabel;
        private System.Windows.Forms.Button showPasswordButton;
        private System.Windows.Forms.TextBox passwordTextBox;
        private System.Windows.Forms.Label passwordLabel;
        private System.Windows.Forms.TextBox usernameTextBox;
        private System.Windows.Forms.Label usernameLabel;
        private System.Windows.Forms.NumericUpDown smtpMaxTransactionsNumericUpDown;
        private System.Windows.Forms.Label smtpMaxTransactionsLabel;
        private System.Windows.Forms.CheckBox inboxToINBOXCheckBox;
        private System.Windows.Forms.CheckBox cbEnableScheduler;
        private System.Windows.Forms.CheckBox cbEnableAlerts;
        private System.Windows.Forms.TextBox tbLicenceType;
        private System.Windows.Forms.Label lblLicenceType;
        private System.Windows.Forms.FolderBrowserDialog backupLocationBrowserDialog;
        private System.Windows.Forms.Button backupLocationButton;
        private System.Windows.Forms.TextBox backupLocation;
        private System.Windows.Forms.NumericUpDown nudDashboardTimeout;
        private System.Windows.Forms.Label lblDashboardTimeout;
        private System.Windows.Forms.CheckBox chkDashboardTimeout;
        private System.Windows.Forms.Label backupLocationLabel;
    }
}
