/*
 * Client-side wrapper for the backup-info WCF service. GetInstance lazily creates one shared
 * instance. Start opens a duplex channel and subscribes to it. The service's callbacks arrive on
 * this object and are passed to OnBackupInfoEvent and OnBackupStatusStateEvent subscribers on
 * thread-pool threads. Each outgoing operation first calls RestoreConnection, which rebuilds the
 * proxy through Start when the channel has faulted or the session is lost, then forwards the call
 * to m_Client. Stop unsubscribes, closes or aborts the channel, and clears m_Client and
 * ClientChannel so a later Start begins fresh. Operation failures are logged and turned into
 * default results rather than thrown.
 */
using System;
using System.ServiceModel;
using Ixmeren.TraceLib;
using EncoreUtils;
using EncoreClientLibrary.Types;
using EncoreClientLibrary.Interfaces;

namespace EncoreClientLibraryWCF
{
    /// <summary>
    /// Callbacks are not marshalled to a captured synchronization context. Reentrant lets a
    /// callback reach this instance while one of its own outgoing calls is still in progress.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public class BackupInfoClient : EncoreBaseClient, IBackupInfoDAO, IBackupInfoOperations, BackupInfoWCFClient.IBackupInfoWCFCallback
    {
        /// <summary>
        /// only supports one EncoreClient to be created
        /// </summary>
        static BackupInfoClient cBackupInfoClient = null;
        /// <summary>
        /// The live generated proxy. It is null before Start, after Stop and while
        /// RestoreConnection rebuilds it, so every operation null-checks it.
        /// </summary>
        BackupInfoWCFClient.BackupInfoWCFClient m_Client;
        /// <summary>
        /// Gets an instance of the BackupInfoClient
        /// </summary>
        /// <param name="strEndpoint">endpoint by which to connect to the service hosting BackupInfo</param>
        /// <returns>an instance of the BackupInfoClient</returns>
        public static BackupInfoClient GetInstance(string strEndpoint)
        {
            using (TraceLogger.LogEntryExit(5, "BackupInfoClient::GetInstance", "{0}", strEndpoint))
            {
                try
                {
                    // The endpoint name matters only on the first call; later calls return the
                    // existing instance whatever name they pass. Construction only hands the name
                    // to the base class, and no channel exists until Start runs.
                    if (cBackupInfoClient == null)
                    {
                        cBackupInfoClient = new BackupInfoClient( strEndpoint);
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("BackupInfoClient::GetInstance", ex);
                    throw ex;
                }
                return cBackupInfoClient;
            }            
        }

        /// <summary>
        /// constructor for the single instance of the BackupInfoClientWCF.
        /// passing the first invocation endpoint string causes the initialization of the connection to WCF service.
        /// Any user can create an instance of this class containing the same endpoint and the class will return the existing connection and does not create a duplicate. 
        /// </summary>
        /// <param name="clientWCFEndPointName">WCF Host path of this service</param>
        BackupInfoClient(string clientWCFEndPointName)
            : base(clientWCFEndPointName)
        {
        }

        /// <summary>
        /// Only a Faulted channel or a lost session is rebuilt. A null client stays null, and the operations below
        /// then do nothing and return their defaults.
        /// </summary>
        protected override void RestoreConnection()
        {
            if (m_Client?.State == CommunicationState.Faulted || SessionLost)
            {
                Logger.LogError("BackupInfoClient: Connection is faulted, Restoring Connection...");
                m_Client = null;
                Start();
            }
        }

        /// <summary>
        /// Method used to start a WCFClient
        /// </summary>
        public override void Start()
        {
            using (TraceLogger.LogEntryExit(5, "BackupInfoClient::Start"))
            {
                try
                {
                    // A proxy that exists but is not Opened (for example Created or Faulted) is
                    // torn down by Stop, which nulls m_Client, so the block below builds a
                    // replacement. An already opened proxy is kept, and Start then does nothing.
                    if (m_Client != null && m_Client.State != CommunicationState.Opened)
                    {
                        Stop();
                    }

                    if (m_Client == null)
                    {
                        // Wrapping this object in the InstanceContext makes it the receiver of the
                        // duplex callbacks OnBackupInfo and OnBackupStatusState.
                        m_Client = new BackupInfoWCFClient.BackupInfoWCFClient(new InstanceContext(this), mClientWCFEndPointName);
                        // The override must be applied to the endpoint before Open, because the
                        // channel is bound to its address when it opens.
                        if (mIpAddressOverride != string.Empty)
                        {
                            EncoreClientUtils.OverrideAddress(m_Client.Endpoint, mIpAddressOverride);
                        }
                        m_Client.Open();
                        // Subscribe is an outgoing call on the channel, so it has to follow Open.
                        m_Client.Subscribe();
                        // ClientChannel is assigned only after Open and Subscribe both succeed, so
                        // it never refers to a channel that failed to start.
                        ClientChannel= m_Client.InnerChannel;
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("BackupInfoClient::Start", ex);

                    // With AutoRecovery the exception is not rethrown and recovery is handed to
                    // the base class. m_Client keeps whatever value it had when the failure
                    // occurred.
                    if (AutoRecovery)
                    {
                        AttemptRecoveryAfterException();
                    }
                    else
                    {
                        // Without AutoRecovery, Stop aborts the half-built proxy and clears both
                        // fields before the exception reaches the caller.
                        Stop();
                        throw ex;
                    }
                }
            }   
        }

        public override void Stop()
        {
            using (TraceLogger.LogEntryExit(5, "BackupInfoClient::Stop"))
            {
                try
                {
                    if (m_Client != null)
                    {
                        // An opened channel is unsubscribed and then closed through CloseProxy.
                        // Any other state is aborted, since a graceful close of a faulted channel
                        // would throw.
                        if (m_Client.State == CommunicationState.Opened)
                        {
                            m_Client.Unsubscribe();
                            CloseProxy(m_Client);
                        }
                        else
                            m_Client.Abort();
                    }
                }
                catch (FaultException ex)
                {
                    TraceLogger.WriteLine(1, ex.Message);
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("BackupInfoClient::Stop", ex);
                }

                // These run after the try/catch, so the instance is reset even when Unsubscribe or
                // closing throws.
                m_Client = null;
                ClientChannel = null;
            }
        }

        #region OnBackupInfoEvent
        public event BackupInfoEventHandler OnBackupInfoEvent;
        #endregion OnBackupInfoEvent

        #region OnBackupStatusStateEvent
        public event BackupStatusEventHandler OnBackupStatusStateEvent;
        #endregion OnBackupStatusStateEvent

        public void OnBackupInfo(EventTypeEnum eventType, BackupInfo backupInfo)
        {
            using (TraceLogger.LogEntryExit(5, "BackupInfoClient::OnBackupInfo"))
            {
                if (OnBackupInfoEvent != null)
                {
                    try
                    {
                        foreach (BackupInfoEventHandler handler in OnBackupInfoEvent.GetInvocationList())
                        {
                            // BeginInvoke queues each subscriber on the thread pool, so a slow
                            // handler does not hold the WCF callback thread, and each handler gets
                            // its own BackupInfoEventArgs. The catch covers only the queuing,
                            // because handler bodies run later on other threads.
                            handler.BeginInvoke(this, new BackupInfoEventArgs(eventType, backupInfo),null, null);
                        }
                    }
                    catch (Exception ex)
                    {
                        TraceLogger.WriteException("BackupInfoClient::OnBackupInfo", ex);
                    }
                }
            }
        }

        #region IBackupInfoDB
        public BackupInfoList GetBackupInfoList()
        {
            using (TraceLogger.LogEntryExit(5, "BackupInfoClient::GetBackupInfoList"))
            {
                // The list starts empty, so a missing proxy or a failed call gives the caller an
                // empty list rather than null.
                BackupInfoList biList = new BackupInfoList();
                try
                {
                    RestoreConnection();
                    if (m_Client != null)
                    {
                        biList.AddRange(m_Client.GetBackupInfoList());
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("BackupInfoClient::GetBackupInfoList", ex);
                }
                return biList;
            }
        }

        public BackupInfoList GetPendingBackupInfoList()
        {
            using (TraceLogger.LogEntryExit(5, "BackupInfoClient::GetPendingBackupInfoList"))
            {
                // Same empty-list default as GetBackupInfoList; the pending query differs only in
                // the service operation it calls.
                BackupInfoList biList = new BackupInfoList();
                try
                {
                    RestoreConnection();
                    if (m_Client != null)
                    {
                        biList.AddRange(m_Client.GetPendingBackupInfoList());
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("BackupInfoClient::GetBackupInfoList", ex);
                }
                return biList;
            }
        }

        public void SaveBackupInfo(BackupInfo biBackup)
        {
            using (TraceLogger.LogEntryExit(5, "BackupInfoClient::SaveBackupInfo"))
            {
                try
                {
                    RestoreConnection();
                    if (m_Client != null)
                    {
                        m_Client.SaveBackupInfo(biBackup);
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("BackupInfoClient::SaveBackupInfo", ex);
                }
            }
        }

        public BackupInfo GetBackupInfo(int iIDBackupInfo)
        {
            using (TraceLogger.LogEntryExit(5, "BackupInfoClient::GetBackupInfo"))
            {
                // null is returned both when the service has no such entry and when the call could
                // not be made at all.
                BackupInfo bi = null;
                try
                {
                    RestoreConnection();
                    if (m_Client != null)
                    {
                        bi = m_Client.GetBackupInfo(iIDBackupInfo);
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("BackupInfoClient::GetBackupInfo", ex);
                }
                return bi;
            }
        }

        public BackupSchedule GetBackupSchedule()
        {
            using (TraceLogger.LogEntryExit(5, "BackupInfoClient::GetBackupSchedule"))
            {
                // As in GetBackupInfo, null stands both for no schedule and for a call that did
                // not happen or failed.
                BackupSchedule bs = null;
                try
                {
                    RestoreConnection();
                    if (m_Client != null)
                    {
                        bs = m_Client.GetBackupSchedule();
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("BackupInfoClient::GetBackupSchedule", ex);
                }
                return bs;
            }
        }

        public void SetBackupSchedule(BackupSchedule bsSchedule)
        {
            using (TraceLogger.LogEntryExit(5, "BackupInfoClient::SetBackupSchedule"))
            {
                try
                {
                    RestoreConnection();
                    if (m_Client != null)
                    {
                        m_Client.SetBackupSchedule(bsSchedule);
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("BackupInfoClient::SetBackupSchedule", ex);
                }
            }
        }

        /// <summary>
        /// Failures are only logged, so the caller cannot tell whether any backups were deleted.
        /// </summary>
        public void DeleteBackups(int iLimit, string userCredentials)
        {
            try
            {
                RestoreConnection();
                if (m_Client != null)
                {
                    m_Client.DeleteBackups(iLimit, userCredentials);
                }
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("BackupInfoClient::DeleteBackups", ex);
            }
        }
        public bool DeleteBackup(BackupInfo backup)
        {
            // false covers both a refusal by the service and a call that never reached it.
            bool bDeleted = false;
            try
            {
                RestoreConnection();
                if (m_Client != null)
                {
                    bDeleted = m_Client.DeleteBackup(backup);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("BackupInfoClient::DeleteBackups", ex);
            }
            return bDeleted;
        }
        #endregion IBackupInfoDB

        #region IBackupInfoOperationsCallback
        public void FireOnBackupStatusStateEvent(BackupStatusHelper backupHelper)
        {
            try
            {
                RestoreConnection();
                // Outgoing call that hands the status helper to the service. The null-conditional
                // skips it silently when no proxy exists.
                m_Client?.FireOnBackupStatusStateEvent(backupHelper);
            }
            catch (Exception ex)
            {
                Logger.LogException("BackupInfoClient::FireOnBackupStatusStateEvent", ex);
            }
        }

        public void OnBackupStatusState(BackupStatusHelper backupHelper)
        {
            if (OnBackupStatusStateEvent != null)
            {
                try
                {
                    foreach (BackupStatusEventHandler handler in OnBackupStatusStateEvent.GetInvocationList())
                    {
                        // Same thread-pool fan-out as OnBackupInfo, here for status updates the
                        // service pushes back, with a new BackupStatusStateEventArgs per handler.
                        handler.BeginInvoke(this, new BackupStatusStateEventArgs(backupHelper), null, null);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException("BackupInfoClient::OnBackupStatusState", ex);
                }
            }
        }
        #endregion IBackupInfoOperationsCallback
    }
}
