// Stand-in for the Cassini web server (Cassini.Host), which no registry serves.
// Lives in the web application's domain: runs one request through HttpRuntime and gives back the answer.
using System;
using System.Collections.Generic;
using System.Web;

namespace Cassini
{
    /// <summary>
    /// The request as the listener took it, carried into the application's domain.
    /// </summary>
    [Serializable]
    public sealed class RequestData
    {
        public string Verb;
        public string RawUrl;
        public string Protocol;
        public string[] HeaderNames;
        public string[] HeaderValues;
        public string LocalAddress;
        public int LocalPort;
        public string RemoteAddress;
        public int RemotePort;
        public byte[] Body;
    }

    /// <summary>
    /// The answer of the application, carried back to the listener.
    /// </summary>
    [Serializable]
    public sealed class ResponseData
    {
        public int Status = 200;
        public string StatusDescription = "OK";
        public List<string> HeaderNames = new List<string>();
        public List<string> HeaderValues = new List<string>();
        public byte[] Body;
    }

    /// <summary>
    /// Made by ApplicationHost in the application's domain.
    /// </summary>
    public sealed class Host : MarshalByRefObject
    {
        private string _virtualPath;
        private string _physicalPath;

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void Configure(string virtualPath, string physicalPath)
        {
            _virtualPath = virtualPath;
            _physicalPath = physicalPath;
        }

        public ResponseData ProcessRequest(RequestData data)
        {
            Request request = new Request(_virtualPath, _physicalPath, data);
            HttpRuntime.ProcessRequest(request);
            return request.WaitForEnd();
        }

        public void Shutdown()
        {
            HttpRuntime.UnloadAppDomain();
        }
    }
}
