/*
 * Runs the client side of a file-based job exchange, and the backup and restore of client data.
 * Process reads incoming job XML from the Config\Pickup folder. ProcessJob then hands each child
 * element to a handler that applies or reports it through the injected DAO interfaces, and writes
 * a matching element into a Results document saved under Config\Results. Local changes travel the
 * other way through the public Create*Job methods, all of which funnel into CreateJob.
 * PerformTasks drives the periodic work in a fixed order: expired temporary accounts, the backup
 * schedule, the first pending backup, then the client configuration pickup folder. One instance
 * lives in a static field, and backupStatusHelper and _restoreStatus carry progress state between
 * the backup or restore methods and their archive callbacks.
 */
using EncoreClientLibrary.DAO;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Settings;
using EncoreClientLibrary.Types;
using EncoreUtils;
using Ixmeren.TraceLib;
using MimeKit;
using SimpleImpersonation;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.ServiceProcess;
using System.Threading;
using System.Xml;
using Chilkat;

namespace EncoreClientLibrary.Classes
{
    /// <summary>
    /// Processes client jobs
    /// </summary>
    public class ClientJobProcessor : JobProcessor
    {
        /// <summary>
        /// Holds the one instance that both GetInstance overloads hand out. Only the
        /// dependency-taking overload assigns it, and nothing in this class clears it. Once it is
        /// set, every later call returns the same object with the dependencies it was first built
        /// with.
        /// </summary>
        private static ClientJobProcessor cClientJobProcessor;
        #region Protected Fields

        /// <summary>
        /// User data interface
        /// </summary>
        protected IUserDataDAO m_ifUserDataDAO;

        /// <summary>
        /// Communications interface
        /// </summary>
        protected ICommsDAO m_ifCommsDAO;

        /// <summary>
        /// Mail Settings interface
        /// </summary>
        protected IMailSettingsDAO m_ifMailSettingsDAO;

        /// <summary>
        /// Mailbag interface
        /// </summary>
        protected IMailbagStorageDAO m_ifMailbagStorageDAO;

        /// <summary>
        /// Tariff interface
        /// </summary>
        protected ITariff m_ifTariff;

        /// <summary>
        /// autosave interface
        /// </summary>
        protected IAutoSaveDAO m_ifAutoSave;

        /// <summary>
        /// Common support interface
        /// </summary>
        protected IEncoreCommonSupport m_ifCommonSupport;

        /// <summary>
        /// Backup info interface
        /// </summary>
        protected IBackupInfoDAO m_ifBackupInfoDAO;

        /// <summary>
        /// Client alerts interface
        /// </summary>
        protected IClientAlerts m_ifClientAlerts;

        /// <summary>
        /// Attachment automation interface 
        /// </summary>
        protected EncoreClientLibrary.Interfaces.IAutoAttachmentDAO m_ifAutoAttchmentDAO;

        /// <summary>
        /// Used only by ProcessExpiredAccounts to delete users whose accounts have expired. When it
        /// is null, those users are logged as errors and left in place. Everywhere else, this class
        /// deletes users through m_ifUserDataDAO instead.
        /// </summary>
        private ClientUserDataDAO _clientUserDataDAO;

        /// <summary>
        /// Receives the assign, unassign and update calls made by the three named-user task
        /// handlers. The user, email and assignment lists passed to it come from
        /// JobHelpers.XMLNodeToNamedUser.
        /// </summary>
        protected ClientNamedUserDAO _clientNamedUserDAO;

        #endregion

        #region Private Fields

        /// <summary>
        /// Optional constructor argument that keeps its default null when omitted.
        /// ProcessGetClientConfig and RestoreData call it without a null check. An instance that
        /// handles GetClientConfig jobs, RemoteConfig enables, backups or restores therefore needs
        /// it supplied.
        /// </summary>
        private IMailDeliveryFolderDAO _mailDeliveryFolderDAO;
        /// <summary>
        /// Progress sink for the restore that is running. RestoreNow sets it at the start and
        /// clears it at the end. RestoreLogger and UpdateRestoreStatus call it through ?., so
        /// RestoreData reached from a PutClientConfig job, where the sink is null, reports nothing.
        /// </summary>
        private IRestoreStatus _restoreStatus;
        /// <summary>
        /// The three Config folder paths start empty and the constructor replaces them with paths
        /// under the mail pickup base directory. Process reads jobs from the pickup folder. Results
        /// and outgoing jobs go to the results folder, and GetArchiveDirectory builds dated folders
        /// under the archive one.
        /// </summary>
        private string m_strConfigPickupFolder = string.Empty;
        private string m_strConfigResultsFolder = string.Empty;
        private string m_strConfigArchiveFolder = string.Empty;
        /// <summary>
        /// Folder scanned for *.xml files on each PerformTasks pass. Each file found becomes a
        /// ClientConfigured job and is then deleted, or is renamed to .bad if creating the job
        /// fails.
        /// </summary>
        private string m_strClientConfigurationPickUp =
            HelperUtils.ClientConfigurationPickUp;
        /// <summary>
        /// Time of the last expired-account sweep. Starting at DateTime.MinValue makes the first
        /// sweep run on the first pass. After that, ProcessExpiredAccounts allows at most one sweep
        /// per UTC day.
        /// </summary>
        private DateTime _lastProcessedExpired = DateTime.MinValue;
        /// <summary>
        /// Windows service name that BackupWebmail stops and starts around the webmail database
        /// copy, and that RestoreNow stops and starts with the other services. Both places pass the
        /// same string to SystemManager.
        /// </summary>
        private const string _encoreClientApacheService = "EncoreClientApache";

        #endregion

        #region Constructors

