// Stands in for the LumiSoft.Net library: the TCP listener and session base the SMTP, POP3 and IMAP servers share.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Principal;
using System.Text;
using System.Threading;
using LumiSoft.Net.AUTH;
using LumiSoft.Net.Log;

namespace LumiSoft.Net.TCP
{
    public class TCP_ServerSessionEventArgs<T> : EventArgs where T : TCP_ServerSession
    {
        internal TCP_ServerSessionEventArgs(T session)
        {
            Session = session;
        }

        public T Session { get; }
    }

    /// <summary>
    /// What a session reads from the server that runs it.
    /// </summary>
    internal interface ITCP_Server
    {
        string GreetingText { get; }
        int MaxBadCommands { get; }
        Logger Logger { get; }
    }

    /// <summary>
    /// Listens on every binding; each connection gets a new session, announced through SessionCreated before it starts.
    /// </summary>
    public abstract class TCP_Server<T> : ITCP_Server, IDisposable where T : TCP_ServerSession, new()
    {
        private readonly List<TcpListener> m_Listeners = new List<TcpListener>();
        private readonly List<T> m_Sessions = new List<T>();
        private bool m_IsRunning;

        public IPBindInfo[] Bindings { get; set; } = new IPBindInfo[0];
        public long MaxConnections { get; set; }
        public long MaxConnectionsPerIP { get; set; }
        /// <summary>Seconds a session may wait for the client before it is closed; 0 waits for ever.</summary>
        public int SessionIdleTimeout { get; set; } = 100;
        /// <summary>Bad commands after which a session is closed; 0 allows any number.</summary>
        public int MaxBadCommands { get; set; } = 30;
        public string GreetingText { get; set; } = string.Empty;
        public Logger Logger { get; set; }

        public event ErrorEventHandler Error;
        public event EventHandler<TCP_ServerSessionEventArgs<T>> SessionCreated;

        public void Start()
        {
            if (m_IsRunning)
            {
                return;
            }
            m_IsRunning = true;
            try
            {
                foreach (IPBindInfo binding in Bindings)
                {
                    TcpListener listener = new TcpListener(binding.IP, binding.Port);
                    listener.Start();
                    m_Listeners.Add(listener);
                    new Thread(() => AcceptConnections(listener, binding)) { IsBackground = true }.Start();
                }
            }
            catch
            {
                Stop();
                throw;
            }
        }

