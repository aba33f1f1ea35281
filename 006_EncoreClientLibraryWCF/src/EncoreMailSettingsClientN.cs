namespace EncoreClientLibraryWCF
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using EncoreClientLibrary;
    using EncoreClientLibrary.Classes;
    using EncoreClientLibrary.Interfaces;
    using EncoreClientLibrary.Types;
    using EncoreUtils;
    using EncoreClientLibraryWCF.EncoreMailSettingsWCFClient;
    using System.ServiceModel;
    using Ixmeren.TraceLib;
    using System.Collections.Concurrent;

    /// <summary>
    /// DAO settings call back to be implemented as appropriate for the service
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public class EncoreMailSettingsClientN : EncoreBaseClient, IMailSettingsDAO, EncoreClientLibrary.Interfaces.IMailSettingsWCF, IDataSync, IMailSettingsWCFCallback
    {
        #region WCF Client Singleton Communication for Settings

        /// <summary>
        /// Single shared instance for the process. Only the first GetInstance call builds it, so
        /// the endpoint passed on any later call is ignored.
        /// </summary>
        private static EncoreMailSettingsClientN cEncoreMailSettingsClient;
        private MailSettingsWCFClient m_Client;

        /// <summary>
        /// Get Mail Setting Service WCF Client Instance
        /// </summary>
        /// <param name = "strEndpoint" > end point base name without IP address </param>
        /// <returns> DAO client instance </returns>
        public static EncoreMailSettingsClientN GetInstance(string strEndpoint)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailSettingsClient::GetInstance()", "{0}", strEndpoint))
            {
                try
                {
                    // This check is not locked, so two threads making the first call at the same
                    // time can each construct a client. Change the endpoint with OverrideEndPoint,
                    // then Stop and Start.
                    if (cEncoreMailSettingsClient == null)
                    {
                        cEncoreMailSettingsClient = new EncoreMailSettingsClientN(strEndpoint);
                    }
                }
                catch (Exception e)
                {
                    TraceLogger.WriteException("EncoreMailSettingsClientN::GetInstance", e);
                    // If construction throws, the field stays null and the caller sees the
                    // exception. The next GetInstance call tries again from scratch.
                    throw (e);
                }

                return cEncoreMailSettingsClient;
            }
        }

        /// <summary>
        /// Holds only the MailBoxRepositoryBaseFolder value for now. DataUpdated empties it, so a
        /// cached value lasts only until the service reports a change.
        /// </summary>
        readonly ConcurrentDictionary<string, string> _cachedSettings = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Constructor
        /// </summary>
        private EncoreMailSettingsClientN(string clientWCFEndPointName) : base(clientWCFEndPointName)
        {
        }

        /// <summary>
        /// Takes effect only when the next client is built. Start reuses an existing m_Client, so
        /// call Stop first, or let RestoreConnection rebuild it after a fault.
        /// </summary>
        public void OverrideEndPoint(string endPoint)
        {
            mClientWCFEndPointName = endPoint;
        }

        /// <summary>
        /// Rebuilds only a Faulted channel or a lost session; Created, Opened or Closed channels are left as they
        /// are. When m_Client is null the null-conditional yields null, which is not Faulted, so
        /// nothing happens and Start must already have run.
        /// </summary>
        protected override void RestoreConnection()
        {
            if (m_Client?.State == CommunicationState.Faulted || SessionLost) {
                Logger.LogError("EncoreMailSettingsClientN: Connection is faulted, Restoring Connection...");
                // Start builds a client only when m_Client is null, so the faulted one must be
                // dropped first. Otherwise Start would return without reconnecting.
                m_Client = null;
                Start();
            }
        }

        /// <summary>
        /// Start
        /// </summary>
        public override void Start()
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailSettingsClient::Start()"))
            {
                try
                {
                    if (m_Client == null)
                    {
                        // Passing this as the InstanceContext makes this object receive the duplex
                        // callbacks from the service, including DataUpdated. That is why the class
                        // carries the CallbackBehavior attribute.
                        m_Client = new MailSettingsWCFClient(new InstanceContext(this), mClientWCFEndPointName);
                        // Only a non-empty override rewrites the configured endpoint address.
                        // Otherwise the address comes from the named endpoint configuration.
                        if (mIpAddressOverride != string.Empty)
                        {
                            EncoreClientUtils.OverrideAddress(m_Client.Endpoint, mIpAddressOverride);
                        }

                        // Open must come before Subscribe. Subscribe is a service call and needs
                        // an open channel.
                        m_Client.Open();
                        // Registers this client with the service so it is sent DataUpdated
                        // notifications through the callback context.
                        m_Client.Subscribe();

                        // Hands the live channel to the base class. It stays set only after Open
                        // and Subscribe have both succeeded.
                        ClientChannel = m_Client.InnerChannel;
                    }
                }
                catch (Exception e)
                {
                    TraceLogger.WriteException("EncoreMailSettingsClient::Start", e);

                    // Start does not rethrow. A failed connect is logged and handed to the base
                    // class recovery, so callers of Start never see the exception.
                    AttemptRecoveryAfterException();
                }
            }
        }

        /// <summary>
        /// Stop
        /// </summary>
        public override void Stop()
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailSettingsClient::Stop()"))
            {
                try
                {
                    // Only an Opened channel is unsubscribed and closed. A Faulted or Closed
                    // channel cannot carry these calls, so it is simply dropped below.
                    if (m_Client != null)
                        if (m_Client.State == CommunicationState.Opened)
                        {
                            m_Client.Unsubscribe();
                            CloseProxy(m_Client);
                        }
                }
                catch (FaultException fe)
                {
                    // A fault returned by the service is traced at level 1 with its message only.
                    // Any other exception is traced in full.
                    TraceLogger.WriteLine(1, fe.Message);
                }
                catch (Exception e)
                {
                    TraceLogger.WriteException("EncoreMailSettingsClient::Stop", e);
                }

                // Cleared whatever happened above, so the next Start always builds a fresh client
                // instead of reusing a half-closed one.
                m_Client = null;
                ClientChannel = null;
            }
        }

        #endregion WCF Client Singleton Communication for Settings

        #region IMailSettingsDAO Members

        /// <summary>
        /// Save Mail settings in dao
        /// </summary>
        /// <param name="settings">mail settings</param>
        public void SaveSettings(int version, SettingsCollection settings)
        {
        }

        /// <summary>
        /// Get the base directory for Encore
        /// </summary>
        /// <returns>Returns base support directory</returns>
        public string GetEncoreBaseDir()
        {
            RestoreConnection();
            return m_Client.GetEncoreBaseDir();
        }

        /// <summary>
        /// Get Account details passed from installer
        /// </summary>
        /// <returns>Returns client account details from installer</returns>
        public ClientDetails GetAccountDetails()
        {
            RestoreConnection();
            return m_Client.GetAccountDetails();
        }

        /// <summary>
        /// Check if account details have been validated by the user account
        /// </summary>
        /// <returns>Returns TRUE if account details validated or FALSE if not</returns>
        public bool ValidAccountDetails()
        {
            RestoreConnection();
            return m_Client.ValidAccountDetails();
        }

        /// <summary>
        /// Set account details passed from installer
        /// </summary>
        /// <param name="clientDetails">Client account details to set.</param>
        public void SetAccountDetails(ClientDetails clientDetails)
        {
            RestoreConnection();
            m_Client.SetAccountDetails(clientDetails);
        }

        /// <summary>
        /// Get the MailBoxRepository base folder
        /// </summary>
        /// <returns>Returns MailBoxRepository base folder</returns>
        public string GetMailBoxRepositoryBaseFolder()
        {
            // Served from the cache when present. Only the first call, or the first after
            // DataUpdated, goes to the service.
            var val = string.Empty;
            if (_cachedSettings.ContainsKey("MailBoxRepositoryBaseFolder")) {
                val = _cachedSettings["MailBoxRepositoryBaseFolder"];
            } else {
                // Does not go through RestoreConnection, so this depends on m_Client already
                // existing and being usable.
                val = m_Client.GetMailBoxRepositoryBaseFolder();
                // Two callers missing the cache at the same time may both fetch. Both store the
                // same value, and the later write wins.
                _cachedSettings["MailBoxRepositoryBaseFolder"] = val;
            }
            return val;
        }

        /// <summary>
        /// Get the EncoreClient Mail Msg PickUp Base folder
        /// </summary>
        /// <returns>Returns EncoreClient Mail Msg PickUp Base folder</returns>
        public string GetEncoreClientMailMsgPickUpBaseDir()
        {
            RestoreConnection();
            return m_Client.GetEncoreClientMailMsgPickUpBaseDir();
        }

        /// <summary>
        /// Get Mail Router Msg PickUp folder
        /// </summary>
        /// <returns>Returns MailRouter PickUp folder</returns>
        public string GetEncoreClientMailRouterMsgPickUpDir()
        {
            RestoreConnection();
            return m_Client.GetEncoreClientMailRouterMsgPickUpDir();
        }

        /// <summary>
        /// Get Mail Delivery Msg pickup folder
        /// </summary>
        /// <returns>Returns MailDelivery PickUp folder</returns>
        public string GetEncoreClientMailDeliveryMsgPickUpDir()
        {
            RestoreConnection();
            return m_Client.GetEncoreClientMailDeliveryMsgPickUpDir();
        }

        /// <summary>
        /// Get Mail Gateway Msg PickUp folder
        /// </summary>
        /// <returns>Returns MailGateway PickUp folder</returns>
        public string GetEncoreClientMailGatewayMsgPickUpDir()
        {
            RestoreConnection();
            return m_Client.GetEncoreClientMailGatewayMsgPickUpDir();
        }

        /// <summary>
        /// Get the EncoreClient Comms Msg PickUp Base folder
        /// </summary>
        /// <returns>Returns EncoreClient Comms Msg Pickup Base folder</returns>
        public string GetEncoreClientCommsMsgPickUpBaseDir()
        {
            RestoreConnection();
            return m_Client.GetEncoreClientCommsMsgPickUpBaseDir();
        }

        public string GetEncoreClientCommsMsgForCommsPickUpDir()
        {
            RestoreConnection();
            return m_Client.GetEncoreClientCommsMsgForCommsPickUpDir();
        }

        /// <summary>
        /// Get mail service settings
        /// </summary>
        /// <param name="settings">Output array of settings</param>
        public void GetSettings(out int version, out SettingsCollection settings)
        {
            version = 0;
            settings = new SettingsCollection();
        }

        /// <summary>
        /// Get web server port
        /// </summary>
        /// <returns>Web server port</returns>
        public int GetWebServerPort()
        {
            RestoreConnection();
            return m_Client.GetWebServerPort();
        }

        /// <summary>
        /// Set web server port
        /// </summary>
        /// <param name="port">Port to be set</param>
        public void SetWebServerPort(int port)
        {
            RestoreConnection();
            m_Client.SetWebServerPort(port);
        }

        /// <summary>
        /// Get the Web Base Folder location
        /// </summary>
        /// <returns>Base Folder Location</returns>
        public string GetWebBaseFolder()
        {
            RestoreConnection();
            return m_Client.GetWebBaseFolder();
        }

        /// <summary>
        /// Get POP3 port number
        /// </summary>
        /// <returns>POP3 port number</returns>
        public int GetPop3Port()
        {
            RestoreConnection();
            return m_Client.GetPop3Port();
        }

        /// <summary>
        /// Set POP3 port
        /// </summary>
        /// <param name="port">POP3 port number</param>
        public void SetPop3Port(int port)
        {
            RestoreConnection();
            m_Client.SetPop3Port(port);
        }

        /// <summary>
        /// Get Pop3 secure port
        /// </summary>
        /// <returns>Pop3 secure port</returns>
        public int GetPop3PortTLS()
        {
            RestoreConnection();
            return m_Client.GetPop3PortTLS();
        }

        /// <summary>
        /// Set POP3 secure port
        /// </summary>
        /// <param name="port">POP3 secure port</param>
        public void SetPop3PortTLS(int port)
        {
            RestoreConnection();
            m_Client.SetPop3PortTLS(port);
        }

        /// <summary>
        /// Get maximum number of POP3 connections (per port)
        /// </summary>
        /// <returns>Maximum number POP3 connections</returns>
        public int GetPop3MaxConnections()
        {
            RestoreConnection();
            return m_Client.GetPop3MaxConnections();
        }

        /// <summary>
        /// Get Maximum POP3 connections per IP Address
        /// </summary>
        /// <returns>Maximum POP3 connections per IP Address</returns>
        public int GetPop3MaxConnectionsPerIP()
        {
            RestoreConnection();
            return m_Client.GetPop3MaxConnectionsPerIP();
        }

        /// <summary>
        /// Get Pop3 session Idle timeout value in seconds
        /// </summary>
        /// <returns>POP3 session idle timeout value in seconds</returns>
        public int GetPop3SessionIdleTimeout()
        {
            RestoreConnection();
            return m_Client.GetPop3SessionIdleTimeout();
        }

        /// <summary>
        /// Get Pop3 maximum number of bad commands
        /// </summary>
        /// <returns>POP3 maximum number of bad commands</returns>
        public int GetPop3MaxBadCommands()
        {
            RestoreConnection();
            return m_Client.GetPop3MaxBadCommands();
        }

        /// <summary>
        /// Get POP3 greeting text
        /// </summary>
        /// <returns>POP3 greeting text</returns>
        public string GetPop3GreetingText()
        {
            RestoreConnection();
            return m_Client.GetPop3GreetingText();
        }

        /// <summary>
        /// Set POP3 greeting text
        /// </summary>
        /// <param name="greeting">POP3 greeting text</param>
        public void SetPop3GreetingText(string greeting)
        {
            RestoreConnection();
            m_Client.SetPop3GreetingText(greeting);
        }

        /// <summary>
        /// Get IMAP4 port number
        /// </summary>
        /// <returns>IMAP4 port number</returns>
        public int GetImap4Port()
        {
            RestoreConnection();
            return m_Client.GetImap4Port();
        }

        /// <summary>
        /// Set IMAP4 port
        /// </summary>
        /// <param name="port">IMAP4 port number</param>
        public void SetImap4Port(int port)
        {
            RestoreConnection();
            m_Client.SetImap4Port(port);
        }

        /// <summary>
        /// Get Imap4 secure port
        /// </summary>
        /// <returns>Imap4 secure port</returns>
        public int GetImap4PortTLS()
        {
            RestoreConnection();
            return m_Client.GetImap4PortTLS();
        }

        /// <summary>
        /// Set IMAP4 secure port
        /// </summary>
        /// <param name="port">IMAP4 secure port</param>
        public void SetImap4PortTLS(int port)
        {
            RestoreConnection();
            m_Client.SetImap4PortTLS(port);
        }

        /// <summary>
        /// Get maximum number of IMAP connections (per port)
        /// </summary>
        /// <returns>Maximum number IMAP connections</returns>
        public int GetImapMaxConnections()
        {
            RestoreConnection();
            return m_Client.GetImapMaxConnections();
        }

        /// <summary>
        /// Get Maximum IMAP connections per IP Address
        /// </summary>
        /// <returns>Maximum IMAP connections per IP Address</returns>
        public int GetImapMaxConnectionsPerIP()
        {
            RestoreConnection();
            return m_Client.GetImapMaxConnectionsPerIP();
        }

        /// <summary>
        /// Get Imap session Idle timeout value in seconds
        /// </summary>
        /// <returns>IMAP session idle timeout value in seconds</returns>
        public int GetImapSessionIdleTimeout()
        {
            RestoreConnection();
            return m_Client.GetImapSessionIdleTimeout();
        }

        /// <summary>
        /// Get Imap maximum number of bad commands
        /// </summary>
        /// <returns>IMAP maximum number of bad commands</returns>
        public int GetImapMaxBadCommands()
        {
            RestoreConnection();
            return m_Client.GetImapMaxBadCommands();
        }

        /// <summary>
        /// Get IMAP greeting text
        /// </summary>
        /// <returns>IMAP greeting text</returns>
        public string GetImapGreetingText()
        {
            RestoreConnection();
            return m_Client.GetImapGreetingText();
        }

        /// <summary>
        /// Set IMAP greeting text
        /// </summary>
        /// <param name="greeting">IMAP greeting text</param>
        public void SetImapGreetingText(string greeting)
        {
            RestoreConnection();
            m_Client.SetImapGreetingText(greeting);
        }

        /// <summary>
        /// Get SMTP port number
        /// </summary>
        /// <returns>SMTP port number</returns>
        public int GetSmtpPort()
        {
            RestoreConnection();
            return m_Client.GetSmtpPort();
        }

        /// <summary>
        /// Set Smtp port
        /// </summary>
        /// <param name="port">SMTP port number</param>
        public void SetSmtpPort(int port)
        {
            RestoreConnection();
            m_Client.SetSmtpPort(port);
        }

        /// <summary>
        /// Get SMTP secure port
        /// </summary>
        /// <returns>SMTP secure port</returns>
        public int GetSmtpPortTLS()
        {
            RestoreConnection();
            return m_Client.GetSmtpPortTLS();
        }

        /// <summary>
        /// Set SMTP secure port
        /// </summary>
        /// <param name="port">SMTP secure port</param>
        public void SetSmtpPortTLS(int port)
        {
            RestoreConnection();
            m_Client.SetSmtpPortTLS(port);
        }

        /// <summary>
        /// Get SMTP greeting text
        /// </summary>
        /// <returns>SMTP greeting text</returns>
        public string GetSmtpGreetingText()
        {
            RestoreConnection();
            return m_Client.GetSmtpGreetingText();
        }

        /// <summary>
        /// Set SMTP greeting text
        /// </summary>
        /// <param name="greeting">SMTP greeting text</param>
        public void SetSmtpGreetingText(string greeting)
        {
            RestoreConnection();
            m_Client.SetSmtpGreetingText(greeting);
        }

        /// <summary>
        /// Get SMTP authentication setting
        /// </summary>
        /// <returns>SMTP authentication setting</returns>
        public bool GetSmtpAuthRequired()
        {
            RestoreConnection();
            return m_Client.GetSmtpAuthRequired();
        }

        /// <summary>
        /// Set SMTP authentication setting
        /// </summary>
        /// <param name="setting">SMTP authentication setting</param>
        public void SetSmtpAuthRequired(bool setting)
        {
            RestoreConnection();
            m_Client.SetSmtpAuthRequired(setting);
        }

        /// <summary>
        /// Get SMTP maximum message size
        /// </summary>
        /// <returns>SMTP maximum message size</returns>
        public int GetSmtpMaxMessageSize()
        {
            RestoreConnection();
            return m_Client.GetSmtpMaxMessageSize();
        }

        /// <summary>
        /// Set SMTP maximum message size
        /// </summary>
        /// <param name="size">SMTP maximum message size</param>
        public void SetSmtpMaxMessageSize(int size)
        {
            RestoreConnection();
            m_Client.SetSmtpMaxMessageSize(size);
        }

        /// <summary>
        /// Get Default User name
        /// </summary>
        /// <returns>Default User name</returns>
        public string GetDefaultUserName()
        {
            RestoreConnection();
            return m_Client.GetDefaultUserName();
        }

        /// <summary>
        /// Set Default User name
        /// </summary>
        /// <param name="userName">Default User name</param>
        public void SetDefaultUserName(string userName)
        {
            RestoreConnection();
            m_Client.SetDefaultUserName(userName);
        }

        /// <summary>
        /// Get local domain list
        /// </summary>
        /// <returns>Local Domains</returns>
        public string GetLocalDomainList()
        {
            RestoreConnection();
            return m_Client.GetLocalDomainList();
        }

        /// <summary>
        /// Set local domain list
        /// </summary>
        /// <param name="domainList">Local Domains</param>
        public void SetLocalDomainList(string domainList)
        {
            RestoreConnection();
            m_Client.SetLocalDomainList(domainList);
        }

        /// <summary>
        /// Get postmaster
        /// </summary>
        /// <returns>Postmaster address</returns>
        public string GetPostmaster()
        {
            RestoreConnection();
            return m_Client.GetPostmaster();
        }

        /// <summary>
        /// Set postmaster
        /// </summary>
        /// <param name="strPostmaster">Postmaster address</param>
        public void SetPostmaster(string strPostmaster)
        {
            RestoreConnection();
            m_Client.SetPostmaster(strPostmaster);
        }

        /// <summary>
        /// Get list of APNs
        /// </summary>
        /// <returns>list of APNs</returns>
        public List<string> GetAPNList()
        {
            RestoreConnection();
            List<string> lstrAPNList = new List<string>();

            // AddRange copies the returned array into a new list, so changes to the list never
            // reach the service. A null array from the service makes AddRange throw
            // ArgumentNullException.
            lstrAPNList.AddRange(m_Client.GetAPNList());

            return lstrAPNList;
        }

        /// <summary>
        /// Get Support email address
        /// </summary>
        /// <returns>Support email address</returns>
        public string GetSupportEmail()
        {
            RestoreConnection();
            return m_Client.GetSupportEmail();
        }

        /// <summary>
        /// Set Support email address
        /// </summary>
        /// <param name="supportEmail">Support email address</param>
        public void SetSupportEmail(string supportEmail)
        {
            RestoreConnection();
            m_Client.SetSupportEmail(supportEmail);
        }

        /// <summary>
        /// Get Support telephone number
        /// </summary>
        /// <returns>Support telephone number</returns>
        public string GetSupportTelephone()
        {
            RestoreConnection();
            return m_Client.GetSupportTelephone();
        }

        /// <summary>
        /// Get Support fax number
        /// </summary>
        /// <returns>Support fax number</returns>
        public string GetSupportFax()
        {
            RestoreConnection();
            return m_Client.GetSupportFax();
        }

        /// <summary>
        /// Get Auto Start CLient Comms
        /// </summary>
        public bool GetAutoStartClientComms()
        {
            RestoreConnection();
            return m_Client.GetAutoStartClientComms();
        }

        /// <summary>
        /// Set Auto Start CLient Comms
        /// </summary>
        public void SetAutoStartClientComms(bool bAutoStartClientComms)
        {
            RestoreConnection();
            m_Client.SetAutoStartClientComms(bAutoStartClientComms);
        }

        /// <summary>
        /// Raised from DataUpdated on thread-pool threads, not on the thread that made any setting
        /// call. Handlers must do their own synchronisation.
        /// </summary>
        public event EventHandler OnSettingsUpdated;

        #endregion IMailSettingsDAO Members

        #region IDataSync Members

        /// <summary>
        /// Subscribe to Mail settings DAO update notifications
        /// </summary>
        /// <returns>Returns true for success or false for failure</returns>
        public bool Subscribe()
        {
            return false;
        }

        /// <summary>
        /// Unsubscribe to Mail settings DAO update notifications
        /// </summary>
        /// <returns>Returns true for success or false for failure</returns>
        public bool Unsubscribe()
        {
            return false;
        }

        #endregion IDataSync Members

        #region IMailSettingsWCF Members

        /// <summary>
        /// WCF promote to suppress DB version changes
        /// </summary>
        public void SuppressDBVersionChange()
        {
            RestoreConnection();
            m_Client.SuppressDBVersionChange();
        }

        /// <summary>
        /// WCF promote to enable DB version changes
        /// </summary>
        public void EnableDBVersionChange()
        {
            RestoreConnection();
            m_Client.EnableDBVersionChange();
        }

        #endregion IMailSettingsWCF Members

        #region IMailSettingsWCFCallback Members

        /// <summary>
        /// Get current version of settings data from Encore Mail service.
        /// </summary>
        /// <returns>Version number</returns>
        public int GetVersion()
        {
            RestoreConnection();
            return m_Client.GetVersion();
        }

        /// <summary>
        /// Get a summary of any changes to the local settings data from the master Encore Mail service.
        /// </summary>
        /// <param name="localVersion">Local version number</param>
        /// <param name="masterVersion">Master version number</param>
        /// <param name="dataUpdateSummaryList">Summary list to be updated</param>
        public void GetDataUpdateSummary(int localVersion, int masterVersion, out List<DataSynchSummary> dataUpdateSummaryList)
        {
            dataUpdateSummaryList = new List<DataSynchSummary>();
        }

        /// <summary>
        /// Notification from Encore Mail service that settings data has been updated
        /// </summary>
        public void DataUpdated()
        {
            // The cache is cleared before listeners are told, so a handler that reads the
            // repository folder gets the current value from the service.
            _cachedSettings.Clear();

            if (OnSettingsUpdated != null) {
                try {
                    {foreach (var d in OnSettingsUpdated.GetInvocationList()) {
                        var de = d as EventHandler;
                        if (de != null) {
                            // BeginInvoke returns at once and EndInvoke is never called. An
                            // exception inside a handler is not seen here; the catch covers only
                            // failures in starting handlers.
                            de.BeginInvoke(this, EventArgs.Empty, null, null);
                        }
                    }
                }
                } catch (Exception e) {
                    Logger.LogException("EncoreMailSettingsClient::DataUpdated", e);
                }
            }
        }

        /// <summary>
        /// Get export changes setting from Encore Mail service.
        /// </summary>
        public bool GetExportChanges()
        {
            RestoreConnection();
            return m_Client.GetExportChanges();
        }

        /// <summary>
        /// Set export changes setting for Encore Mail service.
        /// </summary>
        public void SetExportChanges(bool bExportChanges)
        {
            RestoreConnection();
            m_Client.SetExportChanges(bExportChanges);
        }

        /// <summary>
        /// Get scheduler enabled setting from Encore Mail service
        /// </summary>
        public bool GetEnableScheduler()
        {
            RestoreConnection();
            return m_Client.GetEnableScheduler();
        }

        /// <summary>
        /// Set scheduler enabled setting for Encore Mail service
        /// </summary>
        public void SetEnableScheduler(bool enableScheduler)
        {
            RestoreConnection();
            m_Client.SetEnableScheduler(enableScheduler);
        }

        /// <summary>
        /// Get List of prefixes from Encore Mail service
        /// </summary>
        /// <returns>List of prefixes</returns>
        public List<string> GetPrefixes()
        {
            RestoreConnection();
            // Copies the returned array into a new list. A null array from the service makes the
            // List constructor throw.
            return new List<string>(m_Client.GetPrefixes());
        }

        /// <summary>
        /// Set List of prefixes from Encore Mail service
        /// </summary>
        /// <param name="lstrPrefixes">List of prefixes to be set</param>
        public void SetPrefixes(List<string> lstrPrefixes)
        {
            RestoreConnection();
            // The list is turned into an array before the call. A null list throws before anything
            // reaches the service.
            m_Client.SetPrefixes(lstrPrefixes.ToArray());
        }

        /// <summary>
        /// Get List of numbers from Encore Mail service
        /// </summary>
        /// <returns>List of numbers</returns>
        public List<string> GetNumbers()
        {
            RestoreConnection();
            // Copies the returned array into a new list. A null array makes the List constructor
            // throw.
            return new List<string>(m_Client.GetNumbers());
        }

        /// <summary>
        /// Set List of numbers from Encore Mail service
        /// </summary>
        /// <param name="lstrNumbers">List of numbers to be set</param>
        public void SetNumbers(List<string> lstrNumbers)
        {
            RestoreConnection();
            // A null list throws on ToArray before the service is called.
            m_Client.SetNumbers(lstrNumbers.ToArray());
        }

        /// <summary>
        /// Determine whether all users will be fixed up when syncronising configuration
        /// </summary>
        /// <returns>bool</returns>
        public bool GetFixupUsers()
        {
            RestoreConnection();
            return m_Client.GetFixupUsers();
        }

        /// <summary>
        /// Set whether all users will be fixed up when syncronising configuration
        /// </summary>
        /// <param name="bFixupUsers">bool</param>
        public void SetFixupUsers(bool bFixupUsers)
        {
            RestoreConnection();
            m_Client.SetFixupUsers(bFixupUsers);
        }

        /// <summary>
        /// Get whether all service alerts are enabled or disabled
        /// </summary>
        public bool GetEnableAlerts()
        {
            RestoreConnection();
            return m_Client.GetEnableAlerts();
        }

        /// <summary>
        /// Set whether all service alerts are enabled or disabled
        /// </summary>
        public void SetEnableAlerts(bool bEnableAlerts)
        {
            RestoreConnection();
            m_Client.SetEnableAlerts(bEnableAlerts);
        }

        /// <summary>
        /// Get the retention limit for emails in days
        /// </summary>
        public int GetRetentionLimit()
        {
            RestoreConnection();
            return m_Client.GetRetentionLimit();
        }

        /// <summary>
        /// Set the retention limit for emails in days
        /// </summary>
        public void SetRetentionLimit(int iRetentionLimit)
        {
            RestoreConnection();
            m_Client.SetRetentionLimit(iRetentionLimit);
        }

        /// <summary>
        /// Get the backup limit for weeks
        /// </summary>
        public int GetBackupLimit()
        {
            RestoreConnection();
            return m_Client.GetBackupLimit();
        }

        /// <summary>
        /// Set the backup limit for weeks
        /// </summary>
        public void SetBackupLimit(int iBackupLimit)
        {
            RestoreConnection();
            m_Client.SetBackupLimit(iBackupLimit);
        }

        /// <summary>
        /// Get whether the mail services are waiting for a configration change before starting
        /// </summary>
        public bool GetWaitingForConfig()
        {
            RestoreConnection();
            return m_Client.GetWaitingForConfig();
        }

        /// <summary>
        /// Set whether the mail services are waiting for a configration change before starting
        /// </summary>
        public void SetWaitingForConfig(bool bWaitingForConfig)
        {
            RestoreConnection();
            m_Client.SetWaitingForConfig(bWaitingForConfig);
        }

        /// <summary>
        /// Get alternate Support email address
        /// </summary>
        /// <returns>Aternate support email address</returns>
        public string GetAltSupportEmail()
        {
            RestoreConnection();
            return m_Client.GetAltSupportEmail();
        }

        /// <summary>
        /// Set alternate Support email address
        /// </summary>
        /// <param name="strAltSupportEmail">Aternate support email address</param>
        public void SetAltSupportEmail(string strAltSupportEmail)
        {
            RestoreConnection();
            m_Client.SetAltSupportEmail(strAltSupportEmail);
        }

        /// <summary>
        /// Get alternate support telephone number
        /// </summary>
        /// <returns>Aternate support telephone number</returns>
        public string GetAltSupportTelephone()
        {
            RestoreConnection();
            return m_Client.GetAltSupportTelephone();
        }

        /// <summary>
        /// Set alternate support telephone number
        /// </summary>
        /// <param name="strAltSupportTelephone">Alternate support telephone number</param>
        public void SetAltSupportTelephone(string strAltSupportTelephone)
        {
            RestoreConnection();
            m_Client.SetAltSupportTelephone(strAltSupportTelephone);
        }

        /// <summary>
        /// Get alternate support fax number
        /// </summary>
        /// <returns>Alternate support fax number</returns>
        public string GetAltSupportFax()
        {
            RestoreConnection();
            return m_Client.GetAltSupportFax();
        }

        /// <summary>
        /// Set alternate support fax number
        /// </summary>
        /// <param name="strAltSupportFax">Alternate support fax number</param>
        public void SetAltSupportFax(string strAltSupportFax)
        {
            RestoreConnection();
            m_Client.SetAltSupportFax(strAltSupportFax);
        }

        /// <summary>
        /// Get whether to use alternate support details
        /// </summary>
        public bool GetUseAltSupport()
        {
            RestoreConnection();
            return m_Client.GetUseAltSupport();
        }

        /// <summary>
        /// Set whether to use alternate support details
        /// </summary>
        public void SetUseAltSupport(bool bUseAltSupport)
        {
            RestoreConnection();
            m_Client.SetUseAltSupport(bUseAltSupport);
        }

        /// <summary>
        /// Get whether mailbox integrity checking and repairing is enabled
        /// </summary>
        public bool GetMailboxIntegrityEnabled()
        {
            return m_Client.GetMailboxIntegrityEnabled();
        }

        /// <summary>
        /// Set whether mailbox integrity checking and repairing is enabled
        /// </summary>
        public void SetMailboxIntegrityEnabled(bool enabled)
        {
            m_Client.SetMailboxIntegrityEnabled(enabled);
        }

        /// <summary>
        /// Get whether the client config has been downloaded
        /// </summary>
        public ConfigState GetConfigDownloaded()
        {
            return m_Client.GetConfigDownloaded();
        }

        /// <summary>
        /// Set whether the client has downloaded the config and been restarted
        /// </summary>
        public void SetConfigDownloaded(ConfigState eConfig)
        {
            m_Client.SetConfigDownloaded(eConfig);
        }

        /// <summary>
        /// Get whether the Encore Passwords are hashed for service
        /// </summary>
        public bool GetHashedPasswords()
        {
            return m_Client.GetHashedPasswords();
        }

        /// <summary>
        /// Set whether the Encore Passwords are hashed for service
        /// </summary>
        public void SetHashedPasswords(bool bHashedPasswords)
        {
            m_Client.SetHashedPasswords(bHashedPasswords);
        }

        /// <summary>
        /// Get whether Ixmeren integration is enabled for service
        /// </summary>
        public bool GetIxmerenEnabled()
        {
            return m_Client.GetIxmerenEnabled();
        }

        /// <summary>
        /// Set whether Ixmeren integration is enabled for service
        /// </summary>
        public void SetIxmerenEnabled(bool bIxmerenEnabled)
        {
            m_Client.SetIxmerenEnabled(bIxmerenEnabled);
        }

        /// <summary>
        /// Get whether Ixmeren POP3 sync is enabled for service
        /// </summary>
        public bool GetIxmerenPOP3Sync()
        {
            return m_Client.GetIxmerenPOP3Sync();
        }

        /// <summary>
        /// Set whether Ixmeren POP3 sync is enabled for service
        /// </summary>
        public void SetIxmerenPOP3Sync(bool bIxmerenPOP3Sync)
        {
            m_Client.SetIxmerenPOP3Sync(bIxmerenPOP3Sync);
        }

        /// <summary>
        /// Get Ixmeren address for service
        /// </summary>
        public string GetIxmerenAddress()
        {
            return m_Client.GetIxmerenAddress();
        }

        /// <summary>
        /// Set Ixmeren address for service
        /// </summary>
        public void SetIxmerenAddress(string strIxmerenAddress)
        {
            m_Client.SetIxmerenAddress(strIxmerenAddress);
        }

        /// <summary>
        /// Get Ixmeren port for service
        /// </summary>
        public int GetIxmerenPort()
        {
            return m_Client.GetIxmerenPort();
        }

        /// <summary>
        /// Set Ixmeren port for service
        /// </summary>
        public void SetIxmerenPort(int iIxmerenPort)
        {
            m_Client.SetIxmerenPort(iIxmerenPort);
        }

        /// <summary>
        /// Get post-event contact mail period in days
        /// </summary>
        public int GetSyncActiveDays()
        {
            return m_Client.GetSyncActiveDays();
        }

        /// <summary>
        /// Set post-event contact mail period in days
        /// </summary>
        public void SetSyncActiveDays(int iSyncActiveDays)
        {
            m_Client.SetSyncActiveDays(iSyncActiveDays);
        }

        /// <summary>
        /// Discover Ixmeren services local network
        /// </summary>
        public List<IxmerenInstance> DiscoverIxmeren()
        {
            // ToList copies the returned array into a new list. A null array makes ToList throw
            // ArgumentNullException.
            return m_Client.DiscoverIxmeren().ToList();
        }

        /// <summary>
        /// Test Ixmeren api at address and port
        /// </summary>
        public bool TestIxmeren(string address, int port)
        {
            return m_Client.TestIxmeren(address, port);
        }

        /// <summary>
        /// Get whether Journaling is enabled for service
        /// </summary>
        public bool GetJournalingEnabled()
        {
            return m_Client.GetJournalingEnabled();
        }

        /// <summary>
        /// Get Journaling key for service
        /// </summary>
        public string GetJournalingKey()
        {
            return m_Client.GetJournalingKey();
        }

        /// <summary>
        /// Set Journaling key for service
        /// </summary>
        public void SetJournalingKey(string journalingKey)
        {
            m_Client.SetJournalingKey(journalingKey);
        }

        /// <summary>
        /// Get whether temporary accounts are enabled for service
        /// </summary>
        public bool GetTemporaryAccountsEnabled()
        {
            return m_Client.GetTemporaryAccountsEnabled();
        }

        /// <summary>
        /// Get temporary accounts key for service
        /// </summary>
        public string GetTemporaryAccountsKey()
        {
            return m_Client.GetTemporaryAccountsKey();
        }

        /// <summary>
        /// Set temporary accounts key for service
        /// </summary>
        public void SetTemporaryAccountsKey(string temporaryAccountsKey)
        {
            m_Client.SetTemporaryAccountsKey(temporaryAccountsKey);
        }

        /// <summary>
        /// Get temporary account template body
        /// </summary>
        public string GetTemporaryAccountsTemplateBody()
        {
            return m_Client.GetTemporaryAccountsTemplateBody();
        }

        /// <summary>
        /// Set temporary account template body
        /// </summary>
        public void SetTemporaryAccountsTemplateBody(string temporaryAccountsTemplateBody)
        {
            m_Client.SetTemporaryAccountsTemplateBody(temporaryAccountsTemplateBody);
        }

        /// <summary>
        /// Get temporary account template subject
        /// </summary>
        public string GetTemporaryAccountsTemplateSubject()
        {
            return m_Client.GetTemporaryAccountsTemplateSubject();
        }

        /// <summary>
        /// Set temporary account temlate subject
        /// </summary>
        public void SetTemporaryAccountsTemplateSubject(string temporaryAccountsTemplateSubject)
        {
            m_Client.SetTemporaryAccountsTemplateSubject(temporaryAccountsTemplateSubject);
        }

        /// <summary>
        /// Get geographical regions setting
        /// </summary>
        public Regions GetRegions()
        {
            return m_Client.GetRegions();
        }

        /// <summary>
        /// Set geographical regions setting
        /// </summary>
        public void SetRegions(Regions regions)
        {
            m_Client.SetRegions(regions);
        }

        /// <summary>
        /// Get service restart alert setting
        /// </summary>
        public bool GetServiceRestartAlert()
        {
            return m_Client.GetServiceRestartAlert();
        }

        /// <summary>
        /// Set service restart alert setting
        /// </summary>
        public void SetServiceRestartAlert(bool serviceFailAlert)
        {
            m_Client.SetServiceRestartAlert(serviceFailAlert);
        }

        /// <summary>
        /// Get service fail alert recipient setting
        /// </summary>
        public string GetServiceRestartAlertRecipients()
        {
            return m_Client.GetServiceRestartAlertRecipients();
        }

        /// <summary>
        /// Set service fail alert recipient(s) setting
        /// </summary>
        public void SetServiceRestartAlertRecipients(string serviceFailAlertRecipients)
        {
            m_Client.SetServiceRestartAlertRecipients(serviceFailAlertRecipients);
        }

        /// <summary>
        /// Get whether this is a full mail or remote client
        /// </summary>
        public string GetClientType()
        {
            return m_Client.GetClientType();
        }

        /// <summary>
        /// Set whether this is a full mail or remote client
        /// </summary>
        public void SetClientType(string clientType)
        {
            m_Client.SetClientType(clientType);
        }

        /// <summary>
        /// Get the Client build number required for feature access
        /// </summary>
        public string GetClientVersion()
        {
            return m_Client.GetClientVersion();
        }

        /// <summary>
        /// Set the Client build number required for feature access
        /// </summary>
        public void SetClientVersion(string clientVersion)
        {
            m_Client.SetClientVersion(clientVersion);
        }

        /// <summary>
        /// Get whether Mailbag passwords are encrypted
        /// </summary>
        public bool GetMailbagEncryption()
        {
            return m_Client.GetMailbagEncryption();
        }

        /// <summary>
        /// Set whether Mailbag passwords are encrypted
        /// </summary>
        public void SetMailbagEncryption(bool mailbagEncryption)
        {
            m_Client.SetMailbagEncryption(mailbagEncryption);
        }

        /// <summary>
        /// Get LDAP settings
        /// </summary>
        public LDAPSettings GetLDAPSettings()
        {
            return m_Client.GetLDAPSettings();
        }

        /// <summary>
        /// Set LDAP settings
        /// </summary>
        public void SetLDAPSettings(LDAPSettings ldapSettings)
        {
            m_Client.SetLDAPSettings(ldapSettings);
        }

        /// <summary>
        /// Get the AutoHold enabled setting
        /// </summary>
        public bool GetEnableAutoHold()
        {
            return m_Client.GetEnableAutoHold();
        }

        /// <summary>
        /// Set the AutoHold enabled setting
        /// </summary>
        public void SetEnableAutoHold(bool enableAutoHold)
        {
            m_Client.SetEnableAutoHold(enableAutoHold);
        }

        /// <summary>
        /// Get whether TLS is enabled
        /// </summary>
        public bool GetEnableTLS()
        {
            return m_Client.GetEnableTLS();
        }

        /// <summary>
        /// Set whether TLS is enabled
        /// </summary>
        public void SetEnableTLS(bool enableTLS)
        {
            m_Client.SetEnableTLS(enableTLS);
        }

        /// <summary>
        /// Get whether client journaling is enabled
        /// </summary>
        public bool GetClientJournalingEnabled()
        {
            return m_Client.GetClientJournalingEnabled();
        }

        /// <summary>
        /// Set whether client journaling is enabled
        /// </summary>
        public void SetClientJournalingEnabled(bool clientJournalingEnabled)
        {
            m_Client.SetClientJournalingEnabled(clientJournalingEnabled);
        }

        /// <summary>
        /// Get client journaling account
        /// </summary>
        public string GetClientJournalingAccount()
        {
            return m_Client.GetClientJournalingAccount();
        }

        /// <summary>
        /// Set client journaling exclusions
        /// </summary>
        public void SetClientJournalingExclusions(string clientJournalingExclusions)
        {
            m_Client.SetClientJournalingExclusions(clientJournalingExclusions);
        }

        /// <summary>
        /// Get client journaling exclusions
        /// </summary>
        public string GetClientJournalingExclusions()
        {
            return m_Client.GetClientJournalingExclusions();
        }

        /// <summary>
        /// Set client journaling account
        /// </summary>
        public void SetClientJournalingAccount(string clientJournalingAccount)
        {
            m_Client.SetClientJournalingAccount(clientJournalingAccount);
        }

        /// <summary>
        /// Get Encore services
        /// </summary>
        public EncoreServicesEnum GetEncoreServices()
        {
            return m_Client.GetEncoreServices();
        }

        /// <summary>
        /// Set Encore services
        /// </summary>
        public void SetEncoreServices(EncoreServicesEnum encoreServices)
        {
            m_Client.SetEncoreServices(encoreServices);
        }

        /// <summary>
        /// Get Address Book Exported status
        /// </summary>
        public bool GetAddressBookExported()
        {
            return m_Client.GetAddressBookExported();
        }

        /// <summary>
        /// Set Address Book Exported status
        /// </summary>
        public void SetAddressBookExported(bool addressBookExportedStatus)
        {
            m_Client.SetAddressBookExported(addressBookExportedStatus);
        }

        /// <summary>
        /// Gets the Encore licence
        /// </summary>
        public GTLicence GetLicence()
        {
            return m_Client.GetLicence();
        }

        /// <summary>
        /// Gets whether mailbox repair should be enabled
        /// </summary>
        public bool GetEnableMailbagRepair()
        {
            return m_Client.GetEnableMailbagRepair();
        }

        /// <summary>
        /// Sets whether mailbox repair should be enabled
        /// </summary>
        public void SetEnableMailbagRepair(bool enableMailbagRepair)
        {
            m_Client.SetEnableMailbagRepair(enableMailbagRepair);
        }

        /// <summary>
        /// Gets whether Encore allowed entities setting
        /// </summary>
        public List<string> GetEncoreAllowedEntities()
        {
            // Copies into a new list. A null array from the service throws ArgumentNullException.
            return new List<string>(m_Client.GetEncoreAllowedEntities());
        }

        /// <summary>
        /// Sets whethere Encore allowed entities setting
        /// </summary>
        public void SetEncoreAllowedEntities(List<string> encoreAllowedEntities)
        {
            // A null list throws on ToArray before the service is called.
            m_Client.SetEncoreAllowedEntities(encoreAllowedEntities.ToArray());
        }

        /// <summary>
        /// Gets the Network Credentials
        /// </summary>
        public string GetNetworkCredentials()
        {
            return m_Client.GetNetworkCredentials();
        }

        /// <summary>
        /// Sets the Network Credentials
        /// </summary>
        public void SetNetworkCredentials(string blob)
        {
            m_Client.SetNetworkCredentials(blob);
        }

        /// <summary>
        /// Get SMTP maximum transactions
        /// </summary>
        public int GetSmtpMaxTransactions()
        {
            return m_Client.GetSmtpMaxTransactions();
        }

        /// <summary>
        /// Set SMTP maximum transactions
        /// </summary>
        /// <param name="transactions">SMTP maximum transactions</param>
        public void SetSmtpMaxTransactions(int transactions)
        {
            m_Client.SetSmtpMaxTransactions(transactions);
        }

        /// <summary>
        /// Enable InBox to INBOX
        /// </summary>
        public bool GetEnableInboxToINBOX()
        {
            return m_Client.GetEnableInboxToINBOX();
        }

        /// <summary>
        /// Set Enable InBox to INBOX
        /// </summary>
        public void SetEnableInboxToINBOX(bool enableInboxToINBOX)
        {
            m_Client.SetEnableInboxToINBOX(enableInboxToINBOX);
        }

        /// <summary>
        /// Gets the Default Backup Directory
        /// </summary>
        public string GetBackupLocationDirectory()
        {
            return m_Client.GetBackupLocationDirectory();
        }

        /// <summary>
        /// Sets Te Default Backup Directory.
        /// </summary>
        public void SetBackupLocationDirectory(string backupLocationDirectory)
        {
            m_Client.SetBackupLocationDirectory(backupLocationDirectory);
        }

        /// <summary>
        /// Gets the dialog time out
        /// </summary>
        public int GetDashboardTimeout()
        {
            RestoreConnection();
            return m_Client.GetDashboardTimeout();
        }

        /// <summary>
        /// Sets the dialog time out
        /// </summary>
        /// <param name="timeOut"></param>
        public void SetDashboardTimeout(int timeOut)
        {
            m_Client.SetDashboardTimeout(timeOut);
        }

        /// <summary>
        /// Gets the dialog enabled/disabled time out
        /// </summary>
        public bool GetDashboardTimeoutEnabled()
        {
            RestoreConnection();
            return m_Client.GetDashboardTimeoutEnabled();
        }

        /// <summary>
        /// Sets the dialog enabled/disabled time out
        /// </summary>
        public void SetDashboardTimeoutEnabled(bool timeOutEnabled)
        {
            m_Client.SetDashboardTimeoutEnabled(timeOutEnabled);
        }

        /// <summary>
        /// Gets whether the backup dialog is shown
        /// </summary>
        public bool GetShowBackupDialog()
        {
            RestoreConnection();
            return m_Client.GetShowBackupDialog();
        }

        /// <summary>
        /// Sets whether the backup dialog is shown
        /// </summary>
        public void SetShowBackupDialog(bool showBackupDialog)
        {
            RestoreConnection();
            m_Client.SetShowBackupDialog(showBackupDialog);
        }

        #endregion IMailSettingsWCFCallback Members

    }
}
