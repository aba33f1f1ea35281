/*
 * Stores client alerts in a SQLite table through one shared instance and reports each change to
 * event listeners and an export job queue. The first GetInstance call that passes dependencies
 * builds the instance. Its constructor creates tblClientAlerts; if the stored CREATE text differs
 * from cCreateClientAlertTableString, it first reads every row, then drops and recreates the table
 * and reinserts the rows with new IDs. SaveClientAlert and DeleteClientAlert write through their
 * NoExport counterparts, which raise OnClientAlertEvent after the database call succeeds. They
 * then queue a ClientJobProcessor job when the mail settings say changes are exported.
 */
using System;
using System.Data;
using System.Collections.Generic;
using EncoreClientLibrary.Types;
using EncoreClientLibrary.Interfaces;
using Ixmeren.TraceLib;
using EncoreClientLibrary.Classes;
using EncoreUtils;

namespace EncoreClientLibrary.DAO
{
    public class ClientAlertsDAO : IClientAlerts, IClientAlertsOperations
    {
        /// <summary>
        /// Shared instance for the process. ClearInstance empties it, so the next two-argument
        /// GetInstance builds a new instance and runs the table check again.
        /// </summary>
        private static IClientAlerts cClientAlertsDAO;

        protected SQLDatabaseBase mSqlDatabase;
        protected IMailSettingsDAO m_ifMailSettingsDAO;

        /// <summary>
        /// This text is compared exactly with the text SQLite holds for the table, so any edit
        /// here, even to spacing or case, makes the next construction rebuild the table and
        /// reinsert its rows.
        /// </summary>
        private const string cCreateClientAlertTableString = "CREATE TABLE IF NOT EXISTS tblClientAlerts(IDClientAlert INTEGER PRIMARY KEY, AlertType Integer NOT NULL, Info TEXT NOT NULL, Enabled Integer NOT NULL, CoolingOff Integer NOT NULL , Recipients TEXT NOT NULL, LastSent TEXT NOT NULL, UniqueID string NOT NULL);";

        /// <summary>
        /// Create the singleton Client Alerts DAO class.
        /// </summary>
        /// <param name="ifMailSettings"></param>
        /// <param name="sqlDatabase"></param>
        /// <returns></returns>
        public static IClientAlerts GetInstance(IMailSettingsDAO ifMailSettings, SQLDatabaseBase sqlDatabase )
        {
            TraceLogger.WriteLine(5, "ClientAlertsDAO::GetInstance");
            try
            {
                // The arguments are used only when no instance exists; later calls return the
                // existing instance and ignore them.
                if (cClientAlertsDAO == null)
                {
                    cClientAlertsDAO = new ClientAlertsDAO(ifMailSettings, sqlDatabase);
                }
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("ClientAlertsDAO::GetInstance", ex);
                throw ex;
            }
            return cClientAlertsDAO;
        }

        /// <summary>
        /// Never builds an instance, so it throws until the two-argument overload has run.
        /// </summary>
        public static IClientAlerts GetInstance()
        {
            if (cClientAlertsDAO == null)
            {
                throw new Exception("ClientAlertsDAO::GetInstance() not initialised");
            }
            return cClientAlertsDAO;
        }


        public static void ClearInstance()
        {
            cClientAlertsDAO = null;
        }

        /// <summary>
        /// mSqlDatabase must be assigned before CreateSQLTables, because that call queries and
        /// alters tables through it.
        /// </summary>
        private ClientAlertsDAO(IMailSettingsDAO ifMailSettings, SQLDatabaseBase sqlDatabase)
        {
            m_ifMailSettingsDAO = ifMailSettings;
            mSqlDatabase = sqlDatabase;

            CreateSQLTables();
        }

        /// <summary>
        /// Leaves both dependencies null and creates no table; with no mail settings DAO,
        /// ExportChanges reads false.
        /// </summary>
        protected ClientAlertsDAO() { }

        public event ClientAlertEventHandler OnClientAlertEvent;

