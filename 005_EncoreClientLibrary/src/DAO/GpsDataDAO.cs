/*
 * Stores GPS fixes in one SQL table through a shared SQLDatabaseBase and tells subscribers when a
 * new fix has been written. GetInstance with a database builds the single instance and creates the
 * table if missing. The parameterless GetInstance then returns that instance or throws, and
 * ClearInstance lets the next call build a fresh one. SaveGpsEntry inserts or updates by ID,
 * writes an unset speed or course as NULL and stores timestamps in UTC, and raises the event only
 * after an insert succeeds. The query methods turn result rows into GPSEntryClient objects, and
 * the delete methods remove rows by ID or by scan time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreUtils;

namespace EncoreClientLibrary.DAO
{
    public class GpsDataDAO : IGpsDataDAO, IGpsDataOperations
    {
        #region private members

        private SQLDatabaseBase mSqlDatabase;
        /// <summary>
        /// IDGpsEntry is the key the database assigns on insert. Speed and Course are the only
        /// nullable value columns, which matches the NULL mapping in SaveGpsEntry. IF NOT EXISTS
        /// lets the create run harmlessly on every construction.
        /// </summary>
        private const string cCreateGpsDataTableString = "CREATE TABLE IF NOT EXISTS tblGpsData(IDGpsEntry INTEGER PRIMARY KEY, " +
            " SentToServer INTEGER NOT NULL, DataValid INTEGER NOT NULL, Latitude REAL NOT NULL, Longitude REAL NOT NULL, " +
            " Speed  REAL NULL, Course REAL NULL, GpsFixTimeStamp TEXT NOT NULL, ScanTimeStamp TEXT NOT NULL);";

        /// <summary>
        /// The single shared instance, typed as the interface so callers see only IGpsDataDAO
        /// members.
        /// </summary>
        private static IGpsDataDAO cGpsDataDAO;

        #endregion


        /// <summary>
        /// GetInstance
        /// </summary>
        /// <param name="sqlDatabase"></param>
        /// <returns></returns>
        public static IGpsDataDAO GetInstance(SQLDatabaseBase sqlDatabase)
        {
            TraceLogger.WriteLine(5, "GpsDataDAO::GetInstance");

            try
            {
                // Only the first call uses sqlDatabase; later calls return the existing instance
                // and ignore the argument.
                if (cGpsDataDAO == null)
                {
                    cGpsDataDAO = new GpsDataDAO(sqlDatabase);
                }
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("GpsDataDAO::GetInstance()", ex);
                throw ex;
            }

            return cGpsDataDAO;
        }


        /// <summary>
        /// GetInstance
        /// </summary>
        /// <returns></returns>
        public static IGpsDataDAO GetInstance()
        {
            if (cGpsDataDAO == null)
            {
                // Callers must first call the overload that takes a database, and must call it
                // again after ClearInstance.
                throw new Exception("GpsDataDAO::GetInstance() cGpsDataDAO not initialised");
            }

            return cGpsDataDAO;
        }

        internal static void ClearInstance()
        {
            // Drops the reference only; the next GetInstance(sqlDatabase) builds a new object and
            // runs the table create again.
            cGpsDataDAO = null;
        }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sqlDatabase"></param>
        private GpsDataDAO(SQLDatabaseBase sqlDatabase)
        {
            mSqlDatabase = sqlDatabase;

            CreateSQLTables();
        }


        /// <summary>
        /// OnGpsDataEvent
        /// </summary>
        public event GpsDataEventHandler OnGpsDataEvent;

        #region interface

        #region private methods


        private void CreateSQLTables()
        {
            List<string> commands = new List<string>();

            commands.Add(cCreateGpsDataTableString);

            mSqlDatabase.ExecuteCommands(commands);
        }

        #endregion


        public void FireOnGpsDataEvent(EventTypeEnum eEventType, GPSEntryClient gpsEntryClient)
        {
            using (TraceLogger.LogEntryExit(5, "GpsDataDAO::FireOnGpsDataEvent"))
            {
                if (OnGpsDataEvent != null)
                {
                    GpsDataEventArgs args = new GpsDataEventArgs(eEventType, gpsEntryClient);
                    // Each subscriber is started with BeginInvoke, an asynchronous delegate call
                    // on a pool thread, so this method returns without waiting and a slow handler
                    // does not hold up the others; all of them share one args object.
                    foreach (GpsDataEventHandler handler in OnGpsDataEvent.GetInvocationList())
                    {
                        handler.BeginInvoke(this, args, null, null);
                    }
                }
            }
        }


        /// <summary>
        /// SaveGpsEntry
        /// </summary>
        /// <param name="gpsEntry"></param>
        public int SaveGpsEntry(GPSEntryClient gpsEntry)
        {
            using (TraceLogger.LogEntryExit(5, "GpsDataDAO::SaveGpsEntry()"))
            {

                string message = string.Empty;
                SqlParameterList parameters = new SqlParameterList();
                EventTypeEnum eventType = EventTypeEnum.NotSet;


                // An ID of 0 means the entry is not stored yet, so it is inserted; any other ID
                // updates that row, and an ID with no matching row changes nothing.
                if (gpsEntry.IDGpsEntry == 0)
                {
                    message = "INSERT INTO tblGpsData(SentToServer, DataValid, Latitude, Longitude, " +
                        "Speed, Course, GpsFixTimeStamp, ScanTimeStamp) " +
                            "VALUES(@SentToServer, @DataValid, @Latitude, @Longitude, " +
                            "@Speed, @Course, @GpsFixTimeStamp, @ScanTimeStamp);";

                    eventType = EventTypeEnum.Insert;
                }
                else
                {
                    message = "UPDATE tblGpsData SET SentToServer=@SentToServer, " +
                                                    "DataValid=@DataValid, " +
                                                    "Latitude=@Latitude, " +
                                                    "Longitude=@Longitude, " +
                                                    "Speed=@Speed, " +
                                                    "Course=@Course, " +
                                                    "GpsFixTimeStamp=@GpsFixTimeStamp, " +
                                                    "ScanTimeStamp=@ScanTimeStamp " +
                                                    "WHERE IDGpsEntry=@IDGpsEntry;";

                    parameters.Add("@IDGpsEntry", gpsEntry.IDGpsEntry);

                    eventType = EventTypeEnum.Update;
                }

                parameters.Add("@SentToServer", gpsEntry.SentToServer);
                parameters.Add("@DataValid", gpsEntry.DataValid);
                parameters.Add("@Latitude", gpsEntry.Latitude);
                parameters.Add("@Longitude", gpsEntry.Longitude);

                // double.MaxValue marks an unknown speed and is written as NULL: Speed 12.5 is
                // stored as 12.5, while Speed double.MaxValue is stored as NULL. Course below
                // follows the same rule.
                if (gpsEntry.Speed == double.MaxValue)
                {
                    parameters.Add("@Speed", DBNull.Value);
                }
                else
                {
                    parameters.Add("@Speed", gpsEntry.Speed);
                }

                if (gpsEntry.Course == double.MaxValue)
                {
                    parameters.Add("@Course", DBNull.Value);
                }
                else
                {
                    parameters.Add("@Course", gpsEntry.Course);
                }

                // Both times are converted to UTC before storage, so a local time is shifted by
                // the machine's offset; for example 14:00 at UTC+2 is stored as 12:00.
                parameters.Add("@GpsFixTimeStamp", gpsEntry.GpsFixTimeStamp.ToUniversalTime());
                parameters.Add("@ScanTimeStamp", gpsEntry.ScanTimeStamp.ToUniversalTime());



                try
                {
                    // The same call serves insert and update. Its returned ID is used only for an
                    // insert, where it becomes the entry's new key. An update raises no event.
                    int iID = (int)mSqlDatabase.ExecuteNonQueryGetLastInsertID(message, parameters);

                    if (gpsEntry.IDGpsEntry == 0)
                    {
                        gpsEntry.IDGpsEntry = iID;
                    }

                    // fire this after record have actually been written to sql db
                    if (eventType == EventTypeEnum.Insert)
                    {
                        FireOnGpsDataEvent(eventType, gpsEntry);
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged and swallowed: a failed insert returns 0 and fires no
                    // event, and a failed update returns the unchanged ID.
                    TraceLogger.WriteException("GpsDataDAO::SaveGpsEntry()", ex);
                }
            }

            return gpsEntry.IDGpsEntry;
        }

        public void DeleteGpsEntry(int idGpsEntry)
        {
            using (TraceLogger.LogEntryExit(5, "GpsDataDAO::DeleteGpsEntry"))
            {
                SqlParameterList parameters = new SqlParameterList();

                parameters.Add("@IDGpsEntry", idGpsEntry);

                string message = "DELETE FROM tblGpsData WHERE (IDGpsEntry=@IDGpsEntry);";

                try
                {
                    // The ID this call returns is discarded. Errors are logged and not rethrown,
                    // so callers cannot tell whether a row was removed.
                    mSqlDatabase.ExecuteNonQueryGetLastInsertID(message, parameters);
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("GpsDataDAO::DeleteGpsEntry", ex);
                }
            }
        }


        public void DeleteOldGpsEntries(DateTime toTimeDate)
        {
            using (TraceLogger.LogEntryExit(5, "GpsDataDAO::DeleteOldGpsEntries"))
            {
                SqlParameterList parameters = new SqlParameterList();

                // Rows whose ScanTimeStamp is at or before this value are removed, so the bound
                // itself is included.
                parameters.Add("@ToTimeDate", toTimeDate);

                string message = "DELETE FROM tblGpsData WHERE (ScanTimeStamp <=@ToTimeDate);";

                try
                {
                    mSqlDatabase.ExecuteNonQueryGetLastInsertID(message, parameters);
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("GpsDataDAO::DeleteOldGpsEntries", ex);
                }
            }
        }

        /// <summary>
        /// GetGpsEntryByID
        /// </summary>
        /// <param name="idGpsEntry"></param>
        public GPSEntryClient GetGpsEntryByID(int idGpsEntry)
        {
            GPSEntryClient gpsEntryClient = null;

            using (TraceLogger.LogEntryExit(5, "GpsDataDAO::GetGpsEntryList"))
            {
                SqlParameterList parameters = new SqlParameterList();
                parameters.Add("@IDGpsEntry", idGpsEntry);

                string message = "SELECT * FROM tblGpsData WHERE (IDGpsEntry=@IDGpsEntry);";

                // Unlike in save and delete, query errors are not caught here and pass to the
                // caller; this holds for every query method below.
                DataTable dtGpsEntryList = mSqlDatabase.ExecuteQuery(message, parameters);

                // Returns null when no row has this ID.
                if (dtGpsEntryList.Rows.Count > 0)
                {
                    gpsEntryClient = new GPSEntryClient(dtGpsEntryList.Rows[0]);
                }
            }

            return gpsEntryClient;
        }

        /// <summary>
        /// GetGpsEntryList
        /// </summary>
        /// <returns></returns>
        public List<GPSEntryClient> GetGpsEntryList()
        {
            List<GPSEntryClient> gpsEntryClientList = new List<GPSEntryClient>();

            using (TraceLogger.LogEntryExit(5, "GpsDataDAO::GetGpsEntryList"))
            {
                SqlParameterList parameters = new SqlParameterList();

                // Returns the newest 100 rows by ID, highest first; older rows are left out even
                // when more exist.
                string message = "SELECT * FROM tblGpsData ORDER BY IDGpsEntry DESC LIMIT 100;";

                DataTable dtGpsEntryList = mSqlDatabase.ExecuteQuery(message, parameters);


                foreach (DataRow dr in dtGpsEntryList.Rows)
                {
                    gpsEntryClientList.Add(new GPSEntryClient(dr));
                }
            }

            return gpsEntryClientList;
        }

        /// <summary>
        /// GetGpsEntryListoSendToServer
        /// </summary>
        /// <returns></returns>
        public List<GPSEntryClient> GetGpsEntryListoSendToServer()
        {
            List<GPSEntryClient> gpsEntryClientList = new List<GPSEntryClient>();

            using (TraceLogger.LogEntryExit(5, "GpsDataDAO::GetGpsEntryListoSendToServer"))
            {
                SqlParameterList parameters = new SqlParameterList();

                // Returns every unsent row (SentToServer 0), oldest ID first, with no row limit.
                string message = "SELECT * FROM tblGpsData WHERE SentToServer=0 ORDER BY IDGpsEntry ASC;";

                DataTable dtGpsEntryList = mSqlDatabase.ExecuteQuery(message, parameters);


                foreach (DataRow dr in dtGpsEntryList.Rows)
                {
                    gpsEntryClientList.Add(new GPSEntryClient(dr));
                }
            }

            return gpsEntryClientList;
        }



        /// <summary>
        /// GetGpsEntryByDate
        /// </summary>
        /// <returns></returns>
        public List<GPSEntryClient> GetGpsEntryByDate(DateTime fromTimeDate, DateTime toTimeDate)
        {
            List<GPSEntryClient> gpsEntryClientList = new List<GPSEntryClient>();

            using (TraceLogger.LogEntryExit(5, "GpsDataDAO::GetGpsEntryByDate"))
            {
                SqlParameterList parameters = new SqlParameterList();

                parameters.Add("@FromTimeDate", fromTimeDate);
                parameters.Add("@ToTimeDate", toTimeDate);

                // Both bounds are inclusive, and results are ordered by ID rather than by time.
                string message = "SELECT * FROM tblGpsData WHERE (ScanTimeStamp >=@FromTimeDate) AND (ScanTimeStamp <=@ToTimeDate) ORDER BY IDGpsEntry ASC;";

                DataTable dtGpsEntryList = mSqlDatabase.ExecuteQuery(message, parameters);


                foreach (DataRow dr in dtGpsEntryList.Rows)
                {
                    gpsEntryClientList.Add(new GPSEntryClient(dr));
                }
            }

            return gpsEntryClientList;
        }


        /// <summary>
        /// GetLastEntry
        /// </summary>
        /// <returns></returns>
        public GPSEntryClient GetLastEntry()
        {
            GPSEntryClient gpsEntryClient = null;

            using (TraceLogger.LogEntryExit(5, "GpsDataDAO::GetLastEntry"))
            {
                SqlParameterList parameters = new SqlParameterList();

                // LIMIT 0,1 skips no rows and returns one, so the result is the entry with the
                // highest ID, or null when the table is empty.
                string message = "SELECT * FROM tblGpsData ORDER BY IDGpsEntry DESC Limit 0,1;";
                DataTable dtGpsEntryList = mSqlDatabase.ExecuteQuery(message, parameters);

                if (dtGpsEntryList.Rows.Count > 0)
                {
                    gpsEntryClient = new GPSEntryClient(dtGpsEntryList.Rows[0]);
                }
            }

            return gpsEntryClient;
        }

        #endregion
    }
}
