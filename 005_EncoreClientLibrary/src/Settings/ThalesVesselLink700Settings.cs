/*
 * Adapts BaseIPSettings to the Thales VesselLink 700 terminal and adds a TerminalPassword key.
 * TerminalAddress, TerminalPort and TerminalPassword each have their own read default. Writes go
 * through the two-argument SetValue, so no default is passed when storing.
 */
namespace EncoreClientLibrary.Settings
{
    public class ThalesVesselLink700Settings : BaseIPSettings
    {
        public const string ThalesVesselLink700Name = "ThalesVesselLink700";
        private const string DEFAULT_TERMINAL_ADDRESS = "192.168.55.1";
        private const int DEFAULT_TERMINAL_PORT = 9999;

        private const string TerminalPasswordName = "TerminalPassword";
        private const string TerminalPasswordDefault = "admin";

        public ThalesVesselLink700Settings() { }

        public ThalesVesselLink700Settings(BaseSettings baseSettings) : base(baseSettings) { }

        public override string TerminalAddress
        {
            get
            {
                return GetString(TERMINAL_ADDRESSS, DEFAULT_TERMINAL_ADDRESS);
            }
            set
            {
                SetValue(TERMINAL_ADDRESSS, value);
            }
        }
             
        /// <summary>
        /// The port ThalesVesselLink700 puts in every request URL.
        /// </summary>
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

        public string TerminalPassword
        {
            get
            {
                // ThalesVesselLink700 skips every terminal request when this value is null, empty
                // or whitespace.
                return GetString(TerminalPasswordName, TerminalPasswordDefault);
            }
            set
            {
                SetValue(TerminalPasswordName, value);
            }
        }
    }
}
