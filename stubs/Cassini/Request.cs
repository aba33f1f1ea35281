// Stand-in for the Cassini web server (Cassini.Request), which no registry serves.
// The worker request ASP.NET runs a page with: path, query, headers and body of the request in; status,
// headers and body of the answer out.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Web;

namespace Cassini
{
    internal sealed class Request : HttpWorkerRequest
    {
        private readonly string _appVirtualPath;
        private readonly string _appPhysicalPath;
        private readonly RequestData _data;
        private readonly ResponseData _response = new ResponseData();
        private readonly MemoryStream _body = new MemoryStream();
        private readonly ManualResetEvent _ended = new ManualResetEvent(false);
        private readonly string[] _knownHeaders = new string[RequestHeaderMaximum];
        private readonly List<string[]> _unknownHeaders = new List<string[]>();
        private string _path;
        private string _filePath;
        private string _pathInfo;
        private string _queryString;
        private bool _headersSent;

        public Request(string appVirtualPath, string appPhysicalPath, RequestData data)
        {
            _appVirtualPath = appVirtualPath.TrimEnd('/');
            _appPhysicalPath = appPhysicalPath;
            _data = data;

            string rawUrl = data.RawUrl;
            int query = rawUrl.IndexOf('?');
            _path = HttpUtility.UrlDecode(query >= 0 ? rawUrl.Substring(0, query) : rawUrl);
            _queryString = query >= 0 ? rawUrl.Substring(query + 1) : string.Empty;

            // A folder stands for its default page.
            if (Directory.Exists(MapPath(_path)) && File.Exists(Path.Combine(MapPath(_path), "default.aspx")))
            {
                // Only default.aspx is looked for, so a folder without it goes to ASP.NET
                // unchanged; Cassini also tries its other default files and otherwise lists the
                // folder.
                _path = _path.TrimEnd('/') + "/default.aspx";
            }

            // The file part ends at the first segment that is a file; the rest is path info.
            _filePath = _path;
            _pathInfo = string.Empty;
            for (int slash = _path.IndexOf('/', 1); slash > 0; slash = _path.IndexOf('/', slash + 1))
            {
                string part = _path.Substring(0, slash);
                if (File.Exists(MapPath(part)))
                {
                    _filePath = part;
                    _pathInfo = _path.Substring(slash);
                    break;
                }
            }

            for (int i = 0; i < data.HeaderNames.Length; i++)
            {
                int index = GetKnownRequestHeaderIndex(data.HeaderNames[i]);
                if (index >= 0)
                {
                    _knownHeaders[index] = data.HeaderValues[i];
                }
                else
                {
                    _unknownHeaders.Add(new string[] { data.HeaderNames[i], data.HeaderValues[i] });
                }
            }
        }

        public ResponseData WaitForEnd()
        {
            _ended.WaitOne();
            _response.Body = _body.ToArray();
            // A response flushed before its end comes chunked (HTTP/1.1); the listener frames the whole body itself.
            int encoding = _response.HeaderNames.FindIndex(name => string.Equals(name, "Transfer-Encoding", StringComparison.OrdinalIgnoreCase));
            if (encoding >= 0 && string.Equals(_response.HeaderValues[encoding], "chunked", StringComparison.OrdinalIgnoreCase))
            {
                _response.Body = Unchunk(_response.Body);
            }
            return _response;
        }

        private static byte[] Unchunk(byte[] body)
        {
            MemoryStream result = new MemoryStream();
            int position = 0;
            while (position < body.Length)
            {
                int lineEnd = position;
                while (lineEnd + 1 < body.Length && !(body[lineEnd] == '\r' && body[lineEnd + 1] == '\n'))
                {
                    lineEnd++;
                }
                string sizeText = Encoding.ASCII.GetString(body, position, lineEnd - position).Split(';')[0].Trim();
                position = lineEnd + 2;
                if (sizeText.Length == 0)
                {
                    continue;
                }
                int size = Convert.ToInt32(sizeText, 16);
                if (size == 0 || position + size > body.Length)
                {
                    break;
                }
                result.Write(body, position, size);
                position += size;
            }
            return result.ToArray();
        }

        public override string GetUriPath() { return _path; }

        public override string GetQueryString() { return _queryString; }

        public override byte[] GetQueryStringRawBytes() { return Encoding.UTF8.GetBytes(_queryString); }

        public override string GetRawUrl() { return _data.RawUrl; }

        public override string GetHttpVerbName() { return _data.Verb; }

        public override string GetHttpVersion() { return _data.Protocol; }

        public override string GetProtocol() { return "http"; }

        public override string GetRemoteAddress() { return _data.RemoteAddress; }

        public override int GetRemotePort() { return _data.RemotePort; }

