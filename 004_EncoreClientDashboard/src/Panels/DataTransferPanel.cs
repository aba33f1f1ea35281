/*
 * Lists the saved connections and mailbags, lets the user start a preview or collect-all session,
 * and marks where the on-screen choices differ from a connection's stored settings. The DAOs,
 * tariff source and active panel come in through write-only setters and must be set before the
 * panel is shown, because SetupForm uses them without null checks. SetupForm rebuilds both combo
 * boxes each time the panel becomes visible and whenever a connection or mailbag event arrives. It
 * subscribes to those events once, and Dispose unsubscribes them. Load applies optional branding
 * over the designer defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using EncoreClientLibrary;
using EncoreClientLibrary.Types;
using EncoreClientLibrary.Interfaces;
using EncoreClientDashboard.Properties;
using EncoreClientDashboard.Forms;
using EncoreClientLibrary.Settings;
using EncoreUtils;
using EncoreClientLibrary.Classes;
using EncoreControls;

namespace EncoreClientDashboard.Panels
{
    public partial class DataTransferPanel : EncoreMainPanel
    {
        /// <summary>
        /// Becomes true once SetupForm has subscribed to the DAO events. It also ends the use of
        /// the saved connection name as a fallback selection, and Dispose unsubscribes only when it
        /// is true.
        /// </summary>
        bool m_bEventsCreated = false;
        ICommsDAO m_ifCommsDAO;
        IMailbagDAO m_ifMailbagDAO;
        IMailSettingsDAO m_ifMailSettingsDAO;
        ITariff m_ifTariff;
        /// <summary>
        /// Receives the configured connection from StartSession. It has to be assigned before
        /// either session button is used.
        /// </summary>
        DataTransferActivePanel m_DataTransferActivePanel;
        /// <summary>
        /// Cache of every mailbag, refilled by SetupForm even when the licence keeps them out of
        /// the combo box. cmbConnections_SelectedIndexChanged looks up a connection's stored
        /// mailbag ID here.
        /// </summary>
        MailbagList m_lMailbags = new MailbagList();


        public DataTransferPanel()
        {
            InitializeComponent();
            if (!DesignMode)
            {
                // Gives the two large action buttons the header's colour in place of the colour
                // fixed in the designer. Load may override this later through branding.
                btnMessagePreview.BackColor = pbTop.BackColor;
                btnCollectAll.BackColor = pnlTop.BackColor;
            }
        }

        #region Properties

        /// <summary>
        /// Write-only injection points follow. None is checked for null before SetupForm or the
        /// click handlers use it.
        /// </summary>
        public ICommsDAO IFCommsDAO
        {
            set { m_ifCommsDAO = value; }
        }

        public IMailbagDAO IFMailbagDAO
        {
            set { m_ifMailbagDAO = value; }
        }

        public IMailSettingsDAO IFMailSettingsDAO
        {
            set { m_ifMailSettingsDAO = value; }
        }

        public ITariff IFTariff
        {
            set { m_ifTariff = value; }
        }

        public DataTransferActivePanel DataTransferActivePanel
        {
            set { m_DataTransferActivePanel = value; }
        }

        #endregion properties

        #region Public Methods

        #endregion public methods

        #region Private Methods

        /// <summary>
        /// Rebuilds on every show, not only the first, so connections or mailbags changed on other
        /// panels appear here.
        /// </summary>
        private void DataTransferPanel_VisibleChanged(object sender, EventArgs e)
        {
            if (!DesignMode)
            {
                if (Visible == true)
                {
                    SetupForm();
                }
            }
        }

        /// <summary>
        /// Only Message Preview is blocked while configuration is pending. Add and Collect All stay
        /// enabled because their handlers also accept the waiting-for-configuration state.
        /// </summary>
        private void HandleWaitingForConfigChange(bool bWaitingForConfig)
        {
            btnMessagePreview.Enabled = !bWaitingForConfig;
        }

        /// <summary>
        /// Repopulates mailbags, then connections, then the pending-config state, the event
        /// subscriptions and the lock warning. The order matters: selecting a connection triggers a
        /// lookup in m_lMailbags, so the mailbag cache must be refilled first.
        /// </summary>
        private void SetupForm()
        {
            lblDataTransferDisabled.Visible = false;
            pnlDataTransferControls.Visible = true;
            GTLicence enabledTypes = m_ifMailSettingsDAO.GetLicence();
            m_lMailbags.Clear();
            m_lMailbags.AddRange(m_ifMailbagDAO.GetMailbagList(0));
            cmbMailbags.Items.Clear();
            // Index 0 is always the default-mailbag entry, a resource string rather than a
            // Mailbag. StartSession and cmbConnections_SelectedIndexChanged rely on that position.
            cmbMailbags.Items.Add(Resources.DefaultMailbag);
            if (enabledTypes.Mailbags)
            {
                cmbMailbags.Items.AddRange(m_lMailbags.ToArray());
            }

            // Remembers the current connection by name so it can be selected again after the items
            // are replaced. The saved setting is used only on the first setup; later rebuilds with
            // nothing selected leave the selection empty.
            string sSelectedConnection = string.Empty;
            ConnectionTariffHelper sehTemp = cmbConnections.SelectedItem as ConnectionTariffHelper;
            if (sehTemp != null)
            {
                sSelectedConnection = sehTemp.Connection.ConnectionName;
            }
            else if (!m_bEventsCreated)
            {
                sSelectedConnection = Settings.Default.SelectedConnection;
            }

            BaseSettingsList clList = m_ifCommsDAO.ConnectionsList;

            // Without the tariff licence an empty list is passed, so the helpers are built with no
            // tariffs.
            TariffList tlTariffList = new TariffList();
            if (enabledTypes.Tariffs)
            {
                tlTariffList = m_ifTariff.GetTariffList(0);
            }

            MailboxState mbState = m_ifMailbagDAO.GetMailboxState(0);
            // A missing mailbox state counts as size 0.
            ulong ulMailboxSize = 0;
            if (mbState != null)
            {
                ulMailboxSize = (ulong)mbState.Size;
            }

            ConnectionTariffHelperList lConnTariff = new ConnectionTariffHelperList(clList, tlTariffList, ulMailboxSize);
            cmbConnections.Items.Clear();
            cmbConnections.Items.AddRange(lConnTariff.ToArray());
            // If the remembered name is no longer in the list, nothing is selected. Setting
            // SelectedItem raises SelectedIndexChanged, which syncs the mailbag and auto-collect
            // controls to that connection.
            if (sSelectedConnection != string.Empty)
            {
                ConnectionTariffHelper ehTemp = lConnTariff.FindHelper(sSelectedConnection);
                if (ehTemp != null)
                {
                    cmbConnections.SelectedItem = ehTemp;
                }
            }

            // Example: with a single connection and nothing restored, SelectedIndex is -1, so
            // index 0 is picked. With two or more, the user must choose.
            if (cmbConnections.Items.Count == 1 && cmbConnections.SelectedIndex < 0)
            {
                cmbConnections.SelectedIndex = 0;
            }

            HandleWaitingForConfigChange(m_ifMailSettingsDAO.GetWaitingForConfig());

            // The handlers call SetupForm again, so without this guard each rebuild would add
            // another subscription and each later event would rebuild the form several times.
            if (!m_bEventsCreated)
            {
                m_ifCommsDAO.OnConnectionsUpdateEvent += new EventHandler(m_ifCommsDAO_OnConnectionsUpdateEvent);
                m_ifMailbagDAO.OnMailbagEvent += new MailbagEventHandler(m_ifMailbagDAO_OnMailbagEvent);
                m_ifMailSettingsDAO.OnSettingsUpdated += new EventHandler(m_ifMailSettingsDAO_OnSettingsUpdated);
                m_bEventsCreated = true;
            }

            // The warning follows the current lock state and is hidden again once the
            // administrator lock is gone.
            if (m_ifMailbagDAO.GetMailboxState(0).State == MailboxStateEnum.LockedByAdministrator)
            {
                lblMailboxLockedWarning.Visible = true;
            }
            else
            {
                lblMailboxLockedWarning.Visible = false;
            }
        }

        /// <summary>
        /// DAO events may be raised on another thread. Invoke runs the work on the UI thread and
        /// waits for it to finish.
        /// </summary>
        private void m_ifMailSettingsDAO_OnSettingsUpdated(object sender, EventArgs e)
        {
            Invoke(new MethodInvoker(() =>
            {
                HandleWaitingForConfigChange(m_ifMailSettingsDAO.GetWaitingForConfig());
            }));
        }

        /// <summary>
        /// Any mailbag change reloads the whole form so the cache and combo boxes stay in step.
        /// </summary>
        void m_ifMailbagDAO_OnMailbagEvent(object sender, MailbagEventArgs e)
        {
            Invoke(new MethodInvoker(()=> { SetupForm(); }));
        }

        void m_ifCommsDAO_OnConnectionsUpdateEvent(object sender, EventArgs e)
        {
            Invoke(new MethodInvoker(() => { SetupForm(); }));
        }

        /// <summary>
        /// Loads the connection's stored auto-collect flag and mailbag into the controls. Each
        /// change raises its own handler, which rechecks for custom settings. If the stored mailbag
        /// ID is not in the cache, the mailbag selection stays as it was.
        /// </summary>
        private void cmbConnections_SelectedIndexChanged(object sender, EventArgs e)
        {
            ConnectionTariffHelper sehTemp = cmbConnections.SelectedItem as ConnectionTariffHelper;
            if (sehTemp != null)
            {
                BaseSettings baseConnection = sehTemp.Connection;
                if (baseConnection != null)
                {
                    cbAutoCollect.Checked = baseConnection.AutoCollect;
                    if (baseConnection.DefaultMailbag == true)
                    {
                        cmbMailbags.SelectedIndex = 0;
                    }
                    else
                    {
                        Mailbag mbTemp = m_lMailbags.FindByUniqueID(baseConnection.Mailbag);
                        if (mbTemp != null)
                        {
                            cmbMailbags.SelectedItem = mbTemp;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creating a connection is allowed when remote comms are permitted or while configuration
        /// is awaited; otherwise a warning is shown.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (MainForm.RemoteCommsAllowed || m_ifMailSettingsDAO.GetWaitingForConfig())
            {
                Connections.CreateConnectionForm.CreateConnection(m_ifCommsDAO, m_ifMailbagDAO, m_ifMailSettingsDAO, m_ifTariff);
            }
            else
            {
                HelperUtils.WarningDialog(Resources.ConfigurationNotAllowed);
            }

        }

        /// <summary>
        /// Writes the on-screen choices onto the selected connection before passing it to the
        /// active panel. Index 0 sets the default mailbag, a higher index stores that mailbag's ID,
        /// and -1 leaves the stored choice unchanged. Auto-collect is taken from the check box only
        /// for preview sessions; a collect-all keeps the stored value. With no connections at all,
        /// the user is asked whether to create one.
        /// </summary>
        private void StartSession(bool bPreviewMessages)
        {
            if (cmbConnections.Items.Count > 0)
            {
                ConnectionTariffHelper sehTemp = cmbConnections.SelectedItem as ConnectionTariffHelper;
                if (sehTemp != null)
                {
                    BaseSettings connection = sehTemp.Connection;
                    if (cmbMailbags.SelectedIndex == 0)
                    {
                        connection.DefaultMailbag = true;
                    }
                    else if(cmbMailbags.SelectedIndex > 0)
                    {
                        connection.DefaultMailbag = false;
                        Mailbag mbTemp = cmbMailbags.SelectedItem as Mailbag;
                        if (mbTemp != null)
                        {
                            connection.Mailbag = mbTemp.UniqueID.ToString();
                        }
                    }

                    connection.PreviewMessages = bPreviewMessages;

                    if (bPreviewMessages == true)
                    {
                        connection.AutoCollect = cbAutoCollect.Checked;
                    }

                    m_DataTransferActivePanel.StartSession(connection);
                }
                else
                {
                    HelperUtils.WarningDialog(Resources.SelectConnection);
                }
            }
            else
            {
                if (HelperUtils.ConfirmationDialog(Resources.NoConnections))
                {
                    Connections.CreateConnectionForm.CreateConnection(m_ifCommsDAO, m_ifMailbagDAO, m_ifMailSettingsDAO, m_ifTariff);
                }
            }
        }

        /// <summary>
        /// Needs both remote comms and message preview to be permitted. Unlike Collect All, a
        /// pending configuration does not bypass the remote comms check.
        /// </summary>
        private void btnMessagePreview_Click(object sender, EventArgs e)
        {
            if (MainForm.RemoteCommsAllowed)
            {
                if (MainForm.MessagePreviewAllowed == true)
                {
                    StartSession(true);
                }
                else
                {
                    HelperUtils.WarningDialog(Resources.MessagePreviewNotAllowed);
                }
            }
            else
            {
                HelperUtils.WarningDialog(Resources.RemoteCommsNotAllowed);
            }
        }

        /// <summary>
        /// Pending configuration also lets Collect All run when remote comms are not permitted.
        /// </summary>
        private void btnCollectAll_Click(object sender, EventArgs e)
        {
            if (MainForm.RemoteCommsAllowed || m_ifMailSettingsDAO.GetWaitingForConfig())
            {
                StartSession(false);
            }
            else
            {
                HelperUtils.WarningDialog(Resources.RemoteCommsNotAllowed);
            }
        }

        /// <summary>
        /// The navigation buttons only raise the base class's panel-change event; switching panels
        /// happens elsewhere.
        /// </summary>
        private void btnHome_Click(object sender, EventArgs e)
        {
            FirePanelChangeEvent(PanelType.HomePanel);
        }

        private void btnLaunchWebmail_Click(object sender, EventArgs e)
        {
            FirePanelChangeEvent(PanelType.LaunchWebmailPanel);
        }

        private void btnOutboundMessages_Click(object sender, EventArgs e)
        {
            FirePanelChangeEvent(PanelType.OutboundMessagesPanel);
        }

        private void btnSettings_Click(object sender, EventArgs e)
        {
            FirePanelChangeEvent(PanelType.SettingsPanel);
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            FirePanelChangeEvent(PanelType.HelpPanel);
        }

        /// <summary>
        /// Applies each branding override only when it is set, so anything left unset keeps the
        /// designer's image, colour or text.
        /// </summary>
        private void DataTransferPanel_Load(object sender, EventArgs e)
        {
            if (!DesignMode)
            {
                CustomBrandingManager mgr = CustomBrandingManager.GetInstance();
                if (mgr != null)
                {
                    if (mgr.DataTransfer64 != null)
                    {
                        pbTop.BackgroundImage = mgr.DataTransfer64;
                    }

                    if (mgr.Home32 != null)
                    {
                        btnHome.Image = mgr.Home32;
                    }

                    if (mgr.LaunchWebmail32 != null)
                    {
                        btnLaunchWebmail.Image = mgr.LaunchWebmail32;
                    }

                    if (mgr.OutboundMessages32 != null)
                    {
                        btnOutboundMessages.Image = mgr.OutboundMessages32;
                    }

                    if (mgr.DataTransfer32 != null)
                    {
                        btnDataTransfer.Image = mgr.DataTransfer32;
                    }

                    if (mgr.Settings32 != null)
                    {
                        btnSettings.Image = mgr.Settings32;
                    }

                    if (mgr.Help32 != null)
                    {
                        btnHelp.Image = mgr.Help32;
                    }

                    if (mgr.ForegroundColour != null)
                    {
                        btnMessagePreview.ForeColor = mgr.ForegroundColour.Value;
                        btnCollectAll.ForeColor = mgr.ForegroundColour.Value;
                    }

                    if (mgr.ForegroundColour != null)
                    {
                        btnMessagePreview.ForeColor = mgr.ForegroundColour.Value;
                    }

                    if (mgr.MessagePreview64 != null)
                    {
                        btnMessagePreview.Image = mgr.MessagePreview64;
                    }

                    if (mgr.CollectAll64 != null)
                    {
                        btnCollectAll.Image = mgr.CollectAll64;
                    }

                    // Border size is applied only together with a border colour. A size configured
                    // without a colour is ignored.
                    if (mgr.BorderColour != null)
                    {
                        btnHome.FlatAppearance.BorderSize = mgr.BorderSize;
                        btnLaunchWebmail.FlatAppearance.BorderSize = mgr.BorderSize;
                        btnOutboundMessages.FlatAppearance.BorderSize = mgr.BorderSize;
                        btnDataTransfer.FlatAppearance.BorderSize = mgr.BorderSize;
                        btnSettings.FlatAppearance.BorderSize = mgr.BorderSize;
                        btnHelp.FlatAppearance.BorderSize = mgr.BorderSize;

                        btnHome.FlatAppearance.BorderColor = mgr.BorderColour.Value;
                        btnLaunchWebmail.FlatAppearance.BorderColor = mgr.BorderColour.Value;
                        btnOutboundMessages.FlatAppearance.BorderColor = mgr.BorderColour.Value;
                        btnDataTransfer.FlatAppearance.BorderColor = mgr.BorderColour.Value;
                        btnSettings.FlatAppearance.BorderColor = mgr.BorderColour.Value;
                        btnHelp.FlatAppearance.BorderColor = mgr.BorderColour.Value;

                        btnCollectAll.FlatAppearance.BorderSize = mgr.BorderSize;
                        btnMessagePreview.FlatAppearance.BorderSize = mgr.BorderSize;
                        btnCollectAll.FlatAppearance.BorderColor = mgr.BorderColour.Value;
                        btnMessagePreview.FlatAppearance.BorderColor = mgr.BorderColour.Value;

                    }

                    // The hover colour also becomes btnDataTransfer's resting background, keeping
                    // the current panel's button highlighted in the same colour.
                    if (mgr.HoverColour != null)
                    {
                        btnHome.FlatAppearance.MouseOverBackColor = mgr.HoverColour.Value;
                        btnHome.FlatAppearance.MouseDownBackColor = mgr.HoverColour.Value;
                        btnLaunchWebmail.FlatAppearance.MouseOverBackColor = mgr.HoverColour.Value;
                        btnLaunchWebmail.FlatAppearance.MouseDownBackColor = mgr.HoverColour.Value;
                        btnOutboundMessages.FlatAppearance.MouseOverBackColor = mgr.HoverColour.Value;
                        btnOutboundMessages.FlatAppearance.MouseDownBackColor = mgr.HoverColour.Value;
                        btnDataTransfer.FlatAppearance.MouseOverBackColor = mgr.HoverColour.Value;
                        btnDataTransfer.FlatAppearance.MouseDownBackColor = mgr.HoverColour.Value;
                        btnSettings.FlatAppearance.MouseOverBackColor = mgr.HoverColour.Value;
                        btnSettings.FlatAppearance.MouseDownBackColor = mgr.HoverColour.Value;
                        btnHelp.FlatAppearance.MouseOverBackColor = mgr.HoverColour.Value;
                        btnHelp.FlatAppearance.MouseDownBackColor = mgr.HoverColour.Value;

                        btnDataTransfer.BackColor = mgr.HoverColour.Value;

                        btnCollectAll.FlatAppearance.MouseOverBackColor = mgr.HoverColour.Value;
                        btnCollectAll.FlatAppearance.MouseDownBackColor = mgr.HoverColour.Value;
                        btnMessagePreview.FlatAppearance.MouseOverBackColor = mgr.HoverColour.Value;
                        btnMessagePreview.FlatAppearance.MouseDownBackColor = mgr.HoverColour.Value;
                    }

                    pbTop.Parent = pnlTop;
                    lblTop.Parent = pnlTop;

                    // Also replaces the colour the constructor gave the two large action buttons.
                    if (mgr.ButtonBackgroundColour != null)
                    {
                        pbTop.BackColor = mgr.ButtonBackgroundColour.Value;
                        lblTop.BackColor = mgr.ButtonBackgroundColour.Value;
                        pnlTop.BackColor = mgr.ButtonBackgroundColour.Value;
                        btnCollectAll.BackColor = mgr.ButtonBackgroundColour.Value;
                        btnMessagePreview.BackColor = mgr.ButtonBackgroundColour.Value;
                    }

                    if (mgr.LaunchWebmail != null)
                    {
                        btnLaunchWebmail.Text = mgr.LaunchWebmail;
                    }

                    if (mgr.OutboundMessages != null)
                    {
                        btnOutboundMessages.Text = mgr.OutboundMessages;
                    }

                    // One branded string sets both the navigation button and the header title.
                    if (mgr.DataTransfer != null)
                    {
                        btnDataTransfer.Text = mgr.DataTransfer;
                        lblTop.Text = mgr.DataTransfer;
                    }
                }
            }
        }

        /// <summary>
        /// Both controls run the same check, so any manual change to mailbag or auto-collect is
        /// flagged at once.
        /// </summary>
        private void cmbMailbags_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateCustomSessionSettings();
        }

        private void cbAutoCollect_CheckedChanged(object sender, EventArgs e)
        {
            UpdateCustomSessionSettings();
        }

        /// <summary>
        /// Marks each control whose value differs from the selected connection's stored settings.
        /// Errors are cleared first so stale marks disappear. Example: a connection stored as
        /// DefaultMailbag false with a mailbag ID, where the user picks index 0, leaves uniqueID
        /// empty because that entry is not a Mailbag. The ID differs, so the mailbag combo is
        /// flagged. The marks are only warnings and do not block StartSession.
        /// </summary>
        private void UpdateCustomSessionSettings()
        {
            epErrors.SetError(cmbMailbags, string.Empty);
            epErrors.SetError(cbAutoCollect, string.Empty);
            ConnectionTariffHelper sehTemp = cmbConnections.SelectedItem as ConnectionTariffHelper;
            Mailbag mbTemp = cmbMailbags.SelectedItem as Mailbag;
            string uniqueID = string.Empty;
            if (mbTemp != null)
            {
                uniqueID = mbTemp.UniqueID.ToString();
            }
            if (sehTemp != null)
            {
                BaseSettings baseConnection = sehTemp.Connection;
                if (baseConnection != null)
                {
                    if ((baseConnection.DefaultMailbag && !string.IsNullOrEmpty(uniqueID))
                        || (!baseConnection.DefaultMailbag && baseConnection.Mailbag != uniqueID))
                    {
                        epErrors.SetError(cmbMailbags, Resources.CustomMailbagSelected);
                    }

                    if (baseConnection.AutoCollect != cbAutoCollect.Checked)
                    {
                        epErrors.SetError(cbAutoCollect, Resources.CustomAutoCollect);
                    }

                }
            }
        }

        #endregion private methods
    }
}
