namespace EncoreClientLibrary.WCFService
{
    #region Using Directives
    using System.Collections.Generic;
    using System.ServiceModel;
    using EncoreClientLibrary;
    using EncoreClientLibrary.DAO;
    using EncoreClientLibrary.Interfaces;
    using EncoreClientLibrary.Types;
    using EncoreUtils;
    using Ixmeren.TraceLib;
    #endregion

    /// <summary>
    /// Class BackupInfoWCF.
    /// </summary>
    /// <seealso cref="EncoreClientLibrary.Interfaces.IBackupInfoWCF" />
    /// <seealso cref="EncoreClientLibrary.Interfaces.IBackupInfoOperations" />
    /// <seealso cref="EncoreClientLibrary.Interfaces.IBackupInfoWCFCallback" />
    [ServiceBehavior(InstanceContextMode=InstanceContextMode.Single)]
    public class BackupInfoWCF : IBackupInfoWCF, IBackupInfoOperations, IBackupInfoWCFCallback
    {
        /// <summary>
        /// The m_if backup information DAO
        /// </summary>
        private IBackupInfoDAO m_ifBackupInfoDAO;

        /// <summary>
        /// The m_ backup information clients
        /// </summary>
        private List<IBackupInfoWCFCallback> m_BackupInfoClients = new List<IBackupInfoWCFCallback>();

        /// <summary>
        /// Initializes a new instance of the <see cref="BackupInfoWCF"/> class.
        /// </summary>
        public BackupInfoWCF()
        {
            // One instance serves all clients; the two DAO events below both feed the same
            // subscriber list.
            using (TraceLogger.LogEntryExit(TraceLogger.TraceLevels.LogWCF, "BackupInfoWCF::BackupInfoWCF"))
            {
                try
                {
                    // If this throws, the exception is logged and the DAO stays null; the readers
                    // then return empty lists or null.
                    m_ifBackupInfoDAO = BackupInfoDAO.GetInstance();

                    if (m_ifBackupInfoDAO != null)
                    {
                        m_ifBackupInfoDAO.OnBackupInfoEvent += new BackupInfoEventHandler(m_ifBackupInfoDAO_OnBackupInfoEvent);
                        // Status changes are relayed through OnBackupStatusState, separately from
                        // record changes.
                        m_ifBackupInfoDAO.OnBackupStatusStateEvent += new BackupStatusEventHandler(m_BackupInfoDAO_OnBackupStatusStateEvent);
                    }
                }
                catch (System.Exception ex)
                {
                    TraceLogger.WriteException("BackupInfoWCF::BackupInfoWCF", ex);
                }
            }
        }

        /// <summary>
        /// Handles the OnBackupInfoEvent event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="BackupInfoEventArgs"/> instance containing the event data.</param>
        private void m_ifBackupInfoDAO_OnBackupInfoEvent(object sender, BackupInfoEventArgs e)
        {
            using (TraceLogger.LogEntryExit(TraceLogger.TraceLevels.LogWCF, "BackupInfoWCF::m_ifBackupInfoDAO_OnBackupInfoEvent"))
            {
                OnBackupInfo(e.EventType, e.EventObject);
            }
        }

        /// <summary>
        /// Fires the backup status state notification explicitly.
        /// </summary>
        /// <param name="backupHelper">The backup helper.</param>
        public void FireOnBackupStatusStateEvent(BackupStatusHelper backupHelper)
        {
            // Lets host code push a status update directly, without going through the DAO event.
            OnBackupStatusState(backupHelper);
        }

