/*
 * Holds the client's setting key names with their defaults and builds the default settings
 * collection from them. GetDefaultEncoreClientMailSettings writes every value as a string into a
 * SettingsCollection. A shared block is always written; identity, paths, server limits and support
 * contacts are added only when the request is not for remote configuration. The support-contact
 * getters prefer values from the branding plug-in and fall back to built-in ones, each creating
 * its own plug-in instance. GetUpdateSettings separately lists the keys a remote update may carry.
 */
using ClassExtensions = EncoreUtils.ClassExtensions;
using EncoreClientLibrary.Properties;
using EncoreClientLibrary.Types;
using EncoreUtils;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using System.Xml.Xsl;

namespace EncoreClientLibrary.Classes
{
    public static class EncoreClientSettings
    {
        /// <summary>
        /// Each string constant here is a setting key in the collection. Where a matching _DEFAULT
        /// or Default constant exists, it supplies that key's initial value.
        /// </summary>
        public const string REGIONS = "Regions";
        public const string MAILBAG_ENCRYPTION = "MailbagEncryption";
        public const string ENABLE_AUTO_HOLD = "EnableAutoHold";
        public const string ENABLE_MAILBAG_REPAIR = "EnableMailbagRepair";
        public const string CLIENT_JOURNALING_ENABLED = "ClientJournalingEnabled";
        public const string CLIENT_JOURNALING_ACCOUNT = "ClientJournalingAccount";
        public const string CLIENT_JOURNALING_EXCLUSIONS = "ClientJournalingExclusions";
        public const string MAILBOX_REPOSITORY_BASE_FOLDER = "MailBoxRepositoryBaseFolder";
        public const string ENCORE_ALLOWED_ENTITIES = "EncoreAllowedEntities";
        public const string NETWORK_CREDENTIALS = "NetworkCredentials";
        public const string SmtpMaxTransactions = "SmtpMaxTransactions";
        public const string InboxToINBOX = "InboxToINBOX";
        public const string ClientType = "ClientType";
        public const string ClientVersion = "ClientVersion";
        public const string AddressBookExported = "AddressBookExported";

        public const string DashboardTimeoutEnabled = "DashboardTimeoutEnabled";
        public const string DashboardTimeout = "DashboardTimeout";
        public const string ShowBackupDialog = "ShowBackupDialog";

        /// <summary>
        /// Unlike the keys around it, this constant holds a literal recipient value rather than a
        /// setting key name.
        /// </summary>
        public const string SERVICE_RESTART_ALERT = "supportdept@mailsupport.example";
        public const string RETENTION_LIMIT = "RetentionLimit"; 
        public const int RETENTION_LIMIT_DEFAULT = 6;    
        public const string BACKUP_LIMIT = "BackupLimit";
        public const int BACKUP_LIMIT_DEFAULT = 10; 

        /// <summary>
        /// The builder writes the IxmerenEnabled, IxmerenPOP3Sync and HashedPasswords defaults as
        /// literal strings that match these constants. Editing these three constants therefore does
        /// not change those stored defaults.
        /// </summary>
        public const bool IXMEREN_ENABLED = false;
        public const bool HASHED_PASSWORDS = false;
        public const bool IXMEREN_POP3_SYNC_ENABLED = true;
        public const string IXMEREN_ADDRESS = "127.0.0.1";
        public const int IXMEREN_PORT = 54321;
        public const int SYNC_ACTIVE_DAYS = 7;
        /// <summary>
        /// A comma-separated list whose first entry is a label rather than a host name. It is
        /// stored under APNList only for local configuration.
        /// </summary>
        public const string APN_LIST = "Default to SIM,bgan.inmarsat.com,stratos.bgan.inmarsat.com,broadband.singtel.bgan.inmarsat.com,ftmsc.bgan.inmarsat.com,xantic.bgan.inmarsat.com,kddi.bgan.inmarsat.com,711.bgan.inmarsat.com,satcom.bgan.inmarsat.com,mvs.bgan.inmarsat.com,otesat-maritel.fbb.bgan.inmarsat.com,broadband.bgan.inmarsat.com,vizada.bgan.inmarsat.com,sc.bgan.inmarsat.com,srh.bgan.inmarsat.com,onenet.bgan.inmarsat.com,ss.bgan.inmarsat.com,wlink.bgan.inmarsat.com,ast.bgan.inmarsat.com,asta.bgan.inmarsat.com,mcn.bgan.inmarsat.com,navarino.bgan.inmarsat.com";

