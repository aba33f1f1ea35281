// Stands in for the LumiSoft.Net library: the listening binding, the error event and the socket collection its callers use.
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace LumiSoft.Net
{
    public enum BindInfoProtocol
    {
        TCP
    }

    /// <summary>
    /// How a binding secures its connections: SSL starts TLS as soon as a client connects, TLS offers STARTTLS/STLS.
    /// </summary>
    public enum SslMode
    {
        None,
        SSL,
        TLS
    }

    /// <summary>
    /// One address and port a server listens on, with the certificate used when the binding is secured.
    /// </summary>
    public class IPBindInfo
    {
        public IPBindInfo(string hostName, BindInfoProtocol protocol, IPAddress ip, int port)
            : this(hostName, protocol, ip, port, SslMode.None, null)
        {
        }

        public IPBindInfo(string hostName, BindInfoProtocol protocol, IPAddress ip, int port, SslMode sslMode, X509Certificate2 certificate)
        {
            HostName = hostName;
            Protocol = protocol;
            IP = ip;
            Port = port;
            SslMode = sslMode;
            Certificate = certificate;
        }

        internal string HostName { get; }
        internal BindInfoProtocol Protocol { get; }
        internal IPAddress IP { get; }
        internal int Port { get; }
        internal SslMode SslMode { get; }
        internal X509Certificate2 Certificate { get; }
    }

    public delegate void ErrorEventHandler(object sender, Error_EventArgs e);

    public class Error_EventArgs
    {
        internal Error_EventArgs(Exception exception, string text)
        {
            Exception = exception;
            Text = text;
        }

        public Exception Exception { get; }
        public string Text { get; }
    }

    /// <summary>
    /// Items handed out in turn; callers read its count and items by index.
    /// </summary>
    public class CircleCollection<T>
    {
        private readonly List<T> m_Items = new List<T>();

        internal void Add(T item)
        {
            lock (m_Items)
            {
                m_Items.Add(item);
            }
        }

        internal void Clear()
        {
            lock (m_Items)
            {
                m_Items.Clear();
            }
        }

        public int Count
        {
            get
            {
                lock (m_Items)
                {
                    return m_Items.Count;
                }
            }
        }

        public T this[int index]
        {
            get
            {
                lock (m_Items)
                {
                    return m_Items[index];
                }
            }
        }
    }
}
