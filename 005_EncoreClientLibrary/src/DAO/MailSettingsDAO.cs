/*
 * Keeps the mail client's settings as key/value text rows in a SQLite table and serves them
 * through typed getters and setters, all behind one shared static instance. Building that instance
 * creates the database folder and table, seeds the table with the supplied defaults, and then
 * upgrades the stored Regions if the built-in set is newer. A stored value is kept unless its key
 * is in the update list. Reads go through an in-memory cache that is filled from the database on
 * demand, and writes go to the database row first and then to the cache. The sync methods hand the
 * whole table to a peer or take a whole table back, with the base class tracking the version
 * number, and each database method takes the base class's lock.
 */
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Properties;
using EncoreClientLibrary.Types;
using EncoreUtils;
using Ixmeren.Discovery;
using Ixmeren.PacketStore.ClientLib;
using Ixmeren.TraceLib;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;

namespace EncoreClientLibrary.DAO
{
    /// <summary>
    /// Singleton class - provides interface to local database for retrieving/saving mail settings
    /// Local database stored in DataBasePath directory by default
    /// </summary>
    public class MailSettingsDAO : DataSyncBaseDAO, IMailSettingsDAO, IMailSettingsWCF, IDataSync
    {
        /// <summary>
        /// Table holding one row per setting; the base class keeps the version in the separate
        /// table named in the constructors. The INSERT and UPDATE text in LoadDataTables spells
        /// this name out, so a rename has to touch both.
        /// </summary>
        private const string cSettingsTableName = "tblMailSettings";
        /// <summary>
        /// The one shared instance; null until a GetInstance overload with arguments builds it, and
        /// null again after ClearMailSettingsDAO.
        /// </summary>
        private static MailSettingsDAO cMailSettingsDAO;
        /// <summary>
        /// In-memory cache of key to stored text. It starts as the defaults passed in, loses every
        /// key that already had a row once LoadDataTables runs, and then gains entries as
        /// GetSetting reads through to the database. Base64 settings are cached in their encoded
        /// form.
        /// </summary>
        private SettingsCollection mMailSettingsData;

        /// <summary>
        /// Returns the existing instance only and never creates one, so it throws until an overload
        /// with arguments has run.
        /// </summary>
        public static MailSettingsDAO GetInstance()
        {
            if (cMailSettingsDAO == null)
            { throw new Exception("MailSettingsDAO not instantiated"); }
            return cMailSettingsDAO;
        }

        /// <summary>
        /// Lets a derived class install its own instance as the shared one, replacing the current
        /// field value without disposing it.
        /// </summary>
        protected static void SetInstance(MailSettingsDAO mailSettingsDAO)
        {
            cMailSettingsDAO = mailSettingsDAO;
        }

        /// <summary>
        /// Builds the instance in HelperUtils.DataBasePath on the first call; later calls ignore
        /// both arguments and return the existing instance.
        /// </summary>
        public static MailSettingsDAO GetInstance(SettingsCollection defaultMailSettings, List<string> lstrUpdate)
        {
            try
            {
                if (cMailSettingsDAO == null)
                {
                    // The return value is not needed because that overload stores the new instance
                    // in the static field.
                    GetInstance(HelperUtils.DataBasePath, defaultMailSettings, lstrUpdate);
                }
            }
            catch (Exception x)
            {
                TraceLogger.WriteException("MailSettingsDAO::GetInstance_1", x);
                throw x;
            }
            return cMailSettingsDAO;
        }

        /// <summary>
        /// Creates the folder if needed, constructs the instance, stores it and initialises it. The
        /// field is assigned before Initialise runs, so if Initialise throws, that instance stays
        /// in the field and later calls return it as it is.
        /// </summary>
        public static MailSettingsDAO GetInstance(string databaseDir, SettingsCollection defaultMailSettings, List<string> lstrUpdate)
        {
            try
            {
                if (cMailSettingsDAO == null)
                {
                    // Create local database directory if it doesn't already exist
                    if (!Directory.Exists(databaseDir))
                    { Directory.CreateDirectory(databaseDir); }
                    cMailSettingsDAO = new MailSettingsDAO(databaseDir, defaultMailSettings, lstrUpdate);
                    // Must follow the constructor: it creates the table, writes the defaults and
                    // upgrades Regions, and every later GetSetting depends on the table existing.
                    cMailSettingsDAO.Initialise();
                }
            }
            catch (Exception x)
            {
                TraceLogger.WriteException("MailSettingsDAO::GetInstance_2", x);
                throw x;
            }
            return cMailSettingsDAO;
        }
        /// <summary>
        /// Disposes and forgets the shared instance; afterwards GetInstance() throws until an
        /// overload with arguments builds a new one.
        /// </summary>
        public static void ClearMailSettingsDAO()
        {
            if (cMailSettingsDAO != null)
            { cMailSettingsDAO.Dispose(); }
            cMailSettingsDAO = null;
        }

        /// <summary>
        /// Keys whose default value overwrites an existing database row during LoadDataTables;
        /// every other default only fills keys that have no row yet.
        /// </summary>
        private List<string> m_lstrUpdate = new List<string>();

        /// <summary>
        /// Starts with an empty cache and an empty update list, so LoadDataTables has nothing to
        /// seed.
        /// </summary>
        protected MailSettingsDAO(string baseDir)
            : base("tblMailSettingsVersion", baseDir)
        {
            mMailSettingsData = new SettingsCollection();
        }

        /// <summary>
        /// A null defaults collection becomes an empty cache, and a null update list leaves the
        /// update list empty, so both arguments may be null.
        /// </summary>
        protected MailSettingsDAO(string baseDir, SettingsCollection mailSettingsData, List<string> lstrUpdate)
            : base("tblMailSettingsVersion", baseDir)
        {
            if (mailSettingsData != null)
            { mMailSettingsData = mailSettingsData; }
            else
            { mMailSettingsData = new SettingsCollection(); }

            if (lstrUpdate != null)
            { m_lstrUpdate.AddRange(lstrUpdate); }
        }

        /// <summary>
        /// Order matters: the table must exist before the defaults are inserted, and the Regions
        /// upgrade reads through GetSetting, which needs the seeded table and the pruned cache.
        /// </summary>
        protected void Initialise()
        {
            CreateTables();
            LoadDataTables();
            UpgradeData();
        }

        /// <summary>
        /// Replaces the stored Regions with the built-in set when the stored version is lower, for
        /// example stored version 2 against default version 3. Any failure along the way, whether
        /// reading, comparing or saving, is swallowed so that startup carries on with whatever is
        /// stored.
        /// </summary>
        private void UpgradeData()
        {
            try
            {
                // GetRegions reads through the cache that LoadDataTables has just pruned, so the
                // value compared is the stored one, not a default passed to the constructor.
                Regions regions = GetRegions();
                Regions defaultRegions = Regions.GetDefaultRegions();
                Logger.LogEssential(string.Format("Regions Version {0}", regions.Version));
                if (regions.Version < defaultRegions.Version)
                {
                    Logger.LogEssential(string.Format("Upgrading Regions Version to {0}", defaultRegions.Version));
                    // Goes through SaveSettingToDB, so it changes an existing row only and bumps
                    // the database version.
                    SetRegions(defaultRegions);
                }
            }
            catch { }
        }

