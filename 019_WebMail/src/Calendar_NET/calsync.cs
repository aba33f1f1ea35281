/*
 * Holds one user's calendar display settings. Load fills them from the first row DBHelper returns
 * for the user, Save writes all of them back in a single update call, and ToJson serializes them
 * with an email address. The time zone is the exception: Load takes it from the WebMail user's
 * default time zone rather than from the row, yet Save passes it to the update like every other
 * field. CalendarUtils turns a compact date string and a clock string into one DateTime.
 */
using System;
using System.Data;
using System.Collections.Specialized;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Globalization;
using WebMail;

using LitJson;

namespace Calendar_NET
{
    /// <summary>
    /// Stored and serialized as its byte value. Load casts whatever byte the row holds, so a value
    /// outside 0 to 2 becomes an unnamed member rather than an error.
    /// </summary>
    public enum AutoAddInvitationEnum : byte
	{
		Default = 0,
		Yes = 1,
		No = 2
    }

    /// <summary>
    /// Plain holder whose fields mirror the user-data row column for column. SettingsID has no
    /// setter, so only Load fills it, and Save passes it on unchanged.
    /// </summary>
    public class UsersData
    {
        public int SettingsID
        {
            get { return _settings_id; }
        }
        public int UserID
        {
            get { return _user_id; }
            set { _user_id = value; }
        }
        public byte TimeFormat
        {
            get { return _timeformat; }
            set { _timeformat = value; }
        }
        public byte DateFormat
        {
            get { return _dateformat; }
            set { _dateformat = value; }
        }
        public byte ShowWeekends
        {
            get { return _showweekends; }
            set { _showweekends = value; }
        }
        public byte WorkdayStarts
        {
            get { return _workdaystarts; }
            set { _workdaystarts = value; }
        }
        public byte WorkdayEnds
        {
            get { return _workdayends; }
            set { _workdayends = value; }
        }
        public byte ShowWorkday
        {
            get { return _showworkday; }
            set { _showworkday = value; }
        }
        public byte WeekStartsOn
        {
            get { return _weekstartson; }
            set { _weekstartson = value; }
        }
        public byte DefaultTab
        {
            get { return _defaulttab; }
            set { _defaulttab = value; }
        }
        public string Country
        {
            get { return _country; }
            set { _country = value; }
        }
        /// <summary>
        /// Filled in Load from the WebMail user settings, not from the calendar settings row.
        /// </summary>
        public short Timezone
        {
            get { return _timezone; }
            set { _timezone = value; }
        }
        public byte AllTimezones
        {
            get { return _alltimezones; }
            set { _alltimezones = value; }
        }
        public AutoAddInvitationEnum AutoAddInvitation
        {
			get { return _autoaddinvitation; }
			set { _autoaddinvitation = value; }
        }
        public string RemindersWebUrl
        {
            get { return _reminders_web_url; }
            set { _reminders_web_url = value; }
        }

        private int _settings_id;
        private int _user_id;
        private byte _timeformat;
        private byte	_dateformat;
        private byte _showweekends;
        private byte	_workdaystarts;
        private byte	_workdayends;
        private byte _showworkday;
        private byte	_weekstartson;
        private byte _defaulttab;
        private string _country = string.Empty;
        private short _timezone;
        private byte _alltimezones;
        private AutoAddInvitationEnum _autoaddinvitation;
        private string _reminders_web_url = string.Empty;

