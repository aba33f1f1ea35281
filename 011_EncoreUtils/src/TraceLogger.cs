using System;
using System.Collections.Generic;
using System.IO;

namespace EncoreUtils
{
    public class TraceLogger
    {
        /// <summary>
        /// All operating states, indexed by name
        /// </summary>
        static Dictionary<string, OperatingState> cOperatingState;
        private static int OldLoggingLevel
        {
            get
            {
                int iLoggingLevel = 1;
                // The three tracing levels map onto the old scale as 1, 3 and 5. So an old level
                // of 2 logs under Detailed and 4 logs under Diagnostic. Any other tracing value
                // falls back to 1, the most restrictive.
                switch (Ixmeren.TraceLib.Logger.TraceLevel)
                {
                    case Ixmeren.TraceLib.GTTraceLevel.Essential:
                        iLoggingLevel = TRACE_ESSENTIAL;
                        break;
                    case Ixmeren.TraceLib.GTTraceLevel.Detailed:
                        iLoggingLevel = TRACE_DETAIL;
                        break;
                    case Ixmeren.TraceLib.GTTraceLevel.Diagnostic:
                        iLoggingLevel = TRACE_DEBUG;
                        break;
                }
                return iLoggingLevel;
            }
        }
        public static string FullLoggingPath
        {
            get
            {
                DateTime nowTime = DateTime.UtcNow;
                // The path uses the UTC year and month, so a message near midnight at month end
                // can land in the next month's folder by local time. For example, a LogPath of
                // C:\Logs in March 2024 gives C:\Logs\2024\03.
                string sPath = string.Format("{0}\\{1,4:D}\\{2,2:D2}", Ixmeren.TraceLib.Logger.LogPath, nowTime.Year, nowTime.Month);
                // The folder is checked and created on every read, so the first call in a new
                // month creates the new folder. CreateDirectory also creates any missing parent
                // folders.
                if (!(Directory.Exists(sPath)))
                {
                    Directory.CreateDirectory(sPath);
                }
                return sPath;
            }
        }
        static TraceLogger()
        {
            // The tracing library may have been set up before this type is first used. Only
            // missing values are filled in, so settings made earlier are kept.
            cOperatingState = new Dictionary<string, OperatingState>();
            // In case this has been called early on
            if (Ixmeren.TraceLib.Logger.Prefix == null)
            {
                Ixmeren.TraceLib.Logger.Prefix = HelperUtils.HostAssembly;
            }
            if(Ixmeren.TraceLib.Logger.LogPath == null)
            {
                Ixmeren.TraceLib.Logger.LogPath = HelperUtils.HostLogsPath;
            }
            // This writes one essential entry the first time the type is used. It happens after
            // the prefix and path are set.
            Ixmeren.TraceLib.Logger.LogEssential("TraceLogger");
        }

        #region Level names --------------------------------------------------------------
        // Callers name the old 1..5 levels in several ways; each name below stands for one of
        // them: 1 essential, 2-3 detailed, 4-5 diagnostic.
        public const int TRACE_ESSENTIAL = 1;
        public const int TRACE_DETAIL = 3;
        public const int TRACE_DEBUG = 5;

        public static class Level
        {
            public const int Warning = 1;
            public const int Debug = 5;
        }
        public static class Levels
        {
            public const int Essential = 1;
            public const int Detailed = 3;
            public const int Verbose = 5;
        }
        public static class LogCategoryTypeEnum
        {
            public const int Detail = 3;
            public const int Debug = 5;
        }
        public static class TraceLevels
        {
            public const int LogWCF = 4;
        }
        public static class TraceLevel
        {
            public const int TRACE_LEVEL_MINIMAL = 1;
        }
        public enum TraceType
        {
            Minimum = 1,
            Normal = 3
        }
        #endregion Level names -----------------------------------------------------------

        #region Logging ------------------------------------------------------------------
        /// <summary>
        /// Writes an exception out to the log file in a consistent
        /// manner.
        /// </summary>
        /// <param name="strFunction">The name of the function</param>
        /// <param name="eExcept">The exception thrown</param>
        [Obsolete("Use Logger.LogException")]
        public static void WriteException(string strFunction, Exception eExcept)
        {
            Ixmeren.TraceLib.Logger.LogException(strFunction, eExcept);
        }
        [Obsolete("Use Logger.LogXXX()")]
        public static void WriteLine(int iLevel, string _line, params object[] args)
        {
            // The message is formatted before the level check, so a bad format string throws even
            // when the line would not be logged.
            TraceLogger.WriteLine(iLevel, string.Format(_line, args));
        }
        [Obsolete("Use Logger.LogXXX()")]
        public static void WriteLine(int iLevel, string strLine)
        {
            // Level 1 passes when the tracing level is at least Essential, 2 and 3 need Detailed,
            // and 4 or 5 need Diagnostic. Anything above 5 never passes, so the default branch only sees
            // values of 4 or 5 that made it through.
            if(iLevel <= OldLoggingLevel)
            {
                switch (iLevel)
                {
                    case 1:
                        Ixmeren.TraceLib.Logger.LogEssential(strLine);
                        break;
                    case 2:
                    case 3:
                        Ixmeren.TraceLib.Logger.LogDetailed(strLine);
                        break;
                    case 4:
                    case 5:
                    default:
                        Ixmeren.TraceLib.Logger.LogDiagnostic(strLine);
                        break;
                }
            }
        }
        #endregion Logging -------------------------------------------------------------------------