        /// <summary>
        /// Read on every save and delete, so a change to the export setting applies to the next
        /// call.
        /// </summary>
        private bool ExportChanges
        {
            get
            {
                bool bRC = false;
                if (m_ifMailSettingsDAO != null)
                {
                    bRC = m_ifMailSettingsDAO.GetExportChanges();
                }
                return bRC;
            }
        }

        public void FireOnClientAlertEvent(EventTypeEnum eventType, ClientAlert clientAlert)
        {
            using( TraceLogger.LogEntryExit( 5, "ClientAlertsDAO::FireOnClientAlertEvent" ) )
            {
                if (OnClientAlertEvent != null)
                {
                    // BeginInvoke runs handlers on a thread-pool thread, so the save or delete
                    // returns before they run and exceptions they throw never reach the caller.
                    // Delegate BeginInvoke only works with a single target, so each subscriber is
                    // started on its own.
                    ClientAlertEventArgs args = new ClientAlertEventArgs(eventType, clientAlert);
                    // All handlers share one args object that points at the caller's ClientAlert,
                    // so a handler that runs late can see changes the caller made after this
                    // method returned.
                    foreach (Delegate d in OnClientAlertEvent.GetInvocationList())
                    {
                        ((ClientAlertEventHandler)d).BeginInvoke(this, args, null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the table needs rebuilding. The update text is first put into stored
        /// form: "CREATE TABLE IF NOT EXISTS tblClientAlerts(...);" becomes "CREATE TABLE
        /// tblClientAlerts(...)". Only if that differs from strCurrent does the method return true.
        /// An exception gives false, so the table is kept as it is.
        /// </summary>
        private bool TableSchemaUpdate(string strCurrent, string strUpdate)
        {
            bool bRC = false;
            try
            {
                // Update the create statement so that its exactly like the ones we get back from sqlite
                string strUpdate1 = strUpdate.Replace("IF NOT EXISTS ", string.Empty);
                if (strUpdate1.EndsWith(";"))
                {
                    strUpdate1 = strUpdate1.Remove(strUpdate1.Length - 1);
                }

                if (strUpdate1 != strCurrent)
                {
                    bRC = true;
                }
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("ClientAlertsDAO::TableSchemaUpdate", ex);
            }
            return bRC;
        }

        /// <summary>
        /// Returns the sql column of the first matching sqlite_master row. If there is no row,
        /// Rows[0] throws and the catch returns the empty string, which CreateSQLTables reads as
        /// "no table yet".
        /// </summary>
        private string GetTableCreateSQL(string strTable)
        {
            string strCreatSql = string.Empty;
            try
            {
                string strGetCreateSql = "SELECT sql FROM sqlite_master WHERE tbl_name=@tbl_name;";

                SqlParameterList sqlParamsTable = new SqlParameterList();
                sqlParamsTable.Add("@tbl_name", strTable);

                DataTable dtResultCreateSql = mSqlDatabase.ExecuteQuery(strGetCreateSql, sqlParamsTable);
                strCreatSql = dtResultCreateSql.Rows[0][0].ToString();
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("ClientAlertsDAO::GetTableCreateSQL", ex);
            }
            return strCreatSql;
        }

        /// <summary>
        /// Create the SQL tables if do not exist.
        /// </summary>
        public void CreateSQLTables()
        {
            try
            {
                List<string> recordList = new List<string>();
                // An empty result means the table is absent or could not be read; either way
                // nothing is carried over and the table is only created.
                string strCurrentCreateSql = GetTableCreateSQL("tblClientAlerts");

                ClientAlerts caAlerts = new ClientAlerts();
                // Rows are read before the DROP is queued, because once it runs the old data is
                // gone; caAlerts stays empty when no rebuild is needed.
                if (strCurrentCreateSql != string.Empty && TableSchemaUpdate(strCurrentCreateSql, cCreateClientAlertTableString))
                {
                    caAlerts = this.GetClientAlerts();
                    recordList.Add("DROP TABLE IF EXISTS tblClientAlerts;");
                }

                // If a DROP is queued ahead of this, the table is recreated with the new schema;
                // otherwise IF NOT EXISTS makes this a no-op for an existing table.
                recordList.Add(cCreateClientAlertTableString);

                mSqlDatabase.ExecuteCommands(recordList);

                if (caAlerts.Count > 0)
                {
                    // Reinsertion runs only after the new table exists. When called from the
                    // constructor, no handler can be attached yet, so the Insert events reach
                    // nobody, but export jobs are still queued if ExportChanges is true.
                    UpgradeClientAlertsTable(caAlerts);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so construction finishes even when the table
                // could not be checked or created.
                TraceLogger.WriteException("ClientAlertsDAO::CreateSQLTables", ex);
            }
        }

        private void UpgradeClientAlertsTable(ClientAlerts caAlerts)
        {
            try
            {
                foreach (ClientAlert clientAlert in caAlerts)
                {
                    try
                    {
                        // Resetting the ID turns the save into an INSERT, so every row gets a new
                        // IDClientAlert. Each alert has its own try, so one failed insert does not
                        // stop the rest.
                        clientAlert.IDClientAlert = 0;
                        this.SaveClientAlert(clientAlert);
                    }
                    catch (Exception ex)
                    {
                        TraceLogger.WriteException("ClientAlertsDAO::UpgradeClientAlertsTable", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("ClientAlertsDAO::UpgradeClientAlertsTable", ex);
            }
        }

        /// <summary>
        /// Save ClientAlert
        /// </summary>
        public void SaveClientAlert(ClientAlert clientAlert)
        {
            //
            // Create a job for exporting the Client Alert.
            //
            TaskType taskType = TaskType.Insert;
            // The task type is decided before the save, because SaveClientAlertNoExport writes the
            // new ID into an alert that has ID 0; checked afterwards, every save would look like
            // an Update.
            if (clientAlert.IDClientAlert > 0)
            {
                taskType = TaskType.Update;
            }

            this.SaveClientAlertNoExport(clientAlert);

            if (this.ExportChanges)
            {
                // The null-conditional skips the job if GetInstance returns null; the local save
                // still stands.
                ClientJobProcessor.GetInstance()?.CreateClientAlertJob(taskType, clientAlert);
            }

        }

        /// <summary>
        /// Delete a client alert
        /// </summary>
        public void DeleteClientAlert(ClientAlert clientAlert)
        {
            // The row is deleted and the Delete event raised before the job is queued; if the
            // delete throws, no job is created.
            this.DeleteClientAlertNoExport(clientAlert);

            if (this.ExportChanges)
            {
                ClientJobProcessor.GetInstance()?.CreateClientAlertJob(TaskType.Delete, clientAlert);
            }
        }

        /// <summary>
        /// Get all the client alerts from the database.
        /// </summary>
        public ClientAlerts GetClientAlerts()
        {
            // Query errors reach the caller, since there is no try here. Each row becomes one
            // ClientAlert, and an empty table gives an empty collection.
            ClientAlerts retClientAlerts = new ClientAlerts();
            using (TraceLogger.LogEntryExit(4, "ClientAlertsDAO::GetClientAlerts"))
            {
                SqlParameterList sqlAlertParams = new SqlParameterList();

                string strSql = @"SELECT * FROM tblClientAlerts;";
                DataTable dtAlerts = mSqlDatabase.ExecuteQuery(strSql, sqlAlertParams);

                foreach (DataRow row in dtAlerts.Rows)
                {
                    retClientAlerts.Add(new ClientAlert(row));
                }
            }
            return retClientAlerts;
        }

        /// <summary>
        /// Save a client alert. No Export Changes
        /// </summary>
        /// <param name="clientAlert"></param>
        public void SaveClientAlertNoExport( ClientAlert clientAlert)
        {
            using (TraceLogger.LogEntryExit(1, "ClientAlertsDAO::SaveClientAlertNoExport"))
            {
                string strSql = string.Empty;
                SqlParameterList sqlParams = new SqlParameterList();
                EventTypeEnum eventType = EventTypeEnum.NotSet;

                //
                // If the ID is 0 then we will insert a new client alert, otherwise update it.
                //

                if (clientAlert.IDClientAlert == 0)
                {
                    strSql = @"INSERT INTO tblClientAlerts (AlertType, Info, Enabled, CoolingOff, Recipients, LastSent, UniqueID) VALUES (@AlertType, @Info, @Enabled, @CoolingOff, @Recipients, @LastSent, @UniqueID);";
                    eventType = EventTypeEnum.Insert;
                }
                else
                {
                    // Any nonzero ID, negative ones included, takes this branch; if no row has
                    // that ID, nothing changes but an Update event is still raised.
                    strSql = @"UPDATE tblClientAlerts SET AlertType=@AlertType, Info=@Info, Enabled=@Enabled, CoolingOff=@CoolingOff, Recipients=@Recipients, LastSent=@LastSent, UniqueID=@UniqueID WHERE IDClientAlert=@IDClientAlert;";
                    sqlParams.Add("@IDClientAlert", clientAlert.IDClientAlert);
                    eventType = EventTypeEnum.Update;
                }

                sqlParams.Add("@AlertType", clientAlert.AlertType);
                sqlParams.Add("@Info", clientAlert.Info);
                sqlParams.Add("@Enabled", clientAlert.Enabled);
                sqlParams.Add("@CoolingOff", clientAlert.CoolingOff);
                sqlParams.Add("@Recipients", clientAlert.Recipients);
                // The time is converted to UTC before storing, so 10:00 local at UTC+2 is written
                // as 08:00.
                sqlParams.Add("@LastSent", clientAlert.LastSent.ToUniversalTime());
                sqlParams.Add("@UniqueID", clientAlert.UniqueID);

                try
                {
                    // For an insert, the returned ID, for example 7, becomes the alert's
                    // IDClientAlert; for an update the value is ignored. The event fires only
                    // after the write succeeds; on failure the exception is logged and rethrown.
                    int lastInsertID = (int)mSqlDatabase.ExecuteNonQueryGetLastInsertID(strSql, sqlParams);

                    if (clientAlert.IDClientAlert == 0)
                    {
                        clientAlert.IDClientAlert = lastInsertID;
                    }

                    this.FireOnClientAlertEvent(eventType, clientAlert);
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("ClientAlertsDAO::SaveClientAlert", ex);
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Delete a client alert, no export changes
        /// </summary>
        /// <param name="clientAlert"></param>
        public void DeleteClientAlertNoExport( ClientAlert clientAlert)
        {
            using (TraceLogger.LogEntryExit(4, "ClientAlertsDAO::DeleteClientAlert"))
            {
                try
                {
                    SqlParameterList sqlParams = new SqlParameterList();

                    string strSql = @"DELETE FROM tblClientAlerts WHERE IDClientAlert=@IDClientAlert;";

                    // The Delete event fires whenever the command runs without error, even if no
                    // row had this ID.
                    sqlParams.Add("@IDClientAlert", clientAlert.IDClientAlert);

                    mSqlDatabase.ExecuteNonQueryGetLastInsertID(strSql, sqlParams);
                    this.FireOnClientAlertEvent(EventTypeEnum.Delete, clientAlert);
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("ClientAlertsDAO::DeleteClientAlert", ex);
                    throw ex;
                }
            }
        }

        public ClientAlert GetClientAlert(string strUniqueID)
        {
            ClientAlert clientAlert = null;

            using (TraceLogger.LogEntryExit(4, "ClientAlertsDAO::GetClientAlert"))
            {
                //
                // Select the client alert information
                //
                SqlParameterList sqlParams = new SqlParameterList();

                sqlParams.Add("@UniqueID", strUniqueID);

                // UniqueID is not declared unique, so if several rows share it the first one
                // returned is used; when none match, the method returns null.
                string strSql = @"SELECT * FROM tblClientAlerts WHERE (UniqueID=@UniqueID);";

                DataTable dtClientAlert = mSqlDatabase.ExecuteQuery(strSql, sqlParams);
                if (dtClientAlert.Rows.Count > 0)
                {
                    clientAlert = new ClientAlert(dtClientAlert.Rows[0]);
                }
            }
            return clientAlert;
        }

    }
}
