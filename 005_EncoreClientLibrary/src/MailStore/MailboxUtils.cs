/*
 * Holds helpers the mail servers share: checking logins against named users and ordinary users,
 * filling an authentication record with a stored password, matching IMAP folder patterns,
 * converting dates to and from compact digit strings, building placeholder messages, writing
 * protocol log entries and small user lookups. Instances hold the user store, the settings store
 * and an optional named-user store. The date and message builders are static and use none of
 * these. FolderMatches splits a name into hierarchy levels and calls AstericMatch for each level
 * that holds a wildcard.
 */
using System;
using Ixmeren.TraceLib;
using System.Text;
using System.IO;
using LumiSoft.Net.Mail;
using LumiSoft.Net.MIME;
using LumiSoft.Net;
using LumiSoft.Net.AUTH;
using LumiSoft.Net.Log;
using Logger = Ixmeren.TraceLib.Logger;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreUtils;
using System.Globalization;

namespace EncoreClientLibrary.MailStore {
    /// <summary>
    /// MailboxUtils.
    /// </summary>
    class MailboxUtils {
        #region Private members

        private IUserDataDAO mUserDataDAO;

        private IMailSettingsDAO mMailStoreSettingsDAO;

        /// <summary>
        /// Minutes that must pass since LastAccess before a successful login saves a new
        /// LastAccess. This keeps frequent logins from writing the user every time.
        /// </summary>
        private const int USER_SAVE_IGNORE = 2;

        /// <summary>
        /// May be null. In that case the overload of Authenticate with the out parameter skips the
        /// named-user lookup.
        /// </summary>
        private INamedUserDAO _namedUserDAO;


        #endregion

