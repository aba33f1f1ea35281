/*
 * Extends mailbag storage into a duplex WCF contract. A client subscribes to receive
 * IMailbagWCFCallback notifications and unsubscribes to stop them. The header, preview and
 * mailbox-state operations of IMailbag are repeated here as service operations with
 * WCFExceptionMsg faults.
 */
using System.ServiceModel;
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Interfaces;
[ServiceContract(CallbackContract = typeof(IMailbagWCFCallback))]
public interface IMailbagWCF : IMailbagStorageDAO
{
    /// <summary>
    /// Subscribe and Unsubscribe declare no fault contract, unlike the other operations here.
    /// </summary>
    [OperationContract]
    bool Subscribe();

    [OperationContract]
    bool Unsubscribe();

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    void UpdateMessageHeaders(MessageUpdateList messages);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    MessageHeadersList GetMessageHeaders(int iMailboxID);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    MessagePreview GetMessagePreview(int iMailboxID, string strIDMessageHeader);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    MailboxState GetMailboxState(int iMailboxID);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    void UpdateMailboxState(int iMailboxID, MailboxStateUpdateEnum eMailboxUpdate, int iMinutes);
}
