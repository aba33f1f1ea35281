/*
 * Integration tests for the WCF clients, run against service hosts in the test process itself.
 * ServicesFixture points the system base folder at a fresh temporary folder and creates the data
 * and connection folders. It then builds the mail settings, user data and comms DAO singletons,
 * and only after that opens the three hosts. xUnit shares that one fixture with every
 * WcfClientTests test through the "Services" collection. Tests save through the clients and poll
 * with WaitFor until the pushed callback event arrives. Two nested client subclasses inject a
 * Close or a CommunicationException to exercise the recovery paths.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.Threading;
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.DAO;
using EncoreClientLibrary.Settings;
using EncoreClientLibrary.Types;
using EncoreClientLibrary.WCFService;
using EncoreUtils;
using Xunit;

namespace EncoreClientLibraryWCF.Tests
{
    /// <summary>
    /// The DAOs built as the mail and comms services build them, on a temporary base folder, and their WCF services
    /// hosted from App.config by EncoreClientServiceBase.CreateServiceHost, as the services host them. The DAOs and
    /// clients are process-wide singletons, so one fixture serves every test.
    /// </summary>
    public sealed class ServicesFixture : IDisposable
    {
        /// <summary>
        /// The GUID in "N" form gives each run its own folder, and Dispose deletes it again.
        /// </summary>
        public readonly string BaseDir = Path.Combine(Path.GetTempPath(), "EncoreClientLibraryWCF.Tests." + Guid.NewGuid().ToString("N"));
        public readonly MailSettingsDAO MailSettings;
        /// <summary>
        /// Keyed by service type, so reopening a type replaces its entry and Dispose aborts only
        /// the latest host for each type.
        /// </summary>
        private readonly Dictionary<Type, ServiceHost> _hosts = new Dictionary<Type, ServiceHost>();

        public ServicesFixture()
        {
            // The base folder is set before the folders are created and the DAOs are built, so all
            // of them land under BaseDir.
            HelperUtils.SetSystemBaseDir(BaseDir);
            Directory.CreateDirectory(HelperUtils.DataBasePath);
            Directory.CreateDirectory(HelperUtils.ConnectionsBaseDir);
            MailSettings = MailSettingsDAO.GetInstance(EncoreClientSettings.GetDefaultEncoreClientMailSettings(), EncoreClientSettings.GetUpdateSettings());
            ClientUserDataDAO.GetInstance(MailSettings);
            // Connections are kept by the DAO itself; sessions (the comms engine) are not needed here.
            CommsDAO.GetInstance(MailSettings, null);
            Open(typeof(EncoreConfigUserDataWCF));
            Open(typeof(EncoreConfigMailSettingsWCF));
            Open(typeof(EncoreCommsWCF));
        }

        public void Open(Type serviceType)
        {
            // Tests call Open again after Close to restart a host, and the new host overwrites the
            // old entry.
            ServiceHost host = EncoreClientServiceBase.CreateServiceHost(serviceType);
            host.Open();
            _hosts[serviceType] = host;
        }

        public void Close(Type serviceType)
        {
            // The entry stays in the dictionary after Close until Open replaces it, so Dispose may
            // Abort a host that is already closed.
            _hosts[serviceType].Close();
        }

        public static void WaitFor(Func<bool> condition)
        {
            // Polls at most 150 times at 200 ms, about 30 seconds, and stops as soon as the
            // condition holds.
            for (int i = 0; i < 150 && !condition(); i++)
            {
                Thread.Sleep(200);
            }
            // The condition is checked once more after the last sleep, so it passes if it turned
            // true during that wait.
            Assert.True(condition());
        }

        public void Dispose()
        {
            foreach (ServiceHost host in _hosts.Values)
            {
                // Abort tears each host down at once instead of waiting for open sessions to close
                // gracefully.
                host.Abort();
            }
            try
            {
                // An IOException is swallowed so a locked file cannot fail the teardown; the
                // folder is then left behind.
                Directory.Delete(BaseDir, true);
            }
            catch (IOException)
            {
            }
        }
    }

    [CollectionDefinition("Services")]
    public class ServicesCollection : ICollectionFixture<ServicesFixture>
    {
    }

    [Collection("Services")]
    public class WcfClientTests
    {
        [ServiceContract]
        public interface IPing
        {
            [OperationContract]
            void Ping();
        }

        /// <summary>
        /// A client whose Start fails while Fail is set, and calls Close first while CloseOnStart is set, as a Close
        /// from another thread lands while a recovery's Start runs.
        /// </summary>
        private sealed class RecoveringClient : EncoreBaseClient
        {
            /// <summary>
            /// Fail makes Start re-enter recovery instead of building a channel. CloseOnStart fires
            /// once and is cleared before the Close.
            /// </summary>
            public bool Fail, CloseOnStart;
            public int Starts;
            public IClientChannel Channel;

            public RecoveringClient() : base("none")
            {
            }

            public void Recover()
            {
                AttemptRecoveryAfterException();
            }

            public override void Start()
            {
                Starts++;
                if (CloseOnStart)
                {
                    CloseOnStart = false;
                    Close();
                }
                if (Fail)
                {
                    // Start re-enters recovery here. The first test expects Starts to stay at 1,
                    // so a Close made during this Start must end the retry loop.
                    AttemptRecoveryAfterException();
                    return;
                }
                // Nothing listens at this address, but creating the channel does not connect, so
                // the client gets a channel without a server.
                Channel = (IClientChannel)new ChannelFactory<IPing>(new BasicHttpBinding(), "http://127.0.0.1:1/Ping").CreateChannel();
                ClientChannel = Channel;
            }

            public override void Stop()
            {
                Channel = null;
                ClientChannel = null;
            }

            protected override void RestoreConnection()
            {
            }
        }

        [Fact]
        public void CloseDuringRecoveryKeepsTheClientClosedUntilStartedAgain()
        {
            RecoveringClient client = new RecoveringClient() { Fail = true, CloseOnStart = true };
            // Traced: Recover runs Start (Starts = 1), which closes the client and then fails back
            // into recovery. Because the client is now closed, Start is not called again.
            client.Recover();
            Assert.Equal(1, client.Starts);

            client.Fail = false;
            // With Fail cleared, an explicit Start brings the client back and builds a channel.
            client.Start("");
            Assert.NotNull(client.Channel);

            client.CloseOnStart = true;
            // Start assigns a channel after its own Close here, yet Channel must end up null: a
            // Close during recovery has to leave the client stopped.
            client.Recover();
            Assert.Null(client.Channel);
            client.Close();
        }

        /// <summary>
        /// A settings client whose FailAt-th connection check throws, as a communication error partway through a save.
        /// </summary>
        private sealed class FailingSettingsClient : EncoreMailSettingsClient
        {
            /// <summary>
            /// Calls counts every RestoreConnection. A FailAt of 0 never matches, because the
            /// pre-increment makes Calls at least 1.
            /// </summary>
            public int Calls, FailAt;

            public FailingSettingsClient() : base("System Settings")
            {
            }

            protected override void RestoreConnection()
            {
                // Pre-increment: with FailAt = Calls + 2, the second check from that point throws.
                if (++Calls == FailAt)
                {
                    throw new CommunicationException("Connection lost");
                }
                base.RestoreConnection();
            }
        }

        private readonly ServicesFixture _services;

        public WcfClientTests(ServicesFixture services)
        {
            _services = services;
        }

        private static EncoreUserDataClient UserDataClient()
        {
            // GetInstance returns a shared client that earlier tests may have stopped, so it is
            // started only when it is not connected.
            EncoreUserDataClient client = EncoreUserDataClient.GetInstance("System Data");
            if (!client.Connected)
            {
                client.Start();
            }
            return client;
        }

        /// <summary>
        /// Saves a user through the client and waits for the service to push the saved user back.
        /// </summary>
        private static UserData SaveAndAwaitPush(EncoreUserDataClient client, string name)
        {
            UserData pushed = null;
            // The handler matches on the user name because saves from other tests push events
            // through the same singleton client.
            EncoreUserDataEventHandler handler = (sender, e) => { if (e.EventObject.UserName == name) pushed = e.EventObject; };
            client.OnUserDataEvent += handler;
            try
            {
                string email = name + "@ship.example";
                client.SaveUser(new UserData(0, name, name, "secret-" + name, new List<string> { email }, email, 0, 0));
                ServicesFixture.WaitFor(() => pushed != null);
            }
            finally
            {
                // Unsubscribed in finally so the handler never outlives the call, even when
                // WaitFor fails.
                client.OnUserDataEvent -= handler;
            }
            return pushed;
        }

        [Fact]
        public void UserSavedThroughTheClientIsStoredAndPushedBack()
        {
            EncoreUserDataClient client = UserDataClient();
            UserData pushed = SaveAndAwaitPush(client, "dave");

            // The pushed user carries the same ID the DAO stored.
            Assert.Equal(pushed.IDUserData, ClientUserDataDAO.GetInstance().GetUser("dave").IDUserData);
            Assert.True(client.AuthenticateUser("dave", "secret-dave", out string error));
            Assert.Equal("dave@ship.example", client.DetermineUser("dave").PrimaryEmail);
        }

        [Fact]
        public void MailSettingsAreReadAndSavedThroughTheClient()
        {
            EncoreMailSettingsClientN client = EncoreMailSettingsClientN.GetInstance("System Settings");
            client.Start();
            bool updated = false;
            client.OnSettingsUpdated += (sender, e) => updated = true;

            Assert.Equal(_services.MailSettings.GetSmtpPort(), client.GetSmtpPort());
            // The write reaches the in-process DAO before SetSmtpPort returns, so it is checked at
            // once. The update event arrives later, hence WaitFor.
            client.SetSmtpPort(2525);
            Assert.Equal(2525, _services.MailSettings.GetSmtpPort());
            ServicesFixture.WaitFor(() => updated);

            FailingSettingsClient settings = new FailingSettingsClient();
            settings.Start();
            settings.Initialise();
            bool reloaded = false;
            settings.OnSettingsUpdated += () => reloaded = true;
            // The first write after the version change is suppressed fails.
            int version = _services.MailSettings.DbVersion;
            settings.SmtpPort = 2626;
            // The next connection check passes and the one after it throws, partway through
            // SaveChanges.
            settings.FailAt = settings.Calls + 2;
            Exception error = Record.Exception(() => settings.SaveChanges());
            // The DAO version advanced even though SaveChanges threw, so the first write landed
            // before the failure.
            Assert.True(_services.MailSettings.DbVersion > version);
            Assert.IsType<CommunicationException>(error);
            // After the failure the client must still receive the settings reload event.
            ServicesFixture.WaitFor(() => reloaded);

            // Toggling the current value guarantees a real change whatever the stored value was.
            settings.ShowBackupDialog = !settings.ShowBackupDialog;
            settings.SaveChanges();
            Assert.Equal(settings.ShowBackupDialog, _services.MailSettings.GetShowBackupDialog());
            settings.Stop();
        }

        [Fact]
        public void CommsConnectionIsSavedThroughTheClient()
        {
            EncoreCommsClient client = new EncoreCommsClient("Communications");
            client.Start();
            bool updated = false;
            client.OnConnectionsUpdateEvent += (sender, e) => updated = true;

            Assert.True(client.SaveConnection(new IPSettings() { ConnectionName = "Shore office", HostAddress = "127.0.0.1", HostPort = 2525 }));
            // The stored connection is read back and parsed into IPSettings to check its port.
            Assert.Equal(2525, new IPSettings(client.GetConnection("Shore office")).HostPort);
            ServicesFixture.WaitFor(() => updated);
            Assert.Contains(client.ConnectionsList, connection => connection.ConnectionName == "Shore office");
        }

        [Fact]
        public void StopReturnsPromptly()
        {
            EncoreCommsClient client = new EncoreCommsClient("Communications");
            client.Start();
            Assert.True(client.Connected);

            Stopwatch watch = Stopwatch.StartNew();
            client.Stop();
            // Ten seconds is the bound within which Stop must return.
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10), "Stop took " + watch.Elapsed);
            Assert.False(client.Connected);
        }

        [Fact]
        public void EachEventIsCalledBackOnceAfterTheConnectionIdled()
        {
            EncoreCommsClient client = new EncoreCommsClient("Communications");
            client.Start();
            int updates = 0;
            client.OnConnectionsUpdateEvent += (sender, e) => Interlocked.Increment(ref updates);
            // Mono renews an idle channel's session after 10 seconds.
            Thread.Sleep(11000);

            Assert.True(client.SaveConnection(new IPSettings() { ConnectionName = "Idle shore", HostAddress = "127.0.0.1", HostPort = 2525 }));
            ServicesFixture.WaitFor(() => updates > 0);
            // One more second lets any duplicate callback arrive before the count is checked.
            Thread.Sleep(1000);
            Assert.Equal(1, updates);
            client.Stop();
        }

        /// <summary>
        /// As a logon does: the clients are stopped and new ones started, so the stopped one's callback is still listed
        /// ahead of the new one.
        /// </summary>
        [Fact]
        public void OutboundFilterSavedWithADeadSubscriberReachesTheLiveOne()
        {
            EncoreUserDataClient client = UserDataClient();
            // Stopping and starting the shared client leaves its old callback registered with the
            // service.
            client.Stop();
            client.Start();
            OutboundFilter pushed = null;
            client.OnOutboundFilterEvent += (sender, e) => pushed = e.EventObject;
            OutboundFilter filter = new OutboundFilter();
            filter.EmailValue = "*@shore.example";

            client.SaveOutboundFilter(filter);
            ServicesFixture.WaitFor(() => pushed != null);
            Assert.Equal(filter.UniqueID, pushed.UniqueID);
        }

        [Fact]
        public void TypedFaultReachesTheCallerAtOnce()
        {
            EncoreUserDataClient client = UserDataClient();
            Stopwatch watch = Stopwatch.StartNew();

            // A user with a null second field must come back as a typed fault whose message names
            // DisplayName.
            FaultException<WCFExceptionMsg> fault = Assert.Throws<FaultException<WCFExceptionMsg>>(() =>
                client.SaveUser(new UserData(0, null, "nameless", "secret", new List<string> { "nameless@ship.example" }, "nameless@ship.example", 0, 0)));
            // The fault must arrive promptly instead of after a timeout.
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10), "The fault took " + watch.Elapsed);
            Assert.Contains("DisplayName", fault.Detail.ErrorMsg);
            // The same client must still save and receive pushes after the fault.
            Assert.Equal("gina", SaveAndAwaitPush(client, "gina").UserName);
        }

        [Fact]
        public void ClientReconnectsAfterTheHostRestarts()
        {
            EncoreUserDataClient client = UserDataClient();
            SaveAndAwaitPush(client, "erin");

            // The host is closed, the client is seen to disconnect, and the host is reopened; the
            // next save must reconnect on its own.
            _services.Close(typeof(EncoreConfigUserDataWCF));
            ServicesFixture.WaitFor(() => !client.Connected);
            _services.Open(typeof(EncoreConfigUserDataWCF));

            Assert.Equal("frank", SaveAndAwaitPush(client, "frank").UserName);
            Assert.True(client.Connected);
        }
    }
}
