/*
 * Represents one calendar event held in the database through DBHelper. Create inserts a row and
 * copies its arguments into a new object, and the two Load overloads read a row by numeric or
 * string id and pass it to Parse. Save writes every field back, including owner email and
 * appointment access, which Create does not send. The reminder is loaded on first request and
 * cached in the object. The user id is derived and has no setter: Create takes it from the owning
 * calendar's UserID, and Parse takes it from the row's user_id column.
 */
using System;
using System.Data;
using WebMail;

namespace Calendar_NET
{
    public class Event
    {
        /// <summary>
        /// Assigned only by Create, from the value CreateEvent returns, or by Parse; the public
        /// property has no setter.
        /// </summary>
        private int _event_id;
        private int _calendar_id;
        /// <summary>
        /// DateTime.MinValue serves as the unset value here and for _event_last_modified, which
        /// Parse also falls back to when the column is DBNull.
        /// </summary>
        private DateTime _event_timefrom = DateTime.MinValue;
        private DateTime _event_timetill = DateTime.MinValue;
        private bool _event_allday;

        private string _event_name = string.Empty;
        private string _event_text = string.Empty;
        private byte _event_priority;
        private byte _event_repeats;
        private string _event_str_id = string.Empty;
        private DateTime _event_last_modified = DateTime.MinValue;

        private string _ownerEmail = string.Empty;
        /// <summary>
        /// Starts at 1, and Create does not change it, because CreateEvent takes no access
        /// argument. Only Parse or the setter gives it another value.
        /// </summary>
        private byte _appointmentAccess = 1;

        /// <summary>
        /// Filled from the owning calendar in Create or from the row's user_id column in Parse;
        /// stays 0 if Create finds no calendar.
        /// </summary>
        private int _id_user;
        //some optional
        Reminder _reminder;

        public int EventID { get { return _event_id; } }
        public int CalendarID { get { return _calendar_id; } set { _calendar_id = value; } }
        public DateTime EventTimeFrom { get { return _event_timefrom; } set { _event_timefrom = value; } }
        public DateTime EventTimeTill { get { return _event_timetill; } set { _event_timetill = value; } }
        public bool EventAllday { get { return _event_allday; } set { _event_allday = value; } }
        public string EventName { get { return _event_name; } set { _event_name = value; } }
        public string EventText { get { return _event_text; } set { _event_text = value; } }
        public byte EventPriority { get { return _event_priority; } set { _event_priority = value; } }
        public byte EventRepeats { get { return _event_repeats; } set { _event_repeats = value; } }
        public string EventStrID { get { return _event_str_id; } set { _event_str_id = value; } }
        public DateTime EventLastModified { get { return _event_last_modified; } set { _event_last_modified = value; } }

        public string OwnerEmail { get { return _ownerEmail; } set { _ownerEmail = value; } }
        public byte AppointmentAccess { get { return _appointmentAccess; } set { _appointmentAccess = value; } }

        public int IDUser { get { return _id_user; } }

        /// <summary>
        /// Private so that instances come only from Create, Load or Parse.
        /// </summary>
        private Event() { }

        /// <summary>
        /// The database insert runs first, so the returned object carries the new row's id. The
        /// fields are then copied from the arguments rather than read back from the store.
        /// </summary>
        public static Event Create(int calendar_id, DateTime event_timefrom, DateTime event_timetill,
            bool event_allday, string event_name, string event_text, byte event_priority, byte event_repeats,
            string event_str_id, DateTime event_last_modified)
        {
            var db = new DBHelper();
            Event ret = new Event();
            // CreateEvent gets no owner email or access value, so those stay at their defaults
            // (empty and 1) in the returned object until Save is called.
            ret._event_id = db.CreateEvent(calendar_id, event_timefrom, event_timetill, event_allday, 
                    event_name, event_text, event_priority, event_repeats, event_str_id, event_last_modified);          

            ret._calendar_id = calendar_id;
            ret._event_timefrom = event_timefrom;
            ret._event_timetill = event_timetill;
            ret._event_allday = event_allday;

            ret._event_name = event_name;
            ret._event_text = event_text;
            ret._event_priority = event_priority;
            ret._event_repeats = event_repeats;
            ret._event_str_id = event_str_id;
            ret._event_last_modified = event_last_modified;

            // The extra load fills IDUser. If the calendar id does not resolve, IDUser stays 0 and
            // the event is still returned.
            Calendar calendar = Calendar.Load(calendar_id);
            if (calendar != null)
                ret._id_user = calendar.UserID;

            return ret;
        }

