namespace EncoreClientLibraryWCF.EncoreCommsWCFClient {
    using EncoreClientLibrary.Settings;
    using EncoreClientLibrary.Types;
    
    // WCF Client classes for CommsWCF service access
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class CommsWCFClient : System.ServiceModel.DuplexClientBase<ICommsWCF>, ICommsWCF {

        public CommsWCFClient(System.ServiceModel.InstanceContext callbackInstance) :
                base(callbackInstance) {
        }

        public CommsWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) :
                base(callbackInstance, endpointConfigurationName) {
        }

        public CommsWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) :
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }

        public CommsWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }

        public CommsWCFClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(callbackInstance, binding, remoteAddress) {
        }

        public bool Subscribe() {
            return base.Channel.Subscribe();
        }
        
        public bool Unsubscribe() {
            return base.Channel.Unsubscribe();
        }
        
        public bool SaveConnection(EncoreClientLibrary.Settings.BaseSettings bsConnection) {
            return base.Channel.SaveConnection(bsConnection);
        }
        
        public bool SaveConnectionOnly(EncoreClientLibrary.Settings.BaseSettings bsConnection) {
            return base.Channel.SaveConnectionOnly(bsConnection);
        }
        
        public bool DeleteConnection(string strConnection) {
            return base.Channel.DeleteConnection(strConnection);
        }
        
        public bool DeleteConnectionOnly(string strConnection) {
            return base.Channel.DeleteConnectionOnly(strConnection);
        }
        
        public EncoreClientLibrary.Settings.BaseSettings[] GetConnectionsList() {
            return base.Channel.GetConnectionsList();
        }
        
        public EncoreClientLibrary.Settings.BaseSettings GetConnection(string strConnection) {
            return base.Channel.GetConnection(strConnection);
        }
        
        public bool SaveSchedule(EncoreClientLibrary.Settings.ScheduleSettings schedule) {
            return base.Channel.SaveSchedule(schedule);
        }
        
        public bool SaveScheduleOnly(EncoreClientLibrary.Settings.ScheduleSettings schedule) {
            return base.Channel.SaveScheduleOnly(schedule);
        }
        
        public bool DeleteSchedule(string strSchedule) {
            return base.Channel.DeleteSchedule(strSchedule);
        }
        
        public bool DeleteScheduleOnly(string strSchedule) {
            return base.Channel.DeleteScheduleOnly(strSchedule);
        }
        
        public EncoreClientLibrary.Settings.ScheduleSettings[] GetSchedulesList() {
            return base.Channel.GetSchedulesList();
        }
        
        public EncoreClientLibrary.Settings.ScheduleTimesSettings GetScheduleTimes(string strSchedule) {
            return base.Channel.GetScheduleTimes(strSchedule);
        }
        
        public EncoreClientLibrary.Settings.ScheduleSettings GetScheduleByName(string schedule) {
            return base.Channel.GetScheduleByName(schedule);
        }
        
        public bool SaveTerminal(EncoreClientLibrary.Settings.BaseSettings bsTerminal) {
            return base.Channel.SaveTerminal(bsTerminal);
        }
        
        public bool SaveTerminalOnly(EncoreClientLibrary.Settings.BaseSettings bsTerminal) {
            return base.Channel.SaveTerminalOnly(bsTerminal);
        }
        
        public bool DeleteTerminal(string strTerminal) {
            return base.Channel.DeleteTerminal(strTerminal);
        }
        
        public bool DeleteTerminalOnly(string strTerminal) {
            return base.Channel.DeleteTerminalOnly(strTerminal);
        }
        
        public EncoreClientLibrary.Settings.BaseSettings[] GetTerminalList(bool bExpandAliases) {
            return base.Channel.GetTerminalList(bExpandAliases);
        }
        
        public EncoreClientLibrary.Types.SessionProgress GetProgress(int iEndPointID) {
            return base.Channel.GetProgress(iEndPointID);
        }
        
        public EncoreClientLibrary.Types.SessionState GetSessionState(int iEndPointID) {
            return base.Channel.GetSessionState(iEndPointID);
        }
        
        public void UpdateDynamicHeaders(EncoreClientLibrary.Types.DynamicUpdate[] dynamicUpdateList) {
            base.Channel.UpdateDynamicHeaders(dynamicUpdateList);
        }
        
        public EncoreClientLibrary.Types.DynamicHeaders[] GetDynamicHeaders(int iEndPointID) {
            return base.Channel.GetDynamicHeaders(iEndPointID);
        }
        
        public bool StartSession(EncoreClientLibrary.Settings.BaseSettings bsConnection, string strToken) {
            return base.Channel.StartSession(bsConnection, strToken);
        }
        
        public bool StopSession(int iEndPointID, string strAccount) {
            return base.Channel.StopSession(iEndPointID, strAccount);
        }
        
        public string GetToken() {
            return base.Channel.GetToken();
        }
          
        public string[] GetModemList() {
            return base.Channel.GetModemList();
        }
        
        public bool SaveGPSSettings(EncoreClientLibrary.Settings.GPSSettings gpsSettings) {
            return base.Channel.SaveGPSSettings(gpsSettings);
        }
        
        public bool SaveGPSSettingsNoExport(EncoreClientLibrary.Settings.GPSSettings gpsSettings) {
            return base.Channel.SaveGPSSettingsNoExport(gpsSettings);
        }
        
        public EncoreClientLibrary.Settings.GPSSettings GetGPSSettings() {
            return base.Channel.GetGPSSettings();
        }
        
        public bool MailbagUsedByConnection(string strMailbag) {
            return base.Channel.MailbagUsedByConnection(strMailbag);
        }
        
        public bool ConnectionUsedBySchedule(string strConnection) {
            return base.Channel.ConnectionUsedBySchedule(strConnection);
        }
        
        public bool TariffUsedByConnection(string strMailbag) {
            return base.Channel.TariffUsedByConnection(strMailbag);
        }
        
        public bool OverrideCoolDown() {
            return base.Channel.OverrideCoolDown();
        }
    }
}
