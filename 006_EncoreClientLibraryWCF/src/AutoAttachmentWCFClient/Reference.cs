namespace EncoreClientLibraryWCF.AutoAttachmentWCFClient {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="AutoAttachmentWCFClient.IAutoAttachmentWCF", CallbackContract=typeof(IAutoAttachmentWCFCallback))]
    public interface IAutoAttachmentWCF {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAutoAttachmentOperations/SaveAutoAttachment", ReplyAction="http://tempuri.org/IAutoAttachmentOperations/SaveAutoAttachmentResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IAutoAttachmentOperations/SaveAutoAttachmentWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SaveAutoAttachment(EncoreClientLibrary.Types.AutoAttachment autoAttachment);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAutoAttachmentOperations/SaveAutoAttachment", ReplyAction="http://tempuri.org/IAutoAttachmentOperations/SaveAutoAttachmentResponse")]
        System.Threading.Tasks.Task SaveAutoAttachmentAsync(EncoreClientLibrary.Types.AutoAttachment autoAttachment);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAutoAttachmentOperations/DeleteAutoAttachment", ReplyAction="http://tempuri.org/IAutoAttachmentOperations/DeleteAutoAttachmentResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IAutoAttachmentOperations/DeleteAutoAttachmentWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void DeleteAutoAttachment(EncoreClientLibrary.Types.AutoAttachment autoAttachment);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAutoAttachmentOperations/DeleteAutoAttachment", ReplyAction="http://tempuri.org/IAutoAttachmentOperations/DeleteAutoAttachmentResponse")]
        System.Threading.Tasks.Task DeleteAutoAttachmentAsync(EncoreClientLibrary.Types.AutoAttachment autoAttachment);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAutoAttachmentOperations/GetAutoAttachmentList", ReplyAction="http://tempuri.org/IAutoAttachmentOperations/GetAutoAttachmentListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IAutoAttachmentOperations/GetAutoAttachmentListWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.AutoAttachment[] GetAutoAttachmentList(bool EnabledOnly);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAutoAttachmentOperations/GetAutoAttachmentList", ReplyAction="http://tempuri.org/IAutoAttachmentOperations/GetAutoAttachmentListResponse")]
        System.Threading.Tasks.Task<EncoreClientLibrary.Types.AutoAttachment[]> GetAutoAttachmentListAsync(bool EnabledOnly);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAutoAttachmentOperations/GetAutoAttachment", ReplyAction="http://tempuri.org/IAutoAttachmentOperations/GetAutoAttachmentResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IAutoAttachmentOperations/GetAutoAttachmentWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.AutoAttachment GetAutoAttachment(string Folder);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAutoAttachmentOperations/GetAutoAttachment", ReplyAction="http://tempuri.org/IAutoAttachmentOperations/GetAutoAttachmentResponse")]
        System.Threading.Tasks.Task<EncoreClientLibrary.Types.AutoAttachment> GetAutoAttachmentAsync(string Folder);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAutoAttachmentOperations/DoesAutoAttachmentFolderExist", ReplyAction="http://tempuri.org/IAutoAttachmentOperations/DoesAutoAttachmentFolderExistResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IAutoAttachmentOperations/DoesAutoAttachmentFolderExistWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool DoesAutoAttachmentFolderExist(string Folder);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAutoAttachmentOperations/DoesAutoAttachmentFolderExist", ReplyAction="http://tempuri.org/IAutoAttachmentOperations/DoesAutoAttachmentFolderExistResponse")]
        System.Threading.Tasks.Task<bool> DoesAutoAttachmentFolderExistAsync(string Folder);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAutoAttachmentWCF/Subscribe", ReplyAction="http://tempuri.org/IAutoAttachmentWCF/SubscribeResponse")]
        bool Subscribe();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAutoAttachmentWCF/Subscribe", ReplyAction="http://tempuri.org/IAutoAttachmentWCF/SubscribeResponse")]
        System.Threading.Tasks.Task<bool> SubscribeAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAutoAttachmentWCF/Unsubscribe", ReplyAction="http://tempuri.org/IAutoAttachmentWCF/UnsubscribeResponse")]
        bool Unsubscribe();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAutoAttachmentWCF/Unsubscribe", ReplyAction="http://tempuri.org/IAutoAttachmentWCF/UnsubscribeResponse")]
        System.Threading.Tasks.Task<bool> UnsubscribeAsync();
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IAutoAttachmentWCFCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IAutoAttachmentWCF/OnAutoAttachment")]
        void OnAutoAttachment(EncoreClientLibrary.Types.EventTypeEnum eventType, EncoreClientLibrary.Types.AutoAttachment autoAttachment);
    }
}
