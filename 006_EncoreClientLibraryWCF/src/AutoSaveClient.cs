using System;
using System.ServiceModel;

using Ixmeren.TraceLib;

using EncoreClientLibrary.Types;
using EncoreClientLibrary.Interfaces;
using EncoreUtils;

namespace EncoreClientLibraryWCF
{
    /// <summary>
    /// Callbacks arrive on WCF threads, not the caller's synchronization context, and Reentrant
    /// lets a callback come in while this client is in the middle of an outgoing call.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public class AutoSaveClient : EncoreBaseClient, IAutoSaveDAO, IAutoSaveOperations, AutoSaveWCFClient.IAutoSaveWCFCallback
    {
        private static AutoSaveClient cAutoSaveClient;
        private AutoSaveWCFClient.AutoSaveWCFClient m_Client;
        private AutoSaveWCFClient.AutoSaveWCFClient m_AutoSaveDAOClient = null;
        /// <summary>
        /// Gets an instance of the AutoSaveClient
        /// </summary>
        /// <param name="strEndpoint">endpoint by which to connect to the service hosting AutoSave</param>
        /// <returns>an instance of the AutoSaveClient</returns>
        public static AutoSaveClient GetInstance(string strEndpoint)
        {
            using (TraceLogger.LogEntryExit(5, "AutoSaveClient::GetInstance", "{0}", strEndpoint))
            {
                try
                {
                    // The check and assignment are not locked, so two threads calling at once can
                    // each build an instance. Once one exists, a later call with a different
                    // endpoint still returns the first one.
                    if (cAutoSaveClient == null)
                    {
                        cAutoSaveClient = new AutoSaveClient(strEndpoint);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException("AutoSaveClient::GetInstance", ex);
                    // "throw ex" resets the stack trace to this line, so the log entry above is
                    // the only place the original trace survives.
                    throw ex;
                }
                return cAutoSaveClient;
            }
        }

        /// <summary>
        /// constructor for the single instance of the AutoSaveClientWCF.
        /// passing the first invocation endpoint string causes the initialization of the connection to WCF service.
        /// Any user can create an instance of this class containing the same endpoint and the class will return the existing connection and does not create a duplicate. 
        /// </summary>
        /// <param name="clientWCFEndPointName">WCF Host path of this service</param>
        AutoSaveClient(string clientWCFEndPointName)
            : base(clientWCFEndPointName)
        { }

        /// <summary>
        /// This only rebuilds a channel that is in the Faulted state or lost its session. A null client, before Start
        /// or after Stop, is left as it is, and the call that follows then dereferences null.
        /// </summary>
        protected override void RestoreConnection()
        {
            if (m_AutoSaveDAOClient?.State == CommunicationState.Faulted || SessionLost)
            {
                Logger.LogError("AutoSaveClient: Connection is faulted, Restoring Connection...");
                // The faulted client is dropped without Abort, so Start skips Stop and builds a
                // fresh proxy.
                m_AutoSaveDAOClient = null;
                Start();
            }
        }
        /// <summary>
        /// Method used to start a WCFClient
        /// </summary>
        public override void Start()
        {
            using (TraceLogger.LogEntryExit(5, "AutoSaveClient::Start"))
            {
                try
                {
					// A client that exists but is not Opened (Created, Closing, Closed) is torn
					// down first so the block below can replace it.
					if (m_AutoSaveDAOClient != null && m_AutoSaveDAOClient.State != CommunicationState.Opened)
					{
						Stop();
					}

					if (m_AutoSaveDAOClient == null)
					{
						m_AutoSaveDAOClient = new AutoSaveWCFClient.AutoSaveWCFClient(new InstanceContext(this), this.mClientWCFEndPointName);
                        // An empty override keeps the address from the endpoint configuration; any
                        // other value is applied before Open, while the endpoint can still be
                        // changed.
                        if (mIpAddressOverride != string.Empty)
                        {
                            EncoreClientUtils.OverrideAddress(m_AutoSaveDAOClient.Endpoint,mIpAddressOverride);
                        }
                        m_AutoSaveDAOClient.Open();
						// Subscribe must follow Open, because it is a service call that registers
						// this instance for server callbacks.
						m_AutoSaveDAOClient.Subscribe();

						this.ClientChannel = m_AutoSaveDAOClient.InnerChannel;
					}
				}
				catch (Exception ex)
				{
					Logger.LogException("AutoSaveClient::Start", ex);

					// With AutoRecovery on, the exception is swallowed and the client may stay
					// null until recovery succeeds.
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
            using (TraceLogger.LogEntryExit(5, "AutoSaveClient::Stop"))
            {
                try
                {
                    if (m_AutoSaveDAOClient != null)
                    {
                        // Only an Opened channel can carry the Unsubscribe call and a graceful
                        // Close; any other state can only be aborted.
                        if (m_AutoSaveDAOClient.State == CommunicationState.Opened)
                        {
                            m_AutoSaveDAOClient.Unsubscribe();
                            CloseProxy(m_AutoSaveDAOClient);
                        }
                        else
                            m_AutoSaveDAOClient.Abort();
                    }
                }
                catch (FaultException ex)
                {
                    Logger.LogException("AutoSaveClient::Stop", ex);
                }
                catch (Exception ex)
                {
                    Logger.LogException("AutoSaveClient::Stop", ex);
                }

                // The reference is cleared even if Close or Abort threw, so the next Start always
                // builds a new proxy.
                m_AutoSaveDAOClient = null;
                ClientChannel = null;
            }
        }

        /// <summary>
        /// defining OnAutoSaveEvent and associated event handler
        /// </summary>
        public event EncoreAutoSaveEventHandler OnAutoSaveEvent;

        /// <summary>
        /// fire each event handler in its own thread
        /// notify upward when autosave is added, removed, or state is changed.
        /// </summary>
        /// <param name="eventType">the way in which the Autosave was affected</param>
        /// <param name="AutoSave">the regularly scheduled save that a user setup, and is affected</param>
        public void OnAutoSave(EventTypeEnum eventType, AutoSave AutoSave)
        {
            // Callback from the server. Each handler runs on a thread-pool thread through
            // BeginInvoke, so a slow subscriber does not block the WCF callback thread. Exceptions
            // from a handler are not seen here, and no EndInvoke is ever called.
            if (OnAutoSaveEvent != null)
            {
                EncoreAutoSaveEventArgs eventArgs = new EncoreAutoSaveEventArgs(eventType, AutoSave);
                foreach (EncoreAutoSaveEventHandler handler in OnAutoSaveEvent.GetInvocationList())
                {
                    handler.BeginInvoke(this, eventArgs, null, null);
                }
            }
        }

        /// <summary>
        /// Unlike the other clients, the AutoSave calls do not catch exceptions, so service faults
        /// reach the caller.
        /// </summary>
        public void SaveAutoSave(AutoSave AutoSave)
        {
            RestoreConnection();
            m_AutoSaveDAOClient.SaveAutoSave(AutoSave);
        }

        public void DeleteAutoSave(AutoSave AutoSave)
        {
            RestoreConnection();
            m_AutoSaveDAOClient.DeleteAutoSave(AutoSave);
        }

        /// <summary>
        /// given a unique identifier, will return a single AutoSave entry
        /// </summary>
        /// <param name="UniqueID">unique ID of an autosave entry</param>
        /// <returns>autosave entry or null</returns>
        public AutoSave GetAutoSaveByUniqueID(string UniqueID)
        {
            RestoreConnection();
            return m_AutoSaveDAOClient.GetAutoSaveByUniqueID(UniqueID);
        }

        /// <summary>
        /// returns a list of ALL autosave entries or just those that are enabled depending on the bool
        /// </summary>
        /// <param name="EnabledOnly">true - returned list only contains enabled items; false - returned list contains all entries</param>
        /// <returns>list of autosave entries</returns>
        public AutoSaveList GetAutoSaveList(bool EnabledOnly)
        {
            RestoreConnection();
            // The service array is wrapped in an AutoSaveList before it is returned.
            return new AutoSaveList(m_AutoSaveDAOClient.GetAutoSaveList(EnabledOnly));
        }
    }


}