        /// <summary>
        /// Raises the <see cref="E:BackupInfo" /> event.
        /// </summary>
        /// <param name="eventType">Type of the event.</param>
        /// <param name="backupInfo">the Backup information.</param>
        public void OnBackupInfo(EventTypeEnum eventType, BackupInfo backupInfo)
        {
            // Each open subscriber is notified in turn; a callback that throws is logged and does
            // not stop the rest of the loop.
            using (TraceLogger.LogEntryExit(TraceLogger.TraceLevels.LogWCF, "BackupInfoWCF::OnBackupInfo"))
            {
                // Cleanup and dead subscribers
                List<IBackupInfoWCFCallback> clients = m_BackupInfoClients.LiveSubscribers();

                // The loop runs over a copy taken under the lock, so concurrent Subscribe or
                // Unsubscribe calls do not disturb it.
                foreach (IBackupInfoWCFCallback callback in clients)
                {
                    try
                    {
                        if (((ICommunicationObject)callback).State == CommunicationState.Opened)
                        {
                            callback.OnBackupInfo(eventType, backupInfo);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Logger.LogException("BackupInfoWCF::OnBackupInfo", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes the calling client to backup notifications.
        /// </summary>
        public bool Subscribe()
        {
            using (TraceLogger.LogEntryExit(TraceLogger.TraceLevels.LogWCF, "BackupInfoWCF::Subscribe"))
            {
                // A false result means the callback channel could not be read or registered; no
                // fault reaches the client.
                bool bRetVal = true;

                try
                {
                    lock (m_BackupInfoClients)
                    {
                        WCFHelpers.CleanupDeadSubscribers<IBackupInfoWCFCallback>(m_BackupInfoClients);

                        IBackupInfoWCFCallback callback = OperationContext.Current.GetCallbackChannel<IBackupInfoWCFCallback>();

                        // Duplicate subscriptions from the same channel are ignored, so each client
                        // gets one notice per event.
                        if (m_BackupInfoClients.Contains(callback) == false)
                        {
                            m_BackupInfoClients.Add(callback);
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
        /// Unsubscribes the calling client from backup notifications.
        /// </summary>
        public bool Unsubscribe()
        {
            using (TraceLogger.LogEntryExit(TraceLogger.TraceLevels.LogWCF, "BackupInfoWCF::Unsubscribe"))
            {
                bool bRetVal = true;

                try
                {
                    lock (m_BackupInfoClients)
                    {
                        WCFHelpers.CleanupDeadSubscribers<IBackupInfoWCFCallback>(m_BackupInfoClients);

                        IBackupInfoWCFCallback callback = OperationContext.Current.GetCallbackChannel<IBackupInfoWCFCallback>();

                        // Removing a channel that was never registered still returns true.
                        if (m_BackupInfoClients.Contains(callback))
                        {
                            m_BackupInfoClients.Remove(callback);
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
        /// retrieves all records in the table
        /// </summary>
        /// <returns>BackupInfoList.</returns>
        public BackupInfoList GetBackupInfoList()
        {
            // The caller always gets a fresh list it can change; it is empty when the DAO is not
            // available.
            BackupInfoList retValue = new BackupInfoList();

            if (m_ifBackupInfoDAO != null)
            {
                BackupInfoList bList = m_ifBackupInfoDAO.GetBackupInfoList();
                retValue.AddRange(bList);
            }

            return retValue;
        }

        /// <summary>
        /// Retrieves the pending backup records.
        /// </summary>
        /// <returns>BackupInfoList.</returns>
        public BackupInfoList GetPendingBackupInfoList()
        {
            BackupInfoList retValue = new BackupInfoList();

            if (m_ifBackupInfoDAO != null)
            {
                BackupInfoList bList = m_ifBackupInfoDAO.GetPendingBackupInfoList();
                retValue.AddRange(bList);
            }

            return retValue;
        }
        /// <summary>
        /// Saves the change to a single record to the table
        /// </summary>
        /// <param name="biBackup">the backup.</param>
        public void SaveBackupInfo(BackupInfo biBackup)
        {
            if (m_ifBackupInfoDAO != null)
            {
                m_ifBackupInfoDAO.SaveBackupInfo(biBackup);
            }
        }

        /// <summary>
        /// retrieves a single record from the table
        /// </summary>
        /// <param name="iIDBackupInfo">The backup i.d..</param>
        /// <returns>BackupInfo.</returns>
        public BackupInfo GetBackupInfo(int iIDBackupInfo)
        {
            // Unlike the list readers, this returns null when no DAO exists, so callers must check
            // for null.
            BackupInfo retValue = null;

            if (m_ifBackupInfoDAO != null)
            {
                retValue = m_ifBackupInfoDAO.GetBackupInfo(iIDBackupInfo);
            }

            return retValue;
        }

        /// <summary>
        /// Gets the backup schedule.
        /// </summary>
        /// <returns>BackupSchedule.</returns>
        public BackupSchedule GetBackupSchedule()
        {
            // Null when no DAO exists; a null here does not prove that no schedule is stored.
            BackupSchedule retValue = null;

            if (m_ifBackupInfoDAO != null)
            {
                retValue = m_ifBackupInfoDAO.GetBackupSchedule();
            }

            return retValue;
        }

        /// <summary>
        /// Sets the backup schedule.
        /// </summary>
        /// <param name="bsSchedule">The bs schedule.</param>
        public void SetBackupSchedule(BackupSchedule bsSchedule)
        {
            // With no DAO the schedule is silently dropped and no error is reported.
            if (m_ifBackupInfoDAO != null)
            {
                m_ifBackupInfoDAO.SetBackupSchedule(bsSchedule);
            }
        }

        /// <summary>
        /// Deletes the backups.
        /// </summary>
        /// <param name="iLimit">The i limit.</param>
        /// <param name="userCredentials">The user credentials.</param>
        public void DeleteBackups(int iLimit, string userCredentials)
        {
            if (m_ifBackupInfoDAO != null)
            {
                // iLimit and the credentials are passed through unchecked; their meaning is
                // defined by the DAO.
                m_ifBackupInfoDAO.DeleteBackups(iLimit, userCredentials);
            }
        }

        /// <summary>
        /// mark a single record as deleted
        /// </summary>
        /// <param name="backup">The backup.</param>
        /// <returns>The result reported by the DAO, <c>false</c> if no DAO is available.</returns>
        public bool DeleteBackup(BackupInfo backup)
        {
            // False covers both a missing DAO and a DAO that reports failure; the caller cannot
            // tell them apart.
            bool bRetValue = false;

            if (m_ifBackupInfoDAO != null)
            {
                bRetValue = m_ifBackupInfoDAO.DeleteBackup(backup);
            }

            return bRetValue;
        }


        /// <summary>
        /// Handles the OnBackupStatusStateEvent event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="BackupStatusStateEventArgs"/> instance containing the event data.</param>
        private void m_BackupInfoDAO_OnBackupStatusStateEvent(object sender, BackupStatusStateEventArgs e)
        {
            // Runs on the thread that raised the DAO event; it goes through the same fan-out as
            // FireOnBackupStatusStateEvent.
            OnBackupStatusState(e.Helper);
        }

        /// <summary>
        /// Raises the <see cref="E:BackupStatusState" /> event.
        /// </summary>
        /// <param name="backupHelper">The backup helper.</param>
        public void OnBackupStatusState(BackupStatusHelper backupHelper)
        {
            // Cleanup and dead subscribers
            List<IBackupInfoWCFCallback> clients = m_BackupInfoClients.LiveSubscribers();

            // Uses the same subscriber list as OnBackupInfo, so every backup subscriber gets both
            // kinds of notice.
            foreach (IBackupInfoWCFCallback callback in clients)
            {
                try
                {
                    if (((ICommunicationObject)callback).State == CommunicationState.Opened)
                    {
                        callback.OnBackupStatusState(backupHelper);
                    }
                }
                catch (System.Exception ex)
                {
                    // The log tag is a fixed string; logging does not stop delivery to the
                    // remaining subscribers.
                    Logger.LogException("EncoreMailbagWCF::OnBackupStatusState", ex);
                }
            }
        }
    }
}
