/*
 * Declares the calendar database variants and the ICalendarDB contract for running SQL text, with
 * or without named parameters, returning tables, scalars, success flags or the last inserted ID.
 */
using System.Collections.Specialized;
using System.Data;

enum CalendarDBVariants : int { MsSql = 0, OleDb, SqLite, Odbc };

public interface ICalendarDB
{
	DataTable ExecuteQuery(string sqlCmd);

	DataTable ExecuteQuery(string sqlCmd, NameValueCollection pars);

	int ExecuteNonQueryAndGetLastID(string sqlCmd, NameValueCollection pars);

	bool ExecuteNonQuery(string sqlCmd, NameValueCollection pars);

	object ExecuteScalar(string sqlCmd, NameValueCollection pars);
}
