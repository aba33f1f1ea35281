/*
 * Turns the value of an iCalendar RRULE line into recurrence fields and stores them for an event.
 * InitFromICalLine splits the value into KEY=VALUE pairs and fills the protected fields: period,
 * interval, count, until, set position and one flag per weekday. ProcessParsedRRule passes those
 * fields to DBHelper.CreateEventRepeats, so it must run after parsing or only defaults are stored.
 * Two static helpers derive the date of the last occurrence from a start date and a parsed rule,
 * and getDayInMonth finds the nth or last given weekday of a month.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using WebMail;

namespace Calendar_NET
{
	// class for one line parsing
	
	class iCalRRule
	{
		// parent ical line
		public iCalLine RRuleLine = new iCalLine();
		
		// parsed data vars

		protected RepeatPeriodEnum _repeat_period;
		/// <summary>
		/// INTERVAL, COUNT and BYSETPOS are parsed into bytes, so a missing, negative, non-numeric
		/// or above-255 value leaves 0, because byte.TryParse writes 0 on failure.
		/// </summary>
		protected byte _repeat_order = 0;
		protected byte _repeat_num = 0;
		protected byte _week_number = 0;
		/// <summary>
		/// MinValue means no usable UNTIL was found.
		/// </summary>
		protected DateTime _repeat_until = DateTime.MinValue;
		/// <summary>
		/// 0 means no end given, 1 means the rule ends after COUNT, 2 means it ends at UNTIL; set
		/// at the end of InitFromICalLine.
		/// </summary>
		protected byte _repeat_end = 0;
		protected byte _excluded = 0;
		/// <summary>
		/// Each weekday flag is 1 when BYDAY lists that day, else 0.
		/// </summary>
		protected byte _sun = 0;
		protected byte _mon = 0;
		protected byte _tue = 0;
		protected byte _wed = 0;
		protected byte _thu = 0;
		protected byte _fri = 0;
		protected byte _sat = 0;
		// end of parsed data vars
		

		public iCalRRule(iCalLine rruleLine)
		{
			// Only stores the line; the fields keep their defaults until InitFromICalLine is
			// called.
			RRuleLine = rruleLine;
		}
		
		public void InitFromICalLine() { 
			// A null line leaves every field at its default.
			if (RRuleLine != null) { 
				Dictionary <string, string> KeyValueArray = new Dictionary<string, string>();
				
				// The raw Value is split on every ';' with no unescaping; parts without '=' or
				// starting with '=' are skipped by the m_point > 0 test.
				string [] res = RRuleLine.Value.Split(new char [] {';'});
				foreach (string tmpValue in res)
				{
					int m_point = tmpValue.IndexOf('=');
					if (m_point > 0)
					{
						string tmpKey = tmpValue.Substring(0, m_point);
						string tmpRealValue = tmpValue.Substring(m_point + 1);
						// Keys are looked up case-sensitively below, so only upper-case names such
						// as FREQ are read; a key repeated in the value makes Dictionary.Add throw
						// ArgumentException.
						KeyValueArray.Add(tmpKey, tmpRealValue);
					}	
				}
				if (KeyValueArray.Count > 0)
				{
					if (KeyValueArray.ContainsKey("BYSETPOS"))
					{	
						byte.TryParse(KeyValueArray["BYSETPOS"], out _week_number);
					}	
					if (KeyValueArray.ContainsKey("FREQ"))
					{
						string RRULEStr = KeyValueArray["FREQ"];
						// Values are compared case-insensitively; an unknown FREQ leaves
						// _repeat_period at the enum default.
						if (String.Compare(RRULEStr, "DAILY", StringComparison.InvariantCultureIgnoreCase) == 0)
							_repeat_period = RepeatPeriodEnum.Daily;
						else if (String.Compare(RRULEStr, "WEEKLY", StringComparison.InvariantCultureIgnoreCase) == 0)
							_repeat_period = RepeatPeriodEnum.Weekly;
						else if (String.Compare(RRULEStr, "MONTHLY", StringComparison.InvariantCultureIgnoreCase) == 0)
							_repeat_period = RepeatPeriodEnum.Monthly;
						else if (String.Compare(RRULEStr, "YEARLY", StringComparison.InvariantCultureIgnoreCase) == 0)
							_repeat_period = RepeatPeriodEnum.Yearly;
					}
					if (KeyValueArray.ContainsKey("INTERVAL"))
					{
						byte.TryParse(KeyValueArray["INTERVAL"], out _repeat_order);
					}
					if (KeyValueArray.ContainsKey("BYDAY"))
					{
						// Only bare two-letter codes match, so an entry with a position prefix
						// such as 2MO sets no flag.
						foreach (string Day in KeyValueArray["BYDAY"].Split(new char[] {','}))
						{
							if (String.Compare(Day, "SU", StringComparison.InvariantCultureIgnoreCase) == 0)
								_sun = 1;
							else if (String.Compare(Day, "MO", StringComparison.InvariantCultureIgnoreCase) == 0)
								_mon = 1;
							else if (String.Compare(Day, "TU", StringComparison.InvariantCultureIgnoreCase) == 0)
								_tue = 1;
							else if (String.Compare(Day, "WE", StringComparison.InvariantCultureIgnoreCase) == 0)
								_wed = 1;
							else if (String.Compare(Day, "TH", StringComparison.InvariantCultureIgnoreCase) == 0)
								_thu = 1;
							else if (String.Compare(Day, "FR", StringComparison.InvariantCultureIgnoreCase) == 0)
								_fri = 1;
							else if (String.Compare(Day, "SA", StringComparison.InvariantCultureIgnoreCase) == 0)
								_sat = 1;
						}
					}
					
					if (KeyValueArray.ContainsKey("COUNT"))
					{
						byte.TryParse(KeyValueArray["COUNT"], out _repeat_num);
					}
					
					if (KeyValueArray.ContainsKey("UNTIL"))
					{
						// UNTIL is read as yyyyMMddTHHmmssZ, yyyyMMddTHHmmss or yyyyMMdd; for any
						// other form TryParseExact sets MinValue and the rule is treated as
						// having no UNTIL.
						DateTime.TryParseExact(KeyValueArray["UNTIL"], new string[] {"yyyyMMddTHHmmssZ", "yyyyMMddTHHmmss", "yyyyMMdd"}, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out _repeat_until);
					}

					// When both UNTIL and COUNT are present, UNTIL takes precedence.
					if (_repeat_until > DateTime.MinValue) { 
						_repeat_end = 2; 
					} else if (_repeat_num > 0) {
						_repeat_end = 1;
					}
				}
			}
		}
		
		/// <summary>
		/// Returns UNTIL when set; with COUNT it projects from dtstart, and with neither it returns
		/// MaxValue as an open end. Monthly and yearly rules with COUNT return dtstart unchanged.
		/// </summary>
		static DateTime CalcRepeatUntilDate(DateTime dtstart, iCalRRule rrule)
		{
			DateTime res = DateTime.MinValue;

			if (rrule._repeat_until > DateTime.MinValue)
				return rrule._repeat_until;
			else if (rrule._repeat_num > 0)
			{
				res = dtstart;

				switch (rrule._repeat_period)
				{
					case RepeatPeriodEnum.Daily:
						int days_order = 1;
						if (rrule._repeat_order > 0)
							days_order = rrule._repeat_order;

						// The first occurrence is dtstart itself, e.g. COUNT 3 with INTERVAL 2
						// ends 4 days later.
						res = dtstart.AddDays((double)(rrule._repeat_num - 1) * days_order);
						break;
					case RepeatPeriodEnum.Weekly:
						int weeks_order = 1;
						if (rrule._repeat_order > 0)
							weeks_order = rrule._repeat_order;

						// Adds COUNT whole weeks times INTERVAL, e.g. COUNT 3 and INTERVAL 1 move
						// 21 days.
						res = dtstart.AddDays((double)rrule._repeat_num * 7 * weeks_order);

						DayOfWeek minDay = DayOfWeek.Sunday;
						// Scans from res's weekday up to Saturday; each later flagged day
						// overwrites minDay, so it ends as the last flagged day of that week, and
						// Sunday is never chosen.
						for (int i = (int)res.DayOfWeek; i < 7; i++)
						{
							switch(i) 
							{
								case 1:
									if (rrule._mon > 0) 
										minDay = DayOfWeek.Monday;
									break;
								case 2:
									if (rrule._tue > 0) 
										minDay = DayOfWeek.Tuesday;
									break;
								case 3:
									if (rrule._wed > 0) 
										minDay = DayOfWeek.Wednesday;
									break;
								case 4:
									if (rrule._thu > 0) 
										minDay = DayOfWeek.Thursday;
									break;
								case 5:
									if (rrule._fri > 0) 
										minDay = DayOfWeek.Friday;
									break;
								case 6:
									if (rrule._sat > 0) 
										minDay = DayOfWeek.Saturday;
									break;
							}
						}
						// If no flagged day was found, res stays as computed; otherwise it moves
						// forward within the same week to minDay.
						if ((int)minDay > 0)
							res = res.AddDays((int)minDay - (int)res.DayOfWeek);
							
						
						break;
					case RepeatPeriodEnum.Monthly:

						break;
					case RepeatPeriodEnum.Yearly:

						break;
				}
			}
			else
			{
				res = DateTime.MaxValue;
			}
			return res;
		}

		/// <summary>
		/// Computes the date of the last occurrence by stepping through the rule's pattern from
		/// dtstart; UNTIL is not consulted.
		/// </summary>
		static DateTime CalculateUntilValue(DateTime dtstart, iCalRRule rrule){
			DateTime until = dtstart;
			DateTime tmpDate = until;
			int count = rrule._repeat_num;
			int order = rrule._repeat_order;
			
			// A COUNT of 0 is taken as one occurrence, so val becomes 0 and daily and weekly rules
			// return dtstart.
			count = count == 0 ? 1 : count;
			
			// Number of periods from start to last occurrence, e.g. count 5 and interval 2 gives 5
			// + 4*1 - 1 = 8. A missing INTERVAL is taken as 1.
			int val = count + (count - 1) * (Math.Max(order, 1) - 1) - 1;
			
			switch (rrule._repeat_period) { 
				case RepeatPeriodEnum.Daily:
					tmpDate = until.AddDays(val);
				break;
				case RepeatPeriodEnum.Weekly:
					
					// Weekday indices run 0 = Sunday to 6 = Saturday, matching DayOfWeek and the
					// order of byDayArr.
					int initDayIndex = (int)until.DayOfWeek;
					
					List <byte> rruleDays = new List <byte>();
					
					byte [] byDayArr = new byte [] {rrule._sun,  rrule._mon,  rrule._tue,  rrule._wed,  rrule._thu, rrule._fri, rrule._sat};
					
					for (byte i = 0; i < byDayArr.Length; i++) { 
						if (byDayArr [i] == 1) {
							rruleDays.Add(i);
						}
					}
					
					// If dtstart's weekday is not in BYDAY, the walk starts from the first listed
					// day.
					int curIndex = 0;
					for (int i = 0; i < rruleDays.Count ; i++ ) { 
						if (initDayIndex == rruleDays [i]) { 
							curIndex = i;
							break;
						}
					}
					
					int dayNumber = 0;
					if (rruleDays.Count > 1) { 
						// Adds the gaps between successive listed days, wrapping to the next week
						// at the end, e.g. MO,WE,FR from Monday with count 4 gives 2+2+3 = 7 days.
						// Each wrap skips INTERVAL weeks, so INTERVAL 2 adds one more week per wrap.
						for (int i = 1; i < count; i++) { 
							if ((curIndex + 1) < rruleDays.Count) { 
								dayNumber += (int)(rruleDays [curIndex + 1] - rruleDays [curIndex] ) ;
								curIndex++;
							} else { 
								dayNumber += 7 * Math.Max(order, 1) - (int)rruleDays [curIndex] + (int)rruleDays [0];
								curIndex = 0;
							}
						}
							
					} else { 
						// With one or no listed day, each occurrence is INTERVAL weeks apart, e.g.
						// COUNT 3 and INTERVAL 2 give 28 days.
						dayNumber = 7 * Math.Max(order, 1) * (count - 1);
					}
					
					tmpDate = until.AddDays(dayNumber);
					
					
				break;
				case RepeatPeriodEnum.Monthly:
				case RepeatPeriodEnum.Yearly:
					
					// With BYSETPOS, the start is moved by val months or years and the weekday is
					// then looked up in that month.
					if (rrule._week_number > 0) {
						if (rrule._repeat_period == RepeatPeriodEnum.Monthly) { 
							until = until.AddMonths(val);
						} else { 
							until = until.AddYears(val);
						}
						
						byDayArr = new byte [] {rrule._sun,  rrule._mon,  rrule._tue,  rrule._wed,  rrule._thu, rrule._fri, rrule._sat};
						int index = 0;
						
						// index is the first flagged weekday, or 7 when none is flagged;
						// getDayInMonth treats both 0 and 7 as Sunday.
						for (index = 0; index < byDayArr.Length; index++) { 
							if (byDayArr [index] == 1) { 
								break;
							}
						}
						
						tmpDate = getDayInMonth(until, rrule._week_number, index);
						
					} else { 
						// min and yr act as 0/1 switches so one formula steps either months or
						// years.
						int min = (rrule._repeat_period == RepeatPeriodEnum.Monthly) ? 1 : 0; //month
						int yr =  (rrule._repeat_period == RepeatPeriodEnum.Yearly)  ? 1 : 0; //year
						int day = until.Day;
						
						// Start days 29 to 31 do not exist in every month. Periods are tried one
						// by one and only those that have that day are counted. The month wraps
						// past December into the next year.
						if (day == 29 || day == 30 || day == 31) { 
							
							int tmpi = 0;
							int i = 0;
							// The step size is INTERVAL, or 1 when INTERVAL is missing.
							order = Math.Max(order, 1);
							while(i < count) { 
								// e.g. start Jan 31 monthly with COUNT 3: Jan counts, Feb is
								// skipped, Mar counts, Apr is skipped, May counts, giving May 31;
								// monthIndex / 12 carries into the year.
								int monthIndex = until.Month - 1 + order * tmpi * min;
								int year = until.Year + order * tmpi * yr + monthIndex / 12;
								if (day <= DateTime.DaysInMonth(year, monthIndex % 12 + 1)) { 
									// Built from date parts only, so dtstart's time of day is
									// dropped here and in the branch below.
									tmpDate = new DateTime(year, monthIndex % 12 + 1, day);
									i++;
								}
								tmpi++;
							}
							
						} else { 
							// e.g. Jan 15 monthly with COUNT 3 and INTERVAL 2: val 4 gives May 15.
							tmpDate = new DateTime(until.Year, until.Month, until.Day).AddMonths(val * min).AddYears(val * yr);
						}
						
					}
					
				break;
			}
			
			return tmpDate;
		}
		
		/// <summary>
		/// Finds the week_number-th given weekday in date's month, with week_day 1 = Monday to 7 =
		/// Sunday; week_number 4 means the last such weekday rather than the fourth.
		/// </summary>
		private static DateTime getDayInMonth(DateTime date, int week_number, int week_day) { 
			week_day = week_day == 0 ? 7 : week_day;
			
			int plus = 0;
			int wday = 0;
			
			DateTime tmpDt = DateTime.MinValue;;
			
			// Works back from the month's last day; if that day falls before the target weekday,
			// the answer is in the previous week, e.g. last day Wednesday and target Friday gives
			// 5 - 3 - 7 = -5 days.
			if (week_number == 4) { 
				tmpDt = new DateTime(date.Year, date.Month, 1).AddMonths(1).AddDays(-1);
				
				wday = (int)tmpDt.DayOfWeek;
				
				wday = wday == 0 ? 7 : wday;
				
				if (wday < week_day) { 
					plus = -1*7;
				} else { 
					plus = 0;
				}
			} else { 
				tmpDt = new DateTime(date.Year, date.Month, 1);
				
				wday = (int)tmpDt.DayOfWeek;
				wday = wday == 0 ? 7 : wday ;
				
				// Counts from the first of the month. The offset is 7*(week_number - 1), or one
				// week more when the month starts after the target weekday.
				if (wday <= week_day) { 
					plus = 7 * (week_number - 1);
				} else { 
					plus = 7 * week_number;
				}
			}
			
			// Keeps date's hour and minute and sets seconds to 0; e.g. a month starting Thursday,
			// target Monday, week_number 2 gives 1 - 4 + 14 = 11 days after the 1st, the 12th.
			tmpDt = new DateTime(tmpDt.Year, tmpDt.Month, tmpDt.Day, date.Hour, date.Minute, 0).AddDays(week_day - wday + plus);
			
			return tmpDt;
		}
		
		/// <summary>
		/// Stores the parsed fields through DBHelper for the given event, passing a literal 0
		/// between _repeat_end and the weekday flags.
		/// </summary>
		public void ProcessParsedRRule(int event_id)  
		{
			DBHelper dbhelper = new DBHelper();

			dbhelper.CreateEventRepeats 
			(
				event_id, 
				_repeat_period, 
				_repeat_order,
				_repeat_num,
				_repeat_until,
				_week_number,
				_repeat_end,
				(byte)0,
				_sun,
				_mon,
				_tue,
				_wed,
				_thu, 
				_fri, 
				_sat
			);
		}
	

	};
}
