/*
 * IP connection settings with extra values for driving the terminal by commands: a PDP context
 * number kept between 1 and 11, an APN name and credentials, line terminators, an activation
 * command, activate and deactivate flags, and two read-only QoS strings. Every value lives in the
 * inherited store. This class adds defaults, range checks and, for the credentials, XML escaping.
 * It also overrides GPSEnabled so that it defaults to on.
 */
using EncoreUtils;

namespace EncoreClientLibrary.Settings
{
    public class FBBSettings : BaseIPSettings
    {
        #region Private Consts

        private const string CONTEXT_ID = "ContextID";
        private const int CONTEXT_ID_DEFAULT = 1;
        private const int CONTEXT_ID_MIN = 1;
        private const int CONTEXT_ID_MAX = 11;
        private const string DEFAULT_APN_NAME = "stratos.bgan.inmarsat.com";
        private const string DEFAULT_SEND_TERMINATOR = "\r\n";
        private const string DEFAULT_RECEIVE_TERMINATOR = "\r\n";
        private const string DEFAULT_PDP_ACTIVATE_COMMAND = "AT+CGACT";
        private const string ALWAYS_ACTIVATE = "AlwaysActivate";
        private const bool DEFAULT_ALWAYS_ACTIVATE = true;
        private const string ALWAYS_DEACTIVATE = "AlwaysDeactivate";
        private const bool DEFAULT_ALWAYS_DEACTIVATE = true;
        private const bool QoS_CONFIG_REQUIRED = true;
        /// <summary>
        /// The base class's constant of the same name is private, so there is no clash. This one is
        /// the default used by the GPSEnabled override below.
        /// </summary>
        private const bool DEFAULT_GPS_ENABLED = true;
        private const string ACTIVATE_DATA = "ActivateData";
        private const bool ACTIVATE_DATA_DEFAULT = false;

        #endregion Private Consts

        public FBBSettings()
        {
        }

        public FBBSettings(BaseSettings baseConnection)
            : base(baseConnection)
        {
        }

        #region Public Properties

        /// <summary>
        /// Both accessors apply the same range check, so an out-of-range value never reaches
        /// callers: setting 12 stores 1, and a stored 0 reads back as 1.
        /// </summary>
        public int ContextID
        {
            get
            {
                int iRet = GetInt32(CONTEXT_ID, CONTEXT_ID_DEFAULT);
                if (iRet < CONTEXT_ID_MIN || iRet > CONTEXT_ID_MAX)
                {
                    iRet = CONTEXT_ID_DEFAULT;
                }
                return iRet;
            }
            set
            {
                int iContextId = value;
                if (iContextId < CONTEXT_ID_MIN || iContextId > CONTEXT_ID_MAX)
                {
                    iContextId = CONTEXT_ID_DEFAULT;
                }
                SetValue(CONTEXT_ID, iContextId);
            }
        }

        public bool AllowDefaultToSimAPNName
        {
            get => GetBool("AllowDefaultToSimAPNName", false);
            set => SetValue("AllowDefaultToSimAPNName", value);
        }

        public string APNName
        {
            get => GetString("APNName", DEFAULT_APN_NAME);
            set => SetValue("APNName", value);
        }

        /// <summary>
        /// The setter stores the result of EscapeXML and the getter returns UnescapeXML of the
        /// stored text. A value placed in the store by other means must therefore already be in
        /// escaped form.
        /// </summary>
        public string Username
        {
            get => GetString("Username").UnescapeXML();
            set => SetValue("Username", value.EscapeXML());
        }

        public string Password
        {
            get => GetString("Password").UnescapeXML();
            set => SetValue("Password", value.EscapeXML());
        }

        /// <summary>
        /// Both terminators default to a carriage return followed by a line feed.
        /// </summary>
        public string SendTerminator
        {
            get => GetString("SendTerminator", DEFAULT_SEND_TERMINATOR);
            set => SetValue("SendTerminator", value);
        }

        public string ReadTerminator
        {
            get => GetString("ReadTerminator", DEFAULT_RECEIVE_TERMINATOR);
            set => SetValue("ReadTerminator", value);
        }

        public string PDPActivateCommand
        {
            get => GetString("PDPActivateCommand", DEFAULT_PDP_ACTIVATE_COMMAND);
            set => SetValue("PDPActivateCommand", value);
        }

        public bool AlwaysActivate
        {
            get => GetBool(ALWAYS_ACTIVATE, DEFAULT_ALWAYS_ACTIVATE);
            set => SetValue(ALWAYS_ACTIVATE, value);
        }

        public bool AlwaysDeactivate
        {
            get => GetBool(ALWAYS_DEACTIVATE, DEFAULT_ALWAYS_DEACTIVATE);
            set => SetValue(ALWAYS_DEACTIVATE, value);
        }

        /// <summary>
        /// There is no setter, and EditCustomProperty refuses this name because it matches a
        /// property. The default therefore applies unless the key reaches the store by other means.
        /// </summary>
        public string QoSRequestedBackgroundIP
        {
            get => GetString("QoSRequestedBackgroundIP", ",3,512,512,512,512,2,0,\"0E0\",\"0E0\",3,500,0");
        }

        public string QoSMinAcceptableBackgroundIP
        {
            get => GetString("QoSMinAcceptableBackgroundIP", ",3,512,512,512,512,2,0,\"0E0\",\"0E0\",3,4000,0");
        }

        /// <summary>
        /// Uses the same key as the base property, so only the default differs between a
        /// BaseSettings and an FBBSettings instance.
        /// </summary>
        public override bool GPSEnabled
        {
            get => GetBool(GPS_ENABLED, DEFAULT_GPS_ENABLED);
            set => SetValue(GPS_ENABLED, value, DEFAULT_GPS_ENABLED);
        }

        /// <summary>
        /// Off unless set.
        /// </summary>
        public bool ActivateData
        {
            get => GetBool(ACTIVATE_DATA, ACTIVATE_DATA_DEFAULT);
            set => SetValue(ACTIVATE_DATA, value, ACTIVATE_DATA_DEFAULT);
        }

        #endregion Public Properties
    }
}
