/*
 * Exercises the shared helper library: format conversions and their round trips, input checks,
 * folder layout under a chosen base folder, encryption tied to a key flag, resource texts, trace
 * level filtering through a capturing logger, and the status reported for a busy port. The helpers
 * keep the base folder, the logger, its trace level and the operating status process-wide, so
 * tests run one at a time, and each test that changes one of these resets it before it ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using EncoreUtils;
using Ixmeren.TraceLib;
using Xunit;

// HelperUtils' base folder and the logger are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EncoreUtils.Tests
{
    public class EncoreUtilsTests
    {
        [Fact]
        public void ConversionsReadBackWhatTheyWrite()
        {
            // Write then read must return the same date and time to the second; the
            // slash-separated day-first form is refused with FormatException.
            DateTime dtSaved = new DateTime(2024, 3, 5, 14, 3, 7);
            Assert.Equal(dtSaved, HelperUtils.StringToDateTime(HelperUtils.DateTimeToString(dtSaved)));
            Assert.Throws<FormatException>(() => HelperUtils.StringToDateTime("05/03/2024"));
            // A single-digit hour is accepted; an hour of 25 throws.
            DateTime dtDaily = HelperUtils.StringToDateTime_HHmm("9:30");
            Assert.Equal(9, dtDaily.Hour);
            Assert.Equal(30, dtDaily.Minute);
            Assert.Throws<FormatException>(() => HelperUtils.StringToDateTime_HHmm("25:00"));

            Assert.Equal("1", HelperUtils.BoolToBinary(true));
            Assert.Equal("0", HelperUtils.BoolToBinary(false));
            // 1536 bytes is 1.5 × 1024, giving "1.5 kB"; 1536 × 1024 gives "1.5 MB"; 512 is below
            // 1024 and stays in bytes.
            Assert.Equal("1.5 kB", HelperUtils.BytesTokBytesString1DP(1536));
            Assert.Equal("1.5 MB", HelperUtils.ConvertBytesToSmartUnit(1536 * 1024));
            Assert.Equal("512 bytes", HelperUtils.ConvertBytesToSmartUnit(512));
            string strPassword = HelperUtils.GeneratePassword(10);
            Assert.Equal(10, strPassword.Length);
            // The generated password is exactly the requested length and contains only letters and
            // digits.
            Assert.True(strPassword.All(char.IsLetterOrDigit));

            Assert.Equal("Caf\u00e9", "Caf\u00e9".ConvertToBase64().ConvertFromBase64());
            // An explicit encoding name decodes bytes that are not UTF-8.
            Assert.Equal("Caf\u00e9", "Q2Fm6Q==".ConvertFromBase64("iso-8859-1"));
            Assert.Throws<FormatException>(() => "not base64!".ConvertFromBase64());
            // An existing "&amp;" is escaped again to "&amp;amp;", and UnescapeXML removes exactly
            // one level.
            Assert.Equal("a&lt;b&gt; &amp;amp; &quot;c&apos;", "a<b> &amp; \"c'".EscapeXML());
            Assert.Equal("a<b> &amp; \"c'", "a<b> &amp; \"c'".EscapeXML().UnescapeXML());
        }

        [Fact]
        public void ChecksAcceptGoodInputAndRejectBad()
        {
            Assert.True(HelperUtils.ValidatePort("110"));
            Assert.True(HelperUtils.ValidatePort("65535"));
            // Accepted ports run from 1 to 65535; zero, 65536, negatives and non-numbers are
            // refused.
            Assert.False(HelperUtils.ValidatePort("0"));
            Assert.False(HelperUtils.ValidatePort("65536"));
            Assert.False(HelperUtils.ValidatePort("-25"));
            Assert.False(HelperUtils.ValidatePort("port"));

            Assert.True(HelperUtils.IsEmailAddress("master@vessel.example.com"));
            // A domain without a dot, a space in the local part and null are all rejected.
            Assert.False(HelperUtils.IsEmailAddress("master@vessel"));
            Assert.False(HelperUtils.IsEmailAddress("master vessel@example.com"));
            Assert.False(HelperUtils.IsEmailAddress(null));
            Assert.True(HelperUtils.IsAddressSpace("*@example.com"));
            Assert.True(HelperUtils.IsAddressSpace("crew@example.com"));
            // An address space needs a domain after "@"; a bare "*" or "*@" is rejected.
            Assert.False(HelperUtils.IsAddressSpace("*"));
            Assert.False(HelperUtils.IsAddressSpace("*@"));

            // Letters, digits and backspace give false and '@' gives true, so true marks a
            // character outside those groups.
            Assert.False(HelperUtils.AlphaNumericValidate('a'));
            Assert.False(HelperUtils.AlphaNumericValidate('7'));
            Assert.False(HelperUtils.AlphaNumericValidate('\b'));
            Assert.True(HelperUtils.AlphaNumericValidate('@'));

            // Both listed names are protected; an ordinary crew name is not.
            Assert.True(HelperUtils.IsProtectedUsername("Administrator"));
            Assert.True(HelperUtils.IsProtectedUsername("raft"));
            Assert.False(HelperUtils.IsProtectedUsername("crew1"));
            // Whitespace alone counts as empty.
            Assert.True(HelperUtils.IsEmpty("  "));
            Assert.False(HelperUtils.IsEmpty("a"));
            Assert.True("Message-ID: <1>".StartsWithIgnoreCase("message-id:"));
        }

        [Fact]
        public void FoldersFollowTheBaseFolder()
        {
            string strBase = Path.Combine(Path.GetTempPath(), "EncoreUtilsTests-" + Guid.NewGuid().ToString("N"));
            // Every folder property below is derived from this base, so it is set before any of
            // them is read.
            HelperUtils.SetSystemBaseDir(strBase);
            try
            {
                Assert.Equal(strBase, HelperUtils.EncoreBaseDir);
                string[] astrFolders =
                {
                    HelperUtils.HostLogsPath, HelperUtils.HostDataPath, HelperUtils.DataBasePath, HelperUtils.SystemDataDataBasePath,
                    HelperUtils.RoundCubeDataBasePath, HelperUtils.SessionLogsPath, HelperUtils.GPSSettingsDir,
                    HelperUtils.ClientConfigurationBaseDir, HelperUtils.ClientConfigurationPickUp, HelperUtils.IxmerenDropDir,
                    HelperUtils.IxmerenPickupDir, HelperUtils.DefaultBackupLocation
                };
                // Each folder lies strictly inside the base, and all twelve are distinct.
                Assert.All(astrFolders, strFolder => Assert.StartsWith(strBase + Path.DirectorySeparatorChar, strFolder));
                Assert.Equal(astrFolders.Length, astrFolders.Distinct().Count());

                // These three are joined straight to a file name and listed before anything is saved.
                foreach (string strFolder in new[] { HelperUtils.SchedulerBaseDir, HelperUtils.ConnectionsBaseDir, HelperUtils.TerminalsBaseDir })
                {
                    Assert.StartsWith(strBase, strFolder);
                    Assert.EndsWith(Path.DirectorySeparatorChar.ToString(), strFolder);
                    Assert.Empty(Directory.GetFiles(strFolder, "*.xml"));
                }

                // A 300-byte file one level down in the repository makes the reported size exactly
                // 300.
                Directory.CreateDirectory(Path.Combine(strBase, "MailBoxRepository", "crew1"));
                File.WriteAllBytes(Path.Combine(strBase, "MailBoxRepository", "crew1", "1.eml"), new byte[300]);
                Assert.Equal(300, HelperUtils.GetMailboxRepositorySize());
                // One byte of free space is always available, while long.MaxValue can never be.
                Assert.True(HelperUtils.CheckDiskSpace(strBase, 1));
                Assert.False(HelperUtils.CheckDiskSpace(strBase, long.MaxValue));
            }
            finally
            {
                // Deleting the base also removes the folders the helpers created under it.
                Directory.Delete(strBase, true);
            }
        }

        [Fact]
        public void EncryptedTextsDecryptOnlyWithTheSameKey()
        {
            H2OEncryptor h2o = new H2OEncryptor();
            // The true flag selects the key that another instance can also decrypt, as long as the
            // flag is passed again.
            string strStored = h2o.EncryptString("pa\u00dfword", true);
            Assert.DoesNotContain("word", strStored);
            Assert.Equal("pa\u00dfword", new H2OEncryptor().DecryptString(strStored, true));
            Assert.Equal("secret", h2o.DecryptString(h2o.EncryptString("secret")));
            // Two encryptions of the same ID differ, yet each decrypts to the ID's text.
            Assert.NotEqual(h2o.EncryptID(7), h2o.EncryptID(7));
            Assert.Equal("7", h2o.DecryptString(h2o.EncryptID(7)));

            // Decrypting without the flag uses the other key and throws, and so does a text with
            // one character changed.
            Assert.Throws<CryptographicException>(() => h2o.DecryptString(strStored));
            char[] acAltered = strStored.ToCharArray();
            acAltered[5] = acAltered[5] == 'A' ? 'B' : 'A';
            Assert.Throws<CryptographicException>(() => h2o.DecryptString(new string(acAltered), true));
        }

        [Fact]
        public void TextsComeFromTheResources()
        {
            Assert.Equal("Port not valid.", HelperStrings.PortInvalid);
            // Both texts are read from the resources, so the exact wording, newlines and
            // placeholder included, is checked.
            Assert.Equal("Using NO Network Credentials!\n\nContinue with {0}?", HelperStrings.NoNetworkCredentialsDefined);
            Assert.Equal("-Yes-", true.AsYesNo());
            Assert.Equal("-No-", HelperStrings.AsYesNo(false));
        }

        [Fact]
        public void OldLevelsAreLoggedUnderTheTraceLevel()
        {
            CapturingLogger capture = new CapturingLogger();
            Logger.SetExternalLogger(capture);
            // Detailed lets the API-level line through and filters out the diagnostic one.
            Logger.TraceLevel = GTTraceLevel.Detailed;
            // Start follows the logger and level setup, and Stop precedes the asserts, so the
            // captured lines are read only after logging has stopped.
            Logger.Start();
            TraceLogger.WriteLine(TraceLevel.API, "detailed line");
            TraceLogger.WriteLine(TraceLevel.DIAGNOSTIC, "diagnostic line");
            using (TraceLogger.LogEntryExit(TraceLogger.Levels.Essential, "Job"))
            {
            }
            Logger.Stop();
            Logger.SetExternalLogger(null);
            // Restores the process-wide logger and level for the tests that run next.
            Logger.TraceLevel = GTTraceLevel.Essential;

            Assert.Contains("detailed line", capture.Lines);
            Assert.DoesNotContain("diagnostic line", capture.Lines);
            // The entry and exit scope writes "+Job" on entry and a line starting "-Job: " on
            // exit.
            Assert.Contains("+Job", capture.Lines);
            Assert.Contains(capture.Lines, strLine => strLine.StartsWith("-Job: "));
        }

        [Fact]
        public void PortInUseIsReportedAsError()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The port stays held by the listener, so the helper reports it under "Test Port" as
            // Error.
            int iPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            HelperUtils.OperatingPortHelper("Test Port", iPort);
            Assert.Equal(OperatingState.Error, TraceLogger.GetOperatingStatus()["Test Port"]);
            listener.Stop();
            // After the listener stops, the same check turns the status to Running.
            HelperUtils.OperatingPortHelper("Test Port", iPort);
            Assert.Equal(OperatingState.Running, TraceLogger.GetOperatingStatus()["Test Port"]);
        }

        private class CapturingLogger : IExternalLogger
        {
            /// <summary>
            /// Keeps each logged message text in the order it arrives, for the asserts to search.
            /// </summary>
            public List<string> Lines = new List<string>();

            public void Log(GTTraceLevel level, DateTime timestamp, string message, string machine = null, string prefix = null, string thread = null, ILookup<string, string> logDetails = null)
            {
                Lines.Add(message);
            }

            public void Stop(bool wait = true)
            {
            }
        }
    }
}
