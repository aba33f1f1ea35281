/*
 * Keeps one shared mail service that owns the SMTP, POP3 and IMAP servers, a POP3 sync worker and
 * the mailbox repository, and passes mailbox requests on to the repository. GetInstance builds it
 * once. Its constructor hooks the user, named-user and shared-folder events, so mailboxes are
 * added, updated or removed as those records change. Start runs the sync worker first, then a
 * start-up check that rebuilds folder records from disk, then each server whose service flag is
 * set, and the repository last. Stop shuts down the repository, all three servers and the sync
 * worker.
 */
using EncoreClientLibrary.Interfaces;
using Ixmeren.TraceLib;
using System.Collections.Generic;
using EncoreClientLibrary.Types;
using EncoreUtils;
using Chilkat;
using System.IO;
using System;

namespace EncoreClientLibrary.MailStore
{
    /// <summary>
    /// MailStore.
    /// </summary>
    public class MailStore : IMailStore
    {
        #region Singleton

        private H2OSmtpServer mSmtpServer;

        private H2OPop3Server mPop3Server;

        private H2OImapServer mImapServer;

        private IUserDataDAO mUserDataDAO;

        private IMailSettingsDAO mMailSettingsDAO;

        private MailBoxRepository mMailBoxRepository;

        /// <summary>
        /// The single shared instance. GetInstance sets it on its first successful call, and
        /// ClearMailStore resets it to null.
        /// </summary>
        private static MailStore cMailStore = null;

        private IMailDeliveryFolderDAO mMailDeliveryFolderDAO;

        private INamedUserDAO _namedUserDAO;

        private IxmerenPOP3Sync mIxmerenPOP3Sync;

        /// <summary>
        /// Private, so instances come only from GetInstance. The subscriptions at the end route
        /// later user, named-user and shared-folder changes into the handlers below.
        /// </summary>
        private MailStore(IMailSettingsDAO mailSettingsDAO, IUserDataDAO userDataDAO, IMailDeliveryFolderDAO mailDeliveryFolderDAO, MailBoxRepository mailBoxRepository, INamedUserDAO namedUserDAO)
        {
            mSmtpServer = H2OSmtpServer.GetInstance(mailSettingsDAO, mailBoxRepository, userDataDAO, namedUserDAO);

            mPop3Server = H2OPop3Server.GetInstance(mailSettingsDAO, mailBoxRepository, userDataDAO, namedUserDAO);

            mImapServer = H2OImapServer.GetInstance(mailSettingsDAO, mailBoxRepository, userDataDAO, namedUserDAO);

            mMailSettingsDAO = mailSettingsDAO;

            mUserDataDAO = userDataDAO;

            mMailDeliveryFolderDAO = mailDeliveryFolderDAO;

            mMailBoxRepository = mailBoxRepository;

            _namedUserDAO = namedUserDAO;

            mIxmerenPOP3Sync = new IxmerenPOP3Sync(userDataDAO, mailSettingsDAO, mailBoxRepository);

            mUserDataDAO.OnUserDataEvent += new EncoreUserDataEventHandler(mUserDataDAO_OnUserDataEvent);

            mMailDeliveryFolderDAO.OnSharedFolderEvent += new MailDeliverySharedFolderEventHandler(mMailDeliveryFolderDAO_OnSharedFolderEvent);

            _namedUserDAO.OnNamedUserEvent += new ClientNamedUser.EncoreClientNamedUserEventHandler(_namedUserDAO_OnNamedUserEvent);
        }

        /// <summary>
        /// Keeps an ordinary user's mailbox in step with user records. Insert and Update both
        /// create a missing mailbox, but only for users whose IDGateway is 0. An update to a user
        /// who already has a mailbox does nothing here. Delete removes the mailbox only if one
        /// exists.
        /// </summary>
        private void mUserDataDAO_OnUserDataEvent(object sender, EncoreUserDataEventArgs e) {
            if (e.EventType == EventTypeEnum.Insert || e.EventType == EventTypeEnum.Update) {
                if (e.EventObject.IDGateway == 0 && !IsMailBoxPresent(e.EventObject.UserName)) {
                    this.AddMailBox(e.EventObject);
                }
            } else if (e.EventType == EventTypeEnum.Delete) {
                if (this.IsMailBoxPresent(e.EventObject.UserName)) {
                    this.DeleteMailBox(e.EventObject);
                }
            }
        }

