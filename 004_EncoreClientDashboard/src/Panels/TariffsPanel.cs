/*
 * Lists the tariffs returned by the tariff object with their airtime rate and increment, and opens
 * the tariff editor for new, edited or copied tariffs. A tariff is deleted only when the comms
 * data reports no connection using it. Each time the page becomes visible the list is rebuilt. The
 * first time, the page also subscribes to the tariff event, whose handler rebuilds the list on the
 * UI thread, and Dispose detaches that handler. Both data objects must be set through the
 * write-only properties before the page is first shown.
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
    /// Settings page listing the tariffs; New, Edit and Copy open the tariff editor.
    /// </summary>
    public class TariffsPanel : EncoreSettingsPanel
    {
        #region Fields

        private ITariff m_ifTariff;
        /// <summary>
        /// Used only by Delete_Handler for the connection check; unlike m_ifTariff, it is never
        /// passed to the editor.
        /// </summary>
        private ICommsDAO m_ifCommsDAO;

        private bool m_bEventsCreated = false;

        #endregion

        #region Properties

        /// <summary>
        /// Set by the settings panel before this page is shown.
        /// </summary>
        public ITariff IFTariff { set { m_ifTariff = value; } }
        public ICommsDAO IFCommsDAO { set { m_ifCommsDAO = value; } }

        #endregion

        #region Construction

        public TariffsPanel()
        {
            InitializeComponent();
        }

        #endregion

        #region Private Functions

        private void TariffsPanel_VisibleChanged(object sender, EventArgs e)
        {
            // The DesignMode guard keeps the designer from touching the tariff object, which is
            // unset there.
            if (!DesignMode && Visible)
            {
                RefreshListView();
                // Subscribed once, after the first fill, so an event never arrives before the
                // list exists.
                if (!m_bEventsCreated)
                {
                    m_ifTariff.OnTariffEvent += new TariffEventHandler(DataEvent);

                    m_bEventsCreated = true;
                }
            }
        }

        private Tariff SelectedTariff
        {
            get { return elvTariffs.SelectedItemTag as Tariff; }
        }

        private void RefreshListView()
        {
            // Saved before Clear and restored by UniqueID, so a reloaded list keeps the same
            // tariff selected.
            Tariff selected = SelectedTariff;
            elvTariffs.Items.Clear();
            foreach (Tariff tariff in m_ifTariff.GetTariffList(0))
            {
                ListViewItem item = new ListViewItem(tariff.Description);
                // The rate column reads value slash unit, so 5 and min give 5 / min. The increment
                // column has no slash, so 30 and sec give 30 sec.
                item.SubItems.Add(string.Format("{0} / {1}", tariff.AirtimeRateValue, tariff.AirtimeRateUnit));
                item.SubItems.Add(string.Format("{0} {1}", tariff.AirtimeIncrementValue, tariff.AirtimeIncrementUnit));

                item.Tag = tariff;
                item.Selected = (selected != null && selected.UniqueID == tariff.UniqueID);
                elvTariffs.Items.Add(item);
            }
            // Runs after the rows are added so the buttons match the restored selection.
            EnableControls();
            elvTariffs.ResizeColumns();
        }

        private void EnableControls()
        {
            // Edit, Copy and Delete need exactly one selected row; none or several turn all three
            // off.
            bool bEnable = (elvTariffs.SelectedItems.Count == 1);
            tsbEdit.Enabled = bEnable;
            tsbCopy.Enabled = bEnable;
            tsbDelete.Enabled = bEnable;
        }

        private void DataEvent(object sender, EventArgs e)
        {
            // Raised off the UI thread by the data object.
            this.Invoke(new MethodInvoker(() => RefreshListView()));
        }

        #region Event handlers

        /// <summary>
        /// Opens the editor with no tariff. The list is not reloaded here but by the tariff event
        /// or by Refresh.
        /// </summary>
        private void New_Handler(object sender, EventArgs e)
        {
            using (TariffEditForm frm = new TariffEditForm(m_ifTariff))
            {
                frm.ShowDialog();
            }
        }

        /// <summary>
        /// Also bound to DoubleClick on the list, where no row may be selected, hence the null
        /// check.
        /// </summary>
        private void Edit_Handler(object sender, EventArgs e)
        {
            Tariff tariff = SelectedTariff;
            if (tariff != null)
            {
                using (TariffEditForm frm = new TariffEditForm(m_ifTariff, tariff, false))
                {
                    frm.ShowDialog();
                }
            }
        }

        private void Copy_Handler(object sender, EventArgs e)
        {
            Tariff tariff = SelectedTariff;
            if (tariff != null)
            {
                // Differs from Edit only in passing true as the last argument; what that changes
                // lies in TariffEditForm.
                using (TariffEditForm frm = new TariffEditForm(m_ifTariff, tariff, true))
                {
                    frm.ShowDialog();
                }
            }
        }

        private void Delete_Handler(object sender, EventArgs e)
        {
            Tariff tariff = SelectedTariff;
            if (tariff != null)
            {
                // The usage check takes UniqueID while the delete takes IDTariff. Any exception
                // from either call or from the dialog is only written to the trace log.
                try
                {
                    // A tariff still chosen by a connection stays.
                    if (m_ifCommsDAO.TariffUsedByConnection(tariff.UniqueID))
                    {
                        HelperUtils.WarningDialog(Properties.Resources.TariffUsedByConnection);
                    }
                    else if (HelperUtils.ConfirmationDialog(string.Format(Properties.Resources.ConfirmDeleteTariff, tariff.Description), Properties.Resources.PleaseConfirmCaption))
                    {
                        m_ifTariff.DeleteTariff(tariff.IDTariff);
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("TariffsPanel::Delete_Handler", ex);
                }
            }
        }

        private void Refresh_Handler(object sender, EventArgs e)
        {
            RefreshListView();
        }

        private void elvTariffs_SelectedIndexChanged(object sender, EventArgs e)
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
        private ToolStripButton tsbCopy;
        private ToolStripButton tsbDelete;
        private ToolStripButton tsbRefresh;
        private EncoreListView elvTariffs;
        private ColumnHeader chDescription;
        private ColumnHeader chRate;
        private ColumnHeader chIncrement;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && m_bEventsCreated)
            {
                // Runs only if the handler was attached; the new delegate equals the attached one
                // because it wraps the same method on this instance.
                m_ifTariff.OnTariffEvent -= new TariffEventHandler(DataEvent);
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tsMenu = new System.Windows.Forms.ToolStrip();
            this.tsbNew = new System.Windows.Forms.ToolStripButton();
            this.tsbEdit = new System.Windows.Forms.ToolStripButton();
            this.tsbCopy = new System.Windows.Forms.ToolStripButton();
            this.tsbDelete = new System.Windows.Forms.ToolStripButton();
            this.tsbRefresh = new System.Windows.Forms.ToolStripButton();
            this.elvTariffs = new EncoreControls.EncoreListView();
            this.chDescription = new System.Windows.Forms.ColumnHeader();
            this.chRate = new System.Windows.Forms.ColumnHeader();
            this.chIncrement = new System.Windows.Forms.ColumnHeader();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            this.tsMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // tsMenu
            // 
            this.tsMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbNew,
            this.tsbEdit,
            this.tsbCopy,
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
            // tsbCopy
            // 
            this.tsbCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbCopy.Name = "tsbCopy";
            this.tsbCopy.Text = "&Copy";
            this.tsbCopy.Click += new System.EventHandler(this.Copy_Handler);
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
            // elvTariffs
            // 
            this.elvTariffs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chDescription,
            this.chRate,
            this.chIncrement});
            this.elvTariffs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elvTariffs.Location = new System.Drawing.Point(0, 25);
            this.elvTariffs.Name = "elvTariffs";
            this.elvTariffs.Size = new System.Drawing.Size(600, 375);
            this.elvTariffs.SortColumn = 0;
            this.elvTariffs.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.elvTariffs.TabIndex = 1;
            this.elvTariffs.UseCompatibleStateImageBehavior = false;
            this.elvTariffs.SelectedIndexChanged += new System.EventHandler(this.elvTariffs_SelectedIndexChanged);
            this.elvTariffs.DoubleClick += new System.EventHandler(this.Edit_Handler);
            // 
            // chDescription
            // 
            this.chDescription.Text = "Description";
            this.chDescription.Width = 250;
            // 
            // chRate
            // 
            this.chRate.Text = "Rate";
            this.chRate.Width = 120;
            // 
            // chIncrement
            // 
            this.chIncrement.Text = "Increment";
            this.chIncrement.Width = 120;
            // 
            // TariffsPanel
            // 
            this.Controls.Add(this.elvTariffs);
            this.Controls.Add(this.tsMenu);
            this.Name = "TariffsPanel";
            this.Size = new System.Drawing.Size(600, 400);
            this.VisibleChanged += new System.EventHandler(this.TariffsPanel_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            this.tsMenu.ResumeLayout(false);
            this.tsMenu.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
