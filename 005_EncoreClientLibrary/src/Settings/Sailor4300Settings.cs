/*
 * Adapts BaseIPSettings to the Sailor 4300 terminal and adds an AuthenticationToken key.
 * TerminalAddress and TerminalPort are overridden so that unset values fall back to class defaults
 * on read. Sailor4300Name is a public constant naming this terminal type.
 */
namespace EncoreClientLibrary.Settings
{
    public class Sailor4300Settings : BaseIPSettings
    {
        public const string Sailor4300Name = "Sailor4300";
        private const string DEFAULT_TERMINAL_ADDRESS = "192.168.0.1";
        private const int DEFAULT_TERMINAL_PORT = 8091;
        private const string AUTHENTICATION_TOKEN = "AuthenticationToken";

        public Sailor4300Settings() { }

        public Sailor4300Settings(BaseSettings baseSettings) : base(baseSettings) { }

        public override string TerminalAddress
        {
            get
            {
                return GetString(TERMINAL_ADDRESSS, DEFAULT_TERMINAL_ADDRESS);
            }
            set
            {
                // Writes pass no default; the default applies only when reading.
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

        public string AuthenticationToken
        {
            get
            {
                // Read with no default; Sailor4300 contacts the terminal only when this token is
                // neither null nor empty.
                return GetString(AUTHENTICATION_TOKEN);
            }
            set
            {
                SetValue(AUTHENTICATION_TOKEN, value);
            }
        }
    }
}
