/*
 * Gives the process one duplex WCF client for mailbags, message headers, message previews and
 * mailbox state, and relays the server's callbacks for those items to local events. Start opens
 * the proxy with this object as callback receiver and subscribes. Stop unsubscribes, closes or
 * aborts the proxy, and clears it. Every forwarding method calls RestoreConnection first, which
 * replaces a faulted proxy or lost session. The mailbox-state and mailbag reads and
 * UpdateMailboxState log and swallow errors. The save, delete, preview and header-update calls let
 * exceptions reach the caller.
 */
using System;
using System.ServiceModel;
using EncoreClientLibraryWCF.EncoreMailbagWCFClient;
using EncoreUtils;
using EncoreClientLibrary.Types;
using Ixmeren.TraceLib;
using EncoreClientLibrary.Interfaces;

namespace EncoreClientLibraryWCF
{
    /// <summary>
    /// Callbacks do not wait for the caller's synchronization context, and the callback object is
    /// reentrant. OnMailbag, OnMailboxState and OnMessageHeaders can therefore arrive on WCF
    /// threads while other calls are in progress.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public class EncoreMailbagClient : EncoreBaseClient, IMailbagDAO, EncoreMailbagWCFClient.IMailbagWCFCallback
    {
        /// <summary>
        /// Single instance for the process, created by the first GetInstance call.
        /// </summary>
        private static EncoreMailbagClient cEncoreMailbagClient = null;

        private MailbagWCFClient m_Client;

        /// <summary>
        /// The endpoint name matters only on the first call; later calls return the existing
        /// instance. The returned client is not yet started.
        /// </summary>
        public static EncoreMailbagClient GetInstance(string strEndpoint)
        {
            // The disposable trace scope logs entry and exit around the lookup, including when the
            // constructor throws.
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagClient::GetInstance()", "{0}", strEndpoint))
            {
                try
                {
                    if(cEncoreMailbagClient == null)
                    {
                        cEncoreMailbagClient = new EncoreMailbagClient(strEndpoint);
                    }
                }
                catch(Exception exp)
                {
                    TraceLogger.WriteException("EncoreMailbagClient::GetInstance", exp);
                    throw exp;
                }
                return cEncoreMailbagClient;
            }
        }

        private EncoreMailbagClient(string clientWCFEndPointName) : base(clientWCFEndPointName)
        {

        }


        /// <summary>
        /// Only a Faulted proxy or a lost session is replaced; a Closed or never-started proxy is left as it is, so
        /// callers that dereference m_Client directly can still hit a null or unusable proxy.
        /// </summary>
        protected override void RestoreConnection()
        {
            if (m_Client?.State == CommunicationState.Faulted || SessionLost)
            {
                Logger.LogError("EncoreMailbagClient: Connection is faulted, Restoring Connection...");
                m_Client = null;
                Start();
            }
        }


        public override void Start()
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagClient::Start()"))
            {
                try
                {
                    // A proxy in any state other than Opened is discarded through Stop. That nulls
                    // m_Client, so the block below rebuilds it; an Opened proxy is kept as it is.
                    if (m_Client != null)
                    {
                        if (m_Client.State != CommunicationState.Opened)
                        {
                            Stop();
                        }
                    }

                    if (m_Client == null)
                    {
                        // Passing this as the InstanceContext routes the OnMailbag, OnMailboxState
                        // and OnMessageHeaders callbacks to this object.
                        m_Client = new MailbagWCFClient(new InstanceContext(this), mClientWCFEndPointName);

                        if (this.mIpAddressOverride != string.Empty)
                        {
                            EncoreClientUtils.OverrideAddress(m_Client.Endpoint, mIpAddressOverride);
                        }

                        // Open must come before Subscribe, which is itself a service call.
                        // ClientChannel is set only once both succeed, so a failure leaves the
                        // base class without a channel.
                        m_Client.Open();
                        m_Client.Subscribe();

                        this.ClientChannel = m_Client.InnerChannel;
                    }
                }
                catch(Exception exp)
                {
                    TraceLogger.WriteException("EncoreMailbagClient::Start", exp);
                    // AutoRecovery hands the failure to the base class's recovery and returns
                    // normally. Without it, the proxy is stopped and the exception is rethrown to
                    // the caller.
                    if(this.AutoRecovery == true)
                    {
                        this.AttemptRecoveryAfterException();
                    }
                    else
                    {
                        Stop();
                        throw exp;
                    }
                }
            }
        }
        public override void Stop()
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagClient::Stop()"))
            {
                try
                {
                    if (m_Client != null)
                    {
                        // Unsubscribe and a graceful close need an Opened channel; a proxy in any
                        // other state is aborted locally.
                        if(m_Client.State == CommunicationState.Opened)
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
                catch(FaultException wcfExp)
                {
                    // A server fault during Unsubscribe is only traced, and teardown continues to
                    // the cleanup below.
                    TraceLogger.WriteLine(1, wcfExp.Message);
                }
                catch(Exception exp)
                {
                    TraceLogger.WriteException("EncoreMailbagClient::Stop", exp);
                }

                // Runs after any exception in the teardown, so Stop always leaves both the proxy
                // and the channel cleared.
                m_Client = null;
                this.ClientChannel = null;
            }
        }


        public void UpdateMessageHeaders(MessageUpdateList messages)
        {
            // messages.Count is read when the trace scope is created, before any service call, so
            // a null list throws here.
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagClient::UpdateMessageHeaders()", "Count: {0}", messages.Count))
            {
                RestoreConnection();
                // The list is sent as an array, and exceptions from the service reach the caller.
                m_Client.UpdateMessageHeaders(messages.ToArray());
            }
        }

        public MessageHeadersList GetMessageHeaders(int iMailboxID)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagClient::GetMessageHeaders()", "{0}", iMailboxID))
            {
                // Starts as an empty list, so a null proxy yields an empty result and not null.
                // Service exceptions are not caught here.
                MessageHeadersList messageHeaders = new MessageHeadersList();

                RestoreConnection();

                if (m_Client != null)
                {
                    messageHeaders = new MessageHeadersList(m_Client.GetMessageHeaders(iMailboxID));
                }
                return messageHeaders;
            }
        }

