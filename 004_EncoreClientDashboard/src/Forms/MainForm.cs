/*
 * Runs the dashboard after logon: the constructor starts thirteen WCF clients against the
 * logged-on address and builds four panels that share them, all docked inside pnlMain next to the
 * home view. ShowPanel decides which child of pnlMain is visible, checking the static policy
 * properties first. Load registers the form as a message filter, starts the idle timer and a
 * background thread that listens on a named pipe; that thread hands bring-to-front requests to the
 * UI thread. FormClosed sets the closing flag, stops the timer and filter and closes every client.
 */
using System;
using System.Diagnostics;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using EncoreClientDashboard.Panels;
using EncoreClientDashboard.Properties;
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Types;
using EncoreClientLibraryWCF;
using EncoreControls;
using EncoreUtils;
using Ixmeren.TraceLib;

namespace EncoreClientDashboard.Forms
{
    /// <summary>
    /// The dashboard window opened after logon. It connects the WCF clients to the services at the
    /// address the user logged on to, hands them to the main panels and shows one panel at a time
    /// as the panels ask. A second start of the dashboard brings this window to the front through
    /// the named pipe; after the configured idle time the window closes.
    /// </summary>
    public partial class MainForm : Form, IMessageFilter
    {
        #region static logon state

        /// <summary>
        /// The user and policy LogonForm logged on.
        /// </summary>
        public static UserData LoggedOnUser { get; set; }
        /// <summary>
        /// Set from outside this class; read by the five permission properties below, which
        /// ShowPanel and the Tools menu handlers consult.
        /// </summary>
        public static Policy LoggedOnPolicy { get; set; }

        // Without a policy the policy defaults apply, which allow everything.
        public static bool RemoteCommsAllowed
        {
            // Example: a policy with RemoteCommsAllowed false gives false; a null policy gives
            // true. The four properties below follow the same rule.
            get { return LoggedOnPolicy == null || LoggedOnPolicy.RemoteCommsAllowed; }
        }

        public static bool MessagePreviewAllowed
        {
            get { return LoggedOnPolicy == null || LoggedOnPolicy.MessagePreviewAllowed; }
        }

        public static bool ConfigurationAllowed
        {
            get { return LoggedOnPolicy == null || LoggedOnPolicy.ConfigurationAllowed; }
        }

        public static bool OutboundMessageListAllowed
        {
            get { return LoggedOnPolicy == null || LoggedOnPolicy.OutboundMessageListAllowed; }
        }

        public static bool OutboundMessageContentAllowed
        {
            get { return LoggedOnPolicy == null || LoggedOnPolicy.OutboundMessageContentAllowed; }
        }

        #endregion

        #region private data members

        /// <summary>
        /// Compared with what PipeListener reads; its length also sets the read buffer size, so
        /// only that many bytes are ever read.
        /// </summary>
        private const string BRING_TO_FRONT = "ECDA";

        private string m_strAddress;
        private bool m_bUnsecure;
        private ClientNamedUser m_NamedUser;
        /// <summary>
        /// Set when the form is built, so the idle clock starts then; UTC keeps local clock changes
        /// out of the elapsed-time check.
        /// </summary>
        private DateTime m_dtLastActivity = DateTime.UtcNow;
        /// <summary>
        /// Volatile because FormClosed writes it on the UI thread while the pipe listener thread
        /// reads it.
        /// </summary>
        private volatile bool m_bClosing = false;
        private Thread m_tPipeListener;

        // Mail service clients
        private EncoreUserDataClient m_ClientUserData;
        private EncoreMailSettingsClientN m_ClientMailSettings;
        /// <summary>
        /// Uses the same endpoint name as m_ClientMailSettings.
        /// </summary>
        private EncoreMailSettingsClient m_ClientMailSettingsLegacy;
        private EncoreMailDeliveryFolderClient m_ClientMailDeliveryFolder;
        private AutoAttachmentClient m_ClientAutoAttachment;
        private AutoSaveClient m_ClientAutoSave;
        private BackupInfoClient m_ClientBackupInfo;
        private EncoreCommonClient m_ClientMailCommon;

        // Comms service clients
        private EncoreCommsClient m_ClientComms;
        private EncoreMailbagClient m_ClientMailbag;
        private EncoreTariffClient m_ClientTariff;
        private GpsDataClient m_ClientGpsData;
        private ClientAlertsClient m_ClientAlerts;

