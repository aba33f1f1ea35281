using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using EncoreClientLibrary.DAO;
using EncoreClientLibrary.Settings;
using EncoreClientLibrary.Types;
using EncoreClientLibraryWCF;
using EncoreUtils;
using PacketStore;
using Xunit;

namespace EncoreClientComms.Tests
{
    [Collection("Comms service")]
    public class CommsServiceTests
    {
        /// <summary>
        /// The one service shared by every test of the collection; its state is not reset between
        /// tests.
        /// </summary>
        private readonly CommsServiceFixture _service;

        public CommsServiceTests(CommsServiceFixture service)
        {
            _service = service;
        }

        private IPSettings ShoreConnection(string name)
        {
            IPSettings connection = new IPSettings() { ConnectionName = name, Category = TerminalCategoryEnum.Internet, HostAddress = "127.0.0.1", HostPort = CommsServiceFixture.StorePort };
            connection.PreviewMessages = false;
            Assert.True(_service.Comms.SaveConnection(connection));
            return connection;
        }

        /// <summary>
        /// Drops a file into the store's Mail packet folder, where a session collects it as inbound
        /// mail; the id goes into the subject so the delivered copy can be found in the router
        /// pick-up folder.
        /// </summary>
        private string PlaceInboundPacket(string id)
        {
            File.WriteAllText(Path.Combine(_service.Store.ServiceFolder("Mail", PacketStoreServer.Packets), id), "x-sender: office@shore.example\r\nx-receiver: master@ship.example\r\nSubject: Orders " + id + "\r\n\r\nProceed.\r\n");
            return id;
        }

        /// <summary>
        /// Each setting is written through one WCF client and read back through another call, so a
        /// pass shows the host stored it and not just that the client kept a copy.
        /// </summary>
        [Fact]
        public void SettingsSavedThroughTheHostsAreReadBack()
        {
            ShoreConnection("Shore office");
            Assert.Equal("127.0.0.1", new IPSettings(_service.Comms.GetConnection("Shore office")).HostAddress);

            Assert.True(_service.Comms.SaveSchedule(new ScheduleSettings() { Name = "Mornings", Enabled = false, DailyTimes = "08:00", Primary = "Shore office" }));
            Assert.Equal("Shore office", _service.Comms.GetScheduleByName("Mornings").Primary);

            Assert.True(_service.Comms.SaveGPSSettings(new GPSSettings() { AcquisitionInterval = 900 }));
            Assert.Equal(900, _service.Comms.GetGPSSettings().AcquisitionInterval);

            // The tariff, mailbag and alert clients are process-wide instances named by endpoint,
            // and each is started before its first call.
            EncoreTariffClient tariffs = EncoreTariffClient.GetInstance("Tariff");
            tariffs.Start();
            Tariff tariff = new Tariff() { Description = "VSAT" };
            tariff.AirtimeRateValue = 2.5m;
            tariffs.SaveTariff(tariff);
            Assert.Equal(2.5m, tariffs.GetTariffByUniqueID(tariff.UniqueID).AirtimeRateValue);

            EncoreMailbagClient mailbags = EncoreMailbagClient.GetInstance("Mailbag");
            mailbags.Start();
            Mailbag mailbag = new Mailbag() { MailbagName = "Small messages" };
            mailbag.LimitMessageSize = true;
            mailbags.SaveMailbag(mailbag);
            // Mailbags are looked up per mailbox; mailbox 0 is the one QueueMessage fills.
            Assert.True(mailbags.GetMailbagByUniqueID(0, mailbag.UniqueID).LimitMessageSize);

            ClientAlertsClient alerts = ClientAlertsClient.GetInstance("ClientAlerts");
            alerts.Start();
            ClientAlert alert = new ClientAlert() { AlertType = AlertEnum.HighPriority, Recipients = "master@ship.example" };
            alerts.SaveClientAlert(alert);
            Assert.Equal("master@ship.example", alerts.GetClientAlert(alert.UniqueID).Recipients);
        }

