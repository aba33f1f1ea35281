/*
 * Shared settings for one terminal connection, kept as key/value pairs in the inherited
 * SettingsStore and exposed as typed properties with defaults. Each instance records, through
 * reflection, the public properties of its runtime type. A key matching one of those names,
 * ignoring case, counts as concrete; every other key is a custom property that callers can list,
 * edit or delete here. A static table, built once, maps each terminal category to a display
 * string. ConnectionName identifies an entry: ToString returns it and BaseSettingsList searches by
 * it.
 */
using EncoreClientLibrary.Classes;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Reflection;

namespace EncoreClientLibrary.Settings
{
    [DataContract]
    public class BaseSettings : SettingsStore
    {
        #region Private Consts

        private const string CONNECTION_NAME = "ConnectionName";
        private const string TERMINAL_NAME = "TerminalName";
        private const string TERMINAL_TYPE = "TerminalType";
        private const string CATEGORY = "Category";
        private const string ALIAS = "Alias";
        private const string DEFAULT_MAILBAG = "DefaultMailbag";
        private const bool DEFAULT_MAILBAG_DEFAULT = true;
        private const string MAILBAG = "Mailbag";
        private const string PREVIEW_MESSAGES = "PreviewMessages";
        private const bool PREVIEW_MESSAGES_DEFAULT = true;
        private const string DEFAULT_TARIFF = "DefaultTariff";
        private const bool DEFAULT_TARIFF_DEFAULT = true;
        private const string TARIFF = "Tariff";
        private const string AUTO_COLLECT = "AutoCollect";
        private const bool DEFAULT_AUTO_COLLECT = false;
        protected const string GPS_ENABLED = "GPSEnabled";
        private const bool DEFAULT_GPS_ENABLED = false;

        #endregion Private Consts

        #region Category Display Consts

        private const string FLEET_BROADBAND = "Fleet Broadband";
        private const string INTERNET = "Internet";
        private const string OPEN_PORT = "Iridium Open Port";
        private const string SERIAL_GENERIC = "Generic Serial";
        private const string SERIAL_INMARSATB = "Inmarsat B";
        private const string SERIAL_INMARSATM = "Inmarsat M";
        private const string SERIAL_INMARSATMINIM = "Inmarsat Mini-M";
        private const string SERIAL_INMARSATFLEET = "Inmarsat Fleet";
        private const string SERIAL_MOBILEGSM = "Mobile GSM";
        private const string SERIAL_ISDNHDLC = "ISDN HDLC";
        private const string SERIAL_IRIDIUM = "Iridium";
        private const string DIAL_UP_NETWORKING = "Dial Up Networking";
        private const string VSAT = "VSat";
        private const string ISDN_CAPI = "ISDN CAPI";
        private const string IRIDIUM_CERTUS = "Iridium Certus";

        #endregion Category Display Consts

        #region Private Fields

        /// <summary>
        /// The static constructor fills this with one entry per declared enum value; after that it
        /// is only read.
        /// </summary>
        private static Dictionary<TerminalCategoryEnum, string> m_dCategoryString;

        #endregion Private Fields

        #region Protected Fields

        /// <summary>
        /// Holds the public properties of the runtime type, filled in the constructor.
        /// IsConcreteProperty scans it so that custom keys cannot collide with typed properties.
        /// </summary>
        protected List<PropertyInfo> m_lpiProperties = new List<PropertyInfo>();

        #endregion Protected Fields

        #region Constructors