        /// <summary>
        /// Client job processor
        /// </summary>
        /// <param name="ifUserDataDAO">User data interface</param>
        /// <param name="ifCommsDAO">Communications interface</param>
        /// <param name="ifMailSettingsDAO">Mail Settings interface</param>
        /// <param name="ifMailbagStorageDAO">Mailbag interface</param>
        /// <param name="ifTariff">Tariff interface</param>
        /// <param name="ifAutoAttachmentDAO">Attachment automation interface</param>
        /// <param name="ifCommonSupport">Common support interface</param>
        /// <param name="ifBackupInfoDAO">Backup Info interface</param>
        /// <param name="ifClientAlerts">Client alerts interface</param>
        private ClientJobProcessor(IUserDataDAO ifUserDataDAO,
            ICommsDAO ifCommsDAO,
            IMailSettingsDAO ifMailSettingsDAO,
            IMailbagStorageDAO ifMailbagStorageDAO,
            ITariff ifTariff,
            IEncoreCommonSupport ifCommonSupport,
            IBackupInfoDAO ifBackupInfoDAO,
            IClientAlerts ifClientAlerts,
            ClientUserDataDAO clientUserDataDAO,
            IAutoAttachmentDAO ifAutoAttachmentDAO,
            IAutoSaveDAO ifAutoSaveDAO,
            ClientNamedUserDAO namedUserDAO,
            IMailDeliveryFolderDAO mailDeliveryFolderDAO = null)
        {
            // Stores the dependencies and derives three working folders from the mail pickup base
            // directory. ifMailSettingsDAO must be non-null because it is called here. The other
            // DAO references are stored without checks, and later methods use them directly.
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ClientJobProcessor"))
            {
                m_ifUserDataDAO = ifUserDataDAO;
                m_ifCommsDAO = ifCommsDAO;
                m_ifMailSettingsDAO = ifMailSettingsDAO;
                m_ifMailbagStorageDAO = ifMailbagStorageDAO;
                m_ifTariff = ifTariff;
                m_ifCommonSupport = ifCommonSupport;
                m_ifBackupInfoDAO = ifBackupInfoDAO;
                m_ifClientAlerts = ifClientAlerts;
                m_ifAutoSave = ifAutoSaveDAO;
                _clientUserDataDAO = clientUserDataDAO;
                m_ifAutoAttchmentDAO = ifAutoAttachmentDAO;
                _clientNamedUserDAO = namedUserDAO;

                // When no folder DAO is passed, the field keeps its default null. See the field
                // for which paths need it.
                if (mailDeliveryFolderDAO != null)
                {
                    _mailDeliveryFolderDAO = mailDeliveryFolderDAO;
                }

                // With a base directory <base>, the three folders are <base>\Config\Pickup,
                // <base>\Config\Results and <base>\Config\Archive. The base is read separately for
                // each one, so all three share it only if the DAO returns the same value on each
                // call.
                this.m_strConfigPickupFolder = string.Format(
                    "{0}\\Config\\Pickup",
                    ifMailSettingsDAO.GetEncoreClientMailMsgPickUpBaseDir());

                this.m_strConfigResultsFolder = string.Format(
                    "{0}\\Config\\Results",
                    ifMailSettingsDAO.GetEncoreClientMailMsgPickUpBaseDir());

                this.m_strConfigArchiveFolder = string.Format(
                    "{0}\\Config\\Archive",
                    ifMailSettingsDAO.GetEncoreClientMailMsgPickUpBaseDir());

                // Directory.CreateDirectory creates any missing parent folders and does nothing
                // when the folder exists. After construction, Process, CreateJob and
                // GetArchiveDirectory can write into these folders without checking first. A
                // failure here throws out of the constructor.
                Directory.CreateDirectory(this.m_strConfigPickupFolder);
                Directory.CreateDirectory(this.m_strConfigResultsFolder);
                Directory.CreateDirectory(this.m_strConfigArchiveFolder);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Get an instance of the client job processor
        /// </summary>
        /// <param name="ifUserDataDAO">User data interface</param>
        /// <param name="ifCommsDAO">Communications interface</param>
        /// <param name="ifMailSettingsDAO">Mail Settings interface</param>
        /// <param name="ifMailbagStorageDAO">Mailbag interface</param>
        /// <param name="ifTariff">Tariff interface</param>
        /// <param name="ifAutoAttachmentDAO">Attachment automation interface</param>
        /// <param name="ifCommonSupport">Common support interface</param>
        /// <param name="ifBackupInfoDAO">Backup Info interface</param>
        /// <param name="ifClientAlerts">Client alerts interface</param>
        /// <returns>Instance of the client job processor</returns>
        public static ClientJobProcessor GetInstance(IUserDataDAO ifUserDataDAO,
            ICommsDAO ifCommsDAO,
            IMailSettingsDAO ifMailSettingsDAO,
            IMailbagStorageDAO ifMailbagStorageDAO,
            ITariff ifTariff,
            IEncoreCommonSupport ifCommonSupport,
            IBackupInfoDAO ifBackupInfoDAO,
            IClientAlerts ifClientAlerts,
            ClientUserDataDAO clientUserDataDAO,
            IAutoAttachmentDAO ifAutoAttachmentDAO,
            IAutoSaveDAO ifAutoSaveDAO,
            ClientNamedUserDAO namedUserDAO,
            IMailDeliveryFolderDAO mailDeliveryFolderDAO = null)
        {
            // The first call builds the instance from its arguments. Any later call returns that
            // instance and ignores the arguments passed, including a different
            // mailDeliveryFolderDAO.
            TraceLogger.WriteLine(5, "ClientJobProcessor::GetInstance");

            try
            {
                // Creation happens only while the static field is null. If the constructor throws,
                // the field stays null, and the next call tries again with whatever arguments it
                // brings.
                if (cClientJobProcessor == null)
                {
                    cClientJobProcessor = new ClientJobProcessor(ifUserDataDAO,
                        ifCommsDAO,
                        ifMailSettingsDAO,
                        ifMailbagStorageDAO,
                        ifTariff,
                        ifCommonSupport,
                        ifBackupInfoDAO,
                        ifClientAlerts,
                        clientUserDataDAO,
                        ifAutoAttachmentDAO,
                        ifAutoSaveDAO,
                        namedUserDAO,
                        mailDeliveryFolderDAO);
                }
            }
            catch (Exception e)
            {
                // A constructor failure, such as a folder that cannot be created, is written to
                // the trace log and rethrown to the caller instead of returning null.
                TraceLogger.WriteException("ClientJobProcessor::GetInstance", e);

                throw e;
            }

            return ClientJobProcessor.cClientJobProcessor;
        }

        /// <summary>
        /// Get an instance of the client job processor - null may be returned
        /// </summary>
        /// <returns>Instance of the client job processor</returns>
        public static ClientJobProcessor GetInstance()
        {
            // Returns whatever the dependency-taking overload stored, which is null until that
            // overload has completed successfully. Callers must handle null.
            TraceLogger.WriteLine(5, "ClientJobProcessor::GetInstance");

            if (cClientJobProcessor == null)
            {
                TraceLogger.WriteLine(5, "ClientJobProcessor::GetInstance - Not initialised");
            }

            return cClientJobProcessor;
        }

        /// <summary>
        /// Perform client job processing tasks
        /// </summary>
        protected override void CreatePendingJobs()
        {
        }

        /// <summary>
        /// Perform client job processing tasks
        /// </summary>
        protected override void PerformTasks()
        {
            // None of the four steps is wrapped here. An exception that escapes one of them, such
            // as from GetUserList or GetBackupSchedule, skips the steps after it for this pass.
            // ProcessBackupSchedule runs before ProcessPendingBackups, so any BackupInfo it saves
            // is already stored when the pending list is read.
            ProcessExpiredAccounts();

            // Process any backup schedule
            ProcessBackupSchedule();
            // Process any pending backups
            ProcessPendingBackups();

            // Process any local configuration files
            ProcessClientConfigurationPickUp();
        }

        /// <summary>
        /// Deletes users flagged HasExpired, only when temporary accounts are enabled in the mail
        /// settings, and at most once per UTC day.
        /// </summary>
        private void ProcessExpiredAccounts()
        {
            // 4.4 If temporary accounts enabled then delete all expired
            if (m_ifMailSettingsDAO.GetTemporaryAccountsEnabled())
            {
                // The sweep runs once the start of the UTC day after the last sweep has passed.
                // For example, a sweep at 09:30 UTC gives _lastProcessedExpired.Date at 00:00 that
                // day. Adding one day means the next sweep happens on the first pass after 00:00
                // UTC the following day, not 24 hours later.
                if (_lastProcessedExpired.Date.AddDays(1) < DateTime.UtcNow)
                {
                    Logger.LogEssential("Proccessing expired accounts");
                    // HasExpired decides which users are deleted. A failure on one user is caught
                    // inside the loop, so the remaining users are still checked in the same sweep.
                    foreach (var user in m_ifUserDataDAO.GetUserList())
                    {
                        if (user.HasExpired)
                        {
                            Logger.LogEssential($"{user.UserName} expired");
                            try
                            {
                                if (_clientUserDataDAO != null)
                                {
                                    // Deletion goes through ClientUserDataDAO here, not the
                                    // m_ifUserDataDAO that the job handlers use for user deletes.
                                    _clientUserDataDAO.DeleteUser(user);
                                }
                                else
                                {
                                    Logger.LogError($"Unable to delete expired user [{user.UserName}]");
                                }
                            }
                            catch (Exception e)
                            {
                                Logger.LogException(nameof(ProcessExpiredAccounts), e);
                            }
                        }
                    }
                    // The timestamp is updated even when some deletions failed or were skipped.
                    // Those users are tried again at the next daily sweep, not on the next pass.
                    _lastProcessedExpired = DateTime.UtcNow;
                }
            }
        }

        /// <summary>
        /// Checks if backup scheduling is enabled/licenced and create a job if necessary
        /// </summary>
        private void ProcessBackupSchedule()
        {
            // Creates one scheduled BackupInfo when the schedule is enabled, the licence allows
            // scheduling and the interval in days has passed. The backup itself is run later by
            // ProcessPendingBackups, not here.
            BackupSchedule backupSchedule = m_ifBackupInfoDAO.GetBackupSchedule();
            GTLicence licence = m_ifMailSettingsDAO.GetLicence();

            // The checks short-circuit left to right, so the licence's BackupScheduling flag is
            // read only after a non-null, enabled schedule has been found. GetLicence itself is
            // still called on every pass, before the check.
            if ((backupSchedule != null) && (backupSchedule.Enabled) && (licence.BackupScheduling))
            {
                DateTime now = DateTime.Now;

                // Compares local time with LastBackup plus Days. With Days = 7 and LastBackup at
                // 00:00 on some day, the job is created on the first pass after 00:00 seven days
                // later. With Days = 0, a job is due on any pass after LastBackup.
                if (now > backupSchedule.LastBackup.AddDays(backupSchedule.Days))
                {
                    // The new BackupInfo takes its destination, remote flag and network flag from
                    // the schedule. It is marked Scheduled, so the notification email later calls
                    // it a Backup Schedule rather than a Backup.
                    BackupInfo backup = new BackupInfo();
                    backup.Scheduled = true;
                    backup.Remote = backupSchedule.Remote;
                    backup.Path = backupSchedule.Path;

                    // Notification settings are copied only when the schedule enables them.
                    // Otherwise the BackupInfo keeps its default notification values and
                    // ProcessBackup sends no email.
                    if (backupSchedule.BackupNotificationEnabled)
                    {
                        backup.BackupNotificationEnabled = true;
                        backup.BackupNotificationRecipients = backupSchedule.BackupNotificationRecipients;
                        backup.BackupNotificationCompletion = backupSchedule.BackupNotificationCompletion;
                        backup.BackupNotificationErrors = backupSchedule.BackupNotificationErrors;
                    }

                    backup.UseNetwork = backupSchedule.UseNetwork;
                    backup.BackupDescription = "Scheduled Backup Created";

                    // The BackupInfo is saved before the schedule is updated. If SaveBackupInfo
                    // throws, LastBackup stays unchanged and the same job is created again on the
                    // next pass.
                    m_ifBackupInfoDAO.SaveBackupInfo(backup);

                    // LastBackup is set to today's local midnight, not the current time, so the
                    // next due moment falls on a day boundary. A job created at 14:00 with Days =
                    // 1 records 00:00 today, and the next one is due on the first pass after 00:00
                    // tomorrow.
                    backupSchedule.LastBackup = DateTime.Now.Date;

                    m_ifBackupInfoDAO.SetBackupSchedule(backupSchedule);
                }
            }
        }

        private void ProcessClientConfigurationPickUp()
        {
            // Directory.GetFiles lists only the top folder, matches *.xml and throws if the folder
            // does not exist. Nothing in this class creates m_strClientConfigurationPickUp.
            string[] files = Directory.GetFiles(m_strClientConfigurationPickUp, "*.xml");

            if (files.Length == 0)
            {
                return;
            }

            TraceLogger.WriteLine(1, "{0} Client Configuration File(s) for processing", files.Length);

            // Each file is handled separately. CreateClientConfiguredJob already renames a failing
            // file to .bad, so this catch only sees errors from that rename, for instance when a
            // .bad file with the same name exists. The loop then continues with the next file.
            foreach (string file in files)
            {
                try
                {
                    CreateClientConfiguredJob(file);
                }
                catch (Exception e)
                {
                    TraceLogger.WriteException("ClientJobProcessor::ProcessClientConfigurationPickUp", e);
                }
            }
        }

        /// <summary>
        /// Check for any pending backups and process them if required
        /// </summary>
        private void ProcessPendingBackups()
        {
            // Only the first pending backup is handled per pass, and any others remain for later
            // passes. The list is read outside the try, so an error reading it leaves this method.
            BackupInfoList bilPending = m_ifBackupInfoDAO.GetPendingBackupInfoList();

            if (bilPending.Count > 0)
            {
                Logger.LogEssential(String.Format("{0} Backup(s) for processing", bilPending.Count));

                try
                {
                    // If we need to save a backup to a network share, but we need to impersonate a user to do it.
                    // Most of the processing should still be done with the normal credentials.
                    // We also don't want to use impersonation for the backup process itself as this could lead to unexpected results.
                    if (bilPending[0].UseNetwork == true)
                    {
                        // NetworkHelper turns the stored network credentials into UserCredentials.
                        // A null result means none are set up, which is handled in the else
                        // branch.
                        UserCredentials credentials =
                            NetworkHelper.GetCredentials(m_ifMailSettingsDAO.GetNetworkCredentials());
                        if (credentials != null)
                        {
                            // With LogonType.NewCredentials, the process keeps its local identity
                            // but uses these credentials for outgoing network access.
                            // ProcessBackup runs inside this logon. The SavingBackupComplete
                            // status raised afterwards replaces the in-memory status after
                            // ProcessBackup has already saved the record, and relies on the
                            // backupStatusHelper that ProcessBackup just set.
                            Impersonation.RunAsUser(credentials, LogonType.NewCredentials, () =>
                            {
                                this.ProcessBackup(bilPending[0]);
                                UpdateBackupStatus(BackupStatus.SavingBackupComplete);
                            });
                        }
                        else
                        {
                            // Without credentials the backup is not attempted. It is saved as
                            // Failed and no longer Pending, so it is not picked up again, and no
                            // notification email is sent for it.
                            Logger.LogError(
                                $"Error: Backup export is configured to use network credentials and none have been set up");
                            bilPending[0].BackupStatus = BackupStatus.Failed;
                            bilPending[0].Pending = false;
                            m_ifBackupInfoDAO.SaveBackupInfo(bilPending[0]);
                        }
                    }
                    else
                    {
                        // A local destination runs the backup under the process's own identity. No
                        // SavingBackupComplete status is raised on this path.
                        this.ProcessBackup(bilPending[0]);
                    }

                    // Runs after every handled first entry, including the credential failure
                    // above. It passes the configured backup limit and the stored network
                    // credentials to the DAO.
                    this.m_ifBackupInfoDAO.DeleteBackups(m_ifMailSettingsDAO.GetBackupLimit(),
                        this.m_ifMailSettingsDAO.GetNetworkCredentials());
                }
                catch (Exception e)
                {
                    // Exceptions from impersonation, from DeleteBackups or from saving the failed
                    // record end up here. Errors inside the backup itself are already caught by
                    // ProcessBackup.
                    Logger.LogException("ClientJobProcessor::ProcessPendingBackups()", e);
                }
            }
        }

        /// <summary>
        /// Runs one backup through BackupNow, records the outcome on the BackupInfo, saves it and
        /// sends a notification when enabled. It returns the .bck path, or an empty string when
        /// BackupNow failed or an exception was caught.
        /// </summary>
        private string ProcessBackup(BackupInfo backup)
        {
            string backupFile = string.Empty;
            try
            {
                // Each backup gets a fresh helper that points at the same BackupInfo object. Every
                // status, progress and size value set through UpdateBackupStatus and the archive
                // callbacks therefore also lands on backup itself.
                this.backupStatusHelper = new BackupStatusHelper();
                this.backupStatusHelper.backupInfo = backup;

                // Backups in the 4.4 release will not have a location/path. On restore we check if this is null and if so
                // the backup will go in 'temp'.
                if (string.IsNullOrWhiteSpace(backup.Path))
                {
                    backup.Path = HelperUtils.DefaultBackupLocation;
                }

                // BackupNow returns <Path>\<prefix>.bck on success. It returns an empty string
                // when the data or email stage threw, or when the disk space check failed.
                backupFile = this.BackupNow(backup);

                this.backupStatusHelper.backupInfo.Completed = DateTime.Now;

                // Because the helper shares the BackupInfo, backup.BackupStatus here is whatever
                // BackupNow set last: Failed after an error, otherwise Complete, which this raises
                // once more.
                if (!backup.BackupStatus.Equals(BackupStatus.Failed))
                {
                    this.UpdateBackupStatus(BackupStatus.Complete);
                }

                Logger.LogEssential("======== Backup Finished ========");
                // Detaches the per-backup log file that BackupNow attached, so later log lines go
                // back to the normal log.
                Logger.SetExternalLogger(null, true);

                backup.Completed = DateTime.Now;
                backup.Pending = false;

                // Path changes from the destination folder to the .bck file. After a failed
                // BackupNow the returned value is empty, so Path is saved empty.
                backup.Path = backupFile;
                m_ifBackupInfoDAO.SaveBackupInfo(backup);

                // When enabled, a notification goes out for both outcomes.
                // CreateBackupEmailNotificationEmail picks the subject and body wording from
                // BackupStatus.
                if (backup.BackupNotificationEnabled)
                {
                    this.ProcessBackupEmailNotification(backup);
                }
            }
            catch (Exception e)
            {
                // Reached when BackupNow, the save or the notification throws. The shared
                // BackupInfo gets a completion time and the Failed status, and the status event is
                // raised.
                this.backupStatusHelper.backupInfo.Completed = DateTime.Now;
                this.UpdateBackupStatus(BackupStatus.Failed);
                Logger.LogException("ClientJobProcessor::ProcessBackup2()", e);
            }

            return backupFile;
        }

        /// <summary>
        /// Returns the account ID from the account details, or the literal UNKNOWNACC when there is
        /// no settings DAO or the lookup throws. The value becomes the account attribute on jobs
        /// and results and part of the results file name. A failed lookup therefore produces
        /// &lt;results&gt;\UNKNOWNACC-&lt;uniqueid&gt;.XML.
        /// </summary>
        private string GetAccountID()
        {
            string strAccountID = "UNKNOWNACC";

            if (m_ifMailSettingsDAO != null)
            {
                try
                {
                    strAccountID = m_ifMailSettingsDAO.GetAccountDetails().AccountID;
                }
                catch (Exception e)
                {
                    TraceLogger.WriteException("ClientJobProcessor::Process1", e);
                }
            }

            return strAccountID;
        }

        /// <summary>
        /// Sets the status on the given BackupInfo and saves it directly, without raising the
        /// status event that UpdateBackupStatus fires.
        /// </summary>
        public void SaveBackupStatus(BackupInfo backup, BackupStatus status)
        {
            backup.BackupStatus = status;
            m_ifBackupInfoDAO.SaveBackupInfo(backup);
        }

        /// <summary>
        /// Process the specified job
        /// </summary>
        /// <param name="strHeaderFile">Header file</param>
        /// <returns>success</returns>
        protected override bool Process(string strHeaderFile)
        {
            // Handles one job named by a header file. It loads the first listed job file from the
            // pickup folder and runs its tasks. When ProcessJob returns true, it writes a results
            // file with its own header and archives both headers. Any exception renames the
            // incoming header to .bad.
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::Process"))
            {
                try
                {
                    TraceLogger.WriteLine(1, "Processing: {0}", Path.GetFileName(strHeaderFile));

                    string strAccount = GetAccountID();

                    // The base class reads the header. Only its first entry is used, and it is
                    // joined to the pickup folder as a bare file name, so entries must be names
                    // relative to that folder.
                    FileList flJobFileList = GetFileListFromHeaderFile(strHeaderFile);

                    string strJobFile = String.Format("{0}\\{1}", m_strConfigPickupFolder, flJobFileList[0]);

                    XmlDocument xdInput = new XmlDocument();

                    // A missing file or malformed XML throws here and ends in the catch below,
                    // which sets the header aside.
                    xdInput.Load(strJobFile);

                    XmlAttributeCollection xacRootNode = xdInput.DocumentElement.Attributes;

                    // The root must carry a uniqueid attribute. Without it the indexer returns
                    // null, reading Value throws, and the job is handled like any other failure.
                    string strUniqueID = xacRootNode["uniqueid"].Value;

                    XmlDocument xdResults = new XmlDocument();

                    // The results root is named Results and receives the incoming root's
                    // attributes, and the local account ID is then added to it.
                    AddRootNode(xdResults, "Results", xacRootNode);
                    JobHelpers.AddAttribute(xdResults.DocumentElement, "account", strAccount);

                    // ProcessJob returns false only when a PutClientConfig task was deferred. In
                    // that case no results file is written and neither header is archived on this
                    // pass.
                    if (ProcessJob(xdInput.DocumentElement, xdResults) == true)
                    {
                        // Save our results file to a file for uploading
                        string strResultsFile =
                            String.Format("{0}\\{1}-{2}.XML",
                                m_strConfigResultsFolder,
                                strAccount,
                                strUniqueID);

                        xdResults.Save(strResultsFile);

                        // The results file gets its own header through the base class's
                        // CreateHeaderFile. That header is then archived next to the incoming one.
                        FileList flResultsList = new FileList();
                        flResultsList.Add(strResultsFile);
                        string strHeaderZipFile = CreateHeaderFile(flResultsList);

                        // The incoming header is archived first, with the flag true. The results
                        // header is then archived into the same dated folder, which is derived
                        // from the incoming header's name, with the flag false. The meaning of the
                        // flag belongs to ArchiveFiles in the base class.
                        ArchiveFiles(strHeaderFile, true);
                        string strArchiveDir = GetArchiveDirectory(strHeaderFile);
                        ArchiveFiles(strHeaderZipFile,
                            strArchiveDir, false);

                        // The results header is then moved, through the base TryMoveFile, to a
                        // name whose extension is replaced by an empty one.
                        string strNewHeaderZipFile = Path.ChangeExtension(strHeaderZipFile, String.Empty);
                        TryMoveFile(strHeaderZipFile, strNewHeaderZipFile);
                    }
                }
                catch (Exception e)
                {
                    TraceLogger.WriteException("ClientJobProcessor::Process2", e);

                    // By the time of the failure, archiving may already have moved the header,
                    // hence the existence check. Renaming it to .bad sets the failed header aside
                    // under a different extension.
                    if (File.Exists(strHeaderFile) == true)
                    {
                        string strHeaderFileNew = Path.ChangeExtension(strHeaderFile, "bad");
                        TryMoveFile(strHeaderFile, strHeaderFileNew);
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Get archive directory
        /// </summary>
        /// <param name="strHeaderFile">Header File</param>
        /// <returns></returns>
        protected override string GetArchiveDirectory(string strHeaderFile)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::GetArchiveDirectory"))
            {
                // Builds <archive>\<year>\<month>\<day>\<header name without extension> from the
                // header's file name. The text before the first dash must begin with an
                // eight-character year-month-day stamp, like the fourteen-digit timestamp
                // CreateJob puts at the start of its names. The first four characters name the
                // year folder, the next two the month folder and the next two the day folder.
                string strDatestamp = Path.GetFileName(strHeaderFile).Split(new char[] { '-' })[0];

                // Substring throws ArgumentOutOfRangeException when the part before the first dash
                // is shorter than eight characters. The characters are not checked to be digits,
                // so any eight characters become folder names.
                string strYear = strDatestamp.Substring(0, 4);
                string strMonth = strDatestamp.Substring(4, 2);
                string strDate = strDatestamp.Substring(6, 2);

                string strFolder = Path.Combine(m_strConfigArchiveFolder,
                    strYear,
                    strMonth,
                    strDate,
                    Path.GetFileNameWithoutExtension(strHeaderFile));

                // The folder is created here so the ArchiveFiles calls in Process can write into
                // it directly.
                Directory.CreateDirectory(strFolder);

                return strFolder;
            }
        }

        /// <summary>
        /// Get directory to check for new files to process
        /// </summary>
        /// <returns></returns>
        protected override string GetProcessingDirectory()
        {
            // Returns the same pickup folder that Process loads job files from.
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::GetProcessingDirectory"))
            {
                return this.m_strConfigPickupFolder;
            }
        }

        /// <summary>
        /// strAccountID is not used. The policy is looked up by name alone.
        /// </summary>
        protected override EncoreClientLibrary.Types.Policy GetPolicyByName(string strAccountID, string strPolicyName)
        {
            return m_ifUserDataDAO.GetPolicyByName(strPolicyName);
        }

        /// <summary>
        /// strAccountID is ignored here as well, and the gateway is looked up by name alone.
        /// </summary>
        protected override EncoreClientLibrary.Types.EncoreClientGateway GetGateway(string strAccountID,
            string strGateway)
        {
            return m_ifUserDataDAO.GetGateway(strGateway);
        }

        /// <summary>
        /// Process job - we already know that it is for this CSP
        /// </summary>
        /// <returns></returns>
        private bool ProcessJob(XmlElement xeJob, XmlDocument xdResults)
        {
            // Starts true and becomes false only in the PutClientConfig deferral below, where a
            // Discard state sets it back to true. Process writes results only when it is still
            // true at the end.
            bool bProcessSuccess = true;
            // yet another temporary measure
            // if the user disables then if there is 1 remoteconfig block we have to block these phone pulls while it is disabled
            // but allow them again when re-enabling
            // so ths keeps track of whether a disable may have been completed
            // this only allows us to disable based on critical settings so that you could not use remote desktop to rdp in and mess with your settings
            // which would cause us to forever be disabled
            bool bPreviousDisable = true;

            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessJob"))
            {
                // Tasks run in document order and each one appends one results element, so task
                // order in the job matters. For example, a PutClientConfig deferred earlier in the
                // job changes how a later RemoteConfig is answered.
                foreach (XmlNode xnChild in xeJob.ChildNodes)
                {
                    string strType = xnChild.Name;

                    // Each results element takes the task's element name and a copy of its
                    // attributes, so results line up with tasks one to one. Most Put handlers copy
                    // the same attributes again through AddAttribute.
                    XmlNode xnResultsNode = xdResults.CreateElement(strType);

                    foreach (XmlAttribute xnAtt in xnChild.Attributes)
                    {
                        JobHelpers.AddAttribute(xnResultsNode, xnAtt.Name, xnAtt.Value);
                    }

                    switch (strType)
                    {
                        case "PutUserData":
                            ProcessPutUserData(xnChild, ref xnResultsNode);
                            break;
                        case "PutPolicy":
                            ProcessPutPolicy(xnChild, ref xnResultsNode);
                            break;
                        case "PutGateway":
                            ProcessPutGateway(xnChild, ref xnResultsNode);
                            break;
                        case "PutConnection":
                            ProcessPutConnection(xnChild, ref xnResultsNode);
                            break;
                        case "PutOutboundFilter":
                            ProcessPutOutboundFilter(xnChild, ref xnResultsNode);
                            break;
                        case "PutSettings":
                            ProcessPutMailSettings(xnChild, ref xnResultsNode);
                            break;
                        case "PutSchedule":
                            ProcessPutShedule(xnChild, ref xnResultsNode);
                            break;
                        case "PutTerminal":
                            ProcessPutTerminal(xnChild, ref xnResultsNode);
                            break;
                        // A GetClientConfig request first turns on export of changes if it is off.
                        // It then appends the full configuration to the results element, with
                        // success 1.
                        case "GetClientConfig":
                            if (!m_ifMailSettingsDAO.GetExportChanges())
                            {
                                m_ifMailSettingsDAO.SetExportChanges(true);
                            }

                            ProcessGetClientConfig(xdResults, ref xnResultsNode, true);
                            break;
                        case "PutMailbag":
                            ProcessPutMailbag(xnChild, ref xnResultsNode);
                            break;
                        case "RemoteConfig":
                            // After a deferred PutClientConfig in the same job, any RemoteConfig
                            // is refused with success 0 and no Config element, and export of
                            // changes is left as it was.
                            if (!bProcessSuccess || !bPreviousDisable)
                            {
                                JobHelpers.AddAttribute(xnResultsNode, "success", "0");
                                break;
                            }

                            XmlNode xnRemoteConfig = null;

                            // Exactly one child is expected. With no child or with several,
                            // xnRemoteConfig stays null and reading its attributes throws. That
                            // exception leaves ProcessJob, and Process renames the header to .bad.
                            if (xnChild.ChildNodes.Count == 1)
                            {
                                xnRemoteConfig = xnChild.ChildNodes[0];
                            }

                            // Config echoes every attribute of the RemoteConfig child. The enable
                            // attribute also switches export of changes as it is copied.
                            XmlNode xnConfig = xdResults.CreateElement("Config");

                            foreach (XmlAttribute xa in xnRemoteConfig.Attributes)
                            {
                                JobHelpers.AddAttribute(xnConfig, xa.Name, xa.Value);

                                if (xa.Name == "enable")
                                {
                                    // add any stuff that could cause us a problem if it fails below here (eg POP3 Login Prefix)
                                    // so that would temporarily stop all pulls until it was fixed
                                    if (xa.Value == "0")
                                    {
                                        // An enable value of exactly 0 turns export of changes
                                        // off, and no configuration is attached to Config.
                                        m_ifMailSettingsDAO.SetExportChanges(false);
                                    }
                                    else
                                    {
                                        // Any enable value other than 0 turns export on and writes
                                        // the full configuration into Config. It passes false, so
                                        // the Config element gets no success attribute of its own.
                                        m_ifMailSettingsDAO.SetExportChanges(true);
                                        // these command will have looped around through parent/child levels and 
                                        // written the dirty tables contents into the results node
                                        // so we have to save the results node now to update it otherwise the call to get client config writes it in too and we get a duplicate node
                                        ProcessGetClientConfig(xdResults, ref xnConfig, false);
                                    }
                                }
                            }

                            // Config is attached and success 1 is reported whether or not an
                            // enable attribute was present.
                            xnResultsNode.AppendChild(xnConfig);

                            JobHelpers.AddAttribute(xnResultsNode, "success", "1");
                            break;
                        case "PutTariff":
                            ProcessPutTariff(xnChild, ref xnResultsNode);
                            break;
                        case "PutAutoSave":
                            ProcessPutAutoSave(xnChild, ref xnResultsNode);
                            break;
                        case "GenerateSupportMessage":
                            ProcessGenerateSuportMessage(xnChild, ref xnResultsNode);
                            break;
                        case "PutClientAlert":
                            ProcessPutClientAlert(xnChild, ref xnResultsNode);
                            break;
                        case "PutGPSSettings":
                            ProcessPutGPSSettings(xnChild, ref xnResultsNode);
                            break;
                        case "PutClientConfig":
                            {
                                // A PutClientConfig is applied when the settings say a
                                // configuration is awaited or the stored state is Apply. Export of
                                // changes is then turned on, even when ProcessPutClientConfig has
                                // reported failure.
                                ConfigState downloaded = m_ifMailSettingsDAO.GetConfigDownloaded();

                                if (m_ifMailSettingsDAO.GetWaitingForConfig() || (downloaded == ConfigState.Apply))
                                {
                                    ProcessPutClientConfig(xnChild, ref xnResultsNode, xdResults);
                                    m_ifMailSettingsDAO.SetExportChanges(true);
                                }
                                else
                                {
                                    // false to stop remote config being sent
                                    // false to stop further processing of this packet
                                    bProcessSuccess = false;
                                    bPreviousDisable = false;

                                    // From Idle the state moves to WaitingForUser, and the job
                                    // returns false, so no results are written. A PutClientConfig
                                    // processed later while the state is Apply is applied. Any
                                    // other state, such as WaitingForUser itself, simply defers
                                    // the task again without changing the state.
                                    if (downloaded == ConfigState.Idle)
                                    {
                                        m_ifMailSettingsDAO.SetConfigDownloaded(ConfigState.WaitingForUser);
                                    }
                                    else if (downloaded == ConfigState.Discard)
                                    {
                                        // Discard answers the task as handled: it is marked
                                        // discarded and successful, the job result becomes true
                                        // again so results are written, and the state goes back to
                                        // Idle. No configuration is restored.
                                        bProcessSuccess = true;

                                        // but set the success flag to show it was a success
                                        JobHelpers.AddAttribute(xnResultsNode, "discarded", "1");
                                        JobHelpers.AddAttribute(xnResultsNode, "success", "1");

                                        // and reset back to idle
                                        m_ifMailSettingsDAO.SetConfigDownloaded(ConfigState.Idle);

                                    }
                                }
                                break;
                            }
                        case "PutSupportInformation":
                            ProcessPutSupportInformation(xnChild, ref xnResultsNode);
                            break;
                        case "PutJournalingKey":
                            ProcessPutJournalingKey(xnChild, ref xnResultsNode);
                            break;
                        case "PutTemporaryAccountsKey":
                            ProcessPutTemporaryAccountsKey(xnChild, ref xnResultsNode);
                            break;
                        case "PutRegionInfo":
                            ProcessPutRegionInfo(xnChild, ref xnResultsNode);
                            break;
                        case "GALUpdate":
                            ProcessGALUpdate(xnChild, ref xnResultsNode);
                            break;
                        case "PutAutoAttachment":
                            ProcessPutAutoAttachment(xnChild, ref xnResultsNode);
                            break;
                        case "PutAssignNamedUser":
                            ProcessPutAssignNamedUser(xnChild, ref xnResultsNode);
                            break;
                        case "PutUnassignNamedUser":
                            ProcessPutUnassignNamedUser(xnChild, ref xnResultsNode);
                            break;
                        case "PutUpdateNamedUser":
                            ProcessPutUpdateNamedUser(xnChild, ref xnResultsNode);
                            break;
                        default:
                            {
                                // Unknown task names are logged and answered with the error text
                                // only. No success attribute is added to their results element.
                                string strError = "Task " + strType + " not supported";
                                Logger.LogError(strError);
                                xnResultsNode.InnerText = strError;
                                break;
                            }
                    }
                    // Every task, supported or not, gets its results element appended to the
                    // results root after its handler has run.
                    xdResults.DocumentElement.AppendChild(xnResultsNode);
                }
            }

            return bProcessSuccess;
        }

        /// <summary>
        /// Collects GALEntry elements from each child of the task and sends them to a
        /// GALUpdateClient built from the stored LDAP settings. The first non-empty message
        /// returned stops the loop and becomes the results text, with success 0.
        /// </summary>
        private void ProcessGALUpdate(XmlNode xnTask, ref XmlNode xnResultsNode)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessGALUpdate"))
            {
            bool bSuccess = false;

            try
            {
                // galEntries and message are shared by all children of the task. Entries collected
                // from earlier children are therefore still in the list when a later child is
                // processed and sent.
                List<GALEntry> galEntries = new List<GALEntry>();
                string message = string.Empty;

                foreach (var sub in xnTask.ChildNodes)
                {
                    foreach (XmlNode sub2 in ((XmlNode)sub).ChildNodes)
                    {
                        if (sub2.Name.ToString() == "GALEntry")
                        {
                            GALEntry temp = XmlNodeToGALEntry(sub2);

                            if (temp != null)
                            {
                                galEntries.Add(temp);
                            }
                        }
                    }

                    if (galEntries.Count > 0)
                    {
                        // LDAP settings are read and a new client is built for each child whose
                        // entries leave the list non-empty. The client takes server, port, base DN
                        // and login from those settings.
                        LDAPSettings settings = m_ifMailSettingsDAO.GetLDAPSettings();
                        GALUpdateClient galUpdateClient = new GALUpdateClient()
                        {
                            _server = settings.ServerIP,
                            _ldapPort = settings.Port,
                            _baseDN = settings.BaseDN,
                            _username = settings.Username,
                            _password = settings.Password
                        };

                        // An empty string from ProcessGALUpdate means success. Any other text is
                        // treated as an error message and ends the loop below.
                        message = galUpdateClient.ProcessGALUpdate(galEntries);
                    }

                    if (message != string.Empty)
                    {
                        break;
                    }
                }

                if (message == string.Empty)
                {
                    bSuccess = true;
                }
                else
                {
                    xnResultsNode.InnerText = message;
                }
            }
            catch (Exception e)
            {
                // An exception, whether from reading settings or from the LDAP client, becomes the
                // results text, and success is 0.
                xnResultsNode.InnerText = e.Message;
            }

            if (bSuccess)
            {
                JobHelpers.AddAttribute(xnResultsNode, "success", "1");
            }
            else
            {
                JobHelpers.AddAttribute(xnResultsNode, "success", "0");
            }
            }
        }

        /// <summary>
        /// Builds a GALEntry from the child elements Email, DisplayName and GALUpdateType, taking
        /// each one's text. Other elements are ignored and missing ones leave the defaults. A new
        /// object is returned in every case, even for an empty node.
        /// </summary>
        private GALEntry XmlNodeToGALEntry(XmlNode xnChild)
        {
            GALEntry galEntry = new GALEntry();

            foreach (XmlNode xnAttribute in xnChild.ChildNodes)
            {
                switch (xnAttribute.Name)
                {
                    case "Email":
                        galEntry.EmailAddress = xnAttribute.InnerText.ToString();
                        break;
                    case "DisplayName":
                        galEntry.DisplayName = xnAttribute.InnerText.ToString();
                        break;
                    case "GALUpdateType":
                        galEntry.GALUpdateType = xnAttribute.InnerText.ToString();
                        break;
                }
            }

            return galEntry;
        }

        /// <summary>
        /// Applies a full configuration received as a job by calling RestoreData in partial mode,
        /// which keeps protected usernames, connections and terminals. Only exceptions raised while
        /// RestoreData deletes the old data reach the catch here. Errors while loading the new data
        /// are caught inside RestoreData, so success 1 can be reported after a partly failed load.
        /// </summary>
        private void ProcessPutClientConfig(XmlNode xnTask, ref XmlNode xnResultsNode, XmlDocument xdResults)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessPutClientConfig"))
            {
                bool bSuccess = false;

                try
                {
                    RestoreData(xnTask, true);
                    // dont write new results in as it does a get client config which will overwrite the restored one
                    // if we do decide to write then we must do a get client config after restoring them
                    bSuccess = true;
                }
                catch (Exception e)
                {
                    xnResultsNode.InnerText = e.Message;
                }

                if (bSuccess)
                {
                    JobHelpers.AddAttribute(xnResultsNode, "success", "1");
                }
                else
                {
                    JobHelpers.AddAttribute(xnResultsNode, "success", "0");
                }
            }
        }

        /// <summary>
        /// Echoes the task's attributes and passes its only child to ProcessXMLToGPSSettings. With
        /// zero or several children, null is passed, and the worker's try block turns any resulting
        /// exception into success 0.
        /// </summary>
        private void ProcessPutGPSSettings(XmlNode xnTask, ref XmlNode xnResultsNode)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessPutGPSSettings"))
            {
                // Add tag attributes to the response node
                // NB - We return exactly what we receive.
                foreach (XmlAttribute xnAtt in xnTask.Attributes)
                {
                    JobHelpers.AddAttribute(xnResultsNode, xnAtt.Name, xnAtt.Value);
                }

                // Only one expected.
                XmlNode xnSettings = null;

                if (xnTask.ChildNodes.Count == 1)
                {
                    xnSettings = xnTask.ChildNodes[0];
                }

                ProcessXMLToGPSSettings(xnSettings, ref xnResultsNode);
            }
        }

        /// <summary>
        /// Converts the child's settings into GPSSettings, saves them, and echoes the saved
        /// settings back under a GPSSettings element.
        /// </summary>
        private void ProcessXMLToGPSSettings(XmlNode xmlChild, ref XmlNode xnResultsNode)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessXMLToGPSSettings"))
            {
                bool bSuccess = false;

                try
                {
                    GPSSettings gpsSettings = new GPSSettings();

                    JobHelpers.XmlNodeToSettingsCollection(xmlChild, gpsSettings.Settings);

                    // The boolean from SaveGPSSettingsNoExport is overwritten below. Success 1 is
                    // therefore reported whenever no exception is thrown, whatever the save
                    // returned.
                    bSuccess = m_ifCommsDAO.SaveGPSSettingsNoExport(gpsSettings);

                    XmlNode xnTask = JobHelpers.SettingsCollectionToXMLNode("GPSSettings",
                        gpsSettings.Settings,
                        xnResultsNode.OwnerDocument);
                    xnResultsNode.AppendChild(xnTask);
                    bSuccess = true;
                }
                catch (Exception e)
                {
                    xnResultsNode.InnerText = e.Message;
                }

                if (bSuccess)
                {
                    JobHelpers.AddAttribute(xnResultsNode, "success", "1");
                }
                else
                {
                    JobHelpers.AddAttribute(xnResultsNode, "success", "0");
                }
            }
        }


        /// <summary>
        /// Same echo-and-delegate shape as the other Put handlers: the attributes are copied and
        /// the single child is handed on, or null when there is not exactly one child.
        /// </summary>
        private void ProcessPutSupportInformation(XmlNode xnTask, ref XmlNode xnResultsNode)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessPutSupportInformation"))
            {
                // Add tag attributes to the response node
                // NB - We return exactly what we receive.
                foreach (XmlAttribute xnAtt in xnTask.Attributes)
                {
                    JobHelpers.AddAttribute(xnResultsNode, xnAtt.Name, xnAtt.Value);
                }

                // Only one expected.
                XmlNode xnSettings = null;

                if (xnTask.ChildNodes.Count == 1)
                {
                    xnSettings = xnTask.ChildNodes[0];
                }

                ProcessXMLToSupportInformation(xnSettings, ref xnResultsNode);
            }
        }


