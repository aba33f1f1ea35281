/*
 * Declares message history and quota contracts. IHistoryOperations adds a client message and
 * reports the remaining quota for a user, limit type, period and limit. IHistoryWCF adds Subscribe
 * and Unsubscribe on a duplex channel with a one-way OnClientMessage callback. IHistory pairs the
 * operations with an in-process C# event.
 */
using System.ServiceModel;
using EncoreClientLibrary.Types;

// this class handles message history for all subsystems
// and user tariff handling

namespace EncoreClientLibrary.Interfaces
{
    [ServiceContract]
    public interface IHistoryOperations
    {
        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        void AddClientMessage(ClientMessage clientMessage);

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        long GetRemainingQuota(int idUserData, QuotaLimitType quotaLimit, QuotaPeriodType quotaPeriod, int limit);
    }

    [ServiceContract(CallbackContract = typeof(IHistoryWCFCallback))]
    public interface IHistoryWCF : IHistoryOperations
    {
        [OperationContract]
        bool Subscribe();

        [OperationContract]
        bool Unsubscribe();
    }

    public interface IHistoryWCFCallback
    {
        [OperationContract(IsOneWay = true)]
        void OnClientMessage(EventTypeEnum eventType, ClientMessage clientMessage);
    }

    public interface IHistory : IHistoryOperations
    {
        event ClientMessageEventHandler OnClientMessageEvent;
    }
}
