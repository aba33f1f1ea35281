// Stand-in for the shore-side packet store server, which is not in the repository: the HTTP routes the packet
// store client (014 Ixmeren.PacketStore.ClientLib.Client) calls, served with HttpListener on 127.0.0.1.
// Packets are files under <folder>/<service>/: "packets" holds those waiting for the ship (the client's Download
// and Queued folders), "held" those put on hold, "rejected" those rejected (each with a .rejection note), and
// "received" those the ship uploaded. Signed calls must carry a nonce from /token and its MAC under the secret.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using MicroCHAP;
using Newtonsoft.Json;

namespace PacketStore
{
    public class PacketStoreServer : IDisposable
    {
        public const string Packets = "packets";
        public const string Held = "held";
        public const string Rejected = "rejected";
        public const string Received = "received";
        private const string RejectionSuffix = ".rejection";

        // one byte per character, so mail and form bodies pass through strings unchanged
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        private readonly HttpListener _listener = new HttpListener();
        private readonly string _secret;
        private readonly HashSet<string> _nonces = new HashSet<string>();

        public string Folder { get; }

        public PacketStoreServer(string prefix, string folder, string secret)
        {
            Folder = Path.GetFullPath(folder);
            _secret = secret;
            _listener.Prefixes.Add(prefix);
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        /// <summary>
        /// The folder of one kind of packet of a service, created on first use.
        /// </summary>
        public string ServiceFolder(string service, string kind)
        {
            return Directory.CreateDirectory(Path.Combine(Folder, service, kind)).FullName;
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception ex) when (ex is HttpListenerException || ex is ObjectDisposedException || ex is InvalidOperationException)
                {
                    break;
                }
                byte[] body = new byte[0];
                try
                {
                    context.Response.StatusCode = Answer(context.Request, ref body);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    context.Response.StatusCode = 500;
                }
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private int Answer(HttpListenerRequest request, ref byte[] body)
        {
            int status = 200;
            string path = request.Url.AbsolutePath.TrimEnd('/');
            Match service = Regex.Match(path, "^/services/([^/]+)/(.+)$");
            if (path == "/token")
            {
                string nonce = Guid.NewGuid().ToString("N");
                lock (_nonces)
                {
                    _nonces.Add(nonce);
                }
                body = Encoding.UTF8.GetBytes(nonce);
            }
            else if (path == "/ping")
            {
                body = Encoding.UTF8.GetBytes("pong");
            }
            else if (!service.Success || !IsName(service.Groups[1].Value))
            {
                status = 404;
            }
            else if (!Authorised(request))
            {
                status = 401;
            }
            else
            {
                status = Route(service.Groups[1].Value, request.HttpMethod + " " + service.Groups[2].Value, request, ref body);
            }
            return status;
        }

        private int Route(string service, string call, HttpListenerRequest request, ref byte[] body)
        {
            int status = 200;
            Match match;
            if (call == "GET packets" || call == "GET queued" || call == "GET held")
            {
                string kind = call == "GET held" ? Held : Packets;
                body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(PacketIds(service, kind).Select(id => new { Id = id, Service = service })));
            }
            else if (call == "GET log" || call == "GET log/held" || call == "GET reject")
            {
                string kind = call == "GET log" ? Packets : call == "GET log/held" ? Held : Rejected;
                body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(MailItems(service, kind)));
            }
            else if (call == "POST packets")
            {
                status = SaveUpload(service, request) ? 201 : 400;
            }
            else if ((match = Regex.Match(call, "^GET packets/([^/]+)$")).Success)
            {
                // Packets here are mail already, so a request to convert to e-mail (X-ConvertToEmail) gets the file as it is.
                string packet = PacketPath(service, Packets, match.Groups[1].Value);
                status = packet != null && File.Exists(packet) ? 200 : 404;
                body = status == 200 ? File.ReadAllBytes(packet) : body;
            }
            else if ((match = Regex.Match(call, "^DELETE (packets|queued|held)/([^/]+)$")).Success)
            {
                status = Move(PacketPath(service, match.Groups[1].Value == Held ? Held : Packets, match.Groups[2].Value), null);
            }
            else if ((match = Regex.Match(call, "^PUT queued/([^/]+)/hold$")).Success)
            {
                status = Move(PacketPath(service, Packets, match.Groups[1].Value), PacketPath(service, Held, match.Groups[1].Value));
            }
            else if ((match = Regex.Match(call, "^PUT held/([^/]+)/queue$")).Success)
            {
                status = Move(PacketPath(service, Held, match.Groups[1].Value), PacketPath(service, Packets, match.Groups[1].Value));
            }
            else if ((match = Regex.Match(call, "^PUT reject/(held/)?([^/]+)/(ndr|note)$")).Success)
            {
                status = Reject(service, match.Groups[1].Success ? Held : Packets, match.Groups[2].Value, match.Groups[3].Value == "ndr", request);
            }
            else if ((match = Regex.Match(call, "^DELETE reject/(held/)?([^/]+)$")).Success)
            {
                // the rejection is withdrawn: the packet goes back where it was rejected from
                string id = match.Groups[2].Value;
                status = Move(PacketPath(service, Rejected, id), PacketPath(service, match.Groups[1].Success ? Held : Packets, id));
                if (status == 200)
                {
                    File.Delete(PacketPath(service, Rejected, id) + RejectionSuffix);
                }
            }
            else
            {
                status = 404;
            }
            return status;
        }

