/*
 * Stores mailbags and their name/value settings in a local SQLite database, using two tables whose
 * schema is handed to the base class through GetCreateSQL. Writes go through SaveMailbagOnly and
 * DeleteMailbagOnly, which take the base class's mSynchObj lock, open one connection, and apply
 * the mailbag row change and the settings change in a single transaction. The change is announced
 * through MailbagDAO's event only after that transaction commits. Reads turn each mailbag row into
 * a Mailbag and then attach its settings with one further query per mailbag.
 */
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreUtils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;

namespace EncoreClientLibrary.DAO
{
    public class MailbagStorageDAO : BaseDataDAO, IMailbagStorageDAO
    {
        #region Constructor
        /// <summary>
        /// The string is passed to BaseDataDAO unchanged; this class adds no state of its own.
        /// </summary>
        public MailbagStorageDAO(string strBase)
            : base(strBase)
        {

        }
        #endregion
        #region BaseDataDAO overrides
        /// <summary>
        /// IDMailbag is declared INTEGER PRIMARY KEY, so in SQLite it aliases the rowid, and
        /// GetLastInsertID after an insert yields the new mailbag's ID. UniqueID is UNIQUE, so
        /// saving a second mailbag with an equal Guid fails the INSERT and rolls back the whole
        /// save. The settings table has no foreign key, so DeleteMailbagOnly removes a mailbag's
        /// settings rows explicitly.
        /// </summary>
        protected override List<string> GetCreateSQL()
        {
            return new List<string>()
            {
                "CREATE TABLE IF NOT EXISTS tblMailbag(IDMailbag INTEGER PRIMARY KEY, IDMailbox INTEGER NOT NULL, " +
                    "UniqueID TEXT UNIQUE NOT NULL, MailbagName TEXT NOT NULL);",
                "CREATE TABLE IF NOT EXISTS tblMailbagSettings(IDMailbagSettings INTEGER PRIMARY KEY, " +
                    "IDMailbag INTEGER NOT NULL, Name TEXT NOT NULL, Value TEXT NOT NULL);"
            };
        }

        /// <summary>
        /// The file name the base class uses when it builds connections for this DAO.
        /// </summary>
        protected override string GetDatabaseFile()
        {
            return "Mailbag.db";
        }
        #endregion
        #region IMailbagStorageDAO Implementation
        /// <summary>
        /// Here the same as SaveMailbagOnly; ClientMailbagStorageDAO adds the export job.
        /// </summary>
        public void SaveMailbag(Mailbag mMailbag)
        {
            SaveMailbagOnly(mMailbag);
        }

        /// <summary>
        /// Forwards to DeleteMailbagOnly, so it shares that method's transaction and event
        /// behaviour.
        /// </summary>
        public void DeleteMailbag(Mailbag mMailbag)
        {
            DeleteMailbagOnly(mMailbag);
        }