        private DataTransferPanel m_DataTransferPanel;
        private DataTransferActivePanel m_DataTransferActivePanel;
        private OutboundMessagesPanel m_OutboundMessagesPanel;
        private SettingsPanel m_SettingsPanel;

        #endregion

        #region constructor

        public MainForm(string strAddress, bool bUnsecure, ClientNamedUser namedUser)
        {
            InitializeComponent();

            m_strAddress = strAddress;
            m_bUnsecure = bUnsecure;
            m_NamedUser = namedUser;

            if (!DesignMode)
            {
                // Each branding value replaces the default title or icon only when it is not null.
                CustomBrandingManager cbm = CustomBrandingManager.GetInstance();
                if (cbm != null)
                {
                    if (cbm.ClientProductName != null)
                    {
                        this.Text = string.Format(Resources.ApplicationDashboard, cbm.ClientProductName);
                    }
                    if (cbm.DashboardIcon != null)
                    {
                        this.Icon = cbm.DashboardIcon;
                    }
                }
                // The label shows the named user's full name, else the logged-on user's display
                // name, else nothing.
                lblHomeTop.Text = (namedUser != null) ? namedUser.FullName :
                    (LoggedOnUser != null) ? LoggedOnUser.DisplayName : string.Empty;

                // Must run before CreatePanels: the panels receive the client references assigned
                // here and would get nulls otherwise.
                StartClients();
                CreatePanels();
            }
        }

        #endregion

        #region clients and panels

        /// <summary>
        /// LogonForm stopped its clients after the logon; they are started again here together
        /// with the rest, on the secure endpoints unless the logon had to fall back to the plain
        /// ones.
        /// </summary>
        private void StartClients()
        {
            // Example: secure logon gives "Enhanced System Data", a fallback to plain endpoints
            // gives "System Data".
            string strPrefix = m_bUnsecure ? string.Empty : "Enhanced ";

            m_ClientUserData = EncoreUserDataClient.GetInstance(strPrefix + "System Data");
            m_ClientMailSettings = EncoreMailSettingsClientN.GetInstance(strPrefix + "System Settings");
            m_ClientMailSettingsLegacy = EncoreMailSettingsClient.GetInstance(strPrefix + "System Settings");
            m_ClientMailDeliveryFolder = EncoreMailDeliveryFolderClient.GetInstance(strPrefix + "Mail Delivery Folder");
            m_ClientAutoAttachment = AutoAttachmentClient.GetInstance(strPrefix + "Auto Attachment");
            m_ClientAutoSave = AutoSaveClient.GetInstance(strPrefix + "Auto Save");
            m_ClientBackupInfo = BackupInfoClient.GetInstance(strPrefix + "Backup Info");
            // Mail Common and Communications clients are constructed directly instead of through
            // GetInstance.
            m_ClientMailCommon = new EncoreCommonClient(strPrefix + "Mail Common");

            m_ClientComms = new EncoreCommsClient(strPrefix + "Communications");
            m_ClientMailbag = EncoreMailbagClient.GetInstance(strPrefix + "Mailbag");
            m_ClientTariff = EncoreTariffClient.GetInstance(strPrefix + "Tariff");
            m_ClientGpsData = GpsDataClient.GetInstance(strPrefix + "GPS Data");
            m_ClientAlerts = ClientAlertsClient.GetInstance(strPrefix + "ClientAlerts");

            // Only these two clients get AutoRecovery.
            m_ClientUserData.AutoRecovery = true;
            m_ClientMailSettings.AutoRecovery = true;

            // Started in the order of the Clients array, all with the logon address.
            foreach (EncoreBaseClient client in Clients)
            {
                client.Start(m_strAddress);
            }
        }

        /// <summary>
        /// Builds a new array on each call; this one list sets the order for both starting and
        /// closing.
        /// </summary>
        private EncoreBaseClient[] Clients
        {
            get
            {
                return new EncoreBaseClient[] { m_ClientUserData, m_ClientMailSettings, m_ClientMailSettingsLegacy,
                    m_ClientMailDeliveryFolder, m_ClientAutoAttachment, m_ClientAutoSave, m_ClientBackupInfo, m_ClientMailCommon,
                    m_ClientComms, m_ClientMailbag, m_ClientTariff, m_ClientGpsData, m_ClientAlerts };
            }
        }

