using Chilkat;
using EncoreClientLibrary;
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Types;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.NamedLockNS;
using EncoreUtils;
using Ixmeren.TraceLib;
using LumiSoft.Net.IMAP;
using LumiSoft.Net.IMAP.Server;
using LumiSoft.Net.Mail;
using LumiSoft.Net.MIME;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Data;
using System.Text;
using System.Data.SQLite;
using System.Text.RegularExpressions;
using MimeKit;


namespace EncoreClientLibrary.MailStore
{
    /// <summary>
    /// Holds a single instance: the constructor is private and GetInstance stores the instance in
    /// the static oMailBoxRepository field. The static members (the watcher handlers and the
    /// Archiving loop) reach instance state only through that field, so GetInstance must have run
    /// before Start or any watcher event.
    /// </summary>
    internal class MailBoxRepository
    {
        /// <summary>
        /// Its values are compared as ints with Policy.ArchivePolicy, using the declaration order:
        /// 0 skips the user, 1 copies old messages into MessageArchive and then deletes them, and 2
        /// only deletes them.
        /// </summary>
        private enum ArchivePolicy
        {
            NOARCHIVE,
            ARCHIVE,
            PURGE
        }

        #region -- private constants

        /// <summary>
        /// The file name of each folder's index database. GetEmailUIDListFromDB,
        /// GetEmailSummaryListFromDB, DoSearchOfDB and the report method spell this name out as a
        /// literal, so a change here must be made there too.
        /// </summary>
        private const string cMailStoreFolderDB = "MailMessageStore.db";

        // Folder SEPERATOR_CHAR
        private const char cFolderSeperatorChar = '.';
        /// <summary>
        /// An IMAP name that starts with this character stands for a folder another user shares.
        /// GetUserNameFolderOwner strips exactly one character and matches the rest against the
        /// shared folder names.
        /// </summary>
        private const string cSharedFolderIndicator = "~";

        /// <summary>
        /// The named-user prefix for another user's mailbox. For example, "Assigned
        /// Users.user2.Inbox.Work" is split by ResolveAssignedFolder into the user "user2" and the
        /// folder "Inbox.Work".
        /// </summary>
        private const string namedUserAssignedFolderIndicator = "Assigned Users.";
        /// <summary>
        /// Must equal namedUserAssignedFolderIndicator.Length: "Assigned" (8), a space (1), "Users"
        /// (5) and the dot (1) make 15.
        /// </summary>
        private const int namedUserAssignedFolderIndicatorLength = 15; // The lenth of the string "Assigned Users."

        /// <summary>
        /// The key into the static NamedLock whose object OnMailboxRepositoryScanEvent holds for
        /// the whole scan, so scan events that overlap run one after the other.
        /// </summary>
        private const string cMailBoxRepositoryScan = "MailboxRepositoryScan";

        /// <summary>
        /// Standard IMAP ACL letters. The owner of a folder gets the full set; the generic
        /// "authuser" entry on shared folders gets SHARED_RIGHTS, which allows only lookup and
        /// read.
        /// </summary>
        private const string OWNER_RIGHTS = "lrswipcda";
        private const string SHARED_RIGHTS = "lr";

        /// <summary>
        /// The limit on the ".EML-n" retry suffix that StoreMsg(file) gives a message it fails to
        /// deliver. Once n has reached this value, the next failure renames the file to a ".bad"
        /// extension instead.
        /// </summary>
        private const int MaxDeliveryRetries = 5;

        #endregion -- private constants

        #region -- private attributes

        /// <summary>
        /// These are set once in the constructor. Folder records, subscriptions, shared-folder
        /// definitions and users come from these DAOs, whereas the message index itself is kept in
        /// the per-folder SQLite files.
        /// </summary>
        private IMailSettingsDAO mMailStoreSettingsDAO;
        private IUserDataDAO mUserDataDAO;
        private IMailDeliveryFolderDAO mMailDeliveryFolderDAO;
        private INamedUserDAO _namedUserDAO;

        /// <summary>
        /// Start creates cts and task, and Stop cancels cts and then waits on task.
        /// </summary>
        private CancellationTokenSource cts;
        private Task task;

        // SharedFolders can't have any attributes.
        private static readonly string[] cSharedFolderAttributes = {};

        /// <summary>
        /// A static lock table, indexed by name to get a shared lock object. In this class it is
        /// used only with the cMailBoxRepositoryScan key.
        /// </summary>
        private static NamedLock _namedLock = new NamedLock();

        private static MailBoxRepository oMailBoxRepository = null;

        /// <summary>
        /// The all-caps spelling that IMAP clients may expect, as opposed to UserInboxName
        /// ("Inbox"), which is the name used on disk and in the folder records.
        /// </summary>
        private const string UserINBOX = "INBOX";

        /// <summary>
        /// Loaded in the constructor and reloaded on every OnSettingsUpdated event. While it is
        /// true, folder lists and subscription lists report names like "Inbox" and "Inbox.X" as
        /// "INBOX" and "INBOX.X".
        /// </summary>
        private bool _cachedInboxToINBOX;

        #endregion -- private attributes

        #region -- references

        /// <summary>
        /// Watches the repository for deleted or renamed *.db files. The integrity check and the
        /// archive loop turn EnableRaisingEvents off around their own deletes and rebuilds, so that
        /// work does not trigger the handlers of this class.
        /// </summary>
        private FileSystemWatcher mfw;

        #endregion -- references

        #region -- ctors

        /// <summary>
        /// The constructor is private because there will only ever be one instance of this class.
        /// Use GetInstance() to obtain this instance.
        /// </summary>
        /// <param name="mailDataDAO"></param>
        private MailBoxRepository(IMailSettingsDAO mailStoreSettingsDAO, IMailDeliveryFolderDAO mailDeliveryFolderDAO, IUserDataDAO userDataDAO, INamedUserDAO namedUserDAO)
        {
            // The same helper is called first in each background entry point (Archiving,
            // ScanMailboxRepository and the watcher handlers), here with the class name.
            HelperUtils.OverrideTurkishCultureToEnglish(nameof(MailBoxRepository));
            this.mMailStoreSettingsDAO = mailStoreSettingsDAO;
            this.mMailDeliveryFolderDAO = mailDeliveryFolderDAO;
            this.mUserDataDAO = userDataDAO;
            _namedUserDAO = namedUserDAO;
            // The cache is filled before the settings event is subscribed, so _cachedInboxToINBOX
            // is valid even before any update event arrives.
            UpdateCachedSettings();
            mMailStoreSettingsDAO.OnSettingsUpdated += MMailStoreSettingsDAO_OnSettingsUpdated;
        }
        private void MMailStoreSettingsDAO_OnSettingsUpdated(object sender, EventArgs e)
        {
            UpdateCachedSettings();
        }
        /// <summary>
        /// Copies the INBOX-normalisation setting into _cachedInboxToINBOX, so that folder listings
        /// do not query the settings DAO once for every folder.
        /// </summary>
        private void UpdateCachedSettings()
        {
            Logger.LogDiagnostic("Updating cached settings");
            _cachedInboxToINBOX = mMailStoreSettingsDAO.GetEnableInboxToINBOX();
            Logger.LogDiagnostic($"InboxToINBOX: {_cachedInboxToINBOX}");
        }
        /// <summary>
        /// Returns true only for names that equal "INBOX" or start with "INBOX." when case is
        /// ignored, but do not already start with upper-case "INBOX". For example, "Inbox.Work"
        /// gives true, "INBOX.Work" gives false, and "Inboxes" gives false because it fails the
        /// first test.
        /// </summary>
        private bool NeedToFixFolderName(string folder)
        {
            bool needsFixing = false;
            // folder is INBOX on it's own or INBOX. at start
            if(folder.Equals(UserINBOX, StringComparison.OrdinalIgnoreCase) || folder.StartsWith ($"{UserINBOX}.", StringComparison.OrdinalIgnoreCase))
            {
                // StartsWith without a comparison argument is culture-sensitive but
                // case-sensitive, and this case sensitivity is what tells "Inbox" apart from
                // "INBOX".
                needsFixing = folder.StartsWith(UserINBOX) == false;
            }
            return needsFixing;
        }
        /// <summary>
        /// Keeps everything after the first five characters and puts "INBOX" in front of it, so
        /// "Inbox.Work" becomes "INBOX.Work". Callers check NeedToFixFolderName first, so the name
        /// is known to start with some casing of "inbox".
        /// </summary>
        private string FixFolderName(string folder)
        {
            // INBOX - 5 = NBOX
            return $"{UserINBOX}{folder.Remove(0, 5)}";
        }
        /// <summary>
        /// The reverse of FixFolderName for path building. Any casing of "inbox", or a name
        /// starting with "inbox.", gets "Inbox" as its first part, so "INBOX.Work" and "inbox.Work"
        /// both become "Inbox.Work"; all other names are returned unchanged.
        /// </summary>
        private string FolderOnDisk(string folder)
        {
            // IMAP names the folder "Inbox" "INBOX" (FixFolderName); on disk it keeps the name it was made with
            return folder.Equals(UserINBOX, StringComparison.OrdinalIgnoreCase) || folder.StartsWith($"{UserINBOX}.", StringComparison.OrdinalIgnoreCase) ? $"{UserInboxName}{folder.Remove(0, 5)}" : folder;
        }
        /// <summary>
        /// Acts only on the Initiating state. It takes the scan lock, runs ScanMailboxRepository to
        /// completion and then releases the lock. MailboxRepositoryScanComplete is reported in the
        /// finally block, so the DAO hears of completion even when starting the scan fails.
        /// </summary>
        private void OnMailboxRepositoryScanEvent(object sender, MailboxRepositoryScanEventArgs e)
        {
            Logger.LogEssential($"OnMailboxRepositoryScanEvent() - {e.EventObject}");

            if (e.EventObject == EncoreClientLibrary.Types.MailboxRepositoryScanStatesEnum.Initiating)
            {
                try
                {
                    Logger.LogEssential("OnMailboxRepositoryScanEvent() - Acquiring");
                    // Monitor.Exit must run on the thread that entered. The scan therefore runs on
                    // a pool thread while this thread blocks on Wait(), which keeps the lock owned
                    // by this thread until the finally block.
                    Monitor.Enter(_namedLock[cMailBoxRepositoryScan]);
                    Logger.LogEssential("OnMailboxRepositoryScanEvent() - Acquired");
                    // ScanMailboxRepository catches its own exceptions, so Wait() mostly returns
                    // normally. The catch below handles failures in taking the lock or in starting
                    // the task.
                    Task.Run(() =>
                    {
                        ScanMailboxRepository();
                    }).Wait();
                }
                catch (Exception ex)
                {
                    Logger.LogEssential($"Unable to start MailboxIntegrityThread");
                    Logger.LogException($"MailboxRespository : OnMailboxRepositoryScanEvent()", ex);
                }
                finally
                {
                    Logger.LogEssential("OnMailboxRepositoryScanEvent() - Releasing");
                    Monitor.Exit(_namedLock[cMailBoxRepositoryScan]);
                    Logger.LogEssential("OnMailboxRepositoryScanEvent() - Released");
                    mMailDeliveryFolderDAO.MailboxRepositoryScanComplete();
                }
            }
        }

        /// <summary>
        /// OnDeleted and OnRenamed are static because the watcher is wired to them directly.
        /// OnRenamed takes FileSystemEventArgs, the base class of RenamedEventArgs, so it can be
        /// attached to the Renamed event.
        /// </summary>
        private static void OnDeleted(object source, FileSystemEventArgs e)
        {
            Deleted(e);
        }
        private static void OnRenamed(object source, FileSystemEventArgs e)
        {
            Renamed(e);
        }

        /// <summary>
        /// Only logs the deletion. A missing database is rebuilt later, by a rename event or by the
        /// next repository scan, when MailboxRepositoryIntegrity finds the file absent.
        /// </summary>
        private static void Deleted(FileSystemEventArgs e)
        {
            HelperUtils.OverrideTurkishCultureToEnglish(nameof(Deleted));
            // Specify what is done when a file is changed, created, or deleted.
            Logger.LogEssential($"db file deletion detected");
        }

        /// <summary>
        /// Runs on the watcher's thread. For a rename, e.FullPath is the new name, so the folder
        /// checked is the one the file now lives in. If MailMessageStore.db was renamed away, the
        /// integrity pass finds it missing and creates a fresh database.
        /// </summary>
        private static void Renamed(FileSystemEventArgs e)
        {
            HelperUtils.OverrideTurkishCultureToEnglish(nameof(Renamed));
            // Specify what is done when a file is changed, created, or deleted.
            Logger.LogEssential($"db file rename detected");
            string directory = Path.GetDirectoryName(e.FullPath);
            // Reaches the instance through the static field, because this handler is static.
            oMailBoxRepository.MailboxRepositoryIntegrity(directory);
        }

        #endregion -- references

        #region -- public properties

        /// <summary>
        /// Used as the inbox's directory name, its folder record name and the name of its first
        /// subscription. IMAP may present it as "INBOX" through FixFolderName.
        /// </summary>
        public string UserInboxName
        {
            get
            {
                return "Inbox";
            }
        }

        public static char FolderSeperatorChar
        {
            get
            {
                return cFolderSeperatorChar;
            }
        }

        public static string SharedFolderIndicator
        {
            get
            {
                return cSharedFolderIndicator;
            }
        }

        /// <summary>
        /// Returns the same empty array every time. Shared folders and assigned-user folders are
        /// built with this array, while the user's own folders get null attributes.
        /// </summary>
        public static string[] SharedFolderAttributes
        {
            get
            {
                return cSharedFolderAttributes;
            }
        }
        #endregion -- public properties

        #region -- public methods

        #region -- control methods

        /// <summary>
        /// The first call makes sure the base folder exists and builds the instance. Later calls
        /// return that instance and ignore their arguments. If construction fails, the error is
        /// logged and rethrown and the field stays null, so the next call tries again.
        /// </summary>
        public static MailBoxRepository GetInstance(IMailSettingsDAO mailStoreSettingsDAO, IMailDeliveryFolderDAO mailDeliveryFolderDAO, IUserDataDAO userDataDAO, INamedUserDAO namedUserDAO)
        {
            if (oMailBoxRepository == null)
            {
                try
                {
                    var baseDir = mailStoreSettingsDAO.GetMailBoxRepositoryBaseFolder();
                    if (!Directory.Exists(baseDir))
                    {
                        Directory.CreateDirectory(baseDir);
                    }
                    // Creates the one instance of MailBoxRepository, passing required dependencies
                    oMailBoxRepository = new MailBoxRepository(mailStoreSettingsDAO, mailDeliveryFolderDAO, userDataDAO, namedUserDAO);
                }
                catch (Exception ex)
                {
                    Logger.LogException("MailBoxRepository::GetInstance", ex);
                    throw ex;
                }
            }
            return oMailBoxRepository;
        }

        /// <summary>
        /// Disposes the watcher, signals cancellation and then waits for the archive loop. The loop
        /// ends by throwing TaskCanceledException, which Wait() raises wrapped in an
        /// AggregateException, so it lands in the general catch. Both catches only log, so Stop
        /// does not throw.
        /// </summary>
        public void Stop()
        {
            try
            {
                // Runs first so that no rename event can start an integrity check during shutdown.
                mfw.Dispose();
                // Cancel the working process
                cts.Cancel();
                // Wait for the working process to finish
                task.Wait();
            }
            catch (TaskCanceledException canex)
            {
                Logger.LogEssential($"Task cancelled");
            }
            catch (Exception ex)
            {
                Logger.LogEssential($"Task cancelled");
            }
        }

        /// <summary>
        /// Does the work in order: it recreates directories and databases for folder records that
        /// lack them, starts watching *.db files, hooks the scan event before asking the DAO to
        /// start a scan, and finally launches the archive loop with the new token.
        /// </summary>
        public void Start()
        {
            Logger.LogEssential("MailboxRepository.Start - Enter");

            cts = new CancellationTokenSource();
            var ct = cts.Token;

            // GetEncoreBaseDir is the root under which GetUserFolders(string, ref DataTable) finds
            // Data\EncoreClientMail\SystemData.db. These checks run before the watcher exists, so
            // the databases they create raise no events.
            CheckForMissingUserFolders(mMailStoreSettingsDAO.GetEncoreBaseDir());
            CheckForMissingNamedUserFolders(mMailStoreSettingsDAO.GetEncoreBaseDir());

            // IncludeSubdirectories together with the "*.db" filter covers every folder's
            // MailMessageStore.db. Only Deleted and Renamed are wired, so ordinary writes to a
            // database trigger nothing.
            mfw = new FileSystemWatcher()
            {
                // Directory to watch.
                Path = mMailStoreSettingsDAO.GetMailBoxRepositoryBaseFolder(),
                // Watch for all files. (Optionally, use wildcards.)
                Filter = "*.db",
                // Enable watcher.
                EnableRaisingEvents = true,
                IncludeSubdirectories = true,
            };

            mfw.Deleted += OnDeleted;
            mfw.Renamed += OnRenamed;

            // Subscribing before StartMailboxRepositoryScan means an Initiating event raised
            // during that call is still handled.
            mMailDeliveryFolderDAO.OnMailboxRepositoryScanEvent += OnMailboxRepositoryScanEvent;
            mMailDeliveryFolderDAO.StartMailboxRepositoryScan();

            // The lambda awaits a method that runs entirely synchronously, so a pool thread stays
            // inside Archiving until cancellation.
            task = Task.Run(async () => await Archiving(mMailStoreSettingsDAO, mUserDataDAO, ct), ct);

            Logger.LogEssential("MailboxRepository.Start - Exit");
        }

        /// <summary>
        /// The archive and purge loop. Each pass first waits an hour (or until cancelled) and then
        /// picks a policy for each ordinary user. It selects messages in that user's folders whose
        /// Header_Date is older than ArchiveAfter or PurgeAfter months. ARCHIVE copies each one
        /// into MessageArchive\&lt;year&gt;\&lt;folder&gt; and then deletes it; PURGE only deletes
        /// it. It never returns a value: on cancellation it throws TaskCanceledException, which
        /// turns the awaiting task into a cancelled one.
        /// </summary>
        private static Task<bool> Archiving(IMailSettingsDAO mMailStoreSettingsDAO, IUserDataDAO mUserDataDAO, CancellationToken ct)
        {
            HelperUtils.OverrideTurkishCultureToEnglish(nameof(Archiving));

            var ts = new TimeSpan(1, 0, 0);  // 1 hour wait.
            var mailStoreBasefolder = mMailStoreSettingsDAO.GetMailBoxRepositoryBaseFolder();

            // The licence is read once per run of the loop, so a change to UserPolicies takes
            // effect only after Start runs again.
            var m_licence = mMailStoreSettingsDAO.GetLicence();

            while (!ct.IsCancellationRequested)
            {
                // The wait comes before the work, so the first pass happens an hour after Start.
                // Cancelling sets the handle, so the wait returns at once; the pass then starts,
                // but every user callback returns at once, and the scan-restart check below still
                // runs before the loop ends.
                ct.WaitHandle.WaitOne(ts);

                Logger.LogEssential("Archiving ..... ");

                // Only ordinary users are processed here; named users have no archive policy in
                // this loop.
                var userDataList = mUserDataDAO.GetUserList();

                userDataList.ForEach(ud =>
                {

                    // A return inside ForEach ends only this user's callback. Once cancellation is
                    // set, every remaining user returns here immediately.
                    if (ct.IsCancellationRequested)
                        return;

                    Logger.LogEssential("Archive : UserName : " + ud.UserName);

                    var userMailStoreBaseFolder = oMailBoxRepository.GetUserMailStoreBaseFolder(ud.UserName);

                    Policy policy;

                    // When per-user policies are licensed, each user's own IDPolicy is used;
                    // otherwise everyone shares the policy with ID 0. If Find matches nothing,
                    // policy is null and the user is skipped.
                    if (m_licence.UserPolicies == true)
                    {
                        policy = mUserDataDAO.PolicyList.Find(x => x.IDPolicy == ud.IDPolicy);
                    }
                    else
                    {
                        policy = mUserDataDAO.PolicyList.Find(x => x.IDPolicy == 0);
                    }

                    if (policy != null)
                    {
                        if (policy.ArchivePolicy != (int)ArchivePolicy.NOARCHIVE)
                        {
                            try
                            {
                                var userFolders = new List<ImapFolder>();

                                // The list holds the user's own folders (possibly renamed to
                                // "INBOX...") and also "~" shared folders owned by other users,
                                // together with their disk subfolders.
                                oMailBoxRepository.GetUserFolders(ud.UserName, ref userFolders);

                                userFolders.ForEach(imapFolder =>
                                {
                                    if (ct.IsCancellationRequested)
                                        return;

                                    Logger.LogEssential("Archive : imapFolder : " + imapFolder.FolderName);
                                    DataTable emailListTable = new DataTable();

                                    // Skips MessageArchive, its subfolders and any folder whose
                                    // name contains that text, so messages already archived are
                                    // not archived again.
                                    if ((!imapFolder.FolderName.Contains("MessageArchive")))
                                    {
                                        // The cutoff is now minus the policy's months. For
                                        // example, with ArchiveAfter = 6 the query returns rows
                                        // whose Header_Date, as yyyyMMdd, is before the date six
                                        // months ago.
                                        if (policy.ArchivePolicy == (int)ArchivePolicy.ARCHIVE)
                                            emailListTable = oMailBoxRepository.GetEmailListByHeaderDate(ud.UserName, imapFolder.FolderName, DateTime.Now.AddMonths(-policy.ArchiveAfter));
                                        else
                                            emailListTable = oMailBoxRepository.GetEmailListByHeaderDate(ud.UserName, imapFolder.FolderName, DateTime.Now.AddMonths(-policy.PurgeAfter));

                                        oMailBoxRepository.GetEmailInfo(ud.UserName, imapFolder.FolderName);
                                        // GetEmailListByHeaderDate returns null if its query
                                        // failed. Reading Rows then throws into the per-user catch
                                        // below, which ends this user's pass.
                                        foreach (DataRow row in emailListTable.Rows)
                                        {
                                            // This return leaves the current folder's callback;
                                            // the check at the top of the next folder callback
                                            // then returns too.
                                            if (ct.IsCancellationRequested)
                                                return;

                                            Logger.LogEssential("Archive : mailmessagestore.db Row : " + row["ID"]);
                                            // Turns the IMAP name into a relative path, for
                                            // example "Inbox.Work" into "Inbox\Work".
                                            var folderName = imapFolder.FolderName.Replace('.', '\\');

                                            var folderPath = Path.Combine(userMailStoreBaseFolder, folderName);

                                            // The year comes from the time of the run, not from
                                            // the message's date. For example, "Inbox\Work" goes
                                            // under "MessageArchive\<current year>\Inbox\Work".
                                            var archiveFolderPath = Path.Combine("MessageArchive", DateTime.Now.Year.ToString(), folderName);

                                            // Builds an IMAP_MessageInfo from the row, with the
                                            // row ID as both its ID string and its UID.
                                            var imapMessageInfoRow = oMailBoxRepository.GetFromDB(row);
                                            EmailSummary emailSummaryOutput;
                                            // Throws if the ID no longer has exactly one row, and
                                            // the per-user catch below then ends this user's pass.
                                            oMailBoxRepository.GetEmailSummaryByID(folderPath, imapMessageInfoRow.UID, out emailSummaryOutput);

                                            if (policy.ArchivePolicy == (int)ArchivePolicy.ARCHIVE)
                                            {
                                                // CreateMailFolder does nothing when the directory
                                                // already exists, so these three calls are cheap
                                                // after the first message. They create the archive
                                                // root, the year level and the folder level, each
                                                // with its own folder record and database.
                                                oMailBoxRepository.CreateMailFolder(ud, userMailStoreBaseFolder, "MessageArchive");
                                                oMailBoxRepository.CreateMailFolder(ud, userMailStoreBaseFolder, Path.Combine("MessageArchive", DateTime.Now.Year.ToString()));
                                                oMailBoxRepository.CreateMailFolder(ud, userMailStoreBaseFolder, archiveFolderPath);

                                                // The target name still holds backslashes.
                                                // GetPhysicalFolderFromImapFolder only swaps dots,
                                                // so it resolves to the same relative directory
                                                // under the user's store.
                                                oMailBoxRepository.CopyMessage(ud.UserName, imapFolder.FolderName, archiveFolderPath, imapMessageInfoRow);
                                            }

                                            // Watcher events are switched off during the delete
                                            // and switched back on straight after.
                                            oMailBoxRepository.mfw.EnableRaisingEvents = false;
                                            oMailBoxRepository.DeleteMessage(ud.UserName, imapFolder.FolderName, imapMessageInfoRow.ID);
                                            oMailBoxRepository.mfw.EnableRaisingEvents = true;
                                        }
                                    }
                                });
                            }
                            catch (Exception ex)
                            {
                                // Any failure ends archiving for this user in this pass only; the
                                // next user is still processed.
                                Logger.LogEssential($"Archive : Error archiving files : " + ud.UserName);
                            }
                        }
                    }

                });
                Logger.LogEssential($"Archive : Hour : {DateTime.Now.Hour}");

                // Queues a new integrity scan after each pass, but only when the previous scan has
                // reached Stopped. Setting Pending first lets the state show that a scan is
                // requested before the DAO starts it.
                if (oMailBoxRepository.mMailDeliveryFolderDAO.GetMailboxRepositoryScanState() == MailboxRepositoryScanStatesEnum.Stopped)
                {
                    oMailBoxRepository.mMailDeliveryFolderDAO.SetMailboxRepositoryScanState(MailboxRepositoryScanStatesEnum.Pending);
                    oMailBoxRepository.mMailDeliveryFolderDAO.StartMailboxRepositoryScan();
                }
            }
            Logger.LogEssential("Arcive : Cancelled : Task");
            // Thrown instead of returning, so the async wrapper in Start ends as a cancelled task.
            throw new TaskCanceledException();
        }

