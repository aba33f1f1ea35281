namespace EncoreClientLibraryWCF.EncoreMailSettingsWCFClient {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IMailSettingsWCFCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IMailSettingsWCF/DataUpdated")]
        void DataUpdated();
    }
}
