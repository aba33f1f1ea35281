/*
 * Represents one calendar share: whose calendar is shared, with which recipient user or email, at
 * what access level and whether it is active. Load reads the row for a share id through
 * DBHelper.SelectShare and fills every field, or returns null when no row matches. Save writes all
 * fields back through UpdateShare, keyed on the id that Load stored. Since the constructor is
 * private, Load is the only way to get an instance, so Save always works on an id taken from the
 * database.
 */
using System;
using Calendar_NET;
using WebMail;

namespace Calendar_NET
{
	/// <summary>
	/// Share
	/// </summary>
	public class Share
	{
		private int _id_share;
		private int _id_user;
		private int _id_calendar;
		private int _id_to_user;
		private string _str_to_email=string.Empty;
		private byte _int_access_level;
		private bool _calendar_active;
		/// <summary>
		/// ID
		/// </summary>
		public int IDShare
		{
			get { return this._id_share; }
		}
		/// <summary>
		/// ID
		/// </summary>
		public int IDUser
		{
			get { return this._id_user; }
			set
			{
				this._id_user = value;
			}
		}
		/// <summary>
		/// ID
		/// </summary>
		public int IDCalendar
		{
			get { return this._id_calendar; }
			set
			{
				this._id_calendar = value;
			}
		}
		/// <summary>
		/// ID
		/// </summary>
		public int IDToUser
		{
			get { return this._id_to_user; }
			set
			{
				this._id_to_user = value;
			}
		}
		/// <summary>
		/// Str
		/// </summary>
		public string StrToEmail
		{
			get { return this._str_to_email; }
			set
			{
				this._str_to_email = value;
			}
		}
		/// <summary>
		/// Access
		/// </summary>
		public byte IntAccessLevel
		{
			get { return this._int_access_level; }
			set
			{
				this._int_access_level = value;
			}
		}
		/// <summary>
		/// Calendar
		/// </summary>
		public bool CalendarActive
		{
			get { return this._calendar_active; }
			set
			{
				this._calendar_active = value;
			}
		}

		/// <summary>
		/// Private so that callers outside this class cannot build a Share without the id that Save
		/// depends on.
		/// </summary>
		private Share() { }

		/// <summary>
		/// Loads load of
		/// </summary>
		public static Share Load(int id_share)
		{
			Share share = null;
			DBHelper helper = new DBHelper();
			System.Data.DataTable dt = helper.SelectShare(id_share);
			// An empty table leaves share null, so callers must check for null before using the
			// result.
			if (dt.Rows != null && dt.Rows.Count > 0)
			{
				share = new Share();
				share._id_share = id_share;
				share._id_user = Convert.ToInt32(dt.Rows[0]["id_user"]);
				share._id_calendar = Convert.ToInt32(dt.Rows[0]["id_calendar"]);
				share._id_to_user = Convert.ToInt32(dt.Rows[0]["id_to_user"]);
				// The email text goes through Utils.ConvertFromDBString, while the numeric and
				// boolean columns are converted directly with Convert.
				share._str_to_email = Utils.ConvertFromDBString(null, dt.Rows[0]["str_to_email"].ToString());
				share._int_access_level = Convert.ToByte(dt.Rows[0]["int_access_level"]);
				share._calendar_active = Convert.ToBoolean(dt.Rows[0]["calendar_active"]);
			}
			return share;
		}


		/// <summary>
		/// Save save of
		/// </summary>
		public void Save()
		{
			DBHelper helper = new DBHelper();
			// Every field is written back, including ones that were never changed, and the row is
			// chosen by _id_share.
			helper.UpdateShare(this._id_share
				, this._id_user
				, this._id_calendar
				, this._id_to_user
				, this._str_to_email
				, this._int_access_level
				, this._calendar_active);
		}

	}
}
