using EncoreUtils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GPSEntryClient = EncoreClientLibrary.Types.GPSEntryClient;

namespace EncoreClientLibrary.Terminals.GPS
{
    /// <summary>
    /// Parses GPRMC, GPGLL and GPVTG sentences into a GPSEntryClient.
    /// </summary>
    public static class NMEAParser
    {
        public const string GPRMC = "$GPRMC";
        public const string GPGLL = "$GPGLL";
        public const string GPVTG = "$GPVTG";

        #region ── ValidateChecksum() ──

        /// <summary>
        /// The checksum is the XOR of every character between the leading '$' and '*', compared
        /// with the two hex digits after '*'. Input with no '*' or more than one, or with a bad hex
        /// value, returns false.
        /// </summary>
        public static bool ValidateChecksum(string strData)
        {
            bool success = false;

            try
            {
                if (strData.Length > 0)
                {
                    string[] strArray = strData.Split('*');
                    if (strArray.Length == 2)
                    {
                        // Format: $GPRMC,200024.00,A,2249.69808,S,04154.32369,E,1.323,262.48,220516,3.62,E,A*21
                        string sentence = strArray[0];
                        // Get the checksum bytes (they come in as hexadecimal values)
                        int providedChecksum = int.Parse(strArray[1].Trim(), System.Globalization.NumberStyles.HexNumber);
                        // Remove $ if present
                        if (sentence.StartsWith("$"))
                        {
                            sentence = sentence.Remove(0, 1);
                        }
                        int calcuatedChecksum = 0;
                        foreach (var character in sentence)
                            calcuatedChecksum ^= character;

                        if (calcuatedChecksum == providedChecksum)
                        {
                            success = true;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                TraceLogger.WriteException("NMEAParser.ValidateChecksum", exp);
            }

            return success;
        }

        #endregion ── ValidateChecksum() ──

        #region ── ConvertToGPSEntryClient() ──

        public static GPSEntryClient ConvertNMEA(string strNMEASentence)
        {
            return ConvertNMEA(new List<string> { strNMEASentence });
        }

        /// <summary>
        /// Sentences are applied in order and later ones overwrite the fields they set. Never
        /// returns null: an empty input gives a default GPSEntryClient.
        /// </summary>
        public static GPSEntryClient ConvertNMEA(IEnumerable<string> nmeaSentences)
        {
            GPSEntryClient gpsEntry = new GPSEntryClient();
            if (nmeaSentences.Count() > 0)
            {
                foreach (string str in nmeaSentences)
                {
                    // Each sentence needs at least 6 characters and a '*'. Otherwise Substring or
                    // Remove throws, and there is no catch here.
                    string strCode = str.Substring(0, 6);
                    string strNMEA = str.Remove(str.IndexOf("*"));
                    switch (strCode)
                    {
                        case GPRMC:
                            if (!ConvertRMC(strNMEA, ref gpsEntry))
                            {
                                TraceLogger.WriteLine(TraceLogger.Level.Warning, "ConvertNMEA: Problem parsing [{0}]", strNMEA);
                            }
                            break;

                        case GPGLL:
                            if (!ConvertGLL(strNMEA, ref gpsEntry))
                            {
                                TraceLogger.WriteLine(TraceLogger.Level.Warning, "ConvertNMEA: Problem parsing [{0}]", strNMEA);
                            }
                            break;

                        case GPVTG:
                            if (!ConvertVTG(strNMEA, ref gpsEntry))
                            {
                                TraceLogger.WriteLine(TraceLogger.Level.Warning, "ConvertNMEA: Problem parsing [{0}]", strNMEA);
                            }
                            break;

                        default:
                            TraceLogger.WriteLine(TraceLogger.Level.Warning, "ConvertNMEA: Unrecognised sentence [{0}]", strCode);
                            break;
                    }
                }
            }
            else
            {
                TraceLogger.WriteLine(TraceLogger.Level.Warning, "ConvertNMEA: No data");
            }
            return gpsEntry;
        }

        private static bool ConvertRMC(string strRMC, ref GPSEntryClient gpsEntry)
        {
            bool success = false;
            if (strRMC != string.Empty)
            {
                //$GPRMC,094334.64,A,2251.93819,S,04210.23594,E,15.43,229.88,140816,3.62,E*7A
                //GPRMC	    Recommended Minimum sentence C
                //123519    Fix taken at 12:35:19 UTC
                //A         Status A=active or V=Void(not valid)
                //4807.038  Latitude 48 deg 07.038' (48.1173)
                //N         Latitude N=North or S=South
                //01131.000 Longitude 11 deg 31.000' (11.5167)
                //E         Longitude E=East or W=West
                //0.82      Speed over the ground in knots
                //84.4      Track angle in degrees (true)
                //140816    Date 14th August 2016
                //3.6 E     Magnetic variation 3.6 degrees East
                //A         Mode Indicator A=Autonomous,D=Differential,E=Estimated,N=Data Not Valid,S=Simulator.
                //*7E       mandatory nmea_checksum

                string[] strArray = strRMC.Split(',');
                // Status "V" still fills in the entry, but with DataValid false and a false
                // return.
                if (strArray.Length >= 10)
                {
                    DateTime gpsTime = DateTime.MinValue;
                    TraceLogger.WriteLine(TraceLogger.Level.Warning, "ConvertRMC: {0}", strRMC);
                    if (strArray[2] == "V")
                    {
                        TraceLogger.WriteLine(TraceLogger.Level.Warning, "ConvertRMC. GPRMC indicates Warning");
                    }
                    else
                    {
                        success = true;
                    }
                    double latitude = ConvertDegreesMinutesToDegrees(strArray[3], strArray[4]);
                    double longitude = ConvertDegreesMinutesToDegrees(strArray[5], strArray[6]);

                    // Without a fix the speed and course fields are empty and stay 0.
                    double speed = strArray[7] == string.Empty ? 0 : Convert.ToDouble(strArray[7], CultureInfo.InvariantCulture);
                    double course = strArray[8] == string.Empty ? 0 : Convert.ToDouble(strArray[8], CultureInfo.InvariantCulture);

                    string strTime = strArray[1];
                    string strDate = strArray[9];
                    //Do the date
                    DateTime gpsDate = DateTime.Today; //default
                    try
                    {
                        gpsDate = DateTime.ParseExact(strDate, "ddMMyy", CultureInfo.InvariantCulture);
                    }
                    catch (Exception exp)
                    {
                        TraceLogger.WriteException("SerialNMEAv22.ConvertToGPSEntryClient. Getting Date", exp);
                    }
                    //Do the time
                    DateTime gpsTimeIn = DateTime.Now; //default
                    try
                    {
                        //remove milliseconds
                        int pointIndex = strTime.IndexOf(".");
                        if (pointIndex >= 0)
                        {
                            strTime = strTime.Remove(pointIndex);
                        }
                        gpsTimeIn = DateTime.ParseExact(strTime, "HHmmss", null, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
                    }
                    catch (Exception exp)
                    {
                        TraceLogger.WriteException("SerialNMEAv22.ConvertToGPSEntryClient. Getting Time", exp);
                    }
                    // The fix is built from the date plus the UTC hours, minutes and seconds. For
                    // example, 140816 with 094334 gives 14 Aug 2016 09:43:34 UTC.
                    DateTime localTime = gpsDate.AddHours(gpsTimeIn.Hour).AddMinutes(gpsTimeIn.Minute).AddSeconds(gpsTimeIn.Second);

                    gpsTime = DateTime.SpecifyKind(localTime, DateTimeKind.Utc);

                    gpsEntry.DataValid = success;
                    gpsEntry.Latitude = latitude;
                    gpsEntry.Longitude = longitude;
                    gpsEntry.GpsFixTimeStamp = gpsTime;
                    gpsEntry.ScanTimeStamp = DateTime.UtcNow;
                    gpsEntry.Speed = speed;
                    gpsEntry.Course = course;
                }
            }
            return success;
        }

        private static bool ConvertGLL(string strGLL, ref GPSEntryClient gpsEntry)
        {
            bool success = false;
            if (strGLL != string.Empty)
            {
                //$--GLL,llll.ll,a,yyyyy.yy,a,hhmmss.ss,A,*hh<CR><LF>

                //Field				Content						Example			Comment
                //				Message ID					$GPGLL
                //Latitude			Latitude					llll.ll			Degrees, minutes, decimal minutes
                //Latitude – N/S	N = North, S = South		a
                //Longitude			Longitude					yyyyy.yy		Degrees, minutes, decimal minutes
                //Longitude – E/W	E = East, W = West			a
                //Time				Universal Time (UTC)		hhmmss.ss
                //Data validity		A = Data valid				A
                // * Checksum .          *<CR><LF>			hh<CR><LF>		Every NMEA sentence ends with '*', and the sentence is followed by a checksum.

                //Example:
                //$GPGLL,2721.342,S,15258.957,E,215609.00,A*4E
                //$GPGLL,5133.8262,N,00005.4050,W,134731.74,A*2C
                string[] strArray = strGLL.Split(',');
                if (strArray.Length >= 7)
                {
                    DateTime gpsTime = DateTime.MinValue;
                    TraceLogger.WriteLine(TraceLogger.Level.Warning, "ConvertGLL: {0}", strGLL);
                    double latitude = ConvertDegreesMinutesToDegrees(strArray[1], strArray[2]);
                    double longitude = ConvertDegreesMinutesToDegrees(strArray[3], strArray[4]);

                    // The first 6 characters of hhmmss.ss are kept. The parsed time carries
                    // today's date; an empty time, as sent without a fix, leaves MinValue, and a
                    // shorter one throws.
                    if (strArray[5] != string.Empty)
                    {
                        string strTime = strArray[5].Remove(6);
                        gpsTime = DateTime.ParseExact(strTime, "HHmmss", null, DateTimeStyles.AssumeUniversal);
                    }
                    if (strArray[6] == "A")
                    {
                        success = true;
                    }

                    // Unlike RMC, GLL leaves DataValid, ScanTimeStamp, speed and course untouched.
                    gpsEntry.Latitude = latitude;
                    gpsEntry.Longitude = longitude;
                    gpsEntry.GpsFixTimeStamp = gpsTime;
                }
            }
            return success;
        }

        private static bool ConvertVTG(string strVTG, ref GPSEntryClient gpsEntry)
        {
            // Returns true even when nothing is parsed.
            bool success = true;
            if (strVTG != string.Empty)
            {
                //$--VTG,x.x,x,x.x,x,x.x,x,x.x,x*hh<CR><LF>
                //Field / Content / Example  / Comment
                //  / Message ID / $GPVTG / VTG message ID
                //Course over ground True / x.x / 054.7 / Measured heading
                //T / T = True / T / True
                //Course over ground Magnetic / x.x / 034.4 / Measured heading
                //M / M = Magnetic / M / Magnetic
                //Speed over ground knots / x.x / 005.5 / Measured horizontal speed
                //N / N = Knots / N / Knots
                //Speed over ground kms / x.x / 010.2 / Measured horizontal speed
                //K / K = kilometres per hour / K / Kilometres Per Hour
                // *   / Every NMEA sentence ends with '*', and the sentence is followed by a checksum.
                //Example:
                //$GPVTG,054.7,T,034.4,M,005.5,N,010.2,K*48
                string[] strArray = strVTG.Split(',');
                if (strArray.Length >= 9)
                {
                    DateTime gpsTime = DateTime.MinValue;
                    TraceLogger.WriteLine(TraceLogger.Level.Warning, "ConvertVTG: {0}", strVTG);
                    List<string> parts = new List<string>(strArray);
                    // Course and speed are found as the values just before the "T" and "N" unit
                    // markers, not at fixed positions. A missing marker gives index -1, and the
                    // lookup at -2 throws.
                    int courseIndex = parts.IndexOf("T");
                    int speedIndex = parts.IndexOf("N");
                    string strCourse = parts[courseIndex - 1];
                    string strSpeed = parts[speedIndex - 1];
                    double course = strCourse == string.Empty ? 0 : Convert.ToDouble(strCourse, CultureInfo.InvariantCulture);
                    double speed = strSpeed == string.Empty ? 0 : Convert.ToDouble(strSpeed, CultureInfo.InvariantCulture);
                    gpsEntry.Course = course;
                    gpsEntry.Speed = speed;
                }
            }
            return success;
        }

        #endregion ── ConvertToGPSEntryClient() ──

        #region ── ConvertDegreesMinutesToDegrees() ──

        /// <summary>
        /// NMEA gives ddmm.mmmm for latitude and dddmm.mmmm for longitude. The E/W marker selects
        /// the 3-digit degree part. For example, "04210.23594",E becomes 42 + 10.23594/60 ≈
        /// 42.1706, and "2251.93819",S becomes -(22 + 51.93819/60) ≈ -22.8656.
        /// </summary>
        private static double ConvertDegreesMinutesToDegrees(string strDegreesMinutes, string strPoint)
        {
            double degrees = 0.0;
            // Without a fix the position fields are empty and give 0.
            if (strDegreesMinutes == string.Empty)
            {
                return degrees;
            }
            int startPartB = 2;
            if (strPoint == "W" || strPoint == "E")
            {
                startPartB = 3;
            }
            string strPartA = strDegreesMinutes.Substring(0, startPartB);
            string strPartB = strDegreesMinutes.Remove(0, startPartB);
            degrees = Convert.ToDouble(strPartA, CultureInfo.InvariantCulture);
            double minutes = Convert.ToDouble(strPartB, CultureInfo.InvariantCulture);
            degrees += (minutes / 60);
            if (strPoint == "W" || strPoint == "S")
            {
                degrees = -degrees;
            }
            return degrees;
        }

        #endregion ── ConvertDegreesMinutesToDegrees() ──
    }
}
