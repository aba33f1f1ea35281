namespace EncoreClientDashboard.Forms
{
    partial class UserDataEditForm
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

        private void InitializeComponent()
        {
            this.lblUserName = new System.Windows.Forms.Label();
            this.tbUserName = new System.Windows.Forms.TextBox();
            this.lblDisplayName = new System.Windows.Forms.Label();
            this.tbDisplayName = new System.Windows.Forms.TextBox();
            this.lblPrimaryEmail = new System.Windows.Forms.Label();
            this.tbPrimaryEmail = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.lblConfirmPassword = new System.Windows.Forms.Label();
            this.tbConfirmPassword = new System.Windows.Forms.TextBox();
            this.lblPolicy = new System.Windows.Forms.Label();
            this.cmbPolicy = new System.Windows.Forms.ComboBox();
            this.lblGateway = new System.Windows.Forms.Label();
            this.cmbGateway = new System.Windows.Forms.ComboBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            this.SuspendLayout();
            // 
            // lblUserName
            // 
            this.lblUserName.AutoSize = true;
            this.lblUserName.Location = new System.Drawing.Point(12, 18);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.TabIndex = 0;
            this.lblUserName.Text = "&Username";
            // 
            // tbUserName
            // 
            this.tbUserName.Location = new System.Drawing.Point(170, 15);
            this.tbUserName.Name = "tbUserName";
            this.tbUserName.Size = new System.Drawing.Size(260, 20);
            this.tbUserName.TabIndex = 1;
            this.tbUserName.MaxLength = 50;
            this.tbUserName.TextChanged += new System.EventHandler(this.tbUserName_TextChanged);
            // 
            // lblDisplayName
            // 
            this.lblDisplayName.AutoSize = true;
            this.lblDisplayName.Location = new System.Drawing.Point(12, 45);
            this.lblDisplayName.Name = "lblDisplayName";
            this.lblDisplayName.TabIndex = 2;
            this.lblDisplayName.Text = "&Display Name";
            // 
            // tbDisplayName
            // 
            this.tbDisplayName.Location = new System.Drawing.Point(170, 42);
            this.tbDisplayName.Name = "tbDisplayName";
            this.tbDisplayName.Size = new System.Drawing.Size(260, 20);
            this.tbDisplayName.TabIndex = 3;
            this.tbDisplayName.MaxLength = 100;
            // 
            // lblPrimaryEmail
            // 
            this.lblPrimaryEmail.AutoSize = true;
            this.lblPrimaryEmail.Location = new System.Drawing.Point(12, 72);
            this.lblPrimaryEmail.Name = "lblPrimaryEmail";
            this.lblPrimaryEmail.TabIndex = 4;
            this.lblPrimaryEmail.Text = "Primary &Email";
            // 
            // tbPrimaryEmail
            // 
            this.tbPrimaryEmail.Location = new System.Drawing.Point(170, 69);
            this.tbPrimaryEmail.Name = "tbPrimaryEmail";
            this.tbPrimaryEmail.Size = new System.Drawing.Size(260, 20);
            this.tbPrimaryEmail.TabIndex = 5;
            this.tbPrimaryEmail.MaxLength = 200;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(12, 99);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.TabIndex = 6;
            this.lblPassword.Text = "&Password";
            // 
            // tbPassword
            // 
            this.tbPassword.Location = new System.Drawing.Point(170, 96);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.Size = new System.Drawing.Size(260, 20);
            this.tbPassword.TabIndex = 7;
            this.tbPassword.UseSystemPasswordChar = true;
            this.tbPassword.MaxLength = 50;
            // 
            // lblConfirmPassword
            // 
            this.lblConfirmPassword.AutoSize = true;
            this.lblConfirmPassword.Location = new System.Drawing.Point(12, 126);
            this.lblConfirmPassword.Name = "lblConfirmPassword";
            this.lblConfirmPassword.TabIndex = 8;
            this.lblConfirmPassword.Text = "&Confirm Password";
            // 
            // tbConfirmPassword
            // 
            this.tbConfirmPassword.Location = new System.Drawing.Point(170, 123);
            this.tbConfirmPassword.Name = "tbConfirmPassword";
            this.tbConfirmPassword.Size = new System.Drawing.Size(260, 20);
            this.tbConfirmPassword.TabIndex = 9;
            this.tbConfirmPassword.UseSystemPasswordChar = true;
            this.tbConfirmPassword.MaxLength = 50;
            // 
            // lblPolicy
            // 
            this.lblPolicy.AutoSize = true;
            this.lblPolicy.Location = new System.Drawing.Point(12, 153);
            this.lblPolicy.Name = "lblPolicy";
            this.lblPolicy.TabIndex = 10;
            this.lblPolicy.Text = "P&olicy";
            // 
            // cmbPolicy
            // 
            this.cmbPolicy.Location = new System.Drawing.Point(170, 150);
            this.cmbPolicy.Name = "cmbPolicy";
            this.cmbPolicy.Size = new System.Drawing.Size(260, 20);
            this.cmbPolicy.TabIndex = 11;
            this.cmbPolicy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // lblGateway
            // 
            this.lblGateway.AutoSize = true;
            this.lblGateway.Location = new System.Drawing.Point(12, 180);
            this.lblGateway.Name = "lblGateway";
            this.lblGateway.TabIndex = 12;
            this.lblGateway.Text = "&Mail Gateway";
            // 
            // cmbGateway
            // 
            this.cmbGateway.Location = new System.Drawing.Point(170, 177);
            this.cmbGateway.Name = "cmbGateway";
            this.cmbGateway.Size = new System.Drawing.Size(260, 20);
            this.cmbGateway.TabIndex = 13;
            this.cmbGateway.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(286, 212);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 14;
            this.btnSave.Text = "&Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(367, 212);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 15;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // UserDataEditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(460, 247);
            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.tbUserName);
            this.Controls.Add(this.lblDisplayName);
            this.Controls.Add(this.tbDisplayName);
            this.Controls.Add(this.lblPrimaryEmail);
            this.Controls.Add(this.tbPrimaryEmail);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.tbPassword);
            this.Controls.Add(this.lblConfirmPassword);
            this.Controls.Add(this.tbConfirmPassword);
            this.Controls.Add(this.lblPolicy);
            this.Controls.Add(this.cmbPolicy);
            this.Controls.Add(this.lblGateway);
            this.Controls.Add(this.cmbGateway);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UserDataEditForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "User";
            this.Load += new System.EventHandler(this.UserDataEditForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblUserName;
        private System.Windows.Forms.TextBox tbUserName;
        private System.Windows.Forms.Label lblDisplayName;
        private System.Windows.Forms.TextBox tbDisplayName;
        private System.Windows.Forms.Label lblPrimaryEmail;
        private System.Windows.Forms.TextBox tbPrimaryEmail;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox tbPassword;
        private System.Windows.Forms.Label lblConfirmPassword;
        private System.Windows.Forms.TextBox tbConfirmPassword;
        private System.Windows.Forms.Label lblPolicy;
        private System.Windows.Forms.ComboBox cmbPolicy;
        private System.Windows.Forms.Label lblGateway;
        private System.Windows.Forms.ComboBox cmbGateway;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnCancel;
    }
}
