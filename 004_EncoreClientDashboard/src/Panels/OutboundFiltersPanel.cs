/*
 * Lists the outbound filters in a sortable list view and lets the user add, edit or delete them
 * through a modal editor. Each time the panel is shown it reloads the list from the user data
 * object. The first time, it also subscribes to that object's filter change event, and each event
 * rebuilds the list with the current selection kept. Delete asks only for confirmation before it
 * removes a filter. The data object must be assigned before the panel first becomes visible.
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
    /// Settings page listing the outbound filters; New and Edit open the filter editor.
    /// </summary>
    public class OutboundFiltersPanel : EncoreSettingsPanel
    {
        #region Fields

        /// <summary>
        /// Supplies the filter list, is passed to the editor, and performs deletions; its filter
        /// event triggers rebuilds.
        /// </summary>
        private IUserDataDAO m_ifUserDataDAO;

        /// <summary>
        /// Makes the subscription happen once, and lets Dispose remove it only if it was made.
        /// </summary>
        private bool m_bEventsCreated = false;

        #endregion

        #region Properties

        /// <summary>
        /// Set by the settings panel before this page is shown.
        /// </summary>
        public IUserDataDAO UserDataDAO { set { m_ifUserDataDAO = value; } }

        #endregion

        #region Construction

        public OutboundFiltersPanel()
        {
            InitializeComponent();
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Runs on every show and hide; only a show outside the designer does any work.
        /// </summary>
        private void OutboundFiltersPanel_VisibleChanged(object sender, EventArgs e)
        {
            if (!DesignMode && Visible)
            {
                RefreshListView();
                // Subscribed once, after the first fill, so an event never arrives before the
                // list exists.
                if (!m_bEventsCreated)
                {
                    m_ifUserDataDAO.OnOutboundFilterEvent += new OutboundFilterEventHandler(DataEvent);

                    m_bEventsCreated = true;
                }
            }
        }

        /// <summary>
        /// Null when nothing is selected or the tag is not an OutboundFilter; the handlers then do
        /// nothing.
        /// </summary>
        private OutboundFilter SelectedOutboundFilter
        {
            get { return elvOutboundFilters.SelectedItemTag as OutboundFilter; }
        }

        private void RefreshListView()
        {
            // The selection is read before Clear empties it, and the fresh objects are then
            // matched by UniqueID.
            OutboundFilter selected = SelectedOutboundFilter;
            elvOutboundFilters.Items.Clear();
            foreach (OutboundFilter filter in m_ifUserDataDAO.OutboundFilterList)
            {
                // A filter that does not check the address shows "*" in place of its EmailValue.
                ListViewItem item = new ListViewItem((filter.CheckEmail ? filter.EmailValue : "*"));
                item.SubItems.Add(HelperStrings.AsYesNo(filter.Allowed));
                // A limit of 500 with EnableSizeLimit set shows "500"; with it cleared, the
                // not-applicable text is shown.
                item.SubItems.Add((filter.EnableSizeLimit ? filter.SizeLimit.ToString() : Properties.Resources.NotApplicable));

                item.Tag = filter;
                item.Selected = (selected != null && selected.UniqueID == filter.UniqueID);
                elvOutboundFilters.Items.Add(item);
            }
            // Runs after the loop because the rebuilt selection may differ from the old one.
            EnableControls();
            elvOutboundFilters.ResizeColumns();
        }

        /// <summary>
        /// Exactly one selected row enables Edit and Delete; zero or several disable both.
        /// </summary>
        private void EnableControls()
        {
            bool bEnable = (elvOutboundFilters.SelectedItems.Count == 1);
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
        /// The using block disposes the form after the modal dialog; the result is ignored.
        /// </summary>
        private void New_Handler(object sender, EventArgs e)
        {
            using (OutboundFilterEditForm frm = new OutboundFilterEditForm(m_ifUserDataDAO))
            {
                frm.ShowDialog();
            }
        }

        /// <summary>
        /// Also wired to the list's DoubleClick, where no row may be selected.
        /// </summary>
        private void Edit_Handler(object sender, EventArgs e)
        {
            OutboundFilter filter = SelectedOutboundFilter;
            if (filter != null)
            {
                using (OutboundFilterEditForm frm = new OutboundFilterEditForm(m_ifUserDataDAO, filter))
                {
                    frm.ShowDialog();
                }
            }
        }

        private void Delete_Handler(object sender, EventArgs e)
        {
            OutboundFilter filter = SelectedOutboundFilter;
            if (filter != null)
            {
                // Exceptions from the confirmation or the deletion are logged, not shown to the
                // user.
                try
                {
                    if (HelperUtils.ConfirmationDialog(string.Format(Properties.Resources.ConfirmDeleteOutboundFilter, filter.EmailValue), Properties.Resources.PleaseConfirmCaption))
                    {
                        m_ifUserDataDAO.DeleteOutboundFilter(filter);
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("OutboundFiltersPanel::Delete_Handler", ex);
                }
            }
        }

        private void Refresh_Handler(object sender, EventArgs e)
        {
            RefreshListView();
        }

        private void elvOutboundFilters_SelectedIndexChanged(object sender, EventArgs e)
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
        private EncoreListView elvOutboundFilters;
        private ColumnHeader chAddress;
        private ColumnHeader chAllowed;
        private ColumnHeader chSizeLimit;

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
                m_ifUserDataDAO.OnOutboundFilterEvent -= new OutboundFilterEventHandler(DataEvent);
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
            this.elvOutboundFilters = new EncoreControls.EncoreListView();
            this.chAddress = new System.Windows.Forms.ColumnHeader();
            this.chAllowed = new System.Windows.Forms.ColumnHeader();
            this.chSizeLimit = new System.Windows.Forms.ColumnHeader();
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
            // elvOutboundFilters
            // 
            this.elvOutboundFilters.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chAddress,
            this.chAllowed,
            this.chSizeLimit});
            this.elvOutboundFilters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elvOutboundFilters.Location = new System.Drawing.Point(0, 25);
            this.elvOutboundFilters.Name = "elvOutboundFilters";
            this.elvOutboundFilters.Size = new System.Drawing.Size(600, 375);
            this.elvOutboundFilters.SortColumn = 0;
            this.elvOutboundFilters.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.elvOutboundFilters.TabIndex = 1;
            this.elvOutboundFilters.UseCompatibleStateImageBehavior = false;
            this.elvOutboundFilters.SelectedIndexChanged += new System.EventHandler(this.elvOutboundFilters_SelectedIndexChanged);
            this.elvOutboundFilters.DoubleClick += new System.EventHandler(this.Edit_Handler);
            // 
            // chAddress
            // 
            this.chAddress.Text = "Address";
            this.chAddress.Width = 250;
            // 
            // chAllowed
            // 
            this.chAllowed.Text = "Allowed";
            this.chAllowed.Width = 80;
            // 
            // chSizeLimit
            // 
            this.chSizeLimit.Text = "Size Limit (kB)";
            this.chSizeLimit.Width = 100;
            // 
            // OutboundFiltersPanel
            // 
            this.Controls.Add(this.elvOutboundFilters);
            this.Controls.Add(this.tsMenu);
            this.Name = "OutboundFiltersPanel";
            this.Size = new System.Drawing.Size(600, 400);
            this.VisibleChanged += new System.EventHandler(this.OutboundFiltersPanel_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            this.tsMenu.ResumeLayout(false);
            this.tsMenu.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
