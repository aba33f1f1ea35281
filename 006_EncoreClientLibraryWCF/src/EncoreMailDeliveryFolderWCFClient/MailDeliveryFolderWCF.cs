namespace EncoreClientLibraryWCF.EncoreMailDeliveryFolderWCFClient {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="EncoreMailDeliveryFolderWCFClient.IMailDeliveryFolderWCF", CallbackContract=typeof(IMailDeliveryFolderWCFCallback))]
    public interface IMailDeliveryFolderWCF {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailDeliveryFolderWCF/Subscribe", ReplyAction="http://tempuri.org/IMailDeliveryFolderWCF/SubscribeResponse")]
        bool Subscribe();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailDeliveryFolderWCF/Unsubscribe", ReplyAction="http://tempuri.org/IMailDeliveryFolderWCF/UnsubscribeResponse")]
        bool Unsubscribe();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailDeliveryFolderWCF/GetUserFolders", ReplyAction="http://tempuri.org/IMailDeliveryFolderWCF/GetUserFoldersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailDeliveryFolderWCF/GetUserFoldersWCFExceptionMsgFault",
            Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.MailDeliveryFolder[] GetUserFolders(int IDUserData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailDeliveryFolderWCF/GetNamedUserFolders", ReplyAction="http://tempuri.org/IMailDeliveryFolderWCF/GetNamedUserFoldersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailDeliveryFolderWCF/GetNamedUserFoldersWCFExceptionMsgFault",
            Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.MailDeliveryFolder[] GetNamedUserFolders(int IDNamedUser);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailDeliveryFolderWCF/GetUserFolderByID", ReplyAction="http://tempuri.org/IMailDeliveryFolderWCF/GetUserFolderByIDResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailDeliveryFolderWCF/GetUserFolderByIDWCFExceptionMsgFault",
            Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.MailDeliveryFolder GetUserFolderByID(int IDFolder);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailDeliveryFolderWCF/CreateUserFolder", ReplyAction="http://tempuri.org/IMailDeliveryFolderWCF/CreateUserFolderResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailDeliveryFolderWCF/CreateUserFolderWCFExceptionMsgFault",
            Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void CreateUserFolder(EncoreClientLibrary.Types.MailDeliveryFolder mailDeliveryFolder);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailDeliveryFolderWCF/DeleteUserFolder", ReplyAction="http://tempuri.org/IMailDeliveryFolderWCF/DeleteUserFolderResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailDeliveryFolderWCF/DeleteUserFolderWCFExceptionMsgFault",
            Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void DeleteUserFolder(EncoreClientLibrary.Types.MailDeliveryFolder mailDeliveryFolder);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailDeliveryFolderWCF/UpdateUserFolder", ReplyAction="http://tempuri.org/IMailDeliveryFolderWCF/UpdateUserFolderResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailDeliveryFolderWCF/UpdateUserFolderWCFExceptionMsgFault",
            Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void UpdateUserFolder(EncoreClientLibrary.Types.MailDeliveryFolder mailDeliveryFolder);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailDeliveryFolderWCF/GetSharedFolders", ReplyAction="http://tempuri.org/IMailDeliveryFolderWCF/GetSharedFoldersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailDeliveryFolderWCF/GetSharedFoldersWCFExceptionMsgFault",
            Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.MailDeliverySharedFolder[] GetSharedFolders();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailDeliveryFolderWCF/CreateSharedFolder", ReplyAction="http://tempuri.org/IMailDeliveryFolderWCF/CreateSharedFolderResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailDeliveryFolderWCF/CreateSharedFolderWCFExceptionMsgFault",
            Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void CreateSharedFolder(EncoreClientLibrary.Types.MailDeliverySharedFolder mailDeliverySharedFolder);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailDeliveryFolderWCF/DeleteSharedFolder", ReplyAction="http://tempuri.org/IMailDeliveryFolderWCF/DeleteSharedFolderResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailDeliveryFolderWCF/DeleteSharedFolderWCFExceptionMsgFault",
            Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void DeleteSharedFolder(EncoreClientLibrary.Types.MailDeliverySharedFolder mailDeliverySharedFolder);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailDeliveryFolderWCF/UpdateSharedFolder", ReplyAction="http://tempuri.org/IMailDeliveryFolderWCF/UpdateSharedFolderResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailDeliveryFolderWCF/UpdateSharedFolderWCFExceptionMsgFault",
            Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void UpdateSharedFolder(EncoreClientLibrary.Types.MailDeliverySharedFolder mailDeliverySharedFolder);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailDeliveryFolderWCF/DeleteAllFolders", ReplyAction="http://tempuri.org/IMailDeliveryFolderWCF/DeleteAllFoldersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailDeliveryFolderWCF/DeleteAllFoldersWCFExceptionMsgFault",
            Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void DeleteAllFolders(int idUser);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailDeliveryFolderWCF/DeleteAllNamedUserFolders", ReplyAction="http://tempuri.org/IMailDeliveryFolderWCF/DeleteAllNamedUserFoldersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailDeliveryFolderWCF/DeleteAllNamedUserFoldersWCFExceptio"+
            "nMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void DeleteAllNamedUserFolders(int idNamedUser);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailDeliveryFolderWCF/GetSubscribedImapFolders", ReplyAction="http://tempuri.org/IMailDeliveryFolderWCF/GetSubscribedImapFoldersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailDeliveryFolderWCF/GetSubscribedImapFoldersWCFExceptionMsgFa"+
            "ult", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.SubscribedImapFolder[] GetSubscribedImapFolders(int idUser);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailDeliveryFolderWCF/GetNamedUserSubscribedImapFolders", ReplyAction="http://tempuri.org/IMailDeliveryFolderWCF/GetNamedUserSubscribedImapFoldersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailDeliveryFolderWCF/GetNamedUserSubscribedImapFoldersWCF"+
            "ExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.SubscribedImapFolder[] GetNamedUserSubscribedImapFolders(int idNamedUser);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailDeliveryFolderWCF/AddImapFolderSubscription", ReplyAction="http://tempuri.org/IMailDeliveryFolderWCF/AddImapFolderSubscriptionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailDeliveryFolderWCF/AddImapFolderSubscriptionWCFExceptio"+
            "nMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void AddImapFolderSubscription(int idUser, string subscribedFolderName, int idNamedUser);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailDeliveryFolderWCF/RemoveImapFolderSubscription", ReplyAction="http://tempuri.org/IMailDeliveryFolderWCF/RemoveImapFolderSubscriptionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailDeliveryFolderWCF/RemoveImapFolderSubscriptionWCFE"+
            "xceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void RemoveImapFolderSubscription(EncoreClientLibrary.Types.SubscribedImapFolder imapFolderToUnsuscribe);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailDeliveryFolderWCF/UpdateImapFolderSubscription", ReplyAction="http://tempuri.org/IMailDeliveryFolderWCF/UpdateImapFolderSubscriptionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailDeliveryFolderWCF/UpdateImapFolderSubscriptionWCFE"+
            "xceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void UpdateImapFolderSubscription(EncoreClientLibrary.Types.SubscribedImapFolder oldSubscribedFolder, string newSubscribedFolderName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailDeliveryFolderWCF/StartMailboxRepositoryScan", ReplyAction="http://tempuri.org/IMailDeliveryFolderWCF/StartMailboxRepositoryScanResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailDeliveryFolderWCF/StartMailboxRepositoryScanWCFExcep"+
            "tionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool StartMailboxRepositoryScan();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailDeliveryFolderWCF/MailboxRepositoryScanComplete", ReplyAction="http://tempuri.org/IMailDeliveryFolderWCF/MailboxRepositoryScanCompleteResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailDeliveryFolderWCF/MailboxRepositoryScanCompleteWCFEx"+
            "ceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool MailboxRepositoryScanComplete();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailDeliveryFolderWCF/GetMailboxRepositoryScanState", ReplyAction="http://tempuri.org/IMailDeliveryFolderWCF/GetMailboxRepositoryScanStateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailDeliveryFolderWCF/GetMailboxRepositoryScanStateWCFE"+
            "xceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.MailboxRepositoryScanStatesEnum GetMailboxRepositoryScanState();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMailDeliveryFolderWCF/SetMailboxRepositoryScanState", ReplyAction="http://tempuri.org/IMailDeliveryFolderWCF/SetMailboxRepositoryScanStateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IMailDeliveryFolderWCF/SetMailboxRepositoryScanStateWCFEx"+
            "ceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetMailboxRepositoryScanState(EncoreClientLibrary.Types.MailboxRepositoryScanStatesEnum scanstate);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IMailDeliveryFolderWCFCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IMailDeliveryFolderWCF/OnSharedFolder")]
        void OnSharedFolder(EncoreClientLibrary.Types.EventTypeEnum eventType, EncoreClientLibrary.Types.MailDeliverySharedFolder sharedFolder);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IMailDeliveryFolderWCF/OnMailboxRepositoryScan")]
        void OnMailboxRepositoryScan(EncoreClientLibrary.Types.MailboxRepositoryScanStatesEnum scanState);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IMailDeliveryFolderWCF/OnMailboxRepositoryScanComplete")]
        void OnMailboxRepositoryScanComplete();
    }
}