        /// <summary>
        /// Stores alternative support contact details. The alternative support flag is turned on
        /// when any supplied value is non-empty.
        /// </summary>
        private void ProcessXMLToSupportInformation(XmlNode xmlChild, ref XmlNode xnResultsNode)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessXMLToSupportInformation"))
            {
                bool bSuccess = false;

                try
                {
                    SettingsCollection settings = new SettingsCollection();

                    JobHelpers.XmlNodeToSettingsCollection(xmlChild, settings);

                    bool bUsingAlternativeSupportDetails = false;

                    foreach (KeyValuePair<string, string> kvp in settings)
                    {
                        // The flag looks at every key in the collection, not only the three stored
                        // below. With AltSupportEmail empty and AltSupportFax set, the flag is
                        // true. With every value empty, it is false.
                        if (kvp.Value != String.Empty)
                        {
                            bUsingAlternativeSupportDetails = true;
                        }


                        // Only the three AltSupport keys are stored. A key that is absent leaves
                        // its stored value unchanged, and other keys affect nothing but the flag
                        // above.
                        switch (kvp.Key)
                        {
                            case "AltSupportEmail":
                                m_ifMailSettingsDAO.SetAltSupportEmail(kvp.Value);
                                break;
                            case "AltSupportTelephone":
                                m_ifMailSettingsDAO.SetAltSupportTelephone(kvp.Value);
                                break;
                            case "AltSupportFax":
                                m_ifMailSettingsDAO.SetAltSupportFax(kvp.Value);
                                break;
                        }
                    }

                    // The flag is written after the values and is computed from this job alone, so
                    // sending all values empty switches alternative support off.
                    m_ifMailSettingsDAO.SetUseAltSupport(bUsingAlternativeSupportDetails);

                    // The results report the values read back from the settings after the save,
                    // not the values received.
                    SettingsCollection scResults = new SettingsCollection();

                    scResults.Add("AltSupportEmail", m_ifMailSettingsDAO.GetAltSupportEmail());
                    scResults.Add("AltSupportTelephone", m_ifMailSettingsDAO.GetAltSupportTelephone());
                    scResults.Add("AltSupportFax", m_ifMailSettingsDAO.GetAltSupportFax());

                    XmlNode xnTask = JobHelpers.SettingsCollectionToXMLNode("SupportInformation",
                        scResults,
                        xnResultsNode.OwnerDocument);
                    xnResultsNode.AppendChild(xnTask);

                    bSuccess = true;
                }
                catch (Exception e)
                {
                    xnResultsNode.InnerText = e.Message;
                }

                if (bSuccess)
                {
                    JobHelpers.AddAttribute(xnResultsNode, "success", "1");
                }
                else
                {
                    JobHelpers.AddAttribute(xnResultsNode, "success", "0");
                }
            }
        }

        /// <summary>
        /// Echoes the attributes and passes the only child, or null, to ProcessXMLToJournalKey.
        /// Unlike most handlers here, it has no entry/exit trace scope.
        /// </summary>
        private void ProcessPutJournalingKey(XmlNode taskNode, ref XmlNode resultsNode)
        {
            foreach (XmlAttribute xnAtt in taskNode.Attributes)
            {
                JobHelpers.AddAttribute(resultsNode, xnAtt.Name, xnAtt.Value);
            }

            // Only one expected.
            XmlNode xnSettings = null;

            if (taskNode.ChildNodes.Count == 1)
            {
                xnSettings = taskNode.ChildNodes[0];
            }

            ProcessXMLToJournalKey(xnSettings, ref resultsNode);
        }

        /// <summary>
        /// Stores a JournalingKey setting if one is present, then returns the stored key under a
        /// JournalingKey element. Without that key nothing changes, success is still 1 and the
        /// existing value is echoed.
        /// </summary>
        private void ProcessXMLToJournalKey(XmlNode childNode, ref XmlNode resultsNode)
        {
            bool success = false;

            try
            {
                SettingsCollection settings = new SettingsCollection();

                JobHelpers.XmlNodeToSettingsCollection(childNode, settings);

                foreach (KeyValuePair<string, string> kvp in settings)
                {
                    switch (kvp.Key)
                    {
                        case "JournalingKey":
                            m_ifMailSettingsDAO.SetJournalingKey(kvp.Value);
                            break;
                    }
                }

                var results = new SettingsCollection();
                results.Add("JournalingKey", m_ifMailSettingsDAO.GetJournalingKey());
                var result = JobHelpers.SettingsCollectionToXMLNode("JournalingKey", results, resultsNode.OwnerDocument);
                resultsNode.AppendChild(result);
                success = true;
            }
            catch (Exception e)
            {
                resultsNode.InnerText = e.Message;
            }

            if (success)
            {
                JobHelpers.AddAttribute(resultsNode, "success", "1");
            }
            else
            {
                JobHelpers.AddAttribute(resultsNode, "success", "0");
            }
        }

