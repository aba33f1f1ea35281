/*
 * Tests the client library's DAOs, settings, NMEA parsing and job processing against one set of
 * DAOs built in-process. The static Agent class builds every DAO once, in its static constructor,
 * on a fresh temporary base folder, and all test classes share those instances, so data saved by
 * one test is visible to the others. Test parallelisation is off for the assembly because these
 * singletons share one base folder. Where work happens on another thread, such as DAO events or
 * the job processor, Agent.WaitFor polls until the expected state appears.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Xml;
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.DAO;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Settings;
using EncoreClientLibrary.Terminals.GPS;
using EncoreClientLibrary.Types;
using EncoreLibrary.SQLDBs;
using EncoreUtils;
using Xunit;

// The DAOs are process-wide singletons on one base folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EncoreClientLibrary.Tests
{
    /// <summary>
    /// The DAOs built as the mail agent (007) builds them, on a temporary base folder.
    /// </summary>
    internal static class Agent
    {
        /// <summary>
        /// Set once by the static constructor; it also roots the test data, such as backup paths,
        /// auto-save folders and agent settings.
        /// </summary>
        public static readonly string BaseDir;
        public static readonly MailSettingsDAO MailSettings;
        public static readonly ClientUserDataDAO UserData;
        public static readonly ClientNamedUserDAO NamedUsers;
        public static readonly ClientAutoAttachmentDAO AutoAttachments;
        public static readonly ClientAutoSaveDAO AutoSaves;
        public static readonly MailDeliveryFolderDAO MailDeliveryFolders;
        public static readonly IBackupInfoDAO BackupInfo;
        public static readonly IHistory History;
        public static readonly IGpsDataDAO GpsData;
        public static readonly IClientAlerts ClientAlerts;
        public static readonly ITariff Tariffs;
        public static readonly ClientMailbagStorageDAO Mailbags;

        /// <summary>
        /// Runs on the first use of Agent. The base folder is set before any DAO is built, and the
        /// database and configuration pick-up folders are created first; MailSettings comes before
        /// the DAOs that take it.
        /// </summary>
        static Agent()
        {
            BaseDir = Path.Combine(Path.GetTempPath(), "EncoreClientLibraryTests-" + Guid.NewGuid().ToString("N"));
            HelperUtils.SetSystemBaseDir(BaseDir);
            string dbDirectory = HelperUtils.DataBasePath;
            Directory.CreateDirectory(dbDirectory);
            Directory.CreateDirectory(HelperUtils.ClientConfigurationPickUp);

            MailSettings = MailSettingsDAO.GetInstance(EncoreClientSettings.GetDefaultEncoreClientMailSettings(), EncoreClientSettings.GetUpdateSettings());
            UserData = ClientUserDataDAO.GetInstance(MailSettings);
            MailDeliveryFolders = MailDeliveryFolderDAO.GetInstance(MailSettings);
            AutoAttachments = ClientAutoAttachmentDAO.GetInstance(MailSettings);
            AutoSaves = ClientAutoSaveDAO.GetInstance(MailSettings);
            NamedUsers = ClientNamedUserDAO.GetInstance(MailSettings);
            BackupInfo = BackupInfoDAO.GetInstance(Database(dbDirectory, "BackupInfo.db"));
            History = HistoryDAO.GetInstance(Database(dbDirectory, "History.db"), true);
            GpsData = GpsDataDAO.GetInstance(Database(dbDirectory, "GpsData.db"));
            ClientAlerts = ClientAlertsDAO.GetInstance(MailSettings, Database(dbDirectory, "Alerts.db"));
            Tariffs = ClientCommsTariffDAO.GetInstance(MailSettings, Database(dbDirectory, "Tariff.db"), true);
            Mailbags = ClientMailbagStorageDAO.GetInstance(MailSettings);
        }

        /// <summary>
        /// Each database gets its own SQLite file in the given folder.
        /// </summary>
        private static SQLiteDatabase Database(string directory, string file)
        {
            return new SQLiteDatabase("Data Source=" + directory + "\\" + file);
        }

        /// <summary>
        /// The password is "secret-" plus the name, as the authentication tests expect; the user is
        /// read back so the stored ID is filled in.
        /// </summary>
        public static UserData NewUser(string name, int idPolicy = 0)
        {
            string email = name + "@ship.example";
            var user = new UserData(0, name, name, "secret-" + name, new List<string> { email }, email, idPolicy, 0);
            UserData.SaveUser(user);
            return UserData.GetUser(name);
        }

        /// <summary>
        /// Polls every 100 ms for up to 200 tries, about 20 seconds, then asserts once more so a
        /// timeout fails the test.
        /// </summary>
        public static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition());
        }
    }

    public class DaoTests
    {
        /// <summary>
        /// Checks the seeded defaults, then that a settings change raises the version and is listed
        /// in the change summary between the two versions.
        /// </summary>
        [Fact]
        public void MailSettingsAreSeededAndSavesBumpTheVersion()
        {
            Assert.Equal(25, Agent.MailSettings.GetSmtpPort());
            Assert.Equal(1, Agent.MailSettings.GetRegions().Version);
            Assert.Equal("203.0.113.66", Agent.MailSettings.GetRegions().RegionList[0].IPAddresses[0]);

            int version = Agent.MailSettings.GetVersion();
            Agent.MailSettings.SetExportChanges(false);
            Agent.MailSettings.SetSyncActiveDays(11);
            Assert.Equal(11, Agent.MailSettings.GetSyncActiveDays());
            Assert.True(Agent.MailSettings.GetVersion() > version);
            Agent.MailSettings.GetDataUpdateSummary(version, Agent.MailSettings.GetVersion(), out List<DataSynchSummary> summary);
            Assert.Single(summary);
        }

        /// <summary>
        /// Binding port 0 and stopping at once yields a port with no listener, so the test must
        /// find nothing answering there.
        /// </summary>
        [Fact]
        public void IxmerenTestFailsWhereNoStoreAnswers()
        {
            System.Net.Sockets.TcpListener listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Assert.False(Agent.MailSettings.TestIxmeren("127.0.0.1", port));
        }

        [Fact]
        public void UserWithEmailIsSavedAuthenticatedAndFoundByAddress()
        {
            UserData user = Agent.NewUser("alice");
            Assert.True(Agent.UserData.AuthenticateUser("alice", "secret-alice", out string error));
            Assert.False(Agent.UserData.AuthenticateUser("alice", "wrong", out error));
            // The lookup ignores case: the upper-case name finds the lower-case address.
            Assert.True(Agent.UserData.GetUserFromEmailAddress("ALICE@ship.example", out UserData found));
            Assert.Equal(user.IDUserData, found.IDUserData);
            Assert.True(Agent.UserData.IsEmailInUse("alice@ship.example"));

            // Without a named-user store the mail servers' check falls back to the ordinary user.
            Assert.True(new EncoreClientLibrary.MailStore.MailboxUtils(Agent.UserData, Agent.MailSettings).Authenticate("alice", "secret-alice", out ClientNamedUser named));
            Assert.Null(named);
        }

        /// <summary>
        /// The quota reaches the user through the policy ID saved with the user, and then through
        /// the sender address.
        /// </summary>
        [Fact]
        public void PolicyAndOutboundFilterApply()
        {
            Policy policy = new Policy { PolicyName = "Crew" };
            policy.QuotaMessagesValue = 3;
            Agent.UserData.SavePolicy(policy);
            policy = Agent.UserData.GetPolicyByName("Crew");
            Agent.NewUser("bob", policy.IDPolicy);
            Assert.Equal(3, Agent.UserData.GetPolicyForSender("bob@ship.example").QuotaMessagesValue);

            Agent.UserData.SaveOutboundFilter(new OutboundFilter { EmailValue = "*@blocked.example", Allowed = false });
            Agent.UserData.SaveOutboundFilter(new OutboundFilter { EmailValue = "*@small.example", Allowed = true, EnableSizeLimit = true, SizeLimit = 1 });
            // An address matching no filter is delivered; a single blocked address in the
            // semicolon-separated list stops the whole message.
            Assert.True(Agent.UserData.AreRecipientsAllowed("a@other.example", 10).Deliver);
            Assert.False(Agent.UserData.AreRecipientsAllowed("a@other.example;b@blocked.example", 10).Deliver);
            // A size limit of 1 passes 1024 and refuses 1025, so the limit counts in units of
            // 1024.
            Assert.True(Agent.UserData.AreRecipientsAllowed("c@small.example", 1024).Deliver);
            Assert.False(Agent.UserData.AreRecipientsAllowed("c@small.example", 1025).Deliver);
        }

        /// <summary>
        /// Saving a gateway read back from the store updates the same row, which GetGatewayByID
        /// shows by its new port.
        /// </summary>
        [Fact]
        public void GatewaysAreSavedChangedAndDeleted()
        {
            Agent.UserData.SaveGateway(new EncoreClientGateway { GatewayName = "shore", SMTPHost = "localhost", SMTPPort = 2525 });
            EncoreClientGateway gateway = Agent.UserData.GetGateway("shore");
            gateway.SMTPPort = 2526;
            Agent.UserData.SaveGateway(gateway);
            Assert.Equal(2526, Agent.UserData.GetGatewayByID(gateway.IDEncoreClientGateway).SMTPPort);
            Agent.UserData.DeleteGateway(gateway);
            Assert.DoesNotContain(Agent.UserData.GetGatewayList(), g => g.GatewayName == "shore");
        }

        [Fact]
        public void BackupInfoAndScheduleAreKept()
        {
            Agent.BackupInfo.SaveBackupInfo(new BackupInfo { Path = Path.Combine(Agent.BaseDir, "Backups"), BackupDescription = "test" });
            // Single assumes no other test leaves a backup pending.
            BackupInfo pending = Agent.BackupInfo.GetPendingBackupInfoList().Single();
            pending.Pending = false;
            pending.BackupStatus = BackupStatus.Complete;
            Agent.BackupInfo.SaveBackupInfo(pending);
            Assert.Empty(Agent.BackupInfo.GetPendingBackupInfoList());
            Assert.Equal(BackupStatus.Complete, Agent.BackupInfo.GetBackupInfo(pending.IDBackupInfo).BackupStatus);
            // A status change is stored though nothing listens to it.
            pending.BackupStatus = BackupStatus.Failed;
            Agent.BackupInfo.FireOnBackupStatusStateEvent(new BackupStatusHelper { backupInfo = pending });
            Assert.Equal(BackupStatus.Failed, Agent.BackupInfo.GetBackupInfo(pending.IDBackupInfo).BackupStatus);

            // A schedule may not exist yet, in which case a new one is saved.
            BackupSchedule schedule = Agent.BackupInfo.GetBackupSchedule() ?? new BackupSchedule();
            schedule.Enabled = true;
            schedule.Days = 7;
            Agent.BackupInfo.SetBackupSchedule(schedule);
            Assert.Equal(7, Agent.BackupInfo.GetBackupSchedule().Days);
        }

        /// <summary>
        /// Two messages share the first value 42, sizes 2 MiB and 1 MiB. Weekly message limit 5
        /// leaves 5 - 2 = 3; a monthly size limit of 5 leaves 2 MiB and of 10000 leaves 9997 MiB,
        /// so the limit counts in MiB and the result in bytes; a limit of 1 against 2 messages
        /// gives 0, not -1.
        /// </summary>
        [Fact]
        public void HistoryCountsAgainstTheQuota()
        {
            Agent.History.AddClientMessage(new ClientMessage(42, "mts-1", "x@ship.example", "one", DateTime.UtcNow, 2 * 1048576, "y@shore.example", 0));
            Agent.History.AddClientMessage(new ClientMessage(42, "mts-2", "x@ship.example", "two", DateTime.UtcNow, 1048576, "y@shore.example", 1));
            Assert.Equal(3, Agent.History.GetRemainingQuota(42, QuotaLimitType.Messages, QuotaPeriodType.Weekly, 5));
            Assert.Equal(2 * 1048576, Agent.History.GetRemainingQuota(42, QuotaLimitType.Size, QuotaPeriodType.Monthly, 5));
            Assert.Equal(9997L * 1048576, Agent.History.GetRemainingQuota(42, QuotaLimitType.Size, QuotaPeriodType.Monthly, 10000));
            Assert.Equal(0, Agent.History.GetRemainingQuota(42, QuotaLimitType.Messages, QuotaPeriodType.Monthly, 1));
        }

        [Fact]
        public void GpsEntriesAreStoredAndListed()
        {
            DateTime fix = new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc);
            var entry = new GPSEntryClient(true, 51.5, -0.25, fix, fix);
            // The save returns the new row ID and also writes it into the entry.
            int id = Agent.GpsData.SaveGpsEntry(entry);
            Assert.Equal(id, entry.IDGpsEntry);
            GPSEntryClient read = Agent.GpsData.GetGpsEntryByID(id);
            Assert.Equal(-0.25, read.Longitude);
            // Built without a speed, the entry reads back with double.MaxValue as its speed.
            Assert.Equal(double.MaxValue, read.Speed);
            Assert.Equal(fix, read.GpsFixTimeStamp);
            // 51.5 degrees is 51° and 0.5 × 60 = 30 minutes.
            Assert.Equal("51° 30' 00.0\" N", read.LatitudeDMS);
            Assert.Contains(Agent.GpsData.GetGpsEntryListoSendToServer(), e => e.IDGpsEntry == id);
        }

        /// <summary>
        /// Each handler is added twice, so every save must count 2; the counts are raised from
        /// another thread, hence Interlocked and the wait.
        /// </summary>
        [Fact]
        public void DaoEventsReachEverySubscriber()
        {
            int alerts = 0, fixes = 0;
            ClientAlertEventHandler onAlert = (s, e) => Interlocked.Increment(ref alerts);
            GpsDataEventHandler onFix = (s, e) => Interlocked.Increment(ref fixes);
            Agent.ClientAlerts.OnClientAlertEvent += onAlert;
            Agent.ClientAlerts.OnClientAlertEvent += onAlert;
            Agent.GpsData.OnGpsDataEvent += onFix;
            Agent.GpsData.OnGpsDataEvent += onFix;
            try
            {
                Agent.ClientAlerts.SaveClientAlert(new ClientAlert { Recipients = "bridge@ship.example", Enabled = true });
                DateTime fix = new DateTime(2024, 5, 2, 12, 0, 0, DateTimeKind.Utc);
                Agent.GpsData.SaveGpsEntry(new GPSEntryClient(true, 50.5, -1.25, fix, fix));
                Agent.WaitFor(() => alerts == 2 && fixes == 2);
            }
            finally
            {
                Agent.ClientAlerts.OnClientAlertEvent -= onAlert;
                Agent.ClientAlerts.OnClientAlertEvent -= onAlert;
                Agent.GpsData.OnGpsDataEvent -= onFix;
                Agent.GpsData.OnGpsDataEvent -= onFix;
            }
        }

        [Fact]
        public void ClientAlertsTariffsAndMailbagsAreKept()
        {
            var alert = new ClientAlert { Recipients = "ops@shore.example", Enabled = true };
            Agent.ClientAlerts.SaveClientAlert(alert);
            Assert.Equal("ops@shore.example", Agent.ClientAlerts.GetClientAlert(alert.UniqueID).Recipients);

            var tariff = new Tariff(1, Guid.NewGuid().ToString(), "Test tariff", new SettingsStore());
            Agent.Tariffs.SaveTariff(tariff);
            Assert.Equal("Test tariff", Agent.Tariffs.GetTariffByUniqueID(tariff.UniqueID).Description);
            // A rename to a description another tariff holds is refused, and the save says so.
            var other = new Tariff(1, Guid.NewGuid().ToString(), "Other tariff", new SettingsStore());
            Assert.True(Agent.Tariffs.SaveTariff(other) > 0);
            other.Description = "Test tariff";
            Assert.Equal(0, Agent.Tariffs.SaveTariff(other));

            var mailbag = new Mailbag { IDMailbox = 1, MailbagName = "Urgent" };
            mailbag.MaxMessages = 9;
            IMailbagStorageDAO mailbags = Agent.Mailbags;
            mailbags.SaveMailbag(mailbag);
            Mailbag stored = mailbags.GetMailbagByUniqueID(1, mailbag.UniqueID);
            Assert.Equal(9, stored.MaxMessages);
            mailbags.DeleteMailbag(stored);
            // The list is empty only if no other test keeps a mailbag in mailbox 1.
            Assert.Empty(mailbags.GetMailbagList(1));
        }

        [Fact]
        public void AutoSaveAndAutoAttachmentRulesAreKept()
        {
            Agent.AutoSaves.SaveAutoSave(new AutoSave { Folder = Path.Combine(Agent.BaseDir, "Saved"), FromAddr = "a@shore.example", Recipient = "b@ship.example", Subject = "Report", Enabled = true });
            Assert.Contains(Agent.AutoSaves.GetAutoSaveList(true), a => a.Subject == "Report");
            // Sent again by its UniqueID without its row ID, as a remote configuration sends it, the rule changes.
            AutoSave report = Agent.AutoSaves.GetAutoSaveList(true).First(a => a.Subject == "Report");
            Agent.AutoSaves.SaveAutoSave(new AutoSave { UniqueID = report.UniqueID, Folder = report.Folder, FromAddr = report.FromAddr, Recipient = report.Recipient, Subject = "Noon report", Enabled = true });
            Assert.Equal("Noon report", Agent.AutoSaves.GetAutoSaveByUniqueID(report.UniqueID).Subject);

            string folder = Path.Combine(Agent.BaseDir, "Outgoing");
            Agent.AutoAttachments.SaveAutoAttachment(new AutoAttachment { Folder = folder, FromAddr = "a@ship.example", Recipient = "b@shore.example", MultipleItemHandling = MultipleFileHandling.SingleEmail, Enabled = true });
            Assert.True(Agent.AutoAttachments.DoesAutoAttachmentFolderExist(folder));
            Assert.Equal(MultipleFileHandling.SingleEmail, Agent.AutoAttachments.GetAutoAttachment(folder).MultipleItemHandling);
        }

        [Fact]
        public void NamedUserIsAssignedAndAuthenticated()
        {
            // A named user gets an e-mail address and is assigned to the mailbox of an ordinary
            // user, found first through the assignment list.
            UserData mailbox = Agent.NewUser("carol");
            var namedUser = new ClientNamedUser { FirstName = "Carol", LastName = "Deck", Username = "cdeck", Password = "pw-1", Policy = "" };
            var email = new ClientNamedUserEmail { NamedUserUniqueID = namedUser.UniqueID, EmailAddress = "cdeck@ship.example", NewEmail = true };
            namedUser.PrimaryEmailUniqueID = email.UniqueID;
            var assignments = new List<ClientNamedUserAssignment> { new ClientNamedUserAssignment { UniqueID = namedUser.UniqueID, MailboxUsername = "carol" } };
            List<UserData> onboard = Agent.UserData.GetNamedUserAssignedUserData(assignments);
            Assert.Equal(mailbox.IDUserData, onboard.Single().IDUserData);

            Assert.True(Agent.NamedUsers.AssignNamedUser(namedUser, new List<ClientNamedUserEmail> { email }, assignments, onboard));
            Assert.True(Agent.NamedUsers.GetNamedUserFromEmailAddress("cdeck@ship.example", out ClientNamedUser found));
            Assert.Equal("carol", Agent.NamedUsers.GetNamedUserAssignments(found.UniqueID).Single().MailboxUsername);
            Assert.True(Agent.NamedUsers.AuthenticateNamedUser("cdeck", "pw-1", out string error));
            Assert.False(Agent.NamedUsers.AuthenticateNamedUser("cdeck", "pw-2", out error));
            // A second named user under a name already taken is not saved.
            var twin = new ClientNamedUser { FirstName = "Carl", LastName = "Deck", Username = "cdeck", Password = "pw-3", Policy = "", PrimaryEmailUniqueID = email.UniqueID };
            // The twin has the username of the one saved above, so AssignNamedUser returns false.
            Assert.False(Agent.NamedUsers.AssignNamedUser(twin, new List<ClientNamedUserEmail>(), new List<ClientNamedUserAssignment>(), onboard));
        }

        /// <summary>
        /// A user that has come through the DataContractSerializer, as a WCF call delivers it, must
        /// still encrypt and decrypt its password back to the same text.
        /// </summary>
        [Fact]
        public void NamedUserReceivedOverWcfEncryptsItsPassword()
        {
            var serializer = new DataContractSerializer(typeof(ClientNamedUser));
            var stream = new MemoryStream();
            serializer.WriteObject(stream, new ClientNamedUser { Username = "dfield", Password = "pw-3" });
            stream.Position = 0;
            var received = (ClientNamedUser)serializer.ReadObject(stream);
            received.EncryptPassword();
            received.DecryptPassword();
            Assert.Equal("pw-3", received.Password);
        }
    }

    public class SettingsTests
    {
        [Fact]
        public void AgentSettingsFileGetsAnAgentIdAndLocalValuesWin()
        {
            // The settings path is set before the first read, which creates AgentSettings.xml
            // there with a new AgentID.
            AgentSettingsDAO agentSettings = AgentSettingsDAO.GetInstance();
            agentSettings.SettingsPath = Path.Combine(Agent.BaseDir, "Agent");
            var local = new EncoreCommonAgentSettings(agentSettings.GetLocalAgentSettings());
            Assert.True(Guid.TryParse(local.AgentID, out _));
            Assert.True(File.Exists(Path.Combine(Agent.BaseDir, "Agent", "AgentSettings.xml")));

            local.Settings["Colour"] = "local";
            agentSettings.SetLocalAgentSettings(local.Settings);
            agentSettings.SetSharedPath(Path.Combine(Agent.BaseDir, "Shared"));
            agentSettings.SetSharedAgentSettings(new SettingsCollection { { "Colour", "shared" }, { "Shape", "round" } });
            // The merge takes a local value over the shared one for the same key, keeps
            // shared-only keys, and carries the local AgentID.
            SettingsCollection merged = agentSettings.GetAgentSettings();
            Assert.Equal("local", merged["Colour"]);
            Assert.Equal("round", merged["Shape"]);
            Assert.Equal(local.AgentID, merged[EncoreCommonAgentSettings.AGENTID]);
        }

        [Fact]
        public void SettingsStoreKeepsTypedValuesAndDefaults()
        {
            var store = new SettingsStore();
            store.SetValue("Port", 2525);
            store.SetValue("Ratio", 1.5);
            store.SetValue("On", true);
            store.SetValue("When", new DateTime(2024, 3, 5, 14, 3, 7));
            // The list and path values hold < and &, which the XML round trip must keep as text.
            store.SetValue("Names", new List<string> { "a", "b<c" });
            store.SetValue("Empty", string.Empty);
            store.SetValue("Path", "Q&A <b>");

            var copy = new SettingsStore();
            copy.LoadFromXML(store.SaveToXML());
            Assert.Equal(2525, copy.GetInt32("Port"));
            Assert.Equal(1.5, copy.GetDouble("Ratio"));
            Assert.True(copy.GetBool("On"));
            Assert.Equal(new DateTime(2024, 3, 5, 14, 3, 7), copy.GetDateTime("When"));
            Assert.Equal(new List<string> { "a", "b<c" }, copy.GetStringList("Names"));
            Assert.Equal("Q&A <b>", copy.GetString("Path"));
            // A missing key, empty text and bad text all give the default.
            Assert.Equal(7, copy.GetInt32("Missing", 7));
            Assert.Equal(7, copy.GetInt32("Empty", 7));
            // A string list cannot be read as a number, so the default comes back.
            Assert.Equal(7u, copy.GetUInt32("Names", 7));
            Assert.True(copy.GetBool("Empty", true));
        }

        [Fact]
        public void NmeaSentencesBecomeAFix()
        {
            // The two sentences differ only in their checksum; *18 matches the XOR of the
            // characters between $ and *, and *2C does not.
            Assert.True(NMEAParser.ValidateChecksum("$GPGLL,5133.8262,N,00005.4050,W,134731.74,A*18"));
            Assert.False(NMEAParser.ValidateChecksum("$GPGLL,5133.8262,N,00005.4050,W,134731.74,A*2C"));

            // RMC gives position and time, VTG course and speed; the VTG values win, since 229.88
            // and 15.43 from RMC lose to 54.7 and 5.5 knots.
            GPSEntryClient fix = NMEAParser.ConvertNMEA(new[]
            {
                "$GPRMC,094334.64,A,2251.93819,S,04210.23594,E,15.43,229.88,140816,3.62,E*7A",
                "$GPVTG,054.7,T,034.4,M,005.5,N,010.2,K*48"
            });
            Assert.True(fix.DataValid);
            // South makes latitude negative: -(22 + 51.93819 / 60) = -22.8656; longitude 42 +
            // 10.23594 / 60 = 42.1706.
            Assert.Equal(-22.8656, fix.Latitude, 4);
            Assert.Equal(42.1706, fix.Longitude, 4);
            // The fraction of a second in the time field is dropped.
            Assert.Equal(new DateTime(2016, 8, 14, 9, 43, 34, DateTimeKind.Utc), fix.GpsFixTimeStamp);
            Assert.Equal(54.7, fix.Course);
            Assert.Equal(5.5, fix.Speed);

            // Without a fix a receiver sends empty fields: the entry is filled in but not valid.
            fix = NMEAParser.ConvertNMEA("$GPRMC,094334.64,V,,,,,,,140816,,,N*7C");
            Assert.False(fix.DataValid);
            Assert.Equal(0, fix.Latitude);
            Assert.Equal(new DateTime(2016, 8, 14, 9, 43, 34, DateTimeKind.Utc), fix.GpsFixTimeStamp);
            Assert.Equal(0, NMEAParser.ConvertNMEA("$GPGLL,,,,,,V,N*64").Longitude);
            // A stationary unit sends VTG without a course.
            Assert.Equal(0, NMEAParser.ConvertNMEA("$GPVTG,,T,,M,0.00,N,0.00,K,N*2C").Course);
        }
    }

    public class JobTests
    {
        [Fact]
        public void RemoteConfigurationJobIsProcessedIntoAResult()
        {
            // Only the parts this job uses are passed; the unneeded ones are null.
            ClientJobProcessor processor = ClientJobProcessor.GetInstance(Agent.UserData, null, Agent.MailSettings, Agent.Mailbags,
                Agent.Tariffs, null, Agent.BackupInfo, Agent.ClientAlerts, Agent.UserData, Agent.AutoAttachments, Agent.AutoSaves,
                Agent.NamedUsers, Agent.MailDeliveryFolders);
            // Backslashes are turned into forward slashes so the path also works where the
            // separator is a slash.
            string configDir = Path.Combine(Agent.MailSettings.GetEncoreClientMailMsgPickUpBaseDir().Replace('\\', '/'), "Config");
            // The job file name starts with a fourteen-digit timestamp followed by a GUID.
            string job = "20240131235959-" + Guid.NewGuid();
            File.WriteAllText(Path.Combine(configDir, "Pickup", job + ".xml"),
                "<Job uniqueid=\"u-1\"><PutUserData><UserData tasktype=\"Insert\"><Username>dave</Username>" +
                "<Password>pw</Password><PrimaryEmail>dave@ship.example</PrimaryEmail><Email>dave@ship.example</Email>" +
                "<Gateway>default</Gateway></UserData></PutUserData></Job>");
            // The HDR header lists the job's XML file by name, telling the processor which file
            // belongs to the job.
            File.WriteAllText(Path.Combine(configDir, "Pickup", job + ".HDR"),
                "<Header subject=\"\"><File sequence=\"0\" filename=\"" + job + ".xml\" /></Header>");

            processor.Start();
            try
            {
                string results = Path.Combine(configDir, "Results");
                // The HDR in Results is written when the result is ready, so the test waits on it
                // before reading the XML.
                Agent.WaitFor(() => Directory.GetFiles(results, "*.HDR").Length > 0);
                // The result file ends with the job's uniqueid attribute.
                string result = Directory.GetFiles(results, "*-u-1.XML").Single();
                var xdResult = new XmlDocument();
                xdResult.Load(result);
                Assert.Equal("1", xdResult.SelectSingleNode("/Results/PutUserData/@success").Value);
                Assert.Equal(Path.GetFileNameWithoutExtension(result) + ".HDR", Path.GetFileName(Directory.GetFiles(results, "*.HDR").Single()));
                Assert.NotNull(Agent.UserData.GetUser("dave"));
                // Processing removes both the job and its header from Pickup.
                Assert.Empty(Directory.GetFiles(Path.Combine(configDir, "Pickup")));
            }
            finally
            {
                processor.Stop();
            }
        }

        /// <summary>
        /// An auto-save rule turned into a job XML node and back must keep its match and
        /// file-handling choices.
        /// </summary>
        [Fact]
        public void AutoSaveRuleKeepsItsChoicesThroughAJob()
        {
            var rule = new AutoSave { Folder = "Saved", FromAddr = "a@shore.example", Recipient = "b@ship.example", Subject = "Report",
                SubjectMatchType = SubjectMatching.Matches, ExistingFileHandling = ExistingFileHandling.Rename };
            var read = new AutoSave();
            JobHelpers.XMLNodeToAutoSave(JobHelpers.AutoSaveToXMLNode(rule, new XmlDocument()), ref read);
            Assert.Equal(SubjectMatching.Matches, read.SubjectMatchType);
            Assert.Equal(ExistingFileHandling.Rename, read.ExistingFileHandling);
        }

        [Fact]
        public void AgentDiscoveryIsAnsweredOnLoopback()
        {
            // The server is started on the two ports the client then uses, and it must answer from
            // this machine with its machine name.
            var server = new EncoreUDPServer(50230, 50231);
            Assert.True(server.Start());
            try
            {
                EncoreAgentList agents = EncoreUDPClient.FindEncoreAgents("127.0.0.1", 50230, 50231);
                Assert.Contains(agents, a => a.MachineName == Environment.MachineName);
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
