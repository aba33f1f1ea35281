/*
 * Describes a trigger schedule, either daily at a time of day or regularly every Span hours or
 * minutes. Each instance carries a creation timestamp that acts as its identity. ToString renders
 * a readable description of the schedule. MatchingTimeStamp compares those creation stamps rather
 * than the schedule. CompareTo orders regular triggers ahead of daily ones when sorting.
 */
using System;

namespace EncoreClientLibrary.Types
{
    public class TriggerType : IComparable<TriggerType>
    {
        /// <summary>
        /// Set once at construction and never changed, so MatchingTimeStamp is true only for
        /// instances whose construction stamps are equal.
        /// </summary>
        private DateTime m_dtTimeStamp = DateTime.Now;

        public DateTime TimeStamp { get { return m_dtTimeStamp; } }

        #region Properties

        public TriggerTypeEnum AutoType { get; set; }
        public DateTime Daily { get; set; }
        public int Span { get; set; }
        public bool Hourly { get; set; }

        #endregion

        #region Constructors

        public TriggerType()
        {
            Daily = DateTime.Now;
        }

        #endregion
        #region Overrides

        public override string ToString()
        {
            string strDescription = string.Empty;
            // Any AutoType other than Daily or Regular leaves the description as an empty string.
            switch (AutoType)
            {
                case TriggerTypeEnum.Daily:
                    // Only hours and minutes are shown, so a Daily of 07:05:30 gives "Daily at
                    // 07:05".
                    strDescription = String.Format("Daily at {0}", Daily.ToString("HH:mm"));
                    break;

                case TriggerTypeEnum.Regular:
                    // Span is printed unchanged, so a Span of 3 with Hourly true gives "Every 3
                    // hour(s)".
                    strDescription = String.Format("Every {0} ", Span);
                    if (Hourly == true)
                    {
                        strDescription += "hour(s)";
                    }
                    else
                    {
                        strDescription += "minute(s)";
                    }
                    break;
            }
            return strDescription;
        }

        #endregion

        /// <summary>
        /// Two triggers with identical settings but created at different moments do not match.
        /// </summary>
        public bool MatchingTimeStamp(TriggerType ttCompare)
        {
            return TimeStamp.Equals(ttCompare.TimeStamp);
        }

        #region IComparable Members

        /// <summary>
        /// Triggers with a positive Span sort before those without; two with positive Span are
        /// ordered by Span. With neither Span positive, earlier Daily sorts first, and equal
        /// times give 0.
        /// </summary>
        public int CompareTo(TriggerType other)
        {
            int nCompare = 0;

            // With Spans 5 and 0 the result is -1. With Spans 0 and 0 it falls to Daily, which
            // compares the full date and time, not just the time of day.
            if (Span > 0 && other.Span > 0)
            {
                nCompare = Span.CompareTo(other.Span);
            }
            else if (other.Span > 0)
            {
                nCompare = 1;
            }
            else if (Span > 0)
            {
                nCompare = -1;
            }
            else
            {
                nCompare = Daily.CompareTo(other.Daily);
            }
            return nCompare;
        }

        #endregion
    }
}
