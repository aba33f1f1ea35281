/*
 * Stores automatic-attachment rules (a watched folder plus sender, recipient, subject, body and
 * handling flags) in a SQLite table and reads them back as AutoAttachment objects. Every public
 * data method takes the base class's mSynchObj lock and uses its own short-lived connection, so
 * calls from different threads run one at a time. SaveAutoAttachment picks insert or update from
 * the object's ID, runs it inside a transaction, and only after commit notifies subscribers
 * through OnAutoAttachmentEvent. CreateTables brings an existing table up to the current column
 * set with ALTER TABLE statements. The connection-related interface members are not supported here
 * and throw.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Collections.Generic;
using Ixmeren.TraceLib;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Types;
using System.Linq;

namespace EncoreClientLibrary.DAO
{
    public class AutoAttachmentDAO : BaseDataDAO, IAutoAttachmentDAO, IAutoAttachmentOperations
    {
        public AutoAttachmentDAO(string baseDir) : base(baseDir)
        {
        }

        /// <summary>
        /// Ensures the table has every column the insert and update statements name. The base call
        /// runs first, then the table's stored definition is searched for each column definition
        /// text, and only the missing columns get an ALTER TABLE. For example, a table made from
        /// GetCreateSQL already has UseNetwork, Zip and IncludeSubDirectories but not FileMask, so
        /// only the FileMask command is queued. Matching is case-insensitive on the exact "Name
        /// TYPE" text, so a column stored with different spacing or type would not be found.
        /// </summary>
        public override void CreateTables()
        {
            base.CreateTables();
            string sql = GetTableCreateSQL("tblAutoAttachment");
            List<string> cmds = new List<string>();
            if (sql.IndexOf("UseNetwork INTEGER", StringComparison.OrdinalIgnoreCase) == -1)
            {
                string cmd = "ALTER TABLE tblAutoAttachment ADD COLUMN UseNetwork INTEGER DEFAULT 0 NOT NULL;";
                cmds.Add(cmd);
            }
            if (sql.IndexOf("Zip INTEGER", StringComparison.OrdinalIgnoreCase) == -1)
            {
                string cmd = "ALTER TABLE tblAutoAttachment ADD COLUMN Zip INTEGER DEFAULT 0 NOT NULL;";
                cmds.Add(cmd);
            }
            if (sql.IndexOf("IncludeSubDirectories INTEGER", StringComparison.OrdinalIgnoreCase) == -1)
            {
                string cmd = "ALTER TABLE tblAutoAttachment ADD COLUMN IncludeSubDirectories INTEGER DEFAULT 0 NOT NULL;";
                cmds.Add(cmd);
            }
            if (sql.IndexOf("FileMask TEXT", StringComparison.OrdinalIgnoreCase) == -1)
            {
                string cmd = "ALTER TABLE tblAutoAttachment ADD COLUMN FileMask TEXT;";
                cmds.Add(cmd);
            }
            // Commands are sent only when something is missing, so an up-to-date table gets no
            // statement at all.
            if (cmds.Count() > 0)
            {
                ExecuteCommands(cmds);
            }
        }


        /// <summary>
        /// FileMask is absent from this statement; it is added afterwards by CreateTables. Folder
        /// is UNIQUE, which lets the folder-based lookup and delete treat it as a key.
        /// </summary>
        protected override List<string> GetCreateSQL()
        {
            List<string> cmds = new List<string>() {
                @"CREATE TABLE IF NOT EXISTS tblAutoAttachment(IDAutoAttachment INTEGER PRIMARY KEY, Folder TEXT UNIQUE NOT NULL, FromAddr TEXT NOT NULL, 
                              Recipient TEXT NOT NULL, Subject TEXT NOT NULL, Body TEXT NOT NULL, MultipleFileHandling INTEGER NOT NULL, PostSendAction INTEGER NOT NULL, 
                              MoveLocation TEXT, Enabled INTEGER, UseNetwork INTEGER DEFAULT 0 NOT NULL, Zip INTEGER DEFAULT 0 NOT NULL, IncludeSubDirectories INTEGER DEFAULT 0 NOT NULL);"
            };
            return cmds;
        }

        /// <summary>
        /// The file name the base class is given for this DAO's database; the table lives in
        /// SystemData.db.
        /// </summary>
        protected override string GetDatabaseFile()
        {
            return "SystemData.db";
        }

        /// <summary>
        /// Returns true when at least one row has exactly this Folder value; with the UNIQUE
        /// constraint the count is 0 or 1. Errors are logged and rethrown, never turned into false.
        /// </summary>
        public bool DoesAutoAttachmentFolderExist(string Folder)
        {
            bool ret = false;
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    using (SQLiteCommand cmd = conn.CreateCommand())
                    {
                        conn.Open();

                        cmd.CommandText = "SELECT count(*) FROM tblAutoAttachment WHERE Folder = @folder;";
                        cmd.Parameters.Add(new SQLiteParameter("@folder", Folder));

                        cmd.Prepare();
                        // ExecuteScalar returns the count as a boxed integer, so Convert.ToInt32
                        // is used before the comparison.
                        if (Convert.ToInt32(cmd.ExecuteScalar()) > 0)
                        {
                            ret = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("AutoAttachmentDAO::DoesAutoAttachmentFolderExist", ex);
                throw ex;
            }
            return ret;
        }

        /// <summary>
        /// Looks up one rule by primary key and returns null when no row matches, for example for
        /// ID 0 on an object that was never saved.
        /// </summary>
        public EncoreClientLibrary.Types.AutoAttachment GetAutoAttachment(int idAutoAttachment)
        {
            EncoreClientLibrary.Types.AutoAttachment autoAttachment = null;
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    using (SQLiteCommand cmd = conn.CreateCommand())
                    {
                        // The ID is an int, so formatting it into the SQL can only produce a
                        // number.
                        cmd.CommandText = string.Format("SELECT * FROM tblAutoAttachment WHERE IDAutoAttachment = {0};", idAutoAttachment);
                        DataTable dt = new DataTable();
                        // The connection is never opened explicitly here; the data adapter opens a
                        // closed connection for Fill and closes it again.
                        using (SQLiteDataAdapter da = new SQLiteDataAdapter(cmd))
                        {
                            da.Fill(dt);
                        }

                        if (dt.Rows.Count > 0)
                        {
                            // Only the first row is used; the primary key allows at most one.
                            autoAttachment = new EncoreClientLibrary.Types.AutoAttachment(dt.Rows[0]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("AutoAttachmentDAO::GetAutoAttachment(ID)", ex);
                throw ex;
            }
            return autoAttachment;
        }

        /// <summary>
        /// Chooses the operation from IDAutoAttachData: a value above 0 means update, anything else
        /// means insert. An object with ID 0 is inserted and then receives its new ID, while ID 7
        /// updates the row whose IDAutoAttachment is 7. The write runs in one transaction on one
        /// connection, and subscribers are notified only after commit.
        /// </summary>
        public void SaveAutoAttachment(EncoreClientLibrary.Types.AutoAttachment autoAttachment)
        {
            Logger.LogDetailed("SaveAutoAttachment: " + autoAttachment.Folder);
            EventTypeEnum eventType = EventTypeEnum.Insert;
            if (autoAttachment.IDAutoAttachData > 0)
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
                        using (SQLiteTransaction trans = conn.BeginTransaction())
                        {
                            try
                            {
                                // Both helpers use the connection that owns the transaction, so
                                // their commands take part in it.
                                if (eventType == EventTypeEnum.Insert)
                                {
                                    AddAutoAttachmentToDB(conn, autoAttachment);
                                }
                                else
                                {
                                    SaveAutoAttachmentToDB(conn, autoAttachment);
                                }
                                trans.Commit();
                                // Raised after Commit so that handlers never see a change that
                                // could still be rolled back.
                                this.OnAutoAttachment(eventType, autoAttachment);
                            }
                            catch (Exception ex)
                            {
                                // On any failure the write is undone, logged, and rethrown; the
                                // outer catch then logs the same exception a second time.
                                trans.Rollback();
                                Logger.LogException("AutoAttachmentDAO::SaveAutoAttachment", ex);
                                throw ex;
                            }
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("AutoAttachmentDAO::SaveAutoAttachment", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Writes a new row for every field, FileMask included, using the connection and
        /// transaction the caller opened.
        /// </summary>
        private void AddAutoAttachmentToDB(SQLiteConnection conn, EncoreClientLibrary.Types.AutoAttachment autoAttachment)
        {
            try
            {
                using (SQLiteCommand cmd = conn.CreateCommand())
                {
                    // The parameter name @MulitpleFileHandling appears both here and in the
                    // parameter added below; the two must stay spelled the same for the value to
                    // bind.
                    cmd.CommandText = "INSERT INTO tblAutoAttachment (Folder, FromAddr, Recipient, Subject, Body, MultipleFileHandling, PostSendAction, MoveLocation, Enabled, UseNetwork, Zip, IncludeSubDirectories, FileMask) VALUES (@Folder, @FromAddr, @Recipient, @Subject, @Body, @MulitpleFileHandling, @PostSendAction, @MoveLocation, @Enabled, @UseNetwork, @Zip, @IncludeSubDirectories, @FileMask);";
                    cmd.Parameters.Add(new SQLiteParameter("@Folder", autoAttachment.Folder));
                    cmd.Parameters.Add(new SQLiteParameter("@FromAddr", autoAttachment.FromAddr));
                    cmd.Parameters.Add(new SQLiteParameter("@Recipient", autoAttachment.Recipient));
                    cmd.Parameters.Add(new SQLiteParameter("@Subject", autoAttachment.Subject));
                    cmd.Parameters.Add(new SQLiteParameter("@Body", autoAttachment.Body));
                    cmd.Parameters.Add(new SQLiteParameter("@MulitpleFileHandling", autoAttachment.MultipleItemHandling));
                    cmd.Parameters.Add(new SQLiteParameter("@PostSendAction", autoAttachment.PostSendAction));
                    cmd.Parameters.Add(new SQLiteParameter("@MoveLocation", autoAttachment.MoveLocation));
                    cmd.Parameters.Add(new SQLiteParameter("@Enabled", autoAttachment.Enabled));
                    cmd.Parameters.Add(new SQLiteParameter("@UseNetwork", autoAttachment.UseNetwork));
                    cmd.Parameters.Add(new SQLiteParameter("@Zip", autoAttachment.Zip));
                    cmd.Parameters.Add(new SQLiteParameter("@IncludeSubDirectories", autoAttachment.IncludeSubDirectories));
                    cmd.Parameters.Add(new SQLiteParameter("@FileMask", autoAttachment.FileMask));

                    cmd.Prepare();
                    cmd.ExecuteNonQuery();
                    // Only an ID of 0 is replaced with the row ID SQLite just assigned; a negative
                    // ID still causes an insert but keeps its value.
                    if (autoAttachment.IDAutoAttachData == 0)
                    {
                        autoAttachment.IDAutoAttachData = this.GetLastInsertID(conn);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("AutoAttachmentDAO::AddAutoAttachmentToDB", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Returns every rule, or only the enabled ones when EnabledOnly is true. An empty table
        /// gives an empty list, never null. The whole call is wrapped in an entry and exit trace
        /// scope at level 5.
        /// </summary>
        public List<AutoAttachment> GetAutoAttachmentList(bool EnabledOnly = false)
        {
            using (EncoreUtils.TraceLogger.LogEntryExit(5, "AutoAttachmentDAO::GetAutoAttachmentList"))
            {
                List<AutoAttachment> autoAttachments = new List<AutoAttachment>();
                try
                {
                    lock (base.mSynchObj)
                    {
                        using (SQLiteConnection conn = base.GetSQLiteConnection())
                        {
                            conn.Open();
                            using (SQLiteCommand cmd = conn.CreateCommand())
                            {
                                string where = string.Empty;
                                // Only rows whose Enabled value equals 1 match; rows with NULL or
                                // any other value are left out.
                                if (EnabledOnly)
                                {
                                    where = "WHERE Enabled = 1";
                                }
                                cmd.CommandText = "SELECT * FROM tblAutoAttachment " + where + ";";
                                DataTable dt = new DataTable();
                                using (SQLiteDataAdapter da = new SQLiteDataAdapter(cmd))
                                {
                                    da.Fill(dt);
                                }
                                // Each row is turned into an AutoAttachment by that type's DataRow
                                // constructor, keeping the order SQLite returned.
                                foreach (DataRow row in dt.Rows)
                                {
                                    AutoAttachment autoAttachment = new AutoAttachment(row);
                                    autoAttachments.Add(autoAttachment);
                                }
                            }
                            conn.Close();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException("AutoAttachmentDAO::GetAutoAttachmentList", ex);
                    throw ex;
                }
                return autoAttachments;
            }
        }

        /// <summary>
        /// Overwrites every column of the row with the object's ID, Folder included, so a rule can
        /// be renamed to a new folder. When no row has that ID the UPDATE matches nothing and no
        /// error is raised. A new Folder that belongs to another row violates the UNIQUE
        /// constraint, and the exception goes back to the caller, which rolls back.
        /// </summary>
        private void SaveAutoAttachmentToDB(SQLiteConnection conn, EncoreClientLibrary.Types.AutoAttachment autoAttachment)
        {
            try
            {
                using (SQLiteCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = @"UPDATE tblAutoAttachment SET Folder = @Folder, 
                                                                     FromAddr = @FromAddr,
                                                                     Recipient = @Recipient, 
                                                                     Subject = @Subject, 
                                                                     Body = @Body, 
                                                                     MultipleFileHandling = @MultipleFileHandling, 
                                                                     PostSendAction = @PostSendAction, 
                                                                     MoveLocation = @MoveLocation, 
                                                                     Enabled = @Enabled,
                                                                     UseNetwork = @UseNetwork,
                                                                     Zip = @Zip,
                                                                     IncludeSubDirectories = @IncludeSubDirectories,
                                                                     FileMask = @FileMask
                                                                 WHERE IDAutoAttachment = @IDAutoAttachment;";
                    cmd.Parameters.Add(new SQLiteParameter("@IDAutoAttachment", autoAttachment.IDAutoAttachData));
                    cmd.Parameters.Add(new SQLiteParameter("@Folder", autoAttachment.Folder));
                    cmd.Parameters.Add(new SQLiteParameter("@FromAddr", autoAttachment.FromAddr));
                    cmd.Parameters.Add(new SQLiteParameter("@Recipient", autoAttachment.Recipient));
                    cmd.Parameters.Add(new SQLiteParameter("@Subject", autoAttachment.Subject));
                    cmd.Parameters.Add(new SQLiteParameter("@Body", autoAttachment.Body));
                    cmd.Parameters.Add(new SQLiteParameter("@MultipleFileHandling", autoAttachment.MultipleItemHandling));
                    cmd.Parameters.Add(new SQLiteParameter("@PostSendAction", autoAttachment.PostSendAction));
                    cmd.Parameters.Add(new SQLiteParameter("@MoveLocation", autoAttachment.MoveLocation));
                    cmd.Parameters.Add(new SQLiteParameter("@Enabled", autoAttachment.Enabled));
                    cmd.Parameters.Add(new SQLiteParameter("@UseNetwork", autoAttachment.UseNetwork));
                    cmd.Parameters.Add(new SQLiteParameter("@Zip", autoAttachment.Zip));
                    cmd.Parameters.Add(new SQLiteParameter("@IncludeSubDirectories", autoAttachment.IncludeSubDirectories));
                    cmd.Parameters.Add(new SQLiteParameter("@FileMask", autoAttachment.FileMask));

                    cmd.Prepare();
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("AutoAttachmentDAO::AddAutoAttachmentToDB", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Deletes by Folder rather than by ID, so the object needs only a correct Folder value.
        /// Because Folder is unique, at most one row is removed. A folder with no row deletes
        /// nothing and raises no error. No event is raised for a delete.
        /// </summary>
        public void DeleteAutoAttachment(EncoreClientLibrary.Types.AutoAttachment autoAttachment)
        {
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = base.GetSQLiteConnection())
                    {
                        conn.Open();
                        using (SQLiteCommand cmd = conn.CreateCommand())
                        {
                            cmd.CommandText = "DELETE FROM tblAutoAttachment WHERE Folder = @Folder;";
                            cmd.Parameters.Add(new SQLiteParameter("@Folder", autoAttachment.Folder));

                            cmd.ExecuteNonQuery();
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("AutoAttachmentDAO::DeleteAutoAttachment", ex);
                throw ex;
            }
        }

        public event EncoreAutoAttachmentEventHandler OnAutoAttachmentEvent;

        /// <summary>
        /// Each subscriber is started separately with BeginInvoke, so the caller does not wait for
        /// handlers and one slow handler does not hold up the others. Every handler gets its own
        /// event-args instance that refers to the same AutoAttachment object.
        /// </summary>
        public void OnAutoAttachment(EventTypeEnum eventType, EncoreClientLibrary.Types.AutoAttachment autoAttachment)
        {
            // With no subscribers the event field is null, and nothing is raised.
            if (OnAutoAttachmentEvent != null)
            {
                Delegate[] clients = OnAutoAttachmentEvent.GetInvocationList();
                foreach (EncoreAutoAttachmentEventHandler handler in clients)
                {
                    handler.BeginInvoke(this, new EncoreAutoAttachmentEventArgs(eventType, autoAttachment), null, null);
                }
            }
        }

        /// <summary>
        /// Looks up a rule by its unique folder value and returns null when none matches. As in the
        /// ID lookup, the data adapter opens and closes the connection itself.
        /// </summary>
        public EncoreClientLibrary.Types.AutoAttachment GetAutoAttachment(string Folder)
        {
            EncoreClientLibrary.Types.AutoAttachment autoAttachment = null;
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    using (SQLiteCommand cmd = conn.CreateCommand())
                    {
                        // Folder comparison uses SQLite's default binary collation, so it is
                        // case-sensitive.
                        cmd.CommandText = "SELECT * FROM tblAutoAttachment WHERE Folder = @folder;";
                        cmd.Parameters.Add(new SQLiteParameter("@folder", Folder));

                        DataTable dt = new DataTable();
                        using (SQLiteDataAdapter da = new SQLiteDataAdapter(cmd))
                        {
                            da.Fill(dt);
                        }

                        if (dt.Rows.Count > 0)
                        {
                            autoAttachment = new EncoreClientLibrary.Types.AutoAttachment(dt.Rows[0]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("AutoAttachmentDAO::GetAutoAttachment(Folder)", ex);
                throw ex;
            }
            return autoAttachment;
        }

        /// <summary>
        /// Subscribing throws NotSupportedException, while unsubscribing does nothing, so code that
        /// only removes a handler still runs without error.
        /// </summary>
        public event ConnectedEventHandler OnConnectedEvent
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
        /// Reading any of these three properties throws NotSupportedException; this DAO has no
        /// connection state to report.
        /// </summary>
        public bool Connected => throw new NotSupportedException();

        public string ClientEndPoint => throw new NotSupportedException();

        public string ClientAddress => throw new NotSupportedException();
    }
}
