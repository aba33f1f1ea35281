/*
 * Base class for DAOs that own one SQLite database file under a directory. Derived classes supply
 * the file name and the CREATE statements. This class builds the file path and connection string,
 * opens connections, runs schema commands one transaction at a time and reads stored table
 * definitions. Dispose deletes the whole base directory, database file included.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using EncoreUtils;

namespace EncoreClientLibrary.DAO
{
    public abstract class BaseDataDAO : IDisposable
    {
        private string mBaseDir;
        protected object mSynchObj;

        public BaseDataDAO(string baseDir)
        {
            mBaseDir = baseDir;
            mSynchObj = new object();
        }
        protected abstract List<string> GetCreateSQL();

        /// <summary>
        /// Virtual so a subclass can add statements to the list from GetCreateSQL; CreateTables
        /// runs whatever this method returns.
        /// </summary>
        protected virtual List<string> CreateSQL()
        {
            List<string> lstrSQL = new List<string>();
            lstrSQL.AddRange(GetCreateSQL());
            return lstrSQL;
        }

        protected abstract string GetDatabaseFile();
        protected string DatabaseFile
        {
            get
            {
                return (GetDatabaseFile());
            }
        }
        /// <summary>
        /// Joins the directory and file name with a backslash. An empty base directory gives the
        /// file name alone, which resolves against the process's current directory.
        /// </summary>
        private string GetDatabaseFilePath()
        {
            string strFile = string.Empty;
            if (mBaseDir != string.Empty)
            {
                strFile = string.Format("{0}\\{1}", mBaseDir, DatabaseFile);
            }
            else
            {
                strFile = string.Format("{0}", DatabaseFile);
            }
            return strFile;
        }
        protected string DatabasePath
        {
            get
            {
                return Path.GetDirectoryName(GetDatabaseFilePath());
            }
        }
        protected bool DatabaseFileExists
        {
            get
            {
                return File.Exists(GetDatabaseFilePath());
            }
        }

        /// <summary>
        /// Built the same way as GetDatabaseFilePath, so the connection and the file checks refer
        /// to the same file.
        /// </summary>
        private string GetSqlConnectionString()
        {
            string strConnectionString = string.Empty;
            if (mBaseDir != string.Empty)
            {
                strConnectionString = "Data Source=" + mBaseDir + "\\" + DatabaseFile + ";";
            }
            else
            {
                strConnectionString = "Data Source=" + DatabaseFile + ";";
            }
            return strConnectionString;
        }

        /// <summary>
        /// Each call returns a new, unopened connection that the caller must open and dispose.
        /// </summary>
        public SQLiteConnection GetSQLiteConnection()
        {
            // Not joined to an ambient transaction (see SQLiteDatabase).
            return new SQLiteConnection(GetSqlConnectionString() + "Enlist=false;", true);
        }

        /// <summary>
        /// last_insert_rowid is tracked per connection, so this must be given the connection that
        /// did the insert. Returns 0 if no row comes back, and rethrows after logging.
        /// </summary>
        public int GetLastInsertID(SQLiteConnection sqlConnection)
        {
            int key = 0;
            try
            {
                using (SQLiteCommand sqlCommand = sqlConnection.CreateCommand())
                {
                    sqlCommand.CommandText = "SELECT last_insert_rowid();";
                    DataTable dtRetVal = new DataTable();
                    using (var adp = new SQLiteDataAdapter(sqlCommand))
                    {
                        adp.Fill(dtRetVal);
                    }
                    foreach (DataRow row in dtRetVal.Rows)
                    {
                        key = Convert.ToInt32(row.ItemArray[0]);
                    }
                }
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("BaseDataDAO::GetLastInsertID", e);
                throw e;
            }
            return key;
        }

        /// <summary>
        /// Opens its own connection and returns the stored CREATE text of the first matching
        /// sqlite_master row, or an empty string if the table does not exist. Unlike the lookup in
        /// BackupInfoDAO, errors here are rethrown.
        /// </summary>
        public string GetTableCreateSQL(string strTable)
        {
            string strCreateSQL = string.Empty;
            try
            {
                using (SQLiteConnection sqlConnection = GetSQLiteConnection())
                {
                    sqlConnection.Open();
                    using (SQLiteCommand sqlCommand = sqlConnection.CreateCommand())
                    {
                        sqlCommand.CommandText = "SELECT sql FROM sqlite_master WHERE tbl_name=@tbl_name;";
                        sqlCommand.Parameters.Add(new SQLiteParameter("@tbl_name", strTable));
                        DataTable dtRetVal = new DataTable();
                        using (var adp = new SQLiteDataAdapter(sqlCommand))
                        {
                            adp.Fill(dtRetVal);
                        }
                        foreach (DataRow row in dtRetVal.Rows)
                        {
                            strCreateSQL = row.ItemArray[0].ToString();
                            break;
                        }
                    }
                    sqlConnection.Close();
                }
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("BaseDataDAO::GetTableCreateSQL", e);
                throw e;
            }
            return strCreateSQL;
        }

        /// <summary>
        /// Example: "CREATE TABLE IF NOT EXISTS t(a);" becomes "CREATE TABLE t(a)" and matches that
        /// stored text, while any difference in spacing or case reports that an update is needed.
        /// </summary>
        public bool TableSchemaUpdate(string strCurrent, string strUpdate)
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
        /// create individual tables
        /// </summary>
        public virtual void CreateTables()
        {
            ExecuteCommands(CreateSQL());
        }

        /// <summary>
        /// Uses one connection for all commands and one transaction per command. A failing command
        /// is rolled back and logged, and the rest still run. Only failures outside a command, such
        /// as opening the connection, reach the outer catch and are rethrown.
        /// </summary>
        protected void ExecuteCommands(List<string> lstrCommands)
        {
            try
            {
                using (SQLiteConnection sqlConnection = GetSQLiteConnection())
                {
                    sqlConnection.Open();
                    foreach (string strCommand in lstrCommands)
                    {
                        using (SQLiteTransaction dbTrans = sqlConnection.BeginTransaction())
                        {
                            try
                            {
                                using (SQLiteCommand dbCommand = sqlConnection.CreateCommand())
                                {
                                    dbCommand.CommandText = strCommand;
                                    dbCommand.ExecuteNonQuery();
                                }
                                dbTrans.Commit();
                            }
                            catch (SQLiteException e)
                            {
                                // this seems to be produce bogus exception with message ...
                                // System.Data.SQLite.SQLiteException was unhandled Message=Abort due to constraint violation
                                // column KeyEntry is not unique
                                if (e.Message != "Abort due to constraint violation\r\ncolumn KeyEntry is not unique")
                                {
                                    TraceLogger.WriteException("BaseDataDAO::ExecuteCommands1", e);
                                }
                                dbTrans.Rollback();
                            }
                            catch (Exception e)
                            {
                                TraceLogger.WriteException("BaseDataDAO::ExecuteCommands2", e);
                                dbTrans.Rollback();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("BaseDataDAO::ExecuteCommands3", e);
                throw (e);
            }
        }

        /// <summary>
        /// Depth-first: each subfolder is emptied before it is deleted, because
        /// DirectoryInfo.Delete without the recursive flag fails on a folder that is not empty.
        /// </summary>
        private void EmptyFolder(DirectoryInfo directoryInfo)
        {
            foreach (FileInfo file in directoryInfo.GetFiles())
            {
                file.Delete();
            }
            foreach (DirectoryInfo subfolder in directoryInfo.GetDirectories())
            {
                EmptyFolder(subfolder);
                subfolder.Delete();
            }
        }
        /// <summary>
        /// Removes the base directory and everything in it, including the database file. Any error,
        /// such as a file that is still open, is logged, and the rest of the deletion is abandoned.
        /// </summary>
        public void Dispose()
        {
            try
            {
                DirectoryInfo di = new DirectoryInfo(mBaseDir);
                EmptyFolder(di);
                Directory.Delete(mBaseDir);
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("BaseDataDAO::Dispose", e);
            }
        }
    }
}
