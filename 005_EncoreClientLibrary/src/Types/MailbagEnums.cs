/*
 * Declares three data-contract enums: scan states for a mailbox repository, update operations
 * applied to mailbox state, and the mailbox states themselves. Each member is marked EnumMember so
 * it serializes by name, and the first listed member of each is the zero default.
 */
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Types
{
    [DataContract]
    public enum MailboxRepositoryScanStatesEnum
    {
        [EnumMember]
        Initiating,
        [EnumMember]
        Stopped,
        [EnumMember]
        Pending,
        [EnumMember]
        Running,
        [EnumMember]
        Disabled
    }

    [DataContract]
    public enum MailboxStateUpdateEnum
    {
        [EnumMember]
        Lock,
        [EnumMember]
        Commit,
        [EnumMember]
        Revert,
        [EnumMember]
        Free
    }
    [DataContract]
    public enum MailboxStateEnum
    {
        [EnumMember]
        Unknown,
        [EnumMember]
        Available,
        [EnumMember]
        Compressing,
        [EnumMember]
        Transfer,
        [EnumMember]
        Waiting,
        [EnumMember]
        Busy,
        [EnumMember]
        LockedByAdministrator
    }

}
