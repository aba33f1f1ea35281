/*
 * Finds agents on the local network by UDP. The private constructor binds a receive socket, starts
 * a receiver and sends the "SOTSOG" probe, either to one target address or to the .255 address of
 * each local IPv4 address. Each reply adds an EncoreAgent to m_pAgents through AddUnique.
 * FindEncoreAgents wraps the sequence: it creates the client, waits one second, takes the list and
 * stops. Constructor failures are only logged, so the caller then gets an empty list.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Net.NetworkInformation;

using EncoreClientLibrary.Types;

using LumiSoft.Net.UDP;

using EncoreUtils;
using Ixmeren.TraceLib;

namespace EncoreClientLibrary.Classes
{
    public class EncoreUDPClient
    {
        private UDP_DataReceiver m_pReceiver;
        private Socket m_pIPv4Socket;

        #region Public Statics

        /// <summary>
        /// Blocks the caller for about one second, sleeping in 100 ms steps; replies arriving after
        /// the window are not collected.
        /// </summary>
        public static EncoreAgentList FindEncoreAgents(string strAddress, int iBroadcast, int iReceive)
        {
            EncoreAgentList         IPList = null;

            using (TraceLogger.LogEntryExit(TraceEvent.GenericDebug, "EncoreUDPClient::FindEncoreAgents()"))
            {
                EncoreUDPClient clientUDP = new EncoreUDPClient(strAddress, iBroadcast, iReceive);

                DateTime dateTimeStart = DateTime.UtcNow;
                TimeSpan waitTime = TimeSpan.FromSeconds(1);

                //Wait one second for replies to arrive
                while (dateTimeStart.Add(waitTime) > DateTime.UtcNow)
                {
                    Thread.Sleep(100);
                }

                IPList = clientUDP.Agents;

                clientUDP.Stop();

                return IPList;
            }
        }

        /// <summary>
        /// An empty address makes the constructor broadcast on every local IPv4 subnet.
        /// </summary>
        public static EncoreAgentList FindEncoreAgents(int iBroadcast, int iReceive)
        {
            return EncoreUDPClient.FindEncoreAgents(String.Empty, iBroadcast, iReceive);
        }

        #endregion

        #region Public Properties

        public EncoreAgentList Agents
        {
            get
            {
                return m_pAgents;
            }
        }

        #endregion

        #region Private Members
        private EncoreAgentList         m_pAgents = new EncoreAgentList();
        #endregion

        private EncoreUDPClient(string strAddressToTarget, int iBroadcast, int iReceive)
        {
            using (TraceLogger.LogEntryExit(TraceEvent.GenericDebug, "EncoreUDPClient()"))
            {
                try
                {
                    m_pIPv4Socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

                    // Binding to the receive port before any probe is sent means early replies are
                    // not missed; if the port is taken, Bind throws, nothing is sent and the list
                    // stays empty.
                    m_pIPv4Socket.Bind(new IPEndPoint(IPAddress.Any, iReceive));

                    m_pReceiver = new UDP_DataReceiver(m_pIPv4Socket);
                    m_pReceiver.PacketReceived += new EventHandler<UDP_e_PacketReceived>(m_pReceiver_PacketReceived);
                    m_pReceiver.Start();

                    if (String.IsNullOrEmpty(strAddressToTarget))
                    {
                        foreach (IPAddress IP in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
                        {
                            if (IP.AddressFamily == AddressFamily.InterNetwork)
                            {
                                byte[] netAddressBytes = IP.GetAddressBytes();
                                netAddressBytes[3] = 255;
                                SendUDPRequest(new IPAddress(netAddressBytes), iBroadcast, iReceive);
                            }
                        }
                    }
                    else
                    {
                        SendUDPRequest(IPAddress.Parse(strAddressToTarget), iBroadcast, iReceive);
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("EncoreUDPClient::EncoreUDPClient", ex);
                    return;
                }
            }
        }

        /// <summary>
        /// Each probe uses its own UdpClient with broadcast enabled so .255 targets are allowed.
        /// The server replies to its transmit port, not to this sender's port, so iReceive must
        /// equal the server's transmit port. A failed send is logged and the other interfaces are
        /// still probed.
        /// </summary>
        private void SendUDPRequest(IPAddress ipAddressToTarget, int iBroadcast, int iReceive)
        {
            try
            {
                UdpClient udpClient = new UdpClient();

                IPEndPoint ep = new IPEndPoint(ipAddressToTarget, iBroadcast);
                udpClient.EnableBroadcast = true;

                // Must match exactly the ASCII string EncoreUDPServer compares against.
                string strEncore = "SOTSOG";

                Byte[] sendBytes = Encoding.ASCII.GetBytes(strEncore);
                udpClient.Send(sendBytes, sendBytes.Length, ep);

                udpClient.Close();
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("EncoreUDPClient::SendUDPRequest", ex);
                return;
            }
        }

        /// <summary>
        /// The null check makes repeated calls harmless.
        /// </summary>
        public void Stop()
        {
            if (m_pReceiver != null)
            {
                m_pIPv4Socket.Close();
                m_pReceiver.Dispose();
                m_pReceiver = null;
            }
        }

        private void m_pReceiver_PacketReceived(object sender, UDP_e_PacketReceived e)
        {
            using (TraceLogger.LogEntryExit(TraceEvent.GenericDebug, "EncoreUDPClient::m_pReceiver_PacketReceived()"))
            {
                string str;

                try
                {
                    // The server sends its machine name as UTF-8, which becomes the agent's text
                    // together with the sender's endpoint.
                    str = Encoding.UTF8.GetString(e.Buffer, 0, e.Count);

                    IPEndPoint iPEndPoint = e.RemoteEP;

                    TraceLogger.WriteLine(TraceEvent.GenericDebug, "Remote: {0}", iPEndPoint.ToString());
                    TraceLogger.WriteLine(TraceEvent.GenericDebug, "Data: {0}", str);

                    // AddUnique absorbs duplicates, since one server can answer several probes and
                    // sends from each of its sockets.
                    m_pAgents.AddUnique(new EncoreAgent(str, iPEndPoint));
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("EncoreUDPClient::m_pReceiver_PacketReceived", ex);
                    return;
                }
            }
        }
    }
}
