/*
 * Flags enum whose bits track in-progress, complete and error states for restoring data, emails
 * and webmail.
 */
using System;

namespace EncoreClientLibrary.Types
{
    [Flags]
    public enum RestoreStatusEnum
    {
        RestoringData               = 0x00000001,
        RestoringDataComplete       = 0x00000002,
        RestoringDataError          = 0x00000004,
        RestoringEmails             = 0x00000008,
        RestoringEmailsComplete     = 0x00000010,
        RestoringEmailsError        = 0x00000020,
        RestoringWebmail            = 0x00000040,
        RestoringWebmailComplete    = 0x00000080,
        RestoringWebmailError       = 0x00000100,

        WebmailNotPresent           = 0x00000200,

        Complete                    = 0x00000400,

        /// <summary>
        /// 0x600 is Complete plus WebmailNotPresent, so any value holding both bits also matches
        /// Failed.
        /// </summary>
        Failed                      = 0x00000600
    }
}
