/*
 * Runs an IMAP server on the LumiSoft IMAP_Server and answers each session's commands from a
 * MailBoxRepository. Start creates the server and hooks its error and session-created events.
 * LoadSettings then applies ports, limits and greeting from IMailSettingsDAO and starts listening.
 * For each new connection, ImapServer_SessionCreated binds every command event of the session to a
 * handler here and registers four SASL mechanisms that authenticate through MailboxUtils. The
 * folder and message handlers branch on IsNamedUser, using the NamedUser repository methods keyed
 * by GetNamedUserUniqueID or the methods keyed by the authenticated user name. Handlers with a try
 * block either turn a failure into a tagged NO response or log it and rethrow it to the session.
 */
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreUtils;
using Ixmeren.PacketStore.ClientLib;
using Ixmeren.TraceLib;
using LumiSoft.Net;
using LumiSoft.Net.AUTH;
using LumiSoft.Net.IMAP;
using LumiSoft.Net.IMAP.Server;
using LumiSoft.Net.IO;
using LumiSoft.Net.Log;
using LumiSoft.Net.Mail;
using LumiSoft.Net.MIME;
using LumiSoft.Net.TCP;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Logger = Ixmeren.TraceLib.Logger;

namespace EncoreClientLibrary.MailStore
{
    /// <summary>
    /// A single shared instance is obtained through GetInstance. The private constructor only
    /// stores dependencies, and nothing listens until Start is called.
    /// </summary>
    class H2OImapServer
    {
        /// <summary>
        /// Stays null until Start creates it. Stop disposes it but keeps the reference, and the
        /// next Start replaces it with a fresh instance.
        /// </summary>
        private IMAP_Server mLumiImapServer;

        /// <summary>
        /// Source of the ports, TLS switch, connection limits and greeting, which LoadSettings
        /// reads on each successful Start.
        /// </summary>
        private IMailSettingsDAO mMailSettingsDAO;
        /// <summary>
        /// Backing store for the folder, subscription, ACL, rights and message operations the
        /// session handlers perform.
        /// </summary>
        private MailBoxRepository mMailBoxRepository;
        /// <summary>
        /// Used for authentication, folder pattern matching, log forwarding and invalid-login
        /// handling.
        /// </summary>
        private MailboxUtils mMailboxUtils;
        /// <summary>
        /// True between a successful Start and the next Stop. Both methods check it, so a second
        /// Start while running or a Stop while stopped does nothing.
        /// </summary>
        private bool mIsRunning;
        /// <summary>
        /// Holds the instance created by the first GetInstance call.
        /// </summary>
        private static H2OImapServer cH2OImapServer;

        private H2OImapServer(IMailSettingsDAO mailStoreSettingsDAO, MailBoxRepository mailBoxRepository, IUserDataDAO userDataDAO, INamedUserDAO namedUserDAO)
        {
            mLumiImapServer = null;
            mMailSettingsDAO = mailStoreSettingsDAO;
            mMailBoxRepository = mailBoxRepository;
            // MailboxUtils is built here from the user, settings and named-user sources, so the
            // handlers reach those sources only through it.
            mMailboxUtils = new MailboxUtils(userDataDAO, mailStoreSettingsDAO, namedUserDAO);
            mIsRunning = false;
        }

        /// <summary>
        /// Returns the existing instance when there is one, so only the first call's arguments are
        /// used. A later call passing different DAOs still gets the instance wired to the first
        /// ones.
        /// </summary>
        public static H2OImapServer GetInstance(IMailSettingsDAO mailStoreSettingsDAO, MailBoxRepository mailBoxRepository, IUserDataDAO userDataDAO, INamedUserDAO namedUserDAO)
        {
            if (cH2OImapServer == null)
            {
                cH2OImapServer = new H2OImapServer(mailStoreSettingsDAO, mailBoxRepository, userDataDAO, namedUserDAO);
            }
            return cH2OImapServer;
        }

        /// <summary>
        /// Called from Start after the IMAP_Server exists and its handlers are attached, so
        /// mLumiImapServer is non-null here. Builds the bindings, copies limits, idle timeout,
        /// bad-command limit and greeting onto the server, starts it, then attaches a LumiSoft
        /// logger.
        /// </summary>
        private void LoadSettings()
        {
            int imapPort = mMailSettingsDAO.GetImap4Port();
            HelperUtils.OperatingPortHelper("IMAP Port", imapPort);
            // The plain IMAP port is always bound. The flag passed to GenerateIPBindInfo is false
            // for it and true for the TLS port below.
            IPBindInfo imapPortSecure = mMailSettingsDAO.GenerateIPBindInfo(imapPort, false);
            var bindings = new List<IPBindInfo>();
            bindings.Add(imapPortSecure);
            // The second binding exists only when TLS is enabled. With TLS off the array holds one
            // entry; with it on, it holds two: the plain port and the TLS port read from settings.
            if(mMailSettingsDAO.GetEnableTLS())
            {
                int imapsPort = mMailSettingsDAO.GetImap4PortTLS();
                HelperUtils.OperatingPortHelper("IMAP Port TLS", imapsPort);
                IPBindInfo imapsPortSecure = mMailSettingsDAO.GenerateIPBindInfo(imapsPort, true);
                bindings.Add(imapsPortSecure);
            }
            // Bindings and the limits below are assigned before Start so the server begins
            // listening with them in place.
            mLumiImapServer.Bindings = bindings.ToArray();
            mLumiImapServer.MaxConnections = mMailSettingsDAO.GetImapMaxConnections();
            mLumiImapServer.MaxConnectionsPerIP = mMailSettingsDAO.GetImapMaxConnectionsPerIP();
            mLumiImapServer.SessionIdleTimeout = mMailSettingsDAO.GetImapSessionIdleTimeout();
            mLumiImapServer.MaxBadCommands = mMailSettingsDAO.GetImapMaxBadCommands();
            mLumiImapServer.GreetingText = mMailSettingsDAO.GetImapGreetingText();
            // From here the server accepts connections, and each new one raises SessionCreated,
            // which ImapServer_SessionCreated handles.
            mLumiImapServer.Start();

            mLumiImapServer.Logger = new LumiSoft.Net.Log.Logger();
            // Every log entry the library writes is passed to Logger_WriteLog.
            mLumiImapServer.Logger.WriteLog += Logger_WriteLog;
        }

