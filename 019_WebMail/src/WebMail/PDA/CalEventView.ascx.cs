/*
 * Shows one occurrence of a calendar event on the PDA screen, with links to the events beside it
 * on the same day. Page_Load requires event_id and occurence in the query and otherwise redirects
 * to the calendar. It rebuilds the day's event list the same way CalEventList does, from
 * from=yyyyMMdd and the user's minute offset. It then finds the entry whose id and occurrence both
 * match and takes its neighbours in sorted order for the prev and next links. The viewed event's
 * calendar name and colour come from one further query, with getNumberOfColor mapping the stored
 * colour number.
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
using System.Collections.Generic;
using System.Globalization;

namespace WebMail.PDA
{
	public class CalEventView : System.Web.UI.UserControl
	{
		protected WebMail.Account acct;
		protected WebMail.WebmailResourceManager _resMan;
		protected HyperLink hlkPrevEvent;
		protected HyperLink hlkNextEvent;
		protected Label lblCalendarName;
		protected Label lblEventTime;
		protected Label lblEventSubject;
		protected HtmlGenericControl divMessage;
		protected HyperLink hlkBack;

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
			hlkPrevEvent.Text = _resMan.GetString("Prev");
			hlkNextEvent.Text = _resMan.GetString("Next");
			hlkBack.Text = _resMan.GetString("Back");

			// Both values are required; if either is absent or not an integer, the user is sent
			// back to the calendar.
			if (Request["event_id"] == null || Request["occurence"] == null)
			{
				Response.Redirect("webmail.aspx?screen=calendar");
			}

			int event_id = -1;
			int event_occurence = -1;

			if (!int.TryParse(Request["event_id"], out event_id)
				|| !int.TryParse(Request["occurence"], out event_occurence))
			{
				Response.Redirect("webmail.aspx?screen=calendar");
			}

			Calendar_NET.DBHelper calendar_webmail = new Calendar_NET.DBHelper();
			calendar_webmail._userid = acct.IDUser;

			int userTimezone = calendar_webmail.GetTimeZone();
			DateTime userNow = DateTime.UtcNow.AddMinutes(userTimezone);

			DateTime DayFrom;
			DateTime DayTill;

			DateTime _userCurDate;

			// from names the local day the user came from; as on the list page, offset 120 places
			// local midnight at 22:00 UTC the day before, and the window runs 24 hours from there.
			if (Request["from"] != null && TryParseDate(Request["from"].ToString(), out _userCurDate))
			{
				DayFrom = _userCurDate.AddMinutes(-1 * userTimezone);
			}
			else
			{
				// without date
				_userCurDate = new DateTime(userNow.Year, userNow.Month, userNow.Day);
				DayFrom = _userCurDate.AddMinutes(-1 * userTimezone);
			}
			
			DayTill = DayFrom.AddDays(1); // next day

			// Uses the same queries, merge and comparer as CalEventList, so for the same data the
			// order here matches that page's rows.
			List<Calendar_NET.CalendarEvent> events = calendar_webmail.SelectEventsByPeriod(DayFrom, DayTill, acct.IDUser.ToString(), null);
			List<Calendar_NET.CalendarEvent> re_events = calendar_webmail.SelectRepeatEvents(DayFrom, DayTill, acct.IDUser.ToString(), null);
			List<string> nums = new List<string>();

			foreach (Calendar_NET.CalendarEvent ev in re_events)
			{
				if (ev.excluded)
				{
					nums.Add(ev.event_id.ToString());
				}
			}

			// Fetches the exception records only for series flagged as having them.
			List<Calendar_NET.CalendarEvent> excluded_events = calendar_webmail.SelectExcludedEvents(DayFrom, DayTill, nums.ToArray());
			List<Calendar_NET.CalendarEvent> added_events_to_show = new List<Calendar_NET.CalendarEvent>();
			List<Calendar_NET.CalendarEvent> added_events_repeat_by_days = new List<Calendar_NET.CalendarEvent>();
			if (re_events.Count > 0 && excluded_events.Count > 0)
			{
				foreach (Calendar_NET.CalendarEvent re_event in re_events)
				{
					if (re_event.excluded)
					{
						foreach (Calendar_NET.CalendarEvent excl_event in excluded_events)
						{
							// Each exception's occurrence number is recorded on its series, and
							// exceptions not marked deleted join the list as separate entries.
							if (excl_event.event_id == re_event.event_id)
							{
								// The number is added as stored here, as in CalEventList;
								// occurrences matched through current_occurence depend on this.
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

			// Series are expanded only after every exception number has been recorded above.
			foreach (Calendar_NET.CalendarEvent re_event in re_events)
			{
				added_events_repeat_by_days.AddRange(re_event.GetEventsSequence(DayFrom, DayTill));
			}

			events.AddRange(added_events_repeat_by_days);
			events.AddRange(added_events_to_show);
			// Sorted before any time shift, as on the list page; the prev and next neighbours come
			// from this order.
			events.Sort(Calendar_NET.CalendarEvent.CompareEvents);

			Calendar_NET.CalendarEvent viewedEvent;
			Calendar_NET.CalendarEvent prevEvent;
			Calendar_NET.CalendarEvent nextEvent;

			viewedEvent = null;
			prevEvent = null;
			nextEvent = null;

			// Matches on both event_id and current_occurence because a repeating series shares one
			// id. The loop runs to the end, so if two entries match, the later one and its
			// neighbours are used.
			for (int i = 0; i < events.Count; i++)
			{
				if (events[i].event_id == event_id && events[i].current_occurence == event_occurence)
				{
					viewedEvent = events[i];
					// The first entry has no previous neighbour and the last has no next one; the
					// missing links are hidden further down.
					if (i > 0)
					{
						prevEvent = events[i - 1];
					}
					if (i + 1 < events.Count)
					{
						nextEvent = events[i + 1];
					}
				}
			}

			if (viewedEvent != null)
			{
				// Only the viewed event's calendar is loaded; with no row, the name label keeps
				// its markup text and the colour falls back to black.
				DataTable calendarsDT = calendar_webmail.SelectCalendarsByCalId3(viewedEvent.calendar_id.ToString());
				if (calendarsDT.Rows.Count == 0)
				{
					lblCalendarName.Style["color"] = "#000000";
				}
				else
				{
					lblCalendarName.Style["color"] = getNumberOfColor(Convert.ToInt32(calendarsDT.Rows[0]["calendar_color"]));

					// The stored name is converted with ConvertFromDBString and then HTML-encoded
					// for display.
					lblCalendarName.Text = Server.HtmlEncode(WebMail.Utils.ConvertFromDBString(null, calendarsDT.Rows[0]["calendar_name"].ToString()));
				}
				// Only the viewed event is moved to local time; the neighbours are used just for
				// their id, occurrence and the from day.
				viewedEvent.event_timefrom = viewedEvent.event_timefrom.AddMinutes(userTimezone);
				viewedEvent.event_timetill = viewedEvent.event_timetill.AddMinutes(userTimezone);

				lblEventSubject.Text = Server.HtmlEncode(viewedEvent.event_name);
				// Setting InnerText HTML-encodes the body, so markup in the event text shows as
				// plain text.
				divMessage.InnerText = viewedEvent.event_text;

				string sTimeFormat = this.acct.UserOfAccount.Settings.DefaultTimeFormat == TimeFormats.F12 ? "hh:mm tt" : "HH:mm";
				string sBothFormat = this.acct.UserOfAccount.Settings.DefaultTimeFormat == TimeFormats.F12 ? "dd MMM yyyy hh:mm tt" : "dd MMM yyyy HH:mm";

				// Spans that start and end on the same local date show times only; otherwise both
				// ends show the full date and time, as on the list page.
				if (viewedEvent.event_timefrom.Day == viewedEvent.event_timetill.Day &&
					viewedEvent.event_timefrom.Month == viewedEvent.event_timetill.Month &&
					viewedEvent.event_timefrom.Year == viewedEvent.event_timetill.Year)
				{
					lblEventTime.Text = string.Format("{0} - {1}",
						viewedEvent.event_timefrom.ToString(sTimeFormat, CultureInfo.InvariantCulture), 
						viewedEvent.event_timetill.ToString(sTimeFormat, CultureInfo.InvariantCulture));
				}
				else
				{
					lblEventTime.Text = string.Format("{0} - {1}",
						viewedEvent.event_timefrom.ToString(sBothFormat, CultureInfo.InvariantCulture), 
						viewedEvent.event_timetill.ToString(sBothFormat, CultureInfo.InvariantCulture));
				}
			}
			else
			{
				// An id and occurrence not found among that day's entries return the user to the
				// calendar.
				Response.Redirect("webmail.aspx?screen=calendar");
			}

			if(prevEvent != null)
			{
				// Neighbour links keep the same from day, recovered by adding the offset back to
				// DayFrom, so the next page rebuilds this same list.
				hlkPrevEvent.NavigateUrl = "../webmail.aspx?screen=event&event_id=" + prevEvent.event_id + "&occurence=" + prevEvent.current_occurence +
					"&from=" + DayFrom.AddMinutes(userTimezone).ToString("yyyyMMdd", CultureInfo.InvariantCulture);
			}
			else
			{
				hlkPrevEvent.Visible = false;
			}

			if(nextEvent != null)
			{
				hlkNextEvent.NavigateUrl = "../webmail.aspx?screen=event&event_id=" + nextEvent.event_id + "&occurence=" + nextEvent.current_occurence +
					"&from=" + DayFrom.AddMinutes(userTimezone).ToString("yyyyMMdd", CultureInfo.InvariantCulture);
			}
			else
			{
				hlkNextEvent.Visible = false;
			}

			// Back returns to the list for the local day being viewed.
			hlkBack.NavigateUrl = "../webmail.aspx?screen=calendar&from=" + DayFrom.AddMinutes(userTimezone).ToString("yyyyMMdd", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Accepts exactly eight characters read as yyyyMMdd, with a month from 1 to 12 and a day
		/// that exists in that month. Anything else returns false with default(DateTime), and the
		/// caller then uses today.
		/// </summary>
		private bool TryParseDate(string _date, out DateTime refDate)
		{
			int year = 0;
			int month = 0;
			int day = 0;

			bool result = true;

			if (_date.Length == 8)
			{
				result &= int.TryParse(_date.Substring(0, 4), out year);
				result &= int.TryParse(_date.Substring(4, 2), out month);
				result &= int.TryParse(_date.Substring(6, 2), out day);

				result &= year > 0;
				result &= (month > 0 && month <= 12);
				// The result && guard keeps DaysInMonth from being called with an out-of-range
				// month, which it would reject with an exception.
				result &= (result && day > 0 && day <= DateTime.DaysInMonth(year, month));
			}
			else
			{
				result = false;
			}

			refDate = result ? new DateTime(year, month, day) : default(DateTime);

			return result;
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

    // Helpers
    public string getNumberOfColor(int color_id)
    {
      // Colour numbers 1 to 12 and 15 have their own CSS colour; every other number, including 13,
      // 14 and zero, falls back to the colour of 1.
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
	}
}
