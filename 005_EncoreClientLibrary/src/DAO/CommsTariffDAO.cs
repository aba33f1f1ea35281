/*
 * Stores tariffs through the shared SQLDatabaseBase: one tblTariff row per tariff, plus name/value
 * rows in tblTariffSettings keyed by the tariff id. Saving writes the tariff row first and takes
 * the new row id on insert. It then upserts each setting under that id and finally raises
 * OnTariffEvent asynchronously. Deleting removes the settings before the tariff row. Reads load a
 * tariff row and attach its settings with a second query. When constructed with createTables, the
 * tables are created and three built-in tariffs are inserted if their fixed unique ids are not yet
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EncoreClientLibrary.Types;
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Interfaces;
using EncoreUtils;

namespace EncoreClientLibrary.DAO
{
    /// <summary>
    /// The constructors are protected, so instances come from derived classes. SaveTariff and
    /// DeleteTariff are virtual so those classes can extend them, while the matching ...Only
    /// methods do just the database work.
    /// </summary>
    public class CommsTariffDAO : ITariff, ITariffOperations
    {
        #region Public Event handler

        /// <summary>
        /// Raised after each successful save or delete. Handlers are started asynchronously by
        /// FireOnTariffEvent, so they may still be running when the save or delete returns.
        /// </summary>
        public event TariffEventHandler OnTariffEvent;

        /// <summary>
        /// UniqueID and Description are both UNIQUE, so saving a second tariff with an existing
        /// description or unique id fails in the database, and SaveTariffOnly then returns 0.
        /// </summary>
        private const string cCreateTariffTableString = "CREATE TABLE IF NOT EXISTS tblTariff(" +

                                                  "IDTariff INTEGER PRIMARY KEY, " +
                                                  "IDMailbox INTEGER NOT NULL," +
                                                  "UniqueID TEXT UNIQUE NOT NULL," +
                                                  "Description TEXT UNIQUE NOT NULL);";

        /// <summary>
        /// Nothing in this schema makes (IDTariff, Name) unique; SaveTariffDetails keeps one row
        /// per name by choosing UPDATE when the name is already stored and INSERT otherwise.
        /// </summary>
        private const string cCreateTariffSettingsTableString = "CREATE TABLE IF NOT EXISTS tblTariffSettings(" +

                                                     "IDTariffSettings INTEGER PRIMARY KEY, " +
                                                     "IDTariff INTEGER NOT NULL, " +
                                                     "Name TEXT NOT NULL, " +
                                                     "Value TEXT NOT NULL);";

        #endregion Public Event handler

        /// <summary>
        /// Every query goes through this. The parameterless constructor leaves it unset, so a
        /// derived class using that constructor must assign it before calling any other member.
        /// </summary>
        protected SQLDatabaseBase mSqlDatabase;

        protected CommsTariffDAO(SQLDatabaseBase sqlDatabase, bool createTables)
            : base()
        {
            using (var cls = TraceLogger.LogEntryExit(5, "CommsTariffDAO"))
            {
                mSqlDatabase = sqlDatabase;

                // Tables are created before the defaults because each default is first looked up
                // in tblTariff, which must already exist.
                if (createTables)
                {
                    CreateSQLTables();

                    CreateDefaultTariffs();
                }
            }
        }

        protected CommsTariffDAO(): base()
        {
        }

        #region Public Event firing methods

        /// <summary>
        /// Each subscriber is started separately with BeginInvoke and gets its own TariffEventArgs.
        /// No callback is passed and EndInvoke is not called, so the caller neither waits for a
        /// handler nor sees its outcome.
        /// </summary>
        public void FireOnTariffEvent(EventTypeEnum eEventType,
                                        Tariff tTariff)
        {
            using (var cls = TraceLogger.LogEntryExit(5, "ClientCommsTariffDAO::FireOnTariffEvent"))
            {
                // Fire the event handler, if any listeners
                if (OnTariffEvent != null)
                {
                    foreach (TariffEventHandler handler in OnTariffEvent.GetInvocationList())
                    {
                        handler.BeginInvoke(this,
                                            new TariffEventArgs(eEventType, tTariff),
                                            null, null);
                    }
                }
            }
        }

        #endregion Public Event firing methods

        #region SQL Table creation

        /// <summary>
        /// CREATE TABLE IF NOT EXISTS makes this repeatable on an existing database; both
        /// statements are handed over together in one ExecuteCommands call.
        /// </summary>
        public void CreateSQLTables()
        {
            List<string> aCommandList;

            // Create the tariffs and tariff_settings tables
            aCommandList = new List<string>();
            aCommandList.Add(cCreateTariffTableString);
            aCommandList.Add(cCreateTariffSettingsTableString);
            mSqlDatabase.ExecuteCommands(aCommandList);
        }

        /// <summary>
        /// Each default is inserted only when its unique id is absent, so running this on every
        /// start creates each one once.
        /// </summary>
        private void CreateDefaultTariffs()
        {
            AddFBBEntry();
            AddFBBStandard();
            AddMiniM();
        }

        /// <summary>
        /// Looking up by a fixed unique id first makes this idempotent. Saving goes through
        /// SaveTariffOnly, so an override of SaveTariff in a derived class does not run for the
        /// defaults.
        /// </summary>
        private void AddMiniM()
        {
            string cUniqueID = "935ACC15-DCDE-40C6-8362-146FAC46B380";
            Tariff tTariff = GetTariffByUniqueID(cUniqueID);

            if (tTariff == null)
            {
                tTariff = new Tariff();
                tTariff.UniqueID = cUniqueID;
                tTariff.Description = "Mini M";
                tTariff.AirtimeRateUnit = AirtimeUnit.Minute;
                tTariff.AirtimeRateValue = 1.22M;
                tTariff.MinimumChargeUnit = AirtimeIncrement.Seconds;
                tTariff.MinimumChargeValue = 6M;
                tTariff.AirtimeIncrementUnit = AirtimeIncrement.Seconds;
                tTariff.AirtimeIncrementValue = 6M;
                tTariff.ModemSynchronisation = 12;
                tTariff.ModemRate = 15M;
                this.SaveTariffOnly(tTariff);
            }
        }

        /// <summary>
        /// Same pattern as AddMiniM, but with data-volume units, and the modem fields are left
        /// unset.
        /// </summary>
        private void AddFBBEntry()
        {
            string cUniqueID = "B0A5ECB0-2E39-4278-8A73-5A483F9B9278";
            Tariff tTariff = GetTariffByUniqueID(cUniqueID);

            if (tTariff == null)
            {
                tTariff = new Tariff();
                tTariff.UniqueID = cUniqueID;
                tTariff.Description = "FBB Entry";
                tTariff.AirtimeRateUnit = AirtimeUnit.MegaByte;
                tTariff.AirtimeRateValue = 4M;
                tTariff.MinimumChargeUnit = AirtimeIncrement.KiloBytes;
                tTariff.MinimumChargeValue = 50;
                tTariff.AirtimeIncrementUnit = AirtimeIncrement.KiloBytes;
                tTariff.AirtimeIncrementValue = 10;
                this.SaveTariffOnly(tTariff);
            }
        }

        /// <summary>
        /// Differs from AddFBBEntry only in its unique id, description and rate value.
        /// </summary>
        private void AddFBBStandard()
        {
            string cUniqueID = "BD870ABC-E1C1-4751-8752-3F8010771A8E";
            Tariff tTariff = GetTariffByUniqueID(cUniqueID);

            if (tTariff == null)
            {
                tTariff = new Tariff();
                tTariff.UniqueID = cUniqueID;
                tTariff.Description = "FBB Standard";
                tTariff.AirtimeRateUnit = AirtimeUnit.MegaByte;
                tTariff.AirtimeRateValue = 14.25M;
                tTariff.MinimumChargeUnit = AirtimeIncrement.KiloBytes;
                tTariff.MinimumChargeValue = 50;
                tTariff.AirtimeIncrementUnit = AirtimeIncrement.KiloBytes;
                tTariff.AirtimeIncrementValue = 10;
                this.SaveTariffOnly(tTariff);
            }
        }

        /// <summary>
        /// Builds a name-to-value collection from every tblTariffSettings row of the tariff; a
        /// tariff with no settings rows yields an empty collection. It is used both to attach
        /// settings when loading and to choose between UPDATE and INSERT when saving.
        /// </summary>
        private SettingsCollection GetExistingTariffSettings(int idTariff)
        {
            SettingsCollection settings = new SettingsCollection();
            SqlParameterList parameters;

            string strSQL = string.Empty;

            parameters = new SqlParameterList();
            strSQL = "SELECT * FROM tblTariffSettings WHERE (IDTariff=@IDTariff)";
            parameters.Add("@IDTariff", idTariff);

            DataTable dt = mSqlDatabase.ExecuteQuery(strSQL, parameters);
            foreach (DataRow dr in dt.Rows)
            {
                string cName = Convert.ToString(dr["Name"]);
                string cValue = Convert.ToString(dr["Value"]);
                settings[cName] = cValue;
            }
            return (settings);
        }

        /// <summary>
        /// Upserts each setting held by the tariff under its IDTariff, which must already be set,
        /// which is why SaveTariffOnly calls this only after the tariff row is written. Stored
        /// names that the tariff no longer holds are left in the table. Failures are logged and
        /// rethrown to SaveTariffOnly.
        /// </summary>
        private void SaveTariffDetails(Tariff tTariff)
        {
            using (var cls = TraceLogger.LogEntryExit(5, "ClientCommsTariffDAO::SaveTariffDetails", "{0}", tTariff.Description))
            {
                SqlParameterList htshParameters;
                string cStrSQL;

                try
                {
                    // Get dictionary of existing tariffSettings
                    SettingsCollection existingTariffSettings = GetExistingTariffSettings(tTariff.IDTariff);

                    // Save all TariffSettings
                    foreach (KeyValuePair<string, string> de in tTariff.TariffSettings.Settings)
                    {
                        htshParameters = new SqlParameterList();
                        cStrSQL = String.Empty;

                        htshParameters.Add("@Value", de.Value);
                        htshParameters.Add("@IDTariff", tTariff.IDTariff);
                        htshParameters.Add("@Name", de.Key);
                        // The check uses the snapshot read before the loop, so it reflects the
                        // rows present when saving started.
                        if (existingTariffSettings.ContainsKey(de.Key))
                        {
                            // Row exists, update it...
                            cStrSQL = "UPDATE tblTariffSettings SET Value=@Value " +
                                            "WHERE (IDTariff=@IDTariff) AND (Name=@Name);";
                        }
                        else
                        {
                            // Row doesn't exist, insert it...
                            cStrSQL = "INSERT INTO tblTariffSettings " +
                                            "(IDTariff, Name, Value) " +
                                            "VALUES (@IDTariff, @Name, @Value);";
                        }
                        // The returned last-insert id is not needed for settings rows and is
                        // discarded.
                        mSqlDatabase.ExecuteNonQueryGetLastInsertID(cStrSQL, htshParameters);
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("MailbagStorageDAO::SaveMailbagSettings", ex);
                    throw ex;
                }
            }
        }

        #endregion SQL Table creation

        #region Public methods

        /// <summary>
        /// Virtual entry point; the base version does no more than SaveTariffOnly.
        /// </summary>
        public virtual int SaveTariff(Tariff tTariff)
        {
            return SaveTariffOnly(tTariff);
        }

        /// <summary>
        /// An IDTariff of 0 marks a new tariff, which is inserted with the id assigned by the
        /// database written back onto the object; any other value updates the row with that id.
        /// Example: a new tariff whose insert gets row id 4 ends with IDTariff 4, its settings
        /// saved under 4, an Insert event raised, and 4 returned.
        /// </summary>
        public int SaveTariffOnly(Tariff tTariff)
        {
            using (var cls = TraceLogger.LogEntryExit(4, "ClientCommsTariffDAO::SaveTariff", "{0}", tTariff.Description))
            {
                string cStrSQL = string.Empty;
                SqlParameterList htshParameters = new SqlParameterList();

                EventTypeEnum eEventType = EventTypeEnum.NotSet;

                // Construct appropriate SQL query for INSERT or UPDATE of tariff record
                if (tTariff.IDTariff == 0)
                {
                    cStrSQL = "INSERT INTO tblTariff (IDMailbox,UniqueID,Description) " +
                                "VALUES (@IDMailbox,@UniqueID,@Description);";
                    eEventType = EventTypeEnum.Insert;
                }
                else
                {
                    // IDTariff is bound only for updates because the insert lets the database
                    // assign the key.
                    cStrSQL = "UPDATE tblTariff SET IDMailbox=@IDMailbox,UniqueID=@UniqueID,Description=@Description WHERE IDTariff=@IDTariff;";
                    htshParameters.Add("@IDTariff", tTariff.IDTariff);
                    eEventType = EventTypeEnum.Update;
                }

                htshParameters.Add("@IDMailbox", tTariff.IDMailbox);
                htshParameters.Add("@UniqueID", tTariff.UniqueID);
                htshParameters.Add("@Description", tTariff.Description);

                try
                {
                    // For an insert the returned value is the new row id; for an update it is not
                    // used.
                    long lRetVal = mSqlDatabase.ExecuteNonQueryGetLastInsertID(cStrSQL, htshParameters);

                    if (tTariff.IDTariff == 0)
                    {
                        tTariff.IDTariff = (int)lRetVal;
                    }

                    // Settings are saved only once the id is known. An exception here also lands
                    // in the catch below, after the tariff row and the object's id have already
                    // been written.
                    SaveTariffDetails(tTariff);

                    FireOnTariffEvent(eEventType, tTariff);
                }
                catch (Exception ex)
                {
                    // Errors from the tariff row are logged and swallowed, and the event is not
                    // fired; the caller gets zero, as after a failed insert.
                    TraceLogger.WriteException("ClientCommsTariffDAO::SaveTariff", ex);
                    return 0;
                }
            }
            // The new row's id after an insert; for updates this is the id that was passed in.
            return (tTariff.IDTariff);
        }

        /// <summary>
        /// Virtual entry point; the base version does no more than DeleteTariffOnly.
        /// </summary>
        public virtual void DeleteTariff(int idTariff)
        {
            DeleteTariffOnly(idTariff);
        }

        /// <summary>
        /// Settings rows go first, outside the try, so an error there reaches the caller and the
        /// tariff row is kept. An error deleting the tariff row is only logged, and no Delete event
        /// is raised.
        /// </summary>
        public void DeleteTariffOnly(int idTariff)
        {
            using (var cls = TraceLogger.LogEntryExit(4, "ClientCommsTariffDAO::DeleteTariff", "{0}", idTariff.ToString()))
            {
                SqlParameterList htshParameters = new SqlParameterList();
                htshParameters.Add("@IDTariff", idTariff);
                string cStrSQL = "DELETE FROM tblTariffSettings WHERE (IDTariff=@IDTariff)";
                mSqlDatabase.ExecuteNonQueryGetLastInsertID(cStrSQL, htshParameters);

                try
                {
                    // The same parameter list is reused, as both statements need only @IDTariff.
                    cStrSQL = "DELETE FROM tblTariff WHERE IDTariff=@IDTariff;";
                    mSqlDatabase.ExecuteNonQueryGetLastInsertID(cStrSQL, htshParameters);

                    // The event's tariff is built from the id alone, with empty strings and null,
                    // since the row has already been removed.
                    Tariff tTariff = new Tariff(idTariff, string.Empty, string.Empty, null);
                    FireOnTariffEvent(EventTypeEnum.Delete, tTariff);
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("ClientCommsTariffDAO::DeleteTariff", ex);
                }
            }
        }

        /// <summary>
        /// Returns null when no row has the unique id; otherwise it returns the first matching row
        /// with its settings loaded by a second query. The default-tariff methods rely on the null
        /// result to decide whether to insert.
        /// </summary>
        public Tariff GetTariffByUniqueID(string uniqueID)
        {
            Tariff tTariff = null;

            using (var cls = TraceLogger.LogEntryExit(4, "ClientCommsTariffDAO::GetTariffByUniqueID", "{0}", uniqueID))
            {
                SqlParameterList parameters;
                string strSQL = string.Empty;

                parameters = new SqlParameterList();
                strSQL = "SELECT * FROM tblTariff WHERE (UniqueID=@UniqueID)";
                parameters.Add("@UniqueID", uniqueID);

                DataTable dt = mSqlDatabase.ExecuteQuery(strSQL, parameters);

                if (dt.Rows.Count > 0)
                {
                    tTariff = new Tariff(dt.Rows[0]);
                    tTariff.TariffSettings = new SettingsStore(GetExistingTariffSettings(tTariff.IDTariff));
                }
            }
            return (tTariff);
        }

        /// <summary>
        /// Gets a tariff with the specified ID.
        /// </summary>
        /// <param name="iIDTariff">The ID of the tariff to retrieve.</param>
        /// <returns>Tariff for supplied ID</returns>
        protected Tariff GetTariffByID(int iIDTariff)
        {
            Tariff tTariff = null;

            using (var cls = TraceLogger.LogEntryExit(4, "ClientCommsTariffDAO::GetTariffByID", "{0}", iIDTariff))
            {
                SqlParameterList parameters;
                string strSQL = string.Empty;

                parameters = new SqlParameterList();
                strSQL = "SELECT * FROM tblTariff WHERE (IDTariff=@IDTariff)";
                parameters.Add("@IDTariff", iIDTariff);

                DataTable dt = mSqlDatabase.ExecuteQuery(strSQL, parameters);

                // IDTariff is the primary key, so at most one row matches; with none, the method
                // returns null.
                if (dt.Rows.Count > 0)
                {
                    tTariff = new Tariff(dt.Rows[0]);
                    tTariff.TariffSettings = new SettingsStore(GetExistingTariffSettings(tTariff.IDTariff));
                }
            }
            return (tTariff);
        }

        /// <summary>
        /// Gets a collection of all tariffs.
        /// </summary>
        /// <returns>The tariff list.</returns>
        public TariffList GetTariffList(int iIDMailbox)
        {
            TariffList htettarifflist = new TariffList();

            using (var cls = TraceLogger.LogEntryExit(4, "ClientCommsTariffDAO::GetTariffList", "{0}", iIDMailbox.ToString()))
            {
                SqlParameterList parameters;
                string strSQL = string.Empty;

                parameters = new SqlParameterList();
                strSQL = "SELECT * FROM tblTariff";
                parameters.Add("@IDMailbox", iIDMailbox);

                DataTable dt = mSqlDatabase.ExecuteQuery(strSQL, parameters);

                // Each row becomes a Tariff with its own settings query, so n tariffs cost n + 1
                // queries; with no rows the list is returned empty.
                foreach (DataRow dr in dt.Rows)
                {
                    Tariff tTariff = new Tariff(dr);
                    tTariff.TariffSettings = new SettingsStore(GetExistingTariffSettings(tTariff.IDTariff));
                    htettarifflist.Add(tTariff);
                }
            }
            return (htettarifflist);
        }

        #endregion Public methods
    }
}