        static BaseSettings()
        {
            m_dCategoryString = new Dictionary<TerminalCategoryEnum, string>();
            // Enum.GetValues yields every declared value, so a value with no case below still gets
            // an entry, using the enum member's own name as its display text.
            foreach (TerminalCategoryEnum eCategory in Enum.GetValues(typeof(TerminalCategoryEnum)))
            {
                switch (eCategory)
                {
                    case (TerminalCategoryEnum.SerialInmarsatB): m_dCategoryString[eCategory] = SERIAL_INMARSATB; break;
                    case (TerminalCategoryEnum.SerialInmarsatM): m_dCategoryString[eCategory] = SERIAL_INMARSATM; break;
                    case (TerminalCategoryEnum.SerialInmarsatMiniM): m_dCategoryString[eCategory] = SERIAL_INMARSATMINIM; break;
                    case (TerminalCategoryEnum.SerialInmarsatFleet): m_dCategoryString[eCategory] = SERIAL_INMARSATFLEET; break;
                    case (TerminalCategoryEnum.SerialMobileGSM): m_dCategoryString[eCategory] = SERIAL_MOBILEGSM; break;
                    case (TerminalCategoryEnum.SerialISDNHDLC): m_dCategoryString[eCategory] = SERIAL_ISDNHDLC; break;
                    case (TerminalCategoryEnum.FleetBroadband): m_dCategoryString[eCategory] = FLEET_BROADBAND; break;
                    case (TerminalCategoryEnum.SerialIridium): m_dCategoryString[eCategory] = SERIAL_IRIDIUM; break;
                    case (TerminalCategoryEnum.Internet): m_dCategoryString[eCategory] = INTERNET; break;
                    case (TerminalCategoryEnum.SerialGeneric): m_dCategoryString[eCategory] = SERIAL_GENERIC; break;
                    case (TerminalCategoryEnum.DialUpNetworking): m_dCategoryString[eCategory] = DIAL_UP_NETWORKING; break;
                    case (TerminalCategoryEnum.VSat): m_dCategoryString[eCategory] = VSAT; break;
                    case (TerminalCategoryEnum.ISDNCAPI): m_dCategoryString[eCategory] = ISDN_CAPI; break;
                    case (TerminalCategoryEnum.IridiumCertus): m_dCategoryString[eCategory] = IRIDIUM_CERTUS; break;
                    default: m_dCategoryString[eCategory] = eCategory.ToString(); break;
                }
            }
        }

        public BaseSettings()
        {
            // GetType returns the most derived type even inside this base constructor, so
            // properties added by subclasses such as FBBSettings are recorded too.
            GetConcreteProperties();
        }

