/*
 * End-to-end tests of the mail service, run as a separate mono process on a temporary base folder.
 * The MailService fixture waits for the process output to report the named user host open and
 * saves a test user through the user data client. It ends the process by writing "quit /y" to its
 * standard input. Tests talk to the service over WCF, by dropping files into its pickup folders,
 * over SMTP and over UDP, then poll folders for the files it writes. Some tests build the mail
 * settings DAO in this process on the same folder and run the store, auto attachment and agent
 * code directly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Reflection;
using System.Threading;
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.DAO;
using EncoreClientLibrary.MailStore;
using EncoreClientLibrary.Types;
using EncoreClientLibraryWCF;
using EncoreUtils;
using MimeKit;
using Xunit;

// One mail service (fixed WCF and UDP ports) serves every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EncoreClientMail.Tests
{
    /// <summary>
    /// The mail service started as a user starts it (EncoreClientMail.exe /d /BASE:dir) on a temporary
    /// base folder, with one local user "bob" saved through the user data host; "quit /y" ends it.
    /// </summary>
    public sealed class MailService : IDisposable
    {
        /// <summary>
        /// The GUID keeps each run's base folder separate from every other run.
        /// </summary>
        public readonly string BaseDir = Path.Combine(Path.GetTempPath(), "EncoreClientMailTests-" + Guid.NewGuid().ToString("N"));
        public readonly EncoreUserDataClient UserData;
        private readonly Process _process;

        public MailService()
        {
            // Set by the output handler once the service reports that its named user host is open.
            var opened = new ManualResetEvent(false);
            var start = new ProcessStartInfo("mono", "EncoreClientMail.exe /d /BASE:" + BaseDir)
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            // Asks Mono to map file paths without regard to case.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            _process = Process.Start(start);
            // The handler is attached before BeginOutputReadLine, so no output line is read before
            // it can be seen.
            _process.OutputDataReceived += (sender, e) => { if (e.Data != null && e.Data.Contains("NamedUserWCF - opened")) opened.Set(); };
            _process.BeginOutputReadLine();
            try
            {
                // Waits up to 120 seconds for the hosts to open.
                Assert.True(opened.WaitOne(120000), "the service hosts did not open");
                UserData = EncoreUserDataClient.GetInstance("System Data");
                UserData.Start();
                UserData.SaveUser(new UserData(0, "bob", "bob", "secret-bob", new List<string> { "bob@ship.example" }, "bob@ship.example", 0, 0));
            }
            catch
            {
                // The process is killed before rethrowing, because Dispose is never reached for a
                // fixture whose constructor threw.
                _process.Kill();
                throw;
            }
        }

        public string Folder(params string[] parts)
        {
            // The parts are joined into a path relative to the service's base folder.
            return Path.Combine(BaseDir, Path.Combine(parts));
        }

        /// <summary>
        /// Puts a message into the MTA's inbox the way the SMTP server stores one: x-sender and
        /// x-receiver lines, then the message, renamed from ".$$$" to ".eml" once written.
        /// </summary>
        public void Submit(string from, string to)
        {
            // The message is written under ".$$$" and renamed only once complete, so the MTA never
            // picks up a half-written ".eml".
            string fileName = Folder("ClientMail", "RouterMsg", "SmtpRx." + Guid.NewGuid().ToString() + ".$$$");
            File.WriteAllText(fileName, "X-Sender: " + from + "\r\nX-Receiver: " + to + "\r\nFrom: " + from + "\r\nTo: " + to
                + "\r\nSubject: Test\r\nMessage-ID: <" + Guid.NewGuid().ToString("N") + "@ship.example>\r\nDate: "
                + DateTime.UtcNow.ToString("r") + "\r\n\r\nHello\r\n");
            File.Move(fileName, Path.ChangeExtension(fileName, "eml"));
        }

        /// <summary>
        /// The mail settings in this process, on the service's base folder: the service runs its mail store only
        /// with a valid licence key, so a test runs the parts that come after that check here, on the same folders.
        /// </summary>
        public MailSettingsDAO LocalSettings()
        {
            HelperUtils.SetSystemBaseDir(BaseDir);
            Directory.CreateDirectory(HelperUtils.DataBasePath);
            return MailSettingsDAO.GetInstance(EncoreClientSettings.GetDefaultEncoreClientMailSettings(), EncoreClientSettings.GetUpdateSettings());
        }

        public static string[] WaitForFiles(string folder, string pattern, int count = 1)
        {
            // Waits up to 300 × 100 ms, about 30 seconds, for the folder to exist and hold count
            // matching files. It returns whatever is there, so callers assert the count
            // themselves.
            for (int i = 0; i < 300 && (!Directory.Exists(folder) || Directory.GetFiles(folder, pattern).Length < count); i++)
                Thread.Sleep(100);
            return Directory.GetFiles(folder, pattern);
        }

        public void Dispose()
        {
            _process.StandardInput.WriteLine("quit /y");
            // Allows 60 seconds for a clean exit after "quit /y".
            bool exited = _process.WaitForExit(60000);
            if (!exited)
                _process.Kill();
            Assert.True(exited, "quit /y did not stop the service");
        }
    }

    [CollectionDefinition("Mail service")]
    public class MailServiceCollection : ICollectionFixture<MailService> { }

    [Collection("Mail service")]
    public class EncoreClientMailTests
    {
        private readonly MailService _service;

        public EncoreClientMailTests(MailService service)
        {
            _service = service;
        }

        [Fact]
        public void HostsAnswerForUserDataAndMailSettings()
        {
            // The service creates this running marker under its data folder.
            Assert.True(File.Exists(_service.Folder("Data", "EncoreClientMail", "EncoreClientMail-Running")));
            Assert.True(_service.UserData.GetUserFromEmailAddress("bob@ship.example", out UserData bob));
            Assert.Equal("bob", bob.UserName);

            EncoreMailSettingsClientN settings = EncoreMailSettingsClientN.GetInstance("System Settings");
            settings.Start();
            Assert.EndsWith("RouterMsg", settings.GetEncoreClientMailRouterMsgPickUpDir());
        }

        [Fact]
        public void MailForLocalUserGoesToTheMailStorePickup()
        {
            _service.Submit("alice@shore.example", "bob@ship.example");
            // Exactly one delivery file named for the local user must appear in the mail store
            // pickup.
            Assert.Single(MailService.WaitForFiles(_service.Folder("ClientMail", "MailDeliveryMsg"), "bob@*.EML"));
        }

        [Fact]
        public void MailForUnknownExternalAddressGoesToTheCommsPickup()
        {
            _service.Submit("bob@ship.example", "carol@shore.example");
            // An address with no local user is handed to comms; at least one outgoing message must
            // name the recipient.
            Assert.Contains(MailService.WaitForFiles(_service.Folder("ClientComms", "CommsMsg"), "*.EML"), f => File.ReadAllText(f).Contains("carol@shore.example"));
        }

        [Fact]
        public void MessageTheMtaCannotLockIsLeftUntouched()
        {
            string inbox = _service.Folder("ClientMail", "RouterMsg");
            string message = Path.Combine(inbox, "SmtpRx." + Guid.NewGuid().ToString() + ".eml");
            // A folder holds the name the MTA renames the message to when it locks it ("<file>.MTA"), so the lock fails.
            Directory.CreateDirectory(message + ".MTA");
            File.WriteAllText(message, "X-Sender: alice@shore.example\r\nX-Receiver: dora@shore.example\r\nFrom: alice@shore.example\r\nTo: dora@shore.example\r\nSubject: Test\r\n\r\nHello\r\n");
            try
            {
                // A later message is routed, so the MTA has been past the one it could not lock.
                _service.UserData.SaveUser(new UserData(0, "ivan", "ivan", "secret-ivan", new List<string> { "ivan@ship.example" }, "ivan@ship.example", 0, 0));
                _service.Submit("alice@shore.example", "ivan@ship.example");
                Assert.Single(MailService.WaitForFiles(_service.Folder("ClientMail", "MailDeliveryMsg"), "ivan@*.EML"));

                // The unlocked message must still be there, with no ".XML" written beside it.
                Assert.True(File.Exists(message));
                Assert.False(File.Exists(message + ".XML"), "the MTA processed a message it had not locked");
            }
            finally
            {
                // Cleanup runs even if an assertion failed, so the blocking folder does not affect
                // later tests.
                File.Delete(message);
                Directory.Delete(message + ".MTA");
            }
        }

        [Fact]
        public void MailLeftForTheMtaBySmtpAndAutoAttachmentIsRoutedWithItsFrom()
        {
            _service.UserData.SaveUser(new UserData(0, "dave", "dave", "secret-dave", new List<string> { "dave@ship.example" }, "dave@ship.example", 0, 0));
            MailSettingsDAO settings = _service.LocalSettings();
            // Binding to port 0 lets the system choose a free port. The listener is stopped before
            // the store starts, so the store's SMTP server can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            settings.SetSmtpPort(((IPEndPoint)listener.LocalEndpoint).Port);
            listener.Stop();
            // TLS is turned off to match the plain connection the SMTP client opens below.
            settings.SetEnableTLS(false);
            settings.SetEncoreServices(EncoreServicesEnum.SMTP);
            ClientUserDataDAO users = ClientUserDataDAO.GetInstance(settings);
            MailDeliveryFolderDAO folders = MailDeliveryFolderDAO.GetInstance(settings);
            MailStore store = MailStore.GetInstance(settings, users, folders, ClientNamedUserDAO.GetInstance(settings));
            // A user whose mailbox the store made on the user's event, with a sub-folder added on disk before the start.
            users.SaveUser(new UserData(0, "gina", "gina", "secret-gina", new List<string> { "gina@ship.example" }, "gina@ship.example", 0, 0));
            int gina = users.GetUser("gina").IDUserData;
            // Waits up to 30 seconds for the store to create the user's mailbox in response to the
            // user event.
            for (int i = 0; i < 300 && folders.GetUserFolders(gina).Count == 0; i++)
                Thread.Sleep(100);
            // This folder exists only on disk, so it appears in the folder list only if Start
            // reads the disk.
            Directory.CreateDirectory(Path.Combine(settings.GetMailBoxRepositoryBaseFolder(), "gina", "Inbox", "Work"));
            store.Start();
            try
            {
                // After Start the store lists the on-disk sub-folder as "Inbox.Work" after
                // "Inbox".
                Assert.Equal(new[] { "Inbox", "Inbox.Work" }, folders.GetUserFolders(gina).Select(f => f.FolderName));
                using (var client = new MailKit.Net.Smtp.SmtpClient())
                {
                    client.Connect("127.0.0.1", settings.GetSmtpPort(), MailKit.Security.SecureSocketOptions.None);
                    client.Send(new MimeMessage(new[] { MailboxAddress.Parse("captain@shore.example") }, new[] { MailboxAddress.Parse("dave@ship.example") }, "By SMTP", new TextPart("plain") { Text = "Hello" }));
                    client.Disconnect(true);
                }
            }
            finally
            {
                // Stopped in finally so its SMTP port is released even when the send fails.
                store.Stop();
            }
            string folder = Directory.CreateDirectory(_service.Folder("Outgoing")).FullName;
            File.WriteAllText(Path.Combine(folder, "noon.txt"), "Noon position");
            // Single-email handling with a delete action sends the folder's file as one message to
            // the local user.
            new AutoAttachmentProcessor(settings, new List<AutoAttachment> { new AutoAttachment { Folder = folder, FromAddr = "office@shore.example", Recipient = "dave@ship.example",
                Subject = "Noon report", MultipleItemHandling = MultipleFileHandling.SingleEmail, PostSendAction = PostSendAction.Delete } }).Process();

            // Waits for both the SMTP message and the auto attachment message; each must keep its
            // own From once routed.
            string[] delivered = MailService.WaitForFiles(_service.Folder("ClientMail", "MailDeliveryMsg"), "dave@*.EML", 2).Select(File.ReadAllText).ToArray();
            Assert.Contains(delivered, text => text.Contains("\r\nFrom: captain@shore.example\r\n") && text.Contains("Subject: By SMTP"));
            Assert.Contains(delivered, text => text.Contains("\r\nFrom: office@shore.example\r\n") && text.Contains("Subject: Noon report"));
        }

        [Fact]
        public void AutoAttachmentKeepsAFileItCouldNotSend()
        {
            MailSettingsDAO settings = _service.LocalSettings();
            string folder = Directory.CreateDirectory(_service.Folder("Unsent")).FullName;
            string file = Path.Combine(folder, "log.txt");
            // The file is still being written by its program, so the job cannot read it.
            using (new FileStream(file, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                new AutoAttachmentProcessor(settings, new List<AutoAttachment> { new AutoAttachment { Folder = folder, FromAddr = "office@shore.example", Recipient = "dave@ship.example",
                    Subject = "Log", MultipleItemHandling = MultipleFileHandling.EmailPerFile, PostSendAction = PostSendAction.Delete } }).Process();
            }
            // The delete action must not remove a file the job failed to send.
            Assert.True(File.Exists(file));
        }

        [Fact]
        public void DailyQuotaReportIsFiledIntoTheUsersInbox()
        {
            MailSettingsDAO settings = _service.LocalSettings();
            ClientUserDataDAO users = ClientUserDataDAO.GetInstance(settings);
            users.SaveUser(new UserData(0, "frank", "frank", "secret-frank", new List<string> { "frank@ship.example" }, "frank@ship.example", 0, 0));
            var agent = new EncoreClientMailAgent();
            Policy policy = new Policy { PolicyName = "Crew" };
            policy.QuotaMessagesValue = 5;

            // The daily task's report for one user of a policy with a quota, then the mail store's pick-up pass.
            typeof(EncoreClientMailAgent).GetMethod("SendQuotaUsage", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(agent, new object[] { policy, users.GetUser("frank") });
            // The agent's private delivery object is reached by reflection so its pick-up pass can
            // run at once instead of on its timer.
            object delivery = typeof(EncoreClientMailAgent).GetField("mMailDelivery", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(agent);
            delivery.GetType().GetMethod("ProcessIncomingMailStoreMessages", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(delivery, null);

            // The report bypasses the delivery pickup and is filed as a ".822" file straight into
            // the user's Inbox.
            Assert.Empty(Directory.GetFiles(_service.Folder("ClientMail", "MailDeliveryMsg"), "frank@*"));
            string report = File.ReadAllText(Assert.Single(Directory.GetFiles(Path.Combine(settings.GetMailBoxRepositoryBaseFolder(), "frank", "Inbox"), "*.822")));
            Assert.Contains("\r\nSubject: Quota Usage Report", report);
        }

        [Fact]
        public void RemoteConfigurationResultsAreSentAshore()
        {
            EncoreMailSettingsClientN settings = EncoreMailSettingsClientN.GetInstance("System Settings");
            settings.Start();
            // Account details are saved through the settings client before the job is dropped.
            settings.SetAccountDetails(new ClientDetails { AccountName = "Ship", AccountID = "ship1", Password = "secret", EmailAddress = "ship1@ship.example", LicenseKey = string.Empty });
            string config = _service.Folder("ClientMail", "Config");
            // A GUID makes the job name unique. The header file lists the ".xml" file by name as
            // sequence 0.
            string job = "20240131235959-" + Guid.NewGuid();
            File.WriteAllText(Path.Combine(config, "Pickup", job + ".xml"), "<Job uniqueid=\"u-5\"><PutUserData><UserData tasktype=\"Insert\"><Username>erin</Username>" +
                "<Password>pw</Password><PrimaryEmail>erin@ship.example</PrimaryEmail><Email>erin@ship.example</Email></UserData></PutUserData></Job>");
            File.WriteAllText(Path.Combine(config, "Pickup", job + ".HDR"), "<Header subject=\"\"><File sequence=\"0\" filename=\"" + job + ".xml\" /></Header>");

            string comms = _service.Folder("ClientComms", "CommsMsg");
            // Polls up to about 30 seconds for an outgoing message that names the result file,
            // whose name ends with the job's uniqueid, "-u-5.XML".
            for (int i = 0; i < 300 && !Directory.GetFiles(comms, "*.EML").Any(f => File.ReadAllText(f).Contains("-u-5.XML")); i++)
                Thread.Sleep(100);
            Assert.Contains(Directory.GetFiles(comms, "*.EML"), f => File.ReadAllText(f).Contains("-u-5.XML"));
            // Once the result has been sent, the Results folder must be empty.
            Assert.Empty(Directory.GetFiles(Path.Combine(config, "Results")));
        }

        [Fact]
        public void DiscoveryAnswersSotsogOnLoopback()
        {
            // The client binds a fixed local port on loopback and sends the probe to the service's
            // fixed port.
            using (var client = new UdpClient(new IPEndPoint(IPAddress.Loopback, 50131)))
            {
                // A 10-second receive timeout makes a missing answer fail the test instead of
                // hanging it.
                client.Client.ReceiveTimeout = 10000;
                byte[] probe = Encoding.ASCII.GetBytes("SOTSOG");
                client.Send(probe, probe.Length, new IPEndPoint(IPAddress.Loopback, 50130));
                IPEndPoint from = null;
                // The reply must be this machine's name, decoded as UTF-8.
                Assert.Equal(Environment.MachineName, Encoding.UTF8.GetString(client.Receive(ref from)));
            }
        }
    }
}
