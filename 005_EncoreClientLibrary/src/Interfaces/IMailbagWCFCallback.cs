/*
 * Declares the one-way callbacks that a duplex mailbag service invokes on subscribed clients; the
 * service does not wait for any client reply.
 */
using System.ServiceModel;
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Interfaces;
public interface IMailbagWCFCallback
{
    [OperationContract(IsOneWay = true)]
    void OnMessageHeaders(int iIDMailbox);

    [OperationContract(IsOneWay = true)]
    void OnMailboxState(MailboxState mailboxState);

    [OperationContract(IsOneWay = true)]
    void OnMailbag(EventTypeEnum eventType, Mailbag mMailbag);
}