        /// <summary>
        /// The panels get their clients before they are first shown, because their Load and
        /// VisibleChanged handlers use them at once.
        /// </summary>
        private void CreatePanels()
        {
            // Created first because DataTransferPanel is handed a reference to it further down.
            m_DataTransferActivePanel = new DataTransferActivePanel();
            m_DataTransferActivePanel.IFCommsDAO = m_ClientComms;

            m_DataTransferPanel = new DataTransferPanel();
            m_DataTransferPanel.IFCommsDAO = m_ClientComms;
            m_DataTransferPanel.IFMailbagDAO = m_ClientMailbag;
            m_DataTransferPanel.IFMailSettingsDAO = m_ClientMailSettings;
            m_DataTransferPanel.IFTariff = m_ClientTariff;
            m_DataTransferPanel.DataTransferActivePanel = m_DataTransferActivePanel;

            m_OutboundMessagesPanel = new OutboundMessagesPanel();
            m_OutboundMessagesPanel.IFMailbagDAO = m_ClientMailbag;
            m_OutboundMessagesPanel.IFMailSettingsDAO = m_ClientMailSettings;

            m_SettingsPanel = new SettingsPanel();
            m_SettingsPanel.IFUserDataDAO = m_ClientUserData;
            m_SettingsPanel.IFAutoAttachment = m_ClientAutoAttachment;
            m_SettingsPanel.IFAutoSave = m_ClientAutoSave;
            m_SettingsPanel.IFMailSettingsDAO = m_ClientMailSettings;
            m_SettingsPanel.IFMailData = m_ClientMailDeliveryFolder;
            m_SettingsPanel.IFCommsDAO = m_ClientComms;
            m_SettingsPanel.IFMailbagDAO = m_ClientMailbag;
            m_SettingsPanel.IFTariff = m_ClientTariff;
            m_SettingsPanel.IFGpsDataDAO = m_ClientGpsData;
            m_SettingsPanel.IFClientAlerts = m_ClientAlerts;
            m_SettingsPanel.ClientMailCommon = m_ClientMailCommon;
            m_SettingsPanel.IFBackupInfo = m_ClientBackupInfo;

            // All panels start hidden and fill pnlMain; each one's panel requests arrive in
            // Panel_OnChangePanelEvent.
            foreach (EncoreMainPanel panel in MainPanels)
            {
                panel.Visible = false;
                panel.Dock = DockStyle.Fill;
                panel.OnChangePanelEvent += new ChangePanelEventHandler(Panel_OnChangePanelEvent);
                pnlMain.Controls.Add(panel);
            }
        }

        private EncoreMainPanel[] MainPanels
        {
            get { return new EncoreMainPanel[] { m_DataTransferPanel, m_DataTransferActivePanel, m_OutboundMessagesPanel, m_SettingsPanel }; }
        }

        private void StopClients()
        {
            // Each Close has its own try so a failing client does not keep the rest open.
            foreach (EncoreBaseClient client in Clients)
            {
                try
                {
                    client.Close();
                }
                catch (Exception ex)
                {
                    Logger.LogException("MainForm::StopClients", ex);
                }
            }
        }

        #endregion

        #region panel switching

        private void Panel_OnChangePanelEvent(object sender, ChangePanelEventArgs e)
        {
            // Requests from panels take the same path as the home buttons, policy checks included.
            ShowPanel(e.PanelType);
        }

