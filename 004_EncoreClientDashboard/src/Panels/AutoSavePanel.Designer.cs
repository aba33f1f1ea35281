namespace EncoreClientDashboard.Panels
{
    partial class AutoSavePanel
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && (m_IfAutoSaveData != null))
            {
                m_IfAutoSaveData.OnAutoSaveEvent -= m_IFAutoSaveData_OnAutoSaveEvent;
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoSavePanel));
            this.tsAutoSave = new System.Windows.Forms.ToolStrip();
            this.tsbNewAutoSave = new System.Windows.Forms.ToolStripButton();
            this.tsbEditAutoSave = new System.Windows.Forms.ToolStripButton();
            this.tsbDeleteAutoSave = new System.Windows.Forms.ToolStripButton();
            this.elvAutoSave = new EncoreControls.EncoreListView();
            this.chFolderName = new System.Windows.Forms.ColumnHeader();
            this.chFromAdd = new System.Windows.Forms.ColumnHeader();
            this.chRecipient = new System.Windows.Forms.ColumnHeader();
            this.chSubject = new System.Windows.Forms.ColumnHeader();
            this.chEnabled = new System.Windows.Forms.ColumnHeader();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            this.tsAutoSave.SuspendLayout();
            this.SuspendLayout();
            // 
            // tsAutoSave
            // 
            this.tsAutoSave.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbNewAutoSave,
            this.tsbEditAutoSave,
            this.tsbDeleteAutoSave});
            this.tsAutoSave.Location = new System.Drawing.Point(0, 0);
            this.tsAutoSave.Name = "tsAutoSave";
            this.tsAutoSave.Size = new System.Drawing.Size(640, 39);
            this.tsAutoSave.TabIndex = 0;
            this.tsAutoSave.Text = "toolStrip1";
            // 
            // tsbNewAutoSave
            // 
            this.tsbNewAutoSave.Image = ((System.Drawing.Image)(resources.GetObject("tsbNewAutoSave.Image")));
            this.tsbNewAutoSave.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbNewAutoSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbNewAutoSave.Name = "tsbNewAutoSave";
            this.tsbNewAutoSave.Size = new System.Drawing.Size(67, 36);
            this.tsbNewAutoSave.Text = "New";
            this.tsbNewAutoSave.ToolTipText = "New";
            this.tsbNewAutoSave.Click += new System.EventHandler(this.New_Handler);
            // 
            // tsbEditAutoSave
            // 
            this.tsbEditAutoSave.Image = ((System.Drawing.Image)(resources.GetObject("tsbEditAutoSave.Image")));
            this.tsbEditAutoSave.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbEditAutoSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbEditAutoSave.Name = "tsbEditAutoSave";
            this.tsbEditAutoSave.Size = new System.Drawing.Size(63, 36);
            this.tsbEditAutoSave.Text = "Edit";
            this.tsbEditAutoSave.Click += new System.EventHandler(this.Edit_Handler);
            // 
            // tsbDeleteAutoSave
            // 
            this.tsbDeleteAutoSave.Image = ((System.Drawing.Image)(resources.GetObject("tsbDeleteAutoSave.Image")));
            this.tsbDeleteAutoSave.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbDeleteAutoSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDeleteAutoSave.Name = "tsbDeleteAutoSave";
            this.tsbDeleteAutoSave.Size = new System.Drawing.Size(76, 36);
            this.tsbDeleteAutoSave.Text = "Delete";
            this.tsbDeleteAutoSave.Click += new System.EventHandler(this.Delete_Handler);
            // 
            // elvAutoSave
            // 
            this.elvAutoSave.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.elvAutoSave.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chFolderName,
            this.chFromAdd,
            this.chRecipient,
            this.chSubject,
            this.chEnabled});
            this.elvAutoSave.FullRowSelect = true;
            this.elvAutoSave.HideSelection = false;
            this.elvAutoSave.Location = new System.Drawing.Point(3, 42);
            this.elvAutoSave.MultiSelect = false;
            this.elvAutoSave.Name = "elvAutoSave";
            this.elvAutoSave.Size = new System.Drawing.Size(637, 358);
            this.elvAutoSave.SortColumn = 0;
            this.elvAutoSave.TabIndex = 1;
            this.elvAutoSave.UseCompatibleStateImageBehavior = false;
            this.elvAutoSave.View = System.Windows.Forms.View.Details;
            this.elvAutoSave.SelectedIndexChanged += new System.EventHandler(this.elvAutoSave_SelectedIndexChanged);
            this.elvAutoSave.DoubleClick += new System.EventHandler(this.Edit_Handler);
            // 
            // chFolderName
            // 
            this.chFolderName.Text = "Folder";
            this.chFolderName.Width = 127;
            // 
            // chFromAdd
            // 
            this.chFromAdd.Text = "From";
            // 
            // chRecipient
            // 
            this.chRecipient.Text = "Recipient";
            this.chRecipient.Width = 141;
            // 
            // chSubject
            // 
            this.chSubject.Text = "Subject";
            // 
            // chEnabled
            // 
            this.chEnabled.Text = "Enabled";
            // 
            // AutoSavePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elvAutoSave);
            this.Controls.Add(this.tsAutoSave);
            this.Name = "AutoSavePanel";
            this.Load += new System.EventHandler(this.AutoSavePanel_Load);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            this.tsAutoSave.ResumeLayout(false);
            this.tsAutoSave.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ToolStrip tsAutoSave;
        private System.Windows.Forms.ToolStripButton tsbNewAutoSave;
        private System.Windows.Forms.ToolStripButton tsbEditAutoSave;
        private System.Windows.Forms.ToolStripButton tsbDeleteAutoSave;
        private EncoreControls.EncoreListView elvAutoSave;
        private System.Windows.Forms.ColumnHeader chFolderName;
        private System.Windows.Forms.ColumnHeader chRecipient;
        private System.Windows.Forms.ColumnHeader chEnabled;
        private System.Windows.Forms.ColumnHeader chFromAdd;
        private System.Windows.Forms.ColumnHeader chSubject;
    }
}
