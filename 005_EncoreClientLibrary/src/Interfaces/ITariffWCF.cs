/*
 * Makes the tariff operations a duplex contract: clients subscribe to ITariffWCFCallback
 * notifications and unsubscribe to stop them.
 */
using System.ServiceModel;
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Interfaces;

[ServiceContract(CallbackContract = typeof(ITariffWCFCallback))]
public interface ITariffWCF : ITariffOperations 
{
    [OperationContract]
    bool Subscribe();

    [OperationContract]
    bool Unsubscribe();
}