        /// <summary>
        /// Hands each library log entry to MailboxUtils.WriteLog with the [IMAP] prefix so IMAP
        /// entries are marked in the shared log.
        /// </summary>
        private void Logger_WriteLog(object sender, WriteLogEventArgs e)
        {
            mMailboxUtils.WriteLog("[IMAP]", e);
        }

        /// <summary>
        /// Server-level errors are only logged. They don't stop the server or change mIsRunning.
        /// </summary>
        private void OnServer_SysError(object sender, Error_EventArgs e)
        {
            Logger.LogException("H2OImapServer::OnServer_SysError", e.Exception);
        }

        /// <summary>
        /// Handles the plain IMAP LOGIN command by setting IsAuthenticated from
        /// MailboxUtils.Authenticate. This overload returns no named user, so no NamedUserUniqueID
        /// tag is stored on this path.
        /// </summary>
        public void ImapServer_Session_Login(object sender, IMAP_e_Login e)
        {
            e.IsAuthenticated = mMailboxUtils.Authenticate(e.UserName, e.Password, false);
        }
        
        /// <summary>
        /// Answers NAMESPACE with a personal namespace that has an empty prefix and no other-users
        /// namespace. It also returns a shared namespace with the prefix "Assigned Users.". Both
        /// entries use the repository's folder separator.
        /// </summary>
        public void ImapServer_Session_Namespace(object sender, IMAP_e_Namespace e)
        {
            IMAP_r_u_Namespace ns =
                    new IMAP_r_u_Namespace(new IMAP_Namespace_Entry[] { new IMAP_Namespace_Entry("", MailBoxRepository.FolderSeperatorChar) },
                        null,
                        new IMAP_Namespace_Entry[] { new IMAP_Namespace_Entry("Assigned Users.", MailBoxRepository.FolderSeperatorChar) }
                    );
            e.NamespaceResponse = ns;
        }

