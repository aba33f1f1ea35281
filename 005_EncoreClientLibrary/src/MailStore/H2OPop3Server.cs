/*
 * Runs a POP3 server on the LumiSoft library and serves mail from the inbox folder of a
 * MailBoxRepository. GetInstance hands out one shared object. Start builds the LumiSoft server and
 * wires its error, session and log events, then LoadSettings applies ports, limits and the
 * greeting from the settings DAO and starts listening. Each new session gets handlers that
 * authenticate through MailboxUtils and that list, read, return the top of, or delete messages for
 * the session's authenticated user. Stop unhooks logging and disposes the server, so a later Start
 * builds a fresh one.
 */
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreUtils;
using System;
using System.Collections.Generic;
using System.IO;
using Ixmeren.TraceLib;
using IPBindInfo = LumiSoft.Net.IPBindInfo;
using POP3_Server = LumiSoft.Net.POP3.Server.POP3_Server;
using POP3_Session = LumiSoft.Net.POP3.Server.POP3_Session;
using POP3_e_Started = LumiSoft.Net.POP3.Server.POP3_e_Started;
using POP3_e_Authenticate = LumiSoft.Net.POP3.Server.POP3_e_Authenticate;
using POP3_e_GetMessagesInfo = LumiSoft.Net.POP3.Server.POP3_e_GetMessagesInfo;
using POP3_ServerMessage = LumiSoft.Net.POP3.Server.POP3_ServerMessage;
using POP3_e_GetTopOfMessage = LumiSoft.Net.POP3.Server.POP3_e_GetTopOfMessage;
using POP3_e_GetMessageStream = LumiSoft.Net.POP3.Server.POP3_e_GetMessageStream;
using POP3_e_DeleteMessage = LumiSoft.Net.POP3.Server.POP3_e_DeleteMessage;
using LumiSoft.Net.TCP;
using LumiSoft.Net;
using LumiSoft.Net.AUTH;
using LumiSoft.Net.Log;

namespace EncoreClientLibrary.MailStore
{
    internal class H2OPop3Server
    {
        /// <summary>
        /// Created anew by every Start and set to null by Stop; it is null before the first Start.
        /// </summary>
        private POP3_Server mLumiPop3Server;

        /// <summary>
        /// Supplies the ports, connection limits, idle timeout, greeting text and bind information
        /// that LoadSettings reads.
        /// </summary>
        IMailSettingsDAO mMailSettingsDAO;

        /// <summary>
        /// Backs every message operation; all session handlers address its UserInboxName folder.
        /// </summary>
        MailBoxRepository mMailBoxRepository;
        /// <summary>
        /// Checks credentials for every login path and receives the library's log entries.
        /// </summary>
        MailboxUtils mMailboxUtils;

        /// <summary>
        /// Guards Start and Stop so each acts only on a real change of state; it becomes true only
        /// after LoadSettings returns without throwing.
        /// </summary>
        bool mIsRunning;

        /// <summary>
        /// The single instance that GetInstance returns.
        /// </summary>
        private static H2OPop3Server cH2OPop3Server;

        /// <summary>
        /// Private, so instances come only through GetInstance; the LumiSoft server is not built
        /// here but in Start, so settings are read each time the server starts.
        /// </summary>
        private H2OPop3Server(IMailSettingsDAO mailStoreSettingsDAO, MailBoxRepository mailBoxRepository, IUserDataDAO userDataDAO, INamedUserDAO namedUserDAO)
        {
            mLumiPop3Server = null;
            mMailboxUtils = new MailboxUtils(userDataDAO, mailStoreSettingsDAO, namedUserDAO);
            mMailSettingsDAO = mailStoreSettingsDAO;

            mMailBoxRepository = mailBoxRepository;
            mIsRunning = false;
        }

        /// <summary>
        /// Attached to the Logger created in Start; it forwards each entry to MailboxUtils with a
        /// POP3 prefix.
        /// </summary>
        private void Logger_WriteLog(object sender, WriteLogEventArgs e)
        {
            mMailboxUtils.WriteLog("[POP3]", e);
        }

        public static H2OPop3Server GetInstance(IMailSettingsDAO mailStoreSettingsDAO, MailBoxRepository mailBoxRepository, IUserDataDAO userDataDAO, INamedUserDAO namedUserDAO)
        {
            // The arguments are used only on the first call; later calls return the existing
            // instance unchanged, whatever is passed.
            if (cH2OPop3Server == null)
            {
                cH2OPop3Server = new H2OPop3Server(mailStoreSettingsDAO, mailBoxRepository, userDataDAO, namedUserDAO);
            }
            return cH2OPop3Server;
        }

