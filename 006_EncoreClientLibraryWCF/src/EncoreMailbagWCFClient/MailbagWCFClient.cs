namespace EncoreClientLibraryWCF.EncoreMailbagWCFClient {
    using EncoreClientLibrary.Types;

    // WCF Client classes for MailbagWCF service access
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class MailbagWCFClient : System.ServiceModel.DuplexClientBase<IMailbagWCF>, IMailbagWCF {

        public MailbagWCFClient(System.ServiceModel.InstanceContext callbackInstance) :
                base(callbackInstance) {
        }

        public MailbagWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) :
                base(callbackInstance, endpointConfigurationName) {
        }

        public MailbagWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) :
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }

        public MailbagWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }

        public MailbagWCFClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(callbackInstance, binding, remoteAddress) {
        }

        public void SaveMailbag(EncoreClientLibrary.Types.Mailbag mMailbag) {
            base.Channel.SaveMailbag(mMailbag);
        }
        
        public void SaveMailbagOnly(EncoreClientLibrary.Types.Mailbag mMailbag) {
            base.Channel.SaveMailbagOnly(mMailbag);
        }
        
        public void DeleteMailbagOnly(EncoreClientLibrary.Types.Mailbag mMailbag) {
            base.Channel.DeleteMailbagOnly(mMailbag);
        }
        
        public void DeleteMailbag(EncoreClientLibrary.Types.Mailbag mMailbag) {
            base.Channel.DeleteMailbag(mMailbag);
        }
        
        public EncoreClientLibrary.Types.Mailbag GetMailbagByUniqueID(int iIDMailbox, System.Guid gUniqueID) {
            return base.Channel.GetMailbagByUniqueID(iIDMailbox, gUniqueID);
        }
        
        public EncoreClientLibrary.Types.Mailbag[] GetMailbagList(int iIDMailbox) {
            return base.Channel.GetMailbagList(iIDMailbox);
        }
        
        public EncoreClientLibrary.Types.Mailbag[] MatchMailbags(int iIDMailbox, EncoreClientLibrary.Types.MessageParameters mpMessage) {
            return base.Channel.MatchMailbags(iIDMailbox, mpMessage);
        }
        
        public bool Subscribe() {
            return base.Channel.Subscribe();
        }
        
        public bool Unsubscribe() {
            return base.Channel.Unsubscribe();
        }
        
        public void UpdateMessageHeaders(EncoreClientLibrary.Types.MessageUpdate[] messages) {
            base.Channel.UpdateMessageHeaders(messages);
        }
        
        public EncoreClientLibrary.Types.MessageHeaders[] GetMessageHeaders(int iMailboxID) {
            return base.Channel.GetMessageHeaders(iMailboxID);
        }
        
        public EncoreClientLibrary.Types.MessagePreview GetMessagePreview(int iMailboxID, string strIDMessageHeader) {
            return base.Channel.GetMessagePreview(iMailboxID, strIDMessageHeader);
        }
        
        public EncoreClientLibrary.Types.MailboxState GetMailboxState(int iMailboxID) {
            return base.Channel.GetMailboxState(iMailboxID);
        }
        
        public void UpdateMailboxState(int iMailboxID, EncoreClientLibrary.Types.MailboxStateUpdateEnum eMailboxUpdate, int iMinutes) {
            base.Channel.UpdateMailboxState(iMailboxID, eMailboxUpdate, iMinutes);
        }
    }
}
