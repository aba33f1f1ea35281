/*
 * Integer constants grouped under several class names that callers use as the level argument of
 * TraceLogger.WriteLine and LogEntryExit. Many names share one value: TraceLevel.Error, Important
 * and TERSE are all 1, and TraceLevel.Entry, EntryExit, VERBOSE and Verbose are all 4. The types
 * have no behaviour and no shared state. EncoreTraceLevel and SeverityID are enums that carry the
 * same numbers, so casting one to int gives the level directly.
 */
namespace EncoreUtils
{
    // The level names callers pass as the int level of TraceLogger.WriteLine and LogEntryExit,
    // each mapped onto its 1..5 scale: 1 essential, 2-3 detailed, 4-5 diagnostic.

    public static class TraceEvent
    {
        public const int Start = 1;
        public const int Initialisation = 2;
        public const int WCF = 3;
        public const int GeneralFunct = 4;
        public const int GenericDebug = 5;
    }

    public static class TraceLevel
    {
        public const int Error = 1;
        public const int Important = 1;
        public const int TERSE = 1;
        public const int Info = 2;
        public const int API = 3;
        public const int Entry = 4;
        public const int EntryExit = 4;
        public const int VERBOSE = 4;
        public const int Verbose = 4;
        public const int DIAGNOSTIC = 5;
    }

    public static class DebugLevel
    {
        public const int Major = 2;
        public const int Standard = 4;
    }

    public enum EncoreTraceLevel
    {
        Essential = 1,
        Verbose = 4
    }

    public static class Levels
    {
        public const int Warning = 1;
        public const int Progress = 3;
    }

    public static class TraceLevels
    {
        public const int ERROR = 1;
        public const int TRACE = 4;
    }

    /// <summary>
    /// SeverityID.Debug is 5, the most detailed level, the same value as TraceLevel.DIAGNOSTIC and
    /// LogCategory.Debug.
    /// </summary>
    public enum SeverityID
    {
        Error = 1,
        Info = 2,
        Debug = 5
    }

    public static class LogCategory
    {
        public const int Debug = 5;
    }

    public static class TraceFacility
    {
        public const int WIN_UI_Objects = 4;
    }

    public static class LogLevel
    {
        public const int Error = 1;
    }
}