        /// <summary>
        /// Walks one queued message through Holding, back to Queued and then Deleted, reading its
        /// state back from the mailbag's header list after each change.
        /// </summary>
        [Fact]
        public void QueuedMessageIsListedAndHoldAndReleaseChangeItsState()
        {
            EncoreMailbagClient mailbag = EncoreMailbagClient.GetInstance("Mailbag");
            mailbag.Start();
            _service.QueueMessage("ship1.101.EML", "Noon report");
            // Re-reads the headers on each call, so every assertion sees the stored state and
            // Single fails if the name appears twice.
            Func<MessageStateEnum> state = () => mailbag.GetMessageHeaders(0).Single(h => h.IDMessageHeader == "ship1.101.EML").MessageState;
            Assert.Equal(MessageStateEnum.Queued, state());
            Assert.Equal("Noon report", mailbag.GetMessageHeaders(0).Single(h => h.IDMessageHeader == "ship1.101.EML").Subject);

            // While locked the change waits; the commit applies it.
            mailbag.UpdateMailboxState(0, MailboxStateUpdateEnum.Lock, 0);
            // Sent while the mailbox is locked, so the state stays Queued and the mailbox counts
            // one pending change until the commit below.
            mailbag.UpdateMessageHeaders(new MessageUpdateList(new[] { new MessageUpdate(0, "ship1.101.EML", MessageUpdateEnum.Holding, new System.Collections.Generic.List<string>()) }));
            Assert.Equal(MessageStateEnum.Queued, state());
            Assert.Equal(1, mailbag.GetMailboxState(0).Pending);
            mailbag.UpdateMailboxState(0, MailboxStateUpdateEnum.Commit, 0);
            Assert.Equal(MessageStateEnum.Holding, state());

            mailbag.UpdateMessageHeaders(new MessageUpdateList(new[] { new MessageUpdate(0, "ship1.101.EML", MessageUpdateEnum.Queued, new System.Collections.Generic.List<string>()) }));
            Assert.Equal(MessageStateEnum.Queued, state());

            // With this Deleted update the message drops out of the header list at once.
            mailbag.UpdateMessageHeaders(new MessageUpdateList(new[] { new MessageUpdate(0, "ship1.101.EML", MessageUpdateEnum.Deleted, new System.Collections.Generic.List<string> { "False" }) }));
            Assert.DoesNotContain(mailbag.GetMessageHeaders(0), h => h.IDMessageHeader == "ship1.101.EML");
        }

        /// <summary>
        /// One queued message is approved and one rejected in a single update list, and both
        /// outputs are checked as the MTA will read them.
        /// </summary>
        [Fact]
        public void ApprovedAndRejectedMessagesAreWrittenAsTheMtaReadsThem()
        {
            EncoreMailbagClient mailbag = EncoreMailbagClient.GetInstance("Mailbag");
            mailbag.Start();
            // The approval header is written with two spaces after its colon.
            string approved = _service.QueueMessage("ship1.501.EML", "Bunker order", "x-gtmailplus-approval-needed:  true\r\n");
            _service.QueueMessage("ship1.502.EML", "Crew list");
            mailbag.UpdateMessageHeaders(new MessageUpdateList(new[] { new MessageUpdate(0, "ship1.501.EML", MessageUpdateEnum.Queued, new System.Collections.Generic.List<string>()),
                new MessageUpdate(0, "ship1.502.EML", MessageUpdateEnum.Deleted, new System.Collections.Generic.List<string> { "True", "Too large" }) }));

            // Line ends stay CRLF; the notice starts with its routing lines, as the SMTP server stores mail.
            string text = File.ReadAllText(approved);
            // Approval takes the approval header out of the stored file.
            Assert.DoesNotContain("approval", text);
            // Splitting on LF and on CRLF gives the same count only when every LF is preceded by
            // CR, that is, when no bare LF was written.
            Assert.Equal(text.Split('\n').Length, text.Split(new[] { "\r\n" }, StringSplitOptions.None).Length);
            // The "True" and reason arguments of the Deleted update produce a rejection notice in
            // the router pick-up folder; exactly one file there may name this subject.
            string notice = File.ReadAllText(Assert.Single(Directory.GetFiles(_service.RouterPickUpDir, "*.EML"), f => File.ReadAllText(f).Contains("Message rejected: Crew list")));
            Assert.StartsWith("x-sender: ship1@ship.example\r\nx-receiver: master@ship.example\r\nFrom: Postmaster <postmaster>\r\n", notice);
            Assert.Equal(notice.Split('\n').Length, notice.Split(new[] { "\r\n" }, StringSplitOptions.None).Length);
            // The approved file is still in the outbound queue; removing it keeps the next session
            // from sending it.
            File.Delete(approved);
        }

