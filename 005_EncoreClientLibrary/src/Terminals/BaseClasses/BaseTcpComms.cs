/*
 * Base class for terminals driven over a raw TCP connection. Start opens a TcpClient to the
 * address and port from a BaseIPSettings, or reopens it after a drop, and caches its
 * NetworkStream. Dispose closes both and clears the fields, so a later Start builds a new client.
 * Derived classes share mTcpClient and mTcpStream and use the protected helpers.
 * ReadDataFromSocket pulls one receive of ASCII text, DiscardOldIncomingTcpData drops bytes
 * already waiting, and OutputSessionDiagnostics writes to the trace log and, when one was given,
 * to the session logger. Start must succeed before any read, since ReadDataFromSocket uses
 * mTcpClient directly.
 */
using EncoreUtils;
using Ixmeren.TraceLib;
using System;
using System.Net.Sockets;
using System.Text;

namespace EncoreClientLibrary.Terminals.BaseClasses
{
    public abstract class BaseTcpComms : IDisposable
    {        
        // size of the receive buffers
        protected const int BUFFER_SIZE = 0x2729; // 10025

        // our TCP objects
        protected TcpClient mTcpClient;
        /// <summary>
        /// Set in Start from the connected client and reset to null by Dispose.
        /// </summary>
        protected NetworkStream mTcpStream;

        // our parent object
        private Interfaces.ISessionLogging mSessionLogging;

        /// <summary>
        /// sessionLogging may be null; OutputSessionDiagnostics checks before using it.
        /// </summary>
        public BaseTcpComms(Interfaces.ISessionLogging sessionLogging)
        {
            mTcpClient = null;
            mTcpStream = null;
            mSessionLogging = sessionLogging;
        }

        protected void DiscardOldIncomingTcpData()
        {
            if (mTcpStream != null)
            {
                // Reads only when bytes are already waiting, so an idle socket is never blocked
                // on; one Receive takes at most 10025 bytes, so a larger backlog is only partly
                // dropped.
                if (mTcpStream.DataAvailable)
                {
                    try
                    {
                        string receivedData;
                        ReadDataFromSocket(out receivedData);
                        TraceLogger.WriteLine((int)SeverityID.Info, "BaseTcpComms::DiscardOldIncomingTcpData(). discard received data [{0}]", receivedData);
                    }
                    catch (Exception ex)
                    {
                        TraceLogger.WriteException("BaseTcpComms::DiscardOldIncomingTcpData", ex);
                    }
                }
            }
            else
            {
                // Reached when Start has not connected yet or Dispose has cleared the stream.
                TraceLogger.WriteLine((int)SeverityID.Error, "BaseTcpComms::DiscardOldIncomingTcpData Error");
            }
        }

        protected bool ReadDataFromSocket(out string receivedData)
        {
            bool hasMore = false;
            receivedData = string.Empty;

            // arbitrarily large buffer
            byte[] bytes = new byte[0x2729]; // 10025

            // Receive blocks until data arrives; a return of 0 bytes gives an empty string.
            int nbytes = mTcpClient.Client.Receive(bytes, 0, bytes.Length, SocketFlags.None);
            for (int i = 0; i < nbytes; i++)
            {
                TraceLogger.WriteLine((int)SeverityID.Debug, "Received From Term[0x{0:X}]", bytes[i]);
            }
            // ASCII decoding turns any byte above 0x7F into '?'.
            receivedData = System.Text.Encoding.ASCII.GetString(bytes, 0, nbytes);
            return hasMore;
        }

        protected void OutputSessionDiagnostics(string diagOutput)
        {
            TraceLogger.WriteLine((int) SeverityID.Info, diagOutput);
            if (mSessionLogging != null)
            {
                mSessionLogging.FireOnSessionLogging(diagOutput);
            }
        }

        /// <summary>
        /// This function connects to the VSAT/Thales terminal if it is not already connected
        /// </summary>
        /// <param name="terminalSettings">the connection details</param>
        /// <returns>True if success, false if not</returns>
        public virtual bool Start(Settings.BaseIPSettings terminalSettings)
        {
            bool success = false;
            try
            {
                if (mTcpClient == null)
                {
                    mTcpClient = new TcpClient();
                }
                else if (mTcpClient.Connected == false) 
                {
                    if (mTcpStream != null)
                    {
                        mTcpStream.Close();
                    }

                    mTcpClient.Close();
                    mTcpClient = new TcpClient();

                }

                // connect
                if (mTcpClient.Connected == false)
                {
                    mTcpClient.Connect(terminalSettings.TerminalAddress, terminalSettings.TerminalPort);
                    mTcpStream = mTcpClient.GetStream();
                    // Stream reads give up after 40000 ms, that is 40 seconds.
                    mTcpStream.ReadTimeout = 40000;
                }

                // Also reached when the client was already connected, in which case nothing was
                // changed.
                success = true;
            }
            catch (Exception ex)
            {
                // Any failure, such as a refused connection, is logged and reported as false.
                TraceLogger.WriteException("BaseTcpComms::Start", ex);
            }
            return success;
        }

        /// <summary>
        /// Standard dispose function
        /// </summary>
        public void Dispose()
        {
            try
            {
                // close gracefully
                if (mTcpStream != null)
                {
                    mTcpStream.Close();
                }

                if (mTcpClient != null)
                {
                    mTcpClient.Close();
                }

                mTcpClient = null;
                mTcpStream = null;
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("BaseTcpComms::Dispose", ex);
            }
        }
    }
}
