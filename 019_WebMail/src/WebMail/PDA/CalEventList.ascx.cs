/*
 * Renders one day of the signed-in user's calendar on the PDA screen. Page_Load works out that
 * day's UTC window from the optional from=yyyyMMdd query value and the user's minute offset. It
 * gathers one-off events, expands repeating series together with their exceptions, and sorts the
 * result. It then shifts the times to local time and colours each event by its calendar.
 * rptCalEvenList_ItemDataBound formats each row's time span and builds a link to the event screen
 * that carries the same from value, so that page can rebuild this exact list.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Globalization;
using System.Collections.Generic;

namespace WebMail.PDA
{
	public class CalEventList : System.Web.UI.UserControl
	{
		/// <summary>
		/// Read from the session on every load; the row handler reads it again for the user's time
		/// format setting.
		/// </summary>
		protected WebMail.Account acct;
		protected WebMail.WebmailResourceManager _resMan;
		protected Label lblCalendarDate;
		protected HyperLink lnkPrevDay;
		protected HyperLink lnkNextDay;
		protected Repeater rptCalEvenList;
		protected HtmlGenericControl divNoItem;
		protected Label lblNoItem;
		protected HyperLink lnkPrevDay_bottom;
		protected HyperLink lnkNextDay_bottom;
		protected HyperLink lnkToday;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			acct = (WebMail.Account)Session["account"];
			if(acct == null)
			{
				// Response.Redirect with only a URL ends the response, so the code below does not
				// run without a session account.
				Response.Redirect("default.aspx?error=1");
			}

            _resMan = new WebmailResourceManagerCreator().CreateResourceManager();

			lnkNextDay.Text = _resMan.GetString("Next");
			lnkPrevDay.Text = _resMan.GetString("Prev");
			lnkNextDay_bottom.Text = _resMan.GetString("Next");
			lnkPrevDay_bottom.Text = _resMan.GetString("Prev");
			lnkToday.Text = _resMan.GetString("ToolToday");

			Calendar_NET.DBHelper calendar_webmail = new Calendar_NET.DBHelper();
			calendar_webmail._userid = acct.IDUser;

			// Offset in minutes that is added to UTC to get the user's local time; for example,
			// 120 turns 10:00 UTC into 12:00 local.
			int userTimezone = calendar_webmail.GetTimeZone();
			DateTime userNow = DateTime.UtcNow.AddMinutes(userTimezone);

			DateTime DayFrom;
			DateTime DayTill;

			DateTime _userCurDate;

			if (Request["from"] != null && TryParseDate(Request["from"].ToString(), out _userCurDate))
			{
				// from names a local calendar day. Subtracting the offset gives the UTC instant of
				// that local midnight; for example, offset 120 moves local 00:00 to 22:00 UTC on
				// the previous day.
				DayFrom = _userCurDate.AddMinutes(-1 * userTimezone);
			}
			else
			{
				// without date
				_userCurDate = new DateTime(userNow.Year, userNow.Month, userNow.Day);
				// Today is taken from the user's local clock, so near midnight it can differ from
				// the UTC day.
				DayFrom = _userCurDate.AddMinutes(-1 * userTimezone);
			}
			
			// The window is exactly 24 hours from that UTC instant, so it spans one whole local
			// day.
			DayTill = DayFrom.AddDays(1); // next day
			// Adding the offset back recovers the local day before stepping, so each link names
			// the previous or next local day in the yyyyMMdd form that TryParseDate accepts.
			lnkPrevDay.NavigateUrl =
				lnkPrevDay_bottom.NavigateUrl =
				"../webmail.aspx?screen=calendar&from=" +
				DayFrom.AddMinutes(userTimezone).AddDays(-1).ToString("yyyyMMdd", CultureInfo.InvariantCulture);

			lnkNextDay.NavigateUrl =
			lnkNextDay_bottom.NavigateUrl =
				"../webmail.aspx?screen=calendar&from=" +
				DayFrom.AddMinutes(userTimezone).AddDays(1).ToString("yyyyMMdd", CultureInfo.InvariantCulture);

			// With no from value, the next load falls back to the user's current local day.
			lnkToday.NavigateUrl = "../webmail.aspx?screen=calendar";

			// Day and year are formatted with the invariant culture, while the month name comes
			// from the resource strings through GetMonth.
			lblCalendarDate.Text =
				string.Format("{0} {1} {2}",
					DayFrom.AddMinutes(userTimezone).ToString("dd", CultureInfo.InvariantCulture),
					this.GetMonth(DayFrom.AddMinutes(userTimezone)),
					DayFrom.AddMinutes(userTimezone).ToString("yyyy", CultureInfo.InvariantCulture));

			// Fetches the one-off events in the window and the repeating series that touch it;
			// both queries take UTC bounds.
			List<Calendar_NET.CalendarEvent> events = calendar_webmail.SelectEventsByPeriod(DayFrom, DayTill, acct.IDUser.ToString(), null);
			List<Calendar_NET.CalendarEvent> re_events = calendar_webmail.SelectRepeatEvents(DayFrom, DayTill, acct.IDUser.ToString(), null);
			// Collects the ids of series flagged as having exceptions, passed as strings to the
			// exception query.
			List<string> nums = new List<string>();

			foreach (Calendar_NET.CalendarEvent ev in re_events)
			{
				if (ev.excluded)
				{
					nums.Add(ev.event_id.ToString());
				}
			}

			List<Calendar_NET.CalendarEvent> excluded_events = calendar_webmail.SelectExcludedEvents(DayFrom, DayTill, nums.ToArray());
			List<Calendar_NET.CalendarEvent> added_events_to_show = new List<Calendar_NET.CalendarEvent>();
			List<Calendar_NET.CalendarEvent> added_events_repeat_by_days = new List<Calendar_NET.CalendarEvent>();
			// Each exception is matched to its series by event_id. Its occurrence number is
			// recorded on the series, and unless it is marked deleted, the exception is also shown
			// on its own.
			if (re_events.Count > 0 && excluded_events.Count > 0)
			{
				foreach (Calendar_NET.CalendarEvent re_event in re_events)
				{
					if (re_event.excluded)
					{
						foreach (Calendar_NET.CalendarEvent excl_event in excluded_events)
						{
							if (excl_event.event_id == re_event.event_id)
							{
								// Added as stored, as in CalEventView; both pages build this
								// list for the same series, so change the two together.
								re_event.excluded_occurences_numbers.Add(excl_event.excluded_occurence);

								if (!excl_event.is_deleted)
								{
									added_events_to_show.Add(excl_event);
								}
							}
						}
					}
				}
			}

			// Each series is expanded into single occurrences only after all exception numbers
			// have been recorded above.
			foreach (Calendar_NET.CalendarEvent re_event in re_events)
			{
				added_events_repeat_by_days.AddRange(re_event.GetEventsSequence(DayFrom, DayTill));
			}

			// One-off events, expanded occurrences and kept exceptions are merged into one list;
			// CalEventView builds and sorts the same list, so its prev and next links follow this
			// order.
			events.AddRange(added_events_repeat_by_days);
			events.AddRange(added_events_to_show);
			// Sorting happens while the times are still UTC; the shift to local time comes later.
			events.Sort(Calendar_NET.CalendarEvent.CompareEvents);

			if (events != null)
			{
				// Maps calendar_id to a CSS colour for every calendar the user owns or has shared.
				Dictionary<int, string> calendarsColors = new Dictionary<int, string>();
				// Calendar colors
				DataTable calendarsDT = calendar_webmail.SelectCalendarsDTByUserId(acct.IDUser.ToString());
				DataTable calendarsDT_shared = calendar_webmail.SelectSharedCalendars(acct.IDUser.ToString(), true);
				if (calendarsDT != null)
				{
					foreach (DataRow calendarRow in calendarsDT.Rows)
					{
						int calId = Convert.ToInt32(calendarRow["calendar_id"]);
						int calColor = Convert.ToInt32(calendarRow["calendar_color"]);
						// Owned calendars are loaded first and the first entry for an id wins, so
						// a calendar found in both tables keeps its owned colour.
						if (!calendarsColors.ContainsKey(calId))
						{
							calendarsColors.Add(calId, getNumberOfColor(calColor));
						}
					}
				}
				if (calendarsDT_shared != null)
				{
					foreach (DataRow calendarRow in calendarsDT_shared.Rows)
					{
						int calId = Convert.ToInt32(calendarRow["calendar_id"]);
						int calColor = Convert.ToInt32(calendarRow["calendar_color"]);
						if (!calendarsColors.ContainsKey(calId))
						{
							calendarsColors.Add(calId, getNumberOfColor(calColor));
						}
					}
				}
				foreach (Calendar_NET.CalendarEvent ev in events)
				{
					// Times move to local time only here, after the query and the sort; the row
					// handler formats these local values.
					ev.event_timefrom = ev.event_timefrom.AddMinutes(userTimezone);
					ev.event_timetill = ev.event_timetill.AddMinutes(userTimezone);
					// Events whose calendar is in neither table are drawn black.
					ev.color = calendarsColors.ContainsKey(Convert.ToInt32(ev.calendar_id)) ? calendarsColors[Convert.ToInt32(ev.calendar_id)] : "#000000";
				}
			}
			rptCalEvenList.DataSource = events;
			if (events != null && events.Count > 0)
			{
				// The row handler is attached only when there are rows to bind.
				rptCalEvenList.ItemDataBound += rptCalEvenList_ItemDataBound;
				rptCalEvenList.DataBind();
				divNoItem.Visible = false;
			}
			else
			{
				// An empty day shows the localised no-events line instead of the list.
				divNoItem.Visible = true;
				lblNoItem.Text = _resMan.GetString("CalendarEventNullLine");
			}
		}

		/// <summary>
		/// Accepts only eight digits as yyyyMMdd that name a real day, so 31 in a 30-day month is
		/// refused before it reaches the DateTime constructor.
		/// </summary>
		private bool TryParseDate(string _date, out DateTime refDate)
		{
			int year = 0;
			int month = 0;
			int day = 0;

			bool result = true;

			// Length is checked first so that Substring never reads past the end of the string.
			if (_date.Length == 8)
			{
				// Each fixed-width part is parsed separately; a failure clears result, but the
				// later checks still run on the zero that TryParse leaves.
				result &= int.TryParse(_date.Substring(0, 4), out year);
				result &= int.TryParse(_date.Substring(4, 2), out month);
				result &= int.TryParse(_date.Substring(6, 2), out day);

				result &= year > 0;
				result &= (month > 0 && month <= 12);
				// The result && guard keeps DaysInMonth from being called with a month outside 1
				// to 12, which it would reject with an exception. For example, day 31 with month
				// 04 fails because that month has 30 days.
				result &= (result && day > 0 && day <= DateTime.DaysInMonth(year, month));
			}
			else
			{
				result = false;
			}

			// On failure the caller gets default(DateTime) and takes the today branch instead.
			refDate = result ? new DateTime(year, month, day) : default(DateTime);

			return result;
		}

		protected void rptCalEvenList_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
  			Label lblTime = (Label)e.Item.FindControl("lblEventTime");
  			HyperLink hlkEvent = (HyperLink)e.Item.FindControl("hlkEvent");
			// The twelve-hour setting gives values like 02:30 PM, otherwise 14:30. The long form
			// adds day, invariant month abbreviation and year, for spans that end on another day.
			string sTimeFormat = this.acct.UserOfAccount.Settings.DefaultTimeFormat == TimeFormats.F12 ? "hh:mm tt" : "HH:mm";
			string sBothFormat = this.acct.UserOfAccount.Settings.DefaultTimeFormat == TimeFormats.F12 ? "dd MMM yyyy hh:mm tt" : "dd MMM yyyy HH:mm";
			
			Calendar_NET.CalendarEvent ev = (Calendar_NET.CalendarEvent)e.Item.DataItem;
  			// Compares the local dates of start and end; for example, 23:00 to 01:00 the next day
  			// uses the long format on both sides.
  			if (ev.event_timefrom.Day == ev.event_timetill.Day &&
		  		ev.event_timefrom.Month == ev.event_timetill.Month &&
		  		ev.event_timefrom.Year == ev.event_timetill.Year)
		  	{
		  		lblTime.Text = string.Format("{0} - {1}",
		  			ev.event_timefrom.ToString(sTimeFormat, CultureInfo.InvariantCulture), 
					ev.event_timetill.ToString(sTimeFormat, CultureInfo.InvariantCulture));
		  	}
		  	else
		  	{
		  		lblTime.Text = string.Format("{0} - {1}",
		  			ev.event_timefrom.ToString(sBothFormat, CultureInfo.InvariantCulture), 
					ev.event_timetill.ToString(sBothFormat, CultureInfo.InvariantCulture));
  			}

			// The list's own from value is passed on so the event page rebuilds the same day and
			// can link back to it.
			string _from = Request["from"] != null ? Request["from"].ToString() : string.Empty;

		  	// event_id alone is shared by every occurrence of a series, so current_occurence is
		  	// added to pick one occurrence; CalEventView matches on both.
		  	hlkEvent.NavigateUrl = "../webmail.aspx?screen=event&event_id=" + ev.event_id.ToString() + "&occurence=" + ev.current_occurence +
		  		(string.IsNullOrEmpty(_from) ? "" : "&from=" + _from);
		  	// Event names are HTML-encoded before being set as the link text.
		  	hlkEvent.Text = Server.HtmlEncode(ev.event_name);
			hlkEvent.Style["color"] = ev.color;
  		}

  		private string GetMonth(DateTime dt)
		{
			// Month 1 has no case and is served by default, so any value outside 2 to 12 also
			// yields January's string.
			switch (dt.Month)
			{
				case 2:
					return this._resMan.GetString("ShortMonthFebruary");
				case 3:
					return this._resMan.GetString("ShortMonthMarch");
				case 4:
					return this._resMan.GetString("ShortMonthApril");
				case 5:
					return this._resMan.GetString("ShortMonthMay");
				case 6:
					return this._resMan.GetString("ShortMonthJune");
				case 7:
					return this._resMan.GetString("ShortMonthJuly");
				case 8:
					return this._resMan.GetString("ShortMonthAugust");
				case 9:
					return this._resMan.GetString("ShortMonthSeptember");
				case 10:
					return this._resMan.GetString("ShortMonthOctober");
				case 11:
					return this._resMan.GetString("ShortMonthNovember");
				case 12:
					return this._resMan.GetString("ShortMonthDecember");
				default:
					return this._resMan.GetString("ShortMonthJanuary");
			}
	   }

	// Helpers
		public string getNumberOfColor(int color_id)
		{
			// Stored colour numbers 1 to 12 and 15 each map to their own CSS colour; any other
			// value, including 13, 14, zero or a negative number, gets the same colour as 1.
			string color = string.Empty;

			switch (color_id)
			{
				case 1: color = "#ef9554";
					break;
				case 2: color = "#f58787";
					break;
				case 3: color = "#6fd0ce";
					break;
				case 4: color = "#90bbe0";
					break;
				case 5: color = "#baa2f3";
					break;
				case 6: color = "#f68bcd";
					break;
				case 7: color = "#d987da";
					break;
				case 8: color = "#4affb8";
					break;
				case 9: color = "#9f9fff";
					break;
				case 10: color = "#5cc9c9";
					break;
				case 11: color = "#76cb76";
					break;
				case 12: color = "#aec9c9";
					break;
				case 15: color = "#797979";
					break;
				default: color = "#ef9554";
					break;
			}
			return color;
		}
  
  #region Web Form Designer generated code
  		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		}
		#endregion
	}
}
