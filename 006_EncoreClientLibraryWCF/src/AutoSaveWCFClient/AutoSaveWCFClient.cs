namespace EncoreClientLibraryWCF.AutoSaveWCFClient {
    using EncoreClientLibrary.Types;
    
    // WCF Client classes for AutoSaveWCF service access
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class AutoSaveWCFClient : System.ServiceModel.DuplexClientBase<IAutoSaveWCF>, IAutoSaveWCF {

        public AutoSaveWCFClient(System.ServiceModel.InstanceContext callbackInstance) :
                base(callbackInstance) {
        }

        public AutoSaveWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) :
                base(callbackInstance, endpointConfigurationName) {
        }

        public AutoSaveWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) :
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }

        public AutoSaveWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }

        public AutoSaveWCFClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(callbackInstance, binding, remoteAddress) {
        }

        public void SaveAutoSave(EncoreClientLibrary.Types.AutoSave autoSave) {
            base.Channel.SaveAutoSave(autoSave);
        }
        
        public System.Threading.Tasks.Task SaveAutoSaveAsync(EncoreClientLibrary.Types.AutoSave autoSave) {
            return base.Channel.SaveAutoSaveAsync(autoSave);
        }
        
        public void DeleteAutoSave(EncoreClientLibrary.Types.AutoSave autoSave) {
            base.Channel.DeleteAutoSave(autoSave);
        }
        
        public System.Threading.Tasks.Task DeleteAutoSaveAsync(EncoreClientLibrary.Types.AutoSave autoSave) {
            return base.Channel.DeleteAutoSaveAsync(autoSave);
        }
        
        public EncoreClientLibrary.Types.AutoSave[] GetAutoSaveList(bool EnabledOnly) {
            return base.Channel.GetAutoSaveList(EnabledOnly);
        }
        
        public System.Threading.Tasks.Task<EncoreClientLibrary.Types.AutoSave[]> GetAutoSaveListAsync(bool EnabledOnly) {
            return base.Channel.GetAutoSaveListAsync(EnabledOnly);
        }
        
        public EncoreClientLibrary.Types.AutoSave GetAutoSaveByUniqueID(string UniqueId) {
            return base.Channel.GetAutoSaveByUniqueID(UniqueId);
        }
        
        public System.Threading.Tasks.Task<EncoreClientLibrary.Types.AutoSave> GetAutoSaveByUniqueIDAsync(string UniqueId) {
            return base.Channel.GetAutoSaveByUniqueIDAsync(UniqueId);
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
