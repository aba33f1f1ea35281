namespace EncoreClientDashboard.Forms
{
    partial class BackupScheduleForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckBox cbEnabled;
        private System.Windows.Forms.Label lblBackupEvery;
        private System.Windows.Forms.Label lblDays;
        private System.Windows.Forms.NumericUpDown nudEvery;
        private System.Windows.Forms.Button btnSelect;
        private System.Windows.Forms.TextBox backupLocation;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnSaveSchedule;
        private System.Windows.Forms.FolderBrowserDialog fbdSelectDirectory;
        private System.Windows.Forms.CheckBox useNetworkCheckBox;
        private System.Windows.Forms.TextBox txtNotifyRecipients;
        private System.Windows.Forms.CheckBox cbNotifyEmail;
        private System.Windows.Forms.CheckBox cbNotifyErrors;
        private System.Windows.Forms.CheckBox cbNotifyCompletion;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label backupLocationLabel;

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
            this.cbEnabled = new System.Windows.Forms.CheckBox();
            this.lblBackupEvery = new System.Windows.Forms.Label();
            this.lblDays = new System.Windows.Forms.Label();
            this.nudEvery = new System.Windows.Forms.NumericUpDown();
            this.btnSelect = new System.Windows.Forms.Button();
            this.backupLocation = new System.Windows.Forms.TextBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnSaveSchedule = new System.Windows.Forms.Button();
            this.fbdSelectDirectory = new System.Windows.Forms.FolderBrowserDialog();
            this.useNetworkCheckBox = new System.Windows.Forms.CheckBox();
            this.txtNotifyRecipients = new System.Windows.Forms.TextBox();
            this.cbNotifyEmail = new System.Windows.Forms.CheckBox();
            this.cbNotifyErrors = new System.Windows.Forms.CheckBox();
            this.cbNotifyCompletion = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.backupLocationLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudEvery)).BeginInit();
            this.SuspendLayout();
            // 
            // cbEnabled
            // 
            this.cbEnabled.AutoSize = true;
            this.cbEnabled.Location = new System.Drawing.Point(28, 12);
            this.cbEnabled.Name = "cbEnabled";
            this.cbEnabled.Size = new System.Drawing.Size(65, 17);
            this.cbEnabled.TabIndex = 0;
            this.cbEnabled.Text = "&Enabled";
            this.cbEnabled.UseVisualStyleBackColor = true;
            this.cbEnabled.CheckedChanged += new System.EventHandler(this.Handle_CheckChange);
            // 
            // lblBackupEvery
            // 
            this.lblBackupEvery.AutoSize = true;
            this.lblBackupEvery.Location = new System.Drawing.Point(25, 38);
            this.lblBackupEvery.Name = "lblBackupEvery";
            this.lblBackupEvery.Size = new System.Drawing.Size(73, 13);
            this.lblBackupEvery.TabIndex = 1;
            this.lblBackupEvery.Text = "Backup every";
            // 
            // lblDays
            // 
            this.lblDays.AutoSize = true;
            this.lblDays.Location = new System.Drawing.Point(173, 38);
            this.lblDays.Name = "lblDays";
            this.lblDays.Size = new System.Drawing.Size(35, 13);
            this.lblDays.TabIndex = 3;
            this.lblDays.Text = "day(s)";
            // 
            // nudEvery
            // 
            this.nudEvery.Location = new System.Drawing.Point(116, 36);
            this.nudEvery.Maximum = new decimal(new int[] {
            14,
            0,
            0,
            0});
            this.nudEvery.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudEvery.Name = "nudEvery";
            this.nudEvery.Size = new System.Drawing.Size(51, 20);
            this.nudEvery.TabIndex = 2;
            this.nudEvery.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // btnSelect
            // 
            this.btnSelect.Location = new System.Drawing.Point(381, 75);
            this.btnSelect.Margin = new System.Windows.Forms.Padding(2);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(53, 21);
            this.btnSelect.TabIndex = 6;
            this.btnSelect.Text = "...";
            this.btnSelect.UseVisualStyleBackColor = true;
            this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
            // 
            // backupLocation
            // 
            this.backupLocation.Location = new System.Drawing.Point(26, 76);
            this.backupLocation.Margin = new System.Windows.Forms.Padding(2);
            this.backupLocation.Name = "backupLocation";
            this.backupLocation.Size = new System.Drawing.Size(351, 20);
            this.backupLocation.TabIndex = 5;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(359, 253);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnSaveSchedule
            // 
            this.btnSaveSchedule.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSaveSchedule.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnSaveSchedule.Location = new System.Drawing.Point(233, 253);
            this.btnSaveSchedule.Name = "btnSaveSchedule";
            this.btnSaveSchedule.Size = new System.Drawing.Size(120, 23);
            this.btnSaveSchedule.TabIndex = 8;
            this.btnSaveSchedule.Text = "Save Schedule";
            this.btnSaveSchedule.UseVisualStyleBackColor = true;
            this.btnSaveSchedule.Click += new System.EventHandler(this.btnSaveSchedule_Click);
            // 
            // fbdSelectDirectory
            // 
            this.fbdSelectDirectory.Description = "Please select a folder to export to";
            // 
            // useNetworkCheckBox
            // 
            this.useNetworkCheckBox.AutoSize = true;
            this.useNetworkCheckBox.Location = new System.Drawing.Point(28, 111);
            this.useNetworkCheckBox.Name = "useNetworkCheckBox";
            this.useNetworkCheckBox.Size = new System.Drawing.Size(88, 17);
            this.useNetworkCheckBox.TabIndex = 7;
            this.useNetworkCheckBox.Text = "Use Network";
            this.useNetworkCheckBox.UseVisualStyleBackColor = true;
            this.useNetworkCheckBox.CheckedChanged += new System.EventHandler(this.useNetworkCheckBox_CheckedChanged);
            // 
            // txtNotifyRecipients
            // 
            this.txtNotifyRecipients.Enabled = false;
            this.txtNotifyRecipients.Location = new System.Drawing.Point(107, 207);
            this.txtNotifyRecipients.Name = "txtNotifyRecipients";
            this.txtNotifyRecipients.Size = new System.Drawing.Size(289, 20);
            this.txtNotifyRecipients.TabIndex = 11;
            // 
            // cbNotifyEmail
            // 
            this.cbNotifyEmail.AutoSize = true;
            this.cbNotifyEmail.Location = new System.Drawing.Point(28, 136);
            this.cbNotifyEmail.Name = "cbNotifyEmail";
            this.cbNotifyEmail.Size = new System.Drawing.Size(123, 17);
            this.cbNotifyEmail.TabIndex = 10;
            this.cbNotifyEmail.Text = "Email notification on:";
            this.cbNotifyEmail.UseVisualStyleBackColor = true;
            this.cbNotifyEmail.CheckedChanged += new System.EventHandler(this.cbNotifyEmail_CheckedChanged);
            // 
            // cbNotifyErrors
            // 
            this.cbNotifyErrors.AutoSize = true;
            this.cbNotifyErrors.Enabled = false;
            this.cbNotifyErrors.Location = new System.Drawing.Point(38, 160);
            this.cbNotifyErrors.Name = "cbNotifyErrors";
            this.cbNotifyErrors.Size = new System.Drawing.Size(53, 17);
            this.cbNotifyErrors.TabIndex = 12;
            this.cbNotifyErrors.Text = "Errors";
            this.cbNotifyErrors.UseVisualStyleBackColor = true;
            // 
            // cbNotifyCompletion
            // 
            this.cbNotifyCompletion.AutoSize = true;
            this.cbNotifyCompletion.Enabled = false;
            this.cbNotifyCompletion.Location = new System.Drawing.Point(38, 184);
            this.cbNotifyCompletion.Name = "cbNotifyCompletion";
            this.cbNotifyCompletion.Size = new System.Drawing.Size(78, 17);
            this.cbNotifyCompletion.TabIndex = 13;
            this.cbNotifyCompletion.Text = "Completion";
            this.cbNotifyCompletion.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(38, 210);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 13);
            this.label1.TabIndex = 14;
            this.label1.Text = "Recipient(s)";
            // 
            // backupLocationLabel
            // 
            this.backupLocationLabel.AutoSize = true;
            this.backupLocationLabel.Location = new System.Drawing.Point(26, 63);
            this.backupLocationLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.backupLocationLabel.Name = "backupLocationLabel";
            this.backupLocationLabel.Size = new System.Drawing.Size(91, 13);
            this.backupLocationLabel.TabIndex = 15;
            this.backupLocationLabel.Text = "Backup Location:";
            // 
            // BackupScheduleForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(446, 288);
            this.Controls.Add(this.backupLocationLabel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbNotifyCompletion);
            this.Controls.Add(this.cbNotifyErrors);
            this.Controls.Add(this.txtNotifyRecipients);
            this.Controls.Add(this.cbNotifyEmail);
            this.Controls.Add(this.useNetworkCheckBox);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSaveSchedule);
            this.Controls.Add(this.btnSelect);
            this.Controls.Add(this.backupLocation);
            this.Controls.Add(this.lblDays);
            this.Controls.Add(this.nudEvery);
            this.Controls.Add(this.lblBackupEvery);
            this.Controls.Add(this.cbEnabled);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "BackupScheduleForm";
            this.Text = "Backup Schedule";
            this.Load += new System.EventHandler(this.BackupScheduleForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudEvery)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
