/*
 * Stores auto-save rules in the tblAutoSave table of SystemData.db, using the connection, lock and
 * table helpers inherited from BaseDataDAO. CreateTables first runs the create statement, then
 * reads the table's create SQL and uses ALTER TABLE to add each column it lacks, so older
 * databases gain the newer fields. SaveAutoSave looks a rule up by UniqueID to choose insert or
 * update, writes inside a transaction, and only after the commit starts the OnAutoSaveEvent
 * handlers asynchronously. Reads and deletes each open their own connection under the shared
 * mSynchObj lock. The connection-related IAutoSaveOperations members throw NotSupportedException.
 */
using Ixmeren.TraceLib;
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.DAO
{
    /// <summary>
    /// Autosave persistance layer.
    /// </summary>
    /// <seealso cref="EncoreClientLibrary.DAO.BaseDataDAO" />
    /// <seealso cref="EncoreClientLibrary.Interfaces.IAutoSaveDAO" />
    /// <seealso cref="EncoreClientLibrary.Interfaces.IAutoSaveOperations" />
    public class AutoSaveDAO : BaseDataDAO, IAutoSaveDAO, IAutoSaveOperations
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AutoSaveDAO"/> class.
        /// </summary>
        /// <param name="baseDir">The base dir.</param>
        protected AutoSaveDAO(string baseDir)
            : base(baseDir)
        {
        }

        /// <summary>
        /// Create necessary tables if required
        /// </summary>
        public override void CreateTables()
        {
            // first create any missing tables
            base.CreateTables();
            // now check to see if any amendments must be made to existing tables
            string createSQL = GetTableCreateSQL("tblAutoSave");
            // Collects every needed change so they run together through ExecuteCommands, and only
            // when at least one column is missing.
            List<string> commands = new List<string>();
            // Each test is a case-insensitive substring search of the create SQL for the column
            // name followed by its type. So "USER TEXT" also matches the "User TEXT" written by
            // GetCreateSQL, while a column written with a different type or spacing counts as
            // missing.
            if (createSQL.IndexOf("RunCommand INTEGER", StringComparison.OrdinalIgnoreCase) == -1)
            {
                Logger.LogEssential("Adding column: RunCommand");
                commands.Add("ALTER TABLE tblAutoSave ADD COLUMN RunCommand INTEGER;");
            }
            if (createSQL.IndexOf("Command TEXT", StringComparison.OrdinalIgnoreCase) == -1)
            {
                Logger.LogEssential("Adding column: Command");
                commands.Add("ALTER TABLE tblAutoSave ADD COLUMN Command TEXT;");
            }
            if (createSQL.IndexOf("Arguments TEXT", StringComparison.OrdinalIgnoreCase) == -1)
            {
                Logger.LogEssential("Adding column: Arguments");
                commands.Add("ALTER TABLE tblAutoSave ADD COLUMN Arguments TEXT;");
            }
            if (createSQL.IndexOf("RunAsThisUser INTEGER", StringComparison.OrdinalIgnoreCase) == -1)
            {
                Logger.LogEssential("Adding column: RunAsThisUser");
                commands.Add("ALTER TABLE tblAutoSave ADD COLUMN RunAsThisUser INTEGER;");
            }
            if (createSQL.IndexOf("USER TEXT", StringComparison.OrdinalIgnoreCase) == -1)
            {
                Logger.LogEssential("Adding column: USER");
                commands.Add("ALTER TABLE tblAutoSave ADD COLUMN USER TEXT;");
            }
            if (createSQL.IndexOf("Password TEXT", StringComparison.OrdinalIgnoreCase) == -1)
            {
                Logger.LogEssential("Adding column: Password");
                commands.Add("ALTER TABLE tblAutoSave ADD COLUMN Password TEXT;");
            }

            if (createSQL.IndexOf("UniqueID TEXT", StringComparison.OrdinalIgnoreCase) == -1)
            {
                Logger.LogEssential("Adding column: UniqueID");
                commands.Add("ALTER TABLE tblAutoSave ADD COLUMN UniqueID TEXT;");
                // The ALTER is queued before this UPDATE, so the column exists when it is filled.
                // Every row whose UniqueID is null gets random hex in groups of 8, 4, 4, 4 and 12
                // digits. The third group starts with 4, and the fourth starts with one of A, B, 8
                // or 9 picked by random() modulo 4.
                commands.Add(@"UPDATE tblAutoSave SET UniqueID = hex( randomblob(4)) || '-' || hex( randomblob(2))
                                     || '-' || '4' || substr(hex(randomblob(2)), 2) || '-'
                                     || substr('AB89', 1 + (abs(random()) % 4), 1) ||
                                     substr(hex(randomblob(2)), 2) || '-' || hex(randomblob(6)) where UniqueID is null");
            }
            if (createSQL.IndexOf("UseNetwork INTEGER", StringComparison.OrdinalIgnoreCase) == -1)
            {
                Logger.LogEssential("Adding column: UseNetwork");
                // SQLite accepts ADD COLUMN with NOT NULL only when a non-null default is given,
                // so existing rows receive 0.
                commands.Add("ALTER TABLE tblAutoSave ADD COLUMN UseNetwork INTEGER DEFAULT 0 NOT NULL;");
            }

			if (createSQL.IndexOf("UnZip INTEGER", StringComparison.OrdinalIgnoreCase) == -1)
			{
				Logger.LogEssential("Adding column: UnZip");
				// Same pattern as UseNetwork: the default 0 fills existing rows and meets NOT
				// NULL, although the create statement in GetCreateSQL declares UnZip with neither.
				commands.Add("ALTER TABLE tblAutoSave ADD COLUMN UnZip INTEGER DEFAULT 0 NOT NULL;");
			}



			// Skipped when the table already has every column, as for a database created from the
			// current GetCreateSQL statement.
			if (commands.Count > 0)
            {
                this.ExecuteCommands(commands);
            }
        }

        /// <summary>
        /// Create SQL.
        /// Sub classes override to provide specific create commands
        /// </summary>
        /// <returns>list of sql commands</returns>
        protected override List<string> GetCreateSQL()
        {
            // A new database gets every column at once. IF NOT EXISTS leaves an existing table
            // untouched, which is why CreateTables patches missing columns separately.
            return new List<string>()
                {
                    "CREATE TABLE IF NOT EXISTS tblAutoSave(IDAutoSave INTEGER PRIMARY KEY, Folder TEXT NOT NULL, FromAddr TEXT NOT NULL, Recipient TEXT NOT NULL, Subject TEXT NOT NULL, SubjectMatchType INTEGER NOT NULL, DeliverToMailBox INTEGER, ExistingFileHandling INTEGER NOT NULL, UnZip INTEGER, Enabled INTEGER, RunCommand INTEGER, Command TEXT, Arguments TEXT,RunAsThisUser INTEGER, User TEXT, Password TEXT,UniqueID TEXT, UseNetwork INTEGER DEFAULT 0 NOT NULL);"
                };
        }

        /// <summary>
        /// Database file
        /// </summary>
        /// <returns> filename only</returns>
        protected override string GetDatabaseFile()
        {
            return "SystemData.db";
        }

        #region IAutoSaveDAO Members

        /// <summary>
        /// Saves the auto save.
        /// </summary>
        /// <param name="autoSave">The auto save.</param>
        /// <exception cref="System.Exception">AutoSaveDAO::SaveAutoSave(AutoSave autoSave)</exception>
        public void SaveAutoSave(AutoSave autoSave)
        {
            Check.Require(autoSave != null, "AutoSave is null");
            Logger.LogDetailed("SaveAutoSave: " + autoSave.Folder);
            EventTypeEnum eventType = EventTypeEnum.Insert;
            // Rows are matched by UniqueID, not IDAutoSave. A row with the same UniqueID turns the
            // call into an update of that row; otherwise a new row is inserted. This lookup takes
            // the lock and its own connection before the save below takes the lock again.
            AutoSave existing = GetAutoSaveByUniqueID(autoSave.UniqueID);
            if (existing != null)
            {
                eventType = EventTypeEnum.Update;
            }

            try
            {
                lock (this.mSynchObj)
                {
                    using (SQLiteConnection cnn = this.GetSQLiteConnection())
                    {
                        // The connection must be open before BeginTransaction. Both helper methods
                        // below get this open connection, so their commands run inside the
                        // transaction.
                        cnn.Open();
                        using (SQLiteTransaction transaction = cnn.BeginTransaction())
                        {
                            try
                            {
                                if (eventType == EventTypeEnum.Insert)
                                {
                                    this.AddAutoSaveToDB(cnn, autoSave);
                                }
                                else
                                {
                                    // The stored key is copied onto the caller's object, so the
                                    // UPDATE's WHERE clause hits the matched row even when the
                                    // object arrived with a different or zero ID.
                                    autoSave.IDAutoSave = existing.IDAutoSave;
                                    this.SaveAutoSaveToDB(cnn, autoSave);
                                }
                                // Subscribers are notified only after the commit succeeds. If
                                // either write throws, the code jumps to the rollback below and
                                // raises no event.
                                transaction.Commit();
                                this.OnAutoSave(eventType, autoSave);
                            }
                            catch (Exception e)
                            {
                                // After the rollback, the exception is logged and rethrown, and
                                // the outer catch logs it a second time before throwing again.
                                transaction.Rollback();
                                Logger.LogException("AutoSaveDAO::SaveAutoSave", e);
                                throw e;
                            }
                        }
                        cnn.Close();
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogException("AutoSaveDAO::SaveAutoSave",e);
                throw e;
            }
        }

        /// <summary>
        /// Adds the auto save to database.
        /// </summary>
        /// <param name="conn">The conn.</param>
        /// <param name="autoSave">The auto save.</param>
        private void AddAutoSaveToDB(SQLiteConnection conn, AutoSave autoSave)
        {
            try
            {
                using (SQLiteCommand cmd = conn.CreateCommand())
                {
                    // IDAutoSave is left out of the column list, so SQLite assigns the INTEGER
                    // PRIMARY KEY itself.
                    cmd.CommandText = "INSERT INTO tblAutoSave (Folder, FromAddr, Recipient, Subject, SubjectMatchType, DeliverToMailbox, ExistingFileHandling, Enabled, RunCommand, Command, Arguments, RunAsThisUser, User, Password, UniqueID, UseNetwork, UnZip)" +
                        "VALUES (@Folder,@FromAddr,@Recipient,@Subject,@SubjectMatchType,@DeliverToMailbox,@ExistingFileHandling,@Enabled,@RunCommand,@Command,@Arguments,@RunAsThisUser,@User,@Password,@UniqueID,@UseNetwork,@UnZip);";
                    cmd.Parameters.Add(new SQLiteParameter("@Folder", autoSave.Folder));
                    cmd.Parameters.Add(new SQLiteParameter("@FromAddr", autoSave.FromAddr));
                    cmd.Parameters.Add(new SQLiteParameter("@Recipient", autoSave.Recipient));
                    cmd.Parameters.Add(new SQLiteParameter("@Subject", autoSave.Subject));
                    cmd.Parameters.Add(new SQLiteParameter("@SubjectMatchType", autoSave.SubjectMatchType));
                    cmd.Parameters.Add(new SQLiteParameter("@DeliverToMailbox", autoSave.DeliverToMailbox));
                    cmd.Parameters.Add(new SQLiteParameter("@ExistingFileHandling", autoSave.ExistingFileHandling));
                    cmd.Parameters.Add(new SQLiteParameter("@Enabled", autoSave.Enabled));
                    cmd.Parameters.Add(new SQLiteParameter("@RunCommand", autoSave.RunCommand));
                    cmd.Parameters.Add(new SQLiteParameter("@Command", autoSave.Command));
                    cmd.Parameters.Add(new SQLiteParameter("@Arguments", autoSave.Arguments));
                    cmd.Parameters.Add(new SQLiteParameter("@RunAsThisUser", autoSave.RunAsThisUser));
                    cmd.Parameters.Add(new SQLiteParameter("@User", autoSave.User));
                    cmd.Parameters.Add(new SQLiteParameter("@Password", autoSave.Password));
                    cmd.Parameters.Add(new SQLiteParameter("@UniqueID", autoSave.UniqueID));
                    cmd.Parameters.Add(new SQLiteParameter("@UseNetwork", autoSave.UseNetwork));
                    cmd.Parameters.Add(new SQLiteParameter("@UnZip", autoSave.UnZip));

                    cmd.Prepare();
                    cmd.ExecuteNonQuery();

                    // A zero ID marks an object not yet stored. It is filled with the key read
                    // through GetLastInsertID on this same connection, just after this insert.
                    if (autoSave.IDAutoSave == 0)
                    {
                        autoSave.IDAutoSave = this.GetLastInsertID(conn);
                    }
                }
            }
            catch (Exception e)
            {
                // Logged and rethrown, so the catch in SaveAutoSave can roll the transaction back.
                Logger.LogException("AutoSaveDAO::AddAutoSaveToDB", e);
                throw e;
            }
        }

        /// <summary>
        /// Gets the auto save.
        /// </summary>
        /// <param name="idAutoSave">The id of the auto save.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception">AutoSaveDAO::GetAutoSave(int idAutoSave)</exception>
        public AutoSave GetAutoSave(int idAutoSave)
        {
            using (EncoreUtils.TraceLogger.LogEntryExit((int)EncoreUtils.TraceLogger.TraceType.Minimum, "AutoSaveDAO::GetAutoSave"))
            {
                // With no matching row, the caller gets this default-constructed AutoSave rather
                // than null, unlike GetAutoSaveByUniqueID.
                AutoSave autoSave = new AutoSave();

                try
                {
                    lock (this.mSynchObj)
                    {
                        using (SQLiteConnection cnn = this.GetSQLiteConnection())
                        {
                            cnn.Open();
                            using (SQLiteCommand cmd = cnn.CreateCommand())
                            {
                                // The int is formatted straight into the text. IDAutoSave is the
                                // primary key, so at most one row comes back and the loop keeps
                                // it.
                                cmd.CommandText = string.Format("SELECT * FROM tblAutoSave WHERE IDAutoSave = {0};", idAutoSave);
                                DataTable dt = new DataTable();
                                using (SQLiteDataAdapter sqlda = new SQLiteDataAdapter(cmd))
                                {
                                    sqlda.Fill(dt);
                                }
                                foreach (DataRow row in dt.Rows)
                                {
                                    autoSave = new AutoSave(row);
                                }
                            }
                            cnn.Close();
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.LogException("AutoSaveDAO::GetAutoSave", e);
                    throw e;
                }

                return autoSave;
            }
        }

        /// <summary>
        /// Get AutoSave by unique ID
        /// </summary>
        /// <param name="uniqueID"></param>
        /// <returns></returns>
        public AutoSave GetAutoSaveByUniqueID(string uniqueID)
        {
            AutoSave autoSave = null;

            try
            {
                lock (this.mSynchObj)
                {
                    using (SQLiteConnection cnn = this.GetSQLiteConnection())
                    {
                        // The connection is not opened here; SQLiteDataAdapter.Fill opens a closed
                        // connection for the query and closes it again afterwards.
                        using (SQLiteCommand cmd = cnn.CreateCommand())
                        {
                            cmd.CommandText = "SELECT * FROM tblAutoSave WHERE UniqueID = @UniqueID;";
                            cmd.Parameters.Add(new SQLiteParameter("@UniqueID", uniqueID));
                            DataTable dt = new DataTable();
                            using (SQLiteDataAdapter sqlda = new SQLiteDataAdapter(cmd))
                            {
                                sqlda.Fill(dt);
                            }
                            // Returns null when no row matches. If several rows share the
                            // UniqueID, the first row returned is used.
                            if (dt.Rows.Count > 0)
                            {
                                autoSave = new AutoSave(dt.Rows[0]);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogException("AutoSaveDAO::GetAutoSaveByUniqueID",e);
                throw e;
            }

            return autoSave;
        }

        /// <summary>
        /// Gets the auto save list.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.Exception">AutoSaveDAO::GetAutoSaveList()</exception>
        public AutoSaveList GetAutoSaveList(bool EnabledOnly = false)
        {
            AutoSaveList autoSaves = new AutoSaveList();

            try
            {
                lock (this.mSynchObj)
                {
                    using (SQLiteConnection cnn = this.GetSQLiteConnection())
                    {
                        using (SQLiteCommand cmd = cnn.CreateCommand())
                        {
                            // With EnabledOnly false, every row is returned. With true, only rows
                            // whose Enabled is exactly 1 are kept, so rows holding 0 or null are
                            // left out.
                            string WhereClause = string.Empty;

                            if( EnabledOnly )
                            {
                                WhereClause = "WHERE Enabled = 1" ;
                            }

                            // Produces "SELECT * FROM tblAutoSave WHERE Enabled = 1;" or,
                            // unfiltered, "SELECT * FROM tblAutoSave ;".
                            cmd.CommandText = "SELECT * FROM tblAutoSave " + WhereClause + ";";
                            DataTable dt = new DataTable();
                            using (SQLiteDataAdapter sqlda = new SQLiteDataAdapter(cmd))
                            {
                                sqlda.Fill(dt);
                            }
                            // Rules are added in whatever order SQLite returns the rows, since the
                            // query has no ORDER BY.
                            foreach (DataRow row in dt.Rows)
                            {
                                AutoSave autoSave = new AutoSave(row);
                                autoSaves.Add(autoSave);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogException("AutoSaveDAO::GetAutoSaveList",e);
                throw e;
            }


            return autoSaves;
        }
        
        /// <summary>
        /// Saves to database.
        /// </summary>
        /// <param name="conn">The connection.</param>
        /// <param name="autoSave">The auto save to save.</param>
        /// <exception cref="System.Exception">AutoSaveDAO::SaveAutoSaveToDB(SQLiteConnection conn, AutoSave autoSave)</exception>
        private void SaveAutoSaveToDB(SQLiteConnection conn, AutoSave autoSave)
        {
            try
            {
                using (SQLiteCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = @"UPDATE tblAutoSave SET Folder = @Folder, 
                                                                     FromAddr = @FromAddr,
                                                                     Recipient = @Recipient, 
                                                                     Subject = @Subject, 
                                                                     SubjectMatchType = @SubjectMatchType,
                                                                     DeliverToMailbox = @DeliverToMailbox, 
                                                                     ExistingFileHandling = @ExistingFileHandling, 
                                                                     Enabled = @Enabled,
                                                                     RunCommand = @RunCommand,
                                                                     Command = @Command,
                                                                     Arguments = @Arguments,
                                                                     RunAsThisUser = @RunAsThisUser,
                                                                     User = @User,
                                                                     Password = @Password,
                                                                     UniqueID = @UniqueID,
                                                                     UseNetwork = @UseNetwork,
                                                                     UnZip = @UnZip
                                                                     WHERE IDAutoSave= @IDAutoSave;";
                    // Parameters are bound by name, so their order does not matter. @IDAutoSave
                    // selects the row, and every other column, UniqueID included, is overwritten
                    // from the object.
                    cmd.Parameters.Add(new SQLiteParameter("@IDAutoSave", autoSave.IDAutoSave));

                    cmd.Parameters.Add(new SQLiteParameter("@Folder", autoSave.Folder));
                    cmd.Parameters.Add(new SQLiteParameter("@FromAddr", autoSave.FromAddr));
                    cmd.Parameters.Add(new SQLiteParameter("@Recipient", autoSave.Recipient));
                    cmd.Parameters.Add(new SQLiteParameter("@Subject", autoSave.Subject));
                    cmd.Parameters.Add(new SQLiteParameter("@SubjectMatchType", autoSave.SubjectMatchType));
                    cmd.Parameters.Add(new SQLiteParameter("@DeliverToMailbox", autoSave.DeliverToMailbox));
                    cmd.Parameters.Add(new SQLiteParameter("@ExistingFileHandling", autoSave.ExistingFileHandling));
                    cmd.Parameters.Add(new SQLiteParameter("@Enabled", autoSave.Enabled));
                    cmd.Parameters.Add(new SQLiteParameter("@RunCommand", autoSave.RunCommand));
                    cmd.Parameters.Add(new SQLiteParameter("@Command", autoSave.Command));
                    cmd.Parameters.Add(new SQLiteParameter("@Arguments", autoSave.Arguments));
                    cmd.Parameters.Add(new SQLiteParameter("@RunAsThisUser", autoSave.RunAsThisUser));
                    cmd.Parameters.Add(new SQLiteParameter("@User", autoSave.User));
                    cmd.Parameters.Add(new SQLiteParameter("@Password", autoSave.Password));
                    cmd.Parameters.Add(new SQLiteParameter("@UniqueID", autoSave.UniqueID));
                    cmd.Parameters.Add(new SQLiteParameter("@UseNetwork", autoSave.UseNetwork));
                    cmd.Parameters.Add(new SQLiteParameter("@UnZip", autoSave.UnZip));
                    
                    cmd.Prepare();
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                Logger.LogException("AutoSaveDAO::SaveAutoSaveToDB",e);
                throw e;
            }
        }

        /// <summary>
        /// Deletes AutoSave from DB.
        /// </summary>
        /// <param name="autoSave">The AutoSave to delete.</param>
        public void DeleteAutoSave(AutoSave autoSave)
        {
            try
            {
                lock (this.mSynchObj)
                {
                    using (SQLiteConnection cnn = this.GetSQLiteConnection())
                    {
                        // Unlike the adapter-based reads, ExecuteNonQuery needs the connection
                        // opened explicitly.
                        cnn.Open();
                        using (SQLiteCommand cmd = cnn.CreateCommand())
                        {
                            // Deletes by IDAutoSave only. An ID with no row deletes nothing and
                            // raises no error, and no OnAutoSaveEvent is raised for deletions.
                            cmd.CommandText = "DELETE FROM tblAutoSave WHERE IDAutoSave = @IDAutoSave;";
                            cmd.Parameters.Add(new SQLiteParameter("@IDAutoSave", autoSave.IDAutoSave));
                            cmd.ExecuteNonQuery();
                        }
                        cnn.Close();
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogException("AutoSaveDAO::DeleteAutoSave",e);
                throw e;
            }
        }

        #endregion
        
        #region IAutoSaveOperations Members
        /// <summary>
        /// Raised when an AutoSaveEvent event occurs.
        /// </summary>
        public event EncoreAutoSaveEventHandler OnAutoSaveEvent;

        /// <summary>
        /// Raises the auto save event.
        /// </summary>
        /// <param name="eventType">The event type.</param>
        /// <param name="autoSave">The auto save.</param>
        public void OnAutoSave(EventTypeEnum eventType, AutoSave autoSave)
        {
            if (OnAutoSaveEvent != null)
            {
                // Each subscriber is started separately with BeginInvoke and gets its own event
                // args, all referring to the same AutoSave object. SaveAutoSave, which calls this
                // while holding mSynchObj, therefore does not wait for handlers to finish.
                Delegate[] delArray = OnAutoSaveEvent.GetInvocationList();
                foreach (EncoreAutoSaveEventHandler eventSink in delArray)
                {
                    eventSink.BeginInvoke(this, new EncoreAutoSaveEventArgs(eventType, autoSave), null, null);
                }
            }
        }

        /// <summary>
        /// Raised when the database is connected / disconnected. Not supported.
        /// </summary>
        public event ConnectedEventHandler OnConnectedEvent
        {
            // Subscribing throws NotSupportedException, while unsubscribing is silently accepted,
            // so removing a handler needs no guard.
            add { throw new NotSupportedException(); }
            remove { }
        }

        /// <summary>
        /// True if database is connected. Not supported.
        /// </summary>
        public bool Connected
        {
            // Connected, ClientEndPoint and ClientAddress all throw when read, so code reaching
            // this class through IAutoSaveOperations must not query them.
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Get client end point. Not supported.
        /// </summary>
        public string ClientEndPoint
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Get client address. Not supported.
        /// </summary>
        public string ClientAddress
        {
            get { throw new NotSupportedException(); }
        }
        #endregion
    }
}
