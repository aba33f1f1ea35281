/*
 * Holds one user account for data-contract serialisation. Fixed fields are ordinary properties,
 * while inbox counts, access and expiry dates, temporary status, failed logon count, legacy POP3
 * choice and one-time-password values are read and written through string keys in
 * UserDataSettings. Users are built from a database row, from explicit values, as a default or as
 * a copy, and each constructor sets PasswordChanged to say whether the password counts as new. The
 * file also holds event arguments that carry a user, and a serialisable error-message wrapper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
using EncoreUtils;
using EncoreClientLibrary.Classes;

namespace EncoreClientLibrary.Types
{
    [DataContract]
    public class UserData
    {
        public const int OTPRecoveryAttempts = 5;
        public const int OTPValidityDays = 2;
        /// <summary>
        /// These are the keys under which the one-time-password values are kept in
        /// UserDataSettings.
        /// </summary>
        const string OTPCodeString = "OTPCode";
        const string OTPExpiryString = "OTPExpiry";
        const string OTPAttemptsRemainingString = "OTPAttemptsRemaining";

        string m_Password;
        
        /// <summary>
        /// LockedOut compares the stored InvalidAttempts with this limit: 9 attempts still allow
        /// logon, and 10 or more lock the user out.
        /// </summary>
        static int MAX_LOGON_ATTEMPTS = 10;

        /// <summary>
        /// Builds a new placeholder user on every read, with ID -1 and default-constructor values
        /// for everything else, so IDPolicy is 1 and SystemUser is false.
        /// </summary>
        public static UserData NoSynchronisation
        {
            get
            {
                UserData noSyncUser = new UserData
                {
                    UserName = "No Synchronisation",
                    IDUserData = -1,
                };
                return noSyncUser;
            }
        }

        #region Properties

        [DataMember]
        public int IDUserData { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string Password
        {
            get { return m_Password; }
            // An empty string is ignored, leaving the old password and the change flag as they
            // were. Any other value, null included, is stored and marks the password changed.
            // Constructors write m_Password directly, so loading bypasses this filter and flag.
            set
            {
                if (value != String.Empty)
                {
                    m_Password = value;
                    PasswordChanged = true;
                }
            }
        }

        [DataMember]
        public int IDGateway { get; set; }

        [DataMember]
        public int IDPrimaryEmail { get; set; }

        [DataMember]
        public List<string> Emails { get; set; }

        [DataMember]
        public bool E_FormAccessAllowed { get; set; }

        [DataMember]
        public int IDPolicy { get; set; }

        [DataMember]
        public String PrimaryEmail { get; set; }

        [DataMember]
        public SettingsStore UserDataSettings { get; set; }

        [DataMember]
        public bool PasswordChanged { get; set; }

        public int InboxTotal
        {
            // Settings-backed properties like this one need UserDataSettings to be set, which
            // every constructor here does. The key strings are the storage names.
            get { return UserDataSettings.GetInt32("InboxTotal"); }
            set { UserDataSettings.SetValue("InboxTotal", value); }
        }

        public int InboxUnread
        {
            get { return UserDataSettings.GetInt32("InboxUnread"); }
            set
            {
                UserDataSettings.SetValue("InboxUnread", value);
            }
        }

        public bool SystemUser 
        {
            get
            {
                bool systemUser = false;
                // Policy 0 marks a system user; the default constructor uses policy 1.
                if (IDPolicy == 0)
                {
                    systemUser = true;
                }
                return systemUser;
            }
        }

        public DateTime LastAccess
        {
            get => UserDataSettings.GetDateTime("LastAccess");
            set => UserDataSettings.SetValue("LastAccess", value);
        }

        public DateTime ExpiryDate
        {
            get => UserDataSettings.GetDateTime("ExpiryDate");
            set => UserDataSettings.SetValue("ExpiryDate", value);
        }

        public bool Temporary
        {
            get => UserDataSettings.GetBool("TemporaryUser");
            set => UserDataSettings.SetValue("TemporaryUser", value);
        }

        public bool HasExpired
        {
            get
            {
                bool ret = false;
                // Only temporary users expire, and only from the day after ExpiryDate, compared by
                // UTC date: with expiry on day D the user is valid through D and expired on D+1.
                // An unset expiry of DateTime.MinValue never expires.
                if (Temporary)
                {
                    if (DateTime.UtcNow.Date > ExpiryDate.Date)
                    {
                        ret = ExpiryDate > DateTime.MinValue;
                    }
                }
                return ret;
            }
        }

        public bool LockedOut
        {
            get
            {
                int attempts = UserDataSettings.GetInt32("InvalidAttempts");
                return attempts >= MAX_LOGON_ATTEMPTS;
            }
        }

        public int InvalidAttempts
        {
            get => UserDataSettings.GetInt32("InvalidAttempts");
            set => UserDataSettings.SetValue("InvalidAttempts", value);
        }

        public POP3Service LegacyPOP3Service
        {
            get
            {
                POP3Service popService = POP3Service.None;
                // A null result from the store falls back to POP3Service.None.
                Enum enumValue = UserDataSettings.GetEnum("LegacyPOP3Service", typeof(POP3Service));
                if (enumValue != null)
                {
                    popService = (POP3Service)enumValue;
                }
                return popService;
            }
            set
            {
                UserDataSettings.SetValue("LegacyPOP3Service", (Enum)value);
            }
        }

        public string OTPCode
        {
            get => UserDataSettings.GetString(OTPCodeString);
            set => UserDataSettings.SetValue(OTPCodeString, value);
        }

        public DateTime OTPExpiry
        {
            get => UserDataSettings.GetDateTime(OTPExpiryString);
            set => UserDataSettings.SetValue(OTPExpiryString, value);
        }

        public int OTPAttemptsRemaining
        {
            get => UserDataSettings.GetInt32(OTPAttemptsRemainingString);
            set => UserDataSettings.SetValue(OTPAttemptsRemainingString, value);
        }

        #endregion //Properties

        public override string ToString()
        {
            return UserName;
        }

        /// <summary>
        /// Reads the core columns from a row, decrypting the Password column first when
        /// EncryptedPassword is true. Emails and PrimaryEmail are not in the row and keep the empty
        /// defaults from this(). PasswordChanged ends false because nothing was edited.
        /// </summary>
        public UserData(DataRow drData)
            : this()
        {
            H2OEncryptor decrypt = new H2OEncryptor();

            IDUserData = Convert.ToInt32(drData["IDUserData"]);
            DisplayName = Convert.ToString(drData["DisplayName"]);
            UserName = Convert.ToString(drData["UserName"]);
            // If the password is encrypted then decrypt it now.
            if (Convert.ToBoolean(drData["EncryptedPassword"]) == true)
            {
                m_Password = decrypt.DecryptString(Convert.ToString(drData["Password"]), true);
            }
            else
            {
                m_Password = Convert.ToString(drData["Password"]);
            }
            IDGateway = Convert.ToInt32(drData["IDGateway"]);
            IDPrimaryEmail = Convert.ToInt32(drData["IDPrimaryEmail"]);
            E_FormAccessAllowed = Convert.ToBoolean(drData["E_FormAccessAllowed"]);
            IDPolicy = Convert.ToInt32(drData["IDPolicy"]);
            PasswordChanged = false;
        }

        /// <summary>
        /// Values supplied directly count as a new password, so PasswordChanged ends true.
        /// </summary>
        public UserData(int idUserData, string displayName, string userName, string password, List<string> emails, string primaryEmail, int idPolicy, int idGateway)
            :this()
        {
            IDUserData = idUserData;
            DisplayName = displayName;
            UserName = userName;
            m_Password = password;
            Emails = emails;
            PrimaryEmail = primaryEmail;
            IDPolicy = idPolicy;
            IDGateway = idGateway;
            PasswordChanged = true;
        }

        /// <summary>
        /// Gives every field a defined empty or zero value and creates an empty settings store for
        /// the settings-backed properties to read.
        /// </summary>
        public UserData()
        {
            IDUserData = 0;
            DisplayName = String.Empty;
            UserName = String.Empty;
            m_Password = String.Empty;
            IDGateway = 0;
            IDPrimaryEmail = 0;
            E_FormAccessAllowed = false;
            IDPolicy = 1;
            PasswordChanged = false;
            Emails = new List<string>();
            PrimaryEmail = String.Empty;
            UserDataSettings = new SettingsStore();
        }

        /// <summary>
        /// Copies field by field and resets PasswordChanged. The Emails list object is shared with
        /// the source, so adding an address to one shows in the other.
        /// </summary>
        public UserData(UserData userData)  // <-- Copy constructor.
        {
            IDUserData = userData.IDUserData;
            DisplayName = userData.DisplayName;
            UserName = userData.UserName;
            m_Password = userData.Password;
            IDGateway = userData.IDGateway;
            IDPrimaryEmail = userData.IDPrimaryEmail;
            E_FormAccessAllowed = userData.E_FormAccessAllowed;
            IDPolicy = userData.IDPolicy;
            Emails = userData.Emails;
            PrimaryEmail = userData.PrimaryEmail;
            UserDataSettings = userData.UserDataSettings;
            PasswordChanged = false;
        }


    }

    /// <summary>
    /// Pairs an event type with the user it concerns.
    /// </summary>
    public class EncoreUserDataEventArgs : EncoreEventArgsT<UserData>
    {
        public EncoreUserDataEventArgs(EventTypeEnum eventType, UserData userData)
            : base(eventType, userData)
        {
            
        }
    }


    /// <summary>
    /// In this code, ErrorMsg is set only by the constructor.
    /// </summary>
    [DataContract]
    public class WCFExceptionMsg
    {
        public WCFExceptionMsg(string message)
        {
            this.ErrorMsg = message;
        }

        [DataMember]
        public string ErrorMsg { get; private set; }
    }

}
