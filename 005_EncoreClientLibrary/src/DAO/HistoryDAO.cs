/*
 * Records one row per client message in tblClientMessages and answers quota questions from those
 * rows. A single shared instance is created by the first GetInstance call that takes a database;
 * the parameterless GetInstance only returns it. AddClientMessage inserts a row, writes back the
 * new id and raises OnClientMessageEvent asynchronously. GetRemainingQuota counts or sums a user's
 * rows since the start of the current week or month and subtracts that from a limit.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EncoreClientLibrary.Types;
using EncoreClientLibrary.Interfaces;
using Ixmeren.TraceLib;

namespace EncoreClientLibrary.DAO
{
    /// <summary>
    /// DAO for client message history
    /// </summary>
    public class HistoryDAO : IHistory, IHistoryOperations
    {
        /// <summary>
        /// Shared instance. Once set, later GetInstance calls return it regardless of the database
        /// or flag they pass.
        /// </summary>
        private static IHistory _historyDAO;
        protected SQLDatabaseBase mSqlDatabase;

        #region Public Event handler

        public event ClientMessageEventHandler OnClientMessageEvent;

        #endregion Public Event handler

        #region constants

        private const string CLIENTMESSAGE_SQL = "CREATE TABLE IF NOT EXISTS tblClientMessages(" +
                                                 "IDClientMessage INTEGER PRIMARY KEY, " +
                                                 "IDUserData INTEGER NOT NULL, " +
                                                 "Created TEXT NOT NULL, " +
                                                 "MTS_ID TEXT NOT NULL, " +
                                                 "Sender TEXT NOT NULL, " +
                                                 "Subject TEXT NOT NULL, " +
                                                 "TimeStamp TEXT NOT NULL, " +
                                                 "Size INTEGER NOT NULL, " +
                                                 "Recipients TEXT NOT NULL, " +
                                                 "Attachments INTEGER NOT NULL);";

        #endregion constants


        /// <summary>
        /// Only the first successful call's arguments take effect. A construction error is logged
        /// and rethrown, leaving the instance unset so a later call can try again.
        /// </summary>
        public static IHistory GetInstance(SQLDatabaseBase sqlDatabase, bool createTables)
        {
            try
            {
                if (_historyDAO == null)
                {
                    _historyDAO = new HistoryDAO(sqlDatabase, createTables);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("HistoryDAO::GetInstance", ex);
                throw ex;
            }
            return _historyDAO;
        }

        /// <summary>
        /// Must be preceded by a successful call to the overload that takes a database, or it
        /// throws.
        /// </summary>
        public static IHistory GetInstance()
        {
            if (_historyDAO == null)
            {
                throw new Exception("HistoryDAO::GetInstance() _historyDAO not initialised");
            }
            return _historyDAO;
        }

        #region constructors

        /// <summary>
        /// Private, so instances come only through GetInstance.
        /// </summary>
        private HistoryDAO(SQLDatabaseBase sqlDatabase, bool createTables)
        {
            mSqlDatabase = sqlDatabase;
            if (createTables)
                CreateSQLTables();
        }

        #endregion constructors

        #region Public Event firing methods

        /// <summary>
        /// Each subscriber is started separately with BeginInvoke and its own event args; the
        /// caller does not wait for any handler.
        /// </summary>
        public void FireOnClientMessageEvent(EventTypeEnum eventType,
                                            ClientMessage clientMessage)
        {
            // Fire the event handler, if any listeners
            if (OnClientMessageEvent != null)
            {
                foreach (ClientMessageEventHandler handler in OnClientMessageEvent.GetInvocationList())
                    handler.BeginInvoke(this,
                                        new ClientMessageEventArgs(eventType, clientMessage),
                                        null, null);
            }
        }

        #endregion Public Event firing methods

        public void CreateSQLTables()
        {
            List<string> cCommandList;

            // Create the ClientMessages table(s)
            cCommandList = new List<string>();
            cCommandList.Add(CLIENTMESSAGE_SQL);
            mSqlDatabase.ExecuteCommands(cCommandList);
        }

        #region Public methods

        /// <summary>
        /// Add history for a new client message
        /// </summary>
        /// <param name="clientMessage"></param>
        public void AddClientMessage(ClientMessage clientMessage)
        {
            String strSQL;
            SqlParameterList parameters;

            // Insert Client Message history record.
            strSQL = "INSERT INTO tblClientMessages " +
                        "(IDUserData, Created, MTS_ID, Sender, " +
                        "Subject, TimeStamp, Size, Recipients, " +
                        "Attachments) " +
                        "VALUES (@IDUserData, @Created, @MTS_ID, @Sender, " +
                        "@Subject, @TimeStamp, @Size, @Recipients, " +
                        "@Attachments)";

            parameters = new SqlParameterList();
            parameters.Add("@IDUserData", clientMessage.IDUserData);
            parameters.Add("@Created", clientMessage.Created);
            parameters.Add("@MTS_ID", clientMessage.MTS_ID);
            parameters.Add("@Sender", clientMessage.Sender);
            parameters.Add("@Subject", clientMessage.Subject);
            parameters.Add("@TimeStamp", clientMessage.TimeStamp);
            parameters.Add("@Size", clientMessage.Size);
            parameters.Add("@Recipients", clientMessage.Recipients);
            parameters.Add("@Attachments", clientMessage.Attachments);
            try
            {
                long id = mSqlDatabase.ExecuteNonQueryGetLastInsertID(strSQL, parameters);
                // A preset IDClientMessage is kept; only a zero id takes the new row id.
                if (clientMessage.IDClientMessage == 0) clientMessage.IDClientMessage = id;
                FireOnClientMessageEvent(EventTypeEnum.Insert, clientMessage);
            }
            catch (Exception ex)
            {
                // Insert failures are logged and not rethrown, and no event is raised, so the
                // caller gets no signal that the add failed.
                Logger.LogException("HistoryDAO.AddClientMessage", ex);
            }
        }

        /// <summary>
        /// Get the remaining quota for a given user, limit type and period type
        /// </summary>
        /// <param name="idUserData">User ID</param>
        /// <param name="quotaLimit">Limit type</param>
        /// <param name="quotaPeriod">Period type</param>
        /// <returns>Result of calculation</returns>
        public long GetRemainingQuota(int idUserData, QuotaLimitType quotaLimit, QuotaPeriodType quotaPeriod, int limit)
        {
            // For Size quotas, limit is scaled by 1048576 (1024 × 1024); for Messages it is a
            // count. Example: a Size limit of 10 gives 10,485,760; with 4,000,000 recorded since
            // the period start, 6,485,760 is returned.
            long quota = limit;

            if (quotaLimit == QuotaLimitType.Size)
                quota *= 1048576;

            DateTime start = GetStart(quotaPeriod);
            string query = GetQuery(quotaLimit);
            SqlParameterList parameters = new SqlParameterList();
            parameters.Add("@IDUserData", idUserData);
            parameters.Add("@Created", start);
            
            try
            {
                DataTable dt = mSqlDatabase.ExecuteQuery(query, parameters);
                // Only a single-row result is applied; otherwise the unreduced quota is returned.
                if (dt.Rows.Count == 1)
                {
                    long iUsage = Convert.ToInt64(dt.Rows[0][0]);
                    // Usage at or above the quota gives 0, so the result is never negative.
                    if (iUsage >= quota)
                        quota = 0;
                    else
                        quota -= iUsage;
                }
                Logger.LogEssential(String.Format("GetRemainingQuota: [{0}] [{1}] [{2}] L:[{3}] R:[{4}]", idUserData, quotaLimit, quotaPeriod, limit, quota));
            }
            catch (Exception ex)
            {
                // On any query or conversion failure the quota computed before the query is
                // returned unchanged.
                Logger.LogException("HistoryDAO.GetRemainingQuota", ex);
            }

            return quota;
        }

        /// <summary>
        /// Messages counts rows and Size sums the Size column, both for the user from the period
        /// start onward; any other limit type gives an empty string.
        /// </summary>
        private string GetQuery(QuotaLimitType quotaLimit)
        {
            string query = string.Empty;
            switch (quotaLimit)
            {
                case QuotaLimitType.Messages:
                    query = "SELECT COUNT(*) FROM tblClientMessages WHERE IDUserData = @IDUserData AND Created >= @Created";
                    break;

                case QuotaLimitType.Size:
                    query = "SELECT SUM(Size) FROM tblClientMessages WHERE IDUserData = @IDUserData AND Created >= @Created";
                    break;

                default:
                    break;
            }
            return query;
        }

        /// <summary>
        /// Starts are based on UTC now. Monthly gives midnight on the first of the current month.
        /// Weekly, and any other value, gives midnight of the most recent Sunday, since DayOfWeek
        /// counts Sunday as 0. Example: on a Wednesday (3) it goes back three days; on a Sunday it
        /// is today's midnight.
        /// </summary>
        private DateTime GetStart(QuotaPeriodType quotaPeriod)
        {
            DateTime now = DateTime.UtcNow;
            // This initial value is always replaced, since the default case also assigns a start.
            DateTime start = DateTime.MaxValue;
            switch (quotaPeriod)
            {
                case QuotaPeriodType.Monthly:
                    start = new DateTime(now.Year, now.Month, 1);
                    break;

                case QuotaPeriodType.Weekly:
                default:
                    start = now.Date.AddDays(-((int)now.DayOfWeek));
                    break;
            }
            return start;
        }
        #endregion Public methods
    }
}
