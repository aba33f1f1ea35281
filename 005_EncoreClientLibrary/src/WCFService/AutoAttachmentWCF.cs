namespace EncoreClientLibrary.WCFService
{
	using System.Collections.Generic;
	using System.ServiceModel;
    using EncoreClientLibrary;
    using EncoreClientLibrary.DAO;
    using EncoreClientLibrary.Interfaces;
    using EncoreClientLibrary.Types;
    using EncoreUtils;
    using Ixmeren.TraceLib;

    /// <summary>
    /// Class AutoAttachmentWCF.
    /// </summary>
    /// <seealso cref="EncoreClientLibrary.Interfaces.IAutoAttachmentWCF" />
    /// <seealso cref="EncoreClientLibrary.Interfaces.IAutoAttachmentOperations" />
    /// <seealso cref="EncoreClientLibrary.Interfaces.IAutoAttachmentWCFCallback" />
    [ServiceBehavior(InstanceContextMode=InstanceContextMode.Single)]
    public class AutoAttachmentWCF : IAutoAttachmentWCF, IAutoAttachmentOperations, IAutoAttachmentWCFCallback
    {
        /// <summary>
        /// The m_if auto attachment DAO
        /// </summary>
        private ClientAutoAttachmentDAO m_ifAutoAttachmentDAO;
        /// <summary>
        /// The m_ auto attachment clients
        /// </summary>
        private List<IAutoAttachmentWCFCallback> m_AutoAttachmentClients = new List<IAutoAttachmentWCFCallback>();

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoAttachmentWCF"/> class.
        /// </summary>
        public AutoAttachmentWCF()
        {
            // Single-instance service: this constructor runs once, so the DAO event is hooked once
            // and the subscriber list is shared by every client.
            using (TraceLogger.LogEntryExit(TraceLogger.TraceLevels.LogWCF, "AutoAttachmentWCF::AutoAttachmentWCF"))
            {
                // A failure getting the DAO is logged and swallowed; the service still starts with
                // a null DAO, and every data method then falls back to an empty or default result.
                try
                {
                    m_ifAutoAttachmentDAO = ClientAutoAttachmentDAO.GetInstance();

                    if (m_ifAutoAttachmentDAO != null)
                    {
                        // The handler relays every DAO change to the subscribed callback clients
                        // through OnAutoAttachment.
                        m_ifAutoAttachmentDAO.OnAutoAttachmentEvent += new EncoreAutoAttachmentEventHandler(m_ifAutoAttachmentDAO_OnAutoAttachmentEvent);
                    }
                }
                catch (System.Exception ex)
                {
                    TraceLogger.WriteException("AutoAttachmentWCF::AutoAttachmentWCF", ex);
                }
            }
        }

        /// <summary>
        /// Handles the OnAutoAttachmentEvent event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EncoreAutoAttachmentEventArgs"/> instance containing the event data.</param>
        private void m_ifAutoAttachmentDAO_OnAutoAttachmentEvent(object sender, EncoreAutoAttachmentEventArgs e)
        {
            using (TraceLogger.LogEntryExit(TraceLogger.TraceLevels.LogWCF, "AutoAttachmentWCF::m_ifAutoAttachmentDAO_OnAutoAttachmentEvent"))
            {
                // Runs on whatever thread raised the DAO event, not on a WCF operation thread, so
                // OperationContext is not available here.
                OnAutoAttachment(e.EventType, e.EventObject);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:AutoAttachment" /> event.
        /// </summary>
        /// <param name="eventType">Type of the event.</param>
        /// <param name="autoAttachment">the Auto Attachment.</param>
        public void OnAutoAttachment(EventTypeEnum eventType, AutoAttachment autoAttachment)
        {
            // Pushes one change to every subscriber whose channel is open; one client that fails
            // is logged and skipped, so the others still get the notice.
            using (TraceLogger.LogEntryExit(TraceLogger.TraceLevels.LogWCF, "AutoAttachmentWCF::OnAutoAttachment"))
            {
                // Cleanup and dead subscribers
                List<IAutoAttachmentWCFCallback> clients = m_AutoAttachmentClients.LiveSubscribers();

                // The loop runs over a copy taken under the lock, so Subscribe and Unsubscribe
                // can change the list while notices are sent.
                foreach (IAutoAttachmentWCFCallback callback in clients)
                {
                    try
                    {
                        // Channels that are faulted or closing are skipped rather than called,
                        // because a call on them would throw.
                        if (((ICommunicationObject)callback).State == CommunicationState.Opened)
                        {
                            callback.OnAutoAttachment(eventType, autoAttachment);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Logger.LogException("AutoAttachmentWCF::OnAutoAttachment", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes the calling client to auto attachment notifications.
        /// </summary>
        public bool Subscribe()
        {
            // The caller is identified by its callback channel, so this works only inside a duplex
            // WCF call where OperationContext.Current is set.
            using (TraceLogger.LogEntryExit(TraceLogger.TraceLevels.LogWCF, "AutoAttachmentWCF::Subscribe"))
            {
                bool bRetVal = true;

                try
                {
                    IAutoAttachmentWCFCallback callback = OperationContext.Current.GetCallbackChannel<IAutoAttachmentWCFCallback>();

                    lock (m_AutoAttachmentClients)
                    {
                        WCFHelpers.CleanupDeadSubscribers<IAutoAttachmentWCFCallback>(m_AutoAttachmentClients);

                        // The Contains check keeps one entry per channel, so a client that subscribes
                        // twice is still notified once.
                        if (m_AutoAttachmentClients.Contains(callback) == false)
                        {
                            m_AutoAttachmentClients.Add(callback);
                        }
                    }
                }
                catch
                {
                    // Any failure, including a missing OperationContext, is reported as false
                    // instead of a fault sent to the client.
                    bRetVal = false;
                }

                return bRetVal;
            }
        }

        /// <summary>
        /// Unsubscribes the calling client from auto attachment notifications.
        /// </summary>
        public bool Unsubscribe()
        {
            using (TraceLogger.LogEntryExit(TraceLogger.TraceLevels.LogWCF, "AutoAttachmentWCF::Unsubscribe"))
            {
                bool bRetVal = true;

                try
                {
                    IAutoAttachmentWCFCallback callback = OperationContext.Current.GetCallbackChannel<IAutoAttachmentWCFCallback>();

                    lock (m_AutoAttachmentClients)
                    {
                        WCFHelpers.CleanupDeadSubscribers<IAutoAttachmentWCFCallback>(m_AutoAttachmentClients);

                        // Unsubscribing a channel that is not in the list is not an error and still
                        // returns true.
                        if (m_AutoAttachmentClients.Contains(callback))
                        {
                            m_AutoAttachmentClients.Remove(callback);
                        }
                    }
                }
                catch
                {
                    bRetVal = false;
                }

                return bRetVal;
            }
        }

        /// <summary>
        /// Gets the auto attachment list.
        /// </summary>
        /// <param name="EnabledOnly">if set to <c>true</c> [enabled only].</param>
        /// <returns>List&lt;AutoAttachment&gt;.</returns>
        public List<AutoAttachment> GetAutoAttachmentList(bool EnabledOnly)
        {
            // A new list is returned, never the DAO's own instance, and it is empty rather than
            // null when the DAO is missing.
            List<AutoAttachment> retValue = new AutoAttachmentList();

            if (m_ifAutoAttachmentDAO != null)
            {
                List<AutoAttachment> aList = m_ifAutoAttachmentDAO.GetAutoAttachmentList(EnabledOnly);
                retValue.AddRange(aList);
            }

            return retValue;
        }

        /// <summary>
        /// retrieves a single record from the table
        /// </summary>
        /// <param name="Folder">the folder.</param>
        /// <returns>AutoAttachment.</returns>
        public AutoAttachment GetAutoAttachment(string Folder)
        {
            // With no DAO the caller gets a blank AutoAttachment, never null; whether the DAO
            // itself can return null depends on its own code.
            AutoAttachment aAttach = new AutoAttachment();

            if (m_ifAutoAttachmentDAO != null)
            {
                aAttach = m_ifAutoAttachmentDAO.GetAutoAttachment(Folder);
            }
            return aAttach;
        }

        /// <summary>
        /// Saves the change to a single record to the table
        /// </summary>
        /// <param name="autoAttachment">the auto attachment.</param>
        public void SaveAutoAttachment(AutoAttachment autoAttachment)
        {
            if (m_ifAutoAttachmentDAO != null)
            {
                m_ifAutoAttachmentDAO.SaveAutoAttachment(autoAttachment);
            }
        }

        /// <summary>
        /// Checks whether an auto attachment record exists for the folder.
        /// </summary>
        /// <param name="Folder">the folder.</param>
        /// <returns>System.Boolean.</returns>
        public bool DoesAutoAttachmentFolderExist(string Folder)
        {
            bool retValue = false;
            
            if (m_ifAutoAttachmentDAO != null)
            {
                retValue = m_ifAutoAttachmentDAO.DoesAutoAttachmentFolderExist(Folder);
            }

            return retValue;
        }

        /// <summary>
        /// mark a record as deleted
        /// </summary>
        /// <param name="autoAttachment">the auto attachment.</param>
        public void DeleteAutoAttachment(AutoAttachment autoAttachment)
        {
            if (m_ifAutoAttachmentDAO != null)
            {
                m_ifAutoAttachmentDAO.DeleteAutoAttachment(autoAttachment);
            }
        }
    }
}
