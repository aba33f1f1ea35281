/*
 * Builds the web mail site from the web project's build output into the fixture's base folder and
 * serves it with an in-process web server on a free port. The port is stored in the mail settings.
 * The site is configured through the admin client, and then each user change made through the user
 * data DAO (add, password change, delete) is checked by posting logins. Logins are retried because
 * the change reaches the site only after listeners run on pool threads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.DAO;
using EncoreClientLibrary.MailStore;
using EncoreClientLibrary.Types;
using EncoreClientLibraryWCF;
using EncoreUtils;
using Xunit;

namespace EncoreClientWeb.Tests
{
    [Collection("Mail service")]
    public class ProvisioningTests
    {
        /// <summary>
        /// Its base folder, settings DAO and user DAO are shared with every test in the "Mail
        /// service" collection.
        /// </summary>
        private readonly MailServiceFixture _mailService;

        public ProvisioningTests(MailServiceFixture mailService)
        {
            _mailService = mailService;
        }

        /// <summary>
        /// The web mail site as the web service's build places it (bin/WebMail), served as AllaVoHost serves it, and the
        /// mail service's users provisioned into it through the AllaVoAdmin service with the web service's client endpoint.
        /// AllaVoHost.Start configures the site only on a licensed system; no licence key is made here, so the test
        /// calls the configuration step itself.
        /// </summary>
        [Fact]
        public void MailUsersAreProvisionedAndTheirChangesFollow()
        {
            string baseDir = _mailService.BaseDir;
            MailSettingsDAO mailSettings = _mailService.MailSettings;
            ClientUserDataDAO userData = _mailService.UserData;

            string output = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            string root = output;
            // Walks up from the test output folder until a parent folder holds the web project.
            while (!Directory.Exists(Path.Combine(root, "018_EncoreClientWeb")))
            {
                root = Path.GetDirectoryName(root);
            }
            string site = Path.Combine(baseDir, "WebMail");
            // The build configuration is taken from the output path: for ".../bin/Release/net48"
            // the parent is ".../bin/Release", whose name "Release" then selects the web project's
            // matching output folder.
            CopyFolder(Path.Combine(root, "018_EncoreClientWeb", "bin", Path.GetFileName(Path.GetDirectoryName(output)), "net48", mailSettings.GetWebBaseFolder()), site);

            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // The chosen port is stored before the site is configured, so the configuration step
            // can use it.
            mailSettings.SetWebServerPort(port);
            Cassini.Server server = new Cassini.Server(port, "/", site);
            server.Start();
            try
            {
                userData.SaveUser(new UserData(0, "Ann", "ann", "ann-secret", new List<string> { "ann@ship.example" }, "ann@ship.example", 1, 0));
                AllaVoHost host = new AllaVoHost(mailSettings, userData, AllaVoAdminClient.GetInstance("AllaVo.Control.Http"), "Webmail");
                // Invokes the private configuration step directly; the first user is saved before
                // it, so this step must carry that user into the site.
                typeof(AllaVoHost).GetMethod("ConfigureAllaVoWebMail", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(host, null);
                Assert.True(LogsIn(port, "ann@ship.example", "ann-secret"));

                userData.SaveUser(new UserData(0, "Bob", "bob", "bob-secret", new List<string> { "bob@ship.example" }, "bob@ship.example", 1, 0));
                // This user is added after configuration, so only the change notification can
                // bring it into the site.
                Assert.True(LogsInSoon(port, "bob@ship.example", "bob-secret", true));

                UserData bob = userData.GetUser("bob");
                bob.Password = "bob-new";
                userData.SaveUser(bob);
                Assert.True(LogsInSoon(port, "bob@ship.example", "bob-new", true));
                // Once the new password logs in, the old one must fail at once.
                Assert.False(LogsIn(port, "bob@ship.example", "bob-secret"));

                userData.DeleteUser(userData.GetUser("bob"));
                // Expects false, so LogsInSoon retries until the login starts failing.
                Assert.False(LogsInSoon(port, "bob@ship.example", "bob-new", false));
            }
            finally
            {
                server.Stop();
            }
        }

        /// <summary>
        /// The user data service tells its listeners on pool threads, so the site follows a change a little later.
        /// </summary>
        private static bool LogsInSoon(int port, string email, string password, bool expected)
        {
            // At most 100 tries 200 ms apart, about 20 seconds; the loop stops early once the
            // result matches expected.
            for (int i = 0; i < 100 && LogsIn(port, email, password) != expected; i++)
            {
                Thread.Sleep(200);
            }
            // Logs in once more, so the caller gets the site's current answer rather than the
            // loop's outcome.
            return LogsIn(port, email, password);
        }

        private static bool LogsIn(int port, string email, string password)
        {
            // Redirects are not followed, so a successful login shows up as its 302 answer.
            using (HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            {
                HttpResponseMessage answer = client.PostAsync("http://127.0.0.1:" + port + "/PDA/default.aspx", new FormUrlEncodedContent(new Dictionary<string, string> {
                    { "mode", "submit" }, { "email", email }, { "password", password }
                })).Result;
                // Any other status, 200 for the login page shown again included, counts as a
                // failed login.
                return answer.StatusCode == HttpStatusCode.Found;
            }
        }

        private static void CopyFolder(string from, string to)
        {
            // Copies files without overwrite and recurses into each subfolder, so the whole tree
            // is reproduced under the target.
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
            foreach (string folder in Directory.GetDirectories(from))
            {
                CopyFolder(folder, Path.Combine(to, Path.GetFileName(folder)));
            }
        }
    }
}
