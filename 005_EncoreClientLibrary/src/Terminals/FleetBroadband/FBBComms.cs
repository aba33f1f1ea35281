/*
 * Drives a terminal over a TCP connection with text AT commands. Each public operation builds a
 * command string, sends it, waits for an OK or ERROR line and, for queries, picks the matching
 * line out of the accumulated reply. SendFBBCommandWaitReply is the common path: it discards stale
 * incoming data, writes the command through SendFBBCommand, then polls the socket in ReplyReceived
 * until a terminator-suffixed success or failure token arrives, the deadline passes or the
 * connection drops. Every call uses the same inherited stream and client. Start runs the base
 * start and then clears whatever the terminal sent first.
 */
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Settings;
using EncoreClientLibrary.Terminals.BaseClasses;
using EncoreClientLibrary.Terminals.GPS;
using EncoreClientLibrary.Types;
using EncoreUtils;
using System;
using System.Data;
using System.Globalization;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace EncoreClientLibrary.Terminals.FleetBroadband
{
    /// <summary>
    /// Each public command method returns true only when the terminal answered with the success
    /// token in time. Query methods report what they parsed through out parameters, so a true
    /// return means the exchange worked, not that the queried state is as wanted.
    /// </summary>
    public class FBBComms : BaseTcpComms
    {
        public FBBComms(ISessionLogging sessionLogging)
            : base(sessionLogging)
        {
        }

        /// <summary>
        /// Appends the configured SendTerminator, encodes the text as ASCII, then writes and
        /// flushes the inherited stream. When the write fails it logs the exception and returns
        /// false instead of throwing.
        /// </summary>
        protected bool SendFBBCommand(FBBSettings terminalSettings, string outCommand)
        {
            // The PDP password that ConfigurePDPContext sends is masked in the log.
            OutputSessionDiagnostics("TX: " + MaskPassword(terminalSettings, outCommand));
            bool sent = false;
            try
            {
                string outString = outCommand + terminalSettings.SendTerminator;
                var bteSend = Encoding.ASCII.GetBytes(outString);
                mTcpStream.Write(bteSend, 0, bteSend.Length);
                mTcpStream.Flush();
                sent = true;
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("FBBComms::SendFBBCommand", ex);
            }
            return sent;
        }

        /// <summary>
        /// Replaces every occurrence of the configured password with asterisks. The null-or-empty
        /// check matters because string.Replace throws when asked to replace an empty string, so
        /// with no password the text comes back unchanged.
        /// </summary>
        private static string MaskPassword(FBBSettings terminalSettings, string text)
        {
            return string.IsNullOrEmpty(terminalSettings.Password) ? text : text.Replace(terminalSettings.Password, "********");
        }

        /// <summary>
        /// Polls the socket until the reply holds the success or failure token, the wait expires,
        /// the connection drops or a non-retryable error occurs, and returns true only when the
        /// success token was seen. Received text is appended to termResp, so the caller sees the
        /// whole reply and anything it already held counts toward the match.
        /// </summary>
        private bool ReplyReceived(FBBSettings terminalSettings, string successReply, string failedReply, double maxWaitResponse, ref string termResp)
        {
            bool rplyReceived = false;
            // Both tokens get the read terminator appended, so they match only where the token is
            // followed by a line end; OK followed by other characters does not end the wait.
            successReply += terminalSettings.ReadTerminator;
            failedReply += terminalSettings.ReadTerminator;

            var dtRequestTime = DateTime.Now;
            var dtTimeout = dtRequestTime;
            // The deadline is fixed once, here. With maxWaitResponse 5000 the loop keeps reading
            // for about five seconds from this point, and the deadline is checked only between
            // reads.
            dtTimeout = dtTimeout.AddMilliseconds(maxWaitResponse);

            var strRead = string.Empty;

            bool success = false;

            do
            {
                try
                {
                    ReadDataFromSocket(out strRead);
                    OutputSessionDiagnostics("RX: " + MaskPassword(terminalSettings, strRead));
                    termResp += strRead;
                    // Either token ends the loop. When both appear the success token wins, so the
                    // method returns true even if ERROR is also in the buffer.
                    if ((termResp.Contains(successReply) == true) || (termResp.Contains(failedReply)) == true)
                    {
                        success = true;
                        if (termResp.Contains(successReply) == true)
                        {
                            rplyReceived = true;
                        }
                    }

                }
                //Ignore if blocking
                catch(SocketException se)
                {
                    // Only these three codes are treated as retryable within the same deadline;
                    // every other socket error is logged and ends the wait with a false result.
                    if (se.SocketErrorCode == SocketError.WouldBlock || se.SocketErrorCode == SocketError.IOPending || se.SocketErrorCode == SocketError.NoBufferSpaceAvailable)
                    {
                        // socket buffer is probably empty, wait and try again
                        Thread.Sleep(100);
                    }
                    else
                    {
                        TraceLogger.WriteException("FBBComms::ReplyReceived1", se);
                        // any serious error occurred
                        break;
                    }
                }
                catch (System.Exception ex)
                {
                    TraceLogger.WriteException("FBBComms::ReplyReceived2", ex);
                    break;
                }
            } while (mTcpClient.Connected && ((DateTime.Now < dtTimeout) && (success == false)));


            // Both log lines may be written for one call. The timeout message appears whenever no
            // token arrived, including after a disconnect or an error that ended the loop.
            if (mTcpClient.Connected == false)
            {
                TraceLogger.WriteLine(3, "TCP Client Disconnected.");
            }
            if ((success == false))
            {
                TraceLogger.WriteLine(3, "Timed out on response from FBB Terminal.");
            }
            return rplyReceived;
        }

        /// <summary>
        /// Shared send-and-wait path for every command in the class. A failed send skips the wait
        /// and returns false, and any exception is logged and also returns false.
        /// </summary>
        private bool SendFBBCommandWaitReply(FBBSettings terminalSettings, string outCommand, string successReply, string failedReply, double maxWaitResponse, ref string termResp)
        {
            bool replyReceived = false;
            try
            {
                // Clearing unread data first keeps an earlier or unsolicited reply from supplying
                // the OK that this command's wait looks for.
                DiscardOldIncomingTcpData();

                replyReceived = SendFBBCommand(terminalSettings, outCommand);
                if (replyReceived == true)
                {
                    replyReceived = ReplyReceived(terminalSettings, successReply, failedReply, maxWaitResponse, ref termResp);
                }
            }
            catch (System.Exception ex)
            {
                TraceLogger.WriteException("FBBComms::SendFBBCommandWaitReply", ex);
                replyReceived = false;
            }

            return replyReceived;
        }

        /// <summary>
        /// Checks one AT+CGDCONT? reply line, already stripped of spaces, field by field. With
        /// ContextID 1, APN apn.example, user u and password p, the line
        /// +CGDCONT:1,"IP","apn.example",,0,1,"u","p" splits into [1] quoted IP, [2] quoted APN,
        /// [4] 0, [5] 1, [6] user and [7] password, and all of them pass. Each mismatch is logged
        /// and the checks continue, so one call reports every difference. A line with too few
        /// fields throws, the exception is caught and the result is false.
        /// </summary>
        private bool ValidatePdpSetting(string pdpSettingString, FBBSettings terminalSettings)
        {
            bool validatedOK = true;
            try
            {
                //+CGDCONT: 1,"IP","apn.example",,0,0,"user1","pass1"
                string[] pdpSettingsElements = pdpSettingString.Split(',');
                if (pdpSettingsElements[1] != ("\"IP\""))
                {
                    TraceLogger.WriteLine(1, "FBBComms::ValidatePdpSetting(). Mismatch in PDP Type. Expected[\"IP\"] Received[{0}]", pdpSettingsElements[1]);
                    validatedOK = false;
                }

                string apn = terminalSettings.APNName;
                // The literal setting Default to SIM, compared without case, means the expected
                // APN is read from the SIM, so this check can itself send a command to the
                // terminal. If that read fails, validation stops at once with false.
                if (apn.ToLower() == "Default to SIM".ToLower())
                {
                    if (!GetApnNameFromSim(terminalSettings, out apn))
                    {
                        TraceLogger.WriteLine(1, "FBBComms::ValidatePdpSetting(). Could not get the APN setting from the terminal");
                        return false;
                    }

                }
                // The APN is compared in lower case, matching ConfigurePDPContext, which writes it
                // lower-cased.
                if (pdpSettingsElements[2].ToLower() != ("\"" + apn.ToLower() + "\""))
                {
                    TraceLogger.WriteLine(1, "FBBComms::ValidatePdpSetting(). Mismatch in APNName. Expected[{0}] Received[{1}]", terminalSettings.APNName, pdpSettingsElements[2]);
                    validatedOK = false;
                }

                if (Int32.Parse(pdpSettingsElements[4]) != 0)
                {
                    TraceLogger.WriteLine(1, "FBBComms::ValidatePdpSetting(). Mismatch in Header Compression mismatch. Expected[0] Received[{0}]", pdpSettingsElements[4]);
                    validatedOK = false;
                }

                if (Int32.Parse(pdpSettingsElements[5]) != 1)
                {
                    TraceLogger.WriteLine(1, "FBBComms::ValidatePdpSetting(). Mismatch in Data Compression mismatch. Expected[1] Received[{0}]", pdpSettingsElements[5]);
                    validatedOK = false;
                }

                // User name and password are accepted with or without surrounding quotes.
                if ((pdpSettingsElements[6] != "\"" + terminalSettings.Username + "\"") && (pdpSettingsElements[6] != terminalSettings.Username))
                {
                    TraceLogger.WriteLine(1, "FBBComms::ValidatePdpSetting(). Mismatch in PDP UserName. Expected[{0}] Received[{1}]", terminalSettings.Username, pdpSettingsElements[6]);
                    validatedOK = false;
                }

                if ((pdpSettingsElements[7] != "\"" + terminalSettings.Password + "\"") && (pdpSettingsElements[7] != terminalSettings.Password))
                {
                    // This message leaves out both values, so the password stays out of the trace
                    // log.
                    TraceLogger.WriteLine(1, "FBBComms::ValidatePdpSetting(). Mismatch in PDP Password.");
                    validatedOK = false;
                }
            }
            catch (System.Exception ex)
            {
                TraceLogger.WriteException("FBBComms::ValidatePdpSetting", ex);
                validatedOK = false;
            }
            return validatedOK;
        }

        /// <summary>
        /// Turns hex text into ASCII at two characters per byte: 6162 becomes bytes 0x61 and 0x62,
        /// so the result is ab. An odd trailing character is ignored because the byte count is
        /// Length / 2, and a non-hex pair makes Convert.ToByte throw.
        /// </summary>
        private string GetApnFromHexApn(string hex)
        {
            byte[] raw = new byte[hex.Length / 2];
            for (int i = 0; i < raw.Length; i++)
            {
                raw[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            string st = System.Text.Encoding.ASCII.GetString(raw);
            return st;
        }

        /// <summary>
        /// AT+CGEQMIN=1,,"12"
        /// </summary>
        /// <param name="terminalSettings"></param>
        /// <returns></returns>
        public bool Send3GQoSMinAcceptable(FBBSettings terminalSettings)
        {
            // An empty minimum-QoS setting means nothing is sent and the step counts as done.
            if (String.IsNullOrEmpty(terminalSettings.QoSMinAcceptableBackgroundIP))
            {
                return true;
            }
            // The setting is appended straight after the context ID, so it must carry its own
            // leading separators: ContextID 1 with setting ,,"12" gives AT+CGEQMIN=1,,"12".
            StringBuilder qosMinAcceptable = new StringBuilder("AT+CGEQMIN=", 100);
            qosMinAcceptable.Append(terminalSettings.ContextID);
            qosMinAcceptable.Append(terminalSettings.QoSMinAcceptableBackgroundIP);
            string fbbTermResp = String.Empty;
            return SendFBBCommandWaitReply(terminalSettings, qosMinAcceptable.ToString(), "OK", "ERROR", 5000.0d, ref fbbTermResp);
        }

        /// <summary>
        /// AT+CGEQREQ=1,,"12"
        /// </summary>
        /// <param name="terminalSettings"></param>
        /// <returns></returns>
        public bool Send3GQoSRequested(FBBSettings terminalSettings)
        {
            // Unlike Send3GQoSMinAcceptable there is no empty check, so this command is sent even
            // when QoSRequestedBackgroundIP is empty. The setting must again bring its own leading
            // commas.
            StringBuilder qosMinAcceptable = new StringBuilder("AT+CGEQREQ=");
            qosMinAcceptable.Append(terminalSettings.ContextID);
            qosMinAcceptable.Append(terminalSettings.QoSRequestedBackgroundIP);
            string fbbTermResp = String.Empty;
            return SendFBBCommandWaitReply(terminalSettings, qosMinAcceptable.ToString(), "OK", "ERROR", 5000.0d, ref fbbTermResp);
        }

        public bool SendStopEcho(FBBSettings terminalSettings)
        {
            string fbbTermResp = String.Empty;
            return SendFBBCommandWaitReply(terminalSettings, "ATE0", "OK", "ERROR", 5000.0d, ref fbbTermResp);
        }

        public bool StartReportingSignalQuality(FBBSettings terminalSettings)
        {
            string fbbTermResp = String.Empty;
            return SendFBBCommandWaitReply(terminalSettings, "AT_ISIG=1", "OK", "ERROR", 5000.0d, ref fbbTermResp);
        }

        public bool StopReportingSignalQuality(FBBSettings terminalSettings)
        {
            string fbbTermResp = String.Empty;
            return SendFBBCommandWaitReply(terminalSettings, "AT_ISIG=0", "OK", "ERROR", 5000.0d, ref fbbTermResp);
        }

        public bool RequestModelID(FBBSettings terminalSettings)
        {
            string fbbTermResp = String.Empty;
            return SendFBBCommandWaitReply(terminalSettings, "AT+CGMM", "OK", "ERROR", 5000.0d, ref fbbTermResp);
        }

        public bool RegisterTerminalWithNetwork(FBBSettings terminalSettings)
        {
            string fbbTermResp = String.Empty;
            return SendFBBCommandWaitReply(terminalSettings, "AT+CREG=1", "OK", "ERROR", 5000.0d, ref fbbTermResp);
        }

        /// <summary>
        /// Queries registration up to ten times and pauses 2 s after each answer that lacks
        /// +CREG:1,1. A query that gets no OK ends the wait at once. A terminal that always answers
        /// but never registers costs ten queries of up to 10 s each plus ten 2 s pauses.
        /// </summary>
        public bool WaitForNetworkRegistration(FBBSettings terminalSettings)
        {
            string fbbTermResp = string.Empty;
            bool networkRegistered = false;
            int loopCounter = 0;
            do
            {
                // Each query is judged on its own reply; an old "OK" would end the wait early.
                fbbTermResp = string.Empty;
                if (SendFBBCommandWaitReply(terminalSettings, "AT+CREG?", "OK", "ERROR", 10000.0d, ref fbbTermResp) == false)
                {
                    TraceLogger.WriteLine(1, "FBBComms::WaitForNetworkRegistration(). Failed to get a response");
                    break;
                }
                // Spaces are removed so that a reply such as +CREG: 1,1 matches the packed form
                // below.
                fbbTermResp = fbbTermResp.Replace(" ", String.Empty);
                loopCounter++;
                var OkString = "+CREG:1,1";
                networkRegistered = fbbTermResp.Contains(OkString);
                if (networkRegistered == false)
                {
                    Thread.Sleep(2000);
                }
            } while ((networkRegistered == false) && (loopCounter < 10));
            if (networkRegistered == false)
            {
                TraceLogger.WriteLine(1, "Terminal registration with network failed");
            }
            return networkRegistered;
        }

        /// <summary>
        /// The return value says whether the AT+CGACT? query got OK. pdpConfigured says whether any
        /// line for ContextID was listed, whatever its activation state.
        /// </summary>
        public bool CheckPDPContextConfigured(FBBSettings terminalSettings, out bool pdpConfigured)
        {
            //AT+CGACT? 
            // + CGACT: 1,0
            // + CGACT: 2,0
            // + CGACT: 3,0
            // + CGACT: 4,0
            // OK
            string fbbTermResp = string.Empty;
            pdpConfigured = false;
            bool success = SendFBBCommandWaitReply(terminalSettings, "AT+CGACT?", "OK", "ERROR", 5000.0d, ref fbbTermResp);
            if (success == true)
            {
                fbbTermResp = fbbTermResp.Replace(" ", String.Empty);
                string[] contextStates = fbbTermResp.Split(new string[] { terminalSettings.ReadTerminator }
                        , StringSplitOptions.RemoveEmptyEntries);

                string desiredContext = "+CGACT:" + terminalSettings.ContextID;
                // The reply was split into lines on the read terminator. The loop stops before the
                // last entry, so only the lines before it are searched, and the first matching
                // line decides.
                for (int index = 0; index < contextStates.Length - 1; index++)
                {
                    if (contextStates[index].Contains(desiredContext) == true)
                    {
                        pdpConfigured = true;
                        break;
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Returns whether AT+CGDCONT? got OK. configOK is true only when the first line for
        /// ContextID passes ValidatePdpSetting, and it stays false when no such line exists.
        /// </summary>
        public bool CheckCorrectConfig(FBBSettings terminalSettings, out bool configOK)
        {
            configOK = false;
            string fbbTermResp = string.Empty;
            bool success = SendFBBCommandWaitReply(terminalSettings, "AT+CGDCONT?", "OK", "ERROR", 5000.0d, ref fbbTermResp);
            if (success == true)
            {
                fbbTermResp = fbbTermResp.Replace(" ", String.Empty);
                string[] contextStates = fbbTermResp.Split(new string[] { terminalSettings.ReadTerminator }
                                , StringSplitOptions.RemoveEmptyEntries);
                string desiredContext = "+CGDCONT:" + terminalSettings.ContextID;
                for (int index = 0; index < contextStates.Length - 1; index++)
                {
                    if (contextStates[index].Contains(desiredContext) == true)
                    {                       
                        // Spaces were removed above, and ValidatePdpSetting relies on that when it
                        // compares fields such as the quoted IP exactly.
                        configOK = ValidatePdpSetting(contextStates[index], terminalSettings);
                        break;
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// AT+CGDCONT=1,"IP","apn.example",,0,1,"user1","pass1"
        /// 
        /// </summary>
        /// <param name="terminalSettings"></param>
        /// <returns></returns>
        public bool ConfigurePDPContext(FBBSettings terminalSettings, string apnName)
        {
            string fbbTermResp = string.Empty;
            StringBuilder pdpConfig = new StringBuilder("AT+CGDCONT=", 100);
            pdpConfig.Append(terminalSettings.ContextID);
            pdpConfig.Append(",\"IP\",\"");
            pdpConfig.Append(apnName.ToLower());
            pdpConfig.Append("\",,0,1,\"");
            pdpConfig.Append(terminalSettings.Username);
            pdpConfig.Append("\",\"");
            pdpConfig.Append(terminalSettings.Password);
            pdpConfig.Append("\"");
            if (SendFBBCommandWaitReply(terminalSettings, pdpConfig.ToString(), "OK", "ERROR", 5000.0d, ref fbbTermResp) == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends a fixed SIM read command, takes the first quoted value in the reply as hex text,
        /// cuts it at the first ff and decodes the rest as ASCII into apnName. Any failure,
        /// including a reply without quotes or without ff, throws inside the try and returns false
        /// with apnName left empty.
        /// </summary>
        public bool GetApnNameFromSim(FBBSettings terminalSettings, out string apnName)
        {
            apnName = string.Empty;
            try
            {
                string fbbTermResp = string.Empty;
                string cmdDoWork = "AT+CRSM=176,36614,0,0";
                if (SendFBBCommandWaitReply(terminalSettings, cmdDoWork, "OK", "ERROR", 5000.0d, ref fbbTermResp) == false)
                {
                    return false;
                }
                string[] retString = fbbTermResp.Split('"');                
                // Lower-casing first lets the search below find the marker whether the terminal
                // sends upper- or lower-case hex.
                string apnNameString = retString[1].ToLower();
                int terminateAPN = apnNameString.IndexOf("ff");
                string hexEncodedApnName = apnNameString.Remove(terminateAPN);
                apnName = GetApnFromHexApn(hexEncodedApnName);
                return true;
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("FBBComms::GetApnNameFromSim", ex);
                return false;
            }
        }

        /// <summary>
        /// pdpActiveInd is true only when the first line for ContextID contains the state 1, for
        /// example +CGACT:1,1 for context 1; +CGACT:1,0 leaves it false. As in the other queries,
        /// the last reply entry is not searched.
        /// </summary>
        public bool CheckPDPContextActive(FBBSettings terminalSettings, out bool pdpActiveInd)
        {
            pdpActiveInd = false;
            //AT+CGACT? +CGACT: 1,0
            string fbbTermResp = string.Empty;
            bool success = SendFBBCommandWaitReply(terminalSettings, "AT+CGACT?", "OK", "ERROR", 5000.0d, ref fbbTermResp);
            if(success == true)
            {
                fbbTermResp = fbbTermResp.Replace(" ", String.Empty);
                string[] contextStates = fbbTermResp.Split(new string[] { terminalSettings.ReadTerminator }
                        , StringSplitOptions.RemoveEmptyEntries);
                string desiredContext = "+CGACT:" + terminalSettings.ContextID;
                for (int index = 0; index < contextStates.Length - 1; index++)
                {
                    if (contextStates[index].Contains(desiredContext) == true)
                    {
                        string desiredPDPCOntextState = "+CGACT:" + terminalSettings.ContextID + ",1";
                        if (contextStates[index].Contains(desiredPDPCOntextState) == true)
                        {
                            pdpActiveInd = true;
                        }
                        break;
                    }
                }
                success = true;
            }
            return success;
        }

        /// <summary>
        /// The activation command prefix comes from settings: with prefix P and ContextID 1 this
        /// sends P=1,1. It waits up to 30 s, the longest wait in the class, shared only with
        /// SendActivateData.
        /// </summary>
        public bool SendPDPActivateRequest(FBBSettings terminalSettings)
        {
            string commandTosend = terminalSettings.PDPActivateCommand + "=1," + terminalSettings.ContextID;
            string fbbTermResp = String.Empty;
            return SendFBBCommandWaitReply(terminalSettings, commandTosend, "OK", "ERROR", 30000.0d, ref fbbTermResp);
        }

        /// <summary>
        /// Uses the same prefix with state 0, so with prefix P and context 1 it sends P=0,1, and
        /// waits up to 10 s.
        /// </summary>
        public bool SendPDPDeactivateRequest(FBBSettings terminalSettings)
        {
            string commandTosend = terminalSettings.PDPActivateCommand + "=0," + terminalSettings.ContextID;
            string fbbTermResp = String.Empty;
            return SendFBBCommandWaitReply(terminalSettings, commandTosend, "OK", "ERROR", 10000.0d, ref fbbTermResp);
        }

        /// <summary>
        /// Sends AT+CGDCONT= with only the context ID and no further fields, for example
        /// AT+CGDCONT=1.
        /// </summary>
        public bool SendPDPDeleteRequest(FBBSettings terminalSettings)
        {
            //AT+CGDCONT=1
            string commandTosend = "AT+CGDCONT=" + terminalSettings.ContextID;
            string fbbTermResp = String.Empty;
            return SendFBBCommandWaitReply(terminalSettings, commandTosend, "OK", "ERROR", 10000.0d, ref fbbTermResp);
        }

        public bool SendActivateData(FBBSettings fbbTerminal)
        {
            //AT+CGDATA="IP",1
            string cmdConnectData = String.Format("AT+CGDATA=\"IP\",{0}", fbbTerminal.ContextID);
            string fbbTermResp = String.Empty;
            return SendFBBCommandWaitReply(fbbTerminal, cmdConnectData, "OK", "ERROR", 30000.0d, ref fbbTermResp);
        }

        /// <summary>
        /// Parses the payload of a position reply after its prefix, with quotes removed and split
        /// on commas. Fields are read only when the fourth field is allowed, in any case. Otherwise
        /// the entry comes back marked not good, with zero coordinates and DateTime.MinValue. Fewer
        /// than four fields throw to the caller, as do bad numbers, dates, times or fewer than six
        /// fields when the status is allowed.
        /// </summary>
        public static GPSEntryClient Parse_IGPS(string str_IGPS)
        {
            //$IGPS: "53.272800,0.798670,10.56,allowed,08/10/07,17:54:56"
            //$IGPS: "<Lat>,<Lon>,<Range>,<Status>,<Date>,<Time> [,<Source>,<Type>,<Speed>]
            string[] strRet = str_IGPS.Replace("\"", String.Empty).Split(',');
            double latitude = 0;
            double longitude = 0;
            DateTime gpsDateTimeUTC = DateTime.MinValue;
            // timeLogged is the moment of parsing and is set even when the fix is not allowed.
            DateTime timeLogged = DateTime.UtcNow;
            bool gpsDataGood = false;

            if (strRet[3].ToLower() == "allowed")
            {
                latitude = Double.Parse(strRet[0], CultureInfo.InvariantCulture);
                longitude = Double.Parse(strRet[1], CultureInfo.InvariantCulture);
                DateTime gpsDate = DateTime.ParseExact(strRet[4], "yy/MM/dd", (IFormatProvider)CultureInfo.InvariantCulture);
                // Date and time are parsed separately, and only the time's hour, minute and second
                // are added to the date. The universal styles keep the parsed time from being
                // shifted by the local zone, so 17:54:56 stays 17:54:56 on the parsed date.
                DateTime gpsTime = DateTime.ParseExact(strRet[5], "HH:mm:ss", null, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
                DateTime gpsDateTime = gpsDate.AddHours(gpsTime.Hour);
                gpsDateTime = gpsDateTime.AddMinutes(gpsTime.Minute);
                gpsDateTime = gpsDateTime.AddSeconds(gpsTime.Second);
                // The terminal gives UTC, so the combined value is marked as UTC, not converted.
                gpsDateTimeUTC = DateTime.SpecifyKind(gpsDateTime, DateTimeKind.Utc);
                gpsDataGood = true;
            }

            var gpsData = new GPSEntryClient(gpsDataGood, latitude, longitude, gpsDateTimeUTC, timeLogged);
            return gpsData;
        }

        /// <summary>
        /// A true return with a null entry means the reply got OK but held no _IGPS: line before
        /// the last entry. Parse errors are caught and return false.
        /// </summary>
        public bool GetGPSData_IGPS(FBBSettings terminalSettings, out GPSEntryClient gpsEntryClient)
        {
            gpsEntryClient = null;
            string fbbTermResp = string.Empty;
            bool success = SendFBBCommandWaitReply(terminalSettings, "AT_IGPS?", "OK", "ERROR", 5000.0d, ref fbbTermResp);
            if (success == true)
            {
                try
                {
                    fbbTermResp = fbbTermResp.Replace(" ", String.Empty);
                    string[] contextStates = fbbTermResp.Split(new string[] { terminalSettings.ReadTerminator }, StringSplitOptions.RemoveEmptyEntries);
                    string desiredContext = "_IGPS:";
                    for (int index = 0; index < contextStates.Length - 1; index++)
                    {
                        if (contextStates[index].Contains(desiredContext) == true)
                        {
                            // Removes as many leading characters as the marker has, so the line
                            // must begin with _IGPS: for the payload to start cleanly.
                            string parseStr = contextStates[index].Remove(0, desiredContext.Length);
                            gpsEntryClient = FBBComms.Parse_IGPS(parseStr);
                            break;
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    TraceLogger.WriteException("FBBComms::GetGPSData", ex);
                    success = false;
                }
            }
            return success;
        }

        /// <summary>
        /// Uses the first $GPRMC sentence whose checksum passes, scanning every line including the
        /// last. When none is found the method logs it and returns false, unlike GetGPSData_IGPS,
        /// which returns true with no entry.
        /// </summary>
        public bool GetGPSData_ITNMEA(FBBSettings terminalSettings, out GPSEntryClient gpsEntryClient)
        {
            gpsEntryClient = null;
            string fbbTermResp = string.Empty;
            bool success = SendFBBCommandWaitReply(terminalSettings, "AT_ITNMEA?", "OK", "ERROR", 5000.0d, ref fbbTermResp);
            if (success == true)
            {
                try
                {
                    fbbTermResp = fbbTermResp.Replace(" ", String.Empty);
                    string[] contextStates = fbbTermResp.Split(new string[] { terminalSettings.ReadTerminator }, StringSplitOptions.RemoveEmptyEntries);
                    string NMEA_Sentence = string.Empty;

                    foreach (string sentence in contextStates)
                    {
                        if (sentence.StartsWith("$GPRMC") && NMEAParser.ValidateChecksum(sentence))
                        {
                            NMEA_Sentence = sentence;
                            break;
                        }
                    }

                    if (NMEA_Sentence != string.Empty)
                    {
                        gpsEntryClient = NMEAParser.ConvertNMEA(NMEA_Sentence);
                    }
                    else
                    {
                        success = false;
                        TraceLogger.WriteLine(1, "No GPS data");
                    }
                }
                catch (System.Exception ex)
                {
                    TraceLogger.WriteException("FBBComms::GetGPSData", ex);
                    success = false;
                }
            }
            return success;
        }

        /// <summary>
        /// Sends a metering query and parses the number after _IMETER:"PS", or _IMETER:PS, with
        /// invariant culture, so _IMETER:"PS",1234.5 gives 1234.5. When no such line appears the
        /// return is still true and usageReading stays 0. A value that is not a number is caught
        /// and returns false.
        /// </summary>
        public bool GetUsageReadings(FBBSettings terminalSettings, out double usageReading)
        {
            //AT_IMETER="PS",0
            usageReading = 0;
            string fbbTermResp = string.Empty;
            bool success = SendFBBCommandWaitReply(terminalSettings, "AT_IMETER=\"PS\",0", "OK", "ERROR", 5000.0d, ref fbbTermResp);
            if (success == true)
            {
                try
                {
                    fbbTermResp = fbbTermResp.Replace(" ", String.Empty);
                    string[] contextStates = fbbTermResp.Split(new string[] { terminalSettings.ReadTerminator }, StringSplitOptions.RemoveEmptyEntries);
                    string desiredContext1 = "_IMETER:\"PS\",";
                    string desiredContext2 = "_IMETER:PS,";

                    for (int index = 0; index < contextStates.Length - 1; index++)
                    {
                        if (contextStates[index].Contains(desiredContext1) || contextStates[index].Contains(desiredContext2))
                        {
                            string desiredContext;
                            // The quoted form is checked first, so the prefix removed below is the
                            // one the line actually starts with.
                            if (contextStates[index].Contains(desiredContext1))
                            {
                                desiredContext = desiredContext1;
                            }
                            else
                            {
                                desiredContext = desiredContext2;
                            }
                            string parseStr = contextStates[index].Remove(0, desiredContext.Length);
                            usageReading = Double.Parse(parseStr, CultureInfo.InvariantCulture);
                            TraceLogger.WriteLine(2, "FBBComms::GetUsageReadings(). Usage=[{0}]", usageReading);
                            break;
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    TraceLogger.WriteException("FBBComms::GetUsageReadings", ex);
                    success = false;
                }
            }
            return success;

        }

        /// <summary>
        /// Waits 1 s after the base start and then discards any data already received, so nothing
        /// sent on connect is read as the reply to the first command. The pause and the discard run
        /// whether or not the base start succeeded.
        /// </summary>
        public override bool Start(BaseIPSettings terminalSettings)
        {
            bool success = base.Start(terminalSettings);
            Thread.Sleep(1000);
            DiscardOldIncomingTcpData();
            return success;
        }
    }
}
