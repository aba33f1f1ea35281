/*
 * Keeps a single integer version in a one-column SQLite table whose name the derived class
 * supplies. During table creation, the version row is inserted with 1 if none can be read. After
 * that, IncrementDbVersion bumps and stores it and notifies OnSettingsUpdated listeners
 * asynchronously. Callers can suppress bumps during a batch and re-enable them to get one bump at
 * the end. Each database access here holds the base class's mSynchObj lock and opens its own
 * connection, while the change summary comes from the derived class.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EncoreClientLibrary.Types;
using EncoreClientLibrary.Interfaces;
using EncoreUtils;

namespace EncoreClientLibrary.DAO
{
    public abstract class DataSyncBaseDAO : BaseDataDAO, IDataSync
    {
        /// <summary>
        /// While true, IncrementDbVersion does nothing, and the skipped changes are not counted.
        /// </summary>
        bool mSuppressDBVersionChange;
        /// <summary>
        /// Cached copy of the version, set when GetDbVersion reads the row and before each store;
        /// GetVersion reads the table itself instead.
        /// </summary>
        public int DbVersion { get; private set; }

        /// <summary>
        /// The table name is joined directly into SQL text, since a table name cannot be passed as
        /// a query parameter.
        /// </summary>
        private string VersionDataTableName { get; set; }

        public event EventHandler OnSettingsUpdated;

        //Constructor(s)
        public DataSyncBaseDAO(string versionDataTableName, string baseDir)
            : base(baseDir)
        {
            this.VersionDataTableName = versionDataTableName;
            mSuppressDBVersionChange = false;
        }

        /// <summary>
        /// Only collects statements, but GetDbVersion runs now, before the CREATE TABLE in the list
        /// has executed. On a new database it hits the missing table and returns false, so the
        /// INSERT of version 1 is added. On an existing database with a row, DbVersion takes the
        /// stored value and no row is added. The derived class's statements follow.
        /// </summary>
        protected override List<string> CreateSQL()
        {
            List<string> SQLCommands = new List<string>();

                SQLCommands.Add("CREATE TABLE IF NOT EXISTS " + VersionDataTableName + "(Version INTEGER NOT NULL);");

                if (!GetDbVersion())
                {
                    DbVersion = 1;
                    SQLCommands.Add("INSERT INTO " + VersionDataTableName + "(Version) Values(" + this.DbVersion.ToString() + ");");
                }

                SQLCommands.AddRange(GetCreateSQL());

            return SQLCommands;

        }

        /// <summary>
        /// Reads the first row of the version table into DbVersion and reports whether a row was
        /// there; an empty table also gives false.
        /// </summary>
        private bool GetDbVersion()
        {
            bool recordFound = false;

            try
            {
                lock (mSynchObj)
                {
                    using (System.Data.SQLite.SQLiteConnection conn = GetSQLiteConnection())
                    {
                        conn.Open();

                        using (System.Data.SQLite.SQLiteCommand cmd = conn.CreateCommand())
                        {
                            cmd.CommandText = "SELECT * FROM " + VersionDataTableName;

                            DataTable dataTable = new DataTable();
                            using (System.Data.SQLite.SQLiteDataAdapter sda = new System.Data.SQLite.SQLiteDataAdapter(cmd))
                            {
                                sda.Fill(dataTable);
                            }
                            if (dataTable.Rows.Count > 0)
                            {
                                DataRow dr = dataTable.Rows[0];
                                this.DbVersion = Convert.ToInt32(dr["Version"]);
                                recordFound = true;
                            }
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Only a missing table is reported as a missing table and yields false; any other
                // failure is rethrown.
                if (!(ex is System.Data.SQLite.SQLiteException) || ex.Message.IndexOf("no such table", StringComparison.OrdinalIgnoreCase) < 0)
                {
                    TraceLogger.WriteException("DataSyncBaseDAO::GetDbVersion", ex);
                    throw;
                }
                TraceLogger.WriteLine(4, "{0} does not exist. Please create it.", VersionDataTableName);
            }

            return recordFound;
        }

        /// <summary>
        /// Writes DbVersion inside a transaction that is rolled back on error. The UPDATE has no
        /// WHERE clause, so it expects the table to hold its one row; with no row nothing is
        /// written. Errors are logged and rethrown to the caller.
        /// </summary>
        private bool StoreDbVersion()
        {
            bool success = true;
            try
            {
                lock (mSynchObj)
                {
                    using (System.Data.SQLite.SQLiteConnection conn = GetSQLiteConnection())
                    {
                        conn.Open();

                        using (System.Data.SQLite.SQLiteTransaction transaction = conn.BeginTransaction())
                        {
                            try
                            {
                                using (System.Data.SQLite.SQLiteCommand cmd = conn.CreateCommand())
                                {
                                    cmd.CommandText = "UPDATE " + VersionDataTableName + " SET Version=@Version;";
                                    cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Version", this.DbVersion));
                                    cmd.CommandType = CommandType.Text;
                                    cmd.Prepare();
                                    cmd.ExecuteNonQuery();
                                }
                                transaction.Commit();
                            }
                            catch (Exception innerEx)
                            {
                                transaction.Rollback();
                                TraceLogger.WriteException("DataSyncBaseDAO::StoreDbVersion1", innerEx);
                                throw innerEx;
                            }
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                success = false;
                TraceLogger.WriteException("DataSyncBaseDAO::StoreDbVersion2", ex);
                throw ex;
            }

            return success;
        }

        /// <summary>
        /// Sets and stores the version without the suppression check and without raising
        /// OnSettingsUpdated.
        /// </summary>
        protected void SetDbVersion(int version)
        {
            DbVersion = version;
            StoreDbVersion();
        }

        /// <summary>
        /// The new value is stored before listeners are started, so a listener that reads
        /// GetVersion sees it. Example: at version 7, one call stores 8 and starts each listener
        /// once on its own asynchronous call.
        /// </summary>
        protected void IncrementDbVersion()
        {
            using (var trace = TraceLogger.LogEntryExit(5, "DataSyncBaseDAO::IncrementDbVersion()"))
            {
                if (!mSuppressDBVersionChange)
                {
                    DbVersion++;
                    StoreDbVersion();

                    if (OnSettingsUpdated != null)
                    {
                        foreach (EventHandler e in OnSettingsUpdated.GetInvocationList())
                        {
                            TraceLogger.WriteLine(4, "DataSyncBaseDAO::IncrementDbVersion(): Invoke");

                            // Fire on another Thread
                            e.BeginInvoke(this,
                                            EventArgs.Empty,
                                            null, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribing is a service matter: the WCF wrapper keeps the subscribers.
        /// </summary>
        public bool Subscribe()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Unsupported here, like Subscribe.
        /// </summary>
        public bool Unsubscribe()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reads the stored version rather than DbVersion. Returns 0 and logs when the table has no
        /// row; any database error is logged and rethrown.
        /// </summary>
        public int GetVersion()
        {
            int iVersion = 0;
            lock (mSynchObj)
            {
                try
                {
                    using (System.Data.SQLite.SQLiteConnection conn = GetSQLiteConnection())
                    {
                        conn.Open();

                        using (System.Data.SQLite.SQLiteCommand cmd = conn.CreateCommand())
                        {
                            cmd.CommandText = "SELECT Version FROM " + VersionDataTableName + ";";
                            cmd.CommandType = CommandType.Text;

                            DataTable dt = new DataTable();

                            using (System.Data.SQLite.SQLiteDataAdapter sda = new System.Data.SQLite.SQLiteDataAdapter(cmd))
                            {
                                sda.Fill(dt);
                            }
                            if (dt.Rows.Count > 0)
                            {
                                iVersion = Convert.ToInt32(dt.Rows[0]["Version"]);
                            }
                            else
                            {
                                TraceLogger.WriteLine(3, VersionDataTableName + " contains no version information.");
                            }
                        }
                        conn.Close();
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("DataSyncBaseDAO::GetVersion", ex);
                    throw ex;
                }
            }
            return iVersion;
        }

        /// <summary>
        /// Stops version bumps until EnableDBVersionChange is called. Calls do not nest, so one
        /// Enable ends any number of Suppress calls.
        /// </summary>
        public void SuppressDBVersionChange()
        {
            this.mSuppressDBVersionChange = true;
        }

        /// <summary>
        /// Clears the flag and then bumps once, so a batch of changes made while suppressed ends in
        /// one stored increment and one OnSettingsUpdated notification. Example: version 7 with
        /// five suppressed changes becomes 8.
        /// </summary>
        public void EnableDBVersionChange()
        {
            this.mSuppressDBVersionChange = false;
            this.IncrementDbVersion();
        }

        /// <summary>
        /// Passes both versions unchanged to the derived class's GetDataUpdateSummaryFromDAO.
        /// </summary>
        public void GetDataUpdateSummary(int slaveVersion, int masterVersion, out List<DataSynchSummary> dataUpdateSummaryList)
        {
            GetDataUpdateSummaryFromDAO(slaveVersion, masterVersion, out dataUpdateSummaryList);
        }

        protected abstract void GetDataUpdateSummaryFromDAO(int slaveVersion, int masterVersion, out List<DataSynchSummary> dataUpdateSummaryList);
    }
}