        /// <summary>
        /// Needs the ID, Flags, Size and SqLiteDateTime columns. Flags are split on single spaces,
        /// so "Seen Flagged" gives ["Seen", "Flagged"]. An empty Flags value gives an array holding
        /// one empty string rather than an empty array.
        /// </summary>
        private IMAP_MessageInfo GetFromDB(DataRow dataRow)
        {
            var id = Convert.ToInt64(dataRow["ID"]);
            string[] flags;
            if (dataRow["Flags"].ToString() == string.Empty)
            {
                flags = new string[] { "" };
            }
            else
            {
                flags = dataRow["Flags"].ToString().Split(' ');
            }
            // The ID is passed twice, as the message's string ID and as its UID.
            return new IMAP_MessageInfo(id.ToString(), id, flags, Convert.ToInt32(dataRow["Size"]), MailboxUtils.DateFromDateTimeString(dataRow["SqLiteDateTime"].ToString()));
        }

        /// <summary>
        /// Every database access in this class builds its connection string here. The path goes in
        /// as raw text, so all folder databases open with the same options.
        /// </summary>
        private string GetSqlConnectionString(string dbFileName)
        {
            // Not joined to an ambient transaction (see SQLiteDatabase).
            return @"Data Source=" + dbFileName + @";Enlist=false;";
        }

