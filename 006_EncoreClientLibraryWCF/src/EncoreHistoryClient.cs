/*
 * Wraps a duplex WCF proxy to the history service behind one process-wide instance, which the
 * first GetInstance call creates. Start builds, opens and subscribes the proxy with this object as
 * the callback target. Client messages pushed by the service therefore arrive in OnClientMessage
 * and are passed on asynchronously to OnClientMessageEvent subscribers. Each outgoing call first
 * runs RestoreConnection, which rebuilds a faulted proxy or a lost session through Start. It then
 * calls through m_Client only when a proxy exists, and logs and swallows any failure. Stop
 * unsubscribes and closes, or aborts, the proxy and clears both m_Client and ClientChannel.
 */
using Ixmeren.TraceLib;
using System;
using System.ServiceModel;
using EncoreClientLibraryWCF.EncoreHistoryWCFClient;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreUtils;

namespace EncoreClientLibraryWCF
{
    /// <summary>
    /// UseSynchronizationContext = false keeps service callbacks off any UI synchronization
    /// context. Reentrant lets a callback be dispatched while this instance is waiting on an
    /// outgoing call.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public class EncoreHistoryClient : EncoreBaseClient, IHistory, IHistoryOperations, EncoreHistoryWCFClient.IHistoryWCFCallback
    { 
        /// <summary>
        /// Set once and never reset here, so the endpoint name from the first successful
        /// GetInstance call is the one used; later arguments are ignored.
        /// </summary>
        static EncoreHistoryClient _encoreHistoryClient = null;

        HistoryWCFClient m_Client;

        public static EncoreHistoryClient GetInstance(string strEndpoint)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreTariffClient::GetInstance", "{0}", new object[] { strEndpoint }))
            {
                try
                {
                    if (_encoreHistoryClient == null)
                    {
                        _encoreHistoryClient = new EncoreHistoryClient(strEndpoint);
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("EncoreMailbagClient::GetInstance", ex);
                    // A failed construction leaves the shared field null, so the next GetInstance
                    // call tries again.
                    throw ex;
                }
                return _encoreHistoryClient;
            }
        }

        private EncoreHistoryClient(string clientWCFEndPointName) : base(clientWCFEndPointName) { }

        protected override void RestoreConnection()
        {
            // Only a Faulted channel or a lost session is rebuilt here; a Closed or never-started client is left as
            // it is, and the callers then skip the call through the null-conditional.
            if (m_Client?.State == CommunicationState.Faulted || SessionLost) 
            {
                Logger.LogError("EncoreHistoryClient: Connection is faulted, Restoring Connection...");
                // Clearing the field first makes Start skip its Stop step and build a new proxy
                // even when the old one still reports Opened, which Start alone would keep. The
                // old proxy is then neither unsubscribed nor aborted.
                m_Client = null;
                Start();
            }
        }

        public override void Start()
        {
            try
            {
                // A proxy in any state other than Opened is torn down first. An already Opened
                // proxy makes Start do nothing.
                if (m_Client != null && m_Client.State != CommunicationState.Opened)
                {
                    Stop();
                }

                if (m_Client == null)
                {
                    // The InstanceContext wraps this object, so the service's callbacks are
                    // dispatched to OnClientMessage on this instance.
                    m_Client = new HistoryWCFClient(new InstanceContext(this), mClientWCFEndPointName);

                    // The override has to be applied before Open, because a WCF endpoint address
                    // cannot be changed once the channel is open.
                    if (mIpAddressOverride != string.Empty)
                    {
                        EncoreClientUtils.OverrideAddress(m_Client.Endpoint, mIpAddressOverride);
                    }

                    m_Client.Open();

                    // Subscribe runs only after Open succeeds, and ClientChannel is assigned last,
                    // so neither step happens if an earlier one throws.
                    m_Client.Subscribe();

                    ClientChannel = m_Client.InnerChannel;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("EncoreHistoryClient::Start", ex);

                // With AutoRecovery on, the exception goes to the recovery routine and not to the
                // caller. Otherwise Stop discards the partly built proxy before the rethrow.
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

        public override void Stop()
        {
            try
            {
                if (m_Client != null)
                {
                    // Only an Opened proxy can take Unsubscribe and a graceful close. Any other
                    // state is aborted, which sends nothing to the service.
                    if (m_Client.State == CommunicationState.Opened)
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
            catch (FaultException ex)
            {
                Logger.LogError(ex.Message);
            }
            catch (Exception ex)
            {
                Logger.LogException("EncoreHistoryClient::Stop", ex);
            }

            // Cleared even when closing threw, so the next Start always builds a fresh proxy.
            m_Client = null;

            ClientChannel = null;
        }

        public event ClientMessageEventHandler OnClientMessageEvent;

        public void OnClientMessage(EventTypeEnum eventType, ClientMessage clientMessage)
        {
            if (OnClientMessageEvent != null)
            {
                try
                {
                    // Each handler is started separately on a thread-pool thread with its own
                    // event args, so a slow subscriber does not hold the service callback. The
                    // catch covers only starting the invocations, not errors thrown inside a
                    // handler.
                    foreach (ClientMessageEventHandler handler in OnClientMessageEvent.GetInvocationList())
                        handler.BeginInvoke(this, new ClientMessageEventArgs(eventType, clientMessage), null, null);
                }
                catch (Exception ex)
                {
                    Logger.LogException("EncoreHistoryClient::OnClientMessage", ex);
                }
            }
        }

        public void AddClientMessage(ClientMessage clientMessage)
        {
            try
            {
                RestoreConnection();

                // With no proxy the message is dropped without notice, and failures are only
                // logged, so the caller gets no sign either way.
                m_Client?.AddClientMessage(clientMessage);
            }
            catch (Exception ex)
            {
                Logger.LogException("EncoreHistoryClient::AddClientMessage", ex);
            }
        }

        public long GetRemainingQuota(int idUserData, QuotaLimitType quotaLimit, QuotaPeriodType quotaPeriod, int limit)
        {
            // Starting from limit means a missing proxy or a failed call reports the whole limit
            // as remaining; for example, limit 50 with the service unreachable returns 50.
            long retValue = limit;

            try
            {
                RestoreConnection();

                if (m_Client != null)
                {
                    retValue = m_Client.GetRemainingQuota(idUserData, quotaLimit, quotaPeriod, limit);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("EncoreHistoryClient::GetRemainingQuota", ex);
            }

            return retValue;
        }
    }
}
