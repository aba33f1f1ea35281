/*
 * Shows the gateways from the user-data interface in a sorted, single-select list with name, SMTP
 * host, SMTP port and TLS-only columns, and lets the user add, edit or delete them from toolbar
 * buttons, a context menu and double-click. The three data interfaces must be set through the
 * write-only properties before the panel loads, because Load reads the list and subscribes to the
 * gateway event. After the edit form or a delete, the panel does not redraw the list itself. The
 * list is rebuilt when the gateway event arrives, on Refresh (F5), or through the public refresh
 * method. Each rebuild tries to keep the selection by gateway name and then updates which actions
 * are enabled.
 */
using EncoreClientDashboard.Forms;
using EncoreClientLibrary.Types;
using EncoreControls;
using EncoreUtils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EncoreClientDashboard.Panels
{
    public class GatewaysPanel : EncoreSettingsPanel
    {
        #region Fields

        /// <summary>
        /// Supplies the gateway list, the gateway event, the user-dependency check and the delete
        /// call. Load dereferences it without a null check, so it must be set first.
        /// </summary>
        private EncoreClientLibrary.Interfaces.IUserDataDAO m_IFUserData;
        /// <summary>
        /// Only passed on to GatewayEditForm; the panel never calls it itself.
        /// </summary>
        private EncoreClientLibrary.Interfaces.IMailSettingsDAO m_ifMailSettingsDAO;
        private EncoreClientLibrary.Interfaces.IEncoreCommon m_ifEncoreCommon;
        #endregion

        #region Properties

        /// <summary>
        /// Setters only, with no getters. Assign all three before the panel's Load event fires.
        /// </summary>
        public EncoreClientLibrary.Interfaces.IUserDataDAO IFUserData { set { m_IFUserData = value; } }
        public EncoreClientLibrary.Interfaces.IMailSettingsDAO IFMailSettingsDAO { set { m_ifMailSettingsDAO = value; } }
        public EncoreClientLibrary.Interfaces.IEncoreCommon IFEncoreCommon { set { m_ifEncoreCommon = value; } }
        #endregion

        #region Construction

        /// ************************************************************************
        /// <summary>
        /// Standard constructor.
        /// </summary>
        /// 
        /// ************************************************************************
        public GatewaysPanel()
        {
            // Builds the controls and wires their events without touching the data interfaces, so
            // the panel can be created before they are assigned.
            InitializeComponent();
        }
        /// <summary>
        /// Owns designer components such as the context menu; Dispose releases it.
        /// </summary>
        private IContainer components;

        #endregion

        #region Private Functions

        /// ************************************************************************
        /// <summary>
        /// Refresh data on form load.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// ************************************************************************
        void GatewaysPanel_Load(object sender, EventArgs e)
        {
            // The data interfaces are used only at run time, so in design mode the list stays
            // empty and no event is hooked.
            if (!DesignMode)
            {
                RefreshListView();
                // Subscribed only after the first fill, so an event cannot arrive before the list
                // exists. The handler is removed when the panel is disposed.
                m_IFUserData.OnGatewayEvent += new EncoreClientLibrary.Types.EncoreClientGatewayEventHandler(m_IFUserData_OnGatewayEvent);
            }
        }

        /// ************************************************************************
        /// <summary>
        /// Gets selected gateway.
        /// </summary>
        /// 
        /// <value>
        /// The selected gateway data.
        /// </value>
        /// ************************************************************************
        EncoreClientGateway SelectedGatewayData
        {
            get
            {
                // Stays null unless exactly one row is selected and its Tag holds a gateway; Edit
                // and Delete both treat null as "do nothing".
                EncoreClientGateway ecgTemp = null;

                if (elvGateways.SelectedItems.Count == 1)
                {
                    ListViewItem item = elvGateways.SelectedItems[0];
                    if (item != null)
                    {
                        // The as-cast yields null rather than throwing if a row's Tag is not a
                        // gateway.
                        ecgTemp = item.Tag as EncoreClientGateway;
                    }
                }
                return ecgTemp;
            }
        }

        /// ************************************************************************
        /// <summary>
        /// Refresh the list of gateways.
        /// </summary>
        /// 
        /// ************************************************************************
        void RefreshListView()
        {
            // Rows are rebuilt from scratch, so the selection is remembered by display name rather
            // than by row object.
            string sName = string.Empty;

            // Stash selected name so we can reselect.
            if (elvGateways.SelectedItems.Count == 1)
            {
                sName = elvGateways.SelectedItems[0].Text;
            }

            elvGateways.Items.Clear();

            // Pull the list again.
            foreach (EncoreClientGateway ecg in m_IFUserData.GatewayList)
            {
                // Sub-items are added in the same order as the columns: name, host, port, then
                // TLS-only shown as yes/no text.
                ListViewItem item = new ListViewItem(ecg.GatewayName);
                item.SubItems.Add(ecg.SMTPHost);
                item.SubItems.Add(ecg.SMTPPort.ToString());
                item.SubItems.Add(HelperStrings.AsYesNo(ecg.TLSOnly));

                // The Tag links the row back to its gateway object, which SelectedGatewayData
                // reads for edit and delete.
                item.Tag = ecg;

                // If "B" was selected among gateways "A", "B" and "C", the new "B" row is marked
                // selected. If "B" is no longer in the list, nothing ends up selected.
                if (ecg.GatewayName == sName)
                {
                    item.Selected = true;
                }

                elvGateways.Items.Add(item);
            }

            // Must follow the rebuild because the selection may have changed. If the selected
            // gateway is gone, Edit and Delete become disabled.
            EnableControls();

            elvGateways.ResizeColumns();
        }

        /// ************************************************************************
        /// <summary>
        /// Enable/Disable controls based on context.
        /// </summary>
        /// 
        /// ************************************************************************
        void EnableControls()
        {
            // Only the toolbar buttons are set here; New is never disabled. The context-menu items
            // are set separately when the menu opens.
            bool fEnable = (elvGateways.SelectedItems.Count == 1);

            tsbEdit.Enabled = fEnable;
            tsbDelete.Enabled = fEnable;
        }

        /// ************************************************************************
        /// <summary>
        /// Refreshes the display.
        /// </summary>
        /// <param name="e">The gateway event arguments.</param>
        /// ************************************************************************
        void m_IFUserData_OnGatewayEvent(object sender, EncoreClientLibrary.Types.EncoreClientGatewayEventArgs e)
        {
            // The event may be raised off the UI thread, so Invoke moves the refresh onto it. The
            // raiser waits until the refresh finishes. Invoke needs the control's window handle to
            // exist.
            this.Invoke(new MethodInvoker(() => OnGatewayEvent(e)));
        }
        void OnGatewayEvent(EncoreClientLibrary.Types.EncoreClientGatewayEventArgs e)
        {
            // Wraps the refresh in an entry/exit trace scope at minimal level.
            using (TraceLogger.LogEntryExit(TraceLogger.TraceLevel.TRACE_LEVEL_MINIMAL, "GatewaysPanel::OnGatewayEvent()"))
            {
                RefreshListView();        // Refresh the list
            }
        }

        /// ************************************************************************
        /// <summary>
        /// Enable/disable context menu options.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// ************************************************************************
        private void cmsListView_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Computed when the menu opens rather than on selection change, using the same
            // single-selection rule as EnableControls.
            bool fEnable = (elvGateways.SelectedItems.Count == 1);

            tsmiEdit.Enabled = fEnable;
            tsmiDelete.Enabled = fEnable;
        }

        #region Event handlers

        /// ************************************************************************
        /// <summary>
        /// Start process of a new gateway.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// ************************************************************************
        private void New_Handler(object sender, EventArgs e)
        {
            NewGateway();
        }

        /// ************************************************************************
        /// <summary>
        /// Edit selected gateway.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// ************************************************************************
        private void Edit_Handler(object sender, EventArgs e)
        {
            // Also reached by double-clicking the list. With no single selection, EditGateway does
            // nothing.
            EditGateway();
        }

        /// ************************************************************************
        /// <summary>
        /// Delete the selected gateway.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// ************************************************************************
        private void Delete_Handler(object sender, EventArgs e)
        {
            // Any exception from the user check, the dialogs or the delete is only logged. The
            // user sees no error message.
            try
            {
                DeleteGateway();
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("GatewaysPanel::Delete_Handler", ex);
            }
        }

        #endregion

        #region Action Functions

        /// ************************************************************************
        /// <summary>
        /// New gateway.
        /// </summary>
        /// 
        /// ************************************************************************
        void NewGateway()
        {
            // The form is disposed as soon as the modal dialog closes. No refresh follows here, so
            // a new gateway appears only through the gateway event or a manual refresh.
            using (GatewayEditForm frm = new GatewayEditForm(m_IFUserData, m_ifMailSettingsDAO, m_ifEncoreCommon))
            {
                frm.ShowDialog();
            }
        }

        /// ************************************************************************
        /// <summary>
        /// Edit the selected gateway.
        /// </summary>
        /// 
        /// ************************************************************************
        void EditGateway()
        {
            EncoreClientGateway ecgTemp = SelectedGatewayData;
            if (ecgTemp != null)
            {
                // The overload with the selected gateway object opens the form for that gateway
                // instead of a new one.
                using (GatewayEditForm frm = new GatewayEditForm(m_IFUserData, m_ifMailSettingsDAO, m_ifEncoreCommon, ecgTemp))
                {
                    frm.ShowDialog();
                }
            }
        }

        /// ************************************************************************
        /// <summary>
        /// Delete the selected gateway.
        /// </summary>
        /// 
        /// ************************************************************************
        void DeleteGateway()
        {
            EncoreClientGateway ecgTemp = SelectedGatewayData;
            if (ecgTemp != null)
            {
                // Make sure there are no users dependant on the gateway.
                if (m_IFUserData.GatewayHasUsers(ecgTemp))
                {
                    // Returns after the warning, so the confirmation is never shown and nothing is
                    // deleted.
                    HelperUtils.WarningDialog(Properties.Resources.GatewayHasUsersError);
                    return;
                }

                // Make sure it's what they want to do.
                if (!HelperUtils.ConfirmationDialog(string.Format(Properties.Resources.ConfirmDeleteGateway, ecgTemp.GatewayName), Properties.Resources.PleaseConfirmCaption))
                {
                    return;
                }
                // Reached only when the gateway has no users and the user confirmed. The list is
                // not rebuilt here; it waits for the gateway event.
                m_IFUserData.DeleteGateway(ecgTemp);
            }
        }

        #endregion

        private void encoreListView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Wired to the list's SelectedIndexChanged so the toolbar tracks every selection
            // change.
            EnableControls();
        }

        #endregion

        /// <summary>
        /// Lets owning code force a rebuild. It touches controls directly, so call it from the UI
        /// thread.
        /// </summary>
        public void PublicRefreshListView()
        {
            RefreshListView();
        }


        /// <summary>
        /// Bound to the context menu's Refresh item, which also has the F5 shortcut.
        /// </summary>
        private void tsmiRefresh_Click(object sender, EventArgs e)
        {
            RefreshListView();
        }




        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The null check covers a panel disposed without the interface ever being set.
            // Removing a new delegate instance works because delegates compare by target and
            // method. This stops the data source from calling into a disposed panel.
            if (disposing && (m_IFUserData != null))
            {
                m_IFUserData.OnGatewayEvent -= new EncoreClientLibrary.Types.EncoreClientGatewayEventHandler(m_IFUserData_OnGatewayEvent);
            }
            // Releases the container-owned components, including the context menu.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(GatewaysPanel));
            elvGateways = new EncoreControls.EncoreListView();
            chName = new ColumnHeader();
            chSMTPHost = new ColumnHeader();
            chSMTPPort = new ColumnHeader();
            cmsListView = new ContextMenuStrip(components);
            tsmiNew = new ToolStripMenuItem();
            tsmiEdit = new ToolStripMenuItem();
            tsmiDelete = new ToolStripMenuItem();
            toolStripMenuItem1 = new ToolStripSeparator();
            tsmiRefresh = new ToolStripMenuItem();
            tsMenu = new ToolStrip();
            tsbNew = new ToolStripButton();
            tsbEdit = new ToolStripButton();
            tsbDelete = new ToolStripButton();
            chTLSOnly = new ColumnHeader();
            ((ISupportInitialize)epErrors).BeginInit();
            cmsListView.SuspendLayout();
            tsMenu.SuspendLayout();
            SuspendLayout();
            // 
            // elvGateways
            // 
            elvGateways.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            elvGateways.Columns.AddRange(new ColumnHeader[] { chName, chSMTPHost, chSMTPPort, chTLSOnly });
            elvGateways.ContextMenuStrip = cmsListView;
            elvGateways.FullRowSelect = true;
            elvGateways.HideSelection = false;
            elvGateways.Location = new Point(3, 42);
            elvGateways.MultiSelect = false;
            elvGateways.Name = "elvGateways";
            elvGateways.Size = new Size(634, 355);
            elvGateways.SortColumn = 0;
            elvGateways.Sorting = SortOrder.Ascending;
            elvGateways.TabIndex = 2;
            elvGateways.UseCompatibleStateImageBehavior = false;
            elvGateways.View = View.Details;
            elvGateways.SelectedIndexChanged += new EventHandler(encoreListView1_SelectedIndexChanged);
            elvGateways.DoubleClick += new EventHandler(Edit_Handler);
            // 
            // chName
            // 
            chName.Text = "Name";
            chName.Width = 80;
            // 
            // chSMTPHost
            // 
            chSMTPHost.Text = "SMTP Host";
            chSMTPHost.Width = 80;
            // 
            // chSMTPPort
            // 
            chSMTPPort.Text = "SMTP Port";
            chSMTPPort.Width = 80;
            // 
            // cmsListView
            // 
            cmsListView.Items.AddRange(new ToolStripItem[] {
            tsmiNew,
            tsmiEdit,
            tsmiDelete,
            toolStripMenuItem1,
            tsmiRefresh});
            cmsListView.Name = "cmsListView";
            cmsListView.Size = new Size(156, 98);
            cmsListView.Opening += new CancelEventHandler(cmsListView_Opening);
            // 
            // tsmiNew
            // 
            tsmiNew.Image = (Image)resources.GetObject("tsmiNew.Image");
            tsmiNew.Name = "tsmiNew";
            tsmiNew.Size = new Size(155, 22);
            tsmiNew.Text = "New Gateway";
            tsmiNew.Click += New_Handler;
            // 
            // tsmiEdit
            // 
            tsmiEdit.Font = new Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            tsmiEdit.Image = (Image)resources.GetObject("tsmiEdit.Image");
            tsmiEdit.Name = "tsmiEdit";
            tsmiEdit.Size = new Size(155, 22);
            tsmiEdit.Text = "Edit Gateway";
            tsmiEdit.Click += Edit_Handler;
            // 
            // tsmiDelete
            // 
            tsmiDelete.Image = (Image)resources.GetObject("tsmiDelete.Image");
            tsmiDelete.Name = "tsmiDelete";
            tsmiDelete.Size = new Size(155, 22);
            tsmiDelete.Text = "Delete Gateway";
            tsmiDelete.Click += Delete_Handler;
            // 
            // toolStripMenuItem1
            // 
            toolStripMenuItem1.Name = "toolStripMenuItem1";
            toolStripMenuItem1.Size = new Size(152, 6);
            // 
            // tsmiRefresh
            // 
            tsmiRefresh.Name = "tsmiRefresh";
            tsmiRefresh.ShortcutKeys = Keys.F5;
            tsmiRefresh.Size = new Size(155, 22);
            tsmiRefresh.Text = "Refresh";
            tsmiRefresh.Click += tsmiRefresh_Click;
            // 
            // tsMenu
            // 
            tsMenu.GripStyle = ToolStripGripStyle.Hidden;
            tsMenu.ImageScalingSize = new Size(32, 32);
            tsMenu.Items.AddRange(new ToolStripItem[] {
            tsbNew,
            tsbEdit,
            tsbDelete});
            tsMenu.Location = new Point(0, 0);
            tsMenu.Name = "tsMenu";
            tsMenu.Size = new Size(640, 39);
            tsMenu.TabIndex = 1;
            tsMenu.Text = "tsUsers";
            // 
            // tsbNew
            // 
            tsbNew.Image = (Image)resources.GetObject("tsbNew.Image");
            tsbNew.ImageTransparentColor = Color.Magenta;
            tsbNew.Name = "tsbNew";
            tsbNew.Size = new Size(67, 36);
            tsbNew.Text = "New";
            tsbNew.Click += New_Handler;
            // 
            // tsbEdit
            // 
            tsbEdit.Image = (Image)resources.GetObject("tsbEdit.Image");
            tsbEdit.ImageTransparentColor = Color.Magenta;
            tsbEdit.Name = "tsbEdit";
            tsbEdit.Size = new Size(63, 36);
            tsbEdit.Text = "Edit";
            tsbEdit.Click += Edit_Handler;
            // 
            // tsbDelete
            // 
            tsbDelete.Image = (Image)resources.GetObject("tsbDelete.Image");
            tsbDelete.ImageTransparentColor = Color.Magenta;
            tsbDelete.Name = "tsbDelete";
            tsbDelete.Size = new Size(76, 36);
            tsbDelete.Text = "Delete";
            tsbDelete.Click += Delete_Handler;
            // 
            // chTLSOnly
            // 
            chTLSOnly.Text = "TLS Only";
            chTLSOnly.Width = 80;
            // 
            // GatewaysPanel
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            Controls.Add(elvGateways);
            Controls.Add(tsMenu);
            Name = "GatewaysPanel";
            Load += new EventHandler(GatewaysPanel_Load);
            ((ISupportInitialize)epErrors).EndInit();
            cmsListView.ResumeLayout(false);
            tsMenu.ResumeLayout(false);
            tsMenu.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        /// <summary>
        /// Created and laid out in InitializeComponent. The toolbar and context menu both route to
        /// the same New, Edit and Delete handlers.
        /// </summary>
        private EncoreListView elvGateways;
        private System.Windows.Forms.ColumnHeader chName;
        private System.Windows.Forms.ColumnHeader chSMTPHost;
        private System.Windows.Forms.ColumnHeader chSMTPPort;
        private System.Windows.Forms.ToolStrip tsMenu;
        private System.Windows.Forms.ToolStripButton tsbNew;
        private System.Windows.Forms.ToolStripButton tsbEdit;
        private System.Windows.Forms.ToolStripButton tsbDelete;
        private System.Windows.Forms.ContextMenuStrip cmsListView;
        private System.Windows.Forms.ToolStripMenuItem tsmiNew;
        private System.Windows.Forms.ToolStripMenuItem tsmiEdit;
        private System.Windows.Forms.ToolStripMenuItem tsmiDelete;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem tsmiRefresh;
        private System.Windows.Forms.ColumnHeader chTLSOnly;
    }
}
