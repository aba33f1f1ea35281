namespace EncoreClientLibraryWCF.EncoreCommsWCFClient {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface ICommsWCFCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICommsWCF/OnProgress")]
        void OnProgress(EncoreClientLibrary.Types.SessionProgress sessionProgress);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICommsWCF/OnSessionState")]
        void OnSessionState(EncoreClientLibrary.Types.SessionState sessionState);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICommsWCF/OnDynamicProgress")]
        void OnDynamicProgress(EncoreClientLibrary.Types.DynamicProgress dynamicProgress);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICommsWCF/OnDynamicState")]
        void OnDynamicState(EncoreClientLibrary.Types.DynamicHeaderState dynamicState);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICommsWCF/OnSessionLogging")]
        void OnSessionLogging(EncoreClientLibrary.Types.SessionLogging sessionLogging);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICommsWCF/OnTerminalsUpdate")]
        void OnTerminalsUpdate();
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICommsWCF/OnConnectionsUpdate")]
        void OnConnectionsUpdate();
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICommsWCF/OnSchedulesUpdate")]
        void OnSchedulesUpdate();
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICommsWCF/OnScheduleTimesUpdate")]
        void OnScheduleTimesUpdate(EncoreClientLibrary.Settings.ScheduleTimesSettings scheduleTimes);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICommsWCF/OnMailbagInfo")]
        void OnMailbagInfo(EncoreClientLibrary.Types.MailbagInfo mailbagInfo);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICommsWCF/OnGPSSettings")]
        void OnGPSSettings();
    }
    
}
