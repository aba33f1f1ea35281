/*
 * Declares the one-way callback that tells subscribers of a tariff event.
 */
using System.ServiceModel;
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Interfaces;
public interface ITariffWCFCallback
{
    [OperationContract(IsOneWay = true)]
    void OnTariff(EventTypeEnum eventType, Tariff tTariff);
}
