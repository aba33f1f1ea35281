using System;
using System.Collections;
using System.Collections.Specialized;

namespace Calendar_NET
{
	/// <summary>
	/// Internal class used to convert time zone to iCalendar object.
	/// </summary>
	internal class iCalTimeZone
	{
		#region Declarations

		public string stringDelimeter;

		#region Variables

		//#property_name value_type (parameter list) (explanation)
		//#property_required_param_name (required_param1, required_param2) (* not applicable *)
		//#value_required_param_name (required_param1, required_param2) (* not applicable *)
		//#property_multivalued bool value
		//#value_multivalued bool value

		// TZID - the timezone identifier (name)
		public string _tzid;

		// LAST-MODIFIED - last modified timestamp
		public string _last_mod;

		// TZURL - url to get updates for this timezone
		public string _tzurl;

		//DAYLIGHT SAVING TIME:		  text				(timezone daylight saving time name)
		//#tz_daylight_name
		//#required TEXT			  * not applicable *
		//#multivalued false			  false
		public string _tz_daylight_name;

		//STANDARD TIME:			  text				(timezone standard time name)
		//#tz_standard_name
		//#required TEXT			  * not applicable *
		//#multivalued false			  false
		public string _tz_standard_name;

		// COMMENT - comments
		public string _comment;

		// STANDARD DATE:			  Integer string	(timezone standard start date)
		//#tz_standard_date
		//#required TZOFFSETFROM	  * not applicable *
		//#multivalued false		  false
		public string _tz_standard_date;

		// DAYLIGHT DATE:			  Integer string	(timezone daylight start date)
		//#tz_daylight_date
		//#required TZOFFSETFROM	  * not applicable *
		//#multivalued false		  false
		public string _tz_daylight_date;

		// DAYLIGHT OR STANDARD TIME OFFSET*:	  [Sign]Hours:Minutes(timezone + from daylight or standard time in GMT)
		//#timezone_time_offset
		//#required TZOFFSETFROM, TZOFFSETTO   * not applicable *
		//#multivalued false				   false
		public IDictionary _tzoffset = new OrderedDictionary();

		#endregion

		#endregion

		public iCalTimeZone(string tzoffset, string tzid,
			string standard_name, string daylight_name,
			string standard_date, string daylight_date,
			string comment)
		{
			// Every line written by this class ends with CRLF, as iCalendar requires.
			stringDelimeter = "\r\n";

			#region Set Defaults

			#region Variables

			// TZID - the timezone identifier (name)
			_tzid = tzid;

			// LAST-MODIFIED - last modified timestamp
			_last_mod = null;

			// TZURL - url to get updates for this timezone
			_tzurl = null;

			// DAYLIGHT SAVING TIME:	text				(timezone daylight saving time name)
			_tz_daylight_name = daylight_name;

			// STANDARD TIME:			text				(timezone standard time name)
			_tz_standard_name = standard_name;

			// COMMENT - comments
			_comment = comment;

			// TIMEZONE OFFSET:		([Sign]Hours:Minutes)(timezone + from GMT)
			if (tzoffset != null)
			{
				// The first character is taken as the sign, so the offset must carry one, such as
				// "+05:30" or "-8"; an empty string throws here.
				string tz_direction = tzoffset.Substring(0, 1);
				string tz_value = tzoffset.Substring(1);
				string[] tz_value_parts = tz_value.Split(':');
				string tz_hours = tz_value_parts[0];
				// With no colon the minutes default to "00", so "-8" gives direction "-", hours
				// "8", minutes "00".
				string tz_minutes = tz_value_parts.Length > 1 ? tz_value_parts[1] : "00";

				// timezone direction ("+" or "-") from GMT
				_tzoffset["direction"] = tz_direction;

				// timezone hours from GMT
				_tzoffset["hours"] = tz_hours;

				// timezone minutes from GMT
				_tzoffset["minutes"] = tz_minutes;
			}
			else
			{
				// timezone direction ("+" or "-") from GMT
				_tzoffset["direction"] = "+";

				// timezone hours from GMT
				_tzoffset["hours"] = "00";

				// timezone minutes from GMT
				_tzoffset["minutes"] = "00";
			}

			// STANDARD DATE:			(time)				timezone standard start date)
			_tz_standard_date = standard_date;

			// DAYLIGHT DATE:			(time)				(timezone daylight start date)
			_tz_daylight_date = daylight_date;

			#endregion

			#endregion

		}

		/// <summary>
		/// Generate iCalendar time zone object.
		/// </summary>
		/// <returns>string</returns>
		public string createTimeZone()
		{
			// Sub-blocks that return null add nothing to the concatenation, so optional properties
			// simply drop out.
			string timeZone = "BEGIN:VTIMEZONE" + stringDelimeter +
					createTzidProp(_tzid) +
					createLastModProp(_last_mod) +
					createTzUrlProp(_tzurl) +
					createDayLight() +
					createStandard() +
					"END:VTIMEZONE" + stringDelimeter;
			return timeZone;
		}

		/// <summary>
		/// Set tzid property
		/// </summary>
		/// <param name="timeZoneName">string</param>
		/// <returns>string</returns>
		public string createTzidProp(string timeZoneName)
		{
			// A null TZID falls back to "Europe/London"; an empty string is still written as an
			// empty TZID.
			if (timeZoneName == null) timeZoneName = "Europe/London";
			return "TZID:" + timeZoneName + stringDelimeter;
		}