        /// <summary>
        /// Must run after Start has created mLumiPop3Server, because it writes straight into that
        /// object and ends by starting it; an exception from any getter or bind reaches Start.
        /// </summary>
        private void LoadSettings()
        {
            int port = mMailSettingsDAO.GetPop3Port();
            HelperUtils.OperatingPortHelper($"POP3 Port", port);

            // The plain port is bound in every case; it passes false as the second argument, while
            // the TLS binding below passes true.
            IPBindInfo ipBindPop3Port = mMailSettingsDAO.GenerateIPBindInfo(port, false);
            List<IPBindInfo> listIPBindInfo = new List<IPBindInfo>();
            listIPBindInfo.Add(ipBindPop3Port);

            // With TLS enabled the server listens on two bindings, for example the POP3 port and
            // the POP3 TLS port; otherwise the array holds only the first binding.
            if (mMailSettingsDAO.GetEnableTLS())
            {
                int port_tls = mMailSettingsDAO.GetPop3PortTLS();
                HelperUtils.OperatingPortHelper($"POP3 Port TLS", port_tls);

                IPBindInfo ipBindPop3Port_TLS = mMailSettingsDAO.GenerateIPBindInfo(port_tls, true);
                listIPBindInfo.Add(ipBindPop3Port_TLS);
            }

            this.mLumiPop3Server.Bindings = listIPBindInfo.ToArray();
            this.mLumiPop3Server.MaxConnections = mMailSettingsDAO.GetPop3MaxConnections();
            this.mLumiPop3Server.MaxConnectionsPerIP = mMailSettingsDAO.GetPop3MaxConnectionsPerIP();
            this.mLumiPop3Server.SessionIdleTimeout = mMailSettingsDAO.GetPop3SessionIdleTimeout();

            this.mLumiPop3Server.MaxBadCommands = mMailSettingsDAO.GetPop3MaxBadCommands();
            this.mLumiPop3Server.GreetingText = mMailSettingsDAO.GetPop3GreetingText();

            // Starting comes last, so the bindings and limits set above are in place before any
            // connection is accepted.
            this.mLumiPop3Server.Start();
        }

        public void Start()
        {
            if (!mIsRunning)
            {
                try
                {
                    // A new server on each run, because Stop disposes the previous one.
                    mLumiPop3Server = new LumiSoft.Net.POP3.Server.POP3_Server();
                    mLumiPop3Server.Error += new LumiSoft.Net.ErrorEventHandler(this.OnServer_SysError);
                    // Per-session handlers are attached later, in Pop3Server_SessionCreated, as
                    // each client connects.
                    mLumiPop3Server.SessionCreated += new EventHandler<TCP_ServerSessionEventArgs<POP3_Session>>(Pop3Server_SessionCreated);

                    mLumiPop3Server.Logger = new LumiSoft.Net.Log.Logger();
                    mLumiPop3Server.Logger.WriteLog += new EventHandler<WriteLogEventArgs>(Logger_WriteLog);

                    // If LoadSettings throws, mIsRunning stays false. Stop then does nothing, and
                    // a later Start replaces the instance built here.
                    this.LoadSettings();
                    mIsRunning = true;
                }
                catch (Exception ex)
                {
                    Ixmeren.TraceLib.Logger.LogException("H2OPop3Server::Start", ex);
                    // The failure is logged here and then passed on to the caller.
                    throw ex;
                }
            }
        }

        public void Stop()
        {
            if (mIsRunning)
            {
                if (mLumiPop3Server != null)
                {
                    // Unhooked before Dispose, so the library logger no longer reaches
                    // MailboxUtils once the server is gone.
                    mLumiPop3Server.Logger.WriteLog -= new EventHandler<WriteLogEventArgs>(Logger_WriteLog);
                    this.mLumiPop3Server.Dispose();
                    this.mLumiPop3Server = null;
                }
                mIsRunning = false;
            }
        }

        private void OnServer_SysError(object sender, Error_EventArgs e)
        {
            // Library-level errors are only traced; nothing here changes mIsRunning or the server.
            TraceLogger.WriteException("H2OPop3Server::OnServer_SysError", e.Exception);
        }

