/*
 * Stores users, their email addresses and name/value settings, SMTP gateway records, policies and
 * outbound filters in a SQLite database, and creates, upgrades and seeds the tables they live in.
 * Database methods open a fresh connection from GetSQLiteConnection, most of them while holding
 * the shared mSynchObj lock. An entity's main row and its child rows are written in one
 * transaction that is rolled back and rethrown on any error. After a commit, save and delete
 * methods raise change events whose subscribers run asynchronously. Login and sender lookups try
 * the username first, then an email search with '*' fallbacks. CreateTables has to run first so
 * that the queries find their tables.
 */
using BCrypt.Net;
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Properties;
using EncoreClientLibrary.Types;
using EncoreUtils;

using Ixmeren.TraceLib;

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Linq;

namespace EncoreClientLibrary.DAO
{
    /// <summary>
    /// Subscribe, Unsubscribe, GetCreateSQL and the IConnection members at the end all throw
    /// NotSupportedException. Only the data methods, the list properties and the four change events
    /// do real work through the implemented interfaces.
    /// </summary>
    public class UserDataDAO : BaseDataDAO, IUserDataDAO, IUserDataWCF, IUserDataWCFCallback, IConnection
    {
        /// <summary>
        /// Protected, so instances come only from derived types. baseDir goes to BaseDataDAO.
        /// Members used here but not declared here, such as GetSQLiteConnection, GetLastInsertID,
        /// ExecuteCommands, GetTableCreateSQL, TableSchemaUpdate and mSynchObj, are inherited from
        /// it.
        /// </summary>
        protected UserDataDAO(string baseDir) : base(baseDir)
        {
        }

        /// <summary>
        /// Both subscription calls throw NotSupportedException. Change notification from this class
        /// goes only through the On...Event events declared further down.
        /// </summary>
        public bool Subscribe()
        {
            throw new NotSupportedException();
        }

        public bool Unsubscribe()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns true only when a user is found, the supplied password equals user.Password
        /// exactly (C# string ==, ordinal and case-sensitive) and LockedOut is false. On success
        /// error stays empty; otherwise it holds a resource message. The lookup is the same
        /// two-step one as DetermineUser, so an email address, or an address covered by a '*'
        /// entry, can stand in for the username. An unknown user gets the same
        /// InvalidUserNamePassword text as a wrong password.
        /// </summary>
        public bool AuthenticateUser(string userName, string password, out String error)
        {
            bool flag = false;
            error = String.Empty;
            Logger.LogEssential("AuthenticateUser: " + userName);
            UserData user = GetUser(userName);
            if (user == null)
            {
                // The bool result is ignored. user stays null when no email entry matches, which
                // leads to the final else branch.
                GetUserFromEmailAddress(userName, out user);
            }
            if (user != null)
            {
                // When the password matches but LockedOut is set, flag stays false and the failure
                // path below runs. A correct password on a locked account therefore still counts
                // as an invalid attempt and gets the AccountLockedOut message.
                if (password == user.Password)
                {
                    flag = !user.LockedOut;
                }
                // System users skip the attempt counter entirely: there is no increment, no reset
                // and no save, only the error text on failure.
                if (!user.SystemUser)
                {
                    if (flag)
                    {
                        // The reset is saved only when the count is non-zero. This avoids a
                        // database write, and the Update event SaveUser raises, on every routine
                        // login.
                        if (user.InvalidAttempts > 0)
                        {
                            user.InvalidAttempts = 0;
                            SaveUser(user);
                        }
                    }
                    else
                    {
                        // Example: InvalidAttempts is 2 and the password is wrong, so the count
                        // becomes 3 and SaveUser stores it with an Update event, because a loaded
                        // user has IDUserData above 0. LockedOut is read only after the increment,
                        // so the message reflects the user object as it stands after this attempt.
                        user.InvalidAttempts++;
                        if (user.LockedOut)
                        {
                            error = Resources.AccountLockedOut;
                        }
                        else
                        {
                            error = Resources.InvalidUserNamePassword;
                        }
                        // SaveUser rewrites the whole record in a transaction, not just the
                        // counter: emails, the row, the settings and, if PasswordChanged is set,
                        // the password. A failure there throws out of AuthenticateUser after error
                        // has already been set.
                        SaveUser(user);
                    }
                }
                else
                {
                    // System users still get a lockout check through flag, because LockedOut was
                    // tested above. Only the counter bookkeeping is skipped for them.
                    Logger.LogEssential("AuthenticateUser: " + userName + " is a system user");
                    if (!flag)
                    {
                        error = Resources.InvalidUserNamePassword;
                    }
                }
            }
            else
            {
                // The message is the same as for a wrong password, so the result doesn't reveal
                // whether the name or the password was at fault.
                error = Resources.InvalidUserNamePassword;
            }
            return flag;
        }

