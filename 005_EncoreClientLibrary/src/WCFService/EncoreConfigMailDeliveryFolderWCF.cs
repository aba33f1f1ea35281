/*
 * Exposes mail delivery folder storage as one shared WCF service object and relays storage events
 * back to connected clients. Each folder and IMAP subscription operation hands its arguments
 * straight to the MailDeliveryFolderDAO instance and rethrows any failure through
 * WCFHelpers.ConvertToFaultException. The constructor hooks three DAO events, and their handlers
 * call this class's own callback-interface methods. Those methods send the event on to every
 * channel recorded by Subscribe. Subscribe and Unsubscribe edit that shared list under a lock, so
 * a client must call Subscribe on its duplex channel before it receives shared-folder or
 * repository scan notifications.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreUtils;

namespace EncoreClientLibrary.WCFService
{
    /// <summary>
    /// Implements the config-side mail-delivery-folder WCF service. Every
    /// DAO failure is returned to the caller as a fault, and DAO events are
    /// forwarded to the subscribed callback clients.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class EncoreConfigMailDeliveryFolderWCF : IMailDeliveryFolderWCF, IMailDeliveryFolderWCFCallback
    {
        /// <summary>
        /// The DAO used by every operation, set once in the constructor. It stays null if
        /// GetInstance returns null or throws.
        /// </summary>
        private EncoreClientLibrary.DAO.MailDeliveryFolderDAO mMailDeliveryFolderDAO;
        /// <summary>
        /// Callback channels of subscribed clients. Because of InstanceContextMode.Single, one list
        /// serves all sessions, and it doubles as the lock object in Subscribe and Unsubscribe.
        /// </summary>
        private List<IMailDeliveryFolderWCFCallback> mFolderDataCallBackClients;

        /// <summary>
        /// With InstanceContextMode.Single, WCF builds one instance of this class, so this runs
        /// once per service host and the event hookups below are made once.
        /// </summary>
        public EncoreConfigMailDeliveryFolderWCF()
        {

            using (TraceLogger.LogEntryExit(TraceLogger.TraceLevels.LogWCF, "EncoreConfigMailDeliveryFolderWCF::EncoreConfigMailDeliveryFolderWCF()"))
            {
                try
                {
                    mMailDeliveryFolderDAO = EncoreClientLibrary.DAO.MailDeliveryFolderDAO.GetInstance();
                    // When GetInstance returns null, no handlers are attached, and subscribers
                    // will never be sent folder or scan events.
                    if (mMailDeliveryFolderDAO != null)
                    {
                        // Each handler unpacks its event args and calls the matching public
                        // callback method of this class, which sends the event on to the
                        // subscribers.
                        mMailDeliveryFolderDAO.OnSharedFolderEvent += new EncoreClientLibrary.Types.MailDeliverySharedFolderEventHandler(mMailDeliveryFolderDAO_OnSharedFolderEvent);
                        mMailDeliveryFolderDAO.OnMailboxRepositoryScanEvent += new EncoreClientLibrary.Types.MailboxRepositoryScanEventHandler(MailDeliveryFolderDAO_OnMailboxRepositoryScanEvent);
                        mMailDeliveryFolderDAO.OnMailboxRepositoryScanCompleteEvent += new EncoreClientLibrary.Types.MailboxRepositoryScanCompleteEventHandler(MailDeliveryFolderDAO_OnMailboxRepositoryScanCompleteEvent);
                    }
                }
                catch (Exception x)
                {
                    // The exception is logged and swallowed so the host still gets an instance.
                    // Any event hookups made before the failure stay in place.
                    TraceLogger.WriteException("EncoreConfigMailDeliveryFolderWCF::EncoreConfigMailDeliveryFolderWCF", x);
                }
                // Created outside the try so the list exists even when DAO setup failed.
                // Subscribe, Unsubscribe and the broadcast methods all need it non-null, since
                // they lock on it or read it.
                mFolderDataCallBackClients = new List<IMailDeliveryFolderWCFCallback>();
            }
        }

        /// <summary>
        /// Passes the event type and shared folder from the args into the same broadcast path that
        /// OnSharedFolder uses.
        /// </summary>
        void mMailDeliveryFolderDAO_OnSharedFolderEvent(object sender, EncoreClientLibrary.Types.MailDeliverySharedFolderEventArgs e)
        {
            OnSharedFolder(e.EventType, e.EventObject);
        }

        #region IMailDeliveryFolderWCF Members

        /// <summary>
        /// Every folder operation follows this pattern: pass the arguments to the DAO unchanged and
        /// return its result. Any exception is replaced by whatever ConvertToFaultException builds
        /// from it, and that is thrown to the WCF caller.
        /// </summary>
        public EncoreClientLibrary.Types.MailDeliveryFolderList GetUserFolders(int IDUserData)
        {
            try
            {
                return mMailDeliveryFolderDAO.GetUserFolders(IDUserData);
            }
            catch (Exception x)
            {
                throw WCFHelpers.ConvertToFaultException(x);
            }
        }

        public EncoreClientLibrary.Types.MailDeliveryFolderList GetNamedUserFolders(int IDNamedUser)
        {
            try
            {
                return mMailDeliveryFolderDAO.GetNamedUserFolders(IDNamedUser);
            }
            catch (Exception x)
            {
                throw WCFHelpers.ConvertToFaultException(x);
            }
        }

        public EncoreClientLibrary.Types.MailDeliveryFolder GetUserFolderByID(int IDFolder)
        {
            try
            {
                return mMailDeliveryFolderDAO.GetUserFolderByID(IDFolder);
            }
            catch (Exception x)
            {
                throw WCFHelpers.ConvertToFaultException(x);
            }
        }

        public void CreateUserFolder(EncoreClientLibrary.Types.MailDeliveryFolder mailDeliveryFolder)
        {
            try
            {
                mMailDeliveryFolderDAO.CreateUserFolder(mailDeliveryFolder);
            }
            catch (Exception x)
            {
                throw WCFHelpers.ConvertToFaultException(x);
            }
        }

        public void DeleteUserFolder(EncoreClientLibrary.Types.MailDeliveryFolder mailDeliveryFolder)
        {
            try
            {
                mMailDeliveryFolderDAO.DeleteUserFolder(mailDeliveryFolder);
            }
            catch (Exception x)
            {
                throw WCFHelpers.ConvertToFaultException(x);
            }
        }

        public void UpdateUserFolder(EncoreClientLibrary.Types.MailDeliveryFolder mailDeliveryFolder)
        {
            try
            {
                mMailDeliveryFolderDAO.UpdateUserFolder(mailDeliveryFolder);
            }
            catch (Exception x)
            {
                throw WCFHelpers.ConvertToFaultException(x);
            }
        }

        public EncoreClientLibrary.Types.MailDeliverySharedFolderList GetSharedFolders()
        {
            try
            {
                return mMailDeliveryFolderDAO.GetSharedFolders();
            }
            catch (Exception x)
            {
                throw WCFHelpers.ConvertToFaultException(x);
            }
        }

        public void CreateSharedFolder(EncoreClientLibrary.Types.MailDeliverySharedFolder mailDeliverySharedFolder)
        {
            try
            {
                mMailDeliveryFolderDAO.CreateSharedFolder(mailDeliverySharedFolder);
            }
            catch (Exception x)
            {
                throw WCFHelpers.ConvertToFaultException(x);
            }
        }

        public void DeleteSharedFolder(EncoreClientLibrary.Types.MailDeliverySharedFolder mailDeliverySharedFolder)
        {
            try
            {
                mMailDeliveryFolderDAO.DeleteSharedFolder(mailDeliverySharedFolder);
            }
            catch (Exception x)
            {
                throw WCFHelpers.ConvertToFaultException(x);
            }
        }

        public void UpdateSharedFolder(EncoreClientLibrary.Types.MailDeliverySharedFolder mailDeliverySharedFolder)
        {
            try
            {
                mMailDeliveryFolderDAO.UpdateSharedFolder(mailDeliverySharedFolder);
            }
            catch (Exception x)
            {
                throw WCFHelpers.ConvertToFaultException(x);
            }
        }

        public void DeleteAllFolders(int idUser)
        {
            try
            {
                mMailDeliveryFolderDAO.DeleteAllFolders(idUser);
            }
            catch (Exception x)
            {
                throw WCFHelpers.ConvertToFaultException(x);
            }
        }

        public void DeleteAllNamedUserFolders(int idNamedUser)
        {
            try
            {
                mMailDeliveryFolderDAO.DeleteAllNamedUserFolders(idNamedUser);
            }
            catch (Exception x)
            {
                throw WCFHelpers.ConvertToFaultException(x);
            }
        }

        public List<EncoreClientLibrary.Types.SubscribedImapFolder> GetSubscribedImapFolders(int idUser)
        {
            try
            {
                return mMailDeliveryFolderDAO.GetSubscribedImapFolders(idUser);
            }
            catch (Exception x)
            {
                throw WCFHelpers.ConvertToFaultException(x);
            }
        }

        public List<EncoreClientLibrary.Types.SubscribedImapFolder> GetNamedUserSubscribedImapFolders(int idNamedUser)
        {
            try
            {
                return mMailDeliveryFolderDAO.GetNamedUserSubscribedImapFolders(idNamedUser);
            }
            catch (Exception x)
            {
                throw WCFHelpers.ConvertToFaultException(x);
            }
        }

        /// <summary>
        /// When the caller omits idNamedUser it is 0, and that value is forwarded as is; this
        /// method adds no handling of its own.
        /// </summary>
        public void AddImapFolderSubscription(int idUser, string subscribedFolderName, int idNamedUser = 0)
        {
            try
            {
                mMailDeliveryFolderDAO.AddImapFolderSubscription(idUser, subscribedFolderName, idNamedUser);
            }
            catch (Exception x)
            {
                throw WCFHelpers.ConvertToFaultException(x);
            }
        }

        public void RemoveImapFolderSubscription(EncoreClientLibrary.Types.SubscribedImapFolder imapFolderToUnsuscribe)
        {
            try
            {
                mMailDeliveryFolderDAO.RemoveImapFolderSubscription(imapFolderToUnsuscribe);
            }
            catch (Exception x)
            {
                throw WCFHelpers.ConvertToFaultException(x);
            }
        }

        public void UpdateImapFolderSubscription(EncoreClientLibrary.Types.SubscribedImapFolder oldSubscribedFolder, string newSubscribedFolderName)
        {
            try
            {
                mMailDeliveryFolderDAO.UpdateImapFolderSubscription(oldSubscribedFolder, newSubscribedFolderName);
            }
            catch (Exception x)
            {
                throw WCFHelpers.ConvertToFaultException(x);
            }
        }
        #endregion

        /// <summary>
        /// Registers the calling client's duplex callback channel for shared-folder and scan
        /// notifications. It returns true on success and false on any exception.
        /// </summary>
        public bool Subscribe()
        {
            using (TraceLogger.LogEntryExit(TraceLogger.TraceLevels.LogWCF, "EncoreConfigMailDeliveryFolderWCF::Subscribe()"))
            {
                try
                {
                    lock (mFolderDataCallBackClients)
                    {
                        // Pruning first stops the list from growing with channels from clients
                        // that went away without unsubscribing.
                        WCFHelpers.CleanupDeadSubscribers(mFolderDataCallBackClients);
                        // OperationContext.Current is set only while a WCF operation is running.
                        // Outside one it is null, the call throws, and the catch below returns
                        // false.
                        IMailDeliveryFolderWCFCallback subscriber = OperationContext.Current.GetCallbackChannel<IMailDeliveryFolderWCFCallback>();
                        // The Contains check makes repeated Subscribe calls from the same channel
                        // idempotent: the channel is stored once, so each event reaches it once.
                        if (!mFolderDataCallBackClients.Contains(subscriber))
                        {
                            mFolderDataCallBackClients.Add(subscriber);
                        }
                    }
                    return true;
                }
                catch
                {
                    // The failure is reported only through the return value; the exception is
                    // neither logged nor rethrown.
                    return false;
                }
            }
        }

        /// <summary>
        /// Mirror of Subscribe: prunes dead channels under the same lock, then removes the caller's
        /// channel if it is present.
        /// </summary>
        public bool Unsubscribe()
        {
            using (TraceLogger.LogEntryExit(TraceLogger.TraceLevels.LogWCF, "EncoreConfigMailDeliveryFolderWCF::Unsubscribe()"))
            {
                try
                {
                    lock (mFolderDataCallBackClients)
                    {
                        WCFHelpers.CleanupDeadSubscribers(mFolderDataCallBackClients);
                        IMailDeliveryFolderWCFCallback subscriber = OperationContext.Current.GetCallbackChannel<IMailDeliveryFolderWCFCallback>();
                        // If the channel is not listed, because it never subscribed or was just
                        // pruned, nothing is removed and the method still returns true.
                        if (mFolderDataCallBackClients.Contains(subscriber))
                        {
                            mFolderDataCallBackClients.Remove(subscriber);
                        }
                    }
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Implements the callback interface on the service itself. The DAO's shared-folder event
        /// ends up here, and the same event type and folder are sent to each subscribed client.
        /// </summary>
        public void OnSharedFolder(EncoreClientLibrary.Types.EventTypeEnum eventType, EncoreClientLibrary.Types.MailDeliverySharedFolder sharedFolder)
        {
            // The DAO raises this from its own thread while Subscribe and Unsubscribe may change
            // the list; the list is locked and copied, so the loop walks a stable snapshot. Dead
            // channels are pruned first so the loop below only walks live subscribers.
            List<IMailDeliveryFolderWCFCallback> subscribers = mFolderDataCallBackClients.LiveSubscribers();
            foreach (IMailDeliveryFolderWCFCallback subscriber in subscribers)
            {
                try
                {
                    // Only channels in the Opened state are called. Channels that are opening,
                    // closing, closed or faulted are skipped for this event.
                    if ((subscriber as ICommunicationObject).State == CommunicationState.Opened)
                    {
                        subscriber.OnSharedFolder(eventType, sharedFolder);
                    }
                }
                catch (Exception x)
                {
                    // The catch sits inside the loop, so a client whose call throws is logged and
                    // the remaining subscribers still get the event.
                    Ixmeren.TraceLib.Logger.LogException("EncoreConfigMailDeliveryFolderWCF::OnSharedFolder", x);
                }
            }
        }

        /// <summary>
        /// Only e.EventObject, the scan state, is sent on to clients.
        /// </summary>
        void MailDeliveryFolderDAO_OnMailboxRepositoryScanEvent(object sender, EncoreClientLibrary.Types.MailboxRepositoryScanEventArgs e)
        {
            OnMailboxRepositoryScan(e.EventObject);
        }

        /// <summary>
        /// The event args are ignored; clients get a completion notice that carries no data.
        /// </summary>
        void MailDeliveryFolderDAO_OnMailboxRepositoryScanCompleteEvent(object sender, EncoreClientLibrary.Types.MailboxRepositoryScanEventArgs e)
        {
            OnMailboxRepositoryScanComplete();
        }

        /// <summary>
        /// Same fan-out as OnSharedFolder, sending the scan state to each subscribed client whose
        /// channel is Opened, with one try/catch per client.
        /// </summary>
        public void OnMailboxRepositoryScan(EncoreClientLibrary.Types.MailboxRepositoryScanStatesEnum scanState)
        {
            List<IMailDeliveryFolderWCFCallback> subscribers = mFolderDataCallBackClients.LiveSubscribers();
            foreach (IMailDeliveryFolderWCFCallback subscriber in subscribers)
            {
                try
                {
                    if ((subscriber as ICommunicationObject).State == CommunicationState.Opened)
                    {
                        subscriber.OnMailboxRepositoryScan(scanState);
                    }
                }
                catch (Exception x)
                {
                    Ixmeren.TraceLib.Logger.LogException("EncoreConfigMailDeliveryFolderWCF::OnMailboxRepositoryScan", x);
                }
            }
        }

        /// <summary>
        /// Same fan-out again, with no payload. A client that throws is logged and skipped.
        /// </summary>
        public void OnMailboxRepositoryScanComplete()
        {
            List<IMailDeliveryFolderWCFCallback> subscribers = mFolderDataCallBackClients.LiveSubscribers();
            foreach (IMailDeliveryFolderWCFCallback subscriber in subscribers)
            {
                try
                {
                    if ((subscriber as ICommunicationObject).State == CommunicationState.Opened)
                    {
                        subscriber.OnMailboxRepositoryScanComplete();
                    }
                }
                catch (Exception x)
                {
                    Ixmeren.TraceLib.Logger.LogException("EncoreConfigMailDeliveryFolderWCF::OnMailboxRepositoryScanComplete", x);
                }
            }
        }

        /// <summary>
        /// The scan-control methods call the DAO without a try/catch. Unlike the folder operations
        /// above, their exceptions reach WCF without passing through ConvertToFaultException.
        /// </summary>
        public bool StartMailboxRepositoryScan()
        {
            return mMailDeliveryFolderDAO.StartMailboxRepositoryScan();
        }

        public bool MailboxRepositoryScanComplete()
        {
            return mMailDeliveryFolderDAO.MailboxRepositoryScanComplete();
        }

        /// <summary>
        /// Returns whatever state the DAO reports. Any change to that state reaches subscribers
        /// through the DAO scan events, not through this call.
        /// </summary>
        public EncoreClientLibrary.Types.MailboxRepositoryScanStatesEnum GetMailboxRepositoryScanState()
        {
            return mMailDeliveryFolderDAO.GetMailboxRepositoryScanState();
        }

        /// <summary>
        /// Hands the state to the DAO. Clients are told of it only if the DAO raises its scan event
        /// in response.
        /// </summary>
        public void SetMailboxRepositoryScanState(EncoreClientLibrary.Types.MailboxRepositoryScanStatesEnum scanState)
        {
            mMailDeliveryFolderDAO.SetMailboxRepositoryScanState(scanState);
        }
    }
}
