/*
 * Adds two events to the backup-info operations, one typed BackupInfoEventHandler and one typed
 * BackupStatusEventHandler.
 */
using System.ServiceModel;
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Interfaces
{
    public interface IBackupInfoDAO : IBackupInfoOperations
    {
        event BackupInfoEventHandler OnBackupInfoEvent;
        event BackupStatusEventHandler OnBackupStatusStateEvent;
    }
}
