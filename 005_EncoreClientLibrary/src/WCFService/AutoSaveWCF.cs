using System;
using System.Collections.Generic;
using System.ServiceModel;
using EncoreClientLibrary.Types;
using Ixmeren.TraceLib;
using EncoreUtils;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.DAO;

namespace EncoreClientLibrary.WCFService
{

    /// <summary>
    /// This is a WCF object - its methods are called from the Client side to interact with the device
    /// The object must be created in every process that talks to the device.  The event delegates also
    /// take place in the normal process so if events are to be processed then the process holding
    /// the object must be the main process - not a service.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class AutoSaveWCF : IAutoSaveWCF, IAutoSaveOperations, IAutoSaveWCFCallback
    {
        
        // Encore DAO object
        ClientAutoSaveDAO m_ifAutoSaveDAO;
        /// <summary>
        /// Shared by every client of the single instance; every access locks the list itself.
        /// </summary>
        private List<IAutoSaveWCFCallback> m_AutoSaveClients = new List<IAutoSaveWCFCallback>();
        /// <summary>
        /// constructor
        /// </summary>
        public AutoSaveWCF()
        {
            using (TraceLogger.LogEntryExit(5, "AutoSaveWCF::AutoSaveWCF"))
            {
                try
                {
                    // Stays null if GetInstance returns null or throws; every operation then
                    // returns its default instead of failing.
                    m_ifAutoSaveDAO = ClientAutoSaveDAO.GetInstance();
                    if (m_ifAutoSaveDAO != null)
                    {
                        // The handler stays attached for the DAO's lifetime, which keeps this
                        // service instance alive with it.
                        m_ifAutoSaveDAO.OnAutoSaveEvent += new EncoreAutoSaveEventHandler(m_ifAutoSaveDAO_OnAutoSaveEvent);
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("AutoSaveWCF::AutoSaveWCF", ex);
                }
            }
        }


        // This is called when the AutoSave event is raised by the DAO object 
        // 
        void m_ifAutoSaveDAO_OnAutoSaveEvent(object sender, EncoreClientLibrary.Types.EncoreAutoSaveEventArgs e)
        {
            using (TraceLogger.LogEntryExit(5, "AutoSaveWCF::m_ifAutoSaveDAO_OnAutoSaveEvent"))
            {
                OnAutoSave(e.EventType, e.EventObject);
            }
        }

        /*
         * INTERFACE IFAutoSaveWCFCallback
         */
        #region INTERFACE IFAutoSaveWCFCallback


        // Used to make sure the subscriber is still in the open state, if it
        // isn't then forwarding the event would fail
        public void OnAutoSave(EventTypeEnum eventType, AutoSave autoSave)
        {
            using (TraceLogger.LogEntryExit(5, "AutoSaveWCF::OnAutoSave"))
            {
                // Closed channels are dropped first; the state check in the loop covers channels
                // that fault during dispatch.
                List<IAutoSaveWCFCallback> subscribers = m_AutoSaveClients.LiveSubscribers();
                foreach (IAutoSaveWCFCallback subscriber in subscribers)
                {
                    try
                    {
                        // One faulted subscriber is logged and skipped so the remaining
                        // subscribers still get the event.
                        if (((ICommunicationObject)subscriber).State == CommunicationState.Opened)
                        {
                            subscriber.OnAutoSave(eventType, autoSave);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException("AutoSaveWCF::OnAutoSave", ex);
                    }
                }
            }
        }

        #endregion //INTERFACE IFAutoSaveWCFCallback


        /*
         * INTERFACE IFAutoSaveWCF
         */
        #region INTERFACE IFAutoSaveWCF

        // Set up client so that it is able to receive the events
        public bool Subscribe()
        {
            using (TraceLogger.LogEntryExit(5, "AutoSaveWCF::Subscribe"))
            {
                bool bRet = true;
                try
                {
                    lock (m_AutoSaveClients)
                    {
                        WCFHelpers.CleanupDeadSubscribers(m_AutoSaveClients);
                        // Create a callback channel so that this instance can be called when the
                        // state and the raised event conditions are met.
                        IAutoSaveWCFCallback callback = OperationContext.Current.GetCallbackChannel<IAutoSaveWCFCallback>();
                        // A repeated Subscribe from the same channel keeps one entry, so events are
                        // not delivered twice.
                        if (!m_AutoSaveClients.Contains(callback))
                        {
                            m_AutoSaveClients.Add(callback);
                        }
                    }
                }
                catch
                {
                    // All failures are swallowed without logging and surface only as false.
                    bRet = false;
                }
                return bRet;
            }
        }

        // Remove the client so that it no longer receives events
        public bool Unsubscribe()
        {
            using (TraceLogger.LogEntryExit(5, "AutoSaveWCF::Unsubscribe"))
            {
                bool bRet = true;
                try
                {
                    lock (m_AutoSaveClients)
                    {
                        WCFHelpers.CleanupDeadSubscribers(m_AutoSaveClients);
                        IAutoSaveWCFCallback callback = OperationContext.Current.GetCallbackChannel<IAutoSaveWCFCallback>();
                        // Unsubscribing an unknown channel still returns true.
                        if (m_AutoSaveClients.Contains(callback))
                        {
                            m_AutoSaveClients.Remove(callback);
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
        #endregion //INTERFACE IFAutoSaveWCF



        #region INTERFACE IFAutoSaveOperations


        /*
         * INTERFACE IFAutoSaveOperations
         */
        #region INTERFACE IFAutoSaveOperations
        // 'Get' function to get the whole AutoSave list from the datastore.
        // Either gets only enabled or all autos from the database depending
        // on the 'EnabledOnly' flag
        public AutoSaveList GetAutoSaveList(bool EnabledOnly)
        {
            AutoSaveList autoSaveList = new AutoSaveList();
            if (m_ifAutoSaveDAO != null)
            {
                // Without a DAO an empty list is returned rather than null.
                autoSaveList.AddRange(m_ifAutoSaveDAO.GetAutoSaveList(EnabledOnly));
            }
            return autoSaveList;
        }

        // Return a single auto save from the database
        // based on its unique ID
        public AutoSave GetAutoSaveByUniqueID(string UniqueID)
        {
            // Null is returned both when the DAO is missing and when no auto save matches the ID.
            AutoSave autoSave = null;
            if (m_ifAutoSaveDAO != null)
            {
                autoSave = m_ifAutoSaveDAO.GetAutoSaveByUniqueID(UniqueID);
            }
            return autoSave;
        }

        // 'Save' function to save the AutoSave to the project library,
        // it creates a new entry if the auto cannot be found in the database
        // otherwise it updates the existing entry.
        public void SaveAutoSave(AutoSave autoSave)
        {
            // Without a DAO the save is silently skipped; the void return gives callers no sign of
            // it.
            if (m_ifAutoSaveDAO != null)
            {
                m_ifAutoSaveDAO.SaveAutoSave(autoSave);
            }
        }

        // 'Delete' an auto from the project library
        public void DeleteAutoSave(AutoSave autoSave)
        {
            if (m_ifAutoSaveDAO != null)
            {
                m_ifAutoSaveDAO.DeleteAutoSave(autoSave);
            }
        }
        #endregion // INTERFACE IFAutoSaveOperations
        #endregion //INTERFACE IFAutoSaveOperations

    }
}
