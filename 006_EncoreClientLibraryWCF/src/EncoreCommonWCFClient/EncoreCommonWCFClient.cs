namespace EncoreClientLibraryWCF.EncoreCommonWCFClient {
    using System.Collections.Generic;
    using EncoreClientLibrary.Types;
    using EncoreUtils;

    // WCF Client classes for EncoreCommonWCF service access
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class EncoreCommonWCFClient : System.ServiceModel.DuplexClientBase<IEncoreCommonWCF>, IEncoreCommonWCF {
        
        public EncoreCommonWCFClient(System.ServiceModel.InstanceContext callbackInstance) : 
                base(callbackInstance) {
        }
        
        public EncoreCommonWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
                base(callbackInstance, endpointConfigurationName) {
        }
        
        public EncoreCommonWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public EncoreCommonWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public EncoreCommonWCFClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress) {
        }
        
        public void GenerateSupportMessage(EncoreClientLibrary.Types.EncoreSupportMessage encoreSupportMessage) {
            base.Channel.GenerateSupportMessage(encoreSupportMessage);
        }
        
        public void SetLocalAgentSettings(Dictionary<string, string> scAgentSettings) {
            base.Channel.SetLocalAgentSettings(scAgentSettings);
        }
        
        public Dictionary<string, string> GetLocalAgentSettings() {
            return base.Channel.GetLocalAgentSettings();
        }
        
        public void SetSharedAgentSettings(Dictionary<string, string> scAgentSettings) {
            base.Channel.SetSharedAgentSettings(scAgentSettings);
        }
        
        public Dictionary<string, string> GetSharedAgentSettings() {
            return base.Channel.GetSharedAgentSettings();
        }
        
        public bool Subscribe() {
            return base.Channel.Subscribe();
        }
        
        public bool Unsubscribe() {
            return base.Channel.Unsubscribe();
        }
        
        public Dictionary<string, OperatingState> GetOperatingStatus() {
            return base.Channel.GetOperatingStatus();
        }
        
        public System.Version GetVersionInfo() {
            return base.Channel.GetVersionInfo();
        }
        
        public string GetMachineName() {
            return base.Channel.GetMachineName();
        }
        
        public string[] GetLocalIPAddresses() {
            return base.Channel.GetLocalIPAddresses();
        }
    }
}
