/*
 * Runs SQL against one SQLite database through the base class's interface. Each public call except
 * CreateConnection, BeginTransaction and ExecuteNonQueryOnConnectionGetLastInsertID opens its own
 * connection from the stored connection string and disposes it before returning. The call then
 * builds a command whose named parameters get their DbType from GetDbType, and runs it.
 * ExecuteQuery runs without a transaction, and ExecuteCommands gives each statement its own
 * transaction. The other self-contained calls commit one transaction or roll it back.
 * ExecuteQuery, ExecuteScalar and both ExecuteNonQuery variants that open their own connection run
 * one at a time under a lock shared by the instance. Most failures are logged and rethrown;
 * ExecuteCommands logs and skips failing statements instead.
 */
using System;
using System.Collections.Generic;
using EncoreClientLibrary.Types;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;

namespace EncoreLibrary.SQLDBs
{
    public class SQLiteDatabase : SQLDatabaseBase
    {
        /// <summary>
        /// Every connection this class creates uses this string. The constructor rebuilds it with
        /// Enlist off, so no caller can change that.
        /// </summary>
        private string mConnectionString = string.Empty;
        /// <summary>
        /// The lock used by the self-contained query and non-query calls. It serializes them only
        /// within this instance; another instance or process using the same file is not held back
        /// by it.
        /// </summary>
        private Object mSynchObj;
        public SQLiteDatabase(string connectionString)
        {
            // The connections keep their own transactions: one joining an ambient transaction (Mono's WCF leaves one
            // on a thread that opened a host or a channel) would hold its lock until that one ends.
            SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder(connectionString);
            builder.Enlist = false;
            mConnectionString = builder.ConnectionString;
            mSynchObj = new Object();
        }
        /// <summary>
        /// Reads the rowid of the last insert made on this connection, so it must run on the
        /// connection that did the insert. The SELECT gives one row, and the loop keeps its first
        /// column. A rowid above Int32.MaxValue makes Convert.ToInt32 throw OverflowException,
        /// which is logged and rethrown.
        /// </summary>
        private Int64 GetLastInsertID(SQLiteConnection conn)
        {
            int lastID = 0;
            try
            {
                using (SQLiteCommand command = conn.CreateCommand())
                {
                    command.CommandText = "SELECT last_insert_rowid();";
                    DataTable table = new DataTable();
                    using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(command))
                        adapter.Fill(table);
                    foreach (DataRow row in table.Rows)
                    {
                        lastID = Convert.ToInt32(row[0]);
                    }
                }
            }
            catch (Exception ex)
            {
                EncoreUtils.TraceLogger.WriteException("BaseDataDAO::GetLastInsertID", ex);
                throw ex;
            }
            return lastID;
        }
        /*********
                Database's standardized interface that is implemented by this class
          *********/
        #region Implement SQLDatabaseBaseClass
        public override System.Data.Common.DbConnection CreateConnection()
        {
            // Returns a new connection that is not yet open. The caller owns it: it opens and
            // disposes it, and can pass it to BeginTransaction and
            // ExecuteNonQueryOnConnectionGetLastInsertID.
            return new SQLiteConnection(mConnectionString, true);
        }

        public override System.Data.Common.DbTransaction BeginTransaction(System.Data.Common.DbConnection dbConnection)
        {
            // The cast throws InvalidCastException for any connection not created as a
            // SQLiteConnection. The connection must already be open before a transaction can begin
            // on it.
            return ((SQLiteConnection)dbConnection).BeginTransaction();
        }

        public override DataTable ExecuteQuery(string sqlCmd)
        {
            // An empty list means the command gets no parameters. The lock is then taken once,
            // inside the overload.
            SqlParameterList parameterList = new SqlParameterList();
            return ExecuteQuery(sqlCmd, parameterList);
        }

