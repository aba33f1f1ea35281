/*
 * Wraps a duplex WCF proxy for mail delivery folders in one process-wide instance and forwards
 * folder, shared-folder, IMAP subscription and mailbox repository scan calls to it. Start must run
 * before the forwarding methods: it opens the proxy, subscribes for callbacks and hands the
 * channel to the base class. Stop unsubscribes and discards the proxy. Each forwarding method
 * first calls RestoreConnection, which rebuilds a faulted proxy or a lost session. Server
 * callbacks arrive on this same object, update the cached shared folder list and are passed on
 * asynchronously to event subscribers.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using EncoreClientLibraryWCF.EncoreMailDeliveryFolderWCFClient;
using EncoreUtils;
using EncoreClientLibrary.Types;
using Ixmeren.TraceLib;
using EncoreClientLibrary.Interfaces;
using System.Linq;

namespace EncoreClientLibraryWCF
{
    /// <summary>
    /// UseSynchronizationContext = false keeps callbacks off the caller's synchronization context,
    /// so they run on WCF threads. Reentrant lets the callback object accept further calls while it
    /// is itself making an outgoing call.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public class EncoreMailDeliveryFolderClient : EncoreBaseClient, IMailDeliveryFolderDAO, EncoreClientLibrary.Interfaces.IMailDeliveryFolderWCF, EncoreMailDeliveryFolderWCFClient.IMailDeliveryFolderWCFCallback
    {
        /// <summary>
        /// Shared by every GetInstance call; it is created on the first call and kept for the life
        /// of the process.
        /// </summary>
        private static EncoreMailDeliveryFolderClient cMailDeliveryClient = null;

        /// <summary>
        /// Duplex proxy; null before Start, after Stop and for the moment RestoreConnection clears
        /// it before rebuilding.
        /// </summary>
        private MailDeliveryFolderWCFClient m_Client;

        /// <summary>
        /// Client-side cache of shared folders. It stays null until GetSharedFolders first loads
        /// it, and OnSharedFolder callbacks then keep it current.
        /// </summary>
        private MailDeliverySharedFolderList mSharedFolders;

        private MailboxRepositoryScanStatesEnum mScanState;

        /// <summary>
        /// Only the first call's endpoint name builds the instance; later calls return the same
        /// object whatever they pass. The instance is not started here, so callers must call Start
        /// before any forwarding method.
        /// </summary>
        public static EncoreMailDeliveryFolderClient GetInstance(string strEndpoint)
        {
            try
            {
                if (cMailDeliveryClient == null)
                {
                    cMailDeliveryClient = new EncoreMailDeliveryFolderClient(strEndpoint);
                }
            }
            catch (Exception exp)
            {
                TraceLogger.WriteException("EncoreMailDeliveryFolderClient::GetInstance", exp);
                throw exp;
            }
            return cMailDeliveryClient;
        }

        /// <summary>
        /// Private, so instances come only from GetInstance.
        /// </summary>
        private EncoreMailDeliveryFolderClient(string clientWCFEndPointName) : base(clientWCFEndPointName)
        {
            mSharedFolders = null;
        }

        /// <summary>
        /// Rebuilds only a Faulted proxy or a lost session; a null proxy is not started here, so the calls below then
        /// throw NullReferenceException.
        /// </summary>
        protected override void RestoreConnection()
        {
            if (m_Client?.State == CommunicationState.Faulted || SessionLost)
            {
                Logger.LogError("EncoreMailDeliveryFolderClient: Connection is faulted, Restoring Connection...");
                m_Client = null;
                Start();
            }
        }


        public override void Start()
        {
            try
            {
                // A proxy that is Faulted, Closed or still Created is torn down first. Stop sets
                // m_Client to null, which lets the next block build a fresh one, while a second
                // Start on an Opened proxy leaves it in place.
                if (m_Client != null)
                {
                    if (m_Client.State != CommunicationState.Opened)
                    {
                        Stop();
                    }
                }

                if (m_Client == null)
                {
                    // InstanceContext(this) makes this object the receiver of the server's
                    // callbacks, such as OnSharedFolder and the scan notifications.
                    m_Client = new MailDeliveryFolderWCFClient(new InstanceContext(this), mClientWCFEndPointName);

                    // When an override is set, it replaces the address configured for the named
                    // endpoint before the channel opens.
                    if (this.mIpAddressOverride != string.Empty)
                    {
                        EncoreClientUtils.OverrideAddress(m_Client.Endpoint, mIpAddressOverride);
                    }

                    // Subscribe must follow Open because it is a call over the opened channel that
                    // registers this client for callbacks. The channel goes to the base class only
                    // after both succeed.
                    m_Client.Open();
                    m_Client.Subscribe();

                    this.ClientChannel = m_Client.InnerChannel;
                }
            }
            catch (Exception exp)
            {
                Logger.LogException("EncoreMailDeliveryFolderClient::Start", exp);
                // With AutoRecovery, the failure is left to the base class's recovery and is not
                // rethrown. Otherwise the half-built proxy is torn down and the exception reaches
                // the caller.
                if (this.AutoRecovery == true)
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

        public override void Stop()
        {
            try
            {
                if (m_Client != null)
                {
                    // Only an Opened proxy can carry the Unsubscribe call and a graceful close; in
                    // any other state the proxy is aborted locally.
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
            catch (FaultException wcfExp)
            {                
                // A fault returned by the server during Unsubscribe is only logged, and teardown
                // continues.
                Logger.LogEssential(wcfExp.Message);
            }
            catch (Exception exp)
            {
                Logger.LogException("EncoreMailDeliveryFolderClient::Stop", exp);
            }

            // Reached even when closing failed, so after Stop the proxy and the channel are always
            // cleared and the next Start builds new ones.
            m_Client = null;
            this.ClientChannel = null;
        }


        public void CreateUserFolder(MailDeliveryFolder mailDeliveryFolder)
        {
            RestoreConnection();
            m_Client.CreateUserFolder(mailDeliveryFolder);
        }

        public void DeleteUserFolder(MailDeliveryFolder mailDeliveryFolder)
        {
            RestoreConnection();
            m_Client.DeleteUserFolder(mailDeliveryFolder);
        }

        public void UpdateUserFolder(MailDeliveryFolder mailDeliveryFolder)
        {
            RestoreConnection();
            m_Client.UpdateUserFolder(mailDeliveryFolder);
        }

        public void DeleteAllFolders(int idUser)
        {
            RestoreConnection();
            m_Client.DeleteAllFolders(idUser);
        }

        public void DeleteAllNamedUserFolders(int idNamedUser)
        {
            RestoreConnection();
            m_Client.DeleteAllNamedUserFolders(idNamedUser);
        }

        public MailDeliveryFolderList GetUserFolders(int IDUserData)
        {
            RestoreConnection();
            // The proxy's raw result is wrapped in a MailDeliveryFolderList before it is returned.
            return new MailDeliveryFolderList(m_Client.GetUserFolders(IDUserData));
        }

        public MailDeliveryFolderList GetNamedUserFolders(int IDNamedUser)
        {
            RestoreConnection();
            return new MailDeliveryFolderList(m_Client.GetNamedUserFolders(IDNamedUser));
        }

        public MailDeliveryFolder GetUserFolderByID(int IDFolder)
        {
            RestoreConnection();
            return m_Client.GetUserFolderByID(IDFolder);
        }

        public MailDeliverySharedFolderList GetSharedFolders()
        {
            RestoreConnection();
            // Every call replaces the cache with a fresh server copy, so SharedFolderList returns
            // this same list afterwards.
            mSharedFolders = new MailDeliverySharedFolderList(m_Client.GetSharedFolders());
            return mSharedFolders;
        }

        public void CreateSharedFolder(MailDeliverySharedFolder mailDeliverySharedFolder)
        {
            RestoreConnection();
            
            m_Client.CreateSharedFolder(mailDeliverySharedFolder);
        }

        public void DeleteSharedFolder(MailDeliverySharedFolder mailDeliverySharedFolder)
        {
            RestoreConnection();
            m_Client.DeleteSharedFolder(mailDeliverySharedFolder);
        }

        public void UpdateSharedFolder(MailDeliverySharedFolder mailDeliverySharedFolder)
        {
            throw new NotSupportedException();
        }

        public MailDeliverySharedFolderList SharedFolderList
        {
            get
            {
                // Lazy load: only a read made before any GetSharedFolders goes to the server.
                // Later reads return the cache as updated by callbacks.
                if (mSharedFolders == null)
                {
                    GetSharedFolders();
                }

                return mSharedFolders;
            }
        }

        public List<SubscribedImapFolder> GetSubscribedImapFolders(int idUser)
        {
            RestoreConnection();
            var list = m_Client.GetSubscribedImapFolders(idUser);

            // Converts the proxy's result into a new List for the caller.
            return list.ToList();
        }

        public List<SubscribedImapFolder> GetNamedUserSubscribedImapFolders(int idNamedUser)
        {
            RestoreConnection();
            var list = m_Client.GetNamedUserSubscribedImapFolders(idNamedUser);

            return list.ToList();
        }

        public void GetAllSubscribedImapFolders(out List<SubscribedImapFolder> imapFolderList)
        {
            throw new NotSupportedException();
        }

        public int GetSubscribedImapFolderUIDFromDB(UserData userData, string folderName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// idNamedUser defaults to 0 and is passed to the server unchanged.
        /// </summary>
        public void AddImapFolderSubscription(int idUser, string subscribedFolderName, int idNamedUser = 0)
        {
            RestoreConnection();
            m_Client.AddImapFolderSubscription(idUser, subscribedFolderName, idNamedUser);
        }

        public void RemoveImapFolderSubscription(SubscribedImapFolder imapFolderToUnsuscribe)
        {
            RestoreConnection();
            m_Client.RemoveImapFolderSubscription(imapFolderToUnsuscribe);
        }

        public void UpdateImapFolderSubscription(SubscribedImapFolder oldSubscribedFolder, string newSubscribedFolderName)
        {
            RestoreConnection();
            m_Client.UpdateImapFolderSubscription(oldSubscribedFolder, newSubscribedFolderName);
        }

        /// <summary>
        /// Registers for callbacks again on the current proxy; Start already does this each time it
        /// opens a new one.
        /// </summary>
        public bool Subscribe()
        {
            RestoreConnection();
            return m_Client.Subscribe();
        }

        public bool Unsubscribe()
        {
            RestoreConnection();
            return m_Client.Unsubscribe();
        }

        public event MailDeliverySharedFolderEventHandler OnSharedFolderEvent;

        /// <summary>
        /// The cache is updated before listeners run, so handlers reading SharedFolderList see the
        /// change. A notification arriving before any load leaves the cache unloaded, so
        /// SharedFolderList later fetches the full list from the server.
        /// </summary>
        public void OnSharedFolder(EventTypeEnum eventType, MailDeliverySharedFolder sharedFolder)
        {
            if (mSharedFolders != null)
            {
                mSharedFolders.UpdateCollection(eventType, sharedFolder);
            }

            if (OnSharedFolderEvent != null)
            {
                foreach (MailDeliverySharedFolderEventHandler mdfEventHandler in OnSharedFolderEvent.GetInvocationList())
                {
                    // Each handler gets its own args object and is started with BeginInvoke. This
                    // callback therefore returns without waiting on any handler, and one slow
                    // handler does not hold up the others.
                    MailDeliverySharedFolderEventArgs mdfEventargs = new MailDeliverySharedFolderEventArgs(eventType, sharedFolder);
                    mdfEventHandler.BeginInvoke(this, mdfEventargs, null, null);
                }
            }
        }

        public event MailboxRepositoryScanEventHandler OnMailboxRepositoryScanEvent;
        public event MailboxRepositoryScanCompleteEventHandler OnMailboxRepositoryScanCompleteEvent;

        public void OnMailboxRepositoryScan(MailboxRepositoryScanStatesEnum scanState)
        {
            if (OnMailboxRepositoryScanEvent != null)
            {
                foreach(MailboxRepositoryScanEventHandler eh in OnMailboxRepositoryScanEvent.GetInvocationList())
                {
                    // Uses the same asynchronous fan-out as OnSharedFolder; the scan state is
                    // passed on as it is and is not stored in this object.
                    eh.BeginInvoke(this, new MailboxRepositoryScanEventArgs(scanState), null, null);
                }
            }
        }

        public void OnMailboxRepositoryScanComplete()
        {
            if(OnMailboxRepositoryScanCompleteEvent!= null)
            {
                foreach (MailboxRepositoryScanCompleteEventHandler eh in OnMailboxRepositoryScanCompleteEvent.GetInvocationList())
                {
                    // Handlers receive null as their event arguments.
                    eh.BeginInvoke(this, null, null, null);
                }
            }
        }

        public bool StartMailboxRepositoryScan()
        {
            RestoreConnection();
            return m_Client.StartMailboxRepositoryScan();
        }

        public bool MailboxRepositoryScanComplete()
        {
            RestoreConnection();
            return m_Client.MailboxRepositoryScanComplete();
        }

        public MailboxRepositoryScanStatesEnum GetMailboxRepositoryScanState()
        {
            RestoreConnection();
            return m_Client.GetMailboxRepositoryScanState();
        }

        public void SetMailboxRepositoryScanState(MailboxRepositoryScanStatesEnum scanState)
        {
            RestoreConnection();
            m_Client.SetMailboxRepositoryScanState(scanState);
        }
    }
}
