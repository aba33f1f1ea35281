/*
 * Stores one invitation of an email address to a calendar event and turns it into mail. The static
 * methods create, load and delete rows through DBHelper, and every loaded row passes through
 * Parse. The instance methods save the fields back and build the invitation mail. Sending reads
 * the parent event lazily through ParentEvent and collects every appointment of that event. It
 * then renders HTML and plain bodies and an ICS text, wraps them in a MailBee MailMessage and
 * hands that to WebMail.Smtp. Response links carry the appointment id and hash plus a status
 * number equal to the AppointmentStatusEnum byte (Yes 1, No 2, Maybe 3).
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.Data;
using System.Globalization;
using MailBee.Mime;
using WebMail;
using System.Web;

namespace Calendar_NET
{
	/// <summary> 
	/// <para>Defines the AppointmentStatusEnum enum.</para> 
	/// </summary> 
	public enum AppointmentStatusEnum : byte
	{
		/// <summary>Description text for the Unknown enumeration value.</summary>
		Unknown = 0,
		/// <summary>Description text for the Yes enumeration value.</summary>
		Yes,
		/// <summary>Description text for the No enumeration value.</summary>
		No,
		/// <summary>Description text for the Maybe enumeration value.</summary>
		Maybe
	}

	/// <summary> 
	/// <para>Defines the AppointmentStateEnum enum.</para> 
	/// </summary> 
	public enum AppointmentStateEnum : byte
	{
		/// <summary>Description text for the New enumeration value.</summary>
		New = 0,
		/// <summary>Description text for the Update enumeration value.</summary>
		Update,
		/// <summary>Description text for the Refuse enumeration value.</summary>
		Refuse
	}

	/// <summary> 
	/// <para>Defines the Appointment class.</para> 
	/// </summary> 
	public class Appointment
	{
		/// <summary>Description text for the Appointment class.</summary>
		private Appointment()
		{
		}

		#region Properties

		/// <summary>ID of appointment</summary>
		public int IDAppointment
		{
			// Read-only. The id comes from the database, set only by Create or Parse, because the
			// constructor is private.
			get { return _id_appointment; }
		}

		/// <summary>ID of corresponding event</summary>
		public int IDEvent
		{
			get { return _id_event; }
			set { _id_event = value; }
		}

		/// <summary>ID of corresponding user</summary>
		public int IDUser
		{
			// Holds -1 when Create's user lookup returned 0, so -1 here means no user id was found
			// for the address.
			get { return _id_user; }
			set { _id_user = value; }
		}

		/// <summary>User email</summary>
		public string Email
		{
			get { return _email; }
			set { _email = value; }
		}

		/// <summary>Access type</summary>
		public byte AccessType
		{
			get { return _access_type; }
			set { _access_type = value; }
		}

		/// <summary>Status of appointment</summary>
		public AppointmentStatusEnum Status
		{
			get { return _status; }
			set { _status = value; }
		}

		/// <summary>Hash for access</summary>
		public string Hash
		{
			// Together with IDAppointment, this forms the key of Load(id, hash) and of the
			// response links built by GetUrl.
			get { return _hash; }
			set { _hash = value; }
		}

		/// <summary>Loaded from database Event of appointment</summary>
		public Event ParentEvent
		{
			get
			{
				// The event is loaded once and then cached in _parentEvent. Setting IDEvent
				// afterwards does not clear the cache, so the old event is still returned.
				if (_parentEvent == null)
				{
					_parentEvent = Event.Load(_id_event);
				}

				return _parentEvent;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Create new appointment. 
		/// </summary>
		/// <param name="id_event">ID of corresponding event</param>
		/// <param name="email">email of user</param>
		/// <param name="access_type">access type</param>
		/// <param name="status">status of appointment</param>
		/// <returns>just created appointment</returns>
		public static Appointment Create(
			int id_event,
			string email,
			byte access_type,
			AppointmentStatusEnum status,
			string hash)
		{
			DBHelper helper = new DBHelper();
			// The lookup result decides the outcome. A negative value writes nothing, 0 stands for
			// no user, and a positive value is kept as the user id.
			int idUser = helper.GetUserIDForNonMultipleAccountsByEmail(email);

			Appointment retVal = null;

			// A negative id skips the insert and returns null, so callers must check the result
			// before using it.
			if (idUser >= 0)
			{
				// Zero is stored as -1. For example, lookup 0 gives _id_user -1, while lookup 7
				// stays 7.
				idUser = (idUser > 0) ? idUser : -1;

				retVal = new Appointment();

				// The database assigns the new id. The other fields are copied from the arguments,
				// so the object matches the inserted row without reloading it.
				retVal._id_appointment = helper.CreateAppoinment(
					id_event,
					idUser,
					email,
					access_type,
					(byte)status,
					hash);

				retVal._id_event = id_event;
				retVal._id_user = idUser;
				retVal._email = email;
				retVal._access_type = access_type;
				retVal._status = status;
				retVal._hash = hash;
			}

			return retVal;
		}

		/// <summary>
		/// Create new appointment. 
		/// </summary>
		/// <param name="id_event">ID of corresponding event</param>
		/// <param name="email">email of user</param>
		/// <param name="access_type">access type</param>
		/// <param name="status">status of appointment</param>
		/// <returns>just created appointment</returns>
		public static Appointment Create(
			int id_event,
			string email,
			byte access_type,
			AppointmentStatusEnum status)
		{
			// Sixteen bytes from the cryptographic generator become a 32-character lowercase hex
			// hash. BitConverter gives "AB-0F-…", the dashes are removed and the letters lowered,
			// so bytes 0xAB, 0x0F start the hash with "ab0f".
			byte[] randomBytes = new byte[16];
			using (System.Security.Cryptography.RandomNumberGenerator rng = System.Security.Cryptography.RandomNumberGenerator.Create())
			{
				rng.GetBytes(randomBytes);
			}
			string hash = BitConverter.ToString(randomBytes).Replace("-", string.Empty).ToLowerInvariant();

			return Create(
				id_event,
				email,
				access_type,
				status,
				hash);
		}

		/// <summary>
		/// Create Appointment from DataRow
		/// </summary>
		/// <param name="dr">dr for parsing</param>
		/// <returns>Appointment from concrete DataRow</returns>
		public static Appointment Parse(DataRow dr)
		{
			Appointment retVal = null;

			// A null row gives null rather than an empty Appointment.
			if (dr != null)
			{
				retVal = new Appointment();

				// The row must contain every column read here. The status byte is cast to the enum
				// without a range check.
				retVal._id_appointment = Convert.ToInt32(dr["id_appointment"]);
				retVal._id_event = Convert.ToInt32(dr["id_event"]);
				retVal._id_user = Convert.ToInt32(dr["id_user"]);
				retVal._email = Utils.ConvertFromDBString(null, Convert.ToString(dr["email"]));
				retVal._access_type = Convert.ToByte(dr["access_type"]);
				retVal._status = (AppointmentStatusEnum)Convert.ToByte(dr["status"]);
				retVal._hash = Convert.ToString(dr["hash"]);
			}

			return retVal;
		}

		/// <summary>
		/// Load all appointments for concrete event
		/// </summary>
		/// <param name="id_event">id of event</param>
		/// <returns>List of appoinments for concrete event</returns>
		public static List<Appointment> LoadAllForEvent(int id_event, int id_user)
		{
			List<Appointment> retVal = new List<Appointment>();

			DBHelper helper = new DBHelper();
			// The same query serves LoadAllForUser, which passes -1 as the event, and the send
			// paths, which pass -1 as the user.
			DataTable dtRes = helper.SelectAppointments(id_event, id_user);

			// The list keeps the row order of the DataTable and holds one Appointment per row.
			foreach (DataRow row in dtRes.Rows)
			{
				retVal.Add(Parse(row));
			}

			return retVal;
		}

		/// <summary>
		/// Load all appointments for concrete event
		/// </summary>
		/// <param name="id_event">id of event</param>
		/// <returns>List of appoinments for concrete event</returns>
		public static List<Appointment> LoadAllForEvents(int[] id_events, int id_user)
		{
			List<Appointment> retVal = new List<Appointment>();

			DBHelper helper = new DBHelper();
			// This is the array overload of SelectAppointments, so appointments of several events
			// come back in one table.
			DataTable dtRes = helper.SelectAppointments(id_events, id_user);

			foreach (DataRow row in dtRes.Rows)
			{
				retVal.Add(Parse(row));
			}

			return retVal;
		}

		/// <summary>
		/// Load all appointments of user
		/// </summary>
		/// <param name="id_user">id of user</param>
		/// <returns>List of appoinments of user</returns>
		public static List<Appointment> LoadAllForUser(int id_user)
		{
			List<Appointment> retVal = new List<Appointment>();

			DBHelper helper = new DBHelper();
			// -1 is passed as the event id to the query used by LoadAllForEvent, with only the
			// user id set.
			DataTable dtRes = helper.SelectAppointments(-1, id_user);

			foreach (DataRow row in dtRes.Rows)
			{
				retVal.Add(Parse(row));
			}

			return retVal;
		}

		/// <summary>
		/// Loading appointment
		/// </summary>
		/// <param name="email">email of user</param>
		/// <param name="id_event">id of event</param>
		/// <param name="id_user">id of user</param>
		/// <returns>loaded Event or null if it doesn`t exist</returns>
		public static Appointment Load(
			string email,
			int id_event,
			int id_user)
		{
			Appointment retVal = null;

			DBHelper helpen = new DBHelper();
			DataTable dtRes = helpen.SelectAppointment(email, id_event, id_user);

			// If several rows match, only the first is parsed. No rows gives null.
			if (dtRes.Rows != null && dtRes.Rows.Count > 0)
			{
				retVal = Parse(dtRes.Rows[0]);
			}

			return retVal;
		}

		/// <summary>
		/// Loading appointment
		/// </summary>
		/// <param name="id">id of appointment</param>
		/// <returns>loaded Event or null if it doesn`t exist</returns>
		public static Appointment Load(int id, string hash)
		{
			Appointment retVal = null;

			DBHelper helpen = new DBHelper();
			// Both the id and the hash are passed to the query, which is how the response links
			// reach a single appointment.
			DataTable dtRes = helpen.SelectAppointment(id, hash);

			if (dtRes.Rows != null && dtRes.Rows.Count > 0)
			{
				retVal = Parse(dtRes.Rows[0]);
			}

			return retVal;
		}

		/// <summary>
		/// Update appointment in database
		/// </summary>
		public void Save()
		{
			DBHelper helper = new DBHelper();
			// Every field is written back, keyed by _id_appointment. The status is written as its
			// byte value.
			helper.UpdateAppointment(
				_id_appointment,
				_id_event,
				_id_user,
				_email,
				_access_type,
				(byte)_status,
				_hash);
		}

		/// <summary>
		/// Delete appointment from database
		/// </summary>
		public void Delete()
		{			
			DBHelper helper = new DBHelper();
			// Both the appointment id and its event id are passed to the delete.
			helper.DeleteAppointment(_id_appointment, _id_event);
		}

		/// <summary>
		/// Delete appointment from database
		/// </summary>
		/// <param name="id_appointment"> </param>
		/// <param name="id_event"> </param>
		public static void Delete(int id_appointment, int id_event)
		{
			DBHelper helper = new DBHelper();			
			helper.DeleteAppointment(id_appointment, id_event);
		}

		/// <summary>
		/// Delete appointment for event from database
		/// </summary>
		public static void DeleteAllForEvent(int id_event, int id_user)
		{
			DBHelper helper = new DBHelper();			
			// null is passed as the first argument. DeleteAllForUser passes -1 for the event to
			// the same call.
			helper.DeleteAppointments(null, id_event, id_user);
		}

		/// <summary>
		/// Delete appointment for event from database
		/// </summary>
		public static void DeleteAllForUser(int id_user)
		{
			DBHelper helper = new DBHelper();			
			helper.DeleteAppointments(null, -1, id_user);
		}

		/// <summary>
		/// Create MailMessage for sending invitation
		/// </summary>
		/// <param name="from">Email address of sender</param>
		/// <param name="to">Email address of participants</param>
		/// <param name="subject">Email`s subject</param>
		/// <param name="htmlBody">Body of email (Html)</param>
		/// <param name="plainBody">Body of email (plainBody)</param>
		/// <returns>ready for sending MailMessage with Invitation</returns>
		public MailMessage GetMimeMessage(
			EmailAddress from,
			EmailAddressCollection to,
			string subject,
			string htmlBody,
			string plainBody)

		{
			// The Date header uses local time, and the message is set to UTF-8.
			MailMessage message = new MailMessage();
			message.From = from;
			message.To = to;
			message.Subject = subject;
			message.Date = System.DateTime.Now;
			message.Charset = "utf-8";

			// A null or empty body is not set, so a call with only one body gives a single-format
			// message.
			if (!string.IsNullOrEmpty(htmlBody))
			{
				message.BodyHtmlText = htmlBody;
			}

			if (!string.IsNullOrEmpty(plainBody))
			{
				message.BodyPlainText = plainBody;
			}

			// The same ICS text appears twice: once as a quoted-printable text/calendar body part
			// and once as a Base64 attachment named invite.ics. from is the organizer and to are
			// the attendees.
			string ics = GetICS(from, to);
			TextBodyPart part = message.BodyParts.Add("text/calendar");
			part.Charset = "utf-8";
			part.TransferEncoding = MailTransferEncoding.QuotedPrintable;
			part.Text = ics;
			
			message.Attachments.Add(
				System.Text.Encoding.UTF8.GetBytes(ics), 
				"invite.ics", 
				null, 
				"text/calendar",
				null,
				NewAttachmentOptions.None,
				MailTransferEncoding.Base64);

			return message;
		}

		/// <summary>
		/// Create MailMessage for sending invitation
		/// </summary>
		/// <param name="from">Email address of sender</param>
		/// <param name="to">Email address of participants</param>
		/// <param name="subject">Email`s subject</param>
		/// <param name="state">State of invitation (e.g. Updated or Icvited e.t.c.)</param>
		/// <returns>ready for sending MailMessage with Invitation</returns>
		public MailMessage GetMimeMessage(
			EmailAddress from,
			EmailAddressCollection to,
			string subject,
			AppointmentStateEnum state)
		{
			// The calendar and the full appointment list of this event are loaded first. Both
			// bodies then list every participant, not just this recipient.
			Calendar cld = Calendar.Load(ParentEvent.CalendarID);
			List<Appointment> Appointments = LoadAllForEvent(_id_event, -1);

			string htmlBody = CreateAppointmentHtmlBody(
				cld,
				Appointments,
				from,
				state,
				"");

			string plainBody = CreateAppointmentPlainBody(
				cld,
				Appointments,
				from,
				state,
				"");

			return GetMimeMessage(
				from,
				to,
				subject,
				htmlBody,
				plainBody);
		}

		/// <summary>
		/// Create and send message of appointment to user
		/// </summary>
		/// <param name="acct">account of appointment creator</param>
		public void Send(WebMail.Account acct, AppointmentStateEnum state) 
		{
			// The subject shows the account's friendly name when it has one. The bodies are given
			// an address built from the email alone, so they show the address as organizer.
			Calendar cld = Calendar.Load(ParentEvent.CalendarID);
			List<Appointment> Appointments = LoadAllForEvent(_id_event, -1);

			Send(acct, 
				GetSubjectText(new EmailAddress(acct.Email, acct.FriendlyName), state),
				CreateAppointmentHtmlBody(
					cld, 
					Appointments, 
					new EmailAddress(acct.Email), 
					state,
					""),
				CreateAppointmentPlainBody(
					cld, 
					Appointments, 
					new EmailAddress(acct.Email), 
					state,
					""));
		}

		/// <summary>
		/// Create and send message of appointment to user
		/// </summary>
		/// <param name="acct">account of appointment creator</param>
		/// <param name="htmlBody">Body of email (Html)</param>
		/// <param name="plainBody">Body of email (plainBody)</param>
		public void Send(
			WebMail.Account acct,
			string subject,
			string htmlBody,
			string plainBody)
		{
			// The mail goes only to this appointment's _email, with the account's address as
			// sender.
			MailMessage msg = GetMimeMessage(
				new EmailAddress(acct.Email),
				new EmailAddressCollection(_email),
				subject,
				htmlBody,
				plainBody);

			Send(acct, msg);
		}

		/// <summary>
		/// Send appointment for event
		/// </summary>
		/// <param name="msg">MailMessage for sending</param>
		/// <param name="acct">account of user for sending appointment</param>
		public void Send(WebMail.Account acct, MailMessage msg) 
		{			
			// The MailBee message is wrapped in a WebMailMessage for the account and then sent
			// through the account's SMTP settings.
			WebMailMessage message = new WebMailMessage(acct);
			message.Init(msg, false, null);

			WebMail.Smtp.SendMail(acct, message);
		}

		/// <summary>
		/// Build ICS for Appointment for event
		/// </summary>
		/// <param name="organizer">Creator or organizer event</param>
		/// <param name="attendees">Collection of participants for creating ICS</param>
		public string GetICS(
			EmailAddress organizer,
			EmailAddressCollection attendees) 
		{
			Event evt = ParentEvent;

			// Each line ends in CRLF as iCalendar requires. BEGIN and END lines must stay paired
			// and in this nesting order.
			StringBuilder strReturn = new StringBuilder("BEGIN:VCALENDAR\r\n");

			strReturn.AppendFormat("PRODID://{0}//{1} {2}//\r\n",
				iCalConstants.WEBMAIL_DOMAIN,
				iCalConstants.ALLAVO_PRODUCT_NAME,
				"6");

			strReturn.Append("VERSION:2.0\r\n");
			strReturn.Append("CALSCALE:GREGORIAN\r\n");
			strReturn.Append("METHOD:REQUEST\r\n");

			strReturn.Append("BEGIN:VEVENT\r\n");

			// In this format string T and Z are literal characters. The start and end times are
			// printed as stored, while DTSTAMP converts Now to UTC first.
			strReturn.AppendFormat("DTSTART:{0}\r\n", evt.EventTimeFrom.ToString(
				"yyyyMMddTHHmmssZ"));

			strReturn.AppendFormat("DTEND:{0}\r\n", evt.EventTimeTill.ToString(
				"yyyyMMddTHHmmssZ"));

			strReturn.AppendFormat("DTSTAMP:{0}\r\n", System.DateTime.Now.ToUniversalTime().
				ToString("yyyyMMddTHHmmssZ"));

			// A CN parameter is written only when there is a display name. The name is escaped,
			// and the address is not.
			if (!String.IsNullOrEmpty(organizer.DisplayName))
			{
				strReturn.AppendFormat("ORGANIZER;CN={0}:mailto:{1}\r\n",
					iCalendar.EscapeLine(organizer.DisplayName), organizer.Email);
			}
			else
			{
				strReturn.AppendFormat("ORGANIZER:mailto:{0}\r\n",
					organizer.Email);
			}

			// The event's stored UID is used, so update and cancellation mails name the event
			// first sent. An event without one gets a new UID, saved for later mails: the
			// interlocked counter plus the current file time keeps UIDs distinct across
			// concurrent requests; e.g. time 133... and counter 5 give "133...5@domain".
			if (string.IsNullOrEmpty(evt.EventStrID))
			{
				System.Threading.Interlocked.Increment(ref iCalID);
				evt.EventStrID = string.Format("{0}{1}@{2}", DateTime.Now.ToFileTimeUtc(),
					iCalID, iCalConstants.WEBMAIL_DOMAIN);
				evt.Save();
			}
			// The first JoinAndFold argument equals the length of the property prefix written
			// before the value: "UID:" is 4, "DESCRIPTION:" is 12 and "SUMMARY:" is 8.
			strReturn.AppendFormat("UID:{0}\r\n", iCalendar.JoinAndFold(4, evt.EventStrID));

			// One ATTENDEE line is written per address, each with the required-participant role.
			// An empty collection writes none.
			foreach (EmailAddress ea in attendees)
			{
				if (!string.IsNullOrEmpty(ea.DisplayName))
				{
					strReturn.AppendFormat("ATTENDEE;ROLE=REQ-PARTICIPANT;CN={0}:mailto:{1}\r\n",
						iCalendar.EscapeLine(ea.DisplayName), ea.Email);
				}
				else
				{
					strReturn.AppendFormat("ATTENDEE;ROLE=REQ-PARTICIPANT:mailto:{0}\r\n",
						ea.Email);
				}
			}

			// DESCRIPTION and SUMMARY are left out when the text is empty.
			if (!string.IsNullOrEmpty(evt.EventText))
			{
				strReturn.AppendFormat("DESCRIPTION:{0}\r\n",
					iCalendar.JoinAndFold(12, evt.EventText));
			}

			strReturn.AppendFormat("LAST-MODIFIED:{0}\r\n", evt.EventLastModified.ToString(
				"yyyyMMddTHHmmssZ"));

			// GetICS takes no state, so METHOD REQUEST, SEQUENCE 0 and STATUS CONFIRMED are
			// written on every call.
			strReturn.AppendFormat("SEQUENCE:0\r\n");
			strReturn.AppendFormat("STATUS:CONFIRMED\r\n");

			if (!string.IsNullOrEmpty(evt.EventName))
			{
				strReturn.AppendFormat("SUMMARY:{0}\r\n",
					iCalendar.JoinAndFold(8, evt.EventName));
			}

			strReturn.AppendFormat("TRANSP:OPAQUE\r\n");

			strReturn.Append("END:VEVENT\r\n");
			strReturn.Append("END:VCALENDAR\r\n");
			
			return strReturn.ToString();
		}

		/// <summary>
		/// Load ordereing dictionary for json from event`s appointments 
		/// </summary>
		public static OrderedDictionary GetJsonSubCollection(List<Appointment> apmnts)
		{
			// Groups appointments by event id, then by appointment id. A missing key reads as null
			// from OrderedDictionary, so a new group is created. For example, (event 5, id 1),
			// (event 5, id 2) and (event 6, id 3) give {"5": {"1", "2"}, "6": {"3"}}. A repeated
			// appointment id keeps its first entry.
			OrderedDictionary retList = new OrderedDictionary();

			foreach (Appointment apmnt in apmnts)
			{
				string keyEvent = apmnt._id_event.ToString(CultureInfo.InvariantCulture);
				OrderedDictionary jsonsEvent = retList[keyEvent] as OrderedDictionary;

				if (jsonsEvent == null)
				{
					jsonsEvent = new OrderedDictionary();
					retList.Add(keyEvent, jsonsEvent);
				}

				string keyApmnt = apmnt._id_appointment.ToString(CultureInfo.InvariantCulture);
				OrderedDictionary jsonApmnt = jsonsEvent[keyApmnt] as OrderedDictionary;

				if (jsonApmnt == null)
				{
					jsonApmnt = apmnt.ToJson();
					jsonsEvent.Add(keyApmnt, jsonApmnt);
				}
			}

			return retList;
		}
		
		/// <summary>
		/// Load ordereing dictionary for json from event`s appointment 
		/// </summary>
		public OrderedDictionary ToJson()
		{
			// Every value is an invariant-culture string, and the status is its byte number. Email
			// and hash are HTML-encoded.
			return new OrderedDictionary
			{
				{ "appointmentId", _id_appointment.ToString(CultureInfo.InvariantCulture)},
				{ "eventId", _id_event.ToString(CultureInfo.InvariantCulture)},
				{ "userId", _id_user.ToString(CultureInfo.InvariantCulture)},
				{ "accessType", _access_type.ToString(CultureInfo.InvariantCulture)},
				{ "status", ((byte)_status).ToString(CultureInfo.InvariantCulture)},
				{ "email", Utils.EncodeHtml(_email)},
				{ "hash", Utils.EncodeHtml(_hash)}
			};
		}

		/// <summary>
		/// Builds the subject from localized parts. New and any unlisted state use the default
		/// branch, which also names the sender by display name or address. Update and Refuse show
		/// only the event name. Every subject ends with " @ " and the formatted start time.
		/// </summary>
		private string GetSubjectText(EmailAddress ownerEmail, AppointmentStateEnum state)
		{
			WebmailResourceManager ResMan =
				new WebmailResourceManagerCreator().CreateResourceManager();

			StringBuilder retVal = new StringBuilder();

			switch (state)
			{
				default:
					retVal.AppendFormat(
						"{0}{1}{2}{3}",
						ResMan.GetString("AppointmentSubjectAddStart"),
						ParentEvent.EventName,
						ResMan.GetString("AppointmentSubjectAddFrom"),
						((!String.IsNullOrEmpty(ownerEmail.DisplayName)) ? ownerEmail.DisplayName : ownerEmail.Email));
					break;

				case AppointmentStateEnum.Update:
					retVal.AppendFormat(
						"{0}{1}",
						ResMan.GetString("AppointmentSubjectUpdateStart"),
						ParentEvent.EventName);
					break;

				case AppointmentStateEnum.Refuse:
					retVal.AppendFormat(
						"{0}{1}",
						ResMan.GetString("AppointmentSubjectDeleteStart"),
						ParentEvent.EventName);
					break;
			}

			retVal.AppendFormat(" @ {0}", FormatDateForMail(ParentEvent.EventTimeFrom));

			return retVal.ToString();
		}

		/// <summary>
		/// Returns an empty string outside an HTTP request. The scheme is SERVER_PROTOCOL up to its
		/// slash, so "HTTP/1.1" gives "HTTP", or "http" when that variable is missing.
		/// </summary>
		private string GetUrl()
		{
			StringBuilder retVal = new StringBuilder();
			if (HttpContext.Current != null && HttpContext.Current.Request != null && HttpContext.Current.Request.ServerVariables != null)
			{
				string protocol = HttpContext.Current.Request.ServerVariables["SERVER_PROTOCOL"];
				retVal.Append(protocol != null ? protocol.Substring(0, protocol.IndexOf('/')) : "http");
				retVal.Append("://");
				retVal.Append(HttpContext.Current.Request.ServerVariables["HTTP_HOST"]);
				// The base path is everything before "/calendar/". For example, a request to
				// /mail/calendar/x.aspx keeps "/mail".
				string requestPath = HttpContext.Current.Request.Url.AbsolutePath;
				if (requestPath != null)
					retVal.Append(requestPath.Substring(0, requestPath.IndexOf("/calendar/")));
				retVal.Append("/calendar/event.aspx");
				// Callers append "&status=N" to this query, so the query must stay last and
				// already contain a "?".
				retVal.AppendFormat("?appointmentId={0}&hash={1}", _id_appointment, _hash);
			}

			return retVal.ToString();
		}

		private string CreateAppointmentHtmlBody(
			Calendar cld,
			List<Appointment> apmnts,
			EmailAddress accountEmail,
			AppointmentStateEnum state,
			string user)
		{
			WebmailResourceManager ResMan =
				new WebmailResourceManagerCreator().CreateResourceManager();

			StringBuilder strRecipients = new StringBuilder();

			// Adds one HTML-encoded list item per appointment, including this one.
			foreach (Appointment part in apmnts)
			{
				strRecipients.AppendFormat("\r\n\t\t\t\t\t<li>\r\n\t\t\t\t\t\t&#x2022; {0}\r\n\t\t\t\t\t</li>",  Utils.EncodeHtml(part.Email));
			}

			string borderColor, bgMessageColor, bgRepsondColor, fgRespondColor;
			// Update and Refuse get their own colours. New and any other state fall to the default
			// scheme.
			switch (state)
			{
				case AppointmentStateEnum.Update:
					borderColor = "#EFCE95";
					bgMessageColor = "#FFF1AF";
					bgRepsondColor = "#FFF9DF";
					fgRespondColor = "#CF8126";
					break;

				case AppointmentStateEnum.Refuse:
					borderColor = "#EF7777";
					bgMessageColor = "#FFAFAF";
					bgRepsondColor = "#FFF";
					fgRespondColor = "#FFF";
					break;

				default:
					borderColor = "#CCCCCC";
					bgMessageColor = "#E9EFF8";
					bgRepsondColor = "#EFF6FF";
					fgRespondColor = "#485260";
					break;
			}

			string acceptLine = string.Empty; 
			string refuseAnchor = string.Empty;
			string secondAnchor = string.Empty;
			string thirdAnchor = string.Empty;
			string urlLink = GetUrl();

			// Driven by this appointment's current answer. The current answer is shown as text,
			// and the other two answers become links. Unknown shows no text and all three links,
			// styled.
			switch (_status)
			{
				case AppointmentStatusEnum.Yes:{

					acceptLine = ResMan.GetString("AppointmentRespondYes");

					refuseAnchor = string.Format("<a href=\"{0}&status=3\">{1}</a>", urlLink,ResMan.GetString("AppointmentRespondMaybe"));
					secondAnchor = string.Format("<a href=\"{0}&status=2\">{1}</a>", urlLink,ResMan.GetString("AppointmentRespondNo"));
				}break;

				case AppointmentStatusEnum.No:{

					acceptLine = ResMan.GetString("AppointmentRespondNo");

					refuseAnchor = string.Format("<a href=\"{0}&status=1\">{1}</a>", urlLink,ResMan.GetString("AppointmentRespondYes"));
					secondAnchor = string.Format("<a href=\"{0}&status=3\">{1}</a>", urlLink,ResMan.GetString("AppointmentRespondMaybe"));
				}break;

				case AppointmentStatusEnum.Maybe:{

					acceptLine = ResMan.GetString("AppointmentRespondMaybe");

					refuseAnchor = string.Format("<a href=\"{0}&status=1\">{1}</a>", urlLink,ResMan.GetString("AppointmentRespondYes"));
					secondAnchor = string.Format("<a href=\"{0}&status=2\">{1}</a>", urlLink,ResMan.GetString("AppointmentRespondNo"));
				}break;

				default:{ 
					acceptLine = string.Empty;

					refuseAnchor = string.Format(
						"<a href=\"{0}&status=1\" style=\"font:normal 11px Tahoma,Arial,Sans-serif; margin-right:10px;\">{1}</a>",
						urlLink, ResMan.GetString("AppointmentRespondYes"));
					secondAnchor = string.Format(
						"<a href=\"{0}&status=3\" style=\"font:normal 11px Tahoma,Arial,Sans-serif; margin-right:10px;\">{1}</a>",
						urlLink, ResMan.GetString("AppointmentRespondMaybe"));
					thirdAnchor = string.Format(
						"<a href=\"{0}&status=2\" style=\"font:normal 11px Tahoma,Arial,Sans-serif; margin-right:10px;\">{1}</a>",
						urlLink, ResMan.GetString("AppointmentRespondNo"));
					
				}break;
			}

			string acceptMainDiv = string.Empty;
			// A cancellation mail has no response block at all.
			if (state != AppointmentStateEnum.Refuse)
			{
				acceptMainDiv = string.Format(
					"\r\n\t\t\t\t<div id=\"currentRespond\" style=\"text-align:center;border-left:2px solid {0}; border-right:2px solid {0}; background:{1};padding-bottom:8px\">" +
					"\r\n\t\t\t\t\t<div style=\"color:{2}; border-top:1px solid {0};padding-top:6px; font:bold 15px Tahoma,Arial,Helvetica,sans-serif\">{3}</div>" +
					"\r\n\t\t\t\t\t{4}" +
					"\r\n\t\t\t\t\t{5}" +
					"\r\n\t\t\t\t\t{6}" +
					"\r\n\t\t\t\t</div>",
					borderColor, bgRepsondColor, fgRespondColor, acceptLine, refuseAnchor, secondAnchor, thirdAnchor);
			}       

			// The placeholders are {0} border, {1} header background, {2} title, {3} event name,
			// {4} link, {5} link text, then label and value pairs {6} to {12}, {13} organizer,
			// {14} its label, {15} participant items and {16} the response block. Any literal
			// brace added here must be doubled, because the template goes through string.Format.
			string strMessage = 
				"\r\n<div style=\"width:500px;background:#ffffff;\">" +
				"\r\n\t<div style=\"height:2px;background:{0};border-left:1px solid #fff;border-right:1px solid #fff;padding:0px;line-height:1px;overflow:hidden;font-size:1px;\"></div>" +
				"\r\n\t<div style=\"border-left:2px solid {0}; border-right:2px solid {0}; background:#fff;\">" +
				"\r\n\t\t<div style=\"height:28px; padding:6px 10px 0px 0px;line-height:1.4; font:bold 13px Tahoma,Arial,Sans-serif;background:{1};\">" +
				"\r\n\t\t\t&nbsp;&nbsp;{2}" +
				"\r\n\t\t</div>" +
				"\r\n\t\t<table cellpadding=\"0\" cellspacing=\"8\" border=\"0\" width=\"100%\" style=\"border-collapse:separate !important;border-spacing:8px !important;font:normal 13px Tahoma,Arial,Sans-serif; color:#222;\">" +
				"\r\n\t\t\t<tr>" +
				"\r\n\t\t\t\t<td></td>" +
				"\r\n\t\t\t\t<td valign=\"top\">" +
				"\r\n\t\t\t\t\t<h3 style=\"padding-top:8px;padding-bottom:6px;margin:0;font:bold 16px Tahoma,Arial,Sans-serif;\">{3}</h3>" +
				"\r\n\t\t\t\t</td>" +
				"\r\n\t\t\t\t<td valign=\"top\" align=\"right\">" +
				"\r\n\t\t\t\t\t<a href=\"{4}\" style=\"font-weight:bold;color:#20c;white-space:nowrap\">{5} &raquo;</a>" +
				"\r\n\t\t\t\t</td>" +
				"\r\n\t\t\t</tr>" +
				"\r\n\t\t\t<tr>" +
				"\r\n\t\t\t\t<td style=\"white-space:nowrap;font:normal 13px Tahoma,Arial,Sans-serif; color:#696969; padding-left:5px;\" valign=\"top\">{6}</td>" +
				"\r\n\t\t\t\t<td colspan=\"2\" style=\"font:normal 13px Tahoma,Arial,Sans-serif; color:#222;\" valign=\"top\">{7}</td>" +
				"\r\n\t\t\t</tr>" +
				"\r\n\t\t\t<tr>" +
				"\r\n\t\t\t\t<td width=\"10%\" style=\"white-space:nowrap;font:normal 13px Tahoma,Arial,Sans-serif; color:#696969; padding-left:5px;\" valign=\"top\">{8}</td>" +
				"\r\n\t\t\t\t<td width=\"75%\" colspan=\"2\" style=\"font:normal 13px Tahoma,Arial,Sans-serif; color:#222;\" valign=\"top\">{9}</td>" +
				"\r\n\t\t\t</tr>" +
				"\r\n\t\t\t<tr>" +
				"\r\n\t\t\t\t<td style=\"white-space:nowrap;font:normal 13px Tahoma,Arial,Sans-serif; color:#696969; padding-left:5px;\" valign=\"top\">{10}</td>" +
				"\r\n\t\t\t\t<td colspan=\"2\" style=\"font:normal 13px Tahoma,Arial,Sans-serif; color:#222;\" valign=\"top\">{11}</td>" +
				"\r\n\t\t\t</tr>" +
				"\r\n\t\t\t<tr>" +
				"\r\n\t\t\t\t<td style=\"white-space:nowrap;font:normal 13px Tahoma,Arial,Sans-serif; color:#696969; padding-left:5px;\" valign=\"top\">{12}</td>" +
				"\r\n\t\t\t\t<td colspan=\"2\" style=\"font:normal 13px Tahoma,Arial,Sans-serif; color:#222;padding-bottom:8px;\" valign=\"top\">" +
				"\r\n\t\t\t\t\t<ul style=\"list-style-type:none;margin:0px; padding:0px;\">" +
				"\r\n\t\t\t\t\t\t<li>" +
				"\r\n\t\t\t\t\t\t\t&#x2022; {13} <span style=\"white-space:nowrap;font:normal 13px Tahoma,Arial,Sans-serif; color:#696969;\">&ndash; {14}</span>" +
				"\r\n\t\t\t\t\t\t</li>" +
				"\r\n\t\t\t\t\t\t{15}" +
				"\r\n\t\t\t\t\t</ul>" +
				"\r\n\t\t\t\t</td>" +
				"\r\n\t\t\t</tr>" +
				"\r\n\t\t</table>" +
				"\r\n\t</div>" +
				"\r\n\t{16}" +
				"\r\n\t<div style=\"height:2px;background:{0};border-left:1px solid #fff;border-right:1px solid #fff;line-height:1px;padding:0px;overflow:hidden;font-size:1px;\"></div>" +
				"\r\n</div>";

			// The title is cancel for Refuse, update for Update, and invite otherwise. The event
			// name, text and calendar name are HTML-encoded.
			return string.Format(
				strMessage,
				borderColor, 
				bgMessageColor, 
				((state == AppointmentStateEnum.Refuse) ? ResMan.GetString("AppointmentMsgTitleCancel") : ((state == AppointmentStateEnum.Update) ? ResMan.GetString("AppointmentMsgTitleUpdate") : ResMan.GetString("AppointmentMsgTitleInvite"))),
				Utils.EncodeHtml(ParentEvent.EventName),
				urlLink, 
				ResMan.GetString("AppointmentMoreInfo"),
				ResMan.GetString("Calendar"),
				Utils.EncodeHtml(cld.CalendarName),
				ResMan.GetString("AppointmentEventWhen"),
				FormatDateForMail(ParentEvent.EventTimeFrom),
				ResMan.GetString("AppointmentEventDescription"),
				Utils.EncodeHtml(ParentEvent.EventText),
				ResMan.GetString("AppointmentEventParticipants"),
				Utils.EncodeHtml((!String.IsNullOrEmpty(accountEmail.DisplayName)) ? accountEmail.DisplayName : accountEmail.Email),
				ResMan.GetString("AppointmentOrganizer"),
				strRecipients, acceptMainDiv);
		}

		/// <summary>
		/// The plain variant uses no HTML encoding. When GetUrl returns an empty string, the last
		/// line ends with "()".
		/// </summary>
		private string CreateAppointmentPlainBody(
			Calendar cld, 
			List<Appointment> participants, 
			EmailAddress accountEmail,
			AppointmentStateEnum state,
			string user)
		{
			WebmailResourceManager ResMan =
				new WebmailResourceManagerCreator().CreateResourceManager();

			StringBuilder strRecipients = new StringBuilder();

			foreach (Appointment part in participants)
			{
				// Each participant gets one tab-indented line, in list order.
				strRecipients.AppendFormat("\t{0}\r\n", part._email);
			}

			// Seven placeholders, filled in order by prms: title, name, time, calendar,
			// participants, description, link.
			string strMessage = "{0}\r\n\r\n{1}\r\n{2}\r\n{3}\r\n{4}\r\n{5}\r\n{6}\r\n";

			object[] prms = { 
				(state == AppointmentStateEnum.Refuse) ? ResMan.GetString("AppointmentMsgTitleCancel") : ((state == AppointmentStateEnum.Update) ? ResMan.GetString("AppointmentMsgTitleUpdate") : ResMan.GetString("AppointmentMsgTitleInvite")),
				string.Format("{0} {1}", ResMan.GetString("AppointmentEventName"), ParentEvent.EventName),
				string.Format("{0} {1}", ResMan.GetString("AppointmentEventWhen"), FormatDateForMail(ParentEvent.EventTimeFrom)),
				string.Format("{0}: {1}", ResMan.GetString("Calendar"), cld.CalendarName),
				string.Format("{0}:\r\n\t{1} {2}\r\n{3}", ResMan.GetString("AppointmentEventParticipants"),
								((!String.IsNullOrEmpty(accountEmail.DisplayName)) ? accountEmail.DisplayName : accountEmail.Email),
								ResMan.GetString("AppointmentOrganizer"),
				strRecipients),
				string.Format("{0}:\r\n{1}", ResMan.GetString("AppointmentEventDescription"), ParentEvent.EventText),
				string.Format("{0}: ({1})", ResMan.GetString("AppointmentMoreInfo"), GetUrl())};

			// The array is passed as the params object[] argument, so each element fills one
			// placeholder.
			return string.Format(strMessage, prms);

		}

		/// <summary>
		/// Return string representation of date
		/// </summary>
		/// <param name="date"> </param>
		/// <returns>string representation of date</returns>
		public static string FormatDateForMail(DateTime date)
		{
			// Day names are indexed by DayOfWeek, where Sunday is 0, and month names by Month - 1.
			// The time is printed as stored. For example, a Monday the 3rd of March at 09:05 gives
			// "<Mon>, 03 <Mar> yyyy, 09:05", with the localized names filled in.
			WebmailResourceManager ResMan =
					new WebmailResourceManagerCreator().CreateResourceManager();

			string[] shortDaysName = {
				ResMan.GetString("DayToolSunday"),
				ResMan.GetString("DayToolMonday"), 
				ResMan.GetString("DayToolTuesday"), 
				ResMan.GetString("DayToolWednesday"),
				ResMan.GetString("DayToolThursday"),
				ResMan.GetString("DayToolFriday"),
				ResMan.GetString("DayToolSaturday")};

			string[] shortMonthsName = {
				ResMan.GetString("ShortMonthJanuary"),
				ResMan.GetString("ShortMonthFebruary"), 
				ResMan.GetString("ShortMonthMarch"), 
				ResMan.GetString("ShortMonthApril"),
				ResMan.GetString("ShortMonthMay"),
				ResMan.GetString("ShortMonthJune"),
				ResMan.GetString("ShortMonthJuly"),
				ResMan.GetString("ShortMonthAugust"),
				ResMan.GetString("ShortMonthSeptember"),
				ResMan.GetString("ShortMonthOctober"),
				ResMan.GetString("ShortMonthNovember"),
				ResMan.GetString("ShortMonthDecember")};

			return string.Format(
				"{0}, {1} {2} {3}, {4}:{5}",
				shortDaysName[(int)date.DayOfWeek],
				date.ToString("dd"),
				shortMonthsName[date.Month - 1],
				date.ToString("yyyy"),
				date.ToString("HH"),
				date.ToString("mm"));
		}

		#endregion

		#region Members

		private int _id_appointment;
		private int _id_event;
		private int _id_user;
		/// <summary>
		/// Empty rather than null until Create, Parse or the setter assigns it.
		/// </summary>
		private string _email = String.Empty;
		private byte _access_type = 0;
		/// <summary>
		/// Unknown (0) makes the HTML body show all three response links.
		/// </summary>
		private AppointmentStatusEnum _status = AppointmentStatusEnum.Unknown;
		/// <summary>
		/// The cache behind ParentEvent. It is set only by that getter.
		/// </summary>
		private Event _parentEvent = null;
		private string _hash = String.Empty;
		/// <summary>
		/// Static, so it is shared by all instances. It changes only through Interlocked.Increment
		/// in GetICS, and since it starts at 1 the first generated UID uses 2.
		/// </summary>
		private static int iCalID = 1;

		#endregion 
	}
}
