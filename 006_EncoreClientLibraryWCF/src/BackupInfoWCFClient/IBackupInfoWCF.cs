namespace EncoreClientLibraryWCF.BackupInfoWCFClient {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="BackupInfoWCFClient.IBackupInfoWCF", CallbackContract=typeof(IBackupInfoWCFCallback))]
    public interface IBackupInfoWCF {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBackupInfoOperations/GetBackupInfoList", ReplyAction="http://tempuri.org/IBackupInfoOperations/GetBackupInfoListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IBackupInfoOperations/GetBackupInfoListWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.BackupInfo[] GetBackupInfoList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBackupInfoOperations/GetBackupInfoList", ReplyAction="http://tempuri.org/IBackupInfoOperations/GetBackupInfoListResponse")]
        System.Threading.Tasks.Task<EncoreClientLibrary.Types.BackupInfo[]> GetBackupInfoListAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBackupInfoOperations/GetPendingBackupInfoList", ReplyAction="http://tempuri.org/IBackupInfoOperations/GetPendingBackupInfoListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IBackupInfoOperations/GetPendingBackupInfoListWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.BackupInfo[] GetPendingBackupInfoList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBackupInfoOperations/GetPendingBackupInfoList", ReplyAction="http://tempuri.org/IBackupInfoOperations/GetPendingBackupInfoListResponse")]
        System.Threading.Tasks.Task<EncoreClientLibrary.Types.BackupInfo[]> GetPendingBackupInfoListAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBackupInfoOperations/SaveBackupInfo", ReplyAction="http://tempuri.org/IBackupInfoOperations/SaveBackupInfoResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IBackupInfoOperations/SaveBackupInfoWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SaveBackupInfo(EncoreClientLibrary.Types.BackupInfo biBackup);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBackupInfoOperations/SaveBackupInfo", ReplyAction="http://tempuri.org/IBackupInfoOperations/SaveBackupInfoResponse")]
        System.Threading.Tasks.Task SaveBackupInfoAsync(EncoreClientLibrary.Types.BackupInfo biBackup);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBackupInfoOperations/GetBackupInfo", ReplyAction="http://tempuri.org/IBackupInfoOperations/GetBackupInfoResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IBackupInfoOperations/GetBackupInfoWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.BackupInfo GetBackupInfo(int iIDBackupInfo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBackupInfoOperations/GetBackupInfo", ReplyAction="http://tempuri.org/IBackupInfoOperations/GetBackupInfoResponse")]
        System.Threading.Tasks.Task<EncoreClientLibrary.Types.BackupInfo> GetBackupInfoAsync(int iIDBackupInfo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBackupInfoOperations/GetBackupSchedule", ReplyAction="http://tempuri.org/IBackupInfoOperations/GetBackupScheduleResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IBackupInfoOperations/GetBackupScheduleWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.BackupSchedule GetBackupSchedule();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBackupInfoOperations/GetBackupSchedule", ReplyAction="http://tempuri.org/IBackupInfoOperations/GetBackupScheduleResponse")]
        System.Threading.Tasks.Task<EncoreClientLibrary.Types.BackupSchedule> GetBackupScheduleAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBackupInfoOperations/SetBackupSchedule", ReplyAction="http://tempuri.org/IBackupInfoOperations/SetBackupScheduleResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IBackupInfoOperations/SetBackupScheduleWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SetBackupSchedule(EncoreClientLibrary.Types.BackupSchedule bsSchedule);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBackupInfoOperations/SetBackupSchedule", ReplyAction="http://tempuri.org/IBackupInfoOperations/SetBackupScheduleResponse")]
        System.Threading.Tasks.Task SetBackupScheduleAsync(EncoreClientLibrary.Types.BackupSchedule bsSchedule);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBackupInfoOperations/DeleteBackups", ReplyAction="http://tempuri.org/IBackupInfoOperations/DeleteBackupsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IBackupInfoOperations/DeleteBackupsWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void DeleteBackups(int iLimit, string userCredentials);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBackupInfoOperations/DeleteBackups", ReplyAction="http://tempuri.org/IBackupInfoOperations/DeleteBackupsResponse")]
        System.Threading.Tasks.Task DeleteBackupsAsync(int iLimit, string userCredentials);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBackupInfoOperations/DeleteBackup", ReplyAction="http://tempuri.org/IBackupInfoOperations/DeleteBackupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IBackupInfoOperations/DeleteBackupWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool DeleteBackup(EncoreClientLibrary.Types.BackupInfo backup);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBackupInfoOperations/DeleteBackup", ReplyAction="http://tempuri.org/IBackupInfoOperations/DeleteBackupResponse")]
        System.Threading.Tasks.Task<bool> DeleteBackupAsync(EncoreClientLibrary.Types.BackupInfo backup);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBackupInfoOperations/FireOnBackupStatusStateEvent", ReplyAction="http://tempuri.org/IBackupInfoOperations/FireOnBackupStatusStateEventResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IBackupInfoOperations/FireOnBackupStatusStateEventWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void FireOnBackupStatusStateEvent(EncoreClientLibrary.Types.BackupStatusHelper backupHelper);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBackupInfoOperations/FireOnBackupStatusStateEvent", ReplyAction="http://tempuri.org/IBackupInfoOperations/FireOnBackupStatusStateEventResponse")]
        System.Threading.Tasks.Task FireOnBackupStatusStateEventAsync(EncoreClientLibrary.Types.BackupStatusHelper backupHelper);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBackupInfoWCF/Subscribe", ReplyAction="http://tempuri.org/IBackupInfoWCF/SubscribeResponse")]
        bool Subscribe();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBackupInfoWCF/Subscribe", ReplyAction="http://tempuri.org/IBackupInfoWCF/SubscribeResponse")]
        System.Threading.Tasks.Task<bool> SubscribeAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBackupInfoWCF/Unsubscribe", ReplyAction="http://tempuri.org/IBackupInfoWCF/UnsubscribeResponse")]
        bool Unsubscribe();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBackupInfoWCF/Unsubscribe", ReplyAction="http://tempuri.org/IBackupInfoWCF/UnsubscribeResponse")]
        System.Threading.Tasks.Task<bool> UnsubscribeAsync();
    }
}
