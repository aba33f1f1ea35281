/*
 * These xUnit tests drive the mail store end to end against the shared test agent. A class fixture
 * points the agent's SMTP and POP3 ports at free loopback ports and creates the router pickup
 * folder. It then gets the MailStore, starts both servers, and on disposal stops them and restores
 * the agent's own ports. Tests make users, wait for the mailbox that is built for them in the
 * background, and file messages through StoreMsg or the repository. They then read the messages
 * back through MailBoxRepository or with MailKit clients over loopback. Private members such as
 * ScanMailboxRepository, the sync field and DoSync are reached by reflection, and each test uses
 * its own user name because all tests share the agent's state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using EncoreClientLibrary.MailStore;
using EncoreClientLibrary.Types;
using MailKit.Net.Pop3;
using MailKit.Net.Smtp;
using MimeKit;
using PacketStore;
using Xunit;

namespace EncoreClientLibrary.Tests
{
    /// <summary>
    /// The mail store as the mail service joins it: MailStore over the agent's DAOs, the SMTP and POP3 servers it holds on loopback ports.
    /// </summary>
    public class MailStoreTests : IClassFixture<MailStoreTests.Servers>
    {
        /// <summary>
        /// The one fixture xUnit builds for this class, shared by all its tests; it gives the test
        /// ports and the MailStore.
        /// </summary>
        private readonly Servers mServers;

        /// <summary>
        /// Starts the SMTP and POP3 servers on free loopback ports; the agent's own ports come back afterwards.
        /// </summary>
        public class Servers : IDisposable
        {
            /// <summary>
            /// Field initializers run before the constructor body, so these read the agent's ports
            /// before SetSmtpPort and SetPop3Port replace them; Dispose writes them back.
            /// </summary>
            private readonly int mAgentSmtpPort = Agent.MailSettings.GetSmtpPort();
            private readonly int mAgentPop3Port = Agent.MailSettings.GetPop3Port();
            public readonly int SmtpPort = FreePort();
            public readonly int Pop3Port = FreePort();
            public readonly MailStore.MailStore Store;

            public Servers()
            {
                // The test ports go into the settings before the servers are obtained and started,
                // since the servers are handed those same settings.
                Agent.MailSettings.SetSmtpPort(SmtpPort);
                Agent.MailSettings.SetPop3Port(Pop3Port);
                // The SMTP server leaves received messages in this folder as SmtpRx.*.eml files,
                // and two tests list it, so it must exist before any message arrives.
                Directory.CreateDirectory(Agent.MailSettings.GetEncoreClientMailRouterMsgPickUpDir());
                Store = MailStore.MailStore.GetInstance(Agent.MailSettings, Agent.UserData, Agent.MailDeliveryFolders, Agent.NamedUsers);
                // Dispose calls GetInstance again with the same four arguments to reach the
                // servers it stops, so the argument lists here and there must stay alike.
                H2OSmtpServer.GetInstance(Agent.MailSettings, Repository, Agent.UserData, Agent.NamedUsers).Start();
                H2OPop3Server.GetInstance(Agent.MailSettings, Repository, Agent.UserData, Agent.NamedUsers).Start();
            }

            public void Dispose()
            {
                H2OSmtpServer.GetInstance(Agent.MailSettings, Repository, Agent.UserData, Agent.NamedUsers).Stop();
                H2OPop3Server.GetInstance(Agent.MailSettings, Repository, Agent.UserData, Agent.NamedUsers).Stop();
                // Ports are restored only after both servers have stopped, so the agent's real
                // ports are not touched while the test servers still listen.
                Agent.MailSettings.SetSmtpPort(mAgentSmtpPort);
                Agent.MailSettings.SetPop3Port(mAgentPop3Port);
            }
        }

        /// <summary>
        /// xUnit passes in the single Servers instance it created for this class.
        /// </summary>
        public MailStoreTests(Servers servers)
        {
            mServers = servers;
        }

        /// <summary>
        /// Binding to port 0 lets the OS pick an unused loopback port. The listener is stopped at
        /// once, so the number is only reserved while it is being read.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static MimeMessage NewMessage(string to, string subject)
        {
            var message = new MimeMessage();
            message.From.Add(MailboxAddress.Parse("captain@ship.example"));
            message.To.Add(MailboxAddress.Parse(to));
            message.Subject = subject;
            message.Body = new TextPart("plain") { Text = "Body of " + subject };
            return message;
        }

        /// <summary>
        /// Each access calls GetInstance again rather than caching the repository in a field.
        /// </summary>
        private static MailBoxRepository Repository =>
            MailBoxRepository.GetInstance(Agent.MailSettings, Agent.MailDeliveryFolders, Agent.UserData, Agent.NamedUsers);

        /// <summary>
        /// A new user, once the mail store has made its mailbox on the user's insert event (raised on a pool thread).
        /// </summary>
        private static UserData NewMailboxUser(string userName)
        {
            UserData user = Agent.NewUser(userName);
            // The mailbox is made from the user's insert event on a pool thread, so this polls
            // until the user has at least one subscribed IMAP folder.
            Agent.WaitFor(() => Agent.MailDeliveryFolders.GetSubscribedImapFolders(user.IDUserData).Count > 0);
            return user;
        }

        private void StoreFor(string userName, string subject)
        {
            // The .eml file is written under the agent's base folder, named after the user.
            UserData user = NewMailboxUser(userName);
            string file = Path.Combine(Agent.BaseDir, userName + ".eml");
            NewMessage(user.PrimaryEmail, subject).WriteTo(file);
            mServers.Store.StoreMsg(userName, file);
            // StoreMsg must take the file out of its place, by moving or deleting it, or this
            // check fails.
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void StoredMessageIsReadBackWithItsFolderRow()
        {
            StoreFor("storeuser", "Stores report");

            var summaries = new List<EmailSummary>();
            Repository.GetEmailSummary("storeuser", "Inbox", ref summaries);
            EmailSummary row = Assert.Single(summaries);
            Assert.Equal("Stores report", row.Header_Subject);
            Assert.Contains("storeuser@ship.example", row.Header_To);
            // A newly filed message carries just the \Recent flag.
            Assert.Equal(new[] { @"\Recent" }, row.Flags);

            var info = Assert.Single(Repository.GetEmailInfo("storeuser", "Inbox"));
            // The summary row and the info entry describe the same stored file, so their sizes
            // must match.
            Assert.Equal(row.Size, info.Size);
            using (FileStream stream = Repository.GetMessageFileStream("storeuser", "Inbox", info.ID))
                Assert.Equal("Body of Stores report", MimeMessage.Load(stream).TextBody.Trim());
        }

        [Fact]
        public void ImapFolderPatternsMatchOneLevelPerPercent()
        {
            var utils = new MailboxUtils(Agent.UserData, Agent.MailSettings, Agent.NamedUsers);
            // The "%" wildcard matches one level only. "INBOX.%" matches "Inbox.Work" whatever the
            // case, but "Inbox.%" does not reach down to "Inbox.Work.Old".
            Assert.True(utils.FolderMatches("INBOX.%", "Inbox.Work"));
            Assert.False(utils.FolderMatches("Inbox.%", "Inbox.Work.Old"));
            // The "*" wildcard crosses the dots between levels and can match nothing at all. That
            // is why "*a*b" matches "ab" while "*x*" fails on "Work".
            Assert.True(utils.FolderMatches("Inbox*", "Inbox.Work.Old"));
            Assert.True(utils.FolderMatches("*a*b", "ab"));
            Assert.True(utils.FolderMatches("*or*", "Work"));
            Assert.False(utils.FolderMatches("*x*", "Work"));
        }

        [Fact]
        public void SmtpMessageLandsInRouterPickupWithSenderAndReceivers()
        {
            string pickup = Agent.MailSettings.GetEncoreClientMailRouterMsgPickUpDir();
            using (var client = new SmtpClient())
            {
                client.Connect("127.0.0.1", mServers.SmtpPort, MailKit.Security.SecureSocketOptions.None);
                // The envelope lists two recipients, though the header To lists only one. The
                // pickup file's X-Receiver lines follow the envelope, in the order given here.
                client.Send(NewMessage("shore@office.example", "Noon position"),
                    MailboxAddress.Parse("captain@ship.example"),
                    new[] { MailboxAddress.Parse("shore@office.example"), MailboxAddress.Parse("agent@port.example") });
                client.Disconnect(true);
            }

            string file = Assert.Single(Directory.GetFiles(pickup, "SmtpRx.*.eml"));
            string[] lines = File.ReadAllLines(file);
            // The X-Sender and X-Receiver lines come first in the file. MimeMessage.Load still
            // reads the subject because those lines parse as ordinary headers.
            Assert.Equal("X-Sender: captain@ship.example", lines[0]);
            Assert.Equal("X-Receiver: shore@office.example", lines[1]);
            Assert.Equal("X-Receiver: agent@port.example", lines[2]);
            Assert.Equal("Noon position", MimeMessage.Load(file).Subject);
            // The file is deleted because the gateway test also expects exactly one SmtpRx file in
            // the same pickup folder.
            File.Delete(file);
        }

        [Fact]
        public void Pop3ServesListsRetrievesAndDeletesTheInbox()
        {
            StoreFor("popuser", "Crew list");

            using (var client = new Pop3Client())
            {
                client.Connect("127.0.0.1", mServers.Pop3Port, MailKit.Security.SecureSocketOptions.None);
                client.Authenticate("popuser", "secret-popuser");
                Assert.Equal(1, client.Count);
                Assert.Equal("Crew list", client.GetMessage(0).Subject);
                // Under POP3, DELE only marks the message; it is removed when Disconnect(true)
                // sends QUIT, which is why the repository is checked after the using block.
                client.DeleteMessage(0);
                client.Disconnect(true);
            }

            Assert.Empty(Repository.GetEmailInfo("popuser", "Inbox"));
        }

        [Fact]
        public void GatewayRelaySendsTheMessageTheMtaLeftForTheGateway()
        {
            // Named as the MTA names a message for a gateway user: <mailbox>.<id>.EML beside its .EML.HDR.
            string folder = Directory.CreateDirectory(Path.Combine(Agent.BaseDir, "GatewayMsg", "shore")).FullName;
            string message = Path.Combine(folder, "gwuser.7.EML");
            NewMessage("office@shore.example", "Relayed report").WriteTo(message);
            // The lower-case x-sender and x-receiver lines in the .HDR file give the envelope used
            // for the relay.
            File.WriteAllText(message + ".HDR", "x-sender: captain@ship.example\r\nx-receiver: office@shore.example\r\n");

            new Classes.SmtpClient().ProcessPickUpDir(folder, new EncoreClientGateway { SMTPHost = "127.0.0.1", SMTPPort = mServers.SmtpPort }, false);

            // After the relay, neither the message nor its .HDR file is left in the gateway
            // folder.
            Assert.Empty(Directory.GetFiles(folder));
            string file = Assert.Single(Directory.GetFiles(Agent.MailSettings.GetEncoreClientMailRouterMsgPickUpDir(), "SmtpRx.*.eml"));
            // The receiver from the .HDR file reappears as the second line of the file the SMTP
            // server wrote.
            Assert.Equal("X-Receiver: office@shore.example", File.ReadAllLines(file)[1]);
            Assert.Equal("Relayed report", MimeMessage.Load(file).Subject);
            File.Delete(file);
        }

        [Fact]
        public void RepositoryScanKeepsTheFolderIndexAndAddsAnOrphanedMessage()
        {
            StoreFor("scanuser", "Indexed");
            string inbox = Path.Combine(Agent.MailSettings.GetMailBoxRepositoryBaseFolder(), "scanuser", "Inbox");
            // This file has a fresh GUID name with the .822 extension and is written straight into
            // the inbox folder, so no index row exists for it.
            NewMessage("scanuser@ship.example", "Orphaned").WriteTo(Path.Combine(inbox, Guid.NewGuid() + ".822"));

            // The scan the repository runs when it starts (its start reads the mail service's own database).
            typeof(MailBoxRepository).GetMethod("ScanMailboxRepository", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Repository, null);
            // The scan keeps the one indexed message and adds the orphan, for a count of 2.
            Assert.Equal(2, Repository.GetEmailInfo("scanuser", "Inbox").Count);
        }

        [Fact]
        public void RepositoryScanRunsAgainOnAnotherThread()
        {
            NewMailboxUser("rescanuser");
            MethodInfo scan = typeof(MailBoxRepository).GetMethod("ScanMailboxRepository", BindingFlags.Instance | BindingFlags.NonPublic);
            for (int i = 0; i < 2; i++)
            {
                // The scan runs twice, each time on a new background thread. Join returns false
                // after 60 seconds if a scan hangs, and a background thread does not hold the
                // process open.
                var thread = new Thread(() => scan.Invoke(Repository, null)) { IsBackground = true };
                thread.Start();
                Assert.True(thread.Join(TimeSpan.FromSeconds(60)));
            }
        }

        [Fact]
        public void ImapAppendStoresAnEightBitMessageByteForByte()
        {
            NewMailboxUser("appenduser");
            // In ISO-8859-1 the "é" becomes the single byte 0xE9, so the stored bytes differ from
            // a UTF-8 rewrite if the store re-encodes the text.
            byte[] raw = Encoding.GetEncoding("iso-8859-1").GetBytes("Subject: Menu\r\nContent-Type: text/plain; charset=iso-8859-1\r\nContent-Transfer-Encoding: 8bit\r\n\r\nCaf\u00e9 au lait\r\n");
            // The message is appended with an empty flag list.
            Repository.StoreImapMessage("appenduser", "Inbox", new MemoryStream(raw), DateTime.Now, new string[0]);

            var stored = new MemoryStream();
            using (FileStream stream = Repository.GetMessageFileStream("appenduser", "Inbox", Assert.Single(Repository.GetEmailInfo("appenduser", "Inbox")).ID))
                stream.CopyTo(stored);
            Assert.Equal(raw, stored.ToArray());
        }

        [Fact]
        public void NamedUserAppendOfAStrangersMessageLandsInItsInbox()
        {
            var namedUser = new ClientNamedUser { FirstName = "Dan", LastName = "Deck", Username = "ddeck", Password = "pw-1", Policy = "" };
            var email = new ClientNamedUserEmail { NamedUserUniqueID = namedUser.UniqueID, EmailAddress = "ddeck@ship.example", NewEmail = true };
            namedUser.PrimaryEmailUniqueID = email.UniqueID;
            // The named user is given one email, linked through PrimaryEmailUniqueID, and empty
            // lists of assignments and users.
            Assert.True(Agent.NamedUsers.AssignNamedUser(namedUser, new List<ClientNamedUserEmail> { email }, new List<ClientNamedUserAssignment>(), new List<UserData>()));
            Agent.WaitFor(() => Repository.IsMailBoxPresent(namedUser));

            // From captain@ship.example: neither the named user nor a mailbox assigned to it.
            var stream = new MemoryStream();
            NewMessage("ddeck@ship.example", "From a stranger").WriteTo(stream);
            // WriteTo leaves the position at the end, so the stream is rewound before the
            // repository reads it.
            stream.Position = 0;
            Repository.StoreNamedUserImapMessage(namedUser.UniqueID, "Inbox", stream, DateTime.Now, new string[0]);
            Assert.Single(Repository.GetNamedUserEmailInfo(namedUser.UniqueID, "Inbox"));
        }

        [Fact]
        public void IxmerenSyncPassFilesTheWaitingRaftPacketIntoTheInbox()
        {
            UserData raft = NewMailboxUser("raftuser");
            // The service and last-access time are saved for the user before the sync pass reads
            // them.
            raft.LegacyPOP3Service = POP3Service.RAFT;
            raft.LastAccess = DateTime.UtcNow;
            Agent.UserData.SaveUser(raft);
            // Sentinel mail is copied: a new message is filed though the inbox holds one of the same subject.
            UserData sentinel = NewMailboxUser("sentineluser");
            sentinel.LegacyPOP3Service = POP3Service.Sentinel;
            sentinel.LastAccess = DateTime.UtcNow;
            Agent.UserData.SaveUser(sentinel);
            string held = Path.Combine(Agent.BaseDir, "sentineluser.eml");
            MimeMessage copied = NewMessage("sentineluser@ship.example", "Weather routing");
            copied.WriteTo(held);
            // The held copy goes into the Sentinel inbox before the sync, so that packet
            // sentinel-2, written from the same MimeMessage, is already present.
            mServers.Store.StoreMsg("sentineluser", held);
            int port = FreePort();
            // The packet store runs on its own free port, with its files under the agent's base
            // folder.
            using (var store = new PacketStoreServer($"http://127.0.0.1:{port}/", Path.Combine(Agent.BaseDir, "PacketStore"), null))
            {
                store.Start();
                string packets = store.ServiceFolder("RAFT", PacketStoreServer.Packets);
                NewMessage("raftuser@ship.example", "Weather routing").WriteTo(Path.Combine(packets, "raft-1"));
                // Two Sentinel packets share the subject "Weather routing": sentinel-1 is a new
                // message and sentinel-2 repeats the stored copy.
                NewMessage("sentineluser@ship.example", "Weather routing").WriteTo(Path.Combine(store.ServiceFolder("Sentinel", PacketStoreServer.Packets), "sentinel-1"));
                copied.WriteTo(Path.Combine(store.ServiceFolder("Sentinel", PacketStoreServer.Packets), "sentinel-2"));
                // These settings point the sync at the local packet store.
                Agent.MailSettings.SetIxmerenAddress("127.0.0.1");
                Agent.MailSettings.SetIxmerenPort(port);

                // One pass of the sync the mail store holds.
                object sync = typeof(MailStore.MailStore).GetField("mIxmerenPOP3Sync", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mServers.Store);
                // The sync may finish its work after DoSync returns, so the checks below poll
                // instead of asserting at once.
                typeof(IxmerenPOP3Sync).GetMethod("DoSync", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(sync, null);

                // The RAFT packet folder empties once raft-1 has been taken.
                Agent.WaitFor(() => Directory.GetFiles(packets).Length == 0);
                var summaries = new List<EmailSummary>();
                Repository.GetEmailSummary("raftuser", "Inbox", ref summaries);
                Assert.Equal("Weather routing", Assert.Single(summaries).Header_Subject);
                // The Sentinel inbox ends with 2 messages: the held copy plus sentinel-1.
                Agent.WaitFor(() => { summaries.Clear(); Repository.GetEmailSummary("sentineluser", "Inbox", ref summaries); return summaries.Count == 2; });
                // The copy already in the inbox is marked as synced and its download removed.
                var synced = (HashSet<string>)typeof(IxmerenPOP3Sync).GetField("m_ItemsSynced", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(sync);
                // The set is read inside a lock on the set itself while the sync may still be
                // adding to it.
                Agent.WaitFor(() => { lock (synced) return synced.Contains("sentinel-2"); });
                // The test ends only after the shared drop folder is empty, with no downloads left
                // in it.
                Agent.WaitFor(() => Directory.GetFiles(EncoreUtils.HelperUtils.IxmerenDropDir).Length == 0);
            }
        }
    }
}
