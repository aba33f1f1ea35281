namespace EncoreClientLibraryWCF.BackupInfoWCFClient {
    using EncoreClientLibrary.Types;
    
    // WCF Client classes for BackupInfoWCF service access
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class BackupInfoWCFClient : System.ServiceModel.DuplexClientBase<IBackupInfoWCF>, IBackupInfoWCF {

        public BackupInfoWCFClient(System.ServiceModel.InstanceContext callbackInstance) :
                base(callbackInstance) {
        }

        public BackupInfoWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) :
                base(callbackInstance, endpointConfigurationName) {
        }

        public BackupInfoWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) :
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }

        public BackupInfoWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }

        public BackupInfoWCFClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(callbackInstance, binding, remoteAddress) {
        }

        public EncoreClientLibrary.Types.BackupInfo[] GetBackupInfoList() {
            return base.Channel.GetBackupInfoList();
        }
        
        public System.Threading.Tasks.Task<EncoreClientLibrary.Types.BackupInfo[]> GetBackupInfoListAsync() {
            return base.Channel.GetBackupInfoListAsync();
        }
        
        public EncoreClientLibrary.Types.BackupInfo[] GetPendingBackupInfoList() {
            return base.Channel.GetPendingBackupInfoList();
        }
        
        public System.Threading.Tasks.Task<EncoreClientLibrary.Types.BackupInfo[]> GetPendingBackupInfoListAsync() {
            return base.Channel.GetPendingBackupInfoListAsync();
        }
        
        public void SaveBackupInfo(EncoreClientLibrary.Types.BackupInfo biBackup) {
            base.Channel.SaveBackupInfo(biBackup);
        }
        
        public System.Threading.Tasks.Task SaveBackupInfoAsync(EncoreClientLibrary.Types.BackupInfo biBackup) {
            return base.Channel.SaveBackupInfoAsync(biBackup);
        }
        
        public EncoreClientLibrary.Types.BackupInfo GetBackupInfo(int iIDBackupInfo) {
            return base.Channel.GetBackupInfo(iIDBackupInfo);
        }
        
        public System.Threading.Tasks.Task<EncoreClientLibrary.Types.BackupInfo> GetBackupInfoAsync(int iIDBackupInfo) {
            return base.Channel.GetBackupInfoAsync(iIDBackupInfo);
        }
        
        public EncoreClientLibrary.Types.BackupSchedule GetBackupSchedule() {
            return base.Channel.GetBackupSchedule();
        }
        
        public System.Threading.Tasks.Task<EncoreClientLibrary.Types.BackupSchedule> GetBackupScheduleAsync() {
            return base.Channel.GetBackupScheduleAsync();
        }
        
        public void SetBackupSchedule(EncoreClientLibrary.Types.BackupSchedule bsSchedule) {
            base.Channel.SetBackupSchedule(bsSchedule);
        }
        
        public System.Threading.Tasks.Task SetBackupScheduleAsync(EncoreClientLibrary.Types.BackupSchedule bsSchedule) {
            return base.Channel.SetBackupScheduleAsync(bsSchedule);
        }
        
        public void DeleteBackups(int iLimit, string userCredentials) {
            base.Channel.DeleteBackups(iLimit, userCredentials);
        }
        
        public System.Threading.Tasks.Task DeleteBackupsAsync(int iLimit, string userCredentials) {
            return base.Channel.DeleteBackupsAsync(iLimit, userCredentials);
        }
        
        public bool DeleteBackup(EncoreClientLibrary.Types.BackupInfo backup) {
            return base.Channel.DeleteBackup(backup);
        }
        
        public System.Threading.Tasks.Task<bool> DeleteBackupAsync(EncoreClientLibrary.Types.BackupInfo backup) {
            return base.Channel.DeleteBackupAsync(backup);
        }
        
        public void FireOnBackupStatusStateEvent(EncoreClientLibrary.Types.BackupStatusHelper backupHelper) {
            base.Channel.FireOnBackupStatusStateEvent(backupHelper);
        }
        
        public System.Threading.Tasks.Task FireOnBackupStatusStateEventAsync(EncoreClientLibrary.Types.BackupStatusHelper backupHelper) {
            return base.Channel.FireOnBackupStatusStateEventAsync(backupHelper);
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
