namespace EncoreClientLibraryWCF.EncoreMailbagWCFClient {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="EncoreMailbagWCFClient.IMailbagWCF", CallbackContract=typeof(IMailbagWCFCallback))]
    public interface IMailbagWCF {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailbagStorageDAO/SaveMailbag", ReplyAction="http://tempuri.org/IMailbagStorageDAO/SaveMailbagResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailbagStorageDAO/SaveMailbagWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SaveMailbag(EncoreClientLibrary.Types.Mailbag mMailbag);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailbagStorageDAO/SaveMailbagOnly", ReplyAction="http://tempuri.org/IMailbagStorageDAO/SaveMailbagOnlyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailbagStorageDAO/SaveMailbagOnlyWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SaveMailbagOnly(EncoreClientLibrary.Types.Mailbag mMailbag);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailbagStorageDAO/DeleteMailbagOnly", ReplyAction="http://tempuri.org/IMailbagStorageDAO/DeleteMailbagOnlyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailbagStorageDAO/DeleteMailbagOnlyWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void DeleteMailbagOnly(EncoreClientLibrary.Types.Mailbag mMailbag);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailbagStorageDAO/DeleteMailbag", ReplyAction="http://tempuri.org/IMailbagStorageDAO/DeleteMailbagResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailbagStorageDAO/DeleteMailbagWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void DeleteMailbag(EncoreClientLibrary.Types.Mailbag mMailbag);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailbagStorageDAO/GetMailbagByUniqueID", ReplyAction="http://tempuri.org/IMailbagStorageDAO/GetMailbagByUniqueIDResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailbagStorageDAO/GetMailbagByUniqueIDWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.Mailbag GetMailbagByUniqueID(int iIDMailbox, System.Guid gUniqueID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailbagStorageDAO/GetMailbagList", ReplyAction="http://tempuri.org/IMailbagStorageDAO/GetMailbagListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailbagStorageDAO/GetMailbagListWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.Mailbag[] GetMailbagList(int iIDMailbox);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailbagStorageDAO/MatchMailbags", ReplyAction="http://tempuri.org/IMailbagStorageDAO/MatchMailbagsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailbagStorageDAO/MatchMailbagsWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.Mailbag[] MatchMailbags(int iIDMailbox, EncoreClientLibrary.Types.MessageParameters mpMessage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailbagWCF/Subscribe", ReplyAction="http://tempuri.org/IMailbagWCF/SubscribeResponse")]
        bool Subscribe();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailbagWCF/Unsubscribe", ReplyAction="http://tempuri.org/IMailbagWCF/UnsubscribeResponse")]
        bool Unsubscribe();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailbagWCF/UpdateMessageHeaders", ReplyAction="http://tempuri.org/IMailbagWCF/UpdateMessageHeadersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailbagWCF/UpdateMessageHeadersWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void UpdateMessageHeaders(EncoreClientLibrary.Types.MessageUpdate[] messages);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailbagWCF/GetMessageHeaders", ReplyAction="http://tempuri.org/IMailbagWCF/GetMessageHeadersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailbagWCF/GetMessageHeadersWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.MessageHeaders[] GetMessageHeaders(int iMailboxID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailbagWCF/GetMessagePreview", ReplyAction="http://tempuri.org/IMailbagWCF/GetMessagePreviewResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailbagWCF/GetMessagePreviewWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.MessagePreview GetMessagePreview(int iMailboxID, string strIDMessageHeader);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailbagWCF/GetMailboxState", ReplyAction="http://tempuri.org/IMailbagWCF/GetMailboxStateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailbagWCF/GetMailboxStateWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.MailboxState GetMailboxState(int iMailboxID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailbagWCF/UpdateMailboxState", ReplyAction="http://tempuri.org/IMailbagWCF/UpdateMailboxStateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailbagWCF/UpdateMailboxStateWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void UpdateMailboxState(int iMailboxID, EncoreClientLibrary.Types.MailboxStateUpdateEnum eMailboxUpdate, int iMinutes);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IMailbagWCFCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IMailbagWCF/OnMessageHeaders")]
        void OnMessageHeaders(int iIDMailbox);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IMailbagWCF/OnMailboxState")]
        void OnMailboxState(EncoreClientLibrary.Types.MailboxState mailboxState);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IMailbagWCF/OnMailbag")]
        void OnMailbag(EncoreClientLibrary.Types.EventTypeEnum eventType, EncoreClientLibrary.Types.Mailbag mMailbag);
    }
}
