/*
 * Adapts BaseIPSettings to a VSAT terminal: the address, port and GPS flag are overridden with
 * their own defaults, and a username and password are added. Because TerminalAddress and
 * TerminalPort override BaseIPSettings members, BaseTcpComms.Start connects with these values even
 * though it reads them through a BaseIPSettings reference.
 */
namespace EncoreClientLibrary.Settings
{
    public class VSATSettings : BaseIPSettings
    {
        private const bool DEFAULT_GPS_ENABLED = true;
        private const string DEFAULT_TERMINAL_ADDRESS = "192.168.0.1";
        private const int DEFAULT_TERMINAL_PORT = 23;
        private const string TERMINAL_USERNAME = "TerminalUsername";
        private const string DEFAULT_TERMINAL_USERNAME = "admin";
        private const string TERMINAL_PASSWORD = "TerminalPassword";

        public VSATSettings() { }

        public VSATSettings(BaseSettings baseConnection) : base(baseConnection) { }

        public override string TerminalAddress
        {
            get
            {
                return GetString(TERMINAL_ADDRESSS, DEFAULT_TERMINAL_ADDRESS);
            }
            set
            {
                // Address and port writes pass no default, whereas GPSEnabled and the username
                // pass the same default their getters use.
                SetValue(TERMINAL_ADDRESSS, value);
            }
        }        

        public override int TerminalPort
        {
            get
            {
                return GetInt32(TERMINAL_PORT, DEFAULT_TERMINAL_PORT);
            }
            set
            {
                SetValue(TERMINAL_PORT, value);
            }
        }
        
        public override bool GPSEnabled
        {
            get
            {
                // Passes true as the default to both GetBool and SetValue.
                return GetBool(GPS_ENABLED, DEFAULT_GPS_ENABLED);
            }
            set
            {
                SetValue(GPS_ENABLED, value, DEFAULT_GPS_ENABLED);
            }
        }

        public string TerminalUsername
        {
            get
            {
                return GetString(TERMINAL_USERNAME, DEFAULT_TERMINAL_USERNAME);
            }
            set
            {
                SetValue(TERMINAL_USERNAME, value, DEFAULT_TERMINAL_USERNAME);
            }
        }

        public string TerminalPassword
        {
            get
            {
                // Read with no default; writes pass an empty string as the default.
                return GetString(TERMINAL_PASSWORD);
            }

            set
            {
                SetValue(TERMINAL_PASSWORD, value, "");
            }
        }
        
    }
}
