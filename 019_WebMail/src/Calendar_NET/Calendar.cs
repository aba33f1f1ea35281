/*
 * Holds one row of calendar_calendars and moves it to and from the database through DBHelper. Load
 * and Create build instances, Save and Delete write by CalendarID, and GetEvents reads the
 * calendar's events. The constructor is private, so every instance comes from Parse (a row read
 * back) or Create (a new row with its inserted id). CalendarID and UserID have no setters, so they
 * cannot change afterwards. Each call works through a new DBHelper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using WebMail;

namespace Calendar_NET
{
	/// <summary>
	/// A calendar of a user (table calendar_calendars).
	/// </summary>
	public class Calendar
	{
		private int _calendar_id;
		private int _user_id;
		private string _calendar_name = string.Empty;
		private string _calendar_description = string.Empty;
		private string _calendar_str_id = string.Empty;

		private Calendar() { }

		public int CalendarID { get { return _calendar_id; } }
		public int UserID { get { return _user_id; } }
		public string CalendarName { get { return _calendar_name; } set { _calendar_name = value; } }
		public string CalendarDescription { get { return _calendar_description; } set { _calendar_description = value; } }
		/// <summary>
		/// The id desktop clients know the calendar by (X-WR-RELCALID).
		/// </summary>
		public string CalendarStrID { get { return _calendar_str_id; } set { _calendar_str_id = value; } }

		/// <summary>
		/// Null when there is no such calendar.
		/// </summary>
		public static Calendar Load(int id)
		{
			// Calendar ids are passed as invariant strings because DBHelper's calendar selects
			// take them as text.
			DataTable table = new DBHelper().SelectCalendarForICal(id.ToString(System.Globalization.CultureInfo.InvariantCulture));
			return table.Rows.Count > 0 ? Parse(table.Rows[0]) : null;
		}

		/// <summary>
		/// The user's calendar with that string id (compared ignoring case); null when there is none.
		/// </summary>
		public static Calendar Load(int user_id, string strId)
		{
			DataTable table = new DBHelper().SelectCalendarsDTByUserId(user_id.ToString(System.Globalization.CultureInfo.InvariantCulture));
			foreach (DataRow row in table.Rows)
			{
				// Rows whose calendar_str_id is NULL are skipped. If several rows match, the first
				// one in calendar_id order is returned.
				if (row["calendar_str_id"] != DBNull.Value && string.Compare(row["calendar_str_id"].ToString(), strId, StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					return Parse(row);
				}
			}
			return null;
		}

		public static Calendar Create(int user_id, string name, string description, string strId)
		{
			Calendar calendar = new Calendar();
			calendar._user_id = user_id;
			// Nulls are stored in the fields as empty strings. CreateCalendar then writes an empty
			// string id as NULL.
			calendar._calendar_name = name ?? string.Empty;
			calendar._calendar_description = description ?? string.Empty;
			calendar._calendar_str_id = strId ?? string.Empty;
			// CalendarID is only known after the insert. DBHelper throws instead of returning an
			// id of 0 or less.
			calendar._calendar_id = new DBHelper().CreateCalendar(user_id, calendar._calendar_name, calendar._calendar_description, calendar._calendar_str_id);
			return calendar;
		}

		public void Save()
		{
			new DBHelper().UpdateCalendar(_calendar_id, _calendar_name, _calendar_description, _calendar_str_id);
		}

		/// <summary>
		/// Deletes the calendar with its events.
		/// </summary>
		public void Delete()
		{
			new DBHelper().DeleteCalendar(_calendar_id);
		}

		public IEnumerable<Event> GetEvents()
		{
			List<Event> events = new List<Event>();
			DataTable table = new DBHelper().SelectEventsForICal(_calendar_id.ToString(System.Globalization.CultureInfo.InvariantCulture));
			foreach (DataRow row in table.Rows)
			{
				// Changed occurrences come back from SelectEventsForICal as rows with is_exclusion
				// 1. They are left out, so only the calendar's own events are returned.
				if (!Convert.ToBoolean(row["is_exclusion"]))
				{
					events.Add(Event.Parse(row));
				}
			}
			return events;
		}

		private static Calendar Parse(DataRow row)
		{
			Calendar calendar = new Calendar();
			calendar._calendar_id = Convert.ToInt32(row["calendar_id"]);
			calendar._user_id = Convert.ToInt32(row["user_id"]);
			// A NULL column reaches ConvertFromDBString through DBNull.ToString().
			calendar._calendar_name = Utils.ConvertFromDBString(null, row["calendar_name"].ToString());
			calendar._calendar_description = Utils.ConvertFromDBString(null, row["calendar_description"].ToString());
			calendar._calendar_str_id = Utils.ConvertFromDBString(null, row["calendar_str_id"].ToString());
			return calendar;
		}
	}
}
