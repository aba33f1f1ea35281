// Stands in for the LumiSoft.Net library: a UDP server on the caller's endpoints and a receiver for one socket.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace LumiSoft.Net.UDP
{
    public class UDP_e_PacketReceived : EventArgs
    {
        internal UDP_e_PacketReceived(byte[] buffer, int count, IPEndPoint remoteEP)
        {
            Buffer = buffer;
            Count = count;
            RemoteEP = remoteEP;
        }

        public byte[] Buffer { get; }
        public int Count { get; }
        public IPEndPoint RemoteEP { get; }
    }

    /// <summary>
    /// Receives datagrams on one socket on a background thread and raises PacketReceived for each.
    /// </summary>
    public class UDP_DataReceiver : IDisposable
    {
        private readonly Socket m_Socket;
        private bool m_IsDisposed;

        public UDP_DataReceiver(Socket socket)
        {
            m_Socket = socket;
        }

        public event EventHandler<UDP_e_PacketReceived> PacketReceived;
        internal event EventHandler<Error_EventArgs> Error;

        public void Start()
        {
            new Thread(Receive) { IsBackground = true }.Start();
        }

        private void Receive()
        {
            byte[] buffer = new byte[64 * 1024];
            while (!m_IsDisposed)
            {
                try
                {
                    EndPoint remoteEP = new IPEndPoint(m_Socket.AddressFamily == AddressFamily.InterNetworkV6 ? IPAddress.IPv6Any : IPAddress.Any, 0);
                    int count = m_Socket.ReceiveFrom(buffer, ref remoteEP);
                    byte[] data = new byte[count];
                    Array.Copy(buffer, data, count);
                    PacketReceived?.Invoke(this, new UDP_e_PacketReceived(data, count, (IPEndPoint)remoteEP));
                }
                catch (SocketException x) when (x.SocketErrorCode == SocketError.ConnectionReset || x.SocketErrorCode == SocketError.MessageSize)
                {
                    // An ICMP "port unreachable" for an earlier send, or a datagram larger than the buffer: keep receiving.
                }
                catch (Exception x)
                {
                    // The socket was closed: the receiver ends. Anything else while it is still wanted is reported.
                    if (!m_IsDisposed && !(x is ObjectDisposedException))
                    {
                        Error?.Invoke(this, new Error_EventArgs(x, x.Message));
                    }
                    return;
                }
            }
        }

        public void Dispose()
        {
            m_IsDisposed = true;
        }
    }

    /// <summary>
    /// Binds a socket to every endpoint in Bindings and raises PacketReceived for what arrives; the IPv4 sockets are
    /// offered in SendSocketsIPv4 for replies.
    /// </summary>
    public class UDP_Server
    {
        private readonly List<Socket> m_Sockets = new List<Socket>();
        private readonly List<UDP_DataReceiver> m_Receivers = new List<UDP_DataReceiver>();

        public IPEndPoint[] Bindings { get; set; } = new IPEndPoint[0];
        public CircleCollection<Socket> SendSocketsIPv4 { get; } = new CircleCollection<Socket>();

        public event ErrorEventHandler Error;
        public event EventHandler<UDP_e_PacketReceived> PacketReceived;

        public void Start()
        {
            if (m_Sockets.Count > 0)
            {
                return;
            }
            foreach (IPEndPoint binding in Bindings)
            {
                Socket socket = new Socket(binding.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
                try
                {
                    socket.Bind(binding);
                }
                catch
                {
                    socket.Close();
                    Stop();
                    throw;
                }
                m_Sockets.Add(socket);
                if (binding.AddressFamily == AddressFamily.InterNetwork)
                {
                    SendSocketsIPv4.Add(socket);
                }
                UDP_DataReceiver receiver = new UDP_DataReceiver(socket);
                receiver.PacketReceived += (sender, e) => PacketReceived?.Invoke(this, e);
                receiver.Error += (sender, e) => Error?.Invoke(this, e);
                m_Receivers.Add(receiver);
                receiver.Start();
            }
        }

        public void Stop()
        {
            m_Receivers.ForEach(r => r.Dispose());
            m_Receivers.Clear();
            m_Sockets.ForEach(s => s.Close());
            m_Sockets.Clear();
            SendSocketsIPv4.Clear();
        }
    }
}
