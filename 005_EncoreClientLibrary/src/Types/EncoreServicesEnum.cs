/*
 * Flags enum of mail services where each service is its own bit, so values combine; All is the
 * union of the four bits, 0x0F.
 */
using System;
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Types
{
    [DataContract, Flags]
    public enum EncoreServicesEnum
    {
        [EnumMember]
        None = 0x00,
        [EnumMember]
        IMAP = 0x01,
        [EnumMember]
        POP3 = 0x02,
        [EnumMember]
        SMTP = 0x04,
        [EnumMember]
        Webmail = 0x08,
        [EnumMember]
        All = IMAP | POP3 | SMTP | Webmail
    }
}
