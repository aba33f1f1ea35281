/*
 * Talks to an X5 terminal over a TCP text session inherited from BaseTcpComms. It logs in at the
 * username and password prompts, turns off unsolicited output and asks for the terminal's
 * position. Commands are written as ASCII lines. Replies are collected by polling
 * ReadDataFromSocket in a loop until an expected text appears, the time limit passes, the
 * connection drops or a socket error other than the transient ones occurs. Sent and received text
 * is mirrored to the session diagnostics, and X5Terminal calls the public methods in the order
 * Start, AuthenticateWithTerminal, StopUnsolicitedMessages, GetGPSData.
 */
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Settings;
using EncoreClientLibrary.Terminals.BaseClasses;
using EncoreClientLibrary.Types;
using EncoreUtils;
using System;
using System.Globalization;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace EncoreClientLibrary.Terminals.IDirectX5
{
    public class X5Comms : BaseTcpComms
    {
        private const int MAX_NUM_ATTEMPTS = 3;

        private VSATSettings mTerminalSettings;

        public X5Comms(ISessionLogging sessionLogging, VSATSettings terminalSettings) : base(sessionLogging)
        {
            mTerminalSettings = terminalSettings;
        }

        private bool SendX5Command(string outCommand, bool hideInDiagnostics = false)
        {
            // With hideInDiagnostics set, the diagnostics show asterisks in place of the text,
            // which keeps the password out of the session log; the real text is still sent.
            OutputSessionDiagnostics("TX: " + (hideInDiagnostics ? "********" : outCommand));
            bool result = false;
            try
            {
                // Environment.NewLine ends the command line, so the line ending follows the host
                // platform.
                byte[] byData = System.Text.Encoding.ASCII.GetBytes(outCommand + Environment.NewLine);
                mTcpStream.Write(byData, 0, byData.Length);
                mTcpStream.Flush();
                result = true;
            }
            catch (Exception exp)
            {
                TraceLogger.WriteException("X5Comms::SendX5Command", exp);
            }

            return result;
        }

        /// <summary>
        /// Received text accumulates across reads, so a prompt split over two reads is still found:
        /// reads of "User" and "name: " match "Username: " on the second pass. "Access Denied"
        /// anywhere in the text ends the wait at once with false.
        /// </summary>
        private bool AuthDataReceived(double maxWaitResponse, string requiredResponse)
        {
            DateTime wait = DateTime.Now;
            DateTime endWait = wait.AddMilliseconds(maxWaitResponse);

            Socket sock = mTcpClient.Client;
            byte[] bytesReceived = new byte[BUFFER_SIZE + 1];
            string strResponse = string.Empty;
            bool responseReceived = false;
            string response = string.Empty;

            do
            {
                try
                {
                    ReadDataFromSocket( out strResponse);
                    OutputSessionDiagnostics("RX: " + strResponse);
                    response += strResponse;
                    if (response.Contains(requiredResponse))
                    {
                        OutputSessionDiagnostics("Received Expected Response " + response);
                        responseReceived = true;
                    }
                    else if (response.Contains("Access Denied"))
                    {
                        OutputSessionDiagnostics("Received Access Denied");
                        break;
                    }
                }
                catch (SocketException sockExp)
                {
                    // These error codes mean no data is ready yet, so the loop sleeps 100 ms and
                    // keeps polling until the deadline; any other socket error ends the wait.
                    if (sockExp.SocketErrorCode == SocketError.WouldBlock
                       || sockExp.SocketErrorCode == SocketError.IOPending
                       || sockExp.SocketErrorCode == SocketError.NoBufferSpaceAvailable)
                    {
                        Thread.Sleep(100);
                    }
                    else
                    {
                        TraceLogger.WriteException("X5Comms::WaitReceivedRequest1", sockExp);
                        break;
                    }
                }
                catch (Exception exp)
                {
                    TraceLogger.WriteException("X5Comms::WaitReceivedRequest2", exp);
                    break;
                }
            } while (mTcpClient.Connected && DateTime.Now < endWait && !responseReceived);

            if (!mTcpClient.Connected)
            {
                TraceLogger.WriteLine(TraceLogger.Level.Debug, "TCP Client Disconnected.");
            }

            if (!responseReceived)
            {
                TraceLogger.WriteLine(TraceLogger.Level.Debug, "Timed out on response from X5 Terminal.");
            }

            return responseReceived;
        }

        /// <summary>
        /// Monitor for x5 response
        /// </summary>
        /// <param name="maxWaitResponse">time to wait in milliseconds</param>
        /// <param name="respString">string to look for</param>
        /// <param name="termResp">return monitored body</param>
        /// <returns>true or false</returns>
        private bool ReplyReceived(double maxWaitResponse, string respString, ref string termResp)
        {
            DateTime wait = DateTime.Now;
            DateTime endWait = wait.AddMilliseconds(maxWaitResponse);

            Socket sock = mTcpClient.Client;
            byte[] bytesReceived = new byte[BUFFER_SIZE + 1];
            string strResponse = string.Empty;
            bool responseReceived = false;

            do
            {
                try
                {
                    ReadDataFromSocket( out strResponse);
                    OutputSessionDiagnostics("RX: " + strResponse);
                    // termResp is appended to, not replaced, so text already in it is searched
                    // too. Once the marker appears, everything before it is cut off, and the reply
                    // counts as complete only when a newline follows. For example, "xx latlong =
                    // 22.9 S\r\n" is cut to "latlong = 22.9 S\r\n".
                    termResp += strResponse;
                    if (termResp.Contains(respString))
                    {
                        int strInd = termResp.IndexOf(respString);
                        termResp = termResp.Remove(0, strInd);
                        if (termResp.Contains("\n"))
                        {
                            responseReceived = true;
                        }
                    }
                }
                catch (SocketException sockExp)
                {
                    if (sockExp.SocketErrorCode == SocketError.WouldBlock ||
                        sockExp.SocketErrorCode == SocketError.IOPending ||
                        sockExp.SocketErrorCode == SocketError.NoBufferSpaceAvailable)
                    {
                        Thread.Sleep(100);
                    }
                    else
                    {
                        TraceLogger.WriteException("X5Comms::ReplyReceived1", sockExp);
                        break;
                    }
                }
                catch (Exception exp)
                {
                    TraceLogger.WriteException("X5Comms::ReplyReceived2", exp);
                    break;
                }
            } while (mTcpClient.Connected && DateTime.Now < endWait && !responseReceived);

            if (!mTcpClient.Connected)
            {
                TraceLogger.WriteLine(TraceLogger.Level.Debug, "TCP Client Disconnected.");
            }

            if (!responseReceived)
            {
                TraceLogger.WriteLine(TraceLogger.Level.Debug, "Timed out on response from X5 Terminal.");
            }
            return responseReceived;
        }

        private bool SendX5CommandWaitReply(string outCommand, double maxWaitResponse, ref string termResp)
        {
            bool result = false;
            try
            {
                // Old data is dropped before sending, so an earlier reply cannot satisfy the wait.
                DiscardOldIncomingTcpData();
                result = SendX5Command(outCommand);
                if (result)
                {
                    // The reply is recognised by the command echoed back followed by " = "; for
                    // "latlong" the wait is for "latlong = ".
                    result = ReplyReceived(maxWaitResponse, outCommand + " = ", ref termResp);
                }
            }
            catch (Exception exp)
            {
                TraceLogger.WriteException("X5Comms::SendX5CommandWaitReply", exp);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Authenitcate with X5 terminal. The username and password are retrieved form the stored settings file.
        /// </summary>
        /// <returns>true if authentication successful, false otherwise</returns>
        public bool AuthenticateWithTerminal()
        {
            bool result = false;
            try
            {
                // wait username
                if (!AuthDataReceived(5 * 1000, "Username: "))
                {
                    return false;
                }
                // Send username
                SendX5Command(mTerminalSettings.TerminalUsername);
                // wait password
                if (!AuthDataReceived(5 * 1000, "Password: "))
                {
                    return false;
                }
                // Send password
                SendX5Command(mTerminalSettings.TerminalPassword, true);
                // wait command prompt
                if (AuthDataReceived(5 * 1000, mTerminalSettings.TerminalUsername + "@" + "telnet"))
                {
                    result = true;
                }
            }
            catch (Exception exp)
            {
                TraceLogger.WriteException("X5Comms::AuthenticateWithTerminal()", exp);
            }

            return result;
        }

        /// <summary>
        /// Switch unsolicited message response off.
        /// </summary>
        public bool StopUnsolicitedMessages()
        {
            bool result = false;
            // Waits up to 5 s for the terminal to echo "xoff" before reporting success.
            DiscardOldIncomingTcpData();
            SendX5Command("xoff");
            if (AuthDataReceived(5 * 1000, "xoff"))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Get position of terminal over terminal on the SM port.
        /// </summary>
        public bool GetGPSData(out GPSEntryClient gpsEntryClient)
        {
            gpsEntryClient = null;
            string strResponse = string.Empty;
            DiscardOldIncomingTcpData();
            bool result = SendX5CommandWaitReply("latlong", 5 * 1000, ref strResponse);
            bool dataReceived = false;
            if (result)
            {
                try
                {
                    char[] delim = { ' ' };
                    // The reply is split on single spaces and the checks below run in order on its
                    // fields. For "latlong = 22.86 S 42.17 W" the fields are latlong, =, 22.86, S,
                    // 42.17 and W, which gives latitude -22.86 and longitude -42.17.
                    string[] parts = strResponse.Split(delim);
                    if (parts.Length < 3)
                    {
                        TraceLogger.WriteLine(TraceLogger.Level.Warning, "X5Comms::GetGPSData() invalid response1[{0}]", strResponse);
                    }
                    else if (!parts[0].ToLower().Contains("latlong"))
                    {
                        TraceLogger.WriteLine(TraceLogger.Level.Warning, "X5Comms::GetGPSData() invalid response2[{0}]", strResponse);
                    }
                    else if (parts[2].ToLower().Contains("unavailable"))
                    {
                        TraceLogger.WriteLine(TraceLogger.Level.Warning, "X5Comms::GetGPSData() GPS Data unavailable");
                    }
                    else if (parts.Length < 6)
                    {
                        TraceLogger.WriteLine(TraceLogger.Level.Warning, "X5Comms::GetGPSData() invalid response3[{0}]", strResponse);
                    }
                    else
                    {
                        // The invariant culture makes the dot the decimal separator. A value that
                        // is not a number throws and is caught below, leaving gpsEntryClient null.
                        double latitude = double.Parse(parts[2], CultureInfo.InvariantCulture);
                        if (parts[3].ToUpper() == "S")
                        {
                            latitude = -latitude;
                        }

                        double longitude = double.Parse(parts[4], CultureInfo.InvariantCulture);
                        // StartsWith is used here because the last field can still carry the
                        // reply's line ending, as in "W\r\n".
                        if (parts[5].ToUpper().StartsWith("W"))
                        {
                            longitude = -longitude;
                        }
                        // The reply carries no fix time, so the current UTC time is passed in both
                        // time positions of the entry.
                        DateTime utcNow = DateTime.UtcNow;
                        gpsEntryClient = new GPSEntryClient(true, latitude, longitude, utcNow, utcNow);
                        dataReceived = true;
                    }
                }
                catch (Exception exp)
                {
                    TraceLogger.WriteException("X5Comms::GetGPSData", exp);
                }
            }
            return dataReceived;
        }
    }
}