        /// <summary>
        /// Seeds the table with the defaults in one transaction. KeyEntry is the primary key, so
        /// inserting a key that already has a row fails. That row keeps its value unless the key is
        /// in the update list, in which case the default overwrites it.
        /// </summary>
        private void LoadDataTables()
        {
            try
            {
                lock (mSynchObj)
                {
                    // Create mail settings database file if it doesn't already exist      
                    using (SQLiteConnection sqlConnection = GetSQLiteConnection())
                    {
                        // Opened explicitly because BeginTransaction below needs an open
                        // connection.
                        sqlConnection.Open();

                        // Keys that already had a row; they are dropped from the cache after the
                        // commit so that later reads fetch the stored value instead of the
                        // default.
                        List<string> keysToRemove = new List<string>();

                        using (SQLiteTransaction transaction = sqlConnection.BeginTransaction())
                        {
                            // Insert records into every data table in memory - build insert query
                            foreach (KeyValuePair<string, string> mailSetting in mMailSettingsData)
                            {
                                // Insert into mail settings table
                                try
                                {
                                    // Example: defaults SmtpPort=25 and Pop3Port=110 with a stored
                                    // SmtpPort of 2525. Pop3Port is inserted and stays cached as
                                    // 110. The SmtpPort insert fails, so the key is queued for
                                    // removal and the next GetSmtpPort reads 2525 from the
                                    // database. With SmtpPort in the update list, the row would
                                    // become 25 instead.
                                    using (SQLiteCommand insertSQL = sqlConnection.CreateCommand())
                                    {
                                        // If the record already exists the insert fails and the existing value is kept
                                        insertSQL.CommandText = "INSERT INTO tblMailSettings(KeyEntry, ValueEntry) VALUES(@KeyEntry, @ValueEntry);";
                                        insertSQL.Parameters.Add(new SQLiteParameter("@KeyEntry", mailSetting.Key));
                                        insertSQL.Parameters.Add(new SQLiteParameter("@ValueEntry", mailSetting.Value));
                                        insertSQL.Prepare();
                                        insertSQL.ExecuteNonQuery();
                                    }
                                }
                                catch (Exception)
                                {
                                    // Any insert failure lands here, not only a duplicate key, and
                                    // the key is removed from the cache in every case.
                                    keysToRemove.Add(mailSetting.Key);
                                    if (m_lstrUpdate.Contains(mailSetting.Key))
                                    {
                                        using (SQLiteCommand updateSQL = sqlConnection.CreateCommand())
                                        {
                                            updateSQL.CommandText = "UPDATE tblMailSettings SET ValueEntry=@ValueEntry WHERE KeyEntry=@KeyEntry;";
                                            updateSQL.Parameters.Add(new SQLiteParameter("@ValueEntry", mailSetting.Value));
                                            updateSQL.Parameters.Add(new SQLiteParameter("@KeyEntry", mailSetting.Key));
                                            updateSQL.Prepare();
                                            updateSQL.ExecuteNonQuery();
                                        }
                                    }
                                }

                            }
                            // Nothing is written until this commit. An exception before it leaves
                            // the using block, whose disposal rolls back the uncommitted
                            // transaction, and the cache is left unpruned.
                            transaction.Commit();

                            // Removal waits until the enumeration of the cache is over rather than
                            // changing the collection while it is being iterated.
                            foreach (string keyToRemove in keysToRemove)
                            {
                                mMailSettingsData.Remove(keyToRemove);
                            }
                        }
                    }
                }
            }
            catch (Exception x)
            {
                TraceLogger.WriteException("MailSettingsDAO::LoadDataTables", x);
                throw x;
            }
        }

        /// <summary>
        /// Replaces the whole cache with the current table contents. The cache is cleared first, so
        /// if the query throws, the cache stays empty and later reads fall back to the database one
        /// key at a time.
        /// </summary>
        protected void RefreshMailSettingsDataFromDB()
        {
            try
            {
                lock (mSynchObj)
                {
                    mMailSettingsData.Clear();

                    using (SQLiteConnection sqlConnection = GetSQLiteConnection())
                    {
                        using (SQLiteCommand sql = sqlConnection.CreateCommand())
                        {
                            // Reads every column of every row; only KeyEntry and ValueEntry are
                            // used below.
                            sql.CommandText = string.Format("SELECT * FROM {0};", cSettingsTableName);
                            DataTable dt = new DataTable();
                            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(sql))
                            {
                                // DbDataAdapter.Fill opens the closed connection itself and closes
                                // it again, so no explicit Open is needed here.
                                adapter.Fill(dt);
                            }
                            foreach (DataRow dr in dt.Rows)
                            {
                                string strKey = Convert.ToString(dr["KeyEntry"]);
                                string strValue = Convert.ToString(dr["ValueEntry"]);
                                // Add is used because the table's primary key means no key
                                // repeats.
                                mMailSettingsData.Add(strKey, strValue);
                            }
                        }
                    }
                }
            }
            catch (Exception x)
            {
                TraceLogger.WriteException("MailSettingsDAO::RefreshMailSettingsDataFromDB", x);
                throw x;
            }
        }

