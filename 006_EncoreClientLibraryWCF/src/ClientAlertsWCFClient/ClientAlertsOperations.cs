namespace EncoreClientLibraryWCF.ClientAlertsWCFClient {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ClientAlertsWCFClient.IClientAlertsWCF", CallbackContract=typeof(EncoreClientLibraryWCF.ClientAlertsWCFClient.IClientAlertsWCFCallback))]
    public interface IClientAlertsWCF {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClientAlertsOperations/SaveClientAlert", ReplyAction="http://tempuri.org/IClientAlertsOperations/SaveClientAlertResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IClientAlertsOperations/SaveClientAlertWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SaveClientAlert(EncoreClientLibrary.Types.ClientAlert clientAlert);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClientAlertsOperations/DeleteClientAlert", ReplyAction="http://tempuri.org/IClientAlertsOperations/DeleteClientAlertResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IClientAlertsOperations/DeleteClientAlertWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void DeleteClientAlert(EncoreClientLibrary.Types.ClientAlert clientAlert);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClientAlertsOperations/SaveClientAlertNoExport", ReplyAction="http://tempuri.org/IClientAlertsOperations/SaveClientAlertNoExportResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IClientAlertsOperations/SaveClientAlertNoExportWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SaveClientAlertNoExport(EncoreClientLibrary.Types.ClientAlert clientAlert);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClientAlertsOperations/DeleteClientAlertNoExport", ReplyAction="http://tempuri.org/IClientAlertsOperations/DeleteClientAlertNoExportResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IClientAlertsOperations/DeleteClientAlertNoExportWCFExceptionMsgFau" +
            "lt", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void DeleteClientAlertNoExport(EncoreClientLibrary.Types.ClientAlert clientAlert);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClientAlertsOperations/GetClientAlerts", ReplyAction="http://tempuri.org/IClientAlertsOperations/GetClientAlertsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IClientAlertsOperations/GetClientAlertsWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.ClientAlert[] GetClientAlerts();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClientAlertsOperations/GetClientAlert", ReplyAction="http://tempuri.org/IClientAlertsOperations/GetClientAlertResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IClientAlertsOperations/GetClientAlertWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.ClientAlert GetClientAlert(string strUniqueID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClientAlertsWCF/Subscribe", ReplyAction="http://tempuri.org/IClientAlertsWCF/SubscribeResponse")]
        bool Subscribe();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClientAlertsWCF/Unsubscribe", ReplyAction="http://tempuri.org/IClientAlertsWCF/UnsubscribeResponse")]
        bool Unsubscribe();
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IClientAlertsWCFCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IClientAlertsWCF/OnClientAlert")]
        void OnClientAlert(EncoreClientLibrary.Types.EventTypeEnum eventType, EncoreClientLibrary.Types.ClientAlert clientAlert);
    }
}
