/*
 * Queues log records from any thread and writes them on one background worker, to an external
 * logger, the console, trace output or daily text files. Public Log* methods check the message
 * level against TraceLevel, and the private Log queues a LogEntry only when file output (Prefix
 * and LogPath) or an external logger is configured. Start runs LoggerWorker on a Task or a
 * dedicated Thread; it wakes on the pending or exit event, or every 5 seconds, and drains the
 * queue. Entries queued before Start wait until the worker runs. Stop signals exit, waits, then
 * stops the external logger.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Ixmeren.TraceLib
{
    /// <summary>
    /// Levels are compared numerically with &gt;= against TraceLevel; Off (0) is the level given to
    /// errors and exceptions, which skip that check.
    /// </summary>
    public enum GTTraceLevel
    {
        Off = 0,
        Essential = 1,
        Detailed = 2,
        Diagnostic = 3
    }

    /// <summary>
    /// Log is called on the logger's worker thread while _outputLock is held; Stop receives the
    /// same wait flag passed to Logger.Stop.
    /// </summary>
    public interface IExternalLogger
    {
        void Log(GTTraceLevel level, DateTime timestamp, string message,
            string machine = null, string prefix = null, string thread = null, ILookup<string, string> logDetails = null);
        void Stop(bool wait = true);
    }

    /// <summary>
    /// a basic logger that logs to daily logger with log detais
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// The trace levels as int values, for callers that pass a level as an int.
        /// </summary>
        public static class Level
        {
            public const int Essential = (int)GTTraceLevel.Essential;
        }
        private static object _lock;
        /// <summary>
        /// At most one of _task and _thread is set while running; Start and Stop test both.
        /// </summary>
        private static Task _task; 
        private static Thread _thread;
        /// <summary>
        /// Filled by any calling thread and emptied only by the worker.
        /// </summary>
        private static ConcurrentQueue<LogEntry> _logQueue;
        private static IExternalLogger _externalLogger;
        /// <summary>
        /// When true and an external logger is set, daily file writing is skipped.
        /// </summary>
        private static bool _overrideLogger;
        private static object _outputLock;
        /// <summary>
        /// Manual reset, so once set it stays set until the next Start resets it, letting the
        /// worker see it even after a pending signal wins a wait.
        /// </summary>
        private static ManualResetEvent _loggerExit;
        /// <summary>
        /// Auto reset: many Set calls between waits collapse into one wake, which is enough because
        /// the worker drains the whole queue.
        /// </summary>
        private static AutoResetEvent _logsPending;
        /// <summary>
        /// Milliseconds Stop waits for the worker to end.
        /// </summary>
        private const int MAX_WAIT = 15000;
        public static GTTraceLevel TraceLevel { get; set; }
        public static bool ConsoleOutput { get; set; }
        public static bool TraceOutput { get; set; }
        public static string Prefix { get; set; } // if null then no logging to file system
        public static string LogPath { get; set; }
        /// <summary>
        /// With these defaults nothing is queued until Prefix and LogPath, or an external logger,
        /// are set.
        /// </summary>
        static Logger()
        {
            _lock = new object();
            _task = null;
            _thread = null;
            _logQueue = new ConcurrentQueue<LogEntry>();
            _externalLogger = null;
            _overrideLogger = false;
            _outputLock = new object();
            _loggerExit = new ManualResetEvent(false);
            _logsPending = new AutoResetEvent(false);

            TraceLevel = GTTraceLevel.Essential;
            ConsoleOutput = false;
            TraceOutput = false;
            Prefix = null;
            LogPath = null;
        }
        /// <summary>
        /// Not synchronized; the worker reads both fields again for each entry.
        /// </summary>
        public static void SetExternalLogger(IExternalLogger externalLogger, bool overrideLogger = true)
        {
            _externalLogger = externalLogger;
            _overrideLogger = overrideLogger;
        }
        /// <summary>
        /// Logged at Off, so TraceLevel never filters it. An AggregateException with two inner
        /// exceptions gives three entries; only direct inner exceptions are listed.
        /// </summary>
        public static void LogException(string tag, Exception exception)
        {
            Log(GTTraceLevel.Off, string.Format("Exception: {0}{1}{2}{1}{3}",
                    tag, Environment.NewLine, exception.GetType().ToString(), exception.Message), null);
            if (exception is AggregateException)
            {
                var ae = exception as AggregateException;
                if(ae != null)
                {
                    foreach (var e in ae.InnerExceptions)
                    {
                        Log(GTTraceLevel.Off, string.Format("Inner: {0}{1}{2}{1}{3}",
                                tag, Environment.NewLine, e.GetType().ToString(), e.Message), null);
                    }
                }
            }
        }
        /// <summary>
        /// Same as the overload above, with logDetails attached to the outer and every inner entry.
        /// </summary>
        public static void LogException(string tag, Exception exception, ILookup<string, string> logDetails)
        {
            Log(GTTraceLevel.Off, string.Format("Exception: {0}{1}{2}{1}{3}",
                    tag, Environment.NewLine, exception.GetType().ToString(), exception.Message), logDetails);
            if (exception is AggregateException)
            {
                var ae = exception as AggregateException;
                if(ae != null)
                {
                    foreach (var e in ae.InnerExceptions)
                    {
                        Log(GTTraceLevel.Off, string.Format("Inner: {0}{1}{2}{1}{3}",
                                tag, Environment.NewLine, e.GetType().ToString(), e.Message), logDetails);
                    }
                }
            }
        }
        /// <summary>
        /// Errors use level Off and are queued whatever TraceLevel is.
        /// </summary>
        public static void LogError(string log)
        {
            Log(GTTraceLevel.Off, log, null);
        }
        public static void LogError(string log, ILookup<string, string> logDetails)
        {
            Log(GTTraceLevel.Off, log, logDetails);
        }
        /// <summary>
        /// The level is checked before a LogEntry is built, so filtered messages cost no
        /// allocation.
        /// </summary>
        public static void LogEssential(string log)
        {
            if (TraceLevel >= GTTraceLevel.Essential)
            {
                Log(GTTraceLevel.Essential, log, null);
            }
        }
        public static void LogEssential(string log, ILookup<string, string> logDetails)
        {
            if (TraceLevel >= GTTraceLevel.Essential)
            {
                Log(GTTraceLevel.Essential, log, logDetails);
            }
        }
        public static void LogDetailed(string log)
        {
            if (TraceLevel >= GTTraceLevel.Detailed)
            {
                Log(GTTraceLevel.Detailed, log, null);
            }
        }
        public static void LogDetailed(string log, ILookup<string, string> logDetails)
        {
            if (TraceLevel >= GTTraceLevel.Detailed)
            {
                Log(GTTraceLevel.Detailed, log, logDetails);
            }
        }
        public static void LogDiagnostic(string log)
        {
            if (TraceLevel >= GTTraceLevel.Diagnostic)
            {
                Log(GTTraceLevel.Diagnostic, log, null);
            }
        }
        public static void LogDiagnostic(string log, ILookup<string, string> logDetails)
        {
            if (TraceLevel >= GTTraceLevel.Diagnostic)
            {
                Log(GTTraceLevel.Diagnostic, log, logDetails);
            }
        }
        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this reads (Prefix and LogPath set) or external
        /// logger set. The timestamp is taken here, on the calling thread.
        /// </summary>
        private static void Log(GTTraceLevel traceLevel, string log, ILookup<string, string> logDetails)
        {
            if(Prefix != null && LogPath != null || _externalLogger != null)
            {
                _logQueue.Enqueue(new LogEntry(traceLevel, log, logDetails));
                _logsPending.Set();
            }
        }
        /// <summary>
        /// Does nothing if a worker already exists.
        /// </summary>
        public static void Start(bool useThread = false)
        {
            if(_task == null && _thread == null)
            {
                // Clears a previous Stop signal so the new worker does not quit on its first wait.
                _loggerExit.Reset();
                if (useThread)
                {
                    _thread = new Thread(LoggerWorker);
                    _thread.Start();
                }
                else
                {
                    _task = new Task(LoggerWorker);
                    _task.Start();
                }
            }
        }
        /// <summary>
        /// After a timed-out wait, or when wait is false, the fields are cleared even though the
        /// worker may still be finishing its last drain.
        /// </summary>
        public static void Stop(bool wait = true)
        {
            if(_task != null || _thread != null)
            {
                _loggerExit.Set();
                if(wait)
                {
                    _task?.Wait(MAX_WAIT);
                    _thread?.Join(MAX_WAIT);
                }
                _externalLogger?.Stop(wait);
                _task = null;
                _thread = null;
            }
        }
        private static void LoggerWorker()
        {
            // WaitAny returns the lowest signaled index, so pending (0) wins when both are set;
            // exit is then seen on the next pass. A 5000 ms timeout just falls through to drain
            // the queue.
            var wh = new WaitHandle[] { _logsPending, _loggerExit };
            bool exit = false;
            do
            {
                if (WaitHandle.WaitAny(wh, 5000) == 1)    // _loggerExit
                {
                    exit = true;
                }
                // The queue is drained even on the exit pass, so entries queued before Stop are
                // still written.
                while (!_logQueue.IsEmpty)
                {
                    LogEntry le = null;
                    if (_logQueue.TryDequeue(out le))
                    {
                        lock (_outputLock)
                        {
                            if (_externalLogger != null)
                            {
                                _externalLogger.Log(le.Level, le.Logged, le.Entry, Environment.MachineName,
                                    Prefix, le.ThreadName, le.LogDetails);
                            }
                            // Example: with an external logger, override on and ConsoleOutput
                            // true, OutputLog still runs for the console but skips the file write
                            // at its own check.
                            if (_externalLogger == null || (_externalLogger != null && _overrideLogger == false) || (ConsoleOutput || TraceOutput))
                            {
                                OutputLog(le);
                            }
                        }
                    }
                }
            }
            while (!exit);
        }

        /// <summary>
        /// Each value becomes "[key: value]" with no separators; a key with two values yields two
        /// bracketed items.
        /// </summary>
        private static string ConvertLogDetailsToString(ILookup<string, string> logDetails)
        {
            var sb = new StringBuilder();
            foreach (var kv in logDetails)
            {
                foreach (var s in kv)
                {
                    sb.Append("[" + kv.Key + ": " + s + "]");
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Every exception is swallowed so a failed write cannot end the worker loop; that entry is
        /// lost.
        /// </summary>
        private static void OutputLog(LogEntry logEntry)
        {
            try
            {
                string strLogDetails = string.Empty;
                if (logEntry.LogDetails != null)
                {
                    strLogDetails = ConvertLogDetailsToString(logEntry.LogDetails);
                }
                string threadName = string.Empty;
                // Time is UTC with milliseconds padded to three digits, e.g. "08:05:09.007 [1] []
                // text" for an Essential entry without details.
                string strLogEntry = string.Format("{0:HH:mm:ss}.{1,3:D3} [{2}] [{3}] {4}",
                    logEntry.Logged, logEntry.Logged.Millisecond, (int)logEntry.Level, strLogDetails, logEntry.Entry);
                if (logEntry.ThreadName != null)
                {
                    // The thread name goes into the file name, so each named thread writes its own
                    // daily file.
                    threadName = "-" + logEntry.ThreadName;
                }
                if (ConsoleOutput || TraceOutput)
                {
                    var s = strLogEntry;
                    if (logEntry.ThreadName != null)
                    {
                        s = string.Format("[{0}] {1}", logEntry.ThreadName, s);
                    }
                    if (ConsoleOutput)
                    {
                        Console.WriteLine(s);
                    }
                    if (TraceOutput)
                    {
                        System.Diagnostics.Trace.WriteLine(s);
                    }
                }

                if (_externalLogger == null || (_externalLogger != null && _overrideLogger == false))
                {
                    // The file path is LogPath/yyyy/MM/Prefix[-thread]-yyyyMMdd.txt, and a new
                    // file begins at each UTC day.
                    string strLogFile = string.Format("{0}{1}-{2:yyyyMMdd}.txt", Prefix, threadName, logEntry.Logged);
                    var dir = Path.Combine(LogPath ?? "", string.Format("{0,4:D}", logEntry.Logged.Year), string.Format("{0,2:D2}", logEntry.Logged.Month));
                    string path = Path.Combine(dir, strLogFile);
                    var outputs = new List<string>();
                    // The banner is written only when the file is new; the single worker makes
                    // this check-then-append sequence consistent.
                    if (!File.Exists(path))
                    {
                        outputs.Add("====================================================================================================");
                        outputs.Add(string.Format("====================================== Log Created {0:yyyy-MM-dd} ======================================", logEntry.Logged));
                        outputs.Add("====================================================================================================");
                    }
                    outputs.Add(strLogEntry);
                    // Creates the year and month folders if they are missing; existing ones are
                    // left as they are.
                    Directory.CreateDirectory(dir);
                    File.AppendAllLines(path, outputs);
                }
            }
            catch
            {

            }
        }
    }
}