        /// <summary>
        /// Creates an empty tblEmailInfo in a new database file. Any existing file is deleted
        /// first, so calling this on a folder that still has messages drops their index. The .822
        /// files stay on disk and are later re-indexed as strays by MailboxRepositoryIntegrity.
        /// Errors are logged and rethrown.
        /// </summary>
        private void CreateMailFolderDBFile(string userMailFolderDir)
        {
            var folderDBFile = Path.Combine(userMailFolderDir, cMailStoreFolderDB);
            var connectionString = GetSqlConnectionString(folderDBFile);

            // String.Intern returns one shared object for equal strings, so every method that
            // builds this same path text locks the same object. This works only while callers
            // produce identical text for the path.
            lock (String.Intern(folderDBFile))
            {
                try
                {
                    //==============================================
                    // Create the databse file and the db table. 
                    //==============================================

                    // if .Net cannot use the mail message store file because the Dirfile file is open in another process
                    // then Perseus still will not be able to read the file. However, if Perseus has the file open 
                    // and then subsequently .Net tries to opens the file, .Net will be able to open the file but will not be
                    // able to overwrite the existing file. Therefore, before .Net overwites and existing file, it must
                    // first delete the file. If the file deletion is successful i.e. will return.

                    if (File.Exists(folderDBFile))
                    {
                        File.Delete(folderDBFile);
                    }

                    // Opening a connection to a file that does not exist creates an empty database
                    // there.
                    using (var conn = new SQLiteConnection(connectionString))
                    {
                        conn.Open();

                        using (var dbTransaction = conn.BeginTransaction())
                        {
                            try
                            {
                                //--- Create the Table and Columns.

                                using (var cmd = conn.CreateCommand())
                                {
                                    // SqLiteDateTime : Seconds Since the UNIX Epoch time (see "http://sqlite.org/lang_datefunc.html")
                                    StringBuilder sb = new StringBuilder("CREATE TABLE tblEmailInfo(", 1000);
                                    // AUTOINCREMENT stops SQLite from reusing the ID of a deleted
                                    // row, so the IDs used as message UIDs only ever increase
                                    // within one database file.
                                    sb.Append("ID INTEGER PRIMARY KEY AUTOINCREMENT,");
                                    sb.Append("Size INTEGER NOT NULL,");
                                    // Holds IMAP flag names joined by single spaces. The search
                                    // code matches them with LIKE '%...%', which compares ASCII
                                    // letters without regard to case.
                                    sb.Append("Flags TEXT COLLATE NOCASE NOT NULL,");
                                    // UpdateFolderDB fills this with the MailboxUtils date-time
                                    // string of the moment the message was stored, and GetFromDB
                                    // parses it back.
                                    sb.Append("SqLiteDateTime INTEGER NOT NULL,");
                                    // UpdateFolderDB always writes 0 here.
                                    sb.Append("SqLiteDate INTEGER NOT NULL,");
                                    // NOCASE makes equality and ordering on these text columns
                                    // ignore ASCII case. Header and Structure are written as empty
                                    // strings; the decoded variants hold the searchable text.
                                    sb.Append("Header TEXT COLLATE NOCASE NOT NULL,");
                                    sb.Append("HeaderDecoded TEXT COLLATE NOCASE NOT NULL,");
                                    sb.Append("Structure TEXT COLLATE NOCASE NOT NULL,");
                                    sb.Append("StructureDecoded TEXT COLLATE NOCASE NOT NULL,");
                                    sb.Append("Header_Bcc TEXT COLLATE NOCASE NOT NULL,");
                                    sb.Append("Header_Cc TEXT COLLATE NOCASE NOT NULL,");
                                    sb.Append("Header_From TEXT COLLATE NOCASE NOT NULL,");
                                    // Holds the message's Date header as a yyyyMMdd number, so
                                    // numeric order matches date order. The search and archive
                                    // queries compare it against yyyyMMdd values.
                                    sb.Append("Header_Date INTEGER NOT NULL,");
                                    sb.Append("Header_Subject TEXT COLLATE NOCASE NOT NULL,");
                                    sb.Append("Header_To TEXT COLLATE NOCASE NOT NULL,");
                                    sb.Append("TextParts TEXT COLLATE NOCASE NOT NULL,");
                                    // Only the file name, such as "<guid>.822", relative to the
                                    // folder that holds this database.
                                    sb.Append("EmailFileName TEXT COLLATE NOCASE NOT NULL");
                                    sb.Append(");");

                                    // The correct datetime format for sqlite is as follows: 2012-08-27 01:49:37 OR yyyy-MM-dd HH:mm:ss
                                    // See sqlite documentation at http://sqlite.org/lang_datefunc.html

                                    cmd.CommandText = sb.ToString();

                                    cmd.ExecuteNonQuery();
                                }

                                dbTransaction.Commit();
                            }
                            catch (Exception ex)
                            {
                                dbTransaction.Rollback();
                                Logger.LogException("MailBoxRepository::CreateMailFolderDBFile1", ex);
                                throw ex;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException("MailBoxRepository::CreateMailFolderDBFile2", ex);
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Indexes one stored message file. It parses the file with LumiSoft, collects the
        /// plain-text body parts, then inserts one row while holding the path lock; SQLite assigns
        /// the new ID that becomes the message's UID. Each column value is computed in its own try
        /// with a fallback, so one bad header still leaves a row. A parse failure or a failed
        /// insert is rethrown.
        /// </summary>
        private void UpdateFolderDB(string userMailFolderDir, long size, string savedEmailFileName, DateTime dateTimeOfEmail, string[] flags, string msgFile)
        {
            try
            {
                var folderDBFile = Path.Combine(userMailFolderDir, cMailStoreFolderDB);
                var connectionString = GetSqlConnectionString(folderDBFile);

                // Parsing happens before the lock is taken, so other writers to the same folder do
                // not wait while a large message is parsed.
                Mail_Message oMessage = Mail_Message.ParseFromFile(msgFile);

                StringBuilder sb = new StringBuilder();

                // AllEntities walks every MIME part in the tree, so the text of nested multiparts
                // is collected as well.
                foreach (MIME_Entity entity in oMessage.AllEntities)
                {
                    try
                    {
                        if (entity.Body is MIME_b_SinglepartBase)
                        {
                            // Only parts with no Content-Type or with text/plain are taken, so
                            // HTML parts are left out. The cast to MIME_b_Text fails for other
                            // body types, and that failure is logged inside and skipped.
                            if (entity.ContentType == null || entity.ContentType.TypeWithSubtype.Equals(MIME_MediaTypes.Text.plain, StringComparison.InvariantCultureIgnoreCase))
                            {
                                // A part that has any Content-Disposition header is treated as an
                                // attachment, and its text is not collected.
                                if (entity.ContentDisposition == null) // If its not attachment
                                {
                                    try
                                    {
                                        sb.Append(((MIME_b_Text)entity.Body).Text);
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.LogException("MailBoxRepository::UpdateFolderDB1", ex);
                                    }
                                }
                            }

                            // We need to clean-up and remove the attachments from
                            // StoreDir so that they are not accessable via http GET
                            // but are still part of the raw email source.

                            string encoding = MIME_TransferEncodings.SevenBit;
                            // The part's own transfer encoding is used when it has one; otherwise
                            // seven-bit is assumed.
                            if (!String.IsNullOrEmpty(entity.ContentTransferEncoding))
                            {
                                encoding = entity.ContentTransferEncoding;
                            }

                            // Every single-part body in the parsed copy is replaced by the
                            // contents of this empty stream, after its text was collected. The
                            // file on disk is not touched, but the StructureDecoded value written
                            // below is built from this emptied copy.
                            MemoryStream ms = new MemoryStream();

                            ((MIME_b_SinglepartBase)entity.Body).SetEncodedData(encoding, ms);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException("MailBoxRepository::UpdateFolderDB2", ex);
                    }
                }

                // The lock covers only the database write, so concurrent deliveries to the same
                // folder insert one after the other.
                lock (String.Intern(folderDBFile))
                {
                    using (var conn = new SQLiteConnection(connectionString))
                    {
                        conn.Open();

                        using (var dbTransaction = conn.BeginTransaction())
                        {
                            try
                            {
                                using (var cmd = conn.CreateCommand())
                                {
                                    // Header and Structure are written as empty strings and
                                    // SqLiteDate as 0. Listing and search read the decoded, header
                                    // and text columns instead.
                                    cmd.CommandText =
                                        "INSERT INTO tblEmailInfo(" +
                                        "Size," +
                                        "Flags," +
                                        "SqLiteDateTime," +
                                        "SqLiteDate," +
                                        "Header," +
                                        "HeaderDecoded," +
                                        "Structure," +
                                        "StructureDecoded," +
                                        "Header_Bcc," +
                                        "Header_Cc," +
                                        "Header_From," +
                                        "Header_Date," +
                                        "Header_Subject," +
                                        "Header_To," +
                                        "TextParts," +
                                        "EmailFileName" +
                                        ")" +
                                        "values(" +
                                        "@size," +
                                        "@flags," +
                                        "@internalDateTime," +
                                        "0," +
                                        "''," +
                                        "@HeaderDecoded," +
                                        "''," +
                                        "@StructureDecoded," +
                                        "@Header_Bcc," +
                                        "@Header_Cc," +
                                        "@Header_From," +
                                        "@Header_Date," +
                                        "@Header_Subject," +
                                        "@Header_To," +
                                        "@TextParts," +
                                        "@emailFileName" +
                                        ");";

                                    cmd.Parameters.Add(new SQLiteParameter("@size", size));

                                    var sFlags = "";
                                    var firstFlag = false;

                                    // Joins the flags with single spaces, the format GetFromDB
                                    // splits and UpdateEmailFlags writes. For example, ["Seen",
                                    // "Flagged"] becomes "Seen Flagged" and an empty array becomes
                                    // "".
                                    foreach (var messageFlag in flags)
                                    {
                                        if (firstFlag == true)
                                        {
                                            sFlags += " ";
                                        }
                                        sFlags += messageFlag;

                                        firstFlag = true;
                                    }

                                    try
                                    {
                                        cmd.Parameters.Add(new SQLiteParameter("@flags", (sFlags == null ? String.Empty : sFlags.ToString())));
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.LogException("MailBoxRepository::UpdateFolderDB14", ex);
                                        cmd.Parameters.Add(new SQLiteParameter("@flags", String.Empty));
                                    }
                                    try
                                    {
                                        // Callers pass the time of storing, so the stored internal
                                        // date is when the message entered this folder.
                                        cmd.Parameters.Add(new SQLiteParameter("@internalDateTime", MailboxUtils.DateTimeToDateTimeString(dateTimeOfEmail)));
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.LogException("MailBoxRepository::UpdateFolderDB15", ex);
                                        cmd.Parameters.Add(new SQLiteParameter("@internalDateTime", String.Empty));
                                    }
                                    try
                                    {
                                        // Decoded header text. DoSearchOfDB runs its HEADER-key
                                        // regex over this column.
                                        cmd.Parameters.Add(new SQLiteParameter("@HeaderDecoded", (oMessage.Header == null ? String.Empty : oMessage.Header.ToString(null, null, true))));
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.LogException("MailBoxRepository::UpdateFolderDB18", ex);
                                        cmd.Parameters.Add(new SQLiteParameter("@HeaderDecoded", String.Empty));
                                    }
                                    try
                                    {
                                        // Built from the message copy whose bodies were emptied
                                        // above, so the TEXT search on this column mostly finds
                                        // header and structure text.
                                        cmd.Parameters.Add(new SQLiteParameter("@StructureDecoded", (oMessage == null ? String.Empty : oMessage.ToString(null, null, true))));
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.LogException("MailBoxRepository::UpdateFolderDB20", ex);
                                        cmd.Parameters.Add(new SQLiteParameter("@StructureDecoded", String.Empty));
                                    }

                                    try
                                    {
                                        cmd.Parameters.Add(new SQLiteParameter("@Header_Bcc", (oMessage.Bcc == null ? String.Empty : oMessage.Bcc.ToString())));
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.LogException("MailBoxRepository::UpdateFolderDB3", ex);
                                        cmd.Parameters.Add(new SQLiteParameter("@Header_Bcc", String.Empty));
                                    }
                                    try
                                    {
                                        cmd.Parameters.Add(new SQLiteParameter("@Header_Cc", (oMessage.Cc == null ? String.Empty : oMessage.Cc.ToString())));
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.LogException("MailBoxRepository::UpdateFolderDB4", ex);
                                        cmd.Parameters.Add(new SQLiteParameter("@Header_Cc", String.Empty));
                                    }
                                    try
                                    {
                                        cmd.Parameters.Add(new SQLiteParameter("@Header_From", (oMessage.From == null ? String.Empty : oMessage.From.ToString())));
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.LogException("MailBoxRepository::UpdateFolderDB5", ex);
                                        cmd.Parameters.Add(new SQLiteParameter("@Header_From", String.Empty));
                                    }
                                    try
                                    {
                                        // A message whose Date header is missing or unparsed (read
                                        // as DateTime.MinValue) is dated today, so it counts as
                                        // new for searches and for the archive cutoff.
                                        cmd.Parameters.Add(new SQLiteParameter("@Header_Date", ((oMessage.Date == DateTime.MinValue) ? DateTime.Now : oMessage.Date).ToString("yyyyMMdd")));
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.LogException("MailBoxRepository::UpdateFolderDB6", ex);
                                        cmd.Parameters.Add(new SQLiteParameter("@Header_Date", MailboxUtils.DateTimeToDateString(DateTime.Now)));
                                    }
                                    try
                                    {
                                        {
                                            cmd.Parameters.Add(new SQLiteParameter("@Header_Subject", (oMessage.Subject == null ? String.Empty : oMessage.Subject.ToString())));
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.LogException("MailBoxRepository::UpdateFolderDB10", ex);
                                        cmd.Parameters.Add(new SQLiteParameter("@Header_Subject", String.Empty));
                                    }
                                    try
                                    {
                                        cmd.Parameters.Add(new SQLiteParameter("@Header_To", (oMessage.To == null ? String.Empty : oMessage.To.ToString())));
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.LogException("MailBoxRepository::UpdateFolderDB7", ex);
                                        cmd.Parameters.Add(new SQLiteParameter("@Header_To", String.Empty));
                                    }
                                    try
                                    {
                                        // The plain-text bodies collected above, joined with no
                                        // separator. The BODY and TEXT searches match against this
                                        // column.
                                        cmd.Parameters.Add(new SQLiteParameter("@TextParts", (sb == null ? String.Empty : sb.ToString())));
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.LogException("MailBoxRepository::UpdateFolderDB11", ex);
                                        cmd.Parameters.Add(new SQLiteParameter("@TextParts", String.Empty));
                                    }
                                    try
                                    {
                                        cmd.Parameters.Add(new SQLiteParameter("@emailFileName", (savedEmailFileName == null ? String.Empty : savedEmailFileName.ToString())));
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.LogException("MailBoxRepository::UpdateFolderDB13", ex);
                                        cmd.Parameters.Add(new SQLiteParameter("@emailFileName", String.Empty));
                                    }

                                    // Exactly one row is inserted, and it is committed together
                                    // with nothing else.
                                    cmd.ExecuteNonQuery();
                                }

                                dbTransaction.Commit();
                            }
                            catch (Exception ex)
                            {
                                dbTransaction.Rollback();
                                Logger.LogException("MailBoxRepository::UpdateFolderDB8", ex);
                                throw ex;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("MailBoxRepository::UpdateFolderDB9", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Lists every ID in ascending order; an ID's position plus one is its IMAP sequence
        /// number. Like all reads here it takes no path lock, and Fill opens and closes the
        /// connection itself.
        /// </summary>
        private void GetEmailUIDListFromDB(string userMailFolderDir, out System.Collections.Generic.List<long> emailUIDList)
        {
            emailUIDList = new List<long>();

            try
            {
                var folderDBFile = userMailFolderDir + @"\MailMessageStore.db";
                var connectionString = GetSqlConnectionString(folderDBFile);

                using (var conn = new SQLiteConnection(connectionString))
                {
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = @"SELECT ID FROM tblEmailInfo ORDER BY ID ASC;";

                        var dataTable = new System.Data.DataTable();
                        using (var adp = new SQLiteDataAdapter(cmd))
                        {
                            adp.Fill(dataTable);
                        }

                        foreach (DataRow row in dataTable.Rows)
                        {
                            var id = Convert.ToInt64(row["ID"]);

                            emailUIDList.Add(id);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("MailBoxRepository::GetEmailUIDListFromDB", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Appends to the caller's list without clearing it. Every column of each row goes into an
        /// EmailSummary.
        /// </summary>
        private void GetEmailSummaryListFromDB(string userMailFolderDir, ref List<EmailSummary> emailSummaryList)
        {
            try
            {
                var folderDBFile = userMailFolderDir + @"\MailMessageStore.db";
                var connectionString = GetSqlConnectionString(folderDBFile);

                using (var conn = new SQLiteConnection(connectionString))
                {
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = @"SELECT * FROM tblEmailInfo ORDER BY ID ASC;";

                        var dataTable = new System.Data.DataTable();
                        using (var adp = new SQLiteDataAdapter(cmd))
                        {
                            adp.Fill(dataTable);
                        }

                        foreach (DataRow row in dataTable.Rows)
                        {
                            var emailSummary = new EmailSummary(row);

                            emailSummaryList.Add(emailSummary);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("MailBoxRepository::GetEmailSummaryListFromDB", ex);
                throw ex;
            }
        }


        /// <summary>
        /// Reads only the four columns GetFromDB needs, which keeps folder listings cheap, ordered
        /// by the stored internal-date string.
        /// </summary>
        private System.Collections.Generic.List<IMAP_MessageInfo> GetEmailSummaryListFromDBFast(string userMailFolderDir)
        {
            List<IMAP_MessageInfo> emailSummaryList = new List<IMAP_MessageInfo>();

            try
            {
                var folderDBFile = Path.Combine(userMailFolderDir, cMailStoreFolderDB);
                var connectionString = GetSqlConnectionString(folderDBFile);

                using (var conn = new SQLiteConnection(connectionString))
                {
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = @"SELECT ID,Flags,Size,SqLiteDateTime FROM tblEmailInfo ORDER BY SqLiteDateTime ASC;";

                        var dataTable = new System.Data.DataTable();
                        using (var adp = new SQLiteDataAdapter(cmd))
                        {
                            adp.Fill(dataTable);
                        }

                        foreach (DataRow row in dataTable.Rows)
                        {
                            emailSummaryList.Add(GetFromDB(row));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("MailBoxRepository::GetEmailSummaryListFromDBFast:: Folder Requested: " + userMailFolderDir, ex);
                throw ex;
            }

            return emailSummaryList;
        }

        /// <summary>
        /// Runs an IMAP SEARCH against one folder's database. Sequence numbers are mapped to IDs,
        /// the criteria tree is turned into a WHERE clause, and every matching ID is reported
        /// through e.AddMessage. For example, IDs [3, 7, 12] give the map {1:3, 2:7, 3:12}, so
        /// sequence number 2 stands for ID 7.
        /// </summary>
        private void DoSearchOfDB(string userMailFolderDir, IMAP_e_Search e)
        {
            System.Collections.Generic.List<long> emailMasterUIDList = null;
            GetEmailUIDListFromDB(userMailFolderDir, out emailMasterUIDList);

            System.Collections.Generic.Dictionary<long, long> mail_seqNo_to_UID = new Dictionary<long, long>();
            for (int i = 0; i < emailMasterUIDList.Count; i++)
            {
                mail_seqNo_to_UID.Add(i + 1, emailMasterUIDList[i]);
            }

            try
            {
                var folderDBFile = userMailFolderDir + @"\MailMessageStore.db";
                var connectionString = GetSqlConnectionString(folderDBFile);

                using (var conn = new SQLiteConnection(connectionString))
                {
                    using (var cmd = conn.CreateCommand())
                    {
                        // Decode the header only if it is required.

                        bool headerDecodingIsRequired = false;

                        // SearchCriteriaToSql turns a HEADER key into an always-true term, so the
                        // real header test happens only here. That test is done only when a HEADER
                        // key sits directly in the top-level group.
                        if (e.Criteria is IMAP_Search_Key_Group)
                        {
                            if (((IMAP_Search_Key_Group)e.Criteria).Keys.OfType<IMAP_Search_Key_Header>().Any()) // This is very important, if removed, display of emails slows down 
                            {
                                headerDecodingIsRequired = true;
                            }
                        }

                        // The clause is appended straight after WHERE with no space, so this
                        // relies on the top-level key being a group, whose SQL text starts with
                        // "(".
                        cmd.CommandText = @"SELECT ID" + (headerDecodingIsRequired ? ", HeaderDecoded" : String.Empty) + @" FROM tblEmailInfo WHERE" + SearchCriteriaToSql(e.Criteria, mail_seqNo_to_UID) + @";";

                        var dataTable = new System.Data.DataTable();
                        using (var adp = new SQLiteDataAdapter(cmd))
                        {
                            adp.Fill(dataTable);
                        }

                        //---- Loop through each message
                        foreach (DataRow row in dataTable.Rows)
                        {
                            bool allCriteriaMatch = true;

                            if (headerDecodingIsRequired)
                            {
                                var msgHeader = (string)row["HeaderDecoded"];

                                // Only the first HEADER key in the group is tested against the
                                // row.
                                IMAP_Search_Key_Header header = ((IMAP_Search_Key_Group)e.Criteria).Keys.OfType<IMAP_Search_Key_Header>().FirstOrDefault();

                                if (String.IsNullOrEmpty(header.Value))
                                {
                                    // With no value, a row matches when its decoded header
                                    // contains the field name, optional whitespace and a colon.
                                    // The regex is unanchored and compares case-sensitively.
                                    allCriteriaMatch = Regex.IsMatch(msgHeader, (@"(\n)*" + Regex.Escape(header.FieldName) + @"\s*:{1}.*"));
                                }
                                else
                                {
                                    // With a value, the field name and colon must be followed, on
                                    // that line or on folded continuation lines, by the escaped
                                    // value. For example, FieldName "Subject" with Value "report"
                                    // matches "Subject: Monthly report".
                                    var testStr = (@"(\n)*" + Regex.Escape(header.FieldName) + @"\s*:{1}.*(\r\n\s|\n\s)*.*" + Regex.Escape(header.Value) + @".*");
                                    allCriteriaMatch = Regex.IsMatch(msgHeader, testStr);
                                }
                            }

                            //---- Add message to search result if all search criterias matched

                            if (allCriteriaMatch)
                            {
                                e.AddMessage(Convert.ToInt64(row["ID"]));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("MailBoxRepository::DoSearchOfDB", ex);
                throw ex;
            }
        }

        /// <summary>
        /// The user's mailbox root is the base folder joined with the user name as given, so the
        /// name's case and characters become part of the path.
        /// </summary>
        private string GetUserMailStoreBaseFolder(string userName)
        {
            return Path.Combine(mMailStoreSettingsDAO.GetMailBoxRepositoryBaseFolder(), userName);
        }


        /// <summary>
        /// Adds only the folder record and its subscription; no directory or database is created.
        /// Backslashes become dots, so "Inbox\Work" is stored as "Inbox.Work". If a record with
        /// that name already exists, ignoring case, nothing changes.
        /// </summary>
        public void CreateMailFolderDBOnly(UserData userData , string folderName)
        {
            var tmp_imapFolderName = folderName.Replace('\\', '.');

            MailDeliveryFolder myUserFolder = GetMailDeliveryFolder(userData.UserName, tmp_imapFolderName);

            if (myUserFolder == null)
            {
                Logger.LogEssential("Creating " + userData.UserName + ": " + tmp_imapFolderName);
                // currently does not exist
                myUserFolder = new MailDeliveryFolder(userData.IDUserData, tmp_imapFolderName);
                mMailDeliveryFolderDAO.CreateUserFolder(myUserFolder);
                SubscribeImapFolder(userData.UserName, tmp_imapFolderName);
            }
            else
            {
                Logger.LogEssential("Ignoring create as folder exists " + userData.UserName + ": " + tmp_imapFolderName);
            }
        }

        /// <summary>
        /// Named-user records are written with IDUserData 0 and the named user's ID. The
        /// system-database queries in GetUserFolders and GetNamedUserFolders tell the two kinds
        /// apart by that zero.
        /// </summary>
        public void CreateMailFolderDBOnly(ClientNamedUser namedUser, string folderName)
        {
            var tmp_imapFolderName = folderName.Replace('\\', '.');

            MailDeliveryFolder myUserFolder = GetMailDeliveryFolder(namedUser, tmp_imapFolderName);

            if (myUserFolder == null)
            {
                Logger.LogEssential("Creating " + namedUser.Username + ": " + tmp_imapFolderName);
                // currently does not exist
                myUserFolder = new MailDeliveryFolder(0, tmp_imapFolderName, namedUser.IDNamedUser);
                mMailDeliveryFolderDAO.CreateUserFolder(myUserFolder);
                SubscribeNamedUserImapFolder(namedUser.UniqueID, tmp_imapFolderName);
            }
            else
            {
                Logger.LogEssential("Ignoring create as folder exists " + namedUser.Username + ": " + tmp_imapFolderName);
            }

        }

        /// <summary>
        /// Acts only when the directory is missing. It then creates the directory, a folder record
        /// (with backslashes turned into dots, so "MessageArchive\2" is stored as
        /// "MessageArchive.2") and an empty database. If the directory already exists, the record
        /// and database are left as they are.
        /// </summary>
        private void CreateMailFolder(UserData userData, string userMailStoreBaseFolder, string folderName)
        {
            var full_path = userMailStoreBaseFolder + @"\" + folderName;

            // Create MailStore folder if it doesnt exist

            if (!Directory.Exists(full_path))
            {
                Directory.CreateDirectory(full_path);

                MailDeliveryFolder newUserFolder = new MailDeliveryFolder(userData.IDUserData, folderName.Replace('\\', '.'));

                mMailDeliveryFolderDAO.CreateUserFolder(newUserFolder);

                // Create MailStore Email Database file

                CreateMailFolderDBFile(full_path);
            }
        }
        /// <summary>
        /// The named-user counterpart: the same steps, with the record owned through IDNamedUser
        /// and IDUserData set to 0.
        /// </summary>
        private void CreateMailFolder(ClientNamedUser namedUser, string userMailStoreBaseFolder, string folderName)
        {
            var full_path = Path.Combine(userMailStoreBaseFolder, folderName);

            // Create MailStore folder if it doesnt exist

            if (!Directory.Exists(full_path))
            {
                Directory.CreateDirectory(full_path);

                MailDeliveryFolder newUserFolder = new MailDeliveryFolder(0, folderName.Replace('\\', '.'), namedUser.IDNamedUser);

                mMailDeliveryFolderDAO.CreateUserFolder(newUserFolder);

                // Create MailStore Email Database file

                CreateMailFolderDBFile(full_path);
            }
        }

        /// <summary>
        /// Deletes files at every depth but leaves the directories themselves; callers delete those
        /// afterwards.
        /// </summary>
        private void EmptyFolder(DirectoryInfo directoryInfo)
        {
            foreach (FileInfo file in directoryInfo.GetFiles()) file.Delete();
            foreach (DirectoryInfo subDirectory in directoryInfo.GetDirectories()) EmptyFolder(subDirectory);
        }

        /// <summary>
        /// Looks up the stored file name for one ID. Any result other than exactly one row,
        /// including zero rows, throws an exception that is logged and rethrown.
        /// </summary>
        private string GetEmailFilename(string userMailFolderDir, long msgID)
        {
            string emailFilename = String.Empty;

            try
            {
                var folderDBFile = Path.Combine(userMailFolderDir, cMailStoreFolderDB);
                var connectionString = GetSqlConnectionString(folderDBFile);

                using (var conn = new SQLiteConnection(connectionString))
                {
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = @"SELECT EmailFilename FROM tblEmailInfo WHERE ID=@ID;";
                        cmd.Parameters.Add(new SQLiteParameter("@ID", msgID));

                        var dataTable = new System.Data.DataTable();
                        using (var adp = new SQLiteDataAdapter(cmd))
                        {
                            adp.Fill(dataTable);
                        }

                        if (dataTable.Rows.Count == 1)
                        {
                            emailFilename = dataTable.Rows[0]["EmailFileName"].ToString();
                        }
                        else
                        {
                            throw new Exception("MailBoxRepository::GetEmailSummaryByID(). Invalid ID in Folder Mail Store. Number of clashing IDs=" + dataTable.Rows.Count.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("MailBoxRepository::GetEmailSummaryByID", ex);
                throw ex;
            }

            return emailFilename;
        }

        /// <summary>
        /// Loads the full row for one ID into an EmailSummary. As in GetEmailFilename, a missing or
        /// repeated ID throws, so callers that delete or copy a message fail before touching any
        /// file.
        /// </summary>
        private void GetEmailSummaryByID(string userMailFolderDir, long msgID, out EmailSummary emailSummary)
        {
            emailSummary = null;

            try
            {
                var folderDBFile = Path.Combine(userMailFolderDir, cMailStoreFolderDB);
                var connectionString = GetSqlConnectionString(folderDBFile);

                using (var conn = new SQLiteConnection(connectionString))
                {
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = @"SELECT * FROM tblEmailInfo WHERE ID=@ID;";
                        cmd.Parameters.Add(new SQLiteParameter("@ID", msgID));

                        var dataTable = new System.Data.DataTable();
                        using (var adp = new SQLiteDataAdapter(cmd))
                        {
                            adp.Fill(dataTable);
                        }

                        if (dataTable.Rows.Count == 1)
                        {
                            emailSummary = new EmailSummary(dataTable.Rows[0]);
                        }
                        else
                        {
                            throw new Exception("MailBoxRepository::GetEmailSummaryByID(). Invalid ID in Folder Mail Store. Number of clashing IDs=" + dataTable.Rows.Count.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("MailBoxRepository::GetEmailSummaryByID", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Replaces the whole Flags value with the list joined by spaces; an empty list clears
        /// every flag. If the ID has no row, nothing is changed and no error is raised.
        /// </summary>
        private void UpdateEmailFlags(string userMailFolderDir, long emailID, List<string> flags)
        {
            try
            {
                var folderDBFile = Path.Combine(userMailFolderDir, cMailStoreFolderDB);
                var connectionString = GetSqlConnectionString(folderDBFile);

                lock (String.Intern(folderDBFile))
                {
                    using (var conn = new SQLiteConnection(connectionString))
                    {
                        conn.Open();

                        using (var dbTransaction = conn.BeginTransaction())
                        {
                            try
                            {
                                using (var cmd = conn.CreateCommand())
                                {
                                    cmd.CommandText = @"UPDATE tblEmailInfo set flags=@flags WHERE ID=@ID;";
                                    cmd.Parameters.Add(new SQLiteParameter("@flags", string.Join(" ", flags)));
                                    cmd.Parameters.Add(new SQLiteParameter("@ID", emailID));
                                    cmd.ExecuteNonQuery();
                                }
                                dbTransaction.Commit();
                            }
                            catch (Exception ex)
                            {
                                dbTransaction.Rollback();
                                Logger.LogException("MailBoxRepository::UpdateEmailFlags1", ex);
                                throw ex;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("MailBoxRepository::UpdateEmailFlags2", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Removes the row by ID inside a transaction, under the same path lock as the other
        /// writers.
        /// </summary>
        private void DeleteEmailSummaryFromDB(string userMailFolderDir, EmailSummary emailSummary)
        {
            try
            {
                var folderDBFile = Path.Combine(userMailFolderDir, cMailStoreFolderDB);
                var connectionString = GetSqlConnectionString(folderDBFile);

                lock (String.Intern(folderDBFile))
                {
                    using (var conn = new SQLiteConnection(connectionString))
                    {
                        conn.Open();

                        using (var dbTransaction = conn.BeginTransaction())
                        {
                            try
                            {
                                using (var cmd = conn.CreateCommand())
                                {
                                    cmd.CommandText = @"DELETE FROM tblEmailInfo WHERE ID=@ID;";
                                    cmd.Parameters.Add(new SQLiteParameter("@ID", emailSummary.ID));
                                    cmd.ExecuteNonQuery();
                                }
                                dbTransaction.Commit();
                            }
                            catch (Exception ex)
                            {
                                dbTransaction.Rollback();
                                Logger.LogException("MailBoxRepository::DeleteEmailSummaryFromDB1", ex);
                                throw ex;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("MailBoxRepository::DeleteEmailSummaryFromDB2", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Walks the disk, not the folder records, depth-first, adding one entry per directory with
        /// a dotted name built from its parent. For example, the parent "~Team" with the
        /// subdirectory Plans\Q1 adds "~Team.Plans" and then "~Team.Plans.Q1".
        /// </summary>
        private void GetAllSubFolders(string parentImapFolderName, DirectoryInfo directoryInfo, ref System.Collections.Generic.List<ImapFolder> folderList)
        {
            foreach (DirectoryInfo diSourceSubDir in directoryInfo.GetDirectories())
            {
                string tmp_folderName = diSourceSubDir.Name;

                if (parentImapFolderName != String.Empty)
                {
                    tmp_folderName = (parentImapFolderName + "." + tmp_folderName).Replace('\\', '.');
                }

                ImapFolder folder = null;

                // Only names that start with "~" get the shared attribute array, so the subfolders
                // found under an assigned-user folder get null attributes.
                if (tmp_folderName.StartsWith(SharedFolderIndicator))
                {
                    folder = new ImapFolder(tmp_folderName, SharedFolderAttributes);
                }
                else
                {
                    folder = new ImapFolder(tmp_folderName, null);
                }

                folderList.Add(folder);

                GetAllSubFolders(tmp_folderName, diSourceSubDir, ref folderList);
            }
        }

        /// <summary>
        /// Returns the header lines, the blank separator and a limited number of body lines as
        /// ASCII bytes. ReadLine strips line endings, so every line is re-terminated with CRLF. The
        /// counting of body lines starts at the first empty line.
        /// </summary>
        public byte[] GetTopLines(Stream strm, int nrLines)
        {
            TextReader reader = new StreamReader(strm);

            int nrCurrLines = 0;
            int currLine = -1;
            // Becomes true at the first empty line, that is, once the header section has ended;
            // only lines after that point are counted.
            bool headersSection = false;
            StringBuilder sb = new StringBuilder();
            while (true)
            {
                string line = reader.ReadLine();
                if (line == null)
                {
                    break;
                }
                if (!headersSection && line.Length == 0)
                {
                    headersSection = true;
                }
                if (headersSection)
                {
                    // currLine starts at -1 and the blank separator itself moves it to 0, so the
                    // limit is checked against body lines only.
                    if (currLine > nrLines)
                    {
                        break;
                    }
                    currLine++;
                }
                // Encoding.ASCII turns any character outside ASCII in the collected text into '?'.
                sb.Append(line + "\r\n");
                nrCurrLines++;

            }
            // Closes the caller's stream here; the caller's own using block disposing it again
            // does no harm.
            strm.Close();

            //------
            return Encoding.ASCII.GetBytes(sb.ToString());
        }

        /// <summary>
        /// Finds the user's folder record whose name matches, ignoring case, or returns null. The
        /// user name must resolve, because IDUserData is read from the result without a null check.
        /// </summary>
        private MailDeliveryFolder GetMailDeliveryFolder(string userName, string folderName)
        {
            // A fixed system account name is swapped for another account name before lookup; the
            // same swap appears in several public methods below.
            if (userName.EqualsIgnoreCase("SYS-NOD32")) userName = "nod32";// once and for all this filthy hack!
            UserData user = mUserDataDAO.DetermineUser(userName);
            var userFolder = mMailDeliveryFolderDAO.GetUserFolders(user.IDUserData).Where(c=>c.FolderName.Equals(folderName,StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
            return userFolder;
        }

        private MailDeliveryFolder GetMailDeliveryFolder(ClientNamedUser namedUser, string folderName)
        {
            var userFolder = mMailDeliveryFolderDAO.GetNamedUserFolders(namedUser.IDNamedUser).Where(c => c.FolderName.Equals(folderName, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
            return userFolder;
        }

        /// <summary>
        /// Reports whether any shared-folder definition points at this folder record. The folder
        /// record must exist, since its IDFolder is read directly.
        /// </summary>
        private bool FolderIsShared(string userName, string folderName)
        {
            bool isShared = false;

            if (userName.EqualsIgnoreCase("SYS-NOD32")) userName = "nod32";// once and for all this filthy hack!
            UserData user = mUserDataDAO.DetermineUser(userName);

            var userFolder = GetMailDeliveryFolder(user.UserName, folderName);

            if (mMailDeliveryFolderDAO.GetSharedFolders().Where(c => c.IDFolder == userFolder.IDFolder).FirstOrDefault() != null)
            {
                isShared = true;
            }

            return isShared;
        }

        private bool NamedUserFolderIsShared(string uniqueID, string folderName)
        {
            bool isShared = false;

            var namedUser = _namedUserDAO.GetNamedUserByUniqueID(uniqueID);

            var userFolder = GetMailDeliveryFolder(namedUser, folderName);

            if (mMailDeliveryFolderDAO.GetSharedFolders().Where(c => c.IDFolder == userFolder.IDFolder).FirstOrDefault() != null)
            {
                isShared = true;
            }

            return isShared;
        }

        /// <summary>
        /// Resolves a "~" IMAP name to its owner and the owner's real folder name. For example, a
        /// share named "Team" that points to the owner folder "Projects.Team" turns "~Team.Plans"
        /// into "Projects.Team.Plans". The first share whose name matches exactly, or is followed
        /// by a dot, decides; if its user or folder record is missing, the method returns false
        /// without trying other shares.
        /// </summary>
        private bool GetUserNameFolderOwner(string sharedFolderName, out string userName, out string userFolderName)
        {
            userName = String.Empty;
            userFolderName = String.Empty;

            bool userNameIsFound = false;

            MailDeliverySharedFolderList sharedFolders = mMailDeliveryFolderDAO.GetSharedFolders();

            // Drops the leading "~" (one character) before matching against the share names.
            sharedFolderName = sharedFolderName.Remove(0, 1);

            foreach (MailDeliverySharedFolder sharedFolder in sharedFolders)
            {
                if (sharedFolderName.Equals(sharedFolder.SharedFolderName) || sharedFolderName.StartsWith(sharedFolder.SharedFolderName + cFolderSeperatorChar))
                {
                    UserData user = mUserDataDAO.GetUserByID(sharedFolder.IDUserData);

                    MailDeliveryFolder folder = mMailDeliveryFolderDAO.GetUserFolderByID(sharedFolder.IDFolder);

                    if (user == null || folder == null) 
                    {
                        break;
                    }

                    userName = user.UserName;
                    userFolderName = folder.FolderName + sharedFolderName.Substring(sharedFolder.SharedFolderName.Length);
                    userNameIsFound = true;
                    break;
                }
            }

            return userNameIsFound;
        }

        /// <summary>
        /// Checks that the named user is assigned the mailbox, matching the user name exactly, then
        /// finds that mailbox's folder by name ignoring case. It returns the owner and the folder
        /// name as stored, so the stored casing is what reaches path building.
        /// </summary>
        private bool GetAssignedFolderOwner(ClientNamedUser namedUser, string assignedUser, string assignedFolderName, out string userName, out string userFolderName)
        {
            userName = String.Empty;
            userFolderName = String.Empty;

            bool userNameIsFound = false;

            if (_namedUserDAO.GetNamedUserAssignments(namedUser.UniqueID).Any((assignment) =>
            {
                return (assignment.MailboxUsername.Equals(assignedUser));
            }))
            {
                var assignedUserData = mUserDataDAO.GetUser(assignedUser);
                if (assignedUserData != null)
                {
                    // Check folder names of the assigned user to see if they match
                    foreach (MailDeliveryFolder folder in mMailDeliveryFolderDAO.GetUserFolders(assignedUserData.IDUserData))
                    {
                        if (folder.FolderName.Equals(assignedFolderName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            UserData user = mUserDataDAO.GetUserByID(folder.IDUserData);
                            MailDeliveryFolder deliveryFolder = mMailDeliveryFolderDAO.GetUserFolderByID(folder.IDFolder);

                            if (user == null || deliveryFolder == null)
                            {
                                break;
                            }

                            userName = user.UserName;
                            userFolderName = deliveryFolder.FolderName;
                            userNameIsFound = true;
                            break;
                        }
                    }
                }
            }
                

            return userNameIsFound;
        }

        private bool GetPhysicalFolderFromImapFolder(UserData userData, string imapFolderName, out string physicalFolderName)
        {
            physicalFolderName = string.Empty;

            var success = true;
            var imapUserName = userData.UserName;

            // Check if folder is a shared folder in which case we need to change the userName
            if (imapFolderName.StartsWith(cSharedFolderIndicator))
            {
                // On success both the user name and the folder name are replaced with the owner's,
                // so the path below is built in the owner's mailbox.
                if (!GetUserNameFolderOwner(imapFolderName, out imapUserName, out imapFolderName))
                {
                    success = false;
                }
			}

			// Dots become directory separators, so nested IMAP folders are nested directories.
			if (success) physicalFolderName = Path.Combine(GetUserMailStoreBaseFolder(imapUserName), FolderOnDisk(imapFolderName).Replace('.', '\\'));

            return success;
        }

        /// <summary>
        /// The named-user form checks the "Assigned Users." prefix first, then "~" shared folders,
        /// and otherwise resolves inside the named user's own mailbox.
        /// </summary>
        private bool GetPhysicalFolderFromImapFolder(ClientNamedUser namedUser, string imapFolderName, out string physicalFolderName)
        {
            physicalFolderName = string.Empty;

            var success = true;
            var imapUserName = namedUser.Username;

            // Check if folder is an assigned folder in which case we need to change the userName
            if (imapFolderName.StartsWith(namedUserAssignedFolderIndicator))
            {
                // For example, "Assigned Users.user2.Inbox.Work" yields the assigned user "user2"
                // and the folder "Inbox.Work".
                ResolveAssignedFolder(imapFolderName, out string assignedUser, out imapFolderName);

                // imapFolderName is passed by value and also as an out argument; the input value
                // is copied before the call overwrites the variable with the owner's stored folder
                // name.
                if (!GetAssignedFolderOwner(namedUser, assignedUser, imapFolderName, out imapUserName, out imapFolderName))
                {
                    success = false;
                }
            }
            else if (imapFolderName.StartsWith(cSharedFolderIndicator))
            {
                if (!GetUserNameFolderOwner(imapFolderName, out imapUserName, out imapFolderName))
                {
                    success = false;
                }
            }
            
            if (success) physicalFolderName = Path.Combine(GetUserMailStoreBaseFolder(imapUserName), FolderOnDisk(imapFolderName).Replace('.', '\\'));

            return success;
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a '...' SQL literal, so "it's" becomes
        /// "it''s". The characters % and _ are left as they are, so they still act as LIKE
        /// wildcards.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Recursively builds a SQL boolean expression: a group becomes AND terms in parentheses,
        /// OR and NOT recurse, flag keys use LIKE on the Flags text, and date keys compare yyyyMMdd
        /// numbers with Header_Date. Any key type not listed yields the always-true term "'' = ''",
        /// so unsupported criteria never hide messages.
        /// </summary>
        private string SearchCriteriaToSql(IMAP_Search_Key key, Dictionary<long,long> seqNo_to_UID)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
                    
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if (key is IMAP_Search_Key_Group)
            {
                sb.Append("(");
                IMAP_Search_Key_Group group = (IMAP_Search_Key_Group)key;
                for (int i = 0; i < group.Keys.Count; i++)
                {
                    if (i > 0)
                    {
                        sb.Append(" AND ");
                    }
                    sb.Append(SearchCriteriaToSql(group.Keys[i], seqNo_to_UID));
                }
                sb.Append(")");
            }
            else if (key is IMAP_Search_Key_All)
            {
                // ALL lists every ID of the folder explicitly. An empty folder gives "ID IN ()",
                // which SQLite accepts and treats as false.
                sb.Append(@"ID IN (");

                var firstItem = false;

                foreach (var kv in seqNo_to_UID)
                {
                    if (firstItem == true) sb.Append(@",");

                    sb.Append(kv.Value);

                    firstItem = true;
                }
  
                sb.Append(@")");
            }
            else if (key is IMAP_Search_Key_Answered)
            {
                // A substring match, so a keyword that merely contains "Answered" also matches.
                sb.Append("Flags like '%Answered%'");
            }
            else if (key is IMAP_Search_Key_Before)
            {
                // BEFORE, ON, SINCE and their SENT variants all compare against Header_Date, the
                // message's Date header, not the stored internal date. For example, BEFORE with a
                // date d gives "Header_Date < " followed by d as yyyyMMdd.
                sb.Append("Header_Date < " + ((IMAP_Search_Key_Before)key).Date.ToString("yyyyMMdd"));
            }
            else if (key is IMAP_Search_Key_Bcc)
            {
                sb.Append("Header_Bcc like '%" + EscapeSqlValue(((IMAP_Search_Key_Bcc)key).Value) + "%'");
            }
            else if (key is IMAP_Search_Key_Body)
            {
                sb.Append("TextParts like '%" + EscapeSqlValue(((IMAP_Search_Key_Body)key).Value) + "%'");
            }
            else if (key is IMAP_Search_Key_Cc)
            {
                sb.Append("Header_Cc like '%" + EscapeSqlValue(((IMAP_Search_Key_Cc)key).Value) + "%'");
            }
            else if (key is IMAP_Search_Key_Deleted)
            {
                sb.Append("Flags like '%Deleted%'");
            }
            else if (key is IMAP_Search_Key_Draft)
            {
                sb.Append("Flags like '%Draft%'");
            }
            else if (key is IMAP_Search_Key_Flagged)
            {
                sb.Append("Flags like '%Flagged%'");
            }
            else if (key is IMAP_Search_Key_From)
            {
                sb.Append("Header_From like '%" + EscapeSqlValue(((IMAP_Search_Key_From)key).Value) + "%'");
            }
            else if (key is IMAP_Search_Key_Keyword)
            {
                sb.Append("Flags like '%" + EscapeSqlValue(((IMAP_Search_Key_Keyword)key).Value) + "%'");
            }
            else if (key is IMAP_Search_Key_Larger)
            {
                // Size holds the byte length of the stored .822 file.
                sb.Append("Size > " + ((IMAP_Search_Key_Larger)key).Value);
            }
            else if (key is IMAP_Search_Key_New)
            {
                // NEW means Recent and not Seen.
                sb.Append("(Flags like '%Recent%' and Flags not like '%Seen%')");
            }
            else if (key is IMAP_Search_Key_Not)
            {
                // Sets, groups and OR terms come back wrapped in parentheses, so NOT applies to
                // the whole sub-expression.
                sb.Append("not " + SearchCriteriaToSql(((IMAP_Search_Key_Not)key).SearchKey, seqNo_to_UID));
            }
            else if (key is IMAP_Search_Key_Old)
            {
                sb.Append("Flags not like '%Recent%'");
            }
            else if (key is IMAP_Search_Key_On)
            {
                sb.Append("Header_Date = " + ((IMAP_Search_Key_On)key).Date.ToString("yyyyMMdd"));
            }
            else if (key is IMAP_Search_Key_Or)
            {
                sb.Append("(" + SearchCriteriaToSql(((IMAP_Search_Key_Or)key).SearchKey1, seqNo_to_UID) + " or " + SearchCriteriaToSql(((IMAP_Search_Key_Or)key).SearchKey2, seqNo_to_UID) + ")");
            }
            else if (key is IMAP_Search_Key_Recent)
            {
                sb.Append("Flags like '%Recent%'");
            }
            else if (key is IMAP_Search_Key_Seen)
            {
                sb.Append("Flags like '%Seen%'");
            }
            else if (key is IMAP_Search_Key_SentBefore)
            {
                sb.Append("Header_Date < " + ((IMAP_Search_Key_SentBefore)key).Date.ToString("yyyyMMdd"));
            }
            else if (key is IMAP_Search_Key_SentOn)
            {
                sb.Append("Header_Date = " + ((IMAP_Search_Key_SentOn)key).Date.ToString("yyyyMMdd"));
            }
            else if (key is IMAP_Search_Key_SentSince)
            {
                sb.Append("Header_Date >= " + ((IMAP_Search_Key_SentSince)key).Date.ToString("yyyyMMdd"));
            }
            else if (key is IMAP_Search_Key_Since)
            {
                sb.Append("Header_Date >= " + ((IMAP_Search_Key_Since)key).Date.ToString("yyyyMMdd"));
            }
            else if (key is IMAP_Search_Key_Smaller)
            {
                sb.Append("Size < " + ((IMAP_Search_Key_Smaller)key).Value);
            }
            else if (key is IMAP_Search_Key_Subject)
            {
                sb.Append("Header_Subject like '%" + EscapeSqlValue(((IMAP_Search_Key_Subject)key).Value) + "%'");
            }
            else if (key is IMAP_Search_Key_Text)
            {
                // TEXT matches either the decoded structure, which holds the headers with bodies
                // emptied, or the collected plain-text parts.
                sb.Append("(StructureDecoded like '%" + EscapeSqlValue(((IMAP_Search_Key_Text)key).Value) + "%' OR TextParts like '%" + EscapeSqlValue(((IMAP_Search_Key_Text)key).Value) + "%')");
            }
            else if (key is IMAP_Search_Key_To)
            {
                sb.Append("Header_To like '%" + EscapeSqlValue(((IMAP_Search_Key_To)key).Value) + "%'");
            }

            // According to Ipswitch documentation: 
            // 6.4.4 SEARCH Command: The data included in the search results is messages that match ALL the given search keys in the SEARCH command.
            // Therefore AND must be used for sequence set formatted data.

            else if (key is IMAP_Search_Key_SeqSet)
            {
                // "* 2,4:7,9,12:41" replaced with " AND (ID = 2 OR (ID >= 12 AND ID <= 41))"

                sb.Append("(");

                IMAP_t_SeqSet ss = ((IMAP_Search_Key_SeqSet)key).Value;

                // Each range becomes one term and the terms are joined with OR inside the outer
                // parentheses, so the set matches a message that falls in any of its ranges.
                for (int i = 0; i < ss.Items.Length; i++)
                {
                    var r = ss.Items[i];

                    if (i > 0)
                    {
                        sb.Append(" OR ");
                    }

                    // Different Mail clients (Mozilla Thunderbird) send a sqId that will exceed the defined range of emails in the folder.
                    // If we insert a high value into the sql statement, the query execution slows to a crawl.
                    // Therefore, as a work-around, we reset it to a much higher id that will surely never be reached by an email
                    // and check against this value in the query.

                    long leftSqId = 0;
                    long rightSqId = 0;

                    // Sequence numbers are turned into IDs through the map; a number that is not
                    // in the map becomes int.MaxValue. For example, with {1:3, 2:7, 3:12}, the
                    // range 2:9 gives "ID >= 7 AND ID <= 2147483647", so every message from ID 7
                    // on matches.
                    if (seqNo_to_UID.TryGetValue(r.Start, out leftSqId) == false)
                    {
                        leftSqId = int.MaxValue;
                    }
                    if (seqNo_to_UID.TryGetValue(r.End, out rightSqId) == false)
                    {
                        rightSqId = int.MaxValue;
                    }
                    // A range whose two ends map to the same ID becomes an equality test, as does
                    // one where both ends are out of range; that one matches only a row whose ID
                    // is int.MaxValue.
                    if (leftSqId == rightSqId)
                    {
                        sb.Append("ID = " + leftSqId);
                    }
                    else
                    {
                        sb.Append("ID >= " + leftSqId + " AND ID <= " + rightSqId);
                    }
                }

                sb.Append(")");
            }
            else if (key is IMAP_Search_Key_Uid)
            {
                //" * UID 234..84555" replaced with " AND ID >= 234 AND ID <= 84555"

                sb.Append("(");

                // UID ranges are already IDs, so they are used directly; 234:240 gives "ID >= 234
                // AND ID <= 240".
                IMAP_t_SeqSet ss = ((IMAP_Search_Key_Uid)key).Value;

                for (int i = 0; i < ss.Items.Length; i++)
                {
                    Range_long r = ss.Items[i];

                    if (i > 0)
                    {
                        sb.Append(" OR ");
                    }

                    if (r.Start == r.End)
                    {
                        sb.Append("ID = " + r.Start + "");
                    }
                    else
                    {
                        sb.Append("ID >= " + r.Start + " AND ID <= " + r.End + "");
                    }
                }

                sb.Append(")");
            }
            else if (key is IMAP_Search_Key_Unanswered)
            {
                sb.Append("Flags not like '%Answered%'");
            }
            else if (key is IMAP_Search_Key_Undeleted)
            {
                sb.Append("Flags not like '%Deleted%'");
            }
            else if (key is IMAP_Search_Key_Undraft)
            {
                sb.Append("Flags not like '%Draft%'");
            }
            else if (key is IMAP_Search_Key_Unflagged)
            {
                sb.Append("Flags not like '%Flagged%'");
            }
            else if (key is IMAP_Search_Key_Unkeyword)
            {
                sb.Append("Flags not like '%" + EscapeSqlValue(((IMAP_Search_Key_Unkeyword)key).Value) + "%'");
            }
            else if (key is IMAP_Search_Key_Unseen)
            {
                sb.Append("Flags not like '%Seen%'");
            }
            else
            {
                // We have to assume as true if there is a client criteria which we don't support
                // otherwise we could hide emails that the user would want to see.

                sb.Append(@"'' = ''");
            }

            return sb.ToString();
        }

        #endregion -- control methods

        #region -- mail box methods

        /// <summary>
        /// Only when the user's mailbox root is missing: it creates the root and the Inbox
        /// (directory, record and database) and subscribes the Inbox. A temporary account that has
        /// not yet expired also gets its notification message. If the root already exists, nothing
        /// is checked or repaired.
        /// </summary>
        public void AddMailBox(
        UserData userData
            )
        {
            try
            {

                string userMailStoreBaseFolder = GetUserMailStoreBaseFolder(userData.UserName);

                if (!Directory.Exists(userMailStoreBaseFolder))
                {
                    Directory.CreateDirectory(userMailStoreBaseFolder);

                    // Create Inbox 

                    CreateMailFolder(userData, userMailStoreBaseFolder, UserInboxName);
                    mMailDeliveryFolderDAO.AddImapFolderSubscription(userData.IDUserData, UserInboxName, 0);

                    if (userData.Temporary == true && userData.ExpiryDate > DateTime.Now)
                    {

                        // This runs after the Inbox exists, which StoreMsg(string, Email)
                        // requires.
                        CreateTemporaryAccountNotification(userData);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("MailBoxRepository::AddMailBox", ex);
                throw ex;
            }
        }

        /// <summary>
        /// The named-user counterpart. After creating the named user's own Inbox it makes sure
        /// every assigned user has the standard folders.
        /// </summary>
        public void AddMailBox(
        ClientNamedUser namedUser
        )
        {
            try
            {

                string userMailStoreBaseFolder = GetUserMailStoreBaseFolder(namedUser.Username);

                if (!Directory.Exists(userMailStoreBaseFolder))
                {
                    Directory.CreateDirectory(userMailStoreBaseFolder);

                    // Create Inbox 
                                        
                    CreateMailFolder(namedUser, userMailStoreBaseFolder, UserInboxName);
                    mMailDeliveryFolderDAO.AddImapFolderSubscription(0, UserInboxName, namedUser.IDNamedUser);

                    // Add the inboxes of the assigned users if they exist

                    SyncNamedUserAssignmentFolders(namedUser);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("MailBoxRepository::AddMailBox", ex);
                throw ex;
            }
        }

        public void UpdateNamedUserMailBox(
        ClientNamedUser namedUser
        )
        {
            SyncNamedUserAssignmentFolders(namedUser);
        }

        /// <summary>
        /// Gives each assigned user any of the five standard folders missing from their folder
        /// records (matched ignoring case). CreateMailFolder adds nothing when the directory
        /// already exists, and no subscriptions are added here.
        /// </summary>
        private void SyncNamedUserAssignmentFolders(ClientNamedUser namedUser)
        {
            List<string> foldersToSync = new List<string> { "Inbox", "Drafts", "Sent Items", "Trash", "Junk" };
            List<ClientNamedUserAssignment> assignments = _namedUserDAO.GetNamedUserAssignments(namedUser.UniqueID);
            var userDataList = mUserDataDAO.GetNamedUserAssignedUserData(assignments);
            // Add the inboxes of the assigned users if they exist

            foreach (UserData assignedUser in userDataList)
            {
                var userMailStoreBaseFolder = GetUserMailStoreBaseFolder(assignedUser.UserName);
                var folders = mMailDeliveryFolderDAO.GetUserFolders(assignedUser.IDUserData);

                foreach (string folder in foldersToSync)
                {
                    Logger.LogDetailed("Checking assignedUser: " + assignedUser.UserName + " for folder: " + folder);

                    if (!folders.Any((mailFolder) =>
                    {
                        return (mailFolder.FolderName.Equals(folder, StringComparison.OrdinalIgnoreCase));
                    }))
                    {
                        CreateMailFolder(assignedUser, userMailStoreBaseFolder, folder);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a Chilkat Email to the user's display name and primary address, with subject and
        /// body taken from the settings templates after placeholder replacement, and stores it in
        /// the user's Inbox.
        /// </summary>
        private void CreateTemporaryAccountNotification(UserData userData)
        {
            Email email = new Email();

            email.AddTo(userData.DisplayName, userData.PrimaryEmail);
            email.Subject = ReplaceVariables(userData, mMailStoreSettingsDAO.GetTemporaryAccountsTemplateSubject());
            email.Body = ReplaceVariables(userData, mMailStoreSettingsDAO.GetTemporaryAccountsTemplateBody());
            StoreMsg(userData.UserName, email);
        }

        /// <summary>
        /// Replaces {DisplayName}, {VesselName} (the account name from the settings DAO) and
        /// {EmailAddress}, then hands the expiry-date tokens to ReplaceDates.
        /// </summary>
        private string ReplaceVariables(UserData userData, string template)
        {
            template = template.Replace("{DisplayName}", userData.DisplayName);

            template = template.Replace("{VesselName}", mMailStoreSettingsDAO.GetAccountDetails().AccountName);

            template = template.Replace("{EmailAddress}", userData.PrimaryEmail);

            template = ReplaceDates(userData, template);

            return template;
        }

        /// <summary>
        /// Replaces "{ExpiryDate}" and "{ExpiryDate:xx}" tokens with the user's expiry date in that
        /// culture's long date pattern. For example, "{ExpiryDate:fr}" uses the "fr" culture, while
        /// the plain token uses "en". Each loop iteration replaces every copy of the token it found
        /// and repeats until no "{ExpiryDate" remains.
        /// </summary>
        private string ReplaceDates(UserData userData, string template)
        {
            bool finished = false;
            while (!finished)
            {
                if (template.Contains("{ExpiryDate"))
                {
                    int ind = template.IndexOf("{ExpiryDate");
                    string culture = "en";
                    string token = "{ExpiryDate";

                    // The culture form is accepted only when a colon follows the tag and a closing
                    // brace comes exactly three characters later, that is, a two-letter code.
                    if (template[ind + "{ExpiryDate".Length] == ':' && template[ind + "{ExpiryDate".Length + 3] == '}')
                    {
                        culture = template.Substring(ind + "{ExpiryDate".Length + 1, 2);
                        token = token + ":" + culture + "}";
                    }
                    else if (template[ind + "{ExpiryDate".Length] == '}')
                        token = token + "}";

                    var ci = System.Globalization.CultureInfo.CurrentCulture;

                    try
                    {
                        // An unknown code throws here, and the date then falls back to the current
                        // thread culture.
                        ci = new System.Globalization.CultureInfo(culture);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException("ReplaceDates", ex);
                    }

                    template = template.Replace(token, userData.ExpiryDate.ToString(ci.DateTimeFormat.LongDatePattern, ci));
                }
                else
                {
                    finished = true;
                }
            }
            return template;
        }

        /// <summary>
        /// Deletes every file and then the whole directory tree, and only then removes all of the
        /// user's folder records. If the disk work throws, the records are kept.
        /// </summary>
        public void DeleteMailBox(
        UserData userData
        )
        {
            string userMailStoreBaseFolder = GetUserMailStoreBaseFolder(userData.UserName);

            if (Directory.Exists(userMailStoreBaseFolder))
            {
                var directoryInfo = new DirectoryInfo(userMailStoreBaseFolder);
                EmptyFolder(directoryInfo);
                Directory.Delete(userMailStoreBaseFolder, true);
                mMailDeliveryFolderDAO.DeleteAllFolders(userData.IDUserData);
            }
        }

        public void DeleteMailBox(
        ClientNamedUser namedUser
        )
        {
            string userMailStoreBaseFolder = GetUserMailStoreBaseFolder(namedUser.Username);

            if (Directory.Exists(userMailStoreBaseFolder))
            {
                var directoryInfo = new DirectoryInfo(userMailStoreBaseFolder);
                EmptyFolder(directoryInfo);
                Directory.Delete(userMailStoreBaseFolder, true);
                mMailDeliveryFolderDAO.DeleteAllNamedUserFolders(namedUser.IDNamedUser);
            }
        }

        // User

        public bool IsMailBoxPresent(string userName)
        {
            // The user must resolve (checked with Check.Require). The answer depends only on
            // whether the mailbox root directory exists.
            UserData userData = mUserDataDAO.DetermineUser(userName);

            Check.Require(userData != null,
                "MailRepository::IsMailBoxPresent(). UserName[" + userName + "] Has No Associated UserData");

            return (Directory.Exists(GetUserMailStoreBaseFolder(userData.UserName)));
        }

        public bool IsMailBoxPresent(ClientNamedUser namedUser)
        {
            return (Directory.Exists(GetUserMailStoreBaseFolder(namedUser.Username)));
        }

        /// <summary>
        /// Returns the names of the directories directly under the base folder. Each name is cut
        /// out by removing the base path plus one backslash, so the base folder setting must not
        /// end in a separator.
        /// </summary>
        public List<string> GetMailBoxNames()
        {
            var dirInfo = Directory.GetDirectories(mMailStoreSettingsDAO.GetMailBoxRepositoryBaseFolder());

            var mailboxNameList = new System.Collections.Generic.List<string>();

            var mailboxRepositoryParentFolder = mMailStoreSettingsDAO.GetMailBoxRepositoryBaseFolder() + @"\";

            foreach (string folder in dirInfo)
            {
                string userName = folder.Remove(0, mailboxRepositoryParentFolder.Length);

                mailboxNameList.Add(userName);
            }

            return mailboxNameList;
        }

        #endregion -- mail box methods

        #region -- email methods

        /// <summary>
        /// Writes the stream to a new "&lt;guid&gt;.822" file in the resolved folder and indexes it
        /// with the given flags. The stored internal date is the time of storing. The input stream
        /// is disposed here, so callers must not use it afterwards.
        /// </summary>
        public void StoreImapMessage(string userName, string folderName, Stream msgStream, DateTime date, string[] flags)
        {
            var physicalFolderName = String.Empty;

            UserData userData = mUserDataDAO.DetermineUser(userName);

            GetPhysicalFolderFromImapFolder(userData, folderName, out physicalFolderName);

            // folderName		= "Inbox"
            // physicalFolderName	= "C:\Program Files\Ixmeren\Encore\Data\MailStore\<user>\Inbox"

            var guidStr = Guid.NewGuid().ToString() + ".822";

            var fileName = physicalFolderName + "\\" + guidStr;

            //==========================================
            // Save Email to .822 file 
            //==========================================

            using (msgStream)
            using (var destinationStream = new FileStream(fileName, FileMode.Create))
            {
                // The file is completely written and closed before UpdateFolderDB parses it.
                msgStream.CopyTo(destinationStream);
            }

            // The length of the file just written becomes the Size column.
            var fi = HelperUtils.FileInfoWithRetry(fileName);
            UpdateFolderDB(physicalFolderName, fi.Length, guidStr, DateTime.Now, flags, fileName);
        }


        /// <summary>
        /// Stores a message for a named user in one of two mailboxes. If any From address belongs
        /// to the named user, it goes to the named user's folder. Otherwise it goes to the same
        /// folder of the first assigned user whose addresses cover every From address, or back to
        /// the named user when none does. An unknown uniqueID stores nothing and raises no error.
        /// </summary>
        public void StoreNamedUserImapMessage(string uniqueID, string folderName, Stream messageStream, DateTime date, string[] flags)
        {
            var physicalFolderName = String.Empty;

            var namedUser = _namedUserDAO.GetNamedUserByUniqueID(uniqueID);

            if (namedUser != null)
            {
                // We need to determine whether the message should be stored:
                // 1. In the named user folder
                // 2. In the folder of one of the assigned users from the From header

                MimeMessage message = MimeMessage.Load(messageStream);

                // The address comparisons ignore case.
                if (_namedUserDAO.GetNamedUserEmails(uniqueID).Intersect(message.From.Mailboxes.Select(m => m.Address), StringComparer.OrdinalIgnoreCase).Any())
                {
                    GetPhysicalFolderFromImapFolder(namedUser, folderName, out physicalFolderName);
                }
                else
                {
                    var assigned = mUserDataDAO.GetNamedUserAssignedUserData(_namedUserDAO.GetNamedUserAssignments(uniqueID))
                        .Find((user) =>
                        {
                            // With an empty From list, All returns true, so the first assigned
                            // user is chosen.
                            return message.From.Mailboxes.All((email) =>
                            {
                                return user.Emails.Contains(email.Address, StringComparer.OrdinalIgnoreCase);
                            });
                        });

                    if (assigned != null)
                    {
                        GetPhysicalFolderFromImapFolder(assigned, folderName, out physicalFolderName);
                    }
                    else
                    {
                        GetPhysicalFolderFromImapFolder(namedUser, folderName, out physicalFolderName);
                    }
                }

                // folderName		= "Inbox"
                // physicalFolderName	= "C:\Program Files\Ixmeren\Encore\Data\MailStore\<user>\Inbox"

                messageStream.Position = 0;

                // MimeKit read the stream to the end, so it was rewound first; the stream must
                // therefore support seeking.
                var guidStr = Guid.NewGuid().ToString() + ".822";

                var fileName = Path.Combine(physicalFolderName, guidStr);

                //==========================================
                // Save Email to .822 file 
                //==========================================

                using (messageStream)
                using (var destinationStream = new FileStream(fileName, FileMode.Create))
                {
                    messageStream.CopyTo(destinationStream);
                }

                var fi = HelperUtils.FileInfoWithRetry(fileName);
                UpdateFolderDB(physicalFolderName, fi.Length, guidStr, DateTime.Now, flags, fileName);
            }
        }

        /// <summary>
        /// Like StoreNamedUserImapMessage, but with no From routing: the named user's own
        /// resolution decides, and that still follows the assigned and "~" prefixes. The stream is
        /// parsed and rewound before it is copied.
        /// </summary>
        public void StoreCopiedNamedUserImapMessage(string uniqueID, string folderName, Stream messageStream, DateTime date, string[] flags)
        {
            var physicalFolderName = String.Empty;

            var namedUser = _namedUserDAO.GetNamedUserByUniqueID(uniqueID);

            if (namedUser != null)
            {
                MimeMessage message = MimeMessage.Load(messageStream);

                GetPhysicalFolderFromImapFolder(namedUser, folderName, out physicalFolderName);                

                // folderName		= "Inbox"
                // physicalFolderName	= "C:\Program Files\Ixmeren\Encore\Data\MailStore\<user>\Inbox"

                messageStream.Position = 0;

                var guidStr = Guid.NewGuid().ToString() + ".822";

                var fileName = Path.Combine(physicalFolderName, guidStr);

                //==========================================
                // Save Email to .822 file 
                //==========================================

                using (messageStream)
                using (var destinationStream = new FileStream(fileName, FileMode.Create))
                {
                    messageStream.CopyTo(destinationStream);
                }

                var fi = HelperUtils.FileInfoWithRetry(fileName);
                UpdateFolderDB(physicalFolderName, fi.Length, guidStr, DateTime.Now, flags, fileName);
            }
        }

        /// <summary>
        /// Delivers a file from disk to a user's Inbox. It copies the file under a new GUID name,
        /// flags it Recent, indexes it and deletes the source. An ordinary user is preferred over a
        /// named user of the same name. On any failure the source is renamed with a retry
        /// extension, and a partly delivered copy is removed.
        /// </summary>
        public void StoreMsg(string userName, string fileName)
        {
            UserData userData = mUserDataDAO.DetermineUser(userName);
            ClientNamedUser namedUser = null;
            _namedUserDAO.GetNamedUser(userName, out namedUser);

            var targetFilename = String.Empty;

            Chilkat.Email email = new Chilkat.Email();

            try
            {
                // A file Chilkat cannot load goes straight to the retry handling, before anything
                // is copied.
                email.LoadEml(fileName);

                // If neither kind of user resolves, the null name makes Path.Combine throw, which
                // also leads to the retry handling.
                var userMailStoreBaseFolder = GetUserMailStoreBaseFolder(userData?.UserName ?? namedUser?.Username);

                var userMailStoreInboxFolder = Path.Combine(userMailStoreBaseFolder, UserInboxName);

                if (!Directory.Exists(userMailStoreBaseFolder))
                {
                    throw new Exception(@"User[" + (userData?.UserName ?? namedUser?.Username) + @"] does not exist in the MailStore");
                }

                // Only the directory is recreated here; no folder record or database is created
                // with it.
                if (!Directory.Exists(userMailStoreInboxFolder))
                {
                    // Recreate the Inbox - Is a problem where Inbox gets deleted probably by quota.
                    Logger.LogEssential(@"Recreating Inbox for " + (userData?.UserName ?? namedUser?.Username));
                    Directory.CreateDirectory(userMailStoreInboxFolder);
                }

                var guidStr = Guid.NewGuid().ToString() + ".822";

                targetFilename = Path.Combine(userMailStoreInboxFolder, guidStr);

                Logger.LogEssential("Copying [" + fileName + "] to [" + targetFilename + "].");

                File.Copy(fileName, targetFilename);

                var fi = HelperUtils.FileInfoWithRetry(targetFilename);

                // The enum name "Recent" is stored as text, which the search terms '%Recent%'
                // match.
                var flags = new string[] { IMAP_t_MsgFlags.Recent.ToString() };

                UpdateFolderDB(userMailStoreInboxFolder, fi.Length, guidStr, DateTime.Now, flags, targetFilename);

                Logger.LogEssential("Deleting [" + fileName + "].");

                HelperUtils.DeleteFile(fileName);

                // Cleared after the source is deleted, so the catch below does not remove a
                // delivered copy for a failure that happens later.
                targetFilename = String.Empty;
            }
            catch (Exception ex)
            {
				// The retry suffix grows by one per failure. "msg.eml" becomes "msg.EML-1",
				// "msg.EML-1" becomes "msg.EML-2", and once "msg.EML-5" fails (n = 5, not below
				// MaxDeliveryRetries) the file becomes "msg.bad". A name without ".eml-" starts
				// again at "EML-1".
				string newExtension = "bad";
				// target: eml-1
				if (fileName.IndexOf(@".eml-", StringComparison.OrdinalIgnoreCase) > 0) // Note this logic needs to match the logic in CheckConsolidationFolder in ImapPop3UserServer.cs
				{
					// Split on '-' and take the last piece as the counter, so other dashes earlier
					// in the path do not matter.
					var parts = fileName.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
					// take the last part
					if (parts.Length > 1 && int.TryParse(parts[parts.Length - 1], out int n) && n < MaxDeliveryRetries)
					{
						n += 1;
						newExtension = string.Format("EML-{0}", n);
					}
				}
				else
				{
					// target eml-1 !!
					newExtension = "EML-1";
				}
				// create a new file name
				var newFileName = Path.ChangeExtension(fileName, newExtension);
                
				// The original exception is logged only after this rename and the cleanup below
				// succeed. If the move throws, that error leaves the method once the finally block
				// has run.
				Logger.LogEssential("Target: " + newExtension);

				// and try and move the file
				File.Move(fileName, newFileName);

                if (targetFilename != String.Empty)
                {
                    HelperUtils.DeleteFile(targetFilename);
                }
                Logger.LogException("MailBoxRepository::StoreMsg(FILE)", ex);
            }
            finally
            {
                email.Dispose();
            }
        }

        /// <summary>
        /// Saves a Chilkat Email straight into an ordinary user's Inbox, with the Recent flag. A
        /// missing Inbox directory is an error here, not something to recreate. Unlike the file
        /// form, failures are logged and rethrown.
        /// </summary>
        public void StoreMsg(string userName, Chilkat.Email email)
        {
            try
            {
                UserData userData = mUserDataDAO.DetermineUser(userName);

                Check.Require(userData != null,
                    @"MailRepository::StoreMsg(). UserName[" + userName + @"] Has No Associated UserData");

                var userMailStoreBaseFolder = GetUserMailStoreBaseFolder(userData.UserName);

                var userMailStoreInboxFolder = userMailStoreBaseFolder + @"\" + UserInboxName;

                if (!Directory.Exists(userMailStoreInboxFolder))
                {
                    throw new Exception(@"User[" + userData.UserName + @"] does not exist in the MailStore");
                }

                var guidStr = Guid.NewGuid().ToString() + @".822";

                var fileName = userMailStoreInboxFolder + @"\" + guidStr;

                email.SaveEml(fileName);

                var fi = HelperUtils.FileInfoWithRetry(fileName);

                var flags = new string[] { IMAP_t_MsgFlags.Recent.ToString() };

                UpdateFolderDB(userMailStoreInboxFolder, fi.Length, guidStr, DateTime.Now, flags, fileName);
            }
            catch (Exception ex)
            {
                Logger.LogException("MailBoxRepository::StoreMsg(EMAIL)", ex);
                throw ex;
            }
        }

        #endregion -- email methods

        #region -- integrity methods

        /// <summary>
        /// Sets the scan state to Running, runs MailboxRepositoryIntegrity on every non-shared
        /// folder of every ordinary user and then of every named user, and in the finally block
        /// sets the state to Stopped. The archive loop relies on that state to queue the next scan.
        /// Folder-level errors are caught inside MailboxRepositoryIntegrity, so only DAO failures
        /// end the scan early.
        /// </summary>
        private void ScanMailboxRepository()
        {
            HelperUtils.OverrideTurkishCultureToEnglish(nameof(ScanMailboxRepository));

            Logger.LogEssential("ScanMailboxRepository");

            try
            {
                mMailDeliveryFolderDAO.SetMailboxRepositoryScanState(MailboxRepositoryScanStatesEnum.Running);

                var userList = mUserDataDAO.GetUserList();

                foreach (var userData in userList)
                {
                    Logger.LogEssential("ScanMailboxRepository : User : " + userData.UserName);

                    List<ImapFolder> imapFolderList = new List<ImapFolder>();

                    // The list includes the user's own folders, possibly renamed to INBOX, and
                    // shared ones. The "~" folders are skipped below because their owners are
                    // scanned under their own names.
                    GetUserFolders(userData.UserName, ref imapFolderList);

                    if (imapFolderList.Count > 0)
                    {
                        foreach (var imapFolder in imapFolderList)
                        {
                            if (!imapFolder.FolderName.StartsWith(cSharedFolderIndicator)) 
                            {
                                Logger.LogEssential("ScanMailboxRepository : ImapFolder : " + imapFolder.FolderName);

                                string physicalFolderName;

                                GetPhysicalFolderFromImapFolder(userData, imapFolder.FolderName, out physicalFolderName);

                                MailboxRepositoryIntegrity(physicalFolderName);
                            }
                            else
                            {
                                Logger.LogEssential("ScanMailboxRepository : Ignoring Shared Imap Folder : " + imapFolder.FolderName);
                            }
                        }
                    }
                }

                var namedUserList = _namedUserDAO.GetNamedUsersList();

                foreach (var namedUser in namedUserList)
                {
                    Logger.LogEssential("ScanMailboxRepository : Named User : " + namedUser.Username);

                    List<ImapFolder> imapFolderList = new List<ImapFolder>();

                    // For named users this also lists "Assigned Users." folders. Those do not
                    // start with "~", so assigned mailboxes are checked again through each named
                    // user.
                    GetNamedUserFolders(namedUser.UniqueID, ref imapFolderList);

                    if (imapFolderList.Count > 0)
                    {
                        foreach (var imapFolder in imapFolderList)
                        {
                            if (!imapFolder.FolderName.StartsWith(cSharedFolderIndicator))
                            {
                                Logger.LogEssential("ScanMailboxRepository : ImapFolder : " + imapFolder.FolderName);

                                string physicalFolderName;

                                GetPhysicalFolderFromImapFolder(namedUser, imapFolder.FolderName, out physicalFolderName);

                                MailboxRepositoryIntegrity(physicalFolderName);
                            }
                            else
                            {
                                Logger.LogEssential("ScanMailboxRepository : Ignoring Shared Imap Folder : " + imapFolder.FolderName);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogEssential($"Scanning of repository failed");
                Logger.LogException($"MailboxRespository : ScanMailboxRepository()", ex);
            }
            finally
            {
                if (oMailBoxRepository != null)
                {
                    mMailDeliveryFolderDAO.SetMailboxRepositoryScanState(MailboxRepositoryScanStatesEnum.Stopped);
                }
            }
        }

        /// <summary>
        /// Repairs one folder while holding its path lock. It creates a missing database, replaces
        /// an empty or unreadable one, and then indexes any .822 file the database does not list.
        /// It does nothing while the scan state is Disabled. Errors are logged and the lock is
        /// always released.
        /// </summary>
        private void MailboxRepositoryIntegrity(string fullFolderDir)
        {
            if (mMailDeliveryFolderDAO.GetMailboxRepositoryScanState() != MailboxRepositoryScanStatesEnum.Disabled)
            {
                var folderDBFile = Path.Combine(fullFolderDir, cMailStoreFolderDB);

                // Captured before the lock and refreshed after each rebuild, so the later checks
                // see the new file.
                var fi = HelperUtils.FileInfoWithRetry(Path.Combine(fullFolderDir, cMailStoreFolderDB));

                Logger.LogEssential("Locking: " + folderDBFile);

                try
                {
                    // This is the same object that lock(String.Intern(...)) uses in the writers.
                    // Monitor is re-entrant, so CreateMailFolderDBFile and UpdateFolderDB can take
                    // it again on this thread.
                    Monitor.Enter(String.Intern(folderDBFile));

                    try
                    {
                        // if the db file is missing, create it
                        if (fi.Exists == false)
                        {
                            // Watcher events are suspended because the rebuild deletes and creates
                            // the watched file.
                            mfw.EnableRaisingEvents = false;
                            CreateMailFolderDBFile(fullFolderDir);
                            fi.Refresh();
                            mfw.EnableRaisingEvents = true;
                        }

                    }
                    catch (Exception ex)
                    {
                        Logger.LogEssential($"An error occurred while dealing with the missing DB file.");
                        throw ex;
                    }

                    try
                    {
                        //If db file is 0 delete it and create new one
                        if (fi.Length == 0)
                        {
                            // A zero-length file opens as a database with no table, so it is
                            // replaced by a fresh one.
                            mfw.EnableRaisingEvents = false;
                            fi.Delete();
                            CreateMailFolderDBFile(fullFolderDir);
                            fi.Refresh();
                            mfw.EnableRaisingEvents = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException($"An error created the mail folder db file", ex);
                        throw ex;
                    }


                    // Check if presnet db file is corrupt
                    try
                    {
                        // Any failure to read tblEmailInfo causes a rebuild. The old rows are
                        // lost, so the messages come back below as strays with new IDs and only
                        // the Recent flag. A database that still fails after the rebuild aborts
                        // this folder.
                        if (CheckDBQueryable(fullFolderDir) == false)
                        {
                            mfw.EnableRaisingEvents = false;
                            fi.Delete();
                            CreateMailFolderDBFile(fullFolderDir);
                            fi.Refresh();
                            mfw.EnableRaisingEvents = true;

                            if (CheckDBQueryable(fullFolderDir) == false)
                            {
                                // FoldersDB cannot be created
                                Logger.LogEssential($"Cannot Create db file : " + fullFolderDir);
                                throw new Exception("Cannot Create db file");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogEssential(ex.Message);
                        throw ex;
                    }

                    // Check if any files have not been added to database (due file sharing deletes etc.)

                    try
                    {
                        // Stray files are compared by file name only, against the EmailFileName
                        // column.
                        Logger.LogEssential("Finding Orphans");

                        DirectoryInfo userMailStoreDirInfo = new DirectoryInfo(fullFolderDir);
                        // Only .822 files directly in this folder; subfolders are repaired
                        // separately.
                        var emailFilenameListFromFileSystem = userMailStoreDirInfo.GetFiles("*.822").Select(x => x.Name).ToList();

                        int total;
                        var emailFilenameListFromDB = GetFileNames(fullFolderDir, out total).AsEnumerable().Select(p => p.Field<string>("EmailFileName")).ToList();

                        // List.Contains compares ordinally and case-sensitively, so a file whose
                        // stored name differs only in case counts as a stray.
                        var orphanedFiles =
                            (from uniqueSeedFile in emailFilenameListFromFileSystem where !emailFilenameListFromDB.Select(f => f).Contains(uniqueSeedFile) select uniqueSeedFile).ToList();

                        Logger.LogEssential(string.Format("Found {0} Orphans", orphanedFiles.Count));

                        orphanedFiles.ForEach(filename =>
                        {
                            Logger.LogEssential("Orphan: " + filename);

                            fi = HelperUtils.FileInfoWithRetry(fullFolderDir + @"\" + filename);

                            try
                            {
                                // A stray file is indexed as a new Recent message, dated now.
                                UpdateFolderDB(fullFolderDir, fi.Length, filename, DateTime.Now, new string[] { IMAP_t_MsgFlags.Recent.ToString() }, fi.FullName);
                            }
                            catch (Exception x)
                            {
                                Logger.LogException("MailboxRepositoryIntegrity::UpdateFolderDB", x);
                                Logger.LogEssential("Marking " + fi.FullName + " as bad.");

                                // Replaces the four-character ".822" ending, so "abc.822" becomes
                                // "abc.BAD". An existing .BAD file with that name is deleted
                                // first, so the move cannot fail on it.
                                var bad = fi.FullName.Substring(0, fi.FullName.Length - 4) + ".BAD";
                                if (File.Exists(bad))
                                {
                                    File.Delete(bad);
                                }
                                File.Move(fi.FullName, bad);
                            }
                        });
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException("MailboxRepositoryIntegrity", ex);
                        throw ex;
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException("MailboxRepositoryIntegrity", ex);
                }
                finally
                {
                    Logger.LogEssential("Releasing: " + folderDBFile);
                    Monitor.Exit(String.Intern(folderDBFile));
                }
            }
        }

        /// <summary>
        /// Returns true when SELECT on tblEmailInfo runs, even with no rows. Any exception (a
        /// missing table, a damaged file or a failure to open) returns false.
        /// </summary>
        private bool CheckDBQueryable(string fullFolderDir)
        {
            var result = false;

            try
            {
                var folderDBFile = Path.Combine(fullFolderDir, cMailStoreFolderDB);
                var connectionString = GetSqlConnectionString(folderDBFile);

                using (var conn = new SQLiteConnection(connectionString))
                {
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = @"SELECT * FROM tblEmailInfo LIMIT 1;";
                        conn.Open();
                        using (var reader = cmd.ExecuteReader())
                        {
                            result = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("CheckDBQueryable", ex);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Returns the EmailFileName column for every row and sets total to the row count. A
        /// failure is logged and rethrown.
        /// </summary>
        private System.Data.DataTable GetFileNames(string fullFolderDir, out int total)
        {
            System.Data.DataTable dataTable = null;
            total = 0;

            try
            {
                var folderDBFile = Path.Combine(fullFolderDir, cMailStoreFolderDB);
                var connectionString = GetSqlConnectionString(folderDBFile);

                using (var conn = new SQLiteConnection(connectionString))
                {
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = @"SELECT EmailFileName FROM tblEmailInfo;";

                        dataTable = new System.Data.DataTable();
                        using (var adp = new SQLiteDataAdapter(cmd))
                        {
                            adp.Fill(dataTable);
                        }
                        total = dataTable.Rows.Count;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("GetFileNames", ex);
                throw ex;
            }

            return dataTable;
        }

        #endregion -- integrity methods

        #region -- control methods

        /// <summary>
        /// Resolves the folder and returns its lightweight message list, the ID, UID, flags, size
        /// and internal date of each message.
        /// </summary>
        public List <IMAP_MessageInfo> GetEmailInfo(string userName, string imapFolderName)
        {
            if (userName.EqualsIgnoreCase("SYS-NOD32")) userName = "nod32";// once and for all this filthy hack!

            var userMailFolderDir = String.Empty;

            UserData userData = mUserDataDAO.DetermineUser(userName);

            GetPhysicalFolderFromImapFolder(userData,imapFolderName, out userMailFolderDir);

            return GetEmailSummaryListFromDBFast(userMailFolderDir);
      
        }

        public List<IMAP_MessageInfo> GetNamedUserEmailInfo(string uniqueID, string imapFolderName)
        {
            var userMailFolderDir = String.Empty;

            ClientNamedUser namedUser = _namedUserDAO.GetNamedUserByUniqueID(uniqueID);

            GetPhysicalFolderFromImapFolder(namedUser, imapFolderName, out userMailFolderDir);

            return GetEmailSummaryListFromDBFast(userMailFolderDir);

        }

        /// <summary>
        /// Replaces the caller's list with a new one; whatever it held before is dropped.
        /// </summary>
        public void GetEmailSummary(string userName, string imapFolderName, ref System.Collections.Generic.List<EmailSummary> messages)
        {
            if (userName.EqualsIgnoreCase("SYS-NOD32")) userName = "nod32";// once and for all this filthy hack!

            var userMailFolderDir = String.Empty;

            UserData userData = mUserDataDAO.DetermineUser(userName);

            GetPhysicalFolderFromImapFolder(userData, imapFolderName, out userMailFolderDir);

            var emailSummaryList = new List<EmailSummary>();

            GetEmailSummaryListFromDB(userMailFolderDir, ref emailSummaryList);

            messages = emailSummaryList;
        }

        public void Search(string userName, string imapFolderName, IMAP_e_Search e)
        {
            if (userName.EqualsIgnoreCase("SYS-NOD32")) userName = "nod32";// once and for all this filthy hack!

            var userMailFolderDir = String.Empty;

            UserData userData = mUserDataDAO.DetermineUser(userName);

            GetPhysicalFolderFromImapFolder(userData, imapFolderName, out userMailFolderDir);

            DoSearchOfDB(userMailFolderDir, e);
        }

        public void SearchNamedUser(string uniqueID, string imapFolderName, IMAP_e_Search e)
        {
            var userMailFolderDir = String.Empty;

            ClientNamedUser namedUser = _namedUserDAO.GetNamedUserByUniqueID(uniqueID);

            GetPhysicalFolderFromImapFolder(namedUser, imapFolderName, out userMailFolderDir);

            DoSearchOfDB(userMailFolderDir, e);
        }

        /// <summary>
        /// The message ID must parse as a number, or long.Parse throws. The file is opened with
        /// read/write sharing, so other readers and writers are not blocked, and GetTopLines closes
        /// it.
        /// </summary>
        public byte[] GetMessageTopLines(string userName, string imapFolderName, string msgIDStr, int nrLines)
        {
            long emailID = long.Parse(msgIDStr);

            if (userName.EqualsIgnoreCase("SYS-NOD32")) userName = "nod32";// once and for all this filthy hack!

            var userMailFolderDir = String.Empty;

            UserData userData = mUserDataDAO.DetermineUser(userName);

            GetPhysicalFolderFromImapFolder(userData, imapFolderName, out userMailFolderDir);

            EmailSummary emailSummary = null;

            GetEmailSummaryByID(userMailFolderDir, emailID, out emailSummary);

            //====================

            using (var fs = File.Open(userMailFolderDir + @"\" + emailSummary.EmailFileName, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                return GetTopLines(fs, nrLines);
            }
        }

        public FileStream GetMessageFileStream(string userName, string imapFolderName, string msgIDStr) {
            long emailID = long.Parse(msgIDStr);

            if (userName.EqualsIgnoreCase("SYS-NOD32")) userName = "nod32";// once and for all this filthy hack!

            var usermailFolderDir = String.Empty;

            UserData userData = mUserDataDAO.DetermineUser(userName);

            GetPhysicalFolderFromImapFolder(userData, imapFolderName, out usermailFolderDir);

            // The caller owns the returned stream and must dispose it. FileMode.Open alone opens
            // for read and write with read-only sharing, so while it is open other attempts to
            // write the file fail.
            return new FileStream(Path.Combine(usermailFolderDir, GetEmailFilename(usermailFolderDir, emailID)), FileMode.Open);
		}

		public FileStream GetNamedUserMessageFileStream(string uniqueID, string imapFolderName, string messageId)
		{
			long emailID = long.Parse(messageId);

			var usermailFolderDir = String.Empty;

			ClientNamedUser namedUser = _namedUserDAO.GetNamedUserByUniqueID(uniqueID);

			GetPhysicalFolderFromImapFolder(namedUser, imapFolderName, out usermailFolderDir);

			return new FileStream(Path.Combine(usermailFolderDir, GetEmailFilename(usermailFolderDir, emailID)), FileMode.Open);
		}

		/// <summary>
		/// Removes the database row first and the file second. If the file cannot be deleted it
		/// stays on disk without a row, and a later integrity pass indexes it again as a new Recent
		/// message.
		/// </summary>
		public void DeleteMessage(string userName, string imapFolderName, string msgIDStr)
        {
            long emailID = long.Parse(msgIDStr);

            if (userName.EqualsIgnoreCase("SYS-NOD32")) userName = "nod32";// once and for all this filthy hack!
            var physicalFolderName = String.Empty;

            UserData userData = mUserDataDAO.DetermineUser(userName);

            GetPhysicalFolderFromImapFolder(userData, imapFolderName, out physicalFolderName);

            EmailSummary emailSummary = null;

            GetEmailSummaryByID(physicalFolderName, emailID, out emailSummary);

            var emailfName = physicalFolderName + @"\" + emailSummary.EmailFileName;

            DeleteEmailSummaryFromDB(physicalFolderName, emailSummary);

            if (File.Exists(emailfName) && !HelperUtils.FileDeleteWithRetry(emailfName))
            {
                Logger.LogEssential("Failed to delete file (" + emailfName + ") from mailbox repository but database entry has been removed.");
            }
        }

        /// <summary>
        /// Assigned-user folders pass a permission check and are then deleted as that user through
        /// DeleteMessage. Other names resolve through the named user, which includes "~" shared
        /// folders.
        /// </summary>
        public void DeleteNamedUserMessage(string uniqueID, string imapFolderName, string messageId)
        {
            if (imapFolderName.StartsWith(namedUserAssignedFolderIndicator))
            {
                ResolveAssignedFolder(imapFolderName, out string assignedUser, out imapFolderName);
                Check.Require(DoesNamedUserHavePermissionOnUserFolder(uniqueID, assignedUser),
                    "Named user is not assigned to mailbox [" + assignedUser + "]");
                DeleteMessage(assignedUser, imapFolderName, messageId);
            }
            else
            {
                long emailID = long.Parse(messageId);

                var physicalFolderName = String.Empty;

                ClientNamedUser namedUser = _namedUserDAO.GetNamedUserByUniqueID(uniqueID);

                GetPhysicalFolderFromImapFolder(namedUser, imapFolderName, out physicalFolderName);

                EmailSummary emailSummary = null;

                GetEmailSummaryByID(physicalFolderName, emailID, out emailSummary);

                var emailfName = Path.Combine(physicalFolderName, emailSummary.EmailFileName);

                DeleteEmailSummaryFromDB(physicalFolderName, emailSummary);

                if (File.Exists(emailfName) && !HelperUtils.FileDeleteWithRetry(emailfName))
                {
                    Logger.LogEssential("Failed to delete file (" + emailfName + ") from mailbox repository but database entry has been removed.");
                }
            }
        }

        /// <summary>
        /// Copies one message into another folder of the same user through StoreImapMessage. The
        /// copy gets a new file, a new ID and the same flags, but its internal date is the time of
        /// copying. "~" shared folders are refused on both sides, and a missing source file is
        /// logged without an exception.
        /// </summary>
        public void CopyMessage(string userName, string sourceFolderName, string targetFolderName, IMAP_MessageInfo msgInfo)
        {
            Check.Require(!string.IsNullOrWhiteSpace(userName), "userName is null or empty");
            Check.Require(!string.IsNullOrWhiteSpace(sourceFolderName), "sourceFolderName is null or empty");
            Check.Require(!sourceFolderName.StartsWith("~"), "sourceFolderName cannot be a Shared Folder");
            Check.Require(!string.IsNullOrWhiteSpace(targetFolderName), "targetFolderName is null or empty");
            Check.Require(!targetFolderName.StartsWith("~"), "targetFolderName cannot be a Shared Folder");
            Check.Require(msgInfo != null, "msgInfo is null");

            if (userName.EqualsIgnoreCase("SYS-NOD32")) userName = "nod32";// once and for all this filthy hack!

            var physicalFolderName = String.Empty;

            UserData userData = mUserDataDAO.DetermineUser(userName);

            GetPhysicalFolderFromImapFolder(userData, sourceFolderName, out physicalFolderName);

            long emailID = long.Parse(msgInfo.ID);

            EmailSummary emailSummary = null;

            GetEmailSummaryByID(physicalFolderName, emailID, out emailSummary);

            var emailfName = physicalFolderName + @"\" + emailSummary.EmailFileName;

            if (File.Exists(emailfName))
            {
                using (var msgStream = new FileStream(emailfName, FileMode.Open))
                {
                    StoreImapMessage(
                        userName,
                        targetFolderName,
                        msgStream,
                        emailSummary.SqLiteDate,
                        emailSummary.Flags
                    );
                }
            }
            else
            {
                Logger.LogError("CopyMessage::Attempt to copy " + emailfName + " failed. File does not exist.");
            }
        }

        /// <summary>
        /// If the source is an assigned-user folder, the named user must be assigned that mailbox,
        /// and the copy stays inside that user's mailbox. Otherwise the copy is stored with the
        /// named user's resolution.
        /// </summary>
        public void CopyNamedUserMessage(string uniqueID, string sourceFolderName, string targetFolderName, IMAP_MessageInfo msgInfo)
        {
            Check.Require(!string.IsNullOrWhiteSpace(uniqueID), "uniqueID is null or empty");
            Check.Require(!string.IsNullOrWhiteSpace(sourceFolderName), "sourceFolderName is null or empty");
            Check.Require(!sourceFolderName.StartsWith("~"), "sourceFolderName cannot be a Shared Folder");
            Check.Require(!string.IsNullOrWhiteSpace(targetFolderName), "targetFolderName is null or empty");
            Check.Require(!targetFolderName.StartsWith("~"), "targetFolderName cannot be a Shared Folder");
            Check.Require(msgInfo != null, "msgInfo is null");

            if (sourceFolderName.StartsWith(namedUserAssignedFolderIndicator))
            {
                ResolveAssignedFolder(sourceFolderName, out string sourceAssignedUser, out string sourceAssignedFolder);
                Check.Require(DoesNamedUserHavePermissionOnUserFolder(uniqueID, sourceAssignedUser),
                    "Named user is not assigned to mailbox [" + sourceAssignedUser + "]");
                CopyNamedUserAssignedFolderMessage(sourceFolderName, targetFolderName, msgInfo);
            }
            else
            {
                var physicalFolderName = String.Empty;

                ClientNamedUser namedUser = _namedUserDAO.GetNamedUserByUniqueID(uniqueID);

                GetPhysicalFolderFromImapFolder(namedUser, sourceFolderName, out physicalFolderName);

                long emailID = long.Parse(msgInfo.ID);

                EmailSummary emailSummary = null;

                GetEmailSummaryByID(physicalFolderName, emailID, out emailSummary);

                var emailfName = Path.Combine(physicalFolderName, emailSummary.EmailFileName);

                if (File.Exists(emailfName))
                {
                    using (var msgStream = new FileStream(emailfName, FileMode.Open))
                    {
                        StoreCopiedNamedUserImapMessage(
                            uniqueID,
                            targetFolderName,
                            msgStream,
                            emailSummary.SqLiteDate,
                            emailSummary.Flags
                        );
                    }
                }
                else
                {
                    Logger.LogError("CopyNamedUserMessage::Attempt to copy " + emailfName + " failed. File does not exist.");
                }
            }
        }

        /// <summary>
        /// Changes the returned subscription objects in place so that inbox names read "INBOX..."
        /// while the setting is on, for example "Inbox.Work" becomes "INBOX.Work".
        /// </summary>
        public List<SubscribedImapFolder> GetUserImapSubscribedFolders(string userName)
        {
            var userData = mUserDataDAO.DetermineUser(userName);
            var list = mMailDeliveryFolderDAO.GetSubscribedImapFolders(userData.IDUserData);
            foreach (var sf in list)
            {
                if (_cachedInboxToINBOX && NeedToFixFolderName(sf.FolderName))
                {
                    sf.FolderName = FixFolderName(sf.FolderName);
                    Logger.LogDiagnostic($"GetUserImapSubscribedFolders - Normalised {sf.FolderName}");
                }
            }
            return list;
        }

        public List<SubscribedImapFolder> GetNamedUserImapSubscribedFolders(string uniqueID)
        {
            var namedUser = _namedUserDAO.GetNamedUserByUniqueID(uniqueID);
            var list = mMailDeliveryFolderDAO.GetNamedUserSubscribedImapFolders(namedUser.IDNamedUser);
            foreach (var sf in list)
            {
                if (_cachedInboxToINBOX && NeedToFixFolderName(sf.FolderName))
                {
                    sf.FolderName = FixFolderName(sf.FolderName);
                    Logger.LogDiagnostic($"GetNamedUserImapSubscribedFolders - Normalised {sf.FolderName}");
                }
            }
            return list;
        }

        /// <summary>
        /// Adds the subscription only if no existing one matches ignoring case (invariant culture),
        /// so repeated calls do not create duplicates.
        /// </summary>
        public void SubscribeImapFolder(string userName, string subscribedFolderName)
        {
            UserData user = mUserDataDAO.DetermineUser(userName);

            List<SubscribedImapFolder> subscribedImapFolders = mMailDeliveryFolderDAO.GetSubscribedImapFolders(user.IDUserData);

            bool needToSubscribe = true;

            foreach (SubscribedImapFolder subscribedImapFolder in subscribedImapFolders)
            {
                if (subscribedImapFolder.FolderName.Equals(subscribedFolderName, StringComparison.InvariantCultureIgnoreCase))
                {
                    needToSubscribe = false;
                    break;
                }
            }

            if (needToSubscribe)
            {
                mMailDeliveryFolderDAO.AddImapFolderSubscription(user.IDUserData, subscribedFolderName, 0);
            }
        }

        /// <summary>
        /// The named-user version compares ordinally ignoring case; the user version compares with
        /// the invariant culture ignoring case.
        /// </summary>
        public void SubscribeNamedUserImapFolder(string uniqueID, string subscribedFolderName)
        {
            ClientNamedUser namedUser = _namedUserDAO.GetNamedUserByUniqueID(uniqueID);

            List<SubscribedImapFolder> subscribedImapFolders = mMailDeliveryFolderDAO.GetNamedUserSubscribedImapFolders(namedUser.IDNamedUser);

            bool needToSubscribe = true;

            foreach (SubscribedImapFolder subscribedImapFolder in subscribedImapFolders)
            {
                if (subscribedImapFolder.FolderName.Equals(subscribedFolderName, StringComparison.OrdinalIgnoreCase))
                {
                    needToSubscribe = false;
                    break;
                }
            }

            if (needToSubscribe)
            {
                mMailDeliveryFolderDAO.AddImapFolderSubscription(0, subscribedFolderName, namedUser.IDNamedUser);
            }
        }

        /// <summary>
        /// Removes only the first subscription that matches ignoring case.
        /// </summary>
        public void UnSubscribeImapFolder(string userName, string subscribedFolderName)
        {
            UserData user = mUserDataDAO.DetermineUser(userName);

            List<SubscribedImapFolder> subscribedImapFolders = mMailDeliveryFolderDAO.GetSubscribedImapFolders(user.IDUserData);

            SubscribedImapFolder foundSubscribedImapFolder = null;

            foreach (SubscribedImapFolder subscribedImapFolder in subscribedImapFolders)
            {
                if (subscribedImapFolder.FolderName.Equals(subscribedFolderName, StringComparison.InvariantCultureIgnoreCase))
                {
                    foundSubscribedImapFolder = subscribedImapFolder;
                    break;
                }
            }

            if (foundSubscribedImapFolder != null)
            {
                mMailDeliveryFolderDAO.RemoveImapFolderSubscription(foundSubscribedImapFolder);
            }
        }

        public void UnSubscribeNamedUserImapFolder(string uniqueID, string subscribedFolderName)
        {
            ClientNamedUser namedUser = _namedUserDAO.GetNamedUserByUniqueID(uniqueID);

            List<SubscribedImapFolder> subscribedImapFolders = mMailDeliveryFolderDAO.GetNamedUserSubscribedImapFolders(namedUser.IDNamedUser);

            SubscribedImapFolder foundSubscribedImapFolder = null;

            foreach (SubscribedImapFolder subscribedImapFolder in subscribedImapFolders)
            {
                if (subscribedImapFolder.FolderName.Equals(subscribedFolderName, StringComparison.InvariantCultureIgnoreCase))
                {
                    foundSubscribedImapFolder = subscribedImapFolder;
                    break;
                }
            }

            if (foundSubscribedImapFolder != null)
            {
                mMailDeliveryFolderDAO.RemoveImapFolderSubscription(foundSubscribedImapFolder);
            }
        }

        /// <summary>
        /// Lists the user's own folder records, with inbox names normalised when the setting is on.
        /// It then adds every share owned by someone else as "~&lt;share&gt;", plus that share's
        /// subfolders read from the owner's disk. A share whose folder or owner record is missing
        /// is logged and skipped.
        /// </summary>
        public void GetUserFolders(string userName, ref List<ImapFolder> imapFolders)
        {
            UserData user = mUserDataDAO.DetermineUser(userName);

            MailDeliveryFolderList folderList = mMailDeliveryFolderDAO.GetUserFolders(user.IDUserData);

            foreach (MailDeliveryFolder folder in folderList)
            {
                string folderName = folder.FolderName;
                // check if this is a folder that should be converted
                if (_cachedInboxToINBOX && NeedToFixFolderName(folderName))
                {
                    folderName = FixFolderName(folderName);
                    Logger.LogDiagnostic($"GetUserFolders - Normalised {folderName}");
                }
                // if a user has folder "INBOX.something" and UserINBOX is "INBOX", then the IMap server will fail
                // Do Conversion

                ImapFolder imapFolder = new ImapFolder(folderName, null);
                imapFolders.Add(imapFolder);
            }

            MailDeliverySharedFolderList sharedFolderList = mMailDeliveryFolderDAO.GetSharedFolders();

            foreach (MailDeliverySharedFolder sharedFolder in sharedFolderList)
            {
                // The user's own shares are not listed a second time under the "~" prefix.
                if (sharedFolder.IDUserData != user.IDUserData)
                {
                    MailDeliveryFolder folder = mMailDeliveryFolderDAO.GetUserFolderByID(sharedFolder.IDFolder);

                    UserData sharedFolderOwner = mUserDataDAO.GetUserByID(sharedFolder.IDUserData);

                    if (folder == null || sharedFolderOwner == null)
                    {
                        if (folder == null)
                        {
                            Logger.LogDetailed($"Error. Unable to get UserFolder for SharedFolder ID[{sharedFolder.IDSharedFolder}] Name[{sharedFolder.SharedFolderName}]");
                        }
                        else
                        {
                            Logger.LogDetailed($"Error. Unable to get UserData for SharedFolder ID[{sharedFolder.IDSharedFolder}] Name[{sharedFolder.SharedFolderName}]");
                        }
                        continue;
                    }

                    string imapFolderName = cSharedFolderIndicator + sharedFolder.SharedFolderName;

                    ImapFolder imapFolder = new ImapFolder(imapFolderName, SharedFolderAttributes);
                    imapFolders.Add(imapFolder);

                    //Add sub-folders

                    DirectoryInfo directoryInfo = new DirectoryInfo(GetUserMailStoreBaseFolder(sharedFolderOwner.UserName) + @"\" + folder.FolderName.Replace('.', '\\'));
                    GetAllSubFolders(imapFolderName, directoryInfo, ref imapFolders);
                }
            }
        }

        /// <summary>
        /// Lists the named user's own folders, then every share without an owner filter, then each
        /// folder of each assigned mailbox as "Assigned Users.&lt;user&gt;.&lt;folder&gt;". Listing
        /// also subscribes the named user to every assigned folder it returns.
        /// </summary>
        public void GetNamedUserFolders(string uniqueID, ref List<ImapFolder> imapFolders)
        {
            ClientNamedUser namedUser = _namedUserDAO.GetNamedUserByUniqueID(uniqueID);

            MailDeliveryFolderList folderList = mMailDeliveryFolderDAO.GetNamedUserFolders(namedUser.IDNamedUser);

            foreach (MailDeliveryFolder folder in folderList)
            {
                string folderName = folder.FolderName;
                // check if this is a folder that should be converted
                if (_cachedInboxToINBOX && NeedToFixFolderName(folderName))
                {
                    folderName = FixFolderName(folderName);
                    Logger.LogDiagnostic($"GetNamedUserFolders - Normalised {folderName}");
                }
                // if a user has folder "INBOX.something" and UserINBOX is "INBOX", then the IMap server will fail
                // Do Conversion

                ImapFolder imapFolder = new ImapFolder(folderName, null);
                imapFolders.Add(imapFolder);
            }

            // Add Shared Folders

            MailDeliverySharedFolderList sharedFolderList = mMailDeliveryFolderDAO.GetSharedFolders();

            foreach (MailDeliverySharedFolder sharedFolder in sharedFolderList)
            {
                MailDeliveryFolder folder = mMailDeliveryFolderDAO.GetUserFolderByID(sharedFolder.IDFolder);

                UserData sharedFolderOwner = mUserDataDAO.GetUserByID(sharedFolder.IDUserData);

                if (folder == null || sharedFolderOwner == null)
                {
                    if (folder == null)
                    {
                        Logger.LogDetailed($"Error. Unable to get UserFolder for SharedFolder ID[{sharedFolder.IDSharedFolder}] Name[{sharedFolder.SharedFolderName}]");
                    }
                    else
                    {
                        Logger.LogDetailed($"Error. Unable to get UserData for SharedFolder ID[{sharedFolder.IDSharedFolder}] Name[{sharedFolder.SharedFolderName}]");
                    }
                    continue;
                }

                string imapFolderName = cSharedFolderIndicator + sharedFolder.SharedFolderName;

                ImapFolder imapFolder = new ImapFolder(imapFolderName, SharedFolderAttributes);
                imapFolders.Add(imapFolder);

                //Add sub-folders

                DirectoryInfo directoryInfo = new DirectoryInfo(Path.Combine(GetUserMailStoreBaseFolder(sharedFolderOwner.UserName), folder.FolderName.Replace('.', '\\')));
                GetAllSubFolders(imapFolderName, directoryInfo, ref imapFolders);
            }

            // Add Assigned User Folders

            var assignedUserList = mUserDataDAO.GetNamedUserAssignedUserData(_namedUserDAO.GetNamedUserAssignments(uniqueID));

            foreach (UserData assignedUser in assignedUserList)
            {
                foreach (var userFolder in mMailDeliveryFolderDAO.GetUserFolders(assignedUser.IDUserData))
                {
                    MailDeliveryFolder folder = mMailDeliveryFolderDAO.GetUserFolderByID(userFolder.IDFolder);

                    // For example, user2's folder "Inbox" is listed as "Assigned
                    // Users.user2.Inbox".
                    string assignedUserFolderName = namedUserAssignedFolderIndicator + assignedUser.UserName + "." + userFolder.FolderName;

                    ImapFolder imapFolder = new ImapFolder(assignedUserFolderName, SharedFolderAttributes);

                    imapFolders.Add(imapFolder);

                    // SubscribeNamedUserImapFolder skips names already subscribed, so listing
                    // again adds nothing new.
                    SubscribeNamedUserImapFolder(namedUser.UniqueID, assignedUserFolderName);

                    DirectoryInfo directoryInfo = new DirectoryInfo(Path.Combine(GetUserMailStoreBaseFolder(assignedUser.UserName), folder.FolderName.Replace('.', '\\')));

                    GetAllSubFolders(assignedUserFolderName, directoryInfo, ref imapFolders);
                }
            }
        }

        /// <summary>
        /// Creates a nested IMAP folder one level at a time. "A.B.C" creates "A", "A\B" and "A\B\C"
        /// where missing, each with its own database and a record named "A", "A.B" and "A.B.C". No
        /// subscription is added. The name may not be the inbox (in any case) or start with "~".
        /// </summary>
        public void CreateImapFolder(string userName, string folderName)
        {
            Check.Require(!string.IsNullOrWhiteSpace(userName), "userName is null or empty");
            Check.Require(!string.IsNullOrWhiteSpace(folderName), "folderName is null or empty");
            Check.Require(!folderName.Equals(UserInboxName, StringComparison.InvariantCultureIgnoreCase), "folderName cannot be INBOX");
            Check.Require(!folderName.StartsWith("~"), "Folder Name cannot start with a '~' character");

            UserData userData = mUserDataDAO.DetermineUser(userName);

            Check.Require(userData != null,
                "MailRepository::CreateImapFolder(). UserName[" + userName + "] Has No Associated UserData");

            var userMailStoreBaseFolder = GetUserMailStoreBaseFolder(userData.UserName);

            Check.Require(Directory.Exists(userMailStoreBaseFolder),
                "User Mailbox does not exist");

            String[] parts = folderName.Split('.');

            bool addedBackslash = false;
            var tmpFolderName = String.Empty;

            for (int i = 0; i < parts.Length; i++)
            {
                if (addedBackslash)
                {
                    tmpFolderName = tmpFolderName + @"\";
                }
                tmpFolderName = tmpFolderName + parts[i];

                addedBackslash = true;

                // Levels that already exist on disk are left alone, so only the missing tail is
                // created.
                if (!Directory.Exists(userMailStoreBaseFolder + @"\" + tmpFolderName))
                {
                    CreateMailFolder(userData, userMailStoreBaseFolder, tmpFolderName);
                }
            }
        }

        /// <summary>
        /// Names with the "Assigned Users." prefix are created in the assigned user's mailbox; all
        /// others level by level in the named user's mailbox.
        /// </summary>
        public void CreateNamedUserImapFolder(string uniqueID, string folderName)
        {
            Check.Require(!string.IsNullOrWhiteSpace(uniqueID), "uniqueID is null or empty");
            Check.Require(!string.IsNullOrWhiteSpace(folderName), "folderName is null or empty");
            Check.Require(!folderName.Equals(UserInboxName, StringComparison.InvariantCultureIgnoreCase), "folderName cannot be INBOX");
            Check.Require(!folderName.StartsWith("~"), "Folder Name cannot start with a '~' character");

            var physicalFolderName = String.Empty;
            ClientNamedUser namedUser = null;
            
            if (folderName.StartsWith(namedUserAssignedFolderIndicator))
            {
                CreateNamedUserAssignedUserImapFolder(uniqueID, folderName);
            }
            else
            {
                namedUser = _namedUserDAO.GetNamedUserByUniqueID(uniqueID);

                Check.Require(namedUser != null,
                    "MailRepository::CreateNamedUserImapFolder(). NamedUser[" + uniqueID + "] Has No Associated NamedUser");

                physicalFolderName = GetUserMailStoreBaseFolder(namedUser.Username);

                Check.Require(Directory.Exists(physicalFolderName),
                    "Named User Mailbox does not exist");

                String[] parts = folderName.Split('.');

                bool addedBackslash = false;
                var tmpFolderName = String.Empty;

                for (int i = 0; i < parts.Length; i++)
                {
                    if (addedBackslash)
                    {
                        tmpFolderName = tmpFolderName + @"\";
                    }
                    tmpFolderName = tmpFolderName + parts[i];

                    addedBackslash = true;

                    if (!Directory.Exists(Path.Combine(physicalFolderName, tmpFolderName)))
                    {
                        CreateMailFolder(namedUser, physicalFolderName, tmpFolderName);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the assigned name, checks the assignment and creates the missing levels in the
        /// assigned user's store. For example, "Assigned Users.user2.Work.Sub" creates "Work" and
        /// "Work\Sub" for user2.
        /// </summary>
        private void CreateNamedUserAssignedUserImapFolder(string uniqueID, string folderName)
        {
            Check.Require(!folderName.Equals(UserInboxName, StringComparison.InvariantCultureIgnoreCase), "folderName cannot be INBOX");

            String physicalFolderName = String.Empty;
            UserData assignedUser = null;

            ResolveAssignedFolder(folderName, out string assignedUserName, out string assignedUserFolderName);

            Check.Require(DoesNamedUserHavePermissionOnUserFolder(uniqueID, assignedUserName),
                "Named user is not assigned to mailbox [" + assignedUserName + "]");

            assignedUser = mUserDataDAO.GetUser(assignedUserName);

            if (assignedUser != null)
            {
                physicalFolderName = GetUserMailStoreBaseFolder(assignedUser.UserName);

                Check.Require(Directory.Exists(physicalFolderName),
                    "User Mailbox does not exist");
            }

            String[] parts = assignedUserFolderName.Split('.');

            bool addedBackslash = false;
            var tmpFolderName = String.Empty;

            for (int i = 0; i < parts.Length; i++)
            {
                if (addedBackslash)
                {
                    tmpFolderName = tmpFolderName + @"\";
                }
                tmpFolderName = tmpFolderName + parts[i];

                addedBackslash = true;

                if (!Directory.Exists(Path.Combine(physicalFolderName, tmpFolderName)))
                {
                    // Create the physical folder, MailDeliveryFolder entry, Imap subscription for the assigned user
                    CreateMailFolder(assignedUser, physicalFolderName, tmpFolderName);
                    // For every level it creates, this subscribes the assigned user to the full
                    // folder name and the named user to the full assigned name. Repeats are
                    // ignored because the subscribe methods check for existing names.
                    SubscribeImapFolder(assignedUser.UserName, assignedUserFolderName);

                    // Create the Imap subscription for the named user of the assigned user's folder
                    SubscribeNamedUserImapFolder(uniqueID, folderName);
                }
            }
        }

        /// <summary>
        /// Removes a folder that has no subfolders. If the directory exists it must not be shared,
        /// and it is emptied and deleted. Its subscription and folder record are removed in every
        /// case, even when the directory was already gone.
        /// </summary>
        public void DeleteFolder(string userName, string folderName)
        {
            Check.Require(!string.IsNullOrWhiteSpace(userName), "userName is null or empty");
            Check.Require(!folderName.Equals(UserInboxName, StringComparison.InvariantCultureIgnoreCase), "folderName cannot be INBOX");
            Check.Require(!folderName.StartsWith("~"), "Cannot delete a Shared Folder");

            UserData userData = mUserDataDAO.DetermineUser(userName);

            Check.Require(userData != null,
                "MailRepository::DeleteFolder(). UserName[" + userName + "] Has No Associated UserData");

            var userMailStoreBaseFolder = GetUserMailStoreBaseFolder(userData.UserName);

            Check.Require(Directory.Exists(userMailStoreBaseFolder),
                "User Mailbox does not exist");

            var folderToDelete = userMailStoreBaseFolder + @"\" + folderName.Replace('.', '\\');

            if (Directory.Exists(folderToDelete))
            {
                Check.Require(!FolderIsShared(userData.UserName, folderName),
                               "Cannot delete a shared Folder");

                DirectoryInfo directoryInfo = new DirectoryInfo(folderToDelete);

                // Subfolders block deletion, so a parent with children stays on disk.
                Check.Require(directoryInfo.GetDirectories().Length == 0,
                               "Cannot delete folder with sub folders.");

                EmptyFolder(directoryInfo);

                Directory.Delete(folderToDelete);
            }

            var mailDeliveryFolderList = GetUserImapSubscribedFolders(userData.UserName);

            // Matches the exact, case-sensitive name against the subscriptions as
            // GetUserImapSubscribedFolders returns them.
            SubscribedImapFolder subscribedFolder = mailDeliveryFolderList.Where(x => x.FolderName == folderName).FirstOrDefault();

            if (subscribedFolder != null)
            {
                mMailDeliveryFolderDAO.RemoveImapFolderSubscription(subscribedFolder);
            }

            MailDeliveryFolder mailDeliveryFolder = GetMailDeliveryFolder(userData.UserName, folderName);

            if (mailDeliveryFolder != null)
            {
                mMailDeliveryFolderDAO.DeleteUserFolder(mailDeliveryFolder);
            }
        }

        /// <summary>
        /// The named-user version. Assigned names go to DeleteNamedUserAssignedFolder; other names
        /// follow the same steps inside the named user's mailbox.
        /// </summary>
        public void DeleteNamedUserFolder(string uniqueID, string folderName)
        {
            Check.Require(!string.IsNullOrWhiteSpace(uniqueID), "uniqueID is null or empty");
            Check.Require(!folderName.Equals(UserInboxName, StringComparison.InvariantCultureIgnoreCase), "folderName cannot be INBOX");
            Check.Require(!folderName.StartsWith("~"), "Cannot delete a Shared Folder");

            ClientNamedUser namedUser = _namedUserDAO.GetNamedUserByUniqueID(uniqueID);

            Check.Require(namedUser != null,
                "MailRepository::DeleteNamedUserFolder(). UniqueID[" + uniqueID + "] Has No Associated NamedUser data");

            var physicalFolderName = String.Empty;

            if (folderName.StartsWith(namedUserAssignedFolderIndicator))
            {
                DeleteNamedUserAssignedFolder(uniqueID, folderName);
            }
            else
            {
                physicalFolderName = GetUserMailStoreBaseFolder(namedUser.Username);

                Check.Require(Directory.Exists(physicalFolderName),
                    "User Mailbox does not exist");

                var folderToDelete = Path.Combine(physicalFolderName, folderName.Replace('.', '\\'));

                if (Directory.Exists(folderToDelete))
                {
                    Check.Require(!NamedUserFolderIsShared(namedUser.UniqueID, folderName),
                                   "Cannot delete a shared Folder");

                    DirectoryInfo directoryInfo = new DirectoryInfo(folderToDelete);

                    Check.Require(directoryInfo.GetDirectories().Length == 0,
                                   "Cannot delete folder with sub folders.");

                    EmptyFolder(directoryInfo);

                    Directory.Delete(folderToDelete);
                }

                var mailDeliveryFolderList = GetNamedUserImapSubscribedFolders(namedUser.UniqueID);

                SubscribedImapFolder subscribedFolder = mailDeliveryFolderList.Where(x => x.FolderName == folderName).FirstOrDefault();

                if (subscribedFolder != null)
                {
                    mMailDeliveryFolderDAO.RemoveImapFolderSubscription(subscribedFolder);
                }

                MailDeliveryFolder mailDeliveryFolder = GetMailDeliveryFolder(namedUser, folderName);

                if (mailDeliveryFolder != null)
                {
                    mMailDeliveryFolderDAO.DeleteUserFolder(mailDeliveryFolder);
                }
            }
        }

        /// <summary>
        /// After the permission check it deletes the folder in the assigned user's mailbox and
        /// removes three things: the named user's subscription to the assigned name, the assigned
        /// user's own subscription and the folder record.
        /// </summary>
        private void DeleteNamedUserAssignedFolder(string uniqueID, string folderName)
        {
            String imapFolderName;

            Check.Require(!string.IsNullOrWhiteSpace(uniqueID), "uniqueID is null or empty");
            Check.Require(!folderName.Equals(UserInboxName, StringComparison.InvariantCultureIgnoreCase), "folderName cannot be INBOX");

            ClientNamedUser namedUser = _namedUserDAO.GetNamedUserByUniqueID(uniqueID);

            Check.Require(namedUser != null,
                "MailRepository::DeleteNamedUserFolder(). UniqueID[" + uniqueID + "] Has No Associated NamedUser data");

            ResolveAssignedFolder(folderName, out string assignedUser, out imapFolderName);

            Check.Require(DoesNamedUserHavePermissionOnUserFolder(uniqueID, assignedUser),
                "Named user is not assigned to mailbox [" + assignedUser + "]");

            UserData userData = mUserDataDAO.GetUser(assignedUser);

            Check.Require(userData != null,
                "MailRepository::DeleteNamedUserFolder(). User[" + assignedUser + "] Has No Associated User data");

            var physicalFolderName = GetUserMailStoreBaseFolder(userData.UserName);

            Check.Require(Directory.Exists(physicalFolderName),
                "User Mailbox does not exist");

            var folderToDelete = Path.Combine(physicalFolderName, imapFolderName.Replace('.', '\\'));

            if (Directory.Exists(folderToDelete))
            {
                Check.Require(!FolderIsShared(assignedUser, imapFolderName),
                               "Cannot delete a shared Folder");

                DirectoryInfo directoryInfo = new DirectoryInfo(folderToDelete);

                Check.Require(directoryInfo.GetDirectories().Length == 0,
                               "Cannot delete folder with sub folders.");

                EmptyFolder(directoryInfo);

                Directory.Delete(folderToDelete);
            }

            var mailDeliveryFolderList = GetNamedUserImapSubscribedFolders(namedUser.UniqueID);

            SubscribedImapFolder subscribedFolder = mailDeliveryFolderList.Where(x => x.FolderName == folderName).FirstOrDefault();

            if (subscribedFolder != null)
            {
                mMailDeliveryFolderDAO.RemoveImapFolderSubscription(subscribedFolder);
            }

            // Delete the subscribed folder for the assigned user

            var subscribedAssignedUserFolderList = GetUserImapSubscribedFolders(userData.UserName);

            SubscribedImapFolder subscribedAssignedUserFolder = subscribedAssignedUserFolderList.Where(x => x.FolderName == imapFolderName).FirstOrDefault();

            if (subscribedAssignedUserFolder != null)
            {
                mMailDeliveryFolderDAO.RemoveImapFolderSubscription(subscribedAssignedUserFolder);
            }

            MailDeliveryFolder mailDeliveryFolder = GetMailDeliveryFolder(userData.UserName, imapFolderName);

            if (mailDeliveryFolder != null)
            {
                mMailDeliveryFolderDAO.DeleteUserFolder(mailDeliveryFolder);
            }
        }

        /// <summary>
        /// Renames a folder on disk, then updates its record, its child records and the matching
        /// subscriptions. The new name may differ from the old one only in case; otherwise its
        /// directory must not exist yet. Missing parent levels of the new name are created first,
        /// so "A" can become "X.Y.Z" after "X" and "X\Y" are made.
        /// </summary>
        public void RenameFolder(string userName, string currentFolderName, string newFolderName)
        {
            Check.Require(!string.IsNullOrWhiteSpace(userName), "userName is null or empty");
            Check.Require(!string.IsNullOrWhiteSpace(currentFolderName), "currentFolderName is null or empty");
            Check.Require(!currentFolderName.Equals(UserInboxName, StringComparison.InvariantCultureIgnoreCase), "currentFolderName cannot be INBOX");
            Check.Require(!currentFolderName.StartsWith("~"), "Cannot rename a Shared Folder");

            Check.Require(!newFolderName.StartsWith("~"), "Cannot chose a name which begins with a '~' character.");
            Check.Require(!string.IsNullOrWhiteSpace(newFolderName), "newFolderName is null or empty");
            Check.Require(!newFolderName.Equals(UserInboxName, StringComparison.InvariantCultureIgnoreCase), "newFolderName cannot be INBOX");

            UserData userData = mUserDataDAO.DetermineUser(userName);

            Check.Require(userData != null,
                "MailRepository::RenameFolder(). UserName[" + userName + "] Has No Associated UserData");

            var userMailStoreBaseFolder = GetUserMailStoreBaseFolder(userData.UserName);

            Check.Require(Directory.Exists(userMailStoreBaseFolder),
                "User Mailbox does not exist");

            var currentFolder = userMailStoreBaseFolder + @"\" + currentFolderName.Replace('.', '\\');
            var newFolder = userMailStoreBaseFolder + @"\" + newFolderName.Replace('.', '\\');

            Check.Require(Directory.Exists(currentFolder), "currentFolderName does not exist");
            if (!currentFolderName.Equals(newFolderName, StringComparison.InvariantCultureIgnoreCase))
            {
                Check.Require(!Directory.Exists(newFolder), "newFolderName exists");
            }

            //=========================================================

            String[] parts = newFolderName.Split('.');

            bool addedBackslash = false;
            var tmpFolderName = String.Empty;

            // Stops before the last part, because the last level is produced by the move itself. A
            // single-part name skips the loop.
            for (uint i = 0; i < parts.Length - 1; i++)
            {
                if (addedBackslash)
                {
                    tmpFolderName = tmpFolderName + @"\";
                }
                tmpFolderName = tmpFolderName + parts[i];

                addedBackslash = true;

                if (!Directory.Exists(userMailStoreBaseFolder + @"\" + tmpFolderName))
                {
                    CreateMailFolder(userData, userMailStoreBaseFolder, tmpFolderName);
                }
            }

            //===========================================

            // This function is case-sensitive unfortunately

            if (!currentFolderName.Equals(newFolderName, StringComparison.InvariantCultureIgnoreCase))
            {
                // Child directories move with their parent, so only the records and subscriptions
                // below need renaming.
                Directory.Move(currentFolder, newFolder);
            }
            else if (!currentFolderName.Equals(newFolderName, StringComparison.InvariantCulture))
            {
                // A rename that changes only case goes through a temporary sibling named with a
                // GUID, for example "Work" to "Work<guid>" to "WORK".
                string hackDirectory = currentFolder + Guid.NewGuid();
                Directory.Move(currentFolder, hackDirectory);
                Directory.Move(hackDirectory, newFolder);
            }

            //===========================================

            MailDeliveryFolderList userFolders = mMailDeliveryFolderDAO.GetUserFolders(userData.IDUserData);

            // The record is found ignoring case and then given the new name exactly as passed.
            MailDeliveryFolder folder = userFolders.Where(folder => folder.FolderName.Equals(currentFolderName, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

            if (folder != null)
            {
                folder.FolderName = newFolderName;
                mMailDeliveryFolderDAO.UpdateUserFolder(folder);
            }
            else
            {
                Logger.LogError("Unable to find folder [" + currentFolderName + "] for [" + userData.UserName + "]");
            }

            //===========================================

            // Need to do any sub folders
            foreach (var subfolder in (userFolders.Where(folder => folder.FolderName.StartsWith(currentFolderName + ".", StringComparison.InvariantCultureIgnoreCase))))
            {
                // String.Replace swaps the old name text for the new one; renaming "Work" to
                // "Jobs" turns the child "Work.Old" into "Jobs.Old".
                subfolder.FolderName = subfolder.FolderName.Replace(currentFolderName, newFolderName);
                mMailDeliveryFolderDAO.UpdateUserFolder(subfolder);
            }

            //===========================================

            List<SubscribedImapFolder> subscribedFolders = mMailDeliveryFolderDAO.GetSubscribedImapFolders(userData.IDUserData);

            // With no subscriptions at all, this whole step is skipped without logging.
            if (subscribedFolders.Count > 0)
            {
                SubscribedImapFolder subscribedFolder = subscribedFolders.Where(subscribed => subscribed.FolderName.Equals(currentFolderName, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

                if (subscribedFolder != null)
                {
                    mMailDeliveryFolderDAO.UpdateImapFolderSubscription(subscribedFolder, newFolderName);
                }
                else
                {
                    Logger.LogError("Unable to find subscription folder [" + currentFolderName + "] for [" + userData.UserName + "]");
                }

                // Need to do any sub folders
                foreach (var subfolder in (subscribedFolders.Where(subscribed => subscribed.FolderName.StartsWith(currentFolderName + ".", StringComparison.InvariantCultureIgnoreCase))))
                {
                    mMailDeliveryFolderDAO.UpdateImapFolderSubscription(subfolder, subfolder.FolderName.Replace(currentFolderName, newFolderName));
                }
            }
        }

        /// <summary>
        /// Assigned-user names skip the "~" checks and go to RenameNamedUserAssignedUserFolder;
        /// other names are renamed inside the named user's mailbox in the same steps as
        /// RenameFolder.
        /// </summary>
        public void RenameNamedUserFolder(string uniqueID, string currentFolderName, string newFolderName)
        {
            Check.Require(!string.IsNullOrWhiteSpace(uniqueID), "uniqueID is null or empty");
            Check.Require(!string.IsNullOrWhiteSpace(currentFolderName), "currentFolderName is null or empty");
            Check.Require(!currentFolderName.Equals(UserInboxName, StringComparison.InvariantCultureIgnoreCase), "currentFolderName cannot be INBOX");
            if (!currentFolderName.StartsWith(namedUserAssignedFolderIndicator))
            {
                Check.Require(!currentFolderName.StartsWith("~"), "Cannot rename a Shared Folder");
                Check.Require(!newFolderName.StartsWith("~"), "Cannot chose a name which begins with a '~' character.");
            }
            Check.Require(!string.IsNullOrWhiteSpace(newFolderName), "newFolderName is null or empty");
            Check.Require(!newFolderName.Equals(UserInboxName, StringComparison.InvariantCultureIgnoreCase), "newFolderName cannot be INBOX");

            ClientNamedUser namedUser = _namedUserDAO.GetNamedUserByUniqueID(uniqueID);

            Check.Require(namedUser != null,
                "MailRepository::RenameFolder(). NamedUser[" + uniqueID + "] Has No Associated NamedUser Data");
                        
            if (currentFolderName.StartsWith(namedUserAssignedFolderIndicator))
            {
                RenameNamedUserAssignedUserFolder(uniqueID, currentFolderName, newFolderName);
            }
            else
            {
                //============================
                // Perform rename

                var userMailStoreBaseFolder = GetUserMailStoreBaseFolder(namedUser.Username);

                Check.Require(Directory.Exists(userMailStoreBaseFolder),
                    "User Mailbox does not exist");

                var currentFolder = Path.Combine(userMailStoreBaseFolder, currentFolderName.Replace('.', '\\'));
                var newFolder = Path.Combine(userMailStoreBaseFolder, newFolderName.Replace('.', '\\'));

                Check.Require(Directory.Exists(currentFolder), "currentFolderName does not exist");
                if (!currentFolderName.Equals(newFolderName, StringComparison.InvariantCultureIgnoreCase))
                {
                    Check.Require(!Directory.Exists(newFolder), "newFolderName exists");
                }

                //=========================================================

                String[] parts = newFolderName.Split('.');

                bool addedBackslash = false;
                var tmpFolderName = String.Empty;

                for (uint i = 0; i < parts.Length - 1; i++)
                {
                    if (addedBackslash)
                    {
                        tmpFolderName = tmpFolderName + @"\";
                    }
                    tmpFolderName = tmpFolderName + parts[i];

                    addedBackslash = true;

                    if (!Directory.Exists(Path.Combine(userMailStoreBaseFolder, tmpFolderName)))
                    {
                        CreateMailFolder(namedUser, userMailStoreBaseFolder, tmpFolderName);
                    }
                }
                //===========================================

                // This function is case-sensitive unfortunately


                if (!currentFolderName.Equals(newFolderName, StringComparison.InvariantCultureIgnoreCase))
                {
                    Directory.Move(currentFolder, newFolder);
                }
                else if (!currentFolderName.Equals(newFolderName, StringComparison.InvariantCulture))
                {
                    string hackDirectory = currentFolder + Guid.NewGuid().ToString();
                    Directory.Move(currentFolder, hackDirectory);
                    Directory.Move(hackDirectory, newFolder);
                }

                //===========================================

                MailDeliveryFolderList namedUserFolders = mMailDeliveryFolderDAO.GetNamedUserFolders(namedUser.IDNamedUser);

                MailDeliveryFolder folder = namedUserFolders.Where(folder => folder.FolderName.Equals(currentFolderName, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

                if (folder != null)
                {
                    folder.FolderName = newFolderName;
                    mMailDeliveryFolderDAO.UpdateUserFolder(folder);
                }
                else
                {
                    Logger.LogError("Unable to find folder [" + currentFolderName + "] for Named User[" + uniqueID + "]");
                }

                //===========================================

                // Need to do any sub folders
                foreach (var subfolder in (namedUserFolders.Where(folder => folder.FolderName.StartsWith(currentFolderName + ".", StringComparison.InvariantCultureIgnoreCase))))
                {
                    subfolder.FolderName = subfolder.FolderName.Replace(currentFolderName, newFolderName);
                    mMailDeliveryFolderDAO.UpdateUserFolder(subfolder);
                }

                //===========================================

                List<SubscribedImapFolder> subscribedFolders = mMailDeliveryFolderDAO.GetNamedUserSubscribedImapFolders(namedUser.IDNamedUser);

                if (subscribedFolders.Count > 0)
                {
                    SubscribedImapFolder subscribedFolder = subscribedFolders.Where(subscribed => subscribed.FolderName.Equals(currentFolderName, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

                    if (subscribedFolder != null)
                    {
                        mMailDeliveryFolderDAO.UpdateImapFolderSubscription(subscribedFolder, newFolderName);
                    }
                    else
                    {
                        Logger.LogError("Unable to find subscription folder [" + currentFolderName + "] for Named User[" + uniqueID + "]");
                    }

                    // Need to do any sub folders
                    foreach (var subfolder in (subscribedFolders.Where(subscribed => subscribed.FolderName.StartsWith(currentFolderName + ".", StringComparison.InvariantCultureIgnoreCase))))
                    {
                        mMailDeliveryFolderDAO.UpdateImapFolderSubscription(subfolder, subfolder.FolderName.Replace(currentFolderName, newFolderName));
                    }
                }
            }
        }

        /// <summary>
        /// Renames within the current name's assigned mailbox, and only when the named user is
        /// assigned both the old and the new user names; otherwise it does nothing and raises no
        /// error. The new name's user part is used only for that permission check. Only the
        /// assigned user's records and subscriptions are updated here.
        /// </summary>
        private void RenameNamedUserAssignedUserFolder(string uniqueID, string currentFolderName, string newFolderName)
        {
            ResolveAssignedFolder(currentFolderName, out string assignedUserName, out string currentImapFolderName);
            ResolveAssignedFolder(newFolderName, out string newAssignedUserName, out string newImapFolderName);

            if (DoesNamedUserHavePermissionOnUserFolder(uniqueID, assignedUserName) && 
                DoesNamedUserHavePermissionOnUserFolder(uniqueID, newAssignedUserName))
            {
                //============================
                // Perform rename
                var assignedUser = mUserDataDAO.GetUser(assignedUserName);
                if (assignedUser != null)
                {
                    var userMailStoreBaseFolder = GetUserMailStoreBaseFolder(assignedUser.UserName);

                    Check.Require(Directory.Exists(userMailStoreBaseFolder),
                        "User Mailbox does not exist");

                    var currentFolder = Path.Combine(userMailStoreBaseFolder, currentImapFolderName.Replace('.', '\\'));
                    var newFolder = Path.Combine(userMailStoreBaseFolder, newImapFolderName.Replace('.', '\\'));

                    Check.Require(Directory.Exists(currentFolder), "currentFolderName does not exist");
                    if (!currentFolderName.Equals(newFolderName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        Check.Require(!Directory.Exists(newFolder), "newFolderName exists");
                    }

                    //=========================================================

                    String[] parts = newImapFolderName.Split('.');

                    bool addedBackslash = false;
                    var tmpFolderName = String.Empty;

                    for (uint i = 0; i < parts.Length - 1; i++)
                    {
                        if (addedBackslash)
                        {
                            tmpFolderName = tmpFolderName + @"\";
                        }
                        tmpFolderName = tmpFolderName + parts[i];

                        addedBackslash = true;

                        if (!Directory.Exists(Path.Combine(userMailStoreBaseFolder, tmpFolderName)))
                        {
                            CreateMailFolder(assignedUser, userMailStoreBaseFolder, tmpFolderName);
                        }
                    }
                    //===========================================

                    // This function is case-sensitive unfortunately


                    if (!currentFolderName.Equals(newFolderName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        Directory.Move(currentFolder, newFolder);
                    }
                    else if (!currentFolderName.Equals(newFolderName, StringComparison.InvariantCulture))
                    {
                        string hackDirectory = currentFolder + Guid.NewGuid().ToString();
                        Directory.Move(currentFolder, hackDirectory);
                        Directory.Move(hackDirectory, newFolder);
                    }

                    //===========================================

                    MailDeliveryFolderList namedUserFolders = mMailDeliveryFolderDAO.GetUserFolders(assignedUser.IDUserData);

                    MailDeliveryFolder folder = namedUserFolders.Where(folder => folder.FolderName.Equals(currentImapFolderName, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

                    if (folder != null)
                    {
                        folder.FolderName = newImapFolderName;
                        mMailDeliveryFolderDAO.UpdateUserFolder(folder);
                    }
                    else
                    {
                        Logger.LogError("Unable to find folder [" + currentImapFolderName + "] for User[" + assignedUserName + "]");
                    }

                    //===========================================

                    // Need to do any sub folders
                    foreach (var subfolder in (namedUserFolders.Where(folder => folder.FolderName.StartsWith(currentImapFolderName + ".", StringComparison.InvariantCultureIgnoreCase))))
                    {
                        subfolder.FolderName = subfolder.FolderName.Replace(currentImapFolderName, newImapFolderName);
                        mMailDeliveryFolderDAO.UpdateUserFolder(subfolder);
                    }

                    //===========================================

                    List<SubscribedImapFolder> subscribedFolders = mMailDeliveryFolderDAO.GetSubscribedImapFolders(assignedUser.IDUserData);

                    if (subscribedFolders.Count > 0)
                    {
                        SubscribedImapFolder subscribedFolder = subscribedFolders.Where(subscribed => subscribed.FolderName.Equals(currentImapFolderName, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

                        if (subscribedFolder != null)
                        {
                            mMailDeliveryFolderDAO.UpdateImapFolderSubscription(subscribedFolder, newImapFolderName);
                        }
                        else
                        {
                            Logger.LogError("Unable to find subscription folder [" + currentFolderName + "] for User[" + assignedUserName + "]");
                        }

                        // Need to do any sub folders
                        foreach (var subfolder in (subscribedFolders.Where(subscribed => subscribed.FolderName.StartsWith(currentImapFolderName + ".", StringComparison.InvariantCultureIgnoreCase))))
                        {
                            mMailDeliveryFolderDAO.UpdateImapFolderSubscription(subfolder, subfolder.FolderName.Replace(currentImapFolderName, newImapFolderName));
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Returns the folder directory's creation time as whole seconds since the Unix epoch, in
        /// UTC. The value stays the same for the folder's lifetime and changes if the folder is
        /// deleted and created again. For example, a directory created one day after the epoch
        /// gives 86400.
        /// </summary>
        public int GetFolderCreatedPOSIX(string userName, string folderName)
        {
            string physicalFolderName = String.Empty;

            UserData userData = mUserDataDAO.DetermineUser(userName);

            GetPhysicalFolderFromImapFolder(userData, folderName, out physicalFolderName);

            // UWM uses UID Validity to confirm whether it is a previously used folder. Therefore we need to return a 
            // consistant value as well as an accurate one.
            // We shall use the time from the Directory.

            DirectoryInfo di = new DirectoryInfo(physicalFolderName);

            // The epoch value has an unspecified kind, and subtraction ignores kinds, so the
            // result is plain UTC ticks minus epoch ticks.
            TimeSpan ts = di.CreationTimeUtc - (new DateTime(1970, 1, 1));

            return (int)(ts.TotalSeconds);
        }

        public int GetNamedUserFolderCreatedPOSIX(string uniqueID, string folderName)
        {
            string physicalFolderName = String.Empty;

            ClientNamedUser namedUser = _namedUserDAO.GetNamedUserByUniqueID(uniqueID);

            GetPhysicalFolderFromImapFolder(namedUser, folderName, out physicalFolderName);

            // UWM uses UID Validity to confirm whether it is a previously used folder. Therefore we need to return a 
            // consistant value as well as an accurate one.
            // We shall use the time from the Directory.

            DirectoryInfo di = new DirectoryInfo(physicalFolderName);

            TimeSpan ts = di.CreationTimeUtc - (new DateTime(1970, 1, 1));

            return (int)(ts.TotalSeconds);
        }

        /// <summary>
        /// Decided by the name alone: "~" folders get the shared rights and every other folder gets
        /// the owner rights.
        /// </summary>
        public string GetUserRights(string folderName)
        {
            var rights = OWNER_RIGHTS;

            if (folderName.StartsWith(SharedFolderIndicator))
            {
                rights = SHARED_RIGHTS;
            }

            return rights;
        }

        /// <summary>
        /// A "~" folder lists "authuser" with read rights and, when the share resolves, its owner
        /// with full rights. An own folder lists the user with full rights, plus "authuser" if the
        /// folder is shared; that step requires the folder record to exist.
        /// </summary>
        public List<IMAP_Acl_Entry> GetAcl(string userName, string folderName)
        {
            List<IMAP_Acl_Entry> folderACL = new List<IMAP_Acl_Entry>();

            UserData userData = mUserDataDAO.DetermineUser(userName);

            Check.Require(userData != null, "MailRepository::GetAcl(). UserName[" + userName + "] Has No Associated UserData");

            if (folderName.StartsWith(SharedFolderIndicator))
            {
                folderACL.Add(new IMAP_Acl_Entry("authuser", SHARED_RIGHTS));

                string ownerUserName = String.Empty;
                string ownerUserFolderName = String.Empty;

                if (GetUserNameFolderOwner(folderName, out ownerUserName, out ownerUserFolderName))
                {
                    folderACL.Add(new IMAP_Acl_Entry(ownerUserName, OWNER_RIGHTS));
                }
            }
            else
            {
                folderACL.Add(new IMAP_Acl_Entry(userData.UserName, OWNER_RIGHTS));

                if (FolderIsShared(userData.UserName, folderName))
                {
                    folderACL.Add(new IMAP_Acl_Entry("authuser", SHARED_RIGHTS));
                }
            }

            return folderACL;
        }

        /// <summary>
        /// The same as GetAcl, except that the named user appears in the list under its uniqueID.
        /// </summary>
        public List<IMAP_Acl_Entry> GetNamedUserAcl(string uniqueID, string folderName)
        {
            List<IMAP_Acl_Entry> folderACL = new List<IMAP_Acl_Entry>();

            ClientNamedUser namedUser = _namedUserDAO.GetNamedUserByUniqueID(uniqueID);

            Check.Require(namedUser != null, "MailRepository::GetNamedUserAcl(). NamedUser[" + uniqueID + "] Has No Associated NamedData");

            if (folderName.StartsWith(SharedFolderIndicator))
            {
                folderACL.Add(new IMAP_Acl_Entry("authuser", SHARED_RIGHTS));

                string ownerUserName = String.Empty;
                string ownerUserFolderName = String.Empty;

                if (GetUserNameFolderOwner(folderName, out ownerUserName, out ownerUserFolderName))
                {
                    folderACL.Add(new IMAP_Acl_Entry(ownerUserName, OWNER_RIGHTS));
                }
            }
            else
            {
                folderACL.Add(new IMAP_Acl_Entry(uniqueID, OWNER_RIGHTS));

                if (NamedUserFolderIsShared(uniqueID, folderName))
                {
                    folderACL.Add(new IMAP_Acl_Entry("authuser", SHARED_RIGHTS));
                }
            }

            return folderACL;
        }

        /// <summary>
        /// Flag changes on "~" shared folders are ignored without an error. Other folders have
        /// their stored flags replaced.
        /// </summary>
        public void UpdateMessageFlags(string userName, string imapFolderName, IMAP_MessageInfo messageInfo, List<string> flags)
        {
            if (!imapFolderName.StartsWith("~"))
            {
                long emailID = long.Parse(messageInfo.ID);

                if (userName.EqualsIgnoreCase("SYS-NOD32")) userName = "nod32";// once and for all this filthy hack!

                var physicalFolderName = String.Empty;

                UserData userData = mUserDataDAO.DetermineUser(userName);

                GetPhysicalFolderFromImapFolder(userData, imapFolderName, out physicalFolderName);

                UpdateEmailFlags(physicalFolderName, emailID, flags);
            }
        }

        public void UpdateNamedUserMessageFlags(string uniqueID, string imapFolderName, IMAP_MessageInfo messageInfo, List<string> flags)
        {
            if (!imapFolderName.StartsWith("~"))
            {
                long emailID = long.Parse(messageInfo.ID);

                var physicalFolderName = String.Empty;

                ClientNamedUser namedUser = _namedUserDAO.GetNamedUserByUniqueID(uniqueID);

                GetPhysicalFolderFromImapFolder(namedUser, imapFolderName, out physicalFolderName);

                UpdateEmailFlags(physicalFolderName, emailID, flags);
            }
        }

        /// <summary>
        /// Removes every subscription, for all users, whose name equals "~" plus the share name
        /// exactly. Subscriptions to its subfolders, such as "~Team.Plans", are left in place.
        /// </summary>
        public void SharedFolderDeleted(MailDeliverySharedFolder sharedFolder)
        {
            List<SubscribedImapFolder> subscriptions = null;

            mMailDeliveryFolderDAO.GetAllSubscribedImapFolders(out subscriptions);

            var subscribedFolderName = ("~" + sharedFolder.SharedFolderName);

            foreach (var subscribedImapFolder in (subscriptions.Where(c => c.FolderName == subscribedFolderName)))
            {
                mMailDeliveryFolderDAO.RemoveImapFolderSubscription(subscribedImapFolder);
            }
        }

        /// <summary>
        /// Passes the repository base folder to HelperUtils.NTFSEncyptDirectoryAndFiles.
        /// </summary>
        public void EncryptMailboxRepository()
        {
            HelperUtils.NTFSEncyptDirectoryAndFiles(mMailStoreSettingsDAO.GetMailBoxRepositoryBaseFolder());
        }

        #endregion --  control methods

        #endregion -- public methods

        // Legacy Methods

        public bool GetInboxCount(string username, out int unread, out int total)
        {
            // Reads the unread and total counts of the user's Inbox. It returns false with both
            // counts 0 when the user is unknown, the path does not resolve or the query fails.
            var rc = false;
            total = 0;
            unread = 0;
            Logger.LogDetailed("GetInboxCount : " + username);
            try
            {
                var userData = mUserDataDAO.GetUser(username);
                if (userData != null)
                {
                    var path = string.Empty;
                    // deal fully with the distinction between Inbox and INBOX
                    if (GetPhysicalFolderFromImapFolder(userData, UserInboxName, out path))
                    {
                        var dbFile = Path.Combine(path, cMailStoreFolderDB);

                        using (var conn = new SQLiteConnection(GetSqlConnectionString(dbFile)))
                        {
                            using (var cmd = conn.CreateCommand())
                            {
                                // COUNT over a CASE with no ELSE counts only rows without "SEEN"
                                // in Flags; LIKE ignores ASCII case, so "Seen" counts as read. For
                                // example, rows flagged "Seen", "Recent" and "" give Unread 2 and
                                // Total 3.
                                cmd.CommandText = @"SELECT COUNT(CASE WHEN Flags NOT LIKE '%SEEN%' THEN '1' END) as Unread, COUNT(*) as Total FROM tblEmailInfo;";
                                var dt = new System.Data.DataTable();
                                using (var adp = new SQLiteDataAdapter(cmd)) adp.Fill(dt);
                                if (dt.Rows.Count == 1)
                                {
                                    unread = Convert.ToInt32(dt.Rows[0]["Unread"]);
                                    total = Convert.ToInt32(dt.Rows[0]["Total"]);
                                    rc = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("GetInboxCount", ex);
            }
            return rc;
        }

        /// <summary>
        /// Runs the same count query against any database file path given; errors are logged and
        /// reported by returning false.
        /// </summary>
        public bool GetDatabaseFileCounts(string databaseFile, out int unread, out int total)
        {
            var rc = false;
            total = 0;
            unread = 0;
            try
            {
                using (var conn = new SQLiteConnection(GetSqlConnectionString(databaseFile)))
                {
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = @"SELECT COUNT(CASE WHEN Flags NOT LIKE '%SEEN%' THEN '1' END) as Unread, COUNT(*) as Total FROM tblEmailInfo;";
                        var dt = new System.Data.DataTable();
                        using (var adp = new SQLiteDataAdapter(cmd)) adp.Fill(dt);
                        if (dt.Rows.Count == 1)
                        {
                            unread = Convert.ToInt32(dt.Rows[0]["Unread"]);
                            total = Convert.ToInt32(dt.Rows[0]["Total"]);
                            rc = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("GetDatabaseFileCounts", ex);
            }
            return rc;
        }

        /// <summary>
        /// Logs the database size, entry counts and .822 totals for each folder, and sums them per
        /// user and overall. It returns false in every case, so the output is the log.
        /// </summary>
        public bool ReportMailboxFileSizes()
        {
            long TotalDBFileSizeByUser = 0;
            long Total822FileSizeByUser = 0;

            long TotalDBFileSize = 0;
            long Total822FileSize = 0;

            Logger.LogEssential("");
            Logger.LogEssential("");
            Logger.LogEssential("==================================================================");
            Logger.LogEssential("============================================");
            Logger.LogEssential("======================");
            Logger.LogEssential("");
            Logger.LogEssential("ReportMailboxFileSizes");
            Logger.LogEssential("");

            var rc = false;

            var mailStoreBasefolder = mMailStoreSettingsDAO.GetMailBoxRepositoryBaseFolder();

            var userDataList = mUserDataDAO.GetUserList();

            userDataList.ForEach(ud =>
            {
                TotalDBFileSizeByUser = 0;
                Total822FileSizeByUser = 0;

                var userMailStoreBaseFolder = Path.Combine(mailStoreBasefolder, ud.UserName);

                Logger.LogEssential("User Name                                     : " + ud.UserName);

                var emailFilenameListFromDatabase = new List<string>();

                if (Directory.Exists(userMailStoreBaseFolder))
                {
                    // Every .db file at any depth under the user's mailbox root, which covers each
                    // folder's database.
                    var dbFiles = new List<string>(Directory.EnumerateFiles(userMailStoreBaseFolder, "*.db", SearchOption.AllDirectories));

                    dbFiles.ForEach(dbFile =>
                    {
                        var fi = HelperUtils.FileInfoWithRetry(dbFile);

                        int unread, total;

                        GetDatabaseFileCounts(dbFile, out unread, out total);

                        // From here the variable names the current database's folder, where its
                        // .822 files are counted; the list of databases has already been built.
                        userMailStoreBaseFolder = Path.GetDirectoryName(dbFile);

                        // Only files directly in that folder count, so each folder's messages are
                        // counted once.
                        var emailFileList = new List<string>(Directory.EnumerateFiles(userMailStoreBaseFolder, "*.822"));

                        var f = emailFileList
                            .Select(x => HelperUtils.FileInfoWithRetry(x))
                             .ToArray()
                             .Sum(x => x.Length);


                        Logger.LogEssential("MailMessageStore.db path                      :   " + Path.GetDirectoryName(dbFile) + " ");
                        Logger.LogEssential("MailMessageStore.db size (bytes)              :   " + fi.Length + " ");
                        Logger.LogEssential("MailMessageStore.db entries count (unread)    :   " + total + " (" + unread + ") ");
                        Logger.LogEssential("Total number of emails                        :   " + emailFileList.Count.ToString());
                        Logger.LogEssential("Total emails size (bytes)                     :   " + f.ToString());
                        Logger.LogEssential("");

                        TotalDBFileSizeByUser += fi.Length;
                        Total822FileSizeByUser += f;
                    });

                    Logger.LogEssential("User Total .db File size (bytes)              :   " + TotalDBFileSizeByUser + " ");
                    Logger.LogEssential("User Total .822 File size (bytes)             :   " + Total822FileSizeByUser + " ");
                    Logger.LogEssential("User Total (bytes)                            :   " + (TotalDBFileSizeByUser + Total822FileSizeByUser) + " ");
                    Logger.LogEssential("");

                    TotalDBFileSize += TotalDBFileSizeByUser;
                    Total822FileSize += Total822FileSizeByUser;
                }
                else
                {
                    Logger.LogEssential("Database File                                 :   Path does not exist.");
                }

                Logger.LogEssential("");
                Logger.LogEssential("");
            });

            Logger.LogEssential("Grand Total .db File size (bytes)             :   " + TotalDBFileSize + " ");
            Logger.LogEssential("Grand Total .822 File size (bytes)            :   " + Total822FileSize + " ");
            Logger.LogEssential("Grand Total (bytes)                           :   " + (TotalDBFileSize + Total822FileSize) + " ");
            Logger.LogEssential("");
            Logger.LogEssential("======================");
            Logger.LogEssential("============================================");
            Logger.LogEssential("==================================================================");
            Logger.LogEssential("");
            Logger.LogEssential("");


            return rc;
        }

        /// <summary>
        /// Returns every row whose Header_Date falls before the cutoff. It returns an empty table
        /// when the user or folder does not resolve, and null when the query throws.
        /// </summary>
        public DataTable GetEmailListByHeaderDate(string username, string imapFolderName, DateTime beforeDate)
        {
            Logger.LogEssential("GetEmailListByHeaderDate : " + username);

            var dataTable = new System.Data.DataTable();

            try
            {
                var userData = mUserDataDAO.GetUser(username);
                if (userData != null)
                {
                    var path = string.Empty;
                    if (GetPhysicalFolderFromImapFolder(userData, imapFolderName, out path))
                    {
                        var dbFile = Path.Combine(path, cMailStoreFolderDB);

                        using (var conn = new SQLiteConnection(GetSqlConnectionString(dbFile)))
                        {
                            using (var cmd = conn.CreateCommand())
                            {
                                // The quoted yyyyMMdd literal is compared with an INTEGER-affinity
                                // column, so SQLite converts it to a number and the comparison is
                                // numeric.
                                cmd.CommandText = @"SELECT * FROM tblEmailInfo WHERE Header_Date < '" + beforeDate.ToString("yyyyMMdd") + "';";

                                using (var adp = new SQLiteDataAdapter(cmd)) adp.Fill(dataTable);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("GetEmailListByHeaderDate", ex);
                dataTable = null;
            }

            return dataTable;
        }

#region -- private methods


        #region -- checking folders

        /// <summary>
        /// At Start, recreates the directory and an empty database for every ordinary-user folder
        /// record in the system database whose directory is missing. It reads the database file
        /// directly rather than through the DAOs.
        /// </summary>
        private void CheckForMissingUserFolders(string BaseDirectory)
        {
            Logger.LogEssential("Checking known folders exist.");

            DataTable dataTable = new DataTable();

            if (GetUserFolders(BaseDirectory, ref dataTable))
            {
                foreach (DataRow row in dataTable.Rows)
                {

                    var mailStoreFolderPath = mMailStoreSettingsDAO.GetMailBoxRepositoryBaseFolder();

                    var ufUserName = row["UserName"].ToString();

                    var ufFolderName = row["FolderName"].ToString();

                    ufFolderName = ufFolderName.Replace('.', '\\');

                    string folderPath = Path.Combine(mailStoreFolderPath, ufUserName, ufFolderName);

                    Logger.LogEssential("Checking " + ufUserName + " " + ufFolderName);

                    if (!Directory.Exists(folderPath))
                    {
                        Logger.LogEssential("Path does not exist!!!");

                        Logger.LogEssential($"Creating path : " + folderPath);

                        Directory.CreateDirectory(folderPath);

                        Logger.LogEssential($"Creating MailMessageStore.db");

                        // The directory was just created, so the new database here has nothing to
                        // drop.
                        CreateMailFolderDBFile(folderPath);
                    }
                }
            }
        }

        /// <summary>
        /// The named-user counterpart, taking user names from the named-user table.
        /// </summary>
        private void CheckForMissingNamedUserFolders(string baseDir)
        {
            Logger.LogEssential("Checking known folders exist.");

            DataTable dataTable = new DataTable();

            if (GetNamedUserFolders(baseDir, ref dataTable))
            {
                foreach (DataRow row in dataTable.Rows)
                {

                    var mailStoreFolderPath = mMailStoreSettingsDAO.GetMailBoxRepositoryBaseFolder();

                    var ufUserName = row["Username"].ToString();

                    var ufFolderName = row["FolderName"].ToString();

                    ufFolderName = ufFolderName.Replace('.', '\\');

                    string folderPath = Path.Combine(mailStoreFolderPath, ufUserName, ufFolderName);

                    Logger.LogEssential("Checking " + ufUserName + " " + ufFolderName);

                    if (!Directory.Exists(folderPath))
                    {

                        Logger.LogEssential($"Creating path : " + folderPath);

                        Directory.CreateDirectory(folderPath);

                        Logger.LogEssential($"Creating MailMessageStore.db");

                        CreateMailFolderDBFile(folderPath);
                    }
                }
            }
        }

        /// <summary>
        /// Reads Data\EncoreClientMail\SystemData.db under the given root. Records with IDNamedUser
        /// 0 belong to ordinary users. Exceptions are not caught here, so they reach Start.
        /// </summary>
        private bool GetUserFolders(string BaseDir, ref DataTable dataTable)
        {
            bool result = false;

            var fullDir = Path.Combine(BaseDir, "Data");
            fullDir = Path.Combine(@fullDir, "EncoreClientMail");
            fullDir = Path.Combine(@fullDir, "SystemData.db");

            using (var conn = new SQLiteConnection(GetSqlConnectionString(fullDir)))
            {
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = @"SELECT B.UserName, A.FolderName FROM tblMailDeliveryFolder as A LEFT JOIN tblUserData AS B ON A.IDUserData = B.IDUserData WHERE IDNamedUser = 0;";

                    using (var adp = new SQLiteDataAdapter(cmd))
                    {
                        // as this is to be returned we dont need to dispose of it at the end of the method.

                        adp.Fill(dataTable);
                    }

                    result = true;
                }
            }
            return result;
        }
        /// <summary>
        /// Records with IDUserData 0 belong to named users; the join brings in each one's Username.
        /// </summary>
        private bool GetNamedUserFolders(string baseDir, ref DataTable dataTable)
        {
            bool result = false;

            var fullDir = Path.Combine(@baseDir, "Data");
            fullDir = Path.Combine(@fullDir, "EncoreClientMail");
            fullDir = Path.Combine(@fullDir, "SystemData.db");

            using (var conn = new SQLiteConnection(GetSqlConnectionString(fullDir)))
            {
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = @"SELECT B.Username, A.FolderName FROM tblMailDeliveryFolder as A LEFT JOIN tblnameduserdata AS B ON A.IDNamedUser = B.IDNamedUser WHERE A.IDUserData = 0;";

                    using (var adp = new SQLiteDataAdapter(cmd))
                    {
                        // as this is to be returned we dont need to dispose of it at the end of the method.

                        adp.Fill(dataTable);
                    }

                    result = true;
                }
            }
            return result;
        }

        #endregion -- checking folders

        /// <summary>
        /// Splits an assigned name into the user and the folder. The prefix text is removed and the
        /// rest is cut at its first dot, so "Assigned Users.user2.Inbox.Work" gives "user2" and
        /// "Inbox.Work". A name with no dot after its first character leaves both outputs empty.
        /// </summary>
        public void ResolveAssignedFolder(string folderName, out string assignedUser, out string imapFolderName)
        {
            assignedUser = string.Empty;
            imapFolderName = string.Empty;

            // Make sure that folderName contains at least one . as this can happen in responses to ListFolder commands
            if (folderName.IndexOf('.') > 0)
            {
                folderName = folderName.Replace(namedUserAssignedFolderIndicator, string.Empty);

                assignedUser = folderName.Substring(0, folderName.IndexOf('.'));
                imapFolderName = folderName.Substring(folderName.IndexOf('.') + 1);
            }
        }

        /// <summary>
        /// True when any assignment of the named user names this mailbox, ignoring case.
        /// </summary>
        public bool DoesNamedUserHavePermissionOnUserFolder(string uniqueID, string username)
        {
            return _namedUserDAO.GetNamedUserAssignments(uniqueID).Any((assignment) =>
            {
                return (assignment.MailboxUsername.Equals(username, StringComparison.InvariantCultureIgnoreCase));
            });
        }

        /// <summary>
        /// Copies within one assigned mailbox. A target with no dot resolves to no user and is
        /// taken as a folder of the source user. For example, source "Assigned Users.user2.Inbox"
        /// with target "Archive" copies user2's Inbox message into user2's Archive.
        /// </summary>
        private void CopyNamedUserAssignedFolderMessage(string sourceFolderName, string targetFolderName, IMAP_MessageInfo msgInfo)
        {
            ResolveAssignedFolder(sourceFolderName, out string sourceUsername, out string sourceFolder);
            ResolveAssignedFolder(targetFolderName, out string targetUsername, out string targetFolder);

            // If the target is a non-assigned folder then the targetFolderName will not be in assigned format
            if (string.IsNullOrEmpty(targetUsername) && !string.IsNullOrEmpty(sourceUsername))
            {
                targetUsername = sourceUsername;
                targetFolder = targetFolderName;
            }

            Check.Require(sourceUsername.Equals(targetUsername, StringComparison.InvariantCultureIgnoreCase),
                "Source and Target users should be the same for assigned user message moving.");

            CopyMessage(sourceUsername, sourceFolder, targetFolder, msgInfo);
        }



        #endregion -- private methods
    }
}