        /// <summary>
        /// Stop is private in this stub, so a caller can only stop the server through Dispose;
        /// LumiSoft's TCP_Server offers Stop as a public method.
        /// </summary>
        private void Stop()
        {
            m_IsRunning = false;
            foreach (TcpListener listener in m_Listeners)
            {
                listener.Stop();
            }
            m_Listeners.Clear();
            lock (m_Sessions)
            {
                foreach (T session in m_Sessions)
                {
                    session.Close();
                }
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private void AcceptConnections(TcpListener listener, IPBindInfo binding)
        {
            while (m_IsRunning)
            {
                Socket socket;
                try
                {
                    socket = listener.AcceptSocket();
                }
                catch (SocketException x)
                {
                    if (m_IsRunning)
                    {
                        Error?.Invoke(this, new Error_EventArgs(x, x.Message));
                        continue;
                    }
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                new Thread(() => RunSession(socket, binding)) { IsBackground = true }.Start();
            }
        }

        private void RunSession(Socket socket, IPBindInfo binding)
        {
            T session = new T();
            try
            {
                session.Open(this, socket, binding, SessionIdleTimeout);
                IPAddress remoteAddress = session.RemoteEndPoint.Address;
                bool tooMany;
                lock (m_Sessions)
                {
                    tooMany = (MaxConnections > 0 && m_Sessions.Count >= MaxConnections)
                        || (MaxConnectionsPerIP > 0 && m_Sessions.Count(s => s.RemoteEndPoint.Address.Equals(remoteAddress)) >= MaxConnectionsPerIP);
                    if (!tooMany)
                    {
                        m_Sessions.Add(session);
                    }
                }
                if (tooMany)
                {
                    session.RefuseConnection();
                    return;
                }
                session.StartSecureIfBound();
                SessionCreated?.Invoke(this, new TCP_ServerSessionEventArgs<T>(session));
                session.Run();
            }
            catch (Exception x)
            {
                // A client that goes away or stays idle past the timeout only ends its own session.
                if (!(x is IOException || x is ObjectDisposedException || x is SocketException))
                {
                    session.LogException(x);
                }
            }
            finally
            {
                lock (m_Sessions)
                {
                    m_Sessions.Remove(session);
                }
                session.Close();
            }
        }
    }

    /// <summary>
    /// One client connection: line reading and writing (logged), TLS, SASL sign-in, tags the callers keep per session.
    /// </summary>
    public abstract class TCP_ServerSession
    {
        private Socket m_Socket;
        private Stream m_Stream;
        private readonly byte[] m_Buffer = new byte[16 * 1024];
        private int m_Offset;
        private int m_Count;
        private IPBindInfo m_Binding;

        internal ITCP_Server Server { get; private set; }
        internal IPEndPoint RemoteEndPoint { get; private set; }

        public string LocalHostName { get; private set; }
        public Dictionary<string, object> Tags { get; } = new Dictionary<string, object>();
        public GenericIdentity AuthenticatedUserIdentity { get; internal set; }
        public bool IsAuthenticated => AuthenticatedUserIdentity != null;
        public Dictionary<string, AUTH_SASL_ServerMechanism> Authentications { get; } = new Dictionary<string, AUTH_SASL_ServerMechanism>(StringComparer.OrdinalIgnoreCase);

        internal bool IsSecureConnection => m_Stream is SslStream;

        /// <summary>True where the binding offers STARTTLS (SMTP) or STLS (POP3) and the connection is still plain.</summary>
        internal bool CanStartTls => m_Binding.SslMode == SslMode.TLS && m_Binding.Certificate != null && !IsSecureConnection;

        internal void Open(ITCP_Server server, Socket socket, IPBindInfo binding, int idleTimeoutSeconds)
        {
            Server = server;
            m_Socket = socket;
            m_Binding = binding;
            RemoteEndPoint = (IPEndPoint)socket.RemoteEndPoint;
            LocalHostName = string.IsNullOrEmpty(binding.HostName) ? Dns.GetHostName() : binding.HostName;
            socket.ReceiveTimeout = idleTimeoutSeconds > 0 ? idleTimeoutSeconds * 1000 : 0;
            m_Stream = new NetworkStream(socket, true);
        }

        internal void StartSecureIfBound()
        {
            if (m_Binding.SslMode == SslMode.SSL)
            {
                SwitchToSecure();
            }
        }

        /// <summary>Replies to a connection over the server's limits before it is closed.</summary>
        internal abstract void RefuseConnection();

        /// <summary>Greets the client and serves its commands until it quits or goes away.</summary>
        internal abstract void Run();

        internal void Close()
        {
            try
            {
                m_Stream?.Dispose();
                m_Socket?.Close();
            }
            catch (Exception)
            {
            }
        }

        internal void SwitchToSecure()
        {
            SslStream sslStream = new SslStream(m_Stream, false);
            sslStream.AuthenticateAsServer(m_Binding.Certificate);
            m_Stream = sslStream;
            m_Offset = 0;
            m_Count = 0;
        }

        /// <summary>Reads one line without its line break; null when the client has closed the connection.</summary>
        internal byte[] ReadLineBytes()
        {
            MemoryStream line = new MemoryStream();
            while (true)
            {
                if (m_Offset == m_Count)
                {
                    m_Offset = 0;
                    m_Count = m_Stream.Read(m_Buffer, 0, m_Buffer.Length);
                    if (m_Count == 0)
                    {
                        return line.Length == 0 ? null : line.ToArray();
                    }
                }
                byte b = m_Buffer[m_Offset++];
                if (b == '\n')
                {
                    byte[] bytes = line.ToArray();
                    return bytes.Length > 0 && bytes[bytes.Length - 1] == '\r' ? bytes.Take(bytes.Length - 1).ToArray() : bytes;
                }
                line.WriteByte(b);
            }
        }

        internal string ReadLine()
        {
            byte[] line = ReadLineBytes();
            if (line == null)
            {
                return null;
            }
            string text = Encoding.UTF8.GetString(line);
            Log(LogEntryType.Read, text, null);
            return text;
        }

        internal void WriteLine(string line)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(line + "\r\n");
            m_Stream.Write(bytes, 0, bytes.Length);
            m_Stream.Flush();
            Log(LogEntryType.Write, line, null);
        }

        internal void WriteBytes(byte[] data)
        {
            m_Stream.Write(data, 0, data.Length);
            m_Stream.Flush();
            Log(LogEntryType.Write, "Sent " + data.Length + " bytes", null);
        }

        internal void Log(LogEntryType entryType, string text, Exception exception)
        {
            Server.Logger?.AddEntry(new LogEntry(entryType, AuthenticatedUserIdentity, RemoteEndPoint, text, exception));
        }

        internal void LogException(Exception x)
        {
            Log(LogEntryType.Exception, x.Message, x);
        }

        /// <summary>Names of the SASL mechanisms this connection may use, separated by spaces.</summary>
        internal string OfferedMechanisms()
        {
            return string.Join(" ", Authentications.Values.Where(m => !m.RequireSSL || IsSecureConnection).Select(m => m.Name));
        }

        /// <summary>
        /// Runs one SASL exchange ("MECHANISM [initial-response]"), sending challenges after the given prefix.
        /// Returns null for an unknown mechanism, else whether the client is now signed in.
        /// </summary>
        internal bool? SaslAuthenticate(string arguments, string challengePrefix)
        {
            string[] parts = arguments.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            AUTH_SASL_ServerMechanism mechanism;
            if (parts.Length == 0 || !Authentications.TryGetValue(parts[0], out mechanism) || (mechanism.RequireSSL && !IsSecureConnection))
            {
                return null;
            }
            mechanism.Reset();
            byte[] response = parts.Length > 1 ? (parts[1] == "=" ? new byte[0] : Convert.FromBase64String(parts[1])) : null;
            while (true)
            {
                byte[] challenge = mechanism.Continue(response);
                if (mechanism.IsCompleted)
                {
                    break;
                }
                WriteLine(challengePrefix + Convert.ToBase64String(challenge));
                string line = ReadLine();
                if (line == null)
                {
                    throw new IOException("The client closed the connection.");
                }
                if (line == "*")
                {
                    return false;
                }
                response = Convert.FromBase64String(line);
            }
            if (mechanism.IsAuthenticated)
            {
                AuthenticatedUserIdentity = new GenericIdentity(mechanism.UserName, mechanism.Name);
            }
            return mechanism.IsAuthenticated;
        }
    }
}
