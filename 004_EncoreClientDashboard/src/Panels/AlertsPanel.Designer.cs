namespace EncoreClientDashboard.Panels
{
    partial class AlertsPanel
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlertsPanel));
            this.elvAlerts = new EncoreControls.EncoreListView();
            this.chType = new System.Windows.Forms.ColumnHeader();
            this.chOn = new System.Windows.Forms.ColumnHeader();
            this.chEvery = new System.Windows.Forms.ColumnHeader();
            this.chLastSent = new System.Windows.Forms.ColumnHeader();
            this.tsMenu = new System.Windows.Forms.ToolStrip();
            this.tsbNew = new System.Windows.Forms.ToolStripButton();
            this.tsbEdit = new System.Windows.Forms.ToolStripButton();
            this.tsbCopy = new System.Windows.Forms.ToolStripButton();
            this.tsbDelete = new System.Windows.Forms.ToolStripButton();
            this.tslAlertsEnabled = new System.Windows.Forms.ToolStripLabel();
            this.tslAlerts = new System.Windows.Forms.ToolStripLabel();
            this.cmsAlerts = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiNewAlert = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiEditAlert = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCopyAlert = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDeleteAlert = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiRefresh = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            this.tsMenu.SuspendLayout();
            this.cmsAlerts.SuspendLayout();
            this.SuspendLayout();
            // 
            // elvAlerts
            // 
            this.elvAlerts.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.elvAlerts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chType,
            this.chOn,
            this.chEvery,
            this.chLastSent});
            this.elvAlerts.ContextMenuStrip = this.cmsAlerts;
            this.elvAlerts.FullRowSelect = true;
            this.elvAlerts.HideSelection = false;
            this.elvAlerts.Location = new System.Drawing.Point(3, 44);
            this.elvAlerts.MultiSelect = false;
            this.elvAlerts.Name = "elvAlerts";
            this.elvAlerts.Size = new System.Drawing.Size(634, 355);
            this.elvAlerts.SortColumn = 0;
            this.elvAlerts.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.elvAlerts.TabIndex = 3;
            this.elvAlerts.UseCompatibleStateImageBehavior = false;
            this.elvAlerts.View = System.Windows.Forms.View.Details;
            this.elvAlerts.SelectedIndexChanged += new System.EventHandler(this.elvAlerts_SelectedIndexChanged);
            this.elvAlerts.DoubleClick += new System.EventHandler(this.Edit_Handler);
            // 
            // chType
            // 
            this.chType.Text = "Type";
            this.chType.Width = 200;
            // 
            // chOn
            // 
            this.chOn.Text = "On";
            this.chOn.Width = 100;
            // 
            // chEvery
            // 
            this.chEvery.Text = "Every";
            this.chEvery.Width = 120;
            // 
            // chLastSent
            // 
            this.chLastSent.Text = "Last Sent";
            this.chLastSent.Width = 150;
            // 
            // tsMenu
            // 
            this.tsMenu.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsMenu.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.tsMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbNew,
            this.tsbEdit,
            this.tsbCopy,
            this.tsbDelete,
            this.tslAlertsEnabled,
            this.tslAlerts});
            this.tsMenu.Location = new System.Drawing.Point(0, 0);
            this.tsMenu.Name = "tsMenu";
            this.tsMenu.Size = new System.Drawing.Size(640, 39);
            this.tsMenu.TabIndex = 2;
            this.tsMenu.Text = "tsUsers";
            // 
            // tsbNew
            // 
            this.tsbNew.Image = ((System.Drawing.Image)(resources.GetObject("tsbNew.Image")));
            this.tsbNew.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbNew.Name = "tsbNew";
            this.tsbNew.Size = new System.Drawing.Size(67, 36);
            this.tsbNew.Text = "New";
            this.tsbNew.Click += new System.EventHandler(this.New_Handler);
            // 
            // tsbEdit
            // 
            this.tsbEdit.Image = ((System.Drawing.Image)(resources.GetObject("tsbEdit.Image")));
            this.tsbEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbEdit.Name = "tsbEdit";
            this.tsbEdit.Size = new System.Drawing.Size(63, 36);
            this.tsbEdit.Text = "Edit";
            this.tsbEdit.Click += new System.EventHandler(this.Edit_Handler);
            // 
            // tsbCopy
            // 
            this.tsbCopy.Image = ((System.Drawing.Image)(resources.GetObject("tsbCopy.Image")));
            this.tsbCopy.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbCopy.Name = "tsbCopy";
            this.tsbCopy.Size = new System.Drawing.Size(71, 36);
            this.tsbCopy.Text = "Copy";
            this.tsbCopy.Click += new System.EventHandler(this.Copy_Handler);
            // 
            // tsbDelete
            // 
            this.tsbDelete.Image = ((System.Drawing.Image)(resources.GetObject("tsbDelete.Image")));
            this.tsbDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDelete.Name = "tsbDelete";
            this.tsbDelete.Size = new System.Drawing.Size(76, 36);
            this.tsbDelete.Text = "Delete";
            this.tsbDelete.Click += new System.EventHandler(this.Delete_Handler);
            // 
            // tslAlertsEnabled
            // 
            this.tslAlertsEnabled.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tslAlertsEnabled.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.tslAlertsEnabled.Name = "tslAlertsEnabled";
            this.tslAlertsEnabled.Size = new System.Drawing.Size(50, 36);
            this.tslAlertsEnabled.Text = "Enabled";
            // 
            // tslAlerts
            // 
            this.tslAlerts.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tslAlerts.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.tslAlerts.Name = "tslAlerts";
            this.tslAlerts.Size = new System.Drawing.Size(43, 36);
            this.tslAlerts.Text = "Alerts:";
            // 
            // cmsAlerts
            // 
            this.cmsAlerts.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiNewAlert,
            this.tsmiEditAlert,
            this.tsmiCopyAlert,
            this.tsmiDeleteAlert,
            this.toolStripMenuItem1,
            this.tsmiRefresh});
            this.cmsAlerts.Name = "cmsConnections";
            this.cmsAlerts.Size = new System.Drawing.Size(136, 120);
            // 
            // tsmiNewAlert
            // 
            this.tsmiNewAlert.Image = ((System.Drawing.Image)(resources.GetObject("tsmiNewAlert.Image")));
            this.tsmiNewAlert.Name = "tsmiNewAlert";
            this.tsmiNewAlert.Size = new System.Drawing.Size(152, 22);
            this.tsmiNewAlert.Text = "&New Alert";
            this.tsmiNewAlert.Click += new System.EventHandler(this.New_Handler);
            // 
            // tsmiEditAlert
            // 
            this.tsmiEditAlert.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.tsmiEditAlert.Image = ((System.Drawing.Image)(resources.GetObject("tsmiEditAlert.Image")));
            this.tsmiEditAlert.Name = "tsmiEditAlert";
            this.tsmiEditAlert.Size = new System.Drawing.Size(152, 22);
            this.tsmiEditAlert.Text = "&Edit Alert";
            this.tsmiEditAlert.Click += new System.EventHandler(this.Edit_Handler);
            // 
            // tsmiCopyAlert
            // 
            this.tsmiCopyAlert.Image = ((System.Drawing.Image)(resources.GetObject("tsmiCopyAlert.Image")));
            this.tsmiCopyAlert.Name = "tsmiCopyAlert";
            this.tsmiCopyAlert.Size = new System.Drawing.Size(152, 22);
            this.tsmiCopyAlert.Text = "&Copy Alert";
            this.tsmiCopyAlert.Click += new System.EventHandler(this.Copy_Handler);
            // 
            // tsmiDeleteAlert
            // 
            this.tsmiDeleteAlert.Image = ((System.Drawing.Image)(resources.GetObject("tsmiDeleteAlert.Image")));
            this.tsmiDeleteAlert.Name = "tsmiDeleteAlert";
            this.tsmiDeleteAlert.Size = new System.Drawing.Size(152, 22);
            this.tsmiDeleteAlert.Text = "&Delete Alert";
            this.tsmiDeleteAlert.Click += new System.EventHandler(this.Delete_Handler);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(149, 6);
            // 
            // tsmiRefresh
            // 
            this.tsmiRefresh.Name = "tsmiRefresh";
            this.tsmiRefresh.ShortcutKeys = System.Windows.Forms.Keys.F5;
            this.tsmiRefresh.Size = new System.Drawing.Size(152, 22);
            this.tsmiRefresh.Text = "Refresh";
            this.tsmiRefresh.Click += new System.EventHandler(this.tsmiRefresh_Click);
            // 
            // AlertsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elvAlerts);
            this.Controls.Add(this.tsMenu);
            this.Name = "AlertsPanel";
            this.Load += new System.EventHandler(this.AlertsPanel_Load);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            this.tsMenu.ResumeLayout(false);
            this.tsMenu.PerformLayout();
            this.cmsAlerts.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private EncoreControls.EncoreListView elvAlerts;
        private System.Windows.Forms.ColumnHeader chType;
        private System.Windows.Forms.ColumnHeader chOn;
        private System.Windows.Forms.ColumnHeader chEvery;
        private System.Windows.Forms.ColumnHeader chLastSent;
        private System.Windows.Forms.ToolStrip tsMenu;
        private System.Windows.Forms.ToolStripButton tsbNew;
        private System.Windows.Forms.ToolStripButton tsbEdit;
        private System.Windows.Forms.ToolStripButton tsbCopy;
        private System.Windows.Forms.ToolStripButton tsbDelete;
        private System.Windows.Forms.ToolStripLabel tslAlertsEnabled;
        private System.Windows.Forms.ToolStripLabel tslAlerts;
        private System.Windows.Forms.ContextMenuStrip cmsAlerts;
        private System.Windows.Forms.ToolStripMenuItem tsmiNewAlert;
        private System.Windows.Forms.ToolStripMenuItem tsmiEditAlert;
        private System.Windows.Forms.ToolStripMenuItem tsmiCopyAlert;
        private System.Windows.Forms.ToolStripMenuItem tsmiDeleteAlert;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem tsmiRefresh;
    }
}
