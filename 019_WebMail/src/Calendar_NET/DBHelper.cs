/*
 * Defines shared calendar values: four access levels running from full control (0) down to viewing
 * busy time only (3), plus enums for repeat periods, repeat endings and event kinds, each numbered
 * from zero.
 */
using System.Web;
using System.Web.Caching;

using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.SQLite;

using WebMail;

namespace Calendar_NET {
    public struct CalendarAccess {
        public const int FULL_CONTROL = 0;
        public const int EDIT_EVENTS = 1;
        public const int VIEW_EVENTS_DETAILS = 2;
        public const int VIEW_BUSY_TIME = 3;
    }

    public enum RepeatPeriodEnum {
        Daily = 0,
        Weekly,
        Monthly,
        Yearly
    }

    public enum RepeatEndEnum {
        Infinity = 0,
        EndsAfterNIterations,
        EndsByDate
    }

    public enum CalendarEventType {
        SimpleEvent = 0,
        Repeatable,
        Exclusion
    }

    /// <summary>
    /// Has the same members and values as RepeatPeriodEnum, so a cast between the two keeps its
    /// meaning.
    /// </summary>
    public enum CalendarEventRepeatPeriod {
        Daily = 0,
        Weekly,
        Monthly,
        Yearly
    }
}
