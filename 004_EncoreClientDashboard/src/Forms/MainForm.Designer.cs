namespace EncoreClientDashboard.Forms
{
    partial class MainForm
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
            this.components = new System.ComponentModel.Container();
            this.msMain = new System.Windows.Forms.MenuStrip();
            this.tsmiFile = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiExit = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiTools = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiIxmeren = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiMailboxRepository = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.pnlHome = new System.Windows.Forms.Panel();
            this.pnlHomeTop = new System.Windows.Forms.Panel();
            this.pbHomeTop = new System.Windows.Forms.PictureBox();
            this.lblHomeTop = new System.Windows.Forms.Label();
            this.btnHomeDataTransfer = new System.Windows.Forms.Button();
            this.btnHomeOutboundMessages = new System.Windows.Forms.Button();
            this.btnHomeSettings = new System.Windows.Forms.Button();
            this.btnHomeLaunchWebmail = new System.Windows.Forms.Button();
            this.btnHomeHelp = new System.Windows.Forms.Button();
            this.tIdle = new System.Windows.Forms.Timer(this.components);
            this.msMain.SuspendLayout();
            this.pnlMain.SuspendLayout();
            this.pnlHome.SuspendLayout();
            this.pnlHomeTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbHomeTop)).BeginInit();
            this.SuspendLayout();
            // 
            // msMain
            // 
            this.msMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiFile,
            this.tsmiTools});
            this.msMain.Location = new System.Drawing.Point(0, 0);
            this.msMain.Name = "msMain";
            this.msMain.Size = new System.Drawing.Size(1024, 24);
            this.msMain.TabIndex = 0;
            // 
            // tsmiFile
            // 
            this.tsmiFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiExit});
            this.tsmiFile.Name = "tsmiFile";
            this.tsmiFile.Text = "&File";
            // 
            // tsmiExit
            // 
            this.tsmiExit.Name = "tsmiExit";
            this.tsmiExit.Text = "E&xit";
            this.tsmiExit.Click += new System.EventHandler(this.tsmiExit_Click);
            // 
            // tsmiTools
            // 
            this.tsmiTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiSettings,
            this.tsmiIxmeren,
            this.tsmiMailboxRepository});
            this.tsmiTools.Name = "tsmiTools";
            this.tsmiTools.Text = "&Tools";
            // 
            // tsmiSettings
            // 
            this.tsmiSettings.Name = "tsmiSettings";
            this.tsmiSettings.Text = "&Settings...";
            this.tsmiSettings.Click += new System.EventHandler(this.tsmiSettings_Click);
            // 
            // tsmiIxmeren
            // 
            this.tsmiIxmeren.Name = "tsmiIxmeren";
            this.tsmiIxmeren.Text = "&Ixmeren Configuration...";
            this.tsmiIxmeren.Click += new System.EventHandler(this.tsmiIxmeren_Click);
            // 
            // tsmiMailboxRepository
            // 
            this.tsmiMailboxRepository.Name = "tsmiMailboxRepository";
            this.tsmiMailboxRepository.Text = "&Mailbox Repository...";
            this.tsmiMailboxRepository.Click += new System.EventHandler(this.tsmiMailboxRepository_Click);
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.pnlHome);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(0, 24);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(1024, 768);
            this.pnlMain.TabIndex = 1;
            // 
            // pnlHome
            // 
            this.pnlHome.Controls.Add(this.btnHomeDataTransfer);
            this.pnlHome.Controls.Add(this.btnHomeOutboundMessages);
            this.pnlHome.Controls.Add(this.btnHomeSettings);
            this.pnlHome.Controls.Add(this.btnHomeLaunchWebmail);
            this.pnlHome.Controls.Add(this.btnHomeHelp);
            this.pnlHome.Controls.Add(this.pnlHomeTop);
            this.pnlHome.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlHome.Location = new System.Drawing.Point(0, 0);
            this.pnlHome.Name = "pnlHome";
            this.pnlHome.Size = new System.Drawing.Size(1024, 768);
            this.pnlHome.TabIndex = 0;
            // 
            // pnlHomeTop
            // 
            this.pnlHomeTop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(101)))), ((int)(((byte)(161)))));
            this.pnlHomeTop.Controls.Add(this.lblHomeTop);
            this.pnlHomeTop.Controls.Add(this.pbHomeTop);
            this.pnlHomeTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlHomeTop.ForeColor = System.Drawing.Color.White;
            this.pnlHomeTop.Location = new System.Drawing.Point(0, 0);
            this.pnlHomeTop.Name = "pnlHomeTop";
            this.pnlHomeTop.Size = new System.Drawing.Size(1024, 80);
            this.pnlHomeTop.TabIndex = 0;
            // 
            // pbHomeTop
            // 
            this.pbHomeTop.BackgroundImage = global::EncoreClientDashboard.Properties.Resources.gtmailplus_blue_trans_small;
            this.pbHomeTop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pbHomeTop.Location = new System.Drawing.Point(0, 0);
            this.pbHomeTop.Name = "pbHomeTop";
            this.pbHomeTop.Size = new System.Drawing.Size(240, 80);
            this.pbHomeTop.TabIndex = 0;
            this.pbHomeTop.TabStop = false;
            // 
            // lblHomeTop
            // 
            this.lblHomeTop.AutoSize = true;
            this.lblHomeTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F);
            this.lblHomeTop.Location = new System.Drawing.Point(260, 28);
            this.lblHomeTop.Name = "lblHomeTop";
            this.lblHomeTop.TabIndex = 1;
            // 
            // btnHomeDataTransfer
            // 
            this.btnHomeDataTransfer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnHomeDataTransfer.Image = global::EncoreClientDashboard.Properties.Resources.satellite_dish_64;
            this.btnHomeDataTransfer.Location = new System.Drawing.Point(40, 140);
            this.btnHomeDataTransfer.Name = "btnHomeDataTransfer";
            this.btnHomeDataTransfer.Size = new System.Drawing.Size(170, 120);
            this.btnHomeDataTransfer.TabIndex = 1;
            this.btnHomeDataTransfer.Text = "Data Transfer";
            this.btnHomeDataTransfer.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnHomeDataTransfer.UseVisualStyleBackColor = true;
            this.btnHomeDataTransfer.Click += new System.EventHandler(this.btnHomeDataTransfer_Click);
            // 
            // btnHomeOutboundMessages
            // 
            this.btnHomeOutboundMessages.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnHomeOutboundMessages.Image = global::EncoreClientDashboard.Properties.Resources.mail_64;
            this.btnHomeOutboundMessages.Location = new System.Drawing.Point(230, 140);
            this.btnHomeOutboundMessages.Name = "btnHomeOutboundMessages";
            this.btnHomeOutboundMessages.Size = new System.Drawing.Size(170, 120);
            this.btnHomeOutboundMessages.TabIndex = 2;
            this.btnHomeOutboundMessages.Text = "Outbound Messages";
            this.btnHomeOutboundMessages.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnHomeOutboundMessages.UseVisualStyleBackColor = true;
            this.btnHomeOutboundMessages.Click += new System.EventHandler(this.btnHomeOutboundMessages_Click);
            // 
            // btnHomeSettings
            // 
            this.btnHomeSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnHomeSettings.Image = global::EncoreClientDashboard.Properties.Resources.window_gear_64;
            this.btnHomeSettings.Location = new System.Drawing.Point(420, 140);
            this.btnHomeSettings.Name = "btnHomeSettings";
            this.btnHomeSettings.Size = new System.Drawing.Size(170, 120);
            this.btnHomeSettings.TabIndex = 3;
            this.btnHomeSettings.Text = "Settings";
            this.btnHomeSettings.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnHomeSettings.UseVisualStyleBackColor = true;
            this.btnHomeSettings.Click += new System.EventHandler(this.btnHomeSettings_Click);
            // 
            // btnHomeLaunchWebmail
            // 
            this.btnHomeLaunchWebmail.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnHomeLaunchWebmail.Image = global::EncoreClientDashboard.Properties.Resources.mail_cloud_32;
            this.btnHomeLaunchWebmail.Location = new System.Drawing.Point(610, 140);
            this.btnHomeLaunchWebmail.Name = "btnHomeLaunchWebmail";
            this.btnHomeLaunchWebmail.Size = new System.Drawing.Size(170, 120);
            this.btnHomeLaunchWebmail.TabIndex = 4;
            this.btnHomeLaunchWebmail.Text = "Launch Webmail";
            this.btnHomeLaunchWebmail.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnHomeLaunchWebmail.UseVisualStyleBackColor = true;
            this.btnHomeLaunchWebmail.Click += new System.EventHandler(this.btnHomeLaunchWebmail_Click);
            // 
            // btnHomeHelp
            // 
            this.btnHomeHelp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnHomeHelp.Image = global::EncoreClientDashboard.Properties.Resources.unknown_32;
            this.btnHomeHelp.Location = new System.Drawing.Point(800, 140);
            this.btnHomeHelp.Name = "btnHomeHelp";
            this.btnHomeHelp.Size = new System.Drawing.Size(170, 120);
            this.btnHomeHelp.TabIndex = 5;
            this.btnHomeHelp.Text = "Help";
            this.btnHomeHelp.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnHomeHelp.UseVisualStyleBackColor = true;
            this.btnHomeHelp.Click += new System.EventHandler(this.btnHomeHelp_Click);
            // 
            // tIdle
            // 
            this.tIdle.Interval = 10000;
            this.tIdle.Tick += new System.EventHandler(this.tIdle_Tick);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1024, 792);
            this.Controls.Add(this.pnlMain);
            this.Controls.Add(this.msMain);
            this.MainMenuStrip = this.msMain;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Dashboard";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.msMain.ResumeLayout(false);
            this.msMain.PerformLayout();
            this.pnlMain.ResumeLayout(false);
            this.pnlHome.ResumeLayout(false);
            this.pnlHomeTop.ResumeLayout(false);
            this.pnlHomeTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbHomeTop)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.MenuStrip msMain;
        private System.Windows.Forms.ToolStripMenuItem tsmiFile;
        private System.Windows.Forms.ToolStripMenuItem tsmiExit;
        private System.Windows.Forms.ToolStripMenuItem tsmiTools;
        private System.Windows.Forms.ToolStripMenuItem tsmiSettings;
        private System.Windows.Forms.ToolStripMenuItem tsmiIxmeren;
        private System.Windows.Forms.ToolStripMenuItem tsmiMailboxRepository;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Panel pnlHome;
        private System.Windows.Forms.Panel pnlHomeTop;
        private System.Windows.Forms.PictureBox pbHomeTop;
        private System.Windows.Forms.Label lblHomeTop;
        private System.Windows.Forms.Button btnHomeDataTransfer;
        private System.Windows.Forms.Button btnHomeOutboundMessages;
        private System.Windows.Forms.Button btnHomeSettings;
        private System.Windows.Forms.Button btnHomeLaunchWebmail;
        private System.Windows.Forms.Button btnHomeHelp;
        private System.Windows.Forms.Timer tIdle;
    }
}
