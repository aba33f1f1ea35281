/*
 * Exposes GPS entry storage as a single-instance WCF service and relays GPS data events from the
 * DAO to subscribed clients' callback channels. The constructor obtains the DAO from GpsDataDAO
 * and attaches mGpsDataDAO_OnGpsDataEvent, which hands each event to OnGpsData for broadcast.
 * Subscribe and Unsubscribe change the shared callback list under its lock. Query and delete
 * methods forward to the DAO and return -1 or null, or do nothing, when it is missing. WCFHelpers
 * supplies the list extensions, used by both services, that drop closed channels and take live
 * copies, plus a converter from exceptions to typed WCF faults.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.DAO;
using EncoreClientLibrary.Types;
using EncoreUtils;

namespace EncoreClientLibrary.WCFService
{
    [ServiceBehavior( InstanceContextMode = InstanceContextMode.Single )]  // only want one instance of this class
    public class GpsDataWCF : IGpsDataWCF
    {
        /// <summary>
        /// Null when construction failed or GetInstance returned null; every forwarding method
        /// tests it.
        /// </summary>
        IGpsDataDAO mGpsDataDAO = null;

        /// <summary>
        /// Shared by all sessions because of the single instance mode, and guarded by locking the
        /// list object itself.
        /// </summary>
        private List<IGpsDataWCFCallback> m_GpsCallbackClients = new List<IGpsDataWCFCallback>();

        public GpsDataWCF()
        {
             using (TraceLogger.LogEntryExit(TraceEvent.WCF, "GpsDataWCF::GpsDataWCF"))
             {
                try
                {
                    mGpsDataDAO = GpsDataDAO.GetInstance();

                    if (mGpsDataDAO != null)
                    {
                        mGpsDataDAO.OnGpsDataEvent += new EncoreClientLibrary.Types.GpsDataEventHandler(mGpsDataDAO_OnGpsDataEvent);
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged and swallowed, so the host keeps running with a null
                    // DAO.
                    TraceLogger.WriteException("GpsDataWCF::GpsDataWCF", ex);
                }
            }
        }


        private void mGpsDataDAO_OnGpsDataEvent(object sender, GpsDataEventArgs e)
        {
             using (TraceLogger.LogEntryExit(TraceEvent.WCF, "GpsDataWCF::mGpsDataDAO_OnGpsDataEvent"))
             {
                // Forwards the event type and entry unchanged; the broadcast runs on the thread
                // that raised the DAO event.
                OnGpsData(e.EventType, e.EventObject);
            }
        }

        #region IGpsDataWCFCallback Members

        public void OnGpsData(EventTypeEnum eventType, GPSEntryClient gpsEntryClient)
        {
             using (TraceLogger.LogEntryExit(TraceEvent.WCF, "GpsDataWCF::OnGpsData"))
             {
                // Clean up any dead clients!
                List<IGpsDataWCFCallback> subscribers = m_GpsCallbackClients.LiveSubscribers();

                foreach (IGpsDataWCFCallback gps_CB in subscribers)
                {
                    try
                    {
                        // The state is checked again because the copy may hold a channel that
                        // closed after LiveSubscribers returned. Each client's failure is logged
                        // separately, so the others still receive the entry.
                        if (((ICommunicationObject)gps_CB).State == CommunicationState.Opened)
                        {
                            gps_CB.OnGpsData(eventType, gpsEntryClient);
                        } 
                    }
                    catch (Exception ex)
                    {
                        Ixmeren.TraceLib.Logger.LogException("GpsDataWCF::OnGpsData", ex);
                    }
                }
            }
        }
       #endregion

        #region IGpsDataWCF Members

        public bool Subscribe()
        {
             using (TraceLogger.LogEntryExit(TraceEvent.WCF, "GpsDataWCF::Subscribe"))
             {
                bool bRes = true;

                try
                {
                    // Locks the same list object that LiveSubscribers locks, so a broadcast never
                    // copies the list halfway through a change.
                    lock (m_GpsCallbackClients)
                    {
                        // Clean up any dead clients!
                        m_GpsCallbackClients.CleanupDeadSubscribers();

                        // Retreive a reference to the client callback we use to pass messages back 
                        IGpsDataWCFCallback client_CB = OperationContext.Current.GetCallbackChannel<IGpsDataWCFCallback>();

                        // Add it to our list if it is not already present
                        if (!m_GpsCallbackClients.Contains(client_CB))
                        {
                            m_GpsCallbackClients.Add(client_CB);
                        }
                    }
                }
                catch
                {
                    // Any exception, such as a missing operation context, becomes false rather
                    // than a fault to the caller.
                    bRes = false;
                }

                return bRes;
            }
        }

        public bool Unsubscribe()
        {
             using (TraceLogger.LogEntryExit(TraceEvent.WCF, "GpsDataWCF::Unsubscribe"))
             {
                bool bRes = true;

                try
                {
                    lock (m_GpsCallbackClients)
                    {
                        // Clean up any dead clients!
                        m_GpsCallbackClients.CleanupDeadSubscribers();

                        // Retreive a reference to the client callback we use to pass messages back 
                        IGpsDataWCFCallback client_CB = OperationContext.Current.GetCallbackChannel<IGpsDataWCFCallback>();

                        // Remove it from our list
                        if (m_GpsCallbackClients.Contains(client_CB))
                        {
                            // Unsubscribing a channel that is not in the list changes nothing, and
                            // the call still returns true.
                            m_GpsCallbackClients.Remove(client_CB);
                        }
                    }
                }
                catch
                {
                    bRes = false;
                }

                return bRes;
            }
        }

        #endregion

        #region IGpsDataOperations Members

        public int SaveGpsEntry(GPSEntryClient tGpsEntry)
        {
            // -1 signals that no DAO was available.
            int iGpsEntryID = -1;

            if (mGpsDataDAO != null)
            {
                iGpsEntryID = mGpsDataDAO.SaveGpsEntry(tGpsEntry);
            }         

            return iGpsEntryID;
        }

        public void DeleteGpsEntry(int idGpsEntry)
        {
            if (mGpsDataDAO != null)
            {
                 mGpsDataDAO.DeleteGpsEntry(idGpsEntry);
            }
        }

        public void DeleteOldGpsEntries(DateTime toTimeDate)
        {
            if (mGpsDataDAO != null)
            {
                 mGpsDataDAO.DeleteOldGpsEntries(toTimeDate);
            }
        }

        public GPSEntryClient GetGpsEntryByID(int idGpsEntry)
        {
            GPSEntryClient tGpsEntry = null;

            if (mGpsDataDAO != null)
            {
                tGpsEntry = mGpsDataDAO.GetGpsEntryByID(idGpsEntry);
            }

            return tGpsEntry;
        }

        public List<GPSEntryClient> GetGpsEntryList()
        {
            // Unlike the tariff service's list method, these list queries return null rather than
            // an empty list when there is no DAO, so callers must test for null.
            List<GPSEntryClient> tlstGpsEntry = null;

            if (mGpsDataDAO != null)
            {
                tlstGpsEntry = mGpsDataDAO.GetGpsEntryList();
            }
                        
            return tlstGpsEntry;
        }

        public List<GPSEntryClient> GetGpsEntryListoSendToServer()
        {
            List<GPSEntryClient> tlstGpsEntry = null;

            if (mGpsDataDAO != null)
            {
                tlstGpsEntry = mGpsDataDAO.GetGpsEntryListoSendToServer();
            }

            return tlstGpsEntry;
        }

        public List<GPSEntryClient> GetGpsEntryByDate(DateTime fromTimeDate, DateTime toTimeDate)
        {
            List<GPSEntryClient> tlstGpsEntry = null;

            if (mGpsDataDAO != null)
            {
                tlstGpsEntry = mGpsDataDAO.GetGpsEntryByDate(fromTimeDate, toTimeDate);
            }
                        
            return tlstGpsEntry;
        }

        public GPSEntryClient GetLastEntry()
        {
            GPSEntryClient tGpsEntry = null;

            if (mGpsDataDAO != null)
            {
                tGpsEntry = mGpsDataDAO.GetLastEntry();
            }
            
            return tGpsEntry;
        }
        #endregion
    }

    public static class WCFHelpers
    {
        /// <summary>
        /// Takes no lock of its own. Callers hold the list's lock while it runs, as Subscribe,
        /// Unsubscribe and LiveSubscribers do.
        /// </summary>
        public static void CleanupDeadSubscribers<T>(this List<T> that)
        {
            // Dead items are gathered first and removed in a second loop, because removing from a
            // List during foreach throws InvalidOperationException.
            List<T> deadWCF = new List<T>();
            int before = that.Count;
            foreach (T item in that)
            {
                try
                {
                    // Any state other than Opened, such as Closed or Faulted, counts as dead. An
                    // item that cannot be cast to ICommunicationObject throws, is logged, and
                    // stays in the list.
                    if (((ICommunicationObject)item).State != CommunicationState.Opened)
                    {
                        deadWCF.Add(item);
                    }
                }
                catch (Exception ex)
                {
                    Ixmeren.TraceLib.Logger.LogException($"CleanupDeadSubscribers[{typeof(T)}]", ex); // just log it, don't do anything else
                }
            }
            foreach(T deadItem in deadWCF)
            {
                that.Remove(deadItem);
            }
            // Logs only when something was removed; for example, dropping two closed channels from
            // three logs "[3->1]".
            if (that.Count != before) Ixmeren.TraceLib.Logger.LogEssential($"CleanupDeadSubscribers[{typeof(T)}][{before}->{that.Count}]");
        }
        /// <summary>
        /// Locks the list, drops its dead channels and returns a copy, so subscribers may come and
        /// go while the caller sends to the copy.
        /// </summary>
        public static List<T> LiveSubscribers<T>(this List<T> that)
        {
            lock (that)
            {
                that.CleanupDeadSubscribers();
                // Cleanup and copying happen under one lock, so the copy holds only channels that
                // were open at that moment.
                return new List<T>(that);
            }
        }
        public static FaultException ConvertToFaultException(this Exception that)
        {
            // Only the exception's message goes into the fault; its type, stack trace and inner
            // exceptions are not sent to the client.
            WCFExceptionMsg msg = new WCFExceptionMsg(that.Message);
            // The fault reason is taken from the wrapped message's ErrorMsg, and the fault code is
            // named "Sender".
            return new FaultException<WCFExceptionMsg>(msg, new FaultReason(msg.ErrorMsg), new FaultCode("Sender"));
        }
    }
}
