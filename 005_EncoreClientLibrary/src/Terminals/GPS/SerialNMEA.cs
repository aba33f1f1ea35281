/*
 * Reads NMEA sentences from a serial GPS receiver and turns them into a GPS entry. GetGPSData
 * opens the port and collects checksum-valid sentences on the port's receive thread into a
 * dictionary keyed by their six-character header. It waits up to five seconds for a $GPRMC
 * sentence, then passes the kept sentences to NMEAParser.ConvertNMEA. The dictionary and the reset
 * event are shared between the caller and the DataReceived handler, and GetRawData clears and
 * resets both before each read.
 */
using EncoreClientLibrary.Settings;
using EncoreClientLibrary.Types;
using EncoreUtils;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;

namespace EncoreClientLibrary.Terminals.GPS
{
    public class SerialNMEA : Interfaces.IGPSTerminal
    {
        private GPSSource m_GPSSource;
        private SerialSettings m_SerialSettings;
        private ManualResetEvent m_eAquired = new ManualResetEvent(false);
        private string m_strGLL = string.Empty;
        private string m_strVTG = string.Empty;
        private string m_strRMC = string.Empty;
        /// <summary>
        /// Holds the latest valid sentence for each header; a later sentence with the same header
        /// replaces the earlier one.
        /// </summary>
        private Dictionary<string, string> m_dNMEASentences = new Dictionary<string, string>();

        public SerialNMEA(GPSSource gpsSource)
        {
            m_GPSSource = gpsSource;
            m_SerialSettings = new SerialSettings(gpsSource.Settings);
        }

        /// <summary>
        /// Builds settings from the port name alone, with flow control off and every other serial
        /// setting left at whatever SerialSettings sets by default.
        /// </summary>
        public SerialNMEA(string strCOM)
        {
            m_GPSSource = new GPSSource();
            m_SerialSettings = new SerialSettings();
            m_SerialSettings.COMPort = strCOM;
            m_SerialSettings.FlowControl = EncoreClientLibrary.Settings.FlowControlEnum.None;
        }

        #region ── IGPSTerminal Members

        public bool GetGPSData(out GPSEntryClient gpsEntryClient)
        {
            bool success = false;
            gpsEntryClient = null;
            TraceLogger.WriteLine(TraceLogger.Level.Warning, "SerialNMEAv22.GetGPSData: Using {0} to get data", m_SerialSettings.COMPort);
            if (GetRawData())
            {
                gpsEntryClient = NMEAParser.ConvertNMEA(m_dNMEASentences.Values);
                if (gpsEntryClient != null)
                {
                    success = true;
                }
                else
                {
                    TraceLogger.WriteLine(TraceLogger.Level.Warning, "SerialNMEAv22.GetGPSData: Unable read raw GPS data");
                }
            }
            else
            {
                TraceLogger.WriteLine(TraceLogger.Level.Warning, "SerialNMEAv22.GetGPSData: Unable to retrieve GPS fix");
            }
            return success;
        }

        private bool GetRawData()
        {
            bool success = false;
            try
            {
                m_dNMEASentences.Clear();
                m_eAquired.Reset();
                using (SerialPort spGPS = new SerialPort(m_SerialSettings.COMPort))
                {
                    spGPS.BaudRate = m_SerialSettings.SPBaudRate;
                    spGPS.Parity = m_SerialSettings.SPParity;
                    spGPS.StopBits = m_SerialSettings.SPStopBits;
                    spGPS.DataBits = m_SerialSettings.SPDataBits;
                    spGPS.Handshake = m_SerialSettings.SPFlowControl;
                    spGPS.DataReceived += new SerialDataReceivedEventHandler(spGPS_DataReceived);
                    spGPS.Open();
                    // Returns at the first $GPRMC or after 5000 ms. The result is not used,
                    // because success is judged below from what was collected.
                    m_eAquired.WaitOne(5 * 1000);
                    spGPS.DataReceived -= spGPS_DataReceived;
                    spGPS.Close();
                }
                // One valid sentence is enough for success, so a timeout with no $GPRMC still
                // succeeds using the other sentences. When $GPRMC is present, all other sentences
                // are removed and the entry is parsed from RMC alone.
                if (m_dNMEASentences.Count > 0)
                {
                    if (m_dNMEASentences.ContainsKey(NMEAParser.GPRMC))
                    {
                        foreach (string str in m_dNMEASentences.Keys.ToList())
                        {
                            if (str != NMEAParser.GPRMC)
                            {
                                m_dNMEASentences.Remove(str);
                            }
                        }
                    }
                    success = true;
                }
            }
            catch (Exception exp)
            {
                TraceLogger.WriteException("SerialNMEAv22.GetRawData", exp);
            }
            return success;
        }

        private void spGPS_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                SerialPort port = (SerialPort)sender;
                // Reads one line per event; a line that fails the checksum, or a read that throws,
                // is dropped and only logged.
                string strData = port.ReadLine();
                if (NMEAParser.ValidateChecksum(strData))
                {
                    string nmeaKey = strData.Substring(0, 6);
                    m_dNMEASentences[nmeaKey] = strData;
                    if (nmeaKey == NMEAParser.GPRMC)
                    {
                        // Wakes the waiting GetRawData, which then stops listening and closes the
                        // port.
                        m_eAquired.Set();
                    }
                }
            }
            catch (Exception exp)
            {
                TraceLogger.WriteException("SerialNMEAv22.spGPS_DataReceived", exp);
            }
        }

        #endregion ── IGPSTerminal Members
    }
}
