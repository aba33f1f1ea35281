/*
 * Declares the one-way callback that tells subscribed clients of a named-user change and its event
 * type.
 */
using System.ServiceModel;
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Interfaces;
public interface INamedUserWCFCallback
{
    [OperationContract(IsOneWay = true)]
    void OnNamedUser(EventTypeEnum eventType, ClientNamedUser namedUser);
}
