/*
 * Writes backup and restore messages to a text file, one line per call stamped with the time of
 * day, and forwards each message to an optional progress listener. The constructor creates the log
 * directory up front, so Log can append straight away.
 */
using System;
using System.IO;
using System.Linq;
using EncoreClientLibrary.Interfaces;
using Ixmeren.TraceLib;

namespace EncoreClientLibrary.Classes
{
    public class BackupRestoreLogger : IExternalLogger, IProgressLogger
    {
        private IProgressLogger _progressLogger;
        private string _logPath = String.Empty;

        public BackupRestoreLogger(string logPath, IProgressLogger progressLogger = null)
        {
            _logPath = logPath;
            _progressLogger = progressLogger;

            var logDir = Path.GetDirectoryName(logPath);
            if (!Directory.Exists(logDir))
            {
                Directory.CreateDirectory(logDir);
            }
        }

        /// <summary>
        /// Only the timestamp and the message are written; the level, machine, prefix, thread and
        /// details are ignored.
        /// </summary>
        public void Log(GTTraceLevel level, DateTime timestamp, string message, string machine = null, string prefix = null, string thread = null, ILookup<string, string> logDetails = null)
        {
            File.AppendAllLines(_logPath, new[] {
                $"[{timestamp:HH:mm:ss}] {message}"
            });

            UpdateProgress(message);
        }

        public void Stop(bool wait = true)
        {
        }

        public void UpdateProgress(string log)
        {
            if (_progressLogger != null)
                _progressLogger.UpdateProgress(log);
        }
    }
}