        /// <summary>
        /// Follows the same pattern for named users, with two differences: Update changes an
        /// existing mailbox instead of creating a missing one, and there is no gateway filter.
        /// </summary>
        private void _namedUserDAO_OnNamedUserEvent(object sender, ClientNamedUser.EncoreClientNamedUserEventArgs e) {
            if(e.EventType == EventTypeEnum.Insert) {
                if(!IsMailBoxPresent(e.EventObject)) {
                    AddMailBox(e.EventObject);
                }
            }
            else if(e.EventType == EventTypeEnum.Update) {
                if(IsMailBoxPresent(e.EventObject)) {
                    UpdateNamedUserMailBox(e.EventObject);
                }
            }
            else if(e.EventType == EventTypeEnum.Delete) {
                if(this.IsMailBoxPresent(e.EventObject)) {
                    DeleteMailBox(e.EventObject);
                }
            }
        }

        /// <summary>
        /// Only shared-folder deletions reach the repository; inserts and updates are ignored.
        /// </summary>
        private void mMailDeliveryFolderDAO_OnSharedFolderEvent(object sender, MailDeliverySharedFolderEventArgs e)
        {
            if (e.EventType == EventTypeEnum.Delete)
            {
                this.mMailBoxRepository.SharedFolderDeleted(e.EventObject);
            }
        }

        /// <summary>
        /// Gets default instance for this class.
        /// </summary>
        public static MailStore GetInstance(IMailSettingsDAO mailStoreSettingsDAO, IUserDataDAO userDataDAO, IMailDeliveryFolderDAO mailDeliveryFolderDAO, INamedUserDAO namedUserDAO)
        {
            // The repository's GetInstance runs on every call, even when the store already exists.
            // The DAO arguments build the store only on the first call and are ignored afterwards.
            try
            {

                MailBoxRepository mailBoxRepository = MailBoxRepository.GetInstance(mailStoreSettingsDAO, mailDeliveryFolderDAO, userDataDAO, namedUserDAO);

                if (cMailStore == null)
                {
                    cMailStore = new MailStore(mailStoreSettingsDAO, userDataDAO, mailDeliveryFolderDAO, mailBoxRepository, namedUserDAO);
                }
            }
            catch (Exception xcp)
            {
                // The failure is logged and rethrown. If construction threw, cMailStore stays null
                // and a later call tries again.
                EncoreUtils.TraceLogger.WriteException("MailStore::GetInstance", xcp);
                throw xcp;
            }
            return cMailStore;
        }


