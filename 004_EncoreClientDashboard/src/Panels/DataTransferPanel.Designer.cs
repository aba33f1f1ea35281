namespace EncoreClientDashboard.Panels
{
    partial class DataTransferPanel
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && m_bEventsCreated)
            {
                m_ifCommsDAO.OnConnectionsUpdateEvent -= m_ifCommsDAO_OnConnectionsUpdateEvent;
                m_ifMailbagDAO.OnMailbagEvent -= m_ifMailbagDAO_OnMailbagEvent;
                m_ifMailSettingsDAO.OnSettingsUpdated -= m_ifMailSettingsDAO_OnSettingsUpdated;
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.btnMessagePreview = new System.Windows.Forms.Button();
            this.btnCollectAll = new System.Windows.Forms.Button();
            this.cmbMailbags = new System.Windows.Forms.ComboBox();
            this.cmbConnections = new System.Windows.Forms.ComboBox();
            this.lblConnection = new System.Windows.Forms.Label();
            this.lblMailbag = new System.Windows.Forms.Label();
            this.cbAutoCollect = new System.Windows.Forms.CheckBox();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnLaunchWebmail = new System.Windows.Forms.Button();
            this.btnHome = new System.Windows.Forms.Button();
            this.btnOutboundMessages = new System.Windows.Forms.Button();
            this.btnSettings = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.lblTop = new System.Windows.Forms.Label();
            this.pbTop = new System.Windows.Forms.PictureBox();
            this.btnDataTransfer = new System.Windows.Forms.Button();
            this.lblDataTransferDisabled = new System.Windows.Forms.Label();
            this.pnlDataTransferControls = new System.Windows.Forms.Panel();
            this.lblMailboxLockedWarning = new System.Windows.Forms.Label();
            this.pnlTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbTop)).BeginInit();
            this.pnlDataTransferControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.btnDataTransfer);
            this.pnlTop.Controls.Add(this.btnLaunchWebmail);
            this.pnlTop.Controls.Add(this.btnHome);
            this.pnlTop.Controls.Add(this.btnOutboundMessages);
            this.pnlTop.Controls.Add(this.btnSettings);
            this.pnlTop.Controls.Add(this.btnHelp);
            this.pnlTop.Controls.Add(this.lblTop);
            this.pnlTop.Controls.Add(this.pbTop);
            this.pnlTop.Size = new System.Drawing.Size(800, 80);
            // 
            // epErrors
            // 
            this.epErrors.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            // 
            // btnMessagePreview
            // 
            this.btnMessagePreview.BackColor = System.Drawing.Color.FromArgb(71, 101, 161);
            this.btnMessagePreview.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(71, 101, 161);
            this.btnMessagePreview.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(0, 174, 201);
            this.btnMessagePreview.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(0, 174, 201);
            this.btnMessagePreview.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMessagePreview.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnMessagePreview.ForeColor = System.Drawing.Color.White;
            this.btnMessagePreview.Image = global::EncoreClientDashboard.Properties.Resources.server_mail_64;
            this.btnMessagePreview.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnMessagePreview.Location = new System.Drawing.Point(506, 174);
            this.btnMessagePreview.Name = "btnMessagePreview";
            this.btnMessagePreview.Size = new System.Drawing.Size(120, 120);
            this.btnMessagePreview.TabIndex = 7;
            this.btnMessagePreview.Text = "Message Preview Connection";
            this.btnMessagePreview.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnMessagePreview.UseVisualStyleBackColor = false;
            this.btnMessagePreview.Click += new System.EventHandler(this.btnMessagePreview_Click);
            // 
            // btnCollectAll
            // 
            this.btnCollectAll.BackColor = System.Drawing.Color.FromArgb(71, 101, 161);
            this.btnCollectAll.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(71, 101, 161);
            this.btnCollectAll.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(0, 174, 201);
            this.btnCollectAll.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(0, 174, 201);
            this.btnCollectAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCollectAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCollectAll.ForeColor = System.Drawing.Color.White;
            this.btnCollectAll.Image = global::EncoreClientDashboard.Properties.Resources.server_mail_download_64;
            this.btnCollectAll.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnCollectAll.Location = new System.Drawing.Point(646, 174);
            this.btnCollectAll.Name = "btnCollectAll";
            this.btnCollectAll.Size = new System.Drawing.Size(120, 120);
            this.btnCollectAll.TabIndex = 8;
            this.btnCollectAll.Text = "Collect All Connection";
            this.btnCollectAll.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnCollectAll.UseVisualStyleBackColor = false;
            this.btnCollectAll.Click += new System.EventHandler(this.btnCollectAll_Click);
            // 
            // cmbMailbags
            // 
            this.cmbMailbags.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMailbags.FormattingEnabled = true;
            this.cmbMailbags.Location = new System.Drawing.Point(22, 239);
            this.cmbMailbags.Name = "cmbMailbags";
            this.cmbMailbags.Size = new System.Drawing.Size(370, 21);
            this.cmbMailbags.TabIndex = 5;
            this.cmbMailbags.SelectedIndexChanged += new System.EventHandler(this.cmbMailbags_SelectedIndexChanged);
            // 
            // cmbConnections
            // 
            this.cmbConnections.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbConnections.FormattingEnabled = true;
            this.cmbConnections.Location = new System.Drawing.Point(22, 190);
            this.cmbConnections.Name = "cmbConnections";
            this.cmbConnections.Size = new System.Drawing.Size(370, 21);
            this.cmbConnections.TabIndex = 2;
            this.cmbConnections.SelectedIndexChanged += new System.EventHandler(this.cmbConnections_SelectedIndexChanged);
            // 
            // lblConnection
            // 
            this.lblConnection.AutoSize = true;
            this.lblConnection.Location = new System.Drawing.Point(26, 174);
            this.lblConnection.Name = "lblConnection";
            this.lblConnection.Size = new System.Drawing.Size(61, 13);
            this.lblConnection.TabIndex = 1;
            this.lblConnection.Text = "Connection";
            // 
            // lblMailbag
            // 
            this.lblMailbag.AutoSize = true;
            this.lblMailbag.Location = new System.Drawing.Point(26, 223);
            this.lblMailbag.Name = "lblMailbag";
            this.lblMailbag.Size = new System.Drawing.Size(44, 13);
            this.lblMailbag.TabIndex = 4;
            this.lblMailbag.Text = "Mailbag";
            // 
            // cbAutoCollect
            // 
            this.cbAutoCollect.AutoSize = true;
            this.cbAutoCollect.Location = new System.Drawing.Point(28, 264);
            this.cbAutoCollect.Name = "cbAutoCollect";
            this.cbAutoCollect.Size = new System.Drawing.Size(200, 17);
            this.cbAutoCollect.TabIndex = 6;
            this.cbAutoCollect.Text = "&Auto Collect (Message Preview Only)";
            this.cbAutoCollect.UseVisualStyleBackColor = true;
            this.cbAutoCollect.CheckedChanged += new System.EventHandler(this.cbAutoCollect_CheckedChanged);
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(410, 188);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 23);
            this.btnAdd.TabIndex = 3;
            this.btnAdd.Text = "Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnLaunchWebmail
            // 
            this.btnLaunchWebmail.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnLaunchWebmail.BackColor = System.Drawing.Color.Transparent;
            this.btnLaunchWebmail.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(71, 101, 161);
            this.btnLaunchWebmail.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(0, 174, 201);
            this.btnLaunchWebmail.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(0, 174, 201);
            this.btnLaunchWebmail.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLaunchWebmail.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnLaunchWebmail.Image = global::EncoreClientDashboard.Properties.Resources.mail_cloud_32;
            this.btnLaunchWebmail.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnLaunchWebmail.Location = new System.Drawing.Point(403, 3);
            this.btnLaunchWebmail.Name = "btnLaunchWebmail";
            this.btnLaunchWebmail.Size = new System.Drawing.Size(74, 74);
            this.btnLaunchWebmail.TabIndex = 2;
            this.btnLaunchWebmail.Text = "Launch Webmail";
            this.btnLaunchWebmail.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnLaunchWebmail.UseVisualStyleBackColor = false;
            this.btnLaunchWebmail.Click += new System.EventHandler(this.btnLaunchWebmail_Click);
            // 
            // btnHome
            // 
            this.btnHome.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnHome.BackColor = System.Drawing.Color.Transparent;
            this.btnHome.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(71, 101, 161);
            this.btnHome.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(0, 174, 201);
            this.btnHome.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(0, 174, 201);
            this.btnHome.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnHome.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnHome.Image = global::EncoreClientDashboard.Properties.Resources.home_32;
            this.btnHome.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnHome.Location = new System.Drawing.Point(323, 3);
            this.btnHome.Name = "btnHome";
            this.btnHome.Size = new System.Drawing.Size(74, 74);
            this.btnHome.TabIndex = 1;
            this.btnHome.Text = "Home";
            this.btnHome.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnHome.UseVisualStyleBackColor = false;
            this.btnHome.Click += new System.EventHandler(this.btnHome_Click);
            // 
            // btnOutboundMessages
            // 
            this.btnOutboundMessages.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnOutboundMessages.BackColor = System.Drawing.Color.Transparent;
            this.btnOutboundMessages.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(71, 101, 161);
            this.btnOutboundMessages.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(0, 174, 201);
            this.btnOutboundMessages.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(0, 174, 201);
            this.btnOutboundMessages.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOutboundMessages.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOutboundMessages.Image = global::EncoreClientDashboard.Properties.Resources.mail_32;
            this.btnOutboundMessages.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnOutboundMessages.Location = new System.Drawing.Point(483, 3);
            this.btnOutboundMessages.Name = "btnOutboundMessages";
            this.btnOutboundMessages.Size = new System.Drawing.Size(74, 74);
            this.btnOutboundMessages.TabIndex = 3;
            this.btnOutboundMessages.Text = "Outbound Messages";
            this.btnOutboundMessages.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnOutboundMessages.UseVisualStyleBackColor = false;
            this.btnOutboundMessages.Click += new System.EventHandler(this.btnOutboundMessages_Click);
            // 
            // btnSettings
            // 
            this.btnSettings.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnSettings.BackColor = System.Drawing.Color.Transparent;
            this.btnSettings.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(71, 101, 161);
            this.btnSettings.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(0, 174, 201);
            this.btnSettings.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(0, 174, 201);
            this.btnSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSettings.Image = global::EncoreClientDashboard.Properties.Resources.window_gear_32;
            this.btnSettings.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnSettings.Location = new System.Drawing.Point(643, 3);
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.Size = new System.Drawing.Size(74, 74);
            this.btnSettings.TabIndex = 5;
            this.btnSettings.Text = "Settings";
            this.btnSettings.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnSettings.UseVisualStyleBackColor = false;
            this.btnSettings.Click += new System.EventHandler(this.btnSettings_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnHelp.BackColor = System.Drawing.Color.Transparent;
            this.btnHelp.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(71, 101, 161);
            this.btnHelp.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(0, 174, 201);
            this.btnHelp.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(0, 174, 201);
            this.btnHelp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnHelp.Image = global::EncoreClientDashboard.Properties.Resources.unknown_32;
            this.btnHelp.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnHelp.Location = new System.Drawing.Point(723, 3);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(74, 74);
            this.btnHelp.TabIndex = 6;
            this.btnHelp.Text = "Help";
            this.btnHelp.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnHelp.UseVisualStyleBackColor = false;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // lblTop
            // 
            this.lblTop.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.lblTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTop.Location = new System.Drawing.Point(73, 3);
            this.lblTop.Name = "lblTop";
            this.lblTop.Size = new System.Drawing.Size(164, 74);
            this.lblTop.TabIndex = 0;
            this.lblTop.Text = "Data Transfer";
            this.lblTop.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pbTop
            // 
            this.pbTop.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.pbTop.BackgroundImage = global::EncoreClientDashboard.Properties.Resources.satellite_dish_64;
            this.pbTop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pbTop.Location = new System.Drawing.Point(3, 3);
            this.pbTop.Name = "pbTop";
            this.pbTop.Size = new System.Drawing.Size(64, 74);
            this.pbTop.TabIndex = 7;
            this.pbTop.TabStop = false;
            // 
            // btnDataTransfer
            // 
            this.btnDataTransfer.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnDataTransfer.BackColor = System.Drawing.Color.FromArgb(0, 174, 201);
            this.btnDataTransfer.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(0, 174, 201);
            this.btnDataTransfer.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(0, 174, 201);
            this.btnDataTransfer.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(0, 174, 201);
            this.btnDataTransfer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDataTransfer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnDataTransfer.Image = global::EncoreClientDashboard.Properties.Resources.satellite_dish_32;
            this.btnDataTransfer.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnDataTransfer.Location = new System.Drawing.Point(563, 3);
            this.btnDataTransfer.Name = "btnDataTransfer";
            this.btnDataTransfer.Size = new System.Drawing.Size(74, 74);
            this.btnDataTransfer.TabIndex = 4;
            this.btnDataTransfer.Text = "Data Transfer";
            this.btnDataTransfer.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnDataTransfer.UseVisualStyleBackColor = false;
            // 
            // lblDataTransferDisabled
            // 
            this.lblDataTransferDisabled.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblDataTransferDisabled.Font = new System.Drawing.Font("Microsoft Sans Serif", 24F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDataTransferDisabled.Location = new System.Drawing.Point(0, 0);
            this.lblDataTransferDisabled.Name = "lblDataTransferDisabled";
            this.lblDataTransferDisabled.Size = new System.Drawing.Size(800, 600);
            this.lblDataTransferDisabled.TabIndex = 9;
            this.lblDataTransferDisabled.Text = "Data Transfer is disabled, all Data Transfer is now performed by GTIxmeren.";
            this.lblDataTransferDisabled.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlDataTransferControls
            // 
            this.pnlDataTransferControls.Controls.Add(this.lblMailboxLockedWarning);
            this.pnlDataTransferControls.Controls.Add(this.btnCollectAll);
            this.pnlDataTransferControls.Controls.Add(this.cbAutoCollect);
            this.pnlDataTransferControls.Controls.Add(this.btnMessagePreview);
            this.pnlDataTransferControls.Controls.Add(this.btnAdd);
            this.pnlDataTransferControls.Controls.Add(this.cmbMailbags);
            this.pnlDataTransferControls.Controls.Add(this.lblMailbag);
            this.pnlDataTransferControls.Controls.Add(this.lblConnection);
            this.pnlDataTransferControls.Controls.Add(this.cmbConnections);
            this.pnlDataTransferControls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDataTransferControls.Location = new System.Drawing.Point(0, 0);
            this.pnlDataTransferControls.Name = "pnlDataTransferControls";
            this.pnlDataTransferControls.Size = new System.Drawing.Size(800, 600);
            this.pnlDataTransferControls.TabIndex = 10;
            // 
            // lblMailboxLockedWarning
            // 
            this.lblMailboxLockedWarning.AutoSize = true;
            this.lblMailboxLockedWarning.ForeColor = System.Drawing.Color.Red;
            this.lblMailboxLockedWarning.Location = new System.Drawing.Point(503, 297);
            this.lblMailboxLockedWarning.Name = "lblMailboxLockedWarning";
            this.lblMailboxLockedWarning.Size = new System.Drawing.Size(265, 13);
            this.lblMailboxLockedWarning.TabIndex = 9;
            this.lblMailboxLockedWarning.Text = "! Connection cannot be made whilst mailbox is locked !";
            this.lblMailboxLockedWarning.Visible = false;
            // 
            // DataTransferPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlDataTransferControls);
            this.Controls.Add(this.lblDataTransferDisabled);
            this.Name = "DataTransferPanel";
            this.Size = new System.Drawing.Size(800, 600);
            this.Load += new System.EventHandler(this.DataTransferPanel_Load);
            this.VisibleChanged += new System.EventHandler(this.DataTransferPanel_VisibleChanged);
            this.Controls.SetChildIndex(this.lblDataTransferDisabled, 0);
            this.Controls.SetChildIndex(this.pnlDataTransferControls, 0);
            this.Controls.SetChildIndex(this.pnlTop, 0);
            this.pnlTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbTop)).EndInit();
            this.pnlDataTransferControls.ResumeLayout(false);
            this.pnlDataTransferControls.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnMessagePreview;
        private System.Windows.Forms.Button btnCollectAll;
        private System.Windows.Forms.ComboBox cmbMailbags;
        private System.Windows.Forms.ComboBox cmbConnections;
        private System.Windows.Forms.Label lblConnection;
        private System.Windows.Forms.Label lblMailbag;
        private System.Windows.Forms.CheckBox cbAutoCollect;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnLaunchWebmail;
        private System.Windows.Forms.Button btnHome;
        private System.Windows.Forms.Button btnOutboundMessages;
        private System.Windows.Forms.Button btnSettings;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Label lblTop;
        private System.Windows.Forms.PictureBox pbTop;
        private System.Windows.Forms.Button btnDataTransfer;
        private System.Windows.Forms.Label lblDataTransferDisabled;
        private System.Windows.Forms.Panel pnlDataTransferControls;
        private System.Windows.Forms.Label lblMailboxLockedWarning;
    }
}
