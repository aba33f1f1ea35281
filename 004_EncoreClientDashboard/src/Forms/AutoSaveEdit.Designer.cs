namespace EncoreClientDashboard.Forms
{
    partial class AutoSaveEdit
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
            this.lblFolder = new System.Windows.Forms.Label();
            this.tbFolder = new System.Windows.Forms.TextBox();
            this.lblFromAddr = new System.Windows.Forms.Label();
            this.tbFromAddr = new System.Windows.Forms.TextBox();
            this.lblRecipient = new System.Windows.Forms.Label();
            this.tbRecipient = new System.Windows.Forms.TextBox();
            this.lblSubject = new System.Windows.Forms.Label();
            this.tbSubject = new System.Windows.Forms.TextBox();
            this.cbDeliverToMailbox = new System.Windows.Forms.CheckBox();
            this.cbUnZip = new System.Windows.Forms.CheckBox();
            this.cbEnabled = new System.Windows.Forms.CheckBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            this.SuspendLayout();
            // 
            // lblFolder
            // 
            this.lblFolder.AutoSize = true;
            this.lblFolder.Location = new System.Drawing.Point(12, 18);
            this.lblFolder.Name = "lblFolder";
            this.lblFolder.TabIndex = 0;
            this.lblFolder.Text = "&Folder";
            // 
            // tbFolder
            // 
            this.tbFolder.Location = new System.Drawing.Point(170, 15);
            this.tbFolder.Name = "tbFolder";
            this.tbFolder.Size = new System.Drawing.Size(260, 20);
            this.tbFolder.TabIndex = 1;
            this.tbFolder.MaxLength = 260;
            this.tbFolder.TextChanged += new System.EventHandler(this.tbFolder_TextChanged);
            // 
            // lblFromAddr
            // 
            this.lblFromAddr.AutoSize = true;
            this.lblFromAddr.Location = new System.Drawing.Point(12, 45);
            this.lblFromAddr.Name = "lblFromAddr";
            this.lblFromAddr.TabIndex = 2;
            this.lblFromAddr.Text = "F&rom";
            // 
            // tbFromAddr
            // 
            this.tbFromAddr.Location = new System.Drawing.Point(170, 42);
            this.tbFromAddr.Name = "tbFromAddr";
            this.tbFromAddr.Size = new System.Drawing.Size(260, 20);
            this.tbFromAddr.TabIndex = 3;
            this.tbFromAddr.MaxLength = 200;
            // 
            // lblRecipient
            // 
            this.lblRecipient.AutoSize = true;
            this.lblRecipient.Location = new System.Drawing.Point(12, 72);
            this.lblRecipient.Name = "lblRecipient";
            this.lblRecipient.TabIndex = 4;
            this.lblRecipient.Text = "&To";
            // 
            // tbRecipient
            // 
            this.tbRecipient.Location = new System.Drawing.Point(170, 69);
            this.tbRecipient.Name = "tbRecipient";
            this.tbRecipient.Size = new System.Drawing.Size(260, 20);
            this.tbRecipient.TabIndex = 5;
            this.tbRecipient.MaxLength = 200;
            // 
            // lblSubject
            // 
            this.lblSubject.AutoSize = true;
            this.lblSubject.Location = new System.Drawing.Point(12, 99);
            this.lblSubject.Name = "lblSubject";
            this.lblSubject.TabIndex = 6;
            this.lblSubject.Text = "S&ubject";
            // 
            // tbSubject
            // 
            this.tbSubject.Location = new System.Drawing.Point(170, 96);
            this.tbSubject.Name = "tbSubject";
            this.tbSubject.Size = new System.Drawing.Size(260, 20);
            this.tbSubject.TabIndex = 7;
            this.tbSubject.MaxLength = 200;
            // 
            // cbDeliverToMailbox
            // 
            this.cbDeliverToMailbox.Location = new System.Drawing.Point(12, 123);
            this.cbDeliverToMailbox.Name = "cbDeliverToMailbox";
            this.cbDeliverToMailbox.Size = new System.Drawing.Size(418, 20);
            this.cbDeliverToMailbox.TabIndex = 8;
            this.cbDeliverToMailbox.AutoSize = true;
            this.cbDeliverToMailbox.Text = "&Deliver to mailbox as well";
            this.cbDeliverToMailbox.UseVisualStyleBackColor = true;
            // 
            // cbUnZip
            // 
            this.cbUnZip.Location = new System.Drawing.Point(12, 150);
            this.cbUnZip.Name = "cbUnZip";
            this.cbUnZip.Size = new System.Drawing.Size(418, 20);
            this.cbUnZip.TabIndex = 9;
            this.cbUnZip.AutoSize = true;
            this.cbUnZip.Text = "&Unzip attachments";
            this.cbUnZip.UseVisualStyleBackColor = true;
            // 
            // cbEnabled
            // 
            this.cbEnabled.Location = new System.Drawing.Point(12, 177);
            this.cbEnabled.Name = "cbEnabled";
            this.cbEnabled.Size = new System.Drawing.Size(418, 20);
            this.cbEnabled.TabIndex = 10;
            this.cbEnabled.AutoSize = true;
            this.cbEnabled.Text = "&Enabled";
            this.cbEnabled.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(286, 212);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 11;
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
            this.btnCancel.TabIndex = 12;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // AutoSaveEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(460, 247);
            this.Controls.Add(this.lblFolder);
            this.Controls.Add(this.tbFolder);
            this.Controls.Add(this.lblFromAddr);
            this.Controls.Add(this.tbFromAddr);
            this.Controls.Add(this.lblRecipient);
            this.Controls.Add(this.tbRecipient);
            this.Controls.Add(this.lblSubject);
            this.Controls.Add(this.tbSubject);
            this.Controls.Add(this.cbDeliverToMailbox);
            this.Controls.Add(this.cbUnZip);
            this.Controls.Add(this.cbEnabled);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AutoSaveEdit";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Auto Save";
            this.Load += new System.EventHandler(this.AutoSaveEdit_Load);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblFolder;
        private System.Windows.Forms.TextBox tbFolder;
        private System.Windows.Forms.Label lblFromAddr;
        private System.Windows.Forms.TextBox tbFromAddr;
        private System.Windows.Forms.Label lblRecipient;
        private System.Windows.Forms.TextBox tbRecipient;
        private System.Windows.Forms.Label lblSubject;
        private System.Windows.Forms.TextBox tbSubject;
        private System.Windows.Forms.CheckBox cbDeliverToMailbox;
        private System.Windows.Forms.CheckBox cbUnZip;
        private System.Windows.Forms.CheckBox cbEnabled;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnCancel;
    }
}