        public const bool MAILBAG_ENCRYPTION_DEFAULT = true;
        public const bool ENABLE_AUTO_HOLD_DEFAULT = false;
        public const bool CLIENT_JOURNALING_ENABLED_DEFAULT = false;
        public const string CLIENT_JOURNALING_ACCOUNT_DEFAULT = "";
        public const string CLIENT_JOURNALING_EXCLUSIONS_DEFAULT = "";
        /// <summary>
        /// Flag values combined with bitwise OR. The builder stores the combined value as integer
        /// text under EncoreServices.
        /// </summary>
        public const EncoreServicesEnum ENCORE_SERVICES_DEFAULT = EncoreServicesEnum.IMAP | EncoreServicesEnum.POP3 | EncoreServicesEnum.SMTP | EncoreServicesEnum.Webmail;
        public const bool ENABLE_MAILBAG_REPAIR_DEFAULT = true;
        public const bool MAILBOX_INTEGRITY_ENABLED_DEFAULT = true;
        /// <summary>
        /// The builder writes only the default of 10, which lies inside the 1 to 50 range given by
        /// the minimum and maximum constants.
        /// </summary>
        public const int SmtpMaxTransactionsDefault = 10;
        public const int SmtpMaxTransactionsDefaultMinimum = 1;
        public const int SmtpMaxTransactionsDefaultMaximum = 50;
        public const bool InboxToINBOXDefault = true;
        public const bool AddressBookExportedDefault = false;
        public const string BackupLocationDirectory = "BackupLocationDirectory";

        public const int DashboardTimeoutDefault = 60;
        public const bool DashboardTimeoutEnabledDefault = true;

        public const string ENABLE_TLS = "EnableTLS";
        public const string POP3_PORT_TLS = "Pop3PortTLS";
        public const string IMAP4_PORT_TLS = "Imap4PortTLS";
        public const string SMTP_PORT_TLS = "SmtpPortTLS";

        public const int POP3_PORT_TLS_DEFAULT = 995;
        public const int IMAP4_PORT_TLS_DEFAULT = 993;
        public const int SMTP_PORT_TLS_DEFAULT = 465;
        public const bool ENABLE_TLS_DEFAULT = true;

        // get list of settings that a GTMail4Crew client can receive and set
        public static List<string> GetUpdateSettings()
        {
            // A new list is built on each call, so callers may change it freely. ClientType and
            // ClientVersion here are the key constants, whose values are those same names.
            List<string> lsResult = new List<string>()
            {
                "APNList",
                "SupportEmail",
                "SupportTelephone",
                "SupportFax",
                "Numbers",
                "IPAddresses",
                ClientType,
                ClientVersion
            };
            return lsResult;
        }

        /// <summary>
        /// The built-in value is returned only when no plug-in loads or the plug-in's getter
        /// throws. If the plug-in returns null, null is returned. The telephone and fax getters
        /// below follow the same pattern.
        /// </summary>
        public static string GetSupportEmail()
        {
            string supportEmail = "support@mailsupport.example";
            CustomBrandingManager customBranding = CustomBrandingManager.GetInstance();
            if (customBranding != null)
            {
                try
                {
                    supportEmail = customBranding.SupportEmail;
                }
                catch { }
            }
            return supportEmail;
        }

        public static string GetSupportTelephone()
        {
            // The built-in default holds two entries separated by a semicolon.
            string supportTelephone = "+44 (0)1632 960 100;+65 6555 0100";
            CustomBrandingManager customBranding = CustomBrandingManager.GetInstance();
            if (customBranding != null)
            {
                try
                {
                    supportTelephone = customBranding.SupportTelephone;
                }
                catch { }
            }
            return supportTelephone;
        }

        public static string GetSupportFax()
        {
            string supportFax = "+44 (0)1632 960 101";
            CustomBrandingManager customBranding = CustomBrandingManager.GetInstance();
            if (customBranding != null)
            {
                try
                {
                    supportFax = customBranding.SupportFax;
                }
                catch { }
            }
            return supportFax;
        }

