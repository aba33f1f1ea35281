namespace EncoreClientLibraryWCF.EncoreCommsWCFClient {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="EncoreCommsWCFClient.ICommsWCF", CallbackContract=typeof(EncoreClientLibraryWCF.EncoreCommsWCFClient.ICommsWCFCallback))]
    public interface ICommsWCF {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/Subscribe", ReplyAction="http://tempuri.org/ICommsWCF/SubscribeResponse")]
        bool Subscribe();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/Unsubscribe", ReplyAction="http://tempuri.org/ICommsWCF/UnsubscribeResponse")]   
        bool Unsubscribe();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/SaveConnection", ReplyAction="http://tempuri.org/ICommsWCF/SaveConnectionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/SaveConnectionWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool SaveConnection(EncoreClientLibrary.Settings.BaseSettings bsConnection);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/SaveConnectionOnly", ReplyAction="http://tempuri.org/ICommsWCF/SaveConnectionOnlyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/SaveConnectionOnlyWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool SaveConnectionOnly(EncoreClientLibrary.Settings.BaseSettings bsConnection);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/DeleteConnection", ReplyAction="http://tempuri.org/ICommsWCF/DeleteConnectionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/DeleteConnectionWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool DeleteConnection(string strConnection);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/DeleteConnectionOnly", ReplyAction="http://tempuri.org/ICommsWCF/DeleteConnectionOnlyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/DeleteConnectionOnlyWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool DeleteConnectionOnly(string strConnection);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/GetConnectionsList", ReplyAction="http://tempuri.org/ICommsWCF/GetConnectionsListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/GetConnectionsListWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Settings.BaseSettings[] GetConnectionsList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/GetConnection", ReplyAction="http://tempuri.org/ICommsWCF/GetConnectionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/GetConnectionWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Settings.BaseSettings GetConnection(string strConnection);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/SaveSchedule", ReplyAction="http://tempuri.org/ICommsWCF/SaveScheduleResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/SaveScheduleWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool SaveSchedule(EncoreClientLibrary.Settings.ScheduleSettings schedule);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/SaveScheduleOnly", ReplyAction="http://tempuri.org/ICommsWCF/SaveScheduleOnlyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/SaveScheduleOnlyWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool SaveScheduleOnly(EncoreClientLibrary.Settings.ScheduleSettings schedule);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/DeleteSchedule", ReplyAction="http://tempuri.org/ICommsWCF/DeleteScheduleResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/DeleteScheduleWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool DeleteSchedule(string strSchedule);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/DeleteScheduleOnly", ReplyAction="http://tempuri.org/ICommsWCF/DeleteScheduleOnlyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/DeleteScheduleOnlyWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool DeleteScheduleOnly(string strSchedule);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/GetSchedulesList", ReplyAction="http://tempuri.org/ICommsWCF/GetSchedulesListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/GetSchedulesListWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Settings.ScheduleSettings[] GetSchedulesList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/GetScheduleTimes", ReplyAction="http://tempuri.org/ICommsWCF/GetScheduleTimesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/GetScheduleTimesWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Settings.ScheduleTimesSettings GetScheduleTimes(string strSchedule);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/GetScheduleByName", ReplyAction="http://tempuri.org/ICommsWCF/GetScheduleByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/GetScheduleByNameWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Settings.ScheduleSettings GetScheduleByName(string schedule);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/SaveTerminal", ReplyAction="http://tempuri.org/ICommsWCF/SaveTerminalResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/SaveTerminalWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool SaveTerminal(EncoreClientLibrary.Settings.BaseSettings bsTerminal);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/SaveTerminalOnly", ReplyAction="http://tempuri.org/ICommsWCF/SaveTerminalOnlyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/SaveTerminalOnlyWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool SaveTerminalOnly(EncoreClientLibrary.Settings.BaseSettings bsTerminal);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/DeleteTerminal", ReplyAction="http://tempuri.org/ICommsWCF/DeleteTerminalResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/DeleteTerminalWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool DeleteTerminal(string strTerminal);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/DeleteTerminalOnly", ReplyAction="http://tempuri.org/ICommsWCF/DeleteTerminalOnlyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/DeleteTerminalOnlyWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool DeleteTerminalOnly(string strTerminal);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/GetTerminalList", ReplyAction="http://tempuri.org/ICommsWCF/GetTerminalListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/GetTerminalListWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Settings.BaseSettings[] GetTerminalList(bool bExpandAliases);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/GetProgress", ReplyAction="http://tempuri.org/ICommsWCF/GetProgressResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/GetProgressWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.SessionProgress GetProgress(int iEndPointID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/GetSessionState", ReplyAction="http://tempuri.org/ICommsWCF/GetSessionStateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/GetSessionStateWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.SessionState GetSessionState(int iEndPointID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/UpdateDynamicHeaders", ReplyAction="http://tempuri.org/ICommsWCF/UpdateDynamicHeadersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/UpdateDynamicHeadersWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void UpdateDynamicHeaders(EncoreClientLibrary.Types.DynamicUpdate[] dynamicUpdateList);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/GetDynamicHeaders", ReplyAction="http://tempuri.org/ICommsWCF/GetDynamicHeadersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/GetDynamicHeadersWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.DynamicHeaders[] GetDynamicHeaders(int iEndPointID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/StartSession", ReplyAction="http://tempuri.org/ICommsWCF/StartSessionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/StartSessionWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool StartSession(EncoreClientLibrary.Settings.BaseSettings bsConnection, string strToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/StopSession", ReplyAction="http://tempuri.org/ICommsWCF/StopSessionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/StopSessionWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool StopSession(int iEndPointID, string strAccount);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/GetToken", ReplyAction="http://tempuri.org/ICommsWCF/GetTokenResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/GetTokenWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string GetToken();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/GetModemList", ReplyAction="http://tempuri.org/ICommsWCF/GetModemListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/GetModemListWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string[] GetModemList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/SaveGPSSettings", ReplyAction="http://tempuri.org/ICommsWCF/SaveGPSSettingsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/SaveGPSSettingsWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool SaveGPSSettings(EncoreClientLibrary.Settings.GPSSettings gpsSettings);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/SaveGPSSettingsNoExport", ReplyAction="http://tempuri.org/ICommsWCF/SaveGPSSettingsNoExportResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/SaveGPSSettingsNoExportWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool SaveGPSSettingsNoExport(EncoreClientLibrary.Settings.GPSSettings gpsSettings);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/GetGPSSettings", ReplyAction="http://tempuri.org/ICommsWCF/GetGPSSettingsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/GetGPSSettingsWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Settings.GPSSettings GetGPSSettings();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/MailbagUsedByConnection", ReplyAction="http://tempuri.org/ICommsWCF/MailbagUsedByConnectionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/MailbagUsedByConnectionWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool MailbagUsedByConnection(string strMailbag);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/ConnectionUsedBySchedule", ReplyAction="http://tempuri.org/ICommsWCF/ConnectionUsedByScheduleResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/ConnectionUsedByScheduleWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool ConnectionUsedBySchedule(string strConnection);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/TariffUsedByConnection", ReplyAction="http://tempuri.org/ICommsWCF/TariffUsedByConnectionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/TariffUsedByConnectionWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool TariffUsedByConnection(string strMailbag);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommsWCF/OverrideCoolDown", ReplyAction="http://tempuri.org/ICommsWCF/OverrideCoolDownResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ICommsWCF/OverrideCoolDownWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool OverrideCoolDown();
    }
}