        /// <summary>
        /// Shows the panel asked for; Webmail and Help open outside the window and leave the
        /// current panel. The settings and outbound panels are shown only when the policy allows.
        /// </summary>
        public void ShowPanel(PanelType ePanelType)
        {
            // A PanelType not listed here does nothing.
            switch (ePanelType)
            {
                case PanelType.HomePanel:
                    SelectPanel(pnlHome);
                    break;
                case PanelType.DataTransferPanel:
                    SelectPanel(m_DataTransferPanel);
                    break;
                case PanelType.DataTransferActivePanel:
                    SelectPanel(m_DataTransferActivePanel);
                    break;
                case PanelType.OutboundMessagesPanel:
                    // When denied, a warning is shown and the current panel stays visible.
                    if (OutboundMessageListAllowed)
                    {
                        SelectPanel(m_OutboundMessagesPanel);
                    }
                    else
                    {
                        HelperUtils.WarningDialog(Resources.OutboundMessagesNotAllowed);
                    }
                    break;
                case PanelType.SettingsPanel:
                    if (ConfigurationAllowed)
                    {
                        SelectPanel(m_SettingsPanel);
                    }
                    else
                    {
                        HelperUtils.WarningDialog(Resources.ConfigurationNotAllowed);
                    }
                    break;
                case PanelType.LaunchWebmailPanel:
                    LaunchWebmail();
                    break;
                case PanelType.HelpPanel:
                    // Shows the window title and the application's product version in a dialog.
                    HelperUtils.InfoDialog(string.Format(Resources.ApplicationVersion, this.Text, Application.ProductVersion));
                    break;
            }
        }

        /// <summary>
        /// The panel shown, null while the home view is shown.
        /// </summary>
        public EncoreMainPanel CurrentPanel
        {
            get
            {
                // Returns the last visible panel in MainPanels order; pnlHome is not in that list,
                // so the home view gives null.
                EncoreMainPanel current = null;
                foreach (EncoreMainPanel panel in MainPanels)
                {
                    if (panel.Visible)
                    {
                        current = panel;
                    }
                }
                return current;
            }
        }

        private void SelectPanel(Control ctlPanel)
        {
            // The chosen control is shown before the others are hidden; every other child of
            // pnlMain, pnlHome included, is then hidden.
            ctlPanel.Visible = true;
            ctlPanel.BringToFront();
            foreach (Control ctlOther in pnlMain.Controls)
            {
                if (ctlOther != ctlPanel)
                {
                    ctlOther.Visible = false;
                }
            }
        }

        private void LaunchWebmail()
        {
            try
            {
                Process.Start(string.Format("http://{0}:{1}/", m_strAddress, m_ClientMailSettings.GetWebServerPort()));
            }
            catch (Exception ex)
            {
                Logger.LogException("MainForm::LaunchWebmail", ex);
            }
        }

        /// <summary>
        /// Every home button goes through ShowPanel, so its policy checks apply here as well.
        /// </summary>
        private void btnHomeDataTransfer_Click(object sender, EventArgs e)
        {
            ShowPanel(PanelType.DataTransferPanel);
        }

        private void btnHomeOutboundMessages_Click(object sender, EventArgs e)
        {
            ShowPanel(PanelType.OutboundMessagesPanel);
        }

        private void btnHomeSettings_Click(object sender, EventArgs e)
        {
            ShowPanel(PanelType.SettingsPanel);
        }

        private void btnHomeLaunchWebmail_Click(object sender, EventArgs e)
        {
            ShowPanel(PanelType.LaunchWebmailPanel);
        }

        private void btnHomeHelp_Click(object sender, EventArgs e)
        {
            ShowPanel(PanelType.HelpPanel);
        }

        #endregion

        #region option dialogs

        private void tsmiSettings_Click(object sender, EventArgs e)
        {
            // Each Tools item repeats the ConfigurationAllowed check; the dialogs are disposed by
            // using once they close.
            if (ConfigurationAllowed)
            {
                using (SettingsForm frm = new SettingsForm(m_ClientUserData))
                {
                    frm.ShowDialog(this);
                }
            }
            else
            {
                HelperUtils.WarningDialog(Resources.ConfigurationNotAllowed);
            }
        }

        private void tsmiIxmeren_Click(object sender, EventArgs e)
        {
            if (ConfigurationAllowed)
            {
                using (IxmerenConfiguration frm = new IxmerenConfiguration(m_ClientMailSettings, m_ClientUserData))
                {
                    frm.ShowDialog(this);
                }
            }
            else
            {
                HelperUtils.WarningDialog(Resources.ConfigurationNotAllowed);
            }
        }

        private void tsmiMailboxRepository_Click(object sender, EventArgs e)
        {
            if (ConfigurationAllowed)
            {
                using (MailboxRepositoryForm frm = new MailboxRepositoryForm(m_ClientUserData, m_ClientMailDeliveryFolder, m_ClientMailSettings))
                {
                    frm.ShowDialog(this);
                }
            }
            else
            {
                HelperUtils.WarningDialog(Resources.ConfigurationNotAllowed);
            }
        }

