namespace EncoreClientLibraryWCF.ClientAlertsWCFClient {
    using EncoreClientLibrary.Types;
    
    // WCF Client classes for ClientAlertsWCF service access
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ClientAlertsWCFClient : System.ServiceModel.DuplexClientBase<IClientAlertsWCF>, IClientAlertsWCF {

        public ClientAlertsWCFClient(System.ServiceModel.InstanceContext callbackInstance) :
                base(callbackInstance) {
        }

        public ClientAlertsWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) :
                base(callbackInstance, endpointConfigurationName) {
        }

        public ClientAlertsWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) :
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }

        public ClientAlertsWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }

        public ClientAlertsWCFClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(callbackInstance, binding, remoteAddress) {
        }

        public void SaveClientAlert(EncoreClientLibrary.Types.ClientAlert clientAlert) {
            base.Channel.SaveClientAlert(clientAlert);
        }
        
        public void DeleteClientAlert(EncoreClientLibrary.Types.ClientAlert clientAlert) {
            base.Channel.DeleteClientAlert(clientAlert);
        }
        
        public void SaveClientAlertNoExport(EncoreClientLibrary.Types.ClientAlert clientAlert) {
            base.Channel.SaveClientAlertNoExport(clientAlert);
        }
        
        public void DeleteClientAlertNoExport(EncoreClientLibrary.Types.ClientAlert clientAlert) {
            base.Channel.DeleteClientAlertNoExport(clientAlert);
        }
        
        public EncoreClientLibrary.Types.ClientAlert[] GetClientAlerts() {
            return base.Channel.GetClientAlerts();
        }
        
        public EncoreClientLibrary.Types.ClientAlert GetClientAlert(string strUniqueID) {
            return base.Channel.GetClientAlert(strUniqueID);
        }
        
        public bool Subscribe() {
            return base.Channel.Subscribe();
        }
        
        public bool Unsubscribe() {
            return base.Channel.Unsubscribe();
        }
    }
}
