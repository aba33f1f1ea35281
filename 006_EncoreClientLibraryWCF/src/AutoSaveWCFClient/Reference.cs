namespace EncoreClientLibraryWCF.AutoSaveWCFClient {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="AutoSaveWCFClient.IAutoSaveWCF", CallbackContract=typeof(IAutoSaveWCFCallback))]
    public interface IAutoSaveWCF {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAutoSaveOperations/SaveAutoSave", ReplyAction="http://tempuri.org/IAutoSaveOperations/SaveAutoSaveResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IAutoSaveOperations/SaveAutoSaveWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SaveAutoSave(EncoreClientLibrary.Types.AutoSave autoSave);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAutoSaveOperations/SaveAutoSave", ReplyAction="http://tempuri.org/IAutoSaveOperations/SaveAutoSaveResponse")]
        System.Threading.Tasks.Task SaveAutoSaveAsync(EncoreClientLibrary.Types.AutoSave autoSave);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAutoSaveOperations/DeleteAutoSave", ReplyAction="http://tempuri.org/IAutoSaveOperations/DeleteAutoSaveResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IAutoSaveOperations/DeleteAutoSaveWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void DeleteAutoSave(EncoreClientLibrary.Types.AutoSave autoSave);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAutoSaveOperations/DeleteAutoSave", ReplyAction="http://tempuri.org/IAutoSaveOperations/DeleteAutoSaveResponse")]
        System.Threading.Tasks.Task DeleteAutoSaveAsync(EncoreClientLibrary.Types.AutoSave autoSave);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAutoSaveOperations/GetAutoSaveList", ReplyAction="http://tempuri.org/IAutoSaveOperations/GetAutoSaveListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IAutoSaveOperations/GetAutoSaveListWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.AutoSave[] GetAutoSaveList(bool EnabledOnly);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAutoSaveOperations/GetAutoSaveList", ReplyAction="http://tempuri.org/IAutoSaveOperations/GetAutoSaveListResponse")]
        System.Threading.Tasks.Task<EncoreClientLibrary.Types.AutoSave[]> GetAutoSaveListAsync(bool EnabledOnly);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAutoSaveOperations/GetAutoSaveByUniqueID", ReplyAction="http://tempuri.org/IAutoSaveOperations/GetAutoSaveByUniqueIDResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IAutoSaveOperations/GetAutoSaveByUniqueIDWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.AutoSave GetAutoSaveByUniqueID(string UniqueId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAutoSaveOperations/GetAutoSaveByUniqueID", ReplyAction="http://tempuri.org/IAutoSaveOperations/GetAutoSaveByUniqueIDResponse")]
        System.Threading.Tasks.Task<EncoreClientLibrary.Types.AutoSave> GetAutoSaveByUniqueIDAsync(string UniqueId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAutoSaveWCF/Subscribe", ReplyAction="http://tempuri.org/IAutoSaveWCF/SubscribeResponse")]
        bool Subscribe();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAutoSaveWCF/Subscribe", ReplyAction="http://tempuri.org/IAutoSaveWCF/SubscribeResponse")]
        System.Threading.Tasks.Task<bool> SubscribeAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAutoSaveWCF/Unsubscribe", ReplyAction="http://tempuri.org/IAutoSaveWCF/UnsubscribeResponse")]
        bool Unsubscribe();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAutoSaveWCF/Unsubscribe", ReplyAction="http://tempuri.org/IAutoSaveWCF/UnsubscribeResponse")]
        System.Threading.Tasks.Task<bool> UnsubscribeAsync();
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IAutoSaveWCFCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IAutoSaveWCF/OnAutoSave")]
        void OnAutoSave(EncoreClientLibrary.Types.EventTypeEnum eventType, EncoreClientLibrary.Types.AutoSave autoSave);
    }
}