        public override DataTable ExecuteQuery(string sqlCmd, SqlParameterList parameterList)
        {
            // The table is returned only after a successful fill; on failure the exception
            // propagates and no partial table reaches the caller.
            DataTable table = new DataTable();
            // Holds the lock for the whole open, fill and close, so two queries on this instance
            // never overlap.
            lock (mSynchObj)
            {
                try
                {
                    using (SQLiteConnection connection = new SQLiteConnection(mConnectionString, true))
                    {
                        connection.Open();
                        using (SQLiteCommand command = connection.CreateCommand())
                        {
                            command.CommandText = sqlCmd;
                            foreach (KeyValuePair<string, Object> pair in parameterList)
                            {
                                // Each key becomes a named parameter and must match a placeholder
                                // in sqlCmd. For example, the key "@id" binds to "WHERE ID = @id".
                                SQLiteParameter param = new SQLiteParameter(pair.Key, pair.Value);
                                param.DbType = GetDbType(pair.Value);
                                command.Parameters.Add(param);
                            }
                            // The adapter opens no transaction here, so the read sees whatever is
                            // committed at that moment.
                            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(command))
                                adapter.Fill(table);
                        }
                    }
                }
                catch (Exception ex)
                {
                    EncoreUtils.TraceLogger.WriteException("SQLiteDatabase::ExecuteQuery", ex);
                    throw ex;
                }
            }
            return table;
        }


        // Method: ExecuteNonQueryGetLastInsertID
        // Creates a connection, a command then executes the command.  
        public override Int64 ExecuteNonQueryGetLastInsertID(string sqlCmd, SqlParameterList parameterList)
        {
            Int64 lastID = 0;
            lock (mSynchObj)
            {
                try
                {
                    using (SQLiteConnection connection = new SQLiteConnection(mConnectionString, true))
                    {
                        connection.Open();
                        // The insert and the rowid read share one transaction on one connection; a
                        // failure in either rolls the insert back.
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            try
                            {
                                using (SQLiteCommand command = connection.CreateCommand())
                                {
                                    command.CommandText = sqlCmd;
                                    // go through the KeyValue pairs in the list of parameters 
                                    foreach (KeyValuePair<string, Object> pair in parameterList)
                                    {
                                        SQLiteParameter param = new SQLiteParameter(pair.Key, pair.Value);
                                        param.DbType = GetDbType(pair.Value);
                                        command.Parameters.Add(param);
                                    }
                                    // Prepare runs after all parameters are added, so it sees the
                                    // full parameter set.
                                    command.Prepare();
                                    command.CommandType = System.Data.CommandType.Text;
                                    command.ExecuteNonQuery();

                                    // Read before Commit and inside the lock, so no other call on
                                    // this instance can insert on this connection in between.
                                    lastID = this.GetLastInsertID(connection);
                                }
                                transaction.Commit();
                            }
                            catch (Exception ex)
                            {
                                // Rolls back first, then logs and rethrows. The outer catch logs
                                // the same failure again under the "2" name, so one error gives
                                // two log entries.
                                transaction.Rollback();
                                EncoreUtils.TraceLogger.WriteException("SQLiteDatabase::ExecuteNonQueryAndGetLastID1", ex);
                                throw ex;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    EncoreUtils.TraceLogger.WriteException("SQLiteDatabase::ExecuteNonQueryAndGetLastID2", ex);
                    throw ex;
                }
            }
            return lastID;
        }

        // Method: ExecuteScalar()
        // Creates a connection, a command then calls ExecuteScalar()
        public override Object ExecuteScalar(string sqlCmd, SqlParameterList parameterList)
        {
            Object obj = null;
            lock (mSynchObj)
            {
                try
                {
                    using (SQLiteConnection connection = new SQLiteConnection(mConnectionString, true))
                    {
                        connection.Open();
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            try
                            {
                                using (SQLiteCommand command = connection.CreateCommand())
                                {
                                    command.CommandType = System.Data.CommandType.Text;
                                    command.CommandText = sqlCmd;
                                    command.Transaction = transaction; // without this we get an exception
                                    foreach (KeyValuePair<string, Object> pair in parameterList)
                                    {
                                        SQLiteParameter param = new SQLiteParameter(pair.Key, pair.Value);
                                        param.DbType = GetDbType(pair.Value);
                                        command.Parameters.Add(param);
                                    }
                                    // Gives the first column of the first row, or null when the
                                    // statement returns no rows.
                                    obj = command.ExecuteScalar();
                                }
                                // Commit runs only after ExecuteScalar returns, so a statement
                                // that also writes keeps its change only on success.
                                transaction.Commit();
                            }
                            catch (Exception ex)
                            {
                                transaction.Rollback();
                                EncoreUtils.TraceLogger.WriteException("SQLiteDatabase::ExecuteScalar1", ex);
                                throw ex;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    EncoreUtils.TraceLogger.WriteException("SQLiteDatabase::ExecuteScalar2", ex);
                    throw ex;
                }
            }
            return obj;
        }

        // passing connection to database
        public override Int64 ExecuteNonQueryOnConnectionGetLastInsertID(System.Data.Common.DbConnection conn, string sqlCmd, SqlParameterList parameterList)
        {
            Int64 lastID = 0;
            try
            {
                // Takes no lock and never disposes or closes the connection. Transactions,
                // concurrency and cleanup stay with the caller who got it from CreateConnection.
                SQLiteConnection connection = (SQLiteConnection)conn;
                // Open is called only when needed, so an already open connection, for example one
                // with a transaction begun on it, is used as it is.
                if (connection.State != ConnectionState.Open)
                    connection.Open();
                using (SQLiteCommand command = connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = sqlCmd;
                    foreach (KeyValuePair<string, Object> pair in parameterList)
                    {
                        SQLiteParameter param = new SQLiteParameter(pair.Key, pair.Value);
                        param.DbType = GetDbType(pair.Value);
                        command.Parameters.Add(param);
                    }
                    // No transaction is created here; if the caller began one on this connection,
                    // the insert joins it and is committed or rolled back by the caller.
                    command.Prepare();
                    command.ExecuteNonQuery();

                    // Uses the same connection object as the insert, which last_insert_rowid
                    // needs.
                    lastID = this.GetLastInsertID(connection);
                }
            }
            catch (Exception ex)
            {
                EncoreUtils.TraceLogger.WriteException("SQLiteDatabase::ExecuteNonQueryOnConnectionGetLastInsertID", ex);
                throw ex;
            }
            return lastID;
        }

        /// <summary>
        /// Runs each command in its own transaction, one after another, on one connection. A
        /// failing command is rolled back and logged, and the loop goes on with the next. Only a
        /// failure outside the per-command handling, such as opening the connection, reaches the
        /// caller. This method takes no lock.
        /// </summary>
        public override void ExecuteCommands(List<string> commandList)
        {
            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(mConnectionString, true))
                {
                    connection.Open();
                    foreach (string command in commandList)
                    {
                        // One transaction per command means earlier commands stay committed even
                        // when a later one fails.
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            try
                            {
                                using (SQLiteCommand sqlCommand = connection.CreateCommand())
                                {
                                    sqlCommand.CommandText = command;
                                    sqlCommand.CommandType = System.Data.CommandType.Text;
                                    sqlCommand.ExecuteNonQuery();
                                }
                                transaction.Commit();
                            }
                            catch (SQLiteException ex)
                            {
                                // The following exception is the error that is returned when trying to create a
                                // table more than once - this is acceptable
                                if (ex.Message != "Abort due to constraint violation\r\ncolumn KeyEntry is not unique")
                                {
                                    // Suppresses logging only when the message matches that exact
                                    // text, including the CR LF. Any other SQLite error is logged,
                                    // and both cases roll back and go on.
                                    EncoreUtils.TraceLogger.WriteException("SQLiteDatabase::ExecuteCommands1", ex);
                                }
                                transaction.Rollback();

                            }
                            catch (Exception ex)
                            {
                                EncoreUtils.TraceLogger.WriteException("SQLiteDatabase::ExecuteCommands2", ex);
                                transaction.Rollback();
                            }
                        }
                    }
                    // Closes explicitly before the using block disposes the connection.
                    connection.Close();
                }
            }
            catch (Exception ex)
            {
                EncoreUtils.TraceLogger.WriteException("SQLiteDatabase::ExecuteCommands3", ex);
                throw ex;
            }
        }
        public override int ExecuteNonQuery(string sqlCmd)
        {
            // Forwards with no parameters, so the statement runs with the same transaction and
            // lock handling as the parameterized overload.
            SqlParameterList parameterList = new SqlParameterList();
            return ExecuteNonQuery(sqlCmd, parameterList);
        }

        // Method: ExecuteNonQuery
        // Creates a connection, a command then executes the command.  
        public override int ExecuteNonQuery(string sqlCmd, SqlParameterList parameterList)
        {
            // Holds the count from ExecuteNonQuery; it stays 0 only if the method throws, and in
            // that case nothing is returned.
            int rowsReturned = 0;
            lock (mSynchObj)
            {
                try
                {
                    using (SQLiteConnection connection = new SQLiteConnection(mConnectionString, true))
                    {
                        connection.Open();
                        // The statement runs inside this transaction and is committed only if
                        // ExecuteNonQuery returns without an exception.
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            try
                            {
                                using (SQLiteCommand command = connection.CreateCommand())
                                {
                                    command.CommandText = sqlCmd;
                                    // go through the KeyValue pairs in the list of parameters 
                                    foreach (KeyValuePair<string, Object> pair in parameterList)
                                    {
                                        SQLiteParameter param = new SQLiteParameter(pair.Key, pair.Value);
                                        param.DbType = GetDbType(pair.Value);
                                        command.Parameters.Add(param);
                                    }
                                    command.Prepare();
                                    command.CommandType = System.Data.CommandType.Text;
                                    rowsReturned = command.ExecuteNonQuery();
                                }
                                // Commit happens after the command is disposed but before the
                                // connection is, so the count returned reflects committed work.
                                transaction.Commit();
                            }
                            catch (Exception ex)
                            {
                                // The rollback runs before the log and rethrow, so no partial
                                // change survives a failure. The outer catch logs the same error
                                // again.
                                transaction.Rollback();
                                EncoreUtils.TraceLogger.WriteException("SQLiteDatabase::ExecuteNonQuery1", ex);
                                throw ex;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    EncoreUtils.TraceLogger.WriteException("SQLiteDatabase::ExecuteNonQuery2", ex);
                    throw ex;
                }
            }
            return rowsReturned;
        }
        #endregion  /* Implement SQLDatabaseBaseClass */
    }
}
