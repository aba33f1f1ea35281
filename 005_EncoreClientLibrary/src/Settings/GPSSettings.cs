/*
 * Persists a primary and a secondary GPS source and four integer intervals or thresholds in a
 * SettingsStore. Each GPSSource is spread over five keys: the enabled flag, the source type, a
 * data string, the device type, and a nested BaseSettings saved as XML. The source is rebuilt from
 * these keys on every read, so the getter hands back a fresh object, and edits to it are stored
 * only when it is assigned back. Read failures after the enabled flag are logged and leave the
 * remaining fields at their GPSSource defaults. GPSSource holds the values and derives LegacyInUse
 * from them.
 */
using EncoreClientLibrary.Classes;
using System;

namespace EncoreClientLibrary.Settings
{
    public class GPSSettings : SettingsStore
    {
        private const string PRIMARY_ENABLED = "PrimaryEnabled";
        private const string PRIMARY_SOURCE = "PrimarySource";
        private const string PRIMARY_DATA = "PrimaryData";
        private const string PRIMARY_SETTINGS = "PrimarySettings";
        private const string PRIMARY_DEVICE_TYPE = "PrimaryDeviceType";

        private const string SECONDARY_ENABLED = "SecondaryEnabled";
        private const string SECONDARY_SOURCE = "SecondarySource";
        private const string SECONDARY_DATA = "SecondaryData";
        private const string SECONDARY_SETTINGS = "SecondarySettings";
        private const string SECONDARY_DEVICE_TYPE = "SecondaryDeviceType";

        private const string ACQUISITION_INTERVAL = "AcquisitionInterval";
        private const string MINIMUM_CHANGE = "MinimumChange";
        private const string REPORTING_INTERVAL = "ReportingInterval";
        private const string EXPORTING_INTERVAL = "ExportingInterval";

        /// <summary>
        /// Shared by both sources, so an enabled flag that was never written reads as off for
        /// either one.
        /// </summary>
        private const bool ENABLED_DEFAULT = false;
        private const int ACQUISITION_INTERVAL_DEFAULT = 300;
        private const int MINIMUM_CHANGE_DEFAULT = 1000;
        private const int REPORTING_INTERVAL_DEFAULT = 1800;
        private const int EXPORTING_INTERVAL_DEFAULT = 3600;

        public GPSSettings() { }

        public GPSSettings(SettingsStore baseSettings) : base(baseSettings) { }

        public GPSSource PrimarySource
        {
            get
            {
                // Starts disabled, Undefined and with empty Data; any field not reached because a
                // later read throws keeps these values.
                GPSSource source = new GPSSource();
                // Read outside the try, so the flag is set even when the reads below fail.
                source.Enabled = GetBool(PRIMARY_ENABLED, ENABLED_DEFAULT);
                try
                {
                    // If this conversion throws, Data, DeviceType and Settings are all skipped.
                    source.SourceType = (GPSSourceType)GetEnum(PRIMARY_SOURCE, typeof(GPSSourceType));
                    source.Data = GetString(PRIMARY_DATA);

                    source.DeviceType = (GPSDeviceType)GetEnum(PRIMARY_DEVICE_TYPE, typeof(GPSDeviceType));

                    BaseSettings baseSettings = new BaseSettings();
                    // The nested settings live as one XML string; if loading it throws, Settings
                    // stays null.
                    baseSettings.LoadFromXML(GetString(PRIMARY_SETTINGS));
                    source.Settings = baseSettings;
                }
                catch (Exception ex)
                {
                    // The error is only logged; the caller still gets the partly filled source.
                    EncoreUtils.TraceLogger.WriteException("GPSSettings::PrimarySource", ex);
                }

                return source;
            }
            set
            {
                // Assigning null is ignored and leaves every stored key as it was.
                if (value != null)
                {
                    SetValue(PRIMARY_ENABLED, value.Enabled, ENABLED_DEFAULT);
                    // SourceType and DeviceType go through the two-argument SetValue, with no
                    // default.
                    SetValue(PRIMARY_SOURCE, value.SourceType);
                    SetValue(PRIMARY_DATA, value.Data);

                    // Null nested settings are stored as an empty string, which the getter later
                    // passes to LoadFromXML.
                    string additionalSettingsData = string.Empty;
                    if (value.Settings != null)
                    {
                        additionalSettingsData = value.Settings.SaveToXML();
                    }
                    SetValue(PRIMARY_SETTINGS, additionalSettingsData);

                    SetValue(PRIMARY_DEVICE_TYPE, value.DeviceType);
                }
            }
        }

