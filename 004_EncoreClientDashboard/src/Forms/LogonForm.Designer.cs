namespace EncoreClientDashboard.Forms
{
    partial class LogonForm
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogonForm));
            this.lblClient = new System.Windows.Forms.Label();
            this.tTimeout = new System.Windows.Forms.Timer(this.components);
            this.cmbClient = new System.Windows.Forms.ComboBox();
            this.btnLogin = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.tbUsername = new System.Windows.Forms.TextBox();
            this.lblUsername = new System.Windows.Forms.Label();
            this.pbLogonLogo = new System.Windows.Forms.PictureBox();
            this.cbRememberPassword = new System.Windows.Forms.CheckBox();
            this.recoverLoginButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pbLogonLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // lblClient
            // 
            this.lblClient.AutoSize = true;
            this.lblClient.Location = new System.Drawing.Point(12, 105);
            this.lblClient.Name = "lblClient";
            this.lblClient.Size = new System.Drawing.Size(33, 13);
            this.lblClient.TabIndex = 0;
            this.lblClient.Text = "&Client";
            // 
            // tTimeout
            // 
            this.tTimeout.Interval = 1000;
            this.tTimeout.Tick += new System.EventHandler(this.tTimeout_Tick);
            // 
            // cmbClient
            // 
            this.cmbClient.FormattingEnabled = true;
            this.cmbClient.Location = new System.Drawing.Point(12, 121);
            this.cmbClient.Name = "cmbClient";
            this.cmbClient.Size = new System.Drawing.Size(240, 21);
            this.cmbClient.TabIndex = 1;
            // 
            // btnLogin
            // 
            this.btnLogin.Location = new System.Drawing.Point(96, 297);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(75, 23);
            this.btnLogin.TabIndex = 8;
            this.btnLogin.Text = "Login";
            this.btnLogin.UseVisualStyleBackColor = true;
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(177, 297);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // tbPassword
            // 
            this.tbPassword.Location = new System.Drawing.Point(12, 219);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.PasswordChar = '*';
            this.tbPassword.Size = new System.Drawing.Size(240, 20);
            this.tbPassword.TabIndex = 5;
            this.tbPassword.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tb_KeyPress);
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(12, 203);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(53, 13);
            this.lblPassword.TabIndex = 4;
            this.lblPassword.Text = "&Password";
            // 
            // tbUsername
            // 
            this.tbUsername.Location = new System.Drawing.Point(12, 171);
            this.tbUsername.Name = "tbUsername";
            this.tbUsername.Size = new System.Drawing.Size(240, 20);
            this.tbUsername.TabIndex = 3;
            this.tbUsername.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tb_KeyPress);
            // 
            // lblUsername
            // 
            this.lblUsername.AutoSize = true;
            this.lblUsername.Location = new System.Drawing.Point(12, 155);
            this.lblUsername.Name = "lblUsername";
            this.lblUsername.Size = new System.Drawing.Size(55, 13);
            this.lblUsername.TabIndex = 2;
            this.lblUsername.Text = "&Username";
            // 
            // pbLogonLogo
            // 
            this.pbLogonLogo.BackColor = System.Drawing.Color.FromArgb(71, 101, 161);
            this.pbLogonLogo.BackgroundImage = global::EncoreClientDashboard.Properties.Resources.gtmailplus_blue_trans_small;
            this.pbLogonLogo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pbLogonLogo.Location = new System.Drawing.Point(0, 0);
            this.pbLogonLogo.Name = "pbLogonLogo";
            this.pbLogonLogo.Size = new System.Drawing.Size(264, 100);
            this.pbLogonLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbLogonLogo.TabIndex = 12;
            this.pbLogonLogo.TabStop = false;
            // 
            // cbRememberPassword
            // 
            this.cbRememberPassword.AutoSize = true;
            this.cbRememberPassword.Location = new System.Drawing.Point(12, 245);
            this.cbRememberPassword.Name = "cbRememberPassword";
            this.cbRememberPassword.Size = new System.Drawing.Size(126, 17);
            this.cbRememberPassword.TabIndex = 6;
            this.cbRememberPassword.Text = "&Remember Password";
            this.cbRememberPassword.UseVisualStyleBackColor = true;
            // 
            // recoverLoginButton
            // 
            this.recoverLoginButton.Location = new System.Drawing.Point(12, 268);
            this.recoverLoginButton.Name = "recoverLoginButton";
            this.recoverLoginButton.Size = new System.Drawing.Size(240, 23);
            this.recoverLoginButton.TabIndex = 7;
            this.recoverLoginButton.Text = "Recover Login Credentials";
            this.recoverLoginButton.UseVisualStyleBackColor = true;
            this.recoverLoginButton.Click += new System.EventHandler(this.recoverLogin_Click);
            // 
            // LogonForm
            // 
            this.AcceptButton = this.btnLogin;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(264, 332);
            this.Controls.Add(this.recoverLoginButton);
            this.Controls.Add(this.cbRememberPassword);
            this.Controls.Add(this.lblClient);
            this.Controls.Add(this.cmbClient);
            this.Controls.Add(this.btnLogin);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.tbPassword);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.tbUsername);
            this.Controls.Add(this.lblUsername);
            this.Controls.Add(this.pbLogonLogo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LogonForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "GTMailPlus Login";
            this.Load += new System.EventHandler(this.LogonForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pbLogonLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblClient;
        private System.Windows.Forms.Timer tTimeout;
        private System.Windows.Forms.ComboBox cmbClient;
        private System.Windows.Forms.Button btnLogin;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TextBox tbPassword;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox tbUsername;
        private System.Windows.Forms.Label lblUsername;
        private System.Windows.Forms.PictureBox pbLogonLogo;
        private System.Windows.Forms.CheckBox cbRememberPassword;
        private System.Windows.Forms.Button recoverLoginButton;
    }
}
