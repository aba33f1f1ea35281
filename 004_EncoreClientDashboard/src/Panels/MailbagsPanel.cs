/*
 * Lists the stored mailbags in a sortable list view and lets the user add, edit or delete them
 * through a modal editor. Each time the panel is shown it reloads the list from the mailbag data
 * object. The first time, it also subscribes to that object's change event, and each event
 * rebuilds the list with the current selection kept. Before deleting, it asks the comms data
 * object whether a connection uses the mailbag. All three data objects must be assigned before the
 * panel first becomes visible.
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
    /// Settings page listing the mailbags; New and Edit open the mailbag editor.
    /// </summary>
    public class MailbagsPanel : EncoreSettingsPanel
    {
        #region Fields

        /// <summary>
        /// Supplies the listed mailbags and performs deletions; its change event triggers list
        /// rebuilds.
        /// </summary>
        private IMailbagDAO m_ifMailbagDAO;
        private ICommsDAO m_ifCommsDAO;
        private IMailSettingsDAO m_ifMailSettingsDAO;

        /// <summary>
        /// Makes the subscription happen once, and lets Dispose remove it only if it was made.
        /// </summary>
        private bool m_bEventsCreated = false;

        #endregion

        #region Properties

        /// <summary>
        /// Set by the settings panel before this page is shown.
        /// </summary>
        public IMailbagDAO IFMailbagDAO { set { m_ifMailbagDAO = value; } }
        /// <summary>
        /// Read only by Delete; if it is null, the failure happens inside the try block and is only
        /// logged.
        /// </summary>
        public ICommsDAO IFCommsDAO { set { m_ifCommsDAO = value; } }
        public IMailSettingsDAO MailSettingsDAO { set { m_ifMailSettingsDAO = value; } }

        #endregion

        #region Construction

        public MailbagsPanel()
        {
            InitializeComponent();
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Runs on every show and hide; only a show outside the designer does any work.
        /// </summary>
        private void MailbagsPanel_VisibleChanged(object sender, EventArgs e)
        {
            if (!DesignMode && Visible)
            {
                RefreshListView();
                // Subscribed once, after the first fill, so an event never arrives before the
                // list exists.
                if (!m_bEventsCreated)
                {
                    m_ifMailbagDAO.OnMailbagEvent += new MailbagEventHandler(DataEvent);

                    m_bEventsCreated = true;
                }
            }
        }

        /// <summary>
        /// Null when nothing is selected or the tag is not a Mailbag; the handlers then do nothing.
        /// </summary>
        private Mailbag SelectedMailbag
        {
            get { return elvMailbags.SelectedItemTag as Mailbag; }
        }

        private void RefreshListView()
        {
            // The selection is read before Clear empties it. Rows are rebuilt from freshly fetched
            // objects, so reselection matches by UniqueID: a selected row with UniqueID 7 is
            // selected again, and if it is gone nothing is selected.
            Mailbag selected = SelectedMailbag;
            elvMailbags.Items.Clear();
            foreach (Mailbag mailbag in m_ifMailbagDAO.GetMailbagList(0))
            {
                ListViewItem item = new ListViewItem(mailbag.MailbagName);
                item.SubItems.Add(mailbag.MaxMessages.ToString());
                item.SubItems.Add(mailbag.MaxMailbagSize.ToString());

                item.Tag = mailbag;
                item.Selected = (selected != null && selected.UniqueID == mailbag.UniqueID);
                elvMailbags.Items.Add(item);
            }
            // Runs after the loop because the rebuilt selection may differ from the old one.
            EnableControls();
            elvMailbags.ResizeColumns();
        }

        /// <summary>
        /// Exactly one selected row enables Edit and Delete; zero or several disable both.
        /// </summary>
        private void EnableControls()
        {
            bool bEnable = (elvMailbags.SelectedItems.Count == 1);
            tsbEdit.Enabled = bEnable;
            tsbDelete.Enabled = bEnable;
        }

        /// <summary>
        /// Invoke blocks the raising thread until the rebuild finishes on the UI thread.
        /// </summary>
        private void DataEvent(object sender, EventArgs e)
        {
            // Raised off the UI thread by the data object.
            this.Invoke(new MethodInvoker(() => RefreshListView()));
        }

        #region Event handlers

        /// <summary>
        /// The using block disposes the form once the modal dialog closes; the dialog result is
        /// ignored.
        /// </summary>
        private void New_Handler(object sender, EventArgs e)
        {
            using (MailbagEditForm frm = new MailbagEditForm(m_ifMailbagDAO, m_ifMailSettingsDAO))
            {
                frm.ShowDialog();
            }
        }

        /// <summary>
        /// Also wired to the list's DoubleClick, where no row may be selected.
        /// </summary>
        private void Edit_Handler(object sender, EventArgs e)
        {
            Mailbag mailbag = SelectedMailbag;
            if (mailbag != null)
            {
                using (MailbagEditForm frm = new MailbagEditForm(m_ifMailbagDAO, m_ifMailSettingsDAO, mailbag))
                {
                    frm.ShowDialog();
                }
            }
        }

        private void Delete_Handler(object sender, EventArgs e)
        {
            Mailbag mailbag = SelectedMailbag;
            if (mailbag != null)
            {
                // Exceptions from the usage check, the dialogs or the deletion are logged, not
                // shown.
                try
                {
                    // A mailbag still chosen by a connection stays.
                    if (m_ifCommsDAO.MailbagUsedByConnection(mailbag.UniqueID.ToString()))
                    {
                        HelperUtils.WarningDialog(Properties.Resources.MailbagUsedByConnection);
                    }
                    else if (HelperUtils.ConfirmationDialog(string.Format(Properties.Resources.ConfirmDeleteMailbag, mailbag.MailbagName), Properties.Resources.PleaseConfirmCaption))
                    {
                        m_ifMailbagDAO.DeleteMailbag(mailbag);
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("MailbagsPanel::Delete_Handler", ex);
                }
            }
        }

        private void Refresh_Handler(object sender, EventArgs e)
        {
            RefreshListView();
        }

        private void elvMailbags_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        #endregion

        #endregion

        #region Component Designer generated code

        private IContainer components = null;
        private ToolStrip tsMenu;
        private ToolStripButton tsbNew;
        private ToolStripButton tsbEdit;
        private ToolStripButton tsbDelete;
        private ToolStripButton tsbRefresh;
        private EncoreListView elvMailbags;
        private ColumnHeader chName;
        private ColumnHeader chMaxMessages;
        private ColumnHeader chMaxSize;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // A new delegate for the same method on this instance removes the one added on first
            // show.
            if (disposing && m_bEventsCreated)
            {
                m_ifMailbagDAO.OnMailbagEvent -= new MailbagEventHandler(DataEvent);
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tsMenu = new System.Windows.Forms.ToolStrip();
            this.tsbNew = new System.Windows.Forms.ToolStripButton();
            this.tsbEdit = new System.Windows.Forms.ToolStripButton();
            this.tsbDelete = new System.Windows.Forms.ToolStripButton();
            this.tsbRefresh = new System.Windows.Forms.ToolStripButton();
            this.elvMailbags = new EncoreControls.EncoreListView();
            this.chName = new System.Windows.Forms.ColumnHeader();
            this.chMaxMessages = new System.Windows.Forms.ColumnHeader();
            this.chMaxSize = new System.Windows.Forms.ColumnHeader();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            this.tsMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // tsMenu
            // 
            this.tsMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbNew,
            this.tsbEdit,
            this.tsbDelete,
            this.tsbRefresh});
            this.tsMenu.Location = new System.Drawing.Point(0, 0);
            this.tsMenu.Name = "tsMenu";
            this.tsMenu.Size = new System.Drawing.Size(600, 25);
            this.tsMenu.TabIndex = 0;
            // 
            // tsbNew
            // 
            this.tsbNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbNew.Name = "tsbNew";
            this.tsbNew.Text = "&New";
            this.tsbNew.Click += new System.EventHandler(this.New_Handler);
            // 
            // tsbEdit
            // 
            this.tsbEdit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbEdit.Name = "tsbEdit";
            this.tsbEdit.Text = "&Edit";
            this.tsbEdit.Click += new System.EventHandler(this.Edit_Handler);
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
            // elvMailbags
            // 
            this.elvMailbags.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chName,
            this.chMaxMessages,
            this.chMaxSize});
            this.elvMailbags.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elvMailbags.Location = new System.Drawing.Point(0, 25);
            this.elvMailbags.Name = "elvMailbags";
            this.elvMailbags.Size = new System.Drawing.Size(600, 375);
            this.elvMailbags.SortColumn = 0;
            this.elvMailbags.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.elvMailbags.TabIndex = 1;
            this.elvMailbags.UseCompatibleStateImageBehavior = false;
            this.elvMailbags.SelectedIndexChanged += new System.EventHandler(this.elvMailbags_SelectedIndexChanged);
            this.elvMailbags.DoubleClick += new System.EventHandler(this.Edit_Handler);
            // 
            // chName
            // 
            this.chName.Text = "Name";
            this.chName.Width = 250;
            // 
            // chMaxMessages
            // 
            this.chMaxMessages.Text = "Max Messages";
            this.chMaxMessages.Width = 100;
            // 
            // chMaxSize
            // 
            this.chMaxSize.Text = "Max Size";
            this.chMaxSize.Width = 100;
            // 
            // MailbagsPanel
            // 
            this.Controls.Add(this.elvMailbags);
            this.Controls.Add(this.tsMenu);
            this.Name = "MailbagsPanel";
            this.Size = new System.Drawing.Size(600, 400);
            this.VisibleChanged += new System.EventHandler(this.MailbagsPanel_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            this.tsMenu.ResumeLayout(false);
            this.tsMenu.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
