/*
 * Declares three queries keyed by a mailbox id, two returning Int32 and one a DateTime, with no
 * WCF contract attributes.
 */
namespace EncoreClientLibrary.Interfaces
{
    using System;
    using System.ServiceModel;
    using EncoreClientLibrary.Types;


    public interface IAlerts
    {
        Int32 CheckMailbagSize(int iIDMailbox);
        Int32 CheckHighPriority(int iIDMailbox);
        DateTime CheckLastSession(int iIDMailbox);
    }
}
