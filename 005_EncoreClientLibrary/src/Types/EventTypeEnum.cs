/*
 * Data-contract enum naming the kind of change an event carries, with NotSet as zero.
 */
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Types
{
    [DataContract]
    public enum EventTypeEnum
    {
        [EnumMember]
        NotSet,
        [EnumMember]
        Insert,
        [EnumMember]
        Update,
        [EnumMember]
        Delete
    }
}
