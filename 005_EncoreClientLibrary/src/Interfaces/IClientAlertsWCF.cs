/*
 * Declares the WCF contract for client alerts. IClientAlertsOperations holds the save, delete and
 * lookup calls, and each declares a WCFExceptionMsg fault so a service error reaches the caller as
 * a typed fault. IClientAlertsWCF adds Subscribe and Unsubscribe on a duplex channel whose
 * callback contract is IClientAlertsWCFCallback, and through that callback the service can push an
 * event type and the affected alert to a subscriber.
 */
using System.ServiceModel;
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Interfaces
{
    [ServiceContract]
    public interface IClientAlertsOperations
    {
        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        void SaveClientAlert(ClientAlert clientAlert);

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        void DeleteClientAlert(ClientAlert clientAlert);


        // these two are used only by the server during synchronisation
        // they don't generate any change events to be exported
        // so they don't trigger dish dial-up on the other server
        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        void SaveClientAlertNoExport(ClientAlert clientAlert);

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        void DeleteClientAlertNoExport(ClientAlert clientAlert);

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        ClientAlerts GetClientAlerts();

        /// <summary>
        /// A single alert is looked up by its unique ID string, while saving and deleting take the
        /// whole ClientAlert object.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        ClientAlert GetClientAlert(string strUniqueID);
    }

    [ServiceContract(CallbackContract = typeof(IClientAlertsWCFCallback))]
    public interface IClientAlertsWCF : IClientAlertsOperations
    {
        [OperationContract]
        bool Subscribe();

        [OperationContract]
        bool Unsubscribe();
    }

    public interface IClientAlertsWCFCallback
    {
        /// <summary>
        /// Being one-way, the service sends this without waiting for a reply and gets no result or
        /// fault back from the subscriber.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void OnClientAlert(EventTypeEnum eventType, ClientAlert clientAlert);
    }
}
