/*
 * Defines the WCF contract to save, delete and look up tariffs. Both save operations return an
 * Int32, deletes take a tariff id, and lists are fetched per mailbox id. Every operation may fail
 * with a WCFExceptionMsg fault.
 */
using System;
using System.ServiceModel;
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Interfaces;

[ServiceContract]
public interface ITariffOperations
{
    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    Int32 SaveTariff(Tariff tTariff);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    Int32 SaveTariffOnly(Tariff tTariff);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    void DeleteTariff(Int32 idTariff);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    void DeleteTariffOnly(Int32 idTariff);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    Tariff GetTariffByUniqueID(string uniqueID);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    TariffList GetTariffList(Int32 iIDMailbox);
}
