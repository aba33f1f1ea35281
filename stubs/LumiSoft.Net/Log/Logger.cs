// Stands in for the LumiSoft.Net library: the protocol log the servers write and their callers listen to.
using System;
using System.Net;
using System.Security.Principal;

namespace LumiSoft.Net.Log
{
    public enum LogEntryType
    {
        Read,
        Write,
        Exception
    }

    public class LogEntry
    {
        internal LogEntry(LogEntryType entryType, GenericIdentity userIdentity, IPEndPoint remoteEndPoint, string text, Exception exception)
        {
            EntryType = entryType;
            UserIdentity = userIdentity;
            RemoteEndPoint = remoteEndPoint;
            Text = text;
            Exception = exception;
        }

        public LogEntryType EntryType { get; }
        public GenericIdentity UserIdentity { get; }
        public IPEndPoint RemoteEndPoint { get; }
        public string Text { get; }
        public Exception Exception { get; }
    }

    public class WriteLogEventArgs : EventArgs
    {
        internal WriteLogEventArgs(LogEntry logEntry)
        {
            LogEntry = logEntry;
        }

        public LogEntry LogEntry { get; }
    }

    /// <summary>
    /// Raises WriteLog for every line a server session reads or writes and for every exception it meets.
    /// </summary>
    public class Logger
    {
        public event EventHandler<WriteLogEventArgs> WriteLog;

        internal void AddEntry(LogEntry entry)
        {
            WriteLog?.Invoke(this, new WriteLogEventArgs(entry));
        }
    }
}