        /// <summary>
        /// Looks up by numeric id. Only the first returned row is parsed; an empty result gives
        /// null.
        /// </summary>
        public static Event Load(int event_id)
        {
            Event item = null;

            DBHelper db = new DBHelper();
            DataTable arr = db.SelectEvents(event_id, -1, null);
            if (arr.Rows != null && arr.Rows.Count > 0)
            {
                item = Parse(arr.Rows[0]);
            }

            return item;
        }
        /// <summary>
        /// Same as the numeric overload, but matches on the string id, with both numeric arguments
        /// passed as -1.
        /// </summary>
        public static Event Load(string event_str_id)
        {
            Event item = null;

            DBHelper db = new DBHelper();
            DataTable arr = db.SelectEvents(-1, -1, event_str_id);
            if (arr.Rows != null && arr.Rows.Count > 0)
            {
                item = Parse(arr.Rows[0]);
            }

            return item;
        }

        public string ToJson()
        {
            return LitJson.JsonMapper.ToJson(null);
        }

        /// <summary>
        /// Writes every field, including owner email and access, under the id set by Create or
        /// Parse; an object from neither has id 0.
        /// </summary>
        public void Save()
        {
            var db = new DBHelper();
            db.UpdateEvent(_event_id, _calendar_id, _event_timefrom, _event_timetill,
                _event_allday, _event_name, _event_text, _event_priority, _event_repeats,
                _event_str_id, _event_last_modified, _ownerEmail, _appointmentAccess);
        }

        public void Delete()
        {
            var db = new DBHelper();
            db.DeleteEvent(null, _event_id);
        }

        /// <summary>
        /// The result is cached after the first non-null load, so later changes in the store are
        /// not seen. A null result is not cached and is loaded again on the next call.
        /// </summary>
        public Reminder GetReminder()
        {
            if (_reminder == null)
                _reminder = Reminder.Load(_event_id);

            return _reminder;
        }

        /// <summary>
        /// The reminder must not be null. It is tied to this event's id before it is saved, so the
        /// event needs its database id first.
        /// </summary>
        public void SetReminder(Reminder reminder)
        {
            reminder.IDEvent = EventID;
            _reminder = reminder;
            _reminder.Save();
        }

        /// <summary>
        /// Reads the stored reminder again and deletes it if one exists. Nothing happens when there
        /// is none.
        /// </summary>
        public void ClearReminder()
        {
            Reminder current_reminder = Reminder.Load(_event_id);
            if (current_reminder != null)
            {
                current_reminder.Delete();
            }
        }

        /// <summary>
        /// Removes repeat and exclusion rows by this event's id; the event row itself stays.
        /// </summary>
        public void ClearRepeats()
        {
            var db = new DBHelper();
            db.DeleteRepeatsAndExclusions(_event_id);
        }

        /// <summary>
        /// A null row gives null. The row must contain every column read below, including
        /// event_owner_email, event_appointment_access and user_id.
        /// </summary>
        public static Event Parse(DataRow dr)
        {
            Event res = null;

            if (dr != null)
            {
                res = new Event();
                res._event_id = Convert.ToInt32(dr["event_id"]);
                res._calendar_id = Convert.ToInt32(dr["calendar_id"]);
                res._event_timefrom = Convert.ToDateTime(dr["event_timefrom"]);
                res._event_timetill = Convert.ToDateTime(dr["event_timetill"]);
                res._event_allday = Convert.ToBoolean(dr["event_allday"]);
                res._event_name = Utils.ConvertFromDBString(null, dr["event_name"].ToString());
                res._event_text = Utils.ConvertFromDBString(null, dr["event_text"].ToString());
                res._event_priority = Convert.ToByte(dr["event_priority"]);
                res._event_repeats = Convert.ToByte(dr["event_repeats"]);
                res._event_str_id = Utils.ConvertFromDBString(null, dr["event_str_id"].ToString());
                // Only this column is checked for DBNull. A DBNull in the other numeric or date
                // columns makes the Convert calls throw.
                res._event_last_modified = (dr["event_last_modified"] != DBNull.Value) ? Convert.ToDateTime(dr["event_last_modified"]) : DateTime.MinValue;
                res._ownerEmail = Utils.ConvertFromDBString(null, dr["event_owner_email"].ToString());
                res._appointmentAccess = Convert.ToByte(dr["event_appointment_access"]);

                res._id_user = Convert.ToInt32(dr["user_id"]);
            }

            return res;
        }
    }
}
