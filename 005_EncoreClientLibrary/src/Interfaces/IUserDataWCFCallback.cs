/*
 * Declares the one-way notifications sent to subscribed user data clients, one for each entity
 * kind: gateway, user, policy and outbound filter, each with its event type and the changed
 * object.
 */
using System.ServiceModel;
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Interfaces;
public interface IUserDataWCFCallback
{
    [OperationContract(IsOneWay = true)]
    void OnGateway(EventTypeEnum eventType, EncoreClientGateway gateway);

    [OperationContract(IsOneWay = true)]
    void OnUserData(EventTypeEnum eventType, UserData userData);

    [OperationContract(IsOneWay = true)]
    void OnPolicy(EventTypeEnum eventType, Policy policy);

    [OperationContract(IsOneWay = true)]
    void OnOutboundFilter(EventTypeEnum eventType, OutboundFilter outboundFilter);
}