        public override string GetLocalAddress() { return _data.LocalAddress; }

        public override int GetLocalPort() { return _data.LocalPort; }

        public override string GetServerName() { return _data.LocalAddress; }

        public override string GetFilePath() { return _filePath; }

        public override string GetFilePathTranslated() { return MapPath(_filePath); }

        public override string GetPathInfo() { return _pathInfo; }

        public override string GetAppPath() { return _appVirtualPath.Length == 0 ? "/" : _appVirtualPath; }

        public override string GetAppPathTranslated() { return _appPhysicalPath; }

        public override string GetServerVariable(string name)
        {
            switch (name)
            {
                case "SERVER_PROTOCOL":
                    return _data.Protocol;
                case "SERVER_SOFTWARE":
                    return "Cassini";
                case "HTTPS":
                    return "off";
                default:
                    return string.Empty;
            }
        }

        public override string MapPath(string virtualPath)
        {
            string relative = virtualPath ?? string.Empty;
            if (relative.StartsWith(_appVirtualPath, StringComparison.OrdinalIgnoreCase))
            {
                relative = relative.Substring(_appVirtualPath.Length);
            }
            relative = relative.TrimStart('/').Replace('/', Path.DirectorySeparatorChar);
            return Path.Combine(_appPhysicalPath, relative);
        }

        public override string GetKnownRequestHeader(int index) { return _knownHeaders[index]; }

        public override string GetUnknownRequestHeader(string name)
        {
            foreach (string[] header in _unknownHeaders)
            {
                if (string.Equals(header[0], name, StringComparison.OrdinalIgnoreCase))
                {
                    return header[1];
                }
            }
            return null;
        }

        public override string[][] GetUnknownRequestHeaders() { return _unknownHeaders.ToArray(); }

        public override byte[] GetPreloadedEntityBody() { return _data.Body; }

        public override int GetPreloadedEntityBodyLength() { return _data.Body.Length; }

        public override bool IsEntireEntityBodyIsPreloaded() { return true; }

        public override int GetTotalEntityBodyLength() { return _data.Body.Length; }

        /// <summary>
        /// Always 0, because RequestData carries the whole body preloaded; Cassini instead reads
        /// whatever remains from the client connection.
        /// </summary>
        public override int ReadEntityBody(byte[] buffer, int size) { return 0; }

        public override int ReadEntityBody(byte[] buffer, int offset, int size) { return 0; }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            _response.Status = statusCode;
            _response.StatusDescription = statusDescription;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            _response.HeaderNames.Add(name);
            _response.HeaderValues.Add(value);
        }

        /// <summary>
        /// The length is ignored here, while Cassini writes it as a Content-Length header;
        /// Server.ProcessRequest sets the length itself from the finished body.
        /// </summary>
        public override void SendCalculatedContentLength(int contentLength) { }

        public override void SendCalculatedContentLength(long contentLength) { }

        public override bool HeadersSent() { return _headersSent; }

        /// <summary>
        /// Always true in this stub; Cassini asks its socket, so a page here cannot notice that the
        /// client has gone.
        /// </summary>
        public override bool IsClientConnected() { return true; }

        public override void SendResponseFromMemory(byte[] data, int length)
        {
            // Cassini marks headers sent when it flushes them to the socket; this stub marks them
            // on the first body write, even though nothing leaves the process yet.
            _headersSent = true;
            _body.Write(data, 0, length);
        }

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            _headersSent = true;
            using (FileStream file = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                SendFromStream(file, offset, length);
            }
        }

        public override void SendResponseFromFile(IntPtr handle, long offset, long length)
        {
            _headersSent = true;
            using (FileStream file = new FileStream(new Microsoft.Win32.SafeHandles.SafeFileHandle(handle, false), FileAccess.Read))
            {
                SendFromStream(file, offset, length);
            }
        }

        private void SendFromStream(Stream stream, long offset, long length)
        {
            if (length < 0)
            {
                length = stream.Length - offset;
            }
            stream.Seek(offset, SeekOrigin.Begin);
            byte[] buffer = new byte[64 * 1024];
            while (length > 0)
            {
                int read = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, length));
                if (read <= 0)
                {
                    break;
                }
                _body.Write(buffer, 0, read);
                length -= read;
            }
        }

        /// <summary>
        /// Cassini writes each flush to the client connection; this stub sends nothing here, and
        /// the body stays in memory until EndOfRequest releases WaitForEnd, so a long page reaches
        /// the client only whole.
        /// </summary>
        public override void FlushResponse(bool finalFlush) { }

        public override void CloseConnection() { }

        public override void EndOfRequest()
        {
            _ended.Set();
        }
    }
}
