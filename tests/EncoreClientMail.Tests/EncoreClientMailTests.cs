using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using EncoreClientLibrary.Types;
using EncoreClientLibraryWCF;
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
        public readonly string BaseDir = Path.Combine(Path.GetTempPath(), "EncoreClientMailTests-" + Guid.NewGuid().ToString("N"));
        public readonly EncoreUserDataClient UserData;
        private readonly Process _process;

        public MailService()
        {
            var opened = new ManualResetEvent(false);
            var start = new ProcessStartInfo("mono", "EncoreClientMail.exe /d /BASE:" + BaseDir)
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            _process = Process.Start(start);
            _process.OutputDataReceived += (sender, e) => { if (e.Data != null && e.Data.Contains("NamedUserWCF - opened")) opened.Set(); };
            _process.BeginOutputReadLine();
            try
            {
                Assert.True(opened.WaitOne(120000), "the service hosts did not open");
                UserData = EncoreUserDataClient.GetInstance("System Data");
                UserData.Start();
                UserData.SaveUser(new UserData(0, "bob", "bob", "secret-bob", new List<string> { "bob@ship.example" }, "bob@ship.example", 0, 0));
            }
            catch
            {
                _process.Kill();
                throw;
            }
        }

        public string Folder(params string[] parts)
        {
            return Path.Combine(BaseDir, Path.Combine(parts));
        }

        /// <summary>
        /// Puts a message into the MTA's inbox the way the SMTP server stores one: x-sender and
        /// x-receiver lines, then the message, renamed from ".$$$" to ".eml" once written.
        /// </summary>
        public void Submit(string from, string to)
        {
            string fileName = Folder("ClientMail", "RouterMsg", "SmtpRx." + Guid.NewGuid().ToString() + ".$$$");
            File.WriteAllText(fileName, "X-Sender: " + from + "\r\nX-Receiver: " + to + "\r\nFrom: " + from + "\r\nTo: " + to
                + "\r\nSubject: Test\r\nMessage-ID: <" + Guid.NewGuid().ToString("N") + "@ship.example>\r\nDate: "
                + DateTime.UtcNow.ToString("r") + "\r\n\r\nHello\r\n");
            File.Move(fileName, Path.ChangeExtension(fileName, "eml"));
        }

        public static string[] WaitForFiles(string folder, string pattern)
        {
            for (int i = 0; i < 300 && (!Directory.Exists(folder) || Directory.GetFiles(folder, pattern).Length == 0); i++)
                Thread.Sleep(100);
            return Directory.GetFiles(folder, pattern);
        }

        public void Dispose()
        {
            _process.StandardInput.WriteLine("quit /y");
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
            Assert.Single(MailService.WaitForFiles(_service.Folder("ClientMail", "MailDeliveryMsg"), "bob@*.EML"));
        }

        [Fact]
        public void MailForUnknownExternalAddressGoesToTheCommsPickup()
        {
            _service.Submit("bob@ship.example", "carol@shore.example");
            Assert.Single(MailService.WaitForFiles(_service.Folder("ClientComms", "CommsMsg"), "*.EML"));
        }

        [Fact]
        public void DiscoveryAnswersSotsogOnLoopback()
        {
            using (var client = new UdpClient(new IPEndPoint(IPAddress.Loopback, 50131)))
            {
                client.Client.ReceiveTimeout = 10000;
                byte[] probe = Encoding.ASCII.GetBytes("SOTSOG");
                client.Send(probe, probe.Length, new IPEndPoint(IPAddress.Loopback, 50130));
                IPEndPoint from = null;
                Assert.Equal(Environment.MachineName, Encoding.UTF8.GetString(client.Receive(ref from)));
            }
        }
    }
}
