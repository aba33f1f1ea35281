using System;
using System.ServiceModel;
using System.Collections.Generic;
using System.Linq;
using Ixmeren.TraceLib;

using EncoreClientLibrary.Types;
using EncoreClientLibrary.Interfaces;
using EncoreUtils;

namespace EncoreClientLibraryWCF
{
    /// <summary>
    /// Callbacks run on WCF threads without a synchronization context. Reentrant lets a callback
    /// arrive while this client is making an outgoing call.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public class AutoAttachmentClient : EncoreBaseClient, IAutoAttachmentDAO, IAutoAttachmentOperations, AutoAttachmentWCFClient.IAutoAttachmentWCFCallback
    {
        private static AutoAttachmentClient cAutoAttachmentClient = null;
        private AutoAttachmentWCFClient.AutoAttachmentWCFClient m_AutoAttachmentDAOClient = null;
        /// <summary>
        /// Gets an instance of the AutoAttachmentClient
        /// </summary>
        /// <param name="strEndpoint">endpoint by which to connect to the service hosting AutoAttachment</param>
        /// <returns>an instance of the AutoAttachmentClient</returns>
        public static AutoAttachmentClient GetInstance(string strEndpoint)
        {
            using (TraceLogger.LogEntryExit(5, "AutoAttachmentClient::GetInstance", "{0}", strEndpoint))
            {
                try
                {
                    // Lazy singleton with no locking. Only the endpoint from the first call is
                    // used, and later endpoints are ignored.
                    if (cAutoAttachmentClient == null)
                    {
                        cAutoAttachmentClient = new AutoAttachmentClient(strEndpoint);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException("AutoAttachmentClient::GetInstance", ex);
                    // Rethrowing with "throw ex" replaces the stack trace, so the logged exception
                    // holds the original one.
                    throw ex;
                }
                return cAutoAttachmentClient;
            }
        }

        /// <summary>
        /// constructor for the single instance of the AutoAttachmentClientWCF.
        /// passing the first invocation endpoint string causes the initialization of the connection to WCF service.
        /// Any user can create an instance of this class containing the same endpoint and the class will return the existing connection and does not create a duplicate. 
        /// </summary>
        /// <param name="clientWCFEndPointName">WCF Host path of this service</param>
        AutoAttachmentClient(string clientWCFEndPointName)
            : base(clientWCFEndPointName)
        { }

        /// <summary>
        /// This only reacts to a Faulted channel or a lost session. If the client is null because Start failed under
        /// AutoRecovery, or after Stop, the wrapped call throws NullReferenceException.
        /// </summary>
        protected override void RestoreConnection()
        {
            if (m_AutoAttachmentDAOClient?.State == CommunicationState.Faulted || SessionLost)
            {
                Logger.LogError("AutoAttachmentClient: Connection is faulted, Restoring Connection...");
                // The faulted proxy is abandoned without Abort before Start builds a replacement.
                m_AutoAttachmentDAOClient = null;
                Start();
            }
        }
        /// <summary>
        /// Method used to start a WCFClient
        /// </summary>
        public override void Start()
        {
            using (TraceLogger.LogEntryExit(5, "AutoAttachmentClient::Start"))
            {
                try
                {
                    // A non-Opened proxy is stopped so the null check below creates a new one.
                    if (m_AutoAttachmentDAOClient != null && m_AutoAttachmentDAOClient.State != CommunicationState.Opened)
                    {
                        Stop();
                    }

                    if (m_AutoAttachmentDAOClient == null)
                    {
                        m_AutoAttachmentDAOClient = new AutoAttachmentWCFClient.AutoAttachmentWCFClient(new InstanceContext(this), this.mClientWCFEndPointName);
                        // The address override has to be applied before Open, while the endpoint
                        // is still editable. An empty string keeps the configured address.
                        if (mIpAddressOverride != string.Empty)
                        {
                            EncoreClientUtils.OverrideAddress(m_AutoAttachmentDAOClient.Endpoint, mIpAddressOverride);
                        }
                        m_AutoAttachmentDAOClient.Open();
                        // Subscribe registers this instance for callbacks and only works on an
                        // opened channel, so the order Open then Subscribe matters.
                        m_AutoAttachmentDAOClient.Subscribe();

                        this.ClientChannel = m_AutoAttachmentDAOClient.InnerChannel;
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException("AutoAttachmentClient::Start", ex);

                    // With AutoRecovery the exception is not rethrown, so callers cannot tell from
                    // Start whether the connection exists.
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
            using (TraceLogger.LogEntryExit(5, "AutoAttachmentClient::Stop"))
            {
                try
                {
                    if (m_AutoAttachmentDAOClient != null)
                    {
                        // Unsubscribe and Close need an Opened channel; a faulted or closing one
                        // can only be aborted.
                        if (m_AutoAttachmentDAOClient.State == CommunicationState.Opened)
                        {
                            m_AutoAttachmentDAOClient.Unsubscribe();
                            CloseProxy(m_AutoAttachmentDAOClient);
                        }
                        else
                            m_AutoAttachmentDAOClient.Abort();
                    }
                }
                catch (FaultException ex)
                {
                    Logger.LogException("AutoAttachmentClient::Stop", ex);
                }
                catch (Exception ex)
                {
                    Logger.LogException("AutoAttachmentClient::Stop", ex);
                }

                // Cleared even when Close or Abort threw, so a broken proxy is never reused.
                m_AutoAttachmentDAOClient = null;
                ClientChannel = null;
            }
        }

        /// <summary>
        /// defining OnAutoAttachmentEvent and associated event handler
        /// </summary>
        public event EncoreAutoAttachmentEventHandler OnAutoAttachmentEvent;

        /// <summary>
        /// fire each event handler in its own thread
        /// notify upward when AutoAttachment is added, removed, or state is changed.
        /// </summary>
        /// <param name="eventType">the way in which the AutoAttachment was affected</param>
        /// <param name="autoAttachment">the automatic attachment setting that is affected</param>
        public void OnAutoAttachment(EventTypeEnum eventType, AutoAttachment autoAttachment)
        {
            // Handlers are started with BeginInvoke on pool threads and never ended, so their
            // exceptions and completion are lost. All handlers share one event-args instance.
            if (OnAutoAttachmentEvent != null)
            {
                EncoreAutoAttachmentEventArgs eventArgs = new EncoreAutoAttachmentEventArgs(eventType, autoAttachment);
                foreach (EncoreAutoAttachmentEventHandler handler in OnAutoAttachmentEvent.GetInvocationList())
                {
                    handler.BeginInvoke(this, eventArgs, null, null);
                }
            }
        }

        /// <summary>
        /// None of these operations catches exceptions; service faults and timeouts propagate to
        /// the caller.
        /// </summary>
        public void SaveAutoAttachment(AutoAttachment autoAttachment)
        {
            RestoreConnection();
            m_AutoAttachmentDAOClient.SaveAutoAttachment(autoAttachment);
        }
        public bool DoesAutoAttachmentFolderExist(string Folder)
        {
            RestoreConnection();
            return m_AutoAttachmentDAOClient.DoesAutoAttachmentFolderExist(Folder);
        }

        /// <summary>
        /// deletes the specific autoAttachment setting
        /// </summary>
        /// <param name="autoAttachment">autoAttachment to delete</param>
        public void DeleteAutoAttachment(AutoAttachment autoAttachment)
        {
            RestoreConnection();
            m_AutoAttachmentDAOClient.DeleteAutoAttachment(autoAttachment);
        }

        /// <summary>
        /// returns a list of ALL autoAttachment entries or just those that are enabled depending on the bool
        /// </summary>
        /// <param name="EnabledOnly">true - returned list only contains enabled items; false - returned list contains all entries</param>
        /// <returns>list of autoAttachment entries</returns>
        public List<AutoAttachment> GetAutoAttachmentList(bool EnabledOnly)
        {
            RestoreConnection();
            // The service returns an array, which is copied into a new List.
            return m_AutoAttachmentDAOClient.GetAutoAttachmentList(EnabledOnly).ToList();
        }

        /// <summary>
        /// returns the autoAttachment entry of the given folder
        /// </summary>
        /// <param name="Folder">folder of the autoAttachment entry</param>
        /// <returns>the autoAttachment entry</returns>
        public AutoAttachment GetAutoAttachment(string Folder)
        {
            RestoreConnection();
            return m_AutoAttachmentDAOClient.GetAutoAttachment(Folder);
        }
    }
}
