namespace EncoreClientLibraryWCF.AutoAttachmentWCFClient {
    using EncoreClientLibrary.Types;
    
    // WCF Client classes for AutoAttachmentWCF service access
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class AutoAttachmentWCFClient : System.ServiceModel.DuplexClientBase<IAutoAttachmentWCF>, IAutoAttachmentWCF {

        public AutoAttachmentWCFClient(System.ServiceModel.InstanceContext callbackInstance) :
                base(callbackInstance) {
        }

        public AutoAttachmentWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) :
                base(callbackInstance, endpointConfigurationName) {
        }

        public AutoAttachmentWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) :
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }

        public AutoAttachmentWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }

        public AutoAttachmentWCFClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(callbackInstance, binding, remoteAddress) {
        }

        public void SaveAutoAttachment(EncoreClientLibrary.Types.AutoAttachment autoAttachment) {
            base.Channel.SaveAutoAttachment(autoAttachment);
        }
        
        public System.Threading.Tasks.Task SaveAutoAttachmentAsync(EncoreClientLibrary.Types.AutoAttachment autoAttachment) {
            return base.Channel.SaveAutoAttachmentAsync(autoAttachment);
        }
        
        public void DeleteAutoAttachment(EncoreClientLibrary.Types.AutoAttachment autoAttachment) {
            base.Channel.DeleteAutoAttachment(autoAttachment);
        }
        
        public System.Threading.Tasks.Task DeleteAutoAttachmentAsync(EncoreClientLibrary.Types.AutoAttachment autoAttachment) {
            return base.Channel.DeleteAutoAttachmentAsync(autoAttachment);
        }
        
        public EncoreClientLibrary.Types.AutoAttachment[] GetAutoAttachmentList(bool EnabledOnly) {
            return base.Channel.GetAutoAttachmentList(EnabledOnly);
        }
        
        public System.Threading.Tasks.Task<EncoreClientLibrary.Types.AutoAttachment[]> GetAutoAttachmentListAsync(bool EnabledOnly) {
            return base.Channel.GetAutoAttachmentListAsync(EnabledOnly);
        }
        
        public EncoreClientLibrary.Types.AutoAttachment GetAutoAttachment(string Folder) {
            return base.Channel.GetAutoAttachment(Folder);
        }
        
        public System.Threading.Tasks.Task<EncoreClientLibrary.Types.AutoAttachment> GetAutoAttachmentAsync(string Folder) {
            return base.Channel.GetAutoAttachmentAsync(Folder);
        }
        
        public bool DoesAutoAttachmentFolderExist(string Folder) {
            return base.Channel.DoesAutoAttachmentFolderExist(Folder);
        }
        
        public System.Threading.Tasks.Task<bool> DoesAutoAttachmentFolderExistAsync(string Folder) {
            return base.Channel.DoesAutoAttachmentFolderExistAsync(Folder);
        }
        
        public bool Subscribe() {
            return base.Channel.Subscribe();
        }
        
        public System.Threading.Tasks.Task<bool> SubscribeAsync() {
            return base.Channel.SubscribeAsync();
        }
        
        public bool Unsubscribe() {
            return base.Channel.Unsubscribe();
        }
        
        public System.Threading.Tasks.Task<bool> UnsubscribeAsync() {
            return base.Channel.UnsubscribeAsync();
        }
    }
}