		/// <summary>
		/// Set tzlastmod property
		/// </summary>
		/// <param name="last_mod">string</param>
		/// <returns>string</returns>
		public string createLastModProp(string last_mod)
		{
			return !string.IsNullOrEmpty(last_mod) ? "LAST-MODIFIED:" + last_mod + stringDelimeter : null;
		}

		/// <summary>
		/// Set tzurl proerty
		/// </summary>
		/// <param name="tzurl">string</param>
		/// <returns>string</returns>
		public string createTzUrlProp(string tzurl)
		{
			return !string.IsNullOrEmpty(tzurl) ? "TZURL:" + tzurl + stringDelimeter : null;
		}

		/// <summary>
		/// Set DAYLIGHT
		/// </summary>
		/// <returns>string</returns>
		public string createDayLight()
		{
			// DAYLIGHT and STANDARD both get the offset pair from the single stored offset,
			// reversed for STANDARD.
			string daylight = "BEGIN:DAYLIGHT" + stringDelimeter +
					createTzOffsetProp(_tzoffset) +
					createTzNameProp(_tz_daylight_name) +
					createTimeZoneDate(_tz_daylight_date) +
					"END:DAYLIGHT" + stringDelimeter;
			return daylight;
		}

		/// <summary>
		/// Set STANDARD
		/// </summary>
		public string createStandard()
		{
			string standard = "BEGIN:STANDARD" + stringDelimeter +
					swapTzOffsets(createTzOffsetProp(_tzoffset)) +
					createTzNameProp(_tz_standard_name) +
					createTimeZoneDate(_tz_standard_date) +
					"END:STANDARD" + stringDelimeter;
			return standard;
		}

		private string swapTzOffsets(string offsets)
		{
			string[] lines = offsets.Split(new string[] { stringDelimeter }, StringSplitOptions.None);
			string from = lines[0].Substring(lines[0].IndexOf(':') + 1);
			string to = lines[1].Substring(lines[1].IndexOf(':') + 1);
			return "TZOFFSETFROM:" + to + stringDelimeter +
				   "TZOFFSETTO:" + from + stringDelimeter;
		}

		/// <summary>
		/// Set tzoffsetprop
		/// </summary>
		/// <param name="tz_from">IDictionary</param>
		/// <returns>string</returns>
		public string createTzOffsetProp(IDictionary tz_from)
		{
			string tzoffsetTo, tz; // used for timezone calculations

			if (tz_from != null)
			{
				// TZOFFSETFROM is the stored parts joined, with hours padded to two digits, so "+5"
				// and "30" give "+0530".
				tz = (string)tz_from["direction"] + ((string)tz_from["hours"]).PadLeft(2, '0') + (string)tz_from["minutes"];
				// Hours must be a plain integer string; a non-numeric value throws
				// FormatException.
				int hours = int.Parse((string)tz_from["hours"]);

				// if timezone (+/- from GMT) is equal to -
				if ((string)tz_from["direction"] == "-")
				{
					// The TO offset is one hour on from FROM: "-05" becomes "-04", "+02" becomes
					// "+03".
					hours -= 1;
				}
				else
				{
					hours += 1;

					// fix for mysterious timezones!
					if (hours == 15)
					{
						// A positive hour that reaches 15 is wrapped to "-11"; this also rewrites
						// the shared direction entry, so later calls on the same dictionary see
						// "-".
						hours = 11;
						tz_from["direction"] = "-";
					}
				}
				string tzdirectionto = (string)tz_from["direction"];
				// Hours below 10 are padded to two digits, so 3 becomes "03"; a negative result
				// such as -1 gives "0-1".
				string tzhoutto = hours < 10 ? "0" + hours : "" + hours;
				// Minutes of the TO offset are the same as the FROM minutes.
				string tzminutesto = (string)tz_from["minutes"];
				tzoffsetTo = tzdirectionto + tzhoutto + tzminutesto;

			}
			else
			{
				tz = "+0000";
				// Without an offset dictionary the pair is fixed at +0000 to +0100.
				tzoffsetTo = "+0100";
			}

			return "TZOFFSETFROM:" + tz + stringDelimeter +
				   "TZOFFSETTO:" + tzoffsetTo + stringDelimeter;
		}

		/// <summary>
		/// Set tzname property
		/// </summary>
		/// <param name="name">string</param>
		/// <returns>string</returns>
		public string createTzNameProp(string name)
		{
			if (name != null)
			{
				// A name that is only whitespace is treated as absent and yields no TZNAME line.
				name = name.Trim();
				if (!string.IsNullOrEmpty(name))
				{
					return "TZNAME:" + name + stringDelimeter;
				}
			}
			return null;
		}

		/// <summary>
		/// Set comment property.
		/// </summary>
		/// <param name="comment">string</param>
		/// <returns>string</returns>
		public string createCommentProp(string comment)
		{
			if (!string.IsNullOrEmpty(comment))
			{
				comment = comment.Trim();
				if (!string.IsNullOrEmpty(comment))
				{
					return "COMMENT:" + comment + stringDelimeter;
				}
			}
			return null;
		}

		/// <summary>
		/// Set dtstart property
		/// </summary>
		/// <param name="date">string</param>
		/// <returns>string</returns>
		public string createTimeZoneDate(string date)
		{
			if (!string.IsNullOrEmpty(date))
			{
				// The date is written as given, so the caller must supply it already in iCalendar
				// date-time form.
				return "DTSTART:" + date + stringDelimeter;
			}
			return null;
		}
	}
}
