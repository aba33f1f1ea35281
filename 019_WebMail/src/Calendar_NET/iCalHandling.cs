/*
 * Builds and reads iCalendar text for the calendar module. createCalendar writes a VCALENDAR block
 * from a table of event rows and passes each row to iCalEvent. ParseICal splits the text into
 * unfolded CRLF lines and sorts them, with BEGIN/END flags, into calendar-level lines and
 * per-event line lists. ProcessParsedCalendar then makes the stored calendar match the parse: it
 * creates or updates the calendar, saves each parsed event, and deletes stored events whose string
 * id did not appear. The static helpers escape, join, fold and reverse text values.
 * FindNextExclution steps a date forward by one repeat period.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Globalization;

namespace Calendar_NET
{
    #region Public Types ====================================================

    /// <summary>
    /// Shared constants for output: product identifiers, date format strings, id prefixes and
    /// period codes.
    /// </summary>
    class iCalConstants
    {
        public static string WEBMAIL_ADDRESS = "http://www.contoso.example";
        /// <summary>
        /// Not set in this class. If it is still null when createCalendar runs, AppendFormat writes
        /// it as empty inside PRODID.
        /// </summary>
        public static string WEBMAIL_DOMAIN;
        public static string ALLAVO_PRODUCT_NAME = "Contoso WebMail Pro";
        /// <summary>
        /// Three formats for date values: local time with no zone suffix, UTC ending in a literal
        /// Z, and a date only for all-day values.
        /// </summary>
        public const string DateFormatTzid = "yyyyMMddTHHmmss";
        public const string DateFormatUtc = "yyyyMMddTHHmmssZ";
        public const string DateFormatAllDay = "yyyyMMdd";

        public const string CalendarIDPreffix = "5765624D61696C50726F";
        public const string EventIDPreffix = "040000008200E00074C5B7101A82E008"; //Outlook 2003 eventID preffix

        /// <summary>
        /// Plain integer period codes from 0 to 3. They are separate from RepeatPeriodEnum, which
        /// the exclusion methods use.
        /// </summary>
        public static int DAY = 0, WEEK = 1, MONTH = 2, YEAR = 3;
    }

    /// <summary>
    /// Holds one calendar's metadata plus its parsed lines and events. It is used in both
    /// directions: to write a feed and to take in a parsed one.
    /// </summary>
    class iCalendar
    {
        public const string CrLf = "\r\n";

        #region Fields (calendar data) ==========================================
        protected int _calendar_id;

        protected string _name = String.Empty;
        protected string _desc = String.Empty;
        /// <summary>
        /// The calendar's string id. It is written out as X-WR-RELCALID and used as the key that
        /// matches an imported calendar to a stored one.
        /// </summary>
        protected string _relcalid = String.Empty;
        protected DateTime _dtStamp = DateTime.MinValue;
        public string StrID
        {
            get { return _relcalid; }
        }
        /// <summary>
        /// Calendar-level lines collected by ParseICal; InitFromICalLines reads the name,
        /// description and string id from them.
        /// </summary>
        public List<iCalLine> ICalLines = new List<iCalLine>();
        public List<iCalEvent> ICalEvents = new List<iCalEvent>();
        #endregion

        #region Create calendar methods =========================================
        /// <summary>
        /// Used by ParseICal, which fills the lists and metadata from text and not from a stored
        /// calendar.
        /// </summary>
        internal iCalendar()
        {
            ICalLines = new List<iCalLine>();
            ICalEvents = new List<iCalEvent>();
        }

        public iCalendar(int calendar_id, string name, string desc, string relcalid)
            : this()
        {
            _calendar_id = calendar_id;
            _name = name;
            _desc = desc;
            _relcalid = relcalid;
        }

        /// <summary>
        /// Writes the header, then the name, description and string id properties, then one VEVENT
        /// per row, then END:VCALENDAR. Every line ends in CRLF.
        /// </summary>
        public string createCalendar(DataTable eventsArr)
        {
            // One UTC stamp is taken per call and given to every iCalEvent, so all events in the
            // output share it.
            _dtStamp = DateTime.Now.ToUniversalTime();

            StringBuilder calendar = new StringBuilder("BEGIN:VCALENDAR\r\n");
            calendar.Append("METHOD:PUBLISH\r\n");
            calendar.AppendFormat("PRODID://{0}//{1} {2}//\r\n", 
                Calendar_NET.iCalConstants.WEBMAIL_DOMAIN,
                Calendar_NET.iCalConstants.ALLAVO_PRODUCT_NAME,
                "6");
            calendar.Append("VERSION:2.0\r\n");

            // 13 is the length of "X-WR-CALDESC:", so the first folded line counts that prefix;
            // "X-WR-CALNAME:" is also 13 characters.
            if (!String.IsNullOrEmpty(_desc))
                calendar.AppendFormat("X-WR-CALDESC:{0}\r\n", JoinAndFold(13, _desc));

            if (!String.IsNullOrEmpty(_name))
                calendar.AppendFormat("X-WR-CALNAME:{0}\r\n", JoinAndFold(13, _name));

            // A calendar without a string id gets one made from the prefix and the current UTC
            // file time. It is saved to the stored calendar at once, so later exports reuse the
            // same id.
            if (String.IsNullOrEmpty(_relcalid))
            {
                _relcalid = iCalConstants.CalendarIDPreffix + DateTime.Now.ToUniversalTime().ToFileTime().ToString(CultureInfo.InvariantCulture);

                Calendar calendarData = Calendar.Load(_calendar_id);
                calendarData.CalendarStrID = _relcalid;
                calendarData.Save();
            }
            // 14 is the length of "X-WR-RELCALID:".
            calendar.AppendFormat("X-WR-RELCALID:{0}\r\n", JoinAndFold(14, _relcalid));

            if (eventsArr != null && eventsArr.Rows.Count > 0)
            {
                // id and dtLastModified are passed by reference through every row, so a change
                // made while building one event is seen when building the next.
                int id = 0;
                DateTime dtLastModified = DateTime.Now.ToUniversalTime();
                for (int i = 0; i < eventsArr.Rows.Count; i++)
                {
                    calendar.Append(createEvent(eventsArr.Rows[i], ref id, ref dtLastModified));
                }
            }

            calendar.AppendFormat("END:VCALENDAR\r\n");
            return calendar.ToString();
        }

        /// <summary>
        /// A null zone name falls back to "UTC".
        /// </summary>
        protected string createTimezoneProp(string timezone)
        {
            if (timezone == null)
                timezone = "UTC";
            return "X-WR-TIMEZONE:" + timezone + "\r\n";
        }

        protected string createEvent(DataRow event_data, ref int id, ref DateTime dtLastModified)
        {
            iCalEvent it = new iCalEvent(event_data, _dtStamp);
            return it.createEvent(ref id, ref dtLastModified);
        }

        protected iCalTimeZone createTimeZone()
        {
            return new iCalTimeZone(null, null, null, null, null, null, null);
        }
        #endregion

        #region Parse iCalendar methods =========================================
        /// <summary>
        /// Returns null when the text has no CRLF. Lines are read one CRLF-ended unit at a time,
        /// and only a line followed by a CRLF is parsed.
        /// </summary>
        public static iCalendar ParseICal(string icalData)
        {
            iCalendar icalendar = null;
            iCalEvent current_ical_event = null;
            bool inCalendar = false;
            bool inEvent = false;
            bool inAlarm = false;

            int nLineBeginIndex = 0;
            int nLineEndIndex = icalData.IndexOf("\r\n");
            if (nLineEndIndex >= 0)
            {
                icalendar = new iCalendar();
                while (nLineEndIndex >= 0)
                {
                    StringBuilder line = new StringBuilder(icalData.Substring(nLineBeginIndex, nLineEndIndex - nLineBeginIndex));

                    //-1- set the next nLineBeginIndex
                    nLineBeginIndex = nLineEndIndex + 2;

                    //-2- join the lines that are folded themselves
                    if (nLineBeginIndex < icalData.Length)
                    {
                        // Any following line that starts with a tab or a space is a continuation.
                        // Its text, without that first character, is appended until a line starts
                        // with something else.
                        bool fFolded = true;
                        do
                        {
                            ///check the next char. if it's a tab or a space then the line is folded
                            if (icalData[nLineBeginIndex] == '\t' || icalData[nLineBeginIndex] == ' ')
                            {
                                nLineBeginIndex++; //move from the tab/space query mark

                                nLineEndIndex = icalData.IndexOf("\r\n", nLineBeginIndex);
                                // With no further CRLF, the continuation runs to the last
                                // character, which is left out.
                                if (nLineEndIndex < 0)
                                    nLineEndIndex = icalData.Length - 1;

                                line.Append(icalData.Substring(nLineBeginIndex, nLineEndIndex - nLineBeginIndex));
                                nLineBeginIndex = nLineEndIndex + 2;
                            }
                            else
                                fFolded = false;

                        } while (fFolded);
                    }
                    else
                        nLineBeginIndex = icalData.Length - 1;

                    //-3- parse the current line and its value
                    iCalLine icallineitem = iCalLine.Parse(line.ToString());
                    // Lines that iCalLine.Parse rejects are skipped and do not change the section
                    // flags.
                    if (icallineitem != null)
                    {

                        // BEGIN:VEVENT clears inCalendar, and nothing sets it again after
                        // END:VEVENT. Calendar-level lines are therefore kept only when they come
                        // before the first event. Any other BEGIN, for example a time zone block,
                        // clears both flags, so its lines go nowhere.
                        if (String.Compare(icallineitem.Name, "BEGIN", StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            if (String.Compare(icallineitem.Value, "VCALENDAR", StringComparison.InvariantCultureIgnoreCase) == 0)
                            {
                                inCalendar = true;
                                inEvent = false;
                            }
                            else if (String.Compare(icallineitem.Value, "VEVENT", StringComparison.InvariantCultureIgnoreCase) == 0)
                            {
                                inCalendar = false;
                                inEvent = true;
                            }
                            else if (String.Compare(icallineitem.Value, "VALARM", StringComparison.InvariantCultureIgnoreCase) == 0)
                            {
                                inAlarm = true;
                            }
                            else
                            {
                                inCalendar = false;
                                inEvent = false;
                            }
                        }

                        // Flags are cleared while this END line is handled, so END lines are not
                        // added to the calendar lines or, for END:VEVENT, to the event lines.
                        if (String.Compare(icallineitem.Name, "END", StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            if (String.Compare(icallineitem.Value, "VCALENDAR", StringComparison.InvariantCultureIgnoreCase) == 0)
                            {
                                inCalendar = false;
                            }
                            else if (String.Compare(icallineitem.Value, "VEVENT", StringComparison.InvariantCultureIgnoreCase) == 0)
                            {
                                inEvent = false;
                            }
                            else if (String.Compare(icallineitem.Value, "VALARM", StringComparison.InvariantCultureIgnoreCase) == 0)
                            {
                                inAlarm = false;
                            }
                            else
                            {
                                inCalendar = false;
                                inEvent = false;
                            }
                        }

                        //-4- merge the iCalLine with the global iCalLines collection
                        if (inCalendar)
                            icalendar.ICalLines.Add(icallineitem);

                        // BEGIN:VEVENT itself becomes the first line of the new event's list.
                        if (inEvent)
                        {
                            if (current_ical_event == null)
                                current_ical_event = new iCalEvent();

                            // Inside an alarm only TRIGGER lines go to the event, so alarm
                            // properties such as a description do not mix with the event's own.
                            // END:VALARM is added, because inAlarm is already cleared.
                            if (inAlarm)
                            {
                                if (String.Compare(icallineitem.Name, "TRIGGER", StringComparison.InvariantCultureIgnoreCase) == 0)
                                {
                                    current_ical_event.ICalLines.Add(icallineitem);
                                }
                            }
                            else
                            {
                                current_ical_event.ICalLines.Add(icallineitem);
                            }
                        }
                        else
                        {
                            // The first line seen outside an event, normally END:VEVENT, closes
                            // the open event: its lines are interpreted and it is added to
                            // ICalEvents.
                            if (current_ical_event != null)
                            {
                                current_ical_event.InitFromICalLines();
                                icalendar.ICalEvents.Add(current_ical_event);
                                current_ical_event = null;
                            }
                        }
                    }

                    //-5- go to the next line
                    nLineEndIndex = icalData.IndexOf("\r\n", nLineBeginIndex);
                }
            }
            // Name, description and string id come only from the lines gathered while inCalendar
            // was set.
            if (icalendar != null)
                icalendar.InitFromICalLines();
            return icalendar;
        }

        /// <summary>
        /// With no calendar-level lines the fields keep their values; otherwise each is replaced by
        /// whatever GetValueForKey returns for its key.
        /// </summary>
        public void InitFromICalLines()
        {
            if (ICalLines.Count > 0)
            {
                _name = iCalLine.GetValueForKey("X-WR-CALNAME", ICalLines);
                _desc = iCalLine.GetValueForKey("X-WR-CALDESC", ICalLines);
                _relcalid = iCalLine.GetValueForKey("X-WR-RELCALID", ICalLines);
            }
        }

        /// <summary>
        /// Matches a stored calendar by user and string id. A found calendar has its name and
        /// description updated, and its events become candidates for deletion. A missing calendar
        /// is created, and nothing is deleted.
        /// </summary>
        public void ProcessParsedCalendar(int user_id)
        {
            var db = new DBHelper();

            Calendar calendarData = Calendar.Load(user_id, _relcalid);
            List<Event> eventsForRemove = null;

            if (calendarData != null)
            {
                calendarData.CalendarName = _name;
                calendarData.CalendarDescription = _desc;
                calendarData.CalendarStrID = _relcalid;
                calendarData.Save();

                // Snapshot taken before the parsed events are saved, so events added by this
                // import are not in the list.
                eventsForRemove = new List<Event>(calendarData.GetEvents());
            }
            else
            {
                calendarData = Calendar.Create(user_id, _name, _desc, _relcalid);
            }



            foreach (iCalEvent ieve in ICalEvents)
            {
                ieve.ProcessParsedEvent(calendarData.CalendarID);

                if (eventsForRemove != null)
                {
                    // An existing event survives when its string id equals a parsed UID, ignoring
                    // case; only the first match is taken off the list for each parsed event.
                    Event eventForRemove = eventsForRemove.Find(delegate(Event e) {
                        return String.Compare(e.EventStrID, ieve.UID, StringComparison.InvariantCultureIgnoreCase) == 0;
                    });

                    if (eventForRemove != null)
                        eventsForRemove.Remove(eventForRemove);
                }
            }

            // Stored events with no matching UID in the imported text are deleted.
            if (eventsForRemove != null)
            {
                foreach (Event eventForRemove in eventsForRemove)
                {
                    eventForRemove.Delete();
                }
            }
        }
        #endregion

        #region Support methods =================================================
        /// <summary>
        /// Inserts CRLF plus a tab so that no line exceeds 75 characters, counting nFirstLineOffset
        /// prefix characters on the first line; null stays null.
        /// </summary>
        public static string FoldLine(int nFirstLineOffset, string szLine)
        {
            if (szLine == null)
                return null;

            string result = szLine;
            const int nThreshold = 75;
            if (result.Length + nFirstLineOffset > nThreshold)
            {
                // Example: offset 13 and a 100-character value give 113 > 75, so the first break
                // goes in at 62; the text is now 103 long, the next offset is 140, and the loop
                // stops.
                int nOffset = nThreshold - nFirstLineOffset;
                while (nOffset < result.Length)
                {
                    result = result.Insert(nOffset, "\r\n\t");
                    // Each insertion adds 3 characters, so adding 3 + 75 puts the next break 75
                    // content characters after the previous one.
                    nOffset += 3 + nThreshold;
                }
            }

            return result;
        }

        /// <summary>
        /// Removes only CRLF-tab sequences, the form that FoldLine inserts.
        /// </summary>
        public static string UnfoldLine(string szLine)
        {
            if (szLine == null)
                return null;
            return szLine.Replace("\r\n\t", "");
        }

        /// <summary>
        /// Turns real line breaks into the two-character text \n. CRLF is replaced first so that it
        /// becomes one \n and no stray CR is left behind.
        /// </summary>
        public static string JoinByCrlf(string szMultiline)
        {
            if (szMultiline == null)
                return null;
            StringBuilder sb = new StringBuilder(szMultiline);
            sb.Replace("\r\n", "\\n");
            sb.Replace("\n", "\\n");
            return sb.ToString();
        }

        /// <summary>
        /// Reverses JoinByCrlf. The escaped \r\n pair is replaced first, then a lone \n; both
        /// become CRLF.
        /// </summary>
        public static string SplitByCrlf(string szSingle)
        {
            if (szSingle == null)
                return null;
            StringBuilder sb = new StringBuilder(szSingle);
            sb.Replace("\\r\\n", "\r\n");
            sb.Replace("\\n", "\r\n");
            return sb.ToString();
        }

        public static string JoinAndFold(int nFirstLineOffset, string szLine)
        {
            return FoldLine(nFirstLineOffset, JoinByCrlf(szLine));
        }

        public static string UnfoldAndSplit(string szLine)
        {
            return SplitByCrlf(UnfoldLine(szLine));
        }

        /// <summary>
        /// Backslashes are doubled first, so the backslashes added before commas and semicolons are
        /// not doubled again.
        /// </summary>
        public static string EscapeLine(string szLine)
        {
            if (szLine == null)
                return null;

            StringBuilder sb = new StringBuilder(szLine);
            sb.Replace("\\", "\\\\");
            sb.Replace(",", "\\,");
            sb.Replace(";", "\\;");
            return sb.ToString();
        }

        /// <summary>
        /// Doubled backslashes are collapsed first, then escaped commas and semicolons are
        /// restored.
        /// </summary>
        public static string UnescapeLine(string szLine)
        {
            if (szLine == null)
                return null;

            StringBuilder sb = new StringBuilder(szLine);
            sb.Replace("\\\\", "\\");
            sb.Replace("\\,", ",");
            sb.Replace("\\;", ";");
            return sb.ToString();
        }

        /// <summary>
        /// Undoes the write-side chain in order: escaping, then folding, then line-break joining.
        /// </summary>
        public static string UnescapeAndUnfoldAndSplit(string szLine)
        {
            return UnfoldAndSplit(UnescapeLine(szLine));
        }

        public static string EscapeAndJoinAndFold(int nFirstLineOffset, string szLine)
        {
            return JoinAndFold(nFirstLineOffset, EscapeLine(szLine));
        }
        #endregion

        #region Exclusions =================================
        /// <summary>
        /// Applies FindNextExclution excIndex times from dtStart, and an excIndex of 0 or less
        /// returns dtStart. Example: daily, repeatOrder 2, excIndex 3 gives dtStart plus 6 days.
        /// </summary>
        public static DateTime GetDateTimeOfExclution(int excIndex, DateTime dtStart, RepeatPeriodEnum repeatPeriod, int repeatOrder,
            int weekNumber, WeekDays weekDays)
        {
            DateTime ret = dtStart;

            for (int i = 1; i <= excIndex; i++)
            {
                ret = FindNextExclution(ret, repeatPeriod, repeatOrder, weekNumber, weekDays);
            }

            return ret;
        }

        /// <summary>
        /// Returns the next date after dtStart for one repeat step. If no case returns earlier, it
        /// returns dtStart as changed by the branch taken.
        /// </summary>
        public static DateTime FindNextExclution(DateTime dtStart, RepeatPeriodEnum repeatPeriod, int repeatOrder,
            int weekNumber, WeekDays weekDays)
        {
            if (repeatPeriod == RepeatPeriodEnum.Daily)
            {
                return dtStart.AddDays(repeatOrder);
            }
            else if (repeatPeriod == RepeatPeriodEnum.Weekly)
            {
                // No weekdays selected: jump repeatOrder whole weeks; the result reaches the final
                // return.
                if (weekDays == WeekDays.None)
                {
                    dtStart = dtStart.AddDays(repeatOrder * 7);
                }
                else
                {
                    // The loop below walks flags from Monday up to Sunday, so the week is taken to
                    // start on Monday.
                    WeekDays wdayNow = WeekDays.None;
                    switch (dtStart.DayOfWeek)
                    { 
                        case DayOfWeek.Sunday: wdayNow = WeekDays.Sunday; break;
                        case DayOfWeek.Monday: wdayNow = WeekDays.Monday; break;
                        case DayOfWeek.Tuesday: wdayNow = WeekDays.Tuesday; break;
                        case DayOfWeek.Wednesday: wdayNow = WeekDays.Wednesday; break;
                        case DayOfWeek.Thursday: wdayNow = WeekDays.Thursday; break;
                        case DayOfWeek.Friday: wdayNow = WeekDays.Friday; break;
                        case DayOfWeek.Saturday: wdayNow = WeekDays.Saturday; break;
                    }
                    // Counts the days from dtStart to the day being looked at, for days after
                    // today. It goes up after each day later than today.
                    int dayOffset = 1;
                    DateTime dayResult = DateTime.MinValue;
                    // Example: dtStart is Wednesday with Monday and Friday selected. Monday sets
                    // dayResult to dtStart minus 2. Thursday raises dayOffset to 2. Friday returns
                    // dtStart plus 2.
                    for (WeekDays iterWDay = WeekDays.Monday; iterWDay <= WeekDays.Sunday; iterWDay = (WeekDays)((int)iterWDay << 1))
                    {
                        if (((int)weekDays & (int)iterWDay) > 0)
                        {
                            if (iterWDay <= wdayNow)
                            {
                                if (dayResult == DateTime.MinValue)
                                {
                                    //shift dtStart till the week first day
                                    int nFirstDayShift = 0;
                                    // Counts how many days lie between today and the earliest
                                    // selected day at or before it, by shifting today's flag down
                                    // one day at a time.
                                    for (WeekDays iterWDay2 = wdayNow; iterWDay2 > (WeekDays)0; iterWDay2 = (WeekDays)((int)iterWDay2 >> 1))
                                    {
                                        if (iterWDay2 == iterWDay)
                                        {
                                            break;
                                        }
                                        nFirstDayShift++;
                                    }

                                    dayResult = dtStart.AddDays(-nFirstDayShift);
                                }
                            }
                            else
                            {
                                // The first selected day later in the current week is the next
                                // occurrence.
                                return dtStart.AddDays(dayOffset);
                            }
                        }
                        if (iterWDay > wdayNow)
                            dayOffset++;
                    }

                    // No selected day remains this week, so the result is the earliest selected
                    // day at or before today, repeatOrder weeks later.
                    return dayResult.AddDays(repeatOrder * 7);
                }
            }
            else if (repeatPeriod == RepeatPeriodEnum.Monthly)
            {
                // With no weekdays selected, the same day of the month repeatOrder months later;
                // AddMonths clamps to the month's last day when needed.
                if (weekDays == WeekDays.None)
                {
                    return dtStart.AddMonths(repeatOrder);
                }
                else
                {
                    dtStart = dtStart.AddMonths(repeatOrder);
                    // Scans the target month from day 1 and keeps the time of day but drops
                    // milliseconds. It returns the weekNumber-th day that matches a selected
                    // weekday.
                    DateTime newMonthDate = new DateTime(dtStart.Year, dtStart.Month, 1, dtStart.Hour, dtStart.Minute, dtStart.Second);
                    int numberOfMatches = 0;
                    // If the month has fewer matches than weekNumber, for example a fifth Monday
                    // that does not exist, the loop ends and the month-advanced dtStart is
                    // returned.
                    for (int dayNumber = 0; dayNumber < DateTime.DaysInMonth(dtStart.Year, dtStart.Month); dayNumber++)
                    {
                        WeekDays wdayNow = WeekDays.None;
                        switch (newMonthDate.DayOfWeek)
                        {
                            case DayOfWeek.Sunday: wdayNow = WeekDays.Sunday; break;
                            case DayOfWeek.Monday: wdayNow = WeekDays.Monday; break;
                            case DayOfWeek.Tuesday: wdayNow = WeekDays.Tuesday; break;
                            case DayOfWeek.Wednesday: wdayNow = WeekDays.Wednesday; break;
                            case DayOfWeek.Thursday: wdayNow = WeekDays.Thursday; break;
                            case DayOfWeek.Friday: wdayNow = WeekDays.Friday; break;
                            case DayOfWeek.Saturday: wdayNow = WeekDays.Saturday; break;
                        }
                        if ((wdayNow & weekDays) > 0)
                        {
                            numberOfMatches++;
                            if (numberOfMatches == weekNumber)
                            {
                                return newMonthDate;
                            }
                        }
                        newMonthDate = newMonthDate.AddDays(1);
                    }
                }
            }
            else if (repeatPeriod == RepeatPeriodEnum.Yearly)
            {
                // Rebuilt without milliseconds, then moved repeatOrder years on.
                if (weekDays == WeekDays.None)
                {
                    DateTime getDate = new DateTime(dtStart.Year, dtStart.Month, dtStart.Day, dtStart.Hour, dtStart.Minute, dtStart.Second);
                    return getDate.AddYears(repeatOrder);
                }
                else
                {
                    // Moves to the same month one year on, then picks the weekNumber-th selected
                    // weekday as in the monthly case.
                    dtStart = dtStart.AddYears(1);
                    DateTime newMonthDate = new DateTime(dtStart.Year, dtStart.Month, 1, dtStart.Hour, dtStart.Minute, dtStart.Second);
                    int numberOfMatches = 0;
                    for (int dayNumber = 0; dayNumber < DateTime.DaysInMonth(dtStart.Year, dtStart.Month); dayNumber++)
                    {
                        WeekDays wdayNow = WeekDays.None;
                        switch (newMonthDate.DayOfWeek)
                        {
                            case DayOfWeek.Sunday: wdayNow = WeekDays.Sunday; break;
                            case DayOfWeek.Monday: wdayNow = WeekDays.Monday; break;
                            case DayOfWeek.Tuesday: wdayNow = WeekDays.Tuesday; break;
                            case DayOfWeek.Wednesday: wdayNow = WeekDays.Wednesday; break;
                            case DayOfWeek.Thursday: wdayNow = WeekDays.Thursday; break;
                            case DayOfWeek.Friday: wdayNow = WeekDays.Friday; break;
                            case DayOfWeek.Saturday: wdayNow = WeekDays.Saturday; break;
                        }
                        if ((wdayNow & weekDays) > 0)
                        {
                            numberOfMatches++;
                            if (numberOfMatches == weekNumber)
                            {
                                return newMonthDate;
                            }
                        }
                        newMonthDate = newMonthDate.AddDays(1);
                    }
                }
            }

            return dtStart;
        }
        #endregion
    }
    #endregion
}
