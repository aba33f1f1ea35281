/*
 * Captures one log record when it is created, holding the UTC time, level, text and optional
 * key/value details, for a worker to format later.
 */
using System;
using System.Linq;
using System.Threading;

namespace Ixmeren.TraceLib
{
    internal sealed class LogEntry
    {
        public DateTime Logged { get; private set; }
        public GTTraceLevel Level { get; private set; }
        public string ThreadName { get; private set; }
        public string Entry { get; private set; }
        public ILookup<string, string> LogDetails { get; private set; }
        public LogEntry(GTTraceLevel traceLevel, string strEntry, ILookup<string, string> logDetails = null)
        {
            Logged = DateTime.UtcNow;
            // An unnamed or empty-named thread leaves ThreadName null, so no thread name shows in
            // output.
            if (Thread.CurrentThread.Name != null && Thread.CurrentThread.Name.Length > 0)
            {
                ThreadName = Thread.CurrentThread.Name;
            }
            Level = traceLevel;
            Entry = strEntry;
            LogDetails = logDetails;
        }
    }
}
