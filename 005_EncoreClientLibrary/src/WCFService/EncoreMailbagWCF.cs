/*
 * Serves mailbag and mailbox data from the shared MailbagDAO as a single-instance WCF service, and
 * relays the DAO's change events to subscribed duplex clients. The constructor creates the
 * subscriber list, then hooks three DAO events whose handlers call OnMessageHeaders,
 * OnMailboxState and OnMailbag. Each of those notifies the open callback channels registered
 * through Subscribe. Request methods call straight into the DAO without fault wrapping. Every
 * method runs inside a TraceLogger scope that is disposed when the method returns or throws.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using EncoreClientLibrary.DAO;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreUtils;

namespace EncoreClientLibrary.WCFService
{
    /// <summary>
    /// With one instance for all clients, the DAO events are hooked once and every session shares
    /// the callback list.
    /// </summary>
    [ServiceBehaviorAttribute(InstanceContextMode = InstanceContextMode.Single)]
    public class EncoreMailbagWCF : IMailbagWCF, IMailbagStorageDAO, IMailbagWCFCallback
    {
        /// <summary>
        /// Null if MailbagDAO.GetInstance throws or returns null; the events are then not hooked,
        /// and the request methods have no DAO to call.
        /// </summary>
        private MailbagDAO m_MailbagDAO;
        /// <summary>
        /// Guarded by locking on the list itself in Subscribe and Unsubscribe.
        /// </summary>
        private List<IMailbagWCFCallback> mMailbagCallBackClients;

        public EncoreMailbagWCF()
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagWCF::EncoreMailbagWCF()"))
            {
                try
                {
                    // Created first in the try block, before the DAO lookup, so it exists even
                    // when that lookup or the event hookup throws.
                    mMailbagCallBackClients = new List<IMailbagWCFCallback>();
                    m_MailbagDAO = MailbagDAO.GetInstance();
                    if (m_MailbagDAO != null)
                    {
                        m_MailbagDAO.OnMessageHeadersEvent += new MessageHeadersEventHandler(m_MailbagDAO_OnMessageHeadersEvent);
                        m_MailbagDAO.OnMailboxStateEvent += new MailboxStateEventHandler(m_MailbagDAO_OnMailboxStateEvent);
                        m_MailbagDAO.OnMailbagEvent += new MailbagEventHandler(m_MailbagDAO_OnMailbagEvent);
                    }
                }
                catch (Exception e)
                {
                    TraceLogger.WriteException("EncoreMailbagWCF::EncoreMailbagWCF", e);
                }
            }
        }

        /// <summary>
        /// Only the mailbox ID is passed on, so subscribers receive the ID and not the headers
        /// themselves.
        /// </summary>
        void m_MailbagDAO_OnMessageHeadersEvent(object sender, MessageHeadersEventArgs e)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagWCF::m_MailbagDAO_OnMessageHeadersEvent"))
            {
                OnMessageHeaders(e.IDMailbox);
            }
        }

        void m_MailbagDAO_OnMailboxStateEvent(object sender, MailboxStateEventArgs e)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagWCF::m_MailbagDAO_OnMailboxStateEvent"))
            {
                OnMailboxState(e.MailboxState);
            }
        }

        void m_MailbagDAO_OnMailbagEvent(object sender, MailbagEventArgs e)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagWCF::m_MailbagDAO_OnMailbagEvent"))
            {
                OnMailbag(e.EventType, e.EventObject);
            }
        }

        #region IMailbagWCF Members

        /// <summary>
        /// Needs OperationContext.Current, so it only works as a service call in a duplex session.
        /// Returns true when the channel is added or already present, and false on any swallowed
        /// exception.
        /// </summary>
        public bool Subscribe()
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagWCF::Subscribe()"))
            {
                bool bRet = true;
                try
                {
                    lock (mMailbagCallBackClients)
                    {
                        // Pruning runs inside the same lock as the lookup and add, so it cannot
                        // interleave with another Subscribe or Unsubscribe.
                        WCFHelpers.CleanupDeadSubscribers<IMailbagWCFCallback>(mMailbagCallBackClients);
                        IMailbagWCFCallback callBack = OperationContext.Current.GetCallbackChannel<IMailbagWCFCallback>();
                        if (!mMailbagCallBackClients.Contains(callBack))
                        {
                            mMailbagCallBackClients.Add(callBack);
                        }
                    }
                }

                catch
                {
                    bRet = false;
                }

                return bRet;
            }
        }

        /// <summary>
        /// Returns true even when the caller was not subscribed; only an exception gives false.
        /// </summary>
        public bool Unsubscribe()
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagWCF::Unsubscribe()"))
            {
                bool bRet = true;
                try
                {
                    lock (mMailbagCallBackClients)
                    {
                        WCFHelpers.CleanupDeadSubscribers<IMailbagWCFCallback>(mMailbagCallBackClients);
                        IMailbagWCFCallback callBack = OperationContext.Current.GetCallbackChannel<IMailbagWCFCallback>();
                        if (mMailbagCallBackClients.Contains(callBack))
                        {
                            mMailbagCallBackClients.Remove(callBack);
                        }
                    }
                }

                catch
                {
                    bRet = false;
                }

                return bRet;
            }
        }

        /// <summary>
        /// The trace scope reads messages.Count before the DAO is called, so a null list throws
        /// NullReferenceException here and never reaches the DAO.
        /// </summary>
        public void UpdateMessageHeaders(MessageUpdateList messages)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagWCF::UpdateMessageHeaders()", "Count: {0}", messages.Count))
            {
                m_MailbagDAO.UpdateMessageHeaders(messages);
            }
        }

        public MessageHeadersList GetMessageHeaders(int iMailboxID)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagWCF::GetMessageHeaders()", "{0}", iMailboxID))
            {
                return m_MailbagDAO.GetMessageHeaders(iMailboxID);
            }
        }

        /// <summary>
        /// Each open channel receives just the mailbox ID. A callback that throws is logged and
        /// skipped, so the other subscribers are still called.
        /// </summary>
        public void OnMessageHeaders(int iIDMailbox)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagWCF::OnMessageHeaders()", "{0}", iIDMailbox))
            {

                // clean up dead subscribers
                List<IMailbagWCFCallback> subscribers = mMailbagCallBackClients.LiveSubscribers();

                foreach (IMailbagWCFCallback callBack in subscribers)
                {
                    try
                    {
                        if (((ICommunicationObject)callBack).State == CommunicationState.Opened)
                        {
                            callBack.OnMessageHeaders(iIDMailbox);
                        }
                    }
                    catch (Exception e)
                    {
                        Ixmeren.TraceLib.Logger.LogException("EncoreMailbagWCF::OnMessageHeaders", e);
                    }
                }	// foreach callback client
            }
        }

        /// <summary>
        /// mailboxState.IDMailbox is read for the trace before any subscriber is notified, so a
        /// null state throws before the loop starts.
        /// </summary>
        public void OnMailboxState(MailboxState mailboxState)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagWCF::OnMailboxState()", "{0}", mailboxState.IDMailbox))
            {
                // clean up dead subscribers
                List<IMailbagWCFCallback> subscribers = mMailbagCallBackClients.LiveSubscribers();

                // Channels not in the Opened state are passed over, and a failing callback is
                // logged without stopping delivery to the rest.
                foreach (IMailbagWCFCallback callBack in subscribers)
                {
                    try
                    {
                        if (((ICommunicationObject)callBack).State == CommunicationState.Opened)
                        {
                            callBack.OnMailboxState(mailboxState);
                        }
                    }
                    catch (Exception e)
                    {
                        Ixmeren.TraceLib.Logger.LogException("EncoreMailbagWCF::OnMailboxState", e);
                    }
                }	// foreach callBack client

            }

        }
        /// <summary>
        /// The mailbox ID and header ID are traced and then handed to the DAO unchanged.
        /// </summary>
        public MessagePreview GetMessagePreview(int iMailboxID, string strIDMessageHeader)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagWCF::GetMessagePreview()", "{0}, {1}", iMailboxID, strIDMessageHeader))
            {
                return m_MailbagDAO.GetMessagePreview(iMailboxID, strIDMessageHeader);
            }
        }

        /// <summary>
        /// mMailbag.IDMailbag is read for the trace first, so a null mailbag throws before any
        /// callback is made. Otherwise the fan-out matches OnMailboxState, with the event type sent
        /// alongside the mailbag.
        /// </summary>
        public void OnMailbag(EventTypeEnum eventType, Mailbag mMailbag)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagWCF::OnMailbag", "{0}", mMailbag.IDMailbag))
            {
                // clean up dead subscribers
                List<IMailbagWCFCallback> subscribers = mMailbagCallBackClients.LiveSubscribers();

                foreach (IMailbagWCFCallback callBack in subscribers)
                {
                    try
                    {
                        if (((ICommunicationObject)callBack).State == CommunicationState.Opened)
                        {
                            callBack.OnMailbag(eventType, mMailbag);
                        }
                    }
                    catch (Exception e)
                    {
                        Ixmeren.TraceLib.Logger.LogException("EncoreMailbagWCF::OnMailbag", e);
                    }
                }	// foreach callBack client
            }
        }
        #endregion

        #region IMailbagStorageDAO Members

        public MailboxState GetMailboxState(int iMailboxID)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagWCF::GetMailboxState()", "{0}", iMailboxID))
            {
                return m_MailbagDAO.GetMailboxState(iMailboxID);
            }
        }

        /// <summary>
        /// Only the mailbox ID is traced; the update kind and minutes go to the DAO as given.
        /// </summary>
        public void UpdateMailboxState(int iMailboxID, MailboxStateUpdateEnum eMailboxUpdate, int iMinutes)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagWCF::UpdateMailboxState", "{0}", iMailboxID))
            {
                m_MailbagDAO.UpdateMailboxState(iMailboxID, eMailboxUpdate, iMinutes);
            }
        }

        /// <summary>
        /// This method and the save, delete and lookup methods below add only a trace scope.
        /// Exceptions from the DAO are not converted to a typed fault here.
        /// </summary>
        public void SaveMailbag(Mailbag mMailbag)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagWCF::SaveMailbag"))
            {
                m_MailbagDAO.SaveMailbag(mMailbag);
            }
        }

        public void SaveMailbagOnly(Mailbag mMailbag)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagWCF::SaveMailbagOnly"))
            {
                m_MailbagDAO.SaveMailbagOnly(mMailbag);
            }
        }

        public void DeleteMailbag(Mailbag mMailbag)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagWCF::DeleteMailbag"))
            {
                m_MailbagDAO.DeleteMailbag(mMailbag);
            }
        }

        public void DeleteMailbagOnly(Mailbag mMailbag)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagWCF::DeleteMailbagOnly"))
            {
                m_MailbagDAO.DeleteMailbagOnly(mMailbag);
            }
        }

        public Mailbag GetMailbagByUniqueID(int iIDMailbox, Guid gUniqueID)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagWCF::GetMailbagByUniqueID"))
            {
                return m_MailbagDAO.GetMailbagByUniqueID(iIDMailbox, gUniqueID);
            }
        }

        public MailbagList GetMailbagList(int iIDMailbox)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagWCF::GetMailbagList"))
            {
                return m_MailbagDAO.GetMailbagList(iIDMailbox);
            }
        }

        public MailbagList MatchMailbags(int iIDMailbox, MessageParameters mpMessage)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreMailbagWCF::MatchMailbags"))
            {
                return m_MailbagDAO.MatchMailbags(iIDMailbox, mpMessage);
            }
        }

        #endregion
    }
}
