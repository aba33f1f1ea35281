namespace EncoreClientConfiguration.Forms
{
    partial class Main
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main));
            this.btnRestore = new System.Windows.Forms.Button();
            this.ofdBackup = new System.Windows.Forms.OpenFileDialog();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.pnlRestore = new System.Windows.Forms.Panel();
            this.gbUsers = new System.Windows.Forms.GroupBox();
            this.btnImportRydexUsers = new System.Windows.Forms.Button();
            this.cbPrefixToUserDisplayName = new System.Windows.Forms.CheckBox();
            this.lblPostmaster = new System.Windows.Forms.Label();
            this.cmbPostmaster = new System.Windows.Forms.ComboBox();
            this.lblDefaultUser = new System.Windows.Forms.Label();
            this.cmbDefaultUsername = new System.Windows.Forms.ComboBox();
            this.btnEdit = new System.Windows.Forms.Button();
            this.encoreListView1 = new EncoreControls.EncoreListView();
            this.chUsername = new System.Windows.Forms.ColumnHeader();
            this.chDisplayName = new System.Windows.Forms.ColumnHeader();
            this.gbAccountInfo = new System.Windows.Forms.GroupBox();
            this.tbSecondaryEmail = new System.Windows.Forms.TextBox();
            this.lblSecondary = new System.Windows.Forms.Label();
            this.tbLicenceKey = new System.Windows.Forms.TextBox();
            this.lblLicenceKey = new System.Windows.Forms.Label();
            this.tbEmailAddress = new System.Windows.Forms.TextBox();
            this.lblEmailAddress = new System.Windows.Forms.Label();
            this.tbAccountName = new System.Windows.Forms.TextBox();
            this.lblAccountName = new System.Windows.Forms.Label();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.tbAccountID = new System.Windows.Forms.TextBox();
            this.lblAccountID = new System.Windows.Forms.Label();
            this.gbType = new System.Windows.Forms.GroupBox();
            this.cmbType = new System.Windows.Forms.ComboBox();
            this.pnlSave = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.ofdRydexImport = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.pnlRestore.SuspendLayout();
            this.gbUsers.SuspendLayout();
            this.gbAccountInfo.SuspendLayout();
            this.gbType.SuspendLayout();
            this.pnlSave.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnRestore
            // 
            this.btnRestore.Location = new System.Drawing.Point(9, 24);
            this.btnRestore.Name = "btnRestore";
            this.btnRestore.Size = new System.Drawing.Size(134, 23);
            this.btnRestore.TabIndex = 4;
            this.btnRestore.Text = "Restore from Backup";
            this.btnRestore.UseVisualStyleBackColor = true;
            this.btnRestore.Click += new System.EventHandler(this.btnRestore_Click);
            // 
            // ofdBackup
            // 
            this.ofdBackup.Filter = "Backup Files|*.bck";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.pnlRestore, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.gbUsers, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.gbAccountInfo, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.gbType, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.pnlSave, 0, 3);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(419, 590);
            this.tableLayoutPanel1.TabIndex = 5;
            // 
            // pnlRestore
            // 
            this.pnlRestore.Controls.Add(this.btnRestore);
            this.pnlRestore.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlRestore.Location = new System.Drawing.Point(3, 517);
            this.pnlRestore.Name = "pnlRestore";
            this.pnlRestore.Size = new System.Drawing.Size(413, 70);
            this.pnlRestore.TabIndex = 6;
            // 
            // gbUsers
            // 
            this.gbUsers.Controls.Add(this.btnImportRydexUsers);
            this.gbUsers.Controls.Add(this.cbPrefixToUserDisplayName);
            this.gbUsers.Controls.Add(this.lblPostmaster);
            this.gbUsers.Controls.Add(this.cmbPostmaster);
            this.gbUsers.Controls.Add(this.lblDefaultUser);
            this.gbUsers.Controls.Add(this.cmbDefaultUsername);
            this.gbUsers.Controls.Add(this.btnEdit);
            this.gbUsers.Controls.Add(this.encoreListView1);
            this.gbUsers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbUsers.Location = new System.Drawing.Point(3, 215);
            this.gbUsers.Name = "gbUsers";
            this.gbUsers.Size = new System.Drawing.Size(413, 260);
            this.gbUsers.TabIndex = 8;
            this.gbUsers.TabStop = false;
            this.gbUsers.Text = "Users";
            // 
            // btnImportRydexUsers
            // 
            this.btnImportRydexUsers.Location = new System.Drawing.Point(12, 257);
            this.btnImportRydexUsers.Name = "btnImportRydexUsers";
            this.btnImportRydexUsers.Size = new System.Drawing.Size(134, 23);
            this.btnImportRydexUsers.TabIndex = 12;
            this.btnImportRydexUsers.Text = "Import Rydex Users";
            this.btnImportRydexUsers.UseVisualStyleBackColor = true;
            this.btnImportRydexUsers.Visible = false;
            this.btnImportRydexUsers.Click += new System.EventHandler(this.btnImportRydexUsers_Click);
            // 
            // cbPrefixToUserDisplayName
            // 
            this.cbPrefixToUserDisplayName.AutoSize = true;
            this.cbPrefixToUserDisplayName.Location = new System.Drawing.Point(9, 19);
            this.cbPrefixToUserDisplayName.Name = "cbPrefixToUserDisplayName";
            this.cbPrefixToUserDisplayName.Size = new System.Drawing.Size(244, 17);
            this.cbPrefixToUserDisplayName.TabIndex = 11;
            this.cbPrefixToUserDisplayName.Text = "P&refix Account Name to Display Name for user";
            this.cbPrefixToUserDisplayName.UseVisualStyleBackColor = true;
            this.cbPrefixToUserDisplayName.Click += new System.EventHandler(this.cbPrefixToUserDisplayName_CheckedChanged);
            // 
            // lblPostmaster
            // 
            this.lblPostmaster.AutoSize = true;
            this.lblPostmaster.Location = new System.Drawing.Point(12, 233);
            this.lblPostmaster.Name = "lblPostmaster";
            this.lblPostmaster.Size = new System.Drawing.Size(59, 13);
            this.lblPostmaster.TabIndex = 6;
            this.lblPostmaster.Text = "Post&master";
            // 
            // cmbPostmaster
            // 
            this.cmbPostmaster.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPostmaster.FormattingEnabled = true;
            this.cmbPostmaster.Location = new System.Drawing.Point(128, 230);
            this.cmbPostmaster.Name = "cmbPostmaster";
            this.cmbPostmaster.Size = new System.Drawing.Size(137, 21);
            this.cmbPostmaster.TabIndex = 7;
            this.cmbPostmaster.DropDown += new System.EventHandler(this.cmbPostmaster_DropDown);
            // 
            // lblDefaultUser
            // 
            this.lblDefaultUser.AutoSize = true;
            this.lblDefaultUser.Location = new System.Drawing.Point(12, 206);
            this.lblDefaultUser.Name = "lblDefaultUser";
            this.lblDefaultUser.Size = new System.Drawing.Size(66, 13);
            this.lblDefaultUser.TabIndex = 4;
            this.lblDefaultUser.Text = "&Default User";
            // 
            // cmbDefaultUsername
            // 
            this.cmbDefaultUsername.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDefaultUsername.FormattingEnabled = true;
            this.cmbDefaultUsername.Location = new System.Drawing.Point(128, 203);
            this.cmbDefaultUsername.Name = "cmbDefaultUsername";
            this.cmbDefaultUsername.Size = new System.Drawing.Size(137, 21);
            this.cmbDefaultUsername.TabIndex = 5;
            this.cmbDefaultUsername.DropDown += new System.EventHandler(this.cmbDefaultUsername_DropDown);
            // 
            // btnEdit
            // 
            this.btnEdit.Location = new System.Drawing.Point(315, 68);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(75, 23);
            this.btnEdit.TabIndex = 2;
            this.btnEdit.Text = "Edit";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // encoreListView1
            // 
            this.encoreListView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chUsername,
            this.chDisplayName});
            this.encoreListView1.FullRowSelect = true;
            this.encoreListView1.HideSelection = false;
            this.encoreListView1.Location = new System.Drawing.Point(9, 42);
            this.encoreListView1.MultiSelect = false;
            this.encoreListView1.Name = "encoreListView1";
            this.encoreListView1.Size = new System.Drawing.Size(300, 155);
            this.encoreListView1.SortColumn = 0;
            this.encoreListView1.TabIndex = 0;
            this.encoreListView1.UseCompatibleStateImageBehavior = false;
            this.encoreListView1.View = System.Windows.Forms.View.Details;
            this.encoreListView1.SelectedIndexChanged += new System.EventHandler(this.encoreListView1_SelectedIndexChanged);
            // 
            // chUsername
            // 
            this.chUsername.Text = "Username";
            this.chUsername.Width = 80;
            // 
            // chDisplayName
            // 
            this.chDisplayName.Text = "Display Name";
            this.chDisplayName.Width = 175;
            // 
            // gbAccountInfo
            // 
            this.gbAccountInfo.Controls.Add(this.tbSecondaryEmail);
            this.gbAccountInfo.Controls.Add(this.lblSecondary);
            this.gbAccountInfo.Controls.Add(this.tbLicenceKey);
            this.gbAccountInfo.Controls.Add(this.lblLicenceKey);
            this.gbAccountInfo.Controls.Add(this.tbEmailAddress);
            this.gbAccountInfo.Controls.Add(this.lblEmailAddress);
            this.gbAccountInfo.Controls.Add(this.tbAccountName);
            this.gbAccountInfo.Controls.Add(this.lblAccountName);
            this.gbAccountInfo.Controls.Add(this.tbPassword);
            this.gbAccountInfo.Controls.Add(this.lblPassword);
            this.gbAccountInfo.Controls.Add(this.tbAccountID);
            this.gbAccountInfo.Controls.Add(this.lblAccountID);
            this.gbAccountInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbAccountInfo.Location = new System.Drawing.Point(3, 59);
            this.gbAccountInfo.Name = "gbAccountInfo";
            this.gbAccountInfo.Size = new System.Drawing.Size(413, 150);
            this.gbAccountInfo.TabIndex = 7;
            this.gbAccountInfo.TabStop = false;
            this.gbAccountInfo.Text = "Account Info";
            // 
            // tbSecondaryEmail
            // 
            this.tbSecondaryEmail.Location = new System.Drawing.Point(125, 149);
            this.tbSecondaryEmail.Name = "tbSecondaryEmail";
            this.tbSecondaryEmail.Size = new System.Drawing.Size(246, 20);
            this.tbSecondaryEmail.TabIndex = 11;
            this.tbSecondaryEmail.Visible = false;
            // 
            // lblSecondary
            // 
            this.lblSecondary.AutoSize = true;
            this.lblSecondary.Location = new System.Drawing.Point(9, 152);
            this.lblSecondary.Name = "lblSecondary";
            this.lblSecondary.Size = new System.Drawing.Size(86, 13);
            this.lblSecondary.TabIndex = 10;
            this.lblSecondary.Text = "&Secondary Email";
            this.lblSecondary.Visible = false;
            // 
            // tbLicenceKey
            // 
            this.tbLicenceKey.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.tbLicenceKey.Location = new System.Drawing.Point(125, 71);
            this.tbLicenceKey.MaxLength = 16;
            this.tbLicenceKey.Name = "tbLicenceKey";
            this.tbLicenceKey.Size = new System.Drawing.Size(137, 20);
            this.tbLicenceKey.TabIndex = 5;
            // 
            // lblLicenceKey
            // 
            this.lblLicenceKey.AutoSize = true;
            this.lblLicenceKey.Location = new System.Drawing.Point(9, 74);
            this.lblLicenceKey.Name = "lblLicenceKey";
            this.lblLicenceKey.Size = new System.Drawing.Size(66, 13);
            this.lblLicenceKey.TabIndex = 4;
            this.lblLicenceKey.Text = "&Licence Key";
            // 
            // tbEmailAddress
            // 
            this.tbEmailAddress.Location = new System.Drawing.Point(125, 123);
            this.tbEmailAddress.Name = "tbEmailAddress";
            this.tbEmailAddress.Size = new System.Drawing.Size(246, 20);
            this.tbEmailAddress.TabIndex = 9;
            // 
            // lblEmailAddress
            // 
            this.lblEmailAddress.AutoSize = true;
            this.lblEmailAddress.Location = new System.Drawing.Point(9, 126);
            this.lblEmailAddress.Name = "lblEmailAddress";
            this.lblEmailAddress.Size = new System.Drawing.Size(73, 13);
            this.lblEmailAddress.TabIndex = 8;
            this.lblEmailAddress.Text = "&Email Address";
            // 
            // tbAccountName
            // 
            this.tbAccountName.Location = new System.Drawing.Point(125, 97);
            this.tbAccountName.Name = "tbAccountName";
            this.tbAccountName.Size = new System.Drawing.Size(137, 20);
            this.tbAccountName.TabIndex = 7;
            this.tbAccountName.TextChanged += new System.EventHandler(this.tbAccountName_TextChanged);
            // 
            // lblAccountName
            // 
            this.lblAccountName.AutoSize = true;
            this.lblAccountName.Location = new System.Drawing.Point(9, 100);
            this.lblAccountName.Name = "lblAccountName";
            this.lblAccountName.Size = new System.Drawing.Size(78, 13);
            this.lblAccountName.TabIndex = 6;
            this.lblAccountName.Text = "Account &Name";
            // 
            // tbPassword
            // 
            this.tbPassword.Location = new System.Drawing.Point(125, 45);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.UseSystemPasswordChar = true;
            this.tbPassword.Size = new System.Drawing.Size(137, 20);
            this.tbPassword.TabIndex = 3;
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
            this.tbAccountID.Size = new System.Drawing.Size(137, 20);
            this.tbAccountID.TabIndex = 1;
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
            // gbType
            // 
            this.gbType.Controls.Add(this.cmbType);
            this.gbType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbType.Location = new System.Drawing.Point(3, 3);
            this.gbType.Name = "gbType";
            this.gbType.Size = new System.Drawing.Size(413, 50);
            this.gbType.TabIndex = 6;
            this.gbType.TabStop = false;
            this.gbType.Text = "Type";
            // 
            // cmbType
            // 
            this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbType.FormattingEnabled = true;
            this.cmbType.Items.AddRange(new object[] {
            "No Configuration / Retrieve from Server",
            "Basic User Configuration",
            "Restore From Backup"});
            this.cmbType.Location = new System.Drawing.Point(11, 17);
            this.cmbType.Name = "cmbType";
            this.cmbType.Size = new System.Drawing.Size(271, 21);
            this.cmbType.TabIndex = 0;
            this.cmbType.SelectedIndexChanged += new System.EventHandler(this.cmbType_SelectedIndexChanged);
            // 
            // pnlSave
            // 
            this.pnlSave.Controls.Add(this.btnCancel);
            this.pnlSave.Controls.Add(this.btnSave);
            this.pnlSave.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlSave.Location = new System.Drawing.Point(3, 481);
            this.pnlSave.Name = "pnlSave";
            this.pnlSave.Size = new System.Drawing.Size(413, 30);
            this.pnlSave.TabIndex = 9;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(329, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnSave.Location = new System.Drawing.Point(248, 3);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 4;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(419, 591);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Main";
            this.Text = "GTMailPlus Configuration";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Main_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Main_FormClosed);
            this.Load += new System.EventHandler(this.Main_Load);
            this.VisibleChanged += new System.EventHandler(this.Main_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.pnlRestore.ResumeLayout(false);
            this.gbUsers.ResumeLayout(false);
            this.gbUsers.PerformLayout();
            this.gbAccountInfo.ResumeLayout(false);
            this.gbAccountInfo.PerformLayout();
            this.gbType.ResumeLayout(false);
            this.pnlSave.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button btnRestore;
        private System.Windows.Forms.OpenFileDialog ofdBackup;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.GroupBox gbType;
        private System.Windows.Forms.ComboBox cmbType;
        private System.Windows.Forms.Panel pnlRestore;
        private System.Windows.Forms.GroupBox gbUsers;
        private System.Windows.Forms.Label lblPostmaster;
        private System.Windows.Forms.ComboBox cmbPostmaster;
        private System.Windows.Forms.Label lblDefaultUser;
        private System.Windows.Forms.ComboBox cmbDefaultUsername;
        private System.Windows.Forms.Button btnEdit;
        private EncoreControls.EncoreListView encoreListView1;
        private System.Windows.Forms.ColumnHeader chUsername;
        private System.Windows.Forms.ColumnHeader chDisplayName;
        private System.Windows.Forms.GroupBox gbAccountInfo;
        private System.Windows.Forms.TextBox tbLicenceKey;
        private System.Windows.Forms.Label lblLicenceKey;
        private System.Windows.Forms.TextBox tbEmailAddress;
        private System.Windows.Forms.Label lblEmailAddress;
        private System.Windows.Forms.TextBox tbAccountName;
        private System.Windows.Forms.Label lblAccountName;
        private System.Windows.Forms.TextBox tbPassword;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox tbAccountID;
        private System.Windows.Forms.Label lblAccountID;
        private System.Windows.Forms.Panel pnlSave;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.CheckBox cbPrefixToUserDisplayName;
        private System.Windows.Forms.OpenFileDialog ofdRydexImport;
        private System.Windows.Forms.TextBox tbSecondaryEmail;
        private System.Windows.Forms.Label lblSecondary;
        private System.Windows.Forms.Button btnImportRydexUsers;
    }
}
