/*
 * Holds one GPS fix and turns it into display text. The parameterless constructor sets the
 * defaults, including double.MaxValue for an unknown Speed and Course. Both other constructors
 * chain to it, so a fix built from values, or from a row whose Speed or Course is NULL, keeps that
 * marker. The string properties test for the marker and format the rest, with ToDMS splitting a
 * coordinate into degrees, minutes and seconds.
 */
using System;
using System.Data;
using System.Globalization;
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Types
{
    /// <summary>
    /// One GPS fix as kept in tblGpsData. Speed and Course hold double.MaxValue when the source
    /// gave no value; both timestamps are UTC.
    /// </summary>
    [DataContract]
    public class GPSEntryClient
    {
        [DataMember]
        public int IDGpsEntry { get; set; }
        [DataMember]
        public bool SentToServer { get; set; }
        [DataMember]
        public bool DataValid { get; set; }
        [DataMember]
        public double Latitude { get; set; }
        [DataMember]
        public double Longitude { get; set; }
        [DataMember]
        public double Speed { get; set; }
        [DataMember]
        public double Course { get; set; }
        [DataMember]
        public DateTime GpsFixTimeStamp { get; set; }
        [DataMember]
        public DateTime ScanTimeStamp { get; set; }

        /// <summary>
        /// ScanTimeStamp defaults to the moment of construction, while GpsFixTimeStamp stays
        /// MinValue until a fix time is given.
        /// </summary>
        public GPSEntryClient()
        {
            IDGpsEntry = 0;
            SentToServer = false;
            DataValid = false;
            Speed = double.MaxValue;
            Course = double.MaxValue;
            GpsFixTimeStamp = DateTime.MinValue;
            ScanTimeStamp = DateTime.UtcNow;
        }

        /// <summary>
        /// Speed and Course are not parameters here, so they keep the unknown marker set by this().
        /// </summary>
        public GPSEntryClient(bool dataValid, double latitude, double longitude, DateTime gpsFixTimeStamp, DateTime scanTimeStamp)
            : this()
        {
            DataValid = dataValid;
            Latitude = latitude;
            Longitude = longitude;
            GpsFixTimeStamp = gpsFixTimeStamp;
            ScanTimeStamp = scanTimeStamp;
        }

        /// <summary>
        /// A NULL Speed or Course column reads back as double.MaxValue.
        /// </summary>
        public GPSEntryClient(DataRow dr) : this()
        {
            IDGpsEntry = Convert.ToInt32(dr["IDGpsEntry"]);
            SentToServer = Convert.ToBoolean(dr["SentToServer"]);
            DataValid = Convert.ToBoolean(dr["DataValid"]);
            Latitude = Convert.ToDouble(dr["Latitude"]);
            Longitude = Convert.ToDouble(dr["Longitude"]);
            if (dr["Speed"] != DBNull.Value)
                Speed = Convert.ToDouble(dr["Speed"]);
            if (dr["Course"] != DBNull.Value)
                Course = Convert.ToDouble(dr["Course"]);
            // SpecifyKind only relabels the read value as UTC without shifting it, so the column
            // has to hold UTC time already.
            GpsFixTimeStamp = DateTime.SpecifyKind(Convert.ToDateTime(dr["GpsFixTimeStamp"], CultureInfo.InvariantCulture), DateTimeKind.Utc);
            ScanTimeStamp = DateTime.SpecifyKind(Convert.ToDateTime(dr["ScanTimeStamp"], CultureInfo.InvariantCulture), DateTimeKind.Utc);
        }

        /// <summary>
        /// Degrees, minutes and seconds with the hemisphere, e.g. 51° 30' 26.4" N.
        /// </summary>
        public string LatitudeDMS
        {
            get { return ToDMS(Latitude, "N", "S"); }
        }

        public string LongitudeDMS
        {
            get { return ToDMS(Longitude, "E", "W"); }
        }

        /// <summary>
        /// Empty when the course is unknown.
        /// </summary>
        public string CourseString
        {
            // Exact equality is enough because the marker is the assigned constant, never a
            // computed value.
            get { return Course == double.MaxValue ? string.Empty : string.Format("{0:0.0}°", Course); }
        }

        /// <summary>
        /// Speed over ground in knots; empty when unknown.
        /// </summary>
        public string SpeedString
        {
            get { return Speed == double.MaxValue ? string.Empty : string.Format("{0:0.0} kn", Speed); }
        }

        /// <summary>
        /// Works on the absolute value and truncates at each step. For example, -0.1278 gives
        /// degrees 0, total minutes 7.668, minutes 7 and seconds 40.08, printed as 0° 07' 40.1" W.
        /// </summary>
        private static string ToDMS(double value, string positive, string negative)
        {
            double absolute = Math.Abs(value);
            int degrees = (int)absolute;
            double totalMinutes = (absolute - degrees) * 60;
            int minutes = (int)totalMinutes;
            double seconds = (totalMinutes - minutes) * 60;
            // Zero takes the positive letter, since only a value below 0 picks the negative one.
            return string.Format("{0}° {1:00}' {2:00.0}\" {3}", degrees, minutes, seconds, value < 0 ? negative : positive);
        }
    }
}
