namespace EncoreClientDashboard.Panels
{
    partial class BackupsPanel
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.elvBackups = new EncoreControls.EncoreListView();
            this.ID = new System.Windows.Forms.ColumnHeader();
            this.chDesc = new System.Windows.Forms.ColumnHeader();
            this.chScheduled = new System.Windows.Forms.ColumnHeader();
            this.chCreated = new System.Windows.Forms.ColumnHeader();
            this.chCompleted = new System.Windows.Forms.ColumnHeader();
            this.chStatus = new System.Windows.Forms.ColumnHeader();
            this.chBackupSize = new System.Windows.Forms.ColumnHeader();
            this.cmsBackups = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiNewBackup = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiRestoreBackup = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDeleteBackup = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMenu = new System.Windows.Forms.ToolStrip();
            this.tsbNew = new System.Windows.Forms.ToolStripButton();
            this.tsEditSchedule = new System.Windows.Forms.ToolStripButton();
            this.tsbRestore = new System.Windows.Forms.ToolStripButton();
            this.tsbRestoreFromBackup = new System.Windows.Forms.ToolStripButton();
            this.tsbDelete = new System.Windows.Forms.ToolStripButton();
            this.tsbExportBackup = new System.Windows.Forms.ToolStripButton();
            this.ofdBackup = new System.Windows.Forms.OpenFileDialog();
            this.fbdSelectDirectory = new System.Windows.Forms.FolderBrowserDialog();
            this.chPath = new System.Windows.Forms.ColumnHeader();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            this.cmsBackups.SuspendLayout();
            this.tsMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // elvBackups
            // 
            this.elvBackups.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.elvBackups.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ID,
            this.chDesc,
            this.chScheduled,
            this.chCreated,
            this.chCompleted,
            this.chStatus,
            this.chBackupSize,
            this.chPath});
            this.elvBackups.ContextMenuStrip = this.cmsBackups;
            this.elvBackups.FullRowSelect = true;
            this.elvBackups.HideSelection = false;
            this.elvBackups.Location = new System.Drawing.Point(4, 54);
            this.elvBackups.Margin = new System.Windows.Forms.Padding(4);
            this.elvBackups.MultiSelect = false;
            this.elvBackups.Name = "elvBackups";
            this.elvBackups.Size = new System.Drawing.Size(844, 436);
            this.elvBackups.SortColumn = 0;
            this.elvBackups.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.elvBackups.TabIndex = 3;
            this.elvBackups.UseCompatibleStateImageBehavior = false;
            this.elvBackups.View = System.Windows.Forms.View.Details;
            this.elvBackups.SelectedIndexChanged += new System.EventHandler(this.elvBackups_SelectedIndexChanged);
            // 
            // ID
            // 
            this.ID.Width = 0;
            // 
            // chDesc
            // 
            this.chDesc.Text = "Description";
            this.chDesc.Width = 141;
            // 
            // chScheduled
            // 
            this.chScheduled.Text = "Scheduled";
            this.chScheduled.Width = 115;
            // 
            // chCreated
            // 
            this.chCreated.DisplayIndex = 5;
            this.chCreated.Text = "Created";
            this.chCreated.Width = 124;
            // 
            // chCompleted
            // 
            this.chCompleted.DisplayIndex = 6;
            this.chCompleted.Text = "Completed";
            this.chCompleted.Width = 120;
            // 
            // chStatus
            // 
            this.chStatus.DisplayIndex = 3;
            this.chStatus.Text = "Status";
            this.chStatus.Width = 151;
            // 
            // chBackupSize
            // 
            this.chBackupSize.DisplayIndex = 4;
            this.chBackupSize.Text = "Size";
            this.chBackupSize.Width = 104;
            // 
            // cmsBackups
            // 
            this.cmsBackups.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.cmsBackups.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiNewBackup,
            this.tsmiRestoreBackup,
            this.tsmiDeleteBackup,
            this.toolStripMenuItem1,
            this.tsmiRefresh});
            this.cmsBackups.Name = "cmsConnections";
            this.cmsBackups.Size = new System.Drawing.Size(189, 130);
            // 
            // tsmiNewBackup
            // 
            this.tsmiNewBackup.Image = global::EncoreClientDashboard.Properties.Resources.icons8_data_recovery_32;
            this.tsmiNewBackup.Name = "tsmiNewBackup";
            this.tsmiNewBackup.Size = new System.Drawing.Size(188, 30);
            this.tsmiNewBackup.Text = "&New Backup";
            this.tsmiNewBackup.Click += new System.EventHandler(this.New_Handler);
            // 
            // tsmiRestoreBackup
            // 
            this.tsmiRestoreBackup.Image = global::EncoreClientDashboard.Properties.Resources.icons8_data_backup_32;
            this.tsmiRestoreBackup.Name = "tsmiRestoreBackup";
            this.tsmiRestoreBackup.Size = new System.Drawing.Size(188, 30);
            this.tsmiRestoreBackup.Text = "&Restore Backup";
            this.tsmiRestoreBackup.Click += new System.EventHandler(this.Restore_Handler);
            // 
            // tsmiDeleteBackup
            // 
            this.tsmiDeleteBackup.Image = global::EncoreClientDashboard.Properties.Resources.icons8_delete_database_32;
            this.tsmiDeleteBackup.Name = "tsmiDeleteBackup";
            this.tsmiDeleteBackup.Size = new System.Drawing.Size(188, 30);
            this.tsmiDeleteBackup.Text = "&Delete Backup";
            this.tsmiDeleteBackup.Click += new System.EventHandler(this.Delete_Handler);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(185, 6);
            // 
            // tsmiRefresh
            // 
            this.tsmiRefresh.Name = "tsmiRefresh";
            this.tsmiRefresh.ShortcutKeys = System.Windows.Forms.Keys.F5;
            this.tsmiRefresh.Size = new System.Drawing.Size(188, 30);
            this.tsmiRefresh.Text = "Refresh";
            this.tsmiRefresh.Click += new System.EventHandler(this.tsmiRefresh_Click);
            // 
            // tsMenu
            // 
            this.tsMenu.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsMenu.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.tsMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbNew,
            this.tsEditSchedule,
            this.tsbRestore,
            this.tsbRestoreFromBackup,
            this.tsbDelete,
            this.tsbExportBackup});
            this.tsMenu.Location = new System.Drawing.Point(0, 0);
            this.tsMenu.Name = "tsMenu";
            this.tsMenu.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.tsMenu.Size = new System.Drawing.Size(853, 39);
            this.tsMenu.TabIndex = 2;
            this.tsMenu.Text = "tsUsers";
            // 
            // tsbNew
            // 
            this.tsbNew.Image = global::EncoreClientDashboard.Properties.Resources.icons8_data_recovery_32;
            this.tsbNew.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbNew.Name = "tsbNew";
            this.tsbNew.Size = new System.Drawing.Size(140, 36);
            this.tsbNew.Text = "Create Backup";
            this.tsbNew.Click += new System.EventHandler(this.New_Handler);
            // 
            // tsEditSchedule
            // 
            this.tsEditSchedule.Image = global::EncoreClientDashboard.Properties.Resources.icons8_database_administrator_32;
            this.tsEditSchedule.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsEditSchedule.Name = "tsEditSchedule";
            this.tsEditSchedule.Size = new System.Drawing.Size(157, 36);
            this.tsEditSchedule.Text = "Backup Schedule";
            this.tsEditSchedule.Click += new System.EventHandler(this.tsEditSchedule_Click);
            // 
            // tsbRestore
            // 
            this.tsbRestore.Image = global::EncoreClientDashboard.Properties.Resources.icons8_data_backup_32;
            this.tsbRestore.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbRestore.Name = "tsbRestore";
            this.tsbRestore.Size = new System.Drawing.Size(147, 36);
            this.tsbRestore.Text = "Restore Backup";
            this.tsbRestore.Click += new System.EventHandler(this.Restore_Handler);
            // 
            // tsbRestoreFromBackup
            // 
            this.tsbRestoreFromBackup.Image = global::EncoreClientDashboard.Properties.Resources.icons8_folder_refresh_32;
            this.tsbRestoreFromBackup.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbRestoreFromBackup.Name = "tsbRestoreFromBackup";
            this.tsbRestoreFromBackup.Size = new System.Drawing.Size(212, 36);
            this.tsbRestoreFromBackup.Text = "Restore Backup From File";
            this.tsbRestoreFromBackup.Click += new System.EventHandler(this.tsbRestoreFromBackup_Click);
            // 
            // tsbDelete
            // 
            this.tsbDelete.Image = global::EncoreClientDashboard.Properties.Resources.icons8_delete_database_32;
            this.tsbDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDelete.Name = "tsbDelete";
            this.tsbDelete.Size = new System.Drawing.Size(141, 36);
            this.tsbDelete.Text = "Delete Backup";
            this.tsbDelete.Click += new System.EventHandler(this.Delete_Handler);
            // 
            // tsbExportBackup
            // 
            this.tsbExportBackup.Image = global::EncoreClientDashboard.Properties.Resources.icons8_database_export_32;
            this.tsbExportBackup.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbExportBackup.Name = "tsbExportBackup";
            this.tsbExportBackup.Size = new System.Drawing.Size(140, 36);
            this.tsbExportBackup.Text = "Export Backup";
            this.tsbExportBackup.Click += new System.EventHandler(this.tsbExportBackup_Click);
            // 
            // ofdBackup
            // 
            this.ofdBackup.Filter = "Backup Files|*.bck";
            this.ofdBackup.Title = "Please select a backup";
            // 
            // fbdSelectDirectory
            // 
            this.fbdSelectDirectory.Description = "Please select a folder to export to";
            // 
            // chPath
            // 
            this.chPath.Text = "Path";
            this.chPath.Width = 139;
            // 
            // BackupsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elvBackups);
            this.Controls.Add(this.tsMenu);
            this.Margin = new System.Windows.Forms.Padding(8, 10, 8, 10);
            this.Name = "BackupsPanel";
            this.Load += new System.EventHandler(this.BackupsPanel_Load);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            this.cmsBackups.ResumeLayout(false);
            this.tsMenu.ResumeLayout(false);
            this.tsMenu.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private EncoreControls.EncoreListView elvBackups;
        private System.Windows.Forms.ColumnHeader chDesc;
        private System.Windows.Forms.ColumnHeader chScheduled;
        private System.Windows.Forms.ColumnHeader chStatus;
        private System.Windows.Forms.ColumnHeader chBackupSize;
        private System.Windows.Forms.ToolStrip tsMenu;
        private System.Windows.Forms.ToolStripButton tsbNew;
        private System.Windows.Forms.ContextMenuStrip cmsBackups;
        private System.Windows.Forms.ToolStripMenuItem tsmiNewBackup;
        private System.Windows.Forms.ToolStripMenuItem tsmiRestoreBackup;
        private System.Windows.Forms.ToolStripMenuItem tsmiDeleteBackup;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem tsmiRefresh;
        private System.Windows.Forms.ColumnHeader chCreated;
        private System.Windows.Forms.ToolStripButton tsEditSchedule;
        private System.Windows.Forms.ToolStripButton tsbExportBackup;
        private System.Windows.Forms.ColumnHeader ID;
        private System.Windows.Forms.ColumnHeader chCompleted;
        private System.Windows.Forms.ToolStripButton tsbRestore;
        private System.Windows.Forms.OpenFileDialog ofdBackup;
        private System.Windows.Forms.ToolStripButton tsbRestoreFromBackup;
        private System.Windows.Forms.ToolStripButton tsbDelete;
        private System.Windows.Forms.FolderBrowserDialog fbdSelectDirectory;
        private System.Windows.Forms.ColumnHeader chPath;
    }
}
