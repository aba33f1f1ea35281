using System;
using System.Net.Mail;
using System.Resources;
using System.Web.UI;
using System.Globalization;

namespace Calendar_NET
{
	/// <summary>
	/// Reminder. It may remind user about the event 'Remind offset' minutes earlier.
	/// </summary>
	public class Reminder
	{
		/// <summary>
		/// Instances come only from Create, Load or Parse, because the constructor is private.
		/// </summary>
		private int _id_reminder;
		private int _id_event;
		private byte _notice_type;
		private int _remind_offset;
		private int _sent;
		private int _id_user;

		/// <summary>
		/// ID reminder of
		/// </summary>
		public int IDReminder
		{
			get { return this._id_reminder; }
		}
		/// <summary>
		/// ID event of
		/// </summary>
		public int IDEvent
		{
			get { return this._id_event; }
			set
			{
				this._id_event = value;
			}
		}
		/// <summary>
		/// Notice Type of
		/// </summary>
		public byte NoticeType
		{
			get { return this._notice_type; }
			set
			{
				this._notice_type = value;
			}
		}
		/// <summary>
		/// Remind offset of
		/// </summary>
		public int RemindOffset
		{
			get { return this._remind_offset; }
			set
			{
				this._remind_offset = value;
			}
		}
		/// <summary>
		/// sent
		/// </summary>
		public int Sent
		{
			get { return this._sent; }
			set
			{
				this._sent = value;
			}
		}
		/// <summary>
		/// ID user of
		/// </summary>
		public int IDUser
		{
			get { return this._id_user; }
			set
			{
				this._id_user = value;
			}
		}
		private Reminder()
		{
		}

		/// <summary>
		/// Save create of
		/// </summary>
		public int Create()
		{
			DBHelper helper = new DBHelper();
			// Only the event, user and offset are stored; notice type and sent are not passed. The
			// new id is returned, and IDReminder on this instance stays as it was.
			return helper.CreateReminder(this._id_event.ToString(CultureInfo.InvariantCulture),
				this._id_user.ToString(CultureInfo.InvariantCulture),
				this._remind_offset.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Save create of
		/// </summary>
		public static Reminder Create(int id_event, byte notice_type, int remind_offset, int sent, int id_user)
		{
			DBHelper helper = new DBHelper();
			// Notice type and sent exist only on the returned object until Save writes them.
			int id_new_reminder = helper.CreateReminder(id_event.ToString(CultureInfo.InvariantCulture),
				id_user.ToString(CultureInfo.InvariantCulture), remind_offset.ToString(CultureInfo.InvariantCulture));

			return new Reminder {
				_id_reminder = id_new_reminder,
				_id_event = id_event,
				_notice_type = notice_type,
				_remind_offset = remind_offset,
				_sent = sent,
				_id_user = id_user
			};
		}
		/// <summary>
		/// Load reminder of event
		/// </summary>
		public static Reminder Load(int id_event)
		{
            DBHelper helper = new DBHelper();
			System.Data.DataTable dt = helper.SelectReminder(-1, id_event);
			// Only the first matching row is used; returns null when the event has no reminder.
			if (dt.Rows != null && dt.Rows.Count > 0)
			{
				return Parse(dt.Rows[0]);
			}
			return null;
		}

		/// <summary>
		/// Save of reminder
		/// </summary>
		public void Save()
		{
			DBHelper helper = new DBHelper();
			// Writes every field keyed by IDReminder, so the reminder must already exist in the
			// database.
			helper.UpdateReminder(this._id_reminder, this._id_event, this._id_user, this._notice_type, this._remind_offset, this._sent);
		}

		/// <summary>
		/// Parse of
		/// </summary>
		public static Reminder Parse(System.Data.DataRow dr)
		{
			Reminder reminder = null;
			// A null row gives null rather than throwing.
			if (dr != null)
			{
				reminder = new Reminder();
				// These columns must not be DBNull, because Convert throws on it.
				reminder._id_reminder = Convert.ToInt32(dr["id_reminder"]);
				reminder._id_event = Convert.ToInt32(dr["id_event"]);
				reminder._notice_type = Convert.ToByte(dr["notice_type"]);
				reminder._remind_offset = Convert.ToInt32(dr["remind_offset"]);
				reminder._sent = Convert.ToInt32(dr["sent"]);
				var obj = dr["id_user"];
				// A null user column leaves IDUser at 0.
				if(obj != System.DBNull.Value)
				{
					reminder._id_user = Convert.ToInt32(obj);
				}
			}
			return reminder;
		}
		/// <summary>
		/// Delete delete of
		/// </summary>
		public void Delete()
		{
			DBHelper helper = new DBHelper();
			helper.DeleteReminder(this._id_reminder.ToString(CultureInfo.InvariantCulture));
		}
	}
}