        /// <summary>
        /// Only drops the shared reference. The next GetInstance call constructs a new store, which
        /// subscribes to the DAO events again.
        /// </summary>
        public static void ClearMailStore()
        {
            if (cMailStore != null)
            {
                cMailStore = null;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Both StoreMsg overloads log the call and hand the user name, together with either a file
        /// path or a parsed Email, to the repository.
        /// </summary>
        public void StoreMsg(string userName, string fileName)
        {
            Logger.LogDetailed("MailStore::StoreMsg(). UserName[" + userName + "] FileName[" + fileName + "]");

            this.mMailBoxRepository.StoreMsg(userName, fileName);
        }

        public void StoreMsg(string userName, Email email)
        {
            Logger.LogDetailed("MailStore::StoreMsg(). UserName[" + userName + "]");

            mMailBoxRepository.StoreMsg(userName, email);
        }

        /// <summary>
        /// Adds mail box.
        /// </summary>        
        public void AddMailBox(UserData userData)
        {
            // Because of the null-conditional, a null userData is logged with an empty name, and
            // the repository still receives the null.
            Logger.LogDetailed("MailStore::AddMailBox(). UserName[" + userData?.UserName + "]");

            mMailBoxRepository.AddMailBox(userData);
        }

        /// <summary>
        /// Deletes mail box.
        /// </summary>        
        public void DeleteMailBox(UserData userData)
        {
            Logger.LogDetailed("MailStore::DeleteMailBox(). UserName[" + userData?.UserName + "]");

            mMailBoxRepository.DeleteMailBox(userData);
        }

        /// <summary>
        /// Determines specified mail box is exits or not.
        /// </summary>        
        public bool IsMailBoxPresent(string userName)
        {
            return mMailBoxRepository.IsMailBoxPresent(userName);
        }

        public void AddMailBox(ClientNamedUser namedUser) {
            Logger.LogDetailed("MailStore::AddMailBox(). NamedUser[" + namedUser?.Username + "]");

            mMailBoxRepository.AddMailBox(namedUser);
        }

        public void UpdateNamedUserMailBox(ClientNamedUser namedUser) {
            Logger.LogDetailed("MailStore::UpdateNamedUserMailBox(). NamedUser[" + namedUser?.Username + "]");

            mMailBoxRepository.UpdateNamedUserMailBox(namedUser);
        }

        /// <summary>
        /// Deletes mail box.
        /// </summary>        
        public void DeleteMailBox(ClientNamedUser namedUser) {
            Logger.LogDetailed("MailStore::DeleteMailBox(). NamedUser[" + namedUser?.UniqueID + "]");

            mMailBoxRepository.DeleteMailBox(namedUser);
        }

        /// <summary>
        /// Determines specified mail box is exits or not.
        /// </summary>        
        public bool IsMailBoxPresent(ClientNamedUser namedUser) {
            return mMailBoxRepository.IsMailBoxPresent(namedUser);
        }

        /// <summary>
        /// Starts mail service.
        /// </summary>        
        public void Start()
        {
            Logger.LogEssential("MailStore::Start()");

            // Started first, so that Stop finds it running even when a server below fails to start (its first pass
            // comes minutes later).
            mIxmerenPOP3Sync.Start();

            // Runs synchronously before any server starts, so folder records are rebuilt from disk
            // first.
            PreStartCheck();

            // Each service flag is read from the settings again. A server whose flag is clear is
            // not started here, but Stop still calls Stop on all three.
            if (mMailSettingsDAO.GetEncoreServices().HasFlag(EncoreServicesEnum.SMTP)) {
                Logger.LogEssential("SMTP Enabled");
                mSmtpServer.Start();
            } else
                Logger.LogEssential("SMTP Disabled");

            if (mMailSettingsDAO.GetEncoreServices().HasFlag(EncoreServicesEnum.POP3)) {
                Logger.LogEssential("POP3 Enabled");
                mPop3Server.Start();
            } else
                Logger.LogEssential("POP3 Disabled");

            if (mMailSettingsDAO.GetEncoreServices().HasFlag(EncoreServicesEnum.IMAP)) {
                Logger.LogEssential("IMAP Enabled");
                mImapServer.Start();
            } else
                Logger.LogEssential("IMAP Disabled");

            Logger.LogEssential("mMailBoxRepository::Start()");

            mMailBoxRepository.Start();

            Logger.LogEssential("mMailBoxRepository::Start() Complete");

            Logger.LogEssential("MailStore::Start() : Complete");
        }

        /// <summary>
        /// Repository encryption is queued on a thread-pool task and not awaited. It runs alongside
        /// the fixup and the server start-up that follow, and any exception it throws stays inside
        /// that task.
        /// </summary>
        private void PreStartCheck() {
            Logger.LogDiagnostic("Pre Start Check");

            System.Threading.Tasks.Task.Run(() => {
                mMailBoxRepository.EncryptMailboxRepository();
            });

            Logger.LogDiagnostic("FixupUsers check");

            var deleteUserBoxes = mMailSettingsDAO.GetFixupUsers();

            // The fixup always runs; the stored flag only decides whether existing folder records
            // are deleted first. The flag is cleared after a deleting pass returns. If FixupUsers
            // throws, the flag stays set and the next start deletes again.
            FixupUsers(deleteUserBoxes);

            if (deleteUserBoxes == true)
                mMailSettingsDAO.SetFixupUsers(false);
        }

        /// <summary>
        /// Rebuilds folder records from the folders on disk for every user except "administrator"
        /// and for every named user. With delete set, the webmail system.db file and each owner's
        /// folder records are removed first. Each subfolder on disk, at any depth, is then
        /// registered in the database only. An owner with no folder on disk gets a new mailbox
        /// through AddMailBox.
        /// </summary>
        private void FixupUsers(bool delete) {
            Logger.LogEssential(string.Format("Fixup Users [delete={0}]", delete));

            if (delete == true) {
                string mailDBFile = string.Concat(HelperUtils.HostDataPath, "\\WebMail\\system.db");

                Logger.LogEssential("Removing " + mailDBFile);

                HelperUtils.DeleteFile(mailDBFile);
            }

            foreach (UserData userData in mUserDataDAO.UserList) {
                if (userData.UserName == "administrator")
                    continue;

                Logger.LogEssential("User: " + userData.UserName);

                if (delete == true) {
                    Logger.LogEssential("Removing Folders");

                    mMailDeliveryFolderDAO.DeleteAllFolders(userData.IDUserData);
                }

                string userFolder = string.Format("{0}\\{1}", mMailSettingsDAO.GetMailBoxRepositoryBaseFolder(), userData.UserName);

                if (Directory.Exists(userFolder)) {

                    // AllDirectories also returns nested folders, so both "Inbox" and "Inbox\Work"
                    // get their own record.
                    var folders = Directory.GetDirectories(userFolder, "*", SearchOption.AllDirectories);
                    foreach (var folder in folders) {
                        // The relative path is stored with '\' separators, e.g.
                        // "base\\bob\\Inbox\\Work" becomes "Inbox\\Work" (Mono joins what it finds with '/').
                        string folderString = folder.Substring(userFolder.Length + 1).Replace('/', '\\');

                        mMailBoxRepository.CreateMailFolderDBOnly(userData, folderString);
                    }

                } else {
                    Logger.LogEssential("Creating Inbox");

                    AddMailBox(userData);
                }
            }

            foreach (ClientNamedUser namedUser in _namedUserDAO.GetNamedUsersList()) {
                Logger.LogEssential("Named User: " + namedUser.UniqueID);

                if (delete == true) {
                    Logger.LogEssential("Removing Named User Folders");

                    mMailDeliveryFolderDAO.DeleteAllNamedUserFolders(namedUser.IDNamedUser);
                }

                // Named-user folders are keyed by UniqueID, and the relative path is cut the same
                // way as for ordinary users.
                string namedUserFolder = Path.Combine(mMailSettingsDAO.GetMailBoxRepositoryBaseFolder(), namedUser.UniqueID);

                if (Directory.Exists(namedUserFolder)) {

                    var folders = Directory.GetDirectories(namedUserFolder, "*", SearchOption.AllDirectories);
                    foreach (var folder in folders) {
                        string folderString = folder.Substring(namedUserFolder.Length + 1).Replace('/', '\\');

                        mMailBoxRepository.CreateMailFolderDBOnly(namedUser, folderString);
                    }
                } else {
                    Logger.LogEssential("Creating Inbox For Named User");

                    AddMailBox(namedUser);
                }
            }

            Logger.LogEssential("Fixup Named Users complete");
        }

        /// <summary>
        /// Updates Inbox counts at start up
        /// </summary>
        public void UpdateInboxCounts() {
            // For each user with IDPrimaryEmail above 0, copies the unread and total Inbox counts
            // into the record and saves it quietly. Users for whom GetInboxCount returns false
            // keep their old counts. An exception ends the whole pass and is logged but not
            // rethrown, so users already processed keep their new counts.
            try {
                Logger.LogEssential("Updating inbox counts");

                foreach (UserData userData in mUserDataDAO.GetUserList()) {
                    if (userData.IDPrimaryEmail > 0) {
                        if (mMailBoxRepository.GetInboxCount(userData.UserName, out int unreadCount, out int totalCount)) {
                            userData.InboxUnread = unreadCount;

                            userData.InboxTotal = totalCount;

                            Logger.LogDiagnostic(string.Format("User {0} Unread {1} Total {2}", userData.UserName, unreadCount, totalCount));

                            mUserDataDAO.SaveUserQuiet(userData);
                        }
                    }
                }
            } catch (Exception xcp) {
                Logger.LogException("UpdateInboxCounts", xcp);
            }
        }

        /// <summary>
        /// Stops mail service.
        /// </summary>        
        public void Stop()
        {
            // Stops the repository first, then all three servers whatever their flags, and the
            // sync worker last.
            Logger.LogDiagnostic("MailStore::Stop()");

            mMailBoxRepository.Stop();

            mSmtpServer.Stop();

            mPop3Server.Stop();

            mImapServer.Stop();

            mIxmerenPOP3Sync.Stop();
        }

        public List<string> GetMailBoxNames() {
            return mMailBoxRepository.GetMailBoxNames();
        }
        #endregion
    }
}
