/*
 * Exposes dial-up connection settings as typed properties over the key/value store inherited from
 * BaseIPSettings, and each property reads and writes one fixed key. String properties read through
 * GetString with no default and write through SetValue with an empty string as the default. The
 * two option words pass the same numeric default to both GetUInt32 and SetValue, so reads and
 * writes agree on it. One constructor starts empty and the other builds on an existing
 * BaseSettings.
 */
namespace EncoreClientLibrary.Settings
{
    public class DUNSettings : BaseIPSettings
    {
        private const string DUN_MODEM = "DUNModem";
        private const string DUN_NUMBER = "DUNNumber";
        private const string DUN_USERNAME = "DUNUsername";
        private const string DUN_PASSWORD = "DUNPassword";
        private const string DUN_EXTRA_INITIALISATION = "DUNExtraInitialisation";
        private const string DUN_OPTIONS = "DUNOptions";
        /// <summary>
        /// Default for DUNOptions, shared by its getter and setter; treat the number as an opaque
        /// value.
        /// </summary>
        private const uint DUN_OPTIONS_DEFAULT = 765788952;
        private const string DUN_OPTIONS2 = "DUNOptions2";
        /// <summary>
        /// Default for DUNOptions2, used the same way as DUN_OPTIONS_DEFAULT.
        /// </summary>
        private const uint DUN_OPTIONS2_DEFAULT = 8815;

        public DUNSettings() { }

        public DUNSettings(BaseSettings baseConnection) : base(baseConnection) { }

        public string ConnectionID
        {
            get
            {
                // Prefixes the connection name with a fixed tag, e.g. a ConnectionName of Ship
                // yields ObsaVio.Ship.
                return "ObsaVio." + ConnectionName;
            }
        }

        public string DUNModem
        {
            get
            {
                return GetString(DUN_MODEM);
            }
            set
            {
                // Writes pass an empty string as the default, as every other string key in this
                // class does.
                SetValue(DUN_MODEM, value, "");
            }
        }

        public string DUNNumber
        {
            get
            {
                return GetString(DUN_NUMBER);
            }
            set
            {
                SetValue(DUN_NUMBER, value, "");
            }
        }
        
        public string DUNUsername
        {
            get
            {
                return GetString(DUN_USERNAME);
            }
            set
            {
                SetValue(DUN_USERNAME, value, "");
            }
        }

        public string DUNPassword
        {
            get
            {
                return GetString(DUN_PASSWORD);
            }
            set
            {
                SetValue(DUN_PASSWORD, value, "");
            }
        }

        public string DUNExtraInitialisation
        {
            get
            {
                return GetString(DUN_EXTRA_INITIALISATION);
            }
            set
            {
                SetValue(DUN_EXTRA_INITIALISATION, value, "");
            }
        }

        public uint DUNOptions
        {
            get
            {
                return GetUInt32(DUN_OPTIONS, DUN_OPTIONS_DEFAULT);
            }
            set
            {
                SetValue(DUN_OPTIONS, value, DUN_OPTIONS_DEFAULT);
            }
        }

        public uint DUNOptions2
        {
            get
            {
                return GetUInt32(DUN_OPTIONS2, DUN_OPTIONS2_DEFAULT);
            }
            set
            {
                SetValue(DUN_OPTIONS2, value, DUN_OPTIONS2_DEFAULT);
            }
        }
    }
}