        #region Constructors
        /// <summary>
        /// Constructor for MailBoxUtils class.
        /// </summary>
        public MailboxUtils(IUserDataDAO userDataDAO, IMailSettingsDAO mailStoreSettingsDAO, INamedUserDAO namedUserDAO = null) {
            mUserDataDAO = userDataDAO;
            mMailStoreSettingsDAO = mailStoreSettingsDAO;
            _namedUserDAO = namedUserDAO;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Authenticate User.
        /// </summary>
        public bool Authenticate(string userName, string password, out ClientNamedUser namedUser, bool allowSystemUsers = true) {
            bool authenticated = false;
            string errorMessage = string.Empty;

            // Named users are looked up by e-mail address first, when a named-user store was given;
            // only when none is found does this fall back to the ordinary user check. The
            // named-user path does not apply allowSystemUsers.
            namedUser = null;
            // The lookup's return value is ignored; only the out value picks the path.
            _namedUserDAO?.GetNamedUserFromEmailAddress(userName, out namedUser);

            if (namedUser != null) {
                // On this path namedUser is handed back set even when the password is wrong, so
                // callers must check the returned bool.
                authenticated = _namedUserDAO.AuthenticateNamedUser(userName, password, out errorMessage);
            } else
                authenticated = this.Authenticate(userName, password, allowSystemUsers);

            return authenticated;
        }

        /// <summary>
        /// Authenticate User.
        /// </summary>
        public bool Authenticate(string userName, string password, bool allowSystemUsers = true) {
            // Starts false and becomes true when the user store accepts the password. It is turned
            // false again for a refused system account or an expired one.
            bool authenticated = false;

            if (!string.IsNullOrWhiteSpace(userName) && !string.IsNullOrWhiteSpace(password)) {

                // This handles the case where an old nod32 submits as SYS-NOD32
                if (userName.EqualsIgnoreCase("SYS-NOD32"))
                    userName = "nod32";

                try {
                    string errorMessage;

                    // Authenticate
                    authenticated = mUserDataDAO.AuthenticateUser(userName, password, out errorMessage);

                    if (authenticated) {
                        UserData userData = null;
                        try {
                            userData = mUserDataDAO.DetermineUser(userName);

                            // An IDPolicy of 0 is treated as a system account, which passes only
                            // when allowSystemUsers is true.
                            if (userData.IDPolicy == 0 && !allowSystemUsers) {
                                // System Account
                                Logger.LogError("System user " + userName + " not allowed");
                                userData = null;
                                authenticated = false;
                            }
                            if (userData != null) {
                                // Worked example: with LastAccess at 10:00 and now at 10:01, the
                                // test is 10:02 < 10:01, which is false, so nothing is saved. At
                                // 10:03 the test passes and LastAccess becomes 10:03 UTC.
                                if (userData.LastAccess.AddMinutes(USER_SAVE_IGNORE) < DateTime.UtcNow) {
                                    userData.LastAccess = DateTime.UtcNow;

                                    mUserDataDAO.SaveUserQuiet(userData);
                                }
                            }
                        } catch (Exception xcp) {
                            // A failed lookup or save is logged here and does not by itself undo
                            // an accepted password. If DetermineUser threw, userData is still null
                            // and the expiry check below is skipped.
                            Logger.LogException("Authenticate Update Last Access", xcp);
                        }

                        if (userData != null) {
                            if (userData.HasExpired) {
                                Logger.LogError("Temporary account has expired");
                                authenticated = false;
                            }
                        }
                    } else
                        Logger.LogError("MailboxUtils::Authenticate - " + errorMessage);
                } catch (Exception xcp) {
                    Logger.LogException("MailboxUtils::Authenticate", xcp);
                }
            } else {
                // Only null and empty values are named in the log; a whitespace-only name or
                // password fails without a message.
                if (userName == null)
                    Logger.LogError("UserName is null");
                else if (userName == String.Empty)
                    Logger.LogError("UserName is empty");

                if (password == null)
                    Logger.LogError("password is null");
                else if (password == String.Empty)
                    Logger.LogError("password is empty");
            }

            return authenticated;
        }

        /// <summary>
        /// Fill user info.
        /// </summary>
        public void FillUserInfo(AUTH_e_UserInfo userInfo, out ClientNamedUser namedUser, bool allowSystemUsers = true) {
            // Ordinary users with a stored password are tried first. The named user for that
            // address is used only when no such password exists. UserExists is set true only for
            // an accepted user and set false only for a refused system account. A locked-out user
            // leaves it unchanged.
            namedUser = null;
            try {
                string userName = userInfo.UserName;

                string userPassword = string.Empty;

                if (mUserDataDAO.GetUserPassword(userName, out userPassword)) {
                    bool validUser = false;

                    UserData userData = mUserDataDAO.DetermineUser(userName);

                    if (!allowSystemUsers) {
                        if (userData.IDPolicy == 0) {
                            // System Account
                            Logger.LogError("System user " + userName + " not allowed");
                            userInfo.UserExists = false;
                        } else
                            validUser = true;
                    } else {
                        validUser = true;
                    }

                    if (userData.LockedOut) {
                        Logger.LogError("User " + userName + " is locked out.");
                        validUser = false;
                    }

                    if (validUser) {
                        userInfo.UserExists = true;     // User Found
                        userInfo.Password = userPassword;
                    }
                } else if (_namedUserDAO.GetNamedUserFromEmailAddress(userName, out namedUser)) {
                        userInfo.UserExists = true;     // User Found
                        userInfo.Password = namedUser.Password;
                }
            } catch (Exception xcp) {
                // The exception is logged and swallowed, and userInfo keeps whatever fields were
                // set before it.
                Logger.LogException("MailboxUtils::FillUserInfo", xcp);
            }
        }

        /// <summary>
        /// The asterisk in the pattern matches any string
        /// The same matching rule is used by the IMAP protocol.
        /// </summary>
        public bool AstericMatch(string pattern, string text) {
            // Case is ignored. The loop eats the pattern from the front: a leading literal must be
            // a prefix of the text, a "*...*" segment must occur somewhere in what remains, and a
            // final "*rest" must be a suffix. Example: "in*" against "inbox" cuts "in", leaving
            // text "box" and pattern "*". That last "*" needs the text to end with the empty
            // string, so the result is true.
            pattern = pattern.ToLower();
            text = text.ToLower();

            // An empty pattern becomes "*", which matches any text.
            if (pattern == "")
                pattern = "*"; // This is to make sure it works for %

            while (pattern.Length > 0) {
                if (pattern.StartsWith("*")) {
                    if (pattern.IndexOf("*", 1) > -1) {
                        // Example: "*bo*" on "inbox" finds "bo" and leaves text "x" with an empty
                        // pattern, so the loop ends and returns true. The second '*' is consumed
                        // along with the needle, so whatever pattern follows must match from the
                        // start of the remaining text.
                        string needle = pattern.Substring(1, pattern.IndexOf("*", 1) - 1);

                        if (text.IndexOf(needle) == -1)
                            return false;
                        else {
                            text = text.Substring(text.IndexOf(needle) + needle.Length);
                            pattern = pattern.Substring(pattern.IndexOf("*", 1) + 1);
                        }
                    } else
                        return text.EndsWith(pattern.Substring(1));
                } else {
                    int _index = pattern.IndexOfAny(new[] { '*' });
                    if (_index > -1) {
                        string Needle = pattern.Substring(0, pattern.IndexOfAny(new[] { '*' }));

                        if (!text.StartsWith(Needle))
                            return false;
                        else {
                            text = text.Substring(text.IndexOf(Needle) + Needle.Length);
                            // The pattern keeps its '*' here, so the next pass takes the starred
                            // branch.
                            pattern = pattern.Substring(pattern.IndexOfAny(new[] { '*' }));
                        }
                    } else
                        return text == pattern;
                }
            }

            return true;
        }

        /// <summary>
        /// The folder pattern is a normal IMAP folder pattern.
        /// The same matching rule is used by the IMAP protocol.
        /// e.g.
        ///		"Folder/%" or "Folder/*"
        ///		Folder/Folder2 matches because matching is case-insensitive and % matches any character, except hierarchy separator.
        /// </summary>
        public bool FolderMatches(string folderPattern, string folder) {
            /* Written because of many wrong implementations.
                Don't use Regex to match folders.
             */

            // Make all comparisons to lower-case
            folderPattern = folderPattern.ToLower();
            // Example, writing the separator as '|': pattern "inbox|*" against "Inbox|Work|Old"
            // gives 2 and 3 parts. The extra level is allowed because the pattern ends with '*'.
            // "inbox" matches exactly and "*" matches "work", while "old" is never examined, so
            // the result is true. "inbox|%" fails the length check, because that check looks at
            // the pattern before '%' is replaced.
            folder = folder.ToLower();

            string[] folderParts = folder.Split(MailBoxRepository.FolderSeperatorChar);
            string[] patternParts = folderPattern.Split(MailBoxRepository.FolderSeperatorChar);

            // If folder has less sub-folders, there is no match
            if (folderParts.Length < patternParts.Length)
                return false;

            // If folder has more sub-folders and last pattern part isn't * all-match char, there is no match
            if (folderParts.Length > patternParts.Length && !folderPattern.EndsWith("*"))
                return false;

            for (int i = 0; i < patternParts.Length; i++) {
                // % is same as *
                string patternPart = patternParts[i].Replace("%", "*");

                // Same or *, so doesn't need to match content
                if (patternPart.IndexOf('*') > -1) {
                    if (!AstericMatch(patternPart, folderParts[i]))
                        return false;
                } else // There must be exact match.
                  {
                    if (folderParts[i] != patternPart)
                        return false;
                }
            }

            return true;
        }

        public static string DateTimeToDateString(DateTime dateTime) {
            // Both formatters write fixed-width digit strings with no separators. Only the
            // fourteen-digit form can be read back, to the second.
            return dateTime.ToString("yyyyMMdd");
        }

        public static string DateTimeToDateTimeString(DateTime dateTime) {
            return dateTime.ToString("yyyyMMddHHmmss");
        }

        public static DateTime DateFromDateTimeString(string dateString) {
            // Needs the full fourteen-digit form and then drops the time. An eight-digit string
            // from DateTimeToDateString is rejected.
            return DateTimeFromDateTimeString(dateString).Date;
        }

        public static DateTime DateTimeFromDateTimeString(string dateString) {
            // Exact format with invariant culture, so any other shape throws FormatException. The
            // result has DateTimeKind.Unspecified.
            return DateTime.ParseExact(dateString, "yyyyMMddHHmmss", DateTimeFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// Generates Message Missing message.
        /// </summary>
        /// <param name="messageID">Message ID</param>
        /// <returns>Returs email message has been not downlad message.</returns>
        public static Mail_Message GenerateMessageMissing(string messageID) {
            // Regenerate email.
            Mail_Message message = new Mail_Message {
                MimeVersion = "1.0",
                MessageID = messageID,
                Date = DateTime.Now,
                From = new Mail_t_MailboxList(),
                To = new Mail_t_AddressList(),
                Subject = "[MESSAGE MISSING] Problem accessing message on server !",
            };
            // Reuses the caller's message ID, unlike GenerateBadMessage, which makes a new one.
            // Sender and recipient are both the fixed "system" mailbox.
            message.From.Add(new Mail_t_Mailbox("system", "system"));
            message.To = new Mail_t_AddressList();
            message.To.Add(new Mail_t_Mailbox("system", "system"));

            // Create message body.
            MIME_b_MultipartMixed mixedBody = new MIME_b_MultipartMixed(new MIME_h_ContentType(MIME_MediaTypes.Multipart.mixed) {
                Param_Boundary = Guid.NewGuid().ToString().Replace('-', '.')
            });
            // The Guid, with '-' replaced by '.', gives each message its own multipart boundary.
            message.Body = mixedBody;

            // Add text body part
            MIME_Entity textMedia = new MIME_Entity();
            MIME_b_Text textBody = new MIME_b_Text(MIME_MediaTypes.Text.plain);
            textMedia.Body = textBody;
            // The notice is one plain-text part, in UTF-8 with quoted-printable encoding.
            textBody.SetText(MIME_TransferEncodings.QuotedPrintable, Encoding.UTF8, "NOTE: Problem accessing message on server.\r\n\r\nIt may be deleted or blocked by anti-virus software.\r\n\r\nPlease try again.\r\n");
            mixedBody.BodyParts.Add(textMedia);

            return message;
        }

        /// <summary>
        /// Generates bad Message.
        /// </summary>
        /// <param name="message">Message</param>
        /// <returns>Returns bad message.</returns>
        /// <exception cref="ArgumentNullException">Is raised when <b>message</b> parameter is null.</exception>
        public static Mail_Message GenerateBadMessage(Stream message) {
            if (message == null) {
                throw new ArgumentNullException("message");
            }

            // Generate bad message message.
            Mail_Message badMessage = new Mail_Message {
                MimeVersion = "1.0",
                MessageID = MIME_Utils.CreateMessageID(),
                Date = DateTime.Now,
                From = new Mail_t_MailboxList(),
                To = new Mail_t_AddressList(),
                Subject = "[BAD MESSAGE] Bad message, message parsing failed !",
            };
            badMessage.From.Add(new Mail_t_Mailbox("system", "system"));
            badMessage.To = new Mail_t_AddressList();
            badMessage.To.Add(new Mail_t_Mailbox("system", "system"));

            // Create message body.
            MIME_b_MultipartMixed mixedBody = new MIME_b_MultipartMixed(new MIME_h_ContentType(MIME_MediaTypes.Multipart.mixed) {
                Param_Boundary = Guid.NewGuid().ToString().Replace('-', '.')
            });
            badMessage.Body = mixedBody;

            // Add text body part
            MIME_Entity textMedia = new MIME_Entity();
            MIME_b_Text textBody = new MIME_b_Text(MIME_MediaTypes.Text.plain);
            textMedia.Body = textBody;
            textBody.SetText(MIME_TransferEncodings.QuotedPrintable, Encoding.UTF8, "NOTE: Bad message, message parsing failed.\r\n\r\nOriginal message attached as 'data.eml'\r\n");
            mixedBody.BodyParts.Add(textMedia);

            // Add bad message as attachment.
            MIME_Entity badBodyMedia = new MIME_Entity();
            // The unparsed message is added after the text part as a Base64
            // application/octet-stream attachment named data.eml, the name that text refers to.
            badBodyMedia.ContentDisposition = new MIME_h_ContentDisposition(MIME_DispositionTypes.Attachment);
            badBodyMedia.ContentDisposition.Param_FileName = "data.eml";
            MIME_b_Application badBodyApp = new MIME_b_Application(MIME_MediaTypes.Application.octet_stream);
            badBodyMedia.Body = badBodyApp;
            badBodyApp.SetData(message, MIME_TransferEncodings.Base64);
            mixedBody.BodyParts.Add(badBodyMedia);

            return badMessage;
        }


        /// <summary>
        /// Logs log entry.
        /// </summary>
        /// <param name="type">Specifies the server type.</param>
        /// <param name="log">Log writing event data.</param>
        public void WriteLog(string type, WriteLogEventArgs log) {
            // At Diagnostic level, Read entries are written with "<<<" and Write entries with
            // ">>>". Each line carries the type, the user in brackets when known, the remote
            // address and port, and the text. Other entry kinds, Exception included, are not
            // written at that level. At any other level only Exception entries are logged.
            if (Logger.TraceLevel == GTTraceLevel.Diagnostic) {
                string user = string.Empty;
                if (log.LogEntry.UserIdentity != null) {
                    user = "[" + log.LogEntry.UserIdentity.Name + "]";
                }
                if (log.LogEntry.EntryType == LogEntryType.Read) {
                    Logger.LogDiagnostic(string.Format("{0} <<< {1}[{2}:{3}] {4}", type, user, log.LogEntry.RemoteEndPoint.Address, log.LogEntry.RemoteEndPoint.Port, log.LogEntry.Text));
                } else if (log.LogEntry.EntryType == LogEntryType.Write) {
                    Logger.LogDiagnostic(string.Format("{0} >>> {1}[{2}:{3}] {4}", type, user, log.LogEntry.RemoteEndPoint.Address, log.LogEntry.RemoteEndPoint.Port, log.LogEntry.Text));
                }
            } else if(log.LogEntry.EntryType == LogEntryType.Exception) {
                Logger.LogException(type, log.LogEntry.Exception);
            }
        }

        /// <summary>
        /// Returns null for a blank name or when DetermineUser finds no user.
        /// </summary>
        public int? GetIDUserData(string userName) {
            int? idUserData = null;

            if (!string.IsNullOrWhiteSpace(userName)) {
                UserData userData = mUserDataDAO.DetermineUser(userName);

                if (userData != null)
                    idUserData = userData.IDUserData;
            }
            return idUserData;
        }

        public void HandleInvalidWebmailLogin(string username) {
            // Unknown names are ignored. For a known user the failed-attempt counter rises by one
            // and is saved with SaveUser, not the quiet save used elsewhere here.
            UserData userData = mUserDataDAO.DetermineUser(username);

            if (userData != null) {
                ++userData.InvalidAttempts;

                mUserDataDAO.SaveUser(userData);
            }
        }

        #endregion
    }
}
