using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.DAO;
using EncoreClientLibrary.WCFService;
using EncoreUtils;
using Ixmeren.TraceLib;
using Xunit;

namespace EncoreClientWeb.Tests
{
    /// <summary>
    /// The mail service's data on a temporary base folder, and its "System Data" and "Mail Settings" services hosted as
    /// the mail service hosts them, on test ports. The DAOs are process-wide singletons, so one fixture serves every test.
    /// </summary>
    public sealed class MailServiceFixture : IDisposable
    {
        public readonly string BaseDir = Path.Combine(Path.GetTempPath(), "EncoreClientWeb.Tests." + Guid.NewGuid().ToString("N"));
        public readonly MailSettingsDAO MailSettings;
        public readonly ClientUserDataDAO UserData;
        private readonly List<ServiceHost> _hosts = new List<ServiceHost>();

        public MailServiceFixture()
        {
            HelperUtils.SetSystemBaseDir(BaseDir);
            Directory.CreateDirectory(HelperUtils.DataBasePath);
            MailSettings = MailSettingsDAO.GetInstance(EncoreClientSettings.GetDefaultEncoreClientMailSettings(), EncoreClientSettings.GetUpdateSettings());
            UserData = ClientUserDataDAO.GetInstance(MailSettings);
            foreach (Type serviceType in new[] { typeof(EncoreConfigUserDataWCF), typeof(EncoreConfigMailSettingsWCF) })
            {
                ServiceHost host = EncoreClientServiceBase.CreateServiceHost(serviceType);
                host.Open();
                _hosts.Add(host);
            }
        }

        public void Dispose()
        {
            foreach (ServiceHost host in _hosts)
            {
                host.Abort();
            }
            try
            {
                Directory.Delete(BaseDir, true);
            }
            catch (IOException)
            {
            }
        }
    }

    [CollectionDefinition("Mail service")]
    public class MailServiceCollection : ICollectionFixture<MailServiceFixture>
    {
    }

    [Collection("Mail service")]
    public class WebAgentTests
    {
        public WebAgentTests(MailServiceFixture mailService)
        {
        }

        /// <summary>
        /// The web service as Program.Main builds and starts it, after the mail service: its two clients count as
        /// connected, so it goes on to the licence check, which refuses (no licence key exists).
        /// </summary>
        [Fact]
        public void WebServiceReachesTheLicenceCheckAfterTheMailService()
        {
            CapturingLogger log = new CapturingLogger();
            Logger.SetExternalLogger(log, false);
            TestAgent agent = new TestAgent();
            agent.Begin();
            try
            {
                for (int i = 0; i < 300 && !log.Lines.Contains("System not licensed, waiting 20s"); i++)
                {
                    Thread.Sleep(200);
                }
                Assert.Contains("System not licensed, waiting 20s", log.Lines);
                Assert.Contains("Mail Settings[True], System Data[True]", log.Lines);
            }
            finally
            {
                agent.End();
                Logger.SetExternalLogger(null);
            }
        }

        private class TestAgent : EncoreClientWebAgent
        {
            public void Begin() => OnStart(new string[0]);

            public void End() => OnStop();
        }

        private class CapturingLogger : IExternalLogger
        {
            public readonly ConcurrentQueue<string> Lines = new ConcurrentQueue<string>();

            public void Log(GTTraceLevel level, DateTime timestamp, string message, string machine = null, string prefix = null, string thread = null, ILookup<string, string> logDetails = null)
            {
                Lines.Enqueue(message);
            }

            public void Stop(bool wait = true)
            {
            }
        }
    }
}
