namespace EncoreClientLibraryWCF.EncoreHistoryWCFClient {
    using System;
    using EncoreClientLibrary.Types;
    
    // WCF Client classes for HistoryWCF service access
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class HistoryWCFClient : System.ServiceModel.DuplexClientBase<IHistoryWCF>, IHistoryWCF {

        public HistoryWCFClient(System.ServiceModel.InstanceContext callbackInstance) :
                base(callbackInstance) {
        }

        public HistoryWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) :
                base(callbackInstance, endpointConfigurationName) {
        }

        public HistoryWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) :
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }

        public HistoryWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }

        public HistoryWCFClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(callbackInstance, binding, remoteAddress) {
        }

        public void AddClientMessage(EncoreClientLibrary.Types.ClientMessage clientMessage) {
            base.Channel.AddClientMessage(clientMessage);
        }
        
        public System.Threading.Tasks.Task AddClientMessageAsync(EncoreClientLibrary.Types.ClientMessage clientMessage) {
            return base.Channel.AddClientMessageAsync(clientMessage);
        }
        
        public long GetRemainingQuota(int idUserData, EncoreClientLibrary.Types.QuotaLimitType quotaLimit, EncoreClientLibrary.Types.QuotaPeriodType quotaPeriod, int limit) {
            return base.Channel.GetRemainingQuota(idUserData, quotaLimit, quotaPeriod, limit);
        }
        
        public System.Threading.Tasks.Task<long> GetRemainingQuotaAsync(int idUserData, EncoreClientLibrary.Types.QuotaLimitType quotaLimit, EncoreClientLibrary.Types.QuotaPeriodType quotaPeriod, int limit) {
            return base.Channel.GetRemainingQuotaAsync(idUserData, quotaLimit, quotaPeriod, limit);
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