        /// <summary>
        /// Answers LSUB from the stored subscription list of the named user or the authenticated
        /// user. A folder is returned when it starts with the reference name, ignoring case, and
        /// also matches the mailbox pattern through FolderMatches. Any folder passes the first test
        /// when the reference is empty. Failures are logged and rethrown instead of becoming a NO
        /// response.
        /// </summary>
        public void ImapServer_Session_LSub(object sender, IMAP_e_LSub e)
        {
            try
            {
                IMAP_Session session = (IMAP_Session)sender;
                List<SubscribedImapFolder> subscribedFolders = new List<SubscribedImapFolder>();
                // Named-user sessions are looked up by their unique ID and other sessions by the
                // authenticated identity's name. Every handler below that branches on IsNamedUser
                // follows this same rule.
                if (session.IsNamedUser())
                {
                    subscribedFolders = mMailBoxRepository.GetNamedUserImapSubscribedFolders(session.GetNamedUserUniqueID()); //resolve name from token
                }
                else
                {
                    subscribedFolders = mMailBoxRepository.GetUserImapSubscribedFolders(session.AuthenticatedUserIdentity.Name);
                }
                foreach (SubscribedImapFolder subscribedFolder in subscribedFolders)
                {
                    string folderName = subscribedFolder.FolderName;
                    // Example: the reference "inbox" accepts the stored folder "INBOX.Work"
                    // because the prefix test ignores case. The filter then decides whether the
                    // folder is listed.
                    if (string.IsNullOrEmpty(e.FolderReferenceName) || folderName.StartsWith(e.FolderReferenceName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (mMailboxUtils.FolderMatches(e.FolderFilter, folderName))
                        {
                            // Subscribed folders are reported without attributes.
                            e.Folders.Add(new IMAP_r_u_LSub(folderName, MailBoxRepository.FolderSeperatorChar, null));
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.LogException("ImapServer_Session_LSub", exc);
                throw exc;
            }
        }

        /// <summary>
        /// Records a SUBSCRIBE for the session's identity in the repository. Errors are logged and
        /// rethrown rather than answered with NO.
        /// </summary>
        public void ImapServer_Session_Subscribe(object sender, IMAP_e_Folder e)
        {
            try
            {
                IMAP_Session session = (IMAP_Session)sender;
                if (session.IsNamedUser())
                {
                    mMailBoxRepository.SubscribeNamedUserImapFolder(session.GetNamedUserUniqueID(), e.Folder); //resolve name from token
                }
                else
                {
                    mMailBoxRepository.SubscribeImapFolder(session.AuthenticatedUserIdentity.Name, e.Folder);
                }
            }
            catch (Exception exc)
            {
                Logger.LogException("ImapServer_Session_Subscribe", exc);
                throw exc;
            }
        }

        /// <summary>
        /// Removes the folder from the stored subscriptions. Failures are logged and rethrown, as
        /// in Subscribe.
        /// </summary>
        public void ImapServer_Session_Unsubscribe(object sender, IMAP_e_Folder e)
        {
            try
            {
                IMAP_Session session = (IMAP_Session)sender;
                if (session.IsNamedUser())
                {
                    mMailBoxRepository.UnSubscribeNamedUserImapFolder(session.GetNamedUserUniqueID(), e.Folder); //resolve name from token
                }
                else
                {
                    mMailBoxRepository.UnSubscribeImapFolder(session.AuthenticatedUserIdentity.Name, e.Folder);
                }
            }
            catch (Exception exc)
            {
                Logger.LogException("ImapServer_Session_Unsubscribe", exc);
                throw exc;
            }            
        }

        /// <summary>
        /// Answers LIST from the full folder list the repository fills through the ref argument. It
        /// applies the same reference-prefix and pattern tests as LSub and passes each folder's own
        /// attributes through. Failures are logged and rethrown.
        /// </summary>
        public void ImapServer_Session_List(object sender, IMAP_e_List e)
        {
            try
            {
                IMAP_Session session = (IMAP_Session)sender;
                List<ImapFolder> imapFolders = new List<ImapFolder>();
                if (session.IsNamedUser())
                {
                    mMailBoxRepository.GetNamedUserFolders(session.GetNamedUserUniqueID(), ref imapFolders); //resolve name from token
                }
                else
                {
                    mMailBoxRepository.GetUserFolders(session.AuthenticatedUserIdentity.Name, ref imapFolders);
                }
                foreach (ImapFolder imapFolder in imapFolders)
                {
                    bool folderMatches = true;
                    // folderMatches starts true and is cleared only when a non-empty reference
                    // name is not a case-insensitive prefix of the folder name.
                    if (!(string.IsNullOrEmpty(e.FolderReferenceName) || imapFolder.FolderName.StartsWith(e.FolderReferenceName, StringComparison.InvariantCultureIgnoreCase))) { folderMatches = false; }
                    if (folderMatches)
                    {
                        if (mMailboxUtils.FolderMatches(e.FolderFilter, imapFolder.FolderName))
                        {
                             e.Folders.Add(new IMAP_r_u_List(imapFolder.FolderName, MailBoxRepository.FolderSeperatorChar, imapFolder.Attributes));
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.LogException("ImapServer_Session_List", exc);
                throw exc;
            }            
        }

        /// <summary>
        /// Creates the folder through the repository. On failure the client gets a NO carrying the
        /// exception message, tagged with the command tag taken from the response already on the
        /// event, and nothing is rethrown.
        /// </summary>
        public void ImapServer_Session_Create(object sender, IMAP_e_Folder e)
        {
            try
            {
                IMAP_Session session = (IMAP_Session)sender;
                if (session.IsNamedUser())
                {
                    mMailBoxRepository.CreateNamedUserImapFolder(session.GetNamedUserUniqueID(), e.Folder); //resolve name from token
                }
                else
                {
                    mMailBoxRepository.CreateImapFolder(session.AuthenticatedUserIdentity.Name, e.Folder);
                }
            }
            catch (Exception exc)
            {
                Logger.LogException("ImapServer_Session_Create", exc);
                e.Response = new IMAP_r_ServerStatus(e.Response.CommandTag, "NO", null, null, "Error: " + exc.Message);                
            }
        }

        /// <summary>
        /// Deletes the folder for the named user or the authenticated user. Any repository
        /// exception becomes a NO response with the exception text.
        /// </summary>
        public void ImapServer_Session_Delete(object sender, IMAP_e_Folder e)
        {
            try
            {
                IMAP_Session session = (IMAP_Session)sender;
                if (session.IsNamedUser())
                {
                    mMailBoxRepository.DeleteNamedUserFolder(session.GetNamedUserUniqueID(), e.Folder); //resolve name from token
                }
                else
                {
                    mMailBoxRepository.DeleteFolder(session.AuthenticatedUserIdentity.Name, e.Folder);
                }
            }
            catch (Exception exc)
            {
                Logger.LogException("ImapServer_Session_Delete", exc);
                e.Response = new IMAP_r_ServerStatus(e.Response.CommandTag, "NO", null, null, "Error: " + exc.Message);
            }
        }
        
        /// <summary>
        /// Answers GETACL by wrapping the repository's entries for the folder into one ACL
        /// response. An empty entry list still produces a response naming the folder.
        /// </summary>
        public void ImapServer_Session_GetAcl(object sender, IMAP_e_GetAcl e)
        {
            try
            {
                IMAP_Session session = (IMAP_Session)sender;
                List<IMAP_Acl_Entry> acls = new List<IMAP_Acl_Entry>();
                if (session.IsNamedUser())
                {
                    acls = mMailBoxRepository.GetNamedUserAcl(session.GetNamedUserUniqueID(), e.Folder); //resolve name from token
                }
                else
                {
                    acls = mMailBoxRepository.GetAcl(session.AuthenticatedUserIdentity.Name, e.Folder);
                }
                // The folder name from the request is echoed back with the entries.
                e.AclResponses.Add(new IMAP_r_u_Acl(e.Folder, acls.ToArray()));
            }
            catch (Exception exc)
            {
                Logger.LogException("ImapServer_Session_GetAcl", exc);
                e.Response = new IMAP_r_ServerStatus(e.Response.CommandTag, "NO", null, null, "Error: " + exc.Message);
            }
        }

        /// <summary>
        /// Rights use the RFC 4314 letters. When the identifier asked about equals the session's
        /// user name exactly, the full set l r s w i p c d a is returned; otherwise only lookup and
        /// read. The comparison is case-sensitive and doesn't consult the repository.
        /// </summary>
        public void ImapServer_Session_ListRights(object sender, IMAP_e_ListRights e)
        {
            try
            {
                IMAP_Session session = (IMAP_Session)sender;
                if (session.AuthenticatedUserIdentity.Name == e.Identifier)
                {
                    e.ListRightsResponse = new IMAP_r_u_ListRights(e.Folder, e.Identifier, "", "l r s w i p c d a");
                }
                else
                {
                    e.ListRightsResponse = new IMAP_r_u_ListRights(e.Folder, e.Identifier, "", "l r");
                }
            }
            catch (Exception exc)
            {
                Logger.LogException("ImapServer_Session_ListRights", exc);
                e.Response = new IMAP_r_ServerStatus(e.Response.CommandTag, "NO", null, null, "Error: " + exc.Message);
            }
        }

        /// <summary>
        /// Rights come from GetUserRights with only the folder name, so the answer depends on the
        /// folder alone and not on the session's user.
        /// </summary>
        public void ImapServer_Session_MyRights(object sender, IMAP_e_MyRights e)
        {
            try
            {
                IMAP_Session session = (IMAP_Session)sender;
                e.MyRightsResponse = new IMAP_r_u_MyRights(e.Folder, mMailBoxRepository.GetUserRights(e.Folder));
            }
            catch (Exception exc)
            {
                Logger.LogException("ImapServer_Session_MyRights", exc);
                e.Response = new IMAP_r_ServerStatus(e.Response.CommandTag, "NO", null, null, "Error: " + exc.Message);
            }
        }

        /// <summary>
        /// Renames through the repository and, on success, explicitly sets an OK response with the
        /// command tag. A failure yields NO with the exception message.
        /// </summary>
        public void ImapServer_Session_Rename(object sender, IMAP_e_Rename e)
        {
            try
            {
                IMAP_Session session = (IMAP_Session)sender;
                if (session.IsNamedUser())
                {
                    mMailBoxRepository.RenameNamedUserFolder(session.GetNamedUserUniqueID(), e.CurrentFolder, e.NewFolder); //resolve name from token

                }
                else
                {
                    mMailBoxRepository.RenameFolder(session.AuthenticatedUserIdentity.Name, e.CurrentFolder, e.NewFolder);
                }
                e.Response = new IMAP_r_ServerStatus(e.CmdTag, "OK", "RENAME command completed.");
            }
            catch (Exception exc)
            {
                Logger.LogException("ImapServer_Session_Rename", exc);
                e.Response = new IMAP_r_ServerStatus(e.Response.CommandTag, "NO", null, null, "Error: " + exc.Message);
            }
        }

        /// <summary>
        /// On SELECT, the folder's creation time as a POSIX timestamp from the repository becomes
        /// the FolderUID given to the library. A lookup failure is reported through ErrorResponse,
        /// not Response, as a NO with the exception text.
        /// </summary>
        public void ImapServer_Session_Select(object sender, IMAP_e_Select e)
        {            
            try
            {
                IMAP_Session session = (IMAP_Session)sender;
                if (session.IsNamedUser())
                {
                    e.FolderUID = mMailBoxRepository.GetNamedUserFolderCreatedPOSIX(session.GetNamedUserUniqueID(), e.Folder);
                }
                else
                {
                    e.FolderUID = mMailBoxRepository.GetFolderCreatedPOSIX(session.AuthenticatedUserIdentity.Name, e.Folder);
                }
            }
            catch (Exception exc)
            {
                Logger.LogException("ImapServer_Session_Select", exc);
                e.ErrorResponse = new IMAP_r_ServerStatus(e.CmdTag, "NO", null, null, "Error: " + exc.Message);
            }         
        }

        /// <summary>
        /// APPEND works in two steps. The handler only supplies an in-memory stream for the library
        /// to write the message into, and storage happens in the Completed callback after the
        /// message data has arrived. The try block covers only that setup, so an exception while
        /// storing inside the callback is not turned into a NO here.
        /// </summary>
        public void ImapServer_Session_Append(object sender, IMAP_e_Append e)
        {
            try
            {
                IMAP_Session ses = (IMAP_Session)sender;
                e.Stream = new MemoryStreamEx(32000);
                e.Completed += delegate (object s1, EventArgs e1)
                {
                    // We need rewind to start, so parser can read it from start.
                    e.Stream.Position = 0;
                    if (ses.IsNamedUser())
                    {
                        // A MinValue internal date is treated as missing and replaced by the
                        // current local time. The flags from the command are stored with the
                        // message.
                        mMailBoxRepository.StoreNamedUserImapMessage(ses.GetNamedUserUniqueID(), e.Folder, e.Stream, e.InternalDate == DateTime.MinValue ? DateTime.Now : e.InternalDate, e.Flags); //resolve name from token
                    }
                    else
                    {
                        mMailBoxRepository.StoreImapMessage(ses.AuthenticatedUserIdentity.Name, e.Folder, e.Stream, e.InternalDate == DateTime.MinValue ? DateTime.Now : e.InternalDate, e.Flags);
                    }
                };
            }
            catch (Exception exc)
            {
                Logger.LogException("ImapServer_Session_Append", exc);
                e.Response = new IMAP_r_ServerStatus(e.Response.CommandTag, "NO", null, null, "Error: " + exc.Message);
            }
        }        

        /// <summary>
        /// Adds the repository's message info entries for the folder to the event's list. Failures
        /// are logged and rethrown.
        /// </summary>
        public void ImapServer_Session_GetMessagesInfo(object sender, IMAP_e_MessagesInfo e)
        {
            try
            {
                IMAP_Session session = (IMAP_Session)sender;
                if (session.IsNamedUser())
                {
                    e.MessagesInfo.AddRange(mMailBoxRepository.GetNamedUserEmailInfo(session.GetNamedUserUniqueID(), e.Folder)); //resolve name from token
                }
                else
                {
                    e.MessagesInfo.AddRange(mMailBoxRepository.GetEmailInfo(session.AuthenticatedUserIdentity.Name, e.Folder));
                }
            }
            catch (Exception exc)
            {
                Logger.LogException("ImapServer_Session_GetMessagesInfo", exc);
                throw exc;
            }
        }

        /// <summary>
        /// SEARCH is delegated whole: the repository receives the event itself together with the
        /// session's selected folder and fills in the results. Errors become a NO response.
        /// </summary>
        public void ImapServer_Session_Search(object sender, IMAP_e_Search e)
        {
            try
            {
                IMAP_Session session = (IMAP_Session)sender;
                if (session.IsNamedUser())
                {
                    mMailBoxRepository.SearchNamedUser(session.GetNamedUserUniqueID(), session.SelectedFolderName, e); //resolve name from token
                }
                else
                {
                    mMailBoxRepository.Search(session.AuthenticatedUserIdentity.Name, session.SelectedFolderName, e);
                }
            }
            catch (Exception exc)
            {
                Logger.LogException("ImapServer_Session_Search", exc);
                e.Response = new IMAP_r_ServerStatus(e.Response.CommandTag, "NO", null, null, "Error: " + exc.Message);
            }
        }

        /// <summary>
        /// Serves FETCH per requested message in one of three branches chosen by FetchDataType:
        /// header requests parse header bytes, and structure and all other requests parse the whole
        /// stored message. If the stored file can't be opened, a placeholder from
        /// GenerateMessageMissing is sent instead. If parsing fails, GenerateBadMessage builds a
        /// message from the raw data. An error escaping these inner fallbacks answers the whole
        /// FETCH with NO.
        /// </summary>
        public void ImapServer_Session_Fetch(object sender, IMAP_e_Fetch e)
        {
            try
            {
                IMAP_Session ses = (IMAP_Session)sender;
                foreach (IMAP_MessageInfo infoMessage in e.MessagesInfo)
                {
                    // Carries the message ID and the MessageExists flag, which the retrieval step
                    // clears when the file can't be opened.
                    EmailMessageItems ei = new EmailMessageItems(infoMessage.ID, IMAP_MessageItems_enum.Header);
                    if (e.FetchDataType == IMAP_Fetch_DataType.MessageHeader)
                    {   
                        try
                        {
                            if (ses.IsNamedUser())
                            {
                                ei.MessageStream = mMailBoxRepository.GetNamedUserMessageFileStream(ses.GetNamedUserUniqueID(), ses.SelectedFolderName, ei.MessageID); //resolve name from token
                            }
                            else
                            {
                                ei.MessageStream = mMailBoxRepository.GetMessageFileStream(ses.AuthenticatedUserIdentity.Name, ses.SelectedFolderName, ei.MessageID);
                            }
                            // The bytes returned by GetTopLines with 0 are what the parse step
                            // below reads as the header.
                            ei.Header = mMailBoxRepository.GetTopLines(ei.MessageStream, 0);
                        }
                        catch (Exception exc)
                        {
                            // Marking the message as missing sends the parse step to the
                            // placeholder branch instead of failing the command.
                            ei.MessageExists = false;
                            Logger.LogException("ImapServer_Session_Fetch MessageHeader", exc);
                        }
                        Mail_Message m1 = null;
                        // if TOP of MIME structure is missing, we include parseable and fake top header.
                        try
                        {
                            if (ei.MessageExists)
                            {
                                m1 = Mail_Message.ParseFromByte(ei.Header);
                            }
                            else
                            {
                                // The client still gets a FETCH response for this message. The
                                // access problem is logged with the user or named-user ID, the
                                // folder and the message ID.
                                m1 = MailboxUtils.GenerateMessageMissing(ei.MessageID); 
                                if (ses.IsNamedUser())
                                {
                                    Logger.LogError("Message access problem [1] from " + ses.GetNamedUserUniqueID() + " for " + ses.SelectedFolderName + " in " + ei.MessageID);
                                }
                                else
                                {
                                    Logger.LogError("Message access problem [1] from " + ses.AuthenticatedUserIdentity.Name + " for " + ses.SelectedFolderName + " in " + ei.MessageID);
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            Logger.LogException("ImapServer_Session_Fetch1", exc);
                            // When the header can't be parsed, the raw header bytes are wrapped in
                            // a stream for GenerateBadMessage.
                            m1 = MailboxUtils.GenerateBadMessage(new MemoryStream(ei.Header));
                        }
                        // Data is added for the message whether it is the parsed message, the
                        // placeholder or the bad-message fallback.
                        e.AddData(infoMessage,m1);
                    }
                    else if (e.FetchDataType == IMAP_Fetch_DataType.MessageStructure)
                    {
                        Mail_Message m1 = null;
                        try
                        {
                            if (ses.IsNamedUser())
                            {
                                ei.MessageStream = mMailBoxRepository.GetNamedUserMessageFileStream(ses.GetNamedUserUniqueID(), ses.SelectedFolderName, ei.MessageID); //resolve name from token
                            }
                            else
                            {
                                ei.MessageStream = mMailBoxRepository.GetMessageFileStream(ses.AuthenticatedUserIdentity.Name, ses.SelectedFolderName, ei.MessageID);
                            }
                        }
                        catch (Exception exc)
                        {
                            ei.MessageExists = false;
                            Logger.LogException("ImapServer_Session_Fetch MessageStructure", exc);
                        }
                        // if TOP of MIME structure is missing, we include parseable and fake top header.
                        try
                        {
                            // Unlike the header branch, this parses the full stored stream.
                            if (ei.MessageExists)
                            {
                                m1 = Mail_Message.ParseFromStream(ei.MessageStream);
                            }
                            else
                            {
                                m1 = MailboxUtils.GenerateMessageMissing(ei.MessageID); 
                                if (ses.IsNamedUser())
                                {
                                    Logger.LogError("Message access problem [2] from " + ses.GetNamedUserUniqueID() + " for " + ses.SelectedFolderName + " in " + ei.MessageID);
                                }
                                else
                                {
                                    Logger.LogError("Message access problem [2] from " + ses.AuthenticatedUserIdentity.Name + " for " + ses.SelectedFolderName + " in " + ei.MessageID);
                                }
                                // The placeholder is serialized with Q-encoded UTF-8 headers into
                                // a MemoryStream. MessageStream is then set and can be closed
                                // after AddData, as in the found case.
                                MemoryStream msms = new MemoryStream(m1.ToByte(new MIME_Encoding_EncodedWord(MIME_EncodedWordEncoding.Q, Encoding.UTF8), Encoding.UTF8));
                                ei.MessageStream = msms;
                            }
                        }
                        catch (Exception exc)
                        {
                            Logger.LogException("ImapServer_Session_Fetch2", exc);
                            // The bad-message fallback is built from the same stream that failed
                            // to parse.
                            m1 = MailboxUtils.GenerateBadMessage(ei.MessageStream);
                        }
                        e.AddData(infoMessage,m1);
                        // Closed once the data for this message has been added.
                        ei.MessageStream.Close();
                    }
                    else
                    {
                        // Any other fetch type takes this path, which repeats the structure branch
                        // step for step but logs with Fetch3 and the marker [3].
                        Mail_Message m1 = null;
                        try
                        {
                            if (ses.IsNamedUser())
                            {
                                ei.MessageStream = mMailBoxRepository.GetNamedUserMessageFileStream(ses.GetNamedUserUniqueID(), ses.SelectedFolderName, ei.MessageID); //resolve name from token
                            }
                            else
                            {
                                ei.MessageStream = mMailBoxRepository.GetMessageFileStream(ses.AuthenticatedUserIdentity.Name, ses.SelectedFolderName, ei.MessageID);
                            }
                        }
                        catch (Exception exc)
                        {
                            ei.MessageExists = false;
                            Logger.LogException("ImapServer_Session_Fetch Complete", exc);
                        }
                        // if TOP of MIME structure is missing, we include parseable and fake top header.
                        try
                        {
                            if (ei.MessageExists)
                            {
                                m1 = Mail_Message.ParseFromStream(ei.MessageStream);
                            }
                            else
                            {
                                m1 = MailboxUtils.GenerateMessageMissing(ei.MessageID);
                                if (ses.IsNamedUser())
                                {
                                    Logger.LogError("Message access problem [3] from " + ses.GetNamedUserUniqueID() + " for " + ses.SelectedFolderName + " in " + ei.MessageID);
                                }
                                else
                                {
                                    Logger.LogError("Message access problem [3] from " + ses.AuthenticatedUserIdentity.Name + " for " + ses.SelectedFolderName + " in " + ei.MessageID);
                                }
                                // As in the structure branch, serializing the placeholder gives
                                // MessageStream a value so the Close after AddData has a stream to
                                // close.
                                ei.MessageStream = new MemoryStream(m1.ToByte(new MIME_Encoding_EncodedWord(MIME_EncodedWordEncoding.Q, Encoding.UTF8), Encoding.UTF8));
                            }
                        }
                        catch (Exception exc)
                        {
                            Logger.LogException("ImapServer_Session_Fetch3", exc);
                            m1 = MailboxUtils.GenerateBadMessage(ei.MessageStream);
                        }
                        e.AddData(infoMessage,m1);
                        ei.MessageStream.Close();
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.LogException("ImapServer_Session_Fetch4", exc);
                e.Response = new IMAP_r_ServerStatus(e.Response.CommandTag, "NO", null, null, "Error: " + exc.Message);
            }
        }

        /// <summary>
        /// Each event carries one message, and this deletes it by ID from the selected folder. A
        /// failure answers that call with NO.
        /// </summary>
        public void ImapServer_Session_Expunge(object sender, IMAP_e_Expunge e)
        {
            try
            {
                IMAP_Session session = (IMAP_Session)sender;
                if (session.IsNamedUser())
                {
                    mMailBoxRepository.DeleteNamedUserMessage(session.GetNamedUserUniqueID(), session.SelectedFolderName, e.MessageInfo.ID); //resolve name from token
                }
                else
                {
                    mMailBoxRepository.DeleteMessage(session.AuthenticatedUserIdentity.Name, session.SelectedFolderName, e.MessageInfo.ID);
                }
            }
            catch (Exception exc)
            {
                Logger.LogException("ImapServer_Session_Expunge", exc);
                e.Response = new IMAP_r_ServerStatus(e.Response.CommandTag, "NO", null, null, "Error: " + exc.Message);
            }
        }

        /// <summary>
        /// Computes the complete new flag list and passes it to the repository with the message
        /// info. Example: with stored flags \Seen, an add of \Flagged gives \Seen \Flagged, and a
        /// remove of \Seen gives an empty list.
        /// </summary>
        public void ImapServer_Session_Store(object sender, IMAP_e_Store e)
        {
            try
            {
                IMAP_Session session = (IMAP_Session)sender;
                List<string> flags = new List<string>();
                if (e.FlagsSetType == IMAP_Flags_SetType.Add)
                {
                    flags.AddRange(IMAP_Utils.MessageFlagsAdd(e.MessageInfo.Flags, e.Flags));
                }
                else if (e.FlagsSetType == IMAP_Flags_SetType.Remove)
                {
                    flags.AddRange(IMAP_Utils.MessageFlagsRemove(e.MessageInfo.Flags, e.Flags));                    
                }
                else
                {
                    // Replace, the remaining set type, uses exactly the client's flags.
                    flags.AddRange(e.Flags);
                }
                if (session.IsNamedUser())
                {
                    mMailBoxRepository.UpdateNamedUserMessageFlags(session.GetNamedUserUniqueID(), session.SelectedFolderName, e.MessageInfo, flags); //resolve name from token
                }
                else
                {
                    mMailBoxRepository.UpdateMessageFlags(session.AuthenticatedUserIdentity.Name, session.SelectedFolderName, e.MessageInfo, flags);
                }
            }
            catch (Exception exc)
            {
                Logger.LogException("ImapServer_Session_Store", exc);
                e.Response = new IMAP_r_ServerStatus(e.Response.CommandTag, "NO", null, null, "Error: " + exc.Message);
            }
        }

        /// <summary>
        /// Copies each message from SourceFolder to TargetFolder in order and remembers which
        /// copies succeeded, so a failure partway through can undo them.
        /// </summary>
        public void ImapServer_Session_Copy(object sender, IMAP_e_Copy e)
        {
            try
            {
                IMAP_Session session = (IMAP_Session)sender;
                List<IMAP_MessageInfo> copiedMessages = new List<IMAP_MessageInfo>();

                try
                {
                    foreach (IMAP_MessageInfo messageInfo in e.MessagesInfo)
                    {
                        if (session.IsNamedUser())
                        {
                            mMailBoxRepository.CopyNamedUserMessage(session.GetNamedUserUniqueID(), e.SourceFolder, e.TargetFolder, messageInfo); //resolve name from token
                        }
                        else
                        {
                            mMailBoxRepository.CopyMessage(session.AuthenticatedUserIdentity.Name, e.SourceFolder, e.TargetFolder, messageInfo);
                        }
                        // Added only after the copy call returns, so the message whose copy threw
                        // is not in the rollback list.
                        copiedMessages.Add(messageInfo);
                    }
                }
                catch (Exception exc)
                {
                    Logger.LogException("ImapServer_Session_Copy1", exc);
                    // If error is thrown while copying, delete any messages that were previously copied
                    // Exp: if 1,2 messages are copied and get an exception while copying third message,
                    // last 2 messages will deleted from target folder
                    // Assumption: Client will retry copying all those messages
                    foreach (IMAP_MessageInfo messageInfo in copiedMessages)
                    {                        
                        // Each rollback deletion is tried on its own, and a failed delete is
                        // logged while the loop continues. Deletion uses the source message's ID
                        // in the target folder.
                        try
                        {
                            if (session.IsNamedUser())
                            {
                                mMailBoxRepository.DeleteNamedUserMessage(session.GetNamedUserUniqueID(), e.TargetFolder, messageInfo.ID); //resolve name from token
                            }
                            else
                            {
                                mMailBoxRepository.DeleteMessage(session.AuthenticatedUserIdentity.Name, e.TargetFolder, messageInfo.ID);
                            }
                        }
                        catch (Exception excp)
                        {
                            Logger.LogException("ImapServer_Session_Copy2", excp);
                        }
                    }
                    // Rethrown so the outer catch answers the whole COPY with NO, even when some
                    // messages were copied and then removed again.
                    throw exc;
                }
            }
            catch (Exception exc)
            {
                Logger.LogException("ImapServer_Session_Copy3", exc);
                e.Response = new IMAP_r_ServerStatus(e.Response.CommandTag, "NO", null, null, "Error: " + exc.Message);
            }
        }

        /// <summary>
        /// Runs for every new connection. It binds the session's command events to the handlers
        /// above, then builds fresh SASL objects, so each session has its own DIGEST-MD5, CRAM-MD5,
        /// PLAIN and LOGIN instances. The false passed to each mechanism constructor is the
        /// library's require-SSL flag, so all four are offered on plain connections too.
        /// </summary>
        private void ImapServer_SessionCreated(object sender, TCP_ServerSessionEventArgs<IMAP_Session> e)
        {
            e.Session.Login += new EventHandler<IMAP_e_Login>(ImapServer_Session_Login);
            e.Session.Namespace += new EventHandler<IMAP_e_Namespace>(ImapServer_Session_Namespace);
            e.Session.LSub += new EventHandler<IMAP_e_LSub>(ImapServer_Session_LSub);
            e.Session.Subscribe += new EventHandler<IMAP_e_Folder>(ImapServer_Session_Subscribe);
            e.Session.Unsubscribe += new EventHandler<IMAP_e_Folder>(ImapServer_Session_Unsubscribe);
            e.Session.List += new EventHandler<IMAP_e_List>(ImapServer_Session_List);
            e.Session.Create += new EventHandler<IMAP_e_Folder>(ImapServer_Session_Create);
            e.Session.Delete += new EventHandler<IMAP_e_Folder>(ImapServer_Session_Delete);
            e.Session.Rename += new EventHandler<IMAP_e_Rename>(ImapServer_Session_Rename);
            e.Session.GetAcl += new EventHandler<IMAP_e_GetAcl>(ImapServer_Session_GetAcl);
            e.Session.ListRights += new EventHandler<IMAP_e_ListRights>(ImapServer_Session_ListRights);
            e.Session.MyRights += new EventHandler<IMAP_e_MyRights>(ImapServer_Session_MyRights);
            e.Session.Select += new EventHandler<IMAP_e_Select>(ImapServer_Session_Select);
            e.Session.Append += new EventHandler<IMAP_e_Append>(ImapServer_Session_Append);
            e.Session.GetMessagesInfo += new EventHandler<IMAP_e_MessagesInfo>(ImapServer_Session_GetMessagesInfo);
            e.Session.Search += new EventHandler<IMAP_e_Search>(ImapServer_Session_Search);
            e.Session.Fetch += new EventHandler<IMAP_e_Fetch>(ImapServer_Session_Fetch);
            e.Session.Expunge += new EventHandler<IMAP_e_Expunge>(ImapServer_Session_Expunge);
            e.Session.Store += new EventHandler<IMAP_e_Store>(ImapServer_Session_Store);
            e.Session.Copy += new EventHandler<IMAP_e_Copy>(ImapServer_Session_Copy);
            // Setup supported authentications           
            ClientNamedUser namedUser = null;
            // DIGEST-MD5 auth
            AUTH_SASL_ServerMechanism_DigestMd5 digestAuth = new AUTH_SASL_ServerMechanism_DigestMd5(false);
            // The session's local host name is used as the DIGEST-MD5 realm.
            digestAuth.Realm = e.Session.LocalHostName;
            // DIGEST-MD5 and CRAM-MD5 verify the client's hashed response themselves, so they
            // request the user's details through GetUserInfo instead of receiving a password. When
            // FillUserInfo resolves a named user, its UniqueID is stored in the session tag
            // NamedUserUniqueID. The namedUser local is shared by the closures in this method and
            // is overwritten on each call.
            digestAuth.GetUserInfo += (s, e1) =>
            {
                mMailboxUtils.FillUserInfo(e1, out namedUser, false);
                if (namedUser != null)
                {
                    e.Session.Tags["NamedUserUniqueID"] = namedUser.UniqueID;
                }
            };
            // A failed DIGEST-MD5 login passes the user name to Auth_OnInvalidLogin.
            digestAuth.OnInvalidLogin += Auth_OnInvalidLogin;
            e.Session.Authentications.Add(digestAuth.Name, digestAuth);
            // CRAM-MD5 auth
            AUTH_SASL_ServerMechanism_CramMd5 md5Auth = new AUTH_SASL_ServerMechanism_CramMd5(false);
            // Uses the same user-info lookup and session tagging as DIGEST-MD5.
            md5Auth.GetUserInfo += (s, e1) =>
            {
                mMailboxUtils.FillUserInfo(e1, out namedUser, false);
                if (namedUser != null)
                {
                    e.Session.Tags["NamedUserUniqueID"] = namedUser.UniqueID;
                }
            };
            // A failed CRAM-MD5 login goes to the same invalid-login handler as DIGEST-MD5.
            md5Auth.OnInvalidLogin += Auth_OnInvalidLogin;
            e.Session.Authentications.Add(md5Auth.Name, md5Auth);
            // PLAIN auth
            AUTH_SASL_ServerMechanism_Plain plainAuth = new AUTH_SASL_ServerMechanism_Plain(false);
            // PLAIN receives the clear password, so it authenticates directly through the overload
            // that also returns the named user, tagging the session the same way. An exception is
            // logged and treated as a failed login.
            plainAuth.Authenticate += (s, e1) =>
            {
                try
                {
                    e1.IsAuthenticated = mMailboxUtils.Authenticate(e1.UserName, e1.Password, out namedUser, false);
                    if (namedUser != null)
                    {
                        e.Session.Tags["NamedUserUniqueID"] = namedUser.UniqueID;
                    }
                }
                catch (Exception exc)
                {
                    Logger.LogException("ImapServer_SessionCreated1", exc);
                    e1.IsAuthenticated = false;
                }
            };
            e.Session.Authentications.Add(plainAuth.Name, plainAuth);
            // LOGIN auth
            AUTH_SASL_ServerMechanism_Login loginAuth = new AUTH_SASL_ServerMechanism_Login(false);
            // LOGIN uses the overload without a named user, so this path never sets the
            // NamedUserUniqueID tag. Errors likewise count as a failed login.
            loginAuth.Authenticate += (s, e1) =>
            {
                try
                {
                    e1.IsAuthenticated = mMailboxUtils.Authenticate(e1.UserName, e1.Password, false);
                }
                catch (Exception exc)
                {
                    Logger.LogException("ImapServer_SessionCreated2", exc);
                    e1.IsAuthenticated = false;
                }
            };
            e.Session.Authentications.Add(loginAuth.Name, loginAuth);
        }

        /// <summary>
        /// Used by the DIGEST-MD5 and CRAM-MD5 mechanisms. Only the user name is passed on.
        /// </summary>
        private void Auth_OnInvalidLogin(object sender, string username)
        {
            mMailboxUtils.HandleInvalidWebmailLogin(username);
        }

        /// <summary>
        /// Does nothing while already running. Otherwise it creates a new IMAP_Server and attaches
        /// the error and session handlers before LoadSettings starts listening, so sessions get
        /// their handlers from the first connection. The server is marked running only after
        /// LoadSettings returns. A failure is logged and rethrown and leaves mIsRunning false, so
        /// Start can be called again.
        /// </summary>
        public void Start()
        {
            try
            {
                if (!mIsRunning)
                {
                    mLumiImapServer = new IMAP_Server();
                    mLumiImapServer.Error += OnServer_SysError;
                    mLumiImapServer.SessionCreated += ImapServer_SessionCreated;
                    LoadSettings();
                    mIsRunning = true;
                }
            }
            catch (Exception e)
            {
                Logger.LogException("H2OImapServer::Start",  e);
                throw e;
            }
        }

        /// <summary>
        /// Disposes the server and clears the running flag so a later Start builds a new one. It
        /// does nothing while not running.
        /// </summary>
        public void Stop()
        {
            if (mIsRunning)
            {
                if (mLumiImapServer != null)
                {
                    mLumiImapServer.Dispose();
                }
                mIsRunning = false;
            }
        }
    }
}
