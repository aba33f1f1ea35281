/*
 * Stores backup records and one backup schedule in two SQLite tables reached through a shared
 * SQLDatabaseBase, and tells listeners about changes. A single instance is kept in a static field.
 * GetInstance(sqlDatabase) must run first, because its constructor creates the tables and adds any
 * columns the stored schema lacks; the parameterless GetInstance only returns that instance.
 * SaveBackupInfo inserts or updates a row and then raises OnBackupInfoEvent on background threads,
 * and FireOnBackupStatusStateEvent raises the status event and then saves through that same path.
 * DeleteBackups trims completed backups down to a limit, removing both the database rows and the
 * files on disk for the excess.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreUtils;
using Ixmeren.TraceLib;

namespace EncoreClientLibrary.DAO
{
    /// <summary>
    /// The constructor is private, so callers get the one instance that serves both interfaces only
    /// through GetInstance.
    /// </summary>
    public class BackupInfoDAO : IBackupInfoDAO, IBackupInfoOperations
    {
        /// <summary>
        /// Shared database wrapper; every query and command in this class goes through it.
        /// </summary>
        private SQLDatabaseBase mSqlDatabase;
        /// <summary>
        /// Schema for a new database. It lacks BackupStatus and the notification columns, which
        /// CreateSQLTables adds straight after creation, so a fresh table and an upgraded one end
        /// up with the same columns.
        /// </summary>
        private const string cCreateBackupInfoTableString =
            "CREATE TABLE IF NOT EXISTS tblBackupInfo(IDBackupInfo INTEGER PRIMARY KEY, Pending INTEGER NOT NULL, Created TEXT NOT NULL, Completed TEXT NOT NULL, Path TEXT NOT NULL, Scheduled INTEGER NOT NULL, Remote INTEGER NOT NULL, UseNetwork INTEGER DEFAULT 0 NOT NULL, BackupDescription TEXT, BackupSizeBytes NUMERIC DEFAULT 0, BackupProgress NUMERIC DEFAULT 0);";
        /// <summary>
        /// Columns beyond these, including Path and the notification settings, are added by
        /// CreateSQLTables.
        /// </summary>
        private const string cCreateBackupScheduleTableString =
            "CREATE TABLE IF NOT EXISTS tblBackupSchedule(IDBackupSchedule INTEGER PRIMARY KEY, Enabled INTEGER NOT NULL, Days INTEGER NOT NULL, LastBackup TEXT NOT NULL, Remote INTEGER NOT NULL, UseNetwork INTEGER DEFAULT 0 NOT NULL);";
        /// <summary>
        /// Process-wide instance; null until the first GetInstance(sqlDatabase) call and again
        /// after ClearInstance.
        /// </summary>
        private static IBackupInfoDAO cBackupInfoDAO;

        /// <summary>
        /// Creates the instance only on the first call; later calls return it and ignore the
        /// database passed in. If construction throws, for example because table creation fails,
        /// the error is logged and rethrown and the field stays null, so a later call tries again.
        /// </summary>
        public static IBackupInfoDAO GetInstance(SQLDatabaseBase sqlDatabase)
        {
            try
            {
                if (cBackupInfoDAO == null)
                {
                    cBackupInfoDAO = new BackupInfoDAO(sqlDatabase);
                }
            }
            catch (Exception e)
            {
                Logger.LogException("BackupInfoDAO::GetInstance", e);
                throw e;
            }
            return cBackupInfoDAO;
        }

        /// <summary>
        /// Throws until the other overload has created the instance; it never creates one itself.
        /// </summary>
        public static IBackupInfoDAO GetInstance()
        {
            if (cBackupInfoDAO == null)
            {
                throw new Exception("BackupInfoDAO::GetInstance() cGpsDataDAO not initialised");
            }
            return cBackupInfoDAO;
        }

        /// <summary>
        /// Drops the cached instance so the next GetInstance(sqlDatabase) builds a new one, running
        /// table creation against whatever database it is given.
        /// </summary>
        internal static void ClearInstance()
        {
            cBackupInfoDAO = null;
        }

        /// <summary>
        /// Table creation runs here, so the schema is in place before any caller can use the
        /// instance.
        /// </summary>
        private BackupInfoDAO(SQLDatabaseBase sqlDatabase)
        {
            mSqlDatabase = sqlDatabase;
            CreateSQLTables();
        }

        /// <summary>
        /// Reads the CREATE statement SQLite keeps in sqlite_master for the table. If the table
        /// does not exist, Rows[0] throws; that is logged and an empty string is returned.
        /// </summary>
        private string GetTableCreateSQL(string strTable)
        {
            string strCreateSQL = string.Empty;
            try
            {
                string strGetSQLString = "SELECT sql FROM sqlite_master WHERE tbl_name=@tbl_name;";
                SqlParameterList plistArgs = new SqlParameterList();
                plistArgs.Add("@tbl_name", strTable);
                strCreateSQL = mSqlDatabase.ExecuteQuery(strGetSQLString, plistArgs).Rows[0][0].ToString();
            }
            catch (Exception e)
            {
                Logger.LogException("BaseDataDAO::GetTableCreateSQL", e);
            }
            return strCreateSQL;
        }

        /// <summary>
        /// Creates both tables, then upgrades older databases. For each column it looks for the
        /// column's "Name TYPE" text, ignoring case, in the stored CREATE statement, and issues
        /// ALTER TABLE ADD COLUMN when that text is absent. SQLite appends added columns to the
        /// stored statement, so later runs find them and each column is added once.
        /// </summary>
        private void CreateSQLTables()
        {
            List<string> lstrCommands = new List<string>();
            lstrCommands.Add(cCreateBackupInfoTableString);
            lstrCommands.Add(cCreateBackupScheduleTableString);
            mSqlDatabase.ExecuteCommands(lstrCommands);
            // Read once per table, and every check below searches this text. If the lookup failed
            // and returned an empty string, every check misses and every ALTER is issued.
            string strTableSQL = GetTableCreateSQL("tblBackupInfo");
            if (strTableSQL.IndexOf("UseNetwork INTEGER", StringComparison.OrdinalIgnoreCase) == -1)
            {
                List<string> lstrCreateS = new List<string>();
                lstrCreateS.Add("ALTER TABLE tblBackupInfo ADD COLUMN UseNetwork INTEGER DEFAULT 0 NOT NULL;");
                mSqlDatabase.ExecuteCommands(lstrCreateS);
            }
            // Existing rows take the column default when it is added: 3 in this table, 0 in
            // tblBackupSchedule.
            if (strTableSQL.IndexOf("BackupStatus INTEGER", StringComparison.OrdinalIgnoreCase) == -1)
            {
                List<string> lstrCreateS = new List<string>();
                lstrCreateS.Add("ALTER TABLE tblBackupInfo ADD COLUMN BackupStatus INTEGER DEFAULT 3 NOT NULL;");
                mSqlDatabase.ExecuteCommands(lstrCreateS);
            }
            if (strTableSQL.IndexOf("BackupDescription TEXT", StringComparison.OrdinalIgnoreCase) == -1)
            {
                List<string> lstrCreateS = new List<string>();
                lstrCreateS.Add("ALTER TABLE tblBackupInfo ADD COLUMN BackupDescription TEXT DEFAULT NULL;");
                mSqlDatabase.ExecuteCommands(lstrCreateS);
            }
            if (strTableSQL.IndexOf("BackupSizeBytes NUMERIC", StringComparison.OrdinalIgnoreCase) == -1)
            {
                List<string> lstrCreateS = new List<string>();
                lstrCreateS.Add("ALTER TABLE tblBackupInfo ADD COLUMN BackupSizeBytes NUMERIC DEFAULT 0;");
                mSqlDatabase.ExecuteCommands(lstrCreateS);
            }
            if (strTableSQL.IndexOf("BackupProgress NUMERIC", StringComparison.OrdinalIgnoreCase) == -1)
            {
                List<string> lstrCreateS = new List<string>();
                lstrCreateS.Add("ALTER TABLE tblBackupInfo ADD COLUMN BackupProgress NUMERIC DEFAULT 0;");
                mSqlDatabase.ExecuteCommands(lstrCreateS);
            }
            // The search text must name the same type used in the ALTER below (NUMERIC here), or
            // the column would not be recognised on the next run.
            if (strTableSQL.IndexOf("BackupNotificationEnabled NUMERIC", StringComparison.OrdinalIgnoreCase) == -1)
            {
                List<string> lstrCreateS = new List<string>();
                lstrCreateS.Add("ALTER TABLE tblBackupInfo ADD COLUMN BackupNotificationEnabled NUMERIC DEFAULT 0;");
                mSqlDatabase.ExecuteCommands(lstrCreateS);
            }
            if (strTableSQL.IndexOf("BackupNotificationErrors NUMERIC", StringComparison.OrdinalIgnoreCase) == -1)
            {
                List<string> lstrCreateS = new List<string>();
                lstrCreateS.Add("ALTER TABLE tblBackupInfo ADD COLUMN BackupNotificationErrors NUMERIC DEFAULT 0;");
                mSqlDatabase.ExecuteCommands(lstrCreateS);
            }
            if (strTableSQL.IndexOf("BackupNotificationCompletion NUMERIC", StringComparison.OrdinalIgnoreCase) == -1)
            {
                List<string> lstrCreateS = new List<string>();
                lstrCreateS.Add("ALTER TABLE tblBackupInfo ADD COLUMN BackupNotificationCompletion NUMERIC DEFAULT 0;");
                mSqlDatabase.ExecuteCommands(lstrCreateS);
            }
            if (strTableSQL.IndexOf("BackupNotificationRecipients TEXT", StringComparison.OrdinalIgnoreCase) == -1)
            {
                List<string> lstrCreateS = new List<string>();
                lstrCreateS.Add("ALTER TABLE tblBackupInfo ADD COLUMN BackupNotificationRecipients TEXT DEFAULT NULL;");
                mSqlDatabase.ExecuteCommands(lstrCreateS);
            }
            // Same check for the schedule table against its own stored statement; this table gets
            // no size or progress columns.
            strTableSQL = GetTableCreateSQL("tblBackupSchedule");
            if (strTableSQL.IndexOf("UseNetwork INTEGER", StringComparison.OrdinalIgnoreCase) == -1)
            {
                List<string> lstrCreateS = new List<string>();
                lstrCreateS.Add("ALTER TABLE tblBackupSchedule ADD COLUMN UseNetwork INTEGER DEFAULT 0 NOT NULL;");
                mSqlDatabase.ExecuteCommands(lstrCreateS);
            }
            if (strTableSQL.IndexOf("BackupStatus INTEGER", StringComparison.OrdinalIgnoreCase) == -1)
            {
                List<string> lstrCreateS = new List<string>();
                lstrCreateS.Add("ALTER TABLE tblBackupSchedule ADD COLUMN BackupStatus INTEGER DEFAULT 0 NOT NULL;");
                mSqlDatabase.ExecuteCommands(lstrCreateS);
            }
            if (strTableSQL.IndexOf("BackupDescription TEXT", StringComparison.OrdinalIgnoreCase) == -1)
            {
                List<string> lstrCreateS = new List<string>();
                lstrCreateS.Add("ALTER TABLE tblBackupSchedule ADD COLUMN BackupDescription TEXT DEFAULT NULL;");
                mSqlDatabase.ExecuteCommands(lstrCreateS);
            }
            if (strTableSQL.IndexOf("BackupNotificationEnabled NUMERIC", StringComparison.OrdinalIgnoreCase) == -1)
            {
                List<string> lstrCreateS = new List<string>();
                lstrCreateS.Add("ALTER TABLE tblBackupSchedule ADD COLUMN BackupNotificationEnabled NUMERIC DEFAULT 0;");
                mSqlDatabase.ExecuteCommands(lstrCreateS);
            }
            if (strTableSQL.IndexOf("BackupNotificationErrors NUMERIC", StringComparison.OrdinalIgnoreCase) == -1)
            {
                List<string> lstrCreateS = new List<string>();
                lstrCreateS.Add("ALTER TABLE tblBackupSchedule ADD COLUMN BackupNotificationErrors NUMERIC DEFAULT 0;");
                mSqlDatabase.ExecuteCommands(lstrCreateS);
            }
            if (strTableSQL.IndexOf("BackupNotificationCompletion NUMERIC", StringComparison.OrdinalIgnoreCase) == -1)
            {
                List<string> lstrCreateS = new List<string>();
                lstrCreateS.Add("ALTER TABLE tblBackupSchedule ADD COLUMN BackupNotificationCompletion NUMERIC DEFAULT 0;");
                mSqlDatabase.ExecuteCommands(lstrCreateS);
            }
            if (strTableSQL.IndexOf("BackupNotificationRecipients TEXT", StringComparison.OrdinalIgnoreCase) == -1)
            {
                List<string> lstrCreateS = new List<string>();
                lstrCreateS.Add("ALTER TABLE tblBackupSchedule ADD COLUMN BackupNotificationRecipients TEXT DEFAULT NULL;");
                mSqlDatabase.ExecuteCommands(lstrCreateS);
            }
            // Path is added with no default, so schedule rows that already exist get NULL.
            if (strTableSQL.IndexOf("Path TEXT", StringComparison.OrdinalIgnoreCase) == -1)
            {
                List<string> lstrCreateS = new List<string>();
                lstrCreateS.Add("ALTER TABLE tblBackupSchedule ADD COLUMN Path TEXT;");
                mSqlDatabase.ExecuteCommands(lstrCreateS);
            }

        }

        /// <summary>
        /// Removes "IF NOT EXISTS " and one trailing semicolon from the intended statement, then
        /// compares it exactly with the stored text; any other difference counts as needing an
        /// update.
        /// </summary>
        private bool TableSchemaUpdate(string strCurrent, string strUpdate)
        {
            bool bNeedsUpdate = false;
            string strCompareCreate = strUpdate.Replace("IF NOT EXISTS ", string.Empty);
            if (strCompareCreate.EndsWith(";"))
            {
                strCompareCreate = strCompareCreate.Remove(strCompareCreate.Length - 1);
            }
            if (strCompareCreate != strCurrent)
            {
                bNeedsUpdate = true;
            }
            return bNeedsUpdate;
        }

        /// <summary>
        /// Raised after each successful save and once per DeleteBackups call that reaches its
        /// limit; handlers run on thread-pool threads, not on the caller's thread.
        /// </summary>
        public event BackupInfoEventHandler OnBackupInfoEvent;
        /// <summary>
        /// Raised by FireOnBackupStatusStateEvent with the helper passed to it.
        /// </summary>
        public event BackupStatusEventHandler OnBackupStatusStateEvent;

        /// <summary>
        /// Handlers run asynchronously through BeginInvoke and the call returns at once.
        /// Each subscriber is invoked separately, because BeginInvoke requires a single-target
        /// delegate.
        /// </summary>
        public void FireOnBackupInfoEvent(EventTypeEnum eEventType, BackupInfo backupInfo)
        {
            using (TraceLogger.LogEntryExit(5, "BackupInfoDAO::FireOnBackupInfoEvent"))
            {
                if (OnBackupInfoEvent != null)
                {
                    foreach (Delegate d in OnBackupInfoEvent.GetInvocationList())
                    {
                        BackupInfoEventHandler handler = (BackupInfoEventHandler)d;
                        // A new args object is built for each subscriber, but every handler
                        // receives the same BackupInfo object.
                        handler.BeginInvoke(this, new BackupInfoEventArgs( eEventType, backupInfo), null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Each subscriber is invoked separately, because BeginInvoke requires a single-target
        /// delegate. The backup row is saved whether or not any handler is subscribed.
        /// </summary>
        public void FireOnBackupStatusStateEvent(BackupStatusHelper backupHelper)
        {
            // Handlers are queued before the save below, so they may run before, during or after
            // it.
            if (OnBackupStatusStateEvent != null)
            {
                foreach (Delegate d in OnBackupStatusStateEvent.GetInvocationList())
                {
                    BackupStatusEventHandler handler = (BackupStatusEventHandler)d;
                    handler.BeginInvoke(this, new BackupStatusStateEventArgs(backupHelper), null, null);
                }
            }
            // This save also raises OnBackupInfoEvent: as an Update, or as an Insert when the
            // record has ID 0.
            SaveBackupInfo(backupHelper.backupInfo);
        }

        /// <summary>
        /// Returns every row in the order the database yields them, since the query has no ORDER
        /// BY; returns an empty list when the table is empty.
        /// </summary>
        public BackupInfoList GetBackupInfoList()
        {
            using (TraceLogger.LogEntryExit(4, "BackupInfoDAO::GetBackupInfoList"))
            {
                BackupInfoList backupInfoList = new BackupInfoList();
                SqlParameterList plistArgs = new SqlParameterList();
                string strQuerySql = "SELECT * FROM tblBackupInfo;";
                DataTable dtResult = mSqlDatabase.ExecuteQuery(strQuerySql, plistArgs);
                foreach (DataRow dr in dtResult.Rows)
                {
                    backupInfoList.Add(new BackupInfo(dr));
                }
                return backupInfoList;
            }
        }

        /// <summary>
        /// Only rows with Pending=1; returns an empty list, not null, when none match.
        /// </summary>
        public BackupInfoList GetPendingBackupInfoList()
        {
            using (TraceLogger.LogEntryExit(4, "BackupInfoDAO::GetPendingBackupInfoList"))
            {
                BackupInfoList backupInfoList = new BackupInfoList();
                SqlParameterList plistArgs = new SqlParameterList();
                string strQuerySql = "SELECT * FROM tblBackupInfo WHERE Pending=1;";
                DataTable dtResult = mSqlDatabase.ExecuteQuery(strQuerySql, plistArgs);
                foreach (DataRow dr in dtResult.Rows)
                {
                    backupInfoList.Add(new BackupInfo(dr));
                }
                return backupInfoList;
            }
        }

        /// <summary>
        /// An ID of 0 marks a record that was never saved. It is inserted and given the new row ID,
        /// so saving the same object again updates that row. Database errors are logged and
        /// swallowed, and listeners are notified only on success; errors while building the
        /// parameters are not caught.
        /// </summary>
        public void SaveBackupInfo(BackupInfo biBackup)
        {
            string strSql = string.Empty;
            SqlParameterList plistArgs = new SqlParameterList();
            EventTypeEnum eventType = EventTypeEnum.NotSet;
            if (biBackup.IDBackupInfo == 0)
            {
                strSql = "INSERT INTO tblBackupInfo(Pending, Created, Completed, Path, Scheduled, Remote, UseNetwork, BackupStatus, BackupDescription, BackupSizeBytes, BackupProgress, BackupNotificationEnabled, BackupNotificationErrors, BackupNotificationCompletion, BackupNotificationRecipients) VALUES(@Pending, @Created, @Completed, @Path, @Scheduled, @Remote, @UseNetwork, @BackupStatus, @BackupDescription, @BackupSizeBytes, @BackupProgress, @BackupNotificationEnabled, @BackupNotificationErrors, @BackupNotificationCompletion, @BackupNotificationRecipients);";
                eventType = EventTypeEnum.Insert;
            }
            else
            {
                strSql = "UPDATE tblBackupInfo SET Pending=@Pending, Created=@Created, Completed=@Completed, Path=@Path, Scheduled=@Scheduled, Remote=@Remote, UseNetwork=@UseNetwork, BackupStatus=@BackupStatus, BackupDescription=@BackupDescription, BackupSizeBytes=@BackupSizeBytes, BackupProgress=@BackupProgress, BackupNotificationEnabled=@BackupNotificationEnabled, BackupNotificationErrors=@BackupNotificationErrors, BackupNotificationCompletion=@BackupNotificationCompletion, BackupNotificationRecipients=@BackupNotificationRecipients WHERE IDBackupInfo=@IDBackupInfo;";
                plistArgs.Add("@IDBackupInfo", biBackup.IDBackupInfo);
                eventType = EventTypeEnum.Update;
            }
            plistArgs.Add("@Pending", biBackup.Pending);
            plistArgs.Add("@Created", biBackup.Created);
            plistArgs.Add("@Completed", biBackup.Completed);
            plistArgs.Add("@Path", biBackup.Path);
            plistArgs.Add("@Scheduled", biBackup.Scheduled);
            plistArgs.Add("@Remote", biBackup.Remote);
            plistArgs.Add("@UseNetwork", biBackup.UseNetwork);
            // Stored as the enum's integer value.
            plistArgs.Add("@BackupStatus", Convert.ToInt32(biBackup.BackupStatus));
            plistArgs.Add("@BackupDescription", biBackup.BackupDescription);
            plistArgs.Add("@BackupSizeBytes", biBackup.BackupSizeBytes);
            plistArgs.Add("@BackupProgress", biBackup.BackupProgress);
            plistArgs.Add("@BackupNotificationEnabled", biBackup.BackupNotificationEnabled);
            plistArgs.Add("@BackupNotificationErrors", biBackup.BackupNotificationErrors);
            plistArgs.Add("@BackupNotificationCompletion", biBackup.BackupNotificationCompletion);
            // Recipients are stored as one semicolon-joined string, so a list holding a and b is
            // saved as "a;b".
            plistArgs.Add("@BackupNotificationRecipients", String.Join(";", biBackup.BackupNotificationRecipients));
            try
            {
                // The returned ID is used only for inserts and is ignored on an update.
                int nRowId = (int)mSqlDatabase.ExecuteNonQueryGetLastInsertID(strSql, plistArgs);
                if (biBackup.IDBackupInfo == 0)
                {
                    biBackup.IDBackupInfo = nRowId;
                }
                FireOnBackupInfoEvent(eventType, biBackup);
            }
            catch (Exception e)
            {
                Logger.LogException("BackupInfoDAO::SaveBackupInfo", e);
            }
        }

        /// <summary>
        /// Returns null when no row has that ID.
        /// </summary>
        public BackupInfo GetBackupInfo(int iIDBackupInfo)
        {
            using (TraceLogger.LogEntryExit(4, "BackupInfoDAO::GetBackupInfo"))
            {
                BackupInfo biResult = null;
                SqlParameterList plistArgs = new SqlParameterList();
                plistArgs.Add("@IDBackupInfo", iIDBackupInfo);
                string strQuerySql = "SELECT * FROM tblBackupInfo WHERE (IDBackupInfo=@IDBackupInfo);";
                DataTable dtResult = mSqlDatabase.ExecuteQuery(strQuerySql, plistArgs);
                if (dtResult.Rows.Count > 0)
                {
                    biResult = new BackupInfo(dtResult.Rows[0]);
                }
                return biResult;
            }
        }

        /// <summary>
        /// The table is treated as holding a single row: the first row returned is the schedule,
        /// and null means none has been saved yet.
        /// </summary>
        public BackupSchedule GetBackupSchedule()
        {
            BackupSchedule backupSchedule = null;
            using (TraceLogger.LogEntryExit(4, "BackupInfoDAO::GetBackupSchedule"))
            {
                SqlParameterList plistArgs = new SqlParameterList();
                string strQuerySql = "SELECT * FROM tblBackupSchedule;";
                DataTable dtResult = mSqlDatabase.ExecuteQuery(strQuerySql, plistArgs);
                if (dtResult.Rows.Count > 0)
                {
                    backupSchedule = new BackupSchedule(dtResult.Rows[0]);
                }
            }
            return backupSchedule;
        }

        /// <summary>
        /// Updates the first existing row if there is one, otherwise inserts. The ID on bsSchedule
        /// is not used, so repeated calls keep rewriting the same row. The BackupStatus and
        /// BackupDescription columns are not written and keep their defaults or earlier values.
        /// Errors are logged and not rethrown.
        /// </summary>
        public void SetBackupSchedule(BackupSchedule bsSchedule)
        {
            using (TraceLogger.LogEntryExit(4, "BackupInfoDAO::SetBackupSchedule"))
            {
                string strSql = string.Empty;
                SqlParameterList plistArgs = new SqlParameterList();
                BackupSchedule currentSchedule = GetBackupSchedule();
                if (currentSchedule == null)
                {
                    strSql = "INSERT INTO tblBackupSchedule(Enabled, Days, LastBackup, Remote, Path, UseNetwork, BackupNotificationEnabled, BackupNotificationErrors, BackupNotificationCompletion, BackupNotificationRecipients) VALUES(@Enabled, @Days, @LastBackup, @Remote, @Path, @UseNetwork, @BackupNotificationEnabled, @BackupNotificationErrors, @BackupNotificationCompletion, @BackupNotificationRecipients);";
                }
                else
                {
                    strSql = "UPDATE tblBackupSchedule SET Enabled=@Enabled, Days=@Days, LastBackup=@LastBackup, Remote=@Remote, Path=@Path, UseNetwork=@UseNetwork, BackupNotificationEnabled=@BackupNotificationEnabled, BackupNotificationErrors=@BackupNotificationErrors, BackupNotificationCompletion=@BackupNotificationCompletion, BackupNotificationRecipients=@BackupNotificationRecipients WHERE IDBackupSchedule=@IDBackupSchedule;";
                    plistArgs.Add("@IDBackupSchedule", currentSchedule.IDBackupSchedule);
                }
                plistArgs.Add("@Enabled", bsSchedule.Enabled);
                plistArgs.Add("@Days", bsSchedule.Days);
                plistArgs.Add("@LastBackup", bsSchedule.LastBackup);
                plistArgs.Add("@Remote", bsSchedule.Remote);
                plistArgs.Add("@Path", bsSchedule.Path);
                plistArgs.Add("@UseNetwork", bsSchedule.UseNetwork);
                plistArgs.Add("@BackupNotificationEnabled", bsSchedule.BackupNotificationEnabled);
                plistArgs.Add("@BackupNotificationErrors", bsSchedule.BackupNotificationErrors);
                plistArgs.Add("@BackupNotificationCompletion", bsSchedule.BackupNotificationCompletion);
                plistArgs.Add("@BackupNotificationRecipients", String.Join(";", bsSchedule.BackupNotificationRecipients));
                try
                {
                    mSqlDatabase.ExecuteNonQueryGetLastInsertID(strSql, plistArgs);
                }
                catch (Exception e)
                {
                    TraceLogger.WriteException("BackupInfoDAO::SetBackupSchedule", e);
                }
            }
        }

        /// <summary>
        /// Rows with Pending=0 whose status is not Failed. The status filter runs in memory after
        /// each row has been turned into a BackupInfo.
        /// </summary>
        private BackupInfoList GetCompletedBackupInfoList()
        {
            using (TraceLogger.LogEntryExit(4, "BackupInfoDAO::GetCompletedBackupInfoList"))
            {
                BackupInfoList backupInfoList = new BackupInfoList();
                SqlParameterList plistArgs = new SqlParameterList();
                string strQuerySql = "SELECT * FROM tblBackupInfo WHERE Pending=0;";
                var completedList = mSqlDatabase.ExecuteQuery(strQuerySql, plistArgs).Rows.OfType<DataRow>().Select(dr => new BackupInfo(dr)).Where(t => t.BackupStatus != BackupStatus.Failed);
                backupInfoList.AddRange(completedList);                
                return backupInfoList;
            }
        }

        /// <summary>
        /// Deletes the row first, then the backup file, a .dat file with the same base name beside
        /// it, and any roundcube.db in the same folder: for dir/x.bak those are dir/x.bak,
        /// dir/x.dat and dir/roundcube.db. Missing files are skipped. Returns false if any step
        /// throws, even when the row is already gone.
        /// </summary>
        public bool DeleteBackup(BackupInfo backup)
        {
            bool bDeleted = false;
            try
            {
                using (TraceLogger.LogEntryExit(4, "BackupInfoDAO::DeleteBackup"))
                {
                    SqlParameterList plistArgs = new SqlParameterList();
                    plistArgs.Add("@IDBackupInfo", backup.IDBackupInfo);
                    string strQuerySql = "DELETE FROM tblBackupInfo WHERE (IDBackupInfo=@IDBackupInfo);";
                    mSqlDatabase.ExecuteQuery(strQuerySql, plistArgs);
                }
                // now delete the files
                string path = Path.GetDirectoryName(backup.Path);
                string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(backup.Path);
                // main backup file
                string mainBackupFile = backup.Path;
                // companion ".dat" file
                string credentialsFile = Path.Combine(path, fileNameWithoutExtension + ".dat");

                // roundcube database if present
                string roundcubeDb = Path.Combine(path, "roundcube.db");

                // Perform deletions
                if (File.Exists(mainBackupFile))
                {
                    File.Delete(mainBackupFile);
                }

                if (File.Exists(credentialsFile))
                {
                    File.Delete(credentialsFile);
                }

                // roundcube.db is named per folder rather than per backup, so deleting any backup
                // in a folder removes it for all backups there.
                if (File.Exists(roundcubeDb))
                {
                    File.Delete(roundcubeDb);
                }

                bDeleted = true;
            }
            catch (Exception e)
            {
                Logger.LogException("BackupInfoDAO::DeleteBackup()", e);
            }
            return bDeleted;
        }

        /// <summary>
        /// Keeps iLimit completed backups and deletes the rest, taken from the front of the list.
        /// With 7 completed and iLimit 5, n runs over 0 and 1, so the first two rows returned are
        /// deleted. With exactly iLimit backups nothing is deleted but the Delete event still
        /// fires; with fewer, no event fires.
        /// </summary>
        public void DeleteBackups(int iLimit, string userCredentials)
        {
            BackupInfoList backupList = GetCompletedBackupInfoList();
            if (backupList.Count >= iLimit)
            {
                for (int n = 0; n < backupList.Count - iLimit; n++)
                {
                    BackupInfo backup = backupList[n];
                    if (backup != null)
                    {
                        try
                        {
                            // An exception from one deletion is swallowed so the remaining
                            // deletions still run.
                            TraceLogger.WriteLine(1, "Deleting backup: {0}", backup.Path);
                            DeleteBackup(backup);
                        }
                        catch
                        {
                        }
                    }
                }
                // One event for the whole batch, and it carries null rather than the deleted
                // records.
                FireOnBackupInfoEvent(EventTypeEnum.Delete, null);
            }
        }
    }
}