        /// <summary>
        /// Returns null when the user has no row, so callers must check the result; if several rows
        /// come back, only the first is read. Each Convert call throws on a DBNull or out-of-range
        /// value, e.g. a timeformat of 300 fails Convert.ToByte.
        /// </summary>
        public static UsersData Load(int user_id)
        {
            UsersData uData = null;

            DBHelper dbh = new DBHelper();
            DataTable udTable = dbh.SelectUserData(user_id);
            if(udTable.Rows != null && udTable.Rows.Count > 0)
            {
                uData = new UsersData();
                uData._settings_id = Convert.ToInt32(udTable.Rows[0]["settings_id"]);
                uData._user_id = Convert.ToInt32(udTable.Rows[0]["user_id"]);
                uData._timeformat = Convert.ToByte(udTable.Rows[0]["timeformat"]);
                uData._dateformat = Convert.ToByte(udTable.Rows[0]["dateformat"]);
                uData._showweekends = Convert.ToByte(udTable.Rows[0]["showweekends"]);
                uData._workdaystarts = Convert.ToByte(udTable.Rows[0]["workdaystarts"]);
                uData._workdayends = Convert.ToByte(udTable.Rows[0]["workdayends"]);
                uData._showworkday = Convert.ToByte(udTable.Rows[0]["showworkday"]);
                uData._weekstartson = Convert.ToByte(udTable.Rows[0]["weekstartson"]);
                uData._defaulttab = Convert.ToByte(udTable.Rows[0]["defaulttab"]);

                // The time zone is not read from the row; it comes from the WebMail user's default
                // setting.
                var user = User.LoadUser(user_id);
                uData._timezone = user.Settings.DefaultTimeZone;

                uData._alltimezones = Convert.ToByte(udTable.Rows[0]["alltimezones"]);
                uData._autoaddinvitation = (AutoAddInvitationEnum)Convert.ToByte(udTable.Rows[0]["autoaddinvitation"]);
                uData._country = udTable.Rows[0]["country"].ToString();
                // The URL passes through Utils.ConvertFromDBString, while country is used as
                // stored. A DBNull column becomes an empty string through ToString before the
                // conversion.
                uData._reminders_web_url = Utils.ConvertFromDBString(null, udTable.Rows[0]["reminders_web_url"].ToString());
            }

            return uData;
        }

        /// <summary>
        /// Writes every field in one update, using the settings and user IDs that Load read. This
        /// includes the time zone taken from the user settings. On an instance not made by Load,
        /// SettingsID stays 0.
        /// </summary>
        public void Save()
        {
            DBHelper dbh = new DBHelper();
            dbh.UpdateUsersData(_settings_id, _user_id, _timeformat, _dateformat, _showweekends, _workdaystarts, _workdayends, _showworkday, _weekstartson, _defaulttab, _country, _timezone, _alltimezones, (byte)_autoaddinvitation, _reminders_web_url);
        }

        /// <summary>
        /// Every numeric value goes out as an invariant-culture string, not a JSON number, and
        /// OrderedDictionary keeps the keys in the listed order. The enum is written as its byte,
        /// e.g. No becomes "2". The email argument is added unchanged as the last key.
        /// </summary>
        public string ToJson(string email)
        {
            var properties = new OrderedDictionary
            {
                {"timeformat", this._timeformat.ToString(CultureInfo.InvariantCulture)},
                {"dateformat", this._dateformat.ToString(CultureInfo.InvariantCulture)},
                {"showweekends", this._showweekends.ToString(CultureInfo.InvariantCulture)},
                {"workdaystarts", this._workdaystarts.ToString(CultureInfo.InvariantCulture)},
                {"workdayends", this._workdayends.ToString(CultureInfo.InvariantCulture)},
                {"showworkday", this._showworkday.ToString(CultureInfo.InvariantCulture)},
                {"weekstartson", this._weekstartson.ToString(CultureInfo.InvariantCulture)},
                {"defaulttab", this._defaulttab.ToString(CultureInfo.InvariantCulture)},
                {"country", this._country},
                {"timezone", this._timezone.ToString(CultureInfo.InvariantCulture)},
                {"alltimezones", this._alltimezones.ToString(CultureInfo.InvariantCulture)},
                {"reminders_web_url", this._reminders_web_url},
                {"autoaddinvitation", ((byte)this._autoaddinvitation).ToString(CultureInfo.InvariantCulture)},
                {"email", email}
            };

            return JsonMapper.ToJson(properties);
        }
    }

    public class CalendarUtils
    {
        /// <summary>
        /// Expects date as eight digits laid out year, month, day, and time as hours:minutes; e.g.
        /// time "14:05" adds 14 hours and 5 minutes. An empty date leaves DateTime.MinValue as the
        /// base, so a time alone gives that time on day one of year 1. An empty time leaves
        /// midnight. Short or non-numeric strings throw from Substring or Parse, and a time without
        /// a colon throws on splitArr[1].
        /// </summary>
        public static DateTime GetDateTime(string date, string time)
        {
            DateTime result = DateTime.MinValue;

            if (!String.IsNullOrEmpty(date))
            {
                result = new DateTime(int.Parse(date.Substring(0, 4)), int.Parse(date.Substring(4, 2)), int.Parse(date.Substring(6, 2)));
            }
            if (!String.IsNullOrEmpty(time))
            {
                string[] splitArr = time.Split(':');
                result = result.AddHours(Double.Parse(splitArr[0]));
                result = result.AddMinutes(Double.Parse(splitArr[1]));
            }

            return result;
        }
    }
}
