/*
 * Runs the static Logger at Essential level into a fresh temp folder. It then checks the daily
 * file left behind and which entries that file holds.
 */
using System;
using System.IO;
using System.Linq;
using Ixmeren.TraceLib;
using Xunit;

namespace Ixmeren.TraceLib.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void LoggerWritesEntriesAtOrBelowItsLevelToTheDailyFile()
        {
            string logPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Logger.LogPath = logPath;
            Logger.Prefix = "test";
            Logger.TraceLevel = GTTraceLevel.Essential;
            Logger.Start();
            Logger.LogEssential("essential entry");
            Logger.LogDiagnostic("diagnostic entry");
            Logger.Stop();

            DateTime today = DateTime.UtcNow;
            // The file is looked for under the year and month folders of the UTC date. It must be
            // the only file there, named with the prefix and ending in yyyyMMdd.txt.
            string file = Directory.GetFiles(Path.Combine(logPath, today.ToString("yyyy"), today.ToString("MM"))).Single();
            Assert.StartsWith("test", Path.GetFileName(file));
            Assert.EndsWith(today.ToString("yyyyMMdd") + ".txt", file);
            string text = File.ReadAllText(file);
            Assert.Contains("[" + Logger.Level.Essential + "] [] essential entry", text);
            Assert.DoesNotContain("diagnostic entry", text);
            Directory.Delete(logPath, true);
        }
    }
}
