using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.ServiceModel;
using EncoreClientLibrary.Settings;
using EncoreClientLibrary.Types;
using EncoreClientLibrary.Classes;

namespace EncoreClientLibrary.Interfaces
{
    // ***************************************************************************
    // *******************  SERVER SIDE INTERFACE ********************************
    // ***************************************************************************
    [ServiceContract]
    public interface IDataSync
    {
        [OperationContract]
        bool Subscribe();

        [OperationContract]
        bool Unsubscribe();

        /// <summary>
        /// A plain .NET event; it is not part of the WCF contract.
        /// </summary>
        event EventHandler OnSettingsUpdated;

        // this tells the server to suppress DB version changes
        // it does this when its updating the db itself so all the
        // individual client updates dont fire for each setting
        [OperationContract]
        void SuppressDBVersionChange();

        // this is the opposite of the above, when the server is finished setting everything
        // up it calls this to increment the version ID so the clients
        // do a full settings update.
        [OperationContract]
        void EnableDBVersionChange();

        // return the current data settings version
        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        Int32 GetVersion();

        // return a list of data changes between version numbers
        // This function will only return a summary of the changes.
        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        void GetDataUpdateSummary(Int32 localVersion, Int32 masterVersion, out List<DataSynchSummary> dataUpdateSummaryList);

    }

    // sync callback
    public interface IDataSyncCallBack
    {
        // we tell the client that server data has been updated
        // and it should query for its config settings
        [OperationContract(IsOneWay = true)]
        void DataUpdated();
    }
}
