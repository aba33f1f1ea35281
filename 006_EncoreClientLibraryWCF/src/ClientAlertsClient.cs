/*
 * Wraps the client-alerts WCF service in the same shape as the other service clients. GetInstance
 * returns one shared instance, Start opens and subscribes a duplex channel, and the service's
 * OnClientAlert callbacks are relayed to OnClientAlertEvent subscribers on thread-pool threads.
 * Each save, delete and get first calls RestoreConnection, which rebuilds the proxy via Start only
 * when it has faulted or the session is lost. The call is then forwarded to m_Client if it is not
 * null. Errors in these operations are logged and swallowed, so callers see default results
 * instead of exceptions.
 */
using System;
using System.ServiceModel;
using Ixmeren.TraceLib;
using EncoreUtils;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;

namespace EncoreClientLibraryWCF
{
    /// <summary>
    /// Callbacks run on WCF threads rather than a captured synchronization context, and they may
    /// re-enter this instance while an outgoing call is pending.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode= ConcurrencyMode.Reentrant)]
    public class ClientAlertsClient : EncoreBaseClient, IClientAlerts, IClientAlertsOperations, ClientAlertsWCFClient.IClientAlertsWCFCallback
    {
        /// <summary>
        /// only supports one EncoreClient to be created
        /// </summary>
        static ClientAlertsClient cClientAlertsClient = null;
        /// <summary>
        /// Null until Start succeeds and again after Stop; every operation checks it before calling
        /// through.
        /// </summary>
        ClientAlertsWCFClient.ClientAlertsWCFClient m_Client;
        /// <summary>
        /// Gets an instance of the ClientAlertsClient
        /// </summary>
        /// <param name="strEndpoint">endpoint by which to connect to the service hosting ClientAlerts</param>
        /// <returns>an instance of the ClientAlertsClient</returns>
        public static ClientAlertsClient GetInstance(string strEndpoint)
        {
            using (TraceLogger.LogEntryExit(5, "ClientAlertsClient::GetInstance", "{0}", strEndpoint))
            {
                try
                {
                    // Only the first call's endpoint name is used. The constructor just stores it
                    // in the base class without opening anything, so Start is still required.
                    if (cClientAlertsClient == null)
                    {
                        cClientAlertsClient = new ClientAlertsClient( strEndpoint);
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("ClientAlertsClient::GetInstance", ex);
                    throw ex;
                }
                return cClientAlertsClient;
            }
        }

        /// <summary>
        /// constructor for the single instance of the ClientAlertsClientWCF.
        /// passing the first invocation endpoint string causes the initialization of the connection to WCF service.
        /// Any user can create an instance of this class containing the same endpoint and the class will return the existing connection and does not create a duplicate. 
        /// </summary>
        /// <param name="clientWCFEndPointName">WCF Host path of this service</param>
        ClientAlertsClient(string clientWCFEndPointName)
            : base( clientWCFEndPointName)
        {
        }

        /// <summary>
        /// Only a Faulted channel or a lost session triggers a rebuild; a null channel is left as it is.
        /// </summary>
        protected override void RestoreConnection()
        {
            if (m_Client?.State == CommunicationState.Faulted || SessionLost)
            {
                Logger.LogError("ClientAlertsClient: Connection is faulted, Restoring Connection...");
                // Clearing the field first makes Start skip its Stop step and go straight to
                // building a new proxy.
                m_Client = null;
                Start();
            }
        }


        /// <summary>
        /// Method used to start a WCFClient
        /// </summary>
        public override void Start()
        {
            using (TraceLogger.LogEntryExit(5, "ClientAlertsClient::Start"))
            {
                try
                {
                    // Any existing proxy that is not Opened is torn down here, so the next block
                    // replaces it.
                    if (m_Client != null && m_Client.State != CommunicationState.Opened)
                    {
                        Stop();
                    }

                    if (m_Client == null)
                    {
                        // This object is the callback target, so OnClientAlert runs on it when the
                        // service pushes an alert change.
                        m_Client = new ClientAlertsWCFClient.ClientAlertsWCFClient(new InstanceContext(this), mClientWCFEndPointName);
                        // The override is applied before Open, since the address is fixed once the
                        // channel opens.
                        if (mIpAddressOverride != string.Empty)
                        {
                            EncoreClientUtils.OverrideAddress(m_Client.Endpoint, mIpAddressOverride);
                        }
                        m_Client.Open();
                        m_Client.Subscribe();
                        // Assigned only once Open and Subscribe have both succeeded.
                        this.ClientChannel= m_Client.InnerChannel;
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("ClientAlertsClient::Start", ex);

                    // With AutoRecovery the exception stops here and recovery is left to the base
                    // class. Otherwise Stop cleans up the partial proxy before the exception is
                    // rethrown.
                    if (this.AutoRecovery)
                    {
                        this.AttemptRecoveryAfterException();
                    }
                    else
                    {
                        Stop();
                        throw ex;
                    }
                }
            }
        }

        /// <summary>
        /// stops the WCF service and closes the bindings
        /// </summary>
        public override void Stop()
        {
            using (TraceLogger.LogEntryExit(5, "ClientAlertsClient::Stop"))
            {
                try
                {
                    if (m_Client != null)
                    {
                        // Only an opened channel is unsubscribed and closed gracefully; a proxy in
                        // any other state is aborted.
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
                    TraceLogger.WriteException("ClientAlertsClient::Stop", ex);
                }

                // Reset after the try/catch, so a failed unsubscribe or close still leaves the
                // instance ready for a fresh Start.
                m_Client = null;
                ClientChannel = null;
            }
        }

        public event ClientAlertEventHandler OnClientAlertEvent;

      

        #region IClientAlertOperations Members

        public void SaveClientAlert(ClientAlert clientAlert)
        {
            using (TraceLogger.LogEntryExit(5, "ClientAlertsClient::SaveClientAlert"))
            {
                try
                {
                    RestoreConnection();
                    if (m_Client != null)
                    {
                        m_Client.SaveClientAlert(clientAlert);
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("ClientAlertsClient::SaveClientAlert", ex);
                }
            }
        }

        public void DeleteClientAlert(ClientAlert clientAlert)
        {
            using (TraceLogger.LogEntryExit(5, "ClientAlertsClient::DeleteClientAlert"))
            {
                try
                {
                    RestoreConnection();
                    if (m_Client != null)
                    {
                        m_Client.DeleteClientAlert(clientAlert);
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("ClientAlertsClient::DeleteClientAlert", ex);
                }
            }
        }

        public ClientAlerts GetClientAlerts()
        {
            using (TraceLogger.LogEntryExit(5, "ClientAlertsClient::GetClientAlerts"))
            {
                // The collection starts empty, so a missing proxy or a failed call yields an empty
                // collection, never null.
                ClientAlerts caAlertList = new ClientAlerts();
                try
                {
                    RestoreConnection();
                    if (m_Client != null)
                    {
                        caAlertList.AddRange(m_Client.GetClientAlerts());
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("ClientAlertsClient::GetClientAlerts", ex);
                }
                return caAlertList;
            }
        }
        #endregion

        #region ICallback handling

        public void OnClientAlert(EventTypeEnum eventType, ClientAlert clientAlert)
        {
            using (TraceLogger.LogEntryExit(5, "ClientAlertsClient::OnClientAlertEvent"))
            {
                if (OnClientAlertEvent != null)
                {
                    try
                    {
                        foreach (ClientAlertEventHandler handler in OnClientAlertEvent.GetInvocationList())
                        {
                            // Each subscriber is queued separately on the thread pool with its own
                            // ClientAlertEventArgs, so the callback returns without waiting for
                            // handlers. The catch covers only the queuing, not the handler bodies.
                            handler.BeginInvoke(this, new ClientAlertEventArgs(eventType, clientAlert), null, null);
                        }
                    }
                    catch (Exception ex)
                    {
                        TraceLogger.WriteException("BackupInfoClient::OnBackupInfo", ex);
                    }
                }
            }
        }

        public void SaveClientAlertNoExport(ClientAlert clientAlert)
        {
            using (TraceLogger.LogEntryExit(5, "ClientAlertsClient::SaveClientAlertNoExport"))
            {
                try
                {
                    RestoreConnection();
                    if (m_Client != null)
                    {
                        // Same guard-and-forward flow as SaveClientAlert, but it calls the
                        // service's NoExport operation.
                        m_Client.SaveClientAlertNoExport(clientAlert);
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("ClientAlertsClient::SaveClientAlertNoExport", ex);
                }
            }
        }
        public void DeleteClientAlertNoExport(ClientAlert clientAlert)
        {
            using (TraceLogger.LogEntryExit(5, "ClientAlertsClient::DeleteClientAlertNoExport"))
            {
                try
                {
                    RestoreConnection();
                    if (m_Client != null)
                    {
                        // Same guard-and-forward flow as DeleteClientAlert, calling the service's
                        // NoExport operation.
                        m_Client.DeleteClientAlertNoExport(clientAlert);
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("ClientAlertsClient::DeleteClientAlertNoExport", ex);
                }
            }
        }
        public ClientAlert GetClientAlert(string strUniqueID)
        {
            using (TraceLogger.LogEntryExit(5, "ClientAlertsClient::GetClientAlert"))
            {
                // Defaults to an empty ClientAlert, so without a proxy or after a failure the
                // caller gets that blank instance. If the service itself returns null, null is
                // what comes back.
                ClientAlert ca = new ClientAlert();
                try
                {
                    RestoreConnection();
                    if (m_Client != null)
                    {
                        ca = m_Client.GetClientAlert(strUniqueID);
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("ClientAlertsClient::GetClientAlert", ex);
                }
                return ca;
            }
        }
        #endregion

    }
}
