namespace EncoreClientDashboard.Forms
{
    partial class AutoAttachmentEdit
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
            this.lblFileMask = new System.Windows.Forms.Label();
            this.tbFileMask = new System.Windows.Forms.TextBox();
            this.cbIncludeSubDirectories = new System.Windows.Forms.CheckBox();
            this.lblFromAddr = new System.Windows.Forms.Label();
            this.tbFromAddr = new System.Windows.Forms.TextBox();
            this.lblRecipient = new System.Windows.Forms.Label();
            this.tbRecipient = new System.Windows.Forms.TextBox();
            this.lblSubject = new System.Windows.Forms.Label();
            this.tbSubject = new System.Windows.Forms.TextBox();
            this.lblBody = new System.Windows.Forms.Label();
            this.tbBody = new System.Windows.Forms.TextBox();
            this.cbZip = new System.Windows.Forms.CheckBox();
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
            // lblFileMask
            // 
            this.lblFileMask.AutoSize = true;
            this.lblFileMask.Location = new System.Drawing.Point(12, 45);
            this.lblFileMask.Name = "lblFileMask";
            this.lblFileMask.TabIndex = 2;
            this.lblFileMask.Text = "File &Mask";
            // 
            // tbFileMask
            // 
            this.tbFileMask.Location = new System.Drawing.Point(170, 42);
            this.tbFileMask.Name = "tbFileMask";
            this.tbFileMask.Size = new System.Drawing.Size(260, 20);
            this.tbFileMask.TabIndex = 3;
            this.tbFileMask.MaxLength = 100;
            // 
            // cbIncludeSubDirectories
            // 
            this.cbIncludeSubDirectories.Location = new System.Drawing.Point(12, 69);
            this.cbIncludeSubDirectories.Name = "cbIncludeSubDirectories";
            this.cbIncludeSubDirectories.Size = new System.Drawing.Size(418, 20);
            this.cbIncludeSubDirectories.TabIndex = 4;
            this.cbIncludeSubDirectories.AutoSize = true;
            this.cbIncludeSubDirectories.Text = "Include &sub folders";
            this.cbIncludeSubDirectories.UseVisualStyleBackColor = true;
            // 
            // lblFromAddr
            // 
            this.lblFromAddr.AutoSize = true;
            this.lblFromAddr.Location = new System.Drawing.Point(12, 99);
            this.lblFromAddr.Name = "lblFromAddr";
            this.lblFromAddr.TabIndex = 5;
            this.lblFromAddr.Text = "F&rom";
            // 
            // tbFromAddr
            // 
            this.tbFromAddr.Location = new System.Drawing.Point(170, 96);
            this.tbFromAddr.Name = "tbFromAddr";
            this.tbFromAddr.Size = new System.Drawing.Size(260, 20);
            this.tbFromAddr.TabIndex = 6;
            this.tbFromAddr.MaxLength = 200;
            // 
            // lblRecipient
            // 
            this.lblRecipient.AutoSize = true;
            this.lblRecipient.Location = new System.Drawing.Point(12, 126);
            this.lblRecipient.Name = "lblRecipient";
            this.lblRecipient.TabIndex = 7;
            this.lblRecipient.Text = "&To";
            // 
            // tbRecipient
            // 
            this.tbRecipient.Location = new System.Drawing.Point(170, 123);
            this.tbRecipient.Name = "tbRecipient";
            this.tbRecipient.Size = new System.Drawing.Size(260, 20);
            this.tbRecipient.TabIndex = 8;
            this.tbRecipient.MaxLength = 500;
            // 
            // lblSubject
            // 
            this.lblSubject.AutoSize = true;
            this.lblSubject.Location = new System.Drawing.Point(12, 153);
            this.lblSubject.Name = "lblSubject";
            this.lblSubject.TabIndex = 9;
            this.lblSubject.Text = "S&ubject";
            // 
            // tbSubject
            // 
            this.tbSubject.Location = new System.Drawing.Point(170, 150);
            this.tbSubject.Name = "tbSubject";
            this.tbSubject.Size = new System.Drawing.Size(260, 20);
            this.tbSubject.TabIndex = 10;
            this.tbSubject.MaxLength = 200;
            // 
            // lblBody
            // 
            this.lblBody.AutoSize = true;
            this.lblBody.Location = new System.Drawing.Point(12, 180);
            this.lblBody.Name = "lblBody";
            this.lblBody.TabIndex = 11;
            this.lblBody.Text = "&Body";
            // 
            // tbBody
            // 
            this.tbBody.Location = new System.Drawing.Point(170, 177);
            this.tbBody.Name = "tbBody";
            this.tbBody.Size = new System.Drawing.Size(260, 60);
            this.tbBody.TabIndex = 12;
            this.tbBody.Multiline = true;
            this.tbBody.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // cbZip
            // 
            this.cbZip.Location = new System.Drawing.Point(12, 244);
            this.cbZip.Name = "cbZip";
            this.cbZip.Size = new System.Drawing.Size(418, 20);
            this.cbZip.TabIndex = 13;
            this.cbZip.AutoSize = true;
            this.cbZip.Text = "&Zip attachments";
            this.cbZip.UseVisualStyleBackColor = true;
            // 
            // cbEnabled
            // 
            this.cbEnabled.Location = new System.Drawing.Point(12, 271);
            this.cbEnabled.Name = "cbEnabled";
            this.cbEnabled.Size = new System.Drawing.Size(418, 20);
            this.cbEnabled.TabIndex = 14;
            this.cbEnabled.AutoSize = true;
            this.cbEnabled.Text = "&Enabled";
            this.cbEnabled.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(286, 306);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 15;
            this.btnSave.Text = "&Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(367, 306);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 16;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // AutoAttachmentEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(460, 341);
            this.Controls.Add(this.lblFolder);
            this.Controls.Add(this.tbFolder);
            this.Controls.Add(this.lblFileMask);
            this.Controls.Add(this.tbFileMask);
            this.Controls.Add(this.cbIncludeSubDirectories);
            this.Controls.Add(this.lblFromAddr);
            this.Controls.Add(this.tbFromAddr);
            this.Controls.Add(this.lblRecipient);
            this.Controls.Add(this.tbRecipient);
            this.Controls.Add(this.lblSubject);
            this.Controls.Add(this.tbSubject);
            this.Controls.Add(this.lblBody);
            this.Controls.Add(this.tbBody);
            this.Controls.Add(this.cbZip);
            this.Controls.Add(this.cbEnabled);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AutoAttachmentEdit";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Auto Attachment";
            this.Load += new System.EventHandler(this.AutoAttachmentEdit_Load);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblFolder;
        private System.Windows.Forms.TextBox tbFolder;
        private System.Windows.Forms.Label lblFileMask;
        private System.Windows.Forms.TextBox tbFileMask;
        private System.Windows.Forms.CheckBox cbIncludeSubDirectories;
        private System.Windows.Forms.Label lblFromAddr;
        private System.Windows.Forms.TextBox tbFromAddr;
        private System.Windows.Forms.Label lblRecipient;
        private System.Windows.Forms.TextBox tbRecipient;
        private System.Windows.Forms.Label lblSubject;
        private System.Windows.Forms.TextBox tbSubject;
        private System.Windows.Forms.Label lblBody;
        private System.Windows.Forms.TextBox tbBody;
        private System.Windows.Forms.CheckBox cbZip;
        private System.Windows.Forms.CheckBox cbEnabled;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnCancel;
    }
}
