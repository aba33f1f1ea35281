/*
 * Runs SQL against one SQLite connection for the calendar data layer. Each public call opens the
 * connection if needed, does its work under a single lock and closes the connection in its finally
 * block. Parameters arrive as a NameValueCollection: each key becomes a parameter name and its
 * value is bound as a string. Writes and scalar reads run in a transaction that is committed on
 * success and rolled back on error. Public methods log failures and return null, false, 0 or
 * DBNull.Value instead of throwing; the private last-ID lookup logs and rethrows.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Data.SQLite;

public class SQLiteDBWorker : ICalendarDB
{
	/// <summary>
	/// The connection is cast with as, so any IDbConnection that is not a SQLiteConnection leaves
	/// _connect null; the State checks then throw inside each method's try and are logged.
	/// </summary>
	public SQLiteDBWorker(System.Data.IDbConnection conn)
	{
		this._connect = conn as System.Data.SQLite.SQLiteConnection;
	}

	/// <summary>
	/// last_insert_rowid() is kept per connection, and this method never opens the connection, so
	/// it only sees the caller's insert while the caller still holds the connection open. It
	/// returns 0 when no row comes back; a rowid such as 3000000000 exceeds int range, so
	/// Convert.ToInt32 throws and the exception is logged and rethrown.
	/// </summary>
	private int GetLastInsertID()
	{
		int lastInsertID = 0;
		try
		{

			// The caller already holds cSynchObj, and C# locks are reentrant, so this nested lock
			// does not block.
			lock (cSynchObj)
			{
				using (SQLiteCommand selCmd = this._connect.CreateCommand())
				{
					selCmd.CommandText = "SELECT last_insert_rowid();";
					var dt = new System.Data.DataTable();
					using (SQLiteDataAdapter dA = new SQLiteDataAdapter(selCmd))
					{
						dA.Fill(dt);
					}

					foreach (System.Data.DataRow row in dt.Rows)
					{
						lastInsertID = System.Convert.ToInt32(row[0]);
					}

				}
			}
		}
		catch (Exception ex)
		{
			WebMail.Log.WriteException(ex);
			throw ex;
		}
		return lastInsertID;
	}

	/// <summary>
	/// Returns only the first result table, or null both when the statement produces no table and
	/// when anything throws, so null alone does not distinguish the two.
	/// </summary>
	public DataTable ExecuteQuery(string sqlCmd, NameValueCollection pars)
	{
		SQLiteDataAdapter dA = null;
		SQLiteCommand selCmd = null;
		try
		{
			lock (cSynchObj)
			{
				// Because the DataTable is filled in memory, the returned table stays usable after
				// finally closes the connection.
				if (this._connect.State != System.Data.ConnectionState.Open)
					this._connect.Open();
				System.Data.DataSet ds = new System.Data.DataSet();

				selCmd = new SQLiteCommand(sqlCmd, this._connect);
				if (pars != null)
				{
					for (int i = 0; i < pars.Count; i++)
					{
						selCmd.Parameters.Add(new SQLiteParameter(pars.Keys[i], pars.Get(i)));
					}
				}

				dA = new SQLiteDataAdapter(selCmd);
				dA.Fill(ds);
				if (ds.Tables.Count > 0)
				{
					return ds.Tables[0];
				}
				return null;
			}
		}
		catch (Exception ex)
		{
			WebMail.Log.WriteException(ex);
			return null;
		}
		finally
		{
			if (this._connect != null && this._connect.State == System.Data.ConnectionState.Open)
			{
				this._connect.Close();
				dA.Dispose();
			}
		}
	}

	/// <summary>
	/// Same flow as the parameterized overload, but the SQL text runs exactly as given with no
	/// parameters bound.
	/// </summary>
	public DataTable ExecuteQuery(string sqlCmd)
	{
		SQLiteDataAdapter dA = null;
		try
		{
			lock (cSynchObj)
			{
				if (this._connect.State != System.Data.ConnectionState.Open)
					this._connect.Open();
				System.Data.DataSet ds = new System.Data.DataSet();

				dA = new SQLiteDataAdapter(
					new SQLiteCommand(sqlCmd, this._connect));
				dA.Fill(ds);
				if (ds.Tables.Count > 0)
				{
					return ds.Tables[0];
				}
				return null;
			}
		}
		catch (Exception ex)
		{
			WebMail.Log.WriteException(ex);
			return null;
		}
		finally
		{
			if (this._connect != null && this._connect.State == System.Data.ConnectionState.Open)
			{
				this._connect.Close();
				dA.Dispose();
			}
		}
	}

	/// <summary>
	/// Returns true only after Commit succeeds; any exception rolls the open transaction back and
	/// yields false.
	/// </summary>
	public bool ExecuteNonQuery(string sqlCmd, NameValueCollection pars)
	{
		SQLiteTransaction trans = null;
		SQLiteCommand com = null;

		try
		{
			lock (cSynchObj)
			{
				if (this._connect.State != System.Data.ConnectionState.Open)
					this._connect.Open();

				trans = this._connect.BeginTransaction();

				com = new SQLiteCommand(sqlCmd, this._connect);
				com.Transaction = trans;

				if (pars != null)
				{
					for (int i = 0; i < pars.Count; i++)
					{
						com.Parameters.Add(new SQLiteParameter(pars.Keys[i], pars.Get(i)));
					}
				}

				// The affected-row count is discarded, so a statement that changes no rows still
				// returns true.
				com.ExecuteNonQuery();

				trans.Commit();

				return true;
			}
		}
		catch (Exception ex)
		{
			WebMail.Log.WriteException(ex);
			if (trans != null)
				trans.Rollback();
			return false;
		}
		finally
		{
			if (this._connect != null && this._connect.State == System.Data.ConnectionState.Open)
			{
				this._connect.Close();
				if (com != null)
					com.Dispose();
				if (trans != null)
					trans.Dispose();
			}
		}
	}

	/// <summary>
	/// The new rowid is read after Commit but before finally closes the connection, because
	/// last_insert_rowid() depends on that same open connection. Any failure returns 0, so 0 also
	/// serves as the error value.
	/// </summary>
	public int ExecuteNonQueryAndGetLastID(string sqlCmd, NameValueCollection pars)
	{
		SQLiteTransaction trans = null;
		SQLiteCommand com = null;

		try
		{
			lock (cSynchObj)
			{
				if (this._connect.State == System.Data.ConnectionState.Closed
									|| this._connect.State == System.Data.ConnectionState.Broken)
					this._connect.Open();

				trans = this._connect.BeginTransaction();

				com = new SQLiteCommand(sqlCmd, this._connect);
				com.Transaction = trans;

				if (pars != null)
				{
					for (int i = 0; i < pars.Count; i++)
					{
						com.Parameters.Add(new SQLiteParameter(pars.Keys[i], pars.Get(i)));
					}
				}

				com.ExecuteNonQuery();

				trans.Commit();
				com.Dispose();
				return GetLastInsertID();
			}
		}
		catch (Exception ex)
		{
			WebMail.Log.WriteException(ex);
			if (trans != null)
				trans.Rollback();
			return 0;
		}
		finally
		{
			if (this._connect != null && this._connect.State == System.Data.ConnectionState.Open)
			{
				this._connect.Close();
				if (com != null)
					com.Dispose();
				if (trans != null)
					trans.Dispose();
			}
		}
	}

	/// <summary>
	/// Logs the SQL text on every call. ADO.NET's ExecuteScalar gives null when the query yields no
	/// row, while this method returns DBNull.Value on error, so callers see two different empty
	/// values.
	/// </summary>
	public Object ExecuteScalar(string sqlCmd, NameValueCollection pars)
	{
		WebMail.Log.WriteLine("ExecuteScalar", String.Format("sqlCmd={0}", sqlCmd));
		SQLiteTransaction trans = null;
		SQLiteCommand com = null;

		try
		{
			lock (cSynchObj)
			{
				if (this._connect.State != System.Data.ConnectionState.Open)
					this._connect.Open();

				trans = this._connect.BeginTransaction();

				com = new SQLiteCommand(sqlCmd, this._connect);
				com.Transaction = trans;

				if (pars != null)
				{
					for (int i = 0; i < pars.Count; i++)
					{
						com.Parameters.Add(new SQLiteParameter(pars.Keys[i], pars.Get(i)));
					}
				}

				Object scalar = com.ExecuteScalar();

				trans.Commit();

				return scalar;
			}
		}
		catch (Exception ex)
		{
			WebMail.Log.WriteException(ex);
			if (trans != null)
				trans.Rollback();
			return DBNull.Value;
		}
		finally
		{
			if (this._connect != null && this._connect.State == System.Data.ConnectionState.Open)
			{
				this._connect.Close();
				if (com != null)
					com.Dispose();
				if (trans != null)
					trans.Dispose();
			}
		}
	}

	/// <summary>
	/// Static, so every instance in the process serializes through this one lock even when they
	/// hold different connections.
	/// </summary>
	static object cSynchObj = new object();
	SQLiteConnection _connect;
}
