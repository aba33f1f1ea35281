/*
 * Lists the configured connections in a grouped list view and lets the user create, edit, copy and
 * delete them through dialogs, within the licence's connection limit. The four DAO interfaces are
 * injected through write-only setters and must all be assigned before Load, which loads the
 * licence and builds the list. RefreshListView joins each connection with mailbag and tariff names
 * and stores the connection's BaseSettings in each row's Tag. The edit, copy and delete handlers
 * read that Tag back from the selection. The comms DAO's update event rebuilds the list on the UI
 * thread, and button state is recomputed after every rebuild and selection change.
 */
using EncoreClientDashboard.Connections;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Settings;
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
    public class ConnectionsPanel : EncoreSettingsPanel
    {
        #region Members

        /// <summary>
        /// Supplies the connection list, deletion and schedule-usage checks, and raises the update
        /// event that drives list rebuilds.
        /// </summary>
        private ICommsDAO m_ifCommsDAO;
        /// <summary>
        /// Used to turn a connection's mailbag ID into a display name. It is also passed on to
        /// every edit dialog.
        /// </summary>
        private IMailbagDAO m_ifMailbagDAO;
        /// <summary>
        /// Source of the licence read on first Load.
        /// </summary>
        private IMailSettingsDAO m_ifMailSettingsDAO;
        /// <summary>
        /// Used to turn a connection's tariff ID into a display name.
        /// </summary>
        private ITariff m_ifTariff;

        private IContainer components;
        private ToolStrip tsMenu;
        private ToolStripButton tsbEdit;
        private ToolStripButton tsbCopy;
        private ToolStripButton tsbDelete;
        private EncoreListView elvConnections;
        private ColumnHeader chConnection;
        private ColumnHeader chTerminal;
        private ContextMenuStrip cmsConnections;
        private ToolStripMenuItem tsmiNewConnection;
        private ToolStripMenuItem tsmiEditConnection;
        private ToolStripMenuItem tsmiCopyConnection;
        private ToolStripMenuItem tsmiDeleteConnection;
        private ColumnHeader chMailbag;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem tsmiRefresh;
        private ToolStripButton tsbNew;
        private ColumnHeader chTariff;
        #endregion Members

        #region Properties
        /// <summary>
        /// Write-only injection point for the comms DAO. It must be set before the panel loads,
        /// because Load reads the connection list from it.
        /// </summary>
        public ICommsDAO IFCommsDAO
        {
            set
            {
                m_ifCommsDAO = value;
                // Subscribes to the assigned DAO so that any change it reports rebuilds the list.
                // Each assignment adds a subscription on the DAO being assigned.
                m_ifCommsDAO.OnConnectionsUpdateEvent += m_ifCommsDAO_OnConnectionsUpdateEvent;
            }
        }

        public IMailSettingsDAO IFMailSettingsDAO
        {
            set
            {
                m_ifMailSettingsDAO = value;
            }
        }

        public IMailbagDAO IFMailbagDAO
        {
            set
            {
                m_ifMailbagDAO = value;
            }
        }

        public ITariff IFTariff
        {
            set
            {
                m_ifTariff = value;
            }
        }

        #endregion Properties

        #region Update Handler

        private void m_ifCommsDAO_OnConnectionsUpdateEvent(object sender, EventArgs e)
        {
            // The DAO may raise this event off the UI thread, so the refresh is marshalled with
            // Invoke; Invoke blocks the raising thread until the list is rebuilt. Updates raised
            // before the panel's handle exists or after it is gone are skipped; Load rebuilds the list.
            if (!IsHandleCreated || IsDisposed)
            {
                return;
            }
            Invoke((MethodInvoker)(() => { HandleConnectionsUpdateEvent(); }));
        }

        /// <summary>
        /// Runs on the UI thread through the Invoke above, so it can touch the controls directly.
        /// </summary>
        private void HandleConnectionsUpdateEvent()
        {
            RefreshListView();
        }
        #endregion Update Handler
        #region Constructor/Dispose
        public ConnectionsPanel()
        {
            // Creates the thirteen named list-view groups. The group lookups in RefreshListView
            // depend on these names existing from construction on.
            InitializeComponent();
        }
        #endregion Constructor/Dispose
        #region UI events
        private void ConnectionsPanel_Load(object sender, EventArgs e)
        {
            // In the designer no DAOs are injected, so the data load is skipped there.
            if (!DesignMode)
            {
                // The licence is fetched only once and kept for later loads. EnableControls reads
                // it on every call, so it has to be set before the first rebuild.
                if (currentLicense == null)
                {
                    currentLicense = m_ifMailSettingsDAO.GetLicence();
                }
                RefreshListView();
            }
        }

        /// <summary>
        /// Rebuilds the whole list from the DAOs, with one row per connection: name, terminal type,
        /// mailbag name, tariff name. Clearing first means repeated calls never duplicate rows. The
        /// mailbag and tariff lists are fetched once per rebuild rather than once per connection.
        /// </summary>
        private void RefreshListView()
        {
            // Clearing the items also drops the selection, so EnableControls at the end sees no
            // item selected.
            elvConnections.Items.Clear();

            BaseSettingsList listConnections = m_ifCommsDAO.ConnectionsList;

            //get mailbag for display
            MailbagList listMailbags = m_ifMailbagDAO.GetMailbagList(0);
            //get tariffs for display
            TariffList listTariffs = m_ifTariff.GetTariffList(0);

            foreach (BaseSettings item in listConnections)
            {
                ListViewGroup group = null;

                // Each case must match a group Name set in InitializeComponent. IridiumCertus has no
                // group here, so its connections fall to the default branch and are shown with a
                // null group, outside the named groups.
                switch (item.Category)
                {
                    case TerminalCategoryEnum.SerialInmarsatB:
                        group = elvConnections.Groups["lvgInmarsatB"];
                        break;
                    case TerminalCategoryEnum.SerialInmarsatM:
                        group = elvConnections.Groups["lvgInmarsatM"];
                        break;
                    case TerminalCategoryEnum.SerialInmarsatMiniM:
                        group = elvConnections.Groups["lvgInmarsatMiniM"];
                        break;
                    case TerminalCategoryEnum.SerialInmarsatFleet:
                        group = elvConnections.Groups["lvgInmarsatFleet"];
                        break;
                    case TerminalCategoryEnum.FleetBroadband:
                        group = elvConnections.Groups["lvgFleetBroadband"];
                        break;
                    case TerminalCategoryEnum.SerialMobileGSM:
                        group = elvConnections.Groups["lvgMobileGSM"];
                        break;
                    case TerminalCategoryEnum.SerialIridium:
                        group = elvConnections.Groups["lvgIridium"];
                        break;
                    case TerminalCategoryEnum.Internet:
                        group = elvConnections.Groups["lvgInternet"];
                        break;
                    case TerminalCategoryEnum.SerialISDNHDLC:
                        group = elvConnections.Groups["lvgISDNHDLC"];
                        break;
                    case TerminalCategoryEnum.SerialGeneric:
                        group = elvConnections.Groups["lvgSerialGeneric"];
                        break;
                    case TerminalCategoryEnum.DialUpNetworking:
                        group = elvConnections.Groups["lvgDialUpNetworking"];
                        break;
                    case TerminalCategoryEnum.VSat:
                        group = elvConnections.Groups["lvgVSat"];
                        break;
                    case TerminalCategoryEnum.ISDNCAPI:
                        group = elvConnections.Groups["lvgISDNCAPI"];
                        break;
                    default:
                        break;
                }

                // A null group, from the default branch, still yields a valid item that sits
                // outside the named groups.
                ListViewItem lvi = new ListViewItem(group);
                lvi.Text = item.ConnectionName;
                lvi.SubItems.Add(item.TerminalType.ToString());

                // The default-mailbag resource text is also the fallback when the connection's
                // mailbag ID is not found. For example, a deleted mailbag still shows the default
                // label rather than a blank.
                string mailbagName = Properties.Resources.DefaultMailbag;

                if (!item.DefaultMailbag)
                {
                    Mailbag mailbag = listMailbags.FindByUniqueID(item.Mailbag);
                    if (mailbag != null)
                    {
                        mailbagName = mailbag.MailbagName;
                    }
                }

                // The same literal covers both a default tariff and a tariff ID with no match in
                // the list.
                string tariffName = "<No Tariff>";

                if(!item.DefaultTariff)
                {
                    EncoreClientLibrary.Types.Tariff tariff = listTariffs.FindByUniqueID(item.Tariff);

                    if(tariff != null)
                    {
                        tariffName = tariff.Description;
                    }
                }

                // Subitems must follow the column order Connection, Terminal, Mailbag, Tariff set
                // in InitializeComponent.
                lvi.SubItems.Add(mailbagName);
                lvi.SubItems.Add(tariffName);

                // The Tag carries the BaseSettings object itself. The Edit, Copy and Delete
                // handlers recover it from the selected row.
                lvi.Tag = item;

                // The list view sorts ascending on column 0, so rows appear in connection-name
                // order within each group, whatever order the DAO returns.
                elvConnections.Items.Add(lvi);
            }

            elvConnections.ResizeColumns();

            EnableControls();
        }

        private void encoreListView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        /// <summary>
        /// Recomputes button and menu state from the selection count and the licence limit. A
        /// MaxConnections of 0 means no limit. Example: with MaxConnections 5 and 5 rows,
        /// maxReached is true, so New and Copy are disabled. With MaxConnections 0, both stay
        /// enabled however many rows there are.
        /// </summary>
        private void EnableControls()
        {
            // Exactly one selected item is required. The list has MultiSelect off, so in practice
            // this means "something is selected".
            bool itemSelected = elvConnections.SelectedItems.Count == 1;
            bool maxReached = currentLicense.MaxConnections != 0 && currentLicense.MaxConnections <= elvConnections.Items.Count;

            tsbNew.Enabled = !maxReached;
            tsmiNewConnection.Enabled = !maxReached;

            if (maxReached)
            {
                tsbNew.ToolTipText = "Max Connections reached";
                tsbCopy.ToolTipText = "Max Connections reached";
            }
            else
            {
                tsbNew.ToolTipText = "New";
                tsbCopy.ToolTipText = "Copy";
            }

            tsbEdit.Enabled = itemSelected;
            tsmiEditConnection.Enabled = itemSelected;

            // Copy is held to the same limit as New, and also needs a selection.
            tsbCopy.Enabled = itemSelected && !maxReached;
            tsmiCopyConnection.Enabled = itemSelected && !maxReached;

            tsbDelete.Enabled = itemSelected;
            tsmiDeleteConnection.Enabled = itemSelected;
        }
        #endregion UI Events

        #region Toolstrip event handlers
        /// <summary>
        /// Opens the create flow with all four DAOs. This handler does not rebuild the list itself;
        /// rows change only through the comms DAO's update event or an explicit refresh.
        /// </summary>
        private void New_Handler(object sender, EventArgs e)
        {
            CreateConnectionForm.CreateConnection(m_ifCommsDAO, m_ifMailbagDAO, m_ifMailSettingsDAO, m_ifTariff);
        }

        /// <summary>
        /// Also wired to double-click on the list. With nothing selected, EditConnection does
        /// nothing.
        /// </summary>
        private void Edit_Handler(object sender, EventArgs e)
        {
            EditConnection(false);
        }


        /// <summary>
        /// Reuses the edit dialogs, with the copy flag set to true.
        /// </summary>
        private void Copy_Handler(object sender, EventArgs e)
        {
            EditConnection(true);
        }

        private void Delete_Handler(object sender, EventArgs e)
        {
            // The `as` cast gives null when there is no selection or the tag is not a
            // BaseSettings, and the method then does nothing.
            BaseSettings settings = elvConnections.SelectedItemTag as BaseSettings;

            if (settings != null)
            {
                // A connection referenced by a schedule cannot be deleted; only a warning is
                // shown. Connections are identified by ConnectionName here and in
                // DeleteConnection.
                if (m_ifCommsDAO.ConnectionUsedBySchedule(settings.ConnectionName))
                {
                    HelperUtils.WarningDialog(Properties.Resources.ConnectionUsedBySchedule);
                }
                else
                {
                    if (HelperUtils.ConfirmationDialog(string.Format(Properties.Resources.ConfirmConnectionDelete, settings.ConnectionName), Properties.Resources.PleaseConfirmCaption))
                    {
                        // The row is not removed here. The list changes when the DAO raises its
                        // update event.
                        m_ifCommsDAO.DeleteConnection(settings.ConnectionName);
                    }
                }
            }
        }
        #endregion Toolstrip event handlers

        /// <summary>
        /// Picks the edit dialog from the selected connection's category and passes bCopy so the
        /// same dialog serves both edit and copy. The dialog result is ignored; any change shows up
        /// through the comms DAO's update event. Categories with no case, such as those reaching
        /// the default branch, open nothing.
        /// </summary>
        private void EditConnection(bool bCopy)
        {
            BaseSettings settings = elvConnections.SelectedItemTag as BaseSettings;

            if (settings != null)
            {
                TerminalCategoryEnum category = settings.Category;

                switch (category)
                {
                    case TerminalCategoryEnum.Internet:
                        using (IPConnectionEditForm dlg = new IPConnectionEditForm(m_ifCommsDAO, m_ifMailbagDAO, m_ifMailSettingsDAO, m_ifTariff, settings, bCopy))
                        {
                            dlg.ShowDialog();
                           
                        }
                        break;
                    case TerminalCategoryEnum.FleetBroadband:
                        using (FBBConnectionEditForm dlg = new FBBConnectionEditForm(m_ifCommsDAO, m_ifMailbagDAO, m_ifMailSettingsDAO, m_ifTariff, settings, bCopy))
                        {
                            dlg.ShowDialog();
                           
                        }
                        break;

                    // All the serial-style categories, and ISDNCAPI, share one dialog type.
                    case TerminalCategoryEnum.SerialISDNHDLC:
                    case TerminalCategoryEnum.SerialInmarsatB:
                    case TerminalCategoryEnum.SerialInmarsatM:
                    case TerminalCategoryEnum.SerialInmarsatMiniM:
                    case TerminalCategoryEnum.SerialInmarsatFleet:
                    case TerminalCategoryEnum.SerialIridium:
                    case TerminalCategoryEnum.SerialMobileGSM:
                    case TerminalCategoryEnum.SerialGeneric:
                    case TerminalCategoryEnum.ISDNCAPI:
                        using (SerialConnectionEditForm dlg = new SerialConnectionEditForm(m_ifCommsDAO, m_ifMailbagDAO, m_ifMailSettingsDAO, m_ifTariff, settings, bCopy))
                        {
                            dlg.ShowDialog();

                        }
                        break;
                    case TerminalCategoryEnum.DialUpNetworking:
                        using (DUNConnectionEditForm dlg = new DUNConnectionEditForm(m_ifCommsDAO, m_ifMailbagDAO, m_ifMailSettingsDAO, m_ifTariff, settings, bCopy))
                        {
                            dlg.ShowDialog();
                           
                        }
                        break;

                    case TerminalCategoryEnum.VSat:
                        using (VSATConnectionEditForm dlg = new VSATConnectionEditForm(m_ifCommsDAO, m_ifMailbagDAO, m_ifMailSettingsDAO, m_ifTariff, settings, bCopy))
                        {
                            dlg.ShowDialog();
                        }
                        break;

                    case TerminalCategoryEnum.IridiumCertus:
                        // IridiumCertus connections are told apart by their TerminalType string, which
                        // must match these literals exactly; any other terminal type opens no
                        // dialog.
                        switch (settings.TerminalType)
                        {
                            case "Sailor 4300":
                                using (Sailor4300ConnectionForm dlg = new Sailor4300ConnectionForm(m_ifCommsDAO, m_ifMailbagDAO, m_ifMailSettingsDAO, m_ifTariff, settings, bCopy))
                                {
                                    dlg.ShowDialog();
                                }
                                break;
                            case "Thales Vessel Link 700":
                            case "Thales Vessel Link 200":
                                using (ThalesLink dlg = new ThalesLink(m_ifCommsDAO, m_ifMailbagDAO, m_ifMailSettingsDAO, m_ifTariff, settings, bCopy))
                                {
                                    dlg.ShowDialog();
                                }
                                break;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Lets code outside the panel force a rebuild. Unlike the update event path it does not
        /// marshal, so it must be called on the UI thread.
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
        #region Generated
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // `components` owns the context menu strip created with it in InitializeComponent, so
            // disposing it releases that menu.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base call disposes the child controls, including the toolbar and list view.
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionsPanel));
            System.Windows.Forms.ListViewGroup listViewGroup1 = new System.Windows.Forms.ListViewGroup("Inmarsat B", System.Windows.Forms.HorizontalAlignment.Center);
            System.Windows.Forms.ListViewGroup listViewGroup2 = new System.Windows.Forms.ListViewGroup("Inmarsat M", System.Windows.Forms.HorizontalAlignment.Center);
            System.Windows.Forms.ListViewGroup listViewGroup3 = new System.Windows.Forms.ListViewGroup("Inmarsat Mini M", System.Windows.Forms.HorizontalAlignment.Center);
            System.Windows.Forms.ListViewGroup listViewGroup4 = new System.Windows.Forms.ListViewGroup("Inmarsat Fleet", System.Windows.Forms.HorizontalAlignment.Center);
            System.Windows.Forms.ListViewGroup listViewGroup5 = new System.Windows.Forms.ListViewGroup("Fleet Broadband", System.Windows.Forms.HorizontalAlignment.Center);
            System.Windows.Forms.ListViewGroup listViewGroup6 = new System.Windows.Forms.ListViewGroup("Mobile GSM", System.Windows.Forms.HorizontalAlignment.Center);
            System.Windows.Forms.ListViewGroup listViewGroup7 = new System.Windows.Forms.ListViewGroup("Iridium", System.Windows.Forms.HorizontalAlignment.Center);
            System.Windows.Forms.ListViewGroup listViewGroup8 = new System.Windows.Forms.ListViewGroup("Internet", System.Windows.Forms.HorizontalAlignment.Center);
            System.Windows.Forms.ListViewGroup listViewGroup9 = new System.Windows.Forms.ListViewGroup("ISDN HDLC", System.Windows.Forms.HorizontalAlignment.Center);
            System.Windows.Forms.ListViewGroup listViewGroup10 = new System.Windows.Forms.ListViewGroup("Generic Serial", System.Windows.Forms.HorizontalAlignment.Center);
            System.Windows.Forms.ListViewGroup listViewGroup11 = new System.Windows.Forms.ListViewGroup("Dial Up Networking", System.Windows.Forms.HorizontalAlignment.Center);
            System.Windows.Forms.ListViewGroup listViewGroup12 = new System.Windows.Forms.ListViewGroup("VSat", System.Windows.Forms.HorizontalAlignment.Center);
            System.Windows.Forms.ListViewGroup listViewGroup13 = new System.Windows.Forms.ListViewGroup("ISDN CAPI", System.Windows.Forms.HorizontalAlignment.Center);
            this.tsMenu = new System.Windows.Forms.ToolStrip();
            this.tsbNew = new System.Windows.Forms.ToolStripButton();
            this.tsbEdit = new System.Windows.Forms.ToolStripButton();
            this.tsbCopy = new System.Windows.Forms.ToolStripButton();
            this.tsbDelete = new System.Windows.Forms.ToolStripButton();
            this.tsmiNewConnection = new System.Windows.Forms.ToolStripMenuItem();
            this.elvConnections = new EncoreControls.EncoreListView();
            this.chConnection = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.chTerminal = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.chMailbag = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.chTariff = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.cmsConnections = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiEditConnection = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCopyConnection = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDeleteConnection = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiRefresh = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            this.tsMenu.SuspendLayout();
            this.cmsConnections.SuspendLayout();
            this.SuspendLayout();
            // 
            // tsMenu
            // 
            this.tsMenu.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsMenu.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.tsMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbNew,
            this.tsbEdit,
            this.tsbCopy,
            this.tsbDelete});
            this.tsMenu.Location = new System.Drawing.Point(0, 0);
            this.tsMenu.Name = "tsMenu";
            this.tsMenu.Size = new System.Drawing.Size(640, 39);
            this.tsMenu.TabIndex = 0;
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
            // tsmiNewConnection
            // 
            this.tsmiNewConnection.Image = ((System.Drawing.Image)(resources.GetObject("tsmiNewConnection.Image")));
            this.tsmiNewConnection.Name = "tsmiNewConnection";
            this.tsmiNewConnection.Size = new System.Drawing.Size(172, 22);
            this.tsmiNewConnection.Text = "&New Connection";
            this.tsmiNewConnection.Click += new System.EventHandler(this.New_Handler);
            // 
            // elvConnections
            // 
            this.elvConnections.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.elvConnections.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chConnection,
            this.chTerminal,
            this.chMailbag,
            this.chTariff});
            this.elvConnections.ContextMenuStrip = this.cmsConnections;
            this.elvConnections.FullRowSelect = true;
            listViewGroup1.Header = "Inmarsat B";
            listViewGroup1.HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            listViewGroup1.Name = "lvgInmarsatB";
            listViewGroup2.Header = "Inmarsat M";
            listViewGroup2.HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            listViewGroup2.Name = "lvgInmarsatM";
            listViewGroup3.Header = "Inmarsat Mini M";
            listViewGroup3.HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            listViewGroup3.Name = "lvgInmarsatMiniM";
            listViewGroup4.Header = "Inmarsat Fleet";
            listViewGroup4.HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            listViewGroup4.Name = "lvgInmarsatFleet";
            listViewGroup5.Header = "Fleet Broadband";
            listViewGroup5.HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            listViewGroup5.Name = "lvgFleetBroadband";
            listViewGroup6.Header = "Mobile GSM";
            listViewGroup6.HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            listViewGroup6.Name = "lvgMobileGSM";
            listViewGroup7.Header = "Iridium";
            listViewGroup7.HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            listViewGroup7.Name = "lvgIridium";
            listViewGroup8.Header = "Internet";
            listViewGroup8.HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            listViewGroup8.Name = "lvgInternet";
            listViewGroup9.Header = "ISDN HDLC";
            listViewGroup9.HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            listViewGroup9.Name = "lvgISDNHDLC";
            listViewGroup10.Header = "Generic Serial";
            listViewGroup10.HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            listViewGroup10.Name = "lvgSerialGeneric";
            listViewGroup11.Header = "Dial Up Networking";
            listViewGroup11.HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            listViewGroup11.Name = "lvgDialUpNetworking";
            listViewGroup12.Header = "VSat";
            listViewGroup12.HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            listViewGroup12.Name = "lvgVSat";
            listViewGroup13.Header = "ISDN CAPI";
            listViewGroup13.HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            listViewGroup13.Name = "lvgISDNCAPI";
            this.elvConnections.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            listViewGroup1,
            listViewGroup2,
            listViewGroup3,
            listViewGroup4,
            listViewGroup5,
            listViewGroup6,
            listViewGroup7,
            listViewGroup8,
            listViewGroup9,
            listViewGroup10,
            listViewGroup11,
            listViewGroup12,
            listViewGroup13});
            this.elvConnections.HideSelection = false;
            this.elvConnections.Location = new System.Drawing.Point(3, 42);
            this.elvConnections.MultiSelect = false;
            this.elvConnections.Name = "elvConnections";
            this.elvConnections.Size = new System.Drawing.Size(634, 355);
            this.elvConnections.SortColumn = 0;
            this.elvConnections.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.elvConnections.TabIndex = 1;
            this.elvConnections.UseCompatibleStateImageBehavior = false;
            this.elvConnections.View = System.Windows.Forms.View.Details;
            this.elvConnections.SelectedIndexChanged += new System.EventHandler(this.encoreListView1_SelectedIndexChanged);
            this.elvConnections.DoubleClick += new System.EventHandler(this.Edit_Handler);
            // 
            // chConnection
            // 
            this.chConnection.Text = "Connection";
            this.chConnection.Width = 100;
            // 
            // chTerminal
            // 
            this.chTerminal.Text = "Terminal";
            this.chTerminal.Width = 100;
            // 
            // chMailbag
            // 
            this.chMailbag.Text = "Mailbag";
            this.chMailbag.Width = 120;
            // 
            // chTariff
            // 
            this.chTariff.Text = "Tariff";
            this.chTariff.Width = 150;
            // 
            // cmsConnections
            // 
            this.cmsConnections.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiNewConnection,
            this.tsmiEditConnection,
            this.tsmiCopyConnection,
            this.tsmiDeleteConnection,
            this.toolStripMenuItem1,
            this.tsmiRefresh});
            this.cmsConnections.Name = "cmsConnections";
            this.cmsConnections.Size = new System.Drawing.Size(173, 120);
            // 
            // tsmiEditConnection
            // 
            this.tsmiEditConnection.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsmiEditConnection.Image = ((System.Drawing.Image)(resources.GetObject("tsmiEditConnection.Image")));
            this.tsmiEditConnection.Name = "tsmiEditConnection";
            this.tsmiEditConnection.Size = new System.Drawing.Size(172, 22);
            this.tsmiEditConnection.Text = "&Edit Connection";
            this.tsmiEditConnection.Click += new System.EventHandler(this.Edit_Handler);
            // 
            // tsmiCopyConnection
            // 
            this.tsmiCopyConnection.Image = ((System.Drawing.Image)(resources.GetObject("tsmiCopyConnection.Image")));
            this.tsmiCopyConnection.Name = "tsmiCopyConnection";
            this.tsmiCopyConnection.Size = new System.Drawing.Size(172, 22);
            this.tsmiCopyConnection.Text = "&Copy Connection";
            this.tsmiCopyConnection.Click += new System.EventHandler(this.Copy_Handler);
            // 
            // tsmiDeleteConnection
            // 
            this.tsmiDeleteConnection.Image = ((System.Drawing.Image)(resources.GetObject("tsmiDeleteConnection.Image")));
            this.tsmiDeleteConnection.Name = "tsmiDeleteConnection";
            this.tsmiDeleteConnection.Size = new System.Drawing.Size(172, 22);
            this.tsmiDeleteConnection.Text = "&Delete Connection";
            this.tsmiDeleteConnection.Click += new System.EventHandler(this.Delete_Handler);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(169, 6);
            // 
            // tsmiRefresh
            // 
            this.tsmiRefresh.Name = "tsmiRefresh";
            this.tsmiRefresh.ShortcutKeys = System.Windows.Forms.Keys.F5;
            this.tsmiRefresh.Size = new System.Drawing.Size(172, 22);
            this.tsmiRefresh.Text = "Refresh";
            this.tsmiRefresh.Click += new System.EventHandler(this.tsmiRefresh_Click);
            // 
            // ConnectionsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elvConnections);
            this.Controls.Add(this.tsMenu);
            this.Name = "ConnectionsPanel";
            this.Load += new System.EventHandler(this.ConnectionsPanel_Load);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            this.tsMenu.ResumeLayout(false);
            this.tsMenu.PerformLayout();
            this.cmsConnections.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
