/*
 * A named connection schedule. It holds an on/off flag, an interval in minutes or hours, daily
 * times as text, primary and backup names, and a retry count that defaults to 5, all stored as
 * keys in the inherited store. HintText turns the interval and daily times into a short summary.
 */
using EncoreClientLibrary.Classes;
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Settings
{
    [DataContract]
    public class ScheduleSettings : BaseScheduleSettings
    {
        #region Private Consts

        private const int DEFAULT_RETRIES = 5;

        #endregion Private Consts
        #region Constructors

        public ScheduleSettings()
        {
        }

        public ScheduleSettings(ScheduleSettings baseSettings)
            : base(baseSettings)
        {
        }

        #endregion Constructors

        #region Public Properties

        public bool Enabled
        {
            get => GetBool("Enabled", true);
            set => SetValue("Enabled", value);
        }
        public string DailyTimes
        {
            get => GetString("DailyTimes");
            set => SetValue("DailyTimes", value);
        }
        public int IntervalSpan
        {
            get => GetInt32("IntervalSpan");
            set => SetValue("IntervalSpan", value);
        }
        public bool Hourly
        {
            get => GetBool("Hourly");
            set => SetValue("Hourly", value);
        }
        public string Primary
        {
            get => GetString("Primary");
            set => SetValue("Primary", value);
        }
        public string Backup
        {
            get => GetString("Backup");
            set => SetValue("Backup", value);
        }
        public int Retries
        {
            get => GetInt32("Retries", DEFAULT_RETRIES);
            set => SetValue("Retries", value);
        }
        /// <summary>
        /// Example: IntervalSpan 15, Hourly false and DailyTimes "08:00" give "Connect every 15
        /// minute(s) and daily at 08:00". With IntervalSpan 0 and empty DailyTimes, only "Connect"
        /// is returned. A zero or negative interval is left out, and " and" is added only when both
        /// parts are present.
        /// </summary>
        public string HintText
        {
            get
            {
                string strRet = "Connect";
                if (this.IntervalSpan > 0)
                {
                    if (this.Hourly)
                    {
                        strRet += string.Format(" every {0} hour(s)", IntervalSpan);
                    }
                    else
                    {
                        strRet += string.Format(" every {0} minute(s)", IntervalSpan);
                    }
                }
                if (this.DailyTimes != string.Empty)
                {
                    if (this.IntervalSpan > 0)
                    {
                        strRet += " and";
                    }
                    strRet += " daily at " + this.DailyTimes;
                }
                return strRet;
            }
        }

        #endregion Public Properties
    }
}
