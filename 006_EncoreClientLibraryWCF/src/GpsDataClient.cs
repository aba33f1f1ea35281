/*
 * Wraps a duplex WCF proxy for GPS data, keeping one shared instance per process that reads and
 * writes GPS entries and relays server-pushed GPS events. GetInstance creates the object but opens
 * nothing; Start builds the proxy, opens it, subscribes for callbacks and hands its channel to the
 * base class, and Stop reverses this. Every data method first calls RestoreConnection, then
 * forwards to m_Client only if it is non-null, logging and swallowing any exception so callers get
 * a default value instead. The server's callbacks arrive in OnGpsData, which hands each event to
 * every subscriber of OnGpsDataEvent on its own asynchronous call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Ixmeren.TraceLib;
using EncoreUtils;
using EncoreClientLibrary.Types;
using EncoreClientLibraryWCF.GpsDataWCFClient;
using EncoreClientLibrary.Interfaces;

namespace EncoreClientLibraryWCF
{
    /// <summary>
    /// With UseSynchronizationContext off, callbacks are not marshalled to the creating thread's
    /// context; with Reentrant concurrency, a callback can be dispatched to this object while one
    /// of its own outgoing calls is still waiting for a reply.
    /// </summary>
    [System.ServiceModel.CallbackBehaviorAttribute(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public class GpsDataClient : EncoreBaseClient, IGpsDataDAO, IGpsDataOperations, GpsDataWCFClient.IGpsDataWCFCallback
    {
        /// <summary>
        /// Holds the single instance; the endpoint passed on the first successful GetInstance call
        /// is the one it keeps.
        /// </summary>
        private static GpsDataClient cGpsDataClient = null;
        public event GpsDataEventHandler OnGpsDataEvent;
        /// <summary>
        /// Null means the client is stopped or was never started; Start assigns it and Stop clears
        /// it, and every data method checks it before use.
        /// </summary>
        private GpsDataWCFClient.GpsDataWCFClient m_Client;
        public static GpsDataClient GetInstance(string strEndpoint)
        {
            // Only the first call creates the client, so GetInstance("A") followed by
            // GetInstance("B") returns the client built for "A". The caller must still call Start
            // before any data call can reach the server.
            using (TraceLogger.LogEntryExit(TraceLevel.Entry, "GpsDataClient::GetInstance", "{0}", strEndpoint))
            {
                try
                {
                    // If the instance haven't being created then create new one.
                    if (cGpsDataClient == null)
                    {
                        cGpsDataClient = new GpsDataClient(strEndpoint);
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("GpsDataClient::GetInstance", ex);
                    throw ex;
                }

                return cGpsDataClient;
            }
        }
        
        /// <summary>
        /// Private, so the only way to get an instance is GetInstance; it passes the endpoint name
        /// to the base class and opens no channel.
        /// </summary>
        private GpsDataClient(String clientWCFEndPointName)
        : base(clientWCFEndPointName)
        {
        }

        protected override void RestoreConnection()
        {
            // Only a faulted channel or a lost session is rebuilt; a closed or never-opened one is left alone, so
            // calls after Stop still see a null client and do nothing.
            if (m_Client?.State == System.ServiceModel.CommunicationState.Faulted || SessionLost)
            {
                Logger.LogError("GpsDataClient: Connection is faulted, Restoring Connection...");
                // Clearing the field first makes Start skip its Stop branch and go straight to
                // building a new proxy.
                m_Client = null;
                Start();
            }
        }

        public override void Start()
        {
            using (TraceLogger.LogEntryExit(TraceLevel.Entry, "GpsDataClient::Start"))
            {
                try
                {
                    // A proxy in any state other than Opened is torn down, and Stop leaves
                    // m_Client null so the next check builds a fresh one; an already opened proxy
                    // is kept, so calling Start twice does no extra work.
                    if (m_Client != null && m_Client.State != System.ServiceModel.CommunicationState.Opened)
                    {
                        Stop();
                    }
                    if (m_Client == null)
                    {
                        // Passing this as the InstanceContext routes the server's callbacks, such
                        // as OnGpsData, to this object.
                        m_Client = new GpsDataWCFClient.GpsDataWCFClient(new InstanceContext(this), mClientWCFEndPointName);
                        if (mIpAddressOverride != string.Empty)
                        {
                            EncoreClientUtils.OverrideAddress(m_Client.Endpoint, mIpAddressOverride);
                        }
                        // Open must come before Subscribe, which is the first call over the
                        // channel; if Subscribe throws, ClientChannel is not assigned and the
                        // catch below handles the half-built proxy.
                        m_Client.Open();
                        m_Client.Subscribe();
                        ClientChannel = m_Client.InnerChannel;
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("GpsDataClient::Start", ex);
                    // With AutoRecovery the exception is logged and not rethrown; without it the
                    // proxy is torn down and the caller sees the exception.
                    if (AutoRecovery)
                    {
                        AttemptRecoveryAfterException();
                    }
                    else
                    {
                        Stop();
                        throw ex;
                    }
                }
            }
        }

        public override void Stop()
        {
            using (TraceLogger.LogEntryExit(TraceLevel.Entry, "GpsDataClient::Stop"))
            {
                try
                {
                    if (m_Client != null)
                    {
                        // Only an opened proxy can carry the Unsubscribe call and a normal close;
                        // a proxy in any other state is aborted instead.
                        if (m_Client.State == System.ServiceModel.CommunicationState.Opened)
                        {
                            m_Client.Unsubscribe();
                            CloseProxy(m_Client);
                        }
                        else
                        {
                            m_Client.Abort();
                        }
                    }
                    
                }
                catch (FaultException fe)
                {
                    // A fault is logged by its message only, and neither catch rethrows, so the
                    // fields below are cleared on every path.
                    TraceLogger.WriteLine(TraceLevel.Error, fe.Message);
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("GpsDataClient::Stop", ex);
                }
                // After this, RestoreConnection takes no action, because neither a faulted state
                // nor a lost session applies to a null proxy, so data calls do nothing until Start
                // runs again.
                m_Client = null;
                ClientChannel = null;
            }
        }
        /// <summary>
        /// Sends GPS data event.
        /// </summary>
        public void OnGpsData(EventTypeEnum eventType, GPSEntryClient gpsEntryClient)
        {
            using (TraceLogger.LogEntryExit(TraceLevel.Entry, "GpsDataClient::OnGpsData"))
            {
                // If the event handler has receivers, invoke each of them asynchronously
                if (OnGpsDataEvent != null)
                {
                    try
                    {
                        // Calling each handler separately with BeginInvoke keeps a slow subscriber
                        // from holding up the callback thread, and each handler gets its own event
                        // args object. The catch sees only errors raised while starting a call,
                        // not errors thrown inside a handler.
                        foreach (GpsDataEventHandler handler in OnGpsDataEvent.GetInvocationList())
                        {
                            handler.BeginInvoke(this, new GpsDataEventArgs(eventType, gpsEntryClient), null, null);
                        }
                    }
                    catch (Exception ex)
                    {
                        TraceLogger.WriteException("GpsDataClient::OnGpsData", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Save gps data entry.
        /// Return the id of the gps entry inserted to the database.
        /// </summary>
        /// <param name="tGpsEntry"></param>
        public int SaveGpsEntry(GPSEntryClient tGpsEntry)
        {
            using (TraceLogger.LogEntryExit(TraceLevel.Entry, "GpsDataClient::SaveGpsEntry"))
            {
                // Stays 0 when there is no proxy or the call throws, so 0 is what a caller sees on
                // failure.
                int lRetValue = 0;

                try
                {
                    // Rebuilds a faulted proxy or a lost session before the call; if the client is
                    // stopped or the rebuild leaves m_Client null, the call is skipped without any
                    // error.
                    RestoreConnection();
                    if (m_Client != null)
                    {
                        lRetValue = m_Client.SaveGpsEntry(tGpsEntry);
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("GpsDataClient::SaveGpsEntry", ex);
                }

                return lRetValue;
            }
        }

        /// <summary>
        /// Delete gps data entry.
        /// </summary>
        /// <param name="idGpsEntry"></param>
        public void DeleteGpsEntry(int idGpsEntry)
        {
            using (TraceLogger.LogEntryExit(TraceLevel.Entry, "GpsDataClient::DeleteGpsEntry"))
            {
                try
                {
                    RestoreConnection();
                    if (m_Client != null)
                    {
                        m_Client.DeleteGpsEntry(idGpsEntry);
                    }
                }
                catch (Exception ex)
                {
                    // Failures are only logged, so the caller has no signal that the entry was not
                    // deleted.
                    TraceLogger.WriteException("GpsDataClient::DeleteGpsEntry", ex);
                }
            }
        }

        /// <summary>
        /// Delete gps data entries.
        /// </summary>
        /// <param name="toTimeDate"></param>
        public void DeleteOldGpsEntries(DateTime toTimeDate)
        {
            using (TraceLogger.LogEntryExit(TraceLevel.Entry, "GpsDataClient::DeleteOldGpsEntries"))
            {
                try
                {
                    RestoreConnection();
                    if (m_Client != null)
                    {
                        m_Client.DeleteOldGpsEntries(toTimeDate);
                    }
                }
                catch (Exception ex)
                {
                    // As with the other deletes, a failed call is logged and otherwise ignored.
                    TraceLogger.WriteException("GpsDataClient::DeleteOldGpsEntries", ex);
                }
            }
        }


        /// <summary>
        /// Returns gps data entry by gps entry Id.
        /// </summary>
        /// <returns></returns>
        public GPSEntryClient GetGpsEntryByID(int idGpsEntry)
        {
            using (TraceLogger.LogEntryExit(TraceLevel.Entry, "GpsDataClient::GetGpsEntryByID"))
            {
                // Stays null when there is no proxy, the call throws, or the server returns
                // nothing.
                GPSEntryClient List = null;

                try
                {
                    RestoreConnection();
                    if (m_Client != null)
                    {
                        List = m_Client.GetGpsEntryByID(idGpsEntry);
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("GpsDataClient::GetGpsEntryByID", ex);
                }

                return List;
            }
        }

        public List<GPSEntryClient> GetGpsEntryList()
        {
            using (TraceLogger.LogEntryExit(TraceLevel.Entry, "GpsDataClient::GetGpsEntryList"))
            {
                // Starting with an empty list means a stopped client or a failed call returns an
                // empty list, not null. If the server returned a null array, ToList would throw,
                // the catch would log it, and the empty list would still be returned.
                List<GPSEntryClient> List = new List<GPSEntryClient>();

                try
                {
                    RestoreConnection();
                    if (m_Client != null)
                    {
                        List = m_Client.GetGpsEntryList().ToList();
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("GpsDataClient::GetGpsEntryList", ex);
                }

                return List;
            }
        }

        public List<GPSEntryClient> GetGpsEntryListoSendToServer()
        {
            using (TraceLogger.LogEntryExit(TraceLevel.Entry, "GpsDataClient::GetGpsEntryListoSendToServer"))
            {
                List<GPSEntryClient> List = new List<GPSEntryClient>();

                try
                {
                    RestoreConnection();
                    if (m_Client != null)
                    {
                        // Converts the returned array to a List; the empty default from above
                        // covers a stopped client and any failure.
                        List = m_Client.GetGpsEntryListoSendToServer().ToList();
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("GpsDataClient::GetGpsEntryListoSendToServer", ex);
                }

                return List;
            }
        }

        /// <summary>
        /// Returns a list of gps gata entries by a date and time period.
        /// </summary>
        /// <param name="fromTimeDate">From date and time.</param>
        /// <param name="toTimeDate">To date and time.</param>
        /// <returns></returns>
        public List<GPSEntryClient> GetGpsEntryByDate(DateTime fromTimeDate, DateTime toTimeDate)
        {
            using (TraceLogger.LogEntryExit(TraceLevel.Entry, "GpsDataClient::GetGpsEntryByDate"))
            {
                List<GPSEntryClient> List = new List<GPSEntryClient>();

                try
                {
                    RestoreConnection();
                    if (m_Client != null)
                    {
                        // The range is forwarded unchecked, in the order given; a reversed range
                        // is not detected here.
                        List = m_Client.GetGpsEntryByDate(fromTimeDate, toTimeDate).ToList();
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("GpsDataClient::GetGpsEntryByDate", ex);
                }

                return List;
            }
        }

        /// <summary>
        /// Returns the last gps data entry.
        /// </summary>
        /// <returns></returns>
        public GPSEntryClient GetLastEntry()
        {
            using (TraceLogger.LogEntryExit(TraceLevel.Entry, "GpsDataClient::GetLastEntry"))
            {
                // Stays null when there is no proxy, the call throws, or the server returns no
                // entry.
                GPSEntryClient gpsEntry = null;

                try
                {
                    RestoreConnection();
                    if (m_Client != null)
                    {
                        gpsEntry = m_Client.GetLastEntry();
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("GpsDataClient::GetLastEntry", ex);
                }

                return gpsEntry;
            }
        }
    }
}
