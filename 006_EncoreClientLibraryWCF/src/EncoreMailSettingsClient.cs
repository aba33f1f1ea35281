/*
 * Keeps an editable copy of the mail server's settings and exchanges it with the server through a
 * duplex WCF proxy held by one shared instance. Most settings are held twice: a public property
 * that callers edit, and a private baseline with the value last read from or sent to the server.
 * Start builds the proxy, opens it and subscribes it. Initialise then runs one Read method per
 * setting, filling property and baseline together. SaveChanges writes only when SettingsDirty is
 * true, and each Write method sends its value only if it differs from its baseline, then updates
 * that baseline. A server call to DataUpdated re-reads everything on a pool thread and notifies
 * OnSettingsUpdated listeners.
 */
using EncoreClientLibrary;
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Types;
using EncoreClientLibraryWCF.EncoreMailSettingsWCFClient;
using EncoreUtils;
using Ixmeren.TraceLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using static EncoreUtils.TraceLogger;

namespace EncoreClientLibraryWCF
{
    /// <summary>
    /// Callbacks run on WCF threads, not the caller's synchronization context, so listeners of
    /// OnSettingsUpdated must marshal to a UI thread themselves. DataUpdated, a callback, makes its
    /// outgoing calls through Initialise from a pool thread: a synchronous call made on the
    /// callback's own thread never gets its reply on Mono.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public class EncoreMailSettingsClient : EncoreBaseClient, IMailSettingsWCFCallback
    {
        /// <summary>
        /// Listener signature for OnSettingsUpdated. It carries no data, so a listener reads the
        /// fresh values from the instance's properties after Initialise has refilled them.
        /// </summary>
        public delegate void SettingsUpdated();

        /// <summary>
        /// The one shared instance. Only GetInstance(string) creates it, so until that has run the
        /// parameterless GetInstance returns null.
        /// </summary>
        private static EncoreMailSettingsClient cMailSettingsClient = null;
        /// <summary>
        /// The duplex proxy. It stays null until Start builds it, and Stop and RestoreConnection
        /// set it back to null so that the next Start constructs a new one.
        /// </summary>
        private MailSettingsWCFClient m_MailSettingsClient = null;
        /// <summary>
        /// From here each private field is the server baseline for a public setting: the value the
        /// last Read method received or the last Write method sent. SettingsDirty and each Write
        /// method compare a baseline with its property to find edits.
        /// </summary>
        private string m_strDefaultUserName = string.Empty;
        private string m_strPostmaster = string.Empty;
        private int m_iWebServerPort = 0;
        private int m_iPop3Port = 0;
        private int m_iImapPort = 0;
        private int m_iSmtpPort = 0;
        private int _pop3PortTLS = 0;
        private int _imapPortTLS = 0;
        private int _smtpPortTLS = 0;
        private bool m_bSmtpAuthRequired = false;
        /// <summary>
        /// Editable account record that AccountName, AccountID, LicenseKey, Password and
        /// EmailAddress write into. m_DBClientDetails below is its baseline, which
        /// ReadClientDetails and WriteClientDetails build as a separate copy.
        /// </summary>
        private ClientDetails m_ClientDetails = new ClientDetails();
        private ClientDetails m_DBClientDetails = new ClientDetails();
        private int m_iSmtpMaxMessageSize = 0;
        /// <summary>
        /// The three directory paths have no baseline and no Write method. Initialise fills them
        /// and they are exposed read-only.
        /// </summary>
        private string m_strEncoreBaseDir = string.Empty;
        private string m_strCommsMsgForCommsPickUpDir = string.Empty;
        private string m_strClientMailRouterMsgPickUpDir = string.Empty;
        private bool m_bEnableScheduler = true;
        private bool _showBackupDialog = true;
        private bool m_bEnableAlerts = true;
        private int m_iRetentionLimit = 6;
        private int m_iBackupLimit = 10;
        private bool m_bWaitingForConfig = false;
        private bool m_bIxmerenPOP3Sync = false;
        private bool _serviceRestartAlert = true;
        private string _serviceRestartAlertRecipients = string.Empty;
        private bool _mailbagEncryption = true;
        /// <summary>
        /// Public, so callers edit this object in place or replace it. WriteLDAPSettings sends it
        /// when it differs from m_DBLDAPSettings. ReadLDAPSettings replaces the object, so a
        /// reference a caller kept from before is no longer the one that gets saved.
        /// </summary>
        public LDAPSettings m_LDAPSettings = new LDAPSettings();
        private LDAPSettings m_DBLDAPSettings = new LDAPSettings();
        private bool _enableAutoHold = false;
        private bool _enableTLS = false;
        private bool _clientJournalingEnabled = false;
        private EncoreServicesEnum _encoreServices = EncoreServicesEnum.All;
        private string _clientJournalingAccount = string.Empty;
        private string _clientJournalingExclusions = string.Empty;
        private bool _addressBookExported = false;
        private bool _backupLocationEnabled = false;
        private bool _enableMailbagRepair = true;
        /// <summary>
        /// Baseline list for EncoreAllowedEntities, always a separate list instance, so editing the
        /// property's list in place still shows up as a change. SequenceEqual compares in order: a
        /// baseline of ["a","b"] against ["b","a"] counts as changed and is sent again.
        /// </summary>
        private List<string> _encoreAllowedEntities = new List<string>();

        /// <summary>
        /// Each auto-property in this group sits next to its private baseline field. The Read and
        /// Write methods further down keep each pair in step the same way as for the fields above.
        /// </summary>
        public string NetworkDomain { get; set; } = string.Empty;
        private string _networkDomain = string.Empty;
        public string NetworkUsername { get; set; } = string.Empty;
        private string _networkUsername = string.Empty;
        public string NetworkPassword { get; set; } = string.Empty;
        private string _networkPassword = string.Empty;
        public int SmtpMaxTransactions { get; set; } = 10;
        private int _smtpMaxTransactions = 10;
        public bool InboxToINBOX { get; set; } = true;
        private bool _inboxToINBOX = true;
        /// <summary>
        /// BackupLocationDirectory starts as null while this baseline starts empty.
        /// ReadBackupLocationDirectory sets both to the server value.
        /// </summary>
        private string _backupLocationDirectory = string.Empty;
        public string BackupLocationDirectory { get; set; }
        public int DashboardTimeout { get; set; } = 60;
        private int _dashboardTimeout = 60;
        public bool DashboardTimeoutEnabled { get; set; } = true;
        private bool _dashboardTimeoutEnabled = true;
        /// <summary>
        /// The baseline for ShowBackupDialog is the _showBackupDialog field declared with the
        /// fields above.
        /// </summary>
        public bool ShowBackupDialog { get; set; } = true;

        /// <summary>
        /// Protected, so instances are made through GetInstance. The endpoint name is handed to the
        /// base class.
        /// </summary>
        protected EncoreMailSettingsClient(string clientWCFEndPointName)
            : base(clientWCFEndPointName)
        {
        }

        /// <summary>
        /// Returns the shared instance without creating it, so it yields null before any call to
        /// GetInstance(string).
        /// </summary>
        public static EncoreMailSettingsClient GetInstance()
        {
            return cMailSettingsClient;
        }

        /// <summary>
        /// Creates the instance on the first call only. Later calls ignore strEndpoint and return
        /// the existing instance, so a different endpoint has to be applied with OverrideEndPoint
        /// and a fresh Start.
        /// </summary>
        public static EncoreMailSettingsClient GetInstance(string strEndpoint)
        {
            try
            {
                if (cMailSettingsClient == null)
                {
                    cMailSettingsClient = new EncoreMailSettingsClient(strEndpoint);
                }
            }
            catch (Exception ex)
            {
                // A construction failure is logged here and passed on to the caller. The shared
                // field stays null, so a later call tries again.
                WriteException("EncoreMailSettingsClient::GetInstance", ex);
                throw ex;
            }

            return cMailSettingsClient;
        }

        /// <summary>
        /// Multicast delegate that SettingsDataUpdated invokes after every server-driven re-read.
        /// Null means there are no listeners and nothing is notified.
        /// </summary>
        public SettingsUpdated OnSettingsUpdated { get; set; }

        /// <summary>
        /// True when any tracked setting differs from its server baseline. SaveChanges writes
        /// nothing unless this is true.
        /// </summary>
        private bool SettingsDirty
        {
            get
            {
                // Each condition tested by a Write method appears here, so a false result means
                // SaveChanges would send nothing anyway. Strings compare by value with !=.
                // ClientDetails and LDAPSettings use whatever != those types define. The entity
                // list uses SequenceEqual.
                return m_iWebServerPort != this.WebServerPort ||
                       m_iPop3Port != this.Pop3Port ||
                       m_iImapPort != this.ImapPort ||
                       m_iSmtpPort != this.SmtpPort ||
                       this._pop3PortTLS != this.Pop3PortTLS ||
                       this._imapPortTLS != this.ImapPortTLS ||
                       this._smtpPortTLS != this.SmtpPortTLS ||
                       m_bSmtpAuthRequired != this.SmtpAuthRequired ||
                       m_strDefaultUserName != this.DefaultUserName ||
                       m_strPostmaster != this.Postmaster ||
                       m_ClientDetails != m_DBClientDetails ||
                       m_iSmtpMaxMessageSize != this.SmtpMaxMessageSize ||
                       m_bEnableScheduler != this.EnableScheduler ||
                       this._showBackupDialog != this.ShowBackupDialog ||
                       m_bEnableAlerts != this.EnableAlerts ||
                       m_iRetentionLimit != this.RetentionLimit ||
                       m_iBackupLimit != this.BackupLimit ||
                       m_bWaitingForConfig != this.WaitingForConfig ||
                       m_bIxmerenPOP3Sync != this.IxmerenPOP3Sync ||
                       this._serviceRestartAlert != this.ServiceRestartAlert ||
                       this._serviceRestartAlertRecipients != this.ServiceRestartAlertRecipients ||
                       this.m_LDAPSettings != this.m_DBLDAPSettings ||
                       this._mailbagEncryption != this.MailbagEncryption ||
                       this._enableAutoHold != this.EnableAutoHold ||
                       this._enableTLS != this.EnableTLS ||
                       this._clientJournalingEnabled != this.ClientJournalingEnabled ||
                       this._clientJournalingAccount != this.ClientJournalingAccount ||
                       this._clientJournalingExclusions != this.ClientJournalingExclusions ||
                       this._encoreServices != this.EncoreServices ||
                       this._enableMailbagRepair != this.EnableMailbagRepair ||
                       this._encoreAllowedEntities.SequenceEqual(this.EncoreAllowedEntities) == false ||
                       this._networkDomain != this.NetworkDomain ||
                       this._networkUsername != this.NetworkUsername ||
                       this._networkPassword != this.NetworkPassword ||
                       this._smtpMaxTransactions != this.SmtpMaxTransactions ||
                       this._inboxToINBOX != this.InboxToINBOX ||
                       this._addressBookExported != this.AddressBookExported ||
                       this._backupLocationDirectory != this.BackupLocationDirectory ||
                       this._dashboardTimeout != this.DashboardTimeout ||
                       this._dashboardTimeoutEnabled != this.DashboardTimeoutEnabled;
            }
        }

        /// <summary>
        /// The auto-properties from here on are the editable values. Setting one changes only local
        /// state; nothing reaches the server until SaveChanges runs the matching Write method.
        /// </summary>
        public int WebServerPort { get; set; }

        public int Pop3Port { get; set; }

        public int ImapPort { get; set; }

        public int SmtpPort { get; set; }

        public int Pop3PortTLS { get; set; }

        public int ImapPortTLS { get; set; }

        public int SmtpPortTLS { get; set; }

        public bool SmtpAuthRequired { get; set; }

        public string DefaultUserName { get; set; }

        public string Postmaster { get; set; }

        public int SmtpMaxMessageSize { get; set; }

        public bool EnableScheduler { get; set; }

        public bool EnableAlerts { get; set; }

        public int RetentionLimit { get; set; }

        public int BackupLimit { get; set; }

        public bool WaitingForConfig { get; set; }

        public bool IxmerenPOP3Sync { get; set; }

        public bool ServiceRestartAlert { get; set; }

        public string ServiceRestartAlertRecipients { get; set; }

        public bool MailbagEncryption { get; set; }

        public bool EnableAutoHold { get; set; }

        public bool EnableTLS { get; set; }

        public bool ClientJournalingEnabled { get; set; }

        public string ClientJournalingAccount { get; set; }

        public string ClientJournalingExclusions { get; set; }

        public EncoreServicesEnum EncoreServices { get; set; }

        public bool EnableMailbagRepair { get; set; }

        public List<string> EncoreAllowedEntities { get; set; }

        public bool AddressBookExported { get; set; }

        /// <summary>
        /// Read-only views of paths that Initialise fetches. They stay empty until the first
        /// Initialise.
        /// </summary>
        public string EncoreBaseDir
        {
            get
            {
                return m_strEncoreBaseDir;
            }
        }

        public string CommsMsgForCommsPickUpDir
        {
            get
            {
                return m_strCommsMsgForCommsPickUpDir;
            }
        }

        public string ClientMailRouterMsgPickUpDir
        {
            get
            {
                return m_strClientMailRouterMsgPickUpDir;
            }
        }

        /// <summary>
        /// Account fields live in m_ClientDetails rather than in their own properties. Edits made
        /// through these setters are caught by the comparison of m_ClientDetails with
        /// m_DBClientDetails in SettingsDirty and WriteClientDetails.
        /// </summary>
        public string AccountName
        {
            get
            {
                return m_ClientDetails.AccountName;
            }

            set
            {
                m_ClientDetails.AccountName = value;
            }
        }

        public string AccountID
        {
            get
            {
                return m_ClientDetails.AccountID;
            }

            set
            {
                m_ClientDetails.AccountID = value;
            }
        }

        public string LicenseKey
        {
            get
            {
                return m_ClientDetails.LicenseKey;
            }

            set
            {
                m_ClientDetails.LicenseKey = value;
            }
        }

        /// <summary>
        /// Fetched from the server on every get and copied into a new list, so callers may change
        /// the result without affecting anything. Unlike the Read methods, these live getters do
        /// not call RestoreConnection first.
        /// </summary>
        public List<string> APNList
        {
            get
            {
                return new List<string>(m_MailSettingsClient.GetAPNList());
            }
        }

        /// <summary>
        /// Live server call on each get. The value is neither cached nor tracked for saving.
        /// </summary>
        public string SupportEmail
        {
            get
            {
                return m_MailSettingsClient.GetSupportEmail();
            }
        }

        public string SupportTelephone
        {
            get
            {
                return m_MailSettingsClient.GetSupportTelephone();
            }
        }

        public string SupportFax
        {
            get
            {
                return m_MailSettingsClient.GetSupportFax();
            }
        }

        public string Password
        {
            get
            {
                return m_ClientDetails.Password;
            }

            set
            {
                m_ClientDetails.Password = value;
            }
        }

        public string EmailAddress
        {
            get
            {
                return m_ClientDetails.EmailAddress;
            }

            set
            {
                m_ClientDetails.EmailAddress = value;
            }
        }

        /// <summary>
        /// Live server call on each get, like the support contact getters.
        /// </summary>
        public bool IxmerenEnabled
        {
            get
            {
                return m_MailSettingsClient.GetIxmerenEnabled();
            }
        }

        /// <summary>
        /// Only changes the stored endpoint name. Start reads it only when it has to construct a
        /// proxy, so an existing proxy keeps its endpoint until Stop or a restore clears it and
        /// Start runs again.
        /// </summary>
        public void OverrideEndPoint(string endPoint)
        {
            mClientWCFEndPointName = endPoint;
        }

        /// <summary>
        /// Rebuilds the proxy only when it is Faulted or lost its session. A null proxy gives a null State through ?.,
        /// which is not Faulted, so nothing happens and the caller's next call on the proxy runs
        /// against null.
        /// </summary>
        protected override void RestoreConnection()
        {
            // SessionLost comes from the base class and triggers a rebuild even when the proxy's
            // State is not Faulted.
            if (m_MailSettingsClient?.State == CommunicationState.Faulted || SessionLost)
            {
                Logger.LogError("EncoreMailSettingsClient: Connection is faulted, Restoring Connection...");
                // Dropping the reference makes Start construct a new proxy, since a faulted WCF
                // communication object cannot be opened again.
                m_MailSettingsClient = null;

                Start();
            }
        }

        public override void Start()
        {
            try
            {
                if (m_MailSettingsClient == null)
                {
                    // InstanceContext(this) routes the service's callbacks, such as DataUpdated,
                    // to this instance.
                    m_MailSettingsClient = new MailSettingsWCFClient(new InstanceContext(this), mClientWCFEndPointName);

                    // An empty override means the endpoint address from configuration is used
                    // unchanged.
                    if (mIpAddressOverride != string.Empty)
                    {
                        EncoreClientUtils.OverrideAddress(m_MailSettingsClient.Endpoint, mIpAddressOverride);
                    }
                }

                // Open comes before Subscribe, so the server starts sending callbacks only over an
                // opened channel. ClientChannel is handed to the base class only after both calls
                // succeed. When the proxy already existed, Open is called on it again.
                m_MailSettingsClient.Open();
                m_MailSettingsClient.Subscribe();
                ClientChannel = m_MailSettingsClient.InnerChannel;
            }
            catch (Exception ex)
            {
                WriteException("EncoreMailSettingsClient::Start", ex);

                // Without AutoRecovery the failure is only logged, and Start returns normally to
                // its caller.
                if (AutoRecovery)
                {
                    AttemptRecoveryAfterException();
                }
            }
        }

        public override void Stop()
        {
            try
            {
                // Unsubscribe and close run only on an open proxy. A proxy in any other state is
                // simply dropped below.
                if ((m_MailSettingsClient != null) && (m_MailSettingsClient.State == CommunicationState.Opened))
                {
                    m_MailSettingsClient.Unsubscribe();
                    CloseProxy(m_MailSettingsClient);
                }
            }
            catch (FaultException fEx)
            {
                // Faults returned by the service are logged as a short message, and other
                // exceptions are logged in full. Neither is rethrown.
                WriteLine(1, fEx.Message);
            }
            catch (Exception ex)
            {
                WriteException("EncoreMailSettingsClient::Stop", ex);
            }

            // Cleared whether or not closing succeeded, so the next Start builds a fresh proxy.
            m_MailSettingsClient = null;
            ClientChannel = null;
        }

        public void Initialise()
        {
            // Each Read method restores the connection if needed, fetches one value and sets
            // property and baseline together, discarding any unsaved edit to that setting. There
            // is no catch here: the first Read that fails ends the run, and later settings keep
            // their previous values and baselines.
            ReadWebServerPort();
            ReadPop3Port();
            ReadPop3PortTLS();
            ReadImapPort();
            ReadImapPortTLS();
            ReadSmtpPort();
            ReadSmtpPortTLS();
            ReadSmtpAuthRequired();
            ReadDefaultUserName();
            ReadPostmaster();
            ReadClientDetails();
            ReadSmtpMaxMessageSize();
            ReadEncoreBaseDir();
            ReadCommsMsgForCommsPickUpDir();
            ReadClientMailRouterMsgPickUpDir();
            ReadEnableScheduler();
            ReadShowBackupDialog();
            ReadEnableAlerts();
            ReadRetentionLimit();
            ReadBackupLimit();
            ReadWaitingForConfig();
            ReadIxmerenPOP3Sync();
            ReadServiceRestartAlert();
            ReadServiceRestartAlertRecipients();
            ReadLDAPSettings();
            ReadMailbagEncryption();
            ReadEnableAutoHold();
            ReadEnableTLS();
            ReadClientJournalingEnabled();
            ReadClientJournalingAccount();
            ReadClientJournalingExclusions();
            ReadEncoreServices();
            ReadEnableMailbagRepair();
            ReadEncoreAllowedEntities();
            ReadBlob();
            ReadSmtpMaxTransactions();
            ReadInboxToINBOX();
            ReadAddressBookExported();
            ReadBackupLocationDirectory();
            ReadDashboardTimeoutEnabled();
            ReadDashboardTimeout();
        }

        /// <summary>
        /// Every Read method follows this pattern: restore the connection, fetch, assign the
        /// property, then copy it into the baseline so the setting is no longer dirty.
        /// </summary>
        private void ReadWebServerPort()
        {
            RestoreConnection();
            this.WebServerPort = m_MailSettingsClient.GetWebServerPort();
            m_iWebServerPort = this.WebServerPort;
        }

        /// <summary>
        /// Every Write method follows this pattern: send only when the property differs from the
        /// baseline, then copy it into the baseline, so calling SaveChanges again sends nothing for
        /// settings already written. The methods before WriteClientDetails, and WriteBlob, restore
        /// the connection before the check. The others restore it only when a send is needed.
        /// </summary>
        private void WriteWebServerPort()
        {
            RestoreConnection();

            if (m_iWebServerPort != this.WebServerPort)
            {
                m_MailSettingsClient.SetWebServerPort(this.WebServerPort);
                m_iWebServerPort = this.WebServerPort;
            }
        }

        private void ReadPop3Port()
        {
            RestoreConnection();
            this.Pop3Port = m_MailSettingsClient.GetPop3Port();
            m_iPop3Port = this.Pop3Port;
        }

        private void WritePop3Port()
        {
            RestoreConnection();

            if (m_iPop3Port != this.Pop3Port)
            {
                m_MailSettingsClient.SetPop3Port(this.Pop3Port);
                m_iPop3Port = this.Pop3Port;
            }
        }

        private void ReadPop3PortTLS()
        {
            RestoreConnection();
            this.Pop3PortTLS = m_MailSettingsClient.GetPop3PortTLS();
            this._pop3PortTLS = this.Pop3PortTLS;
        }

        private void WritePop3PortTLS()
        {
            RestoreConnection();

            if (this._pop3PortTLS != this.Pop3PortTLS)
            {
                m_MailSettingsClient.SetPop3PortTLS(this.Pop3PortTLS);
                this._pop3PortTLS = this.Pop3PortTLS;
            }
        }

        private void ReadImapPort()
        {
            RestoreConnection();
            // The ImapPort setting maps onto the service's Imap4 calls.
            this.ImapPort = m_MailSettingsClient.GetImap4Port();
            m_iImapPort = this.ImapPort;
        }

        private void WriteImapPort()
        {
            RestoreConnection();

            if (m_iImapPort != this.ImapPort)
            {
                m_MailSettingsClient.SetImap4Port(this.ImapPort);
                m_iImapPort = this.ImapPort;
            }
        }

        private void ReadImapPortTLS()
        {
            RestoreConnection();
            this.ImapPortTLS = m_MailSettingsClient.GetImap4PortTLS();
            this._imapPortTLS = this.ImapPortTLS;
        }

        private void WriteImapPortTLS()
        {
            RestoreConnection();

            if (this._imapPortTLS != this.ImapPortTLS)
            {
                m_MailSettingsClient.SetImap4PortTLS(this.ImapPortTLS);
                this._imapPortTLS = this.ImapPortTLS;
            }
        }

        private void ReadSmtpPort()
        {
            RestoreConnection();
            this.SmtpPort = m_MailSettingsClient.GetSmtpPort();
            m_iSmtpPort = this.SmtpPort;
        }

        private void WriteSmtpPort()
        {
            RestoreConnection();

            if (m_iSmtpPort != this.SmtpPort)
            {
                m_MailSettingsClient.SetSmtpPort(this.SmtpPort);
                m_iSmtpPort = this.SmtpPort;
            }
        }

        private void ReadSmtpPortTLS()
        {
            RestoreConnection();
            this.SmtpPortTLS = m_MailSettingsClient.GetSmtpPortTLS();
            this._smtpPortTLS = this.SmtpPortTLS;
        }

        private void WriteSmtpPortTLS()
        {
            RestoreConnection();

            if (this._smtpPortTLS != this.SmtpPortTLS)
            {
                m_MailSettingsClient.SetSmtpPortTLS(this.SmtpPortTLS);
                this._smtpPortTLS = this.SmtpPortTLS;
            }
        }

        private void ReadSmtpAuthRequired()
        {
            RestoreConnection();
            this.SmtpAuthRequired = m_MailSettingsClient.GetSmtpAuthRequired();
            m_bSmtpAuthRequired = this.SmtpAuthRequired;
        }

        private void WriteSmtpAuthRequired()
        {
            RestoreConnection();

            if (m_bSmtpAuthRequired != this.SmtpAuthRequired)
            {
                m_MailSettingsClient.SetSmtpAuthRequired(this.SmtpAuthRequired);
                m_bSmtpAuthRequired = this.SmtpAuthRequired;
            }
        }

        private void ReadDefaultUserName()
        {
            RestoreConnection();
            this.DefaultUserName = m_MailSettingsClient.GetDefaultUserName();
            m_strDefaultUserName = this.DefaultUserName;
        }

        private void WriteDefaultUserName()
        {
            RestoreConnection();

            if (m_strDefaultUserName != this.DefaultUserName)
            {
                m_MailSettingsClient.SetDefaultUserName(this.DefaultUserName);
                m_strDefaultUserName = this.DefaultUserName;
            }
        }

        private void ReadPostmaster()
        {
            RestoreConnection();
            this.Postmaster = m_MailSettingsClient.GetPostmaster();
            m_strPostmaster = this.Postmaster;
        }

        private void WritePostmaster()
        {
            RestoreConnection();

            if (m_strPostmaster != this.Postmaster)
            {
                m_MailSettingsClient.SetPostmaster(this.Postmaster);
                m_strPostmaster = this.Postmaster;
            }
        }

        private void ReadClientDetails()
        {
            RestoreConnection();
            // The server's object replaces the editable record, so later account edits go into
            // this new object.
            m_ClientDetails = m_MailSettingsClient.GetAccountDetails();
            // The baseline is made with the copy constructor, so edits to m_ClientDetails leave it
            // unchanged.
            m_DBClientDetails = new ClientDetails(m_ClientDetails);
        }

        private void WriteClientDetails()
        {
            if (m_DBClientDetails != m_ClientDetails)
            {
                RestoreConnection();
                m_MailSettingsClient.SetAccountDetails(m_ClientDetails);
                // A new copy is made after sending, so further edits to m_ClientDetails cannot
                // change the baseline that was just saved.
                m_DBClientDetails = new ClientDetails(m_ClientDetails);
            }
        }

        private void ReadLDAPSettings()
        {
            RestoreConnection();
            this.m_LDAPSettings = m_MailSettingsClient.GetLDAPSettings();
            // The baseline is copied from the fetched object, so later edits to the public field
            // leave it unchanged.
            m_DBLDAPSettings = new LDAPSettings(m_LDAPSettings);
        }

        private void WriteLDAPSettings()
        {
            if (m_DBLDAPSettings != this.m_LDAPSettings)
            {
                RestoreConnection();
                m_MailSettingsClient.SetLDAPSettings(this.m_LDAPSettings);
                // Fresh copy after sending, for the same reason as with the client details.
                m_DBLDAPSettings = new LDAPSettings(this.m_LDAPSettings);
            }
        }

        private void ReadSmtpMaxMessageSize()
        {
            RestoreConnection();
            // The server value is in bytes and the property is in whole megabytes, and integer
            // division truncates. For example, 10,485,760 bytes reads as 10, and 15,000,000 bytes
            // reads as 14, because 15,000,000 / 1,048,576 is about 14.3.
            this.SmtpMaxMessageSize = m_MailSettingsClient.GetSmtpMaxMessageSize() / (1024 * 1024);
            m_iSmtpMaxMessageSize = this.SmtpMaxMessageSize;
        }

        private void WriteSmtpMaxMessageSize()
        {
            if (m_iSmtpMaxMessageSize != this.SmtpMaxMessageSize)
            {
                RestoreConnection();
                // Converted back to bytes, so an edited value of 14 is sent as 14,680,064. A
                // server value that is not a whole number of megabytes is rewritten only when the
                // property was edited. The product is computed in int: 2048 or more gives at least
                // 2,147,483,648, which is past int.MaxValue and wraps in an unchecked context.
                m_MailSettingsClient.SetSmtpMaxMessageSize(this.SmtpMaxMessageSize * 1024 * 1024);
                m_iSmtpMaxMessageSize = this.SmtpMaxMessageSize;
            }
        }

        private void ReadEnableScheduler()
        {
            RestoreConnection();
            this.EnableScheduler = m_MailSettingsClient.GetEnableScheduler();
            m_bEnableScheduler = this.EnableScheduler;
        }

        private void ReadShowBackupDialog()
        {
            RestoreConnection();
            this.ShowBackupDialog = m_MailSettingsClient.GetShowBackupDialog();
            _showBackupDialog = this.ShowBackupDialog;
        }

        private void WriteShowBackupDialog()
        {
            if (_showBackupDialog != this.ShowBackupDialog)
            {
                RestoreConnection();
                m_MailSettingsClient.SetShowBackupDialog(this.ShowBackupDialog);
                _showBackupDialog = this.ShowBackupDialog;
            }
        }

        private void WriteEnableScheduler()
        {
            if (m_bEnableScheduler != this.EnableScheduler)
            {
                RestoreConnection();
                m_MailSettingsClient.SetEnableScheduler(this.EnableScheduler);
                m_bEnableScheduler = this.EnableScheduler;
            }
        }

        private void ReadEnableAlerts()
        {
            RestoreConnection();
            this.EnableAlerts = m_MailSettingsClient.GetEnableAlerts();
            m_bEnableAlerts = this.EnableAlerts;
        }

        private void WriteEnableAlerts()
        {
            if (m_bEnableAlerts != this.EnableAlerts)
            {
                RestoreConnection();
                m_MailSettingsClient.SetEnableAlerts(this.EnableAlerts);
                m_bEnableAlerts = this.EnableAlerts;
            }
        }

        private void ReadRetentionLimit()
        {
            RestoreConnection();
            this.RetentionLimit = m_MailSettingsClient.GetRetentionLimit();
            m_iRetentionLimit = this.RetentionLimit;
        }

        private void WriteRetentionLimit()
        {
            if (m_iRetentionLimit != this.RetentionLimit)
            {
                RestoreConnection();
                m_MailSettingsClient.SetRetentionLimit(this.RetentionLimit);
                m_iRetentionLimit = this.RetentionLimit;
            }
        }

        private void ReadBackupLimit()
        {
            RestoreConnection();
            this.BackupLimit = m_MailSettingsClient.GetBackupLimit();
            m_iBackupLimit = this.BackupLimit;
        }

        private void WriteBackupLimit()
        {
            if (m_iBackupLimit != this.BackupLimit)
            {
                RestoreConnection();
                m_MailSettingsClient.SetBackupLimit(this.BackupLimit);
                m_iBackupLimit = this.BackupLimit;
            }
        }

        private void ReadWaitingForConfig()
        {
            RestoreConnection();
            this.WaitingForConfig = m_MailSettingsClient.GetWaitingForConfig();
            m_bWaitingForConfig = this.WaitingForConfig;
        }

        private void WriteWaitingForConfig()
        {
            if (m_bWaitingForConfig != this.WaitingForConfig)
            {
                RestoreConnection();
                m_MailSettingsClient.SetWaitingForConfig(this.WaitingForConfig);
                m_bWaitingForConfig = this.WaitingForConfig;
            }
        }

        private void ReadIxmerenPOP3Sync()
        {
            RestoreConnection();
            this.IxmerenPOP3Sync = m_MailSettingsClient.GetIxmerenPOP3Sync();
            m_bIxmerenPOP3Sync = this.IxmerenPOP3Sync;
        }

        private void WriteIxmerenPOP3Sync()
        {
            if (m_bIxmerenPOP3Sync != this.IxmerenPOP3Sync)
            {
                RestoreConnection();
                m_MailSettingsClient.SetIxmerenPOP3Sync(this.IxmerenPOP3Sync);
                m_bIxmerenPOP3Sync = this.IxmerenPOP3Sync;
            }
        }

        private void ReadServiceRestartAlert()
        {
            RestoreConnection();
            this.ServiceRestartAlert = m_MailSettingsClient.GetServiceRestartAlert();
            this._serviceRestartAlert = this.ServiceRestartAlert;
        }

        private void WriteServiceRestartAlert()
        {
            if (this._serviceRestartAlert != this.ServiceRestartAlert)
            {
                RestoreConnection();
                m_MailSettingsClient.SetServiceRestartAlert(this.ServiceRestartAlert);
                this._serviceRestartAlert = this.ServiceRestartAlert;
            }
        }

        private void ReadServiceRestartAlertRecipients()
        {
            RestoreConnection();
            this.ServiceRestartAlertRecipients = m_MailSettingsClient.GetServiceRestartAlertRecipients();
            this._serviceRestartAlertRecipients = this.ServiceRestartAlertRecipients;
        }

        private void WriteServiceRestartAlertRecipients()
        {
            if (this._serviceRestartAlertRecipients != this.ServiceRestartAlertRecipients)
            {
                RestoreConnection();
                m_MailSettingsClient.SetServiceRestartAlertRecipients(this.ServiceRestartAlertRecipients);
                this._serviceRestartAlertRecipients = this.ServiceRestartAlertRecipients;
            }
        }

        private void ReadMailbagEncryption()
        {
            RestoreConnection();
            this.MailbagEncryption = m_MailSettingsClient.GetMailbagEncryption();
            this._mailbagEncryption = this.MailbagEncryption;
        }

        private void WriteMailbagEncryption()
        {
            if (this._mailbagEncryption != this.MailbagEncryption)
            {
                RestoreConnection();
                m_MailSettingsClient.SetMailbagEncryption(this.MailbagEncryption);
                this._mailbagEncryption = this.MailbagEncryption;
            }
        }

        private void ReadEnableAutoHold()
        {
            RestoreConnection();
            this.EnableAutoHold = m_MailSettingsClient.GetEnableAutoHold();
            this._enableAutoHold = this.EnableAutoHold;
        }

        private void WriteEnableAutoHold()
        {
            if (this._enableAutoHold != this.EnableAutoHold)
            {
                RestoreConnection();
                m_MailSettingsClient.SetEnableAutoHold(this.EnableAutoHold);
                this._enableAutoHold = this.EnableAutoHold;
            }
        }

        private void ReadEnableTLS()
        {
            RestoreConnection();
            this.EnableTLS = m_MailSettingsClient.GetEnableTLS();
            this._enableTLS = this.EnableTLS;
        }

        private void WriteEnableTLS()
        {
            if (this._enableTLS != this.EnableTLS)
            {
                RestoreConnection();
                m_MailSettingsClient.SetEnableTLS(this.EnableTLS);
                this._enableTLS = this.EnableTLS;
            }
        }

        private void ReadClientJournalingEnabled()
        {
            RestoreConnection();
            this.ClientJournalingEnabled = m_MailSettingsClient.GetClientJournalingEnabled();
            this._clientJournalingEnabled = this.ClientJournalingEnabled;
        }

        private void WriteClientJournalingEnabled()
        {
            if (this._clientJournalingEnabled != this.ClientJournalingEnabled)
            {
                RestoreConnection();
                this.m_MailSettingsClient.SetClientJournalingEnabled(this.ClientJournalingEnabled);
                this._clientJournalingEnabled = this.ClientJournalingEnabled;
            }
        }

        private void ReadClientJournalingAccount()
        {
            RestoreConnection();
            this.ClientJournalingAccount = m_MailSettingsClient.GetClientJournalingAccount();
            this._clientJournalingAccount = this.ClientJournalingAccount;
        }

        private void WriteClientJournalingAccount()
        {
            if (this._clientJournalingAccount != this.ClientJournalingAccount)
            {
                RestoreConnection();
                this.m_MailSettingsClient.SetClientJournalingAccount(this.ClientJournalingAccount);
                this._clientJournalingAccount = this.ClientJournalingAccount;
            }
        }

        private void ReadClientJournalingExclusions()
        {
            RestoreConnection();
            this.ClientJournalingExclusions = this.m_MailSettingsClient.GetClientJournalingExclusions();
            this._clientJournalingExclusions = this.ClientJournalingExclusions;
        }

        private void WriteClientJournalingExclusions()
        {
            if (this._clientJournalingExclusions != this.ClientJournalingExclusions)
            {
                RestoreConnection();
                this.m_MailSettingsClient.SetClientJournalingExclusions(this.ClientJournalingExclusions);
                this._clientJournalingExclusions = this.ClientJournalingExclusions;
            }
        }

        private void ReadEncoreServices()
        {
            RestoreConnection();
            this.EncoreServices = m_MailSettingsClient.GetEncoreServices();
            this._encoreServices = this.EncoreServices;
        }

        private void WriteEncoreServices()
        {
            if (this._encoreServices != this.EncoreServices)
            {
                RestoreConnection();
                m_MailSettingsClient.SetEncoreServices(this.EncoreServices);
                this._encoreServices = this.EncoreServices;
            }
        }

        private void ReadAddressBookExported()
        {
            RestoreConnection();
            this.AddressBookExported = m_MailSettingsClient.GetAddressBookExported();
            this._addressBookExported = this.AddressBookExported;
        }

        private void WriteAddressBookExported()
        {
            if (this._addressBookExported != this.AddressBookExported)
            {
                RestoreConnection();
                m_MailSettingsClient.SetAddressBookExported(this.AddressBookExported);
                this._addressBookExported = this.AddressBookExported;
            }
        }

        private void ReadEnableMailbagRepair()
        {
            RestoreConnection();
            this.EnableMailbagRepair = m_MailSettingsClient.GetEnableMailbagRepair();
            this._enableMailbagRepair = this.EnableMailbagRepair;
        }

        private void WriteEnableMailbagRepair()
        {
            if (this._enableMailbagRepair != this.EnableMailbagRepair)
            {
                RestoreConnection();
                m_MailSettingsClient.SetEnableMailbagRepair(this.EnableMailbagRepair);
                this._enableMailbagRepair = this.EnableMailbagRepair;
            }
        }

        private void ReadEncoreAllowedEntities()
        {
            RestoreConnection();
            // ToList copies the array returned by the service into a List for the property.
            this.EncoreAllowedEntities = m_MailSettingsClient.GetEncoreAllowedEntities().ToList();
            // A second, separate copy serves as the baseline. Assigning the property's own list
            // here would make in-place edits invisible to SequenceEqual.
            this._encoreAllowedEntities = this.EncoreAllowedEntities.ToList();
        }

        private void WriteEncoreAllowedEntities()
        {
            if (this._encoreAllowedEntities.SequenceEqual(this.EncoreAllowedEntities) == false)
            {
                RestoreConnection();
                // The contract takes an array, so the list is converted. The baseline then becomes
                // a fresh copy, for the same reason as in the Read method.
                m_MailSettingsClient.SetEncoreAllowedEntities(this.EncoreAllowedEntities.ToArray());
                this._encoreAllowedEntities = this.EncoreAllowedEntities.ToList();
            }
        }

        private void ReadDashboardTimeoutEnabled()
        {
            RestoreConnection();
            this.DashboardTimeoutEnabled = m_MailSettingsClient.GetDashboardTimeoutEnabled();
            this._dashboardTimeoutEnabled = this.DashboardTimeoutEnabled;
        }

        private void WriteDashboardTimeoutEnabled()
        {
            if (this._dashboardTimeoutEnabled != this.DashboardTimeoutEnabled)
            {
                RestoreConnection();
                m_MailSettingsClient.SetDashboardTimeoutEnabled(this.DashboardTimeoutEnabled);
                this._dashboardTimeoutEnabled = this.DashboardTimeoutEnabled;
            }
        }

        private void ReadDashboardTimeout()
        {
            RestoreConnection();
            this.DashboardTimeout = m_MailSettingsClient.GetDashboardTimeout();
            this._dashboardTimeout = this.DashboardTimeout;
        }

        private void WriteDashboardTimeout()
        {
            if (this._dashboardTimeout != this.DashboardTimeout)
            {
                RestoreConnection();
                m_MailSettingsClient.SetDashboardTimeout(this.DashboardTimeout);
                this._dashboardTimeout = this.DashboardTimeout;
            }
        }


        private void ReadBlob()
        {
            RestoreConnection();
            // DecryptBlob returns a tuple. Item1 tells whether decryption worked, and Item2 to
            // Item4 are the domain, user name and password, in that order.
            var output = Blobber.DecryptBlob(m_MailSettingsClient.GetNetworkCredentials());
            if (output.Item1)
            {
                this.NetworkDomain = output.Item2;
                this._networkDomain = this.NetworkDomain;
                this.NetworkUsername = output.Item3;
                this._networkUsername = this.NetworkUsername;
                this.NetworkPassword = output.Item4;
                this._networkPassword = this.NetworkPassword;
            }
            else 
            {
                // When decryption fails, all three credentials and their baselines become empty,
                // so they compare equal and are not dirty.
                this._networkDomain = string.Empty;
                this._networkUsername = string.Empty;
                this._networkPassword = string.Empty;
                this.NetworkDomain = string.Empty;
                this.NetworkUsername = string.Empty;
                this.NetworkPassword = string.Empty;
            }
        }

        private void WriteBlob()
        {
            // The three credentials are sent together as one encrypted blob whenever any one of
            // them changed.
            RestoreConnection();
            if (_networkDomain != this.NetworkDomain || _networkUsername != this.NetworkUsername || _networkPassword != this.NetworkPassword)
            {
                var output = Blobber.EncryptBlob(this.NetworkDomain, this.NetworkUsername, this.NetworkPassword);
                if (output.Item1)
                {
                    // The baselines are set from the properties before the blob is sent.
                    this._networkDomain = this.NetworkDomain;
                    this._networkUsername = this.NetworkUsername;
                    this._networkPassword = this.NetworkPassword;
                    m_MailSettingsClient.SetNetworkCredentials(output.Item2);
                }
                else
                {
                    // If encryption fails, the local credentials and baselines are emptied and an
                    // empty string is sent, so the server's stored credentials are replaced with
                    // nothing.
                    this._networkDomain = string.Empty;
                    this._networkUsername = string.Empty;
                    this._networkPassword = string.Empty;
                    this.NetworkDomain = string.Empty;
                    this.NetworkUsername = string.Empty;
                    this.NetworkPassword = string.Empty;
                    m_MailSettingsClient.SetNetworkCredentials(string.Empty);
                }
            }
        }

        private void ReadSmtpMaxTransactions()
        {
            RestoreConnection();
            this.SmtpMaxTransactions = m_MailSettingsClient.GetSmtpMaxTransactions();
            this._smtpMaxTransactions = this.SmtpMaxTransactions;
        }

        private void WriteSmtpMaxTransactions()
        {
            if (this._smtpMaxTransactions != this.SmtpMaxTransactions)
            {
                RestoreConnection();
                m_MailSettingsClient.SetSmtpMaxTransactions(this.SmtpMaxTransactions);
                this._smtpMaxTransactions = this.SmtpMaxTransactions;
            }
        }

        private void ReadInboxToINBOX()
        {
            RestoreConnection();
            // InboxToINBOX maps onto the service's EnableInboxToINBOX calls.
            this.InboxToINBOX = m_MailSettingsClient.GetEnableInboxToINBOX();
            this._inboxToINBOX = this.InboxToINBOX;
        }

        private void WriteInboxToINBOX()
        {
            if (this._inboxToINBOX != this.InboxToINBOX)
            {
                RestoreConnection();
                m_MailSettingsClient.SetEnableInboxToINBOX(this.InboxToINBOX);
                this._inboxToINBOX = this.InboxToINBOX;
            }
        }

        private void ReadEncoreBaseDir()
        {
            RestoreConnection();
            // The directory reads have no baseline and no matching Write method.
            m_strEncoreBaseDir = m_MailSettingsClient.GetEncoreBaseDir();
        }

        private void ReadCommsMsgForCommsPickUpDir()
        {
            RestoreConnection();
            this.m_strCommsMsgForCommsPickUpDir = m_MailSettingsClient.GetEncoreClientCommsMsgForCommsPickUpDir();
        }

        private void ReadClientMailRouterMsgPickUpDir()
        {
            RestoreConnection();
            this.m_strClientMailRouterMsgPickUpDir = m_MailSettingsClient.GetEncoreClientMailRouterMsgPickUpDir();
        }

        private void ReadBackupLocationDirectory()
        {
            RestoreConnection();
            this.BackupLocationDirectory = m_MailSettingsClient.GetBackupLocationDirectory();
            this._backupLocationDirectory = this.BackupLocationDirectory;
        }

        private void WriteBackupLocationDirectory()
        {
            if (this._backupLocationDirectory != this.BackupLocationDirectory)
            {
                RestoreConnection();
                this.m_MailSettingsClient.SetBackupLocationDirectory(this.BackupLocationDirectory);
                this._backupLocationDirectory = this.BackupLocationDirectory;
            }
        }

        public void RevertChanges()
        {
            // Reverting is a full Initialise, so every setting is fetched again, not only the
            // edited ones, and all unsaved edits are lost.
            using (TraceLogger.LogEntryExit(5, "EncoreMailSettingsClient::RevertChanges()"))
            {
                Initialise();
            }
        }

        public void SaveChanges()
        {
            try
            {
                // Restores the connection once here. Each Write method may restore it again before
                // its own call.
                RestoreConnection();

                if (SettingsDirty)
                {
                    // RestoreConnection calls Start only for a faulted proxy or a lost session, so
                    // a proxy that was never created is still null here. That case is logged and
                    // nothing is saved.
                    if (m_MailSettingsClient != null)
                    {
                        // The writes are bracketed by SuppressDBVersionChange and
                        // EnableDBVersionChange. Several setters are sent in a row between the two
                        // calls; a setter that throws still re-enables the version change.
                        m_MailSettingsClient.SuppressDBVersionChange();
                        try
                        {
                            // Writes run in this fixed order. If one throws, the ones before it
                            // have already sent their values and moved their baselines, so a later
                            // SaveChanges sends only what is still dirty.
                            WriteWebServerPort();
                            WritePop3Port();
                            WritePop3PortTLS();
                            WriteImapPort();
                            WriteImapPortTLS();
                            WriteSmtpPort();
                            WriteSmtpPortTLS();
                            WriteSmtpAuthRequired();
                            WriteDefaultUserName();
                            WritePostmaster();
                            WriteClientDetails();
                            WriteSmtpMaxMessageSize();
                            WriteEnableScheduler();
                            WriteShowBackupDialog();
                            WriteEnableAlerts();
                            WriteRetentionLimit();
                            WriteBackupLimit();
                            WriteWaitingForConfig();
                            WriteIxmerenPOP3Sync();
                            WriteServiceRestartAlert();
                            WriteServiceRestartAlertRecipients();
                            WriteLDAPSettings();
                            WriteMailbagEncryption();
                            WriteEnableAutoHold();
                            WriteEnableTLS();
                            WriteClientJournalingEnabled();
                            WriteClientJournalingAccount();
                            this.WriteClientJournalingExclusions();
                            WriteEncoreServices();
                            WriteEnableMailbagRepair();
                            WriteEncoreAllowedEntities();
                            // The three network credentials are written together as one blob at
                            // this point.
                            WriteBlob();
                            WriteSmtpMaxTransactions();
                            WriteInboxToINBOX();
                            WriteAddressBookExported();
                            WriteBackupLocationDirectory();
                            WriteDashboardTimeoutEnabled();
                            WriteDashboardTimeout();
                        }
                        finally
                        {
                            m_MailSettingsClient.EnableDBVersionChange();
                        }
                    }
                    else
                    {
                        // Logged without throwing, so the caller sees SaveChanges return normally
                        // with nothing written.
                        Logger.LogError("Communication error");
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("EncoreMailSettingsClient::SaveChanges", ex);
                // The bare throw keeps the original stack trace, so the caller sees the failure,
                // unlike with SaveFixUpUsers.
                throw;
            }
        }

        /// <summary>
        /// Sends a fixup request to the server inside the same SuppressDBVersionChange and
        /// EnableDBVersionChange bracket as SaveChanges. It does not check SettingsDirty and
        /// changes no local setting or baseline.
        /// </summary>
        public void SaveFixUpUsers()
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailSettingsClient::SaveFixUpUsers()"))
            {
                try
                {
                    RestoreConnection();

                    if (m_MailSettingsClient != null)
                    {
                        m_MailSettingsClient.SuppressDBVersionChange();
                        try
                        {
                            // The request always sends true. Nothing on this side sets it back.
                            m_MailSettingsClient.SetFixupUsers(true);
                        }
                        finally
                        {
                            m_MailSettingsClient.EnableDBVersionChange();
                        }
                    }
                    else
                    {
                        TraceLogger.WriteLine(1, "Communication error");
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged and swallowed, so the caller gets no sign that the
                    // request was not sent.
                    TraceLogger.WriteException("EncoreMailSettingsClient::SaveFixUpUsers", ex);
                }
            }
        }

        public void DataUpdated()
        {
            // Queues the work and returns at once, which frees the callback thread. Each
            // notification queues its own full re-read, so several notifications in a row cause
            // several re-reads.
            ThreadPool.QueueUserWorkItem(state => SettingsDataUpdated());
        }

        private void SettingsDataUpdated()
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailSettingsClient::DataUpdated()"))
            {
                // Re-reading also replaces any unsaved local edits with server values. If
                // Initialise throws, the listeners below are not notified.
                Initialise();

                if (OnSettingsUpdated != null)
                {
                    // Each listener is started on its own with BeginInvoke. Listeners run
                    // asynchronously on other threads, so a slow one does not hold up the rest or
                    // this thread.
                    foreach (SettingsUpdated invoker in OnSettingsUpdated.GetInvocationList())
                    {
                        invoker.BeginInvoke(null, null);
                    }
                }
            }
        }
    }
}
