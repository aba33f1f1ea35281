/*
 * Forwards tariff saves, deletes and lookups to a duplex WCF tariff service, and raises
 * OnTariffEvent when the service pushes a tariff change. Callers share one instance from
 * GetInstance. Start creates, opens and subscribes the proxy with this object as the callback
 * target, and Stop unsubscribes and closes or aborts it. Every operation first calls
 * RestoreConnection, which rebuilds the proxy through Start when it has faulted or the session is
 * lost, and then calls the service only if a proxy exists. Operation failures are traced and
 * swallowed, and value-returning methods fall back to 0, null or an empty list.
 */
using System;
using System.ServiceModel;
using EncoreClientLibraryWCF.EncoreTariffWCFClient;
using EncoreUtils;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using System.Collections.Generic;

namespace EncoreClientLibraryWCF
{
    /// <summary>
    /// Callbacks skip any UI synchronization context, and Reentrant allows a tariff callback to be
    /// dispatched while an outgoing call from this instance is still waiting for its reply.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public class EncoreTariffClient : EncoreBaseClient, ITariff, ITariffOperations, EncoreTariffWCFClient.ITariffWCFCallback
    {
        /// <summary>
        /// Assigned on the first successful GetInstance call and never cleared here, so later
        /// endpoint arguments have no effect.
        /// </summary>
        static EncoreTariffClient cEncoreTariffClient = null;

        TariffWCFClient m_Client;

        public static EncoreTariffClient GetInstance( string strEndpoint )
        {
            // The using block opens an entry/exit trace scope that closes when the method returns
            // or throws.
            using (TraceLogger.LogEntryExit(5, "EncoreTariffClient::GetInstance", "{0}", new object[] { strEndpoint }))
            {
                try
                {
                    if (cEncoreTariffClient == null)
                    {
                        cEncoreTariffClient = new EncoreTariffClient(strEndpoint);
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("EncoreMailbagClient::GetInstance", ex);
                    // The failure is traced and rethrown, and the field stays null, so a later
                    // call retries construction.
                    throw ex;
                }
                return cEncoreTariffClient;
            }
        }

        private EncoreTariffClient(string clientWCFEndPointName) : base(clientWCFEndPointName) { }
        
        public override void Start( )
        {
            using (TraceLogger.LogEntryExit(5, "EncoreTariffClient::Start"))
            {
                try
                {
                    // Stop aborts a non-Opened proxy and sets m_Client to null, which lets the
                    // next block build a replacement. An Opened proxy is kept, and the method then
                    // does nothing.
                    if (m_Client != null && m_Client.State != CommunicationState.Opened)
                    {
                        Stop();
                    }

                    if (m_Client == null)
                    {
                        // Passing this object in the InstanceContext routes the service's tariff
                        // callbacks to OnTariff on this instance.
                        m_Client = new TariffWCFClient(new InstanceContext(this), mClientWCFEndPointName);

                        // The endpoint address is overridden before Open, because WCF fixes the
                        // address once the channel opens.
                        if (mIpAddressOverride != string.Empty)
                        {
                            EncoreClientUtils.OverrideAddress(m_Client.Endpoint, mIpAddressOverride);
                        }

                        m_Client.Open();

                        // Subscribe is sent only over an opened channel, and ClientChannel is
                        // published only after both steps succeed.
                        m_Client.Subscribe();

                        ClientChannel = m_Client.InnerChannel;
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("EncoreTariffClient::Start", ex);

                    // With AutoRecovery on, the exception stays inside this method and the
                    // recovery routine takes over. Otherwise Stop clears the proxy and the caller
                    // receives the exception.
                    if (AutoRecovery)
                    {
                        AttemptRecoveryAfterException();
                    }
                    else
                    {
                        this.Stop();

                        throw ex;
                    }
                }
            }
        }

        protected override void RestoreConnection()
        {
            // A never-started client (m_Client null) with no lost session matches neither test, so
            // nothing is rebuilt and the operations then skip the service call.
            if (m_Client?.State == CommunicationState.Faulted || SessionLost)
            {
                Ixmeren.TraceLib.Logger.LogError("EncoreTariffClient: Connection is faulted, Restoring Connection...");
                // Nulling the field makes Start bypass Stop and always build a new proxy. Without
                // it, a lost session on a proxy still reporting Opened would be kept as it is.
                m_Client = null;
                Start();
            }
        }

        public override void Stop( )
        {
            using (TraceLogger.LogEntryExit(5, "EncoreTariffClient::Stop"))
            {
                try
                {
                    if (m_Client != null)
                    {
                        // Unsubscribe and a graceful close need an Opened channel. A faulted or
                        // closed one is aborted, which does not contact the service.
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
                    TraceLogger.WriteLine(1, ex.Message);
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("EncoreTariffClient::Stop", ex);
                }

                // Reset even when closing failed, so Start afterwards always builds a new proxy
                // and ClientChannel never points at a discarded one.
                m_Client = null;

                this.ClientChannel = null;
            }
        }

        public event TariffEventHandler OnTariffEvent;

        public void OnTariff(EventTypeEnum eventType, Tariff tTariff)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreTariffClient::OnTariff"))
            {
                if (OnTariffEvent != null)
                {
                    try
                    {
                        // Every subscriber is invoked asynchronously on the thread pool with its
                        // own event args, so the callback returns without waiting for handlers.
                        // The catch sees only failures to start an invocation.
                        foreach (TariffEventHandler handler in OnTariffEvent.GetInvocationList())
                            handler.BeginInvoke(this, new TariffEventArgs(eventType, tTariff), null, null);
                    }
                    catch (Exception ex)
                    {
                        TraceLogger.WriteException("EncoreTariffClient::OnTariff", ex);
                    }
                }
            }
        }

        public int SaveTariff(Tariff tTariff)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreTariffClient::SaveTariff"))
            {
                // Stays 0 when there is no proxy or the call throws, so a 0 result cannot tell
                // failure apart from whatever the service returns.
                int         idTariff            = 0;

                try
                {
                    RestoreConnection();

                    if (m_Client != null)
                    {
                        idTariff = m_Client.SaveTariff(tTariff);
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("EncoreTariffClient::SaveTariff", ex);
                }

                return idTariff;
            }
        }

        public int SaveTariffOnly(Tariff tTariff)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreTariffClient::SaveTariffOnly"))
            {
                int idTariff = 0;

                try
                {
                    RestoreConnection();

                    if (m_Client != null)
                    {
                        idTariff = m_Client.SaveTariffOnly(tTariff);
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("EncoreTariffClient::SaveTariffOnly", ex);
                }

                return idTariff;
            }
        }

        public void DeleteTariff(int idTariff)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreTariffClient::DeleteTariff"))
            {
                try
                {
                    RestoreConnection();

                    // With no proxy the delete is skipped, and errors are only traced, so the
                    // caller cannot tell whether the delete reached the service.
                    m_Client?.DeleteTariff(idTariff);
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("EncoreTariffClient::DeleteTariff", ex);
                }
            }
        }

        public void DeleteTariffOnly(int idTariff)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreTariffClient::DeleteTariffOnly"))
            {
                try
                {
                    RestoreConnection();

                    m_Client?.DeleteTariffOnly(idTariff);
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("EncoreTariffClient::DeleteTariffOnly", ex);
                }
            }
        }

        public Tariff GetTariffByUniqueID(string uniqueID)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreTariffClient::GetTariffByUniqueID"))
            {
                // Null is returned both when no tariff comes back and when the service could not
                // be reached.
                Tariff  tTariff = null;

                try
                {
                    RestoreConnection();

                    if (m_Client != null)
                    {
                        tTariff = m_Client.GetTariffByUniqueID(uniqueID);
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("EncoreTariffClient::GetTariffByUniqueID", ex);
                }

                return tTariff;
            }
        }

        public TariffList GetTariffList(int iIDMailbox)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreTariffClient::GetTariffList"))
            {
                // Created before the call, so callers always get a list object, even an empty one
                // after a failure.
                TariffList  ltTariff        = new TariffList();

                try
                {
                    RestoreConnection();

                    if (m_Client != null)
                    {
                        // If GetTariffList or AddRange throws, the exception is traced and the
                        // list returned may be empty.
                        ltTariff.AddRange(m_Client.GetTariffList(iIDMailbox));
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("EncoreTariffClient::GetTariffList", ex);
                }

                return ltTariff;
            }
        }
    }
}