        /// <summary>
        /// Finds the user with DetermineUser and returns the Password value as UserData loaded it
        /// from the row. Returns false with an empty string when neither the username nor the email
        /// lookup finds anyone.
        /// </summary>
        public bool GetUserPassword(String userName, out String password)
        {
            bool flag = false;
            password = String.Empty;
            UserData u = DetermineUser(userName);
            if (u != null)
            {
                password = u.Password;
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// The two public saves differ only in notify: SaveUser raises OnUserData after the commit
        /// and SaveUserQuiet doesn't. Both run the same transaction.
        /// </summary>
        public void SaveUser(UserData udUser)
        {
            SaveUser(udUser, true);
        }

        /// <summary>
        /// Writes exactly what SaveUser writes. Only the OnUserData call after the commit is left
        /// out, so subscribers aren't told of this change.
        /// </summary>
        public void SaveUserQuiet(UserData udUser)
        {
            SaveUser(udUser, false);
        }

        /// <summary>
        /// Inserts when IDUserData is zero or negative and updates otherwise. Either way it then
        /// writes emails, the main row, the settings and, optionally, the password, all on one
        /// connection and in one transaction.
        /// </summary>
        private void SaveUser(UserData udUser, bool notify)
        {
            Logger.LogDetailed("SaveUser: " + udUser?.UserName);
            // Example: a new UserData with IDUserData 0 gives Insert. AddUserToDB then sets the
            // real ID, and the event still reports Insert, because eventType is fixed here before
            // any write.
            EventTypeEnum eventType = EventTypeEnum.Insert;
            if (udUser.IDUserData > 0)
            {
                eventType = EventTypeEnum.Update;
            }
            try
            {
                // The lock is held for the whole transaction. Helpers such as
                // GetExistingUserDataSettings take the same lock again on this thread, which a C#
                // lock permits.
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    {
                        conn.Open();
                        using (SQLiteTransaction transaction = conn.BeginTransaction())
                        {
                            try
                            {
                                // AddUserToDB has to run first. It fills IDUserData, and the
                                // email, settings and password steps key their rows on that ID.
                                if (eventType == EventTypeEnum.Insert)
                                {
                                    AddUserToDB(conn, udUser);
                                }
                                // Emails are saved before SaveUserToDB because they recompute
                                // IDPrimaryEmail, and the row update that follows is what stores
                                // the new value.
                                SaveEmailsToDB(conn, udUser);
                                SaveUserToDB(conn, udUser);
                                SaveUserSettings(conn, udUser);
                                // A password is rewritten, and encrypted, only when
                                // PasswordChanged is set. Otherwise the stored value is kept. A
                                // newly inserted user then keeps the empty Password that
                                // AddUserToDB wrote.
                                if (udUser.PasswordChanged)
                                {
                                    SaveUserPassword(conn, udUser.IDUserData, udUser.Password);
                                }
                                transaction.Commit();    
 
                                // The event fires only after Commit, so subscribers never hear of
                                // a save that was rolled back.
                                if (notify)
                                {
                                    OnUserData(eventType, udUser);
                                }
                            }
                            catch (Exception e)
                            {
                                // Rollback undoes every database step above, including a new
                                // tblUserData row. In-memory changes are not undone, such as the
                                // IDUserData assigned by AddUserToDB or the IDPrimaryEmail set by
                                // SaveEmailsToDB.
                                transaction.Rollback();
                                TraceLogger.WriteException("UserDataDAO::SaveUser1", e);
                                throw e;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // This outer handler catches errors from opening the connection or starting the
                // transaction. It also logs a second time errors that the inner handler has
                // already logged and rethrown.
                TraceLogger.WriteException("UserDataDAO::SaveUser2", e);
                throw e;
            }
        }

        /// <summary>
        /// Stores the H2OEncryptor output for password and sets EncryptedPassword to 1, the flag
        /// GetUnEncryptedUserPasswordList filters on. It runs on the caller's connection, so it is
        /// part of the caller's open transaction.
        /// </summary>
        private void SaveUserPassword(SQLiteConnection conn, int idUserData, string password)
        {
            try
            {
                H2OEncryptor encryptor = new H2OEncryptor();
                using (SQLiteCommand oCommand = conn.CreateCommand())
                {
                    oCommand.CommandText = "UPDATE tblUserData SET Password = @Password, EncryptedPassword = 1 WHERE IDUserData = @idUserData";
                    oCommand.Parameters.Add(new SQLiteParameter("@idUserData", idUserData));
                    oCommand.Parameters.Add(new SQLiteParameter("@Password", encryptor.EncryptString(password, true)));
                    oCommand.CommandType = CommandType.Text;
                    oCommand.Prepare();
                    oCommand.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                Logger.LogException("UserDataDAO::SaveUserPassword", e);
                throw e;
            }
        }

        /// <summary>
        /// Inserts the base row with Password set to the empty string, which satisfies the NOT NULL
        /// column until SaveUserPassword writes the encrypted value. UserName is UNIQUE in the
        /// schema, so a duplicate name throws here and SaveUser rolls back.
        /// </summary>
        private void AddUserToDB(SQLiteConnection conn, UserData udUser)
        {
            try
            {
                using (SQLiteCommand oCommand = conn.CreateCommand())
                {
                    oCommand.CommandText = "INSERT INTO tblUserData (Username, Password, DisplayName, IDGateway, IDPrimaryEmail, E_FormAccessAllowed, IDPolicy) VALUES (@Username, '', @DisplayName, @IDGateway, @IDPrimaryEmail, @E_FormAccessAllowed, @IDPolicy);";
                    oCommand.Parameters.Add(new SQLiteParameter("@Username", udUser.UserName));
                    oCommand.Parameters.Add(new SQLiteParameter("@DisplayName", udUser.DisplayName));
                    oCommand.Parameters.Add(new SQLiteParameter("@IDGateway", udUser.IDGateway));
                    oCommand.Parameters.Add(new SQLiteParameter("@IDPrimaryEmail", udUser.IDPrimaryEmail));
                    oCommand.Parameters.Add(new SQLiteParameter("@E_FormAccessAllowed", udUser.E_FormAccessAllowed));
                    oCommand.Parameters.Add(new SQLiteParameter("@IDPolicy", udUser.IDPolicy));
                    oCommand.Prepare();
                    oCommand.ExecuteNonQuery();
                    // Only a zero ID is replaced, with the value GetLastInsertID reads on this
                    // same connection. The rest of the save keys its rows on it.
                    if (udUser.IDUserData == 0)
                    {
                        udUser.IDUserData = GetLastInsertID(conn);
                    }
                }
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("UserDataDAO::AddUserToDB", e);
                throw e;
            }
        }

        /// <summary>
        /// Replaces rather than merges. Every existing email row for the user is deleted, then each
        /// entry of Emails is inserted again with a new IDEmailData. Email is UNIQUE across all
        /// users, so an address already owned by another user throws and the whole save rolls back.
        /// An empty Emails list leaves the user with no email rows.
        /// </summary>
        private void SaveEmailsToDB(SQLiteConnection conn, UserData udUser)
        {
            try
            {
                using (SQLiteCommand oCommand = conn.CreateCommand())
                {
                    oCommand.CommandText = "DELETE FROM tblEmailData WHERE IDUserData=@IDUserData;";
                    oCommand.Parameters.Add(new SQLiteParameter("@IDUserData", udUser.IDUserData));
                    oCommand.Prepare();
                    oCommand.ExecuteNonQuery();
                }
                // Example: Emails is {a@x, b@x} and PrimaryEmail is B@X. Two new rows are written,
                // and IDPrimaryEmail becomes the ID of the b@x row, since the comparison ignores
                // case using the current culture. When no entry matches, IDPrimaryEmail keeps
                // whatever value it had before.
                foreach (String strName in udUser.Emails)
                {
                    using (SQLiteCommand oCommand = conn.CreateCommand())
                    {
                        oCommand.CommandText = "INSERT INTO tblEmailData (Email, IDUserData) VALUES (@Email, @IDUserData);";
                        oCommand.Parameters.Add(new SQLiteParameter("@Email", strName));
                        oCommand.Parameters.Add(new SQLiteParameter("@IDUserData", udUser.IDUserData));
                        oCommand.Prepare();
                        oCommand.ExecuteNonQuery();
                        // The check runs for each inserted row. If two entries match PrimaryEmail
                        // ignoring case, the later one sets IDPrimaryEmail.
                        if (strName.Equals(udUser.PrimaryEmail, StringComparison.CurrentCultureIgnoreCase))
                        {
                            udUser.IDPrimaryEmail = GetLastInsertID(conn);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("UserDataDAO::SaveEmailsToDB", e);
                throw e;
            }
        }

        /// <summary>
        /// Loads one address by IDEmailData and returns String.Empty when no row has that ID. It
        /// takes no lock itself; every caller already holds mSynchObj.
        /// </summary>
        private String GetEmail(SQLiteConnection conn, int iIDEmailData)
        {
            String email = String.Empty;
            using (SQLiteCommand oCommand = conn.CreateCommand())
            {
                oCommand.CommandText = "SELECT * FROM tblEmailData WHERE IDEmailData=@IDEmailData;";
                oCommand.Parameters.Add(new SQLiteParameter("@IDEmailData", iIDEmailData));
                DataTable tbl = new DataTable();
                // The connection is never opened here. SQLiteDataAdapter.Fill opens a closed
                // connection for the query and closes it again, which is why callers can pass a
                // connection that isn't open. The other readers in this class rely on the same
                // behaviour.
                using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(oCommand))
                {
                    adapter.Fill(tbl);
                }
                // A conversion failure is swallowed and leaves the previous value. IDEmailData is
                // the primary key, so at most one row comes back.
                foreach (DataRow row in tbl.Rows)
                {
                    try
                    {
                        email = Convert.ToString(row["Email"]);
                    }
                    catch
                    {
                    }
                }
            }
            return email;
        }

        /// <summary>
        /// Public password-only update by ID. It encrypts the password and stores it with
        /// EncryptedPassword = 1 on its own connection, outside any transaction, and raises no
        /// OnUserData event. An ID with no row updates nothing and doesn't throw.
        /// </summary>
        public void SaveUserToDB(int idUserData, string password)
        {
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    {
                        conn.Open();
                        using (SQLiteCommand oCommand = conn.CreateCommand())
                        {
                            oCommand.CommandText = "UPDATE tblUserData SET Password = @Password, EncryptedPassword = 1 WHERE IDUserData = @IDUserData;";
                            oCommand.Parameters.Add(new SQLiteParameter("@Password", (new H2OEncryptor()).EncryptString(password, true)));
                            oCommand.Parameters.Add(new SQLiteParameter("@IDUserData", idUserData));
                            oCommand.CommandType = CommandType.Text;
                            oCommand.Prepare();
                            oCommand.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("UserDataDAO::SaveUserToDB", e);
                throw e;
            }
        }

        /// <summary>
        /// Writes every column except Password and EncryptedPassword, so an ordinary save leaves
        /// the stored password alone. It also runs on inserts, rewriting the values AddUserToDB
        /// just wrote plus the IDPrimaryEmail that SaveEmailsToDB may have changed.
        /// </summary>
        private void SaveUserToDB(SQLiteConnection conn, UserData udUser)
        {
            try
            {
                using (SQLiteCommand oCommand = conn.CreateCommand())
                {
                    oCommand.CommandText = "UPDATE tblUserData SET Username=@Username, DisplayName=@DisplayName, IDGateway=@IDGateway, IDPrimaryEmail=@IDPrimaryEmail, E_FormAccessAllowed=@E_FormAccessAllowed, IDPolicy=@IDPolicy WHERE IDUserData=@IDUserData;";
                    oCommand.Parameters.Add(new SQLiteParameter("@Username", udUser.UserName));
                    oCommand.Parameters.Add(new SQLiteParameter("@DisplayName", udUser.DisplayName));
                    oCommand.Parameters.Add(new SQLiteParameter("@IDGateway", udUser.IDGateway));
                    oCommand.Parameters.Add(new SQLiteParameter("@IDPrimaryEmail", udUser.IDPrimaryEmail));
                    oCommand.Parameters.Add(new SQLiteParameter("@E_FormAccessAllowed", udUser.E_FormAccessAllowed));
                    oCommand.Parameters.Add(new SQLiteParameter("@IDUserData", udUser.IDUserData));
                    oCommand.Parameters.Add(new SQLiteParameter("@IDPolicy", udUser.IDPolicy));
                    oCommand.Prepare();
                    oCommand.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("UserDataDAO::SaveUserToDB", e);
                throw e;
            }
        }

        /// <summary>
        /// Reads one user's settings into a SettingsCollection keyed by Name. It opens its own
        /// connection instead of using the caller's, so when called from SaveUserSettings it runs
        /// alongside the transaction's connection and re-enters mSynchObj on the same thread.
        /// </summary>
        private SettingsCollection GetExistingUserDataSettings(int iIDUserData)
        {
            SettingsCollection sc = new SettingsCollection();
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    {
                        using (SQLiteCommand oCommand = conn.CreateCommand())
                        {
                            oCommand.CommandText = "SELECT * FROM tblUserDataSettings WHERE (IDUserData=@IDUserData)";
                            oCommand.Parameters.Add(new SQLiteParameter("@IDUserData", iIDUserData));
                            DataTable tbl = new DataTable();
                            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(oCommand))
                            {
                                adapter.Fill(tbl);
                            }
                            // An ID with no settings rows leaves the collection empty. Callers
                            // then treat every key they hold as new.
                            foreach (DataRow row in tbl.Rows)
                            {
                                string key = Convert.ToString(row["Name"]);
                                string value = Convert.ToString(row["Value"]);
                                sc[key] = value;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("UserDataDAO::GetExistingUserDataSettings", e);
                throw e;
            }
            return sc;
        }

        /// <summary>
        /// Upserts each entry of UserDataSettings.Settings: an UPDATE when the stored collection
        /// already has that Name, an INSERT otherwise. Names stored in the database but missing
        /// from the object are left in place, so removing a setting in memory doesn't delete its
        /// row. A null UserDataSettings skips the step entirely.
        /// </summary>
        private void SaveUserSettings(SQLiteConnection conn, UserData udUser)
        {
            using (TraceLogger.LogEntryExit(TraceLogger.LogCategoryTypeEnum.Detail, "UserDataDAO::SaveUserSettings", "{0}", new object[] { udUser.DisplayName }))
            {
                if (udUser.UserDataSettings != null)
                {
                    try
                    {
                        // The stored names are read once before the loop. That one snapshot
                        // decides UPDATE or INSERT for every key.
                        SettingsCollection sc = GetExistingUserDataSettings(udUser.IDUserData);
                        foreach (System.Collections.Generic.KeyValuePair<string, string> kvp in udUser.UserDataSettings.Settings)
                        {
                            // Each key gets a fresh command, so parameters added for one entry
                            // never carry into the next statement.
                            using (SQLiteCommand oCommand = conn.CreateCommand())
                            {
                                // Example: stored {Theme=Dark} and in memory {Theme=Light,
                                // Lang=en}. Theme becomes an UPDATE to Light and Lang becomes an
                                // INSERT.
                                if (sc.ContainsKey(kvp.Key))
                                {
                                    TraceLogger.WriteLine(TraceLogger.LogCategoryTypeEnum.Debug, "Update UserData Settings {0}: {1} for User: {2} ", kvp.Key, kvp.Value, udUser.DisplayName);
                                    oCommand.CommandText = "UPDATE tblUserDataSettings SET Value=@Value WHERE (IDUserData=@IDUserData) AND (Name=@Name);";
                                    oCommand.Parameters.Add(new SQLiteParameter("@Value", kvp.Value));
                                    oCommand.Parameters.Add(new SQLiteParameter("@IDUserData", udUser.IDUserData));
                                    oCommand.Parameters.Add(new SQLiteParameter("@Name", kvp.Key));
                                }
                                else
                                {
                                    TraceLogger.WriteLine(TraceLogger.LogCategoryTypeEnum.Debug, "Insert UserData Settings {0}: {1} for User: {2} ", kvp.Key, kvp.Value, udUser.DisplayName);
                                    oCommand.CommandText = "INSERT INTO tblUserDataSettings (IDUserData, Name, Value) VALUES (@IDUserData, @Name, @Value);";
                                    oCommand.Parameters.Add(new SQLiteParameter("@IDUserData", udUser.IDUserData));
                                    oCommand.Parameters.Add(new SQLiteParameter("@Name", kvp.Key));
                                    oCommand.Parameters.Add(new SQLiteParameter("@Value", kvp.Value));
                                }
                                oCommand.Prepare();
                                oCommand.ExecuteNonQuery();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        TraceLogger.WriteException("UserDataDAO::SaveUserSettings", e);
                        throw e;
                    }
                }
            }
        }

        /// <summary>
        /// Removes the user row, its email rows and its settings rows in one transaction, keyed
        /// only on udUser.IDUserData, then raises a Delete event after the commit. Nothing checks
        /// that the ID exists: a missing row deletes nothing and the event still fires.
        /// </summary>
        public void DeleteUser(UserData udUser)
        {
            Logger.LogDetailed("Deleting User: " + udUser?.UserName);
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    {
                        conn.Open();
                        using (SQLiteTransaction transaction = conn.BeginTransaction())
                        {
                            try
                            {
                                using (SQLiteCommand oCommand = conn.CreateCommand())
                                {
                                    // The order of the three deletes doesn't matter inside the
                                    // transaction, because the schema declares no foreign keys
                                    // between these tables.
                                    oCommand.CommandText = "DELETE FROM tblUserData WHERE IDUserData=@IDUserData;";
                                    oCommand.Parameters.Add(new SQLiteParameter("@IDUserData", udUser.IDUserData));
                                    oCommand.Prepare();
                                    oCommand.ExecuteNonQuery();
                                }
                                using (SQLiteCommand oCommand = conn.CreateCommand())
                                {
                                    oCommand.CommandText = "DELETE FROM tblEmailData WHERE IDUserData=@IDUserData;";
                                    oCommand.Parameters.Add(new SQLiteParameter("@IDUserData", udUser.IDUserData));
                                    oCommand.Prepare();
                                    oCommand.ExecuteNonQuery();
                                }
                                using (SQLiteCommand oCommand = conn.CreateCommand())
                                {
                                    oCommand.CommandText = "DELETE FROM tblUserDataSettings WHERE IDUserData=@IDUserData;";
                                    oCommand.Parameters.Add(new SQLiteParameter("@IDUserData", udUser.IDUserData));
                                    oCommand.Prepare();
                                    oCommand.ExecuteNonQuery();
                                }
                                transaction.Commit();
 
                                OnUserData(EventTypeEnum.Delete, udUser);
                            }
                            catch (Exception e)
                            {
                                transaction.Rollback();
                                TraceLogger.WriteException("UserDataDAO::DeleteUser1", e);
                                throw e;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("UserDataDAO::DeleteUser2", e);
                throw e;
            }
        }

        /// <summary>
        /// Looks up by exact UserName after lower-casing the argument with ToLowerInvariant, and
        /// returns null when no row matches. A null argument throws inside the try and is logged
        /// and rethrown. Emails and the primary email text are read on this connection; settings
        /// come through GetExistingUserDataSettings on its own connection.
        /// </summary>
        public UserData GetUser(String strUsername)
        {
            UserData oUser = null;
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    {
                        using (SQLiteCommand oCommand = conn.CreateCommand())
                        {
                            oCommand.CommandText = "SELECT * FROM tblUserData WHERE Username=@Username;";
                            oCommand.Parameters.Add(new SQLiteParameter("@Username", strUsername.ToLowerInvariant()));
                            DataTable tbl = new DataTable();
                            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(oCommand))
                            {
                                adapter.Fill(tbl);
                            }
                            foreach (DataRow row in tbl.Rows)
                            {
                                // UserName is UNIQUE, so at most one row arrives. The loop only
                                // builds the object when one does.
                                oUser = new UserData(row);
                                oUser.Emails = GetEmails(conn, oUser.IDUserData);
                                oUser.PrimaryEmail = GetEmail(conn, oUser.IDPrimaryEmail);
                                oUser.UserDataSettings = new SettingsStore(GetExistingUserDataSettings(oUser.IDUserData));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("UserDataDAO::GetUser", e);
                throw e;
            }
            return oUser;
        }

        public bool GetUserFromEmailAddress(String emailAddress, out UserData userData)
        {
            bool flag = false;
            userData = null;
            // The whole tblEmailData table is loaded once and searched in memory, so each call
            // costs in proportion to the number of stored addresses.
            EmailDataList emails = GetAllEmails();
            int iIndex = emailAddress.IndexOf("@");
            string searchString = emailAddress;
            for (int i = 0; i <= iIndex + 1; i++)
            {
                // The '*' is compared as an ordinary character, so a wildcard entry matches only
                // if it is stored with a leading '*'.
                EmailData ed = emails.Where(c => c.Email.Equals(searchString, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                if (ed != null)
                {
                    // flag reports that an email row matched. userData is whatever GetUserByID
                    // returns for that row's IDUserData.
                    userData = GetUserByID(ed.IDUserData);
                    flag = true;
                    break;
                }
                // The first pass only prefixes '*'. Later passes remove the character right after
                // it, so the '*' stays at position 0 while the local part shrinks from the left.
                if (i == 0)
                {
                    searchString = ("*" + searchString);
                }
                else
                {
                    searchString = searchString.Remove(1, 1);
                }
            }
            return flag;
        }

        /// <summary>
        /// Reads every tblEmailData row into EmailData objects. The email lookup, GetEmailList and
        /// IsEmailInUse each trigger a fresh read through it.
        /// </summary>
        private EmailDataList GetAllEmails()
        {
            EmailDataList emails = new EmailDataList();
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    {
                        using (SQLiteCommand oCommand = conn.CreateCommand())
                        {
                            oCommand.CommandText = "SELECT * FROM tblEmailData;";
                            DataTable tbl = new DataTable();
                            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(oCommand))
                            {
                                adapter.Fill(tbl);
                            }
                            foreach (DataRow row in tbl.Rows)
                            {
                                emails.Add(new EmailData(row));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("UserDataDAO::GetAllEmails", e);
                throw e;
            }
            return emails;
        }

        /// <summary>
        /// Returns one user's addresses in the order the query yields them, or an empty list when
        /// the user has none. A row whose value fails conversion is skipped. It has no lock of its
        /// own; every caller holds mSynchObj.
        /// </summary>
        List<String> GetEmails(SQLiteConnection conn, int iIDUserData)
        {
            List<String> emailList = new List<string>();
            using (SQLiteCommand oCommand = conn.CreateCommand())
            {
                oCommand.CommandText = "SELECT * FROM tblEmailData WHERE IDUserData=@IDUserData;";
                oCommand.Parameters.Add(new SQLiteParameter("@IDUserData", iIDUserData));
                DataTable tbl = new DataTable();
                using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(oCommand))
                {
                    adapter.Fill(tbl);
                }
                foreach (DataRow row in tbl.Rows)
                {
                    try
                    {
                        String email = Convert.ToString(row["Email"]);
                        emailList.Add(email);
                    }
                    catch
                    {
                    }
                }
            }
            return emailList;
        }

        /// <summary>
        /// Exposes the same fresh read of every stored email that GetAllEmails does.
        /// </summary>
        public EmailDataList GetEmailList()
        {
            return GetAllEmails();
        }

        /// <summary>
        /// Loads every user fully: for each user, two queries on the shared connection plus a
        /// settings query on a new connection, so the cost grows with the number of users. The
        /// UserList property calls this on every read.
        /// </summary>
        public UserDataList GetUserList()
        {
            UserDataList udList = new UserDataList();
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    {
                        using (SQLiteCommand oCommand = conn.CreateCommand())
                        {
                            oCommand.CommandText = "SELECT * FROM tblUserData;";
                            DataTable tbl = new DataTable();
                            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(oCommand))
                            {
                                adapter.Fill(tbl);
                            }
                            foreach (DataRow row in tbl.Rows)
                            {
                                UserData oUser = new UserData(row);
                                oUser.Emails = GetEmails(conn, oUser.IDUserData);
                                oUser.PrimaryEmail = GetEmail(conn, oUser.IDPrimaryEmail);
                                oUser.UserDataSettings = new SettingsStore(GetExistingUserDataSettings(oUser.IDUserData));
                                udList.Add(oUser);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("UserDataDAO::GetUserList", e);
                throw e;
            }
            return udList;
        }

        /// <summary>
        /// Inserts when IDPolicy is zero or negative, otherwise updates UniqueID and PolicyName. It
        /// then upserts the settings in the same transaction and raises OnPolicy only after the
        /// commit. UniqueID is UNIQUE in tblPolicy, so saving a new policy with an existing
        /// UniqueID throws and rolls back.
        /// </summary>
        public void SavePolicy(Policy policy)
        {
            EventTypeEnum eventType = EventTypeEnum.Insert;
            if (policy.IDPolicy > 0)
            {
                eventType = EventTypeEnum.Update;
            }
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    {
                        conn.Open();
                        using (SQLiteTransaction transaction = conn.BeginTransaction())
                        {
                            try
                            {
                                // Unlike SaveUser, insert and update are exclusive here.
                                // AddPolicyToDB already writes every tblPolicy column, so no
                                // follow-up update is needed.
                                if (eventType == EventTypeEnum.Insert)
                                {
                                    AddPolicyToDB(conn, policy);
                                }
                                else
                                {
                                    SavePolicyToDB(conn, policy);
                                }
                                // Settings are written after the insert so that they use the
                                // IDPolicy AddPolicyToDB just assigned.
                                SavePolicySettings(conn, policy);
                                transaction.Commit();
                                OnPolicy(eventType, policy);
                            }
                            catch (Exception e)
                            {
                                transaction.Rollback();
                                TraceLogger.WriteException("UserDataDAO::SavePolicy1", e);
                                throw e;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("UserDataDAO::SavePolicy2", e);
                throw e;
            }
        }

        /// <summary>
        /// Same upsert as SaveUserSettings, against tblPolicySettings keyed by IDPolicy and Name.
        /// Existing names are updated and new ones inserted; names absent from PolicySettings stay
        /// stored. A null PolicySettings skips the step. The existing names come from
        /// GetPolicySettings, which reads on its own connection under a re-entered lock.
        /// </summary>
        private void SavePolicySettings(SQLiteConnection conn, Policy policy)
        {
            if (policy.PolicySettings != null)
            {
                try
                {
                    SettingsCollection sc = GetPolicySettings(policy.IDPolicy);
                    foreach (System.Collections.Generic.KeyValuePair<string, string> kvp in policy.PolicySettings.Settings)
                    {
                        using (SQLiteCommand oCommand = conn.CreateCommand())
                        {
                            if (sc.ContainsKey(kvp.Key))
                            {
                                TraceLogger.WriteLine(TraceLogger.LogCategoryTypeEnum.Debug, "Update Mailbag Settings {0}: {1} for Mailbag: {2} ", kvp.Key, kvp.Value, policy.IDPolicy);
                                oCommand.CommandText = "UPDATE tblPolicySettings SET Value=@Value WHERE (IDPolicy=@IDPolicy) AND (Name=@Name);";
                                oCommand.Parameters.Add(new SQLiteParameter("@Value", kvp.Value));
                                oCommand.Parameters.Add(new SQLiteParameter("@IDPolicy", policy.IDPolicy));
                                oCommand.Parameters.Add(new SQLiteParameter("@Name", kvp.Key));
                            }
                            else
                            {
                                TraceLogger.WriteLine(TraceLogger.LogCategoryTypeEnum.Debug, "Insert Mailbag Settings {0}: {1} for Mailbag: {2} ", kvp.Key, kvp.Value, policy.IDPolicy);
                                oCommand.CommandText = "INSERT INTO tblPolicySettings (IDPolicy, Name, Value) VALUES (@IDPolicy, @Name, @Value);";
                                oCommand.Parameters.Add(new SQLiteParameter("@IDPolicy", policy.IDPolicy));
                                oCommand.Parameters.Add(new SQLiteParameter("@Name", kvp.Key));
                                oCommand.Parameters.Add(new SQLiteParameter("@Value", kvp.Value));
                            }
                            oCommand.Prepare();
                            oCommand.ExecuteNonQuery();
                        }
                    }
                }
                catch (Exception e)
                {
                    TraceLogger.WriteException("MailbagStorageDAO::SaveMailbagSettings", e);
                    throw e;
                }
            }
        }

        /// <summary>
        /// Reads one policy's Name/Value rows into a SettingsCollection. An unknown ID gives an
        /// empty collection.
        /// </summary>
        private SettingsCollection GetPolicySettings(int iIDPolicy)
        {
            SettingsCollection sc = new SettingsCollection();
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    {
                        using (SQLiteCommand oCommand = conn.CreateCommand())
                        {
                            oCommand.CommandText = "SELECT * FROM tblPolicySettings WHERE (IDPolicy=@IDPolicy)";
                            oCommand.Parameters.Add(new SQLiteParameter("@IDPolicy", iIDPolicy));
                            DataTable tbl = new DataTable();
                            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(oCommand))
                            {
                                adapter.Fill(tbl);
                            }
                            foreach (DataRow row in tbl.Rows)
                            {
                                string key = Convert.ToString(row["Name"]);
                                string value = Convert.ToString(row["Value"]);
                                sc[key] = value;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("MailbagStorageDAO::GetPolicySettings", e);
                throw e;
            }
            return sc;
        }

        /// <summary>
        /// Matches UniqueID as the exact text passed. Policies are stored with Guid.ToString()
        /// (lower case with hyphens), so the argument needs that form. Returns null when no row
        /// matches. AddExamplePolicies uses that null to decide whether a seed policy still has to
        /// be saved.
        /// </summary>
        public Policy GetPolicyByUniqueID(String strUniqueID)
        {
            using (TraceLogger.LogEntryExit(TraceLogger.LogCategoryTypeEnum.Detail, "UserDataDAO::GetPolicyByUniqueID", "{0}", new object[] { strUniqueID }))
            {
                Policy oPolicy = null;
                try
                {
                    lock (mSynchObj)
                    {
                        using (SQLiteConnection conn = GetSQLiteConnection())
                        {
                            using (SQLiteCommand oCommand = conn.CreateCommand())
                            {
                                oCommand.CommandText = "SELECT * FROM tblPolicy WHERE UniqueID=@UniqueID;";
                                oCommand.Parameters.Add(new SQLiteParameter("@UniqueID", strUniqueID));
                                DataTable tbl = new DataTable();
                                using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(oCommand))
                                {
                                    adapter.Fill(tbl);
                                }
                                foreach (DataRow row in tbl.Rows)
                                {
                                    oPolicy = new Policy(row);
                                    oPolicy.PolicySettings = new SettingsStore(GetPolicySettings(oPolicy.IDPolicy));
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    TraceLogger.WriteException("UserDataDAO::GetPolicyByUniqueID", e);
                    throw e;
                }
                return oPolicy;
            }
        }

        /// <summary>
        /// Inserts one gateway row in its own transaction and, for a zero ID, takes the new ID from
        /// GetLastInsertID on the same connection. GatewayName is UNIQUE, so a second gateway with
        /// an existing name throws and the insert rolls back.
        /// </summary>
        private void AddGatewayToDB(EncoreClientGateway gateway)
        {
            try
            {
                using (SQLiteConnection conn = GetSQLiteConnection())
                {
                    conn.Open();
                    using (SQLiteTransaction transaction = conn.BeginTransaction())
                    {
                        try
                        {
                            using (SQLiteCommand oCommand = conn.CreateCommand())
                            {
                                oCommand.CommandText = "INSERT INTO tblGatewayData(GatewayName, SMTPHost, SMTPPort, Authenticate, Username, Password, TLSOnly) Values(@GatewayName, @SMTPHost, @SMTPPort, @Authenticate, @Username, @Password, @TLSOnly);";
                                oCommand.Parameters.Add(new SQLiteParameter("@GatewayName", gateway.GatewayName));
                                oCommand.Parameters.Add(new SQLiteParameter("@SMTPHost", gateway.SMTPHost));
                                oCommand.Parameters.Add(new SQLiteParameter("@SMTPPort", gateway.SMTPPort));
                                oCommand.Parameters.Add(new SQLiteParameter("@Authenticate", gateway.Authenticate));
                                oCommand.Parameters.Add(new SQLiteParameter("@Username", gateway.Username));
                                oCommand.Parameters.Add(new SQLiteParameter("@Password", gateway.Password));
                                oCommand.Parameters.Add(new SQLiteParameter("@TLSOnly", gateway.TLSOnly));
                                oCommand.Prepare();
                                oCommand.ExecuteNonQuery();

                                if (gateway.IDEncoreClientGateway == 0)
                                {
                                    gateway.IDEncoreClientGateway = GetLastInsertID(conn);
                                }
                            }
                            transaction.Commit();
                        }
                        catch (Exception e)
                        {
                            transaction.Rollback();
                            TraceLogger.WriteException("UserDataDAO::AddGatewayToDB1", e);
                            throw e;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("UserDataDAO::AddGatewayToDB2", e);
                throw e;
            }
        }

        /// <summary>
        /// Deletes the row by IDEncoreClientGateway only. Users whose IDGateway points at it are
        /// left unchanged.
        /// </summary>
        private void DeleteGatewayFromDB(EncoreClientGateway gateway)
        {
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    {
                        conn.Open();
                        using (SQLiteTransaction transaction = conn.BeginTransaction())
                        {
                            try
                            {
                                using (SQLiteCommand oCommand = conn.CreateCommand())
                                {
                                    oCommand.CommandText = "DELETE FROM tblGatewayData WHERE IDEncoreClientGateway=@IDEncoreClientGateway;";
                                    oCommand.Parameters.Add(new SQLiteParameter("@IDEncoreClientGateway", gateway.IDEncoreClientGateway));
                                    oCommand.Prepare();
                                    oCommand.ExecuteNonQuery();
                                }
                                transaction.Commit();
                            }
                            catch (Exception e)
                            {
                                transaction.Rollback();
                                TraceLogger.WriteException("UserDataDAO::DeleteGatewayFromDB1", e);
                                throw e;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("UserDataDAO::DeleteGatewayFromDB2", e);
                throw e;
            }
        }

        /// <summary>
        /// Rewrites every column of the gateway row matched by IDEncoreClientGateway. An ID with no
        /// row updates nothing and raises no error.
        /// </summary>
        private void SaveGatewayToDB(EncoreClientGateway gateway)
        {
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    {
                        conn.Open();
                        using (SQLiteTransaction transaction = conn.BeginTransaction())
                        {
                            try
                            {
                                using (SQLiteCommand oCommand = conn.CreateCommand())
                                {
                                    oCommand.CommandText = "UPDATE tblGatewayData SET GatewayName=@GatewayName, SMTPHost=@SMTPHost, SMTPPort=@SMTPPort, Authenticate=@Authenticate, Username=@Username, Password=@Password, TLSOnly=@TLSOnly WHERE IDEncoreClientGateway=@IDEncoreClientGateway";
                                    oCommand.Parameters.Add(new SQLiteParameter("@GatewayName", gateway.GatewayName));
                                    oCommand.Parameters.Add(new SQLiteParameter("@SMTPHost", gateway.SMTPHost));
                                    oCommand.Parameters.Add(new SQLiteParameter("@SMTPPort", gateway.SMTPPort));
                                    oCommand.Parameters.Add(new SQLiteParameter("@Authenticate", gateway.Authenticate));
                                    oCommand.Parameters.Add(new SQLiteParameter("@Username", gateway.Username));
                                    oCommand.Parameters.Add(new SQLiteParameter("@Password", gateway.Password));
                                    oCommand.Parameters.Add(new SQLiteParameter("@TLSOnly", gateway.TLSOnly));
                                    oCommand.Parameters.Add(new SQLiteParameter("@IDEncoreClientGateway", gateway.IDEncoreClientGateway));
                                    oCommand.Prepare();
                                    oCommand.ExecuteNonQuery();
                                }
                                transaction.Commit();
                            }
                            catch (Exception e)
                            {
                                transaction.Rollback();
                                TraceLogger.WriteException("UserDataDAO::SaveGatewayToDB1", e);
                                throw e;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("UserDataDAO::SaveGatewayToDB2", e);
                throw e;
            }
        }

        /// <summary>
        /// Loads a user the same way GetUser does, but keyed on IDUserData, and returns null for an
        /// unknown ID. The email lookup uses it to turn a matched tblEmailData row into its owner.
        /// </summary>
        public UserData GetUserByID(int IDUserData)
        {
            UserData oUserData = null;
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    {
                        using (SQLiteCommand oCommand = conn.CreateCommand())
                        {
                            oCommand.CommandText = "SELECT * FROM tblUserData WHERE IDUserData=@IDUserData;";
                            oCommand.Parameters.Add(new SQLiteParameter("@IDUserData", IDUserData));
                            DataTable tbl = new DataTable();
                            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(oCommand))
                            {
                                adapter.Fill(tbl);
                            }
                            foreach (DataRow row in tbl.Rows)
                            {
                                oUserData = new UserData(row);
                                oUserData.Emails = GetEmails(conn, oUserData.IDUserData);
                                oUserData.PrimaryEmail = GetEmail(conn, oUserData.IDPrimaryEmail);
                                oUserData.UserDataSettings = new SettingsStore(GetExistingUserDataSettings(oUserData.IDUserData));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogException("UserDataDAO::GetUserByID", e);
                throw e;
            }
            return oUserData;
        }

        /// <summary>
        /// Deletes first and raises the Delete event afterwards, so a failed delete raises no
        /// event. It doesn't consult GatewayHasUsers; that check is separate.
        /// </summary>
        public void DeleteGateway(EncoreClientGateway gateway)
        {
            DeleteGatewayFromDB(gateway);
            OnGateway(EventTypeEnum.Delete, gateway);
        }

        /// <summary>
        /// Returns false only when no tblUserData row has this IDGateway. The initial true never
        /// reaches the caller after an error, because the exception is rethrown.
        /// </summary>
        public bool GatewayHasUsers(EncoreClientGateway gateway)
        {
            bool flag = true;
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    {
                        using (SQLiteCommand oCommand = conn.CreateCommand())
                        {
                            oCommand.CommandText = "SELECT * FROM tblUserData WHERE IDGateway=@IDGateway;";
                            oCommand.Parameters.Add(new SQLiteParameter("@IDGateway", gateway.IDEncoreClientGateway));
                            DataTable tbl = new DataTable();
                            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(oCommand))
                            {
                                adapter.Fill(tbl);
                            }
                            if (tbl.Rows.Count == 0)
                            {
                                flag = false;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogException("UserDataDAO::GatewayHasUsers", e);
                throw e;
            }
            return flag;
        }

        /// <summary>
        /// Chooses insert when IDEncoreClientGateway is exactly 0 and update otherwise, so unlike
        /// SaveUser and SavePolicy a negative ID goes down the update path. The event fires only if
        /// the database step returns normally. After an insert, gateway carries its new ID.
        /// </summary>
        public void SaveGateway(EncoreClientGateway gateway)
        {
            EventTypeEnum eventType = EventTypeEnum.NotSet;
            if (gateway.IDEncoreClientGateway == 0)
            {
                eventType = EventTypeEnum.Insert;
                AddGatewayToDB(gateway);
            }
            else
            {
                eventType = EventTypeEnum.Update;
                SaveGatewayToDB(gateway);
            }
            OnGateway(eventType, gateway);
        }

        /// <summary>
        /// Looks up by exact GatewayName. GatewayName is UNIQUE, so Rows[0] is the only candidate;
        /// null means no match.
        /// </summary>
        public EncoreClientGateway GetGateway(String strGatewayName)
        {
            EncoreClientGateway oGateway = null;
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    {
                        using (SQLiteCommand oCommand = conn.CreateCommand())
                        {
                            oCommand.CommandText = "SELECT * FROM tblGatewayData WHERE GatewayName=@GatewayName;";
                            oCommand.Parameters.Add(new SQLiteParameter("@GatewayName", strGatewayName));
                            DataTable tbl = new DataTable();
                            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(oCommand))
                            {
                                adapter.Fill(tbl);
                            }
                            if (tbl.Rows.Count > 0)
                            {
                                oGateway = new EncoreClientGateway(tbl.Rows[0]);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogException("UserDataDAO::GetGateway", e);
                throw e;
            }
            return oGateway;
        }

        /// <summary>
        /// Same single-row read as GetGateway, keyed on the primary key, returning null when the ID
        /// has no row.
        /// </summary>
        public EncoreClientGateway GetGatewayByID(int IDEncoreClientGateway)
        {
            EncoreClientGateway oGateway = null;
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    {
                        using (SQLiteCommand oCommand = conn.CreateCommand())
                        {
                            oCommand.CommandText = "SELECT * FROM tblGatewayData WHERE IDEncoreClientGateway=@IDEncoreClientGateway;";
                            oCommand.Parameters.Add(new SQLiteParameter("@IDEncoreClientGateway", IDEncoreClientGateway));
                            DataTable tbl = new DataTable();
                            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(oCommand))
                            {
                                adapter.Fill(tbl);
                            }
                            if (tbl.Rows.Count > 0)
                            {
                                oGateway = new EncoreClientGateway(tbl.Rows[0]);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogException("UserDataDAO::GetGatewayByID", e);
                throw e;
            }
            return oGateway;
        }

        /// <summary>
        /// Builds a new list on each call; the GatewayList property calls this on every read.
        /// </summary>
        public EncoreClientGatewayList GetGatewayList()
        {
            EncoreClientGatewayList gwList = new EncoreClientGatewayList();
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    {
                        using (SQLiteCommand oCommand = conn.CreateCommand())
                        {
                            oCommand.CommandText = "SELECT * FROM tblGatewayData;";
                            DataTable tbl = new DataTable();
                            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(oCommand))
                            {
                                adapter.Fill(tbl);
                            }
                            foreach (DataRow row in tbl.Rows)
                            {
                                gwList.Add(new EncoreClientGateway(row));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogException("UserDataDAO::GetGatewayList", e);
                throw e;
            }
            return gwList;
        }

        /// <summary>
        /// CreateTables builds its own command list, so this base-class hook for create statements
        /// throws NotSupportedException.
        /// </summary>
        protected override List<String> GetCreateSQL()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Kept as a method because CreateTables uses the same text twice: to create the table, and
        /// as the target schema it passes to TableSchemaUpdate.
        /// </summary>
        string GetGatewayDataSQL()
        {
            return "CREATE TABLE IF NOT EXISTS tblGatewayData(IDEncoreClientGateway INTEGER PRIMARY KEY, GatewayName TEXT UNIQUE NOT NULL, SMTPHost TEXT NOT NULL, SMTPPort INTEGER NOT NULL, Authenticate INTEGER NOT NULL, Username TEXT NOT NULL, Password TEXT NOT NULL, TLSOnly INTEGER DEFAULT 0 NOT NULL);";
        }

        /// <summary>
        /// Used twice by CreateTables, once for the schema comparison and once for the create that
        /// follows any drop.
        /// </summary>
        string GetPolicyCreateSQL()
        {
            return "CREATE TABLE IF NOT EXISTS tblPolicy(IDPolicy INTEGER PRIMARY KEY, UniqueID TEXT UNIQUE NOT NULL, PolicyName TEXT NOT NULL);";
        }

        /// <summary>
        /// The settings tables are created only with IF NOT EXISTS. CreateTables never compares,
        /// alters or drops them.
        /// </summary>
        string GetPolicySettingsCreateSQL()
        {
            return "CREATE TABLE IF NOT EXISTS tblPolicySettings(IDPolicySettings INTEGER PRIMARY KEY, IDPolicy INTEGER NOT NULL, Name TEXT NOT NULL, Value TEXT NOT NULL);";
        }

        /// <summary>
        /// Like the policy statement, it serves both as the schema compared by TableSchemaUpdate
        /// and as the create that runs after a drop.
        /// </summary>
        string GetOutboundFilterCreateSQL()
        {
            return "CREATE TABLE IF NOT EXISTS tblOutboundFilter (IDOutboundFilter INTEGER PRIMARY KEY, UniqueID TEXT UNIQUE NOT NULL);";
        }

        string GetOutboundFilterSettingsCreateSQL()
        {
           return "CREATE TABLE IF NOT EXISTS tblOutboundFilterSettings(IDOutboundFilterSettings INTEGER PRIMARY KEY, IDOutboundFilter INTEGER NOT NULL, Name TEXT NOT NULL, Value TEXT NOT NULL);";
        }

        /// <summary>
        /// Name of the SQLite file this DAO's connections work on.
        /// </summary>
        protected override string GetDatabaseFile()
        {
            return "SystemData.db";
        }

        /// <summary>
        /// Creates missing tables, upgrades older schemas and then seeds data, in that order. All
        /// creates, alters and drops go to ExecuteCommands as one list. The EncryptedPassword check
        /// runs afterwards because it needs tblUserData to exist. Seeding comes last so it finds
        /// every table.
        /// </summary>
        public override void CreateTables()
        {
            using (TraceLogger.LogEntryExit(TraceLogger.LogCategoryTypeEnum.Detail, "UserDataDAO::CreateTables"))
            {
                // The schemas are captured here, before ExecuteCommands runs, so the later
                // comparisons describe the tables as they existed when CreateTables began.
                string gwTableSchema = GetTableCreateSQL("tblGatewayData");
                string ofTableSchema = GetTableCreateSQL("tblOutboundFilter");
                string polTableSchema = GetTableCreateSQL("tblPolicy");
                List<string> commands = new List<string>();
                // IF NOT EXISTS leaves an older tblUserData untouched. The one column it may lack
                // is added after this batch.
                commands.Add("CREATE TABLE IF NOT EXISTS tblUserData(IDUserData INTEGER PRIMARY KEY, UserName TEXT UNIQUE NOT NULL, Password TEXT NOT NULL, DisplayName TEXT NOT NULL, IDGateway INTEGER NOT NULL, IDPrimaryEmail INTEGER NOT NULL, E_FormAccessAllowed INTEGER NOT NULL, IDPolicy INTEGER NOT NULL, EncryptedPassword INTEGER DEFAULT 0 NOT NULL);");
                commands.Add("CREATE TABLE IF NOT EXISTS tblEmailData(IDEmailData INTEGER PRIMARY KEY, Email TEXT UNIQUE NOT NULL, IDUserData INTEGER NOT NULL);");
                commands.Add(GetGatewayDataSQL());
                commands.Add("CREATE TABLE IF NOT EXISTS tblUserDataSettings(IDUserDataSettings INTEGER PRIMARY KEY, IDUserData INTEGER NOT NULL,  Name TEXT NOT NULL, Value TEXT NOT NULL);");

                // When TableSchemaUpdate reports a difference for the gateway table, TLSOnly is
                // added with default 0, so existing gateways keep their rows and get TLSOnly = 0.
                // The ALTER follows the CREATE in the same list, so the table exists by the time
                // it runs.
                if (TableSchemaUpdate(gwTableSchema, GetGatewayDataSQL()))
                {
                    commands.Add("ALTER TABLE tblGatewayData ADD COLUMN TLSOnly INTEGER DEFAULT 0 NOT NULL;");
                }
                // For tblPolicy a reported difference means drop and recreate. The DROP precedes
                // the CREATE below, so the existing policy rows are lost, while tblPolicySettings,
                // which isn't dropped, keeps its rows. AddExamplePolicies then seeds policy 1 and
                // the examples again.
                if (TableSchemaUpdate(polTableSchema, GetPolicyCreateSQL()))
                {
                    commands.Add("DROP TABLE IF EXISTS tblPolicy;");
                }
                // Runs after any DROP above, so a dropped tblPolicy comes back in the current
                // shape within the same batch.
                commands.Add(GetPolicyCreateSQL());
                commands.Add(GetPolicySettingsCreateSQL());

                // tblOutboundFilter follows the same drop-and-recreate rule, and its settings
                // table is likewise kept.
                if (TableSchemaUpdate(ofTableSchema, GetOutboundFilterCreateSQL()))
                {
                    commands.Add("DROP TABLE IF EXISTS tblOutboundFilter;");
                }
                commands.Add(GetOutboundFilterCreateSQL());
                commands.Add(GetOutboundFilterSettingsCreateSQL());

                // One batch for every create, upgrade and drop; how ExecuteCommands runs it is up
                // to the base class.
                ExecuteCommands(commands);
                // Check whether we need to add EncryptedPassword
                string usrTableSchema = GetTableCreateSQL("tblUserData");
                // Example: a tblUserData created before EncryptedPassword existed has a schema
                // text without 'EncryptedPassword INTEGER'. The ALTER adds the column with default
                // 0, which marks every existing password as unencrypted for
                // GetUnEncryptedUserPasswordList.
                if (usrTableSchema.IndexOf("EncryptedPassword INTEGER", StringComparison.OrdinalIgnoreCase) == -1)
                {
                    List<string> cmds = new List<string>();
                    cmds.Add("ALTER TABLE tblUserData ADD COLUMN EncryptedPassword INTEGER DEFAULT 0 NOT NULL;");
                    ExecuteCommands(cmds);
                }
                // Both seed methods check for existing rows first, so CreateTables can run on
                // every start without duplicating them.
                AddDefaultUser();
                AddExamplePolicies();
            }
        }

        /// <summary>
        /// Adds an 'administrator' row only when GetUser finds none. The password is already
        /// encrypted by H2OEncryptor and EncryptedPassword is 1; IDGateway, IDPrimaryEmail and
        /// IDPolicy are 0 and no email rows are added. It goes through ExecuteCommands as raw SQL,
        /// so no OnUserData event is raised.
        /// </summary>
        private void AddDefaultUser()
        {
            if (GetUser("administrator") == null)
            {
                String password = (new H2OEncryptor()).EncryptString("password", true);
                List<string> commands = new List<string>();
                commands.Add("INSERT INTO tblUserData (Username, Password, DisplayName, IDGateway, IDPrimaryEmail, E_FormAccessAllowed, IDPolicy, EncryptedPassword) VALUES ('administrator', '" + password + "', 'Administrator', 0, 0, 0, 0, 1);");

                ExecuteCommands(commands);
            }
        }

        /// <summary>
        /// Makes sure policy ID 1 exists, then adds three example policies. Each has a fixed
        /// UniqueID and is saved through SavePolicy only when GetPolicyByUniqueID finds no match,
        /// so repeated runs don't duplicate them.
        /// </summary>
        private void AddExamplePolicies()
        {
            // Policy 1 is written with raw SQL and an explicit IDPolicy of 1, without settings and
            // without an OnPolicy event.
            if (GetPolicy(1) == null)
            {
                List<string> commands = new List<string>();
                commands.Add("INSERT INTO tblPolicy (IDPolicy, PolicyName, UniqueID) VALUES (1, 'default', '83c214d1-a43f-46df-b432-296eac1806ad');");
                ExecuteCommands(commands);
            }

            // Master
            Policy oMasterPolicy = new Policy();
            oMasterPolicy.PolicyName = "master example";
            oMasterPolicy.UniqueID = new Guid("88C1D98A-3C54-4EF4-852F-DEE078E2D172");
            oMasterPolicy.RemoteCommsAllowed = true;
            oMasterPolicy.MessagePreviewAllowed = true;
            oMasterPolicy.OutboundMessageListAllowed = true;
            oMasterPolicy.OutboundMessageContentAllowed = true;
            oMasterPolicy.ConfigurationAllowed = true;
            oMasterPolicy.ExternalEmailAllowed = true;
            oMasterPolicy.AllowAttachments = true;
            oMasterPolicy.ApproveAutoHold = true;
            // Each example sits in its own try with an empty catch. A failure on one, such as a
            // UniqueID clash, doesn't stop the others or CreateTables, and leaves no trace in the
            // log.
            try
            {
                // UniqueID.ToString() produces the same lower-case text AddPolicyToDB stores, so
                // this lookup finds a seed saved on an earlier run.
                if (GetPolicyByUniqueID(oMasterPolicy.UniqueID.ToString()) == null)
                {
                    SavePolicy(oMasterPolicy);
                }
            }
            catch
            {
            }
            // Officers
            Policy oOfficerPolicy = new Policy();
            oOfficerPolicy.PolicyName = "officers example";
            oOfficerPolicy.UniqueID = new Guid("55FC5ADB-8CE3-4643-941E-17163B968C53");
            oOfficerPolicy.RemoteCommsAllowed = true;
            oOfficerPolicy.MessagePreviewAllowed = false;
            oOfficerPolicy.OutboundMessageListAllowed = true;
            oOfficerPolicy.OutboundMessageContentAllowed = false;
            oOfficerPolicy.ConfigurationAllowed = false;
            oOfficerPolicy.ExternalEmailAllowed = true;
            oOfficerPolicy.LimitEmailSize = true;
            oOfficerPolicy.LimitEmailSizeValue = 1000;
            oOfficerPolicy.AllowAttachments = true;
            try
            {
                if (GetPolicyByUniqueID(oOfficerPolicy.UniqueID.ToString()) == null)
                {
                    SavePolicy(oOfficerPolicy);
                }
            }
            catch
            {
            }
            // Crew
            Policy oCrewPolicy = new Policy();
            oCrewPolicy.PolicyName = "crew example";
            oCrewPolicy.UniqueID = new Guid("D0EC8A91-E703-4626-A367-86878CBC011F");
            oCrewPolicy.RemoteCommsAllowed = false;
            oCrewPolicy.MessagePreviewAllowed = false;
            oCrewPolicy.OutboundMessageListAllowed = false;
            oCrewPolicy.OutboundMessageContentAllowed = false;
            oCrewPolicy.ConfigurationAllowed = false;
            oCrewPolicy.ExternalEmailAllowed = true;
            oCrewPolicy.LimitEmailSize = true;
            oCrewPolicy.LimitEmailSizeValue = 50;
            oCrewPolicy.AllowAttachments = false;
            try
            {
                if (GetPolicyByUniqueID(oCrewPolicy.UniqueID.ToString()) == null)
                {
                    SavePolicy(oCrewPolicy);
                }
            }
            catch
            {
            }

        }

        /// <summary>
        /// Raised after a committed user save (but not SaveUserQuiet) and after a committed delete.
        /// </summary>
        public event EncoreClientLibrary.Types.EncoreUserDataEventHandler OnUserDataEvent;

        /// <summary>
        /// Raised by SaveGateway and DeleteGateway once their database step has returned.
        /// </summary>
        public event EncoreClientGatewayEventHandler OnGatewayEvent;

        /// <summary>
        /// Raised by SavePolicy and DeletePolicy after commit. The raw SQL seed of policy 1 doesn't
        /// raise it.
        /// </summary>
        public event PolicyEventHandler OnPolicyEvent;

        /// <summary>
        /// Raised by SaveOutboundFilter and DeleteOutboundFilter after commit.
        /// </summary>
        public event OutboundFilterEventHandler OnOutboundFilterEvent;

        /// <summary>
        /// Starts each subscriber separately with BeginInvoke, so handlers run on thread-pool
        /// threads and the caller doesn't wait for them. With no EndInvoke, a handler's exception
        /// never comes back here. A new event-args object is made for each subscriber.
        /// </summary>
        public void OnGateway(EventTypeEnum eventType, EncoreClientGateway gateway)
        {
            if (OnGatewayEvent != null)
            {
                foreach (Delegate subscriber in OnGatewayEvent.GetInvocationList())
                {
                    ((EncoreClientGatewayEventHandler)subscriber).BeginInvoke(this, new EncoreClientGatewayEventArgs(eventType, gateway), null, null);
                }
            }
        }

        /// <summary>
        /// The same asynchronous fan-out as OnGateway. Each subscriber gets its own args object,
        /// but all of them get the same UserData instance.
        /// </summary>
        public void OnUserData(EventTypeEnum eventType, UserData userData)
        {
            if (OnUserDataEvent != null)
            {
                foreach (Delegate subscriber in OnUserDataEvent.GetInvocationList())
                {
                    ((EncoreClientLibrary.Types.EncoreUserDataEventHandler)subscriber).BeginInvoke(this, new EncoreUserDataEventArgs(eventType, userData), null, null);
                }
            }
        }

        /// <summary>
        /// Unlike OnGateway and OnUserData, one PolicyEventArgs is built once and shared by every
        /// subscriber.
        /// </summary>
        public void OnPolicy(EventTypeEnum eventType, Policy policy)
        {
            if (OnPolicyEvent != null)
            {
                PolicyEventArgs args = new PolicyEventArgs(eventType, policy);
                foreach (Delegate subscriber in OnPolicyEvent.GetInvocationList())
                {
                    ((PolicyEventHandler)subscriber).BeginInvoke(this, args, null, null);
                }
            }
        }

        /// <summary>
        /// Shares one args object across all subscribers, as OnPolicy does, and starts each one
        /// asynchronously.
        /// </summary>
        public void OnOutboundFilter(EventTypeEnum eventType, OutboundFilter outboundFilter)
        {
            if (OnOutboundFilterEvent != null)
            {
                OutboundFilterEventArgs args = new OutboundFilterEventArgs(eventType, outboundFilter);
                foreach (Delegate subscriber in OnOutboundFilterEvent.GetInvocationList())
                {
                    ((OutboundFilterEventHandler)subscriber).BeginInvoke(this, args, null, null);
                }
            }
        }

        /// <summary>
        /// Each read runs GetUserList again and returns a new list, so repeated reads repeat all
        /// the queries.
        /// </summary>
        public UserDataList UserList
        {
            get
            {
                return GetUserList();
            }
        }

        /// <summary>
        /// Each read runs the full gateway query again.
        /// </summary>
        public EncoreClientGatewayList GatewayList
        {
            get
            {
                return GetGatewayList();
            }
        }

        /// <summary>
        /// Each read reloads every policy with its settings.
        /// </summary>
        public PolicyList PolicyList
        {
            get
            {
                return GetPolicyList();
            }
        }

        /// <summary>
        /// Inserts UniqueID as Guid text in the default lower-case hyphenated form, the form
        /// GetPolicyByUniqueID has to be given. Only a zero IDPolicy is replaced with the new row's
        /// ID.
        /// </summary>
        private void AddPolicyToDB(SQLiteConnection conn, Policy policy)
        {
            try
            {
                using (SQLiteCommand oCommand = conn.CreateCommand())
                {
                    oCommand.CommandText = "INSERT INTO tblPolicy (UniqueID, PolicyName) VALUES (@UniqueID, @PolicyName);";
                    oCommand.Parameters.Add(new SQLiteParameter("@UniqueID", policy.UniqueID.ToString()));
                    oCommand.Parameters.Add(new SQLiteParameter("@PolicyName", policy.PolicyName));
                    oCommand.Prepare();
                    oCommand.ExecuteNonQuery();
                    if (policy.IDPolicy == 0)
                    {
                        policy.IDPolicy = GetLastInsertID(conn);
                    }
                }
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("UserDataDAO::AddPolicyToDB", e);
                throw e;
            }
        }

        /// <summary>
        /// Overwrites UniqueID and PolicyName of the row with this IDPolicy. An unknown ID changes
        /// nothing.
        /// </summary>
        private void SavePolicyToDB(SQLiteConnection conn, Policy policy)
        {
            try
            {
                using (SQLiteCommand oCommand = conn.CreateCommand())
                {
                    oCommand.CommandText = "UPDATE tblPolicy SET UniqueID=@UniqueID, PolicyName=@PolicyName WHERE IDPolicy=@IDPolicy;";
                    oCommand.Parameters.Add(new SQLiteParameter("@UniqueID", policy.UniqueID.ToString()));
                    oCommand.Parameters.Add(new SQLiteParameter("@PolicyName", policy.PolicyName));
                    oCommand.Parameters.Add(new SQLiteParameter("@IDPolicy", policy.IDPolicy));
                    oCommand.Prepare();
                    oCommand.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("UserDataDAO::SavePolicyToDB", e);
                throw e;
            }
        }

        /// <summary>
        /// Deletes the policy row and all its settings rows in one transaction, then raises a
        /// Delete event. Users keep their IDPolicy; PolicyHasUsers is the separate check for that.
        /// </summary>
        public void DeletePolicy(Policy policy)
        {
            TraceLogger.WriteLine(TraceLogger.LogCategoryTypeEnum.Detail, "Deleting Policy: {0}", new object[] { policy.PolicyName });
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    {
                        conn.Open();
                        using (SQLiteTransaction transaction = conn.BeginTransaction())
                        {
                            try
                            {
                                using (SQLiteCommand oCommand = conn.CreateCommand())
                                {
                                    oCommand.CommandText = "DELETE FROM tblPolicy WHERE IDPolicy=@IDPolicy;";
                                    oCommand.Parameters.Add(new SQLiteParameter("@IDPolicy", policy.IDPolicy));
                                    oCommand.Prepare();
                                    oCommand.ExecuteNonQuery();
                                }
                                // DeletePolicySettings runs on this connection, so its delete
                                // belongs to the same transaction and rolls back with it.
                                DeletePolicySettings(conn, policy.IDPolicy);
                                transaction.Commit();
                                OnPolicy(EventTypeEnum.Delete, policy);
                            }
                            catch (Exception e)
                            {
                                transaction.Rollback();
                                TraceLogger.WriteException("UserDataDAO::DeletePolicy1", e);
                                throw e;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("UserDataDAO::DeletePolicy2", e);
                throw e;
            }
        }

        /// <summary>
        /// Takes mSynchObj although its caller already holds it; the lock is simply re-entered,
        /// which C# allows on the same thread.
        /// </summary>
        private void DeletePolicySettings(SQLiteConnection conn, int iIDPolicy)
        {
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteCommand oCommand = conn.CreateCommand())
                    {
                        oCommand.CommandText = "DELETE FROM tblPolicySettings WHERE (IDPolicy=@IDPolicy)";
                        oCommand.Parameters.Add(new SQLiteParameter("@IDPolicy", iIDPolicy));
                        oCommand.Prepare();
                        oCommand.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("UserDataDAO::DeletePolicySettings", e);
                throw e;
            }
        }

        /// <summary>
        /// Returns the policy with this IDPolicy, with its settings, or null. AddExamplePolicies
        /// uses the null case to seed policy 1, and GetPolicyForSender calls it with a user's
        /// IDPolicy.
        /// </summary>
        public Policy GetPolicy(int iIDPolicy)
        {
            TraceLogger.WriteLine(TraceLogger.LogCategoryTypeEnum.Detail, "UserDataDAO::GetPolicy({0})", new object[] { iIDPolicy });
            Policy oPolicy = null;
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    {
                        using (SQLiteCommand oCommand = conn.CreateCommand())
                        {
                            oCommand.CommandText = "SELECT * FROM tblPolicy WHERE IDPolicy=@IDPolicy;";
                            oCommand.Parameters.Add(new SQLiteParameter("@IDPolicy", iIDPolicy));
                            DataTable tbl = new DataTable();
                            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(oCommand))
                            {
                                adapter.Fill(tbl);
                            }
                            foreach (DataRow row in tbl.Rows)
                            {
                                oPolicy = new Policy(row);
                                oPolicy.PolicySettings = new SettingsStore(GetPolicySettings(oPolicy.IDPolicy));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("UserDataDAO::GetPolicy", e);
                throw e;
            }
            return oPolicy;
        }

        /// <summary>
        /// PolicyName isn't unique in the schema, so with several matches the last row the query
        /// returns is the one kept.
        /// </summary>
        public Policy GetPolicyByName(String strPolicyName)
        {
            TraceLogger.WriteLine(TraceLogger.LogCategoryTypeEnum.Detail, "UserDataDAO::GetPolicyByName({0})", new object[] { strPolicyName });
            Policy oPolicy = null;
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    {
                        using (SQLiteCommand oCommand = conn.CreateCommand())
                        {
                            oCommand.CommandText = "SELECT * FROM tblPolicy WHERE PolicyName=@PolicyName;";
                            oCommand.Parameters.Add(new SQLiteParameter("@PolicyName", strPolicyName));
                            DataTable tbl = new DataTable();
                            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(oCommand))
                            {
                                adapter.Fill(tbl);
                            }
                            foreach (DataRow row in tbl.Rows)
                            {
                                oPolicy = new Policy(row);
                                oPolicy.PolicySettings = new SettingsStore(GetPolicySettings(oPolicy.IDPolicy));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogException("UserDataDAO::GetPolicyByName", e);
                throw e;
            }
            return oPolicy;
        }

        /// <summary>
        /// Loads every policy and, for each one, its settings through a separate connection. The
        /// PolicyList property calls it on every read.
        /// </summary>
        public PolicyList GetPolicyList()
        {
            TraceLogger.WriteLine(TraceLogger.LogCategoryTypeEnum.Detail, "UserDataDAO::GetPolicyList()");
            PolicyList polList = new PolicyList();
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    {
                        using (SQLiteCommand oCommand = conn.CreateCommand())
                        {
                            oCommand.CommandText = "SELECT * FROM tblPolicy;";
                            DataTable tbl = new DataTable();
                            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(oCommand))
                            {
                                adapter.Fill(tbl);
                            }
                            foreach (DataRow row in tbl.Rows)
                            {
                                Policy oPolicy = new Policy(row);
                                oPolicy.PolicySettings = new SettingsStore(GetPolicySettings(oPolicy.IDPolicy));
                                polList.Add(oPolicy);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogException("UserDataDAO::GetPolicyList", e);
                throw e;
            }
            return polList;
        }

        /// <summary>
        /// Returns false only when no user has this IDPolicy. Unlike the other readers, it logs an
        /// exception without rethrowing, so a failed query returns the initial true and callers
        /// treat the policy as in use.
        /// </summary>
        public bool PolicyHasUsers(Policy policy)
        {
            TraceLogger.WriteLine(TraceLogger.LogCategoryTypeEnum.Detail, "UserDataDAO::PolicyHasUsers({0})", new object[] { policy.PolicyName });
            bool flag = true;
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    {
                        using (SQLiteCommand oCommand = conn.CreateCommand())
                        {
                            oCommand.CommandText = "SELECT * FROM tblUserData WHERE IDPolicy=@IDPolicy;";
                            oCommand.Parameters.Add(new SQLiteParameter("@IDPolicy", policy.IDPolicy));
                            DataTable tbl = new DataTable();
                            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(oCommand))
                            {
                                adapter.Fill(tbl);
                            }
                            if (tbl.Rows.Count == 0)
                            {
                                flag = false;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogException("UserDataDAO::PolicyHasUsers", e);
            }
            return flag;
        }

        /// <summary>
        /// Follows the same pattern as SavePolicy: insert when IDOutboundFilter isn't above zero,
        /// otherwise update UniqueID; then upsert the settings, commit, and raise OnOutboundFilter.
        /// </summary>
        public void SaveOutboundFilter(OutboundFilter outboundFilter)
        {
            EventTypeEnum eventType = EventTypeEnum.Insert;

            if (outboundFilter.IDOutboundFilter > 0)
            {
                eventType = EventTypeEnum.Update;
            }
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    {
                        conn.Open();
                        using (SQLiteTransaction transaction = conn.BeginTransaction())
                        {
                            try
                            {
                                if (eventType == EventTypeEnum.Insert)
                                {
                                    AddOutboundFilterToDB(conn, outboundFilter);
                                }
                                else
                                {
                                    SaveOutboundFilterToDB(conn, outboundFilter);
                                }
                                // Runs after the insert so that new settings rows carry the ID
                                // AddOutboundFilterToDB just assigned.
                                SaveOutboundFilterSettings(conn, outboundFilter);

                                transaction.Commit();

                                OnOutboundFilter(eventType, outboundFilter);
                            }
                            catch (Exception e)
                            {
                                transaction.Rollback();
                                TraceLogger.WriteException("UserDataDAO::SaveOutboundFilter1", e);
                                throw e;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("UserDataDAO::SaveOutboundFilter2", e);
                throw e;
            }
        }

        /// <summary>
        /// Upserts the filter's settings the way SavePolicySettings does. Names no longer present
        /// are kept, and a null OutboundFilterSettings skips the step.
        /// </summary>
        private void SaveOutboundFilterSettings(SQLiteConnection conn, OutboundFilter outboundFilter)
        {
            if (outboundFilter.OutboundFilterSettings != null)
            {
                try
                {
                    SettingsCollection sc = GetOutboundFilterSettings(outboundFilter.IDOutboundFilter);
                    foreach (System.Collections.Generic.KeyValuePair<string, string> kvp in outboundFilter.OutboundFilterSettings.Settings)
                    {
                        using (SQLiteCommand oCommand = conn.CreateCommand())
                        {
                            if (sc.ContainsKey(kvp.Key))
                            {
                                TraceLogger.WriteLine(TraceLogger.LogCategoryTypeEnum.Debug, "Update Mailbag Settings {0}: {1} for Mailbag: {2} ", kvp.Key, kvp.Value, outboundFilter.IDOutboundFilter);
                                oCommand.CommandText = "UPDATE tblOutboundFilterSettings SET Value=@Value WHERE (IDOutboundFilter=@IDOutboundFilter) AND (Name=@Name);";
                                oCommand.Parameters.Add(new SQLiteParameter("@Value", kvp.Value));
                                oCommand.Parameters.Add(new SQLiteParameter("@IDOutboundFilter", outboundFilter.IDOutboundFilter));
                                oCommand.Parameters.Add(new SQLiteParameter("@Name", kvp.Key));
                            }
                            else
                            {
                                TraceLogger.WriteLine(TraceLogger.LogCategoryTypeEnum.Debug, "Insert Mailbag Settings {0}: {1} for Mailbag: {2} ", kvp.Key, kvp.Value, outboundFilter.IDOutboundFilter);
                                oCommand.CommandText = "INSERT INTO tblOutboundFilterSettings (IDOutboundFilter, Name, Value) VALUES (@IDOutboundFilter, @Name, @Value);";
                                oCommand.Parameters.Add(new SQLiteParameter("@IDOutboundFilter", outboundFilter.IDOutboundFilter));
                                oCommand.Parameters.Add(new SQLiteParameter("@Name", kvp.Key));
                                oCommand.Parameters.Add(new SQLiteParameter("@Value", kvp.Value));
                            }
                            oCommand.Prepare();
                            oCommand.ExecuteNonQuery();
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.LogException("MailbagStorageDAO::SaveMailbagSettings", e);
                    throw e;
                }
            }
        }

        /// <summary>
        /// Reads one filter's Name/Value rows on a new connection. An unknown ID gives an empty
        /// collection.
        /// </summary>
        private SettingsCollection GetOutboundFilterSettings(int iIDOutboundFilter)
        {
            SettingsCollection sc = new SettingsCollection();
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    {
                        using (SQLiteCommand oCommand = conn.CreateCommand())
                        {
                            oCommand.CommandText = "SELECT * FROM tblOutboundFilterSettings WHERE (IDOutboundFilter=@IDOutboundFilter)";
                            oCommand.Parameters.Add(new SQLiteParameter("@IDOutboundFilter", iIDOutboundFilter));
                            DataTable tbl = new DataTable();
                            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(oCommand))
                            {
                                adapter.Fill(tbl);
                            }
                            foreach (DataRow row in tbl.Rows)
                            {
                                string key = Convert.ToString(row["Name"]);
                                string value = Convert.ToString(row["Value"]);
                                sc[key] = value;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("MailbagStorageDAO::GetOutboundFilterSettings", e);
                throw e;
            }
            return sc;
        }

        /// <summary>
        /// tblOutboundFilter holds only the key and UniqueID; every other filter value lives in its
        /// settings rows. Only a zero ID is replaced with the new row's ID.
        /// </summary>
        private void AddOutboundFilterToDB(SQLiteConnection conn, OutboundFilter outboundFilter)
        {
            try
            {
                using (SQLiteCommand oCommand = conn.CreateCommand())
                {
                    oCommand.CommandText = "INSERT INTO tblOutboundFilter (UniqueID) VALUES (@UniqueID);";
                    oCommand.Parameters.Add(new SQLiteParameter("@UniqueID", outboundFilter.UniqueID.ToString()));
                    oCommand.Prepare();
                    oCommand.ExecuteNonQuery();
                    if (outboundFilter.IDOutboundFilter == 0)
                    {
                        outboundFilter.IDOutboundFilter = GetLastInsertID(conn);
                    }
                }
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("UserDataDAO::AddOutboundFilterToDB", e);
                throw e;
            }
        }

        /// <summary>
        /// Rewrites UniqueID for the row with this IDOutboundFilter. An unknown ID changes nothing.
        /// </summary>
        private void SaveOutboundFilterToDB(SQLiteConnection conn, OutboundFilter outboundFilter)
        {
            try
            {
                using (SQLiteCommand oCommand = conn.CreateCommand())
                {
                    oCommand.CommandText = "UPDATE tblOutboundFilter SET UniqueID=@UniqueID WHERE IDOutboundFilter=@IDOutboundFilter;";
                    oCommand.Parameters.Add(new SQLiteParameter("@UniqueID", outboundFilter.UniqueID.ToString()));
                    oCommand.Parameters.Add(new SQLiteParameter("@IDOutboundFilter", outboundFilter.IDOutboundFilter));
                    oCommand.Prepare();
                    oCommand.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                Logger.LogException("UserDataDAO::SaveOutboundFilterToDB", e);
                throw e;
            }
        }

        /// <summary>
        /// Removes the filter row and its settings in one transaction and raises Delete only after
        /// the commit.
        /// </summary>
        public void DeleteOutboundFilter(OutboundFilter outboundFilter)
        {
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    {
                        conn.Open();
                        using (SQLiteTransaction transaction = conn.BeginTransaction())
                        {
                            try
                            {
                                using (SQLiteCommand oCommand = conn.CreateCommand())
                                {
                                    oCommand.CommandText = "DELETE FROM tblOutboundFilter WHERE IDOutboundFilter=@IDOutboundFilter;";
                                    oCommand.Parameters.Add(new SQLiteParameter("@IDOutboundFilter", outboundFilter.IDOutboundFilter));
                                    oCommand.Prepare();
                                    oCommand.ExecuteNonQuery();
                                }
                                DeleteOutboundFilterSettings(conn, outboundFilter.IDOutboundFilter);
                                transaction.Commit();

                                OnOutboundFilter(EventTypeEnum.Delete, outboundFilter);
                            }
                            catch (Exception e)
                            {
                                transaction.Rollback();
                                Logger.LogException("UserDataDAO::DeleteOutboundFilter1", e);
                                throw e;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogException("UserDataDAO::DeleteOutboundFilter2", e);
                throw e;
            }
        }

        /// <summary>
        /// Re-enters mSynchObj, which the caller already holds, and deletes on the caller's
        /// connection, so it is part of the caller's transaction.
        /// </summary>
        private void DeleteOutboundFilterSettings(SQLiteConnection conn, int iIDOutboundFilter)
        {
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteCommand oCommand = conn.CreateCommand())
                    {
                        oCommand.CommandText = "DELETE FROM tblOutboundFilterSettings WHERE (IDOutboundFilter=@IDOutboundFilter)";
                        oCommand.Parameters.Add(new SQLiteParameter("@IDOutboundFilter", iIDOutboundFilter));
                        oCommand.Prepare();
                        oCommand.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("MailbagStorageDAO::DeleteOutboundFilterSettings", e);
                throw e;
            }
        }

        /// <summary>
        /// Returns the filter with its settings, or null when the ID has no row.
        /// </summary>
        public OutboundFilter GetOutboundFilter(int iIDOutboundFilter)
        {
            OutboundFilter oMailbag = null;
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    {
                        using (SQLiteCommand oCommand = conn.CreateCommand())
                        {
                            oCommand.CommandText = "SELECT * FROM tblOutboundFilter WHERE IDOutboundFilter=@IDOutboundFilter;";
                            oCommand.Parameters.Add(new SQLiteParameter("@IDOutboundFilter", iIDOutboundFilter));
                            DataTable tbl = new DataTable();
                            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(oCommand))
                            {
                                adapter.Fill(tbl);
                            }
                            foreach (DataRow row in tbl.Rows)
                            {
                                oMailbag = new OutboundFilter(row);
                                oMailbag.OutboundFilterSettings = new SettingsStore(GetOutboundFilterSettings(oMailbag.IDOutboundFilter));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogException("UserDataDAO::GetOutboundFilter", e);
                throw e;
            }
            return oMailbag;
        }

        /// <summary>
        /// Reads each filter's settings through a separate connection. AreRecipientsAllowed and the
        /// OutboundFilterList property both run this full load on every call.
        /// </summary>
        public OutboundFilterList GetOutboundFilterList()
        {
            OutboundFilterList mlList = new OutboundFilterList();
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    {
                        using (SQLiteCommand oCommand = conn.CreateCommand())
                        {
                            oCommand.CommandText = "SELECT * FROM tblOutboundFilter;";
                            DataTable tbl = new DataTable();
                            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(oCommand))
                            {
                                adapter.Fill(tbl);
                            }
                            foreach (DataRow row in tbl.Rows)
                            {
                                OutboundFilter oFilter = new OutboundFilter(row);
                                oFilter.OutboundFilterSettings = new SettingsStore(GetOutboundFilterSettings(oFilter.IDOutboundFilter));
                                mlList.Add(oFilter);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogException("UserDataDAO::GetOutboundFilterList", e);
                throw e;
            }
            return mlList;
        }

        /// <summary>
        /// Reports whether no filter uses the address yet. It searches, across all filters,
        /// settings rows whose Name is 'EmailValue' and whose Value equals strAddress, and any hit
        /// makes the result false. SQLite's default '=' on text is case-sensitive, so an address
        /// differing only in case counts as available.
        /// </summary>
        public bool OutboundFilterAddressAvailable(String strAddress)
        {
            bool flag = true;
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    {
                        using (SQLiteCommand oCommand = conn.CreateCommand())
                        {
                            oCommand.CommandText = "SELECT * FROM tblOutboundFilterSettings WHERE Name='EmailValue' AND Value=@Address";
                            oCommand.Parameters.Add(new SQLiteParameter("@Address", strAddress));
                            DataTable tbl = new DataTable();
                            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(oCommand))
                            {
                                adapter.Fill(tbl);
                            }
                            // Only whether a row exists matters; the loop body just clears the
                            // flag.
                            foreach (DataRow row in tbl.Rows)
                            {
                                flag = false;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("UserDataDAO::OutboundFilterAddressAvailable", e);
                throw e;
            }
            return flag;
        }

        /// <summary>
        /// Matches UniqueID as exact text, so the argument needs the lower-case Guid form
        /// AddOutboundFilterToDB stores. Returns null when no row matches.
        /// </summary>
        public OutboundFilter GetOutboundFilterByUniqueID(String strUniqueID)
        {
            OutboundFilter oFilter = null;
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    {
                        using (SQLiteCommand oCommand = conn.CreateCommand())
                        {
                            oCommand.CommandText = "SELECT * FROM tblOutboundFilter WHERE UniqueID=@UniqueID;";
                            oCommand.Parameters.Add(new SQLiteParameter("@UniqueID", strUniqueID));
                            DataTable tbl = new DataTable();
                            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(oCommand))
                            {
                                adapter.Fill(tbl);
                            }
                            foreach (DataRow row in tbl.Rows)
                            {
                                oFilter = new OutboundFilter(row);
                                oFilter.OutboundFilterSettings = new SettingsStore(GetOutboundFilterSettings(oFilter.IDOutboundFilter));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogException("UserDataDAO::GetOutboundFilterByUniqueID", e);
                throw e;
            }
            return oFilter;
        }

        /// <summary>
        /// Loads every filter afresh and lets OutboundFilterList make the decision. Filters saved
        /// by SaveOutboundFilter therefore apply from the next call, with no cache to refresh.
        /// </summary>
        public ClientDeliveryInstructions AreRecipientsAllowed(String strRecipients, int iSize)
        {
            OutboundFilterList lstOutboundFilter = GetOutboundFilterList();
            ClientDeliveryInstructions deliveryInstructions = lstOutboundFilter.AreRecipientsAllowed(strRecipients, iSize);
            return deliveryInstructions;
        }

        public OutboundFilterList OutboundFilterList
        {
            get
            {
                return GetOutboundFilterList();
            }
        }

        /// <summary>
        /// Resolves the sender only through the email lookup, including its '*' fallbacks, never by
        /// username. Returns null when no email matches or when the user's IDPolicy has no policy
        /// row.
        /// </summary>
        public Policy GetPolicyForSender(String strSender)
        {
            Policy oPolicy = null;
            UserData oUserData = null;
            bool blnGotUser = GetUserFromEmailAddress(strSender, out oUserData);
            if (blnGotUser)
            {
                oPolicy = GetPolicy(oUserData.IDPolicy);
            }
            return oPolicy;
        }

        /// <summary>
        /// Checks with EmailDataList.FindByEmail on a full read of the table. It does not try the
        /// '*' fallback steps that GetUserFromEmailAddress tries.
        /// </summary>
        public bool IsEmailInUse(String strEmail)
        {
            bool blnEmailInUse = false;
            EmailDataList oEmailList = GetAllEmails();
            EmailData oEmailData = oEmailList.FindByEmail(strEmail);
            if (oEmailData != null)
            {
                blnEmailInUse = true;
            }
            return blnEmailInUse;
        }

        /// <summary>
        /// The same two-step lookup AuthenticateUser uses: username first, then email with '*'
        /// fallbacks. Returns null when both fail.
        /// </summary>
        public UserData DetermineUser(String user)
        {
            UserData oLoginUser = GetUser(user);
            if (oLoginUser == null)
            {
                GetUserFromEmailAddress(user, out oLoginUser);
            }
            return oLoginUser;
        }

        /// <summary>
        /// Returns fully loaded users whose EncryptedPassword flag is 0. Every password write in
        /// this class sets the flag to 1, and so does the administrator seed. The rows returned are
        /// ones that got the column default: rows present when CreateTables added the column, or
        /// users inserted by AddUserToDB whose password was never written.
        /// </summary>
        public UserDataList GetUnEncryptedUserPasswordList()
        {
            UserDataList udList = new UserDataList();
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    {
                        using (SQLiteCommand oCommand = conn.CreateCommand())
                        {
                            oCommand.CommandText = "SELECT * FROM tblUserData WHERE EncryptedPassword = 0;";
                            DataTable tbl = new DataTable();
                            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(oCommand))
                            {
                                adapter.Fill(tbl);
                            }
                            foreach (DataRow row in tbl.Rows)
                            {
                                UserData oUser = new UserData(row);
                                oUser.Emails = GetEmails(conn, oUser.IDUserData);
                                oUser.PrimaryEmail = GetEmail(conn, oUser.IDPrimaryEmail);
                                oUser.UserDataSettings = new SettingsStore(GetExistingUserDataSettings(oUser.IDUserData));
                                udList.Add(oUser);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogException("UserDataDAO::GetUnEncryptedUserPasswordList", e);
                throw e;
            }
            return udList;
        }

        #region IConnection
        /// <summary>
        /// Adding a handler throws NotSupportedException, while removing one does nothing, so only
        /// += fails.
        /// </summary>
        public event EncoreClientLibrary.Classes.ConnectedEventHandler OnConnectedEvent
        {
            add
            {
                throw new NotSupportedException();
            }
            remove
            {
            }
        }

        /// <summary>
        /// Reading Connected, ClientEndPoint or ClientAddress throws NotSupportedException; this
        /// class provides no value for any of these IConnection properties.
        /// </summary>
        public bool Connected
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public string ClientEndPoint
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public string ClientAddress
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        #endregion
    }
}
