/*
 * Declares the WCF service contract for backup records and their schedule. It covers listing all
 * or only pending records, saving, fetching by id, deleting one record or many, and reading or
 * replacing the BackupSchedule. Each operation reports failures through a WCFExceptionMsg fault.
 */
namespace EncoreClientLibrary.Interfaces
{
    using System.ServiceModel;
    using EncoreClientLibrary.Types;

    [ServiceContract]
    public interface IBackupInfoOperations
    {
        [OperationContract]
        [FaultContract (typeof (WCFExceptionMsg ))]
        BackupInfoList GetBackupInfoList();

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        BackupInfoList GetPendingBackupInfoList();

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        void SaveBackupInfo(BackupInfo biBackup);

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        BackupInfo GetBackupInfo(int iIDBackupInfo);

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        BackupSchedule GetBackupSchedule();

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        void SetBackupSchedule(BackupSchedule bsSchedule);

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        void DeleteBackups(int iLimit, string userCredentials);

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        bool DeleteBackup(BackupInfo backup);

        /// <summary>
        /// Takes the same BackupStatusHelper type that IBackupInfoWCFCallback.OnBackupStatusState
        /// delivers.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        void FireOnBackupStatusStateEvent(BackupStatusHelper backupHelper);
    }
}
