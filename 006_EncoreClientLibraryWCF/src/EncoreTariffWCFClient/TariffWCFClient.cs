namespace EncoreClientLibraryWCF.EncoreTariffWCFClient {
    using EncoreClientLibrary.Types;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class TariffWCFClient : System.ServiceModel.DuplexClientBase<ITariffWCF>, ITariffWCF {
        public TariffWCFClient(System.ServiceModel.InstanceContext callbackInstance) : 
                base(callbackInstance) {
        }
        
        public TariffWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
                base(callbackInstance, endpointConfigurationName) {
        }
        
        public TariffWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public TariffWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public TariffWCFClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress) {
        }
        
        public int SaveTariff(Tariff tTariff) {
            return base.Channel.SaveTariff(tTariff);
        }
        
        public int SaveTariffOnly(Tariff tTariff) {
            return base.Channel.SaveTariffOnly(tTariff);
        }
        
        public void DeleteTariff(int idTariff) {
            base.Channel.DeleteTariff(idTariff);
        }
        
        public void DeleteTariffOnly(int idTariff) {
            base.Channel.DeleteTariffOnly(idTariff);
        }
        
        public Tariff GetTariffByUniqueID(string uniqueID) {
            return base.Channel.GetTariffByUniqueID(uniqueID);
        }
        
        public Tariff[] GetTariffList(int iIDMailbox) {
            return base.Channel.GetTariffList(iIDMailbox);
        }
        
        public bool Subscribe() {
            return base.Channel.Subscribe();
        }
        
        public bool Unsubscribe() {
            return base.Channel.Unsubscribe();
        }
    }
}
