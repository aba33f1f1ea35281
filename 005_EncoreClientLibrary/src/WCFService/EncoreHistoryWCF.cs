/*
 * Publishes the shared history store as a single-instance WCF service. It forwards client-message
 * records and quota queries to HistoryDAO, and pushes each client-message event from that store to
 * subscribed duplex clients. The constructor hooks the DAO's event once. The handler calls
 * OnClientMessage, which notifies the callback channels that Subscribe has put in
 * _historyCallbackClients and that stay there until Unsubscribe.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using EncoreClientLibrary.DAO;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using Ixmeren.TraceLib;

namespace EncoreClientLibrary.WCFService
{
    [ServiceBehaviorAttribute(InstanceContextMode = InstanceContextMode.Single)]
    public class EncoreHistoryWCF : IHistoryWCF, IHistoryOperations, IHistoryWCFCallback
    {
        /// <summary>
        /// Set at declaration, so the list exists even if the constructor's DAO lookup throws.
        /// Subscribe and Unsubscribe lock on it.
        /// </summary>
        private List<IHistoryWCFCallback> _historyCallbackClients = new List<IHistoryWCFCallback>();
        /// <summary>
        /// Stays null if HistoryDAO.GetInstance throws or returns null, in which case no event is
        /// hooked.
        /// </summary>
        private IHistory _ifHistory;

        public EncoreHistoryWCF()
        {
            try
            {
                _ifHistory = HistoryDAO.GetInstance();
                if (_ifHistory != null)
                {
                    _ifHistory.OnClientMessageEvent += new ClientMessageEventHandler(_ifHistory_OnClientMessageEvent);
                }
            }
            catch (Exception e)
            {
                Logger.LogException("EncoreHistoryWCF::EncoreHistoryWCF", e);
            }
        }

        #region IHistoryWCF Members

        /// <summary>
        /// Returns true when the caller's callback channel ends up in the list, whether newly added
        /// or already there. Any exception gives false, including the one raised when there is no
        /// OperationContext outside a service call.
        /// </summary>
        public bool Subscribe()
        {
            bool bRet = true;
            try
            {
                lock (_historyCallbackClients)
                {
                    WCFHelpers.CleanupDeadSubscribers<IHistoryWCFCallback>(_historyCallbackClients);
                    IHistoryWCFCallback callBack = OperationContext.Current.GetCallbackChannel<IHistoryWCFCallback>();
                    if (!_historyCallbackClients.Contains(callBack))
                    {
                        _historyCallbackClients.Add(callBack);
                    }
                }
            }

            catch
            {
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Returns true even if the caller was never subscribed; only an exception makes it false.
        /// </summary>
        public bool Unsubscribe()
        {
            bool bRet = true;
            try
            {
                lock (_historyCallbackClients)
                {
                    WCFHelpers.CleanupDeadSubscribers<IHistoryWCFCallback>(_historyCallbackClients);
                    IHistoryWCFCallback callBack = OperationContext.Current.GetCallbackChannel<IHistoryWCFCallback>();
                    if (_historyCallbackClients.Contains(callBack))
                    {
                        _historyCallbackClients.Remove(callBack);
                    }
                }
            }

            catch
            {
                bRet = false;
            }

            return bRet;
        }


        private void _ifHistory_OnClientMessageEvent(object sender, ClientMessageEventArgs e)
        {
            OnClientMessage(e.EventType, e.EventObject);
        }

        /// <summary>
        /// Calls only channels in the Opened state. An exception from one subscriber is logged and
        /// skipped, so the remaining subscribers still receive the message.
        /// </summary>
        public void OnClientMessage(EventTypeEnum eventType, ClientMessage clientMessage)
        {
            // clean up dead subscribers
            List<IHistoryWCFCallback> subscribers = _historyCallbackClients.LiveSubscribers();

            foreach (IHistoryWCFCallback callBack in subscribers)
            {
                try
                {
                    if (((ICommunicationObject)callBack).State == CommunicationState.Opened)
                    {
                        callBack.OnClientMessage(eventType, clientMessage);
                    }
                }
                catch (Exception e)
                {
                    Logger.LogException("EncoreHistoryWCF::OnClientMessage", e);
                }
            }	// foreach callBack client
        }

        #endregion

        #region IHistoryOperations Members

        public void AddClientMessage(ClientMessage clientMessage)
        {
            _ifHistory.AddClientMessage(clientMessage);
        }

        /// <summary>
        /// The DAO's figure is returned unchanged. The quota type, period and limit are only passed
        /// through.
        /// </summary>
        public long GetRemainingQuota(int idUserData, QuotaLimitType quotaLimit, QuotaPeriodType quotaPeriod, int limit)
        {
            return _ifHistory.GetRemainingQuota(idUserData, quotaLimit, quotaPeriod, limit);
        }
        #endregion
    }
}
