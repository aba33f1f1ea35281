/*
 * Runs the calendar and address-book SQL through DbConnector with named parameters. Most methods
 * build their parameters with Parameters, which writes dates, flags and enums in their stored text
 * forms. They then call Query, Execute or Insert, which turn a failed read, write or insert into
 * CalendarDatabaseException. GetTimeZone and GetUserIDForNonMultipleAccountsByEmail call
 * DbConnector directly instead. Several selects and deletes treat -1 or NULL parameters as "any".
 * LoadSeries reads repeating events with their rules into CalendarEvent objects. CreateExclusion
 * uses these to number a changed occurrence, and SelectEventsHash expands them over a period
 * before writing JSON.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using LitJson;
using WebMail;

namespace Calendar_NET
{
	/// <summary>
	/// The calendar's queries on the site's database (tables calendar_*, addressbook_*; see CreateTables.sql).
	/// Times are stored in UTC as "yyyy-MM-dd HH:mm:ss"; _userid names the user whose time zone GetTimeZone gives.
	/// </summary>
	public class DBHelper
	{
		/// <summary>
		/// Also used for the JSON from and till values, so stored and published times share one
		/// text form.
		/// </summary>
		private const string DateFormat = "yyyy-MM-dd HH:mm:ss";
		/// <summary>
		/// Shared by SelectEvents and SelectEventsForICal. c.user_id needs the join on
		/// calendar_calendars aliased c.
		/// </summary>
		private const string EventColumns = "e.event_id, e.calendar_id, e.event_timefrom, e.event_timetill, e.event_allday, e.event_name, e.event_text, e.event_priority, e.event_repeats, e.event_str_id, e.event_last_modified, e.event_owner_email, e.event_appointment_access, c.user_id";
		/// <summary>
		/// Repeat rule columns, appended after EventColumns in SelectEventsForICal and read by name
		/// in LoadSeries. Any query that uses them must join calendar_repeats as r.
		/// </summary>
		private const string RepeatColumns = "r.repeat_period, r.repeat_order, r.repeat_num, r.repeat_until, r.repeat_end, r.week_number, r.sun, r.mon, r.tue, r.wed, r.thu, r.fri, r.sat";

		/// <summary>
		/// Read only by GetTimeZone. It must be set before that call, or the lookup uses user 0.
		/// </summary>
		public int _userid;

		#region Helpers

		/// <summary>
		/// Parameters from name/value pairs: dates in the stored form (MinValue as NULL), flags as 1/0.
		/// </summary>
		private static NameValueCollection Parameters(params object[] namesAndValues)
		{
			NameValueCollection pars = new NameValueCollection();
			// Arguments alternate name and value, so the loop steps by two and expects an even
			// count.
			for (int i = 0; i < namesAndValues.Length; i += 2)
			{
				object value = namesAndValues[i + 1];
				string text;
				if (value == null)
				{
					text = null;
				}
				else if (value is DateTime)
				{
					DateTime date = (DateTime)value;
					// The value is written in the fixed-width DateFormat, whose fields run from
					// year down to second, so the text sorts in time order.
					text = (date == DateTime.MinValue) ? null : date.ToString(DateFormat, CultureInfo.InvariantCulture);
				}
				else if (value is bool)
				{
					// Flags go as "1" or "0", which SelectSharedCalendars compares against '0'.
					text = (bool)value ? "1" : "0";
				}
				else if (value is Enum)
				{
					// Enums are sent as their number, not their name; a RepeatPeriodEnum goes in
					// as its integer value.
					text = Convert.ToInt32(value).ToString(CultureInfo.InvariantCulture);
				}
				else
				{
					// Numbers use invariant formatting, so they never pick up locale separators.
					text = Convert.ToString(value, CultureInfo.InvariantCulture);
				}
				// Each name must be unique: NameValueCollection.Add on a repeated name joins the
				// values with commas instead of replacing the first.
				pars.Add((string)namesAndValues[i], text);
			}
			return pars;
		}

		private static DataTable Query(string sql, NameValueCollection pars)
		{
			// Callers never see a null table; a null result from DbConnector becomes
			// CalendarDatabaseException.
			DataTable table = DbConnector.Open().ExecuteQuery(sql, pars);
			if (table == null)
			{
				throw new CalendarDatabaseException("The calendar data could not be read.");
			}
			return table;
		}

		private static void Execute(string sql, NameValueCollection pars)
		{
			// Statements joined by semicolons are sent in one call, so a single false result
			// covers the whole batch.
			if (!DbConnector.Open().ExecuteNonQuery(sql, pars))
			{
				throw new CalendarDatabaseException("The calendar data could not be changed.");
			}
		}

		private static int Insert(string sql, NameValueCollection pars)
		{
			int id = DbConnector.Open().ExecuteNonQueryAndGetLastID(sql, pars);
			// A result of 0 or less counts as a failed insert. InsertUsersData and
			// CreateEventRepeats ignore the returned id but still get this check.
			if (id <= 0)
			{
				throw new CalendarDatabaseException("The calendar data could not be added.");
			}
			return id;
		}

		/// <summary>
		/// Query parameters @name0, @name1 ... for the values of an IN list.
		/// </summary>
		private static string InList(string name, IList<string> values, List<object> namesAndValues)
		{
			List<string> names = new List<string>();
			for (int i = 0; i < values.Count; i++)
			{
				// For name "id" and values {"7", "9"}, this builds "@id0, @id1" and appends @id0,
				// "7", @id1, "9" to namesAndValues.
				names.Add("@" + name + i.ToString(CultureInfo.InvariantCulture));
				namesAndValues.Add(names[i]);
				namesAndValues.Add(values[i]);
			}
			// An empty list becomes IN (NULL), which matches no row and is still valid SQL.
			return names.Count > 0 ? string.Join(", ", names.ToArray()) : "NULL";
		}

		#endregion

		#region Users data

		/// <summary>
		/// The user's offset from UTC in minutes (the user's settings); 0 when unknown.
		/// </summary>
		public int GetTimeZone()
		{
			// Reads through ExecuteScalar directly, so no CalendarDatabaseException check applies
			// here.
			object value = DbConnector.Open().ExecuteScalar("SELECT def_timezone FROM webmail_user_settings WHERE id_user = @user", Parameters("@user", _userid));
			return (value == null || value == DBNull.Value) ? 0 : Convert.ToInt32(value);
		}

		public bool IsUserDataExists(int user_id)
		{
			return Query("SELECT settings_id FROM calendar_users_data WHERE user_id = @user", Parameters("@user", user_id)).Rows.Count > 0;
		}

		public void InsertUsersData(int user_id, int timeformat, int dateformat, bool showweekends, int workdaystarts, int workdayends, bool showworkday, int weekstartson, int defaulttab)
		{
			// showweekends and showworkday go in as 1 or 0 through Parameters. The new settings id
			// is not returned.
			Insert("INSERT INTO calendar_users_data (user_id, timeformat, dateformat, showweekends, workdaystarts, workdayends, showworkday, weekstartson, defaulttab) VALUES (@user, @timeformat, @dateformat, @showweekends, @workdaystarts, @workdayends, @showworkday, @weekstartson, @defaulttab)",
				Parameters("@user", user_id, "@timeformat", timeformat, "@dateformat", dateformat, "@showweekends", showweekends, "@workdaystarts", workdaystarts, "@workdayends", workdayends, "@showworkday", showworkday, "@weekstartson", weekstartson, "@defaulttab", defaulttab));
		}

		public DataTable SelectUserData(int user_id)
		{
			return Query("SELECT settings_id, user_id, timeformat, dateformat, showweekends, workdaystarts, workdayends, showworkday, weekstartson, defaulttab, country, timezone, alltimezones, autoaddinvitation, reminders_web_url FROM calendar_users_data WHERE user_id = @user", Parameters("@user", user_id));
		}

		public void UpdateUsersData(int settings_id, int user_id, byte timeformat, byte dateformat, byte showweekends, byte workdaystarts, byte workdayends, byte showworkday, byte weekstartson, byte defaulttab, string country, short timezone, byte alltimezones, byte autoaddinvitation, string reminders_web_url)
		{
			// The row is found by settings_id, and user_id is overwritten along with the other
			// columns. A null country or URL is written as an empty string.
			Execute("UPDATE calendar_users_data SET user_id = @user, timeformat = @timeformat, dateformat = @dateformat, showweekends = @showweekends, workdaystarts = @workdaystarts, workdayends = @workdayends, showworkday = @showworkday, weekstartson = @weekstartson, defaulttab = @defaulttab, country = @country, timezone = @timezone, alltimezones = @alltimezones, autoaddinvitation = @autoaddinvitation, reminders_web_url = @url WHERE settings_id = @id",
				Parameters("@id", settings_id, "@user", user_id, "@timeformat", timeformat, "@dateformat", dateformat, "@showweekends", showweekends, "@workdaystarts", workdaystarts, "@workdayends", workdayends, "@showworkday", showworkday, "@weekstartson", weekstartson, "@defaulttab", defaulttab, "@country", country ?? string.Empty, "@timezone", timezone, "@alltimezones", alltimezones, "@autoaddinvitation", autoaddinvitation, "@url", reminders_web_url ?? string.Empty));
		}

		/// <summary>
		/// The user of the address when exactly one user has it and that user has a single account; 0 when none,
		/// -1 when the database cannot say.
		/// </summary>
		public int GetUserIDForNonMultipleAccountsByEmail(string email)
		{
			// COLLATE NOCASE matches the address ignoring case. The subquery keeps only users with
			// exactly one account that is not deleted. An address held by two such users gives two
			// rows, so the result is 0.
			DataTable table = DbConnector.Open().ExecuteQuery("SELECT a.id_user FROM webmail_accounts a WHERE a.email = @email COLLATE NOCASE AND a.deleted = 0 AND (SELECT COUNT(*) FROM webmail_accounts b WHERE b.id_user = a.id_user AND b.deleted = 0) = 1", Parameters("@email", email ?? string.Empty));
			// The query does not go through Query, so a null table becomes -1 here instead of an
			// exception.
			if (table == null)
			{
				return -1;
			}
			return table.Rows.Count == 1 ? Convert.ToInt32(table.Rows[0]["id_user"]) : 0;
		}

		#endregion

		#region Calendars

		public void InsertDefaultCalendar(int user_id)
		{
			// A null string id is stored as NULL, so Calendar.Load by string id never finds this
			// calendar.
			CreateCalendar(user_id, "My calendar", string.Empty, null);
		}

		public int CreateCalendar(int user_id, string name, string description, string str_id)
		{
			// A null or empty str_id is stored as NULL, which keeps the calendar out of string-id
			// lookups.
			return Insert("INSERT INTO calendar_calendars (user_id, calendar_name, calendar_description, calendar_str_id) VALUES (@user, @name, @description, @strid)",
				Parameters("@user", user_id, "@name", name ?? string.Empty, "@description", description ?? string.Empty, "@strid", string.IsNullOrEmpty(str_id) ? null : str_id));
		}

		public void UpdateCalendar(int calendar_id, string name, string description, string str_id)
		{
			// str_id is handled as in CreateCalendar, so clearing it writes NULL.
			Execute("UPDATE calendar_calendars SET calendar_name = @name, calendar_description = @description, calendar_str_id = @strid WHERE calendar_id = @id",
				Parameters("@id", calendar_id, "@name", name ?? string.Empty, "@description", description ?? string.Empty, "@strid", string.IsNullOrEmpty(str_id) ? null : str_id));
		}

		/// <summary>
		/// Deletes the calendar, its events and everything kept for them.
		/// </summary>
		public void DeleteCalendar(int calendar_id)
		{
			NameValueCollection pars = Parameters("@id", calendar_id);
			// Each event goes through DeleteEvent with no calendar filter, so its rule,
			// exclusions, reminders and appointments are removed before the sharing, publication
			// and calendar rows.
			foreach (DataRow row in Query("SELECT event_id FROM calendar_events WHERE calendar_id = @id", pars).Rows)
			{
				DeleteEvent(null, Convert.ToInt32(row["event_id"]));
			}
			// Reuses pars from the select, since @id is the only parameter in both.
			Execute("DELETE FROM calendar_sharing WHERE id_calendar = @id; DELETE FROM calendar_publications WHERE id_calendar = @id; DELETE FROM calendar_calendars WHERE calendar_id = @id", pars);
		}

		public DataTable SelectCalendarsDTByUserId(string user_id)
		{
			// Lowest calendar_id first; this order decides which row wins in Calendar.Load by
			// string id.
			return Query("SELECT calendar_id, user_id, calendar_name, calendar_description, calendar_color, calendar_active, calendar_str_id FROM calendar_calendars WHERE user_id = @user ORDER BY calendar_id", Parameters("@user", user_id));
		}

		public DataTable SelectCalendarForICal(string calendar_id)
		{
			return Query("SELECT calendar_id, user_id, calendar_name, calendar_description, calendar_color, calendar_str_id FROM calendar_calendars WHERE calendar_id = @id", Parameters("@id", calendar_id));
		}

		public DataTable SelectCalendarsByCalId3(string calendar_id)
		{
			return Query("SELECT calendar_id, calendar_name, calendar_color FROM calendar_calendars WHERE calendar_id = @id", Parameters("@id", calendar_id));
		}

		/// <summary>
		/// Calendars other users share with this one (only those the user has switched on, when activeOnly).
		/// </summary>
		public DataTable SelectSharedCalendars(string user_id, bool activeOnly)
		{
			// @activeOnly arrives as "1" or "0". With "0", the OR lets inactive shares through as
			// well.
			return Query("SELECT c.calendar_id, c.calendar_name, c.calendar_color, s.int_access_level, s.calendar_active FROM calendar_sharing s JOIN calendar_calendars c ON c.calendar_id = s.id_calendar WHERE s.id_to_user = @user AND (s.calendar_active = 1 OR @activeOnly = '0')",
				Parameters("@user", user_id, "@activeOnly", activeOnly));
		}

		public DataTable SelectShare(int id_share)
		{
			return Query("SELECT id_share, id_user, id_calendar, id_to_user, str_to_email, int_access_level, calendar_active FROM calendar_sharing WHERE id_share = @id", Parameters("@id", id_share));
		}

		public void UpdateShare(int id_share, int id_user, int id_calendar, int id_to_user, string str_to_email, byte int_access_level, bool calendar_active)
		{
			// calendar_active is written as 1 or 0, and a null email as an empty string.
			Execute("UPDATE calendar_sharing SET id_user = @user, id_calendar = @calendar, id_to_user = @toUser, str_to_email = @email, int_access_level = @level, calendar_active = @active WHERE id_share = @id",
				Parameters("@id", id_share, "@user", id_user, "@calendar", id_calendar, "@toUser", id_to_user, "@email", str_to_email ?? string.Empty, "@level", int_access_level, "@active", calendar_active));
		}

		/// <summary>
		/// Owner, calendar and access level of the calendar published under that hash.
		/// </summary>
		public DataTable GetCalendarParametersByHash(string hash)
		{
			// An unknown hash gives an empty table, not an exception.
			return Query("SELECT id_user, id_calendar, int_access_level FROM calendar_publications WHERE str_hash = @hash", Parameters("@hash", hash));
		}

		#endregion

		#region Events

		public int CreateEvent(int calendar_id, DateTime event_timefrom, DateTime event_timetill, bool event_allday, string event_name, string event_text, byte event_priority, byte event_repeats, string event_str_id, DateTime event_last_modified)
		{
			// MinValue dates are sent as null text. event_str_id is passed without the ?? fallback
			// that name and text get.
			return Insert("INSERT INTO calendar_events (calendar_id, event_timefrom, event_timetill, event_allday, event_name, event_text, event_priority, event_repeats, event_str_id, event_last_modified) VALUES (@calendar, @from, @till, @allday, @name, @text, @priority, @repeats, @strid, @modified)",
				Parameters("@calendar", calendar_id, "@from", event_timefrom, "@till", event_timetill, "@allday", event_allday, "@name", event_name ?? string.Empty, "@text", event_text ?? string.Empty, "@priority", event_priority, "@repeats", event_repeats, "@strid", event_str_id, "@modified", event_last_modified));
		}

		public void UpdateEvent(int event_id, int calendar_id, DateTime event_timefrom, DateTime event_timetill, bool event_allday, string event_name, string event_text, byte event_priority, byte event_repeats, string event_str_id, DateTime event_last_modified, string owner_email, byte appointment_access)
		{
			// Every stored column is rewritten, calendar_id included. The event's rows in
			// calendar_repeats and calendar_exclusions are left as they are.
			Execute("UPDATE calendar_events SET calendar_id = @calendar, event_timefrom = @from, event_timetill = @till, event_allday = @allday, event_name = @name, event_text = @text, event_priority = @priority, event_repeats = @repeats, event_str_id = @strid, event_last_modified = @modified, event_owner_email = @owner, event_appointment_access = @access WHERE event_id = @id",
				Parameters("@id", event_id, "@calendar", calendar_id, "@from", event_timefrom, "@till", event_timetill, "@allday", event_allday, "@name", event_name ?? string.Empty, "@text", event_text ?? string.Empty, "@priority", event_priority, "@repeats", event_repeats, "@strid", event_str_id, "@modified", event_last_modified, "@owner", owner_email ?? string.Empty, "@access", appointment_access));
		}

		/// <summary>
		/// Deletes the event with its rule, changed occurrences, reminders and invitations; a calendar_id given
		/// must be the event's own.
		/// </summary>
		public void DeleteEvent(string calendar_id, int event_id)
		{
			// The child deletes are not filtered by calendar, which is why a calendar_id given
			// must be the event's own. A null calendar_id, as DeleteCalendar passes, deletes the
			// event in any calendar.
			Execute("DELETE FROM calendar_repeats WHERE id_event = @id; DELETE FROM calendar_exclusions WHERE id_event = @id; DELETE FROM calendar_reminders WHERE id_event = @id; DELETE FROM calendar_appointments WHERE id_event = @id; DELETE FROM calendar_events WHERE event_id = @id AND (@calendar IS NULL OR calendar_id = @calendar)",
				Parameters("@id", event_id, "@calendar", calendar_id));
		}

		/// <summary>
		/// By id, by string id (UID), or both; -1 and null stand for any. The calendar_id given narrows the search.
		/// </summary>
		public DataTable SelectEvents(int event_id, int calendar_id, string event_str_id)
		{
			// The parameters arrive as text, so CAST makes the -1 test numeric. For example,
			// event_id -1, calendar_id 5 and a null UID return every event of calendar 5 in id
			// order.
			return Query("SELECT " + EventColumns + " FROM calendar_events e JOIN calendar_calendars c ON c.calendar_id = e.calendar_id WHERE (e.event_id = @id OR CAST(@id AS INTEGER) = -1) AND (e.calendar_id = @calendar OR CAST(@calendar AS INTEGER) = -1) AND (e.event_str_id = @strid OR @strid IS NULL) ORDER BY e.event_id",
				Parameters("@id", event_id, "@calendar", calendar_id, "@strid", event_str_id));
		}

		/// <summary>
		/// The id of the event with that UID in the calendar (0 when none), and its owner.
		/// </summary>
		public int GetEventIDByStrID(int calendar_id, string event_str_id, out int user_id)
		{
			// If more than one event in the calendar has the UID, the first row returned decides
			// both outputs.
			DataTable table = Query("SELECT e.event_id, c.user_id FROM calendar_events e JOIN calendar_calendars c ON c.calendar_id = e.calendar_id WHERE e.calendar_id = @calendar AND e.event_str_id = @strid",
				Parameters("@calendar", calendar_id, "@strid", event_str_id));
			// user_id is assigned on the not-found path too, because out parameters must always be
			// set.
			user_id = 0;
			if (table.Rows.Count == 0)
			{
				return 0;
			}
			user_id = Convert.ToInt32(table.Rows[0]["user_id"]);
			return Convert.ToInt32(table.Rows[0]["event_id"]);
		}

		/// <summary>
		/// Events and changed occurrences of the calendar for export, each series followed by its changes.
		/// </summary>
		public DataTable SelectEventsForICal(string calendar_id)
		{
			// The first select returns each event with is_exclusion 0 and its rule, if it has one.
			// The second returns each stored change that is not deleted, with is_exclusion 1 and
			// event_repeats 0. It takes the series' UID, priority, owner and rule, and puts the
			// series' start in rec_event_timefrom. ORDER BY 1, 15 sorts by event id and then by
			// is_exclusion, so each series row comes just before its changes.
			return Query("SELECT " + EventColumns + ", 0 AS is_exclusion, NULL AS id_recurrence_date, NULL AS id_repeat, NULL AS rec_event_timefrom, " + RepeatColumns +
				" FROM calendar_events e JOIN calendar_calendars c ON c.calendar_id = e.calendar_id LEFT JOIN calendar_repeats r ON r.id_event = e.event_id WHERE e.calendar_id = @calendar" +
				" UNION ALL SELECT x.id_event, x.id_calendar, x.event_timefrom, x.event_timetill, x.event_allday, x.event_name, x.event_text, e.event_priority, 0, e.event_str_id, x.event_last_modified, e.event_owner_email, e.event_appointment_access, c.user_id, 1, x.id_recurrence_date, x.id_repeat, e.event_timefrom, " + RepeatColumns +
				" FROM calendar_exclusions x JOIN calendar_events e ON e.event_id = x.id_event JOIN calendar_calendars c ON c.calendar_id = e.calendar_id LEFT JOIN calendar_repeats r ON r.id_event = e.event_id WHERE x.id_calendar = @calendar AND x.is_deleted = 0" +
				" ORDER BY 1, 15", Parameters("@calendar", calendar_id));
		}

		/// <summary>
		/// The rule of a repeating event.
		/// </summary>
		public DataTable SelectRepeatEvent(string event_id)
		{
			// Gives an empty table for an event with no rule.
			return Query("SELECT r.id_event, " + RepeatColumns + " FROM calendar_repeats r WHERE r.id_event = @id", Parameters("@id", event_id));
		}

		/// <summary>
		/// Adds the rule of a repeating event; week_number 0 means the rule names no week of the month.
		/// </summary>
		public void CreateEventRepeats(int event_id, RepeatPeriodEnum repeat_period, byte repeat_order, byte repeat_num, DateTime repeat_until, byte week_number, byte repeat_end, byte excluded, byte sun, byte mon, byte tue, byte wed, byte thu, byte fri, byte sat)
		{
			// A repeat_order of 0 is stored as 1, so the interval is never zero. A week_number of
			// 0 is stored as NULL, which LoadSeries reads back as 0.
			Insert("INSERT INTO calendar_repeats (id_event, repeat_period, repeat_order, repeat_num, repeat_until, repeat_end, week_number, excluded, sun, mon, tue, wed, thu, fri, sat) VALUES (@id, @period, @order, @num, @until, @end, @week, @excluded, @sun, @mon, @tue, @wed, @thu, @fri, @sat)",
				Parameters("@id", event_id, "@period", repeat_period, "@order", repeat_order == 0 ? (byte)1 : repeat_order, "@num", repeat_num, "@until", repeat_until, "@end", repeat_end, "@week", week_number == 0 ? null : (object)week_number, "@excluded", excluded,
					"@sun", sun, "@mon", mon, "@tue", tue, "@wed", wed, "@thu", thu, "@fri", fri, "@sat", sat));
		}

		public void DeleteRepeatsAndExclusions(int event_id)
		{
			// Removes the rule and every stored change; the event row itself stays.
			Execute("DELETE FROM calendar_repeats WHERE id_event = @id; DELETE FROM calendar_exclusions WHERE id_event = @id", Parameters("@id", event_id));
		}

		/// <summary>
		/// Keeps a changed (or, with is_deleted, removed) occurrence of the repeating event; the occurrence is found
		/// from its original start, recurrence_date.
		/// </summary>
		public void CreateExclusion(int event_id, int calendar_id, int is_deleted, DateTime event_timefrom, DateTime event_timetill, string event_name, string event_text, bool event_allday, DateTime event_last_modified, DateTime recurrence_date)
		{
			// Counts the rule's steps from the series start up to recurrence_date. It stays 0 if
			// the event has no rule or recurrence_date is not after the start.
			int occurrence = 0;
			List<CalendarEvent> series = LoadSeries("e.event_id = @id", Parameters("@id", event_id));
			if (series.Count > 0)
			{
				CalendarEvent rule = series[0];
				// Example: if each next occurrence is one day later, a series starting on day 1
				// with recurrence_date day 4 steps to days 2, 3 and 4, which gives occurrence 3.
				// The cap of 100000 ends the count for occurrences that never reach
				// recurrence_date.
				for (DateTime start = rule.event_timefrom; start < recurrence_date && occurrence < 100000; occurrence++)
				{
					DateTime next = iCalendar.FindNextExclution(start, rule.repeat_period, rule.repeat_order, rule.week_number, rule.week_days);
					// A next date that is not after start would never advance, so the count stops
					// there.
					if (next <= start)
					{
						break;
					}
					start = next;
				}
			}
			NameValueCollection pars = Parameters("@id", event_id, "@calendar", calendar_id, "@occurrence", occurrence, "@recurrence", recurrence_date, "@from", event_timefrom, "@till", event_timetill, "@allday", event_allday, "@name", event_name ?? string.Empty, "@text", event_text ?? string.Empty, "@modified", event_last_modified, "@deleted", is_deleted);
			// Deleting any row with the same id_repeat first keeps one stored change per
			// occurrence. The final UPDATE marks the rule as having exclusions.
			Execute("DELETE FROM calendar_exclusions WHERE id_event = @id AND id_repeat = @occurrence; INSERT INTO calendar_exclusions (id_event, id_calendar, id_repeat, id_recurrence_date, event_timefrom, event_timetill, event_allday, event_name, event_text, event_last_modified, is_deleted) VALUES (@id, @calendar, @occurrence, @recurrence, @from, @till, @allday, @name, @text, @modified, @deleted); UPDATE calendar_repeats SET excluded = 1 WHERE id_event = @id", pars);
		}

		/// <summary>
		/// Single events overlapping from..till, of the user's calendars (user "0" or null: any user's) or of the
		/// calendar given.
		/// </summary>
		public List<CalendarEvent> SelectEventsByPeriod(DateTime from, DateTime till, string user_id, string calendar_id)
		{
			// A null user becomes "0", the any-user value. A null calendar_id stays null for the
			// IS NULL test.
			NameValueCollection pars = Parameters("@from", from, "@till", till, "@user", user_id ?? "0", "@calendar", calendar_id);
			// Keeps events that start before till and either end after from or start at or after
			// from, so an event of zero length at from is included. Only rows with event_repeats 0
			// come back; series come from SelectRepeatEvents.
			DataTable table = Query("SELECT e.event_id, e.calendar_id, e.event_timefrom, e.event_timetill, e.event_name, e.event_text FROM calendar_events e JOIN calendar_calendars c ON c.calendar_id = e.calendar_id WHERE e.event_repeats = 0 AND e.event_timefrom < @till AND (e.event_timetill > @from OR e.event_timefrom >= @from) AND (c.user_id = @user OR @user = '0') AND (e.calendar_id = @calendar OR @calendar IS NULL)", pars);
			List<CalendarEvent> events = new List<CalendarEvent>();
			foreach (DataRow row in table.Rows)
			{
				events.Add(ParseCalendarEvent(row));
			}
			return events;
		}

		/// <summary>
		/// Repeating events that may have occurrences in from..till, with their rules (filters as SelectEventsByPeriod).
		/// </summary>
		public List<CalendarEvent> SelectRepeatEvents(DateTime from, DateTime till, string user_id, string calendar_id)
		{
			// repeat_until is tested only when repeat_end is 2. Series with any other repeat_end
			// are kept whenever they start before till.
			return LoadSeries("e.event_timefrom < @till AND (r.repeat_end <> 2 OR r.repeat_until >= @from) AND (c.user_id = @user OR @user = '0') AND (e.calendar_id = @calendar OR @calendar IS NULL)",
				Parameters("@from", from, "@till", till, "@user", user_id ?? "0", "@calendar", calendar_id));
		}

		/// <summary>
		/// Changed occurrences of those series that fall in from..till, and removed ones whose original start does.
		/// </summary>
		public List<CalendarEvent> SelectExcludedEvents(DateTime from, DateTime till, string[] event_ids)
		{
			// The period parameters come first, and InList appends @id0, @id1 and so on after them
			// before Parameters builds the collection.
			List<object> namesAndValues = new List<object> { "@from", from, "@till", till };
			string ids = InList("id", event_ids, namesAndValues);
			DataTable table = Query("SELECT x.id_event AS event_id, x.id_calendar AS calendar_id, x.event_timefrom, x.event_timetill, x.event_name, x.event_text, x.id_repeat, x.is_deleted FROM calendar_exclusions x WHERE x.id_event IN (" + ids + ") AND ((x.is_deleted = 0 AND x.event_timefrom < @till AND x.event_timetill > @from) OR (x.is_deleted = 1 AND x.id_recurrence_date >= @from AND x.id_recurrence_date < @till))",
				Parameters(namesAndValues.ToArray()));
			List<CalendarEvent> events = new List<CalendarEvent>();
			foreach (DataRow row in table.Rows)
			{
				CalendarEvent item = ParseCalendarEvent(row);
				// id_repeat is the occurrence number CreateExclusion counted. Copying it to
				// current_occurence gives the change the same key number that SelectEventsHash
				// builds its keys from.
				item.excluded_occurence = Convert.ToInt32(row["id_repeat"]);
				item.current_occurence = item.excluded_occurence;
				item.is_deleted = Convert.ToInt32(row["is_deleted"]) != 0;
				events.Add(item);
			}
			return events;
		}

		private static List<CalendarEvent> LoadSeries(string condition, NameValueCollection pars)
		{
			// condition is raw SQL appended after event_repeats = 1. It may use only the aliases
			// e, c and r, and its values must come in through pars. The inner join on
			// calendar_repeats drops series with no rule row. EXISTS yields 1 or 0.
			DataTable table = Query("SELECT e.event_id, e.calendar_id, e.event_timefrom, e.event_timetill, e.event_name, e.event_text, " + RepeatColumns + ", EXISTS (SELECT 1 FROM calendar_exclusions x WHERE x.id_event = e.event_id) AS has_exclusions FROM calendar_events e JOIN calendar_calendars c ON c.calendar_id = e.calendar_id JOIN calendar_repeats r ON r.id_event = e.event_id WHERE e.event_repeats = 1 AND " + condition, pars);
			List<CalendarEvent> events = new List<CalendarEvent>();
			foreach (DataRow row in table.Rows)
			{
				CalendarEvent item = ParseCalendarEvent(row);
				item.excluded = Convert.ToInt32(row["has_exclusions"]) != 0;
				item.repeat_period = (RepeatPeriodEnum)Convert.ToInt32(row["repeat_period"]);
				item.repeat_order = Convert.ToInt32(row["repeat_order"]);
				item.repeat_num = Convert.ToInt32(row["repeat_num"]);
				// No end date reads as DateTime.MaxValue, matching CreateEventRepeats, which
				// stores a MinValue end as NULL.
				item.repeat_until = row["repeat_until"] != DBNull.Value ? Convert.ToDateTime(row["repeat_until"]) : DateTime.MaxValue;
				item.repeat_end = (RepeatEndEnum)Convert.ToInt32(row["repeat_end"]);
				item.week_number = row["week_number"] != DBNull.Value ? Convert.ToInt32(row["week_number"]) : 0;
				// Day i sets bit 1 << i, starting with Monday. For example, a rule on Monday and
				// Friday sets bits 0 and 4, which is 17.
				string[] days = { "mon", "tue", "wed", "thu", "fri", "sat", "sun" };
				for (int i = 0; i < days.Length; i++)
				{
					if (Convert.ToInt32(row[days[i]]) > 0)
					{
						item.week_days |= (WeekDays)(1 << i);
					}
				}
				events.Add(item);
			}
			return events;
		}

		private static CalendarEvent ParseCalendarEvent(DataRow row)
		{
			// Reads only the columns every event query here selects. Callers fill in the rule or
			// exclusion fields afterwards.
			CalendarEvent item = new CalendarEvent();
			item.event_id = Convert.ToInt32(row["event_id"]);
			item.calendar_id = Convert.ToInt32(row["calendar_id"]);
			item.event_timefrom = Convert.ToDateTime(row["event_timefrom"]);
			item.event_timetill = Convert.ToDateTime(row["event_timetill"]);
			item.event_name = Utils.ConvertFromDBString(null, row["event_name"].ToString());
			item.event_text = Utils.ConvertFromDBString(null, row["event_text"].ToString());
			return item;
		}

		#endregion

		#region Reminders

		public int CreateReminder(string id_event, string id_user, string remind_offset)
		{
			// All three values arrive as strings and are sent as given.
			return Insert("INSERT INTO calendar_reminders (id_event, id_user, remind_offset) VALUES (@event, @user, @offset)", Parameters("@event", id_event, "@user", id_user, "@offset", remind_offset));
		}

		/// <summary>
		/// By reminder id or by event; -1 stands for any.
		/// </summary>
		public DataTable SelectReminder(int id_reminder, int id_event)
		{
			// Uses the same -1 wildcard as SelectEvents. For example, id_reminder -1 with id_event
			// 12 returns every reminder of event 12, in id order.
			return Query("SELECT id_reminder, id_event, id_user, notice_type, remind_offset, sent FROM calendar_reminders WHERE (id_reminder = @id OR CAST(@id AS INTEGER) = -1) AND (id_event = @event OR CAST(@event AS INTEGER) = -1) ORDER BY id_reminder",
				Parameters("@id", id_reminder, "@event", id_event));
		}

		public void UpdateReminder(int id_reminder, int id_event, int id_user, byte notice_type, int remind_offset, int sent)
		{
			Execute("UPDATE calendar_reminders SET id_event = @event, id_user = @user, notice_type = @type, remind_offset = @offset, sent = @sent WHERE id_reminder = @id",
				Parameters("@id", id_reminder, "@event", id_event, "@user", id_user, "@type", notice_type, "@offset", remind_offset, "@sent", sent));
		}

		public void DeleteReminder(string id_reminder)
		{
			Execute("DELETE FROM calendar_reminders WHERE id_reminder = @id", Parameters("@id", id_reminder));
		}

		#endregion

		#region Appointments

		/// <summary>
		/// A select prefix ending in a space, to which each query appends its own WHERE clause.
		/// </summary>
		private const string AppointmentColumns = "SELECT id_appointment, id_event, id_user, email, access_type, status, hash FROM calendar_appointments ";

		public int CreateAppoinment(int id_event, int id_user, string email, byte access_type, byte status, string hash)
		{
			return Insert("INSERT INTO calendar_appointments (id_event, id_user, email, access_type, status, hash) VALUES (@event, @user, @email, @access, @status, @hash)",
				Parameters("@event", id_event, "@user", id_user, "@email", email ?? string.Empty, "@access", access_type, "@status", status, "@hash", hash ?? string.Empty));
		}

		public void UpdateAppointment(int id_appointment, int id_event, int id_user, string email, byte access_type, byte status, string hash)
		{
			Execute("UPDATE calendar_appointments SET id_event = @event, id_user = @user, email = @email, access_type = @access, status = @status, hash = @hash WHERE id_appointment = @id",
				Parameters("@id", id_appointment, "@event", id_event, "@user", id_user, "@email", email ?? string.Empty, "@access", access_type, "@status", status, "@hash", hash ?? string.Empty));
		}

		/// <summary>
		/// Appointments of the event for the user; -1 stands for any event or any user.
		/// </summary>
		public DataTable SelectAppointments(int id_event, int id_user)
		{
			// For example, id_event 8 with id_user -1 returns every appointment of event 8.
			return Query(AppointmentColumns + "WHERE (id_event = @event OR CAST(@event AS INTEGER) = -1) AND (id_user = @user OR CAST(@user AS INTEGER) = -1) ORDER BY id_appointment",
				Parameters("@event", id_event, "@user", id_user));
		}

		public DataTable SelectAppointments(int[] id_events, int id_user)
		{
			// Ids become invariant strings for InList. An empty array gives IN (NULL) and so an
			// empty table.
			List<string> ids = new List<string>();
			foreach (int id in id_events)
			{
				ids.Add(id.ToString(CultureInfo.InvariantCulture));
			}
			List<object> namesAndValues = new List<object> { "@user", id_user };
			return Query(AppointmentColumns + "WHERE id_event IN (" + InList("event", ids, namesAndValues) + ") AND (id_user = @user OR CAST(@user AS INTEGER) = -1) ORDER BY id_appointment",
				Parameters(namesAndValues.ToArray()));
		}

		public DataTable SelectAppointment(string email, int id_event, int id_user)
		{
			// The address is matched ignoring case. id_event has no wildcard here, but id_user -1
			// matches any user.
			return Query(AppointmentColumns + "WHERE email = @email COLLATE NOCASE AND id_event = @event AND (id_user = @user OR CAST(@user AS INTEGER) = -1)",
				Parameters("@email", email ?? string.Empty, "@event", id_event, "@user", id_user));
		}

		public DataTable SelectAppointment(int id_appointment, string hash)
		{
			// The id and the hash must both match.
			return Query(AppointmentColumns + "WHERE id_appointment = @id AND hash = @hash", Parameters("@id", id_appointment, "@hash", hash ?? string.Empty));
		}

		public void DeleteAppointment(int id_appointment, int id_event)
		{
			// Both ids must match, so an appointment is only removed through its own event.
			Execute("DELETE FROM calendar_appointments WHERE id_appointment = @id AND id_event = @event", Parameters("@id", id_appointment, "@event", id_event));
		}

		/// <summary>
		/// Appointments of the event (-1: every event) for the user (-1: every user), only those of the address
		/// when one is given.
		/// </summary>
		public void DeleteAppointments(string email, int id_event, int id_user)
		{
			// email is passed without a ?? fallback, so null keeps the IS NULL branch true and
			// every address matches.
			Execute("DELETE FROM calendar_appointments WHERE (id_event = @event OR CAST(@event AS INTEGER) = -1) AND (id_user = @user OR CAST(@user AS INTEGER) = -1) AND (@email IS NULL OR email = @email COLLATE NOCASE)",
				Parameters("@email", email, "@event", id_event, "@user", id_user));
		}

		#endregion

		#region Contacts

		/// <summary>
		/// The user's address book, one row per contact and group it is in (id_group 0 when in none).
		/// </summary>
		public DataTable SelectContactsDTByUserId(string user_id)
		{
			// The LEFT JOINs keep contacts that are in no group, and IFNULL fills their group
			// columns. ORDER BY id_addr keeps a contact's rows together.
			return Query("SELECT IFNULL(g.id_group, 0) AS id_group, IFNULL(g.group_nm, '') AS group_nm, IFNULL(g.str_id, '') AS gr_str_id, a.id_addr, a.str_id, a.date_modified, a.fullname, a.notes, a.h_email, a.h_street, a.h_city, a.h_state, a.h_zip, a.h_country, a.h_phone, a.h_fax, a.h_mobile, a.h_web, a.b_email, a.b_company, a.b_street, a.b_city, a.b_state, a.b_zip, a.b_country, a.b_job_title, a.b_department, a.b_office, a.b_phone, a.b_fax, a.b_web, a.other_email, a.birthday_day, a.birthday_month, a.birthday_year FROM addressbook_contacts a LEFT JOIN addressbook_group_contacts gc ON gc.id_addr = a.id_addr LEFT JOIN addressbook_groups g ON g.id_group = gc.id_group WHERE a.id_user = @user ORDER BY a.id_addr",
				Parameters("@user", user_id));
		}

		#endregion

		#region Published calendars (JSON)

		/// <summary>
		/// From and till (yyyyMMdd, till excluded) of the weeks that show the current month in the user's time.
		/// </summary>
		public static string[] getMonthLimits(int weekStart, int timeZone)
		{
			// timeZone is in minutes from UTC, as GetTimeZone returns, so now is the user's local
			// time.
			DateTime now = DateTime.UtcNow.AddMinutes(timeZone);
			DateTime first = new DateTime(now.Year, now.Month, 1);
			// Any weekStart other than Sunday is treated as Monday.
			DayOfWeek firstDay = (weekStart == (int)CalendarWeekStartsOn.Sunday) ? DayOfWeek.Sunday : DayOfWeek.Monday;
			// Steps back to the start of the week. For example, with Monday starts and the 1st on
			// a Wednesday, this goes (3 - 1 + 7) % 7 = 2 days back.
			DateTime from = first.AddDays(-(((int)first.DayOfWeek - (int)firstDay + 7) % 7));
			DateTime till = first.AddMonths(1);
			// Steps forward from the next month's 1st to the next week start. For example, with
			// Sunday starts and that 1st on a Thursday, this goes (0 - 4 + 7) % 7 = 3 days on; it
			// goes 0 days if the 1st is already a week start.
			till = till.AddDays((((int)firstDay - (int)till.DayOfWeek) + 7) % 7);
			return new string[] { from.ToString("yyyyMMdd", CultureInfo.InvariantCulture), till.ToString("yyyyMMdd", CultureInfo.InvariantCulture) };
		}

		public JsonData GetErrorJsonString(string code, string message)
		{
			OrderedDictionary error = new OrderedDictionary();
			error.Add("error", code ?? string.Empty);
			error.Add("description", message ?? string.Empty);
			// The dictionary becomes JSON text first, and the cast wraps that text as a string
			// JsonData. OrderedDictionary keeps error before description in the output.
			return (JsonData)JsonMapper.ToJson(error);
		}

		public OrderedDictionary SelectPublicCalendarHash(string calendar_id)
		{
			DataTable table = SelectCalendarForICal(calendar_id);
			if (table.Rows.Count == 0)
			{
				// An unknown calendar id throws CalendarException, whereas Calendar.Load returns
				// null.
				throw new CalendarException("The calendar does not exist.");
			}
			OrderedDictionary calendar = new OrderedDictionary();
			calendar.Add("calendar_id", table.Rows[0]["calendar_id"].ToString());
			calendar.Add("name", Utils.ConvertFromDBString(null, table.Rows[0]["calendar_name"].ToString()));
			calendar.Add("description", Utils.ConvertFromDBString(null, table.Rows[0]["calendar_description"].ToString()));
			calendar.Add("color", table.Rows[0]["calendar_color"].ToString());
			return calendar;
		}

		public string SelectPublicCalendar(string calendar_id)
		{
			return JsonMapper.ToJson(SelectPublicCalendarHash(calendar_id));
		}

		/// <summary>
		/// Events between from and till (yyyyMMdd) of the calendar, keyed "event_id_occurrence"; with
		/// includeRepeating the occurrences of its repeating events too.
		/// </summary>
		public OrderedDictionary SelectEventsHash(string from, string till, string user_id, bool includeRepeating, string calendar_id)
		{
			DateTime dateFrom, dateTill;
			// Both values must be exactly yyyyMMdd. A bad from or till throws before any query
			// runs.
			if (!DateTime.TryParseExact(from, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dateFrom)
				|| !DateTime.TryParseExact(till, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTill))
			{
				throw new CalendarException("The period is not given as yyyyMMdd.");
			}
			// dateTill is midnight at the start of that day, so nothing starting on the till day
			// itself is included.
			List<CalendarEvent> events = SelectEventsByPeriod(dateFrom, dateTill, user_id, calendar_id);
			if (includeRepeating)
			{
				foreach (CalendarEvent series in SelectRepeatEvents(dateFrom, dateTill, user_id, calendar_id))
				{
					// Each series adds the CalendarEvent objects its GetEventsSequence returns for
					// the period.
					events.AddRange(series.GetEventsSequence(dateFrom, dateTill));
				}
			}
			// Sorting before the dictionary is built fixes the key order of the JSON.
			events.Sort(CalendarEvent.CompareEvents);
			OrderedDictionary result = new OrderedDictionary();
			foreach (CalendarEvent item in events)
			{
				OrderedDictionary json = new OrderedDictionary();
				json.Add("event_id", item.event_id.ToString(CultureInfo.InvariantCulture));
				json.Add("calendar_id", item.calendar_id.ToString(CultureInfo.InvariantCulture));
				json.Add("name", item.event_name);
				json.Add("text", item.event_text);
				json.Add("from", item.event_timefrom.ToString(DateFormat, CultureInfo.InvariantCulture));
				json.Add("till", item.event_timetill.ToString(DateFormat, CultureInfo.InvariantCulture));
				// The key joins the event id and current_occurence; for example, event 42,
				// occurrence 3 gives "42_3". Setting by key means a later item with the same key
				// replaces the earlier value in its original position.
				result[item.event_id.ToString(CultureInfo.InvariantCulture) + "_" + item.current_occurence.ToString(CultureInfo.InvariantCulture)] = json;
			}
			return result;
		}

		public string SelectEvents(string from, string till, string user_id, bool includeRepeating, string calendar_id)
		{
			// Serialises the dictionary as one JSON object with those keys, in sorted order.
			return JsonMapper.ToJson(SelectEventsHash(from, till, user_id, includeRepeating, calendar_id));
		}

		#endregion
	}
}
