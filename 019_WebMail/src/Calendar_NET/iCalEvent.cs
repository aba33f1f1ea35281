/*
 * Converts calendar events between database rows and iCalendar VEVENT text, in both directions.
 * For export, the DataRow constructor copies columns into fields, and createEvent writes the
 * VEVENT. It builds an RRULE through the set…Prop helpers, a RECURRENCE-ID for exclusions, a
 * VALARM from the stored reminder and ATTENDEE lines from appointments, and it may write a
 * generated UID back to the event. For import, the parameterless constructor is used, parsed lines
 * are added to ICalLines, and InitFromICalLines fills the same fields. ProcessParsedEvent then
 * stores them as an exclusion, an update or a new event, and syncs the reminder and attendees. The
 * ref arguments of createEvent carry a UID counter and a timestamp from one call to the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.Text;

namespace Calendar_NET
{
	/// <summary>
	/// Internal class used to convert events to and from iCalendar objects.
	/// </summary>
	internal class iCalEvent
	{
		#region Declarations

		/// <summary>
		/// Source row on export. setRepeatProp and the exclusion branch of createEvent read further
		/// repeat columns from it; the parameterless constructor leaves it null.
		/// </summary>
		protected DataRow _event_data;
		protected int _event_id;
		/// <summary>
		/// Filled only from PRIORITY on import; export always writes PRIORITY:5.
		/// </summary>
		protected byte _priority;
		protected string _time_zone_name;
		protected bool _all_day;
		protected bool _event_repeats;
		/// <summary>
		/// Marks a row that overrides one occurrence of a repeating event. It changes how
		/// createEvent picks the UID, LAST-MODIFIED and RECURRENCE-ID.
		/// </summary>
		protected bool _is_exclusion;

		protected List<iCalLine> _icalLines = new List<iCalLine>();
		/// <summary>
		/// Placeholder rule, replaced only when an RRULE line is parsed.
		/// </summary>
		protected iCalRRule _rrule = new iCalRRule(null);
		protected string _description = string.Empty;
		/// <summary>
		/// DateTime.MinValue means "not set" for these dates; createEvent and ProcessParsedEvent
		/// test against it.
		/// </summary>
		protected DateTime _dtend = DateTime.MinValue;
		protected DateTime _dtstamp = DateTime.MinValue;
		protected DateTime _dtstart = DateTime.MinValue;
		protected DateTime _last_modified = DateTime.MinValue;
		protected DateTime _recurrence_id = DateTime.MinValue;
		protected string _summary = string.Empty;
		protected string _uid = string.Empty;
		protected IDictionary _organizer = new OrderedDictionary();
		/// <summary>
		/// Reminder lead time in seconds, read from TRIGGER. -1 means none was read, and
		/// ProcessParsedEvent clears the reminder for any value not above zero.
		/// </summary>
		protected int _valarmSeconds = -1;
		/// <summary>
		/// Emails gathered from ATTENDEE lines; on import they are matched case-insensitively
		/// against stored appointments.
		/// </summary>
		protected List<string> _attendees = new List<string>();

		#endregion

		/// <summary>
		/// The list read by InitFromICalLines. With no setter, callers fill this list in place.
		/// </summary>
		public List<iCalLine> ICalLines
		{
			get { return _icalLines; }
		}

		public string UID
		{
			get { return _uid; }
		}

		/// <summary>
		/// Import path: the fields stay at their defaults until InitFromICalLines runs.
		/// </summary>
		internal iCalEvent()
		{
		}

		public iCalEvent(DataRow event_data, DateTime dtStamp)
			: this()
		{
			_event_data = event_data;
			// Required columns go through Convert, which throws on DBNull. Last-modified and
			// recurrence date fall back to MinValue instead.
			_event_id = Convert.ToInt32(event_data["event_id"]);
			// A DBNull text cell reaches ConvertFromDBString as an empty string.
			_description = WebMail.Utils.ConvertFromDBString(null, event_data["event_text"].ToString());
			_dtend = Convert.ToDateTime(event_data["event_timetill"]);
			_dtstamp = dtStamp;
			_dtstart = Convert.ToDateTime(event_data["event_timefrom"]);
			_last_modified = event_data["event_last_modified"] != DBNull.Value ? Convert.ToDateTime(event_data["event_last_modified"]) : DateTime.MinValue;
			_recurrence_id = event_data["id_recurrence_date"] != DBNull.Value ? Convert.ToDateTime(event_data["id_recurrence_date"]) : DateTime.MinValue;
			_summary = WebMail.Utils.ConvertFromDBString(null, event_data["event_name"].ToString());
			_uid = WebMail.Utils.ConvertFromDBString(null, event_data["event_str_id"].ToString());
			_is_exclusion = Convert.ToBoolean(event_data["is_exclusion"]);
			_all_day = Convert.ToBoolean(event_data["event_allday"]);
			_event_repeats = Convert.ToBoolean(event_data["event_repeats"]);
			// Nothing earlier assigns the name, so this leaves it empty.
			_time_zone_name = _time_zone_name ?? string.Empty;
		}

		/// <summary>
		/// Generate iCalendar event object.
		/// </summary>
		/// <param name="id">running id used to build missing UIDs</param>
		/// <param name="dtLastModified">timestamp used when the event has none</param>
		/// <returns>string</returns>
		public string createEvent(ref int id, ref DateTime dtLastModified)
		{
			// The numbers passed to JoinAndFold below equal the length of each property prefix: 12
			// for "DESCRIPTION:", 8 for "SUMMARY:" and 4 for "UID:".
			StringBuilder sb = new StringBuilder("BEGIN:VEVENT\r\n");
			sb.Append("CLASS:PUBLIC\r\n");
			if (!string.IsNullOrEmpty(_description))
			{
				sb.AppendFormat("DESCRIPTION:{0}\r\n", iCalendar.JoinAndFold(12, _description));
			}
			// All-day events write DATE values (yyyyMMdd) for both ends. Other events print the
			// stored value with a literal T and Z, without any zone conversion here.
			if (_all_day)
			{
				sb.AppendFormat("DTEND;VALUE=DATE:{0}\r\n", _dtend.ToString("yyyyMMdd"));
			}
			else
			{
				sb.AppendFormat("DTEND:{0}\r\n", _dtend.ToString("yyyyMMddTHHmmssZ"));
			}
			sb.AppendFormat("DTSTAMP:{0}\r\n", _dtstamp.ToString("yyyyMMddTHHmmssZ"));
			if (_all_day)
			{
				sb.AppendFormat("DTSTART;VALUE=DATE:{0}\r\n", _dtstart.ToString("yyyyMMdd"));
			}
			else
			{
				sb.AppendFormat("DTSTART:{0}\r\n", _dtstart.ToString("yyyyMMddTHHmmssZ"));
			}
			// With no stored timestamp, a normal event stamps the current UTC time and passes it
			// back through dtLastModified. An exclusion instead reuses the value the caller passes
			// in, so it can carry the timestamp set by an earlier call.
			if (_last_modified == DateTime.MinValue)
			{
				if (!_is_exclusion)
				{
					dtLastModified = DateTime.Now.ToUniversalTime();
				}
				_last_modified = dtLastModified;
			}
			sb.AppendFormat("LAST-MODIFIED:{0}\r\n", _last_modified.ToString("yyyyMMddTHHmmssZ"));
			sb.Append("PRIORITY:5\r\n");
			// Repeating events get an RRULE from the row's repeat columns; an exclusion gets a
			// RECURRENCE-ID naming the occurrence it replaces.
			if (_event_repeats)
			{
				string rrule = setRepeatProp(_event_data);
				if (rrule != null)
				{
					sb.Append(rrule);
				}
			}
			else if (_is_exclusion)
			{
				// When the row has no recurrence date, it is computed from the parent's repeat
				// rule, with each day column above zero adding its flag to the WeekDays set. If no
				// repeat row is found, MinValue stays and is still written.
				if (_recurrence_id == DateTime.MinValue)
				{
					DBHelper dbHelper = new DBHelper();
					DataTable repeatTable = dbHelper.SelectRepeatEvent(_event_data["event_id"].ToString());
					if (repeatTable != null && repeatTable.Rows.Count > 0)
					{
						DataRow repeatRow = repeatTable.Rows[0];
						int repeatId = Convert.ToInt32(_event_data["id_repeat"]);
						DateTime recurrenceTimeFrom = Convert.ToDateTime(_event_data["rec_event_timefrom"]);
						RepeatPeriodEnum repeatPeriod = (RepeatPeriodEnum)Convert.ToInt32(repeatRow["repeat_period"]);
						int repeatOrder = Convert.ToInt32(repeatRow["repeat_order"]);
						int weekNumber = Convert.ToInt32(repeatRow["week_number"]);
						WeekDays weekDays = WeekDays.None;
						if (Convert.ToInt32(repeatRow["sun"]) > 0)
						{
							weekDays |= WeekDays.Sunday;
						}
						if (Convert.ToInt32(repeatRow["mon"]) > 0)
						{
							weekDays |= WeekDays.Monday;
						}
						if (Convert.ToInt32(repeatRow["tue"]) > 0)
						{
							weekDays |= WeekDays.Tuesday;
						}
						if (Convert.ToInt32(repeatRow["wed"]) > 0)
						{
							weekDays |= WeekDays.Wednesday;
						}
						if (Convert.ToInt32(repeatRow["thu"]) > 0)
						{
							weekDays |= WeekDays.Thursday;
						}
						if (Convert.ToInt32(repeatRow["fri"]) > 0)
						{
							weekDays |= WeekDays.Friday;
						}
						if (Convert.ToInt32(repeatRow["sat"]) > 0)
						{
							weekDays |= WeekDays.Saturday;
						}
						_recurrence_id = iCalendar.GetDateTimeOfExclution(repeatId, recurrenceTimeFrom, repeatPeriod, repeatOrder, weekNumber, weekDays);
					}
				}
				sb.AppendFormat("RECURRENCE-ID:{0}\r\n", _recurrence_id.ToString("yyyyMMddTHHmmssZ"));
			}
			sb.Append("SEQUENCE:0\r\n");
			if (!string.IsNullOrEmpty(_summary))
			{
				sb.AppendFormat("SUMMARY:{0}\r\n", iCalendar.JoinAndFold(8, _summary));
			}
			sb.Append("TRANSP:OPAQUE\r\n");
			// A missing UID is built from a fixed prefix plus the running counter. Only a normal
			// event advances the counter, so an exclusion reuses the last number. For example,
			// with the counter at 7 the next event gets 8, and an exclusion right after it also
			// gets 8, sharing that UID.
			if (string.IsNullOrEmpty(_uid))
			{
				if (!_is_exclusion)
				{
					id++;
				}
				_uid = "040000008200E00074C5B7101A82E008" + id.ToString(CultureInfo.InvariantCulture);
				// The generated UID is stored only when the event has none, so later exports reuse
				// it.
				Event storedEvent = Event.Load(_event_id);
				if (string.IsNullOrEmpty(storedEvent.EventStrID))
				{
					storedEvent.EventStrID = _uid;
					storedEvent.Save();
				}
			}
			sb.AppendFormat("UID:{0}\r\n", iCalendar.JoinAndFold(4, _uid));
			// A database error while loading the reminder is logged, and the event is written
			// without a VALARM.
			try
			{
				Reminder reminder = Reminder.Load(_event_id);
				if (reminder != null)
				{
					// RemindOffset is in seconds, and integer division drops partial minutes: 900
					// gives TRIGGER:-PT15M, and 90 gives -PT1M.
					int minutes = reminder.RemindOffset / 60;
					sb.AppendFormat("BEGIN:VALARM\r\nTRIGGER:-PT{0}M\r\nACTION:DISPLAY\r\nDESCRIPTION:Reminder\r\nEND:VALARM\r\n", minutes);
				}
			}
			catch (CalendarDatabaseException ex)
			{
				WebMail.Log.WriteException(ex);
			}
			// One ATTENDEE line is written per stored appointment, in the order returned.
			foreach (Appointment appointment in Appointment.LoadAllForEvent(_event_id, -1))
			{
				sb.AppendFormat("ATTENDEE:MAILTO:{0}\r\n", appointment.Email);
			}
			sb.Append("END:VEVENT\r\n");
			return sb.ToString();
		}

		/// <summary>
		/// Set geo property
		/// </summary>
		protected string setGeoProp(string latitude, string longitude)
		{
			// Both parts must be non-empty; otherwise null is returned so the caller can skip the
			// property.
			if (!string.IsNullOrEmpty(latitude) && !string.IsNullOrEmpty(longitude))
			{
				return "GEO:" + latitude + ";" + longitude + "\r\n";
			}
			return null;
		}

		/// <summary>
		/// Set organizer property
		/// </summary>
		protected string setOrganizerProp(IDictionary organizer)
		{
			// Name and email are read from the _organizer field. The result is
			// ORGANIZER;CN=name:MAILTO:email with absent parts left out, or null when both are
			// empty.
			if (organizer != null && organizer.Count > 0)
			{
				string result = string.Empty;
				if (!string.IsNullOrEmpty(_organizer["name"].ToString()) || !string.IsNullOrEmpty(_organizer["email"].ToString()))
				{
					result = "ORGANIZER";
				}
				if (!string.IsNullOrEmpty(_organizer["name"].ToString()))
				{
					result = result + ";CN=" + _organizer["name"];
				}
				if (!string.IsNullOrEmpty(_organizer["email"].ToString()))
				{
					result = result + ":MAILTO:" + _organizer["email"];
				}
				if (!string.IsNullOrEmpty(result))
				{
					return result + "\r\n";
				}
			}
			return null;
		}

		/// <summary>
		/// Set rrule property
		/// </summary>
		protected string setRepeatProp(DataRow event_data)
		{
			// Returns null for a null row, or when no rule part is produced.
			if (event_data != null)
			{
				string count = null;
				string until = null;
				string monthDay = null;
				string month = null;
				string freq = setFreqProp(event_data["repeat_period"].ToString());
				// repeat_end "1" ends the rule after a count and "2" at a date. Any other value
				// adds neither, leaving the rule open-ended.
				if (event_data["repeat_end"].ToString() == "1")
				{
					count = setCountProp(event_data["repeat_num"].ToString());
				}
				else if (event_data["repeat_end"].ToString() == "2")
				{
					until = setUntilProp(event_data["repeat_until"].ToString());
				}
				string interval = setIntervalProp(event_data["repeat_order"].ToString());
				string byDay = setByDayProp(event_data["sun"].ToString(), event_data["mon"].ToString(), event_data["tue"].ToString(), event_data["wed"].ToString(), event_data["thu"].ToString(), event_data["fri"].ToString(), event_data["sat"].ToString(), event_data["week_number"].ToString());
				// Monthly and yearly rules pin the day of month from DTSTART, and yearly ones also
				// pin the month. For example, a start on day 15 of month 3 gives BYMONTHDAY=15 and
				// BYMONTH=03.
				if (event_data["repeat_period"].ToString() == iCalConstants.MONTH.ToString() || event_data["repeat_period"].ToString() == iCalConstants.YEAR.ToString())
				{
					monthDay = "BYMONTHDAY=" + _dtstart.ToString("dd");
				}
				if (event_data["repeat_period"].ToString() == iCalConstants.YEAR.ToString())
				{
					month = "BYMONTH=" + _dtstart.ToString("MM");
				}
				// Parts are joined with semicolons in this fixed order. For example, period 1,
				// count 5, order 2 and Monday plus Wednesday give
				// "RRULE:FREQ=WEEKLY;COUNT=5;INTERVAL=2;BYDAY=MO,WE".
				List<string> parts = new List<string>();
				if (freq != null)
				{
					parts.Add(freq);
				}
				if (count != null)
				{
					parts.Add(count);
				}
				if (until != null)
				{
					parts.Add(until);
				}
				if (interval != null)
				{
					parts.Add(interval);
				}
				if (byDay != null)
				{
					parts.Add(byDay);
				}
				// BYMONTHDAY only for rules that name no week of the month.
				if (monthDay != null && event_data["week_number"] == DBNull.Value)
				{
					parts.Add(monthDay);
				}
				if (month != null)
				{
					parts.Add(month);
				}
				if (parts.Count > 0)
				{
					return "RRULE:" + string.Join(";", parts.ToArray()) + "\r\n";
				}
			}
			return null;
		}

		/// <summary>
		/// Set freq rule part
		/// </summary>
		protected string setFreqProp(string prop)
		{
			if (!string.IsNullOrEmpty(prop))
			{
				List<string> frequencies = new List<string>(new string[] { "SECONDLY", "MINUTELY", "HOURLY", "DAILY", "WEEKLY", "MONTHLY", "YEARLY" });
				// The stored period is offset by 3 into the list, so 0 gives DAILY, 1 WEEKLY, 2
				// MONTHLY and 3 YEARLY. A value outside -3..3 throws ArgumentOutOfRangeException,
				// and non-numeric text throws FormatException.
				int index = int.Parse(prop) + 3;
				return "FREQ=" + frequencies[index];
			}
			return null;
		}

		/// <summary>
		/// Set count rule part
		/// </summary>
		protected string setCountProp(string prop)
		{
			if (!string.IsNullOrEmpty(prop))
			{
				// Zero or negative counts become COUNT=1; otherwise the text is copied, so "5"
				// gives COUNT=5.
				return "COUNT=" + (int.Parse(prop) > 0 ? prop : "1");
			}
			return null;
		}

		/// <summary>
		/// Set until rule part
		/// </summary>
		protected string setUntilProp(string timeStamp)
		{
			if (!string.IsNullOrEmpty(timeStamp))
			{
				// Parsed with the current culture. Seconds are dropped and written as 00 followed
				// by a literal Z, with no zone conversion.
				DateTime date = DateTime.Parse(timeStamp);
				return "UNTIL=" + date.ToString("yyyy") + date.ToString("MM") + date.ToString("dd") + "T" + date.ToString("HH") + date.ToString("mm") + "00Z";
			}
			return null;
		}

		/// <summary>
		/// Set interval rule part
		/// </summary>
		protected string setIntervalProp(string prop)
		{
			// An interval of 1 is left out, as it is the iCalendar default; "3" gives INTERVAL=3.
			if (!string.IsNullOrEmpty(prop) && int.Parse(prop) > 1)
			{
				return "INTERVAL=" + prop;
			}
			return null;
		}

		/// <summary>
		/// Set byday rule part
		/// </summary>
		protected string setByDayProp(string sun, string mon, string tue, string wed, string thu, string fri, string sat, string week_num)
		{
			// All seven day columns must be non-empty. A DBNull in any of them, which ToString
			// turns into "", yields no BYDAY at all.
			if (!string.IsNullOrEmpty(sun) && !string.IsNullOrEmpty(mon) && !string.IsNullOrEmpty(tue) && !string.IsNullOrEmpty(wed) && !string.IsNullOrEmpty(thu) && !string.IsNullOrEmpty(fri) && !string.IsNullOrEmpty(sat))
			{
				List<string> days = new List<string>();
				if (int.Parse(sun) == 1)
				{
					days.Add("SU");
				}
				if (int.Parse(mon) == 1)
				{
					days.Add("MO");
				}
				if (int.Parse(tue) == 1)
				{
					days.Add("TU");
				}
				if (int.Parse(wed) == 1)
				{
					days.Add("WE");
				}
				if (int.Parse(thu) == 1)
				{
					days.Add("TH");
				}
				if (int.Parse(fri) == 1)
				{
					days.Add("FR");
				}
				if (int.Parse(sat) == 1)
				{
					days.Add("SA");
				}
				if (days.Count > 0)
				{
					// With a week number, only the first selected day is used, with a position
					// prefix. Values below 4 are shifted up by one and anything from 4 up gives -1
					// (last), so week 1 with Tuesday gives BYDAY=2TU.
					if (!string.IsNullOrEmpty(week_num))
					{
						int weekNumber = int.Parse(week_num);
						string position = weekNumber < 4 ? (weekNumber + 1).ToString() : "-1";
						return "BYDAY=" + position + days[0];
					}
					// Without a week number, all selected days are listed from Sunday on, e.g.
					// BYDAY=MO,FR.
					return "BYDAY=" + string.Join(",", days.ToArray());
				}
			}
			return null;
		}

		/// <summary>
		/// Set bymonthday rule part
		/// </summary>
		protected string setByMonthDayProp(string timeStamp)
		{
			if (!string.IsNullOrEmpty(timeStamp))
			{
				DateTime date = DateTime.Parse(timeStamp);
				return "BYMONTHDAY=" + date.ToString("dd");
			}
			return null;
		}

		/// <summary>
		/// Set bymonth rule part
		/// </summary>
		protected string setByMonthProp(string timeStamp)
		{
			if (!string.IsNullOrEmpty(timeStamp))
			{
				DateTime date = DateTime.Parse(timeStamp);
				return "BYMONTH=" + date.ToString("MM");
			}
			return null;
		}

		/// <summary>
		/// Fill the event from parsed iCalendar lines.
		/// </summary>
		public void InitFromICalLines()
		{
			// Nothing is set unless lines exist and both DTSTART and DTEND are present; otherwise
			// the fields keep their prior values.
			if (_icalLines.Count > 0)
			{
				iCalLine dtEndLine = iCalLine.GetICalLineForKey("DTEND", _icalLines);
				iCalLine dtStartLine = iCalLine.GetICalLineForKey("DTSTART", _icalLines);
				if (dtEndLine != null && dtStartLine != null)
				{
					_all_day = false;
					string endValueType = iCalLine.GetICalLineParameterValue("VALUE", dtEndLine);
					string startValueType = iCalLine.GetICalLineParameterValue("VALUE", dtStartLine);
					// The event is all-day only when both ends carry VALUE=DATE; a mixed pair is
					// read as timed.
					if (string.Compare(endValueType, "DATE", StringComparison.InvariantCultureIgnoreCase) == 0 && string.Compare(startValueType, "DATE", StringComparison.InvariantCultureIgnoreCase) == 0)
					{
						_all_day = true;
					}

					// A failed TryParseExact leaves MinValue. Values ending in Z are kept as UTC.
					// Others are assumed to be in the server's local zone and converted to UTC; a
					// TZID parameter is not consulted.
					_dtstart = DateTime.MinValue;
					if (_all_day)
					{
						DateTime.TryParseExact(dtStartLine.Value, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _dtstart);
					}
					else if (dtStartLine.Value.EndsWith("Z", StringComparison.InvariantCultureIgnoreCase))
					{
						DateTime.TryParseExact(dtStartLine.Value, "yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out _dtstart);
					}
					else
					{
						DateTime.TryParseExact(dtStartLine.Value, "yyyyMMddTHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal | DateTimeStyles.AdjustToUniversal, out _dtstart);
					}

					_dtend = DateTime.MinValue;
					if (_all_day)
					{
						DateTime.TryParseExact(dtEndLine.Value, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _dtend);
					}
					else if (dtEndLine.Value.EndsWith("Z", StringComparison.InvariantCultureIgnoreCase))
					{
						DateTime.TryParseExact(dtEndLine.Value, "yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out _dtend);
					}
					else
					{
						DateTime.TryParseExact(dtEndLine.Value, "yyyyMMddTHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal | DateTimeStyles.AdjustToUniversal, out _dtend);
					}

					// These lookups may give null when the property is absent. A PRIORITY that
					// fails to parse gives 0.
					_description = iCalLine.GetValueForKey("DESCRIPTION", _icalLines);
					byte.TryParse(iCalLine.GetValueForKey("PRIORITY", _icalLines), out _priority);
					// Only the presence of RRULE is noted here; the rule itself is parsed further
					// down.
					_event_repeats = iCalLine.GetValueForKey("RRULE", _icalLines) != null;

					_recurrence_id = DateTime.MinValue;
					iCalLine recurrenceLine = iCalLine.GetICalLineForKey("RECURRENCE-ID", _icalLines);
					if (recurrenceLine != null)
					{
						bool isDate = false;
						if (string.Compare(iCalLine.GetICalLineParameterValue("VALUE", recurrenceLine), "DATE", StringComparison.InvariantCultureIgnoreCase) == 0)
						{
							isDate = true;
						}
						// A timed RECURRENCE-ID is read as DTSTART is: in UTC form, or else as local
						// time (with or without a TZID) turned into UTC.
						bool isUtc = recurrenceLine.Value.EndsWith("Z", StringComparison.InvariantCultureIgnoreCase);
						DateTime.TryParseExact(recurrenceLine.Value, isDate ? "yyyyMMdd" : isUtc ? "yyyyMMddTHHmmssZ" : "yyyyMMddTHHmmss", CultureInfo.InvariantCulture, isDate ? DateTimeStyles.None : isUtc ? DateTimeStyles.AdjustToUniversal : DateTimeStyles.AssumeLocal | DateTimeStyles.AdjustToUniversal, out _recurrence_id);
					}

					_summary = iCalLine.GetValueForKey("SUMMARY", _icalLines);

					_last_modified = DateTime.MinValue;
					// Only the UTC form is accepted. Any other form leaves MinValue, so an
					// existing event is then never overwritten by ProcessParsedEvent.
					DateTime.TryParseExact(iCalLine.GetValueForKey("LAST-MODIFIED", _icalLines), "yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out _last_modified);

					_uid = iCalLine.GetValueForKey("UID", _icalLines);

					iCalLine rruleLine = iCalLine.GetICalLineForKey("RRULE", _icalLines);
					if (rruleLine != null)
					{
						// Replaces the placeholder rule; ProcessParsedEvent later stores it under
						// the event id.
						_rrule = new iCalRRule(rruleLine);
						_rrule.InitFromICalLine();
					}

					iCalLine triggerLine = iCalLine.GetICalLineForKey("TRIGGER", _icalLines);
					if (triggerLine != null)
					{
						// A duration before the start, e.g. "-PT15M" gives 900 seconds, "-PT1H" 3600 and
						// "-P1D" 86400; weeks ("-P1W") are read as 7 days.
						_valarmSeconds = -(int)System.Xml.XmlConvert.ToTimeSpan(System.Text.RegularExpressions.Regex.Replace(triggerLine.Value, @"(\d+)W", m => (int.Parse(m.Groups[1].Value) * 7) + "D")).TotalSeconds;
					}

					// The address is the text after the first colon, so "MAILTO:x" gives "x". A
					// value with no colon is taken whole, and one ending in a colon is skipped.
					// Addresses are appended, so a second call adds them again.
					foreach (iCalLine attendeeLine in iCalLine.GetICalLinesForKey("ATTENDEE", _icalLines))
					{
						if (!string.IsNullOrEmpty(attendeeLine.Value))
						{
							string email = string.Empty;
							int colonIndex = attendeeLine.Value.IndexOf(':');
							if (colonIndex >= 0)
							{
								if (colonIndex < attendeeLine.Value.Length - 1)
								{
									email = attendeeLine.Value.Substring(colonIndex + 1);
								}
							}
							else
							{
								email = attendeeLine.Value;
							}
							if (!string.IsNullOrEmpty(email))
							{
								_attendees.Add(email.Trim());
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Store the parsed event in the given calendar.
		/// </summary>
		/// <param name="calendar_id">int</param>
		public void ProcessParsedEvent(int calendar_id)
		{
			// Exclusions return early, leaving reminders and attendees untouched.
			DBHelper dbHelper = new DBHelper();
			if (_recurrence_id > DateTime.MinValue)
			{
				int ignored;
				// The exclusion is attached to the event with this UID in the target calendar. The
				// user id from the out parameter is not used.
				int eventId = dbHelper.GetEventIDByStrID(calendar_id, _uid, out ignored);
				dbHelper.CreateExclusion(eventId, calendar_id, 0, _dtstart, _dtend, _summary, _description, _all_day, _last_modified, _recurrence_id);
				return;
			}

			Event storedEvent = Event.Load(_uid);
			if (storedEvent != null)
			{
				int ignoredUser;
				int calendarEventId = dbHelper.GetEventIDByStrID(calendar_id, _uid, out ignoredUser);
				// A UID match in another calendar is ignored: the event with that UID in this
				// calendar is taken, or else the event is created anew here.
				if (calendarEventId != storedEvent.EventID)
				{
					storedEvent = Event.Load(calendarEventId);
				}
			}
			if (storedEvent != null)
			{
				// An existing event is overwritten only when the incoming LAST-MODIFIED is
				// strictly newer. Its reminder and attendees below are synced either way.
				if (storedEvent.EventLastModified < _last_modified)
				{
					bool wasRepeating = storedEvent.EventRepeats > 0;
					storedEvent.EventAllday = _all_day;
					storedEvent.EventText = _description;
					storedEvent.EventTimeTill = _dtend;
					storedEvent.EventTimeFrom = _dtstart;
					storedEvent.EventRepeats = (byte)(_event_repeats ? 1 : 0);
					storedEvent.EventLastModified = _last_modified;
					storedEvent.EventPriority = _priority;
					storedEvent.EventName = _summary;
					storedEvent.Save();
					if (wasRepeating)
					{
						// The old repeat data is cleared after the save; a repeating copy then stores
						// its own rule.
						storedEvent.ClearRepeats();
					}
					// The rule is stored after the save, under the event's id, once the old
					// repeats are cleared.
					if (_event_repeats && _rrule != null)
					{
						_rrule.ProcessParsedRRule(storedEvent.EventID);
					}
				}
			}
			else
			{
				// The new event keeps the incoming UID, so a later import of the same UID finds
				// and updates it.
				storedEvent = Event.Create(calendar_id, _dtstart, _dtend, _all_day, _summary, _description, _priority, (byte)(_event_repeats ? 1 : 0), _uid, _last_modified);
				if (_event_repeats && _rrule != null)
				{
					_rrule.ProcessParsedRRule(storedEvent.EventID);
				}
			}

			// A positive lead time updates or creates the reminder. A trigger at or after the
			// start, or no trigger at all, clears any stored reminder.
			if (_valarmSeconds > 0)
			{
				Reminder reminder = storedEvent.GetReminder();
				if (reminder != null)
				{
					reminder.RemindOffset = _valarmSeconds;
				}
				else
				{
					reminder = Reminder.Create(storedEvent.EventID, 0, _valarmSeconds, 0, storedEvent.IDUser);
				}
				storedEvent.SetReminder(reminder);
			}
			else
			{
				storedEvent.ClearReminder();
			}

			// Each imported address that matches a stored appointment (ignoring case) removes that
			// appointment from this list. Unmatched addresses get a new appointment with unknown
			// status, and whatever remains in the list afterwards is deleted.
			List<Appointment> appointments = Appointment.LoadAllForEvent(storedEvent.EventID, -1);
			foreach (string email in _attendees)
			{
				string attendeeEmail = email;
				int index = appointments.FindIndex(a => string.Compare(a.Email, attendeeEmail, StringComparison.InvariantCultureIgnoreCase) == 0);
				if (index < 0)
				{
					Appointment.Create(storedEvent.EventID, attendeeEmail, 0, AppointmentStatusEnum.Unknown);
				}
				else
				{
					appointments.RemoveAt(index);
				}
			}
			foreach (Appointment appointment in appointments)
			{
				appointment.Delete();
			}
		}
	}
}
