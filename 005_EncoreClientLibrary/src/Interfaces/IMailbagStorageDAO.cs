/*
 * Defines the WCF service contract for saving, deleting and querying mailbags. Every operation
 * declares WCFExceptionMsg as a fault contract, so typed faults of that type can reach clients.
 * Mailbags are looked up within a mailbox id, either by a unique Guid or by matching message
 * parameters.
 */
using EncoreClientLibrary.Types;
using System;
using System.ServiceModel;

namespace EncoreClientLibrary.Interfaces;

[ServiceContract]
public interface IMailbagStorageDAO
{
    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    void SaveMailbag(Mailbag mMailbag);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    void SaveMailbagOnly(Mailbag mMailbag);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    void DeleteMailbagOnly(Mailbag mMailbag);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    void DeleteMailbag(Mailbag mMailbag);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    Mailbag GetMailbagByUniqueID(int iIDMailbox, Guid gUniqueID);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    MailbagList GetMailbagList(int iIDMailbox);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    MailbagList MatchMailbags(int iIDMailbox, MessageParameters mpMessage);
}
