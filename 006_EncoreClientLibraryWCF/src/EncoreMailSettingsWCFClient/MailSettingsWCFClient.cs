namespace EncoreClientLibraryWCF.EncoreMailSettingsWCFClient {
    using EncoreClientLibrary.Classes;
    using EncoreClientLibrary.Types;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class MailSettingsWCFClient : System.ServiceModel.DuplexClientBase<IMailSettingsWCF>, IMailSettingsWCF {
        public MailSettingsWCFClient(System.ServiceModel.InstanceContext callbackInstance) : 
                base(callbackInstance) {
        }
        
        public MailSettingsWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
                base(callbackInstance, endpointConfigurationName) {
        }
        
        public MailSettingsWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public MailSettingsWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public MailSettingsWCFClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress) {
        }
        
        public bool Subscribe() {
            return base.Channel.Subscribe();
        }
        
        public bool Unsubscribe() {
            return base.Channel.Unsubscribe();
        }
        
        public void SuppressDBVersionChange() {
            base.Channel.SuppressDBVersionChange();
        }
        
        public void EnableDBVersionChange() {
            base.Channel.EnableDBVersionChange();
        }
        
        public int GetVersion() {
            return base.Channel.GetVersion();
        }
        
        public DataSynchSummary[] GetDataUpdateSummary(int localVersion, int masterVersion) {
            return base.Channel.GetDataUpdateSummary(localVersion, masterVersion);
        }
        
        public bool GetEnableTLS() {
            return base.Channel.GetEnableTLS();
        }
        
        public void SetEnableTLS(bool enableTLS) {
            base.Channel.SetEnableTLS(enableTLS);
        }
        
        public bool GetClientJournalingEnabled() {
            return base.Channel.GetClientJournalingEnabled();
        }
        
        public void SetClientJournalingEnabled(bool clientJournalingEnabled) {
            base.Channel.SetClientJournalingEnabled(clientJournalingEnabled);
        }
        
        public string GetClientJournalingAccount() {
            return base.Channel.GetClientJournalingAccount();
        }
        
        public void SetClientJournalingAccount(string clientJournalingAccount) {
            base.Channel.SetClientJournalingAccount(clientJournalingAccount);
        }
        
        public string GetClientJournalingExclusions() {
            return base.Channel.GetClientJournalingExclusions();
        }
        
        public void SetClientJournalingExclusions(string clientJournalingExclusions) {
            base.Channel.SetClientJournalingExclusions(clientJournalingExclusions);
        }
        
        public EncoreServicesEnum GetEncoreServices() {
            return base.Channel.GetEncoreServices();
        }
        
        public void SetEncoreServices(EncoreServicesEnum encoreServices) {
            base.Channel.SetEncoreServices(encoreServices);
        }
        
        public bool GetAddressBookExported() {
            return base.Channel.GetAddressBookExported();
        }
        
        public void SetAddressBookExported(bool addressBookExportedStatus) {
            base.Channel.SetAddressBookExported(addressBookExportedStatus);
        }
        
        public GTLicence GetLicence() {
            return base.Channel.GetLicence();
        }
        
        public string GetBackupLocationDirectory() {
            return base.Channel.GetBackupLocationDirectory();
        }
        
        public void SetBackupLocationDirectory(string backupLocationDirectory) {
            base.Channel.SetBackupLocationDirectory(backupLocationDirectory);
        }
        
        public bool GetEnableMailbagRepair() {
            return base.Channel.GetEnableMailbagRepair();
        }
        
        public void SetEnableMailbagRepair(bool enableMailbagRepair) {
            base.Channel.SetEnableMailbagRepair(enableMailbagRepair);
        }
        
        public string[] GetEncoreAllowedEntities() {
            return base.Channel.GetEncoreAllowedEntities();
        }
        
        public void SetEncoreAllowedEntities(string[] encoreAllowedEntities) {
            base.Channel.SetEncoreAllowedEntities(encoreAllowedEntities);
        }
        
        public string GetNetworkCredentials() {
            return base.Channel.GetNetworkCredentials();
        }
        
        public void SetNetworkCredentials(string blob) {
            base.Channel.SetNetworkCredentials(blob);
        }
        
        public int GetSmtpMaxTransactions() {
            return base.Channel.GetSmtpMaxTransactions();
        }
        
        public void SetSmtpMaxTransactions(int transactions) {
            base.Channel.SetSmtpMaxTransactions(transactions);
        }
        
        public bool GetEnableInboxToINBOX() {
            return base.Channel.GetEnableInboxToINBOX();
        }
        
        public void SetEnableInboxToINBOX(bool enableInboxToINBOX) {
            base.Channel.SetEnableInboxToINBOX(enableInboxToINBOX);
        }
        
        public int GetDashboardTimeout() {
            return base.Channel.GetDashboardTimeout();
        }
        
        public void SetDashboardTimeout(int timeOut) {
            base.Channel.SetDashboardTimeout(timeOut);
        }
        
        public bool GetDashboardTimeoutEnabled() {
            return base.Channel.GetDashboardTimeoutEnabled();
        }
        
        public void SetDashboardTimeoutEnabled(bool timeOutEnabled) {
            base.Channel.SetDashboardTimeoutEnabled(timeOutEnabled);
        }
        
        public bool GetShowBackupDialog() {
            return base.Channel.GetShowBackupDialog();
        }
        
        public void SetShowBackupDialog(bool bShowBackupDialog) {
            base.Channel.SetShowBackupDialog(bShowBackupDialog);
        }
        
        public string GetEncoreBaseDir() {
            return base.Channel.GetEncoreBaseDir();
        }
        
        public ClientDetails GetAccountDetails() {
            return base.Channel.GetAccountDetails();
        }
        
        public bool ValidAccountDetails() {
            return base.Channel.ValidAccountDetails();
        }
        
        public void SetAccountDetails(ClientDetails clientDetails) {
            base.Channel.SetAccountDetails(clientDetails);
        }
        
        public string GetMailBoxRepositoryBaseFolder() {
            return base.Channel.GetMailBoxRepositoryBaseFolder();
        }
        
        public string GetEncoreClientMailMsgPickUpBaseDir() {
            return base.Channel.GetEncoreClientMailMsgPickUpBaseDir();
        }
        
        public string GetEncoreClientMailRouterMsgPickUpDir() {
            return base.Channel.GetEncoreClientMailRouterMsgPickUpDir();
        }
        
        public string GetEncoreClientMailDeliveryMsgPickUpDir() {
            return base.Channel.GetEncoreClientMailDeliveryMsgPickUpDir();
        }
        
        public string GetEncoreClientMailGatewayMsgPickUpDir() {
            return base.Channel.GetEncoreClientMailGatewayMsgPickUpDir();
        }
        
        public string GetEncoreClientCommsMsgPickUpBaseDir() {
            return base.Channel.GetEncoreClientCommsMsgPickUpBaseDir();
        }
        
        public string GetEncoreClientCommsMsgForCommsPickUpDir() {
            return base.Channel.GetEncoreClientCommsMsgForCommsPickUpDir();
        }
        
        public int GetSettings(out System.Collections.Generic.Dictionary<string, string> settings) {
            return base.Channel.GetSettings(out settings);
        }
        
        public int GetWebServerPort() {
            return base.Channel.GetWebServerPort();
        }
        
        public void SetWebServerPort(int port) {
            base.Channel.SetWebServerPort(port);
        }
        
        public string GetWebBaseFolder() {
            return base.Channel.GetWebBaseFolder();
        }
        
        public int GetPop3Port() {
            return base.Channel.GetPop3Port();
        }
        
        public int GetPop3PortTLS() {
            return base.Channel.GetPop3PortTLS();
        }
        
        public void SetPop3Port(int port) {
            base.Channel.SetPop3Port(port);
        }
        
        public void SetPop3PortTLS(int port) {
            base.Channel.SetPop3PortTLS(port);
        }
        
        public int GetPop3MaxConnections() {
            return base.Channel.GetPop3MaxConnections();
        }
        
        public int GetPop3MaxConnectionsPerIP() {
            return base.Channel.GetPop3MaxConnectionsPerIP();
        }
        
        public int GetPop3SessionIdleTimeout() {
            return base.Channel.GetPop3SessionIdleTimeout();
        }
        
        public int GetPop3MaxBadCommands() {
            return base.Channel.GetPop3MaxBadCommands();
        }
        
        public string GetPop3GreetingText() {
            return base.Channel.GetPop3GreetingText();
        }
        
        public void SetPop3GreetingText(string greeting) {
            base.Channel.SetPop3GreetingText(greeting);
        }
        
        public int GetImap4Port() {
            return base.Channel.GetImap4Port();
        }
        
        public int GetImap4PortTLS() {
            return base.Channel.GetImap4PortTLS();
        }
        
        public void SetImap4Port(int port) {
            base.Channel.SetImap4Port(port);
        }
        
        public void SetImap4PortTLS(int port) {
            base.Channel.SetImap4PortTLS(port);
        }
        
        public int GetImapMaxConnections() {
            return base.Channel.GetImapMaxConnections();
        }
        
        public int GetImapMaxConnectionsPerIP() {
            return base.Channel.GetImapMaxConnectionsPerIP();
        }
        
        public int GetImapSessionIdleTimeout() {
            return base.Channel.GetImapSessionIdleTimeout();
        }
        
        public int GetImapMaxBadCommands() {
            return base.Channel.GetImapMaxBadCommands();
        }
        
        public string GetImapGreetingText() {
            return base.Channel.GetImapGreetingText();
        }
        
        public void SetImapGreetingText(string greeting) {
            base.Channel.SetImapGreetingText(greeting);
        }
        
        public int GetSmtpPort() {
            return base.Channel.GetSmtpPort();
        }
        
        public int GetSmtpPortTLS() {
            return base.Channel.GetSmtpPortTLS();
        }
        
        public void SetSmtpPort(int port) {
            base.Channel.SetSmtpPort(port);
        }
        
        public void SetSmtpPortTLS(int port) {
            base.Channel.SetSmtpPortTLS(port);
        }
        
        public string GetSmtpGreetingText() {
            return base.Channel.GetSmtpGreetingText();
        }
        
        public void SetSmtpGreetingText(string greeting) {
            base.Channel.SetSmtpGreetingText(greeting);
        }
        
        public bool GetSmtpAuthRequired() {
            return base.Channel.GetSmtpAuthRequired();
        }
        
        public void SetSmtpAuthRequired(bool setting) {
            base.Channel.SetSmtpAuthRequired(setting);
        }
        
        public int GetSmtpMaxMessageSize() {
            return base.Channel.GetSmtpMaxMessageSize();
        }
        
        public void SetSmtpMaxMessageSize(int size) {
            base.Channel.SetSmtpMaxMessageSize(size);
        }
        
        public string GetDefaultUserName() {
            return base.Channel.GetDefaultUserName();
        }
        
        public void SetDefaultUserName(string userName) {
            base.Channel.SetDefaultUserName(userName);
        }
        
        public string GetLocalDomainList() {
            return base.Channel.GetLocalDomainList();
        }
        
        public void SetLocalDomainList(string domainList) {
            base.Channel.SetLocalDomainList(domainList);
        }
        
        public string GetPostmaster() {
            return base.Channel.GetPostmaster();
        }
        
        public void SetPostmaster(string strPostmaster) {
            base.Channel.SetPostmaster(strPostmaster);
        }
        
        public string[] GetAPNList() {
            return base.Channel.GetAPNList();
        }
        
        public string GetSupportEmail() {
            return base.Channel.GetSupportEmail();
        }
        
        public void SetSupportEmail(string supportEmail) {
            base.Channel.SetSupportEmail(supportEmail);
        }
        
        public string GetSupportTelephone() {
            return base.Channel.GetSupportTelephone();
        }
        
        public string GetSupportFax() {
            return base.Channel.GetSupportFax();
        }
        
        public bool GetAutoStartClientComms() {
            return base.Channel.GetAutoStartClientComms();
        }
        
        public void SetAutoStartClientComms(bool bAutoStartClientComms) {
            base.Channel.SetAutoStartClientComms(bAutoStartClientComms);
        }
        
        public bool GetExportChanges() {
            return base.Channel.GetExportChanges();
        }
        
        public void SetExportChanges(bool bExportChanges) {
            base.Channel.SetExportChanges(bExportChanges);
        }
        
        public bool GetEnableScheduler() {
            return base.Channel.GetEnableScheduler();
        }
        
        public void SetEnableScheduler(bool bEnableScheduler) {
            base.Channel.SetEnableScheduler(bEnableScheduler);
        }
        
        public string[] GetPrefixes() {
            return base.Channel.GetPrefixes();
        }
        
        public void SetPrefixes(string[] lstrPrefixes) {
            base.Channel.SetPrefixes(lstrPrefixes);
        }
        
        public string[] GetNumbers() {
            return base.Channel.GetNumbers();
        }
        
        public void SetNumbers(string[] lstrNumbers) {
            base.Channel.SetNumbers(lstrNumbers);
        }
        
        public bool GetFixupUsers() {
            return base.Channel.GetFixupUsers();
        }
        
        public void SetFixupUsers(bool bFixupUsers) {
            base.Channel.SetFixupUsers(bFixupUsers);
        }
        
        public bool GetEnableAlerts() {
            return base.Channel.GetEnableAlerts();
        }
        
        public void SetEnableAlerts(bool bEnableAlerts) {
            base.Channel.SetEnableAlerts(bEnableAlerts);
        }
        
        public int GetRetentionLimit() {
            return base.Channel.GetRetentionLimit();
        }
        
        public void SetRetentionLimit(int iRetentionLimit) {
            base.Channel.SetRetentionLimit(iRetentionLimit);
        }
        
        public int GetBackupLimit() {
            return base.Channel.GetBackupLimit();
        }
        
        public void SetBackupLimit(int iBackupLimit) {
            base.Channel.SetBackupLimit(iBackupLimit);
        }
        
        public bool GetWaitingForConfig() {
            return base.Channel.GetWaitingForConfig();
        }
        
        public void SetWaitingForConfig(bool bWaitingForConfig) {
            base.Channel.SetWaitingForConfig(bWaitingForConfig);
        }
        
        public string GetAltSupportEmail() {
            return base.Channel.GetAltSupportEmail();
        }
        
        public void SetAltSupportEmail(string strAltSupportEmail) {
            base.Channel.SetAltSupportEmail(strAltSupportEmail);
        }
        
        public string GetAltSupportTelephone() {
            return base.Channel.GetAltSupportTelephone();
        }
        
        public void SetAltSupportTelephone(string strAltSupportTelephone) {
            base.Channel.SetAltSupportTelephone(strAltSupportTelephone);
        }
        
        public string GetAltSupportFax() {
            return base.Channel.GetAltSupportFax();
        }
        
        public void SetAltSupportFax(string strAltSupportFax) {
            base.Channel.SetAltSupportFax(strAltSupportFax);
        }
        
        public bool GetUseAltSupport() {
            return base.Channel.GetUseAltSupport();
        }
        
        public void SetUseAltSupport(bool bUseAltSupport) {
            base.Channel.SetUseAltSupport(bUseAltSupport);
        }
        
        public bool GetMailboxIntegrityEnabled() {
            return base.Channel.GetMailboxIntegrityEnabled();
        }
        
        public void SetMailboxIntegrityEnabled(bool enable) {
            base.Channel.SetMailboxIntegrityEnabled(enable);
        }
        
        public ConfigState GetConfigDownloaded() {
            return base.Channel.GetConfigDownloaded();
        }
        
        public void SetConfigDownloaded(ConfigState eConfig) {
            base.Channel.SetConfigDownloaded(eConfig);
        }
        
        public bool GetHashedPasswords() {
            return base.Channel.GetHashedPasswords();
        }
        
        public void SetHashedPasswords(bool bHashedPasswords) {
            base.Channel.SetHashedPasswords(bHashedPasswords);
        }
        
        public bool GetIxmerenEnabled() {
            return base.Channel.GetIxmerenEnabled();
        }
        
        public void SetIxmerenEnabled(bool bIxmerenEnabled) {
            base.Channel.SetIxmerenEnabled(bIxmerenEnabled);
        }
        
        public bool GetIxmerenPOP3Sync() {
            return base.Channel.GetIxmerenPOP3Sync();
        }
        
        public void SetIxmerenPOP3Sync(bool bIxmerenPOP3Sync) {
            base.Channel.SetIxmerenPOP3Sync(bIxmerenPOP3Sync);
        }
        
        public string GetIxmerenAddress() {
            return base.Channel.GetIxmerenAddress();
        }
        
        public void SetIxmerenAddress(string strIxmerenAddress) {
            base.Channel.SetIxmerenAddress(strIxmerenAddress);
        }
        
        public int GetIxmerenPort() {
            return base.Channel.GetIxmerenPort();
        }
        
        public void SetIxmerenPort(int iIxmerenPort) {
            base.Channel.SetIxmerenPort(iIxmerenPort);
        }
        
        public int GetSyncActiveDays() {
            return base.Channel.GetSyncActiveDays();
        }
        
        public void SetSyncActiveDays(int iSyncActiveDays) {
            base.Channel.SetSyncActiveDays(iSyncActiveDays);
        }
        
        public IxmerenInstance[] DiscoverIxmeren() {
            return base.Channel.DiscoverIxmeren();
        }
        
        public bool TestIxmeren(string address, int port) {
            return base.Channel.TestIxmeren(address, port);
        }
        
        public bool GetJournalingEnabled() {
            return base.Channel.GetJournalingEnabled();
        }
        
        public string GetJournalingKey() {
            return base.Channel.GetJournalingKey();
        }
        
        public void SetJournalingKey(string journalingKey) {
            base.Channel.SetJournalingKey(journalingKey);
        }
        
        public bool GetTemporaryAccountsEnabled() {
            return base.Channel.GetTemporaryAccountsEnabled();
        }
        
        public string GetTemporaryAccountsKey() {
            return base.Channel.GetTemporaryAccountsKey();
        }
        
        public void SetTemporaryAccountsKey(string temporaryAccountsKey) {
            base.Channel.SetTemporaryAccountsKey(temporaryAccountsKey);
        }
        
        public string GetTemporaryAccountsTemplateBody() {
            return base.Channel.GetTemporaryAccountsTemplateBody();
        }
        
        public void SetTemporaryAccountsTemplateBody(string temporaryAccountsTemplateBody) {
            base.Channel.SetTemporaryAccountsTemplateBody(temporaryAccountsTemplateBody);
        }
        
        public string GetTemporaryAccountsTemplateSubject() {
            return base.Channel.GetTemporaryAccountsTemplateSubject();
        }
        
        public void SetTemporaryAccountsTemplateSubject(string temporaryAccountsTemplateSubject) {
            base.Channel.SetTemporaryAccountsTemplateSubject(temporaryAccountsTemplateSubject);
        }
        
        public Regions GetRegions() {
            return base.Channel.GetRegions();
        }
        
        public void SetRegions(Regions regions) {
            base.Channel.SetRegions(regions);
        }
        
        public bool GetServiceRestartAlert() {
            return base.Channel.GetServiceRestartAlert();
        }
        
        public void SetServiceRestartAlert(bool serviceRestartAlert) {
            base.Channel.SetServiceRestartAlert(serviceRestartAlert);
        }
        
        public string GetServiceRestartAlertRecipients() {
            return base.Channel.GetServiceRestartAlertRecipients();
        }
        
        public void SetServiceRestartAlertRecipients(string serviceRestartAlertRecipients) {
            base.Channel.SetServiceRestartAlertRecipients(serviceRestartAlertRecipients);
        }
        
        public string GetClientType() {
            return base.Channel.GetClientType();
        }
        
        public void SetClientType(string clientType) {
            base.Channel.SetClientType(clientType);
        }
        
        public string GetClientVersion() {
            return base.Channel.GetClientVersion();
        }
        
        public void SetClientVersion(string clientVersion) {
            base.Channel.SetClientVersion(clientVersion);
        }
        
        public LDAPSettings GetLDAPSettings() {
            return base.Channel.GetLDAPSettings();
        }
        
        public void SetLDAPSettings(LDAPSettings ldapSettings) {
            base.Channel.SetLDAPSettings(ldapSettings);
        }
        
        public bool GetMailbagEncryption() {
            return base.Channel.GetMailbagEncryption();
        }
        
        public void SetMailbagEncryption(bool mailbagEncryption) {
            base.Channel.SetMailbagEncryption(mailbagEncryption);
        }
        
        public bool GetEnableAutoHold() {
            return base.Channel.GetEnableAutoHold();
        }
        
        public void SetEnableAutoHold(bool enableAutoHold) {
            base.Channel.SetEnableAutoHold(enableAutoHold);
        }
    }
}
