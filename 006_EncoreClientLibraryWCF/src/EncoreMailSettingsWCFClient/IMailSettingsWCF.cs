namespace EncoreClientLibraryWCF.EncoreMailSettingsWCFClient {
    /// <summary>
    /// An interface to hold the contracts.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="EncoreMailSettingsWCFClient.IMailSettingsWCF", CallbackContract=typeof(IMailSettingsWCFCallback))]
    public interface IMailSettingsWCF {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataSync/Subscribe", ReplyAction="http://tempuri.org/IDataSync/SubscribeResponse")]
        bool Subscribe();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataSync/Unsubscribe", ReplyAction="http://tempuri.org/IDataSync/UnsubscribeResponse")]
        bool Unsubscribe();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataSync/SuppressDBVersionChange", ReplyAction="http://tempuri.org/IDataSync/SuppressDBVersionChangeResponse")]
        void SuppressDBVersionChange();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataSync/EnableDBVersionChange", ReplyAction="http://tempuri.org/IDataSync/EnableDBVersionChangeResponse")]
        void EnableDBVersionChange();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataSync/GetVersion", ReplyAction="http://tempuri.org/IDataSync/GetVersionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IDataSync/GetVersionWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        int GetVersion();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataSync/GetDataUpdateSummary", ReplyAction="http://tempuri.org/IDataSync/GetDataUpdateSummaryResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IDataSync/GetDataUpdateSummaryWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="dataUpdateSummaryList")]
        EncoreClientLibrary.Types.DataSynchSummary[] GetDataUpdateSummary(int localVersion, int masterVersion);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetEnableTLS", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetEnableTLSResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetEnableTLSWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool GetEnableTLS();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetEnableTLS", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetEnableTLSResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetEnableTLSWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetEnableTLS(bool enableTLS);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetClientJournalingEnabled", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetClientJournalingEnabledResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetClientJournalingEnabledWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool GetClientJournalingEnabled();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetClientJournalingEnabled", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetClientJournalingEnabledResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetClientJournalingEnabledWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetClientJournalingEnabled(bool clientJournalingEnabled);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetClientJournalingAccount", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetClientJournalingAccountResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetClientJournalingAccountWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetClientJournalingAccount();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetClientJournalingAccount", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetClientJournalingAccountResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetClientJournalingAccountWCFExceptionMsgFa" +
            "ult", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetClientJournalingAccount(string clientJournalingAccount);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetClientJournalingExclusions", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetClientJournalingExclusionsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetClientJournalingExclusionsWCFExceptionMsgF" +
            "ault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetClientJournalingExclusions();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetClientJournalingExclusions", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetClientJournalingExclusionsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetClientJournalingExclusionsWCFExceptionMsg" +
            "Fault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetClientJournalingExclusions(string clientJournalingExclusions);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetEncoreServices", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetEncoreServicesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetEncoreServicesWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.EncoreServicesEnum GetEncoreServices();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetEncoreServices", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetEncoreServicesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetEncoreServicesWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetEncoreServices(EncoreClientLibrary.Types.EncoreServicesEnum encoreServices);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetAddressBookExported", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetAddressBookExportedResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetAddressBookExportedWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool GetAddressBookExported();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetAddressBookExported", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetAddressBookExportedResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetAddressBookExportedWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetAddressBookExported(bool addressBookExportedStatus);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetLicence", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetLicenceResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetLicenceWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.GTLicence GetLicence();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetBackupLocationDirectory", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetBackupLocationDirectoryResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetBackupLocationDirectoryWCFExceptionMsgFau" +
            "lt", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetBackupLocationDirectory();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetBackupLocationDirectory", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetBackupLocationDirectoryResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetBackupLocationDirectoryWCFExceptionMsgF" +
            "ault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetBackupLocationDirectory(string backupLocationDirectory);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetEnableMailbagRepair", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetEnableMailbagRepairResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetEnableMailbagRepairWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool GetEnableMailbagRepair();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetEnableMailbagRepair", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetEnableMailbagRepairResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetEnableMailbagRepairWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetEnableMailbagRepair(bool enableMailbagRepair);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetEncoreAllowedEntities", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetEncoreAllowedEntitiesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetEncoreAllowedEntitiesWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string[] GetEncoreAllowedEntities();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetEncoreAllowedEntities", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetEncoreAllowedEntitiesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetEncoreAllowedEntitiesWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetEncoreAllowedEntities(string[] encoreAllowedEntities);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetNetworkCredentials", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetNetworkCredentialsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetNetworkCredentialsWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetNetworkCredentials();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetNetworkCredentials", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetNetworkCredentialsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetNetworkCredentialsWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetNetworkCredentials(string blob);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetSmtpMaxTransactions", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetSmtpMaxTransactionsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetSmtpMaxTransactionsWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        int GetSmtpMaxTransactions();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetSmtpMaxTransactions", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetSmtpMaxTransactionsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetSmtpMaxTransactionsWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetSmtpMaxTransactions(int transactions);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetEnableInboxToINBOX", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetEnableInboxToINBOXResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetEnableInboxToINBOXWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool GetEnableInboxToINBOX();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetEnableInboxToINBOX", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetEnableInboxToINBOXResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetEnableInboxToINBOXWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetEnableInboxToINBOX(bool enableInboxToINBOX);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetDashboardTimeout", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetDashboardTimeoutResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetDashboardTimeoutWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        int GetDashboardTimeout();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetDashboardTimeout", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetDashboardTimeoutResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetDashboardTimeoutWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetDashboardTimeout(int timeOut);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetDashboardTimeoutEnabled", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetDashboardTimeoutEnabledResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetDashboardTimeoutEnabledWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool GetDashboardTimeoutEnabled();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetDashboardTimeoutEnabled", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetDashboardTimeoutEnabledResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetDashboardTimeoutEnabledWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetDashboardTimeoutEnabled(bool timeOutEnabled);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetShowBackupDialog", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetShowBackupDialogResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetShowBackupDialogWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool GetShowBackupDialog();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetShowBackupDialog", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetShowBackupDialogResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetShowBackupDialogWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetShowBackupDialog(bool bShowBackupDialog);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetEncoreBaseDir", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetEncoreBaseDirResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetEncoreBaseDirWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetEncoreBaseDir();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetAccountDetails", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetAccountDetailsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetAccountDetailsWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.ClientDetails GetAccountDetails();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/ValidAccountDetails", ReplyAction="http://tempuri.org/IMailSettingsWCF/ValidAccountDetailsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/ValidAccountDetailsWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool ValidAccountDetails();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetAccountDetails", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetAccountDetailsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetAccountDetailsWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetAccountDetails(EncoreClientLibrary.Types.ClientDetails clientDetails);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetMailBoxRepositoryBaseFolder", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetMailBoxRepositoryBaseFolderResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetMailBoxRepositoryBaseFolderWCFExceptionMsgFa" +
            "ult", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetMailBoxRepositoryBaseFolder();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetEncoreClientMailMsgPickUpBaseDir", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetEncoreClientMailMsgPickUpBaseDirResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetEncoreClientMailMsgPickUpBaseDirWCFExceptionMs" +
            "gFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetEncoreClientMailMsgPickUpBaseDir();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetEncoreClientMailRouterMsgPickUpDir", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetEncoreClientMailRouterMsgPickUpDirResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetEncoreClientMailRouterMsgPickUpDirWCFException" +
            "MsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetEncoreClientMailRouterMsgPickUpDir();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetEncoreClientMailDeliveryMsgPickUpDir", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetEncoreClientMailDeliveryMsgPickUpDirResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetEncoreClientMailDeliveryMsgPickUpDirWCFEx" +
            "ceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetEncoreClientMailDeliveryMsgPickUpDir();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetEncoreClientMailGatewayMsgPickUpDir", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetEncoreClientMailGatewayMsgPickUpDirResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetEncoreClientMailGatewayMsgPickUpDirWCFExc" +
            "eptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetEncoreClientMailGatewayMsgPickUpDir();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetEncoreClientCommsMsgPickUpBaseDir", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetEncoreClientCommsMsgPickUpBaseDirResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetEncoreClientCommsMsgPickUpBaseDirWCFExceptio" +
            "nMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetEncoreClientCommsMsgPickUpBaseDir();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetEncoreClientCommsMsgForCommsPickUpDir", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetEncoreClientCommsMsgForCommsPickUpDirResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetEncoreClientCommsMsgForCommsPickUpDirWCFEx" +
            "ceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetEncoreClientCommsMsgForCommsPickUpDir();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetSettings", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetSettingsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetSettingsWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="version")]
        int GetSettings(out System.Collections.Generic.Dictionary<string, string> settings);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetWebServerPort", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetWebServerPortResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetWebServerPortWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        int GetWebServerPort();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetWebServerPort", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetWebServerPortResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetWebServerPortWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetWebServerPort(int port);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetWebBaseFolder", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetWebBaseFolderResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetWebBaseFolderWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetWebBaseFolder();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetPop3Port", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetPop3PortResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetPop3PortWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        int GetPop3Port();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetPop3PortTLS", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetPop3PortTLSResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetPop3PortTLSWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        int GetPop3PortTLS();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetPop3Port", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetPop3PortResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetPop3PortWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetPop3Port(int port);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetPop3PortTLS", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetPop3PortTLSResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetPop3PortTLSWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetPop3PortTLS(int port);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetPop3MaxConnections", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetPop3MaxConnectionsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetPop3MaxConnectionsWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        int GetPop3MaxConnections();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetPop3MaxConnectionsPerIP", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetPop3MaxConnectionsPerIPResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetPop3MaxConnectionsPerIPWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        int GetPop3MaxConnectionsPerIP();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetPop3SessionIdleTimeout", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetPop3SessionIdleTimeoutResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetPop3SessionIdleTimeoutWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        int GetPop3SessionIdleTimeout();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetPop3MaxBadCommands", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetPop3MaxBadCommandsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetPop3MaxBadCommandsWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        int GetPop3MaxBadCommands();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetPop3GreetingText", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetPop3GreetingTextResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetPop3GreetingTextWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetPop3GreetingText();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetPop3GreetingText", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetPop3GreetingTextResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetPop3GreetingTextWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetPop3GreetingText(string greeting);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetImap4Port", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetImap4PortResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetImap4PortWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        int GetImap4Port();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetImap4PortTLS", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetImap4PortTLSResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetImap4PortTLSWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        int GetImap4PortTLS();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetImap4Port", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetImap4PortResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetImap4PortWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetImap4Port(int port);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetImap4PortTLS", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetImap4PortTLSResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetImap4PortTLSWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetImap4PortTLS(int port);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetImapMaxConnections", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetImapMaxConnectionsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetImapMaxConnectionsWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        int GetImapMaxConnections();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetImapMaxConnectionsPerIP", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetImapMaxConnectionsPerIPResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetImapMaxConnectionsPerIPWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        int GetImapMaxConnectionsPerIP();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetImapSessionIdleTimeout", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetImapSessionIdleTimeoutResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetImapSessionIdleTimeoutWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        int GetImapSessionIdleTimeout();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetImapMaxBadCommands", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetImapMaxBadCommandsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetImapMaxBadCommandsWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        int GetImapMaxBadCommands();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetImapGreetingText", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetImapGreetingTextResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetImapGreetingTextWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetImapGreetingText();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetImapGreetingText", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetImapGreetingTextResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetImapGreetingTextWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetImapGreetingText(string greeting);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetSmtpPort", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetSmtpPortResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetSmtpPortWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        int GetSmtpPort();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetSmtpPortTLS", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetSmtpPortTLSResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetSmtpPortTLSWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        int GetSmtpPortTLS();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetSmtpPort", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetSmtpPortResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetSmtpPortWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetSmtpPort(int port);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetSmtpPortTLS", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetSmtpPortTLSResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetSmtpPortTLSWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetSmtpPortTLS(int port);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetSmtpGreetingText", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetSmtpGreetingTextResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetSmtpGreetingTextWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetSmtpGreetingText();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetSmtpGreetingText", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetSmtpGreetingTextResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetSmtpGreetingTextWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetSmtpGreetingText(string greeting);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetSmtpAuthRequired", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetSmtpAuthRequiredResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetSmtpAuthRequiredWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool GetSmtpAuthRequired();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetSmtpAuthRequired", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetSmtpAuthRequiredResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetSmtpAuthRequiredWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetSmtpAuthRequired(bool setting);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetSmtpMaxMessageSize", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetSmtpMaxMessageSizeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetSmtpMaxMessageSizeWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        int GetSmtpMaxMessageSize();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetSmtpMaxMessageSize", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetSmtpMaxMessageSizeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetSmtpMaxMessageSizeWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetSmtpMaxMessageSize(int size);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetDefaultUserName", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetDefaultUserNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetDefaultUserNameWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetDefaultUserName();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetDefaultUserName", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetDefaultUserNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetDefaultUserNameWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetDefaultUserName(string userName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetLocalDomainList", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetLocalDomainListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetLocalDomainListWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetLocalDomainList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetLocalDomainList", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetLocalDomainListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetLocalDomainListWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetLocalDomainList(string domainList);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetPostmaster", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetPostmasterResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetPostmasterWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetPostmaster();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetPostmaster", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetPostmasterResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetPostmasterWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetPostmaster(string strPostmaster);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetAPNList", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetAPNListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetAPNListWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string[] GetAPNList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetSupportEmail", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetSupportEmailResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetSupportEmailWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetSupportEmail();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetSupportEmail", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetSupportEmailResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetSupportEmailWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetSupportEmail(string supportEmail);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetSupportTelephone", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetSupportTelephoneResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetSupportTelephoneWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetSupportTelephone();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetSupportFax", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetSupportFaxResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetSupportFaxWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetSupportFax();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetAutoStartClientComms", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetAutoStartClientCommsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetAutoStartClientCommsWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool GetAutoStartClientComms();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetAutoStartClientComms", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetAutoStartClientCommsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetAutoStartClientCommsWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetAutoStartClientComms(bool bAutoStartClientComms);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetExportChanges", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetExportChangesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetExportChangesWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool GetExportChanges();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetExportChanges", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetExportChangesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetExportChangesWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetExportChanges(bool bExportChanges);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetEnableScheduler", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetEnableSchedulerResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetEnableSchedulerWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool GetEnableScheduler();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetEnableScheduler", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetEnableSchedulerResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetEnableSchedulerWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetEnableScheduler(bool bEnableScheduler);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetPrefixes", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetPrefixesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetPrefixesWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string[] GetPrefixes();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetPrefixes", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetPrefixesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetPrefixesWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetPrefixes(string[] lstrPrefixes);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetNumbers", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetNumbersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetNumbersWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string[] GetNumbers();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetNumbers", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetNumbersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetNumbersWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetNumbers(string[] lstrNumbers);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetFixupUsers", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetFixupUsersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetFixupUsersWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool GetFixupUsers();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetFixupUsers", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetFixupUsersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetFixupUsersWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetFixupUsers(bool bFixupUsers);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetEnableAlerts", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetEnableAlertsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetEnableAlertsWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool GetEnableAlerts();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetEnableAlerts", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetEnableAlertsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetEnableAlertsWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetEnableAlerts(bool bEnableAlerts);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetRetentionLimit", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetRetentionLimitResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetRetentionLimitWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        int GetRetentionLimit();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetRetentionLimit", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetRetentionLimitResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetRetentionLimitWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetRetentionLimit(int iRetentionLimit);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetBackupLimit", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetBackupLimitResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetBackupLimitWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        int GetBackupLimit();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetBackupLimit", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetBackupLimitResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetBackupLimitWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetBackupLimit(int iBackupLimit);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetWaitingForConfig", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetWaitingForConfigResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetWaitingForConfigWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool GetWaitingForConfig();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetWaitingForConfig", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetWaitingForConfigResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetWaitingForConfigWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetWaitingForConfig(bool bWaitingForConfig);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetAltSupportEmail", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetAltSupportEmailResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetAltSupportEmailWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetAltSupportEmail();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetAltSupportEmail", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetAltSupportEmailResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetAltSupportEmailWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetAltSupportEmail(string strAltSupportEmail);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetAltSupportTelephone", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetAltSupportTelephoneResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetAltSupportTelephoneWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetAltSupportTelephone();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetAltSupportTelephone", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetAltSupportTelephoneResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetAltSupportTelephoneWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetAltSupportTelephone(string strAltSupportTelephone);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetAltSupportFax", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetAltSupportFaxResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetAltSupportFaxWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetAltSupportFax();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetAltSupportFax", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetAltSupportFaxResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetAltSupportFaxWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetAltSupportFax(string strAltSupportFax);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetUseAltSupport", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetUseAltSupportResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetUseAltSupportWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool GetUseAltSupport();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetUseAltSupport", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetUseAltSupportResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetUseAltSupportWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetUseAltSupport(bool bUseAltSupport);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetMailboxIntegrityEnabled", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetMailboxIntegrityEnabledResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetMailboxIntegrityEnabledWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool GetMailboxIntegrityEnabled();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetMailboxIntegrityEnabled", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetMailboxIntegrityEnabledResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetMailboxIntegrityEnabledWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetMailboxIntegrityEnabled(bool enable);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetConfigDownloaded", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetConfigDownloadedResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetConfigDownloadedWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Classes.ConfigState GetConfigDownloaded();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetConfigDownloaded", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetConfigDownloadedResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetConfigDownloadedWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetConfigDownloaded(EncoreClientLibrary.Classes.ConfigState eConfig);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetHashedPasswords", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetHashedPasswordsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetHashedPasswordsWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool GetHashedPasswords();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetHashedPasswords", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetHashedPasswordsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetHashedPasswordsWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetHashedPasswords(bool bHashedPasswords);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetIxmerenEnabled", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetIxmerenEnabledResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetIxmerenEnabledWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool GetIxmerenEnabled();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetIxmerenEnabled", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetIxmerenEnabledResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetIxmerenEnabledWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetIxmerenEnabled(bool bIxmerenEnabled);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetIxmerenPOP3Sync", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetIxmerenPOP3SyncResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetIxmerenPOP3SyncWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool GetIxmerenPOP3Sync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetIxmerenPOP3Sync", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetIxmerenPOP3SyncResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetIxmerenPOP3SyncWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetIxmerenPOP3Sync(bool bIxmerenPOP3Sync);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetIxmerenAddress", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetIxmerenAddressResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetIxmerenAddressWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetIxmerenAddress();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetIxmerenAddress", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetIxmerenAddressResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetIxmerenAddressWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetIxmerenAddress(string strIxmerenAddress);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetIxmerenPort", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetIxmerenPortResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetIxmerenPortWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        int GetIxmerenPort();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetIxmerenPort", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetIxmerenPortResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetIxmerenPortWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetIxmerenPort(int iIxmerenPort);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetSyncActiveDays", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetSyncActiveDaysResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetSyncActiveDaysWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        int GetSyncActiveDays();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetSyncActiveDays", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetSyncActiveDaysResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetSyncActiveDaysWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetSyncActiveDays(int iSyncActiveDays);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/DiscoverIxmeren", ReplyAction="http://tempuri.org/IMailSettingsWCF/DiscoverIxmerenResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/DiscoverIxmerenWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.IxmerenInstance[] DiscoverIxmeren();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/TestIxmeren", ReplyAction="http://tempuri.org/IMailSettingsWCF/TestIxmerenResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/TestIxmerenWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool TestIxmeren(string address, int port);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetJournalingEnabled", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetJournalingEnabledResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetJournalingEnabledWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool GetJournalingEnabled();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetJournalingKey", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetJournalingKeyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetJournalingKeyWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetJournalingKey();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetJournalingKey", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetJournalingKeyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetJournalingKeyWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetJournalingKey(string journalingKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetTemporaryAccountsEnabled", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetTemporaryAccountsEnabledResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetTemporaryAccountsEnabledWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool GetTemporaryAccountsEnabled();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetTemporaryAccountsKey", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetTemporaryAccountsKeyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetTemporaryAccountsKeyWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetTemporaryAccountsKey();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetTemporaryAccountsKey", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetTemporaryAccountsKeyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetTemporaryAccountsKeyWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetTemporaryAccountsKey(string temporaryAccountsKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetTemporaryAccountsTemplateBody", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetTemporaryAccountsTemplateBodyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetTemporaryAccountsTemplateBodyWCFExceptionMsgFa" +
            "ult", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetTemporaryAccountsTemplateBody();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetTemporaryAccountsTemplateBody", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetTemporaryAccountsTemplateBodyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetTemporaryAccountsTemplateBodyWCFExceptionMsgF" +
            "ault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetTemporaryAccountsTemplateBody(string temporaryAccountsTemplateBody);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetTemporaryAccountsTemplateSubject", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetTemporaryAccountsTemplateSubjectResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetTemporaryAccountsTemplateSubjectWCFException" +
            "MsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetTemporaryAccountsTemplateSubject();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetTemporaryAccountsTemplateSubject", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetTemporaryAccountsTemplateSubjectResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetTemporaryAccountsTemplateSubjectWCFExceptio" +
            "nMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetTemporaryAccountsTemplateSubject(string temporaryAccountsTemplateSubject);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetRegions", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetRegionsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetRegionsWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.Regions GetRegions();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetRegions", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetRegionsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetRegionsWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetRegions(EncoreClientLibrary.Types.Regions regions);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetServiceRestartAlert", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetServiceRestartAlertResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetServiceRestartAlertWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool GetServiceRestartAlert();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetServiceRestartAlert", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetServiceRestartAlertResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetServiceRestartAlertWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetServiceRestartAlert(bool serviceRestartAlert);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetServiceRestartAlertRecipients", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetServiceRestartAlertRecipientsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetServiceRestartAlertRecipientsWCFExceptio" +
            "nMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetServiceRestartAlertRecipients();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetServiceRestartAlertRecipients", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetServiceRestartAlertRecipientsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetServiceRestartAlertRecipientsWCFExcept" +
            "ionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetServiceRestartAlertRecipients(string serviceRestartAlertRecipients);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetClientType", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetClientTypeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetClientTypeWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetClientType();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetClientType", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetClientTypeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetClientTypeWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetClientType(string clientType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetClientVersion", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetClientVersionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetClientVersionWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetClientVersion();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetClientVersion", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetClientVersionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetClientVersionWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetClientVersion(string clientVersion);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetLDAPSettings", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetLDAPSettingsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetLDAPSettingsWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.LDAPSettings GetLDAPSettings();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetLDAPSettings", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetLDAPSettingsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetLDAPSettingsWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetLDAPSettings(EncoreClientLibrary.Types.LDAPSettings ldapSettings);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetMailbagEncryption", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetMailbagEncryptionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetMailbagEncryptionWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool GetMailbagEncryption();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetMailbagEncryption", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetMailbagEncryptionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetMailbagEncryptionWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetMailbagEncryption(bool mailbagEncryption);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/GetEnableAutoHold", ReplyAction="http://tempuri.org/IMailSettingsWCF/GetEnableAutoHoldResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/GetEnableAutoHoldWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool GetEnableAutoHold();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailSettingsWCF/SetEnableAutoHold", ReplyAction="http://tempuri.org/IMailSettingsWCF/SetEnableAutoHoldResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailSettingsWCF/SetEnableAutoHoldWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetEnableAutoHold(bool enableAutoHold);
    }
}
