using System;
using System.IO;
using System.Threading;
using EncoreClientComms;
using EncoreClientLibrary.DAO;
using EncoreClientLibrary.Types;
using EncoreClientLibraryWCF;
using EncoreUtils;
using PacketStore;
using Xunit;

namespace EncoreClientComms.Tests
{
    /// <summary>
    /// The comms service as Program.Main builds and starts it, in a base folder of its own (the mail
    /// service it follows is not running: its local settings hold the ship's account), with the
    /// packet store stand-in on 127.0.0.1; the DAOs are singletons, so one service serves every test.
    /// </summary>
    public sealed class CommsServiceFixture : IDisposable
    {
        public const int StorePort = 51430;
        public const string AccountPassword = "ship secret";

        private readonly TestAgent _agent;

        public string BaseDir { get; } = Path.Combine(Path.GetTempPath(), "EncoreClientComms.Tests." + Guid.NewGuid().ToString("N"));
        public PacketStoreServer Store { get; }
        public EncoreCommsClient Comms { get; } = new EncoreCommsClient("Communications");

        public CommsServiceFixture()
        {
            HelperUtils.SetSystemBaseDir(BaseDir);
            _agent = new TestAgent();
            MailSettingsDAO.GetInstance().SetAccountDetails(new ClientDetails() { AccountName = "Ship", AccountID = "ship1", Password = AccountPassword, EmailAddress = "ship1@ship.example", LicenseKey = string.Empty });
            Store = new PacketStoreServer($"http://127.0.0.1:{StorePort}/", Path.Combine(BaseDir, "Store"), AccountPassword);
            Store.Start();
            _agent.Begin();
            Comms.Start();
        }

        public string CommsPickUpDir => MailSettingsDAO.GetInstance().GetEncoreClientCommsMsgForCommsPickUpDir();

        public string RouterPickUpDir => MailSettingsDAO.GetInstance().GetEncoreClientMailRouterMsgPickUpDir();

        /// <summary>
        /// Puts a message into the outbound queue as the MTA does.
        /// </summary>
        public string QueueMessage(string name, string subject, string header = "")
        {
            Directory.CreateDirectory(CommsPickUpDir);
            string path = Path.Combine(CommsPickUpDir, name);
            File.WriteAllText(path, "x-sender: master@ship.example\r\nx-receiver: office@shore.example\r\n" + header + "From: master@ship.example\r\nTo: office@shore.example\r\nSubject: " + subject + "\r\n\r\nAll well.\r\n");
            return path;
        }

        /// <summary>
        /// Waits on the service's own objects: under Mono each WCF channel holds a pool thread, and
        /// steady calls over WCF keep the pool from growing for the session's HTTP calls.
        /// </summary>
        public static void WaitFor(Func<bool> condition, int seconds)
        {
            DateTime until = DateTime.Now.AddSeconds(seconds);
            while (!condition() && DateTime.Now < until)
            {
                Thread.Sleep(200);
            }
            Assert.True(condition());
        }

        public void Dispose()
        {
            _agent.End();
            Store.Dispose();
            try
            {
                Directory.Delete(BaseDir, true);
            }
            catch (IOException)
            {
            }
        }

        private class TestAgent : EncoreClientCommsAgent
        {
            public void Begin() => OnStart(new string[0]);

            public void End() => OnStop();
        }
    }

    [CollectionDefinition("Comms service")]
    public class CommsServiceCollection : ICollectionFixture<CommsServiceFixture>
    {
    }
}
