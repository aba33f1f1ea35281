namespace EncoreClientLibraryWCF.EncoreHistoryWCFClient {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="EncoreHistoryWCFClient.IHistoryWCF", CallbackContract=typeof(IHistoryWCFCallback))]
    public interface IHistoryWCF {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHistoryOperations/AddClientMessage", ReplyAction="http://tempuri.org/IHistoryOperations/AddClientMessageResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IHistoryOperations/AddClientMessageWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void AddClientMessage(EncoreClientLibrary.Types.ClientMessage clientMessage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHistoryOperations/AddClientMessage", ReplyAction="http://tempuri.org/IHistoryOperations/AddClientMessageResponse")]
        System.Threading.Tasks.Task AddClientMessageAsync(EncoreClientLibrary.Types.ClientMessage clientMessage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHistoryOperations/GetRemainingQuota", ReplyAction="http://tempuri.org/IHistoryOperations/GetRemainingQuotaResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IHistoryOperations/GetRemainingQuotaWCFExceptionMsgFault",
            Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        long GetRemainingQuota(int idUserData, EncoreClientLibrary.Types.QuotaLimitType quotaLimit, EncoreClientLibrary.Types.QuotaPeriodType quotaPeriod, int limit);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHistoryOperations/GetRemainingQuota", ReplyAction="http://tempuri.org/IHistoryOperations/GetRemainingQuotaResponse")]
        System.Threading.Tasks.Task<long> GetRemainingQuotaAsync(int idUserData, EncoreClientLibrary.Types.QuotaLimitType quotaLimit, EncoreClientLibrary.Types.QuotaPeriodType quotaPeriod, int limit);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHistoryWCF/Subscribe", ReplyAction="http://tempuri.org/IHistoryWCF/SubscribeResponse")]
        bool Subscribe();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHistoryWCF/Subscribe", ReplyAction="http://tempuri.org/IHistoryWCF/SubscribeResponse")]
        System.Threading.Tasks.Task<bool> SubscribeAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHistoryWCF/Unsubscribe", ReplyAction="http://tempuri.org/IHistoryWCF/UnsubscribeResponse")]
        bool Unsubscribe();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHistoryWCF/Unsubscribe", ReplyAction="http://tempuri.org/IHistoryWCF/UnsubscribeResponse")]
        System.Threading.Tasks.Task<bool> UnsubscribeAsync();
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IHistoryWCFCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IHistoryWCF/OnClientMessage")]
        void OnClientMessage(EncoreClientLibrary.Types.EventTypeEnum eventType, EncoreClientLibrary.Types.ClientMessage clientMessage);
    }
}
