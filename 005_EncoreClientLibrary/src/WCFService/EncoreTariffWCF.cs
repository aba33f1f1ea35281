/*
 * Exposes tariff storage operations as a single-instance WCF service and pushes tariff change
 * events to subscribed clients through their callback channels. The constructor obtains the data
 * object from ClientCommsTariffDAO and hooks its OnTariffEvent. Every operation forwards to that
 * object and falls back to a default result when it is null. Subscribe and Unsubscribe change the
 * shared callback list under a lock on the list, while OnTariff takes a live copy through
 * LiveSubscribers and sends outside the lock. Closed channels are dropped on each subscribe,
 * unsubscribe and broadcast.
 */
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.DAO;
using EncoreClientLibrary.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using EncoreUtils;

namespace EncoreClientLibrary.WCFService
{
    /// <summary>
    /// Because there is a single instance, the callback list and the DAO reference are shared by
    /// every client session, which is why the list is locked.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)] // only want one instance of this class
    public class EncoreTariffWCF : ITariffWCF
    {
        #region private variables

        /// <summary>
        /// Stays null if GetInstance throws or returns null; every forwarding method checks for
        /// that.
        /// </summary>
        private ITariff m_ifTariff = null;
        /// <summary>
        /// Every read or change of this list goes through a lock on the list object, either
        /// directly or inside LiveSubscribers.
        /// </summary>
        private List<ITariffWCFCallback> m_TariffCallbackClients = new List<ITariffWCFCallback>();

        #endregion

        #region constructors

        public EncoreTariffWCF()
        {
            using (TraceLogger.LogEntryExit(TraceEvent.WCF, "EncoreTariffWCF::EncoreTariffWCF"))
            {
                try
                {
                    m_ifTariff = ClientCommsTariffDAO.GetInstance();

                    if (m_ifTariff != null)
                    {
                        m_ifTariff.OnTariffEvent += new TariffEventHandler(m_ifTariff_OnTariffEvent);
                    }
                }
                catch (Exception ex)
                {
                    // Construction failures are logged rather than rethrown. The service still
                    // starts, and its operations then return -1, null or an empty list, or do
                    // nothing.
                    TraceLogger.WriteException("EncoreTariffWCF::EncoreTariffWCF", ex);
                }
            }
        }

        #endregion

        #region Implementation of ITariffWCF

        public bool Subscribe()
        {
             using (TraceLogger.LogEntryExit(TraceEvent.WCF, "EncoreTariffWCF::Subscribe"))
             {
                bool bRes = true;

                try
                {
                    lock (m_TariffCallbackClients)
                    {
                        // Clean up any dead clients!
                        m_TariffCallbackClients.CleanupDeadSubscribers();

                        // Retreive a reference to the client callback we use to pass messages back 
                        ITariffWCFCallback client_CB = OperationContext.Current.GetCallbackChannel<ITariffWCFCallback>();

                        // Add it to our list if it is not already present
                        if (!m_TariffCallbackClients.Contains(client_CB))
                        {
                            // A channel that is already in the list is not added again, so a
                            // repeated Subscribe from it does not double its events.
                            m_TariffCallbackClients.Add(client_CB);
                        }
                    }
                }
                catch
                {
                    // Any failure, including a call with no current operation context, is reported
                    // as false instead of a fault.
                    bRes = false;
                }

                return bRes;
            }
        }

        public bool Unsubscribe()
        {
             using (TraceLogger.LogEntryExit(TraceEvent.WCF, "EncoreTariffWCF::Unsubscribe"))
             {
                bool bRes = true;

                try
                {
                    lock (m_TariffCallbackClients)
                    {
                        // Clean up any dead clients!
                        m_TariffCallbackClients.CleanupDeadSubscribers();

                        // Retreive a reference to the client callback we use to pass messages back 
                        ITariffWCFCallback client_CB = OperationContext.Current.GetCallbackChannel<ITariffWCFCallback>();

                        // Remove it from our list
                        if (m_TariffCallbackClients.Contains(client_CB))
                        {
                            // Removing a channel that was never subscribed is skipped, and the
                            // call still returns true.
                            m_TariffCallbackClients.Remove(client_CB);
                        }
                    }
                }
                catch
                {
                    bRes = false;
                }

                return bRes;
            }
        }


        private void m_ifTariff_OnTariffEvent(object sender, TariffEventArgs e)
        {
             using (TraceLogger.LogEntryExit(TraceEvent.WCF, "EncoreTariffWCF::m_ifTariff_OnTariffEvent"))
             {
                 // Runs on whichever thread raises the DAO event and passes the event type and
                 // tariff unchanged to the broadcast.
                 OnTariff(e.EventType, e.EventObject);
            }
        }


        public void OnTariff(EventTypeEnum eventType, Tariff tTariff)
        {
             using (TraceLogger.LogEntryExit(TraceEvent.WCF, "EncoreTariffWCF::OnTariff"))
             {
                // Clean up any dead clients!
                List<ITariffWCFCallback> subscribers = m_TariffCallbackClients.LiveSubscribers();

                foreach (ITariffWCFCallback tariff_CB in subscribers)
                {
                    try
                    {
                        // The state is checked again because a channel can close after the copy
                        // was taken. A failure sending to one client is logged, and the loop goes
                        // on to the rest.
                        if (((ICommunicationObject)tariff_CB).State == CommunicationState.Opened)
                        {
                            tariff_CB.OnTariff(eventType, tTariff);
                        }
                    }
                    catch (Exception ex)
                    {
                        Ixmeren.TraceLib.Logger.LogException("EncoreTariffWCF::OnTariff", ex);
                    }
                }
            }
        }


        public int SaveTariff(Tariff tTariff)
        {
            // -1 means no DAO was available; otherwise the DAO's returned id is passed back
            // unchanged.
            int iIDTariff = -1;

            if (m_ifTariff != null)
            {
                iIDTariff = m_ifTariff.SaveTariff(tTariff);
            }
                        
            return iIDTariff;
        }

        public int SaveTariffOnly(Tariff tTariff)
        {
            int iIDTariff = -1;

            if (m_ifTariff != null)
            {
                iIDTariff = m_ifTariff.SaveTariffOnly(tTariff);
            }

            return iIDTariff;
        }

        public void DeleteTariff(int idTariff)
        {
            if (m_ifTariff != null)
            {
                m_ifTariff.DeleteTariff(idTariff);
            }            
        }

        public void DeleteTariffOnly(int idTariff)
        {
            if (m_ifTariff != null)
            {
                m_ifTariff.DeleteTariffOnly(idTariff);
            }
        }

        public Tariff GetTariffByUniqueID(string uniqueID)
        {
            Tariff tTariff = null;

            if (m_ifTariff != null)
            {
                tTariff = m_ifTariff.GetTariffByUniqueID(uniqueID);
            }
                        
            return tTariff;
        }
                 
        public TariffList GetTariffList(int iIDMailbox)
        {           
            // Always returns a list, empty when there is no DAO. By contrast, GetTariffByUniqueID
            // returns null in that case.
            TariffList tTariffList = new TariffList();

            if (m_ifTariff != null)
            {
                tTariffList.AddRange(m_ifTariff.GetTariffList(iIDMailbox));
            }
            
            return tTariffList;
        }

        #endregion
    }
}
