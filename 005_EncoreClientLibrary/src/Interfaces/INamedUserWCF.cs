using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.ServiceModel;
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Interfaces;
/// <summary>
/// Duplex contract; ServiceKnownType lets a List of ClientNamedUserEmail cross the wire where the
/// declared types do not name it.
/// </summary>
[ServiceContract(CallbackContract = typeof(INamedUserWCFCallback))]
[ServiceKnownType(typeof(List<ClientNamedUserEmail>))]
public interface INamedUserWCF : INamedUserOperations
{
    /// <summary>
    /// Registers for OnNamedUser callbacks until Unsubscribe is called.
    /// </summary>
    [OperationContract]
    bool Subscribe();

    [OperationContract]
    bool Unsubscribe();
}
