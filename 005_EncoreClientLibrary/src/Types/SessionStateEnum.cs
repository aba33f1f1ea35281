/*
 * Flags enum of session states, where each stage is a single bit, so several stages can be held
 * and tested in one value. Most stages come as a triple of in-progress, complete and error bits.
 * Idle is zero, so test it by equality rather than a mask, because HasFlag(Idle) is true for every
 * value.
 */
using System;
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Types
{
    /// <summary>
    /// The ulong base is required: the Delivering states use bits 32 to 34, for example Delivering
    /// is 0x100000000, which does not fit in 32 bits.
    /// </summary>
    [DataContract, Flags]
    public enum SessionStateEnum : ulong
    {
        [EnumMember]
        Idle = 0x00000000,
        [EnumMember]
        Open = 0x00000001,
        [EnumMember]
        OpenComplete = 0x00000002,
        [EnumMember]
        OpenError = 0x00000004,
        [EnumMember]
        Waiting = 0x00000008,
        [EnumMember]
        Answering = 0x00000010,
        [EnumMember]
        Connect = 0x00000020,
        [EnumMember]
        ConnectComplete = 0x00000040,
        [EnumMember]
        ConnectError = 0x00000080,
        [EnumMember]
        Logon = 0x00000100,
        [EnumMember]
        LogonComplete = 0x00000200,
        [EnumMember]
        LogonError = 0x00000400,
        [EnumMember]
        Dynamic = 0x00000800,
        [EnumMember]
        Transfer = 0x00001000,
        [EnumMember]
        TransferIdle = 0x00002000,
        [EnumMember]
        TransferComplete = 0x00004000,
        [EnumMember]
        TransferError = 0x00008000,
        [EnumMember]
        Disconnect = 0x00010000,
        [EnumMember]
        DisconnectComplete = 0x00020000,
        [EnumMember]
        DisconnectError = 0x00040000,
        [EnumMember]
        Complete = 0x00080000,

        [EnumMember]
        Optimising = 0x00100000,
        [EnumMember]
        OptimisingComplete = 0x00200000,
        [EnumMember]
        OptimisingError = 0x00400000,

        [EnumMember]
        Compressing = 0x00800000,
        [EnumMember]
        CompressingComplete = 0x01000000,
        [EnumMember]
        CompressingError = 0x02000000,

        [EnumMember]
        Queuing = 0x04000000,
        [EnumMember]
        QueuingComplete = 0x08000000,
        [EnumMember]
        QueuingError = 0x10000000,

        [EnumMember]
        Decompressing = 0x20000000,
        [EnumMember]
        DecompressingComplete = 0x40000000,
        /// <summary>
        /// 0x80000000 is bit 31, the top bit of a 32-bit int, so it could not be a positive value
        /// in an int-based enum.
        /// </summary>
        [EnumMember]
        DecompressingError = 0x80000000,

        /// <summary>
        /// From here on the bits lie above 32, so casting a state to int or uint drops them;
        /// Delivering, 0x100000000, would become 0, which is Idle.
        /// </summary>
        [EnumMember]
        Delivering = 0x100000000,
        [EnumMember]
        DeliveringComplete = 0x200000000,
        [EnumMember]
        DeliveringError = 0x400000000,
    }
}
