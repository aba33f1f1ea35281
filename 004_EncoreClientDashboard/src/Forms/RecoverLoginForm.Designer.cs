namespace EncoreClientDashboard.Forms
{
    partial class RecoverLoginForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox responseTextBox;
        private System.Windows.Forms.TextBox challengeTextBox;
        private System.Windows.Forms.TextBox usernameTextBox;
        private System.Windows.Forms.Label usernameLabel;
        private System.Windows.Forms.Button validateButton;
        private System.Windows.Forms.TextBox passwordTextBox;
        private System.Windows.Forms.TextBox confirmPasswordTextBox;
        private System.Windows.Forms.Label newPasswordLabel;
        private System.Windows.Forms.Label confirmPasswordLabel;
        private System.Windows.Forms.Button generateButton;
        private System.Windows.Forms.Button updatePasswordButton;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Label attemptsRemainingLabel;
        private System.Windows.Forms.Label accountLabel;
        private System.Windows.Forms.TextBox accountTextBox;
        private System.Windows.Forms.Label recoveryCodeLabel;
        private System.Windows.Forms.Label responseCodeLabel;
        private System.Windows.Forms.GroupBox recoveryDetailsGroupBox;
        private System.Windows.Forms.GroupBox responseDetailsGroupBox;
        private System.Windows.Forms.GroupBox passwordDetailsGroupBox;
        private System.Windows.Forms.Label contactLabel;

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
            this.responseTextBox = new System.Windows.Forms.TextBox();
            this.challengeTextBox = new System.Windows.Forms.TextBox();
            this.usernameTextBox = new System.Windows.Forms.TextBox();
            this.usernameLabel = new System.Windows.Forms.Label();
            this.validateButton = new System.Windows.Forms.Button();
            this.passwordTextBox = new System.Windows.Forms.TextBox();
            this.confirmPasswordTextBox = new System.Windows.Forms.TextBox();
            this.newPasswordLabel = new System.Windows.Forms.Label();
            this.confirmPasswordLabel = new System.Windows.Forms.Label();
            this.generateButton = new System.Windows.Forms.Button();
            this.updatePasswordButton = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.attemptsRemainingLabel = new System.Windows.Forms.Label();
            this.accountLabel = new System.Windows.Forms.Label();
            this.accountTextBox = new System.Windows.Forms.TextBox();
            this.recoveryCodeLabel = new System.Windows.Forms.Label();
            this.responseCodeLabel = new System.Windows.Forms.Label();
            this.recoveryDetailsGroupBox = new System.Windows.Forms.GroupBox();
            this.contactLabel = new System.Windows.Forms.Label();
            this.responseDetailsGroupBox = new System.Windows.Forms.GroupBox();
            this.passwordDetailsGroupBox = new System.Windows.Forms.GroupBox();
            this.recoveryDetailsGroupBox.SuspendLayout();
            this.responseDetailsGroupBox.SuspendLayout();
            this.passwordDetailsGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // responseTextBox
            // 
            this.responseTextBox.Location = new System.Drawing.Point(9, 32);
            this.responseTextBox.MaxLength = 7;
            this.responseTextBox.Name = "responseTextBox";
            this.responseTextBox.Size = new System.Drawing.Size(139, 20);
            this.responseTextBox.TabIndex = 1;
            this.responseTextBox.TextChanged += new System.EventHandler(this.Handle_TextChanged);
            this.responseTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.numericOnly_KeyPress);
            // 
            // challengeTextBox
            // 
            this.challengeTextBox.Location = new System.Drawing.Point(9, 71);
            this.challengeTextBox.Name = "challengeTextBox";
            this.challengeTextBox.ReadOnly = true;
            this.challengeTextBox.Size = new System.Drawing.Size(139, 20);
            this.challengeTextBox.TabIndex = 5;
            // 
            // usernameTextBox
            // 
            this.usernameTextBox.CharacterCasing = System.Windows.Forms.CharacterCasing.Lower;
            this.usernameTextBox.Location = new System.Drawing.Point(154, 32);
            this.usernameTextBox.Name = "usernameTextBox";
            this.usernameTextBox.Size = new System.Drawing.Size(139, 20);
            this.usernameTextBox.TabIndex = 3;
            // 
            // usernameLabel
            // 
            this.usernameLabel.AutoSize = true;
            this.usernameLabel.Location = new System.Drawing.Point(151, 16);
            this.usernameLabel.Name = "usernameLabel";
            this.usernameLabel.Size = new System.Drawing.Size(55, 13);
            this.usernameLabel.TabIndex = 2;
            this.usernameLabel.Text = "Username";
            // 
            // validateButton
            // 
            this.validateButton.Enabled = false;
            this.validateButton.Location = new System.Drawing.Point(154, 30);
            this.validateButton.Name = "validateButton";
            this.validateButton.Size = new System.Drawing.Size(75, 23);
            this.validateButton.TabIndex = 4;
            this.validateButton.Text = "Validate";
            this.validateButton.UseVisualStyleBackColor = true;
            this.validateButton.Click += new System.EventHandler(this.validateButton_Click);
            // 
            // passwordTextBox
            // 
            this.passwordTextBox.Enabled = false;
            this.passwordTextBox.Location = new System.Drawing.Point(9, 32);
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.PasswordChar = '*';
            this.passwordTextBox.Size = new System.Drawing.Size(139, 20);
            this.passwordTextBox.TabIndex = 1;
            // 
            // confirmPasswordTextBox
            // 
            this.confirmPasswordTextBox.Enabled = false;
            this.confirmPasswordTextBox.Location = new System.Drawing.Point(9, 79);
            this.confirmPasswordTextBox.Name = "confirmPasswordTextBox";
            this.confirmPasswordTextBox.PasswordChar = '*';
            this.confirmPasswordTextBox.Size = new System.Drawing.Size(139, 20);
            this.confirmPasswordTextBox.TabIndex = 3;
            // 
            // newPasswordLabel
            // 
            this.newPasswordLabel.AutoSize = true;
            this.newPasswordLabel.Location = new System.Drawing.Point(6, 16);
            this.newPasswordLabel.Name = "newPasswordLabel";
            this.newPasswordLabel.Size = new System.Drawing.Size(78, 13);
            this.newPasswordLabel.TabIndex = 0;
            this.newPasswordLabel.Text = "New Password";
            // 
            // confirmPasswordLabel
            // 
            this.confirmPasswordLabel.AutoSize = true;
            this.confirmPasswordLabel.Location = new System.Drawing.Point(6, 63);
            this.confirmPasswordLabel.Name = "confirmPasswordLabel";
            this.confirmPasswordLabel.Size = new System.Drawing.Size(91, 13);
            this.confirmPasswordLabel.TabIndex = 2;
            this.confirmPasswordLabel.Text = "Confirm Password";
            // 
            // generateButton
            // 
            this.generateButton.Location = new System.Drawing.Point(154, 69);
            this.generateButton.Name = "generateButton";
            this.generateButton.Size = new System.Drawing.Size(75, 23);
            this.generateButton.TabIndex = 6;
            this.generateButton.Text = "Generate";
            this.generateButton.UseVisualStyleBackColor = true;
            this.generateButton.Click += new System.EventHandler(this.generateButton_Click);
            // 
            // updatePasswordButton
            // 
            this.updatePasswordButton.Enabled = false;
            this.updatePasswordButton.Location = new System.Drawing.Point(154, 77);
            this.updatePasswordButton.Name = "updatePasswordButton";
            this.updatePasswordButton.Size = new System.Drawing.Size(75, 23);
            this.updatePasswordButton.TabIndex = 4;
            this.updatePasswordButton.Text = "Update";
            this.updatePasswordButton.UseVisualStyleBackColor = true;
            this.updatePasswordButton.Click += new System.EventHandler(this.updatePasswordButton_Click);
            // 
            // button4
            // 
            this.button4.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button4.Location = new System.Drawing.Point(326, 374);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(75, 23);
            this.button4.TabIndex = 3;
            this.button4.Text = "Cancel";
            this.button4.UseVisualStyleBackColor = true;
            // 
            // attemptsRemainingLabel
            // 
            this.attemptsRemainingLabel.AutoSize = true;
            this.attemptsRemainingLabel.Location = new System.Drawing.Point(6, 55);
            this.attemptsRemainingLabel.Name = "attemptsRemainingLabel";
            this.attemptsRemainingLabel.Size = new System.Drawing.Size(118, 13);
            this.attemptsRemainingLabel.TabIndex = 5;
            this.attemptsRemainingLabel.Text = "{0} attempt(s) remaining";
            this.attemptsRemainingLabel.Visible = false;
            // 
            // accountLabel
            // 
            this.accountLabel.AutoSize = true;
            this.accountLabel.Location = new System.Drawing.Point(6, 16);
            this.accountLabel.Name = "accountLabel";
            this.accountLabel.Size = new System.Drawing.Size(47, 13);
            this.accountLabel.TabIndex = 0;
            this.accountLabel.Text = "Account";
            // 
            // accountTextBox
            // 
            this.accountTextBox.Location = new System.Drawing.Point(9, 32);
            this.accountTextBox.Name = "accountTextBox";
            this.accountTextBox.ReadOnly = true;
            this.accountTextBox.Size = new System.Drawing.Size(139, 20);
            this.accountTextBox.TabIndex = 1;
            // 
            // recoveryCodeLabel
            // 
            this.recoveryCodeLabel.AutoSize = true;
            this.recoveryCodeLabel.Location = new System.Drawing.Point(6, 55);
            this.recoveryCodeLabel.Name = "recoveryCodeLabel";
            this.recoveryCodeLabel.Size = new System.Drawing.Size(81, 13);
            this.recoveryCodeLabel.TabIndex = 4;
            this.recoveryCodeLabel.Text = "Recovery Code";
            // 
            // responseCodeLabel
            // 
            this.responseCodeLabel.AutoSize = true;
            this.responseCodeLabel.Location = new System.Drawing.Point(6, 16);
            this.responseCodeLabel.Name = "responseCodeLabel";
            this.responseCodeLabel.Size = new System.Drawing.Size(83, 13);
            this.responseCodeLabel.TabIndex = 0;
            this.responseCodeLabel.Text = "Response Code";
            // 
            // recoveryDetailsGroupBox
            // 
            this.recoveryDetailsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.recoveryDetailsGroupBox.Controls.Add(this.contactLabel);
            this.recoveryDetailsGroupBox.Controls.Add(this.accountLabel);
            this.recoveryDetailsGroupBox.Controls.Add(this.generateButton);
            this.recoveryDetailsGroupBox.Controls.Add(this.challengeTextBox);
            this.recoveryDetailsGroupBox.Controls.Add(this.usernameLabel);
            this.recoveryDetailsGroupBox.Controls.Add(this.recoveryCodeLabel);
            this.recoveryDetailsGroupBox.Controls.Add(this.accountTextBox);
            this.recoveryDetailsGroupBox.Controls.Add(this.usernameTextBox);
            this.recoveryDetailsGroupBox.Location = new System.Drawing.Point(12, 13);
            this.recoveryDetailsGroupBox.Name = "recoveryDetailsGroupBox";
            this.recoveryDetailsGroupBox.Size = new System.Drawing.Size(389, 137);
            this.recoveryDetailsGroupBox.TabIndex = 0;
            this.recoveryDetailsGroupBox.TabStop = false;
            this.recoveryDetailsGroupBox.Text = "Recovery Details";
            // 
            // contactLabel
            // 
            this.contactLabel.Location = new System.Drawing.Point(6, 94);
            this.contactLabel.Name = "contactLabel";
            this.contactLabel.Size = new System.Drawing.Size(377, 40);
            this.contactLabel.TabIndex = 7;
            this.contactLabel.Text = "Please contact your IT support with the above details and they will assist you in" +
    " recovering your account.";
            // 
            // responseDetailsGroupBox
            // 
            this.responseDetailsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.responseDetailsGroupBox.Controls.Add(this.responseCodeLabel);
            this.responseDetailsGroupBox.Controls.Add(this.responseTextBox);
            this.responseDetailsGroupBox.Controls.Add(this.attemptsRemainingLabel);
            this.responseDetailsGroupBox.Controls.Add(this.validateButton);
            this.responseDetailsGroupBox.Location = new System.Drawing.Point(12, 156);
            this.responseDetailsGroupBox.Name = "responseDetailsGroupBox";
            this.responseDetailsGroupBox.Size = new System.Drawing.Size(389, 83);
            this.responseDetailsGroupBox.TabIndex = 1;
            this.responseDetailsGroupBox.TabStop = false;
            this.responseDetailsGroupBox.Text = "Response Details";
            // 
            // passwordDetailsGroupBox
            // 
            this.passwordDetailsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.passwordDetailsGroupBox.Controls.Add(this.newPasswordLabel);
            this.passwordDetailsGroupBox.Controls.Add(this.passwordTextBox);
            this.passwordDetailsGroupBox.Controls.Add(this.confirmPasswordTextBox);
            this.passwordDetailsGroupBox.Controls.Add(this.updatePasswordButton);
            this.passwordDetailsGroupBox.Controls.Add(this.confirmPasswordLabel);
            this.passwordDetailsGroupBox.Location = new System.Drawing.Point(12, 245);
            this.passwordDetailsGroupBox.Name = "passwordDetailsGroupBox";
            this.passwordDetailsGroupBox.Size = new System.Drawing.Size(389, 123);
            this.passwordDetailsGroupBox.TabIndex = 2;
            this.passwordDetailsGroupBox.TabStop = false;
            this.passwordDetailsGroupBox.Text = "Password Details";
            // 
            // RecoverLoginForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(413, 406);
            this.Controls.Add(this.passwordDetailsGroupBox);
            this.Controls.Add(this.responseDetailsGroupBox);
            this.Controls.Add(this.recoveryDetailsGroupBox);
            this.Controls.Add(this.button4);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RecoverLoginForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Recover Login Credentials";
            this.Load += new System.EventHandler(this.RecoverLoginForm_Load);
            this.recoveryDetailsGroupBox.ResumeLayout(false);
            this.recoveryDetailsGroupBox.PerformLayout();
            this.responseDetailsGroupBox.ResumeLayout(false);
            this.responseDetailsGroupBox.PerformLayout();
            this.passwordDetailsGroupBox.ResumeLayout(false);
            this.passwordDetailsGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
