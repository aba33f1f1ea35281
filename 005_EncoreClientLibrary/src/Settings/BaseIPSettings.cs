/*
 * Typed accessors for the network side of a connection. Each property reads or writes one named
 * key in the settings store inherited from BaseSettings, and falls back to a fixed default when
 * the key is absent. The key names are constants, or the same literal in both accessors, so a
 * getter and its setter always use one key. The terminal address and port keys are protected and
 * their properties virtual, so a subclass can redefine them and still keep the stored key.
 * IPSettings, OpenPortSettings and FBBSettings build on this class.
 */
using EncoreClientLibrary.Classes;

namespace EncoreClientLibrary.Settings
{
    public class BaseIPSettings : BaseSettings
    {
        #region Private Fields

        private const string HOST_ADDRESS = "HostAddress";
        private const string DEFAULT_HOST_ADDRESS = "203.0.113.10";
        private const string HOST_PORT = "HostPort";
        private const int DEFAULT_HOST_PORT = 27641;
        protected const string TERMINAL_ADDRESSS = "TerminalAddress";
        private const string DEFAULT_TERMINAL_ADDRESS = "192.168.0.1";
        protected const string TERMINAL_PORT = "TerminalPort";
        private const int DEFAULT_TERMINAL_PORT = 5454;
        private const string OVERRIDE_HOST_ADDRESS = "OverrideHostAddress";
        private const bool DEFAULT_OVERRIDE_HOST_ADDRESS = true;
        private const string ENCRYPT_SESSION = "EncryptSession";
        private const bool DEFAULT_ENCRYPT_SESSION = true;
        private const string STREAM_TIMEOUT = "StreamTimeout";
        private const int STREAM_TIMEOUT_DEFAULT = 30;
        private const string ROUTE_REMOVAL = "RouteRemoval";
        private const bool REOUTE_REMOVAL_DEFAULT = true;
        /// <summary>
        /// These two are instance fields rather than constants. BlockSize reads its fallback from
        /// BLOCKSIZE_DEFAULT, and since that field is public, a caller can change the fallback for
        /// one instance without writing the stored key.
        /// </summary>
        private string BLOCKSIZE  = "BlockSize";
       public int BLOCKSIZE_DEFAULT = 2048;
        #endregion Private Fields

        #region Constructors

        public BaseIPSettings()
        {
        }

        public BaseIPSettings(BaseSettings baseSettings)
            : base(baseSettings)
        {
        }

        #endregion Constructors

        #region Public Properties

        public string HostAddress
        {
            get => GetString(HOST_ADDRESS, DEFAULT_HOST_ADDRESS);
            set => SetValue(HOST_ADDRESS, value);
        }
        public bool OverrideHostAddress
        {
            get => GetBool(OVERRIDE_HOST_ADDRESS, DEFAULT_OVERRIDE_HOST_ADDRESS);
            set => SetValue(OVERRIDE_HOST_ADDRESS, value);
        }

        public int HostPort
        {
            get => GetInt32(HOST_PORT, DEFAULT_HOST_PORT);
            set => SetValue(HOST_PORT, value);
        }

        /// <summary>
        /// The gateway and adaptor keys pass no default, so their unset value comes from the
        /// store's own overload rather than from this class.
        /// </summary>
        public bool UseGateway
        {
            get => GetBool("UseGateway");
            set => SetValue("UseGateway", value);
        }

        public bool RouteRemoval
        {
            get => GetBool(ROUTE_REMOVAL, REOUTE_REMOVAL_DEFAULT);
            set => SetValue(ROUTE_REMOVAL, value);
        }

        public string GatewayAddress
        {
            get => GetString("GatewayAddress");
            set => SetValue("GatewayAddress", value);
        }

        public bool UsePreferredAdaptor
        {
            get => GetBool("UsePreferredAdaptor");
            set => SetValue("UsePreferredAdaptor", value);
        }

        public string PreferredAdaptor
        {
            get => GetString("PreferredAdaptor");
            set => SetValue("PreferredAdaptor", value);
        }

        public virtual string TerminalAddress
        {
            get => GetString(TERMINAL_ADDRESSS, DEFAULT_TERMINAL_ADDRESS);
            set => SetValue(TERMINAL_ADDRESSS, value);
        }

        public virtual int TerminalPort
        {
            get => GetInt32(TERMINAL_PORT, DEFAULT_TERMINAL_PORT);
            set => SetValue(TERMINAL_PORT, value);
        }

        public bool EncryptSession
        {
            get => GetBool(ENCRYPT_SESSION, DEFAULT_ENCRYPT_SESSION);
            set => SetValue(ENCRYPT_SESSION, value);
        }

        /// <summary>
        /// Only StreamTimeout also passes its default to SetValue. The other setters here pass just
        /// the key and the value.
        /// </summary>
        public int StreamTimeout
        {
            get => GetInt32(STREAM_TIMEOUT, STREAM_TIMEOUT_DEFAULT);
            set => SetValue(STREAM_TIMEOUT, value, STREAM_TIMEOUT_DEFAULT);
        }
       public int BlockSize
        {
            get => GetInt32(BLOCKSIZE, BLOCKSIZE_DEFAULT);
            set => SetValue(BLOCKSIZE, value);
        }

        #endregion Public Properties
    }
}