        /// <summary>
        /// A signed call carries a nonce this store gave out (each is good once) and the MAC of the
        /// nonce and the URL under the secret.
        /// </summary>
        private bool Authorised(HttpListenerRequest request)
        {
            string nonce = request.Headers["X-MC-Nonce"];
            bool issued;
            lock (_nonces)
            {
                issued = nonce != null && _nonces.Remove(nonce);
            }
            return issued && request.Headers["X-MC-MAC"] == new SignatureService(_secret).CreateSignature(nonce, request.Url.ToString());
        }

        private static bool IsName(string name)
        {
            return name.Length > 0 && name != "." && name != ".." && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        private string PacketPath(string service, string kind, string id)
        {
            id = Uri.UnescapeDataString(id);
            return IsName(id) && !id.EndsWith(RejectionSuffix) ? Path.Combine(ServiceFolder(service, kind), id) : null;
        }

        private IEnumerable<string> PacketIds(string service, string kind)
        {
            return Directory.GetFiles(ServiceFolder(service, kind)).Select(Path.GetFileName).Where(id => !id.EndsWith(RejectionSuffix)).OrderBy(id => id);
        }

        private static int Move(string from, string to)
        {
            int status = 404;
            if (from != null && File.Exists(from))
            {
                if (to == null)
                {
                    File.Delete(from);
                }
                else
                {
                    File.Move(from, to);
                }
                status = 200;
            }
            return status;
        }

        private int Reject(string service, string kind, string id, bool ndr, HttpListenerRequest request)
        {
            string note = ndr ? null : new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            int status = Move(PacketPath(service, kind, id), PacketPath(service, Rejected, id));
            if (status == 200)
            {
                File.WriteAllText(PacketPath(service, Rejected, id) + RejectionSuffix, JsonConvert.SerializeObject(new { Option = ndr ? 1 : 2, Note = note }));
            }
            return status;
        }

        /// <summary>
        /// Takes the file part of the client's multipart form and stores it under its file name in
        /// "received".
        /// </summary>
        private bool SaveUpload(string service, HttpListenerRequest request)
        {
            bool saved = false;
            MemoryStream body = new MemoryStream();
            request.InputStream.CopyTo(body);
            string boundary = Regex.Match(request.ContentType ?? string.Empty, "boundary=\"?([^\";]+)\"?").Groups[1].Value;
            foreach (string part in Latin1.GetString(body.ToArray()).Split(new[] { "--" + boundary }, StringSplitOptions.None))
            {
                int headerEnd = part.IndexOf("\r\n\r\n");
                Match fileName = headerEnd < 0 ? Match.Empty : Regex.Match(part.Substring(0, headerEnd), "filename=\"?([^\";\r\n]+)\"?");
                string packet = fileName.Success ? PacketPath(service, Received, fileName.Groups[1].Value) : null;
                if (packet != null)
                {
                    // the part's data ends with the line break before the next boundary
                    File.WriteAllBytes(packet, Latin1.GetBytes(part.Substring(headerEnd + 4, part.Length - headerEnd - 6)));
                    saved = true;
                }
            }
            return saved;
        }

        /// <summary>
        /// The mail listing of a folder: From, To, Subject and Date from each packet's header.
        /// </summary>
        private List<object> MailItems(string service, string kind)
        {
            List<object> items = new List<object>();
            foreach (string id in PacketIds(service, kind))
            {
                string packet = PacketPath(service, kind, id);
                Dictionary<string, string> header = ReadHeader(packet);
                object rejection = kind == Rejected && File.Exists(packet + RejectionSuffix) ? JsonConvert.DeserializeObject(File.ReadAllText(packet + RejectionSuffix)) : null;
                items.Add(new
                {
                    Id = items.Count + 1,
                    PacketId = id,
                    From = header.TryGetValue("from", out string from) ? from : string.Empty,
                    To = header.TryGetValue("to", out string to) ? to : string.Empty,
                    Subject = header.TryGetValue("subject", out string subject) ? subject : string.Empty,
                    Date = header.TryGetValue("date", out string date) ? date : string.Empty,
                    Rejected = kind == Rejected,
                    Rejection = rejection
                });
            }
            return items;
        }

        private static Dictionary<string, string> ReadHeader(string packet)
        {
            Dictionary<string, string> header = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string last = null;
            foreach (string line in File.ReadLines(packet, Latin1).TakeWhile(l => l.Length > 0))
            {
                int colon = line.IndexOf(':');
                if ((line[0] == ' ' || line[0] == '\t') && last != null)
                {
                    header[last] += " " + line.Trim();
                }
                else if (colon > 0)
                {
                    last = line.Substring(0, colon).Trim();
                    header[last] = line.Substring(colon + 1).Trim();
                }
            }
            return header;
        }
    }
}
