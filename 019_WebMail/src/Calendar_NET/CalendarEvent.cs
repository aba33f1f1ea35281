using System;
using System.Collections.Generic;

namespace Calendar_NET
{
	/// <summary>
	/// An event as the calendar pages show it: a single event, an occurrence of a repeating one (numbered from 0,
	/// the series' own start) or a changed occurrence. A series also carries its rule, to list its occurrences.
	/// </summary>
	public class CalendarEvent
	{
		public int event_id;
		public int calendar_id;
		public int current_occurence;
		/// <summary>
		/// The series has changed or deleted occurrences.
		/// </summary>
		public bool excluded;
		/// <summary>
		/// For a changed or deleted occurrence: its number in the series.
		/// </summary>
		public int excluded_occurence;
		public List<int> excluded_occurences_numbers = new List<int>();
		public bool is_deleted;
		public DateTime event_timefrom;
		public DateTime event_timetill;
		public string event_name = string.Empty;
		public string event_text = string.Empty;
		public string color = string.Empty;

		internal RepeatPeriodEnum repeat_period;
		internal int repeat_order;
		internal int repeat_num;
		internal DateTime repeat_until = DateTime.MaxValue;
		internal RepeatEndEnum repeat_end;
		internal int week_number;
		internal WeekDays week_days;

		/// <summary>
		/// The occurrences of this series that overlap from..till, less the excluded numbers.
		/// </summary>
		public List<CalendarEvent> GetEventsSequence(DateTime from, DateTime till)
		{
			List<CalendarEvent> result = new List<CalendarEvent>();
			TimeSpan duration = event_timetill - event_timefrom;
			DateTime occurrence = event_timefrom;
			for (int number = 0; occurrence < till; number++)
			{
				if ((repeat_end == RepeatEndEnum.EndsAfterNIterations && number >= repeat_num) || (repeat_end == RepeatEndEnum.EndsByDate && occurrence > repeat_until))
				{
					break;
				}
				if (occurrence + duration > from && !excluded_occurences_numbers.Contains(number))
				{
					CalendarEvent item = (CalendarEvent)MemberwiseClone();
					item.current_occurence = number;
					item.event_timefrom = occurrence;
					item.event_timetill = occurrence + duration;
					item.excluded_occurences_numbers = new List<int>();
					result.Add(item);
				}
				DateTime next = iCalendar.FindNextExclution(occurrence, repeat_period, repeat_order, week_number, week_days);
				if (next <= occurrence)
				{
					break;
				}
				occurrence = next;
			}
			return result;
		}

		/// <summary>
		/// Orders by start, then end, then id.
		/// </summary>
		public static int CompareEvents(CalendarEvent x, CalendarEvent y)
		{
			int result = x.event_timefrom.CompareTo(y.event_timefrom);
			if (result == 0)
			{
				result = x.event_timetill.CompareTo(y.event_timetill);
			}
			if (result == 0)
			{
				result = x.event_id.CompareTo(y.event_id);
			}
			return result;
		}
	}
}
