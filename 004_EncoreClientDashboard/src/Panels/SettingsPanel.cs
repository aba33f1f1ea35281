/*
 * Hosts the dashboard's settings page: a left column of button-style radio buttons, each mapped to
 * a child settings panel that fills the main area. DAO references are injected through write-only
 * properties and passed to the child panels when the page loads and each time it becomes visible.
 * Clicking a radio button checks the current licence and then either shows that panel or a
 * "disabled" label, hiding all the other panels. While the mail settings DAO reports that it is
 * waiting for configuration, most sections are disabled and Connections is selected. The top
 * buttons only raise panel-change requests for the other dashboard pages.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EncoreClientLibrary;
using EncoreClientLibrary.Interfaces;
using EncoreControls;
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Types;
using EncoreClientDashboard.Properties;
using System.Reflection;
using Ixmeren.TraceLib;

namespace EncoreClientDashboard.Panels
{
    public class SettingsPanel : EncoreMainPanel
    {
        IUserDataDAO m_ifUserDataDAO;
        IMailSettingsDAO m_ifMailSettingsDAO;
        IMailDeliveryFolderDAO m_IFMailData;
        ICommsDAO m_ifCommsDAO;
        IMailbagDAO m_ifMailbagDAO;
        ITariff m_ifTariff;
        IGpsDataDAO m_ifGpsDataDAO;
        IClientAlerts m_ifClientAlerts;
        IEncoreCommon m_ifClientMailCommon;
        IAutoAttachmentDAO m_ifAutoAttachment;
        IAutoSaveDAO m_ifAutoSave;
        IBackupInfoDAO m_ifBackupInfo;

        /// <summary>
        /// Licence fetched again on every radio-button click in HandleRadioButton; it is only read
        /// there, right after it is fetched.
        /// </summary>
        private GTLicence currentLicence;
        /// <summary>
        /// Maps each clickable radio button to the child panel it reveals. It is filled in
        /// SettingsPanel_Load, so any click before Load finds no entry. HandleRadioButton iterates
        /// it to hide every panel except the selected one.
        /// </summary>
        private Dictionary<RadioButton, EncoreSettingsPanel> m_dConfigPanels = new Dictionary<RadioButton, EncoreSettingsPanel>();
        /// <summary>
        /// Child panels are created with the form but stay hidden until SettingsPanel_Load parents
        /// and docks them into pnlConfigurationMain.
        /// </summary>
        private UserPanel m_UserPanel = new UserPanel();
        private SharedFoldersPanel m_SharedFolders = new SharedFoldersPanel();
        private GatewaysPanel m_GatewaysPanel = new GatewaysPanel();
        private TerminalsPanel m_TerminalsPanel = new TerminalsPanel();
        private ConnectionsPanel m_ConnectionsPanel = new ConnectionsPanel();
        private PoliciesPanel m_PoliciesPanel = new PoliciesPanel();
        private OutboundFiltersPanel m_OutboundFiltersPanel = new OutboundFiltersPanel();
        private SchedulesPanel m_SchedulesPanel = new SchedulesPanel();
        private TariffsPanel m_TariffsPanel = new TariffsPanel();
        private MailbagsPanel m_MailbagsPanel = new MailbagsPanel();
        private TrackingPanel m_TrackingPanel = new TrackingPanel();
        private AlertsPanel m_AlertsPanel = new AlertsPanel();
        private AutoAttachmentPanel m_AutoAttachmentPanel = new AutoAttachmentPanel();
        private AutoSavePanel m_AutoSavePanel = new AutoSavePanel();
        private BackupsPanel _backupsPanel = new BackupsPanel();

        /// <summary>
        /// These setters only store references. The references reach the child panels in
        /// SettingsPanel_Load (mail settings and backups) and in SettingsPanel_VisibleChanged (all
        /// panels), so they must be set before the page loads or is first shown.
        /// </summary>
        public IUserDataDAO IFUserDataDAO { set { m_ifUserDataDAO = value; } }
        public IAutoAttachmentDAO IFAutoAttachment { set { m_ifAutoAttachment = value; } }

        public IAutoSaveDAO IFAutoSave { set { m_ifAutoSave = value; } }

        public IMailSettingsDAO IFMailSettingsDAO { set { m_ifMailSettingsDAO = value; } }
        public IMailDeliveryFolderDAO IFMailData { set { m_IFMailData = value; } }
        public ICommsDAO IFCommsDAO { set { m_ifCommsDAO = value; } }
        public IMailbagDAO IFMailbagDAO { set { m_ifMailbagDAO = value; } }
        public ITariff IFTariff { set { m_ifTariff = value; } }
        public IGpsDataDAO IFGpsDataDAO { set { m_ifGpsDataDAO = value; } }
        public IClientAlerts IFClientAlerts { set { m_ifClientAlerts = value; } }
        public IEncoreCommon ClientMailCommon { set { m_ifClientMailCommon = value; } }
        public IBackupInfoDAO IFBackupInfo { set { m_ifBackupInfo=value; } }
        /// <summary>
        /// Constructor
        /// </summary>
        public SettingsPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Settings updated event handler
        /// </summary>
        /// <param name="sender">WCF object</param>
        /// <param name="e"></param>
        private void m_ifMailSettingsDAO_OnSettingsUpdated(object sender, EventArgs e)
        {
            // The settings event can be raised off the UI thread. Invoke runs the enable/disable
            // update on the control's thread and blocks the caller until it finishes. It queries
            // GetWaitingForConfig afresh rather than relying on event data.
            Invoke(new MethodInvoker(() => HandleWaitingForConfigChange(m_ifMailSettingsDAO.GetWaitingForConfig())));
        }

        private void SettingsPanel_Load(object sender, EventArgs e)
        {
            // In the designer the DAOs and branding are not available, so all runtime wiring is
            // skipped there.
            if (!DesignMode)
            {
                // Branding values override the designer defaults only where they are non-null, so
                // a partial branding configuration leaves the remaining images, colours and texts
                // unchanged.
                CustomBrandingManager config = CustomBrandingManager.GetInstance();
                if (config != null)
                {
                    if (config.Settings64 != null) pbTop.BackgroundImage = config.Settings64;
                    if (config.Home32 != null) btnHome.Image = config.Home32;
                    if (config.LaunchWebmail32 != null) btnLaunchWebmail.Image = config.LaunchWebmail32;
                    if (config.OutboundMessages32 != null) btnOutboundMessages.Image = config.OutboundMessages32;
                    if (config.DataTransfer32 != null) btnDataTransfer.Image = config.DataTransfer32;
                    if (config.Settings32 != null) btnSettings.Image = config.Settings32;
                    if (config.Help32 != null) btnHelp.Image = config.Help32;
                    // Border size is applied only together with a border colour. A size given
                    // without a colour is ignored.
                    if (config.BorderColour != null)
                    {
                        btnHome.FlatAppearance.BorderSize = config.BorderSize;
                        btnLaunchWebmail.FlatAppearance.BorderSize = config.BorderSize;
                        btnOutboundMessages.FlatAppearance.BorderSize = config.BorderSize;
                        btnDataTransfer.FlatAppearance.BorderSize = config.BorderSize;
                        btnSettings.FlatAppearance.BorderSize = config.BorderSize;
                        btnHelp.FlatAppearance.BorderSize = config.BorderSize;

                        btnHome.FlatAppearance.BorderColor = (Color)config.BorderColour;
                        btnLaunchWebmail.FlatAppearance.BorderColor = (Color)config.BorderColour;
                        btnOutboundMessages.FlatAppearance.BorderColor = (Color)config.BorderColour;
                        btnDataTransfer.FlatAppearance.BorderColor = (Color)config.BorderColour;
                        btnSettings.FlatAppearance.BorderColor = (Color)config.BorderColour;
                        btnHelp.FlatAppearance.BorderColor = (Color)config.BorderColour;
                    }
                    if (config.HoverColour != null)
                    {
                        btnHome.FlatAppearance.MouseOverBackColor = (Color)config.HoverColour;
                        btnHome.FlatAppearance.MouseDownBackColor = (Color)config.HoverColour;

                        btnLaunchWebmail.FlatAppearance.MouseOverBackColor = (Color)config.HoverColour;
                        btnLaunchWebmail.FlatAppearance.MouseDownBackColor = (Color)config.HoverColour;

                        btnOutboundMessages.FlatAppearance.MouseOverBackColor = (Color)config.HoverColour;
                        btnOutboundMessages.FlatAppearance.MouseDownBackColor = (Color)config.HoverColour;

                        btnDataTransfer.FlatAppearance.MouseOverBackColor = (Color)config.HoverColour;
                        btnDataTransfer.FlatAppearance.MouseDownBackColor = (Color)config.HoverColour;

                        btnSettings.FlatAppearance.MouseOverBackColor = (Color)config.HoverColour;
                        btnSettings.FlatAppearance.MouseDownBackColor = (Color)config.HoverColour;

                        btnHelp.FlatAppearance.MouseOverBackColor = (Color)config.HoverColour;
                        btnHelp.FlatAppearance.MouseDownBackColor = (Color)config.HoverColour;

                        // btnSettings also takes the hover colour as its normal back colour. In
                        // the designer its BackColor already equals its hover colours, so it looks
                        // permanently highlighted.
                        btnSettings.BackColor = (Color)config.HoverColour;
                    }
                    pbTop.Parent = pnlTop;
                    lblTop.Parent = pnlTop;
                    // The picture, title and top panel share one background colour so the header
                    // reads as a single strip.
                    if (config.ButtonBackgroundColour != null)
                    {
                        pbTop.BackColor = (Color)config.ButtonBackgroundColour;
                        lblTop.BackColor = (Color)config.ButtonBackgroundColour;
                        pnlTop.BackColor = (Color)config.ButtonBackgroundColour;
                    }
                    if (config.LaunchWebmail != null)
                    {
                        btnLaunchWebmail.Text = config.LaunchWebmail;
                    }
                    if (config.OutboundMessages != null)
                    {
                        btnOutboundMessages.Text = config.OutboundMessages;
                    }
                    if (config.DataTransfer != null)
                    {
                        btnDataTransfer.Text = config.DataTransfer;
                    }
                }
                // rbTerminals and rbCostCentre have no entry here. Every other radio button with a
                // click handler must have an entry, because HandleRadioButton indexes this
                // dictionary by the clicked button.
                m_dConfigPanels[rbUsers] = m_UserPanel;
                m_dConfigPanels[rbSharedFolders] = m_SharedFolders;
                m_dConfigPanels[rbMailGateways] = m_GatewaysPanel;
                m_dConfigPanels[rbConnections] = m_ConnectionsPanel;
                m_dConfigPanels[rbUserPolicies] = m_PoliciesPanel;
                m_dConfigPanels[rbOutboundFilters] = m_OutboundFiltersPanel;
                m_dConfigPanels[rbSchedules] = m_SchedulesPanel;
                m_dConfigPanels[rbTariffs] = m_TariffsPanel;
                m_dConfigPanels[rbMailbags] = m_MailbagsPanel;
                m_dConfigPanels[rbTracking] = m_TrackingPanel;
                m_dConfigPanels[rbAlerts] = m_AlertsPanel;
                m_dConfigPanels[rbAutoAttachment] = m_AutoAttachmentPanel;
                m_dConfigPanels[rbAutoSave] = m_AutoSavePanel;
                m_dConfigPanels[rbBackups] = _backupsPanel;

                // All panels share pnlConfigurationMain and fill it. Only visibility decides which
                // one is seen, so HandleRadioButton must keep at most one of them visible.
                SetupEncorePanel(m_UserPanel, pnlConfigurationMain);
                SetupEncorePanel(m_SharedFolders, pnlConfigurationMain);
                SetupEncorePanel(m_GatewaysPanel, pnlConfigurationMain);
                SetupEncorePanel(m_ConnectionsPanel, pnlConfigurationMain);
                SetupEncorePanel(m_PoliciesPanel, pnlConfigurationMain);
                SetupEncorePanel(m_OutboundFiltersPanel, pnlConfigurationMain);
                SetupEncorePanel(m_SchedulesPanel, pnlConfigurationMain);
                SetupEncorePanel(m_TariffsPanel, pnlConfigurationMain);
                SetupEncorePanel(m_MailbagsPanel, pnlConfigurationMain);
                SetupEncorePanel(m_TrackingPanel, pnlConfigurationMain);
                SetupEncorePanel(m_AlertsPanel, pnlConfigurationMain);
                SetupEncorePanel(m_AutoAttachmentPanel, pnlConfigurationMain);
                SetupEncorePanel(m_AutoSavePanel, pnlConfigurationMain);
                SetupEncorePanel(_backupsPanel, pnlConfigurationMain);

                // This requires m_ifMailSettingsDAO to be set before Load, otherwise the call
                // throws. The handler is removed in Dispose through the IDataSync interface.
                m_ifMailSettingsDAO.OnSettingsUpdated += new EventHandler(m_ifMailSettingsDAO_OnSettingsUpdated);
                _backupsPanel.IFMailSettingsDAO = m_ifMailSettingsDAO;
                _backupsPanel.IFBackupInfo = m_ifBackupInfo;
                _backupsPanel.IFEncoreCommon = m_ifClientMailCommon;
            }
        }

        /// <summary>
        /// Hides the panel first so that attaching it to the parent does not briefly show it, then
        /// docks it to fill the whole content area.
        /// </summary>
        private void SetupEncorePanel(EncoreSettingsPanel encorePanel, Panel pnlParent)
        {
            encorePanel.Visible = false;
            encorePanel.Parent = pnlParent;
            encorePanel.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// This is the shared Click handler for every configuration radio button, including
        /// simulated clicks from PerformClick in SettingsPanel_VisibleChanged.
        /// </summary>
        private void rbConfigurationClick(object sender, EventArgs e)
        {
            HandleRadioButton(sender, m_dConfigPanels);
        }

        /// <summary>
        /// Toggles ten of the section buttons. Connections, Auto Attachments, Auto Save and Backups
        /// stay enabled, so Connections remains reachable while configuration is pending. This
        /// method does not hide a panel that is already showing.
        /// </summary>
        private void HandleWaitingForConfigChange(bool bWaitingForConfig)
        {
            bool bEnabled = !bWaitingForConfig;

            rbUsers.Enabled = bEnabled;
            rbSharedFolders.Enabled = bEnabled;
            rbMailGateways.Enabled = bEnabled;
            rbUserPolicies.Enabled = bEnabled;
            rbOutboundFilters.Enabled = bEnabled;
            rbTracking.Enabled = bEnabled;
            rbAlerts.Enabled = bEnabled;
            rbSchedules.Enabled = bEnabled;
            rbMailbags.Enabled = bEnabled;
            rbTariffs.Enabled = bEnabled;
        }

        /// <summary>
        /// Handles Radio button changes by disabling all other panels then makeing the current one visible
        /// </summary>
        /// <param name="oSender"></param>
        /// <param name="m_dPanels"></param>
        private void HandleRadioButton(object oSender, Dictionary<RadioButton, EncoreSettingsPanel> m_dPanels)
        {
            // If the sender is not a RadioButton, rbSelected is null and the Tag access throws.
            // That exception is caught and logged below.
            RadioButton rbSelected = oSender as RadioButton;
            try
            {
                bool isEnabled = true;
                // Tag must be a string or null, otherwise the cast throws into the catch. A
                // non-blank Tag, such as "IgnoreCheck" on rbSchedules, skips the licence lookup
                // below.
                string ignoreCheck = (string)rbSelected.Tag;
                if (ignoreCheck == null)
                {
                    ignoreCheck = string.Empty;
                }

                Logger.LogEssential("Retrieving license");
                // This is a remote fetch on every click. It requires the mail settings DAO to also
                // implement IMailSettingsWCF, otherwise the cast throws and the click does nothing
                // beyond logging.
                currentLicence = ((IMailSettingsWCF)m_ifMailSettingsDAO).GetLicence();

                // The label text is always refreshed, even when it stays hidden. An IDLicence of 0
                // selects the unknown-licence message; any other value selects the
                // insufficient-licence message. Either message is followed by a space and the
                // licence name.
                lblDisabled.Text = (currentLicence.IDLicence == 0 ? Resources.LicenceUnknown : Resources.InsufficientLicence) + " " + currentLicence.LicenceName;

                if (string.IsNullOrWhiteSpace(ignoreCheck))
                {
                    // The licence flag is found by reflection from the button name minus its first
                    // two characters. For example, "rbMailbags" becomes the property "Mailbags",
                    // and a false value disables the section. If no property has that name, the
                    // section is allowed. A property that exists but is not bool makes the cast
                    // throw into the catch.
                    PropertyInfo prop = typeof(GTLicence).GetProperty(rbSelected.Name.Substring(2));
                    if (prop != null && (bool)prop.GetValue(currentLicence) == false)
                    {
                        isEnabled = false;
                    }
                }

                // When disabled, the selected panel is neither shown nor hidden here, and the
                // label docked in the same area is shown instead.
                if (isEnabled == true)
                {
                    (m_dPanels[rbSelected]).Visible = true;
                    lblDisabled.Visible = false;
                }
                else
                {
                    lblDisabled.Visible = true;
                }
                // The loop compares panel instances, so only the selected panel escapes hiding.
                // Every other panel is hidden whether or not it was visible.
                foreach (KeyValuePair<RadioButton, EncoreSettingsPanel> kvp in m_dPanels)
                {
                    if (m_dPanels[rbSelected] != kvp.Value)
                    {
                        kvp.Value.Visible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed. Steps already done, such as the label text
                // or the selected panel's visibility, stay as they were when the exception
                // occurred.
                Logger.LogException("SettingsPanel::HandleRadioButton", ex);
            }
        }

        /// <summary>
        /// Each top button only reports the requested PanelType through FirePanelChangeEvent; this
        /// panel does not switch pages itself.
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

        private void btnDataTransfer_Click(object sender, EventArgs e)
        {
            FirePanelChangeEvent(PanelType.DataTransferPanel);
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            FirePanelChangeEvent(PanelType.HelpPanel);
        }

        /// <summary>
        /// Settings panel visible event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SettingsPanel_VisibleChanged(object sender, EventArgs e)
        {
            // VisibleChanged also fires when the page is hidden, so the work runs only on becoming
            // visible. The DAOs are re-pushed on every showing, so later changes through the
            // setters take effect the next time the page is shown.
            if (!DesignMode && Visible)
            {
                // User DAO
                m_UserPanel.IFUserDataDAO = m_ifUserDataDAO;
                m_UserPanel.IFMailSettingsDAO = m_ifMailSettingsDAO;

                // SharedFolders
                m_SharedFolders.IFMailData = m_IFMailData;
                m_SharedFolders.IFUserData = m_ifUserDataDAO;

                // Gateways
                m_GatewaysPanel.IFUserData = m_ifUserDataDAO;
                m_GatewaysPanel.IFMailSettingsDAO = m_ifMailSettingsDAO;
                m_GatewaysPanel.IFEncoreCommon = m_ifClientMailCommon;

                // Connections
                m_ConnectionsPanel.IFCommsDAO = m_ifCommsDAO;
                m_ConnectionsPanel.IFMailbagDAO = m_ifMailbagDAO;
                m_ConnectionsPanel.IFMailSettingsDAO = m_ifMailSettingsDAO;
                m_ConnectionsPanel.IFTariff = m_ifTariff;

                // Policies
                m_PoliciesPanel.UserDataDAO = m_ifUserDataDAO;
                m_PoliciesPanel.MailSettingsDAO = m_ifMailSettingsDAO;

                // Outbound Filters
                m_OutboundFiltersPanel.UserDataDAO = m_ifUserDataDAO;

                // Schedules
                m_SchedulesPanel.IFCommsDAO = m_ifCommsDAO;
                m_SchedulesPanel.IFMailSettingsDAO = m_ifMailSettingsDAO;

                // Mailbags
                m_MailbagsPanel.IFMailbagDAO = m_ifMailbagDAO;
                m_MailbagsPanel.IFCommsDAO = m_ifCommsDAO;
                m_MailbagsPanel.MailSettingsDAO = m_ifMailSettingsDAO;

                //Tariffs
                m_TariffsPanel.IFTariff = m_ifTariff;
                m_TariffsPanel.IFCommsDAO = m_ifCommsDAO;

                // Tracking
                m_TrackingPanel.IFCommsDAO = m_ifCommsDAO;
                m_TrackingPanel.IFGpsDataDAO = m_ifGpsDataDAO;
                m_AlertsPanel.IFUserDataDAO = m_ifUserDataDAO;
                m_AlertsPanel.IFMailSettingsDAO = m_ifMailSettingsDAO;
                m_AlertsPanel.IFClientAlerts = m_ifClientAlerts;

                //Auto Attachment Panel
                m_AutoAttachmentPanel.IFAutoAttachmentData = m_ifAutoAttachment;
                m_AutoAttachmentPanel.IFUserData = m_ifUserDataDAO;

                //Auto Save Panel
                m_AutoSavePanel.IFAutoSaveData = m_ifAutoSave;
                m_AutoSavePanel.IFUserData = m_ifUserDataDAO;

                //Backups Panel
                _backupsPanel.IFBackupInfo = m_ifBackupInfo;

                // Check if waiting for config
                HandleWaitingForConfigChange(m_ifMailSettingsDAO.GetWaitingForConfig());

                // Simulate a click on the default button
                if (m_ifMailSettingsDAO.GetWaitingForConfig())
                {
                    // PerformClick goes through rbConfigurationClick and HandleRadioButton,
                    // including the licence check. Connections is forced only if it is not already
                    // checked, which avoids redundant work on repeated showings.
                    if (!rbConnections.Checked) rbConnections.PerformClick();
                }
                else if (!rbUsers.Checked && !rbSharedFolders.Checked && !rbMailGateways.Checked &&
                    !rbUserPolicies.Checked && !rbOutboundFilters.Checked && !rbTracking.Checked &&
                    !rbAlerts.Checked && !rbConnections.Checked && !rbSchedules.Checked &&
                    !rbMailbags.Checked && !rbTariffs.Checked)
                {
                    // This is the fallback when none of the eleven listed buttons is checked. Auto
                    // Attachments, Auto Save and Backups are not in the list, so if one of them is
                    // the current choice, Users is selected again on the next showing.
                    rbUsers.PerformClick();
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The handler is removed through IDataSync because the subscription in
            // SettingsPanel_Load uses the same event. A DAO that does not implement IDataSync
            // keeps its subscription.
            if (disposing && (m_ifMailSettingsDAO is IDataSync))
            {
                ((IDataSync)m_ifMailSettingsDAO).OnSettingsUpdated -= new EventHandler(m_ifMailSettingsDAO_OnSettingsUpdated);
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsPanel));
            this.pnlConfigurationMain = new System.Windows.Forms.Panel();
            this.lblDisabled = new System.Windows.Forms.Label();
            this.pnlConfigurationLeft = new System.Windows.Forms.Panel();
            this.rbBackups = new System.Windows.Forms.RadioButton();
            this.rbAutoSave = new System.Windows.Forms.RadioButton();
            this.rbAutoAttachment = new System.Windows.Forms.RadioButton();
            this.rbAlerts = new System.Windows.Forms.RadioButton();
            this.rbTracking = new System.Windows.Forms.RadioButton();
            this.rbOutboundFilters = new System.Windows.Forms.RadioButton();
            this.rbSharedFolders = new System.Windows.Forms.RadioButton();
            this.rbMailbags = new System.Windows.Forms.RadioButton();
            this.rbTerminals = new System.Windows.Forms.RadioButton();
            this.rbTariffs = new System.Windows.Forms.RadioButton();
            this.rbMailGateways = new System.Windows.Forms.RadioButton();
            this.rbCostCentre = new System.Windows.Forms.RadioButton();
            this.lblAccounting = new System.Windows.Forms.Label();
            this.rbSchedules = new System.Windows.Forms.RadioButton();
            this.rbConnections = new System.Windows.Forms.RadioButton();
            this.lblCommunications = new System.Windows.Forms.Label();
            this.lblSystem = new System.Windows.Forms.Label();
            this.rbUserPolicies = new System.Windows.Forms.RadioButton();
            this.rbUsers = new System.Windows.Forms.RadioButton();
            this.btnLaunchWebmail = new System.Windows.Forms.Button();
            this.btnHome = new System.Windows.Forms.Button();
            this.btnDataTransfer = new System.Windows.Forms.Button();
            this.btnOutboundMessages = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.lblTop = new System.Windows.Forms.Label();
            this.pbTop = new System.Windows.Forms.PictureBox();
            this.btnSettings = new System.Windows.Forms.Button();
            this.pnlTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            this.pnlConfigurationMain.SuspendLayout();
            this.pnlConfigurationLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbTop)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.btnSettings);
            this.pnlTop.Controls.Add(this.btnLaunchWebmail);
            this.pnlTop.Controls.Add(this.btnHome);
            this.pnlTop.Controls.Add(this.btnDataTransfer);
            this.pnlTop.Controls.Add(this.btnOutboundMessages);
            this.pnlTop.Controls.Add(this.btnHelp);
            this.pnlTop.Controls.Add(this.lblTop);
            this.pnlTop.Controls.Add(this.pbTop);
            this.pnlTop.Margin = new System.Windows.Forms.Padding(4);
            this.pnlTop.Size = new System.Drawing.Size(1024, 80);
            // 
            // pnlConfigurationMain
            // 
            this.pnlConfigurationMain.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlConfigurationMain.Controls.Add(this.lblDisabled);
            this.pnlConfigurationMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlConfigurationMain.Location = new System.Drawing.Point(139, 80);
            this.pnlConfigurationMain.Name = "pnlConfigurationMain";
            this.pnlConfigurationMain.Size = new System.Drawing.Size(885, 688);
            this.pnlConfigurationMain.TabIndex = 2;
            // 
            // lblDisabled
            // 
            this.lblDisabled.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblDisabled.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDisabled.Location = new System.Drawing.Point(0, 0);
            this.lblDisabled.Name = "lblDisabled";
            this.lblDisabled.Size = new System.Drawing.Size(881, 684);
            this.lblDisabled.TabIndex = 0;
            this.lblDisabled.Text = "This functionality is disabled because of your subscription. To enable, please upg" +
    "rade your subscription.\r\n\r\n\r\nCurrent Subscription: Default";
            this.lblDisabled.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblDisabled.Visible = false;
            // 
            // pnlConfigurationLeft
            // 
            this.pnlConfigurationLeft.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlConfigurationLeft.Controls.Add(this.rbBackups);
            this.pnlConfigurationLeft.Controls.Add(this.rbAutoSave);
            this.pnlConfigurationLeft.Controls.Add(this.rbAutoAttachment);
            this.pnlConfigurationLeft.Controls.Add(this.rbAlerts);
            this.pnlConfigurationLeft.Controls.Add(this.rbTracking);
            this.pnlConfigurationLeft.Controls.Add(this.rbOutboundFilters);
            this.pnlConfigurationLeft.Controls.Add(this.rbSharedFolders);
            this.pnlConfigurationLeft.Controls.Add(this.rbMailbags);
            this.pnlConfigurationLeft.Controls.Add(this.rbTerminals);
            this.pnlConfigurationLeft.Controls.Add(this.rbTariffs);
            this.pnlConfigurationLeft.Controls.Add(this.rbMailGateways);
            this.pnlConfigurationLeft.Controls.Add(this.rbCostCentre);
            this.pnlConfigurationLeft.Controls.Add(this.lblAccounting);
            this.pnlConfigurationLeft.Controls.Add(this.rbSchedules);
            this.pnlConfigurationLeft.Controls.Add(this.rbConnections);
            this.pnlConfigurationLeft.Controls.Add(this.lblCommunications);
            this.pnlConfigurationLeft.Controls.Add(this.lblSystem);
            this.pnlConfigurationLeft.Controls.Add(this.rbUserPolicies);
            this.pnlConfigurationLeft.Controls.Add(this.rbUsers);
            this.pnlConfigurationLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlConfigurationLeft.Location = new System.Drawing.Point(0, 80);
            this.pnlConfigurationLeft.Name = "pnlConfigurationLeft";
            this.pnlConfigurationLeft.Size = new System.Drawing.Size(139, 688);
            this.pnlConfigurationLeft.TabIndex = 1;
            // 
            // rbBackups
            // 
            this.rbBackups.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbBackups.Image = ((System.Drawing.Image)(resources.GetObject("rbBackups.Image")));
            this.rbBackups.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.rbBackups.Location = new System.Drawing.Point(2, 280);
            this.rbBackups.Margin = new System.Windows.Forms.Padding(4);
            this.rbBackups.Name = "rbBackups";
            this.rbBackups.Size = new System.Drawing.Size(121, 24);
            this.rbBackups.TabIndex = 18;
            this.rbBackups.Text = "Backups";
            this.rbBackups.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.rbBackups.UseVisualStyleBackColor = true;
            this.rbBackups.Click += new System.EventHandler(this.rbConfigurationClick);
            // 
            // rbAutoSave
            // 
            this.rbAutoSave.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbAutoSave.Image = ((System.Drawing.Image)(resources.GetObject("rbAutoSave.Image")));
            this.rbAutoSave.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.rbAutoSave.Location = new System.Drawing.Point(4, 250);
            this.rbAutoSave.Name = "rbAutoSave";
            this.rbAutoSave.Size = new System.Drawing.Size(121, 24);
            this.rbAutoSave.TabIndex = 17;
            this.rbAutoSave.Text = "Auto Save";
            this.rbAutoSave.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.rbAutoSave.UseVisualStyleBackColor = true;
            this.rbAutoSave.Click += new System.EventHandler(this.rbConfigurationClick);
            // 
            // rbAutoAttachment
            // 
            this.rbAutoAttachment.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbAutoAttachment.Image = ((System.Drawing.Image)(resources.GetObject("rbAutoAttachment.Image")));
            this.rbAutoAttachment.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.rbAutoAttachment.Location = new System.Drawing.Point(4, 221);
            this.rbAutoAttachment.Name = "rbAutoAttachment";
            this.rbAutoAttachment.Size = new System.Drawing.Size(121, 24);
            this.rbAutoAttachment.TabIndex = 16;
            this.rbAutoAttachment.Text = "Auto Attachments";
            this.rbAutoAttachment.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.rbAutoAttachment.UseVisualStyleBackColor = true;
            this.rbAutoAttachment.Click += new System.EventHandler(this.rbConfigurationClick);
            // 
            // rbAlerts
            // 
            this.rbAlerts.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbAlerts.Image = ((System.Drawing.Image)(resources.GetObject("rbAlerts.Image")));
            this.rbAlerts.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.rbAlerts.Location = new System.Drawing.Point(4, 192);
            this.rbAlerts.Name = "rbAlerts";
            this.rbAlerts.Size = new System.Drawing.Size(121, 24);
            this.rbAlerts.TabIndex = 7;
            this.rbAlerts.Text = "Alerts";
            this.rbAlerts.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.rbAlerts.UseVisualStyleBackColor = true;
            this.rbAlerts.Click += new System.EventHandler(this.rbConfigurationClick);
            // 
            // rbTracking
            // 
            this.rbTracking.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbTracking.Image = ((System.Drawing.Image)(resources.GetObject("rbTracking.Image")));
            this.rbTracking.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.rbTracking.Location = new System.Drawing.Point(4, 162);
            this.rbTracking.Name = "rbTracking";
            this.rbTracking.Size = new System.Drawing.Size(121, 24);
            this.rbTracking.TabIndex = 6;
            this.rbTracking.Text = "Tracking";
            this.rbTracking.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.rbTracking.UseVisualStyleBackColor = true;
            this.rbTracking.Click += new System.EventHandler(this.rbConfigurationClick);
            // 
            // rbOutboundFilters
            // 
            this.rbOutboundFilters.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbOutboundFilters.Image = ((System.Drawing.Image)(resources.GetObject("rbOutboundFilters.Image")));
            this.rbOutboundFilters.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.rbOutboundFilters.Location = new System.Drawing.Point(4, 133);
            this.rbOutboundFilters.Name = "rbOutboundFilters";
            this.rbOutboundFilters.Size = new System.Drawing.Size(121, 24);
            this.rbOutboundFilters.TabIndex = 5;
            this.rbOutboundFilters.Text = "Outbound Filters";
            this.rbOutboundFilters.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.rbOutboundFilters.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.rbOutboundFilters.UseVisualStyleBackColor = true;
            this.rbOutboundFilters.Click += new System.EventHandler(this.rbConfigurationClick);
            // 
            // rbSharedFolders
            // 
            this.rbSharedFolders.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbSharedFolders.Image = ((System.Drawing.Image)(resources.GetObject("rbSharedFolders.Image")));
            this.rbSharedFolders.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.rbSharedFolders.Location = new System.Drawing.Point(4, 46);
            this.rbSharedFolders.Name = "rbSharedFolders";
            this.rbSharedFolders.Size = new System.Drawing.Size(121, 24);
            this.rbSharedFolders.TabIndex = 2;
            this.rbSharedFolders.Text = "Shared Folders";
            this.rbSharedFolders.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.rbSharedFolders.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.rbSharedFolders.UseVisualStyleBackColor = true;
            this.rbSharedFolders.Click += new System.EventHandler(this.rbConfigurationClick);
            // 
            // rbMailbags
            // 
            this.rbMailbags.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbMailbags.Image = ((System.Drawing.Image)(resources.GetObject("rbMailbags.Image")));
            this.rbMailbags.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.rbMailbags.Location = new System.Drawing.Point(4, 389);
            this.rbMailbags.Name = "rbMailbags";
            this.rbMailbags.Size = new System.Drawing.Size(121, 24);
            this.rbMailbags.TabIndex = 11;
            this.rbMailbags.Text = "Mailbags";
            this.rbMailbags.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.rbMailbags.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.rbMailbags.UseVisualStyleBackColor = true;
            this.rbMailbags.Click += new System.EventHandler(this.rbConfigurationClick);
            // 
            // rbTerminals
            // 
            this.rbTerminals.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbTerminals.Image = ((System.Drawing.Image)(resources.GetObject("rbTerminals.Image")));
            this.rbTerminals.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.rbTerminals.Location = new System.Drawing.Point(4, 460);
            this.rbTerminals.Name = "rbTerminals";
            this.rbTerminals.Size = new System.Drawing.Size(121, 24);
            this.rbTerminals.TabIndex = 14;
            this.rbTerminals.Text = "Terminals";
            this.rbTerminals.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.rbTerminals.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.rbTerminals.UseVisualStyleBackColor = true;
            this.rbTerminals.Visible = false;
            // 
            // rbTariffs
            // 
            this.rbTariffs.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbTariffs.Image = ((System.Drawing.Image)(resources.GetObject("rbTariffs.Image")));
            this.rbTariffs.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.rbTariffs.Location = new System.Drawing.Point(4, 430);
            this.rbTariffs.Name = "rbTariffs";
            this.rbTariffs.Size = new System.Drawing.Size(121, 24);
            this.rbTariffs.TabIndex = 13;
            this.rbTariffs.Text = "Tariffs";
            this.rbTariffs.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.rbTariffs.UseVisualStyleBackColor = true;
            this.rbTariffs.Click += new System.EventHandler(this.rbConfigurationClick);
            // 
            // rbMailGateways
            // 
            this.rbMailGateways.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbMailGateways.Image = ((System.Drawing.Image)(resources.GetObject("rbMailGateways.Image")));
            this.rbMailGateways.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.rbMailGateways.Location = new System.Drawing.Point(4, 75);
            this.rbMailGateways.Name = "rbMailGateways";
            this.rbMailGateways.Size = new System.Drawing.Size(121, 24);
            this.rbMailGateways.TabIndex = 3;
            this.rbMailGateways.Text = "Mail Gateways";
            this.rbMailGateways.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.rbMailGateways.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.rbMailGateways.UseVisualStyleBackColor = true;
            this.rbMailGateways.Click += new System.EventHandler(this.rbConfigurationClick);
            // 
            // rbCostCentre
            // 
            this.rbCostCentre.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbCostCentre.Image = ((System.Drawing.Image)(resources.GetObject("rbCostCentre.Image")));
            this.rbCostCentre.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.rbCostCentre.Location = new System.Drawing.Point(4, 490);
            this.rbCostCentre.Name = "rbCostCentre";
            this.rbCostCentre.Size = new System.Drawing.Size(121, 24);
            this.rbCostCentre.TabIndex = 15;
            this.rbCostCentre.Text = "Cost Centre";
            this.rbCostCentre.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.rbCostCentre.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.rbCostCentre.UseVisualStyleBackColor = true;
            this.rbCostCentre.Visible = false;
            // 
            // lblAccounting
            // 
            this.lblAccounting.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAccounting.Location = new System.Drawing.Point(4, 412);
            this.lblAccounting.Name = "lblAccounting";
            this.lblAccounting.Size = new System.Drawing.Size(121, 19);
            this.lblAccounting.TabIndex = 12;
            this.lblAccounting.Text = "Accounting";
            this.lblAccounting.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // rbSchedules
            // 
            this.rbSchedules.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbSchedules.Image = ((System.Drawing.Image)(resources.GetObject("rbSchedules.Image")));
            this.rbSchedules.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.rbSchedules.Location = new System.Drawing.Point(4, 359);
            this.rbSchedules.Name = "rbSchedules";
            this.rbSchedules.Size = new System.Drawing.Size(121, 24);
            this.rbSchedules.TabIndex = 10;
            this.rbSchedules.Tag = "IgnoreCheck";
            this.rbSchedules.Text = "Schedules";
            this.rbSchedules.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.rbSchedules.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.rbSchedules.UseVisualStyleBackColor = true;
            this.rbSchedules.Click += new System.EventHandler(this.rbConfigurationClick);
            // 
            // rbConnections
            // 
            this.rbConnections.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbConnections.Image = ((System.Drawing.Image)(resources.GetObject("rbConnections.Image")));
            this.rbConnections.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.rbConnections.Location = new System.Drawing.Point(4, 329);
            this.rbConnections.Name = "rbConnections";
            this.rbConnections.Size = new System.Drawing.Size(121, 24);
            this.rbConnections.TabIndex = 9;
            this.rbConnections.Text = "Connections";
            this.rbConnections.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.rbConnections.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.rbConnections.UseVisualStyleBackColor = true;
            this.rbConnections.Click += new System.EventHandler(this.rbConfigurationClick);
            // 
            // lblCommunications
            // 
            this.lblCommunications.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCommunications.Location = new System.Drawing.Point(4, 303);
            this.lblCommunications.Name = "lblCommunications";
            this.lblCommunications.Size = new System.Drawing.Size(121, 23);
            this.lblCommunications.TabIndex = 8;
            this.lblCommunications.Text = "Communications";
            this.lblCommunications.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSystem
            // 
            this.lblSystem.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSystem.Location = new System.Drawing.Point(4, -4);
            this.lblSystem.Name = "lblSystem";
            this.lblSystem.Size = new System.Drawing.Size(121, 21);
            this.lblSystem.TabIndex = 0;
            this.lblSystem.Text = "System";
            this.lblSystem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // rbUserPolicies
            // 
            this.rbUserPolicies.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbUserPolicies.Image = ((System.Drawing.Image)(resources.GetObject("rbUserPolicies.Image")));
            this.rbUserPolicies.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.rbUserPolicies.Location = new System.Drawing.Point(4, 104);
            this.rbUserPolicies.Name = "rbUserPolicies";
            this.rbUserPolicies.Size = new System.Drawing.Size(121, 24);
            this.rbUserPolicies.TabIndex = 4;
            this.rbUserPolicies.Text = "User Policies";
            this.rbUserPolicies.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.rbUserPolicies.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.rbUserPolicies.UseVisualStyleBackColor = true;
            this.rbUserPolicies.Click += new System.EventHandler(this.rbConfigurationClick);
            // 
            // rbUsers
            // 
            this.rbUsers.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbUsers.Image = ((System.Drawing.Image)(resources.GetObject("rbUsers.Image")));
            this.rbUsers.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.rbUsers.Location = new System.Drawing.Point(4, 16);
            this.rbUsers.Name = "rbUsers";
            this.rbUsers.Size = new System.Drawing.Size(121, 24);
            this.rbUsers.TabIndex = 1;
            this.rbUsers.Text = "Users";
            this.rbUsers.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.rbUsers.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.rbUsers.UseVisualStyleBackColor = true;
            this.rbUsers.Click += new System.EventHandler(this.rbConfigurationClick);
            // 
            // btnLaunchWebmail
            // 
            this.btnLaunchWebmail.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.btnLaunchWebmail.BackColor = System.Drawing.Color.Transparent;
            this.btnLaunchWebmail.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(101)))), ((int)(((byte)(161)))));
            this.btnLaunchWebmail.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(201)))));
            this.btnLaunchWebmail.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(201)))));
            this.btnLaunchWebmail.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLaunchWebmail.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnLaunchWebmail.Image = global::EncoreClientDashboard.Properties.Resources.mail_cloud_32;
            this.btnLaunchWebmail.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnLaunchWebmail.Location = new System.Drawing.Point(627, 3);
            this.btnLaunchWebmail.Name = "btnLaunchWebmail";
            this.btnLaunchWebmail.Size = new System.Drawing.Size(74, 74);
            this.btnLaunchWebmail.TabIndex = 2;
            this.btnLaunchWebmail.Text = "Launch Webmail";
            this.btnLaunchWebmail.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnLaunchWebmail.UseVisualStyleBackColor = false;
            this.btnLaunchWebmail.Click += new System.EventHandler(this.btnLaunchWebmail_Click);
            // 
            // btnHome
            // 
            this.btnHome.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.btnHome.BackColor = System.Drawing.Color.Transparent;
            this.btnHome.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(101)))), ((int)(((byte)(161)))));
            this.btnHome.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(201)))));
            this.btnHome.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(201)))));
            this.btnHome.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnHome.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnHome.Image = global::EncoreClientDashboard.Properties.Resources.home_32;
            this.btnHome.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnHome.Location = new System.Drawing.Point(547, 3);
            this.btnHome.Name = "btnHome";
            this.btnHome.Size = new System.Drawing.Size(74, 74);
            this.btnHome.TabIndex = 1;
            this.btnHome.Text = "Home";
            this.btnHome.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnHome.UseVisualStyleBackColor = false;
            this.btnHome.Click += new System.EventHandler(this.btnHome_Click);
            // 
            // btnDataTransfer
            // 
            this.btnDataTransfer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.btnDataTransfer.BackColor = System.Drawing.Color.Transparent;
            this.btnDataTransfer.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(101)))), ((int)(((byte)(161)))));
            this.btnDataTransfer.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(201)))));
            this.btnDataTransfer.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(201)))));
            this.btnDataTransfer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDataTransfer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnDataTransfer.Image = global::EncoreClientDashboard.Properties.Resources.satellite_dish_32;
            this.btnDataTransfer.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnDataTransfer.Location = new System.Drawing.Point(787, 3);
            this.btnDataTransfer.Name = "btnDataTransfer";
            this.btnDataTransfer.Size = new System.Drawing.Size(74, 74);
            this.btnDataTransfer.TabIndex = 4;
            this.btnDataTransfer.Text = "Data Transfer";
            this.btnDataTransfer.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnDataTransfer.UseVisualStyleBackColor = false;
            this.btnDataTransfer.Click += new System.EventHandler(this.btnDataTransfer_Click);
            // 
            // btnOutboundMessages
            // 
            this.btnOutboundMessages.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.btnOutboundMessages.BackColor = System.Drawing.Color.Transparent;
            this.btnOutboundMessages.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(101)))), ((int)(((byte)(161)))));
            this.btnOutboundMessages.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(201)))));
            this.btnOutboundMessages.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(201)))));
            this.btnOutboundMessages.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOutboundMessages.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOutboundMessages.Image = global::EncoreClientDashboard.Properties.Resources.mail_32;
            this.btnOutboundMessages.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnOutboundMessages.Location = new System.Drawing.Point(708, 3);
            this.btnOutboundMessages.Name = "btnOutboundMessages";
            this.btnOutboundMessages.Size = new System.Drawing.Size(74, 74);
            this.btnOutboundMessages.TabIndex = 3;
            this.btnOutboundMessages.Text = "Outbound Messages";
            this.btnOutboundMessages.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnOutboundMessages.UseVisualStyleBackColor = false;
            this.btnOutboundMessages.Click += new System.EventHandler(this.btnOutboundMessages_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.btnHelp.BackColor = System.Drawing.Color.Transparent;
            this.btnHelp.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(101)))), ((int)(((byte)(161)))));
            this.btnHelp.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(201)))));
            this.btnHelp.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(201)))));
            this.btnHelp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnHelp.Image = global::EncoreClientDashboard.Properties.Resources.unknown_32;
            this.btnHelp.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnHelp.Location = new System.Drawing.Point(948, 3);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(74, 74);
            this.btnHelp.TabIndex = 6;
            this.btnHelp.Text = "Help";
            this.btnHelp.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnHelp.UseVisualStyleBackColor = false;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // lblTop
            // 
            this.lblTop.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lblTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTop.Location = new System.Drawing.Point(73, 3);
            this.lblTop.Name = "lblTop";
            this.lblTop.Size = new System.Drawing.Size(129, 74);
            this.lblTop.TabIndex = 0;
            this.lblTop.Text = "Settings";
            this.lblTop.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pbTop
            // 
            this.pbTop.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.pbTop.BackgroundImage = global::EncoreClientDashboard.Properties.Resources.window_gear_64;
            this.pbTop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pbTop.Location = new System.Drawing.Point(3, 3);
            this.pbTop.Name = "pbTop";
            this.pbTop.Size = new System.Drawing.Size(64, 74);
            this.pbTop.TabIndex = 7;
            this.pbTop.TabStop = false;
            // 
            // btnSettings
            // 
            this.btnSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.btnSettings.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(201)))));
            this.btnSettings.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(201)))));
            this.btnSettings.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(201)))));
            this.btnSettings.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(201)))));
            this.btnSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSettings.Image = global::EncoreClientDashboard.Properties.Resources.window_gear_32;
            this.btnSettings.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnSettings.Location = new System.Drawing.Point(867, 3);
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.Size = new System.Drawing.Size(74, 74);
            this.btnSettings.TabIndex = 5;
            this.btnSettings.Text = "Settings";
            this.btnSettings.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnSettings.UseVisualStyleBackColor = false;
            // 
            // SettingsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlConfigurationMain);
            this.Controls.Add(this.pnlConfigurationLeft);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "SettingsPanel";
            this.Size = new System.Drawing.Size(1024, 768);
            this.Load += new System.EventHandler(this.SettingsPanel_Load);
            this.VisibleChanged += new System.EventHandler(this.SettingsPanel_VisibleChanged);
            this.Controls.SetChildIndex(this.pnlTop, 0);
            this.Controls.SetChildIndex(this.pnlConfigurationLeft, 0);
            this.Controls.SetChildIndex(this.pnlConfigurationMain, 0);
            this.pnlTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            this.pnlConfigurationMain.ResumeLayout(false);
            this.pnlConfigurationLeft.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbTop)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Designer container disposed in Dispose. InitializeComponent shown here never assigns it,
        /// so the null check there matters.
        /// </summary>
        private IContainer components;
        private Panel pnlConfigurationMain;
        private Panel pnlConfigurationLeft;
        private RadioButton rbOutboundFilters;
        private RadioButton rbSharedFolders;
        private RadioButton rbMailbags;
        private RadioButton rbTerminals;
        private RadioButton rbTariffs;
        private RadioButton rbMailGateways;
        private RadioButton rbCostCentre;
        private Label lblAccounting;
        /// <summary>
        /// rbSchedules carries Tag "IgnoreCheck" in the designer, which makes HandleRadioButton
        /// skip its licence property lookup.
        /// </summary>
        private RadioButton rbSchedules;
        private RadioButton rbConnections;
        private Label lblCommunications;
        private Label lblSystem;
        private RadioButton rbUserPolicies;
        private RadioButton rbUsers;
        private Button btnLaunchWebmail;
        private Button btnHome;
        private Button btnDataTransfer;
        private Button btnOutboundMessages;
        private Button btnHelp;
        private Label lblTop;
        private PictureBox pbTop;
        private Button btnSettings;
        private RadioButton rbTracking;
        private RadioButton rbAlerts;
        /// <summary>
        /// Starts hidden and fills pnlConfigurationMain. HandleRadioButton sets its text from the
        /// licence and shows it in place of a section the licence does not allow.
        /// </summary>
        private Label lblDisabled;
        private RadioButton rbAutoAttachment;
        private RadioButton rbAutoSave;
        #endregion

        #region Component Designer generated code

        public RadioButton rbBackups;

        #endregion
    }
}
