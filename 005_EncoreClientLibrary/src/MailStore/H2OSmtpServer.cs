/*
 * Runs a LumiSoft SMTP server as one process-wide instance, configured from the mail settings, and
 * drops each received message as an .eml file into the mail router pick-up directory. Start
 * attaches the error, logging and session-created handlers, then LoadSettings binds a plain port,
 * and optionally a TLS port, and starts listening. Each new session gets a MAIL FROM check, a
 * delete-on-close temporary stream for the message body, and four SASL mechanisms that store the
 * authenticated named user's id in the session tags. When storing completes, the sender and
 * recipients kept in the session tags are written as X-Sender and X-Receiver lines ahead of the
 * body. A message over the size limit is dropped, and a postmaster non-delivery report goes back
 * to its sender instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ixmeren.TraceLib;
using Chilkat;
using LumiSoft.Net;
using LumiSoft.Net.TCP;
using LumiSoft.Net.SMTP.Server;
// http://www.lumisoft.ee/lsWWW/Documentation/ActiveX/NET_EasySMTPServer.htm
using EncoreClientLibrary.Classes;
using EncoreUtils;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using LumiSoft.Net.AUTH;

namespace EncoreClientLibrary.MailStore
{
    /// <summary>
    /// Holds one SMTP_Server at a time, created by Start and disposed by Stop, with the settings
    /// and user lookups its handlers need.
    /// </summary>
    class H2OSmtpServer
    {
        IMailSettingsDAO mMailSettingsDAO;
        IUserDataDAO mUserDataDAO;
        MailBoxRepository mMailboxRepository;
        MailboxUtils mMailboxUtils;
        /// <summary>
        /// Guards Start and Stop, so a repeated Start or Stop call does nothing.
        /// </summary>
        bool mIsRunning;
        SMTP_Server mLumiSmtpServer;
        /// <summary>
        /// Stays false until LoadSettings reads it, and the MAIL FROM handler checks it on every
        /// message.
        /// </summary>
        bool mSMTPRequireAuth;
        INamedUserDAO _namedUserDAO;

        // Singleton Provider.
        static H2OSmtpServer cH2OSmtpServer;

        /// <summary>
        /// The MailboxUtils built here from the same DAOs handles both the LumiSoft log output and
        /// credential checks for the SASL mechanisms.
        /// </summary>
        private H2OSmtpServer(IMailSettingsDAO mailSettingsDAO, MailBoxRepository mailboxRepository, IUserDataDAO userDataDAO, INamedUserDAO namedUserDAO)
        {
            mMailSettingsDAO = mailSettingsDAO;
            mUserDataDAO = userDataDAO;
            mMailboxRepository = mailboxRepository;
            mMailboxUtils = new MailboxUtils(userDataDAO, mailSettingsDAO, namedUserDAO);
            mIsRunning = false;
            mSMTPRequireAuth = false;
            _namedUserDAO = namedUserDAO;
        }

        private void Logger_WriteLog(object sender, LumiSoft.Net.Log.WriteLogEventArgs e)
        {
            mMailboxUtils.WriteLog("[SMTP]", e);
        }

        /// <summary>
        /// Only the first call's arguments are used; every later call returns the existing instance
        /// and ignores the DAOs it is passed.
        /// </summary>
        public static H2OSmtpServer GetInstance(IMailSettingsDAO mailSettingsDAO, MailBoxRepository mailboxRepository, IUserDataDAO userDataDAO, INamedUserDAO namedUserDAO)
        {
            if (cH2OSmtpServer == null)
            {
                cH2OSmtpServer = new H2OSmtpServer(mailSettingsDAO, mailboxRepository, userDataDAO, namedUserDAO);
            }
            return cH2OSmtpServer;
        }

        /// <summary>
        /// Needs mLumiSmtpServer to exist already, which Start ensures, and calls Start on the
        /// server last, so it begins listening only after every limit and binding is set.
        /// </summary>
        private void LoadSettings()
        {
            int smtpPort = mMailSettingsDAO.GetSmtpPort();
            HelperUtils.OperatingPortHelper("SMTP Port", smtpPort);

            mSMTPRequireAuth = mMailSettingsDAO.GetSmtpAuthRequired();

            // Create non secure IP binding.
            IPBindInfo nonSecureBinding = mMailSettingsDAO.GenerateIPBindInfo(smtpPort, isSSL: false);

            // The non-TLS binding is always present; the TLS port is added only when TLS is
            // enabled, giving one or two bindings.
            List<IPBindInfo> bindings = new List<IPBindInfo> { nonSecureBinding };

            if (mMailSettingsDAO.GetEnableTLS())
            {
                // Create secure IP binding.
                int smtpPortTLS = mMailSettingsDAO.GetSmtpPortTLS();
                HelperUtils.OperatingPortHelper("SMTP Port TLS", smtpPortTLS);
                IPBindInfo secureBinding = mMailSettingsDAO.GenerateIPBindInfo(smtpPortTLS, isSSL: true);

                bindings.Add(secureBinding);
            }

            // Replaces any earlier bindings as a whole.
            mLumiSmtpServer.Bindings = bindings.ToArray();

            mLumiSmtpServer.MaxConnections = 0;
            mLumiSmtpServer.MaxConnectionsPerIP = 0;
            mLumiSmtpServer.SessionIdleTimeout = 300;   
            mLumiSmtpServer.MaxBadCommands = 0;

            mLumiSmtpServer.MaxMessageSize = mMailSettingsDAO.GetSmtpMaxMessageSize();
            // get greeting text

            mLumiSmtpServer.GreetingText = mMailSettingsDAO.GetSmtpGreetingText();

            mLumiSmtpServer.MaxTransactions = mMailSettingsDAO.GetSmtpMaxTransactions();

            mLumiSmtpServer.Start();
        }

        /// <summary>
        /// Reads the sender and subject back from the saved message, builds a plain-text report
        /// that lists every original recipient and the size limit, and writes it to the pick-up
        /// directory from the postmaster address. For example, maxLength 10485760 gives the reason
        /// "Message Size Exceeded. Maximum Allowed[10485760]".
        /// </summary>
        private void GenerateMessageSizeNDR(string fileName, int maxLength, SMTP_RcptTo[] origEmailRecipientArray)
        {
            // strings to be used to create reply message
            string responseXsender = string.Empty;
            string responseSubject = string.Empty;

            string szMessageSizeReason;
            string szSubject;
            string szBody;
            string szFrom;
            UserData pmInfo;
            string szPMMailbox;

            using (Email email = new Email())
            {
                bool b = email.LoadEml(fileName);
                // Reads the X-Sender line that MessageStoringCompleted writes at the top of the
                // file, so the report goes to the SMTP envelope sender and not to the message's
                // From header.
                responseXsender = email.GetHeaderField("x-sender").Trim();
                responseSubject = email.Subject;
                email.Dispose();
            }

            szMessageSizeReason = "Message Size Exceeded. Maximum Allowed[" + maxLength.ToString() + "]";

            TraceLogger.WriteLine(TraceLevel.TERSE,
                "GenerateMessageSizeNDR(). Creating Non-Delivery Report (NDR) for [{0}] Reason[{1}]", responseXsender, szMessageSizeReason);

            szSubject = "Delivery Status Notification (Failure)";

            szBody = string.Empty;
            if (szBody == "" || szBody == null)
            {
                szBody = "\n";
                szBody += "This is an automatically generated Delivery Status Notification.\n\n";
                szBody += "Information:\n\n";
                szBody = szBody + "Subject: " + responseSubject + "\n";
                szBody = szBody + "Sent (UTC): " + HelperUtils.DateTimeToString(DateTime.UtcNow) + "\n\n";
                szBody += "Delivery to the following recipients failed.\n\n";
                foreach (SMTP_RcptTo emr in origEmailRecipientArray)
                {
                    szBody = szBody + emr.Mailbox.Trim() + "\n";
                }
            }
            szBody += "\n";
            szBody += "Reason:";
            szBody += "\n";
            szBody += "\n";
            szBody += szMessageSizeReason;
            szBody += "\n";

            szPMMailbox = mMailSettingsDAO.GetPostmaster();
            // The configured postmaster mailbox is looked up as a user so its primary address can
            // serve as both x-sender and From.
            pmInfo = mUserDataDAO.GetUser(szPMMailbox);
            szFrom = pmInfo.PrimaryEmail;

            using (Email biEmail = new Email())
            {
                biEmail.AddHeaderField("x-sender", szFrom);
                biEmail.AddHeaderField("x-receiver", responseXsender);
                biEmail.FromAddress = pmInfo.PrimaryEmail;
                biEmail.FromName = "Postmaster";
                biEmail.FromAddress = szFrom;
                biEmail.AddTo(responseXsender, responseXsender);
                biEmail.Subject = szSubject;
                biEmail.Body = szBody;
                // Saved first under a .$$$ name and only renamed to .eml after SaveEml has
                // finished writing.
                string tempFileName = mMailSettingsDAO.GetEncoreClientMailRouterMsgPickUpDir() + "\\SmtpRx." + Guid.NewGuid().ToString() + ".$$$";
                biEmail.SaveEml(tempFileName);
                // Drops the last four characters ".$$$" and appends ".eml", so
                // "...\SmtpRx.<guid>.$$$" becomes "...\SmtpRx.<guid>.eml".
                string modFileName = tempFileName.Remove(tempFileName.Length - 4, 4) + ".eml";
                FileInfo fi = new FileInfo(tempFileName);
                fi.MoveTo(modFileName);
                biEmail.Dispose();
            }
        }

        private void OnServer_SysError(object sender, LumiSoft.Net.Error_EventArgs e)
        {
            TraceLogger.WriteException("H2OSmtpServer::OnServer_SysError", e.Exception);
        }

        private void SmtpServer_Session_Started(object sender, SMTP_e_Started e)
        {
        }

        private void SmtpServer_Session_Ehlo(object sender, SMTP_e_Ehlo e)
        {
        }

        /// <summary>
        /// Leaving e.Reply unset accepts the sender. A session that must authenticate and has not
        /// gets 530. An address containing "_nod32", compared case-insensitively, must match both a
        /// named user and a user record or it gets 550. Every other address is accepted, and any
        /// exception gives 500.
        /// </summary>
        private void SmtpServer_Session_MailFrom(object sender, SMTP_e_MailFrom e)
        {
            try
            {
                TraceLogger.WriteLine(TraceLevel.DIAGNOSTIC, "H2OSmtpServer::SmtpServer_Session_MailFrom() User[{0}]", e.MailFrom.Mailbox);
                if (mSMTPRequireAuth && !e.Session.IsAuthenticated)
                {
                    TraceLogger.WriteLine(TraceLevel.DIAGNOSTIC, "H2OSmtpServer::SmtpServer_Session_MailFrom() Authentication Required User[{0}]",
                        e.MailFrom.Mailbox);
                    e.Reply = new SMTP_Reply(530, "5.7.0  Authentication required.");
                    return;
                }

                bool isRejected = true;

                if (!e.MailFrom.Mailbox.ToLowerInvariant().Contains("_nod32"))
                {
                    isRejected = false;
                }
                else
                {
                    // An address with no named user is rejected, whatever the user table holds.
                    if (!_namedUserDAO.GetNamedUserFromEmailAddress(e.MailFrom.Mailbox, out ClientNamedUser namedUser))
                    {
                        isRejected = true;
                    }
                    else
                    {
                        // If this lookup returns false, isRejected keeps its initial true and the
                        // sender is rejected.
                        if (mUserDataDAO.GetUserFromEmailAddress(e.MailFrom.Mailbox, out UserData user))
                        {
                            isRejected = user == null;
                        }
                    }
                }

                if (isRejected)
                {
                    Logger.LogEssential("H2OSmtpServer::SmtpServer_Session_MailFrom()" +
                        "Sender rejected. User[" + e.MailFrom.Mailbox + "]");
                    e.Reply = new SMTP_Reply(550, "Sender rejected.");
                }
            }
            catch (Exception x)
            {
                e.Reply = new SMTP_Reply(500, "Internal server error.");
                TraceLogger.WriteException("H2OSmtpServer::SmtpServer_Session_MailFrom", x);
            }
        }

        private void SmtpServer_Session_RcptTo(object sender, SMTP_e_RcptTo e)
        {
            TraceLogger.WriteLine(TraceLevel.DIAGNOSTIC, "H2OSmtpServer::SmtpServer_Session_RcptTo() Rcpt[{0}]", e.RcptTo.Mailbox);
        }

        /// <summary>
        /// Saves the sender and the recipient array in the session tags for
        /// MessageStoringCompleted, and hands LumiSoft a .tmp file stream in the pick-up directory
        /// to write the body into. Exceptions are logged and rethrown to the caller.
        /// </summary>
        private void SmtpServer_Session_GetMessageStream(object sender, SMTP_e_Message e)
        {
            try
            {
                string emailFileName = $"{mMailSettingsDAO.GetEncoreClientMailRouterMsgPickUpDir()}\\{Guid.NewGuid().ToString()}.tmp";
                // store xsender and xreceivers for later access in MessageStoringCompleted
                e.Session.Tags["XSender"] = e.Session.From.Mailbox;
                e.Session.Tags["XReceivers"] = e.Session.To;
                TraceLogger.WriteLine(TraceLevel.DIAGNOSTIC, "H2OSmtpServer::SmtpServer_Session_GetMessageStream() EmailFileName[{0}]", emailFileName);

                // DeleteOnClose removes the .tmp file as soon as the stream is closed, whether
                // storing completes or is canceled, so only the .eml copy is left behind.
                e.Stream = new FileStream(emailFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite, 32000, FileOptions.DeleteOnClose);
                // Kept in the tags so the cancel handler, which only receives the session as
                // sender, can find and close it.
                e.Session.Tags["MessageStream"] = e.Stream;
            }
            catch (Exception x)
            {
                TraceLogger.WriteException("H2OSmtpServer::SmtpServer_Session_GetMessageStream", x);
                throw x;
            }
        }

        /// <summary>
        /// Closing the stream deletes its .tmp file; any failure here, such as a missing tag, is
        /// ignored.
        /// </summary>
        private void SmtpServer_Session_MessageStoringCanceled(object sender, EventArgs e)
        {
            TraceLogger.WriteLine(TraceLevel.VERBOSE, "H2OSmtpServer::SmtpServer_Session_MessageStoringCanceled()");
            try
            {
                ((FileStream)((SMTP_Session)sender).Tags["MessageStream"]).Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes the header lines and then the whole received body into a new .$$$ file, then
        /// either renames it to .eml or, when the body is over the limit, sends a size report and
        /// deletes it. Any exception sends 552 back to the client.
        /// </summary>
        private void SmtpServer_Session_MessageStoringCompleted(object sender, SMTP_e_MessageStored e)
        {
            try
            {
                TraceLogger.WriteLine(TraceLevel.DIAGNOSTIC, "H2OSmtpServer::SmtpServer_Session_MessageStoringCompleted()");
                string fileName = $"{mMailSettingsDAO.GetEncoreClientMailRouterMsgPickUpDir()}\\SmtpRx.{Guid.NewGuid().ToString()}.$$$";

                string targetFileName = Path.ChangeExtension(fileName, "eml");
                using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
                {
                    // CRLF line endings keep the prepended lines consistent with the message's own
                    // header lines.
                    using (StreamWriter sw = new StreamWriter(fileStream) { NewLine = "\r\n" })
                    {
#pragma warning disable 612
                        sw.WriteLine(string.Format("X-Sender: {0}", ToHeaderValue(Convert.ToString(e.Session.Tags["XSender"]))));
#pragma warning restore 612
                        // Writes one X-Receiver line per accepted RCPT TO, in the order the
                        // session holds them.
                        foreach (SMTP_RcptTo to in (SMTP_RcptTo[])e.Session.Tags["XReceivers"])
                        {
                            sw.WriteLine(string.Format("X-Receiver: {0}", ToHeaderValue(to.Mailbox)));
                        }
                        // The writer buffers; without this flush the body copied straight into
                        // fileStream would land before the header lines.
                        sw.Flush();
                        // Rewinds the body stream, since LumiSoft leaves it at the end after
                        // writing.
                        e.Stream.Position = 0;
                        e.Stream.CopyTo(fileStream);
                    }
                }

                // Compares only the received body length, not the prepended header lines, with the
                // configured limit.
                if (e.Stream.Length > mLumiSmtpServer.MaxMessageSize)
                {
                    // The .$$$ file is passed to the report so it can read back X-Sender and
                    // Subject, and is deleted only after that.
                    GenerateMessageSizeNDR(fileName, mLumiSmtpServer.MaxMessageSize, e.Session.To);
                    File.Delete(fileName);
                }
                else
                {
                    File.Move(fileName, targetFileName);
                }

                // Closing the stream deletes the .tmp body file because of DeleteOnClose.
                e.Stream.Close();
            }
            catch (Exception x)
            {
                TraceLogger.WriteException("H2OSmtpServer::SmtpServer_Session_MessageStoringCompleted", x);
                e.Reply = new SMTP_Reply(552, "Requested mail action aborted: Internal server error.");
            }
        }

        /// <summary>
        /// Strips CR and LF so a value cannot start a new header line, e.g. "a@b\r\nX: y" becomes
        /// "a@bX: y"; null or empty is returned unchanged.
        /// </summary>
        private static string ToHeaderValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            return value.Replace("\r", string.Empty).Replace("\n", string.Empty);
        }

        /// <summary>
        /// Attaches the per-session handlers, then registers DIGEST-MD5, CRAM-MD5, PLAIN and LOGIN.
        /// All four callbacks share one captured namedUser variable, and each writes
        /// NamedUserUniqueID to the session tags only when a named user comes back.
        /// </summary>
        private void SmtpServer_SessionCreated(object sender, TCP_ServerSessionEventArgs<SMTP_Session> e)
        {
            e.Session.Started += new EventHandler<SMTP_e_Started>(SmtpServer_Session_Started);
            e.Session.MailFrom += new EventHandler<SMTP_e_MailFrom>(SmtpServer_Session_MailFrom);
            e.Session.GetMessageStream += new EventHandler<SMTP_e_Message>(SmtpServer_Session_GetMessageStream);
            e.Session.MessageStoringCanceled += new EventHandler(SmtpServer_Session_MessageStoringCanceled);
            e.Session.MessageStoringCompleted += new EventHandler<SMTP_e_MessageStored>(SmtpServer_Session_MessageStoringCompleted);

            // This is the entry point for NamedUser authentication requests.
            ClientNamedUser namedUser = null;

            // Authentication  Sequence
            // ** DIGEST MD5**
            AUTH_SASL_ServerMechanism_DigestMd5 digestMd5 = new AUTH_SASL_ServerMechanism_DigestMd5(false);
            // The DIGEST-MD5 realm is the session's local host name.
            digestMd5.Realm = e.Session.LocalHostName;
            digestMd5.GetUserInfo += new EventHandler<AUTH_e_UserInfo>((s, e1) =>
            {
                mMailboxUtils.FillUserInfo(e1, out namedUser, true);
                if (namedUser != null)
                {
                    e.Session.Tags["NamedUserUniqueID"] = namedUser.UniqueID;
                }
            });
            // Each mechanism is keyed by its own Name, so a client picks it by that name in AUTH.
            e.Session.Authentications.Add(digestMd5.Name, digestMd5);

            // **CRAM MD5** 
            AUTH_SASL_ServerMechanism_CramMd5 cramMd5 = new AUTH_SASL_ServerMechanism_CramMd5(false);
            cramMd5.GetUserInfo += new EventHandler<AUTH_e_UserInfo>((s, e1) =>
            {
                mMailboxUtils.FillUserInfo(e1, out namedUser, true);
                if (namedUser != null)
                {
                    e.Session.Tags["NamedUserUniqueID"] = namedUser.UniqueID;
                }
            });
            e.Session.Authentications.Add(cramMd5.Name, cramMd5);

            // **PLAIN**
            AUTH_SASL_ServerMechanism_Plain plain = new AUTH_SASL_ServerMechanism_Plain(false);
            plain.Authenticate += new EventHandler<AUTH_e_Authenticate>((s, e1) =>
            {
                try
                {
                    // A lookup exception is logged and reported as a failed login instead of
                    // ending the session.
                    e1.IsAuthenticated = mMailboxUtils.Authenticate(e1.UserName, e1.Password, out namedUser, false);
                    if (namedUser != null)
                    {
                        e.Session.Tags["NamedUserUniqueID"] = namedUser.UniqueID;
                    }
                }
                catch (Exception x)
                {
                    TraceLogger.WriteException("H2OSmtpServer::SmtpServer_SessionCreated1", x);
                    e1.IsAuthenticated = false;
                }
            });
            e.Session.Authentications.Add(plain.Name, plain);

            // **LOGIN**
            AUTH_SASL_ServerMechanism_Login login = new AUTH_SASL_ServerMechanism_Login(false);
            login.Authenticate += new EventHandler<AUTH_e_Authenticate>((s, e1) =>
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
                    TraceLogger.WriteException("H2OSmtpServer::SmtpServer_SessionCreated2", x);
                    e1.IsAuthenticated = false;
                }
            });
            e.Session.Authentications.Add(login.Name, login);
        }

        /// <summary>
        /// Builds a fresh SMTP_Server each time it runs while stopped. Handlers are attached before
        /// LoadSettings starts the server so errors and sessions from the start are caught.
        /// mIsRunning becomes true only on success; failures are logged and rethrown.
        /// </summary>
        public void Start()
        {
            if (!mIsRunning)
            {
                try
                {
                    // Create SMTP server.
                    this.mLumiSmtpServer = new SMTP_Server();
                    this.mLumiSmtpServer.Error += new LumiSoft.Net.ErrorEventHandler(this.OnServer_SysError);
                    this.mLumiSmtpServer.SessionCreated += new EventHandler<TCP_ServerSessionEventArgs<SMTP_Session>>(SmtpServer_SessionCreated);
                    this.mLumiSmtpServer.Logger = new LumiSoft.Net.Log.Logger();
                    this.mLumiSmtpServer.Logger.WriteLog += new EventHandler<LumiSoft.Net.Log.WriteLogEventArgs>(Logger_WriteLog);

                    this.LoadSettings();

                    mIsRunning = true;
                }
                catch (Exception x)
                {
                    Logger.LogException("H2OSmtpServer::Start", x);
                    throw x;
                }
            }
        }

        public void Stop()
        {
            if (mIsRunning)
            {
                if (mLumiSmtpServer != null)
                {
                    // Removing a newly created delegate works because C# delegates compare equal
                    // by target and method.
                    mLumiSmtpServer.Logger.WriteLog -= new EventHandler<LumiSoft.Net.Log.WriteLogEventArgs>(Logger_WriteLog);
                    // Disposing shuts the listener down; a later Start creates a new server.
                    mLumiSmtpServer.Dispose();
                }
                mIsRunning = false;
            }
        }

    }

}