        public event MessageHeadersEventHandler OnMessageHeadersEvent;

        public void OnMessageHeaders(int iIDMailbox)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagClient::OnMessageHeaders()", "{0}", iIDMailbox))
            {
                if (OnMessageHeadersEvent != null)
                {
                    try
                    {
                        // Each handler is started separately with its own args through
                        // BeginInvoke, so the callback returns at once. The catch sees only errors
                        // raised while dispatching, because handler errors occur on other threads.
                        foreach (MessageHeadersEventHandler mhEventHandler in OnMessageHeadersEvent.GetInvocationList())
                        {
                            MessageHeadersEventArgs mhEventargs = new MessageHeadersEventArgs(iIDMailbox);
                            mhEventHandler.BeginInvoke(this, mhEventargs, null, null);
                        }
                    }
                    catch (Exception exp)
                    {
                        TraceLogger.WriteException("EncoreMailbagClient::OnMessageHeaders", exp);
                    }
                }
            }
        }

        public MessagePreview GetMessagePreview(int iMailboxID, string strIDMessageHeader)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagClient::GetMessagePreview()", "{0}, {1}", iMailboxID, strIDMessageHeader))
            {
                RestoreConnection();
                // Unlike GetMailboxState, this has no null guard or catch, so a missing proxy or a
                // service error surfaces to the caller.
                return m_Client.GetMessagePreview(iMailboxID, strIDMessageHeader);
            }
        }

        public MailboxState GetMailboxState(int iMailboxID)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagClient::GetMailboxState()", "{0}", iMailboxID))
            {
                // Stays null when the proxy is missing or the call throws; the exception is only
                // traced.
                MailboxState mMailboxState = null;

                try
                {
                    RestoreConnection();
                    if(m_Client != null)
                    {
                        mMailboxState = m_Client.GetMailboxState(iMailboxID);
                    }
                }
                catch (Exception exp)
                {
                    TraceLogger.WriteException("EncoreMailbagClient::GetMailboxState", exp);
                }

                return mMailboxState;
            }
        }

        public event MailboxStateEventHandler OnMailboxStateEvent;

        public void UpdateMailboxState(int iMailboxID, MailboxStateUpdateEnum eMailboxUpdate, int iMinutes)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagClient::UpdateMailboxState", "{0}", iMailboxID))
            {
                try
                {
                    // Errors are traced and a missing proxy is skipped, so the caller gets no
                    // signal when the update did not reach the server.
                    RestoreConnection();

                    if (m_Client != null)
                    {
                        m_Client.UpdateMailboxState(iMailboxID, eMailboxUpdate, iMinutes);
                    }
                }
                catch (Exception exp)
                {
                    TraceLogger.WriteException("EncoreMailbagClient::UpdateMailboxState", exp);
                }
            }
        }

        public void OnMailboxState(MailboxState mailboxState)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagClient::OnMailboxState()"))
            {
                if (OnMailboxStateEvent != null)
                {
                    try
                    {
                        // Uses the same fan-out as OnMessageHeaders. Every handler gets its own
                        // MailboxStateEventArgs, each wrapping the same MailboxState object.
                        foreach (MailboxStateEventHandler mbxEventHandler in OnMailboxStateEvent.GetInvocationList())
                        {
                            MailboxStateEventArgs mbxEventargs = new MailboxStateEventArgs(mailboxState);
                            mbxEventHandler.BeginInvoke(this, mbxEventargs, null, null);
                        }
                    }
                    catch (Exception exp)
                    {
                        TraceLogger.WriteException("EncoreMailbagClient::OnMailboxState", exp);
                    }
                }
            }
        }

        public event MailbagEventHandler OnMailbagEvent;

        public void OnMailbag(EventTypeEnum eventType, Mailbag mMailbag)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagClient::OnMailbag"))
            {
                if (OnMailbagEvent != null)
                {
                    try
                    {
                        foreach (MailbagEventHandler mbEventHandler in OnMailbagEvent.GetInvocationList())
                        {
                            // eventType and the mailbag are passed unchanged to every handler,
                            // each in its own args object.
                            MailbagEventArgs mbEventargs = new MailbagEventArgs(eventType, mMailbag);
                            mbEventHandler.BeginInvoke(this, mbEventargs, null, null);
                        }
                    }
                    catch (Exception exp)
                    {
                        TraceLogger.WriteException("EncoreMailbagClient::OnMailbag", exp);
                    }
                }
            }
        }

        public void SaveMailbag(Mailbag mMailbag)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagClient::SaveMailbag"))
            {
                // The save and delete calls have neither guard nor catch, so a missing proxy or a
                // service failure propagates to the caller.
                RestoreConnection();
                m_Client.SaveMailbag(mMailbag);
            }
        }

        public void SaveMailbagOnly(Mailbag mMailbag)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagClient::SaveMailbagOnly"))
            {
                // Follows the same pattern as SaveMailbag: reconnect if needed, then forward, with
                // errors propagating.
                RestoreConnection();
                m_Client.SaveMailbagOnly(mMailbag);
            }
        }

        public void DeleteMailbag(Mailbag mMailbag)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagClient::DeleteMailbag"))
            {
                RestoreConnection();
                m_Client.DeleteMailbag(mMailbag);
            }
        }

        public void DeleteMailbagOnly(Mailbag mMailbag)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagClient::DeleteMailbagOnly"))
            {
                // Follows the same reconnect-then-forward pattern as DeleteMailbag, with no catch.
                RestoreConnection();
                m_Client.DeleteMailbagOnly(mMailbag);
            }
        }

        public Mailbag GetMailbagByUniqueID(int iIDMailbox, Guid gUniqueID)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagClient::GetMailbagByUniqueID"))
            {
                // Stays null when the proxy is missing or the call throws; the exception is only
                // traced.
                Mailbag mMailbag = null;
                try
                {
                    RestoreConnection();
                    if(m_Client != null)
                    {
                        mMailbag = m_Client.GetMailbagByUniqueID(iIDMailbox, gUniqueID);
                    }
                }
                catch(Exception exp)
                {
                    TraceLogger.WriteException("EncoreMailbagClient::GetMailbagByUniqueID", exp);
                }

                return mMailbag;
            }
        }

        public MailbagList GetMailbagList(int iIDMailbox)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagClient::GetMailbagList"))
            {
                // Starts empty, so a missing proxy or a failed call returns an empty MailbagList
                // rather than null.
                MailbagList mMailbagList = new MailbagList();

                try
                {
                    RestoreConnection();

                    if (m_Client != null)
                    {
                        mMailbagList = new MailbagList(m_Client.GetMailbagList(iIDMailbox));
                    }
                }
                catch (Exception exp)
                {
                    TraceLogger.WriteException("EncoreMailbagClient::GetMailbagList", exp);
                }

                return mMailbagList;
            }
        }

        public MailbagList MatchMailbags(int iIDMailbox, MessageParameters mpMessage)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagClient::MatchMailbags"))
            {
                // Follows the same empty-on-failure rule as GetMailbagList; the server's result is
                // wrapped in a new MailbagList.
                MailbagList mMailbagList = new MailbagList();

                try
                {
                    RestoreConnection();

                    if (m_Client != null)
                    {
                        mMailbagList = new MailbagList(m_Client.MatchMailbags(iIDMailbox, mpMessage));
                    }
                }
                catch (Exception exp)
                {
                    TraceLogger.WriteException("EncoreMailbagClient::MatchMailbags", exp);
                }

                return mMailbagList;
            }

        }

        
    }
}
