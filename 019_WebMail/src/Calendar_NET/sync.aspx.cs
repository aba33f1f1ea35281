/*
 * Serves an ASP.NET sync endpoint where a client, authenticated by email and password headers,
 * reads or replaces its calendars and contacts. Page_Load checks that Outlook sync is enabled and
 * the account exists, then uses the data bit mask to load the user's calendar and contact tables.
 * The action then picks a direction: GET builds iCalendar or vCard text through GetEventsResponse
 * and GetContactsResponse, and POST hands the raw body to PostEventsRequest and
 * PostContactsRequest. Each Post method treats the client's set as complete: items sent are
 * upserted, and stored items left out are deleted. Outcomes reach the client through
 * X-WMP-CALENDAR-ERROR headers rather than status codes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Globalization;
using WebMail;

namespace Calendar_NET
{
    //all properties of vcalendar should be delimitered by \r\n
    //all properties of vcard should be delimitered by \n but we use \r\n (it may be changed in future)
    public partial class sync : System.Web.UI.Page
    {
		/// <summary>
		/// Sent as X-WMP-SYNC-VERSION on every response, before any check runs.
		/// </summary>
		public const int Version = 3;
        
        /// <summary>
        /// Bits of the data query value; 3 selects both calendar and contacts.
        /// </summary>
        [Flags]
        public enum SyncFlag
        {
            None = 0,
            Calendar = 1,
            Contacts = 2,
        }

        /// <summary>
        /// Error header values set here: 0 when GET succeeded, 1 when no account matches the
        /// credentials, 2 on a calendar or WebMail database exception, and 5 when Outlook sync is
        /// disabled in settings. A POST that succeeds sets no error header.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string email_account = Request.Headers["X-WMP-Email"];
            string apassword = Request.Headers["X-WMP-Password"];

            Log.WriteLine("sync.Page_Load", string.Format("Email: '{0}'", email_account ?? "NULL"));
            // Only whether a password arrived is logged; its text is masked.
            Log.WriteLine("sync.Page_Load", string.Format("Password: '{0}'", apassword == null ? "NULL" : "********"));

            // Drops anything already buffered so the version header and body start clean.
            Response.Clear();
            Response.AddHeader("X-WMP-SYNC-VERSION", (Version).ToString(CultureInfo.InvariantCulture));
            
            SettingsCreator creator = new SettingsCreator();
            var settings = creator.Create();

            if (!settings.Calendar.EnableOutlookSync)
            {
                Response.AddHeader("X-WMP-CALENDAR-ERROR", "5");
            }
            else
            {   
                Account acct = Account.GetAccount(email_account, null, apassword);
                if(acct != null)
                {
                    int UserID = acct.IDUser;
                                
                    Log.WriteLine("sync.Page_Load", string.Format("UserID: '{0}'", UserID.ToString(CultureInfo.InvariantCulture)));
                    
                    try
                    {   
                        string sdata = Request.QueryString["data"];

                        Log.WriteLine("sync.Page_Load", string.Format("Data: '{0}'", sdata ?? "NULL"));

                        int iData = 0;
                        // TryParse leaves 0 for a missing or non-numeric value, so no bit is set,
                        // neither table loads, and neither Post method runs.
                        int.TryParse(sdata, out iData);
                        
                        string func = Request.QueryString["action"];

                        Log.WriteLine("sync.Page_Load", string.Format("Action: '{0}'", func ?? "NULL"));

                        DataTable calendarArray = null;
                        DataTable contactsArray = null;

                        // Each set bit loads its table. A missing "action" (null) is not
                        // string.Empty, so it still loads the table.
                        if ((iData & (int) SyncFlag.Calendar) > 0)
                        {
                            if (func != string.Empty)
                            {
                                DBHelper dbh0 = new DBHelper();
                                calendarArray = dbh0.SelectCalendarsDTByUserId(UserID.ToString(CultureInfo.InvariantCulture));
                            }
                        }
                        if ((iData & (int)SyncFlag.Contacts) > 0 && func != string.Empty)
                        {
                            DBHelper dbh0 = new DBHelper();
                            contactsArray = dbh0.SelectContactsDTByUserId(UserID.ToString(CultureInfo.InvariantCulture));
                        }
                        
                        // String.Compare orders null before any string, so a missing action
                        // matches neither branch and the response carries only the version header.
                        if(String.Compare(func, "GET", StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            var contentType = string.Empty;
                            var resp = string.Empty;

                            if ((iData & (int) SyncFlag.Calendar) > 0)
                            {
                                contentType = "calendar";
                                resp = GetEventsResponse(calendarArray);
                            }

                            if ((iData & (int) SyncFlag.Contacts) > 0)
                            {
                                contentType = "x-vcard";
                                resp = GetContactsResponse(contactsArray);
                            }

                            // Content-Length counts UTF-8 bytes, not characters, to match the
                            // charset declared in Content-Type.
                            Response.AddHeader("Content-Type", string.Format("text/{0}; charset=UTF-8;", contentType));
                            Response.AddHeader("Content-Length", Encoding.UTF8.GetByteCount(resp).ToString(CultureInfo.InvariantCulture));
                            Response.AddHeader("Accept-Ranges", "bytes");
                            Response.AddHeader("X-WMP-CALENDAR-ERROR", "0");

                            Response.Write(resp);
                            // Response.End aborts the request thread here, so the Flush and Close
                            // at the bottom of Page_Load run only on the other paths.
                            Response.End();
                        }
                        else if(String.Compare(func, "POST", StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            // Request.TotalBytes sizes the read, and BinaryRead returns the whole
                            // body; the first array only supplies the length.
                            byte[] requestData = new byte[Request.TotalBytes];
                            requestData = Request.BinaryRead(requestData.Length);

                            if ((iData & (int) SyncFlag.Calendar) > 0)
                            {
                                // With both bits set, the same body goes to both methods. Each one
                                // scans only for its own BEGIN marker, so calendar and card blocks
                                // can share one body.
                                PostEventsRequest(UserID, calendarArray, requestData);
                            }

                            if ((iData & (int) SyncFlag.Contacts) > 0)
                            {
                                PostContactsRequest(acct, contactsArray, requestData);
                            }
                        }
                    }
                    catch(CalendarDatabaseException dbex)
                    {
                        Log.WriteException(dbex);
                        Response.AddHeader("X-WMP-CALENDAR-ERROR", "2");
                    }
                    catch (WebMailDatabaseException dbex2)
                    {
                        Log.WriteException(dbex2);
                        Response.AddHeader("X-WMP-CALENDAR-ERROR", "2");
                    }
                }
                else
                {
                    Log.WriteLine("Page_Load", "Account is NULL");
                    Response.AddHeader("X-WMP-CALENDAR-ERROR", "1");
                }
            }

            Response.Flush();
            Response.Close();
        }

        /// <summary>
        /// Upserts every vCard in the body, then deletes stored contacts and groups whose IDs the
        /// client did not send (none when a card could not be read). A card that fails to parse or
        /// save is logged and counted, and does not stop the rest.
        /// </summary>
        private void PostContactsRequest(Account acct, DataTable contactsArray, byte[] requestData)
        {
            // Distinct IDs of the stored contacts and groups. Each ID the client sends is struck
            // off, and whatever remains at the end is deleted. A row with no group yields an empty
            // string, which the delete step skips.
            var localContacts = new List<string>();
            var localGroups = new List<string>();
            if (contactsArray != null && contactsArray.Rows.Count > 0)
            {
                for (int iR = 0; iR < contactsArray.Rows.Count; iR++)
                {
                    var str_id = contactsArray.Rows[iR]["str_id"].ToString();
                    if (!localContacts.Contains(str_id))
                    {
                        localContacts.Add(str_id);
                    }

                    var gr_str_id = contactsArray.Rows[iR]["gr_str_id"].ToString();
                    if (!localGroups.Contains(gr_str_id))
                    {
                        localGroups.Add(gr_str_id);
                    }
                }
            }

            string strData = Encoding.UTF8.GetString(requestData);

            int pos = 0, nErrorCount = 0, count = 0;
            // Each pass searches from pos; pos then moves to this card's end marker, so the next
            // search starts past this card's BEGIN.
            while ((pos = strData.IndexOf("BEGIN:VCARD", pos)) >= 0)
            {
                int postop = strData.IndexOf("END:VCARD\r\n", pos);
                if (postop > 0)
                {
                    bool read = false;
                    try
                    {
                        // The length includes the end marker and its CRLF. E.g. a card starting at
                        // 10 whose END:VCARD begins at 90 spans 90 - 10 + 11 = 91 characters.
                        var str_vcard = strData.Substring(pos, postop - pos + "END:VCARD\r\n".Length);
                        var vcontact = vCardContact.ParseVCard(str_vcard);
                        vcontact.InitFromICalLines();
                        vcontact.Acct = acct;

                        // IDs match case-insensitively. Removing only the first match is enough,
                        // because the list holds each ID once.
                        var iContactIndex = localContacts.FindIndex(str_id => string.Compare(str_id, vcontact.StrID, StringComparison.InvariantCultureIgnoreCase) == 0);
                        if (iContactIndex >= 0)
                        {
                            localContacts.RemoveAt(iContactIndex);
                        }

                        var iGroupIndex = localGroups.FindIndex(str_id => string.Compare(str_id, vcontact.GroupStrID, StringComparison.InvariantCultureIgnoreCase) == 0);
                        if (iGroupIndex >= 0)
                        {
                            localGroups.RemoveAt(iGroupIndex);
                        }
                        // read records that this card's IDs were already struck off. A failure
                        // after this point, in ProcessParsedContact, still counts as an error but
                        // keeps the pending deletions.
                        read = true;
                        vcontact.ProcessParsedContact(acct.IDUser);
                        count++;

                    }
                    catch (Exception e)
                    {
                        Log.WriteException(e);
                        nErrorCount++;
                        if (!read)
                        {
                            // A card that could not be read may be any stored contact or group,
                            // so none is deleted.
                            localContacts.Clear();
                            localGroups.Clear();
                        }
                    }
                }
                else
                {
                    // a card without its end marker ends the body
                    break;
                }
                pos = postop;
            }

            // Deletion runs only when IDs remain; each one is looked up in storage before a single
            // batch delete.
            if (localContacts.Count > 0 || localGroups.Count > 0)
            {
                var storage = AddressBookStorageCreator.CreateAddressBookStorage(acct);

                try
                {
                    // Disconnect in finally runs whether Connect, a lookup or the delete throws;
                    // the exception itself still propagates.
                    storage.Connect();

                    var delContacts = new List<AddressBookContact>();
                    foreach (string str_id in localContacts)
                    {
                        if (!string.IsNullOrEmpty(str_id))
                        {
                            delContacts.Add(storage.GetAddressBookContact(str_id));
                        }
                    }

                    var delGroups = new List<AddressBookGroup>();
                    foreach (string str_id in localGroups)
                    {
                        if (!string.IsNullOrEmpty(str_id))
                        {
                            delGroups.Add(storage.GetAddressBookGroup(str_id));
                        }
                    }

                    storage.DeleteAddressBookContactsGroups(delContacts.ToArray(), delGroups.ToArray());
                }
                finally
                {
                    storage.Disconnect();
                }
            }

            // The header is absent when every card was saved.
            if (nErrorCount > 0) Response.AddHeader("X-WMP-CALENDAR-ERROR-COUNT", nErrorCount.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Works like PostContactsRequest but for calendars, and without a per-item try. A calendar
        /// that fails to parse or save throws out of this method before any deletion runs.
        /// </summary>
        static void PostEventsRequest(int user_id, DataTable calendarArray, byte[] requestData)
        {
            var localCalendars = new List<string>();
            if (calendarArray != null && calendarArray.Rows.Count > 0)
            {
                for (int i = 0; i < calendarArray.Rows.Count; i++)
                {
                    var calendarStrId = calendarArray.Rows[i]["calendar_str_id"]; //existing calendars
                    // Rows whose calendar_str_id is null are left out, so this sync never deletes
                    // those calendars.
                    if (calendarStrId != DBNull.Value) localCalendars.Add(calendarStrId.ToString());
                }
            }

            string strCalendarData = Encoding.UTF8.GetString(requestData);

            int pos_calendar = 0;
            while ((pos_calendar = strCalendarData.IndexOf("BEGIN:VCALENDAR", pos_calendar)) >= 0)
            {
                int endPos = strCalendarData.IndexOf("END:VCALENDAR\r\n", pos_calendar);
                if (endPos > 0)
                {
                    //Client calendar
                    var str_vcalendar = strCalendarData.Substring(pos_calendar, endPos - pos_calendar + "END:VCALENDAR\r\n".Length);
                    // "END:VCALENDAR\r\n" is 15 characters, so the substring ends just after that
                    // line's CRLF.
                    var vcalendar = iCalendar.ParseICal(str_vcalendar);

                    var iIndex = localCalendars.FindIndex(str_id => string.Compare(str_id, vcalendar.StrID, StringComparison.InvariantCultureIgnoreCase) == 0);
                    if (iIndex >= 0)
                    {
                        localCalendars.RemoveAt(iIndex);
                    }

                    vcalendar.ProcessParsedCalendar(user_id);
                }
                else
                {
                    // a calendar without its end marker ends the body
                    break;
                }
                // Resuming at the end marker makes the next search skip this calendar.
                pos_calendar = endPos;
            }

            // Every stored calendar the client did not send is loaded by its string ID and
            // deleted.
            foreach (string strCalendarID in localCalendars)
            {
                var calendar = Calendar.Load(user_id, strCalendarID);
                calendar.Delete();
            }
        }

        /// <summary>
        /// Builds one iCalendar block per calendar row, using a fresh DBHelper and two queries: one
        /// for the calendar's details and one for its events. A null table throws
        /// CalendarDatabaseException, which Page_Load reports as error 2.
        /// </summary>
        private static string GetEventsResponse(DataTable calendarArray)
        {
            var response = new StringBuilder();
            WebMail.Log.WriteLine("sync.Page_Load",
                string.Format("calendarArray: '{0}'",
                              (calendarArray != null ? calendarArray.Rows.Count.ToString() : "NULL")));

            if (calendarArray != null)
            {
                if (calendarArray.Rows.Count > 0)
                {
                    for (int i = 0; i < calendarArray.Rows.Count; i++)
                    {
                        DBHelper dbh = new DBHelper();
                        string calendarID = calendarArray.Rows[i]["calendar_id"].ToString();
                        DataTable calendarInfo = dbh.SelectCalendarForICal(calendarID);

                        int cal_id = 0;
                        string name = "";
                        string description = "";
                        string strid = "";

                        // When the details query returns nothing, the block is still written, with
                        // ID 0 and an empty name, description and string ID.
                        if (calendarInfo != null && calendarInfo.Rows.Count > 0)
                        {
                            int.TryParse(calendarInfo.Rows[0]["calendar_id"].ToString(), out cal_id);
                            name = Utils.ConvertFromDBString(null, calendarInfo.Rows[0]["calendar_name"].ToString());
                            description = Utils.ConvertFromDBString(null, calendarInfo.Rows[0]["calendar_description"].ToString());
                            strid = Utils.ConvertFromDBString(null, calendarInfo.Rows[0]["calendar_str_id"].ToString());
                        }

                        DataTable eventArray = dbh.SelectEventsForICal(calendarID);

                        iCalendar calendar = new iCalendar(cal_id, name, description, strid);
                        response.Append(calendar.createCalendar(eventArray));
                    }
                }
                else
                {
                    WebMail.Log.WriteLine("sync.Page_Load", "User hasn't calendar(s).");
                    // An empty calendar list is answered with this plain sentence as the body,
                    // whereas the contacts path returns an empty body.
                    response.Append("User hasn't calendar(s).");
                }
            }
            else
            {
                throw new CalendarDatabaseException("Calendars array is NULL.");
            }

            return response.ToString();
        }

        /// <summary>
        /// Each contact row becomes one vCard through createContact, appended in row order; a null
        /// table throws as the calendar path does.
        /// </summary>
        private static string GetContactsResponse(DataTable contactsArray)
        {
            var response = new StringBuilder();
            WebMail.Log.WriteLine("sync.Page_Load",
                string.Format("contactsArray: '{0}'", (contactsArray != null ? contactsArray.Rows.Count.ToString() : "NULL")));

            if (contactsArray != null)
            {
                if (contactsArray.Rows.Count > 0)
                {
                    for (int i = 0; i < contactsArray.Rows.Count; i++)
                    {
                        vCardContact contact = new vCardContact(contactsArray.Rows[i]);
                        response.Append(contact.createContact());
                    }
                }
                else
                {
                    WebMail.Log.WriteLine("sync.Page_Load", "User hasn't contact(s).");
                }
            }
            else
            {
                throw new CalendarDatabaseException("Contacts array is NULL.");
            }

            return response.ToString();
        }
	}
}
