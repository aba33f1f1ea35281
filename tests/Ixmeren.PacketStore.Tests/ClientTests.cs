/*
 * Exercises the packet store client against an HttpListener on a free loopback port. The listener
 * answers /token with a fixed nonce and ignores /ping. It records every other call as "METHOD path
 * body" and checks its X-MC-Nonce and X-MC-MAC headers against a SignatureService signature made
 * from the nonce and the full URL. The first test drives the client through list, download, hold,
 * reject and upload, then compares the recorded calls in order. The second test checks that a
 * wrong secret and a server giving non-HTTP replies surface as the client's store exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Ixmeren.PacketStore.ClientLib;
using MicroCHAP;
using Xunit;

namespace Ixmeren.PacketStore.Tests
{
    /// <summary>
    /// A packet store on 127.0.0.1: answers /token with a nonce, checks each signed call's MAC and
    /// records "METHOD path body" of every call.
    /// </summary>
    public sealed class ClientTests : IDisposable
    {
        private const string Secret = "store secret";
        private const string Nonce = "nonce-1";
        private readonly HttpListener _store = new HttpListener();
        private readonly string _address;
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly List<string> _calls = new List<string>();

        public ClientTests()
        {
            // Binding to port 0 lets the system choose a free port; the probe is stopped so the
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            _address = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}";
            probe.Stop();
            _store.Prefixes.Add(_address + "/");
            _store.Start();
            // The serve loop runs in the background until Dispose closes the listener.
            Task.Run(Serve);
        }

        public void Dispose()
        {
            _store.Close();
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        private async Task Serve()
        {
            while (_store.IsListening)
            {
                HttpListenerContext context = await _store.GetContextAsync();
                HttpListenerRequest request = context.Request;
                HttpListenerResponse response = context.Response;
                string path = request.Url.AbsolutePath;
                // The body is read in full before answering; GET calls have an empty body.
                string body = new StreamReader(request.InputStream).ReadToEnd();
                byte[] output = new byte[0];
                if (path == "/token")
                {
                    output = Encoding.UTF8.GetBytes(Nonce);
                }
                else if (path != "/ping")
                {
                    lock (_calls)
                    {
                        // Trim drops the trailing space left by an empty body, giving e.g. "GET
                        // /services/Mail/packets".
                        _calls.Add($"{request.HttpMethod} {path} {body}".Trim());
                    }
                    string mac = request.Headers["X-MC-MAC"];
                    // The call is recorded before this check, so refused calls still appear in
                    // _calls. The signature covers request.Url.ToString(), so any change to host,
                    // path or query breaks the MAC and gives 401 with an empty body.
                    if (request.Headers["X-MC-Nonce"] != Nonce || mac != new SignatureService(Secret).CreateSignature(Nonce, request.Url.ToString()))
                    {
                        response.StatusCode = 401;
                    }
                    else if (path == "/services/Mail/packets" && request.HttpMethod == "GET")
                    {
                        output = Encoding.UTF8.GetBytes("[{\"Id\":\"p1\",\"Service\":\"Mail\"}]");
                    }
                    else if (path == "/services/Mail/packets/p1" && request.HttpMethod == "GET")
                    {
                        output = Encoding.UTF8.GetBytes("packet data");
                    }
                    else if (request.HttpMethod == "POST")
                    {
                        // Any other signed POST gets 201. Signed PUT, DELETE and other GET calls
                        // fall through with the default 200 and an empty body.
                        response.StatusCode = 201;
                    }
                }
                // Every branch writes its output, which may be empty, and Close sends the
                // response.
                response.OutputStream.Write(output, 0, output.Length);
                response.Close();
            }
        }

        [Fact]
        public async Task ClientListsDownloadsDeletesHoldsAndUploadsSignedCalls()
        {
            var client = new Client(Services.Mail, _folder, _address, Secret);
            await client.TestConnection();

            // The store lists exactly one packet, p1, so Single() fails if List returns anything
            // else.
            Packet packet = (await client.List()).Single();
            // The expected call list shows a DELETE of p1 right after its download.
            Assert.True(await client.Download(packet.Id, "", true));
            Assert.True(await client.Hold("p2"));
            Assert.True(await client.RejectWithNote("p3", "not wanted", Folders.Held));
            await client.ListRejections(Folders.Held);
            // This uploads the file just downloaded, so its text must appear in the POST body.
            Assert.True(await client.Upload(Path.Combine(_folder, "p1")));

            Assert.Equal("packet data", File.ReadAllText(Path.Combine(_folder, "p1")));
            // /token and /ping requests are never recorded, so only store calls appear here. The
            // upload's body is not fixed, so only its prefix and content are checked below.
            Assert.Equal(new[]
            {
                "GET /services/Mail/packets",
                "GET /services/Mail/packets/p1",
                "DELETE /services/Mail/packets/p1",
                "PUT /services/Mail/queued/p2/hold",
                "PUT /services/Mail/reject/held/p3/note not wanted",
                "GET /services/Mail/reject/held",
            }, _calls.Take(6));
            Assert.StartsWith("POST /services/Mail/packets ", _calls[6]);
            Assert.Contains("packet data", _calls[6]);
        }

        [Fact]
        public async Task StoreFailuresBecomeStoreExceptions()
        {
            // With a different secret every MAC mismatches, and the store answers 401.
            var unsigned = new Client(Services.Mail, _folder, _address, "wrong secret");
            await Assert.ThrowsAsync<StoreAuthenticationException>(() => unsigned.List());
            // Hold reports the refusal by returning false rather than throwing.
            Assert.False(await unsigned.Hold("p2"));

            // A store that gives the token but answers the calls themselves with no valid HTTP response.
            var broken = new TcpListener(IPAddress.Loopback, 0);
            broken.Start();
            Task serve = Task.Run(async () =>
            {
                // Connections are served one at a time, four in all. The test awaits this loop, so
                // it ends only after List and Download have opened four connections between them.
                for (int i = 0; i < 4; i++)
                {
                    using (TcpClient connection = await broken.AcceptTcpClientAsync())
                    {
                        var reader = new StreamReader(connection.GetStream());
                        string requestLine = reader.ReadLine();
                        // This skips the request headers up to the blank line that ends them.
                        while (reader.ReadLine() != "")
                        {
                        }
                        // Token requests get a valid 200 with the nonce and Connection: close.
                        // Anything else gets text that is not an HTTP status line.
                        byte[] answer = Encoding.ASCII.GetBytes(requestLine.Contains("/token") ? $"HTTP/1.1 200 OK\r\nContent-Length: {Nonce.Length}\r\nConnection: close\r\n\r\n{Nonce}" : "broken\r\n\r\n");
                        connection.GetStream().Write(answer, 0, answer.Length);
                    }
                }
            });
            var client = new Client(Services.Mail, _folder, $"http://127.0.0.1:{((IPEndPoint)broken.LocalEndpoint).Port}", Secret);
            // The malformed reply must surface as StoreIOException from both List and Download.
            await Assert.ThrowsAsync<StoreIOException>(() => client.List());
            await Assert.ThrowsAsync<StoreIOException>(() => client.Download("p1"));
            await serve;
            broken.Stop();
        }
    }
}