        /// <summary>
        /// Reads one value by key, or an empty string when the key has no row; GetSetting caches
        /// that empty string, so an absent key is not queried again until the cache is refreshed.
        /// The table name is spliced into the SQL text while the key is a parameter; callers in
        /// this class pass cSettingsTableName.
        /// </summary>
        protected string GetSettingFromDB(string tableName, string keyEntry)
        {
            string setting = string.Empty;

            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection sqlConnection = GetSQLiteConnection())
                    {
                        using (SQLiteCommand select = sqlConnection.CreateCommand())
                        {
                            select.CommandText = "SELECT * FROM " + tableName + " WHERE KeyEntry=@KeyEntry;";
                            select.Parameters.Add(new SQLiteParameter("@KeyEntry", keyEntry));
                            DataTable dt = new DataTable();
                            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(select))
                            {
                                adapter.Fill(dt);
                            }
                            if (dt.Rows.Count > 0)
                            {
                                // The first row is taken; the primary key allows at most one.
                                setting = Convert.ToString(dt.Rows[0]["ValueEntry"]);
                            }
                        }
                    }
                }
            }
            catch (Exception x)
            {
                TraceLogger.WriteException("MailSettingsDAO::GetSettingFromDB", x);
                throw x;
            }

            return setting;
        }

        /// <summary>
        /// Changes the value of an existing row inside a transaction and bumps the database
        /// version. Only an existing row changes: for a key with no row the update affects nothing,
        /// yet the transaction still commits and the version is still incremented.
        /// </summary>
        protected void SaveSettingToDB(string tableName, string keyEntry, string valueEntry)
        {
            try
            {
                lock (mSynchObj)
                {
                    using (SQLiteConnection sqlConnection = GetSQLiteConnection())
                    {
                        // Opened explicitly because BeginTransaction needs an open connection.
                        sqlConnection.Open();

                        using (SQLiteTransaction transaction = sqlConnection.BeginTransaction())
                        {
                            try
                            {
                                using (SQLiteCommand updateSQL = sqlConnection.CreateCommand())
                                {
                                    updateSQL.CommandText = "UPDATE " + tableName + " SET ValueEntry=@ValueEntry WHERE KeyEntry=@KeyEntry;";
                                    updateSQL.Parameters.Add(new SQLiteParameter("@ValueEntry", valueEntry));
                                    updateSQL.Parameters.Add(new SQLiteParameter("@KeyEntry", keyEntry));
                                    updateSQL.Prepare();
                                    updateSQL.ExecuteNonQuery();
                                }

                                // Successfully saved to database so commit changes to database
                                transaction.Commit();
                                // The version moves only after a successful commit, so a
                                // rolled-back write leaves it unchanged.
                                IncrementDbVersion();
                            }
                            catch (Exception x)
                            {
                                // Undoes the transaction, logs and rethrows; the outer catch then
                                // logs the same exception again under its own tag.
                                transaction.Rollback();
                                TraceLogger.WriteException("MailSettingsDAO::SaveSettingToDB_1", x);
                                throw x;
                            }
                        }
                    }
                }
            }
            catch (Exception x)
            {
                TraceLogger.WriteException("MailSettingsDAO::SaveSettingToDB_2", x);
                throw x;
            }
        }

        /// <summary>
        /// Return the SQL statements to create all required DB tables
        /// Override this method if other tables are required.
        /// If a derived class adds new tables or fields then it must increment the
        /// version number so that new clients can be upgraded seamlessly.
        /// </summary>
        protected override List<String> GetCreateSQL()
        {
            // Return the sql statements that will create all local tables
            return new List<string>
            {
                "CREATE TABLE IF NOT EXISTS tblMailSettings(KeyEntry TEXT NOT NULL PRIMARY KEY, ValueEntry TEXT NOT NULL);"
            };
        }

        /// <summary>
        /// The settings table keeps no history per version, so a slave behind the master is told
        /// that the whole settings table is to be read again.
        /// </summary>
        protected override void GetDataUpdateSummaryFromDAO(int slaveVersion, int masterVersion, out List<DataSynchSummary> dataUpdateSummaryList)
        {
            // Left empty when the versions match, so an up-to-date slave gets nothing to do.
            dataUpdateSummaryList = new List<DataSynchSummary>();
            if (slaveVersion != masterVersion)
            {
                int version;
                SettingsCollection settings;
                // GetSettings reloads the cache from the table first, so the count is the current
                // number of rows, not the number of keys the cache happened to hold.
                GetSettings(out version, out settings);
                dataUpdateSummaryList.Add(new DataSynchSummary(cSettingsTableName, settings.Count));
            }
        }

        /// <summary>
        /// Return the file name of the database used to manage offline sync information
        /// </summary>
        protected override String GetDatabaseFile()
        {
            return "SystemData.db";
        }

        /// <summary>
        /// Same read-through as GetSetting, except that the cached text is Base64 and is decoded on
        /// every read; SaveSettingBase64 caches the encoded form so both paths agree.
        /// </summary>
        private string GetSettingBase64(string key)
        {
            lock (mSynchObj)
            {
                if (!mMailSettingsData.ContainsKey(key))
                {
                    mMailSettingsData[key] = GetSettingFromDB(cSettingsTableName, key);
                }
                return mMailSettingsData[key].ConvertFromBase64();
            }
        }

        /// <summary>
        /// Read-through cache: a key missing from the cache is fetched once from the database and
        /// stored, even when a missing row makes the result an empty string. A missing key
        /// therefore reaches the typed getters as an empty string.
        /// </summary>
        private string GetSetting(string key)
        {
            lock (mSynchObj)
            {
                if (!mMailSettingsData.ContainsKey(key))
                {
                    mMailSettingsData[key] = GetSettingFromDB(cSettingsTableName, key);
                }
                return mMailSettingsData[key];
            }
        }

        /// <summary>
        /// Booleans are stored as True or False, the text that the Boolean.Parse and TryParse
        /// getters read back.
        /// </summary>
        private void SaveSetting(string strKey, bool bValue)
        {
            SaveSetting(strKey, bValue.ToString(CultureInfo.InvariantCulture));
        }
        /// <summary>
        /// Written with the invariant culture so that the digits parse back the same way whatever
        /// the machine's culture is.
        /// </summary>
        private void SaveSetting(string strKey, int iValue)
        {
            SaveSetting(strKey, iValue.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Writes the database first and the cache second, so a failed write throws before the
        /// cache changes. Because the database write only updates existing rows, a key without a
        /// row still ends up in the cache and is served from there until the cache is next
        /// refreshed from the table.
        /// </summary>
        private void SaveSetting(string key, string val)
        {
            SaveSettingToDB(cSettingsTableName, key, val);
            if (mMailSettingsData.ContainsKey(key))
            { mMailSettingsData[key] = val; }
            else
            { mMailSettingsData.Add(key, val); }
        }
        /// <summary>
        /// Encodes once and stores the encoded text in both the database and the cache, which is
        /// what GetSettingBase64 expects to decode.
        /// </summary>
        private void SaveSettingBase64(string key, string val)
        {
            string base64String = val.ConvertToBase64();
            SaveSettingToDB(cSettingsTableName, key, base64String);
            if (mMailSettingsData.ContainsKey(key))
            {
                mMailSettingsData[key] = base64String;
            }
            else
            {
                mMailSettingsData.Add(key, base64String);
            }
        }

        /// <summary>
        /// Get the client details - used when talking to master
        /// </summary>
        public ClientDetails GetAccountDetails()
        {
            // Five separate cached reads; any key without a row leaves an empty string in its
            // field.
            return new ClientDetails()
            {
                AccountName = GetSetting("ClientDetailsAccountName"),
                AccountID = GetSetting("ClientDetailsAccountID"),
                Password = GetSetting("ClientDetailsPassword"),
                EmailAddress = GetSetting("ClientDetailsEmailAddress"),
                LicenseKey = GetSetting("ClientDetailsLicenseKey")
            };
        }

        /// <summary>
        /// Determine if the current client account details are valid - ie has a valid license key
        /// </summary>
        public bool ValidAccountDetails()
        {
            return GetAccountDetails().ValidLicenseKey;
        }

        /// <summary>
        /// Set the client account details - used when creating the client account
        /// </summary>
        public void SetAccountDetails(ClientDetails clientDetails)
        {
            // Each field is its own database transaction, so a failure part way through leaves the
            // earlier fields saved and the later ones unchanged, and each successful write also
            // increments the version.
            SaveSetting("ClientDetailsAccountName", clientDetails.AccountName);
            SaveSetting("ClientDetailsAccountID", clientDetails.AccountID);
            SaveSetting("ClientDetailsPassword", clientDetails.Password);
            SaveSetting("ClientDetailsEmailAddress", clientDetails.EmailAddress);
            SaveSetting("ClientDetailsLicenseKey", clientDetails.LicenseKey);
        }

        /// <summary>
        /// Get the base directory for the encore client installation
        /// </summary>
        public string GetEncoreBaseDir()
        {
            // Comes from HelperUtils, not from the settings table, so SaveSettings and sync never
            // change it.
            return HelperUtils.EncoreBaseDir;
        }

        /// <summary>
        /// Get the base folder for the mailbox repository
        /// </summary>
        public string GetMailBoxRepositoryBaseFolder()
        {
            // Returned as stored; an empty value gets no default, unlike
            // GetBackupLocationDirectory.
            return GetSetting("MailBoxRepositoryBaseFolder");
        }

        /// <summary>
        /// Get the base directory for the folder where mail messages are placed by the clients mail component
        /// for processing by the communications service
        /// </summary>
        public string GetEncoreClientMailMsgPickUpBaseDir()
        {
            // This base folder also feeds the router, delivery and gateway folder getters below.
            return GetSetting("EncoreClientMailMsgPickUpBaseDir");
        }

        /// <summary>
        /// Get the directory where mail messages will be placed by the client router
        /// for processing by the communications service
        /// </summary>
        public string GetEncoreClientMailRouterMsgPickUpDir()
        {
            // Example: a base of C:\Pickup gives C:\Pickup\RouterMsg, while a missing setting
            // gives just \RouterMsg. The delivery and gateway folders follow the same rule.
            return GetSetting("EncoreClientMailMsgPickUpBaseDir") + "\\RouterMsg";
        }

        /// <summary>
        /// Get the directory where mail messages will be placed by the client pop3/imap server
        /// for processing by the communications service
        /// </summary>
        public string GetEncoreClientMailDeliveryMsgPickUpDir()
        {
            return GetSetting("EncoreClientMailMsgPickUpBaseDir") + "\\MailDeliveryMsg";
        }

        public string GetEncoreClientMailGatewayMsgPickUpDir()
        {
            // Same base folder as the router and delivery folders, with a GatewayMsg subfolder.
            return GetSetting("EncoreClientMailMsgPickUpBaseDir") + "\\GatewayMsg";
        }

        /// <summary>
        /// Get the base directory for the folder where folder synchronisation messages are placed by the clients comms component
        /// for processing by the communications service
        /// </summary>
        public string GetEncoreClientCommsMsgPickUpBaseDir()
        {
            return GetSetting("EncoreClientCommsMsgPickUpBaseDir");
        }

        /// <summary>
        /// Get the directory where server comms messages will be placed by the client folder sync component
        /// for processing by the communications service
        /// </summary>
        public string GetEncoreClientCommsMsgForCommsPickUpDir()
        {
            // Built on the comms base folder, not on the mail pick-up base.
            return GetSetting("EncoreClientCommsMsgPickUpBaseDir") + "\\CommsMsg";
        }

        /// <summary>
        /// Reloads the cache from the table and sets settings to the cache field itself rather than
        /// to a new collection, along with the current version.
        /// </summary>
        public void GetSettings(out int version, out SettingsCollection settings)
        {
            using (TraceLogger.LogEntryExit(4, "MailSettingsDAO::GetSettings", "Version[{0}]", DbVersion))
            {
                RefreshMailSettingsDataFromDB();

                settings = mMailSettingsData;
                version = DbVersion;
            }
        }

        public void SaveSettings(int version, SettingsCollection settings)
        {
            using (TraceLogger.LogEntryExit(4, "MailSettingsDAO::SaveSettings", "Version[{0}]", version))
            {
                // C# locks are reentrant, so SaveSettingToDB taking the same lock inside the loop
                // does not block this thread.
                lock (mSynchObj)
                {
                    // Clear the values held in memory
                    mMailSettingsData.Clear();

                    // Each pair goes through SaveSettingToDB, so only keys that already have a row
                    // change, and each successful save bumps the version before SetDbVersion
                    // overwrites it.
                    foreach (KeyValuePair<string, string> mailSetting in settings)
                    {
                        // A failed key is logged and skipped so that the rest of the settings are
                        // still applied.
                        try
                        {
                            // Save to database
                            SaveSettingToDB(cSettingsTableName, mailSetting.Key, mailSetting.Value);
                            mMailSettingsData.Add(mailSetting.Key, mailSetting.Value);
                        }
                        catch (Exception x)
                        {
                            TraceLogger.WriteException("MailSettingsDAO::SaveSettings", x);
                        }
                    }
                    // Runs even when some keys failed, so the version always ends up as the one
                    // passed in.
                    SetDbVersion(version);
                }
            }
        }

        public string GetWebBaseFolder()
        {
            return GetSetting("WebBaseFolder");
        }

        public int GetWebServerPort()
        {
            // int.Parse throws FormatException when the setting is missing, because GetSetting
            // then returns an empty string; the same holds for each int.Parse and bool.Parse
            // getter in this class.
            return int.Parse(GetSetting("WebServerPort"));
        }

        public void SetWebServerPort(int port)
        {
            SaveSetting("WebServerPort", port.ToString());
        }

        public int GetPop3Port()
        {
            return int.Parse(GetSetting("Pop3Port"));
        }

        public void SetPop3Port(int port)
        {
            SaveSetting("Pop3Port", port.ToString());
        }

        public int GetPop3PortTLS()
        {
            int port;
            // A missing or non-numeric value falls back to the built-in TLS default instead of
            // throwing, unlike the plain port getters.
            if(!int.TryParse(GetSetting("Pop3PortTLS"), out port))
            {
                port = EncoreClientSettings.POP3_PORT_TLS_DEFAULT;
            }
            return port;
        }

        public void SetPop3PortTLS(int port)
        {
            SaveSetting("Pop3PortTLS", port.ToString());
        }

        public int GetPop3MaxConnections()
        {
            return int.Parse(GetSetting("Pop3MaxConnections"));
        }

        public int GetPop3MaxConnectionsPerIP()
        {
            return int.Parse(GetSetting("Pop3MaxConnectionsPerIP"));
        }

        public int GetPop3SessionIdleTimeout()
        {
            return int.Parse(GetSetting("Pop3SessionIdleTimeout"));
        }

        public int GetPop3MaxBadCommands()
        {
            return int.Parse(GetSetting("Pop3MaxBadCommands"));
        }

        public string GetPop3GreetingText()
        {
            // Returned as stored, empty when the key has no row.
            return GetSetting("Pop3GreetingText");
        }

        public void SetPop3GreetingText(string greeting)
        {
            SaveSetting("Pop3GreetingText", greeting);
        }
        public int GetImap4Port()
        {
            return int.Parse(GetSetting("Imap4Port"));
        }

        public void SetImap4Port(int port)
        {
            SaveSetting("Imap4Port", port.ToString());
        }

        public int GetImap4PortTLS()
        {
            int port;
            if (!int.TryParse(GetSetting("Imap4PortTLS"), out port))
            {
                port = EncoreClientSettings.IMAP4_PORT_TLS_DEFAULT;
            }
            return port;
        }

        public void SetImap4PortTLS(int port)
        {
            SaveSetting("Imap4PortTLS", port.ToString());
        }

        public int GetImapMaxConnections()
        {
            return int.Parse(GetSetting("ImapMaxConnections"));
        }

        public int GetImapMaxConnectionsPerIP()
        {
            return int.Parse(GetSetting("ImapMaxConnectionsPerIP"));
        }

        public int GetImapSessionIdleTimeout()
        {
            return int.Parse(GetSetting("ImapSessionIdleTimeout"));
        }

        public int GetImapMaxBadCommands()
        {
            return int.Parse(GetSetting("ImapMaxBadCommands"));
        }

        public string GetImapGreetingText()
        {
            return GetSetting("ImapGreetingText");
        }

        public void SetImapGreetingText(string greeting)
        {
            SaveSetting("ImapGreetingText", greeting);
        }

        public int GetSmtpPort()
        {
            return int.Parse(GetSetting("SmtpPort"));
        }

        public void SetSmtpPort(int port)
        {
            SaveSetting("SmtpPort", port.ToString());
        }

        public int GetSmtpPortTLS()
        {
            int port;
            if (!int.TryParse(GetSetting("SmtpPortTLS"), out port))
            {
                port = EncoreClientSettings.SMTP_PORT_TLS_DEFAULT;
            }
            return port;
        }

        public void SetSmtpPortTLS(int port)
        {
            SaveSetting("SmtpPortTLS", port.ToString());
        }

        public string GetSmtpGreetingText()
        {
            return GetSetting("SmtpGreetingText");
        }

        public void SetSmtpGreetingText(string greeting)
        {
            SaveSetting("SmtpGreetingText", greeting);
        }

        public bool GetSmtpAuthRequired()
        {
            // bool.Parse accepts True or False in any letter case and throws on anything else,
            // including the empty string of a missing key.
            return bool.Parse(GetSetting("SmtpAuthRequired"));
        }

        public void SetSmtpAuthRequired(bool setting)
        {
            // setting.ToString() gives True or False, the same text the bool overload of
            // SaveSetting writes.
            SaveSetting("SmtpAuthRequired", setting.ToString());
        }

        public int GetSmtpMaxMessageSize()
        {
            return int.Parse(GetSetting("SmtpMaxMessageSize"));
        }

        public void SetSmtpMaxMessageSize(int size)
        {
            SaveSetting("SmtpMaxMessageSize", size.ToString());
        }

        public string GetDefaultUserName()
        {
            return GetSetting("DefaultUserName");
        }

        public void SetDefaultUserName(string userName)
        {
            SaveSetting("DefaultUserName", userName);
        }

        public string GetLocalDomainList()
        {
            return GetSetting("LocalDomainList");
        }

        public void SetLocalDomainList(string domainList)
        {
            SaveSetting("LocalDomainList", domainList);
        }

        public List<string> GetAPNList()
        {
            // Split on commas with no trimming: an empty setting gives a list holding one empty
            // string, and "a, b" gives "a" and " b".
            return new List<string>(GetSetting("APNList").Split(','));
        }

        public string GetSupportEmail()
        {
            return GetSetting("SupportEmail");
        }

        public void SetSupportEmail(string supportEmail)
        {
            SaveSetting("SupportEmail", supportEmail);
        }

        public string GetSupportTelephone()
        {
            return GetSetting("SupportTelephone");
        }

        public string GetSupportFax()
        {
            return GetSetting("SupportFax");
        }

        public string GetPostmaster()
        {
            return GetSetting("Postmaster");
        }

        public void SetPostmaster(string strPostmaster)
        {
            SaveSetting("Postmaster", strPostmaster);
        }

        public bool GetAutoStartClientComms()
        {
            return bool.Parse(GetSetting("AutoStartClientComms"));
        }

        public void SetAutoStartClientComms(bool bAutoStartClientComms)
        {
            SaveSetting("AutoStartClientComms", bAutoStartClientComms.ToString());
        }

        public bool GetExportChanges()
        {
            return bool.Parse(GetSetting("ExportChanges"));
        }

        public void SetExportChanges(bool bExportChanges)
        {
            SaveSetting("ExportChanges", bExportChanges.ToString());
        }

        public bool GetEnableScheduler()
        {
            bool bEnableScheduler = true;
            Boolean.TryParse(GetSetting("EnableScheduler"), out bEnableScheduler);
            return bEnableScheduler;
        }

        public void SetEnableScheduler(bool bEnableScheduler)
        {
            SaveSetting("EnableScheduler", bEnableScheduler);
        }

        public List<string> GetPrefixes()
        {
            // The text format belongs to JobHelpers; SetPrefixes writes through the matching
            // JobHelpers call, so the two stay in step.
            return JobHelpers.ListToStringList(GetSetting("Prefixes"));
        }

        public void SetPrefixes(List<string> lstrPrefixes)
        {
            SaveSetting("Prefixes", JobHelpers.StringListToString(lstrPrefixes));
        }

        public List<string> GetNumbers()
        {
            return JobHelpers.ListToStringList(GetSetting("Numbers"));
        }

        public void SetNumbers(List<string> lstrNumbers)
        {
            SaveSetting("Numbers", JobHelpers.StringListToString(lstrNumbers));
        }

        public bool GetFixupUsers()
        {
            // False unless the stored text parses as true, so a missing key reads as false.
            bool bFixupUsers = false;
            Boolean.TryParse(GetSetting("FixupUsers"), out bFixupUsers);
            return bFixupUsers;
        }

        public void SetFixupUsers(bool bFixupUsers)
        {
            SaveSetting("FixupUsers", bFixupUsers);
        }

        public bool GetEnableAlerts()
        {
            bool bEnableAlerts = true;
            Boolean.TryParse(GetSetting("EnableAlerts"), out bEnableAlerts);
            return bEnableAlerts;
        }

        public void SetEnableAlerts(bool bEnableAlerts)
        {
            SaveSetting("EnableAlerts", bEnableAlerts);
        }

        public int GetRetentionLimit()
        {
            int iRetentionLimit = 0;
            // A missing or non-numeric value gives the built-in default, while a stored zero or
            // negative number is returned as it is.
            if (!Int32.TryParse(GetSetting("RetentionLimit"), out iRetentionLimit))
            {
                iRetentionLimit = EncoreClientSettings.RETENTION_LIMIT_DEFAULT;
            }
            return iRetentionLimit;
        }

        public void SetRetentionLimit(int iRetentionLimit)
        {
            SaveSetting("RetentionLimit", iRetentionLimit);
        }

        public int GetBackupLimit()
        {
            int iBackupLimit = 0;
            if (!Int32.TryParse(GetSetting("BackupLimit"), out iBackupLimit))
            {
                iBackupLimit = EncoreClientSettings.BACKUP_LIMIT_DEFAULT;
            }
            return iBackupLimit;
        }

        public void SetBackupLimit(int iBackupLimit)
        {
            SaveSetting("BackupLimit", iBackupLimit);
        }

        public bool GetWaitingForConfig()
        {
            bool bWaitingForConfig = false;
            Boolean.TryParse(GetSetting("WaitingForConfig"), out bWaitingForConfig);
            return bWaitingForConfig;
        }

        public void SetWaitingForConfig(bool bWaitingForConfig)
        {
            SaveSetting("WaitingForConfig", bWaitingForConfig);
        }

        public string GetAltSupportEmail()
        {
            return GetSetting("AltSupportEmail");
        }

        public void SetAltSupportEmail(string strAltSupportEmail)
        {
            SaveSetting("AltSupportEmail", strAltSupportEmail);
        }

        public string GetAltSupportTelephone()
        {
            return GetSetting("AltSupportTelephone");
        }

        public void SetAltSupportTelephone(string strAltSupportTelephone)
        {
            SaveSetting("AltSupportTelephone", strAltSupportTelephone);
        }

        public string GetAltSupportFax()
        {
            return GetSetting("AltSupportFax");
        }

        public void SetAltSupportFax(string strAltSupportFax)
        {
            SaveSetting("AltSupportFax", strAltSupportFax);
        }

        public bool GetUseAltSupport()
        {
            bool bUseAltSupport = false;
            Boolean.TryParse(GetSetting("UseAltSupport"), out bUseAltSupport);
            return bUseAltSupport;
        }

        public void SetUseAltSupport(bool bUseAltSupport)
        {
            SaveSetting("UseAltSupport", bUseAltSupport);
        }

        public bool GetMailboxIntegrityEnabled()
        {
            bool mailboxIntegrityEnabled = true;
            Boolean.TryParse(GetSetting("MailboxIntegrityEnabled"), out mailboxIntegrityEnabled);
            return mailboxIntegrityEnabled;
        }

        public void SetMailboxIntegrityEnabled(bool mailboxIntegrityEnabled)
        {
            SaveSetting("MailboxIntegrityEnabled", mailboxIntegrityEnabled);
        }

        public ConfigState GetConfigDownloaded()
        {
            // SetConfigDownloaded stores the member name; Enum.Parse throws on a missing key
            // because the empty string names no member.
            return (ConfigState)Enum.Parse(typeof(ConfigState), GetSetting("ConfigDownloaded"));
        }

        public void SetConfigDownloaded(ConfigState eConfig)
        {
            SaveSetting("ConfigDownloaded", eConfig.ToString());
        }

        public bool GetHashedPasswords()
        {
            bool bHashedPasswords = false;
            Boolean.TryParse(GetSetting("HashedPasswords"), out bHashedPasswords);
            return bHashedPasswords;
        }

        public void SetHashedPasswords(bool bHashedPasswords)
        {
            SaveSetting("HashedPasswords", bHashedPasswords);
        }

        public bool GetIxmerenEnabled()
        {
            bool bIxmerenEnabled = false;
            Boolean.TryParse(GetSetting("IxmerenEnabled"), out bIxmerenEnabled);
            return bIxmerenEnabled;
        }

        public void SetIxmerenEnabled(bool bIxmerenEnabled)
        {
            SaveSetting("IxmerenEnabled", bIxmerenEnabled);
        }

        public bool GetIxmerenPOP3Sync()
        {
            bool pop3Sync = true;
            Boolean.TryParse(GetSetting("IxmerenPOP3Sync"), out pop3Sync);
            return pop3Sync;
        }

        public void SetIxmerenPOP3Sync(bool bIxmerenPOP3Sync)
        {
            SaveSetting("IxmerenPOP3Sync", bIxmerenPOP3Sync);
        }
        public string GetIxmerenAddress()
        {
            return GetSetting("IxmerenAddress");
        }

        public void SetIxmerenAddress(string strIxmerenAddress)
        {
            SaveSetting("IxmerenAddress", strIxmerenAddress);
        }

        public int GetIxmerenPort()
        {
            int iIxmerenPort = EncoreClientSettings.IXMEREN_PORT;
            Int32.TryParse(GetSetting("IxmerenPort"), out iIxmerenPort);
            return iIxmerenPort;
        }

        public void SetIxmerenPort(int iIxmerenPort)
        {
            SaveSetting("IxmerenPort", iIxmerenPort);
        }

        public int GetSyncActiveDays()
        {
            int iSyncActiveDays = EncoreClientSettings.SYNC_ACTIVE_DAYS;
            Int32.TryParse(GetSetting("SyncActiveDays"), out iSyncActiveDays);
            return iSyncActiveDays;
        }

        public void SetSyncActiveDays(int iSyncActiveDays)
        {
            SaveSetting("SyncActiveDays", iSyncActiveDays);
        }

        /// <summary>
        /// Returns one IxmerenInstance per entity found. On any exception it logs and returns what
        /// was collected so far, which is empty if discovery itself failed.
        /// </summary>
        public List<IxmerenInstance> DiscoverIxmeren()
        {
            List<IxmerenInstance> instances = new List<IxmerenInstance>();
            try
            {
                // discover one or more Ixmeren P2P instances
                IEnumerable<Entity> entities = Client.FindPacketStores();
                if (entities.Count() > 0)
                {
                    Logger.LogEssential(string.Format("{0} Ixmeren instance(s) found", entities.Count()));
                    foreach (Entity entity in entities)
                    {
                        // The entity's Peer becomes the instance's Address; account, port and
                        // machine are copied across by name.
                        IxmerenInstance instance = new IxmerenInstance();
                        instance.Account = entity.Account;
                        instance.Address = entity.Peer;
                        instance.Port = entity.Port;
                        instance.Machine = entity.Machine;
                        instances.Add(instance);
                    }
                }
                else
                {
                    Logger.LogEssential("No Ixmeren instances found");
                }
            }
            catch (Exception x)
            {
                Logger.LogException("DiscoverIxmeren", x);
            }
            return instances;
        }

        /// <summary>
        /// Returns true only if TestConnection returns without throwing. The store is asked at
        /// "http://address:port", for example "http://host:54321".
        /// </summary>
        public bool TestIxmeren(string address, int port)
        {
            // Starts false and becomes true only after the connection test completes without
            // throwing.
            bool bOk = false;
            Logger.LogEssential(string.Format("Testing Ixmeren [{0}][{1}]", address, port));
            try
            {
                string tempPath = HelperUtils.IxmerenDropDir; // temp path enough as we're only testing
                Client client = new Client(Ixmeren.PacketStore.ClientLib.Services.Mail, tempPath, string.Format("http://{0}:{1}", address, port));
                // Blocks the calling thread until the async test finishes;
                // GetAwaiter().GetResult() rethrows the test's own exception rather than wrapping
                // it, and the catch below turns any exception into false.
                client.TestConnection().GetAwaiter().GetResult();
                bOk = true;
            }
            catch (Exception x)
            {
                Logger.LogException("TestIxmeren", x);
            }
            return bOk;
        }

        /// <summary>
        /// Computed on every call from two stored settings, so changing either the account ID or
        /// the journaling key can change the result.
        /// </summary>
        public bool GetJournalingEnabled()
        {
            string accountID = GetAccountDetails().AccountID;
            string journalingKey = GetJournalingKey();
            return FNVHelper.ValidateJournalingKey(accountID, journalingKey);
        }

        public string GetJournalingKey()
        {
            return GetSetting("JournalingKey");
        }

        public void SetJournalingKey(string journalingKey)
        {
            // Saved as given; GetJournalingEnabled checks it against the account ID each time it
            // is asked.
            SaveSetting("JournalingKey", journalingKey);
        }

        /// <summary>
        /// Same scheme as GetJournalingEnabled, with the temporary-accounts key checked against the
        /// account ID.
        /// </summary>
        public bool GetTemporaryAccountsEnabled()
        {
            string accountID = GetAccountDetails().AccountID;
            string temporaryAccountsKey = GetTemporaryAccountsKey();
            return FNVHelper.ValidateTemporaryAccountsKey(accountID, temporaryAccountsKey);
        }

        public string GetTemporaryAccountsKey()
        {
            return GetSetting("TemporaryAccountsKey");
        }

        public void SetTemporaryAccountsKey(string temporaryAccountsKey)
        {
            SaveSetting("TemporaryAccountsKey", temporaryAccountsKey);
        }

        public string GetTemporaryAccountsTemplateBody()
        {
            // Decoded on every read; SetTemporaryAccountsTemplateBody decides what is stored when
            // the template is empty.
            return GetSettingBase64("TemporaryAccountsTemplateBody");
        }

        public void SetTemporaryAccountsTemplateBody(string temporaryAccountsTemplateBody)
        {
            // Apply hardcoded template if supplied template is empty
            if (temporaryAccountsTemplateBody == string.Empty)
            {
                // Only an exactly empty string is replaced; null is not equal to string.Empty and
                // is passed on unchanged.
                temporaryAccountsTemplateBody = Resources.TemporaryAccountsTemplateBody;
            }

            SaveSettingBase64("TemporaryAccountsTemplateBody", temporaryAccountsTemplateBody);
        }

        public string GetTemporaryAccountsTemplateSubject()
        {
            return GetSettingBase64("TemporaryAccountsTemplateSubject");
        }

        public void SetTemporaryAccountsTemplateSubject(string temporaryAccountsTemplateSubject)
        {
            // Apply hardcoded template if supplied template is empty
            if (temporaryAccountsTemplateSubject == string.Empty)
            {
                temporaryAccountsTemplateSubject = Resources.TemporaryAccountsTemplateSubject;
            }

            SaveSettingBase64("TemporaryAccountsTemplateSubject", temporaryAccountsTemplateSubject);
        }

        public Regions GetRegions()
        {
            // Reads whatever Regions.SaveToString wrote through SetRegions; UpgradeData calls this
            // at startup to compare versions.
            return Regions.LoadFromString(GetSetting("Regions"));
        }

        public void SetRegions(Regions regions)
        {
            // Also used by UpgradeData to install the built-in set, which bumps the database
            // version like any other save.
            SaveSetting("Regions", regions.SaveToString());
        }

        public bool GetServiceRestartAlert()
        {
            bool serviceRestartAlert = true;
            Boolean.TryParse(GetSetting("ServiceRestartAlert"), out serviceRestartAlert);
            return serviceRestartAlert;
        }

        public void SetServiceRestartAlert(bool serviceRestartAlert)
        {
            SaveSetting("ServiceRestartAlert", serviceRestartAlert);
        }

        public string GetServiceRestartAlertRecipients()
        {
            return GetSetting("ServiceRestartAlertRecipients");
        }

        public void SetServiceRestartAlertRecipients(string serviceRestartAlertRecipients)
        {
            SaveSetting("ServiceRestartAlertRecipients", serviceRestartAlertRecipients);
        }

        public string GetClientType()
        {
            return GetSetting("ClientType");
        }

        public void SetClientType(string clientType)
        {
            SaveSetting("ClientType", clientType);
        }

        public string GetClientVersion()
        {
            return GetSetting("ClientVersion");
        }

        public void SetClientVersion(string clientVersion)
        {
            SaveSetting("ClientVersion", clientVersion);
        }

        public LDAPSettings GetLDAPSettings()
        {
            // Round-trips through LDAPSettings.LoadFromString and SaveToString, as Regions does.
            return LDAPSettings.LoadFromString(GetSetting("LDAPSettings"));
        }

        public void SetLDAPSettings(LDAPSettings ldapSettings)
        {
            SaveSetting("LDAPSettings", ldapSettings.SaveToString());
        }

        public bool GetMailbagEncryption()
        {
            // A missing or unparsable value yields true, which the fallback branch sets
            // explicitly.
            bool encryption = true;
            if (!Boolean.TryParse(GetSetting("MailbagEncryption"), out encryption))
            {
                encryption = true;
            }
            return encryption;
        }

        public void SetMailbagEncryption(bool mailbagEncryption)
        {
            SaveSetting("MailbagEncryption", mailbagEncryption);
        }

        public bool GetEnableAutoHold()
        {
            bool enableAutoHold = false;
            Boolean.TryParse(GetSetting("EnableAutoHold"), out enableAutoHold);
            return enableAutoHold;
        }

        public void SetEnableAutoHold(bool enableAutoHold)
        {
            SaveSetting("EnableAutoHold", enableAutoHold);
        }

        public bool GetEnableTLS()
        {
            bool enableTLS = true;
            Boolean.TryParse(GetSetting("EnableTLS"), out enableTLS);
            return enableTLS;
        }

        public void SetEnableTLS(bool enableTLS)
        {
            SaveSetting("EnableTLS", enableTLS);
        }

        public bool GetClientJournalingEnabled()
        {
            bool bClientJournalingEnabled = false;
            Boolean.TryParse(GetSetting("ClientJournalingEnabled"), out bClientJournalingEnabled);
            return bClientJournalingEnabled;
        }

        public void SetClientJournalingEnabled(bool clientJournalingEnabled)
        {
            SaveSetting("ClientJournalingEnabled", clientJournalingEnabled);
        }

        public string GetClientJournalingExclusions()
        {
            return GetSetting("ClientJournalingExclusions");
        }

        public void SetClientJournalingExclusions(string clientJournalingExclusions)
        {
            SaveSetting("ClientJournalingExclusions", clientJournalingExclusions);
        }

        public string GetClientJournalingAccount()
        {
            return GetSetting("ClientJournalingAccount");
        }

        public void SetClientJournalingAccount(string clientJournalingAccount)
        {
            SaveSetting("ClientJournalingAccount", clientJournalingAccount);
        }

        public EncoreServicesEnum GetEncoreServices()
        {
            // SetEncoreServices stores a number such as "5". Enum.Parse accepts numeric text and
            // returns that value even when it matches no single named member. A missing key
            // throws.
            return (EncoreServicesEnum)Enum.Parse(typeof(EncoreServicesEnum), GetSetting("EncoreServices"));
        }

        public void SetEncoreServices(EncoreServicesEnum encoreServices)
        {
            SaveSetting("EncoreServices", ((int)encoreServices).ToString());
        }

        public bool GetAddressBookExported()
        {
            bool result = false;
            bool.TryParse(GetSetting("AddressBookExported"), out result);
            return result;
        }

        public void SetAddressBookExported(bool addressBookExportedStatus)
        {
            SaveSetting("AddressBookExported", addressBookExportedStatus);
        }

        public GTLicence GetLicence()
        {
            GTLicence licence = null;
            // The licence lives in a file under HostDataPath, not in the settings table.
            string licenceFilePath = HelperUtils.HostDataPath + @"\License.dat";
            try
            {
                // There are three outcomes. A file whose stored hash matches a hash of its
                // LicenceInformation section gives that licence. A mismatch gives a blank licence
                // named Invalid. A missing file gives a blank licence that is also saved through
                // SaveAccountLicence.
                if (File.Exists(licenceFilePath))
                {
                    JObject licenceObj = JObject.Parse(File.ReadAllText(licenceFilePath));
                    // The hash is recomputed from the LicenceInformation object and compared as a
                    // string with LicenceValidation.Hash.
                    if (licenceObj["LicenceValidation"]["Hash"].ToString() == GTLicence.GetShaHash((JObject)licenceObj["LicenceInformation"]))
                    {
                        // ToObject maps the LicenceInformation JSON onto GTLicence's properties
                        // using Json.NET's default rules.
                        licence = licenceObj["LicenceInformation"].ToObject<GTLicence>();
                    }
                    else
                    {
                        Logger.LogEssential("GetAccountLicense:: License invalid.");
                        licence = new GTLicence();
                        licence.LicenceName = "Invalid";
                    }
                }
                else
                {
                    Logger.LogEssential("GetAccountLicense:: Could not find license file at: " + licenceFilePath);
                    licence = new GTLicence();
                    licence.SaveAccountLicence();
                }
            }
            catch (Exception x)
            {
                // Unreadable JSON, a missing section or any other error gives a new blank licence,
                // so a failure path returns a licence object rather than null.
                Logger.LogException("GetAccountLicense:: Error getting license", x);
                licence = new GTLicence();
            }
            return licence;
        }

        public string GetBackupLocationDirectory()
        {
            // A missing key and a whitespace-only value both count as empty and give
            // HelperUtils.DefaultBackupLocation.
            String sDir = GetSetting("BackupLocationDirectory");
            // If is empty then supply the default location
            if (!string.IsNullOrWhiteSpace(sDir))
            { return sDir; }
            else
            { return HelperUtils.DefaultBackupLocation; }
        }

        public void SetBackupLocationDirectory(string backupLocationDirectory)
        {
            SaveSetting("BackupLocationDirectory", backupLocationDirectory);
        }

        public bool GetEnableMailbagRepair()
        {
            Boolean skip = true;
            Boolean.TryParse(GetSetting("EnableMailbagRepair"), out skip);
            return skip;
        }

        public void SetEnableMailbagRepair(bool enableMailbagRepair)
        {
            SaveSetting("EnableMailbagRepair", enableMailbagRepair);
        }

        public List<String> GetEncoreAllowedEntities()
        {
            return JobHelpers.ListToStringList(GetSetting("EncoreAllowedEntities"));
        }

        public void SetEncoreAllowedEntities(List<String> encoreAllowedEntities)
        {
            SaveSetting("EncoreAllowedEntities", JobHelpers.StringListToString(encoreAllowedEntities));
        }

        public string GetNetworkCredentials()
        {
            return GetSetting("NetworkCredentials");
        }

        public void SetNetworkCredentials(string blob)
        {
           // Stored as given, without the Base64 step used for the templates.
           SaveSetting("NetworkCredentials", blob);
        }

        public int GetSmtpMaxTransactions()
        {
            int smtpMaxTransactions;
            // Bounds are inclusive, so a value equal to either limit is kept. A value below the
            // minimum, above the maximum or unparsable gives the default.
            if (Int32.TryParse(GetSetting("SmtpMaxTransactions"), out smtpMaxTransactions))
            {
                if (smtpMaxTransactions < EncoreClientSettings.SmtpMaxTransactionsDefaultMinimum || smtpMaxTransactions > EncoreClientSettings.SmtpMaxTransactionsDefaultMaximum)
                {
                    smtpMaxTransactions = EncoreClientSettings.SmtpMaxTransactionsDefault;
                }
            }
            else
            {
                smtpMaxTransactions = EncoreClientSettings.SmtpMaxTransactionsDefault;
            }
            
            return smtpMaxTransactions;
        }

        public void SetSmtpMaxTransactions(int transactions)
        {
            SaveSetting("SmtpMaxTransactions", transactions);
        }

        public bool GetEnableInboxToINBOX()
        {
            bool enableInboxToINBOX = true;
            // The key is InboxToINBOX, without the Enable prefix of the method name.
            Boolean.TryParse(GetSetting("InboxToINBOX"), out enableInboxToINBOX);
            return enableInboxToINBOX;
        }

        public void SetEnableInboxToINBOX(bool enableInboxToINBOX)
        {
            SaveSetting("InboxToINBOX", enableInboxToINBOX);
        }

        public int GetDashboardTimeout()
        {
            int dashboardTimeout;
            // Missing or non-numeric text falls back to the built-in default, while any parsed
            // number, zero included, is returned as it is.
            if (!int.TryParse(GetSetting("DashboardTimeout"), out dashboardTimeout))
            {
                dashboardTimeout = EncoreClientSettings.DashboardTimeoutDefault;
            }
            return dashboardTimeout;
        }

        public void SetDashboardTimeout(int dashboardTimeout)
        {
            SaveSetting("DashboardTimeout", dashboardTimeout);
        }

        public bool GetDashboardTimeoutEnabled()
        {
            bool dashboardTimeoutEnabled = true;
            Boolean.TryParse(GetSetting("DashboardTimeoutEnabled"), out dashboardTimeoutEnabled);
            return dashboardTimeoutEnabled;
        }

        public void SetDashboardTimeoutEnabled(bool dashboardTimeoutEnabled)
        {
            SaveSetting("DashboardTimeoutEnabled", dashboardTimeoutEnabled);
        }

        public bool GetShowBackupDialog()
        {
            Boolean bResult = true;
            Boolean.TryParse(GetSetting("ShowBackupDialog"), out bResult);
            return bResult;
        }

        public void SetShowBackupDialog(bool showBackupDialog)
        {
            SaveSetting("ShowBackupDialog", showBackupDialog);
        }
    }
}
