/*
 * Answers the discovery probe sent by EncoreUDPClient. The constructor only configures a binding
 * on the receive port for all addresses, and nothing listens until Start. For an exact "SOTSOG"
 * payload, the packet handler replies with the machine name in UTF-8 to the sender's address at
 * the transmit port, once through each IPv4 send socket; any other payload is only logged.
 */
using EncoreClientLibrary.DAO;
using EncoreUtils;
using Ixmeren.TraceLib;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using LumiSoft.Net;
using LumiSoft.Net.UDP;

namespace EncoreClientLibrary.Classes
{
    public class EncoreUDPServer
    {
        private UDP_Server m_pUDPServer;
        private int m_iReceive = 50130;
        private int m_iTransmit = 50131;

        public EncoreUDPServer(int iReceive, int iTransmit)
        {
            m_iReceive = iReceive;
            m_iTransmit = iTransmit;

            m_pUDPServer = new UDP_Server();

            List<IPEndPoint> list = new List<IPEndPoint>();

            IPEndPoint iPEndPoint = new IPEndPoint(IPAddress.Any, m_iReceive);
            list.Add(iPEndPoint);

            m_pUDPServer.Error += new ErrorEventHandler(m_pUDPServer_Error);
            m_pUDPServer.Bindings = list.ToArray();
        }

        /// <summary>
        /// Returns false after logging when the server fails to start. The packet handler is
        /// attached only after a successful start, so a packet arriving between the two is not
        /// handled.
        /// </summary>
        public bool Start()
        {
            using (TraceLogger.LogEntryExit(TraceEvent.GeneralFunct, "EncoreUDPServer::Start"))
            {
                bool bRet = true;

                try
                {
                    m_pUDPServer.Start();
                    m_pUDPServer.PacketReceived += new EventHandler<UDP_e_PacketReceived>(m_pUDPServer_PacketReceived);
                }
                catch (Exception ex)
                {
                    bRet = false;

                    Logger.LogException("EncoreUDPServer::Start", ex);
                }

                return bRet;
            }
        }

        private void m_pUDPServer_Error(object sender, Error_EventArgs e)
        {
            string strMsg = null;
            // strMsg stays null without an exception message, and concatenating null adds nothing.
            if (!String.IsNullOrEmpty(e.Exception.Message))
            {
                strMsg = "Exception: " + e.Exception.Message;
            }

            Logger.LogEssential("EncoreUDPServer::m_pUDPServer_Error: " + e.Text + ".  " + strMsg);
        }

        public void Stop()
        {
            using (TraceLogger.LogEntryExit(TraceEvent.GeneralFunct, "EncoreUDPServer::Stop"))
            {
                if (m_pUDPServer != null)
                {
                    // Removing a newly created delegate works because delegates compare equal by
                    // target and method; calling this after a failed Start is harmless.
                    m_pUDPServer.PacketReceived -= new EventHandler<UDP_e_PacketReceived>(m_pUDPServer_PacketReceived);
                    m_pUDPServer.Stop();
                }
            }
        }

        private void m_pUDPServer_PacketReceived(object sender, UDP_e_PacketReceived e)
        {
            using (TraceLogger.LogEntryExit(TraceEvent.GeneralFunct, "EncoreUDPServer::m_pUdpServer_PacketReceived"))
            {
                string strReceived = Encoding.ASCII.GetString(e.Buffer, 0, e.Count);
                string strRemoteEP = e.RemoteEP.ToString();

                // Exact, case-sensitive match against the client's ASCII probe.
                if (strReceived == "SOTSOG") //Encore UDP Server
                {
                    Logger.LogEssential("Find Encore from " + strRemoteEP);

                    String strHostName = Environment.MachineName;
                    byte[] sendbuf = Encoding.UTF8.GetBytes(strHostName);

                    IPEndPoint iPEndPoint = e.RemoteEP;                                //Replied to ReceivePort
                    iPEndPoint.Port = m_iTransmit;                                     //Send to TransmitPort

                    CircleCollection<Socket> sockets = m_pUDPServer.SendSocketsIPv4;   //Cicle Available Sockets
                    if (sockets != null)
                    {
                        // The reply goes out once per send socket, so a client may get duplicates.
                        // NetworkUnreachable errors are not logged, while other failures are
                        // logged and the remaining sockets still send.
                        for (int i = 0; i < sockets.Count; i++)
                        {
                            Logger.LogEssential("Sending " + strHostName);

                            try
                            {
                                sockets[i].SendTo(sendbuf, iPEndPoint);
                            }
                            catch (SocketException exception)
                            {
                                if (exception.SocketErrorCode != SocketError.NetworkUnreachable)
                                {
                                    Logger.LogException(String.Format("m_pUDPServer_PacketReceived. Sending to {0}.", iPEndPoint), exception);
                                }
                            }
                            catch (Exception exception2)
                            {
                                Logger.LogException(String.Format("m_pUDPServer_PacketReceived. Sending to {0}.", iPEndPoint), exception2);
                            }
                        }

                        return;
                    }
                }
                else
                {
                    Logger.LogEssential("Unrecognised Request " + strReceived + " from " + strRemoteEP);
                }
            }
        }
    }
}
