namespace EncoreClientDashboard.Forms
{
    partial class CreateBackupForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.FolderBrowserDialog fbdSelectDirectory;
        private System.Windows.Forms.TextBox backupLocation;
        private System.Windows.Forms.Button btnSelect;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnCreateBackup;
        private System.Windows.Forms.CheckBox useNetworkCheckBox;
        private System.Windows.Forms.TextBox tbDescription;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox cbNotifyCompletion;
        private System.Windows.Forms.CheckBox cbNotifyErrors;
        private System.Windows.Forms.TextBox txtNotifyRecipients;
        private System.Windows.Forms.CheckBox cbNotifyEmail;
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
            this.fbdSelectDirectory = new System.Windows.Forms.FolderBrowserDialog();
            this.backupLocation = new System.Windows.Forms.TextBox();
            this.btnSelect = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnCreateBackup = new System.Windows.Forms.Button();
            this.useNetworkCheckBox = new System.Windows.Forms.CheckBox();
            this.tbDescription = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cbNotifyCompletion = new System.Windows.Forms.CheckBox();
            this.cbNotifyErrors = new System.Windows.Forms.CheckBox();
            this.txtNotifyRecipients = new System.Windows.Forms.TextBox();
            this.cbNotifyEmail = new System.Windows.Forms.CheckBox();
            this.backupLocationLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            this.SuspendLayout();
            // 
            // fbdSelectDirectory
            // 
            this.fbdSelectDirectory.Description = "Please select a folder to export to";
            // 
            // backupLocation
            // 
            this.backupLocation.Location = new System.Drawing.Point(110, 43);
            this.backupLocation.Name = "backupLocation";
            this.backupLocation.Size = new System.Drawing.Size(272, 20);
            this.backupLocation.TabIndex = 1;
            // 
            // btnSelect
            // 
            this.btnSelect.Location = new System.Drawing.Point(386, 41);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(32, 23);
            this.btnSelect.TabIndex = 2;
            this.btnSelect.Text = "...";
            this.btnSelect.UseVisualStyleBackColor = true;
            this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(343, 219);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnCreateBackup
            // 
            this.btnCreateBackup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCreateBackup.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnCreateBackup.Location = new System.Drawing.Point(258, 219);
            this.btnCreateBackup.Name = "btnCreateBackup";
            this.btnCreateBackup.Size = new System.Drawing.Size(82, 23);
            this.btnCreateBackup.TabIndex = 4;
            this.btnCreateBackup.Text = "Create Backup";
            this.btnCreateBackup.UseVisualStyleBackColor = true;
            this.btnCreateBackup.Click += new System.EventHandler(this.btnCreateBackup_Click);
            // 
            // useNetworkCheckBox
            // 
            this.useNetworkCheckBox.AutoSize = true;
            this.useNetworkCheckBox.Location = new System.Drawing.Point(7, 84);
            this.useNetworkCheckBox.Name = "useNetworkCheckBox";
            this.useNetworkCheckBox.Size = new System.Drawing.Size(88, 17);
            this.useNetworkCheckBox.TabIndex = 3;
            this.useNetworkCheckBox.Text = "Use Network";
            this.useNetworkCheckBox.UseVisualStyleBackColor = true;
            this.useNetworkCheckBox.CheckedChanged += new System.EventHandler(this.useNetworkCheckBox_CheckedChanged);
            // 
            // tbDescription
            // 
            this.tbDescription.Location = new System.Drawing.Point(110, 9);
            this.tbDescription.Name = "tbDescription";
            this.tbDescription.Size = new System.Drawing.Size(309, 20);
            this.tbDescription.TabIndex = 6;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 11);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "Backup Description";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(26, 183);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(63, 13);
            this.label2.TabIndex = 19;
            this.label2.Text = "Recipient(s)";
            // 
            // cbNotifyCompletion
            // 
            this.cbNotifyCompletion.AutoSize = true;
            this.cbNotifyCompletion.Enabled = false;
            this.cbNotifyCompletion.Location = new System.Drawing.Point(22, 158);
            this.cbNotifyCompletion.Name = "cbNotifyCompletion";
            this.cbNotifyCompletion.Size = new System.Drawing.Size(78, 17);
            this.cbNotifyCompletion.TabIndex = 18;
            this.cbNotifyCompletion.Text = "Completion";
            this.cbNotifyCompletion.UseVisualStyleBackColor = true;
            // 
            // cbNotifyErrors
            // 
            this.cbNotifyErrors.AutoSize = true;
            this.cbNotifyErrors.Enabled = false;
            this.cbNotifyErrors.Location = new System.Drawing.Point(22, 134);
            this.cbNotifyErrors.Name = "cbNotifyErrors";
            this.cbNotifyErrors.Size = new System.Drawing.Size(53, 17);
            this.cbNotifyErrors.TabIndex = 17;
            this.cbNotifyErrors.Text = "Errors";
            this.cbNotifyErrors.UseVisualStyleBackColor = true;
            // 
            // txtNotifyRecipients
            // 
            this.txtNotifyRecipients.Enabled = false;
            this.txtNotifyRecipients.Location = new System.Drawing.Point(102, 181);
            this.txtNotifyRecipients.Name = "txtNotifyRecipients";
            this.txtNotifyRecipients.Size = new System.Drawing.Size(289, 20);
            this.txtNotifyRecipients.TabIndex = 16;
            // 
            // cbNotifyEmail
            // 
            this.cbNotifyEmail.AutoSize = true;
            this.cbNotifyEmail.Location = new System.Drawing.Point(7, 110);
            this.cbNotifyEmail.Name = "cbNotifyEmail";
            this.cbNotifyEmail.Size = new System.Drawing.Size(123, 17);
            this.cbNotifyEmail.TabIndex = 15;
            this.cbNotifyEmail.Text = "Email notification on:";
            this.cbNotifyEmail.UseVisualStyleBackColor = true;
            this.cbNotifyEmail.CheckedChanged += new System.EventHandler(this.cbNotifyEmail_CheckedChanged);
            // 
            // backupLocationLabel
            // 
            this.backupLocationLabel.AutoSize = true;
            this.backupLocationLabel.Location = new System.Drawing.Point(7, 46);
            this.backupLocationLabel.Name = "backupLocationLabel";
            this.backupLocationLabel.Size = new System.Drawing.Size(91, 13);
            this.backupLocationLabel.TabIndex = 20;
            this.backupLocationLabel.Text = "Backup Location:";
            // 
            // CreateBackupForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(431, 258);
            this.Controls.Add(this.backupLocationLabel);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbNotifyCompletion);
            this.Controls.Add(this.cbNotifyErrors);
            this.Controls.Add(this.txtNotifyRecipients);
            this.Controls.Add(this.cbNotifyEmail);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tbDescription);
            this.Controls.Add(this.useNetworkCheckBox);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnCreateBackup);
            this.Controls.Add(this.btnSelect);
            this.Controls.Add(this.backupLocation);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "CreateBackupForm";
            this.Text = "Create New Backup";
            this.Load += new System.EventHandler(this.CreateBackupForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