        #region Time logging ----------------------------------------------------
        /// <summary>
        /// Returns an object that logs the amount of time since it was constructed until it was
        /// freed.
        /// </summary>
        /// <param name="iLevel">The logging level to use</param>
        /// <param name="strLabel">A label to prepend to the logging messages</param>
        /// <returns>An object you must call Dispose() on to indicate it is OK to log the
        /// 'complete' message.</returns>
        public static TimingLogger LogTime(int iLevel, string strLabel)
        {
            return new TimingLogger(iLevel, strLabel);
        }
        /// <summary>
        /// Returns an object that logs the time it was constructed and when it was freed.
        /// </summary>
        /// <param name="iLevel">The logging level to use</param>
        /// <param name="strLabel">A label to prepend to the logging messages</param>
        /// <returns>An object you must call Dispose() on to indicate it is OK to log the complete message</returns>
        public static TimingLogger LogEntryExit(int iLevel, string strLabel)
        {
            return new TimingLogger(iLevel, strLabel, string.Empty);
        }

        /// <summary>
        /// Returns an object that logs the time it was constructed and when it was freed, including some extra text.
        /// </summary>
        /// <param name="iLevel">The logging level to use</param>
        /// <param name="strLabel">A label to prepend to the logging messages</param>
        /// <param name="strExtra">Additional information to log in the format specifier</param>
        /// <param name="args">Optional arguments to use with the 'strExtra' format string</param>
        /// <returns>An object you must call Dispose() on</returns>
        public static TimingLogger LogEntryExit(int iLevel, string strLabel, string strExtra, params object[] args)
        {
            string message = string.Format(strExtra, args);
            return new TimingLogger(iLevel, strLabel, message);
        }

        /// <summary>
        /// A class for logging timing/entry and exit of function calls.
        /// </summary>
        public class TimingLogger : IDisposable
        {
            private string m_strFunction = string.Empty;
            /// <summary>
            /// The start time is taken in the field initialiser, which runs before either
            /// constructor body. The entry message is therefore written after timing has already
            /// started.
            /// </summary>
            private DateTime m_dtStart = DateTime.UtcNow;
            private int m_iLevel = OldLoggingLevel;
            /// <summary>
            /// Only the label-only constructor clears this flag. Both LogEntryExit overloads
            /// therefore produce "+label" on entry and "-label" on exit.
            /// </summary>
            private bool m_bLogEntryExit = true;

            /// <summary>
            /// Creates a timing logger that logs the elapsed time when the object is freed
            /// </summary>
            /// <param name="iLevel">The logging level</param>
            /// <param name="strFunction">The name of the function being logged</param>
            public TimingLogger(int iLevel, string strFunction)
            {
                m_iLevel = iLevel;
                m_strFunction = strFunction;
                m_bLogEntryExit = false;
            }

            /// <summary>
            /// Creates an entry and exit [logging] object
            /// </summary>
            /// <param name="iLevel">The logging level</param>
            /// <param name="strFunction">The name of the funciton being logged</param>
            /// <param name="strExtra">Some extra information</param>
            public TimingLogger(int iLevel, string strFunction, string strExtra)
            {
                m_iLevel = iLevel;
                m_strFunction = strFunction;
                string strStart = string.Format("+{0}", m_strFunction);
                // An empty extra string writes just "+label". A null extra string does not equal
                // empty, so it adds ": " with nothing after it.
                if (strExtra != string.Empty)
                {
                    strStart += (": " + strExtra);
                }
                TraceLogger.WriteLine(m_iLevel, strStart);
            }
            /// <summary>
            /// Called when the object is destryed - outputs the elapsed time
            /// </summary>
            public void Dispose()
            {
                // Dispose does not guard against repeat calls, so each extra call writes another
                // message with the time measured from construction again.
                System.TimeSpan ts = System.DateTime.UtcNow - m_dtStart;
                if (m_bLogEntryExit)
                {
                    // The whole seconds and the milliseconds part are written together. For
                    // example, 2.045 seconds prints as "2.045s", and 125 ms prints as "0.125s".
                    TraceLogger.WriteLine(m_iLevel, string.Format("-{0}: {1}.{2,3:D3}s", m_strFunction, (int)ts.TotalSeconds, ts.Milliseconds));
                }
                else
                {
                    TraceLogger.WriteLine(m_iLevel, string.Format("{0}: {1}.{2,3:D3}s", m_strFunction, (int)ts.TotalSeconds, ts.Milliseconds));
                }
            }
        }
        #endregion Time logging -----------------------------------------------------

        #region Host run state --------------------------------------------------
        /// <summary>
        /// Returns the current operating states
        /// </summary>
        /// <returns>Returns a dictionary of the operating states indexed by name</returns>
        public static Dictionary<string, OperatingState> GetOperatingStatus()
        {
            // This returns the live dictionary, not a copy. Callers see later updates and can
            // change it directly.
            return cOperatingState;
        }

        /// <summary>
        /// Updates the current operating status for a name entry (and adds a new one
        /// if needed).
        /// </summary>
        /// <param name="name">The name to update</param>
        /// <param name="state">The state to associate with it</param>
        public static void UpdateOperatingStatus(string name, OperatingState state)
        {
            // The change is logged before it is stored, and it is logged even when the state is
            // the same as before.
            Ixmeren.TraceLib.Logger.LogDetailed(string.Format("UpdateOperatingStatus Change.. Name[{0}] Status[{1}]", name, state));

            // Setting the indexer alone would add or replace the entry. A null name throws from
            // both ContainsKey and Add.
            if(cOperatingState.ContainsKey(name))
            {
                cOperatingState[name] = state;
                return;
            }

            cOperatingState.Add(name, state);
        }

        /// <summary>
        /// Clears the list of entries
        /// </summary>
        public static void ClearOperatingStatus()
        {
            cOperatingState.Clear();
        }
        #endregion Host run state -----------------------------------------------
    }

}
