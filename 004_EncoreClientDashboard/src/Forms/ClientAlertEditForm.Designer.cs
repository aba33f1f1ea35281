namespace EncoreClientDashboard.Forms
{
    partial class ClientAlertEditForm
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
            this.lblAlertType = new System.Windows.Forms.Label();
            this.cmbAlertType = new System.Windows.Forms.ComboBox();
            this.lblInfo = new System.Windows.Forms.Label();
            this.tbInfo = new System.Windows.Forms.TextBox();
            this.cbEnabled = new System.Windows.Forms.CheckBox();
            this.lblCoolingOff = new System.Windows.Forms.Label();
            this.nudCoolingOff = new System.Windows.Forms.NumericUpDown();
            this.lblRecipients = new System.Windows.Forms.Label();
            this.tbRecipients = new System.Windows.Forms.TextBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudCoolingOff)).BeginInit();
            this.SuspendLayout();
            // 
            // lblAlertType
            // 
            this.lblAlertType.AutoSize = true;
            this.lblAlertType.Location = new System.Drawing.Point(12, 18);
            this.lblAlertType.Name = "lblAlertType";
            this.lblAlertType.TabIndex = 0;
            this.lblAlertType.Text = "Alert &Type";
            // 
            // cmbAlertType
            // 
            this.cmbAlertType.Location = new System.Drawing.Point(170, 15);
            this.cmbAlertType.Name = "cmbAlertType";
            this.cmbAlertType.Size = new System.Drawing.Size(260, 20);
            this.cmbAlertType.TabIndex = 1;
            this.cmbAlertType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.Location = new System.Drawing.Point(12, 45);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.TabIndex = 2;
            this.lblInfo.Text = "&Value";
            // 
            // tbInfo
            // 
            this.tbInfo.Location = new System.Drawing.Point(170, 42);
            this.tbInfo.Name = "tbInfo";
            this.tbInfo.Size = new System.Drawing.Size(260, 20);
            this.tbInfo.TabIndex = 3;
            this.tbInfo.MaxLength = 200;
            // 
            // cbEnabled
            // 
            this.cbEnabled.Location = new System.Drawing.Point(12, 69);
            this.cbEnabled.Name = "cbEnabled";
            this.cbEnabled.Size = new System.Drawing.Size(418, 20);
            this.cbEnabled.TabIndex = 4;
            this.cbEnabled.AutoSize = true;
            this.cbEnabled.Text = "&Enabled";
            this.cbEnabled.UseVisualStyleBackColor = true;
            // 
            // lblCoolingOff
            // 
            this.lblCoolingOff.AutoSize = true;
            this.lblCoolingOff.Location = new System.Drawing.Point(12, 99);
            this.lblCoolingOff.Name = "lblCoolingOff";
            this.lblCoolingOff.TabIndex = 5;
            this.lblCoolingOff.Text = "&Cooling Off (hours)";
            // 
            // nudCoolingOff
            // 
            this.nudCoolingOff.Location = new System.Drawing.Point(170, 96);
            this.nudCoolingOff.Name = "nudCoolingOff";
            this.nudCoolingOff.Size = new System.Drawing.Size(80, 20);
            this.nudCoolingOff.TabIndex = 6;
            this.nudCoolingOff.Maximum = new decimal(new int[] { 720, 0, 0, 0});
            this.nudCoolingOff.Minimum = new decimal(new int[] { 0, 0, 0, 0});
            // 
            // lblRecipients
            // 
            this.lblRecipients.AutoSize = true;
            this.lblRecipients.Location = new System.Drawing.Point(12, 126);
            this.lblRecipients.Name = "lblRecipients";
            this.lblRecipients.TabIndex = 7;
            this.lblRecipients.Text = "&Recipients (separate with ;)";
            // 
            // tbRecipients
            // 
            this.tbRecipients.Location = new System.Drawing.Point(170, 123);
            this.tbRecipients.Name = "tbRecipients";
            this.tbRecipients.Size = new System.Drawing.Size(260, 20);
            this.tbRecipients.TabIndex = 8;
            this.tbRecipients.MaxLength = 500;
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(286, 158);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 9;
            this.btnSave.Text = "&Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(367, 158);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 10;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // ClientAlertEditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(460, 193);
            this.Controls.Add(this.lblAlertType);
            this.Controls.Add(this.cmbAlertType);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.tbInfo);
            this.Controls.Add(this.cbEnabled);
            this.Controls.Add(this.lblCoolingOff);
            this.Controls.Add(this.nudCoolingOff);
            this.Controls.Add(this.lblRecipients);
            this.Controls.Add(this.tbRecipients);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ClientAlertEditForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Alert";
            this.Load += new System.EventHandler(this.ClientAlertEditForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudCoolingOff)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblAlertType;
        private System.Windows.Forms.ComboBox cmbAlertType;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.TextBox tbInfo;
        private System.Windows.Forms.CheckBox cbEnabled;
        private System.Windows.Forms.Label lblCoolingOff;
        private System.Windows.Forms.NumericUpDown nudCoolingOff;
        private System.Windows.Forms.Label lblRecipients;
        private System.Windows.Forms.TextBox tbRecipients;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnCancel;
    }
}
