namespace EncoreClientLibraryWCF.EncoreMailDeliveryFolderWCFClient {
    using EncoreClientLibrary.Types;

    // WCF Client classes for MailDeliveryFolderWCF service access
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class MailDeliveryFolderWCFClient : System.ServiceModel.DuplexClientBase<IMailDeliveryFolderWCF>, IMailDeliveryFolderWCF {

        public MailDeliveryFolderWCFClient(System.ServiceModel.InstanceContext callbackInstance) :
                base(callbackInstance) {
        }

        public MailDeliveryFolderWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) :
                base(callbackInstance, endpointConfigurationName) {
        }

        public MailDeliveryFolderWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) :
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }

        public MailDeliveryFolderWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }

        public MailDeliveryFolderWCFClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(callbackInstance, binding, remoteAddress) {
        }

        public bool Subscribe() {
            return base.Channel.Subscribe();
        }

        public bool Unsubscribe() {
            return base.Channel.Unsubscribe();
        }

        public EncoreClientLibrary.Types.MailDeliveryFolder[] GetUserFolders(int IDUserData) {
            return base.Channel.GetUserFolders(IDUserData);
        }

        public EncoreClientLibrary.Types.MailDeliveryFolder[] GetNamedUserFolders(int IDNamedUser) {
            return base.Channel.GetNamedUserFolders(IDNamedUser);
        }
        
        public EncoreClientLibrary.Types.MailDeliveryFolder GetUserFolderByID(int IDFolder) {
            return base.Channel.GetUserFolderByID(IDFolder);
        }
        
        public void CreateUserFolder(EncoreClientLibrary.Types.MailDeliveryFolder mailDeliveryFolder) {
            base.Channel.CreateUserFolder(mailDeliveryFolder);
        }
        
        public void DeleteUserFolder(EncoreClientLibrary.Types.MailDeliveryFolder mailDeliveryFolder) {
            base.Channel.DeleteUserFolder(mailDeliveryFolder);
        }
        
        public void UpdateUserFolder(EncoreClientLibrary.Types.MailDeliveryFolder mailDeliveryFolder) {
            base.Channel.UpdateUserFolder(mailDeliveryFolder);
        }
        
        public EncoreClientLibrary.Types.MailDeliverySharedFolder[] GetSharedFolders() {
            return base.Channel.GetSharedFolders();
        }
        
        public void CreateSharedFolder(EncoreClientLibrary.Types.MailDeliverySharedFolder mailDeliverySharedFolder) {
            base.Channel.CreateSharedFolder(mailDeliverySharedFolder);
        }
        
        public void DeleteSharedFolder(EncoreClientLibrary.Types.MailDeliverySharedFolder mailDeliverySharedFolder) {
            base.Channel.DeleteSharedFolder(mailDeliverySharedFolder);
        }
        
        public void UpdateSharedFolder(EncoreClientLibrary.Types.MailDeliverySharedFolder mailDeliverySharedFolder) {
            base.Channel.UpdateSharedFolder(mailDeliverySharedFolder);
        }
        
        public void DeleteAllFolders(int idUser) {
            base.Channel.DeleteAllFolders(idUser);
        }
        
        public void DeleteAllNamedUserFolders(int idNamedUser) {
            base.Channel.DeleteAllNamedUserFolders(idNamedUser);
        }
        
        public EncoreClientLibrary.Types.SubscribedImapFolder[] GetSubscribedImapFolders(int idUser) {
            return base.Channel.GetSubscribedImapFolders(idUser);
        }
        
        public EncoreClientLibrary.Types.SubscribedImapFolder[] GetNamedUserSubscribedImapFolders(int idNamedUser) {
            return base.Channel.GetNamedUserSubscribedImapFolders(idNamedUser);
        }
        
        public void AddImapFolderSubscription(int idUser, string subscribedFolderName, int idNamedUser) {
            base.Channel.AddImapFolderSubscription(idUser, subscribedFolderName, idNamedUser);
        }
        
        public void RemoveImapFolderSubscription(EncoreClientLibrary.Types.SubscribedImapFolder imapFolderToUnsuscribe) {
            base.Channel.RemoveImapFolderSubscription(imapFolderToUnsuscribe);
        }
        
        public void UpdateImapFolderSubscription(EncoreClientLibrary.Types.SubscribedImapFolder oldSubscribedFolder, string newSubscribedFolderName) {
            base.Channel.UpdateImapFolderSubscription(oldSubscribedFolder, newSubscribedFolderName);
        }
        
        public bool StartMailboxRepositoryScan() {
            return base.Channel.StartMailboxRepositoryScan();
        }
        
        public bool MailboxRepositoryScanComplete() {
            return base.Channel.MailboxRepositoryScanComplete();
        }
        
        public EncoreClientLibrary.Types.MailboxRepositoryScanStatesEnum GetMailboxRepositoryScanState() {
            return base.Channel.GetMailboxRepositoryScanState();
        }
        
        public void SetMailboxRepositoryScanState(EncoreClientLibrary.Types.MailboxRepositoryScanStatesEnum scanstate) {
            base.Channel.SetMailboxRepositoryScanState(scanstate);
        }
    }
}