        /// <summary>
        /// The ID decides the path: a mailbag with IDMailbag 0 is inserted and receives its new ID,
        /// while one with ID 7 updates row 7 in place. Either way its settings are then merged in
        /// the same transaction.
        /// </summary>
        public void SaveMailbagOnly(Mailbag mMailbag)
        {
            using (TraceLogger.LogEntryExit(4, "MailbagStorageDAO::SaveMailbagOnly", "{0}",
                mMailbag.IDMailbag))
            {
                // The event type is fixed before any database work, so the event fired later
                // reports Insert even though AddMailbagToDB has already replaced the ID by then.
                EventTypeEnum eventType = EventTypeEnum.Insert;
                if (mMailbag.IDMailbag > 0)
                {
                    eventType = EventTypeEnum.Update;
                };

                try
                {
                    // Nested calls made on this thread, such as GetMailbagSettings, take the same
                    // lock again. A C# lock is re-entrant for its owning thread, so this does not
                    // deadlock.
                    lock (mSynchObj)
                    {
                        using (SQLiteConnection conn = GetSQLiteConnection())
                        {
                            conn.Open();
                            // Row and settings writes share this transaction, so a failure in
                            // either leaves the database as it was before the call.
                            using (SQLiteTransaction trans = conn.BeginTransaction())
                            {
                                try
                                {
                                    if (eventType == EventTypeEnum.Insert)
                                    {
                                        AddMailbagToDB(conn, mMailbag);
                                    }
                                    else
                                    {
                                        SaveMailbagToDB(conn, mMailbag);
                                    };
                                    SaveMailbagSettings(conn, mMailbag);
                                    trans.Commit();
                                    // The event is raised only after Commit succeeds, so listeners
                                    // never see a save that was rolled back.
                                    FireOnMailbag(eventType, mMailbag);
                                }
                                catch (Exception eTrans)
                                {
                                    // The failure is logged here with the suffix 1, rethrown, and
                                    // logged again by the outer catch with the suffix 2. One
                                    // failure therefore produces two log entries.
                                    trans.Rollback();
                                    TraceLogger.WriteException("MailbagStorageDAO::SaveMailbagOnly1", eTrans);
                                    throw eTrans;
                                }
                            };
                            conn.Close();
                        }
                    };
                }
                catch (Exception e)
                {
                    TraceLogger.WriteException("MailbagStorageDAO::SaveMailbagOnly2", e);
                    throw e;
                }
            }
        }
        #region SaveMailbagOnly
        /// <summary>
        /// Runs on the caller's open connection and so joins its transaction. It assigns the new ID
        /// back onto the mailbag object.
        /// </summary>
        private void AddMailbagToDB(SQLiteConnection conn, Mailbag mMailbag)
        {
            using (TraceLogger.LogEntryExit(5, "MailbagStorageDAO::AddMailbagToDB", "{0}",
                mMailbag.MailbagName))
            {
                try
                {
                    using (var command = conn.CreateCommand())
                    {
                        command.CommandText = "INSERT INTO tblMailbag (IDMailbox, UniqueID, MailbagName) VALUES " +
                            "(@IDMailbox, @UniqueID, @MailbagName);";
                        command.Parameters.Add(new SQLiteParameter("@IDMailbox", mMailbag.IDMailbox));
                        // The Guid is stored as its string form. GetMailbagByUniqueID converts its
                        // argument the same way, so lookups compare equal text.
                        command.Parameters.Add(new SQLiteParameter("@UniqueID", mMailbag.UniqueID.ToString()));
                        command.Parameters.Add(new SQLiteParameter("@MailbagName", mMailbag.MailbagName));
                        command.CommandType = CommandType.Text;
                        command.Prepare();
                        command.ExecuteNonQuery();
                        // Only a mailbag whose ID is still 0 takes the generated ID. The rowid is
                        // read on this same connection straight after the INSERT, so it belongs to
                        // this row.
                        if (mMailbag.IDMailbag == 0)
                        {
                            mMailbag.IDMailbag = GetLastInsertID(conn);
                        };
                    }
                }
                catch (Exception e)
                {
                    TraceLogger.WriteException("MailbagStorageDAO::AddMailbagToDB", e);
                    throw e;
                };
            }
        }
        /// <summary>
        /// Rewrites every column of the row whose IDMailbag matches. If no row has that ID, nothing
        /// changes and no error is raised.
        /// </summary>
        private void SaveMailbagToDB(SQLiteConnection conn, Mailbag mMailbag)
        {
            using (TraceLogger.LogEntryExit(5, "MailbagStorageDAO::SaveMailbagToDB", "{0}",
                mMailbag.MailbagName))
            {
                try
                {
                    using (var command = conn.CreateCommand())
                    {
                        command.CommandText = "UPDATE tblMailbag SET IDMailbox=@IDMailbox, UniqueID=@UniqueID, " +
                            "MailbagName=@MailbagName WHERE IDMailbag=@IDMailbag;";
                        command.Parameters.Add(new SQLiteParameter("@IDMailbox", mMailbag.IDMailbox));
                        command.Parameters.Add(new SQLiteParameter("@UniqueID", mMailbag.UniqueID.ToString()));
                        command.Parameters.Add(new SQLiteParameter("@MailbagName", mMailbag.MailbagName));
                        command.Parameters.Add(new SQLiteParameter("@IDMailbag", mMailbag.IDMailbag));
                        command.CommandType = CommandType.Text;
                        command.Prepare();
                        command.ExecuteNonQuery();
                    };
                }
                catch (Exception e)
                {
                    TraceLogger.WriteException("MailbagStorageDAO::SaveMailbagToDB", e);
                    throw e;
                };
            }
        }
        /// <summary>
        /// Upserts each in-memory setting: a key already stored for this mailbag is updated, and a
        /// new key is inserted. Stored keys missing from the in-memory settings are left in the
        /// table. A mailbag whose MailbagSettings is null keeps its stored settings untouched.
        /// </summary>
        private void SaveMailbagSettings(SQLiteConnection conn, Mailbag mMailbag)
        {
            using (TraceLogger.LogEntryExit(5, "MailbagStorageDAO::SaveMailbagSettings", "{0}",
                mMailbag.MailbagName))
            {
                if (mMailbag.MailbagSettings != null)
                {
                    try
                    {
                        // Existing keys are read once before the loop. This uses a separate
                        // connection from GetMailbagSettings rather than the transaction's
                        // connection.
                        SettingsCollection settingsCollection = GetMailbagSettings(mMailbag.IDMailbag);
                        foreach (KeyValuePair<string, string> setting in mMailbag.MailbagSettings.Settings)
                        {
                            // A new command is built per setting because update and insert need
                            // different SQL and parameter sets. For example, with stored keys {A}
                            // and in-memory {A, B}, A is updated and B is inserted.
                            using (var command = conn.CreateCommand())
                            {
                                if (settingsCollection.ContainsKey(setting.Key) == true)
                                {
                                    TraceLogger.WriteLine(3,
                                        "Update Mailbag Settings {0}: {1} for Mailbag: {2} ", setting.Key,
                                        setting.Value, mMailbag.MailbagName);
                                    command.CommandText = "UPDATE tblMailbagSettings SET Value=@Value WHERE " +
                                        "(IDMailbag=@IDMailbag) AND (Name=@Name);";
                                    command.Parameters.Add(new SQLiteParameter("@Value", setting.Value));
                                    command.Parameters.Add(new SQLiteParameter("@IDMailbag", mMailbag.IDMailbag));
                                    command.Parameters.Add(new SQLiteParameter("@Name", setting.Key));
                                }
                                else
                                {
                                    TraceLogger.WriteLine(3,
                                        "Insert Mailbag Settings {0}: {1} for Mailbag: {2} ", setting.Key, 
                                        setting.Value, mMailbag.MailbagName);
                                    command.CommandText = "INSERT INTO tblMailbagSettings " +
                                        "(IDMailbag, Name, Value) " +
                                        "VALUES (@IDMailbag, @Name, @Value);";
                                    command.Parameters.Add(new SQLiteParameter("@IDMailbag", mMailbag.IDMailbag));
                                    command.Parameters.Add(new SQLiteParameter("@Name", setting.Key));
                                    command.Parameters.Add(new SQLiteParameter("@Value", setting.Value));
                                };

                                command.CommandType = CommandType.Text;
                                command.Prepare();
                                command.ExecuteNonQuery();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        TraceLogger.WriteException("MailbagStorageDAO::SaveMailbagSettings", e);
                        throw e;
                    };
                }
            }
        }
        /// <summary>
        /// Builds a fresh collection for one mailbag from every tblMailbagSettings row with that
        /// IDMailbag. If there are no rows, it returns an empty collection rather than null.
        /// </summary>
        private SettingsCollection GetMailbagSettings(int iIDMailbag)
        {
            SettingsCollection settingCollection = new SettingsCollection();

            try
            {
                lock (mSynchObj)
                {
                    // The connection is never opened here; SQLiteDataAdapter.Fill opens a closed
                    // connection itself and closes it again afterwards.
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.CommandText = "SELECT * FROM tblMailbagSettings WHERE (IDMailbag=@IDMailbag)";
                            command.Parameters.Add(new SQLiteParameter("@IDMailbag", iIDMailbag));

                            DataTable dt = new DataTable();
                            using (SQLiteDataAdapter dbAdapter = new SQLiteDataAdapter(command))
                            {
                                dbAdapter.Fill(dt);
                            }
                            foreach (DataRow r in dt.Rows)
                            {
                                // Convert.ToString turns a DBNull column into an empty string.
                                // Both columns are NOT NULL in the schema, though.
                                string strName = Convert.ToString(r["Name"]);
                                string strValue = Convert.ToString(r["Value"]);
                                settingCollection[strName] = strValue;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("MailbagStorageDAO::GetMailbagSettings", e);
                throw e;
            }
            return settingCollection;
        }
        #region FireMailbagEvent
        /// <summary>
        /// Delegates to the MailbagDAO singleton so that its subscribers hear about storage
        /// changes. If GetInstance returns null, the event is skipped silently.
        /// </summary>
        private void FireOnMailbag(EventTypeEnum eventType, Mailbag mMailbag)
        {
            MailbagDAO mailbagDAO = MailbagDAO.GetInstance();
            if (mailbagDAO != null)
            {
                mailbagDAO.FireOnMailbag(eventType, mMailbag);
            }
        }
        #endregion
        #endregion
        /// <summary>
        /// Removes the mailbag row and all of its settings in one transaction, then raises a Delete
        /// event after commit. The Mailbag object itself keeps its ID and values.
        /// </summary>
        public void DeleteMailbagOnly(Mailbag mMailbag)
        {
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
                                using (var command = conn.CreateCommand())
                                {
                                    // Deleting an ID that does not exist affects no rows, raises
                                    // no error, and the Delete event is still fired.
                                    command.CommandText = "DELETE FROM tblMailbag WHERE IDMailbag=@IDMailbag;";
                                    command.Parameters.Add(new SQLiteParameter("@IDMailbag", mMailbag.IDMailbag));
                                    command.CommandType = CommandType.Text;
                                    command.Prepare();
                                    command.ExecuteNonQuery();
                                }
                                // Runs on the same connection, so the settings removal commits or
                                // rolls back together with the row delete.
                                DeleteMailbagSettings(conn, mMailbag.IDMailbag);
                                trans.Commit();
                                FireOnMailbag(EventTypeEnum.Delete, mMailbag);
                            }
                            catch (Exception eTrans)
                            {
                                trans.Rollback();
                                TraceLogger.WriteException("MailbagStorageDAO::DeleteMailbag1", eTrans);
                                throw eTrans;
                            }
                        };
                        conn.Close();
                    }
                };
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("MailbagStorageDAO::DeleteMailbag2", e);
                throw e;
            }
        }
        /// <summary>
        /// Expects an open connection that is inside the caller's transaction. Its lock is
        /// re-entered on the thread that already holds it in DeleteMailbagOnly.
        /// </summary>
        private void DeleteMailbagSettings(SQLiteConnection conn, int iIDMailbag)
        {
            try
            {
                lock (mSynchObj)
                {
                    using (var command = conn.CreateCommand())
                    {
                        command.CommandText = "DELETE FROM tblMailbagSettings WHERE (IDMailbag=@IDMailbag)";
                        command.Parameters.Add(new SQLiteParameter("@IDMailbag", iIDMailbag));
                        command.Prepare();
                        command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("MailbagStorageDAO::DeleteMailbagSettings", e);
                throw e;
            }
        }
        /// <summary>
        /// Looks up a mailbag by its Guid alone and returns null when no row matches. Because
        /// UniqueID is UNIQUE, at most one row can come back.
        /// </summary>
        public Mailbag GetMailbagByUniqueID(int iIDMailbox, Guid gUniqueID)
        {
            Mailbag mailbag = null;
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.CommandText = "SELECT * FROM tblMailbag WHERE UniqueID=@UniqueID;";
                            command.Parameters.Add(new SQLiteParameter("@UniqueID", gUniqueID.ToString()));

                            DataTable dt = new DataTable();
                            using (SQLiteDataAdapter dbAdapter = new SQLiteDataAdapter(command))
                            {
                                dbAdapter.Fill(dt);
                            }
                            foreach (DataRow r in dt.Rows)
                            {
                                mailbag = new Mailbag(r);
                                // Each loaded mailbag gets its settings from GetMailbagSettings,
                                // which opens its own connection while this one is still in use.
                                mailbag.MailbagSettings = new SettingsStore(GetMailbagSettings(mailbag.IDMailbag));
                            }
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception e)
            {
                // The log tag here reads GetMailbagList although this is the by-UniqueID lookup;
                // search logs for that tag when tracing it.
                TraceLogger.WriteException("MailbagStorageDAO::GetMailbagList", e);
                throw e;
            }

            return mailbag;
        }
        /// <summary>
        /// Returns every stored mailbag, each with its settings attached, so a list of n mailbags
        /// costs 1 + n queries. An empty table gives an empty list, never null.
        /// </summary>
        public MailbagList GetMailbagList(int iIDMailbox)
        {
            MailbagList mailbagList = new MailbagList();
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection conn = GetSQLiteConnection())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            // The query has no WHERE clause, so rows are returned whatever their
                            // IDMailbox.
                            command.CommandText = "SELECT * FROM tblMailbag;";

                            DataTable dt = new DataTable();
                            using (SQLiteDataAdapter dbAdapter = new SQLiteDataAdapter(command))
                            {
                                dbAdapter.Fill(dt);
                            }
                            foreach (DataRow r in dt.Rows)
                            {
                                Mailbag mailbag = new Mailbag(r);
                                mailbag.MailbagSettings = new SettingsStore(GetMailbagSettings(mailbag.IDMailbag));
                                mailbagList.Add(mailbag);
                            }
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("MailbagStorageDAO::GetMailbagList", e);
                throw e;
            }

            return mailbagList;
        }
        /// <summary>
        /// Loads the whole list on each call and lets MailbagList.MatchMailbags filter it against
        /// the message parameters. Nothing is cached between calls.
        /// </summary>
        public MailbagList MatchMailbags(int iIDMailbox, MessageParameters mpMessage)
        {
            return GetMailbagList(iIDMailbox).MatchMailbags(mpMessage);
        }
        #endregion
    }
}
