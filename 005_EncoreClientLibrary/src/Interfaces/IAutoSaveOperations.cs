/*
 * Declares the WCF service contract for saving, deleting, listing and fetching auto-save entries.
 * The list can be limited to enabled entries, and single entries are fetched by unique id. Each
 * operation reports failures through a WCFExceptionMsg fault.
 */
namespace EncoreClientLibrary.Interfaces
{
    using System;
    using System.ServiceModel;
    using EncoreClientLibrary.Types;

    [ServiceContract]
    public interface IAutoSaveOperations
    {
        [OperationContract]
        [FaultContract (typeof (WCFExceptionMsg ))]
        void SaveAutoSave(AutoSave autoSave);

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        void DeleteAutoSave(AutoSave autoSave);

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        AutoSaveList GetAutoSaveList(Boolean EnabledOnly);

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        AutoSave GetAutoSaveByUniqueID(string UniqueId);        
    }
}