        /// <summary>
        /// Runs one full session against the store: the queued message must go ashore byte for byte
        /// and the waiting packet must come aboard.
        /// </summary>
        [Fact]
        public void SessionOnAnIPConnectionSendsTheQueueAndCollectsInboundMail()
        {
            IPSettings connection = ShoreConnection("Shore");
            string queued = _service.QueueMessage("ship1.201.EML", "Arrival");
            string sent = File.ReadAllText(queued);
            PlaceInboundPacket("p201");

            // A fresh GUID is passed for each session.
            Assert.True(_service.Comms.StartSession(connection, Guid.NewGuid().ToString()));
            // The DAO is read directly, without a WCF call, until the session is no longer active,
            // for up to 60 seconds.
            CommsServiceFixture.WaitFor(() => !CommsDAO.GetInstance().GetSessionState(0).Active, 60);

            Assert.Equal(SessionStateEnum.Complete, _service.Comms.GetSessionState(0).State);
            Assert.False(File.Exists(queued));
            // The store keeps what it received under the message's own file name, and its content
            // must equal the queued text read before the session.
            Assert.Equal(sent, File.ReadAllText(Path.Combine(_service.Store.ServiceFolder("Mail", PacketStoreServer.Received), "ship1.201.EML")));
            Assert.Empty(Directory.GetFiles(_service.Store.ServiceFolder("Mail", PacketStoreServer.Packets)));
            Assert.Contains(Directory.GetFiles(_service.RouterPickUpDir, "*.EML"), f => File.ReadAllText(f).Contains("Subject: Orders p201"));
        }

        /// <summary>
        /// Makes a schedule already overdue and waits for the service's own timer to run it.
        /// </summary>
        [Fact]
        public void DueScheduleStartsASession()
        {
            ShoreConnection("Scheduled shore");
            PlaceInboundPacket("p301");
            ScheduleSettings schedule = new ScheduleSettings() { Name = "Hourly", IntervalSpan = 1, Hourly = true, Primary = "Scheduled shore" };
            Assert.True(_service.Comms.SaveSchedule(schedule));
            // A next-connect time one minute in the past makes the schedule due at once.
            CommsDAO.GetInstance().SaveScheduleTimes(new ScheduleTimesSettings() { Name = "Hourly", LastConnect = DateTime.Now.AddHours(-2), NextConnect = DateTime.Now.AddMinutes(-1) });

            // The next-connect time moving past now shows the service ran the schedule and set its
            // next time.
            CommsServiceFixture.WaitFor(() => CommsDAO.GetInstance().GetScheduleTimes("Hourly").NextConnect > DateTime.Now, 60);
            Assert.Contains(Directory.GetFiles(_service.RouterPickUpDir, "*.EML"), f => File.ReadAllText(f).Contains("Subject: Orders p301"));
            Assert.True(_service.Comms.GetSessionState(0).Scheduled);
            // Deleting the schedule stops later tests from meeting scheduled sessions on this
            // connection.
            Assert.True(_service.Comms.DeleteSchedule("Hourly"));
        }

        [Fact]
        public void GpsFixFromAnNmeaSourceIsLogged()
        {
            // A Fleet Broadband terminal on 127.0.0.1 that answers its NMEA query with a fix one second before midnight.
            string rmc = "GPRMC,235959,A,5327.2800,N,00047.9200,E,1.5,90.0,140816,,";
            // Appends the NMEA checksum: the XOR of every character between $ and *, written as
            // two upper-case hex digits.
            rmc = "$" + rmc + "*" + rmc.Aggregate(0, (sum, c) => sum ^ c).ToString("X2");
            // Port 0 lets the system pick a free port, which the connection reads back from
            // LocalEndpoint.
            TcpListener terminal = new TcpListener(IPAddress.Loopback, 0);
            terminal.Start();
            // Answers the position query with the sentence followed by OK, and every other command
            // with OK alone.
            Task.Run(() => AnswerTerminal(terminal, line => new[] { (line == "AT_ITNMEA?" ? rmc + "\r\n" : string.Empty) + "OK\r\n" }));

            FBBSettings connection = new FBBSettings() { ConnectionName = "FBB", Category = TerminalCategoryEnum.FleetBroadband, TerminalAddress = "127.0.0.1", TerminalPort = ((IPEndPoint)terminal.LocalEndpoint).Port };
            Assert.True(_service.Comms.SaveConnection(connection));
            GPSSettings gps = new GPSSettings() { AcquisitionInterval = 5 };
            gps.PrimarySource = new GPSSource() { Enabled = true, SourceType = GPSSourceType.FleetBroadband, Data = "FBB" };
            GpsDataClient gpsData = GpsDataClient.GetInstance("GPS Data");
            gpsData.Start();
            Assert.True(_service.Comms.SaveGPSSettings(gps));

            // The wait ends only on the fix time taken from this sentence, so an older entry in
            // the GPS store cannot pass it.
            CommsServiceFixture.WaitFor(() => GpsDataDAO.GetInstance().GetLastEntry()?.GpsFixTimeStamp == new DateTime(2016, 8, 14, 23, 59, 59), 30);
            // 5327.2800 is degrees and minutes: 53 + 27.28 / 60 = 53.4547.
            Assert.Equal(53.4547, gpsData.GetLastEntry().Latitude, 4);
            // Fresh default GPS settings replace this test's source before the listener stops.
            Assert.True(_service.Comms.SaveGPSSettings(new GPSSettings()));
            terminal.Stop();
        }