        public BaseSettings(BaseSettings baseSettings)
            : base(baseSettings)
        {
            GetConcreteProperties();
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Returns an empty string for a value outside the declared members, such as an integer
        /// cast to the enum, since only declared members are in the table.
        /// </summary>
        public static string GetCategoryDisplayString(TerminalCategoryEnum eCategory)
        {
            string strRet = string.Empty;
            if (m_dCategoryString.ContainsKey(eCategory))
            {
                strRet = m_dCategoryString[eCategory];
            }
            return strRet;
        }

        private void GetConcreteProperties()
        {
            // GetProperties with no arguments returns public instance and static properties,
            // including inherited ones and the indexer, which reflection names Item.
            m_lpiProperties.AddRange(GetType().GetProperties());
        }
        #endregion Public Methods

        #region Public Indexers

        /// <summary>
        /// Reads any key as a string. The setter is private, so outside code must go through
        /// EditCustomProperty, which refuses concrete names.
        /// </summary>
        public string this[string strPropertyName]
        {
            get => GetString(strPropertyName);
            private set => SetValue(strPropertyName, value);
        }

        #endregion Public Indexers

        #region Public Members

        /// <summary>
        /// Returns false and changes nothing when the name matches a typed property, ignoring case;
        /// for example, "hostport" on a BaseIPSettings is refused. Any other name is written
        /// through the indexer, and the method returns true.
        /// </summary>
        public bool EditCustomProperty(string strCustomPropertyName, string strCustromPropertyValue)
        {
            bool bEdited = false;
            if (!IsConcreteProperty(strCustomPropertyName))
            {
                this[strCustomPropertyName] = strCustromPropertyValue;
                bEdited = true;
            }
            return bEdited;
        }

        /// <summary>
        /// Returns true for every non-concrete name, whether or not such a key was stored, so the
        /// result tells only whether the name was allowed.
        /// </summary>
        public bool DeleteCustomProperty(string strCustomPropertyName)
        {
            bool bDeleted = false;
            if (!IsConcreteProperty(strCustomPropertyName))
            {
                Settings.Remove(strCustomPropertyName);
                bDeleted = true;
            }
            return bDeleted;
        }

        /// <summary>
        /// A linear scan with an ordinal, case-insensitive match, so "connectionname" and
        /// "ConnectionName" both count as concrete.
        /// </summary>
        protected bool IsConcreteProperty(string strKey)
        {
            bool bRet = false;
            foreach (var pInfo in m_lpiProperties)
            {
                if (pInfo.Name.Equals(strKey, StringComparison.OrdinalIgnoreCase))
                {
                    bRet = true;
                    break;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Reports every stored key that is not a property name. Keys written earlier by typed
        /// properties are left out.
        /// </summary>
        public List<string> GetCustomPropertyNameList()
        {
            List<string> lsProperties = new List<string>();
            foreach (string strProp in Settings.Keys)
            {
                if (!IsConcreteProperty(strProp))
                {
                    lsProperties.Add(strProp);
                }
            }
            return lsProperties;
        }

        public bool ValidCustomPropertyName(string strCustomPropertyName)
        {
            return !IsConcreteProperty(strCustomPropertyName);
        }
        #endregion Public Members

        #region Public Static Properties

        /// <summary>
        /// Builds a new list on each access, one helper per table entry, so callers can change the
        /// returned list without touching the table.
        /// </summary>
        public static List<TerminalCategoryHelper> TerminalCategories
        {
            get
            {
                List<TerminalCategoryHelper> lsRet = new List<TerminalCategoryHelper>();
                foreach (var kvp in m_dCategoryString)
                {
                    lsRet.Add(new TerminalCategoryHelper(kvp.Key, kvp.Value));
                }
                return lsRet;
            }
        }

        #endregion Public Static Properties

        #region Public Properties

        /// <summary>
        /// Falls back to TerminalType when no connection name is stored, so an unnamed entry is
        /// shown, and found, by its terminal type.
        /// </summary>
        public string ConnectionName
        {
            get => GetString(CONNECTION_NAME, TerminalType);
            set => SetValue(CONNECTION_NAME, value);
        }

        public string TerminalName
        {
            get => GetString(TERMINAL_NAME);
            set => SetValue(TERMINAL_NAME, value);
        }

        public string TerminalType
        {
            get => GetString(TERMINAL_TYPE);
            set => SetValue(TERMINAL_TYPE, value);
        }

        public List<string> Alias
        {
            get => GetStringList(ALIAS);
        }

        public TerminalCategoryEnum Category
        {
            // GetEnum returns an object, hence the cast back to TerminalCategoryEnum.
            get => (TerminalCategoryEnum)GetEnum(CATEGORY, typeof(TerminalCategoryEnum));
            set => SetValue(CATEGORY, value);
        }

        public bool DefaultMailbag
        {
            get => GetBool(DEFAULT_MAILBAG, DEFAULT_MAILBAG_DEFAULT);
            set => SetValue(DEFAULT_MAILBAG, value, DEFAULT_MAILBAG_DEFAULT);
        }

        public string Mailbag
        {
            get => GetString(MAILBAG);
            set => SetValue(MAILBAG, value, string.Empty);
        }

        public bool PreviewMessages
        {
            get => GetBool(PREVIEW_MESSAGES, PREVIEW_MESSAGES_DEFAULT);
            set => SetValue(PREVIEW_MESSAGES, value, PREVIEW_MESSAGES_DEFAULT);
        }

        public bool AutoCollect
        {
            get => GetBool(AUTO_COLLECT, DEFAULT_AUTO_COLLECT);
            set => SetValue(AUTO_COLLECT, value, DEFAULT_AUTO_COLLECT);
        }

        public bool DefaultTariff
        {
            get => GetBool(DEFAULT_TARIFF, DEFAULT_TARIFF_DEFAULT);
            set => SetValue(DEFAULT_TARIFF, value, DEFAULT_TARIFF_DEFAULT);
        }

        public string Tariff
        {
            get => GetString(TARIFF);
            set => SetValue(TARIFF, value, string.Empty);
        }

        /// <summary>
        /// Virtual so that a subclass can give the same key another default; FBBSettings does this
        /// with a default of true.
        /// </summary>
        public virtual bool GPSEnabled
        {
            get => GetBool(GPS_ENABLED, DEFAULT_GPS_ENABLED);
            set => SetValue(GPS_ENABLED, value, DEFAULT_GPS_ENABLED);
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// List controls therefore show the connection name or, when none is set, the terminal
        /// type.
        /// </summary>
        public override string ToString()
        {
            return this.ConnectionName;
        }
        #endregion Public Methods
    }
}