        private void tsmiExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        #endregion

        #region single instance and idle timeout

        private void MainForm_Load(object sender, EventArgs e)
        {
            // Paired with RemoveMessageFilter in MainForm_FormClosed.
            Application.AddMessageFilter(this);
            tIdle.Enabled = true;

            m_tPipeListener = new Thread(PipeListener);
            // A background thread does not keep the process alive while it waits in
            // WaitForConnection.
            m_tPipeListener.IsBackground = true;
            m_tPipeListener.Start();
        }

        /// <summary>
        /// Another start of the dashboard by the same user writes "ECDA" to the pipe and exits;
        /// this window then comes to the front.
        /// </summary>
        private void PipeListener()
        {
            // A new server stream is created for each pass, so each connection is read once and
            // then disposed.
            while (!m_bClosing)
            {
                try
                {
                    using (NamedPipeServerStream pipe = new NamedPipeServerStream(Program.GetPipeName(), PipeDirection.In))
                    {
                        pipe.WaitForConnection();
                        // A single Read can return fewer bytes than asked; the text then does not
                        // match and the request is ignored.
                        byte[] ba = new byte[BRING_TO_FRONT.Length];
                        int iRead = pipe.Read(ba, 0, ba.Length);
                        if (Encoding.UTF8.GetString(ba, 0, iRead) == BRING_TO_FRONT && !m_bClosing)
                        {
                            // Controls may only be touched on the UI thread; BeginInvoke queues
                            // ComeToFront there without blocking the listener.
                            BeginInvoke(new MethodInvoker(ComeToFront));
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException("MainForm::PipeListener", ex);
                    // The pause keeps a repeating failure, such as the pipe not being creatable,
                    // from spinning the loop.
                    Thread.Sleep(1000);
                }
            }
        }

        public void ComeToFront()
        {
            // A minimized window is restored first; Show covers a hidden window before it is
            // activated and raised.
            if (WindowState == FormWindowState.Minimized)
            {
                WindowState = FormWindowState.Normal;
            }
            Show();
            Activate();
            BringToFront();
        }

        public bool PreFilterMessage(ref Message m)
        {
            // Keyboard and mouse input count as activity.
            const int WM_KEYDOWN = 0x0100;
            const int WM_MOUSEMOVE = 0x0200;
            const int WM_LBUTTONDOWN = 0x0201;
            const int WM_RBUTTONDOWN = 0x0204;
            const int WM_MOUSEWHEEL = 0x020A;
            // These are the Windows keyboard and mouse messages that count as activity.
            if (m.Msg == WM_KEYDOWN || m.Msg == WM_MOUSEMOVE || m.Msg == WM_LBUTTONDOWN ||
                m.Msg == WM_RBUTTONDOWN || m.Msg == WM_MOUSEWHEEL)
            {
                // Written on the UI thread and read in tIdle_Tick, which a WinForms timer also
                // runs on the UI thread.
                m_dtLastActivity = DateTime.UtcNow;
            }
            // Returning false lets every message continue to its control.
            return false;
        }

        /// <summary>
        /// Runs every 10 seconds per the designer interval. Example: a 15-minute timeout with the
        /// last input 15 minutes 5 seconds ago closes the form; the close can come up to one
        /// interval late.
        /// </summary>
        private void tIdle_Tick(object sender, EventArgs e)
        {
            // The timeout is in minutes, set in the dashboard options.
            if (Settings.Default.DashboardTimeoutEnabled &&
                DateTime.UtcNow - m_dtLastActivity > TimeSpan.FromMinutes(Settings.Default.DashboardTimeout))
            {
                Logger.LogEssential("MainForm: idle timeout");
                // The timer is stopped before Close so no further tick runs while the form shuts
                // down.
                tIdle.Enabled = false;
                Close();
            }
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Stops the listener loop from starting another wait and from queuing ComeToFront once
            // closing has begun.
            m_bClosing = true;
            tIdle.Enabled = false;
            Application.RemoveMessageFilter(this);
            // Clients are closed last, after the timer and filter that could still act on the
            // form.
            StopClients();
        }

        #endregion
    }
}
