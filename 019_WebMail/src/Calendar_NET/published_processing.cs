/*
 * Serves a published calendar as JSON to the page that requests it. The calendar id comes from the
 * session, and the "action" request parameter picks the reply: events between "from" and "till",
 * the calendar together with the current month's events, or the calendar alone. A thrown exception
 * is logged and turned into error JSON. A missing session id also gives error JSON. A null result,
 * including an unknown action, writes an empty array.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Linq;
using WebMail;
using LitJson;

namespace Calendar_NET
{
	public class published_processing : System.Web.UI.Page
	{
		protected WebmailResourceManager _resMan;
		protected Settings settings = new Settings().CreateInstance();
		protected void Page_Load(object sender, EventArgs e)
		{
			JsonData result = null;
			DBHelper helper = new DBHelper();
			if (Session["calendar_id"] != null)
			{
				_resMan = new WebmailResourceManagerCreator().CreateResourceManager();
				string calendar_id = Session["calendar_id"].ToString();
				try
				{
					string action = Request["action"];
					switch (action)
					{
						case "get_events":
							result = (JsonData)helper.SelectEvents(Request["from"], Request["till"], "0", true, calendar_id);
							break;
						case "get_data":
							OrderedDictionary dict = new OrderedDictionary();
							// foo[0] and foo[1] bound the events query for the month view,
							// computed from the week-start setting and the helper's time zone.
							string[] foo = DBHelper.getMonthLimits((int)settings.Calendar.WeekStartsOn, helper.GetTimeZone());
							dict.Add("calendar", helper.SelectPublicCalendarHash(calendar_id));
							dict.Add("events", helper.SelectEventsHash(foo[0], foo[1], "0", true, calendar_id));
							// OrderedDictionary keeps "calendar" ahead of "events" when the
							// dictionary is serialized.
							result = (JsonData)JsonMapper.ToJson(dict);
							break;
						case "get_calendar":
							result = (JsonData)helper.SelectPublicCalendar(calendar_id);
							break;
						default:
							result = null;
							break;
					}
				}
				catch (Exception ex)
				{
					Log.WriteException(ex);
					// The exception message itself is sent back to the client inside the error
					// JSON.
					result = helper.GetErrorJsonString("", ex.Message);
				}
			}
			else
			{
				result = helper.GetErrorJsonString("", "Can't load publicated calendar. Check calendar link.");
			}
			if (result != null)
			{
				Response.Write(result.ToString());
			}
			else
			{
				// An unknown action leaves result null, so the client gets an empty JSON array and
				// not an error.
				Response.Write("[]");
			}
		}
	}
}
