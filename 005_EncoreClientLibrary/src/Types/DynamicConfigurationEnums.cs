/*
 * Declares a data-contract enum of dynamic states, with NotSet as the zero default, and the
 * handler signatures for dynamic header-state and progress notifications.
 */
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Types
{
    [DataContract]
    public enum DynamicStateEnum
    {
        [EnumMember]
        NotSet,
        [EnumMember]
        Pending,
        [EnumMember]
        Collect,
        [EnumMember]
        Transferring,
        [EnumMember]
        Hold,
        [EnumMember]
        Reject,
        [EnumMember]
        Complete
    }

    public delegate void DynamicHeaderStateEventHandler(object sender, DynamicHeaderStateEventArgs e);

    public delegate void DynamicProgressEventHandler(object sender, DynamicProgressEventArgs e);
}