        /// <summary>
        /// Runs once per client connection. It wires the session's command events to the handlers
        /// below and registers four SASL mechanisms, each under its own Name key, so the session
        /// offers DIGEST-MD5, CRAM-MD5, PLAIN and LOGIN. When a user is resolved, each mechanism
        /// stores that user's UniqueID in the session's Tags under NamedUserUniqueID.
        /// </summary>
        private void Pop3Server_SessionCreated(object sender, TCP_ServerSessionEventArgs<POP3_Session> e)
        {
            e.Session.Started += new EventHandler<POP3_e_Started>(Pop3Server_Session_Started);
            e.Session.Authenticate += new EventHandler<POP3_e_Authenticate>(Pop3Server_Session_Authenticate);
            e.Session.GetMessagesInfo += new EventHandler<POP3_e_GetMessagesInfo>(Pop3Server_Session_GetMessagesInfo);
            e.Session.GetTopOfMessage += new EventHandler<POP3_e_GetTopOfMessage>(Pop3Server_Session_GetTopOfMessage);
            e.Session.GetMessageStream += new EventHandler<POP3_e_GetMessageStream>(Pop3Server_Session_GetMessageStream);
            e.Session.DeleteMessage += new EventHandler<POP3_e_DeleteMessage>(Pop3Server_Session_DeleteMessage);

            // Allow authentication methods.
            {
                // DIGEST-MD5.
                var authDigestMd5_ = new AUTH_SASL_ServerMechanism_DigestMd5(false);
                // DIGEST-MD5 ties its challenge to a realm; the session's local host name is used
                // for it.
                authDigestMd5_.Realm = e.Session.LocalHostName;
                // One variable is shared by every mechanism in this session. Whichever callback
                // last runs FillUserInfo or Authenticate decides its value.
                ClientNamedUser namedUser = null;
                // Challenge mechanisms check the client's digest themselves, so this callback only
                // supplies the stored user data through FillUserInfo. The tag is written as soon
                // as the user is found, before the response is checked.
                authDigestMd5_.GetUserInfo += (s, e1) =>
                {
                    mMailboxUtils.FillUserInfo(e1, out namedUser, true);
                    if (namedUser != null)
                    {
                        e.Session.Tags["NamedUserUniqueID"] = namedUser.UniqueID;
                    }
                };
                e.Session.Authentications.Add(authDigestMd5_.Name, authDigestMd5_);

                var authCramMd5_ = new AUTH_SASL_ServerMechanism_CramMd5(false);
                // Same handling as the DIGEST-MD5 callback, applied to CRAM-MD5.
                authCramMd5_.GetUserInfo += (s, e1) =>
                {
                    mMailboxUtils.FillUserInfo(e1, out namedUser, true);
                    if (namedUser != null)
                    {
                        e.Session.Tags["NamedUserUniqueID"] = namedUser.UniqueID;
                    }
                };
                e.Session.Authentications.Add(authCramMd5_.Name, authCramMd5_);

                // PLAIN.
                var authPlain_ = new AUTH_SASL_ServerMechanism_Plain(false);
                // PLAIN and LOGIN carry the password itself, so MailboxUtils decides the result
                // directly. Any exception counts as a failed login and does not escape into the
                // session.
                authPlain_.Authenticate += (s, e1) =>
                {
                    try
                    {
                        e1.IsAuthenticated = mMailboxUtils.Authenticate(e1.UserName, e1.Password, out namedUser, true);
                        if (namedUser != null)
                        {
                            e.Session.Tags["NamedUserUniqueID"] = namedUser.UniqueID;
                        }
                    }
                    catch(Exception x)
                    {
                        TraceLogger.WriteException("H2OPop3Server::Pop3Server_SessionCreated1", x);
                        e1.IsAuthenticated = false;
                    }
                };
                e.Session.Authentications.Add(authPlain_.Name, authPlain_);

                var authLogin_ = new AUTH_SASL_ServerMechanism_Login(false);
                // Same handling as PLAIN, with its own trace label.
                authLogin_.Authenticate += (s, e1) =>
                {
                    try
                    {
                        e1.IsAuthenticated = mMailboxUtils.Authenticate(e1.UserName, e1.Password, out namedUser, true);
                        if (namedUser != null)
                        {
                            e.Session.Tags["NamedUserUniqueID"] = namedUser.UniqueID;
                        }
                    }
                    catch (Exception x)
                    {
                        TraceLogger.WriteException("H2OPop3Server::Pop3Server_SessionCreated2", x);
                        e1.IsAuthenticated = false;
                    }
                };
                e.Session.Authentications.Add(authLogin_.Name, authLogin_);
            }

        }

        #region function Pop3Server_Session_Started

        /// <summary>
        /// Is called when POP3 session has started and greeting is sent to client.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event data.</param>
        public void Pop3Server_Session_Started(object sender, LumiSoft.Net.POP3.Server.POP3_e_Started e)
        {
        }

        #endregion

        #region function Pop3Server_Session_Authenticate

        /// <summary>
        /// Is called when POP3 session user is trying to authenticate.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event data.</param>
        public void Pop3Server_Session_Authenticate(object sender, LumiSoft.Net.POP3.Server.POP3_e_Authenticate e)
        {
            // Handles the session's own Authenticate event, separate from the SASL mechanisms.
            // This overload returns no named user, so no NamedUserUniqueID tag is set on this
            // path.
            e.IsAuthenticated = mMailboxUtils.Authenticate(e.User, e.Password, true);
        }

