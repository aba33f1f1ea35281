/*
 * Exposes a WCF admin service that sets up the mail database and creates, updates or deletes mail
 * accounts, all of which first require a valid auth token. Each public operation logs a trace
 * line, checks the token, delegates to a private helper, and on any exception writes it to the log
 * and rethrows it to the caller. Creating and updating share one rule: an account is looked up by
 * user name only, and is updated if found or created if not. The address book operations throw
 * NotSupportedException, and logging setup takes no token.
 */
namespace WebMail
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.Security.Principal;
    using Ixmeren.TraceLib;
    using AllaVoAdminLibrary.Interfaces;
    using AllaVoAdminLibrary.Types;
    using AllaVoAdminLibrary.Utils;
    using System.IO;

    /// <summary>
    /// A single service instance serves every call; the class has no fields, so calls share no
    /// instance state through it.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = System.ServiceModel.InstanceContextMode.Single)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class AllaVoAdmin : IAllaVoControlWCF
    {

        #region Private Functions
        /// <summary>
        /// Passes only when the received string equals the Guid of a newly built
        /// AuthorisationToken; any other value, null included, yields false.
        /// </summary>
        private bool ValidateReceivedAuthToken(string receivedAuthToken)
        {
            bool retVal = false;

            AuthorisationToken at = new AuthorisationToken();
            if (receivedAuthToken == at.Guid)
            {
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Does nothing when an account with this user name already exists.
        /// </summary>
        private void CreateAllaVoUser(AllaVoUser userData)
        {
            User dataUser = null;
            try
            {
                // SmtpAuthRequired true selects AuthLogin; false selects NoAuth.
                SMTPAuthType smtpAuth = SMTPAuthType.NoAuth;
                if (userData.SmtpAuthRequired == true)
                {
                    smtpAuth = SMTPAuthType.AuthLogin;
                }

                if (Account.GetAccount(userData.UserName) == null)
                {
                    dataUser = User.CreateUser();

                    if (dataUser != null)
                    {
                        // The user name and password are passed once with the IMAP server and port
                        // and again with the SMTP server and port.
                        dataUser.CreateAccount(true, false, userData.PrimaryEmailAddress, IncomingMailProtocol.Imap4, userData.ImapServerAddress, userData.UserName, userData.Password, userData.ImapPort, userData.SmtpServerAddress, userData.UserName, userData.Password, userData.SmtpPort, smtpAuth, userData.DisplayName, DefaultOrder.DateDesc, true, MailMode.KeepMessagesOnServer, 0, string.Empty, SignatureType.Plain, SignatureOptions.DontAddSignature, ".", 0, FolderSyncType.DirectMode, 0, false, -1, string.Empty);

                        dataUser.Settings.DefaultSkin = "Default";
                        dataUser.Settings.AutoCheckmailInterval = 3;
                        dataUser.Settings.AllowChangeAccountSettings = false;

                        // Persists the skin, check interval and settings flag set just above;
                        // without this call they would stay only in memory.
                        dataUser.UpdateUser();
                    }
                }
            }
            catch (WebMailException eWm)
            {
                // Only a WebMailException rolls back here: the user created above is deleted so no
                // account-less user is left, then the error is rethrown. Other exception types
                // pass through without that deletion.
                Log.WriteException(eWm);
                if (dataUser != null)
                {
                    dataUser.Delete();
                }
                throw;
            }
        }

        /// <summary>
        /// Overwrites the connection fields of an existing account from userData; the user name is
        /// not changed because it is the lookup key. One password is written for both incoming and
        /// outgoing mail.
        /// </summary>
        private void UpdateAllaVoUser(Account account, AllaVoUser userData)
        {
            //***Update user detail
            
            SMTPAuthType smtpAuth = SMTPAuthType.NoAuth;
            if (userData.SmtpAuthRequired == true)
            {
                smtpAuth = SMTPAuthType.AuthLogin;
            }

            account.Email = userData.PrimaryEmailAddress;
            account.FriendlyName = userData.DisplayName;
            account.MailIncomingPassword = userData.Password;
            account.MailOutgoingPassword = userData.Password;
            account.MailOutgoingAuthentication = smtpAuth;
            account.MailIncomingHost = userData.ImapServerAddress;
            account.MailOutgoingHost = userData.SmtpServerAddress;
            account.MailIncomingPort = userData.ImapPort;
            account.MailOutgoingPort = userData.SmtpPort;
            account.Update(false);
        }

        private void DeleteAllaVoUser(string userName)
        {
            // Looks the account up by user name and deletes it.
            Account.GetAccount(userName).Delete();
        }

        private void ProcessUpdateUserData(List<AllaVoUser> userDataList)
        {
            // Entries are handled one at a time in list order; if one throws, the loop stops and
            // earlier entries stay applied. An empty list changes nothing.
            foreach (var userData in userDataList)
            {
                //*** check if user exist. If yes then update userdata else create new entry.
                // Only the user name is checked, not imapserver, imapport, smtpserver, smtpport etc

                Account acct = Account.GetAccount(userData.UserName);
                if (acct != null)
                {
                    UpdateAllaVoUser(acct, userData);
                }
                else
                {
                    CreateAllaVoUser(userData);
                }
            }

        }
        #endregion

        #region Interface Functions

        /// <summary>
        /// Points the saved settings at a database file in the decoded directory, makes sure that
        /// directory exists, then creates the tables.
        /// </summary>
        public void CreateDatabase(string authToken, string dbDirBase64Encoded, string databaseFileName)
        {
            EncoreUtils.TraceLogger.WriteLine(5, "AllaVoAdmin.CreateDatabase()");
            try
            {
                if (ValidateReceivedAuthToken(authToken) == false)
                {
                    throw new Exception("Authorization Failed.");
                }

                // Convert Db path from base64 to normal string 
                string cstrDbDir = Utilities.DecodeFromBase64(dbDirBase64Encoded);

                // to store database file at user desired directory.
                SettingsCreator settingsCreator = new SettingsCreator();
                Settings mSettings = settingsCreator.Create();
                mSettings.Common.UseCustomConnectionString = true;
                // For a decoded directory C:\Data and file name mail.sdb this gives "Data
                // Source=C:\Data\mail.sdb;".
                mSettings.Common.DbCustomConnectionString = "Data Source=" + cstrDbDir + "\\" + databaseFileName + ";";
                mSettings.Save();

                // The directory is created before CreateTables runs, so the database file has a
                // folder to be written into.
                if (!Directory.Exists(cstrDbDir))
                {
                    Directory.CreateDirectory(cstrDbDir);
                }
                AdminPanelUtils.CreateTables();

            }
            catch (Exception e)
            {
                // Any failure, including a failed token check, is logged and passed back to the
                // WCF caller.
                Log.WriteException(e);
                throw e;
            }
        }

        /// <summary>
        /// Behaves the same as UpdateUser: an existing account is updated instead of a second one
        /// being created.
        /// </summary>
        public void CreateUser(string authToken, AllaVoUser userData)
        {
            // The trace line reads userData before the try block, so it is not covered by the
            // logging catch below.
            EncoreUtils.TraceLogger.WriteLine(5, "AllaVoAdmin.CreateUser(). User[{0}]", userData.DisplayName);
            try
            {
                if (ValidateReceivedAuthToken(authToken) == false)
                {
                    throw new Exception("Authorization Failed.");
                }

                Account acct = Account.GetAccount(userData.UserName);
                if (acct != null)
                {
                    UpdateAllaVoUser(acct, userData);
                }
                else
                {
                    CreateAllaVoUser(userData);
                }
            }
            catch (Exception e)
            {
                Log.WriteException(e);
                throw e;
            }
        }

        /// <summary>
        /// Upserts a single user by user name, via the same path ProcessUpdateUserData uses for
        /// each entry of a list.
        /// </summary>
        public void UpdateUser(string authToken, AllaVoUser userData)
        {
            EncoreUtils.TraceLogger.WriteLine(5, "AllaVoAdmin.UpdateUser(). User[{0}]", userData.DisplayName);
            try
            {
                if (ValidateReceivedAuthToken(authToken) == false)
                {
                    throw new Exception("Authorization Failed.");
                }

                //*** check if user exist. If yes then update userdata else create new entry.
                // Only the user name is checked, not imapserver, imapport, smtpserver, smtpport etc

                Account acct = Account.GetAccount(userData.UserName);
                if (acct != null)
                {
                    UpdateAllaVoUser(acct, userData);
                }
                else
                {
                    CreateAllaVoUser(userData);
                }
            }
            catch (Exception e)
            {
                Log.WriteException(e);
                throw e;
            }
        }

        /// <summary>
        /// After the token check, removes the account found under userName.
        /// </summary>
        public void DeleteUser(string authToken, string userName)
        {
            EncoreUtils.TraceLogger.WriteLine(5, "AllaVoAdmin.DeleteUser(). User[{0}]", userName);
            try
            {
                if (ValidateReceivedAuthToken(authToken) == false)
                {
                    throw new Exception("Authorization Failed.");
                }

                DeleteAllaVoUser(userName);
            }
            catch (Exception e)
            {
                Log.WriteException(e);
                throw e;
            }
        }

        /// <summary>
        /// Batch form of UpdateUser: one token check covers the whole list.
        /// </summary>
        public void UpdateUserData(string authToken, List<AllaVoUser> userDataList)
        {
            EncoreUtils.TraceLogger.WriteLine(5, "AllaVoAdmin.UpdateUserData() UserCount[{0}]", userDataList.Count.ToString());
            try
            {
                if (ValidateReceivedAuthToken(authToken) == false)
                {
                    throw new Exception("Authorization Failed.");
                }

                ProcessUpdateUserData(userDataList);
            }
            catch (Exception e)
            {
                Log.WriteException(e);
                throw e;
            }
        }

        /// <summary>
        /// Rejected for every caller; the token is not examined.
        /// </summary>
        public void AddAddressBookEntries(string authToken, List<AllaVoAddressBookEntry> addBookEntryList)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Rejected for every caller; no entries are ever returned.
        /// </summary>
        public List<AllaVoAddressBookEntry> GetUnsynchedAddressBookEntries(string authToken)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Sets the log directory, the fixed prefix and the trace level on Logger, then starts it.
        /// </summary>
        public void SetDebugLoggingInfo(string LoggingDir, int logLevel)
        {
            Logger.LogPath = LoggingDir;
            Logger.Prefix = "AllaVoWebMail";
            // The integer is cast straight to GTTraceLevel, so it maps to the enum member with the
            // same numeric value.
            Logger.TraceLevel = (GTTraceLevel)logLevel;
            Logger.Start(false);
        }
        #endregion
    }
}
