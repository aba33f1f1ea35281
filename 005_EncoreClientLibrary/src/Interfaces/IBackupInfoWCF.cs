/*
 * Duplex version of the backup-info contract: clients supply an IBackupInfoWCFCallback with two
 * one-way callbacks, one for backup-record events and one for status updates, and the contract
 * pairs them with Subscribe and Unsubscribe operations.
 */
using System.ServiceModel;
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Interfaces
{
    public interface IBackupInfoWCFCallback
    {
        [OperationContract (IsOneWay = true)]
        void OnBackupInfo(EventTypeEnum eventType, BackupInfo backupInfo);
        [OperationContract(IsOneWay = true)]
        void OnBackupStatusState(BackupStatusHelper backupHelper);

    }

    [ServiceContract (CallbackContract = typeof (IBackupInfoWCFCallback))]
    public interface IBackupInfoWCF : IBackupInfoOperations
    {
        [OperationContract]
        bool Subscribe();
        [OperationContract]
        bool Unsubscribe();
    }
}