        #endregion

        #region function Pop3Server_Session_GetMessagesInfo

        /// <summary>
        /// Is called when session messages info must be set.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event data.</param>
        public void Pop3Server_Session_GetMessagesInfo(object sender, LumiSoft.Net.POP3.Server.POP3_e_GetMessagesInfo e)
        {
            try
            {
                LumiSoft.Net.POP3.Server.POP3_Session session = (LumiSoft.Net.POP3.Server.POP3_Session)sender;
                // Messages are looked up by the Name of the session's authenticated identity, in
                // the repository's inbox folder.
                string user = session.AuthenticatedUserIdentity.Name;

                var messagesInfo = this.mMailBoxRepository.GetEmailInfo(user, mMailBoxRepository.UserInboxName);
                foreach (LumiSoft.Net.IMAP.Server.IMAP_MessageInfo messageInfo in messagesInfo)
                {
                    // Each entry carries the UID as a string and the message ID as its tag. For
                    // example, UID 17 with ID 3 becomes UID "17" and Tag 3. GetTopOfMessage later
                    // reads the tag, while the stream and delete handlers use the UID string.
                    e.Messages.Add(new POP3_ServerMessage(messageInfo.UID.ToString(), messageInfo.Size, messageInfo.ID));
                }
            }
            catch (Exception x)
            {
                // On failure the error is only traced, and entries added before it stay in the
                // list.
                TraceLogger.WriteException("H2OPop3Server::Pop3Server_Session_GetMessagesInfo", x);
            }
        }

        #endregion

        #region function Pop3Server_Session_GetTopOfMessage

        /// <summary>
        /// Is called when session specific message top of message must be returned.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event data.</param>
        public void Pop3Server_Session_GetTopOfMessage(object sender, LumiSoft.Net.POP3.Server.POP3_e_GetTopOfMessage e)
        {
            try
            {
                LumiSoft.Net.POP3.Server.POP3_Session session = (LumiSoft.Net.POP3.Server.POP3_Session)sender;
                string user = session.AuthenticatedUserIdentity.Name;
                // The message is found by the ID stored in Tag when the list was built, and
                // e.LineCount is passed through as the number of lines requested.
                e.Data = this.mMailBoxRepository.GetMessageTopLines(user, mMailBoxRepository.UserInboxName, e.Message.Tag.ToString(), e.LineCount);
            }
            catch (Exception x)
            {
                // If this fails, e.Data is left unset.
                TraceLogger.WriteException("H2OPop3Server::Pop3Server_Session_GetTopOfMessage", x);
            }
        }

        #endregion

        #region function Pop3Server_Session_GetMessageStream

        /// <summary>
        /// Is called when session specific message stream must be returned.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event data.</param>
        public void Pop3Server_Session_GetMessageStream(object sender, LumiSoft.Net.POP3.Server.POP3_e_GetMessageStream e)
        {
            try
            {
                LumiSoft.Net.POP3.Server.POP3_Session session = (LumiSoft.Net.POP3.Server.POP3_Session)sender;
                string user = session.AuthenticatedUserIdentity.Name;

                FileStream stream = this.mMailBoxRepository.GetMessageFileStream(user, mMailBoxRepository.UserInboxName, e.Message.UID);
                // A null stream leaves e.MessageStream untouched, and so does an exception.
                if (stream != null)
                {
                    e.MessageStream = stream;
                }
            }
            catch (Exception x)
            {
                TraceLogger.WriteException("H2OPop3Server::Pop3Server_Session_GetMessageStream", x);
            }
        }

        #endregion

        #region function Pop3Server_Session_DeleteMessage

        /// <summary>
        /// Is called when session specific message must be deleted.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event data.</param>
        public void Pop3Server_Session_DeleteMessage(object sender, LumiSoft.Net.POP3.Server.POP3_e_DeleteMessage e)
        {
            try
            {
                LumiSoft.Net.POP3.Server.POP3_Session session = (LumiSoft.Net.POP3.Server.POP3_Session)sender;
                string user = session.AuthenticatedUserIdentity.Name;
                // Uses the UID string that was set when the message list was built.
                this.mMailBoxRepository.DeleteMessage(user, mMailBoxRepository.UserInboxName, e.Message.UID);
            }
            catch (Exception x)
            {
                // A failed delete is only traced; the event data is not changed.
                TraceLogger.WriteException("H2OPop3Server::Pop3Server_Session_DeleteMessage", x);
            }
        }
        #endregion

    }

}