        [Fact]
        public void FleetBroadbandActivationWaitsOutASplitRegistrationReplyAndKeepsThePdpPasswordOutOfTheSessionLog()
        {
            // The terminal is searching at the first AT+CREG? and registered at the second, whose reply comes in two writes.
            ConcurrentQueue<string> seen = new ConcurrentQueue<string>();
            TcpListener terminal = new TcpListener(IPAddress.Loopback, 0);
            terminal.Start();
            // Every command is recorded in arrival order, so the reply can depend on what came
            // before.
            Task.Run(() => AnswerTerminal(terminal, line =>
            {
                seen.Enqueue(line);
                if (line == "AT+CREG?")
                {
                    // The first AT+CREG? gets a one-write reply; the second is split after "1," so
                    // the service has to keep reading until the rest arrives 300 ms later.
                    return seen.Count(l => l == line) == 1 ? new[] { "+CREG: 1,2\r\nOK\r\n" } : new[] { "+CREG: 1,", "1\r\nOK\r\n" };
                }
                // The context reports active only after an AT+CGDCONT has been seen.
                return new[] { (line == "AT+CGACT?" && seen.Any(l => l.StartsWith("AT+CGDCONT=")) ? "+CGACT: 1,1\r\n" : string.Empty) + "OK\r\n" };
            }));

            FBBSettings connection = new FBBSettings() { ConnectionName = "FBB shore", Category = TerminalCategoryEnum.FleetBroadband, HostAddress = "127.0.0.1", HostPort = CommsServiceFixture.StorePort, TerminalAddress = "127.0.0.1", TerminalPort = ((IPEndPoint)terminal.LocalEndpoint).Port };
            connection.APNName = "apn.example";
            connection.Username = "fbbuser";
            connection.Password = "harbour7";
            connection.AlwaysDeactivate = false;
            Assert.True(_service.Comms.StartSession(connection, Guid.NewGuid().ToString()));
            CommsServiceFixture.WaitFor(() => !CommsDAO.GetInstance().GetSessionState(0).Active, 60);
            terminal.Stop();

            Assert.Equal(SessionStateEnum.Complete, _service.Comms.GetSessionState(0).State);
            // The full define-context command, credentials included, must have reached the
            // terminal.
            Assert.Contains("AT+CGDCONT=1,\"IP\",\"apn.example\",,0,1,\"fbbuser\",\"harbour7\"", seen);
            Func<string> log = () => string.Concat(Directory.GetFiles(HelperUtils.SessionLogsPath).Select(File.ReadAllText));
            // The session log may be written after the session ends, so the test waits for the
            // CGDCONT line to show before checking that the password string is absent.
            CommsServiceFixture.WaitFor(() => log().Contains("TX: AT+CGDCONT=1,"), 10);
            Assert.DoesNotContain("harbour7", log());
        }

        /// <summary>
        /// Serves one connection at a time until the listener is stopped: the stop makes
        /// AcceptTcpClient throw a SocketException, which ends the loop.
        /// </summary>
        private static void AnswerTerminal(TcpListener terminal, Func<string, string[]> answer)
        {
            try
            {
                while (true)
                {
                    using (TcpClient connection = terminal.AcceptTcpClient())
                    {
                        NetworkStream stream = connection.GetStream();
                        StreamReader reader = new StreamReader(stream);
                        string line;
                        // ReadLine strips the line ending, so answer sees the bare command, and it
                        // returns null when the service closes the connection.
                        while ((line = reader.ReadLine()) != null)
                        {
                            string[] parts = answer(line);
                            for (int i = 0; i < parts.Length; i++)
                            {
                                // A reply in several parts is written 300 ms apart.
                                System.Threading.Thread.Sleep(i == 0 ? 0 : 300);
                                byte[] reply = System.Text.Encoding.ASCII.GetBytes(parts[i]);
                                stream.Write(reply, 0, reply.Length);
                            }
                        }
                    }
                }
            }
            catch (SocketException)
            {
            }
        }
    }
}
