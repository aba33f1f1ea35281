/*
 * Lists backup states as a data contract. Pending, Started, Failed and Complete describe the
 * backup as a whole. Each stage (data, emails, webmail and saving) then has its own start,
 * complete and error members, and Deleting comes last.
 */
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Types;

[DataContract]
public enum BackupStatus
{
    [EnumMember]
    Pending,
    [EnumMember]
    Started,
    [EnumMember]
    Failed,
    [EnumMember]
    Complete,
    [EnumMember]
    BackupData,
    [EnumMember]
    BackupDataComplete,
    [EnumMember]
    BackupDataError,
    [EnumMember]
    BackupEmails,
    [EnumMember]
    BackupEmailsComplete,
    [EnumMember]
    BackupEmailsError,
    [EnumMember]
    BackupWebmail,
    [EnumMember]
    BackupWebmailComplete,
    [EnumMember]
    BackupWebmailError,
    [EnumMember]
    SavingBackup,
    [EnumMember]
    SavingBackupComplete,
    [EnumMember]
    SavingBackupError,
    /// <summary>
    /// A failed backup whose files are being removed.
    /// </summary>
    [EnumMember]
    Deleting
}
