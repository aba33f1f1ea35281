namespace EncoreClientLibraryWCF.GpsDataWCFClient {
    using EncoreClientLibrary.Types;
    using System.ServiceModel;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class GpsDataWCFClient : System.ServiceModel.DuplexClientBase<IGpsDataWCF>, IGpsDataWCF {
        
        public GpsDataWCFClient(System.ServiceModel.InstanceContext callbackInstance) : 
                base(callbackInstance) {
        }
        
        public GpsDataWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
                base(callbackInstance, endpointConfigurationName) {
        }
        
        public GpsDataWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public GpsDataWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public GpsDataWCFClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress) {
        }
        
        public int SaveGpsEntry(GPSEntryClient tGpsEntry) {
            return base.Channel.SaveGpsEntry(tGpsEntry);
        }
        
        public void DeleteGpsEntry(int idGpsEntry) {
            base.Channel.DeleteGpsEntry(idGpsEntry);
        }
        
        public void DeleteOldGpsEntries(System.DateTime toTimeDate) {
            base.Channel.DeleteOldGpsEntries(toTimeDate);
        }
        
        public GPSEntryClient GetGpsEntryByID(int idGpsEntry) {
            return base.Channel.GetGpsEntryByID(idGpsEntry);
        }
        
        public GPSEntryClient[] GetGpsEntryList() {
            return base.Channel.GetGpsEntryList();
        }
        
        public GPSEntryClient[] GetGpsEntryListoSendToServer() {
            return base.Channel.GetGpsEntryListoSendToServer();
        }
        
        public GPSEntryClient[] GetGpsEntryByDate(System.DateTime fromTimeDate, System.DateTime toTimeDate) {
            return base.Channel.GetGpsEntryByDate(fromTimeDate, toTimeDate);
        }
        
        public GPSEntryClient GetLastEntry() {
            return base.Channel.GetLastEntry();
        }
        
        public bool Subscribe() {
            return base.Channel.Subscribe();
        }
        
        public bool Unsubscribe() {
            return base.Channel.Unsubscribe();
        }
    }
}
