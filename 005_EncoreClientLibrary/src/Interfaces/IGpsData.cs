/*
 * Declares storage and notification for GPS entries. IGpsDataOperations holds save, delete,
 * date-range and latest-entry queries, plus a purge of old entries, and each declares a
 * WCFExceptionMsg fault. IGpsDataWCF adds Subscribe and Unsubscribe on a duplex channel whose
 * one-way callback pushes an event type and entry. IGpsDataDAO pairs the same operations with an
 * in-process C# event.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Interfaces
{
    [ServiceContract]
    public interface IGpsDataOperations
    {
        /// <summary>
        /// Returns an Int32, the same type as the idGpsEntry key that DeleteGpsEntry and
        /// GetGpsEntryByID take.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        Int32 SaveGpsEntry(GPSEntryClient tGpsEntry);

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        void DeleteGpsEntry(Int32 idGpsEntry);

        /// <summary>
        /// The purge takes only an upper time bound, while GetGpsEntryByDate takes a from and to
        /// pair.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        void DeleteOldGpsEntries(DateTime toTimeDate);

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        GPSEntryClient GetGpsEntryByID(Int32 idGpsEntry);

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        List<GPSEntryClient> GetGpsEntryList();

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        List<GPSEntryClient> GetGpsEntryListoSendToServer();

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        List<GPSEntryClient> GetGpsEntryByDate(DateTime fromTimeDate, DateTime toTimeDate);

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        GPSEntryClient GetLastEntry();
    }

    [ServiceContract(CallbackContract = typeof(IGpsDataWCFCallback))]
    public interface IGpsDataWCF : IGpsDataOperations
    {
        [OperationContract]
        bool Subscribe();

        [OperationContract]
        bool Unsubscribe();
    }

    public interface IGpsDataWCFCallback
    {
        [OperationContract(IsOneWay = true)]
        void OnGpsData(EventTypeEnum eventType, GPSEntryClient gpsEntryClient);
    }

    /// <summary>
    /// The DAO inherits the operations but not Subscribe or Unsubscribe; listeners attach to
    /// OnGpsDataEvent.
    /// </summary>
    public interface IGpsDataDAO : IGpsDataOperations
    {
        event GpsDataEventHandler OnGpsDataEvent;
    }
}
