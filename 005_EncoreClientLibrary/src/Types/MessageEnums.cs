/*
 * Declares data-contract enums for message states and message update operations, both with NotSet
 * as zero. Names they share don't share numbers: Deleted is 4 in states but 3 in updates.
 */
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Types
{
    [DataContract]
    public enum MessageStateEnum
    {
        [EnumMember]
        NotSet,
        [EnumMember]
        Queued,
        [EnumMember]
        Holding,
        [EnumMember]
        Transferring,
        [EnumMember]
        Deleted,
        [EnumMember]
        Approval,
    }
    [DataContract]
    public enum MessageUpdateEnum
    {
        [EnumMember]
        NotSet,
        [EnumMember]
        Queued,
        [EnumMember]
        Holding,
        [EnumMember]
        Deleted,
        [EnumMember]
        Forward,
        [EnumMember]
        DeleteRemoteConfig
    }
}