        /// <summary>
        /// Default Encore Client Mail Settings Collection
        /// </summary>
        /// <returns>Default Encore Client Mail Settings Collection</returns>
        public static SettingsCollection GetDefaultEncoreClientMailSettings(bool bRemoteConfig)
        {
            // Keys are added in a fixed order. Ports, limits and flags are all stored as text, so
            // readers must parse them back.
            SettingsCollection settings = new SettingsCollection();

            string EncoreBaseFolder = HelperUtils.EncoreBaseDir;

            // 110, 143 and 25 are the standard plain ports for POP3, IMAP and SMTP. The TLS keys
            // that follow get the standard 995, 993 and 465.
            settings.Add("Pop3Port", "110");
            settings.Add("Imap4Port", "143");
            settings.Add("SmtpPort", "25");
            settings.Add(POP3_PORT_TLS, POP3_PORT_TLS_DEFAULT.ToString());
            settings.Add(IMAP4_PORT_TLS, IMAP4_PORT_TLS_DEFAULT.ToString());
            settings.Add(SMTP_PORT_TLS, SMTP_PORT_TLS_DEFAULT.ToString());
            // Boolean casing is mixed in this collection. Literals such as this one give 'false',
            // while bool.TrueString and bool.ToString give 'True' or 'False', so anything reading
            // these values has to accept both casings.
            settings.Add("SmtpAuthRequired", "false");
            // 26214400 is 25 × 1024 × 1024.
            settings.Add("SmtpMaxMessageSize", "26214400");
            settings.Add("DefaultUserName", string.Empty);
            settings.Add("Postmaster", string.Empty);
            settings.Add("WebServerPort", "8080");
            settings.Add("EnableScheduler", bool.TrueString);
            // List-valued settings are stored as a run of L elements, one element per entry.
            settings.Add("Prefixes", "<L>##,06</L><L>##06</L><L>##06,</L><L>*</L><L>0,</L><L>1#</L><L>2#</L><L>70#</L><L>8,</L><L>9,</L><L>99*</L>");
            // The two numbers are formatted into two L elements, first then second.
            settings.Add("Numbers", string.Format("<L>{0}</L><L>{1}</L>", "441632960001", "441632960002"));
            settings.Add("IPAddresses", "<L>203.0.113.66</L>");
            settings.Add("IxmerenEnabled", bool.FalseString);
            settings.Add("IxmerenPOP3Sync", bool.TrueString);
            settings.Add("IxmerenAddress", IXMEREN_ADDRESS);
            // Numbers and flags are formatted with the invariant culture, so the stored text does
            // not vary with the machine's regional settings.
            settings.Add("IxmerenPort", IXMEREN_PORT.ToString(CultureInfo.InvariantCulture.NumberFormat));
            settings.Add("SyncActiveDays", SYNC_ACTIVE_DAYS.ToString(CultureInfo.InvariantCulture.NumberFormat));
            settings.Add("JournalingKey", string.Empty);
            settings.Add("TemporaryAccountsKey", string.Empty);
            // Template texts from the library resources are stored Base64-encoded, so readers must
            // decode them before use.
            settings.Add("TemporaryAccountsTemplateSubject", EncoreUtils.ClassExtensions.ConvertToBase64(Resources.TemporaryAccountsTemplateSubject));
            settings.Add("TemporaryAccountsTemplateBody", EncoreUtils.ClassExtensions.ConvertToBase64(Resources.TemporaryAccountsTemplateBody));
            // Regions here, and LDAPSettings below, are stored as the strings their default
            // objects produce through SaveToString.
            settings.Add(REGIONS, Regions.GetDefaultRegions().SaveToString());
            settings.Add(RETENTION_LIMIT, RETENTION_LIMIT_DEFAULT.ToString(CultureInfo.InvariantCulture.NumberFormat));
            settings.Add(BACKUP_LIMIT, BACKUP_LIMIT_DEFAULT.ToString(CultureInfo.InvariantCulture.NumberFormat));
            settings.Add(ENABLE_AUTO_HOLD, ENABLE_AUTO_HOLD_DEFAULT.ToString(CultureInfo.InvariantCulture.NumberFormat));
            settings.Add(ENABLE_TLS, ENABLE_TLS_DEFAULT.ToString(CultureInfo.InvariantCulture.NumberFormat));
            settings.Add(CLIENT_JOURNALING_ENABLED, CLIENT_JOURNALING_ENABLED_DEFAULT.ToString(CultureInfo.InvariantCulture.NumberFormat));
            settings.Add(CLIENT_JOURNALING_ACCOUNT, CLIENT_JOURNALING_ACCOUNT_DEFAULT);
            settings.Add(CLIENT_JOURNALING_EXCLUSIONS, CLIENT_JOURNALING_EXCLUSIONS_DEFAULT);
            settings.Add(MAILBAG_ENCRYPTION, MAILBAG_ENCRYPTION_DEFAULT.ToString(CultureInfo.InvariantCulture.NumberFormat));
            settings.Add(NETWORK_CREDENTIALS, string.Empty);
            settings.Add(SmtpMaxTransactions, SmtpMaxTransactionsDefault.ToString());
            settings.Add(InboxToINBOX, InboxToINBOXDefault.ToString(CultureInfo.InvariantCulture.NumberFormat));
            settings.Add(AddressBookExported, AddressBookExportedDefault.ToString(CultureInfo.InvariantCulture.NumberFormat));
            settings.Add(DashboardTimeoutEnabled, DashboardTimeoutEnabledDefault.ToString(CultureInfo.InvariantCulture.NumberFormat));
            settings.Add(DashboardTimeout, DashboardTimeoutDefault.ToString(CultureInfo.InvariantCulture.NumberFormat));

            // With bRemoteConfig true the collection stops before this block. It then lacks
            // account details, repository and pickup paths, per-protocol limits, support contacts
            // and the other local-only keys below.
            if (!bRemoteConfig)
            {
                settings.Add("ClientDetailsAccountName", string.Empty);
                settings.Add("ClientDetailsAccountID", string.Empty);
                settings.Add("ClientDetailsPassword", string.Empty);
                settings.Add("ClientDetailsEmailAddress", string.Empty);
                settings.Add("ClientDetailsLicenseKey", string.Empty);
                settings.Add(MAILBOX_REPOSITORY_BASE_FOLDER, Path.Combine(EncoreBaseFolder, "MailBoxRepository"));
                settings.Add("EncoreClientMailMsgPickUpBaseDir", EncoreBaseFolder + @"\ClientMail");
                settings.Add("EncoreClientCommsMsgPickUpBaseDir", EncoreBaseFolder + @"\ClientComms");
                // Connection and bad-command limits default to 0. Idle timeouts are 300 for POP3
                // and 1800 for IMAP.
                settings.Add("Pop3MaxConnections", 0.ToString());
                settings.Add("Pop3MaxConnectionsPerIP", 0.ToString());
                settings.Add("Pop3SessionIdleTimeout", 300.ToString());
                settings.Add("Pop3MaxBadCommands", 0.ToString());
                settings.Add("Pop3GreetingText", "Encore POP3 Server");
                settings.Add("ImapMaxConnections", 0.ToString());
                settings.Add("ImapMaxConnectionsPerIP", 0.ToString());
                settings.Add("ImapSessionIdleTimeout", 1800.ToString());
                settings.Add("ImapMaxBadCommands", 0.ToString());
                settings.Add("ImapGreetingText", "Encore IMAP4 Server");
                // The folder owner gets the full set of IMAP ACL rights letters listed; a sharer
                // gets only lookup (l) and read (r).
                settings.Add("ImapAclRightsFolderOwner", "lrswipcda");
                settings.Add("ImapAclRightsFolderSharer", "lr");
                settings.Add("SmtpGreetingText", "Encore SMTP Server");
                settings.Add("LocalDomainList", string.Empty);
                settings.Add("WebBaseFolder", "WebMail");
                settings.Add("APNList", APN_LIST);
                // Each of these three calls loads the branding plug-in afresh, so building local
                // defaults scans the host directory three times.
                settings.Add("SupportEmail", GetSupportEmail());
                settings.Add("SupportTelephone", GetSupportTelephone());
                settings.Add("SupportFax", GetSupportFax());
                settings.Add("UseAltSupport", bool.FalseString);
                settings.Add("AltSupportEmail", string.Empty);
                settings.Add("AltSupportTelephone", string.Empty);
                settings.Add("AltSupportFax", string.Empty);
                settings.Add("SchemaVersion", 0.ToString());
                settings.Add("AutoStartClientComms", "true");
                settings.Add("ExportChanges", "false");
                settings.Add("FixupUsers", "false");
                settings.Add("EnableAlerts", true.ToString());
                settings.Add("WaitingForConfig", false.ToString());
                // Stores the enum member's name, here 'Idle', not its number.
                settings.Add("ConfigDownloaded", ConfigState.Idle.ToString());
                settings.Add("ServiceRestartAlert", true.ToString());
                settings.Add("ServiceRestartAlertRecipients", string.Empty);
                settings.Add("LDAPSettings", new LDAPSettings().SaveToString());
                // Cast to int so the flags are stored as a number rather than as the enum's
                // comma-separated name list.
                settings.Add("EncoreServices", ((int)ENCORE_SERVICES_DEFAULT).ToString());
                settings.Add("HashedPasswords", "false");
                settings.Add(ENABLE_MAILBAG_REPAIR, ENABLE_MAILBAG_REPAIR_DEFAULT.ToString(CultureInfo.InvariantCulture.NumberFormat));
                settings.Add(ENCORE_ALLOWED_ENTITIES, string.Empty);
                settings.Add("MailboxIntegrityEnabled", "true");
                settings.Add(ClientType, string.Empty);
                settings.Add(ClientVersion, string.Empty);
                // The backup location default comes from HelperUtils, not from EncoreBaseFolder
                // like the paths above.
                settings.Add(BackupLocationDirectory, HelperUtils.DefaultBackupLocation);
                settings.Add(ShowBackupDialog, "true");
            }

            return settings;
        }

        /// <summary>
        /// Default Encore Client Mail Settings Collection
        /// </summary>
        /// <returns>Default Encore Service Mail Settings Collection</returns>
        public static SettingsCollection GetDefaultEncoreClientMailSettings()
        {
            // Same as asking for local configuration, so the result includes every key, the
            // local-only ones included.
            return GetDefaultEncoreClientMailSettings(false);
        }
    } // EncoreClientSettings class
} // namespace EncoreClientLibrary.Classes
#pragma warning restore format