        /// <summary>
        /// Echoes the attributes and hands the only child to ProcessXMLToClientAlert, or null when
        /// there is not exactly one.
        /// </summary>
        private void ProcessPutClientAlert(XmlNode xnTask, ref XmlNode xnResultsNode)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessPutClientAlert"))
            {
                // Add tag attributes to the response node
                // NB - We return exactly what we receive.
                foreach (XmlAttribute xnAtt in xnTask.Attributes)
                {
                    JobHelpers.AddAttribute(xnResultsNode, xnAtt.Name, xnAtt.Value);
                }

                // Only one expected.
                XmlNode xnSettings = null;

                if (xnTask.ChildNodes.Count == 1)
                {
                    xnSettings = xnTask.ChildNodes[0];
                }

                ProcessXMLToClientAlert(xnSettings, ref xnResultsNode);
            }
        }

        /// <summary>
        /// Applies an insert, update or delete of a client alert. The task type comes from the
        /// child's attributes, and update and delete find the alert by its UniqueID element.
        /// </summary>
        private void ProcessXMLToClientAlert(XmlNode xmlChild, ref XmlNode xnResultsNode)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessXMLToClientAlert"))
            {
                bool bSuccess = false;

                try
                {
                    string strXmlUniqueID = JobHelpers.GetNodeValueString(xmlChild, "UniqueID");

                    TaskType ttTaskType = GetTaskType(xmlChild.Attributes);

                    // CreateClientAlert returns a new alert for Insert and the stored one for
                    // Update and Delete. It returns null for any other type or when the lookup
                    // finds nothing. The null case is reported below as 'No type specified' for
                    // Unknown and as not found for everything else.
                    ClientAlert clAlert = CreateClientAlert(ttTaskType, strXmlUniqueID);

                    if (clAlert != null)
                    {
                        // The XML is merged into the alert before the type is checked, so a delete
                        // also parses the whole node. Parse errors reach the outer catch and are
                        // trace-logged.
                        JobHelpers.XMLNodeToClientAlert(xmlChild, ref clAlert);

                        try
                        {
                            if (ttTaskType == TaskType.Insert || ttTaskType == TaskType.Update)
                            {
                                // Insert and Update save through the NoExport call and echo the
                                // saved alert, while Delete removes it and echoes nothing. Store
                                // errors land in the inner catch, which records the message
                                // without trace logging.
                                m_ifClientAlerts.SaveClientAlertNoExport(clAlert);
                                bSuccess = true;
                                XmlNode xnTask = JobHelpers.ClientAlertToXMLNode(clAlert,
                                    xnResultsNode.OwnerDocument);
                                xnResultsNode.AppendChild(xnTask);
                            }
                            else
                            {
                                m_ifClientAlerts.DeleteClientAlertNoExport(clAlert);
                                bSuccess = true;
                            }
                        }
                        catch (Exception e)
                        {
                            xnResultsNode.InnerText = e.Message;
                        }
                    }
                    else
                    {
                        if (ttTaskType == TaskType.Unknown)
                        {
                            xnResultsNode.InnerText = "No type specified";
                        }
                        else
                        {
                            xnResultsNode.InnerText = "Client ALert not found";
                        }
                    }
                }
                catch (Exception e)
                {
                    TraceLogger.WriteException("ClientJobProcessor::ProcessXMLToClientAlert", e);
                    xnResultsNode.InnerText = e.Message;
                }

                if (bSuccess)
                {
                    JobHelpers.AddAttribute(xnResultsNode, "success", "1");
                }
                else
                {
                    JobHelpers.AddAttribute(xnResultsNode, "success", "0");
                }
            }
        }

        /// <summary>
        /// Maps the task type to the object to work on: a new alert for Insert, one looked up by
        /// UniqueID for Update and Delete, and null otherwise. The caller reads null as either an
        /// unknown type or a missing alert.
        /// </summary>
        private ClientAlert CreateClientAlert(TaskType ttTask, string strUniqueID)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::CreateClientAlert"))
            {
                ClientAlert clAlert = null;

                if (ttTask == TaskType.Insert)
                {
                    clAlert = new ClientAlert();
                }
                else if (ttTask == TaskType.Update || ttTask == TaskType.Delete)
                {
                    clAlert = m_ifClientAlerts.GetClientAlert(strUniqueID);
                }

                return clAlert;
            }
        }

        /// <summary>
        /// Echo-and-delegate wrapper for outbound filters. The worker gets null when the task does
        /// not have exactly one child.
        /// </summary>
        private void ProcessPutOutboundFilter(XmlNode xnTask, ref XmlNode xnResultsNode)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessPutOutboundFilter"))
            {
                // Add tag attributes to the response node
                // NB - We return exactly what we receive.
                foreach (XmlAttribute xnAtt in xnTask.Attributes)
                {
                    JobHelpers.AddAttribute(xnResultsNode, xnAtt.Name, xnAtt.Value);
                }

                // Only one expected.
                XmlNode xnSettings = null;

                if (xnTask.ChildNodes.Count == 1)
                {
                    xnSettings = xnTask.ChildNodes[0];
                }

                ProcessXMLToOutboundFilter(xnSettings, ref xnResultsNode);
            }
        }

        /// <summary>
        /// Same insert, update and delete flow as for client alerts, using outbound filters keyed
        /// by UniqueID and stored through m_ifUserDataDAO.
        /// </summary>
        private void ProcessXMLToOutboundFilter(XmlNode xmlNode, ref XmlNode xnResultsNode)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessXMLToOutboundFilter"))
            {
                bool bSuccess = false;

                try
                {
                    string strXmlUniqueID = JobHelpers.GetNodeValueString(xmlNode, "UniqueID");

                    TaskType ttTaskType = GetTaskType(xmlNode.Attributes);

                    OutboundFilter ofFilter = CreateOutboundFilter(ttTaskType, strXmlUniqueID);

                    if (ofFilter != null)
                    {
                        JobHelpers.XMLNodeToOutboundFilter(xmlNode, ref ofFilter);

                        try
                        {
                            if (ttTaskType == TaskType.Insert || ttTaskType == TaskType.Update)
                            {
                                // Save and delete go through m_ifUserDataDAO, and only a save
                                // echoes the filter back in the results.
                                m_ifUserDataDAO.SaveOutboundFilter(ofFilter);
                                bSuccess = true;
                                XmlNode xnTask = JobHelpers.OutboundFilterToXMLNode(ofFilter,
                                    xnResultsNode.OwnerDocument);
                                xnResultsNode.AppendChild(xnTask);
                            }
                            else
                            {
                                m_ifUserDataDAO.DeleteOutboundFilter(ofFilter);
                                bSuccess = true;
                            }
                        }
                        catch (Exception e)
                        {
                            xnResultsNode.InnerText = e.Message;
                        }
                    }
                    else
                    {
                        if (ttTaskType == TaskType.Unknown)
                        {
                            xnResultsNode.InnerText = "No type specified";
                        }
                        else
                        {
                            xnResultsNode.InnerText = "Outbound Filter not found";
                        }
                    }
                }
                catch (Exception e)
                {
                    TraceLogger.WriteException("ClientJobProcessor::ProcessXMLToOutboundFilter", e);
                    xnResultsNode.InnerText = e.Message;
                }

                if (bSuccess)
                {
                    JobHelpers.AddAttribute(xnResultsNode, "success", "1");
                }
                else
                {
                    JobHelpers.AddAttribute(xnResultsNode, "success", "0");
                }
            }
        }

        /// <summary>
        /// Update and Delete look outbound filters up by UniqueID. Insert starts from an empty
        /// filter that XMLNodeToOutboundFilter then fills in.
        /// </summary>
        private OutboundFilter CreateOutboundFilter(TaskType ttTask, string strUniqueID)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::CreateOutboundFilter"))
            {
                OutboundFilter ofFilter = null;

                if (ttTask == TaskType.Insert)
                {
                    ofFilter = new OutboundFilter();
                }
                else if (ttTask == TaskType.Update || ttTask == TaskType.Delete)
                {
                    ofFilter = m_ifUserDataDAO.GetOutboundFilterByUniqueID(strUniqueID);
                }

                return ofFilter;
            }
        }

        /// <summary>
        /// Echo-and-delegate wrapper for gateways, with the same single-child rule as the other Put
        /// handlers.
        /// </summary>
        private void ProcessPutGateway(XmlNode xnTask, ref XmlNode xnResultsNode)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessPutGateway"))
            {
                // Add tag attributes to the response node
                // NB - We return exactly what we receive.
                foreach (XmlAttribute xnAtt in xnTask.Attributes)
                {
                    JobHelpers.AddAttribute(xnResultsNode, xnAtt.Name, xnAtt.Value);
                }

                // Only one expected.
                XmlNode xnSettings = null;

                if (xnTask.ChildNodes.Count == 1)
                {
                    xnSettings = xnTask.ChildNodes[0];
                }

                ProcessXMLToGateway(xnSettings, ref xnResultsNode);
            }
        }

        /// <summary>
        /// Gateways are keyed by the GatewayName element instead of a UniqueID. The same name picks
        /// the stored gateway for update and delete, and names the new one on insert.
        /// </summary>
        private void ProcessXMLToGateway(XmlNode xmlNode, ref XmlNode xnResultsNode)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessXMLToGateway"))
            {
                bool bSuccess = false;

                try
                {
                    string strGateway = JobHelpers.GetNodeValueString(xmlNode, "GatewayName");

                    TaskType ttTaskType = GetTaskType(xmlNode.Attributes);

                    // When GetGateway returns null for an Update or Delete, the results say
                    // 'Gateway not found' and success is 0.
                    EncoreClientGateway egGateway = CreateGateway(ttTaskType, strGateway);

                    if (egGateway != null)
                    {
                        JobHelpers.XMLNodeToGateway(xmlNode, ref egGateway);

                        try
                        {
                            if (ttTaskType == TaskType.Insert || ttTaskType == TaskType.Update)
                            {
                                // After a save, the results carry the gateway object as it stands
                                // after the merge, not a copy read back from the store.
                                m_ifUserDataDAO.SaveGateway(egGateway);
                                bSuccess = true;
                                XmlNode xnTask = JobHelpers.GatewayToXMLNode(egGateway,
                                    xnResultsNode.OwnerDocument);
                                xnResultsNode.AppendChild(xnTask);
                            }
                            else
                            {
                                m_ifUserDataDAO.DeleteGateway(egGateway);
                                bSuccess = true;
                            }
                        }
                        catch (Exception e)
                        {
                            xnResultsNode.InnerText = e.Message;
                        }
                    }
                    else
                    {
                        if (ttTaskType == TaskType.Unknown)
                        {
                            xnResultsNode.InnerText = "No type specified";
                        }
                        else
                        {
                            xnResultsNode.InnerText = "Gateway not found";
                        }
                    }
                }
                catch (Exception e)
                {
                    TraceLogger.WriteException("ClientJobProcessor::ProcessXMLToGateway", e);
                    xnResultsNode.InnerText = e.Message;
                }

                if (bSuccess)
                {
                    JobHelpers.AddAttribute(xnResultsNode, "success", "1");
                }
                else
                {
                    JobHelpers.AddAttribute(xnResultsNode, "success", "0");
                }
            }
        }

        /// <summary>
        /// Insert creates a gateway that already carries the requested name, while Update and
        /// Delete fetch the stored gateway by that name.
        /// </summary>
        private EncoreClientGateway CreateGateway(TaskType ttTask, string strGateway)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::CreateGateway"))
            {
                EncoreClientGateway egGateway = null;

                if (ttTask == TaskType.Insert)
                {
                    egGateway = new EncoreClientGateway();
                    egGateway.GatewayName = strGateway;
                }
                else if (ttTask == TaskType.Update || ttTask == TaskType.Delete)
                {
                    egGateway = m_ifUserDataDAO.GetGateway(strGateway);
                }

                return egGateway;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="xnTask"></param>
        /// <param name="xnResultsNode"></param>
        private void ProcessPutPolicy(XmlNode xnTask, ref XmlNode xnResultsNode)
        {
            // Echo-and-delegate wrapper for policies, with the same single-child rule as the other
            // Put handlers.
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessPutPolicy"))
            {
                // Add tag attributes to the response node
                // NB - We return exactly what we receive.
                foreach (XmlAttribute xnAtt in xnTask.Attributes)
                {
                    JobHelpers.AddAttribute(xnResultsNode, xnAtt.Name, xnAtt.Value);
                }

                // Only one expected.
                XmlNode xnSettings = null;

                if (xnTask.ChildNodes.Count == 1)
                {
                    xnSettings = xnTask.ChildNodes[0];
                }

                ProcessXMLToPolicy(xnSettings, ref xnResultsNode);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="xmlNode"></param>
        /// <param name="xnResultsNode"></param>
        private void ProcessXMLToPolicy(XmlNode xmlNode, ref XmlNode xnResultsNode)
        {
            // Applies a policy insert, update or delete keyed by the UniqueID element, following
            // the same flow as the other keyed handlers.
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessXMLToPolicy"))
            {
                bool bSuccess = false;

                try
                {
                    string strXmlUniqueID = JobHelpers.GetNodeValueString(xmlNode, "UniqueID");

                    TaskType ttTaskType = GetTaskType(xmlNode.Attributes);

                    Policy pPolicy = CreatePolicy(ttTaskType, strXmlUniqueID);

                    if (pPolicy != null)
                    {
                        JobHelpers.XMLNodeToPolicy(xmlNode, ref pPolicy);

                        try
                        {
                            if (ttTaskType == TaskType.Insert || ttTaskType == TaskType.Update)
                            {
                                // SavePolicy serves both insert and update. Delete removes the
                                // fetched policy after the XML has been merged into it.
                                m_ifUserDataDAO.SavePolicy(pPolicy);
                                bSuccess = true;
                                XmlNode xnTask = JobHelpers.PolicyToXMLNode(pPolicy,
                                    xnResultsNode.OwnerDocument);
                                xnResultsNode.AppendChild(xnTask);
                            }
                            else
                            {
                                m_ifUserDataDAO.DeletePolicy(pPolicy);
                                bSuccess = true;
                            }
                        }
                        catch (Exception e)
                        {
                            xnResultsNode.InnerText = e.Message;
                        }
                    }
                    else
                    {
                        if (ttTaskType == TaskType.Unknown)
                        {
                            xnResultsNode.InnerText = "No type specified";
                        }
                        else
                        {
                            xnResultsNode.InnerText = "Policy not found";
                        }
                    }
                }
                catch (Exception e)
                {
                    TraceLogger.WriteException("ClientJobProcessor::ProcessXMLToPolicy", e);
                    xnResultsNode.InnerText = e.Message;
                }

                if (bSuccess)
                {
                    JobHelpers.AddAttribute(xnResultsNode, "success", "1");
                }
                else
                {
                    JobHelpers.AddAttribute(xnResultsNode, "success", "0");
                }
            }
        }

        /// <summary>
        /// Insert yields an empty Policy for XMLNodeToPolicy to fill. RestoreData also calls this
        /// with Insert and an empty UniqueID.
        /// </summary>
        private Policy CreatePolicy(TaskType ttTask, string strUniqueID)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::CreatePolicy"))
            {
                Policy pPolicy = null;

                if (ttTask == TaskType.Insert)
                {
                    pPolicy = new Policy();
                }
                else if (ttTask == TaskType.Update || ttTask == TaskType.Delete)
                {
                    pPolicy = m_ifUserDataDAO.GetPolicyByUniqueID(strUniqueID);
                }

                return pPolicy;
            }
        }

        /// <summary>
        /// Mail settings wrapper. It has no trace scope and passes the only child, or null, to
        /// ProcessXMLToSettings.
        /// </summary>
        private void ProcessPutMailSettings(XmlNode xnTask, ref XmlNode xnResultsNode)
        {
            // Add tag attributes to the response node
            // NB - We return exactly what we receive.
            foreach (XmlAttribute xnAtt in xnTask.Attributes)
            {
                JobHelpers.AddAttribute(xnResultsNode, xnAtt.Name, xnAtt.Value);
            }

            // Only one expected.
            XmlNode xnSettings = null;

            if (xnTask.ChildNodes.Count == 1)
            {
                xnSettings = xnTask.ChildNodes[0];
            }

            ProcessXMLToSettings(xnSettings, ref xnResultsNode);
        }

        /// <summary>
        /// Saves a settings collection as the next settings version. The XML conversion runs
        /// outside the try, so an exception there leaves ProcessJob and ends with the header
        /// renamed to .bad.
        /// </summary>
        private void ProcessXMLToSettings(XmlNode xnTask, ref XmlNode xnResultsNode)
        {
            SettingsCollection scSettings = new SettingsCollection();

            JobHelpers.XmlNodeToSettingsCollection(xnTask, scSettings);

            try
            {
                // Database version changes are suppressed while the new version is written and
                // re-enabled in finally, so a failed save does not leave them suppressed.
                m_ifMailSettingsDAO.SuppressDBVersionChange();

                // The saved version is one above the current one: a current version of 41 is saved
                // as 42.
                int version = m_ifMailSettingsDAO.GetVersion();

                version++;

                m_ifMailSettingsDAO.SaveSettings(version, scSettings);

                JobHelpers.AddAttribute(xnResultsNode, "success", "1");
            }
            catch (Exception e)
            {
                xnResultsNode.InnerText = e.Message;
                JobHelpers.AddAttribute(xnResultsNode, "success", "0");
            }
            finally
            {
                m_ifMailSettingsDAO.EnableDBVersionChange();
            }
        }

        /// <summary>
        /// Echo-and-delegate wrapper for schedules, with the same single-child rule as the other
        /// Put handlers.
        /// </summary>
        private void ProcessPutShedule(XmlNode xnTask, ref XmlNode xnResultsNode)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessPutShedule"))
            {
                // Add tag attributes to the response node
                // NB - We return exactly what we receive.
                foreach (XmlAttribute xnAtt in xnTask.Attributes)
                {
                    JobHelpers.AddAttribute(xnResultsNode, xnAtt.Name, xnAtt.Value);
                }

                // Only one expected.
                XmlNode xnSettings = null;

                if (xnTask.ChildNodes.Count == 1)
                {
                    xnSettings = xnTask.ChildNodes[0];
                }

                ProcessXMLToSchedule(xnSettings, ref xnResultsNode);
            }
        }

        /// <summary>
        /// A Delete removes the schedule named by the Name element. Any other task type, including
        /// none, saves the child's settings as a schedule and echoes them. On both paths, success
        /// follows the value the DAO returns.
        /// </summary>
        private void ProcessXMLToSchedule(XmlNode xmlChild, ref XmlNode xnResultsNode)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessXMLToSchedule"))
            {
                bool bSuccess = false;

                try
                {
                    if (GetTaskType(xmlChild.Attributes) == TaskType.Delete)
                    {
                        string strXmlConnectionName = JobHelpers.GetNodeValueString(xmlChild, "Name");
                        bSuccess = m_ifCommsDAO.DeleteScheduleOnly(strXmlConnectionName);
                    }
                    else
                    {
                        ScheduleSettings scSchedule = new ScheduleSettings();

                        JobHelpers.XmlNodeToSettingsCollection(xmlChild, scSchedule.Settings);

                        bSuccess = m_ifCommsDAO.SaveScheduleOnly(scSchedule);

                        XmlNode xnTask = JobHelpers.SettingsCollectionToXMLNode("Schedule",
                            scSchedule.Settings,
                            xnResultsNode.OwnerDocument);
                        xnResultsNode.AppendChild(xnTask);
                    }
                }
                catch (Exception e)
                {
                    xnResultsNode.InnerText = e.Message;
                }

                if (bSuccess)
                {
                    JobHelpers.AddAttribute(xnResultsNode, "success", "1");
                }
                else
                {
                    JobHelpers.AddAttribute(xnResultsNode, "success", "0");
                }
            }
        }

        /// <summary>
        /// Echo-and-delegate wrapper for connections, with the same single-child rule as the other
        /// Put handlers.
        /// </summary>
        private void ProcessPutConnection(XmlNode xnTask, ref XmlNode xnResultsNode)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessPutConnection"))
            {
                // Add tag attributes to the response node
                // NB - We return exactly what we receive.
                foreach (XmlAttribute xnAtt in xnTask.Attributes)
                {
                    JobHelpers.AddAttribute(xnResultsNode, xnAtt.Name, xnAtt.Value);
                }

                // Only one expected.
                XmlNode xnSettings = null;

                if (xnTask.ChildNodes.Count == 1)
                {
                    xnSettings = xnTask.ChildNodes[0];
                }

                ProcessXMLToConnection(xnSettings, ref xnResultsNode);
            }
        }

        /// <summary>
        /// Process connection
        /// </summary>
        /// <param name="xmlChild"></param>
        /// <param name="xnResultsNode"></param>
        private void ProcessXMLToConnection(XmlNode xmlChild, ref XmlNode xnResultsNode)
        {
            // Only Delete is treated specially, using the ConnectionName element. Every other task
            // type saves the settings as a connection, and CreateConnectionJob marks its jobs as
            // Update, which lands on that save path.
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessXMLToConnection"))
            {
                bool bSuccess = false;

                try
                {
                    if (GetTaskType(xmlChild.Attributes) == TaskType.Delete)
                    {
                        string strXmlConnectionName = JobHelpers.GetNodeValueString(xmlChild, "ConnectionName");
                        bSuccess = m_ifCommsDAO.DeleteConnectionOnly(strXmlConnectionName);
                    }
                    else
                    {
                        BaseSettings bsConnection = new BaseSettings();

                        JobHelpers.XmlNodeToSettingsCollection(xmlChild, bsConnection.Settings);

                        bSuccess = m_ifCommsDAO.SaveConnectionOnly(bsConnection);

                        XmlNode xnTask = JobHelpers.SettingsCollectionToXMLNode("Connection",
                            bsConnection.Settings,
                            xnResultsNode.OwnerDocument);
                        xnResultsNode.AppendChild(xnTask);
                    }
                }
                catch (Exception e)
                {
                    xnResultsNode.InnerText = e.Message;
                }

                if (bSuccess)
                {
                    JobHelpers.AddAttribute(xnResultsNode, "success", "1");
                }
                else
                {
                    JobHelpers.AddAttribute(xnResultsNode, "success", "0");
                }
            }
        }

        /// <summary>
        /// Echo-and-delegate wrapper for terminals, with the same single-child rule as the other
        /// Put handlers.
        /// </summary>
        private void ProcessPutTerminal(XmlNode xnTask, ref XmlNode xnResultsNode)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessPutTerminal"))
            {
                // Add tag attributes to the response node
                // NB - We return exactly what we receive.
                foreach (XmlAttribute xnAtt in xnTask.Attributes)
                {
                    JobHelpers.AddAttribute(xnResultsNode, xnAtt.Name, xnAtt.Value);
                }

                // Only one expected.
                XmlNode xnSettings = null;

                if (xnTask.ChildNodes.Count == 1)
                {
                    xnSettings = xnTask.ChildNodes[0];
                }

                ProcessXMLToTerminal(xnSettings, ref xnResultsNode);
            }
        }

        /// <summary>
        /// Delete removes the terminal named by TerminalName. Anything else saves the child's
        /// settings and echoes them under a Terminal element, with success taken from the DAO.
        /// </summary>
        private void ProcessXMLToTerminal(XmlNode xmlChild, ref XmlNode xnResultsNode)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessXMLToTerminal"))
            {
                bool bSuccess = false;

                try
                {
                    if (GetTaskType(xmlChild.Attributes) == TaskType.Delete)
                    {
                        string strXmlTerminalName = JobHelpers.GetNodeValueString(xmlChild, "TerminalName");
                        bSuccess = m_ifCommsDAO.DeleteTerminalOnly(strXmlTerminalName);
                    }
                    else
                    {
                        BaseSettings bsTerminal = new BaseSettings();

                        JobHelpers.XmlNodeToSettingsCollection(xmlChild, bsTerminal.Settings);

                        bSuccess = m_ifCommsDAO.SaveTerminalOnly(bsTerminal);

                        XmlNode xnTask = JobHelpers.SettingsCollectionToXMLNode("Terminal",
                            bsTerminal.Settings,
                            xnResultsNode.OwnerDocument);
                        xnResultsNode.AppendChild(xnTask);
                    }
                }
                catch (Exception e)
                {
                    xnResultsNode.InnerText = e.Message;
                }

                if (bSuccess)
                {
                    JobHelpers.AddAttribute(xnResultsNode, "success", "1");
                }
                else
                {
                    JobHelpers.AddAttribute(xnResultsNode, "success", "0");
                }
            }
        }

        /// <summary>
        /// Appends the whole client configuration to xnResultsNode, one element per item. It serves
        /// GetClientConfig and RemoteConfig results and BackupData, whose .bck file RestoreData
        /// later reads. RestoreData's cases, such as Terminal, Connection, Schedule and
        /// MailSettings, must therefore match the names produced here.
        /// </summary>
        private void ProcessGetClientConfig(XmlDocument xdResults, ref XmlNode xnResultsNode, bool bReportSuccess)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessGetClientConfig"))
            {
                // Sections are written in a fixed order: policies, gateways, users, outbound
                // filters, terminals, connections, schedules, GPS settings, mail settings,
                // mailbags, tariffs, autosave jobs, auto-attachment jobs, modems, backup schedule,
                // client alerts, licence and finally shared folders.
                List<Policy> lPolicyList = m_ifUserDataDAO.GetPolicyList();
                foreach (Policy pPolicy in lPolicyList)
                {
                    XmlNode xnPolicy = JobHelpers.PolicyToXMLNode(pPolicy, xdResults);
                    Logger.LogEssential("Adding Policy: " + pPolicy.PolicyName);
                    xnResultsNode.AppendChild(xnPolicy);
                }

                List<EncoreClientGateway> lGatewayList = m_ifUserDataDAO.GetGatewayList();
                foreach (EncoreClientGateway egGateway in lGatewayList)
                {
                    XmlNode xnGateway = JobHelpers.GatewayToXMLNode(egGateway, xdResults);
                    Logger.LogEssential("Adding Gateway: " + egGateway.GatewayName);
                    xnResultsNode.AppendChild(xnGateway);
                }

                List<UserData> alUsers = m_ifUserDataDAO.GetUserList();
                foreach (UserData user in alUsers)
                {
                    XmlNode xnUserData = JobHelpers.UserDataToXMLNode(this.m_ifUserDataDAO, this.m_ifMailSettingsDAO,
                        user, xdResults);
                    Logger.LogEssential("Adding User: " + user.UserName);
                    xnResultsNode.AppendChild(xnUserData);
                }

                List<OutboundFilter> lOutboundFilterlist = m_ifUserDataDAO.GetOutboundFilterList();
                foreach (OutboundFilter ofFilter in lOutboundFilterlist)
                {
                    XmlNode xnOutboundFilter = JobHelpers.OutboundFilterToXMLNode(ofFilter, xdResults);
                    Logger.LogEssential($"Adding Outbound Filter: {ofFilter.IDOutboundFilter}");
                    xnResultsNode.AppendChild(xnOutboundFilter);
                }

                List<BaseSettings> settings = m_ifCommsDAO.TerminalsList;
                foreach (BaseSettings bsTerminal in settings)
                {
                    XmlNode xnTerminal = JobHelpers.SettingsCollectionToXMLNode("Terminal", bsTerminal.Settings,
                        xdResults);
                    Logger.LogEssential("Adding Terminal: " + bsTerminal.TerminalName);
                    xnResultsNode.AppendChild(xnTerminal);
                }
                settings = m_ifCommsDAO.ConnectionsList;
                foreach (BaseSettings bsConnection in settings)
                {
                    XmlNode xnConnection = JobHelpers.SettingsCollectionToXMLNode("Connection",
                        bsConnection.Settings, xdResults);
                    Logger.LogEssential("Adding Connection: " + bsConnection.ConnectionName);
                    xnResultsNode.AppendChild(xnConnection);
                }

                foreach (ScheduleSettings scSchedule in m_ifCommsDAO.SchedulesList)
                {
                    var scheduleNode = JobHelpers.SettingsCollectionToXMLNode("Schedule",
                        scSchedule.Settings, xdResults);
                    Logger.LogEssential("Adding schedule: " + scSchedule.Name);
                    xnResultsNode.AppendChild(scheduleNode);
                }

                // GPS settings are optional and are skipped when null, as is the backup schedule
                // further down.
                GPSSettings gpsSettings = m_ifCommsDAO.GetGPSSettings();

                if (gpsSettings != null)
                {
                    XmlNode gpsSettingsNode = JobHelpers.SettingsCollectionToXMLNode("GPSSettings",
                        gpsSettings.Settings,
                        xdResults);

                    Logger.LogEssential("Adding GPS Settings");
                    xnResultsNode.AppendChild(gpsSettingsNode);
                }

                // <MailSettings>
                SettingsCollection scMailSettings = new SettingsCollection();
                int iMailVersion = 0;

                m_ifMailSettingsDAO.GetSettings(out iMailVersion, out scMailSettings);

                SettingsCollection scFilteredMailSettings = new SettingsCollection();

                // Three local folder settings are left out, so a configuration sent elsewhere or
                // restored does not carry this machine's repository and pickup paths.
                foreach (KeyValuePair<string, string> kvp in scMailSettings)
                {
                    switch (kvp.Key)
                    {
                        case "MailBoxRepositoryBaseFolder":
                        case "EncoreClientMailMsgPickUpBaseDir":
                        case "EncoreClientCommsMsgPickUpBaseDir":
                            break;
                        default:
                            scFilteredMailSettings.Add(kvp.Key, kvp.Value);
                            break;
                    }
                }

                XmlNode xnMailSettings = JobHelpers.SettingsCollectionToXMLNode("MailSettings",
                    scFilteredMailSettings,
                    xdResults);

                Logger.LogEssential("Adding Settings");

                xnResultsNode.AppendChild(xnMailSettings);

                // <Mailbags>
                List<Mailbag> mMailbagList = m_ifMailbagStorageDAO.GetMailbagList(0);
                foreach (Mailbag mMailbag in mMailbagList)
                {
                    XmlNode xnMailbag = JobHelpers.MailbagToXMLNode(mMailbag, xdResults);
                    Logger.LogEssential("Adding Mailbag: " + mMailbag.MailbagName);
                    xnResultsNode.AppendChild(xnMailbag);
                }

                // <Tariffs>
                List<Tariff> mTariffList = m_ifTariff.GetTariffList(0);
                foreach (Tariff tariff in mTariffList)
                {
                    XmlNode xnTariff = JobHelpers.TariffToXMLNode(tariff, xdResults);
                    Logger.LogEssential("Adding Tariff: " + tariff.Description);
                    xnResultsNode.AppendChild(xnTariff);
                }

                // <AutoSave>
                List<AutoSave> autoSaveList = m_ifAutoSave.GetAutoSaveList(false);
                foreach (AutoSave autoSaveJob in autoSaveList)
                {
                    XmlNode autoSaveNode = JobHelpers.AutoSaveToXMLNode(autoSaveJob, xdResults);
                    Logger.LogEssential($"Adding Autosave Job: {autoSaveJob.IDAutoSave}");
                    xnResultsNode.AppendChild(autoSaveNode);
                }

                // <AutoAttachment>
                List<AutoAttachment> autoAttachList = m_ifAutoAttchmentDAO.GetAutoAttachmentList(false);
                foreach (AutoAttachment autoAttachmentJob in autoAttachList)
                {
                    XmlNode autoAttachNode = JobHelpers.AutoAttachmentToXMLNode(autoAttachmentJob, xdResults);
                    Logger.LogEssential($"Adding AutoAttachmemt Job: {autoAttachmentJob.IDAutoAttachData}");
                    xnResultsNode.AppendChild(autoAttachNode);
                }

                // <Modems>
                List<string> slModems = m_ifCommsDAO.GetModemList();
                // This loop only logs the modem names. The list itself is stored through
                // SettingsStore.SetValue and written as a single ModemData element.
                foreach (string strModem in slModems)
                {
                    Logger.LogEssential("Adding Modem: " + strModem);
                }

                SettingsStore store = new SettingsStore();
                store.SetValue("Modems", slModems);

                XmlNode xnModems = JobHelpers.SettingsCollectionToXMLNode("ModemData", store.Settings, xdResults);

                xnResultsNode.AppendChild(xnModems);

                // <BackupSchedule>
                BackupSchedule bsBackupSchedule = m_ifBackupInfoDAO.GetBackupSchedule();

                if (bsBackupSchedule != null)
                {
                    XmlNode xnBackupSchedule = JobHelpers.BackupScheduleToXMLNode(bsBackupSchedule, xdResults);

                    Logger.LogEssential("Adding Backup schedule");

                    xnResultsNode.AppendChild(xnBackupSchedule);
                }

                // <ClientAlerts>
                List<ClientAlert> clClientAlertsList = m_ifClientAlerts.GetClientAlerts();
                foreach (ClientAlert clClientAlertJob in clClientAlertsList)
                {
                    XmlNode xnClientAlert = JobHelpers.ClientAlertToXMLNode(clClientAlertJob, xdResults);
                    Logger.LogEssential($"Adding Client Alert Job: {clClientAlertJob.IDClientAlert}");
                    xnResultsNode.AppendChild(xnClientAlert);
                }

                // <Licence>
                GTLicence licence = m_ifMailSettingsDAO.GetLicence();
                // The licence is used without a null check, so GetLicence must return an object
                // here.
                XmlNode xnLicence = JobHelpers.LicenceToXMLNode(licence, xdResults);
                xnResultsNode.AppendChild(xnLicence);
                Logger.LogEssential("Adding Licence: " + licence.LicenceName);

                // The success attribute is added before shared folders are appended. RemoteConfig
                // passes false, so its Config element gets none. BackupData passes true but keeps
                // only the inner XML, so the attribute is dropped there.
                if (bReportSuccess)
                {
                    JobHelpers.AddAttribute(xnResultsNode, "success", "1");
                }

                // Shared folders come last and need _mailDeliveryFolderDAO to be set.
                foreach (var sharedFolder in _mailDeliveryFolderDAO.GetSharedFolders())
                {
                    XmlNode xnSharedFolder = JobHelpers.SharedFolderToXMLNode(sharedFolder, xdResults);
                    Logger.LogEssential($"Adding Shared Folder Job: {sharedFolder.IDSharedFolder}");
                    xnResultsNode.AppendChild(xnSharedFolder);
                }
            }
        }

        /// <summary>
        /// Echo-and-delegate wrapper for user data, with the same single-child rule as the other
        /// Put handlers.
        /// </summary>
        private void ProcessPutUserData(XmlNode xnTask, ref XmlNode xnResultsNode)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessPutUserData"))
            {
                // Add tag attributes to the response node
                // NB - We return exactly what we receive.
                foreach (XmlAttribute xnAtt in xnTask.Attributes)
                {
                    JobHelpers.AddAttribute(xnResultsNode, xnAtt.Name, xnAtt.Value);
                }

                // Only one expected.
                XmlNode xnSettings = null;

                if (xnTask.ChildNodes.Count == 1)
                {
                    xnSettings = xnTask.ChildNodes[0];
                }

                ProcessXMLToUserData(xnSettings, ref xnResultsNode);
            }
        }

        /// <summary>
        /// Applies a user insert, update or delete identified by the Username element.
        /// </summary>
        private void ProcessXMLToUserData(XmlNode xmlNode, ref XmlNode xnResultsNode)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessXMLToUserData"))
            {
                bool bSuccess = false;

                try
                {
                    string strXmlUsername = JobHelpers.GetNodeValueString(xmlNode, "Username");
                    string strPrimaryEmail = JobHelpers.GetNodeValueString(xmlNode, "PrimaryEmail");

                    TaskType ttTaskType = GetTaskType(xmlNode.Attributes);

                    // CreateUserData clears the stored email list on Update and Delete. For an
                    // update, the emails in the XML therefore replace the stored ones instead of
                    // adding to them.
                    UserData udUser = CreateUserData(ttTaskType, strXmlUsername);

                    if (udUser != null)
                    {
                        // Unpick changed xml to local.
                        if (ttTaskType == TaskType.Insert || ttTaskType == TaskType.Update)
                        {
                            // Only Insert and Update merge the XML into the user. Delete works on
                            // the user as fetched, with its email list already cleared.
                            ProcessXMLNodeToUserData(String.Empty,
                                xmlNode,
                                ref udUser);
                        }

                        try
                        {
                            if (ttTaskType == TaskType.Insert || ttTaskType == TaskType.Update)
                            {
                                m_ifUserDataDAO.SaveUser(udUser);
                                bSuccess = true;
                                // The user is read back by name after saving, so the results show
                                // the stored record and not the object that was sent.
                                UserData user = m_ifUserDataDAO.GetUser(udUser.UserName);
                                XmlNode xnTask = JobHelpers.UserDataToXMLNode(this.m_ifUserDataDAO, this.m_ifMailSettingsDAO,
                                    user,
                                    xnResultsNode.OwnerDocument);
                                xnResultsNode.AppendChild(xnTask);
                            }
                            else
                            {
                                m_ifUserDataDAO.DeleteUser(udUser);
                                bSuccess = true;
                            }
                        }
                        catch (Exception e)
                        {
                            xnResultsNode.InnerText = e.Message;
                        }
                    }
                    else
                    {
                        if (ttTaskType == TaskType.Unknown)
                        {
                            xnResultsNode.InnerText = "No type specified";
                        }
                        else
                        {
                            xnResultsNode.InnerText = "User not found";
                        }
                    }
                }
                catch (Exception e)
                {
                    TraceLogger.WriteException("ClientJobProcessor::ProcessXMLToUserData", e);
                    xnResultsNode.InnerText = e.Message;
                }

                if (bSuccess)
                {
                    JobHelpers.AddAttribute(xnResultsNode, "success", "1");
                }
                else
                {
                    JobHelpers.AddAttribute(xnResultsNode, "success", "0");
                }
            }
        }

        /// <summary>
        /// Insert returns a new user carrying the given name. Update and Delete fetch the stored
        /// user and clear its Emails, which the caller relies on to replace the email list. Other
        /// types return null.
        /// </summary>
        private UserData CreateUserData(TaskType atTask, string strUsername)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::CreateUserData"))
            {
                UserData udUser = null;

                if (atTask == TaskType.Insert)
                {
                    udUser = new UserData();
                    udUser.UserName = strUsername;
                }
                else if (atTask == TaskType.Update || atTask == TaskType.Delete)
                {
                    udUser = m_ifUserDataDAO.GetUser(strUsername);
                    udUser.Emails.Clear();
                }

                return udUser;
            }
        }

        /// <summary>
        /// Echo-and-delegate wrapper for mailbags, with the same single-child rule as the other Put
        /// handlers.
        /// </summary>
        private void ProcessPutMailbag(XmlNode xnTask, ref XmlNode xnResultsNode)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessPutMailbag"))
            {
                // Add tag attributes to the response node
                // NB - We return exactly what we receive.
                foreach (XmlAttribute xnAtt in xnTask.Attributes)
                {
                    JobHelpers.AddAttribute(xnResultsNode, xnAtt.Name, xnAtt.Value);
                }

                // Only one expected.
                XmlNode xnSettings = null;

                if (xnTask.ChildNodes.Count == 1)
                {
                    xnSettings = xnTask.ChildNodes[0];
                }

                ProcessXMLToMailbag(xnSettings, ref xnResultsNode);
            }
        }

        /// <summary>
        /// Applies a mailbag insert, update or delete keyed by UniqueID, through the mailbag
        /// store's *Only methods.
        /// </summary>
        private void ProcessXMLToMailbag(XmlNode xmlNode, ref XmlNode xnResultsNode)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessXMLToMailbag"))
            {
                bool bSuccess = false;

                try
                {
                    string strXmlUniqueID = JobHelpers.GetNodeValueString(xmlNode, "UniqueID");

                    TaskType ttTaskType = GetTaskType(xmlNode.Attributes);

                    Mailbag mbMailbag = CreateMailbag(ttTaskType, strXmlUniqueID);

                    if (mbMailbag != null)
                    {
                        JobHelpers.XMLNodeToMailbag(xmlNode, ref mbMailbag);

                        try
                        {
                            if (ttTaskType == TaskType.Insert || ttTaskType == TaskType.Update)
                            {
                                m_ifMailbagStorageDAO.SaveMailbagOnly(mbMailbag);
                                bSuccess = true;
                                XmlNode xnTask = JobHelpers.MailbagToXMLNode(mbMailbag,
                                    xnResultsNode.OwnerDocument);
                                xnResultsNode.AppendChild(xnTask);
                            }
                            else
                            {
                                m_ifMailbagStorageDAO.DeleteMailbagOnly(mbMailbag);
                                bSuccess = true;
                            }
                        }
                        catch (Exception e)
                        {
                            xnResultsNode.InnerText = e.Message;
                        }
                    }
                    else
                    {
                        if (ttTaskType == TaskType.Unknown)
                        {
                            xnResultsNode.InnerText = "No type specified";
                        }
                        else
                        {
                            xnResultsNode.InnerText = "Mailbag not found";
                        }
                    }
                }
                catch (Exception e)
                {
                    TraceLogger.WriteException("ClientJobProcessor::ProcessXMLToMailbag", e);
                    xnResultsNode.InnerText = e.Message;
                }

                if (bSuccess)
                {
                    JobHelpers.AddAttribute(xnResultsNode, "success", "1");
                }
                else
                {
                    JobHelpers.AddAttribute(xnResultsNode, "success", "0");
                }
            }
        }

        private Mailbag CreateMailbag(TaskType ttTask, string strUniqueID)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::CreateMailbag"))
            {
                Mailbag mMailbag = null;

                if (ttTask == TaskType.Insert)
                {
                    mMailbag = new Mailbag();
                }
                else if (ttTask == TaskType.Update || ttTask == TaskType.Delete)
                {
                    // The UniqueID must parse as a Guid. An empty or malformed value makes new
                    // Guid throw FormatException, which the caller's outer catch reports with
                    // success 0. RestoreData passes Insert, so it never reaches this parse.
                    mMailbag = m_ifMailbagStorageDAO.GetMailbagByUniqueID(0, new Guid(strUniqueID));
                }

                return mMailbag;
            }
        }

        /// <summary>
        /// Method to create the auto attachment job
        /// </summary>
        /// <param name="xnTask">XmlNode containing the information that was sent</param>
        /// <param name="xnResultsNode">XmlNode to contain the information that we will send back</param>
        private void ProcessPutAutoAttachment(XmlNode xnTask, ref XmlNode xnResultsNode)
        {
            // Echo-and-delegate wrapper for auto-attachment jobs, with the same single-child rule
            // as the other Put handlers.
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessPutAutoAttachment"))
            {
                // Add tag attributes to the response node
                // NB - We return exactly what we receive.
                foreach (XmlAttribute xnAtt in xnTask.Attributes)
                {
                    JobHelpers.AddAttribute(xnResultsNode, xnAtt.Name, xnAtt.Value);
                }

                // Only one expected.
                XmlNode xnSettings = null;

                if (xnTask.ChildNodes.Count == 1)
                {
                    xnSettings = xnTask.ChildNodes[0];
                }

                ProcessXMLToAutoAttachment(xnSettings, ref xnResultsNode);
            }
        }

        /// <summary>
        /// Processes the new auto attachment job
        /// </summary>
        /// <param name="xmlNode">XmlNode containing the information that was sent</param>
        /// <param name="xnResultsNode">XmlNode to contain the information that we will send back</param>
        private void ProcessXMLToAutoAttachment(XmlNode xmlNode, ref XmlNode xnResultsNode)
        {
            // Auto-attachment jobs are keyed by the Folder element, which GetAutoAttachment uses
            // for update and delete. Errors go to Logger instead of TraceLogger, and there is no
            // entry/exit trace scope.
            bool bSuccess = false;

            try
            {
                string strFolder = JobHelpers.GetNodeValueString(xmlNode, "Folder");
                Logger.LogDiagnostic("ProcessXMLToAutoAttachment - strFolder: " + strFolder);

                TaskType ttTaskType = GetTaskType(xmlNode.Attributes);
                Logger.LogDiagnostic("ProcessXMLToAutoAttachment - ttTask: " + ttTaskType.ToString());

                AutoAttachment aaJob = CreateAutoAttachment(ttTaskType, strFolder);

                Logger.LogDiagnostic("ProcessXMLToAutoAttachment - xmlNode: " + xmlNode.ToString());

                if (aaJob != null)
                {
                    JobHelpers.XMLNodeToAutoAttachment(xmlNode, ref aaJob);

                    try
                    {
                        if (ttTaskType == TaskType.Insert || ttTaskType == TaskType.Update)
                        {
                            m_ifAutoAttchmentDAO.SaveAutoAttachment(aaJob);
                            bSuccess = true;
                            XmlNode xnTask = JobHelpers.AutoAttachmentToXMLNode(aaJob,
                                xnResultsNode.OwnerDocument);
                            xnResultsNode.AppendChild(xnTask);
                        }
                        else
                        {
                            m_ifAutoAttchmentDAO.DeleteAutoAttachment(aaJob);
                            bSuccess = true;
                        }
                    }
                    catch (Exception e)
                    {
                        xnResultsNode.InnerText = e.Message;
                    }
                }
                else
                {
                    if (ttTaskType == TaskType.Unknown)
                    {
                        xnResultsNode.InnerText = "No type specified";
                    }
                    else
                    {
                        xnResultsNode.InnerText = "AutoAttachment not found";
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogException("ClientJobProcessor::ProcessXMLToAutoAttachment", e);
                xnResultsNode.InnerText = e.Message;
            }

            if (bSuccess)
            {
                JobHelpers.AddAttribute(xnResultsNode, "success", "1");
            }
            else
            {
                JobHelpers.AddAttribute(xnResultsNode, "success", "0");
            }
        }

        private AutoAttachment CreateAutoAttachment(TaskType ttTask, string strFolder)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::CreateAutoAttachment"))
            {
                AutoAttachment aaJob = null;

                if (ttTask == TaskType.Insert)
                {
                    aaJob = new AutoAttachment();
                }
                else if (ttTask == TaskType.Update || ttTask == TaskType.Delete)
                {
                    aaJob = m_ifAutoAttchmentDAO.GetAutoAttachment(strFolder);
                }

                return aaJob;
            }
        }

        /// <summary>
        /// Echo-and-delegate wrapper for tariffs, with the same single-child rule as the other Put
        /// handlers.
        /// </summary>
        private void ProcessPutTariff(XmlNode xnTask, ref XmlNode xnResultsNode)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessPutTariff"))
            {
                // Add tag attributes to the response node
                // NB - We return exactly what we receive.
                foreach (XmlAttribute xnAtt in xnTask.Attributes)
                {
                    JobHelpers.AddAttribute(xnResultsNode, xnAtt.Name, xnAtt.Value);
                }

                // Only one expected.
                XmlNode xnSettings = null;

                if (xnTask.ChildNodes.Count == 1)
                {
                    xnSettings = xnTask.ChildNodes[0];
                }

                ProcessXMLToTariff(xnSettings, ref xnResultsNode);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="xnTask"></param>
        /// <param name="xnResultsNode"></param>
        private void ProcessPutAutoSave(XmlNode xnTask, ref XmlNode xnResultsNode)
        {
            // Echo-and-delegate wrapper for autosave jobs, with the same single-child rule as the
            // other Put handlers.
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessPutAutoSave"))
            {
                // Add tag attributes to the response node
                // NB - We return exactly what we receive.
                foreach (XmlAttribute xnAtt in xnTask.Attributes)
                {
                    JobHelpers.AddAttribute(xnResultsNode, xnAtt.Name, xnAtt.Value);
                }

                // Only one expected.
                XmlNode xnSettings = null;

                if (xnTask.ChildNodes.Count == 1)
                {
                    xnSettings = xnTask.ChildNodes[0];
                }

                ProcessXMLToAutoSave(xnSettings, ref xnResultsNode);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="xmlNode"></param>
        /// <param name="xnResultsNode"></param>
        private void ProcessXMLToAutoSave(XmlNode xmlNode, ref XmlNode xnResultsNode)
        {
            // Applies an autosave insert, update or delete keyed by UniqueID. A save echoes the
            // job back, while a delete does not.
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessXMLToAutoSave"))
            {
                bool bSuccess = false;

                try
                {
                    string strXmlUniqueID = JobHelpers.GetNodeValueString(xmlNode, "UniqueID");

                    TaskType ttTaskType = GetTaskType(xmlNode.Attributes);

                    AutoSave asJob = CreateAutoSave(ttTaskType, strXmlUniqueID);

                    if (asJob != null)
                    {
                        JobHelpers.XMLNodeToAutoSave(xmlNode, ref asJob);

                        try
                        {
                            if (ttTaskType == TaskType.Insert || ttTaskType == TaskType.Update)
                            {
                                m_ifAutoSave.SaveAutoSave(asJob);
                                bSuccess = true;
                                XmlNode xnTask = JobHelpers.AutoSaveToXMLNode(asJob,
                                    xnResultsNode.OwnerDocument);
                                xnResultsNode.AppendChild(xnTask);
                            }
                            else
                            {
                                m_ifAutoSave.DeleteAutoSave(asJob);
                                bSuccess = true;
                            }
                        }
                        catch (Exception e)
                        {
                            xnResultsNode.InnerText = e.Message;
                        }
                    }
                    else
                    {
                        if (ttTaskType == TaskType.Unknown)
                        {
                            xnResultsNode.InnerText = "No type specified";
                        }
                        else
                        {
                            xnResultsNode.InnerText = "Autosave not found";
                        }
                    }
                }
                catch (Exception e)
                {
                    TraceLogger.WriteException("ClientJobProcessor::ProcessXMLToAutoSave", e);
                    xnResultsNode.InnerText = e.Message;
                }

                if (bSuccess)
                {
                    JobHelpers.AddAttribute(xnResultsNode, "success", "1");
                }
                else
                {
                    JobHelpers.AddAttribute(xnResultsNode, "success", "0");
                }
            }
        }

        /// <summary>
        /// Applies a tariff insert, update or delete keyed by UniqueID. Unlike the other handlers,
        /// delete passes only the tariff's IDTariff to the store.
        /// </summary>
        private void ProcessXMLToTariff(XmlNode xmlNode, ref XmlNode xnResultsNode)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessXMLToTariff"))
            {
                bool bSuccess = false;

                try
                {
                    string strXmlUniqueID = JobHelpers.GetNodeValueString(xmlNode, "UniqueID");

                    TaskType ttTaskType = GetTaskType(xmlNode.Attributes);

                    Tariff tTariff = CreateTariff(ttTaskType, strXmlUniqueID);

                    if (tTariff != null)
                    {
                        JobHelpers.XMLNodeToTariff(xmlNode, ref tTariff);

                        try
                        {
                            if (ttTaskType == TaskType.Insert || ttTaskType == TaskType.Update)
                            {
                                m_ifTariff.SaveTariff(tTariff);
                                bSuccess = true;
                                XmlNode xnTask = JobHelpers.TariffToXMLNode(tTariff,
                                    xnResultsNode.OwnerDocument);
                                xnResultsNode.AppendChild(xnTask);
                            }
                            else
                            {
                                m_ifTariff.DeleteTariff(tTariff.IDTariff);
                                bSuccess = true;
                            }
                        }
                        catch (Exception e)
                        {
                            xnResultsNode.InnerText = e.Message;
                        }
                    }
                    else
                    {
                        if (ttTaskType == TaskType.Unknown)
                        {
                            xnResultsNode.InnerText = "No type specified";
                        }
                        else
                        {
                            xnResultsNode.InnerText = "Tariff not found";
                        }
                    }
                }
                catch (Exception e)
                {
                    TraceLogger.WriteException("ClientJobProcessor::ProcessXMLToTariff", e);
                    xnResultsNode.InnerText = e.Message;
                }

                if (bSuccess)
                {
                    JobHelpers.AddAttribute(xnResultsNode, "success", "1");
                }
                else
                {
                    JobHelpers.AddAttribute(xnResultsNode, "success", "0");
                }
            }
        }

        /// <summary>
        /// Insert yields an empty AutoSave. Update and Delete return whatever the store gives for
        /// the UniqueID, and the caller reads null as not found.
        /// </summary>
        private AutoSave CreateAutoSave(TaskType ttTask, string strUniqueID)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::CreateAutoSave"))
            {
                AutoSave autosave = null;

                if (ttTask == TaskType.Insert)
                {
                    autosave = new AutoSave();
                }
                else if (ttTask == TaskType.Update || ttTask == TaskType.Delete)
                {
                    autosave = m_ifAutoSave.GetAutoSaveByUniqueID(strUniqueID);
                }

                return autosave;
            }
        }

        /// <summary>
        /// Insert yields an empty Tariff, while Update and Delete fetch the stored one by UniqueID.
        /// </summary>
        private Tariff CreateTariff(TaskType ttTask, string strUniqueID)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::CreateTariff"))
            {
                Tariff tTariff = null;

                if (ttTask == TaskType.Insert)
                {
                    tTariff = new Tariff();
                }
                else if (ttTask == TaskType.Update || ttTask == TaskType.Delete)
                {
                    tTariff = m_ifTariff.GetTariffByUniqueID(strUniqueID);
                }

                return tTariff;
            }
        }

        /// <summary>
        /// RestoreData calls this with Insert to get an empty ScheduleSettings. Update and Delete
        /// would fetch the schedule by name.
        /// </summary>
        private ScheduleSettings CreateSchedule(TaskType ttTask, string schedule)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::Schedule"))
            {
                ScheduleSettings scSchedule = null;

                if (ttTask == TaskType.Insert)
                {
                    scSchedule = new ScheduleSettings();
                }
                else if (ttTask == TaskType.Update || ttTask == TaskType.Delete)
                {
                    scSchedule = m_ifCommsDAO.GetScheduleByName(schedule);
                }

                return scSchedule;
            }
        }

        /// <summary>
        /// Echo-and-delegate wrapper for support message requests, with the same single-child rule
        /// as the other Put handlers.
        /// </summary>
        private void ProcessGenerateSuportMessage(XmlNode xnTask, ref XmlNode xnResultsNode)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessPutTariff"))
            {
                // Add tag attributes to the response node
                // NB - We return exactly what we receive.
                foreach (XmlAttribute xnAtt in xnTask.Attributes)
                {
                    JobHelpers.AddAttribute(xnResultsNode, xnAtt.Name, xnAtt.Value);
                }

                // Only one expected.
                XmlNode xnSettings = null;

                if (xnTask.ChildNodes.Count == 1)
                {
                    xnSettings = xnTask.ChildNodes[0];
                }

                ProcessXMLToEncoreSupportMessage(xnSettings, ref xnResultsNode);
            }
        }

        /// <summary>
        /// Builds an EncoreSupportMessage from the child and asks the common support interface to
        /// generate it. Only the success flag and any error text are written to the results.
        /// </summary>
        private void ProcessXMLToEncoreSupportMessage(XmlNode xmlChild, ref XmlNode xnResultsNode)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::ProcessXMLToTariff"))
            {
                bool bSuccess = false;

                try
                {
                    EncoreSupportMessage esEncoreSupportMessage = new EncoreSupportMessage();

                    JobHelpers.XMLNodeToEncoreSupportMessage(xmlChild, ref esEncoreSupportMessage);

                    try
                    {
                        m_ifCommonSupport.GenerateSupportMessage(esEncoreSupportMessage);

                        bSuccess = true;
                    }
                    catch (Exception e)
                    {
                        xnResultsNode.InnerText = e.Message;
                    }
                }
                catch (Exception e)
                {
                    TraceLogger.WriteException("ClientJobProcessor::ProcessXMLToEncoreSupportMessage", e);
                    xnResultsNode.InnerText = e.Message;
                }

                if (bSuccess)
                {
                    JobHelpers.AddAttribute(xnResultsNode, "success", "1");
                }
                else
                {
                    JobHelpers.AddAttribute(xnResultsNode, "success", "0");
                }
            }
        }

        /// <summary>
        /// Echo-and-delegate wrapper for the temporary accounts key, without a trace scope.
        /// </summary>
        private void ProcessPutTemporaryAccountsKey(XmlNode taskNode, ref XmlNode resultsNode)
        {
            foreach (XmlAttribute xnAtt in taskNode.Attributes)
            {
                JobHelpers.AddAttribute(resultsNode, xnAtt.Name, xnAtt.Value);
            }

            // Only one expected.
            XmlNode xnSettings = null;

            if (taskNode.ChildNodes.Count == 1)
            {
                xnSettings = taskNode.ChildNodes[0];
            }

            ProcessXMLToTemporaryAccountsKey(xnSettings, ref resultsNode);
        }

        /// <summary>
        /// Stores TemporaryAccountsKey if present and echoes the stored key. When the key is
        /// absent, the setting is left unchanged and success is still 1.
        /// </summary>
        private void ProcessXMLToTemporaryAccountsKey(XmlNode childNode, ref XmlNode resultsNode)
        {
            bool success = false;

            try
            {
                SettingsCollection settings = new SettingsCollection();

                JobHelpers.XmlNodeToSettingsCollection(childNode, settings);

                foreach (KeyValuePair<string, string> kvp in settings)
                {
                    switch (kvp.Key)
                    {
                        case "TemporaryAccountsKey":
                            m_ifMailSettingsDAO.SetTemporaryAccountsKey(kvp.Value);
                            break;
                    }
                }

                var results = new SettingsCollection();
                results.Add("TemporaryAccountsKey", m_ifMailSettingsDAO.GetTemporaryAccountsKey());
                var result = JobHelpers.SettingsCollectionToXMLNode("TemporaryAccountsKey", results,
                    resultsNode.OwnerDocument);
                resultsNode.AppendChild(result);
                success = true;
            }
            catch (Exception e)
            {
                resultsNode.InnerText = e.Message;
            }

            if (success)
            {
                JobHelpers.AddAttribute(resultsNode, "success", "1");
            }
            else
            {
                JobHelpers.AddAttribute(resultsNode, "success", "0");
            }
        }

        /// <summary>
        /// Echo-and-delegate wrapper for region information, without a trace scope.
        /// </summary>
        private void ProcessPutRegionInfo(XmlNode taskNode, ref XmlNode resultsNode)
        {
            foreach (XmlAttribute xnAtt in taskNode.Attributes)
            {
                JobHelpers.AddAttribute(resultsNode, xnAtt.Name, xnAtt.Value);
            }

            // Only one expected.
            XmlNode xnSettings = null;

            if (taskNode.ChildNodes.Count == 1)
            {
                xnSettings = taskNode.ChildNodes[0];
            }

            ProcessXMLToRegion(xnSettings, ref resultsNode);
        }

        /// <summary>
        /// Replaces the stored regions only when the received data has a higher Version. Received
        /// version 5 over stored 4 is saved and echoed with success 1. Received 4 over stored 4 is
        /// ignored, the stored data is echoed instead, and success is 0.
        /// </summary>
        private void ProcessXMLToRegion(XmlNode childNode, ref XmlNode resultsNode)
        {
            bool success = false;

            try
            {
                // Regions.LoadFromString parses the child's inner XML. A null child, which happens
                // when the task did not have exactly one, throws here and reports success 0.
                Regions newRegion = Regions.LoadFromString(childNode.InnerXml);
                Regions oldRegion = m_ifMailSettingsDAO.GetRegions();
                if (newRegion.Version > oldRegion.Version)
                {
                    m_ifMailSettingsDAO.SetRegions(newRegion);
                    JobHelpers.AddNode(resultsNode, "RegionInfo", newRegion.SaveToString());
                    success = true;
                }
                else
                {
                    JobHelpers.AddNode(resultsNode, "RegionInfo", oldRegion.SaveToString());
                    Logger.LogEssential(
                        $"Not upgrading Regions Version {oldRegion.Version} is newer than {newRegion.Version}");
                }
            }
            catch (Exception e)
            {
                resultsNode.InnerText = e.Message;
            }

            if (success)
            {
                JobHelpers.AddAttribute(resultsNode, "success", "1");
            }
            else
            {
                JobHelpers.AddAttribute(resultsNode, "success", "0");
            }
        }

        /// <summary>
        /// Echo-and-delegate wrapper for assigning a named user.
        /// </summary>
        private void ProcessPutAssignNamedUser(XmlNode task, ref XmlNode resultsNode)
        {
            foreach (XmlAttribute att in task.Attributes)
            {
                JobHelpers.AddAttribute(resultsNode, att.Name, att.Value);
            }

            // Only one expected.
            XmlNode settings = null;

            if (task.ChildNodes.Count == 1)
            {
                settings = task.ChildNodes[0];
            }

            this.ProcessXMLToNamedUserAssignment(settings, ref resultsNode);
        }

        /// <summary>
        /// Echo-and-delegate wrapper for unassigning a named user.
        /// </summary>
        private void ProcessPutUnassignNamedUser(XmlNode task, ref XmlNode resultsNode)
        {
            foreach (XmlAttribute att in task.Attributes)
            {
                JobHelpers.AddAttribute(resultsNode, att.Name, att.Value);
            }

            // Only one expected.
            XmlNode settings = null;

            if (task.ChildNodes.Count == 1)
            {
                settings = task.ChildNodes[0];
            }

            this.ProcessXMLToNamedUserUnassignment(settings, ref resultsNode);
        }

        /// <summary>
        /// Echo-and-delegate wrapper for updating a named user.
        /// </summary>
        private void ProcessPutUpdateNamedUser(XmlNode task, ref XmlNode resultsNode)
        {
            foreach (XmlAttribute att in task.Attributes)
            {
                JobHelpers.AddAttribute(resultsNode, att.Name, att.Value);
            }

            // Only one expected.
            XmlNode settings = null;

            if (task.ChildNodes.Count == 1)
            {
                settings = task.ChildNodes[0];
            }

            this.ProcessXMLToNamedUserUpdate(settings, ref resultsNode);
        }

        /// <summary>
        /// Assigns a named user to repository users. The success and UniqueID attributes are added
        /// only when a user was parsed. If parsing yields no user or throws, the results element
        /// gets no success attribute at all, only error text when there was an exception.
        /// </summary>
        private void ProcessXMLToNamedUserAssignment(XmlNode xmlNode, ref XmlNode resultsNode)
        {
            bool success = false;
            ClientNamedUser user = null;
            List<ClientNamedUserEmail> emailAddresses = new List<ClientNamedUserEmail>();
            List<ClientNamedUserAssignment> assignments = new List<ClientNamedUserAssignment>();

            try
            {
                // This populates the variables that are passed in with the data that is in the XmlNode that has been passed in.
                // If successful it should leave us with user, emailAddresses and assignments being filled in
                // if any errors occurred it will throw an exception
                JobHelpers.XMLNodeToNamedUser(xmlNode, ref user, ref emailAddresses, ref assignments);

                // check to make sure we have something in the user variable
                if (user != null)
                {
                    try
                    {
                        // At this point we have to call the assign function
                        // To do this we have to get the RepoUserData for each of the assignments
                        List<UserData> repoUsers = this.m_ifUserDataDAO.GetNamedUserAssignedUserData(assignments);
                        this._clientNamedUserDAO.AssignNamedUser(user, emailAddresses, assignments, repoUsers);
                        success = true;
                    }
                    catch (Exception e)
                    {
                        resultsNode.InnerText = e.Message;
                    }

                    // Set the attributes on the results XmlNode
                    JobHelpers.AddAttribute(resultsNode, "success", HelperUtils.BoolToBinary(success));
                    // UniqueID is added whether the assignment succeeded or failed.
                    JobHelpers.AddAttribute(resultsNode, "UniqueID", user.UniqueID);
                }
            }
            catch (Exception e)
            {
                Logger.LogException("ClientJobProcessor::ProcessXMLToNamedUserAssignment", e);
                resultsNode.InnerText = e.Message;
            }
        }

        /// <summary>
        /// Unassigns a named user. Unlike assign and update, it needs no lookup of repository
        /// users. Attributes follow the same rule: they are added only when a user was parsed.
        /// </summary>
        private void ProcessXMLToNamedUserUnassignment(XmlNode xmlNode, ref XmlNode resultsNode)
        {
            bool success = false;
            ClientNamedUser user = null;
            List<ClientNamedUserEmail> emailAddresses = new List<ClientNamedUserEmail>();
            List<ClientNamedUserAssignment> assignments = new List<ClientNamedUserAssignment>();

            try
            {
                // This populates the variables that are passed in with the data that is in the XmlNode that has been passed in.
                // If successful it should leave us with user, emailAddresses and assignments being filled in
                // if any errors occurred it will throw an exception
                JobHelpers.XMLNodeToNamedUser(xmlNode, ref user, ref emailAddresses, ref assignments);

                // check to make sure we have something in the user variable
                if (user != null)
                {
                    try
                    {
                        this._clientNamedUserDAO.UnassignNamedUser(user, emailAddresses, assignments);
                        success = true;
                    }
                    catch (Exception e)
                    {
                        resultsNode.InnerText = e.Message;
                    }

                    // Set the attributes on the results XmlNode
                    JobHelpers.AddAttribute(resultsNode, "success", HelperUtils.BoolToBinary(success));
                    JobHelpers.AddAttribute(resultsNode, "UniqueID", user.UniqueID);
                }
            }
            catch (Exception e)
            {
                Logger.LogException("ClientJobProcessor::ProcessXMLToNamedUserUnassignment", e);
                resultsNode.InnerText = e.Message;
            }
        }

        /// <summary>
        /// Updates a named user. When the repository lookup returns null, the update call is
        /// skipped but success is still reported as 1.
        /// </summary>
        private void ProcessXMLToNamedUserUpdate(XmlNode xmlNode, ref XmlNode resultsNode)
        {
            bool success = false;
            ClientNamedUser user = null;
            List<ClientNamedUserEmail> emailAddresses = new List<ClientNamedUserEmail>();
            List<ClientNamedUserAssignment> assignments = new List<ClientNamedUserAssignment>();

            try
            {
                // This populates the variables that are passed in with the data that is in the XmlNode that has been passed in.
                // If successful it should leave us with user, emailAddresses and assignments being filled in
                // if any errors occurred it will throw an exception
                JobHelpers.XMLNodeToNamedUser(xmlNode, ref user, ref emailAddresses, ref assignments);

                // check to make sure we have something in the user variable
                if (user != null)
                {
                    try
                    {
                        // We have to retrieve the list of repo users that match the UniqueIDs against the assignments in this update
                        List<UserData> repoUsers = this.m_ifUserDataDAO.GetNamedUserAssignedUserData(assignments);

                        if (repoUsers != null)
                        {
                            this._clientNamedUserDAO.UpdateNamedUser(user, emailAddresses, assignments, repoUsers);
                        }

                        success = true;
                    }
                    catch (Exception e)
                    {
                        resultsNode.InnerText = e.Message;
                    }

                    // Set the attributes on the results XmlNode
                    JobHelpers.AddAttribute(resultsNode, "success", HelperUtils.BoolToBinary(success));
                    JobHelpers.AddAttribute(resultsNode, "UniqueID", user.UniqueID);
                }
            }
            catch (Exception e)
            {
                Logger.LogException("ClientJobProcessor::ProcessXMLToNamedUserUpdate", e);
                resultsNode.InnerText = e.Message;
            }
        }

        /// <summary>
        /// Method to create the userdata job
        /// </summary>
        /// <param name="ifUserDataDAO">user data dao</param>
        /// <param name="mailSettings">mail settings</param>
        /// <param name="ttType">task type</param>
        /// <param name="udUser">user data</param>
        /// <param name="temporaryAccount"></param>
        public void CreateUserDataJob(IUserDataDAO ifUserDataDAO,
            IMailSettingsDAO mailSettings,
            TaskType ttType,
            UserData udUser,
            bool temporaryAccount)
        {
            // Serialises the user together with its task type and queues a PutUserData job. A
            // temporary account job gets the subject Temporary Account Notification, and other
            // jobs get no subject.
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::CreateUserDataJob"))
            {
                XmlDocument xdoc = new XmlDocument();

                XmlNode xnTask = JobHelpers.UserDataToXMLNode(ifUserDataDAO, mailSettings, udUser, ttType, xdoc);

                // If it's a temporary account job send out an alert
                if (temporaryAccount == true)
                {
                    this.CreateJob("PutUserData", xnTask.OuterXml, "Temporary Account Notification");
                }
                else
                {
                    this.CreateJob("PutUserData", xnTask.OuterXml);
                }
            }
        }

        /// <summary>
        /// Method to create the policy job
        /// </summary>
        /// <param name="ttType">task type</param>
        /// <param name="pPolicy">Policy</param>
        public void CreatePolicyJob(TaskType ttType, Policy pPolicy)
        {
            // Queues a PutPolicy job holding the policy serialised with its task type.
            // ProcessXMLToPolicy handles such a job when it arrives.
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::CreatePolicyJob"))
            {
                XmlDocument xdoc = new XmlDocument();

                XmlNode xnTask = JobHelpers.PolicyToXMLNode(pPolicy, ttType, xdoc);

                this.CreateJob("PutPolicy", xnTask.OuterXml);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="ttType"></param>
        /// <param name="gateway"></param>
        public void CreateGatewayJob(TaskType ttType, EncoreClientGateway gateway)
        {
            // Queues a PutGateway job. The receiving handler identifies the gateway by its
            // GatewayName.
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::CreateGatewayJob"))
            {
                XmlDocument xdoc = new XmlDocument();

                XmlNode xnTask = JobHelpers.GatewayToXMLNode(gateway, ttType, xdoc);

                this.CreateJob("PutGateway", xnTask.OuterXml);
            }
        }

        /// <summary>
        /// Queues a PutOutboundFilter job carrying the filter and its task type.
        /// </summary>
        public void CreateOutboundFilterJob(TaskType ttType, OutboundFilter ofFilter)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::CreateOutboundFilterJob"))
            {
                XmlDocument xdoc = new XmlDocument();

                XmlNode xnTask = JobHelpers.OutboundFilterToXMLNode(ofFilter, ttType, xdoc);

                this.CreateJob("PutOutboundFilter", xnTask.OuterXml);
            }
        }

        /// <summary>
        /// Connection settings are always sent with tasktype Update. ProcessXMLToConnection saves
        /// on any type except Delete, so Update covers both new and changed connections.
        /// </summary>
        public void CreateConnectionJob(BaseSettings bsConnection)
        {
            using (TraceLogger.LogEntryExit(5, "CreateConnectionJob::CreateConnectionJob"))
            {
                XmlDocument xdoc = new XmlDocument();

                XmlNode xmlTask = JobHelpers.SettingsCollectionToXMLNode("Connection", bsConnection.Settings, xdoc);

                JobHelpers.AddAttribute(xmlTask, "tasktype", TaskType.Update.ToString());

                this.CreateJob("PutConnection", xmlTask.OuterXml);
            }
        }

        /// <summary>
        /// A delete carries only a ConnectionName element and tasktype Delete, which is all
        /// ProcessXMLToConnection reads on its delete path.
        /// </summary>
        public void CreateDeleteConnectionJob(string strConnection)
        {
            using (TraceLogger.LogEntryExit(5, "CreateConnectionJob::CreateDeleteConnectionJob"))
            {
                XmlDocument xdoc = new XmlDocument();

                XmlElement xmlTask = xdoc.CreateElement("Connection");

                JobHelpers.AddNode(xmlTask, "ConnectionName", strConnection);
                JobHelpers.AddAttribute(xmlTask, "tasktype", TaskType.Delete.ToString());

                this.CreateJob("PutConnection", xmlTask.OuterXml);
            }
        }

        /// <summary>
        /// Schedule settings are queued as a PutSchedule job with tasktype Update.
        /// </summary>
        public void CreateScheduleJob(ScheduleSettings ssSchedule)
        {
            using (TraceLogger.LogEntryExit(5, "CreateConnectionJob::CreateScheduleJob"))
            {
                XmlDocument xdoc = new XmlDocument();

                XmlNode xmlTask = JobHelpers.SettingsCollectionToXMLNode("Connection", ssSchedule.Settings, xdoc);

                JobHelpers.AddAttribute(xmlTask, "tasktype", TaskType.Update.ToString());

                this.CreateJob("PutSchedule", xmlTask.OuterXml);
            }
        }


        /// <summary>
        /// A schedule delete puts the name in a ConnectionName element, with tasktype Delete.
        /// </summary>
        public void CreateDeleteScheduleJob(string strSchedule)
        {
            using (TraceLogger.LogEntryExit(5, "CreateConnectionJob::CreateDeleteScheduleJob"))
            {
                XmlDocument xdoc = new XmlDocument();

                XmlElement xmlTask = xdoc.CreateElement("Schedule");

                JobHelpers.AddNode(xmlTask, "ConnectionName", strSchedule);
                JobHelpers.AddAttribute(xmlTask, "tasktype", TaskType.Delete.ToString());

                this.CreateJob("PutSchedule", xmlTask.OuterXml);
            }
        }

        /// <summary>
        /// Terminal settings are always sent as Update. ProcessXMLToTerminal saves on any type
        /// except Delete.
        /// </summary>
        public void CreateTerminalJob(BaseSettings bsTerminal)
        {
            using (TraceLogger.LogEntryExit(5, "CreateConnectionJob::CreateTerminalJob"))
            {
                XmlDocument xdoc = new XmlDocument();

                XmlNode xmlTask = JobHelpers.SettingsCollectionToXMLNode("Terminal", bsTerminal.Settings, xdoc);

                JobHelpers.AddAttribute(xmlTask, "tasktype", TaskType.Update.ToString());

                this.CreateJob("PutTerminal", xmlTask.OuterXml);
            }
        }

        /// <summary>
        /// A terminal delete carries only TerminalName, which matches what ProcessXMLToTerminal
        /// reads.
        /// </summary>
        public void CreateDeleteTerminalJob(string strTerminal)
        {
            using (TraceLogger.LogEntryExit(5, "CreateConnectionJob::CreateDeleteTerminalJob"))
            {
                XmlDocument xdoc = new XmlDocument();

                XmlElement xmlTask = xdoc.CreateElement("Terminal");

                JobHelpers.AddNode(xmlTask, "TerminalName", strTerminal);
                JobHelpers.AddAttribute(xmlTask, "tasktype", TaskType.Delete.ToString());

                this.CreateJob("PutTerminal", xmlTask.OuterXml);
            }
        }

        /// <summary>
        /// GPS settings are queued as a PutGPSSettings job with tasktype Update.
        /// </summary>
        public void CreateGPSSettingsJob(GPSSettings gpsSettings)
        {
            using (TraceLogger.LogEntryExit(5, "CreateConnectionJob::CreateGPSSettingsJob"))
            {
                XmlDocument xdoc = new XmlDocument();

                XmlNode xmlTask = JobHelpers.SettingsCollectionToXMLNode("GPSSettings", gpsSettings.Settings, xdoc);

                JobHelpers.AddAttribute(xmlTask, "tasktype", TaskType.Update.ToString());

                this.CreateJob("PutGPSSettings", xmlTask.OuterXml);
            }
        }


        /// <summary>
        /// Mail settings are queued without a tasktype. ProcessXMLToSettings saves them as a new
        /// version regardless.
        /// </summary>
        public void CreateMailSettingsJob(SettingsCollection dSettings)
        {
            using (TraceLogger.LogEntryExit(5, "CreateConnectionJob::CreateMailSettingsJob"))
            {
                XmlDocument xdoc = new XmlDocument();

                XmlNode xmlTask = JobHelpers.SettingsCollectionToXMLNode("MailSettings", dSettings, xdoc);

                this.CreateJob("PutSettings", xmlTask.OuterXml);
            }
        }

        /// <summary>
        /// Method to create the mailbag job
        /// </summary>
        /// <param name="ttType">task type</param>
        /// <param name="mMailbag">mailbag</param>
        public void CreateMailbagJob(TaskType ttType, Mailbag mMailbag)
        {
            // Queues a PutMailbag job carrying the mailbag serialised with its task type.
            using (TraceLogger.LogEntryExit(3, "ClientJobProcessor::CreateMailbagJob"))
            {
                XmlDocument xdoc = new XmlDocument();

                XmlNode xnTask = JobHelpers.MailbagToXMLNode(mMailbag, ttType, xdoc);

                this.CreateJob("PutMailbag", xnTask.OuterXml);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="ttType"></param>
        /// <param name="tTariff"></param>
        public void CreateTariffJob(TaskType ttType, Tariff tTariff)
        {
            // Queues a PutTariff job carrying the tariff serialised with its task type.
            using (TraceLogger.LogEntryExit(3, "ClientJobProcessor::CreateTariffJob"))
            {
                XmlDocument xdoc = new XmlDocument();

                XmlNode xnTask = JobHelpers.TariffToXMLNode(tTariff, ttType, xdoc);

                this.CreateJob("PutTariff", xnTask.OuterXml);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="ttType"></param>
        /// <param name="asAutoSave"></param>
        public void CreateAutoSaveJob(TaskType ttType, AutoSave asAutoSave)
        {
            // Queues a PutAutoSave job carrying the autosave serialised with its task type.
            using (TraceLogger.LogEntryExit(3, "ClientJobProcessor::CreateAutoSaveJob"))
            {
                XmlDocument xdoc = new XmlDocument();

                XmlNode xnTask = JobHelpers.AutoSaveToXMLNode(asAutoSave, ttType, xdoc);

                this.CreateJob("PutAutoSave", xnTask.OuterXml);
            }
        }


        /// <summary>
        /// Modem settings are queued as an UpdateModemList job inside a ModemData element.
        /// </summary>
        public void CreateModemsJob(SettingsCollection scModems)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::CreateModemsJob"))
            {
                XmlDocument xdoc = new XmlDocument();

                XmlNode xmlTask = JobHelpers.SettingsCollectionToXMLNode("ModemData", scModems, xdoc);

                this.CreateJob("UpdateModemList", xmlTask.OuterXml);
            }
        }

        /// <summary>
        /// Turns a configuration pickup file into a ClientConfigured job reporting whether export
        /// of changes is on. The file is loaded only to confirm it is well-formed XML, and its
        /// content is not used.
        /// </summary>
        private void CreateClientConfiguredJob(string strFile)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::CreateClientConfiguredJob"))
            {
                try
                {
                    XmlDocument xdoc = new XmlDocument();

                    xdoc.Load(strFile);

                    XmlNode xnResults = xdoc.CreateElement("RemoteConfigStatus");

                    // The element text is True or False, from the current export flag.
                    xnResults.InnerText = m_ifMailSettingsDAO.GetExportChanges()
                        .ToString(CultureInfo.InvariantCulture);

                    this.CreateJob("ClientConfigured", xnResults.OuterXml, "Client Configured");

                    // The file is deleted only after the job has been written. A failure before
                    // that point leaves the file to be renamed .bad in the catch.
                    File.Delete(strFile);
                }
                catch (Exception e)
                {
                    TraceLogger.WriteException("ClientJobProcessor::CreateClientConfiguredJob", e);
                    // Rename bad file
                    string strBadFile = Path.ChangeExtension(strFile, "bad");
                    // File.Move throws when a .bad file with the same name exists. That exception
                    // reaches the loop in ProcessClientConfigurationPickUp, which logs it, and the
                    // .xml file is found again on the next pass.
                    File.Move(strFile, strBadFile);
                }
            }
        }

        /// <summary>
        /// Queues GPS data as a GPSExport job only when there is at least one entry. It passes
        /// InnerXml, so only the children of the generated node go into the job, not the node
        /// itself.
        /// </summary>
        public void CreateTrackingJob(List<GPSEntryClient> gpsData)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::CreateTrackingJob"))
            {
                if (gpsData != null && gpsData.Count > 0)
                {
                    XmlDocument xdoc = new XmlDocument();
                    XmlNode xnResult = JobHelpers.GPSDataCollectionToXMLNode(gpsData, xdoc);
                    this.CreateJob("GPSExport", xnResult.InnerXml, "Tracking Data");
                }
            }
        }

        /// <summary>
        /// Queues a FailedSession job holding the session settings in a Session element.
        /// </summary>
        public void CreateFailedSessionJob(SettingsCollection scFailedSession)
        {
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::CreateFailedSessionJob"))
            {
                XmlDocument xdoc = new XmlDocument();

                XmlNode xmlTask = JobHelpers.SettingsCollectionToXMLNode("Session", scFailedSession, xdoc);

                this.CreateJob("FailedSession", xmlTask.OuterXml, "Failed Session");
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="ttType"></param>
        /// <param name="clAlert"></param>
        public void CreateClientAlertJob(TaskType ttType, ClientAlert clAlert)
        {
            // Queues a PutClientAlert job carrying the alert serialised with its task type.
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::CreateClientAlertJob"))
            {
                XmlDocument xdoc = new XmlDocument();

                XmlNode xnTask = JobHelpers.ClientAlertToXMLNode(clAlert, ttType, xdoc);

                this.CreateJob("PutClientAlert", xnTask.OuterXml);
            }
        }

        /// <summary>
        /// Creates an auto attachment job
        /// </summary>
        /// <param name="ttType">Task type</param>
        /// <param name="autoAttachment">AutoAttachment data</param>
        public void CreateAutoAttachmentJob(TaskType ttType, AutoAttachment autoAttachment)
        {
            // Queues a PutAutoAttachment job carrying the auto-attachment data and its task type.
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::CreateAutoAttachmentJob"))
            {
                XmlDocument xdoc = new XmlDocument();

                XmlNode xnTask = JobHelpers.AutoAttachmentToXMLNode(autoAttachment, ttType, xdoc);

                this.CreateJob("PutAutoAttachment", xnTask.OuterXml);
            }
        }

        /// <summary>
        /// Short forms of CreateJob default remote to true and subject and job location to empty.
        /// That sends the job to the results folder and keeps its header.
        /// </summary>
        private string CreateJob(string strJobType, string strData)
        {
            return this.CreateJob(strJobType, strData, true, string.Empty, string.Empty);
        }

        private string CreateJob(string strJobType, string strData, bool bRemote)
        {
            return this.CreateJob(strJobType, strData, bRemote, string.Empty, string.Empty);
        }

        private string CreateJob(string strJobType, string strData, string strSubject)
        {
            return this.CreateJob(strJobType, strData, true, strSubject, string.Empty);
        }

        /// <summary>
        /// Public form that discards the file prefix returned by the private overload.
        /// </summary>
        public string CreateJob(string strJobType, string strData, bool bRemote, string strSubject, string jobLocation)
        {
            string filePrefix;
            return this.CreateJob(strJobType, strData, bRemote, strSubject, jobLocation, out filePrefix);
        }

        private string CreateJob(string strJobType, string strData, bool bRemote, string strSubject,
            string jobLocation, out string filePrefix)
        {
            // Writes one job file and its header and returns the header path. With an empty
            // jobLocation the files go to the results folder. When a folder is given, it is
            // created if needed and used instead.
            filePrefix = string.Empty;
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::CreateJob"))
            {
                string strAccount = GetAccountID();
                DateTime dtNow = DateTime.UtcNow;
                Guid uniqueID = Guid.NewGuid();

                bool bOwnLocation = !string.IsNullOrWhiteSpace(jobLocation);
                if (bOwnLocation)
                {
                    if (!Directory.Exists(jobLocation))
                    {
                        Directory.CreateDirectory(jobLocation);
                    }
                }
                else
                {
                    jobLocation = m_strConfigResultsFolder;
                }

                // File names start with a fourteen-digit UTC timestamp followed by a dash, for
                // example 20240131235959-<guid>.XML. GetArchiveDirectory splits on the first dash
                // and reads the year, month and day from these digits, so this format and the
                // archive layout must change together.
                string strJobFileName = string.Format("{0}-{1}.XML", dtNow.ToString("yyyyMMddHHmmss"), uniqueID);
                string strJobFile = Path.Combine(jobLocation, strJobFileName);

                // The prefix is the job file name without its extension. BackupData uses it to
                // find the .XML it has just written, and the .bck, .dat and .db backup files share
                // it so a restore can find them beside each other.
                filePrefix = string.Format("{0}-{1}", dtNow.ToString("yyyyMMddHHmmss"), uniqueID);

                // The LocalJob root carries the new uniqueid and the account. The job element is
                // named after the job type, and its content is strData parsed as XML, so strData
                // must be a well-formed fragment or setting InnerXml throws.
                XmlDocument xdJob = new XmlDocument();
                AddRootNode(xdJob, "LocalJob");
                JobHelpers.AddAttribute(xdJob.DocumentElement, "uniqueid", uniqueID.ToString());
                JobHelpers.AddAttribute(xdJob.DocumentElement, "account", strAccount);

                XmlElement xeJob = xdJob.CreateElement(strJobType);
                xeJob.InnerXml = strData;
                xdJob.DocumentElement.AppendChild(xeJob);

                FileList flJobFiles = new FileList();
                flJobFiles.Add(strJobFile);
                // The job file is on disk before CreateHeaderFile is called with its path in the
                // file list.
                xdJob.Save(strJobFile);

                string strHeaderFile = CreateHeaderFile(flJobFiles, strSubject);
                // The header keeps its folder and loses its extension, so a header <dir>\name.ext
                // becomes <dir>\name. File.Move throws if that name already exists.
                string strNewHeaderFile = string.Format("{0}\\{1}",
                    Path.GetDirectoryName(strHeaderFile),
                    Path.GetFileNameWithoutExtension(strHeaderFile));

                File.Move(strHeaderFile, strNewHeaderFile);

                // Only a remote job in the results folder is sent on, so only there the header is
                // kept.
                if (!bRemote || bOwnLocation)
                {
                    File.Delete(strNewHeaderFile);
                }

                // When strNewHeaderFile is rooted, Path.Combine returns it unchanged. The result
                // is then strNewHeaderFile itself, even when that header was just deleted.
                return Path.Combine(jobLocation, strNewHeaderFile);
            }
        }

        #endregion

        /// <summary>
        /// Runs the three backup stages into backup.Path, raising a status event before and after
        /// each one. It returns &lt;Path&gt;\&lt;prefix&gt;.bck, or an empty string when the disk
        /// check, the data stage or the email stage failed.
        /// </summary>
        public string BackupNow(BackupInfo backup)
        {
            // Log output goes to a separate file under <base>\Logs\Backups named after the backup
            // ID and the UTC time, such as BackupLog-7-143005.txt for ID 7. ProcessBackup detaches
            // this logger again.
            Logger.SetExternalLogger(
                new BackupRestoreLogger(Path.Combine(HelperUtils.EncoreBaseDir, "Logs", "Backups",
                    $"BackupLog-{backup.IDBackupInfo}-{DateTime.UtcNow:HHmmss}.txt"), null),
                false);

            Logger.LogEssential("======== Starting Backup ========");
            bool error = false;
            string finalBackupFile = "";

            string filePrefix = string.Empty;
            this.UpdateBackupStatus(BackupStatus.Started);

            // Backup 'data' - Policies, Gateways, Users, Mailbags, Tariffs, Config and MailSettings
            this.UpdateBackupStatus(BackupStatus.BackupData);

            // The disk check compares space at the destination with the current mailbox repository
            // size. When it fails, no stage runs and the backup is treated as an error.
            if (HelperUtils.CheckDiskSpace(backup.Path, HelperUtils.GetMailboxRepositorySize()))
            {
                try
                {
                    // BackupData sets filePrefix through CreateJob. If it throws before the prefix
                    // is set, filePrefix stays empty and the later stages still run with it.
                    this.BackupData(backup, out filePrefix);
                    this.UpdateBackupStatus(BackupStatus.BackupDataComplete);
                }
                catch (Exception ex)
                {
                    Logger.LogException("ClientJobProcessor::BackupNow()", ex);
                    error = true;
                    this.UpdateBackupStatus(BackupStatus.BackupDataError);
                }

                // Backup all the email-hive
                try
                {
                    this.UpdateBackupStatus(BackupStatus.BackupEmails);
                    this.BackupEmails(backup, filePrefix);
                    this.UpdateBackupStatus(BackupStatus.BackupEmailsComplete);
                }
                catch (Exception ex)
                {
                    // Each stage has its own catch, so an email failure does not stop the webmail
                    // stage that follows.
                    Logger.LogException("ClientJobProcessor::BackupNow()", ex);
                    error = true;
                    this.UpdateBackupStatus(BackupStatus.BackupEmailsError);
                }

                // Backup Webmail, we do this last as we need to stop and start the Apache Service and we don't want the user having to wait
                // for that to finish before being able to access data, they can still use the dashboard
                SystemManager systemManager = new SystemManager();
                try
                {
                    this.UpdateBackupStatus(BackupStatus.BackupWebmail);
                    this.BackupWebmail(backup, filePrefix, systemManager);
                    this.UpdateBackupStatus(BackupStatus.BackupWebmailComplete);
                }
                catch (Exception ex)
                {
                    // A webmail failure is reported but does not set error, so the backup can
                    // still end as Complete without a .db file.
                    Logger.LogException("ClientJobProcessor::BackupNow()", ex);
                    this.UpdateBackupStatus(BackupStatus.BackupWebmailError);

                    // make sure the services are started
                    systemManager.StartServices(new[] { _encoreClientApacheService });
                }
            }
            else
            {
                error = true;
                Logger.LogEssential("Cannot continue backup as there is not enough disk space");
            }

            if (error)
            {
                // On failure the status becomes Failed and the method returns an empty string,
                // which ProcessBackup stores in backup.Path.
                UpdateBackupStatus(BackupStatus.Failed);

                if (File.Exists(backup.Path))
                {
                    try
                    {
                        Logger.LogEssential("Deleting backup due to failure...");
                        File.Delete(backup.Path);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException("ClientJobProcessor::BackupNow()", ex);
                    }
                }
            }
            else
            {
                // The .bck name comes from the same prefix BackupData used. For prefix P in
                // destination D the result is D\P.bck, with D\P.dat and D\P.db beside it.
                finalBackupFile = Path.Combine(backup.Path, filePrefix + ".bck");
                this.UpdateBackupStatus(BackupStatus.Complete);
            }

            return finalBackupFile;
        }

        /// <summary>
        /// Stops the webmail service while its database file is copied to
        /// &lt;Path&gt;\&lt;prefix&gt;.db, then starts it again. File.Copy here does not overwrite.
        /// If the copy throws, the restart below is skipped and the catch in BackupNow starts the
        /// service instead.
        /// </summary>
        private void BackupWebmail(BackupInfo backup, string filePrefix, SystemManager systemManager)
        {
            Logger.LogEssential("Stopping Webmail Apache Service");
            systemManager.StopServices(new[] { _encoreClientApacheService });

            string strDbPath = HelperUtils.RoundCubeDataBasePath;
            string backupFile = Path.Combine(backup.Path, filePrefix + ".db");
            Logger.LogEssential("Copying Roundcube DB to backup file: " + backupFile);
            File.Copy(strDbPath, backupFile);

            Logger.LogEssential("Starting Webmail Apache Service");
            systemManager.StartServices(new[] { _encoreClientApacheService });
        }

        /// <summary>
        /// Requires backupStatusHelper, which ProcessBackup sets at its start. The status is
        /// written to the shared BackupInfo, so backup.BackupStatus changes along with it.
        /// </summary>
        private void UpdateBackupStatus(BackupStatus status)
        {
            // When using jobs to update the status they dont return immediately
            // so if the state changes quickly we dont see updates to some of the state
            // to prevent this we will create events
            // there will be subscribers in the backup/restore forms and clients will use
            // that to catch up the state and update themselves
            // we cant use lots of states because of how quickly they excestue, so we will use a single state
            // and keep another class for the remainder of the data
            // the action will be to set the relevant items in the backup data, then call update on the backup
            // which will then as well as saving it to disk raise the event so the subscribers get the new copy..
            this.backupStatusHelper.backupInfo.BackupStatus = status;

            this.m_ifBackupInfoDAO.FireOnBackupStatusStateEvent(this.backupStatusHelper);
        }

        /// <summary>
        /// Raises the event with the current helper state without changing the status. It is used
        /// after the data stage and for archive progress.
        /// </summary>
        private void UpdateBackup()
        {
            this.m_ifBackupInfoDAO.FireOnBackupStatusStateEvent(this.backupStatusHelper);
        }

        private void ProcessBackupEmailNotification(BackupInfo backup)
        {
            // Builds the message and writes it as a new <guid>.EML file in
            // <base>\ClientComms\CommsMsg.
            MimeMessage message = CreateBackupEmailNotificationEmail(backup);

            // Messages are not added straight to the mailboxes, as saving to the file system
            // would mean adhering to RFC 5322 / UNIX Mailbox format, which the desktop client uses:
            // adding the from to become a mailbox header, blank lines around it
            // and escaping all the ">From " lines to be ">>From"
            // this all added to the complexity, so instead we will drop the ecoreclient email into the comms pickup
            // to allow guardian to pick it up and do mailbag notifications, this means we then have
            // all the logic in one place in guardian and also allows us to scale, as comms is the module which can push it out
            // at the other end, and the client just needs to drop it off and not care

            // While mailkit does send this to comms now through SMTP rather than POP/IMAP
            // we will keep using comms to ensure the same ability to add whatever we want

            // There is an issue with mailkit when sending emails to comms in string format
            // so we will instead save it to a file and read the whole thing from the file
            message.DosWriteTo(Path.Combine(HelperUtils.EncoreBaseDir, "ClientComms", "CommsMsg",
                Guid.NewGuid().ToString() + "." + "EML"));
        }

        /// <summary>
        /// The sender is the default user's primary email. MailAddress throws FormatException for
        /// an invalid address, and its host supplies the Message-ID domain.
        /// </summary>
        private MimeMessage CreateBackupEmailNotificationEmail(BackupInfo backup)
        {
            var message = new MimeMessage();

            // Get Default user
            UserData udfault = m_ifUserDataDAO.GetUser(m_ifMailSettingsDAO.GetDefaultUserName());
            ClientDetails details = m_ifMailSettingsDAO.GetAccountDetails();

            /*
             * Some of the following code is taken from MailKit auto generated examples provided on the github repo
             */
            string strMessageID = (Guid.NewGuid()).ToString();
            string strFrom = udfault.PrimaryEmail;
            MailAddress addFrom = new MailAddress(strFrom);
            string strDomain = addFrom.Host;

            message.Headers.Add("x-sender", strFrom);

            // Every recipient appears twice: once as an x-receiver header and once in the To list
            // below.
            foreach (var strTo in backup.BackupNotificationRecipients)
            {
                message.Headers.Add("x-receiver", strTo);
            }

            // The subject depends on Scheduled and on whether BackupStatus is Complete, and any
            // other status counts as failed. A scheduled success for account ACC1 gives [Backup
            // Schedule Successful]: ACC1, and a manual failure gives [Backup Failed]: ACC1.
            string backupType = backup.Scheduled ? "Backup Schedule" : "Backup";
            if (backup.BackupStatus == BackupStatus.Complete)
            {
                message.Subject = $"[{backupType} Successful]: {details.AccountID}";
            }
            else
            {
                message.Subject = $"[{backupType} Failed]: {details.AccountID}";
            }

            foreach (var strTo in backup.BackupNotificationRecipients)
            {
                message.To.Add(new MailboxAddress("", strTo));
            }

            message.From.Add(new MailboxAddress("", strFrom));
            // The Message-ID is <new guid>@<sender domain>, and the Date header uses UTC.
            message.MessageId = strMessageID + "@" + strDomain;
            message.Date = DateTime.UtcNow;
            message.MimeVersion = new Version("1.0");
            var builder = new BodyBuilder();
            if (backup.BackupStatus == BackupStatus.Complete)
            {
                builder.TextBody = $"A {backupType} which started at: {HelperUtils.DateTimeToString(backup.Created)}, completed at: {HelperUtils.DateTimeToString(backup.Completed)}";
            }
            else
            {
                builder.TextBody = $"A {backupType} which started at: {HelperUtils.DateTimeToString(backup.Created)}, failed at: {HelperUtils.DateTimeToString(backup.Completed)}";
            }

            message.Body = builder.ToMessageBody();

            return message;
        }

        /// <summary>
        /// Writes the current configuration to &lt;Path&gt;\&lt;prefix&gt;.bck as a PutClientConfig
        /// job that RestoreNow and RestoreData can load. The prefix it returns is shared with the
        /// other backup files.
        /// </summary>
        public void BackupData(BackupInfo backup, out string filePrefix)
        {
            filePrefix = string.Empty;
            using (TraceLogger.LogEntryExit(5, "ClientJobProcessor::BackupData"))
            {
                // Create the backup data job result
                XmlDocument xdoc = new XmlDocument();
                XmlNode xnTask = xdoc.CreateElement("GetClientConfig");
                // The success attribute that ProcessGetClientConfig adds sits on xnTask itself.
                // Only its inner XML is passed to CreateJob, so the job element carries the
                // children but not that attribute.
                this.ProcessGetClientConfig(xdoc, ref xnTask, true);
                // Create a GetClientConfig job and drop this in the selected folder
                this.CreateJob("GetClientConfig", xnTask.InnerXml, backup.Remote, "Remote Backup", backup.Path, out filePrefix);

                // Read that file
                string filePath = Path.Combine(backup.Path, filePrefix + ".XML");
                // CreateJob has just saved this file as <prefix>.XML in backup.Path, so the path
                // is rebuilt from the same prefix rather than taken from the return value.
                string fileText = File.ReadAllText(filePath);

                // Change the GetClientConfig (first and last) nodes to PutClientConfig
                fileText = fileText.Replace("<GetClientConfig>", "<PutClientConfig>");
                // The .bck file holds the same job with its task renamed. CreateJob creates the
                // GetClientConfig element without attributes, so these exact tag strings match it.
                fileText = fileText.Replace("</GetClientConfig>", "</PutClientConfig>");

                // Path.ChangeExtension turns <prefix>.XML into <prefix>.bck in the same folder.
                File.WriteAllText(Path.ChangeExtension(filePath, "bck"), fileText);

                // Delete original XML file
                HelperUtils.DeleteFile(filePath);

                this.UpdateBackup();
            }
        }

        /// <summary>
        /// Packs everything under &lt;base&gt;\MailBoxRepository, including subfolders, into an
        /// encrypted archive at &lt;Path&gt;\&lt;prefix&gt;.dat and records the archive's size.
        /// Failures to create, fill or write the archive are logged but not thrown, so BackupNow
        /// still reports the email stage as complete.
        /// </summary>
        private void BackupEmails(BackupInfo backup, string filePrefix)
        {
            string backupFile = Path.Combine(backup.Path, filePrefix + ".dat");
            string findString = Path.Combine(HelperUtils.EncoreBaseDir + @"\" + @"MailBoxRepository", "*.*");

            Logger.LogEssential("Backing up emails");
            using (Zip zip = new Zip())
            {
                zip.UnlockComponent("CHILKAT_UNLOCK_CODE");
                // Progress events update BackupProgress on the shared BackupInfo and raise the
                // status event. File-added events only write to the log.
                zip.OnPercentDone += this.Zip_OnPercentDone;
                zip.OnFileAdded += this.Zip_OnFileAdded;
                if (zip.NewZip(backupFile))
                {
                    zip.Encryption = 4; // AES
                    // The encryption mode, key length and password set here must match the ones
                    // RestoreEmails uses to open the archive.
                    zip.EncryptKeyLength = 256;

                    zip.SetPassword("BACKUP_ARCHIVE_PASSWORD");

                    // Now add in the isl files
                    if (zip.AppendFiles(findString, true))
                    {
                        // Write to disk
                        if (zip.WriteZipAndClose())
                        {
                            Logger.LogEssential("Compression completed");
                            FileInfo fi = new FileInfo(backupFile);
                            // BackupSizeBytes covers the email archive only. It is set on the
                            // shared BackupInfo, and ProcessBackup saves it with the rest of the
                            // record.
                            this.backupStatusHelper.backupInfo.BackupSizeBytes = fi.Length;
                        }
                        else
                        {
                            Logger.LogEssential("Problem writing compressed file");
                        }
                    }
                    else
                    {
                        Logger.LogEssential("Problem adding to compressed file");
                    }
                }
                else
                {
                    Logger.LogEssential("Problem creating compressed file");
                }
            }
        }

        /// <summary>
        /// Shared between ProcessBackup, the backup stages and the archive callbacks, and replaced
        /// on each ProcessBackup call. UpdateBackupStatus and UpdateBackup read it, so they must
        /// only run after ProcessBackup has set it.
        /// </summary>
        private BackupStatusHelper backupStatusHelper { get; set; }

        /// <summary>
        /// Copies the archive's percentage into BackupProgress and raises the status event on every
        /// progress callback.
        /// </summary>
        private void Zip_OnPercentDone(object sender, PercentDoneEventArgs args)
        {
            this.backupStatusHelper.backupInfo.BackupProgress = args.PercentDone;
            this.UpdateBackup();
        }

        private void Zip_OnFileAdded(object sender, FileAddedEventArgs args)
        {
            Logger.LogEssential("Added file: " + args.FileName);
        }

        /// <summary>
        /// Sends a line to the restore progress sink when one is attached. Otherwise the line is
        /// dropped.
        /// </summary>
        private void RestoreLogger(string log)
        {
            _restoreStatus?.UpdateRestoreLog(log);
        }

        /// <summary>
        /// Reports a restore stage with an optional percentage. restoreProgress defaults to 0.
        /// </summary>
        private void UpdateRestoreStatus(RestoreStatusEnum status, int restoreProgress = 0)
        {
            _restoreStatus?.UpdateRestoreStatus(status, restoreProgress);
        }

        /// <summary>
        /// Restores a full backup from a .bck file. It closes the dashboard, stops the services,
        /// reloads the configuration, swaps in the mailbox repository from the .dat archive and the
        /// webmail database from the .db file, then restarts services and reports Complete or
        /// Failed.
        /// </summary>
        public void RestoreNow(string strFile, bool bRestoreClientDashboard, bool bDeleteRestoreFiles,
            IRestoreStatus restoreStatus)
        {
            string strDashboard = "EncoreClientDashboard";
            string strEncoreMail = "EncoreClientMail";
            string strEncoreComms = "EncoreClientComms";
            string strEncoreHost = "EncoreClientHost";
            string strApache = _encoreClientApacheService;

            bool failure = false;

            // The sink stays attached for the whole restore and is detached at the end, so later
            // RestoreData calls made from jobs do not report to it.
            _restoreStatus = restoreStatus;

            SystemManager systemManager = new SystemManager();

            Logger.LogEssential("Closing Client Dashboard");
            RestoreLogger("Closing Client Dashboard");
            // The dashboard is closed, and the services are stopped, before any data is touched.
            HelperUtils.KillProcessWaitConfirm(strDashboard);

            Logger.LogEssential("Stopping Services");
            RestoreLogger("Stopping Services");
            // Four services are stopped here. They are started again near the end in a different
            // order, with the webmail service last.
            systemManager.StopServices(new[] { strEncoreMail, strEncoreComms, strApache, strEncoreHost });

            this.UpdateRestoreStatus(RestoreStatusEnum.RestoringData);

            Logger.LogEssential("Loading Restore Data");
            RestoreLogger("Loading Restore Data");

            // Load xml file
            XmlDocument xdoc = new XmlDocument();
            try
            {
                // A load failure sets failure and skips every restore step, but cleanup and the
                // service restart below still run.
                xdoc.Load(strFile);
            }
            catch (Exception e)
            {
                Logger.LogException("ClientJobProcessor::RestoreNow", e);
                RestoreLogger("There was an error loading restore data, see restore log file for details.");
                this.UpdateRestoreStatus(RestoreStatusEnum.RestoringDataError);
                failure = true;
            }

            // Find the data file
            string strDatFile = Path.ChangeExtension(strFile, "dat");

            // Find the db file
            string strDbFile = Path.ChangeExtension(strFile, "db");

            // The archive and database are found beside the .bck by swapping the extension, so
            // <dir>\P.bck gives <dir>\P.dat and <dir>\P.db. Restoring goes ahead only when the
            // document has exactly one child named PutClientConfig. Any other shape restores
            // nothing and ends as Complete, because failure stays false.
            if (!failure && xdoc.DocumentElement.ChildNodes.Count == 1)
            {
                if (xdoc.DocumentElement.ChildNodes[0].Name == "PutClientConfig")
                {
                    // bPartial is false here, so all users, connections and terminals are deleted
                    // before loading. A PutClientConfig job keeps those instead.
                    this.RestoreData(xdoc.DocumentElement.ChildNodes[0], false);

                    // Copy data file to repository
                    // If it doesn't exist, then assume older type of restore

                    this.UpdateRestoreStatus(RestoreStatusEnum.RestoringEmails);
                    // Delete repository and recreate
                    Logger.LogEssential("Restoring Repository");
                    RestoreLogger("Restoring Repository");
                    string strRepoDir = string.Format("{0}\\MailBoxRepository",
                        HelperUtils.EncoreBaseDir);
                    // The old repository is renamed to Repository<local yyyyMMddHHmmss> under the
                    // base folder instead of being deleted. That copy is removed after the email
                    // step.
                    string strTempRepoDir = string.Format("{0}\\Repository{1}",
                        HelperUtils.EncoreBaseDir, DateTime.Now.ToString("yyyyMMddHHmmss"));


                    try
                    {
                        if (Directory.Exists(strRepoDir))
                        {
                            Directory.Move(strRepoDir, strTempRepoDir);
                        }
                    }
                    catch (Exception ex)
                    {
                        RestoreLogger(
                            "There was an issue renaming the old repository. Please check the restore log file for details.");
                        Logger.LogException("ClientJobprocessor::RestoreNow()", ex);
                        this.UpdateRestoreStatus(RestoreStatusEnum.RestoringEmailsError);
                        failure = true;
                    }

                    // Emails are restored only when the .dat file exists and the rename succeeded.
                    // RestoreEmails sets failure through its ref argument.
                    if (File.Exists(strDatFile) && failure == false)
                    {
                        Logger.LogEssential("Starting Restore of emails");
                        RestoreLogger("Starting Restore of emails");
                        this.RestoreEmails(strDatFile, ref failure);
                        Logger.LogEssential("Finished Restore of emails");
                        RestoreLogger("Finished Restore of emails");
                    }

                    try
                    {
                        if (Directory.Exists(strTempRepoDir))
                        {
                            Logger.LogEssential("Deleting old repository");
                            Directory.Delete(strTempRepoDir, true);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.LogException("ClientJobProcessor::RestoreNow", e);
                        // A failure to delete the old copy also marks the restore as failed, which
                        // skips the webmail step.
                        failure = true;
                    }

                    if (failure == false)
                    {
                        try
                        {
                            this.UpdateRestoreStatus(RestoreStatusEnum.RestoringWebmail);

                            // Check for db file, meaning we are restoring an old version
                            if (!File.Exists(strDbFile))
                            {
                                // A missing database file is reported as WebmailNotPresent and
                                // does not count as a failure.
                                this.UpdateRestoreStatus(RestoreStatusEnum.WebmailNotPresent);
                            }
                            else
                            {
                                this.RestoreWebmail(strDbFile);

                                RestoreLogger("Successfully restored webmail");
                                this.UpdateRestoreStatus(RestoreStatusEnum.RestoringWebmailComplete);
                            }
                        }
                        catch (Exception e)
                        {
                            Logger.LogException("ClientJobProcessor::RestoreNow", e);
                            RestoreLogger(
                                "There was an error restoring webmail, see restore log file for details.");
                            this.UpdateRestoreStatus(RestoreStatusEnum.RestoringWebmailError);

                            failure = true;
                        }
                    }
                }
            }

            // Remove files used for restore
            if (bDeleteRestoreFiles)
            {
                // When requested, cleanup runs whether the restore succeeded or not. It removes
                // the input file and its .dat and .db siblings.
                Logger.LogEssential("Cleaning up");
                RestoreLogger("Cleaning up");
                HelperUtils.DeleteFile(strDatFile);
                HelperUtils.DeleteFile(strFile);
                HelperUtils.DeleteFile(strDbFile);
            }

            // Start the services back up
            Logger.LogEssential("Starting Services");
            RestoreLogger("Starting Services");
            // Services restart even after a failure. The thread then waits five seconds before
            // launching the dashboard.
            systemManager.StartServices(new[] { strEncoreMail, strEncoreComms, strEncoreHost, strApache });
            Thread.Sleep(5000);

            if (bRestoreClientDashboard)
            {
                // The executable path is quoted so a HostPath containing spaces stays one
                // argument.
                string strExe =
                    $"\"{HelperUtils.HostPath}\\EncoreClientDashboard.exe\"";
                Logger.LogEssential("Starting Client Dashboard");
                HelperUtils.StartProcessFromExplorer(strExe);
            }

            RestoreLogger("Finished Restore");
            RestoreLogger("Press the close button to exit...");

            if (failure)
            {
                this.UpdateRestoreStatus(RestoreStatusEnum.Failed);
            }
            else
            {
                this.UpdateRestoreStatus(RestoreStatusEnum.Complete);
            }

            _restoreStatus = null;
        }

        /// <summary>
        /// Deletes the current configuration, then loads each element of the given task. bPartial,
        /// used for PutClientConfig jobs, keeps protected usernames, connections and terminals,
        /// while RestoreNow passes false and deletes those too. The delete phase is outside the
        /// try, so its exceptions reach the caller. Load errors are caught below and reported as
        /// RestoringDataError.
        /// </summary>
        private void RestoreData(XmlNode xnTask, bool bPartial)
        {
            using (TraceLogger.LogEntryExit(3, "ClientJobProcessor::RestoreData"))
            {
                Logger.LogEssential("Deleting old Data");
                RestoreLogger("Deleting old Data");
                // Delete existing data
                List<UserData> udList = m_ifUserDataDAO.GetUserList();

                // Delete all users first
                foreach (UserData ud in udList)
                {
                    // A user survives only when bPartial is true and the name is protected. In
                    // full mode every user is deleted.
                    if (!HelperUtils.IsProtectedUsername(ud.UserName) || !bPartial)
                    {
                        m_ifUserDataDAO.DeleteUser(ud);
                    }
                }

                List<Policy> pList = m_ifUserDataDAO.GetPolicyList();
                foreach (Policy p in pList)
                {
                    m_ifUserDataDAO.DeletePolicy(p);
                }

                List<EncoreClientGateway> gList = m_ifUserDataDAO.GetGatewayList();
                foreach (EncoreClientGateway g in gList)
                {
                    m_ifUserDataDAO.DeleteGateway(g);
                }

                List<OutboundFilter> oflist = m_ifUserDataDAO.GetOutboundFilterList();
                foreach (OutboundFilter of in oflist)
                {
                    m_ifUserDataDAO.DeleteOutboundFilter(of);
                }

                if (!bPartial)
                {
                    List<BaseSettings> bsData = m_ifCommsDAO.ConnectionsList;
                    foreach (BaseSettings bs in bsData)
                    {
                        m_ifCommsDAO.DeleteConnectionOnly(bs.ConnectionName);
                    }
                }

                // Tariffs are removed with DeleteTariffOnly here, not the DeleteTariff that the
                // tariff job handler uses.
                List<Tariff> tList = m_ifTariff.GetTariffList(0);

                foreach (Tariff tariff in tList)
                {
                    m_ifTariff.DeleteTariffOnly(tariff.IDTariff);
                }

                List<AutoSave> aList = m_ifAutoSave.GetAutoSaveList(false);
                foreach (AutoSave as_job in aList)
                {
                    m_ifAutoSave.DeleteAutoSave(as_job);
                }

                List<AutoAttachment> aaList = this.m_ifAutoAttchmentDAO.GetAutoAttachmentList(false);
                foreach (AutoAttachment aa_job in aaList)
                {
                    this.m_ifAutoAttchmentDAO.DeleteAutoAttachment(aa_job);
                }

                List<Mailbag> mList = m_ifMailbagStorageDAO.GetMailbagList(0);

                foreach (Mailbag mailbag in mList)
                {
                    m_ifMailbagStorageDAO.DeleteMailbagOnly(mailbag);
                }

                if (!bPartial)
                {
                    List<BaseSettings> bsTerminals = m_ifCommsDAO.TerminalsList;

                    foreach (BaseSettings terminal in bsTerminals)
                    {
                        m_ifCommsDAO.DeleteTerminalOnly(terminal.TerminalName);
                    }
                }

                // Shared folders are deleted through _mailDeliveryFolderDAO, which must be set.
                var sharedFolders = _mailDeliveryFolderDAO.GetSharedFolders();

                foreach (var sharedFolder in sharedFolders)
                {
                    _mailDeliveryFolderDAO.DeleteSharedFolder(sharedFolder);
                }

                var clAlertsList = m_ifClientAlerts.GetClientAlerts();

                foreach (ClientAlert clAlert in clAlertsList)
                {
                    m_ifClientAlerts.DeleteClientAlert(clAlert);
                }

                // Now restore data in.
                try
                {
                    // Elements are loaded in document order. An exception stops the remaining
                    // elements, except in SharedFolder and ClientAlert, which catch their own
                    // errors and move on.
                    foreach (XmlNode xnChild in xnTask.ChildNodes)
                    {
                        string strType = xnChild.Name;

                        switch (strType)
                        {
                            case "UserData":
                                string strXmlUsername = JobHelpers.GetNodeValueString(xnChild, "Username");
                                Logger.LogEssential("Restoring User: " + strXmlUsername);
                                RestoreLogger("Restoring User: " + strXmlUsername);
                                // Each user is created as a fresh Insert named from the Username
                                // element and filled by ProcessXMLNodeToUserData before saving.
                                UserData udData = CreateUserData(TaskType.Insert, strXmlUsername);
                                ProcessXMLNodeToUserData(String.Empty,
                                    xnChild,
                                    ref udData);
                                m_ifUserDataDAO.SaveUser(udData);
                                break;
                            case "Policy":
                                // Keyed items are built with Insert and an empty key, then filled
                                // entirely from their XML.
                                Policy pPolicy = CreatePolicy(TaskType.Insert, String.Empty);
                                JobHelpers.XMLNodeToPolicy(xnChild, ref pPolicy);
                                Logger.LogEssential("Restoring policy: " + pPolicy.PolicyName);
                                RestoreLogger("Restoring policy: " + pPolicy.PolicyName);
                                m_ifUserDataDAO.SavePolicy(pPolicy);
                                break;
                            case "Gateway":
                                // The gateway is created under the name read from GatewayName
                                // before the rest of its XML is merged.
                                string strGateway = JobHelpers.GetNodeValueString(xnChild, "GatewayName");

                                EncoreClientGateway egGateway = CreateGateway(TaskType.Insert, strGateway);

                                JobHelpers.XMLNodeToGateway(xnChild, ref egGateway);
                                Logger.LogEssential("Restoring gateway: " + egGateway.GatewayName);
                                RestoreLogger("Restoring gateway: " + egGateway.GatewayName);
                                m_ifUserDataDAO.SaveGateway(egGateway);
                                break;
                            case "OutboundFilter":
                                OutboundFilter ofFilter = CreateOutboundFilter(TaskType.Insert, String.Empty);
                                JobHelpers.XMLNodeToOutboundFilter(xnChild, ref ofFilter);
                                Logger.LogEssential($"Restoring outbound filter: {ofFilter.IDOutboundFilter}");
                                RestoreLogger($"Restoring outbound filter: {ofFilter.IDOutboundFilter}");
                                m_ifUserDataDAO.SaveOutboundFilter(ofFilter);
                                break;
                            case "Terminal":
                                // In partial mode, existing terminals were not deleted first, so a
                                // terminal in the XML is saved next to or over the kept ones, as
                                // SaveTerminalOnly decides. Connections below are handled the same
                                // way.
                                BaseSettings bsTerminal = new BaseSettings();
                                JobHelpers.XmlNodeToSettingsCollection(xnChild, bsTerminal.Settings);
                                Logger.LogEssential("Restoring terminal: " + bsTerminal.TerminalName);
                                RestoreLogger("Restoring terminal: " + bsTerminal.TerminalName);
                                m_ifCommsDAO.SaveTerminalOnly(bsTerminal);
                                break;
                            case "Tariff":
                                Tariff tTariff = CreateTariff(TaskType.Insert, String.Empty);
                                JobHelpers.XMLNodeToTariff(xnChild, ref tTariff);
                                Logger.LogEssential("Restoring tariff: " + tTariff.Description);
                                RestoreLogger("Restoring tariff: " + tTariff.Description);
                                m_ifTariff.SaveTariff(tTariff);
                                break;
                            case "AutoSave":
                                AutoSave asAutoSave = CreateAutoSave(TaskType.Insert, String.Empty);
                                JobHelpers.XMLNodeToAutoSave(xnChild, ref asAutoSave);
                                Logger.LogEssential($"Restoring autosave: {asAutoSave.IDAutoSave}");
                                RestoreLogger($"Restoring autosave: {asAutoSave.IDAutoSave}");
                                m_ifAutoSave.SaveAutoSave(asAutoSave);
                                break;
                            case "AutoAttachment":
                                AutoAttachment aaAutoAttachData = CreateAutoAttachment(TaskType.Insert, String.Empty);
                                JobHelpers.XMLNodeToAutoAttachment(xnChild, ref aaAutoAttachData);
                                Logger.LogEssential($"Restoring auto atatchment: {aaAutoAttachData.IDAutoAttachData}");
                                RestoreLogger($"Restoring auto atatchment: {aaAutoAttachData.IDAutoAttachData}");
                                m_ifAutoAttchmentDAO.SaveAutoAttachment(aaAutoAttachData);
                                break;
                            case "Mailbag":
                                Mailbag mbMailbag = CreateMailbag(TaskType.Insert, String.Empty);
                                JobHelpers.XMLNodeToMailbag(xnChild, ref mbMailbag);
                                Logger.LogEssential("Restoring mailbag: " + mbMailbag.MailbagName);
                                RestoreLogger("Restoring mailbag: " + mbMailbag.MailbagName);
                                m_ifMailbagStorageDAO.SaveMailbagOnly(mbMailbag);
                                break;
                            case "Connection":
                                BaseSettings bsConnection = new BaseSettings();
                                JobHelpers.XmlNodeToSettingsCollection(xnChild, bsConnection.Settings);
                                Logger.LogEssential("Restoring connection: " + bsConnection.ConnectionName);
                                RestoreLogger("Restoring connection: " + bsConnection.ConnectionName);
                                m_ifCommsDAO.SaveConnectionOnly(bsConnection);
                                break;
                            case "MailSettings":
                                // Settings are saved as the next version with version changes
                                // suppressed, as in ProcessXMLToSettings. Afterwards
                                // SetFixupUsers(true) is called, waiting is set false and the
                                // state Idle. With those values, a later PutClientConfig job takes
                                // the deferral path in ProcessJob.
                                SettingsCollection scSettings = new SettingsCollection();
                                JobHelpers.XmlNodeToSettingsCollection(xnChild, scSettings);
                                Logger.LogEssential("Restoring mail settings");
                                RestoreLogger("Restoring mail settings");
                                m_ifMailSettingsDAO.SuppressDBVersionChange();
                                int version = m_ifMailSettingsDAO.GetVersion();
                                version++;
                                m_ifMailSettingsDAO.SaveSettings(version, scSettings);

                                // Need to make sure that we fixup all users, to ensure consistancy between versions
                                m_ifMailSettingsDAO.SetFixupUsers(true);
                                m_ifMailSettingsDAO.SetWaitingForConfig(false);
                                m_ifMailSettingsDAO.SetConfigDownloaded(ConfigState.Idle);
                                m_ifMailSettingsDAO.EnableDBVersionChange();
                                break;
                            case "Schedule":
                                // Schedules are restored with SaveSchedule here, while schedule
                                // jobs use SaveScheduleOnly.
                                ScheduleSettings scSchedule = CreateSchedule(TaskType.Insert, String.Empty);
                                JobHelpers.XmlNodeToSettingsCollection(xnChild, scSchedule.Settings);
                                Logger.LogEssential("Restoring schedule");
                                RestoreLogger("Restoring schedule");
                                m_ifCommsDAO.SaveSchedule(scSchedule);
                                break;
                            case "BackupSchedule":
                                BackupSchedule bsBackupSchedule = new BackupSchedule();
                                JobHelpers.XMLNodeToBackupSchedule(xnChild, ref bsBackupSchedule);
                                Logger.LogEssential($"Restoring backup schedule: {bsBackupSchedule.IDBackupSchedule}");
                                RestoreLogger($"Restoring backup schedule: {bsBackupSchedule.IDBackupSchedule}");
                                m_ifBackupInfoDAO.SetBackupSchedule(bsBackupSchedule);
                                break;
                            case "Licence":
                                // The licence object saves itself through SaveAccountLicence
                                // instead of going through a DAO.
                                GTLicence licence = new GTLicence();
                                JobHelpers.XMLNodeToLicence(xnChild, ref licence);
                                Logger.LogEssential("Restoring licence: " + licence.LicenceName);
                                RestoreLogger("Restoring licence: " + licence.LicenceName);
                                licence.SaveAccountLicence();
                                break;

                            case "SharedFolder":
                                // ProcessGetClientConfig writes shared folders after users. In
                                // files made by BackupData, the users named here have therefore
                                // already been restored when these entries are read.
                                MailDeliverySharedFolder sharedFolder = null;
                                try
                                {
                                    sharedFolder = JobHelpers.XMLNodeToSharedFolder(xnChild);
                                    if (sharedFolder != null)
                                    {
                                        // SharedFolderName holds <user>.<folder>, split at the
                                        // first dot, so user1.Projects gives user user1 and folder
                                        // Projects. A name without a dot makes Substring throw,
                                        // and the catch below logs it and moves on.
                                        var separatorIndex = sharedFolder.SharedFolderName.IndexOf('.');
                                        var username = sharedFolder.SharedFolderName.Substring(0, separatorIndex);
                                        var folderName = sharedFolder.SharedFolderName.Substring(separatorIndex + 1);
                                        var user = m_ifUserDataDAO.GetUser(username);
                                        if (user != null)
                                        {
                                            // The folder is matched case-insensitively by
                                            // substring, taking the first match, so Projects also
                                            // matches Old Projects. The matched folder's IDFolder
                                            // replaces the one from the XML. The shared folder is
                                            // skipped when the user or the folder is not found.
                                            var folder = _mailDeliveryFolderDAO.GetUserFolders(user.IDUserData)
                                                ?.Find(f => f.FolderName.IndexOf(folderName, StringComparison.OrdinalIgnoreCase) > -1);
                                            if (folder != null)
                                            {
                                                sharedFolder.IDFolder = folder.IDFolder;
                                                Logger.LogEssential($"Restoring shared folder: {sharedFolder.IDSharedFolder}");
                                                RestoreLogger($"Restoring shared folder: {sharedFolder.IDSharedFolder}");
                                                _mailDeliveryFolderDAO.CreateSharedFolder(sharedFolder);
                                            }
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    Logger.LogException("ClientJobProcessor::RestoreData::SharedFolder", e);
                                }

                                break;
                            case "ClientAlert":
                                // Alerts are saved with the NoExport call, the same one the alert
                                // job handler uses.
                                ClientAlert clAlert = new ClientAlert();
                                try
                                {
                                    JobHelpers.XMLNodeToClientAlert(xnChild, ref clAlert);
                                    if (clAlert != null)
                                    {
                                        Logger.LogEssential($"Restoring client alert: {clAlert.IDClientAlert}");
                                        RestoreLogger($"Restoring client alert: {clAlert.IDClientAlert}");
                                        this.m_ifClientAlerts.SaveClientAlertNoExport(clAlert); 
                                    }
                                }
                                catch (Exception e)
                                {
                                    Logger.LogException("ClientJobProcessor::RestoreData::ClientAlert", e);
                                }

                                break;
                            default:
                                // Unknown elements, including the GPSSettings and ModemData that
                                // ProcessGetClientConfig writes, are only traced and skipped.
                                string strError = $"{xnChild.Name} not supported";
                                EncoreUtils.TraceLogger.WriteLine(1, strError);
                                break;
                        }
                    }

                    // Reported as complete even if some SharedFolder or ClientAlert entries
                    // failed, because their cases handle those errors themselves.
                    this.UpdateRestoreStatus(RestoreStatusEnum.RestoringDataComplete);
                }
                catch (Exception e)
                {
                    Logger.LogException("ClientJobProcessor::RestoreData", e);
                    RestoreLogger("There was an error restoring data, see restore log file for details.");
                    this.UpdateRestoreStatus(RestoreStatusEnum.RestoringDataError);
                }
            }
        }

        /// <summary>
        /// Copies the backed-up database over the live webmail database path, creating its folder
        /// first. Overwrite is true, so an existing database is replaced.
        /// </summary>
        private void RestoreWebmail(string strDbFile)
        {
            using (TraceLogger.LogEntryExit(3, "ClientJobProcessor::RestoreWebmail"))
            {
                string strDbPath = HelperUtils.RoundCubeDataBasePath;

                string strParent = Path.GetDirectoryName(strDbPath);

                if (!Directory.Exists(strParent))
                {
                    Directory.CreateDirectory(strParent);
                }

                Logger.LogEssential("Copying Roundcube DB to: " + strDbPath);
                RestoreLogger("Copying Roundcube DB to: " + strDbPath);

                // Copy data to correct folder for automated restore
                File.Copy(strDbFile, strDbPath, true);
            }
        }

        /// <summary>
        /// Extracts the encrypted .dat archive into &lt;base&gt;\MailBoxRepository. Any exception
        /// sets failure. When OpenZip returns false, nothing is extracted and the step still
        /// reports RestoringEmailsComplete.
        /// </summary>
        public void RestoreEmails(string strZipFile, ref bool failure)
        {
            using (TraceLogger.LogEntryExit(3, "ClientJobProcessor::RestoreEmails"))
            {
                try
                {
                    string strRepoDir = string.Format("{0}\\MailBoxRepository",
                        HelperUtils.EncoreBaseDir);

                    using (Zip unzip = new Zip())
                    {
                        unzip.UnlockComponent("CHILKAT_UNLOCK_CODE");

                        // This works. However we should really use:
                        // zip.OpenFromMemory() for reading from remote server for large files
                        if (unzip.OpenZip(strZipFile))
                        {
                            // The encryption mode, key length and password match the ones
                            // BackupEmails writes the archive with.
                            unzip.Encryption = 4; // AES
                            unzip.EncryptKeyLength = 256;

                            unzip.SetPassword("BACKUP_ARCHIVE_PASSWORD");

                            unzip.OnFileUnzipped += this.Zip_OnFileUnzipped;
                            unzip.OnPercentDone += this.Zip_OnPercentDoneRestore;

                            unzip.Extract(strRepoDir);
                            unzip.CloseZip();
                        }
                    }

                    this.UpdateRestoreStatus(RestoreStatusEnum.RestoringEmailsComplete);
                }
                catch (Exception e)
                {
                    Logger.LogException("ClientJobProcessor::RestoreEmails()", e);
                    RestoreLogger("There was an error restoring emails, see restore log file for details.");
                    this.UpdateRestoreStatus(RestoreStatusEnum.RestoringEmailsError);
                    failure = true;
                }
            }
        }

        /// <summary>
        /// Forwards each archive percentage to the restore log, and to the status as
        /// RestoringEmails with that percentage.
        /// </summary>
        private void Zip_OnPercentDoneRestore(object sender, PercentDoneEventArgs args)
        {
            RestoreLogger($"Restoring Emails: {args.PercentDone}%");
            this.UpdateRestoreStatus(RestoreStatusEnum.RestoringEmails, args.PercentDone);
        }

        /// <summary>
        /// Writes each extracted file name to the normal log only, not to the restore sink.
        /// </summary>
        private void Zip_OnFileUnzipped(object sender, FileUnzippedEventArgs args)
        {
            Logger.LogEssential("Restored File: " + args.FileName);
        }
    }
}