        public GPSSource SecondarySource
        {
            get
            {
                // Same layout and failure handling as PrimarySource, using the SECONDARY_ keys.
                GPSSource source = new GPSSource();
                source.Enabled = GetBool(SECONDARY_ENABLED, ENABLED_DEFAULT);
                try
                {
                    source.SourceType = (GPSSourceType)GetEnum(SECONDARY_SOURCE, typeof(GPSSourceType));
                    source.Data = GetString(SECONDARY_DATA);

                    source.DeviceType = (GPSDeviceType)GetEnum(SECONDARY_DEVICE_TYPE, typeof(GPSDeviceType));

                    BaseSettings baseSettings = new BaseSettings();
                    baseSettings.LoadFromXML(GetString(SECONDARY_SETTINGS));
                    source.Settings = baseSettings;

                }
                catch (Exception ex)
                {
                    EncoreUtils.TraceLogger.WriteException("GPSSettings::SecondarySource", ex);
                }

                return source;
            }
            set
            {
                // Null is ignored here too, as in PrimarySource.
                if (value != null)
                {
                    SetValue(SECONDARY_ENABLED, value.Enabled, ENABLED_DEFAULT);
                    SetValue(SECONDARY_SOURCE, value.SourceType);
                    SetValue(SECONDARY_DATA, value.Data);

                    string additionalSettingsData = string.Empty;
                    if (value.Settings != null)
                    {
                        additionalSettingsData = value.Settings.SaveToXML();
                    }
                    SetValue(SECONDARY_SETTINGS, additionalSettingsData);

                    SetValue(SECONDARY_DEVICE_TYPE, value.DeviceType);
                }
            }
        }

        public int AcquisitionInterval
        {
            get
            {
                // The same default goes to GetInt32 and SetValue, as for the other three integer
                // settings.
                return GetInt32(ACQUISITION_INTERVAL, ACQUISITION_INTERVAL_DEFAULT);
            }
            set
            {
                SetValue(ACQUISITION_INTERVAL, value, ACQUISITION_INTERVAL_DEFAULT);
            }
        }

        public int MinimumChange
        {
            get
            {
                return GetInt32(MINIMUM_CHANGE, MINIMUM_CHANGE_DEFAULT);
            }
            set
            {
                SetValue(MINIMUM_CHANGE, value, MINIMUM_CHANGE_DEFAULT);
            }
        }

        public int ReportingInterval
        {
            get
            {
                return GetInt32(REPORTING_INTERVAL, REPORTING_INTERVAL_DEFAULT);
            }
            set
            {
                SetValue(REPORTING_INTERVAL, value, REPORTING_INTERVAL_DEFAULT);
            }
        }

        public int ExportingInterval
        {
            get
            {
                return GetInt32(EXPORTING_INTERVAL, EXPORTING_INTERVAL_DEFAULT);
            }
            set
            {
                SetValue(EXPORTING_INTERVAL, value, EXPORTING_INTERVAL_DEFAULT);
            }
        }
    }

    public class GPSSource
    {
        public bool LegacyInUse
        {
            get
            {
                bool legacy = false;
                // True only for an enabled source whose type is Undefined or GPSDevice; e.g. an
                // enabled source of any other type, or a disabled GPSDevice, gives false.
                if (Enabled == true && (SourceType == GPSSourceType.Undefined || SourceType == GPSSourceType.GPSDevice))
                {
                    legacy = true;
                }
                return legacy;
            }
        }
        public bool Enabled { get; set; }
        public GPSSourceType SourceType { get; set; }
        public string Data { get; set; }
        public BaseSettings Settings { get; set; }
        public GPSDeviceType DeviceType { get; set; }

        public GPSSource()
        {
            // Settings is left null and DeviceType at the enum's default value.
            Enabled = false;
            SourceType = GPSSourceType.Undefined;
            Data = string.Empty;
        }
    }

    public class BaseGPSSettings
    {
        protected string m_strData = string.Empty;

        public BaseGPSSettings(string strData) { }

    }
}
