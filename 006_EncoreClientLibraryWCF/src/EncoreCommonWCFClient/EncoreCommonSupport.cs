namespace EncoreClientLibraryWCF.EncoreCommonWCFClient {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="EncoreCommonWCFClient.IEncoreCommonWCF", CallbackContract=typeof(EncoreClientLibraryWCF.EncoreCommonWCFClient.IEncoreCommonWCFCallback))]
    public interface IEncoreCommonWCF {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEncoreCommonSupport/GenerateSupportMessage", ReplyAction="http://tempuri.org/IEncoreCommonSupport/GenerateSupportMessageResponse")]
        void GenerateSupportMessage(EncoreClientLibrary.Types.EncoreSupportMessage encoreSupportMessage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEncoreCommonSettings/SetLocalAgentSettings", ReplyAction="http://tempuri.org/IEncoreCommonSettings/SetLocalAgentSettingsResponse")]
        void SetLocalAgentSettings(System.Collections.Generic.Dictionary<string, string> scAgentSettings);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEncoreCommonSettings/GetLocalAgentSettings", ReplyAction="http://tempuri.org/IEncoreCommonSettings/GetLocalAgentSettingsResponse")]
        System.Collections.Generic.Dictionary<string, string> GetLocalAgentSettings();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEncoreCommonSettings/SetSharedAgentSettings", ReplyAction="http://tempuri.org/IEncoreCommonSettings/SetSharedAgentSettingsResponse")]
        void SetSharedAgentSettings(System.Collections.Generic.Dictionary<string, string> scAgentSettings);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEncoreCommonSettings/GetSharedAgentSettings", ReplyAction="http://tempuri.org/IEncoreCommonSettings/GetSharedAgentSettingsResponse")]
        System.Collections.Generic.Dictionary<string, string> GetSharedAgentSettings();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEncoreCommonWCF/Subscribe", ReplyAction="http://tempuri.org/IEncoreCommonWCF/SubscribeResponse")]
        bool Subscribe();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEncoreCommonWCF/Unsubscribe", ReplyAction="http://tempuri.org/IEncoreCommonWCF/UnsubscribeResponse")]
        bool Unsubscribe();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEncoreCommonWCF/GetOperatingStatus", ReplyAction="http://tempuri.org/IEncoreCommonWCF/GetOperatingStatusResponse")]
        System.Collections.Generic.Dictionary<string, EncoreUtils.OperatingState> GetOperatingStatus();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEncoreCommonWCF/GetVersionInfo", ReplyAction="http://tempuri.org/IEncoreCommonWCF/GetVersionInfoResponse")]
        System.Version GetVersionInfo();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEncoreCommonWCF/GetMachineName", ReplyAction="http://tempuri.org/IEncoreCommonWCF/GetMachineNameResponse")]
        string GetMachineName();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEncoreCommonWCF/GetLocalIPAddresses", ReplyAction="http://tempuri.org/IEncoreCommonWCF/GetLocalIPAddressesResponse")]
        string[] GetLocalIPAddresses();
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IEncoreCommonWCFCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay = true, Action = "http://tempuri.org/IEncoreCommonWCF/OnAgentSettings")]
        void OnAgentSettings();
    }
}
