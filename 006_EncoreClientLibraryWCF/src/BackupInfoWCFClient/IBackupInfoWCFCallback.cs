namespace EncoreClientLibraryWCF.BackupInfoWCFClient {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IBackupInfoWCFCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IBackupInfoWCF/OnBackupInfo")]
        void OnBackupInfo(EncoreClientLibrary.Types.EventTypeEnum eventType, EncoreClientLibrary.Types.BackupInfo backupInfo);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IBackupInfoWCF/OnBackupStatusState")]
        void OnBackupStatusState(EncoreClientLibrary.Types.BackupStatusHelper backupHelper);
    }
}
