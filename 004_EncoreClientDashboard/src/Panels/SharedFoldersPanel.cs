/*
 * Lists each shared folder from the mail delivery data object with its owner's user name, looked
 * up in the user data, and deletes the selected share after confirmation. Each time the page
 * becomes visible the list is rebuilt. The first time, the page also subscribes to the shared
 * folder event, whose handler rebuilds the list on the UI thread, and Dispose detaches that
 * handler. Both data objects must be set through the write-only properties before the page is
 * first shown. Deleting does not touch the rows; a deleted row goes away when the event fires or
 * Refresh is pressed.
 */
using EncoreClientDashboard.Forms;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreControls;
using EncoreUtils;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace EncoreClientDashboard.Panels
{
    /// <summary>
    /// Settings page listing the shared folders with their owners; a folder is shared from its
    /// owner's mail client, so this page only removes shares.
    /// </summary>
    public class SharedFoldersPanel : EncoreSettingsPanel
    {
        #region Fields

        private IMailDeliveryFolderDAO m_ifMailData;
        private IUserDataDAO m_ifUserData;

        /// <summary>
        /// Set after the first subscription so later shows attach no second handler; Dispose
        /// detaches only when it is true.
        /// </summary>
        private bool m_bEventsCreated = false;

        #endregion

        #region Properties

        /// <summary>
        /// Set by the settings panel before this page is shown.
        /// </summary>
        public IMailDeliveryFolderDAO IFMailData { set { m_ifMailData = value; } }
        public IUserDataDAO IFUserData { set { m_ifUserData = value; } }

        #endregion

        #region Construction

        public SharedFoldersPanel()
        {
            InitializeComponent();
        }

        #endregion

        #region Private Functions

        private void SharedFoldersPanel_VisibleChanged(object sender, EventArgs e)
        {
            if (!DesignMode && Visible)
            {
                RefreshListView();
                // Subscribed once, after the first fill, so an event never arrives before the
                // list exists.
                if (!m_bEventsCreated)
                {
                    m_ifMailData.OnSharedFolderEvent += new MailDeliverySharedFolderEventHandler(DataEvent);

                    m_bEventsCreated = true;
                }
            }
        }

        private MailDeliverySharedFolder SelectedMailDeliverySharedFolder
        {
            get { return elvSharedFolders.SelectedItemTag as MailDeliverySharedFolder; }
        }

        private void RefreshListView()
        {
            // Kept across Clear and matched again by IDSharedFolder, so the same share stays
            // selected after a rebuild.
            MailDeliverySharedFolder selected = SelectedMailDeliverySharedFolder;
            elvSharedFolders.Items.Clear();
            foreach (MailDeliverySharedFolder folder in m_ifMailData.SharedFolderList)
            {
                ListViewItem item = new ListViewItem(folder.SharedFolderName);
                // Makes one full pass over the user list per folder; for example, 4 folders and 50
                // users make 200 comparisons.
                item.SubItems.Add(OwnerName(folder));

                item.Tag = folder;
                item.Selected = (selected != null && selected.IDSharedFolder == folder.IDSharedFolder);
                elvSharedFolders.Items.Add(item);
            }
            EnableControls();
            elvSharedFolders.ResizeColumns();
        }

        private void EnableControls()
        {
            // Delete is the only button that depends on the selection, and it needs exactly one
            // row.
            bool bEnable = (elvSharedFolders.SelectedItems.Count == 1);
            tsbDelete.Enabled = bEnable;
        }

        /// <summary>
        /// The user whose folder is shared; blank when that user no longer exists.
        /// </summary>
        private string OwnerName(MailDeliverySharedFolder folder)
        {
            string strOwner = string.Empty;
            // The loop does not stop at a match, so if several users share an ID the last one's
            // name wins.
            foreach (UserData user in m_ifUserData.UserList)
            {
                if (user.IDUserData == folder.IDUserData)
                {
                    strOwner = user.UserName;
                }
            }
            return strOwner;
        }

        private void DataEvent(object sender, EventArgs e)
        {
            // Raised off the UI thread by the data object.
            this.Invoke(new MethodInvoker(() => RefreshListView()));
        }

        #region Event handlers

        private void Delete_Handler(object sender, EventArgs e)
        {
            MailDeliverySharedFolder folder = SelectedMailDeliverySharedFolder;
            if (folder != null)
            {
                try
                {
                    // Exceptions from the confirmation or the delete are only logged, and the list
                    // is left as it was.
                    if (HelperUtils.ConfirmationDialog(string.Format(Properties.Resources.ConfirmDeleteSharedFolder, folder.SharedFolderName), Properties.Resources.PleaseConfirmCaption))
                    {
                        m_ifMailData.DeleteSharedFolder(folder);
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("SharedFoldersPanel::Delete_Handler", ex);
                }
            }
        }

        private void Refresh_Handler(object sender, EventArgs e)
        {
            RefreshListView();
        }

        private void elvSharedFolders_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        #endregion

        #endregion

        #region Component Designer generated code

        private IContainer components = null;
        private ToolStrip tsMenu;
        private ToolStripButton tsbDelete;
        private ToolStripButton tsbRefresh;
        private EncoreListView elvSharedFolders;
        private ColumnHeader chName;
        private ColumnHeader chOwner;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && m_bEventsCreated)
            {
                // Removes the handler added when the page was first shown; the new delegate equals
                // that one because it wraps the same method on this instance.
                m_ifMailData.OnSharedFolderEvent -= new MailDeliverySharedFolderEventHandler(DataEvent);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Double-clicking the list runs Refresh_Handler and opens no editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tsMenu = new System.Windows.Forms.ToolStrip();
            this.tsbDelete = new System.Windows.Forms.ToolStripButton();
            this.tsbRefresh = new System.Windows.Forms.ToolStripButton();
            this.elvSharedFolders = new EncoreControls.EncoreListView();
            this.chName = new System.Windows.Forms.ColumnHeader();
            this.chOwner = new System.Windows.Forms.ColumnHeader();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            this.tsMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // tsMenu
            // 
            this.tsMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbDelete,
            this.tsbRefresh});
            this.tsMenu.Location = new System.Drawing.Point(0, 0);
            this.tsMenu.Name = "tsMenu";
            this.tsMenu.Size = new System.Drawing.Size(600, 25);
            this.tsMenu.TabIndex = 0;
            // 
            // tsbDelete
            // 
            this.tsbDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbDelete.Name = "tsbDelete";
            this.tsbDelete.Text = "&Delete";
            this.tsbDelete.Click += new System.EventHandler(this.Delete_Handler);
            // 
            // tsbRefresh
            // 
            this.tsbRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbRefresh.Name = "tsbRefresh";
            this.tsbRefresh.Text = "&Refresh";
            this.tsbRefresh.Click += new System.EventHandler(this.Refresh_Handler);
            // 
            // elvSharedFolders
            // 
            this.elvSharedFolders.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chName,
            this.chOwner});
            this.elvSharedFolders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elvSharedFolders.Location = new System.Drawing.Point(0, 25);
            this.elvSharedFolders.Name = "elvSharedFolders";
            this.elvSharedFolders.Size = new System.Drawing.Size(600, 375);
            this.elvSharedFolders.SortColumn = 0;
            this.elvSharedFolders.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.elvSharedFolders.TabIndex = 1;
            this.elvSharedFolders.UseCompatibleStateImageBehavior = false;
            this.elvSharedFolders.SelectedIndexChanged += new System.EventHandler(this.elvSharedFolders_SelectedIndexChanged);
            this.elvSharedFolders.DoubleClick += new System.EventHandler(this.Refresh_Handler);
            // 
            // chName
            // 
            this.chName.Text = "Name";
            this.chName.Width = 250;
            // 
            // chOwner
            // 
            this.chOwner.Text = "Owner";
            this.chOwner.Width = 200;
            // 
            // SharedFoldersPanel
            // 
            this.Controls.Add(this.elvSharedFolders);
            this.Controls.Add(this.tsMenu);
            this.Name = "SharedFoldersPanel";
            this.Size = new System.Drawing.Size(600, 400);
            this.VisibleChanged += new System.EventHandler(this.SharedFoldersPanel_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            this.tsMenu.ResumeLayout(false);
            this.tsMenu.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
