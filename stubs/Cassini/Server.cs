// Stand-in for the Cassini web server (Cassini.Server), which no registry serves.
// A small working ASP.NET host written from its callers: an HttpListener on 127.0.0.1 / localhost takes the
// requests and hands each one to the web application's own domain (System.Web.Hosting), where a worker request
// of this library runs it through HttpRuntime.
using System;
using System.IO;
using System.Net;
using System.Runtime.Remoting;
using System.Threading;
using System.Web.Hosting;

namespace Cassini
{
    /// <summary>
    /// Serves the ASP.NET application in physicalPath under virtualPath on the given port of this machine.
    /// </summary>
    public class Server : MarshalByRefObject
    {
        private readonly int _port;
        private readonly string _virtualPath;
        private readonly string _physicalPath;
        private readonly object _lock = new object();
        private HttpListener _listener;
        private Host _host;

        public Server(int port, string virtualPath, string physicalPath)
        {
            _port = port;
            _virtualPath = virtualPath.EndsWith("/") ? virtualPath : virtualPath + "/";
            _physicalPath = Path.GetFullPath(physicalPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        }

        public int Port { get { return _port; } }

        public string VirtualPath { get { return _virtualPath; } }

        public string PhysicalPath { get { return _physicalPath; } }

        public string RootUrl { get { return "http://localhost:" + _port + _virtualPath; } }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Starts listening; the application domain is made on the first request.
        /// </summary>
        public void Start()
        {
            // ASP.NET loads the host type inside the application's domain, which finds assemblies only in its bin folder.
            string binFolder = Path.Combine(_physicalPath, "bin");
            // Cassini expects to be installed in the global assembly cache; this stub instead
            // copies its own assembly into the site's bin folder when the copy there is missing,
            // differs in size or is older, and so writes into the served site.
            string hostAssembly = typeof(Host).Assembly.Location;
            string siteCopy = Path.Combine(binFolder, Path.GetFileName(hostAssembly));
            if (!File.Exists(siteCopy) || new FileInfo(siteCopy).Length != new FileInfo(hostAssembly).Length || File.GetLastWriteTimeUtc(siteCopy) < File.GetLastWriteTimeUtc(hostAssembly))
            {
                Directory.CreateDirectory(binFolder);
                File.Copy(hostAssembly, siteCopy, true);
            }

            _listener = new HttpListener();
            // An HttpListener takes the requests instead of Cassini's own socket on the loopback
            // address, so the prefix rules and permissions of HttpListener apply to both URLs
            // added here.
            _listener.Prefixes.Add("http://127.0.0.1:" + _port + _virtualPath);
            _listener.Prefixes.Add("http://localhost:" + _port + _virtualPath);
            _listener.Start();
            _listener.BeginGetContext(OnContext, _listener);
        }

        /// <summary>
        /// Stops listening and unloads the application.
        /// </summary>
        public void Stop()
        {
            HttpListener listener = _listener;
            _listener = null;
            if (listener != null)
            {
                listener.Close();
            }
            lock (_lock)
            {
                if (_host != null)
                {
                    try
                    {
                        _host.Shutdown();
                    }
                    catch (Exception)
                    {
                        // the application domain is already gone
                    }
                    _host = null;
                }
            }
        }

        private Host GetHost()
        {
            lock (_lock)
            {
                if (_host == null)
                {
                    _host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), _virtualPath, _physicalPath);
                    _host.Configure(_virtualPath, _physicalPath);
                }
                return _host;
            }
        }

        private void OnContext(IAsyncResult result)
        {
            HttpListener listener = (HttpListener)result.AsyncState;
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
                listener.BeginGetContext(OnContext, listener);
            }
            catch (Exception)
            {
                // stopped
                return;
            }
            try
            {
                ProcessRequest(context);
            }
            catch (Exception e)
            {
                try
                {
                    context.Response.StatusCode = 500;
                    byte[] text = System.Text.Encoding.UTF8.GetBytes(e.ToString());
                    context.Response.OutputStream.Write(text, 0, text.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                    // the client has gone
                }
            }
        }

        private void ProcessRequest(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            RequestData data = new RequestData();
            data.Verb = request.HttpMethod;
            data.RawUrl = request.RawUrl;
            data.Protocol = "HTTP/" + request.ProtocolVersion.ToString(2);
            data.HeaderNames = request.Headers.AllKeys;
            data.HeaderValues = new string[data.HeaderNames.Length];
            for (int i = 0; i < data.HeaderNames.Length; i++)
            {
                data.HeaderValues[i] = request.Headers[data.HeaderNames[i]];
            }
            data.LocalAddress = request.LocalEndPoint.Address.ToString();
            data.LocalPort = request.LocalEndPoint.Port;
            data.RemoteAddress = request.RemoteEndPoint.Address.ToString();
            data.RemotePort = request.RemoteEndPoint.Port;
            using (MemoryStream body = new MemoryStream())
            {
                if (request.HasEntityBody)
                {
                    request.InputStream.CopyTo(body);
                }
                data.Body = body.ToArray();
            }

            ResponseData answer;
            try
            {
                answer = GetHost().ProcessRequest(data);
            }
            catch (Exception e) when (e is AppDomainUnloadedException || e is RemotingException)
            {
                // ASP.NET recycled the application (changed file): make it anew once.
                lock (_lock)
                {
                    _host = null;
                }
                answer = GetHost().ProcessRequest(data);
            }

            HttpListenerResponse response = context.Response;
            response.StatusCode = answer.Status;
            response.StatusDescription = answer.StatusDescription;
            for (int i = 0; i < answer.HeaderNames.Count; i++)
            {
                string name = answer.HeaderNames[i];
                string value = answer.HeaderValues[i];
                if (string.Equals(name, "Content-Length", StringComparison.OrdinalIgnoreCase) || string.Equals(name, "Transfer-Encoding", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(name, "Connection", StringComparison.OrdinalIgnoreCase) || string.Equals(name, "Keep-Alive", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                if (string.Equals(name, "Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    response.ContentType = value;
                }
                else
                {
                    response.Headers.Add(name, value);
                }
            }
            // The body is sent in one piece with an exact Content-Length after the page has ended,
            // never streamed while the page runs as Cassini does.
            response.ContentLength64 = answer.Body.Length;
            response.OutputStream.Write(answer.Body, 0, answer.Body.Length);
            response.Close();
        }
    }
}
