/*
 * Sets up a running copy of the web mail site for tests. It climbs from the test's base directory
 * to the first folder holding 019_WebMail\web.config. It copies the site's config, service file
 * and folders into a unique temp folder and serves them with Cassini on a free loopback port. It
 * then creates the database and one user through the AllaVoAdmin WCF service. Tests reach the site
 * through Root and NewClient, and Dispose stops the server and removes the copy.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.ServiceModel;
using AllaVoAdminLibrary.Interfaces;
using AllaVoAdminLibrary.Types;
using AllaVoAdminLibrary.Utils;

namespace WebMail.Tests
{
    /// <summary>
    /// A copy of the 019_WebMail site served by the Cassini host on 127.0.0.1, its database made and one user
    /// provisioned through the site's AllaVoAdmin service, as the web service does.
    /// </summary>
    public sealed class SiteFixture : IDisposable
    {
        public const string Email = "ann@ship.local";
        public const string Password = "Secret-1";

        private readonly Cassini.Server _server;

        public SiteFixture()
        {
            Folder = Path.Combine(Path.GetTempPath(), "WebMail.Tests." + Guid.NewGuid().ToString("N"));
            string site = Path.Combine(Folder, "site");
            string source = AppDomain.CurrentDomain.BaseDirectory;
            // The loop stops at the nearest ancestor that contains the site.
            while (!File.Exists(Path.Combine(source, "019_WebMail", "web.config")))
            {
                source = Path.GetDirectoryName(source.TrimEnd(Path.DirectorySeparatorChar));
            }
            source = Path.Combine(source, "019_WebMail");
            foreach (string name in new[] { "web.config", "AllaVoAdmin.svc" })
            {
                Directory.CreateDirectory(site);
                File.Copy(Path.Combine(source, name), Path.Combine(site, name));
            }
            foreach (string folder in new[] { "App_Data", "bin", "PDA", "calendar", "skins" })
            {
                CopyFolder(Path.Combine(source, folder), Path.Combine(site, folder));
            }

            // Binding port 0 lets the system pick a free port, which is read and then released so
            // Cassini can bind it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Root = "http://127.0.0.1:" + port + "/";
            _server = new Cassini.Server(port, "/", site);
            _server.Start();

            IAllaVoControlWCF admin = new ChannelFactory<IAllaVoControlWCF>(new BasicHttpBinding(), Root + "AllaVoAdmin.svc").CreateChannel();
            string token = new AuthorisationToken().Guid;
            // The data folder path is passed base64-encoded, together with a new authorisation
            // token.
            admin.CreateDatabase(token, Utilities.EncodeToBase64(Path.Combine(Folder, "data")), "system.db");
            admin.CreateUser(token, new AllaVoUser {
                UserName = "ann", Password = Password, DisplayName = "Ann", PrimaryEmailAddress = Email,
                ImapServerAddress = "127.0.0.1", ImapPort = 1, SmtpServerAddress = "127.0.0.1", SmtpPort = 1
            });
        }

        public string Folder { get; private set; }

        public string Root { get; private set; }

        public HttpClient NewClient()
        {
            // Redirects are not followed, so tests see them. Each client keeps its own cookies
            // across requests.
            return new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = true });
        }

        public void Dispose()
        {
            _server.Stop();
            try
            {
                // An IOException while deleting is swallowed, leaving the folder behind rather
                // than failing disposal.
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
            }
        }

        private static void CopyFolder(string from, string to)
        {
            // Copies the files, then each subfolder recursively.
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
