namespace MailboxRepositoryExplorer
{
    partial class Main
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewGroup listViewGroup2 = new System.Windows.Forms.ListViewGroup("Orphaned", System.Windows.Forms.HorizontalAlignment.Center);
            System.Windows.Forms.ListViewGroup listViewGroup3 = new System.Windows.Forms.ListViewGroup("Missing", System.Windows.Forms.HorizontalAlignment.Center);
            System.Windows.Forms.ListViewGroup listViewGroup4 = new System.Windows.Forms.ListViewGroup("OK", System.Windows.Forms.HorizontalAlignment.Center);
            this.tvFolders = new System.Windows.Forms.TreeView();
            this.cmsFolder = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiEncrypt = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDecrypt = new System.Windows.Forms.ToolStripMenuItem();
            this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.lblFolders = new System.Windows.Forms.Label();
            this.lblMailMessageStore = new System.Windows.Forms.Label();
            this.pnlMailMessageStore = new System.Windows.Forms.Panel();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.btnRemoveAllMissing = new System.Windows.Forms.Button();
            this.tbMissing = new System.Windows.Forms.TextBox();
            this.lblMissing = new System.Windows.Forms.Label();
            this.btnAddAllOrphaned = new System.Windows.Forms.Button();
            this.btnRemoveAllOrphaned = new System.Windows.Forms.Button();
            this.tbOrphaned = new System.Windows.Forms.TextBox();
            this.lblOrphaned = new System.Windows.Forms.Label();
            this.tbEntries = new System.Windows.Forms.TextBox();
            this.lblEntries = new System.Windows.Forms.Label();
            this.tbStatus = new System.Windows.Forms.TextBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.btnRebuild = new System.Windows.Forms.Button();
            this.lvEmails = new System.Windows.Forms.ListView();
            this.chFile = new System.Windows.Forms.ColumnHeader();
            this.cmsEmails = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiAddOrphaned = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiRemoveOrphaned = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiRemoveMissing = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlClientMail = new System.Windows.Forms.Panel();
            this.btnStopMail4Crew = new System.Windows.Forms.Button();
            this.btnStartMail4Crew = new System.Windows.Forms.Button();
            this.lblMail4CrewStatus = new System.Windows.Forms.Label();
            this.btnStopClientMail = new System.Windows.Forms.Button();
            this.lblClientMailStatus = new System.Windows.Forms.Label();
            this.btnStartClientMail = new System.Windows.Forms.Button();
            this.lblMail4Crew = new System.Windows.Forms.Label();
            this.lblClientMail = new System.Windows.Forms.Label();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.btnReset = new System.Windows.Forms.Button();
            this.pbCountdown = new System.Windows.Forms.ProgressBar();
            this.cmbSoftware = new System.Windows.Forms.ComboBox();
            this.scClientMail = new System.ServiceProcess.ServiceController();
            this.tRefresh = new System.Windows.Forms.Timer(this.components);
            this.tcMain = new System.Windows.Forms.TabControl();
            this.tpMain = new System.Windows.Forms.TabPage();
            this.tpLog = new System.Windows.Forms.TabPage();
            this.lbLog = new System.Windows.Forms.ListBox();
            this.fbdRepository = new System.Windows.Forms.FolderBrowserDialog();
            this.scMail4Crew = new System.ServiceProcess.ServiceController();
            this.cmsFolder.SuspendLayout();
            this.tlpMain.SuspendLayout();
            this.pnlMailMessageStore.SuspendLayout();
            this.cmsEmails.SuspendLayout();
            this.pnlClientMail.SuspendLayout();
            this.pnlTop.SuspendLayout();
            this.tcMain.SuspendLayout();
            this.tpMain.SuspendLayout();
            this.tpLog.SuspendLayout();
            this.SuspendLayout();
            // 
            // tvFolders
            // 
            this.tvFolders.ContextMenuStrip = this.cmsFolder;
            this.tvFolders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvFolders.HideSelection = false;
            this.tvFolders.Location = new System.Drawing.Point(3, 103);
            this.tvFolders.Name = "tvFolders";
            this.tlpMain.SetRowSpan(this.tvFolders, 2);
            this.tvFolders.Size = new System.Drawing.Size(194, 424);
            this.tvFolders.TabIndex = 2;
            this.tvFolders.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvFolders_AfterSelect);
            this.tvFolders.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvFolders_NodeMouseClick);
            // 
            // cmsFolder
            // 
            this.cmsFolder.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiEncrypt,
            this.tsmiDecrypt});
            this.cmsFolder.Name = "contextMenuStrip1";
            this.cmsFolder.Size = new System.Drawing.Size(152, 48);
            this.cmsFolder.Opening += new System.ComponentModel.CancelEventHandler(this.cmsFolder_Opening);
            // 
            // tsmiEncrypt
            // 
            this.tsmiEncrypt.Name = "tsmiEncrypt";
            this.tsmiEncrypt.Size = new System.Drawing.Size(151, 22);
            this.tsmiEncrypt.Text = "Encrypt Folder";
            this.tsmiEncrypt.Click += new System.EventHandler(this.tsmiEncrypt_Click);
            // 
            // tsmiDecrypt
            // 
            this.tsmiDecrypt.Name = "tsmiDecrypt";
            this.tsmiDecrypt.Size = new System.Drawing.Size(151, 22);
            this.tsmiDecrypt.Text = "Decrypt Folder";
            this.tsmiDecrypt.Click += new System.EventHandler(this.tsmiDecrypt_Click);
            // 
            // tlpMain
            // 
            this.tlpMain.ColumnCount = 2;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.Controls.Add(this.lblFolders, 0, 2);
            this.tlpMain.Controls.Add(this.lblMailMessageStore, 1, 2);
            this.tlpMain.Controls.Add(this.pnlMailMessageStore, 1, 3);
            this.tlpMain.Controls.Add(this.lvEmails, 1, 4);
            this.tlpMain.Controls.Add(this.tvFolders, 0, 3);
            this.tlpMain.Controls.Add(this.pnlClientMail, 0, 1);
            this.tlpMain.Controls.Add(this.pnlTop, 0, 0);
            this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMain.Location = new System.Drawing.Point(3, 3);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 5;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 130F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpMain.Size = new System.Drawing.Size(770, 530);
            this.tlpMain.TabIndex = 3;
            // 
            // lblFolders
            // 
            this.lblFolders.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.lblFolders.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblFolders.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFolders.Location = new System.Drawing.Point(3, 80);
            this.lblFolders.Name = "lblFolders";
            this.lblFolders.Size = new System.Drawing.Size(194, 20);
            this.lblFolders.TabIndex = 5;
            this.lblFolders.Text = "Folders";
            // 
            // lblMailMessageStore
            // 
            this.lblMailMessageStore.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.lblMailMessageStore.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblMailMessageStore.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMailMessageStore.Location = new System.Drawing.Point(203, 80);
            this.lblMailMessageStore.Name = "lblMailMessageStore";
            this.lblMailMessageStore.Size = new System.Drawing.Size(564, 20);
            this.lblMailMessageStore.TabIndex = 4;
            this.lblMailMessageStore.Text = "MailMessageStore.db";
            // 
            // pnlMailMessageStore
            // 
            this.pnlMailMessageStore.Controls.Add(this.btnRefresh);
            this.pnlMailMessageStore.Controls.Add(this.btnRemoveAllMissing);
            this.pnlMailMessageStore.Controls.Add(this.tbMissing);
            this.pnlMailMessageStore.Controls.Add(this.lblMissing);
            this.pnlMailMessageStore.Controls.Add(this.btnAddAllOrphaned);
            this.pnlMailMessageStore.Controls.Add(this.btnRemoveAllOrphaned);
            this.pnlMailMessageStore.Controls.Add(this.tbOrphaned);
            this.pnlMailMessageStore.Controls.Add(this.lblOrphaned);
            this.pnlMailMessageStore.Controls.Add(this.tbEntries);
            this.pnlMailMessageStore.Controls.Add(this.lblEntries);
            this.pnlMailMessageStore.Controls.Add(this.tbStatus);
            this.pnlMailMessageStore.Controls.Add(this.lblStatus);
            this.pnlMailMessageStore.Controls.Add(this.btnRebuild);
            this.pnlMailMessageStore.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMailMessageStore.Location = new System.Drawing.Point(203, 103);
            this.pnlMailMessageStore.Name = "pnlMailMessageStore";
            this.pnlMailMessageStore.Size = new System.Drawing.Size(564, 124);
            this.pnlMailMessageStore.TabIndex = 0;
            // 
            // btnRefresh
            // 
            this.btnRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRefresh.Location = new System.Drawing.Point(486, 10);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(75, 23);
            this.btnRefresh.TabIndex = 12;
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // btnRemoveAllMissing
            // 
            this.btnRemoveAllMissing.Enabled = false;
            this.btnRemoveAllMissing.Location = new System.Drawing.Point(199, 65);
            this.btnRemoveAllMissing.Name = "btnRemoveAllMissing";
            this.btnRemoveAllMissing.Size = new System.Drawing.Size(75, 23);
            this.btnRemoveAllMissing.TabIndex = 7;
            this.btnRemoveAllMissing.Text = "Remove All";
            this.btnRemoveAllMissing.UseVisualStyleBackColor = true;
            this.btnRemoveAllMissing.Click += new System.EventHandler(this.btnRemoveAllMissing_Click);
            // 
            // tbMissing
            // 
            this.tbMissing.Location = new System.Drawing.Point(93, 67);
            this.tbMissing.Name = "tbMissing";
            this.tbMissing.ReadOnly = true;
            this.tbMissing.Size = new System.Drawing.Size(100, 20);
            this.tbMissing.TabIndex = 6;
            // 
            // lblMissing
            // 
            this.lblMissing.AutoSize = true;
            this.lblMissing.Location = new System.Drawing.Point(16, 70);
            this.lblMissing.Name = "lblMissing";
            this.lblMissing.Size = new System.Drawing.Size(45, 13);
            this.lblMissing.TabIndex = 5;
            this.lblMissing.Text = "Missing:";
            // 
            // btnAddAllOrphaned
            // 
            this.btnAddAllOrphaned.Enabled = false;
            this.btnAddAllOrphaned.Location = new System.Drawing.Point(199, 93);
            this.btnAddAllOrphaned.Name = "btnAddAllOrphaned";
            this.btnAddAllOrphaned.Size = new System.Drawing.Size(75, 23);
            this.btnAddAllOrphaned.TabIndex = 10;
            this.btnAddAllOrphaned.Text = "Add All";
            this.btnAddAllOrphaned.UseVisualStyleBackColor = true;
            this.btnAddAllOrphaned.Click += new System.EventHandler(this.btnAddAllOrphaned_Click);
            // 
            // btnRemoveAllOrphaned
            // 
            this.btnRemoveAllOrphaned.Enabled = false;
            this.btnRemoveAllOrphaned.Location = new System.Drawing.Point(280, 93);
            this.btnRemoveAllOrphaned.Name = "btnRemoveAllOrphaned";
            this.btnRemoveAllOrphaned.Size = new System.Drawing.Size(75, 23);
            this.btnRemoveAllOrphaned.TabIndex = 11;
            this.btnRemoveAllOrphaned.Text = "Remove All";
            this.btnRemoveAllOrphaned.UseVisualStyleBackColor = true;
            this.btnRemoveAllOrphaned.Click += new System.EventHandler(this.btnRemoveAllOrphaned_Click);
            // 
            // tbOrphaned
            // 
            this.tbOrphaned.Location = new System.Drawing.Point(93, 95);
            this.tbOrphaned.Name = "tbOrphaned";
            this.tbOrphaned.ReadOnly = true;
            this.tbOrphaned.Size = new System.Drawing.Size(100, 20);
            this.tbOrphaned.TabIndex = 9;
            // 
            // lblOrphaned
            // 
            this.lblOrphaned.AutoSize = true;
            this.lblOrphaned.Location = new System.Drawing.Point(4, 99);
            this.lblOrphaned.Name = "lblOrphaned";
            this.lblOrphaned.Size = new System.Drawing.Size(57, 13);
            this.lblOrphaned.TabIndex = 8;
            this.lblOrphaned.Text = "Orphaned:";
            // 
            // tbEntries
            // 
            this.tbEntries.Location = new System.Drawing.Point(93, 38);
            this.tbEntries.Name = "tbEntries";
            this.tbEntries.ReadOnly = true;
            this.tbEntries.Size = new System.Drawing.Size(100, 20);
            this.tbEntries.TabIndex = 3;
            // 
            // lblEntries
            // 
            this.lblEntries.AutoSize = true;
            this.lblEntries.Location = new System.Drawing.Point(19, 41);
            this.lblEntries.Name = "lblEntries";
            this.lblEntries.Size = new System.Drawing.Size(42, 13);
            this.lblEntries.TabIndex = 2;
            this.lblEntries.Text = "Entries:";
            // 
            // tbStatus
            // 
            this.tbStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbStatus.Location = new System.Drawing.Point(93, 12);
            this.tbStatus.Name = "tbStatus";
            this.tbStatus.ReadOnly = true;
            this.tbStatus.Size = new System.Drawing.Size(387, 20);
            this.tbStatus.TabIndex = 1;
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(21, 15);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(40, 13);
            this.lblStatus.TabIndex = 0;
            this.lblStatus.Text = "Status:";
            // 
            // btnRebuild
            // 
            this.btnRebuild.Enabled = false;
            this.btnRebuild.Location = new System.Drawing.Point(199, 36);
            this.btnRebuild.Name = "btnRebuild";
            this.btnRebuild.Size = new System.Drawing.Size(75, 23);
            this.btnRebuild.TabIndex = 4;
            this.btnRebuild.Text = "Rebuild";
            this.btnRebuild.UseVisualStyleBackColor = true;
            this.btnRebuild.Click += new System.EventHandler(this.btnRebuild_Click);
            // 
            // lvEmails
            // 
            this.lvEmails.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chFile});
            this.lvEmails.ContextMenuStrip = this.cmsEmails;
            this.lvEmails.Dock = System.Windows.Forms.DockStyle.Fill;
            listViewGroup2.Header = "Orphaned";
            listViewGroup2.HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            listViewGroup2.Name = "lvgOrphaned";
            listViewGroup3.Header = "Missing";
            listViewGroup3.HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            listViewGroup3.Name = "lvgMissing";
            listViewGroup4.Header = "OK";
            listViewGroup4.HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            listViewGroup4.Name = "lvgOK";
            this.lvEmails.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            listViewGroup2,
            listViewGroup3,
            listViewGroup4});
            this.lvEmails.Location = new System.Drawing.Point(203, 233);
            this.lvEmails.Name = "lvEmails";
            this.lvEmails.Size = new System.Drawing.Size(564, 294);
            this.lvEmails.TabIndex = 1;
            this.lvEmails.UseCompatibleStateImageBehavior = false;
            this.lvEmails.View = System.Windows.Forms.View.Details;
            this.lvEmails.SelectedIndexChanged += new System.EventHandler(this.lvEmails_SelectedIndexChanged);
            // 
            // chFile
            // 
            this.chFile.Text = "File";
            this.chFile.Width = 334;
            // 
            // cmsEmails
            // 
            this.cmsEmails.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiAddOrphaned,
            this.tsmiRemoveOrphaned,
            this.tsmiRemoveMissing});
            this.cmsEmails.Name = "contextMenuStrip1";
            this.cmsEmails.Size = new System.Drawing.Size(174, 70);
            this.cmsEmails.Opening += new System.ComponentModel.CancelEventHandler(this.cmsEmails_Opening);
            // 
            // tsmiAddOrphaned
            // 
            this.tsmiAddOrphaned.Name = "tsmiAddOrphaned";
            this.tsmiAddOrphaned.Size = new System.Drawing.Size(173, 22);
            this.tsmiAddOrphaned.Text = "Add Orphaned";
            this.tsmiAddOrphaned.Click += new System.EventHandler(this.tsmiAddOrphaned_Click);
            // 
            // tsmiRemoveOrphaned
            // 
            this.tsmiRemoveOrphaned.Name = "tsmiRemoveOrphaned";
            this.tsmiRemoveOrphaned.Size = new System.Drawing.Size(173, 22);
            this.tsmiRemoveOrphaned.Text = "Remove Orphaned";
            this.tsmiRemoveOrphaned.Click += new System.EventHandler(this.tsmiRemoveOrphaned_Click);
            // 
            // tsmiRemoveMissing
            // 
            this.tsmiRemoveMissing.Name = "tsmiRemoveMissing";
            this.tsmiRemoveMissing.Size = new System.Drawing.Size(173, 22);
            this.tsmiRemoveMissing.Text = "Remove Missing";
            this.tsmiRemoveMissing.Click += new System.EventHandler(this.tsmiRemoveMissing_Click);
            // 
            // pnlClientMail
            // 
            this.tlpMain.SetColumnSpan(this.pnlClientMail, 2);
            this.pnlClientMail.Controls.Add(this.btnStopMail4Crew);
            this.pnlClientMail.Controls.Add(this.btnStartMail4Crew);
            this.pnlClientMail.Controls.Add(this.lblMail4CrewStatus);
            this.pnlClientMail.Controls.Add(this.btnStopClientMail);
            this.pnlClientMail.Controls.Add(this.lblClientMailStatus);
            this.pnlClientMail.Controls.Add(this.btnStartClientMail);
            this.pnlClientMail.Controls.Add(this.lblMail4Crew);
            this.pnlClientMail.Controls.Add(this.lblClientMail);
            this.pnlClientMail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlClientMail.Location = new System.Drawing.Point(3, 43);
            this.pnlClientMail.Name = "pnlClientMail";
            this.pnlClientMail.Size = new System.Drawing.Size(764, 34);
            this.pnlClientMail.TabIndex = 3;
            // 
            // btnStopMail4Crew
            // 
            this.btnStopMail4Crew.Location = new System.Drawing.Point(686, 6);
            this.btnStopMail4Crew.Name = "btnStopMail4Crew";
            this.btnStopMail4Crew.Size = new System.Drawing.Size(75, 23);
            this.btnStopMail4Crew.TabIndex = 10;
            this.btnStopMail4Crew.Text = "Stop";
            this.btnStopMail4Crew.UseVisualStyleBackColor = true;
            this.btnStopMail4Crew.Click += new System.EventHandler(this.btnStopMail4Crew_Click);
            // 
            // btnStartMail4Crew
            // 
            this.btnStartMail4Crew.Location = new System.Drawing.Point(605, 6);
            this.btnStartMail4Crew.Name = "btnStartMail4Crew";
            this.btnStartMail4Crew.Size = new System.Drawing.Size(75, 23);
            this.btnStartMail4Crew.TabIndex = 9;
            this.btnStartMail4Crew.Text = "Start";
            this.btnStartMail4Crew.UseVisualStyleBackColor = true;
            this.btnStartMail4Crew.Click += new System.EventHandler(this.btnStartMail4Crew_Click);
            // 
            // lblMail4CrewStatus
            // 
            this.lblMail4CrewStatus.AutoSize = true;
            this.lblMail4CrewStatus.Location = new System.Drawing.Point(494, 11);
            this.lblMail4CrewStatus.Name = "lblMail4CrewStatus";
            this.lblMail4CrewStatus.Size = new System.Drawing.Size(37, 13);
            this.lblMail4CrewStatus.TabIndex = 8;
            this.lblMail4CrewStatus.Text = "          ";
            // 
            // btnStopClientMail
            // 
            this.btnStopClientMail.Location = new System.Drawing.Point(288, 6);
            this.btnStopClientMail.Name = "btnStopClientMail";
            this.btnStopClientMail.Size = new System.Drawing.Size(75, 23);
            this.btnStopClientMail.TabIndex = 7;
            this.btnStopClientMail.Text = "Stop";
            this.btnStopClientMail.UseVisualStyleBackColor = true;
            this.btnStopClientMail.Click += new System.EventHandler(this.btnStopClientMail_Click);
            // 
            // lblClientMailStatus
            // 
            this.lblClientMailStatus.AutoSize = true;
            this.lblClientMailStatus.Location = new System.Drawing.Point(103, 11);
            this.lblClientMailStatus.Name = "lblClientMailStatus";
            this.lblClientMailStatus.Size = new System.Drawing.Size(37, 13);
            this.lblClientMailStatus.TabIndex = 6;
            this.lblClientMailStatus.Text = "          ";
            // 
            // btnStartClientMail
            // 
            this.btnStartClientMail.Location = new System.Drawing.Point(207, 6);
            this.btnStartClientMail.Name = "btnStartClientMail";
            this.btnStartClientMail.Size = new System.Drawing.Size(75, 23);
            this.btnStartClientMail.TabIndex = 5;
            this.btnStartClientMail.Text = "Start";
            this.btnStartClientMail.UseVisualStyleBackColor = true;
            this.btnStartClientMail.Click += new System.EventHandler(this.btnStartClientMail_Click);
            // 
            // lblMail4Crew
            // 
            this.lblMail4Crew.AutoSize = true;
            this.lblMail4Crew.Location = new System.Drawing.Point(396, 11);
            this.lblMail4Crew.Name = "lblMail4Crew";
            this.lblMail4Crew.Size = new System.Drawing.Size(92, 13);
            this.lblMail4Crew.TabIndex = 4;
            this.lblMail4Crew.Text = "Mail4Crew Status:";
            // 
            // lblClientMail
            // 
            this.lblClientMail.AutoSize = true;
            this.lblClientMail.Location = new System.Drawing.Point(9, 11);
            this.lblClientMail.Name = "lblClientMail";
            this.lblClientMail.Size = new System.Drawing.Size(91, 13);
            this.lblClientMail.TabIndex = 4;
            this.lblClientMail.Text = "Client Mail Status:";
            // 
            // pnlTop
            // 
            this.tlpMain.SetColumnSpan(this.pnlTop, 2);
            this.pnlTop.Controls.Add(this.btnReset);
            this.pnlTop.Controls.Add(this.pbCountdown);
            this.pnlTop.Controls.Add(this.cmbSoftware);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTop.Location = new System.Drawing.Point(3, 3);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(764, 34);
            this.pnlTop.TabIndex = 6;
            // 
            // btnReset
            // 
            this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReset.Location = new System.Drawing.Point(686, 5);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(75, 23);
            this.btnReset.TabIndex = 10;
            this.btnReset.Text = "Reset";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // pbCountdown
            // 
            this.pbCountdown.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbCountdown.Location = new System.Drawing.Point(207, 5);
            this.pbCountdown.Maximum = 600;
            this.pbCountdown.Name = "pbCountdown";
            this.pbCountdown.Size = new System.Drawing.Size(473, 23);
            this.pbCountdown.TabIndex = 1;
            this.pbCountdown.Value = 600;
            // 
            // cmbSoftware
            // 
            this.cmbSoftware.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSoftware.FormattingEnabled = true;
            this.cmbSoftware.Items.AddRange(new object[] {
            "GTMailPlus",
            "Mail4Crew",
            "Custom"});
            this.cmbSoftware.Location = new System.Drawing.Point(4, 7);
            this.cmbSoftware.Name = "cmbSoftware";
            this.cmbSoftware.Size = new System.Drawing.Size(121, 21);
            this.cmbSoftware.TabIndex = 0;
            this.cmbSoftware.SelectedIndexChanged += new System.EventHandler(this.cmbSoftware_SelectedIndexChanged);
            // 
            // scClientMail
            // 
            // Mono's ServiceController throws NotImplementedException on this setter; the services then show as not installed.
            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
            {
                this.scClientMail.ServiceName = "EncoreClientMail";
            }
            // 
            // tRefresh
            // 
            this.tRefresh.Interval = 1000;
            this.tRefresh.Tick += new System.EventHandler(this.tRefresh_Tick);
            // 
            // tcMain
            // 
            this.tcMain.Controls.Add(this.tpMain);
            this.tcMain.Controls.Add(this.tpLog);
            this.tcMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tcMain.Location = new System.Drawing.Point(0, 0);
            this.tcMain.Name = "tcMain";
            this.tcMain.SelectedIndex = 0;
            this.tcMain.Size = new System.Drawing.Size(784, 562);
            this.tcMain.TabIndex = 4;
            // 
            // tpMain
            // 
            this.tpMain.BackColor = System.Drawing.SystemColors.Control;
            this.tpMain.Controls.Add(this.tlpMain);
            this.tpMain.Location = new System.Drawing.Point(4, 22);
            this.tpMain.Name = "tpMain";
            this.tpMain.Padding = new System.Windows.Forms.Padding(3);
            this.tpMain.Size = new System.Drawing.Size(776, 536);
            this.tpMain.TabIndex = 0;
            this.tpMain.Text = "Main";
            // 
            // tpLog
            // 
            this.tpLog.BackColor = System.Drawing.SystemColors.Control;
            this.tpLog.Controls.Add(this.lbLog);
            this.tpLog.Location = new System.Drawing.Point(4, 22);
            this.tpLog.Name = "tpLog";
            this.tpLog.Padding = new System.Windows.Forms.Padding(3);
            this.tpLog.Size = new System.Drawing.Size(776, 536);
            this.tpLog.TabIndex = 1;
            this.tpLog.Text = "Log";
            // 
            // lbLog
            // 
            this.lbLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbLog.FormattingEnabled = true;
            this.lbLog.Location = new System.Drawing.Point(3, 3);
            this.lbLog.Name = "lbLog";
            this.lbLog.Size = new System.Drawing.Size(770, 530);
            this.lbLog.TabIndex = 0;
            // 
            // fbdRepository
            // 
            this.fbdRepository.ShowNewFolderButton = false;
            // 
            // scMail4Crew
            // 
            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
            {
                this.scMail4Crew.ServiceName = "Mail4CrewClient";
            }
            // 
            // Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 562);
            this.Controls.Add(this.tcMain);
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "Main";
            this.Text = "Mailbox Repository Explorer";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Main_FormClosing);
            this.Load += new System.EventHandler(this.Main_Load);
            this.cmsFolder.ResumeLayout(false);
            this.tlpMain.ResumeLayout(false);
            this.pnlMailMessageStore.ResumeLayout(false);
            this.pnlMailMessageStore.PerformLayout();
            this.cmsEmails.ResumeLayout(false);
            this.pnlClientMail.ResumeLayout(false);
            this.pnlClientMail.PerformLayout();
            this.pnlTop.ResumeLayout(false);
            this.tcMain.ResumeLayout(false);
            this.tpMain.ResumeLayout(false);
            this.tpLog.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TreeView tvFolders;
        private System.Windows.Forms.ContextMenuStrip cmsFolder;
        private System.Windows.Forms.ToolStripMenuItem tsmiEncrypt;
        private System.Windows.Forms.ToolStripMenuItem tsmiDecrypt;
        private System.Windows.Forms.TableLayoutPanel tlpMain;
        private System.Windows.Forms.Panel pnlMailMessageStore;
        private System.Windows.Forms.Button btnRemoveAllOrphaned;
        private System.Windows.Forms.TextBox tbOrphaned;
        private System.Windows.Forms.Label lblOrphaned;
        private System.Windows.Forms.TextBox tbEntries;
        private System.Windows.Forms.Label lblEntries;
        private System.Windows.Forms.TextBox tbStatus;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.ListView lvEmails;
        private System.Windows.Forms.ColumnHeader chFile;
        private System.Windows.Forms.ToolStripMenuItem tsmiRemoveMissing;
        private System.Windows.Forms.Panel pnlClientMail;
        private System.Windows.Forms.Label lblMailMessageStore;
        private System.Windows.Forms.Label lblFolders;
        private System.ServiceProcess.ServiceController scClientMail;
        private System.Windows.Forms.Timer tRefresh;
        private System.Windows.Forms.Button btnStopClientMail;
        private System.Windows.Forms.Label lblClientMailStatus;
        private System.Windows.Forms.Button btnStartClientMail;
        private System.Windows.Forms.Label lblClientMail;
        private System.Windows.Forms.Button btnRemoveAllMissing;
        private System.Windows.Forms.TextBox tbMissing;
        private System.Windows.Forms.Label lblMissing;
        private System.Windows.Forms.ContextMenuStrip cmsEmails;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddOrphaned;
        private System.Windows.Forms.ToolStripMenuItem tsmiRemoveOrphaned;
        private System.Windows.Forms.Button btnAddAllOrphaned;
        private System.Windows.Forms.TabControl tcMain;
        private System.Windows.Forms.TabPage tpMain;
        private System.Windows.Forms.TabPage tpLog;
        private System.Windows.Forms.ListBox lbLog;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.ComboBox cmbSoftware;
        private System.Windows.Forms.FolderBrowserDialog fbdRepository;
        private System.Windows.Forms.Button btnRebuild;
        private System.Windows.Forms.Label lblMail4Crew;
        private System.ServiceProcess.ServiceController scMail4Crew;
        private System.Windows.Forms.Label lblMail4CrewStatus;
        private System.Windows.Forms.Button btnStopMail4Crew;
        private System.Windows.Forms.Button btnStartMail4Crew;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.ProgressBar pbCountdown;
    }
}
