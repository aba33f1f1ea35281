/*
 * Duplex version of the auto-save contract that adds Subscribe and Unsubscribe; clients supply an
 * IAutoSaveWCFCallback whose one-way OnAutoSave carries an event type and the affected entry.
 */
using System.ServiceModel;
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Interfaces
{
    public interface IAutoSaveWCFCallback
    {
        [OperationContract (IsOneWay = true)]
        void OnAutoSave(EventTypeEnum eventType, AutoSave autoSave);
    }

    [ServiceContract (CallbackContract = typeof (IAutoSaveWCFCallback))]
    public interface IAutoSaveWCF : IAutoSaveOperations
    {
        [OperationContract]
        bool Subscribe();
        [OperationContract]
        bool Unsubscribe();
    }
}
