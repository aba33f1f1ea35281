/*
 * Converts the client's configuration objects to and from XML elements for job documents, and
 * holds the low-level read and write helpers they share. The *ToXMLNode overloads that take a
 * TaskType create an element in the caller's XmlDocument. They add a tasktype attribute unless the
 * type is Unknown, write the identifying children first and, except for Delete tasks, the rest of
 * the fields. They return the element without attaching it. Most XMLNodeTo* methods walk the
 * element's direct children, match them by name against the constants declared here and fill an
 * object passed by ref. Values are written through the AddNode overloads and read back through
 * GetString, GetBool, GetInt32, GetDouble and the date getters, in matching formats. Settings
 * collections travel as raw inner XML.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreUtils;
using Ixmeren.TraceLib;

namespace EncoreClientLibrary.Classes
{
    /// <summary>
    /// Holds no state: every member is a constant or a static method that works only on the nodes
    /// and objects passed in, so calls need no setup and no particular order.
    /// </summary>
    public static class JobHelpers
    {

        /// <summary>
        /// Task names kept as string constants. Because they are const, their values are copied
        /// into any assembly compiled against them, so a changed value only reaches callers once
        /// they are rebuilt.
        /// </summary>
        public const string TASK_PUTUSERDATA = "PutUserData";
        public const string TASK_PUTCONNECTION = "PutConnection";
        public const string TASK_PUTSCHEDULE = "PutSchedule";
        public const string TASK_PUTPOLICY = "PutPolicy";
        public const string TASK_PUTGATEWAY = "PutGateway";
        public const string TASK_PUTOUTBOUNDFILTER = "PutOutboundFilter";
        public const string TASK_PUTTERMINAL = "PutTerminal";
        public const string TASK_PUTSETTINGS = "PutSettings";
        public const string TASK_PUTMAILBAG = "PutMailbag";
        public const string TASK_GETCLIENTCONFIG = "GetClientConfig";
        public const string TASK_PUTCLIENTCONFIG = "PutClientConfig";
        public const string TASK_REMOTECONFIG = "RemoteConfig";
        public const string TASK_PUTTARIFF = "PutTariff";
        public const string TASK_UPDATEMODEMLIST = "UpdateModemList";
        public const string TASK_GENERATESUPPORTMESSAGE = "GenerateSupportMessage";
        public const string TASK_GPSEXPORT = "GPSExport";
        public const string TASK_FAILED_SESSION = "FailedSession";
        public const string TASK_PUTCLIENTALERT = "PutClientAlert";
        public const string TASK_PUTGPSSETTINGS = "PutGPSSettings";
        public const string TASK_PUTSUPPORTINFORMATION = "PutSupportInformation";
        public const string TASK_CLIENTCONFIGURED = "ClientConfigured";
        public const string TASK_PUTJOURNALINGKEY = "PutJournalingKey";
        public const string TASK_PUTTEMPORARYACCOUNTSKEY = "PutTemporaryAccountsKey";
        public const string TASK_PUTREGIONINFO = "PutRegionInfo";
        public const string TASK_GALUPDATE = "GALUpdate";
        public const string TASK_PUTAUTOATTACHMENT = "PutAutoAttachment";
        public const string TASK_PUTAUTOSAVE = "PutAutoSave";
        public const string TASK_BACKUPSCHEDULE = "PutBackupSchedule";
        /// <summary>
        /// These three use a different naming style but belong to the same set of task names.
        /// </summary>
        public const string TaskPutAssignNamedUser = "PutAssignNamedUser";
        public const string TaskPutUnassignNamedUser = "PutUnassignNamedUser";
        public const string TaskPutUpdateNamedUser = "PutUpdateNamedUser";

        /// <summary>
        /// Names for the root elements of job documents. ROOT_NODE_RECIPIENTS has the same text as
        /// NODE_RECIPIENTS, so the two cannot be told apart by element name alone.
        /// </summary>
        public const string ROOT_NODE_RESULTS = "Results";
        public const string ROOT_NODE_REMOTEJOB = "RemoteJob";
        public const string ROOT_NODE_LOCALJOB = "LocalJob";
        public const string ROOT_NODE_HEADER = "Header";
        public const string ROOT_NODE_RECIPIENTS = "Recipients";
        public const string ROOT_NODE_CONFIGURATION = "Configuration";

        /// <summary>
        /// Element names matched by the switch statements in the readers below and passed to
        /// AddNode by the writers. A reader and writer for the same type must use the same text, or
        /// the field is not set on reading and is traced or logged as unknown.
        /// </summary>
        public const string NODE_USERDATA = "UserData";
        public const string NODE_USERNAME = "Username";
        public const string NODE_DISPLAYNAME = "DisplayName";
        /// <summary>
        /// Element for a password sent in encrypted form; XMLNodeToUserData decrypts it back into
        /// the plain Password field.
        /// </summary>
        public const string NODE_PASSWORD = "Password";
        public const string NodeEncryptedPassword = "EncryptedPassword";
        public const string NODE_POLICY = "Policy";
        public const string NODE_UNIQUEID = "UniqueID";
        public const string NODE_POLICYNAME = "PolicyName";
        public const string NODE_GATEWAY = "Gateway";
        public const string NODE_TLSONLY = "TLSOnly";
        public const string NODE_GATEWAYNAME = "GatewayName";
        public const string NODE_SMTPHOST = "SMTPHost";
        public const string NODE_SMTPPORT = "SMTPPort";
        public const string NODE_AUTHENTICATE = "Authenticate";
        public const string NODE_PRIMARYEMAIL = "PrimaryEmail";
        public const string NODE_EMAIL = "Email";
        public const string NODE_OUTBOUNDFILTER = "OutboundFilter";
        public const string NODE_FILE = "File";
        public const string NODE_MAILBOX = "Mailbox";
        public const string NODE_CONNECTION = "Connection";
        public const string NODE_CONNECTIONNAME = "ConnectionName";
        public const string NODE_TERMINAL = "Terminal";
        public const string NODE_TERMINALNAME = "TerminalName";
        public const string NODE_SCHEDULE = "Schedule";
        public const string NODE_NAME = "Name";
        public const string NODE_MAILSETTINGS = "MailSettings";
        public const string NODE_MAILBAG = "Mailbag";
        public const string NODE_IDMAILBOX = "IDMailbox";
        public const string NODE_MAILBAGNAME = "MailbagName";
        public const string NODE_MAILBAGSETTINGS = "MailbagSettings";
        public const string NODE_OUTBOUNDFILTERSETTINGS = "OutboundFilterSettings";
        public const string NODE_POLICYSETTINGS = "PolicySettings";
        public const string NODE_SETTINGSCOLLECTION = "SettingsCollection";
        /// <summary>
        /// Name of each item element in the string-list format built by StringListToString and read
        /// by ListToStringList.
        /// </summary>
        public const string NODE_LISTELEMENT = "L";
        public const string NODE_CONFIG = "Config";
        public const string NODE_DESCRIPTION = "Description";
        public const string NODE_TARIFF = "Tariff";
        public const string NODE_TARIFFSETTINGS = "TariffSettings";
        public const string NODE_MODEMDATA = "ModemData";
        public const string NODE_SUPPORTMESSAGE = "SupportMesssage";
        public const string NODE_RECIPIENTS = "Recipients";
        public const string NODE_NOTES = "Notes";
        public const string NODE_DATA = "Data";
        public const string NODE_LOGS = "Logs";
        public const string NODE_START = "Start";
        public const string NODE_END = "End";
        public const string NODE_CLIENTCOMMS = "ClientComms";
        public const string NODE_CLIENTMAIL = "ClientMail";
        public const string NODE_TOVERSION = "ToVersion";
        public const string NODE_GPSDATA = "GPSData";
        public const string NODE_GPSENTRY = "GPSEntry";
        public const string NODE_DATAVALID = "DataValid";
        public const string NODE_LATITUDE = "Latitude";
        public const string NODE_LONGITUDE = "Longitude";
        public const string NODE_SPEED = "Speed";
        public const string NODE_COURSE = "Course";
        public const string NODE_GPSTIME = "GPSTime";
        public const string NODE_SCANTIME = "ScanTime";
        public const string NODE_SESSION = "Session";
        public const string NODE_CLIENT_ALERT = "ClientAlert";
        public const string NODE_ALERT_TYPE = "AlertType";
        public const string NODE_INFO = "Info";
        public const string NODE_ENABLED = "Enabled";
        public const string NODE_COOLING_OFF = "CoolingOff";
        public const string NODE_GPSSETTINGS = "GPSSettings";
        public const string NODE_SUPPORTINFORMATION = "SupportInformation";
        public const string NODE_REMOTECONFIGSTATUS = "RemoteConfigStatus";
        public const string NODE_JOURNALINGKEY = "JournalingKey";
        public const string NODE_TEMPORARYACCOUNTSKEY = "TemporaryAccountsKey";
        public const string NODE_TEMPORARY = "Temporary";
        public const string NODE_EXPIRYDATE = "ExpiryDate";
        public const string NODE_REGIONINFO = "RegionInfo";
        public const string NODE_GALDATA = "GALData";
        public const string NODE_GALENTRY = "GALEntry";
        public const string NODE_GALUPDATETYPE = "GALUpdateType";

        /// <summary>
        /// Licence element names read by XMLNodeToLicence and written by LicenceToXMLNode.
        /// </summary>
        public const string NODE_LICENCE = "Licence";
        public const string NODE_LICENCEID = "IDLicence";
        public const string NODE_LICENCENAME = "LicenceName";
        public const string NODE_LICENCESTRING = "LicenceString";
        public const string NODE_LICENCESETTINGS = "LicenceSettings";

        public const string NODE_AUTOSAVE = "AutoSave";

        /// <summary>
        /// Element names for AutoSave rules; NODE_FOLDER, NODE_RECIPIENT and NODE_SUBJECT are also
        /// used by the AutoAttachment methods.
        /// </summary>
        public const string NODE_FOLDER = "Folder";
        public const string NODE_FROMADDR = "FromAddr";
        public const string NODE_RECIPIENT = "Recipient";
        public const string NODE_SUBJECT = "Subject";
        public const string NODE_SUBJECT_MATCH_TYPE = "SubjectMatchType";
        public const string NODE_DELIVER_TO_MAILBOX = "DeliverToMailbox";
        public const string NODE_EXISTING_FILE_HANDLING = "ExistingFileHandling";
        public const string NODE_UNZIP = "UnZip";
        public const string NODE_RUN_COMMAND = "RunCommand";
        public const string NODE_COMMAND = "Command";
        public const string NODE_ARGUMENTS = "Arguments";

        public const string NODE_RUN_AS_THIS_USER = "RunAsThisUser";
        public const string NODE_USER = "User";

        /// <summary>
        /// BackupSchedule element names: NODE_LASTBACKUP is written in the round-trip "o" format
        /// and NODE_BACKUPNOTIFYRECIPIENTS holds addresses joined by semicolons.
        /// </summary>
        public const string NODE_DAYS = "Days";
        public const string NODE_EXPORTLOCATION = "ExportLocation";
        public const string NODE_LASTBACKUP = "LastBackup";
        public const string NODE_REMOTE = "Remote";
        public const string NODE_BACKUPSCHEDULE = "BackupSchedule";

        public const string NODE_AUTOATTACHMENT = "AutoAttachment";
        /// <summary>
        /// Same text as NODE_FROMADDR, so AutoAttachment and AutoSave use one element name for the
        /// sender whichever of the two constants is written.
        /// </summary>
        public const string NODE_FROM = "FromAddr";
        public const string NODE_BODY = "Body";
        public const string NODE_FILEHANDLING = "MultipleFileHandling";
        public const string NODE_POSTSENTACTION = "PostSendAction";
        public const string NODE_MOVELOCATION = "MoveLocation";
        public const string NODE_ZIP = "Zip";
        public const string NODE_INCLUDESUBDIRECTORIES = "IncludeSubDirectories";
        public const string NODE_FILEMASK = "FileMask";
        public const string NODE_USENETWORK = "UseNetwork";
        public const string NODE_BACKUPNOTIFYENABLED = "BackupNotificationEnabled";
        public const string NODE_BACKUPNOTIFYERRORS = "BackupNotificationErrors";
        public const string NODE_BACKUPNOTIFYCOMPLETION = "BackupNotificationCompletion";
        public const string NODE_BACKUPNOTIFYRECIPIENTS = "BackupNotificationRecipients";


        /// <summary>
        /// Named-user element names. Several share text with general constants (Username, Password,
        /// UniqueID, Policy, PrimaryEmail), so a single switch can use only one constant of each
        /// such pair.
        /// </summary>
        public const string NodeNamedUser = "NamedUser";
        public const string NodeNamedUserID = "IDNamedUser";
        public const string NodeNamedUserFirstName = "FirstName";
        public const string NodeNamedUserLastName = "LastName";
        public const string NodeNamedUserUsername = "Username";
        public const string NodeNamedUserEmailAddresses = "EmailAddresses";
        public const string NodeNamedUserPassword = "Password";
        public const string NodeNamedUserUniqueID = "UniqueID";
        public const string NodeNamedUserAssignments = "Assignments";
        public const string NodeNamedUserPolicy = "Policy";
        public const string NodeNamedUserPrimaryEmail = "PrimaryEmail";

        /// <summary>
        /// Shared-folder element names; NodeSharedFolderIdNamedUser has the same text as
        /// NodeNamedUserID.
        /// </summary>
        public const string NodeSharedFolder = "SharedFolder";
        public const string NodeSharedFolderId = "IDSharedFolder";
        public const string NodeSharedFolderIdUserData = "IDUserData";
        public const string NodeSharedFolderIdNamedUser = "IDNamedUser";
        public const string NodeSharedFolderIdFolder = "IDFolder";
        public const string NodeSharedFolderName = "SharedFolderName";


        /// <summary>
        /// Attribute names. ATTR_TASKTYPE holds TaskType.ToString() and is added by the writer
        /// overloads whenever the task type is not Unknown.
        /// </summary>
        public const string ATTR_TASKTYPE = "tasktype";
        public const string ATTR_PREVIOUS = "previous";
        public const string ATTR_UNIQUEID = "uniqueid";
        public const string ATTR_ACCOUNT = "account";
        public const string ATTR_SEQUENCE = "sequence";
        public const string ATTR_FILENAME = "filename";
        public const string ATTR_SUCCESS = "success";
        public const string ATTR_ENABLE = "enable";
        public const string ATTR_SUBJECT = "subject";
        public const string ATTR_DISCARDED = "discarded";

        /// <summary>
        /// Settings that XmlNodeToSettingsCollection never takes from incoming XML, so the local
        /// values of these base folders are kept through any import.
        /// </summary>
        public const string SETTING_MAILBOXREPOSITORYBASEFOLDER = "MailBoxRepositoryBaseFolder";
        public const string SETTING_ENCORECLIENTMAILMSGPICKUPBASEDIR = "EncoreClientMailMsgPickUpBaseDir";
        public const string SETTING_ENCORECLIENTCOMMSMSGPICKUPBASEDIR = "EncoreClientCommsMsgPickUpBaseDir";


        /// <summary>
        /// Creates the attribute through the node's owner document and appends it, so the node must
        /// belong to a document: for an XmlDocument itself OwnerDocument is null and the call
        /// fails. Appending a name that is already present replaces the earlier attribute instead
        /// of adding a second one.
        /// </summary>
        public static void AddAttribute(XmlNode xnNode, string strName, string strValue)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::AddAttribute", "{0}, {1}", new object[] { strName, strValue }))
            {
                XmlAttribute attrib = xnNode.OwnerDocument.CreateAttribute(strName);
                attrib.Value = strValue;
                xnNode.Attributes.Append(attrib);
            }
        }

        /// <summary>
        /// Integer overload: the number is written with ToString() and read back by GetInt32 or
        /// Convert.ToInt32.
        /// </summary>
        public static XmlNode AddNode(XmlNode xnParent, string strName, int iData)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::AddNode"))
            {
                return AddNode(xnParent, strName, iData.ToString());
            }
        }

        /// <summary>
        /// Writes "True" or "False", the forms that GetBool and Convert.ToBoolean both read back.
        /// </summary>
        public static XmlNode AddNode(XmlNode xnParent, string strName, bool bData)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::AddNode"))
            {
                return AddNode(xnParent, strName, bData.ToString());
            }
        }

        /// <summary>
        /// Formats with the invariant culture so the decimal separator is always a dot: 12.5
        /// becomes "12.5" even where the local culture would write "12,5". GetDouble parses with
        /// the same culture.
        /// </summary>
        public static XmlNode AddNode(XmlNode xnParent, string strName, double dData)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::AddNode"))
            {
                return AddNode(xnParent, strName, dData.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Treats double.MaxValue as "no value" and writes an empty element with no text for it;
        /// any other number goes through the invariant-culture overload. Reading that empty element
        /// with GetDouble gives the supplied default, because parsing empty text throws and is
        /// caught.
        /// </summary>
        public static XmlNode AddNodeDouble(XmlNode xnParent, string strName, double dData)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::AddNode"))
            {
                XmlNode xnNew = null;
                if (dData == double.MaxValue)
                {
                    XmlNode xnAdd = xnParent.OwnerDocument.CreateElement(strName);
                    xnParent.AppendChild(xnAdd);
                }
                else
                {
                    xnNew = AddNode(xnParent, strName, dData);
                }
                return xnNew;
            }
        }

        /// <summary>
        /// Date-only form yyyyMMdd: the time of day is dropped, and GetDate parses this exact
        /// pattern back to midnight of that day.
        /// </summary>
        public static XmlNode AddNodeDate(XmlNode xnParent, string strName, DateTime dtData)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::AddNode"))
            {
                return AddNode(xnParent, strName, dtData.ToString("yyyyMMdd"));
            }
        }

        /// <summary>
        /// Fourteen digits, yyyyMMddHHmmss on a 24-hour clock, with no fraction or time zone.
        /// GetDateTime reads this exact pattern, so milliseconds and the DateTime kind are lost on
        /// the round trip.
        /// </summary>
        public static XmlNode AddNodeDateTime(XmlNode xnParent, string strName, DateTime dtData)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::AddNode"))
            {
                return AddNode(xnParent, strName, dtData.ToString("yyyyMMddHHmmss"));
            }
        }

        /// <summary>
        /// Core writer that the other AddNode overloads end up in. The text is set through
        /// InnerText, so characters such as &lt; and &amp; are escaped rather than parsed as
        /// markup. The new element is appended to the parent and also returned, so callers can add
        /// attributes to it.
        /// </summary>
        public static XmlNode AddNode(XmlNode xnParent, string strName, string strData)
        {
            // Masks only the trace line; the element still receives the real text. Any element
            // whose name text is "Password" is masked, including NodeNamedUserPassword and the
            // gateway password.
            string strLogData = strName == NODE_PASSWORD || strName == NodeEncryptedPassword ? "********" : strData;
            using (TraceLogger.LogEntryExit(5, "JobHelpers::AddNode", "{0}, {1}", new object[] { strName, strLogData }))
            {
                XmlNode xnAdd = xnParent.OwnerDocument.CreateElement(strName);
                xnAdd.InnerText = strData;
                xnParent.AppendChild(xnAdd);
                return xnAdd;
            }
        }

        /// <summary>
        /// Unlike AddNode, sets InnerXml, so strData is parsed as markup: "&lt;L&gt;a&lt;/L&gt;"
        /// becomes a child element. Text that is not well-formed throws an XmlException before the
        /// element is appended. SettingsCollectionToXMLNode relies on this to carry nested setting
        /// values.
        /// </summary>
        static XmlNode AddNodeXml(XmlNode xnParent, string strName, string strData)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::AddNode", "{0}, {1}", new object[] { strName, strData }))
            {
                XmlNode xnAdd = xnParent.OwnerDocument.CreateElement(strName);
                xnAdd.InnerXml = strData;
                xnParent.AppendChild(xnAdd);
                return xnAdd;
            }
        }

        /// <summary>
        /// Returns the text of the node and all its descendants run together, so an element with
        /// child elements yields their combined text.
        /// </summary>
        public static string GetString(XmlNode xmlNode)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::GetString"))
            {
                return xmlNode.InnerText;
            }
        }

        /// <summary>
        /// bool.TryParse accepts "true" or "false" in any case, with surrounding white space;
        /// anything else, including "1" or empty text, gives false.
        /// </summary>
        public static bool GetBool(XmlNode xmlNode)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::GetBool"))
            {
                bool bVal = false;
                bool.TryParse(xmlNode.InnerText, out bVal);
                return bVal;
            }
        }

        /// <summary>
        /// Falls back to 0.0 when the text is not a number.
        /// </summary>
        public static double GetDouble(XmlNode xmlNode)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::GetDouble"))
            {
                return GetDouble(xmlNode, 0.0);
            }
        }

        /// <summary>
        /// Parses with the invariant culture to match AddNode(double). Empty or malformed text, and
        /// a null node (dereferenced inside the try), are swallowed and dDefault is returned.
        /// </summary>
        public static double GetDouble(XmlNode xmlNode, double dDefault)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::GetDouble"))
            {
                double dVal = dDefault;
                try
                {
                    dVal = double.Parse(xmlNode.InnerText, CultureInfo.InvariantCulture);
                }
                catch
                {
                }
                return dVal;
            }
        }

        /// <summary>
        /// Int32.TryParse leaves 0 on failure, so "abc", an empty element and a number beyond
        /// Int32's range such as "3000000000" all read as 0.
        /// </summary>
        public static Int32 GetInt32(XmlNode xmlNode)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::GetInt32"))
            {
                Int32 iVal = 0;
                Int32.TryParse(xmlNode.InnerText, out iVal);
                return iVal;
            }
        }

        /// <summary>
        /// Parses exactly yyyyMMddHHmmss with the current culture (null provider), matching
        /// AddNodeDateTime. Any other text, including a date-only value, gives DateTime.MinValue.
        /// </summary>
        public static DateTime GetDateTime(XmlNode xmlNode)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::GetDateTime"))
            {
                DateTime val = DateTime.MinValue;
                try
                {
                    val = DateTime.ParseExact(xmlNode.InnerText, "yyyyMMddHHmmss", null);
                }
                catch
                {
                }
                return val;
            }
        }

        /// <summary>
        /// Private counterpart of AddNodeDate: exactly eight digits in yyyyMMdd order, otherwise
        /// DateTime.MinValue. Used for the support-message Start and End fields.
        /// </summary>
        static DateTime GetDate(XmlNode xmlNode)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::GetDate"))
            {
                DateTime val = DateTime.MinValue;
                try
                {
                    val = DateTime.ParseExact(xmlNode.InnerText, "yyyyMMdd", null);
                }
                catch
                {
                }
                return val;
            }
        }
        /// <summary>
        /// Looks only at direct children and takes the first whose name equals strNode exactly,
        /// case included. When none matches, FirstOrDefault yields null and reading InnerText
        /// throws. The catch turns that into an empty string and a level-1 trace line, so an empty
        /// result does not tell a missing node from an empty one.
        /// </summary>
        public static string GetNodeValueString(XmlNode xmlNodes, string strNode)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::GetNodeValueString"))
            {
                string strValue = string.Empty;
                try
                {
                     strValue = xmlNodes.ChildNodes.Cast<XmlNode>().Where(xnFind => xnFind.Name == strNode).FirstOrDefault().InnerText;
                }
                catch
                {
                    TraceLogger.WriteLine(1, "Node {0} not found", strNode);
                }
                return strValue;
            }
        }

        /// <summary>
        /// Builds a detached Config element carrying enable="1" or enable="0"; the caller must
        /// append it where it belongs.
        /// </summary>
        public static XmlNode GetEnableRemoteConfigXml(XmlDocument xdDocument, bool bEnable)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::GetEnableRemoteConfigXml"))
            {
                XmlNode xnConfig = xdDocument.CreateElement(NODE_CONFIG);
                if (bEnable)
                {
                    AddAttribute(xnConfig, ATTR_ENABLE, "1");
                }
                else
                {
                    AddAttribute(xnConfig, ATTR_ENABLE, "0");
                }
                return xnConfig;
            }
        }

        #region "UserData"

        /// <summary>
        /// Updates the UserData in place from the children of xnUser. Fields with no matching child
        /// keep their current values, and a later child overwrites an earlier one of the same name
        /// except where noted below.
        /// </summary>
        public static void XMLNodeToUserData(XmlNode xnUser, ref UserData udUser)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::XMLNodeToUserData"))
            {
                foreach (XmlNode xnInner in xnUser.ChildNodes)
                {
                    switch (xnInner.Name)
                    {
                        // Username is taken only when the object has none yet, so a name already
                        // set by the caller wins over the XML. The test compares with
                        // string.Empty, so a null UserName is not replaced.
                        case NODE_USERNAME:
                            if (udUser.UserName == string.Empty)
                                udUser.UserName = xnInner.InnerText;
                            break;
                        case NODE_DISPLAYNAME:
                            udUser.DisplayName = xnInner.InnerText;
                            break;
                        // An empty Password element leaves the existing password unchanged instead
                        // of clearing it.
                        case NODE_PASSWORD:
                            if (xnInner.InnerText.Length > 0)
                            {
                                udUser.Password = xnInner.InnerText;
                            }
                            break;
                        // The encrypted form written by UserDataToXMLNode when hashed passwords
                        // are on is decrypted with the same flag value used when encrypting. If
                        // both Password and EncryptedPassword are present, whichever comes later
                        // in the element wins.
                        case JobHelpers.NodeEncryptedPassword:
                            if (xnInner.InnerText.Length > 0)
                            {
                                var decryptor = new H2OEncryptor();
                                udUser.Password = decryptor.DecryptString(xnInner.InnerText, true);
                            }
                            break;
                        // Each Email child is appended, so addresses add to whatever list the
                        // object already holds; reading the same element into the same object
                        // twice lists them twice.
                        case NODE_EMAIL:
                            udUser.Emails.Add(xnInner.InnerText);
                            break;
                        case NODE_PRIMARYEMAIL:
                            udUser.PrimaryEmail = xnInner.InnerText;
                            break;
                        // Written in the round-trip "o" format and read here with
                        // DateTime.TryParse under the current culture. Unparsable text sets
                        // ExpiryDate to DateTime.MinValue rather than keeping the old value.
                        case NODE_EXPIRYDATE:
                            DateTime expiryDate = DateTime.MinValue;
                            DateTime.TryParse(xnInner.InnerText, out expiryDate);
                            udUser.ExpiryDate = expiryDate;
                            break;
                        // True only for text equal to "True" ignoring case, which is what
                        // AddNode(bool) writes; "1" or anything else reads as false.
                        case JobHelpers.NODE_TEMPORARY:
                            udUser.Temporary = xnInner.InnerText.Equals(true.ToString(), StringComparison.InvariantCultureIgnoreCase);
                            break;
                        // Policy and Gateway are written by UserDataToXMLNode as names, but this
                        // method does not apply them, so those fields stay as they were on the
                        // object.
                        case NODE_POLICY:
                            break;
                        case NODE_GATEWAY:
                            break;
                        // Unknown children are traced at level 1 and otherwise ignored.
                        default:
                            TraceLogger.WriteLine(1, "{0}: {1}", xnInner.Name, xnInner.InnerText);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Overload for TaskType.Unknown: no tasktype attribute and the full set of fields.
        /// </summary>
        public static XmlNode UserDataToXMLNode(IUserDataDAO ifUserDataDAO, IMailSettingsDAO mailSettings, UserData udUser, XmlDocument xdResults)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::UserDataToXMLNode"))
            {
                return UserDataToXMLNode(ifUserDataDAO, mailSettings, udUser, TaskType.Unknown, xdResults);
            }
        }

        /// <summary>
        /// Username and PrimaryEmail are always written, so a Delete task can still identify the
        /// user; all other fields are written only for non-Delete tasks. The two DAOs are used only
        /// on that path, to choose the password form and to look up the policy and gateway names.
        /// </summary>
        public static XmlNode UserDataToXMLNode(IUserDataDAO ifUserDataDAO, IMailSettingsDAO mailSettings, UserData udUser, TaskType ttType, XmlDocument xdResults)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::UserDataToXMLNode"))
            {
                XmlNode xnUserData = xdResults.CreateElement(NODE_USERDATA);
                if (ttType != TaskType.Unknown)
                    AddAttribute(xnUserData, ATTR_TASKTYPE, ttType.ToString());
                JobHelpers.AddNode(xnUserData, NODE_USERNAME, udUser.UserName);
                JobHelpers.AddNode(xnUserData, NODE_PRIMARYEMAIL, udUser.PrimaryEmail);
                if (ttType != TaskType.Delete)
                {
                    JobHelpers.AddNode(xnUserData, NODE_DISPLAYNAME, udUser.DisplayName);
                    // Plain Password is the default. Only when the mail settings report hashed
                    // passwords is the password encrypted and written as EncryptedPassword. If
                    // that query throws, the exception is logged and the plain form is still
                    // written.
                    bool dehash = true;
                    try
                    {
                        if (mailSettings.GetHashedPasswords())
                        {
                            dehash = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException("UserDataToXMLNode", ex);
                    }
                    if (dehash)
                    {
                        JobHelpers.AddNode(xnUserData, NODE_PASSWORD, udUser.Password);
                    }
                    else
                    {
                        var encryptor = new H2OEncryptor();
                        JobHelpers.AddNode(xnUserData, NodeEncryptedPassword, encryptor.EncryptString(udUser.Password, true));
                    }
                    // Temporary goes through the bool overload as "True" or "False"; ExpiryDate
                    // uses the "o" format that XMLNodeToUserData reads back with
                    // DateTime.TryParse.
                    JobHelpers.AddNode(xnUserData, NODE_TEMPORARY, udUser.Temporary);
                    JobHelpers.AddNode(xnUserData, NODE_EXPIRYDATE, udUser.ExpiryDate.ToString("o"));
                    // The policy name is written only when the lookup by IDPolicy returns a
                    // policy; otherwise the Policy element is left out.
                    Policy pPolicy = ifUserDataDAO.GetPolicy(udUser.IDPolicy);
                    if (pPolicy != null)
                        JobHelpers.AddNode(xnUserData, NODE_POLICY, pPolicy.PolicyName);
                    // An IDGateway of zero or less is written as the literal "default"; a positive
                    // ID is looked up and that gateway's name written instead.
                    string strGateway = "default";
                    if (udUser.IDGateway > 0)
                        strGateway = ifUserDataDAO.GetGatewayByID(udUser.IDGateway).GatewayName;
                    JobHelpers.AddNode(xnUserData, NODE_GATEWAY, strGateway);
                    // One Email element per address, in list order.
                    foreach (string strEmail in udUser.Emails)
                    {
                        XmlNode xnEmail = JobHelpers.AddNode(xnUserData, JobHelpers.NODE_EMAIL, strEmail);
                        xnUserData.AppendChild(xnEmail);
                    }
                }
                return xnUserData;
            }
        }
        #endregion

        #region "AutoAttachment"
        /// <summary>
        /// Fills an AutoAttachment in place. Unlike the readers built on the Get* helpers, this one
        /// uses Convert, so a non-numeric enum value or a bool other than true or false throws
        /// FormatException out of the method. Fields read before the bad child stay set.
        /// </summary>
        public static void XMLNodeToAutoAttachment(XmlNode xnAutoAttachment, ref AutoAttachment autoAttachment)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::XMLNodeToAutoAttachment"))
            {
                foreach (XmlNode xnInner in xnAutoAttachment.ChildNodes)
                {
                    switch (xnInner.Name)
                    {
                        // Folder is only filled in when the object has none, as with UserData's
                        // Username.
                        case NODE_FOLDER:
                            if (autoAttachment.Folder == string.Empty)
                                autoAttachment.Folder = xnInner.InnerText;
                            break;
                        case NODE_FROM:
                            autoAttachment.FromAddr = xnInner.InnerText;
                            break;
                        case NODE_RECIPIENT:
                            autoAttachment.Recipient = xnInner.InnerText;
                            break;
                        case NODE_SUBJECT:
                            autoAttachment.Subject = xnInner.InnerText;
                            break;
                        case NODE_BODY:
                            autoAttachment.Body = xnInner.InnerText;
                            break;
                        // Enums travel as their integer values (see AutoAttachmentToXMLNode); the
                        // cast accepts any integer, including ones the enum does not name.
                        case NODE_FILEHANDLING:
                            autoAttachment.MultipleItemHandling = (MultipleFileHandling) Convert.ToInt32(xnInner.InnerText);
                            break;
                        case NODE_POSTSENTACTION:
                            autoAttachment.PostSendAction = (PostSendAction) Convert.ToInt32(xnInner.InnerText);
                            break;
                        case NODE_MOVELOCATION:
                            autoAttachment.MoveLocation = xnInner.InnerText;
                            break;
                        case NODE_ENABLED:
                            autoAttachment.Enabled = Convert.ToBoolean(xnInner.InnerText);
                            break;
                        case NODE_USENETWORK: 
                            autoAttachment.UseNetwork = Convert.ToBoolean(xnInner.InnerText);
                            break;
                        case NODE_ZIP: 
                            autoAttachment.Zip = Convert.ToBoolean(xnInner.InnerText);
                            break;
                        case NODE_INCLUDESUBDIRECTORIES:
                            autoAttachment.IncludeSubDirectories = Convert.ToBoolean(xnInner.InnerText);
                            break;
                        case NODE_FILEMASK:
                            autoAttachment.FileMask = xnInner.InnerText;
                            break;
                        default:
                            TraceLogger.WriteLine(1, "{0}: {1}", xnInner.Name, xnInner.InnerText);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Overload with no tasktype attribute and all fields written.
        /// </summary>
        public static XmlNode AutoAttachmentToXMLNode(AutoAttachment autoAttachment, XmlDocument xdResults)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::AutoAttachmentToXMLNode"))
            {
                return AutoAttachmentToXMLNode(autoAttachment, TaskType.Unknown, xdResults);
            }
        }

        /// <summary>
        /// Folder is written for every task type and is the only field sent for Delete; the two
        /// enums are written as integers.
        /// </summary>
        public static XmlNode AutoAttachmentToXMLNode(AutoAttachment autoAttachment, TaskType ttType, XmlDocument xdResults)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::AutoAttachmentToXMLNode"))
            {
                XmlNode xnAutoAttachment = xdResults.CreateElement(JobHelpers.NODE_AUTOATTACHMENT);
                if (ttType != TaskType.Unknown)
                    AddAttribute(xnAutoAttachment, ATTR_TASKTYPE, ttType.ToString());
                JobHelpers.AddNode(xnAutoAttachment, NODE_FOLDER, autoAttachment.Folder);
                if (ttType != TaskType.Delete)
                {
                    JobHelpers.AddNode(xnAutoAttachment, NODE_FROM, autoAttachment.FromAddr);
                    JobHelpers.AddNode(xnAutoAttachment, NODE_RECIPIENT, autoAttachment.Recipient);
                    JobHelpers.AddNode(xnAutoAttachment, NODE_SUBJECT, autoAttachment.Subject);
                    JobHelpers.AddNode(xnAutoAttachment, NODE_BODY, autoAttachment.Body);
                    JobHelpers.AddNode(xnAutoAttachment, NODE_FILEHANDLING, (int)autoAttachment.MultipleItemHandling);
                    JobHelpers.AddNode(xnAutoAttachment, NODE_POSTSENTACTION, (int)autoAttachment.PostSendAction);
                    JobHelpers.AddNode(xnAutoAttachment, NODE_MOVELOCATION, autoAttachment.MoveLocation);
                    JobHelpers.AddNode(xnAutoAttachment, NODE_ENABLED, autoAttachment.Enabled);
                    JobHelpers.AddNode(xnAutoAttachment, NODE_USENETWORK, autoAttachment.UseNetwork);
                    JobHelpers.AddNode(xnAutoAttachment, NODE_ZIP, autoAttachment.Zip);
                    JobHelpers.AddNode(xnAutoAttachment, NODE_INCLUDESUBDIRECTORIES, autoAttachment.IncludeSubDirectories);
                    JobHelpers.AddNode(xnAutoAttachment, NODE_FILEMASK, autoAttachment.FileMask);
                }
                return xnAutoAttachment;
            }
        }
        #endregion

        #region "BackupSchedule"
        /// <summary>
        /// Fills a BackupSchedule in place with Convert, so bad numbers, bools or dates throw out
        /// of the method. Unknown children go to Logger.LogEssential rather than the trace.
        /// </summary>
        public static void XMLNodeToBackupSchedule(XmlNode xnBackupSchedule, ref BackupSchedule backupSchedule)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::XMLNodeToAutoAttachment"))
            {
                foreach (XmlNode xmlNode in xnBackupSchedule.ChildNodes)
                {
                    string name = xmlNode.Name;
                    switch (name)
                    {
                        case NODE_DAYS:
                            backupSchedule.Days = Convert.ToInt32(xmlNode.InnerText);
                            break;
                        case NODE_ENABLED:
                            backupSchedule.Enabled = Convert.ToBoolean(xmlNode.InnerText);
                            break;
                        // LastBackup is written in the round-trip "o" format; Convert.ToDateTime
                        // parses it with the current culture, which accepts that ISO 8601 form.
                        case NODE_LASTBACKUP:
                            backupSchedule.LastBackup = Convert.ToDateTime(xmlNode.InnerText);
                            break;
                        case NODE_REMOTE:
                            backupSchedule.Remote = Convert.ToBoolean(xmlNode.InnerText);
                            break;
                        case NODE_USENETWORK:
                            backupSchedule.UseNetwork = Convert.ToBoolean(xmlNode.InnerText);
                            break;
                        case NODE_BACKUPNOTIFYENABLED:
                            backupSchedule.BackupNotificationEnabled = Convert.ToBoolean(xmlNode.InnerText);
                            break;
                        case NODE_BACKUPNOTIFYERRORS:
                            backupSchedule.BackupNotificationErrors = Convert.ToBoolean(xmlNode.InnerText);
                            break;
                        case NODE_BACKUPNOTIFYCOMPLETION:
                            backupSchedule.BackupNotificationCompletion = Convert.ToBoolean(xmlNode.InnerText);
                            break;
                        // Recipients are stored as one semicolon-joined string: "a;b" becomes
                        // ["a", "b"]. Empty text leaves the existing list as it is rather than
                        // clearing it, and the empty entry after a trailing ';' is kept in the
                        // list.
                        case NODE_BACKUPNOTIFYRECIPIENTS:
                            string text = xmlNode.InnerText;
                            if(!string.IsNullOrEmpty(text))
                            {
                                backupSchedule.BackupNotificationRecipients = text.Split(';').ToList();
                            }
                            
                            break;
                        default:
                            Logger.LogEssential(xmlNode.Name + ": " + xmlNode.InnerText);
                            break;
                    }
                }
            }
        }

        public static XmlNode BackupScheduleToXMLNode(BackupSchedule backupSchedule, XmlDocument xdResults)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::BackupScheduleToXMLNode"))
            {
                return BackupScheduleToXMLNode(backupSchedule, TaskType.Unknown, xdResults);
            }
        }

        /// <summary>
        /// For Delete the element carries at most the tasktype attribute and no children, since a
        /// schedule has no identifying field in this format.
        /// </summary>
        public static XmlNode BackupScheduleToXMLNode(BackupSchedule backupSchedule, TaskType ttType, XmlDocument xdResults)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::BackupScheduleToXMLNode"))
            {
                XmlNode xnBackupSchedule = xdResults.CreateElement(NODE_BACKUPSCHEDULE);
                if (ttType != TaskType.Unknown)
                    AddAttribute(xnBackupSchedule, ATTR_TASKTYPE, ttType.ToString());
                if (ttType != TaskType.Delete)
                {
                    
                    JobHelpers.AddNode(xnBackupSchedule, NODE_DAYS, backupSchedule.Days);
                    JobHelpers.AddNode(xnBackupSchedule, NODE_ENABLED, backupSchedule.Enabled);
                    JobHelpers.AddNode(xnBackupSchedule, NODE_LASTBACKUP, backupSchedule.LastBackup.ToString("o"));
                    JobHelpers.AddNode(xnBackupSchedule, NODE_REMOTE, backupSchedule.Remote);
                    JobHelpers.AddNode(xnBackupSchedule, NODE_USENETWORK, backupSchedule.UseNetwork);
                    JobHelpers.AddNode(xnBackupSchedule, NODE_BACKUPNOTIFYENABLED, backupSchedule.BackupNotificationEnabled);
                    JobHelpers.AddNode(xnBackupSchedule, NODE_BACKUPNOTIFYERRORS, backupSchedule.BackupNotificationErrors);
                    JobHelpers.AddNode(xnBackupSchedule, NODE_BACKUPNOTIFYCOMPLETION, backupSchedule.BackupNotificationCompletion);
                    // Joined with ';' to match the split in XMLNodeToBackupSchedule, so an address
                    // must not itself contain ';' if it is to come back as one entry.
                    JobHelpers.AddNode(xnBackupSchedule, NODE_BACKUPNOTIFYRECIPIENTS, string.Join(";", backupSchedule.BackupNotificationRecipients));
                }
                return xnBackupSchedule;
            }
        }
        #endregion

        #region "Policy"

        public static XmlNode PolicyToXMLNode(Policy pPolicy, XmlDocument xdResults)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::PolicyToXMLNode"))
            {
                return PolicyToXMLNode(pPolicy, TaskType.Unknown, xdResults);
            }
        }

        /// <summary>
        /// UniqueID (as GUID text) and PolicyName identify the policy for every task; the settings
        /// collection is nested under PolicySettings only for non-Delete tasks.
        /// </summary>
        public static XmlNode PolicyToXMLNode(Policy pPolicy, TaskType ttType, XmlDocument xdResults)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::PolicyToXMLNode"))
            {
                XmlNode xnPolicy = xdResults.CreateElement(NODE_POLICY);
                if (ttType != TaskType.Unknown)
                    AddAttribute(xnPolicy, ATTR_TASKTYPE, ttType.ToString());
                JobHelpers.AddNode(xnPolicy, NODE_UNIQUEID, pPolicy.UniqueID.ToString());
                JobHelpers.AddNode(xnPolicy, NODE_POLICYNAME, pPolicy.PolicyName);
                if (ttType != TaskType.Delete)
                {
                    XmlNode xnPolicySettings = SettingsCollectionToXMLNode(NODE_POLICYSETTINGS, pPolicy.PolicySettings.Settings, xdResults);
                    xnPolicy.AppendChild(xnPolicySettings);
                }
                return xnPolicy;
            }
        }

        /// <summary>
        /// Merges rather than replaces: settings are written into the policy's existing collection,
        /// so pPolicy.PolicySettings must already exist, and keys absent from the XML keep their
        /// values.
        /// </summary>
        public static void XMLNodeToPolicy(XmlNode xnPolicy, ref Policy pPolicy)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::XMLNodeToPolicy"))
            {
                foreach (XmlNode xnInner in xnPolicy.ChildNodes)
                {
                    switch (xnInner.Name)
                    {
                        case NODE_UNIQUEID:
                            // new Guid throws FormatException on text that is not a GUID, and the
                            // exception leaves this method.
                            pPolicy.UniqueID = new Guid(JobHelpers.GetString(xnInner));
                            break;
                        case NODE_POLICYNAME:
                            pPolicy.PolicyName = JobHelpers.GetString(xnInner);
                            break;
                        case NODE_POLICYSETTINGS:
                            SettingsCollection scSettings = pPolicy.PolicySettings.Settings;
                            XmlNodeToSettingsCollection(xnInner, scSettings);
                            break;
                        default:
                            TraceLogger.WriteLine(1, "Policy Unknown: {0}, {1}", xnInner.Name, xnInner.InnerText);
                            break;
                    }
                }
            }
        }

        #endregion

        #region "Gateway"

        public static XmlNode GatewayToXMLNode(EncoreClientGateway gGateway, XmlDocument xdResults)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::GatewayToXMLNode"))
            {
                return GatewayToXMLNode(gGateway, TaskType.Unknown, xdResults);
            }
        }

        /// <summary>
        /// GatewayName identifies the gateway for Delete; for other tasks the SMTP fields follow,
        /// with the password written as its plain value and masked only in the trace.
        /// </summary>
        public static XmlNode GatewayToXMLNode(EncoreClientGateway gGateway, TaskType ttType, XmlDocument xdResults)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::GatewayToXMLNode"))
            {
                XmlNode xnGateway = xdResults.CreateElement(NODE_GATEWAY);
                if (ttType != TaskType.Unknown)
                    AddAttribute(xnGateway, ATTR_TASKTYPE, ttType.ToString());
                JobHelpers.AddNode(xnGateway, NODE_GATEWAYNAME, gGateway.GatewayName);
                if (ttType != TaskType.Delete)
                {
                    JobHelpers.AddNode(xnGateway, NODE_SMTPHOST, gGateway.SMTPHost);
                    JobHelpers.AddNode(xnGateway, NODE_SMTPPORT, gGateway.SMTPPort);
                    JobHelpers.AddNode(xnGateway, NODE_AUTHENTICATE, gGateway.Authenticate);
                    JobHelpers.AddNode(xnGateway, NODE_USERNAME, gGateway.Username);
                    JobHelpers.AddNode(xnGateway, NODE_PASSWORD, gGateway.Password);
                    JobHelpers.AddNode(xnGateway, NODE_TLSONLY, gGateway.TLSOnly);
                }
                return xnGateway;
            }
        }

        /// <summary>
        /// Fills a gateway in place through the Get* helpers, so bad numbers and bools become 0 and
        /// false instead of throwing. GatewayName is only set when it is empty.
        /// </summary>
        public static void XMLNodeToGateway(XmlNode xmlNode, ref EncoreClientGateway gGateway)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::XMLNodeToGateway"))
            {
                foreach (XmlNode xnInner in xmlNode.ChildNodes)
                {
                    switch (xnInner.Name)
                    {
                        case NODE_GATEWAYNAME:
                            if (gGateway.GatewayName == string.Empty)
                                gGateway.GatewayName = JobHelpers.GetString(xnInner);
                            break;
                        case NODE_SMTPHOST:
                            gGateway.SMTPHost = JobHelpers.GetString(xnInner);
                            break;
                        case NODE_SMTPPORT:
                            // GetInt32 gives 0 for an empty or non-numeric port.
                            gGateway.SMTPPort = JobHelpers.GetInt32(xnInner);
                            break;
                        case NODE_AUTHENTICATE:
                            gGateway.Authenticate = JobHelpers.GetBool(xnInner);
                            break;
                        case NODE_USERNAME:
                            gGateway.Username = JobHelpers.GetString(xnInner);
                            break;
                        case NODE_PASSWORD:
                            gGateway.Password = JobHelpers.GetString(xnInner);
                            break;
                        case NODE_TLSONLY:
                            gGateway.TLSOnly = JobHelpers.GetBool(xnInner);
                            break;
                        default:
                            TraceLogger.WriteLine(1, "Gateway Unknown: {0}, {1}", xnInner.Name, xnInner.InnerText);
                            break;
                    }
                }
            }
        }

        #endregion

        #region "OutboundFilter"

        public static XmlNode OutboundFilterToXMLNode(OutboundFilter ofFilter, XmlDocument xdResults)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::OutboundFilterToXMLNode"))
            {
                return OutboundFilterToXMLNode(ofFilter, TaskType.Unknown, xdResults);
            }
        }

        /// <summary>
        /// A filter is identified only by UniqueID; its settings are added for non-Delete tasks.
        /// </summary>
        public static XmlNode OutboundFilterToXMLNode(OutboundFilter ofFilter, TaskType ttType, XmlDocument xdResults)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::OutboundFilterToXMLNode"))
            {
                XmlNode xnOutboundFilter = xdResults.CreateElement(NODE_OUTBOUNDFILTER);
                if (ttType != TaskType.Unknown)
                    AddAttribute(xnOutboundFilter, ATTR_TASKTYPE, ttType.ToString());
                JobHelpers.AddNode(xnOutboundFilter, NODE_UNIQUEID, ofFilter.UniqueID.ToString());
                if (ttType != TaskType.Delete)
                {
                    XmlNode xnFilterSettings = SettingsCollectionToXMLNode(NODE_OUTBOUNDFILTERSETTINGS, ofFilter.OutboundFilterSettings.Settings, xdResults);
                    xnOutboundFilter.AppendChild(xnFilterSettings);
                }
                return xnOutboundFilter;
            }
        }

        /// <summary>
        /// Same merge behaviour as XMLNodeToPolicy: incoming settings update the filter's existing
        /// collection, which must already exist.
        /// </summary>
        public static void XMLNodeToOutboundFilter(XmlNode xmlNode, ref OutboundFilter ofFilter)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::XMLNodeToOutboundFilter"))
            {
                foreach (XmlNode xnInner in xmlNode.ChildNodes)
                {
                    switch (xnInner.Name)
                    {
                        case NODE_UNIQUEID:
                            ofFilter.UniqueID = new Guid(JobHelpers.GetString(xnInner));
                            break;
                        case NODE_OUTBOUNDFILTERSETTINGS:
                            SettingsCollection scSettings = ofFilter.OutboundFilterSettings.Settings;
                            XmlNodeToSettingsCollection(xnInner, scSettings);
                            break;
                        default:
                            TraceLogger.WriteLine(1, "Outbount Filter Unknown: {0}, {1}", xnInner.Name, xnInner.InnerText);
                            break;
                    }
                }
            }
        }

        #endregion

        #region "Mailbag"

        public static XmlNode MailbagToXMLNode(Mailbag mMailbag, XmlDocument xdResults)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::MailbagToXMLNode"))
            {
                return MailbagToXMLNode(mMailbag, TaskType.Unknown, xdResults);
            }
        }

        /// <summary>
        /// UniqueID is always sent; IDMailbox, MailbagName and the settings only for non-Delete
        /// tasks.
        /// </summary>
        public static XmlNode MailbagToXMLNode(Mailbag mMailbag, TaskType ttType, XmlDocument xdResults)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::MailbagToXMLNode"))
            {
                XmlNode xnMailbag = xdResults.CreateElement(NODE_MAILBAG);
                if (ttType != TaskType.Unknown)
                    AddAttribute(xnMailbag, ATTR_TASKTYPE, ttType.ToString());
                JobHelpers.AddNode(xnMailbag, NODE_UNIQUEID, mMailbag.UniqueID.ToString());
                if (ttType != TaskType.Delete)
                {
                    JobHelpers.AddNode(xnMailbag, NODE_IDMAILBOX, mMailbag.IDMailbox);
                    JobHelpers.AddNode(xnMailbag, NODE_MAILBAGNAME, mMailbag.MailbagName);
                    XmlNode xnMailbagSettings = SettingsCollectionToXMLNode(NODE_MAILBAGSETTINGS, mMailbag.MailbagSettings.Settings, xdResults);
                    xnMailbag.AppendChild(xnMailbagSettings);
                }
                return xnMailbag;
            }
        }

        /// <summary>
        /// IDMailbox reads as 0 on bad text, while UniqueID must be a valid GUID or the constructor
        /// throws out of this method.
        /// </summary>
        public static void XMLNodeToMailbag(XmlNode xmlNode, ref Mailbag mMailbag)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::XMLNodeToMailbag"))
            {
                foreach (XmlNode xnInner in xmlNode.ChildNodes)
                {
                    switch (xnInner.Name)
                    {
                        case NODE_UNIQUEID:
                            mMailbag.UniqueID = new Guid(JobHelpers.GetString(xnInner));
                            break;
                        case NODE_IDMAILBOX:
                            mMailbag.IDMailbox = JobHelpers.GetInt32(xnInner);
                            break;
                        case NODE_MAILBAGNAME:
                            mMailbag.MailbagName = JobHelpers.GetString(xnInner);
                            break;
                        case NODE_MAILBAGSETTINGS:
                            SettingsCollection scSettings = mMailbag.MailbagSettings.Settings;
                            XmlNodeToSettingsCollection(xnInner, scSettings);
                            break;
                        default:
                            TraceLogger.WriteLine(1, "Mailbag Unknown: {0}, {1}", xnInner.Name, xnInner.InnerText);
                            break;
                    }
                }
            }
        }

        #endregion

        #region "SettingsCollection"

        /// <summary>
        /// Writes each key/value pair as a child element named after the key, with the value parsed
        /// as markup through AddNodeXml. An entry whose key is not a valid element name, or whose
        /// value is not well-formed XML, is logged and left out, while the rest are still written.
        /// Example: key "Items" with value "&lt;L&gt;a&lt;/L&gt;&lt;L&gt;b&lt;/L&gt;" becomes
        /// &lt;Items&gt;&lt;L&gt;a&lt;/L&gt;&lt;L&gt;b&lt;/L&gt;&lt;/Items&gt;.
        /// </summary>
        public static XmlNode SettingsCollectionToXMLNode(string strType, SettingsCollection scSettings, XmlDocument xdResults)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::SettingsCollectionToXMLNode"))
            {
                XmlNode xnSettings = xdResults.CreateElement(strType);
                foreach (KeyValuePair<string, string> kvPair in scSettings)
                {
                    try
                    {
                        AddNodeXml(xnSettings, kvPair.Key, kvPair.Value);
                    }
                    catch (Exception ex)
                    {
                        TraceLogger.WriteException("JobHelpers::SettingsCollectionToXMLNode", ex);
                    }
                }
                return xnSettings;
            }
        }

        /// <summary>
        /// Copies each direct child into the collection, keyed by element name, taking InnerXml so
        /// nested markup written by SettingsCollectionToXMLNode comes back unchanged. Existing keys
        /// are overwritten and new ones added; keys not present in the XML are never removed.
        /// </summary>
        public static void XmlNodeToSettingsCollection(XmlNode xnResult, SettingsCollection scSettings)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::XmlNodeToSettingsCollection"))
            {
                foreach (XmlNode xnSetting in xnResult.ChildNodes)
                {
                    switch (xnSetting.Name)
                    {
                        // The three base-folder settings are skipped, so whatever values the
                        // collection already holds for them are kept.
                        case JobHelpers.SETTING_MAILBOXREPOSITORYBASEFOLDER:
                        case JobHelpers.SETTING_ENCORECLIENTMAILMSGPICKUPBASEDIR:
                        case JobHelpers.SETTING_ENCORECLIENTCOMMSMSGPICKUPBASEDIR:
                            break;
                        default:
                            // When the XML holds the same name twice, the second child overwrites
                            // the first, so the last value wins.
                            if (scSettings.ContainsKey(xnSetting.Name))
                                scSettings[xnSetting.Name] = xnSetting.InnerXml;
                            else
                                scSettings.Add(xnSetting.Name, xnSetting.InnerXml);
                            break;
                    }
                }
            }
        }

        #endregion

        #region "String List"
        /// <summary>
        /// Parses a string-list value such as "&lt;L&gt;a&lt;/L&gt;&lt;L&gt;b&lt;/L&gt;" into ["a",
        /// "b"] by loading it as the inner XML of a scratch element; child elements with another
        /// name are skipped. Malformed markup is logged and gives an empty list. Loose text makes
        /// the XmlElement cast in the loop throw, which is also logged, and the items read before
        /// it are returned: "&lt;L&gt;a&lt;/L&gt;x" gives ["a"]. An empty string gives an empty
        /// list.
        /// </summary>
        public static List<string> ListToStringList(string strValue)
        {
            List<string> lstrValues = new List<string>();
            try
            {
                XmlDocument xdValues = new XmlDocument();
                XmlElement xeValues = xdValues.CreateElement(NODE_SETTINGSCOLLECTION);
                xeValues.InnerXml = strValue;
                foreach (XmlElement  xeValue in xeValues.ChildNodes)
                {
                    if (xeValue.Name == NODE_LISTELEMENT)
                        lstrValues.Add(xeValue.InnerText);
                }
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("JobHelpers::ListToStringList", ex);
            }
            return lstrValues;
        }

        /// <summary>
        /// Inverse of ListToStringList: each item becomes an L element whose InnerText escapes
        /// markup characters, so "a&amp;b" is stored as "&lt;L&gt;a&amp;amp;b&lt;/L&gt;". An empty
        /// list gives an empty string, and any exception, a null list included, is logged and
        /// returns the empty string.
        /// </summary>
        public static string StringListToString(List<string> lstrValues)
        {
            string strValue = string.Empty;
            try
            {
                XmlDocument xdValues = new XmlDocument();
                XmlElement xeValues = xdValues.CreateElement(NODE_SETTINGSCOLLECTION);
                foreach (string strValueNext in lstrValues)
                {
                    XmlElement xeValue = xdValues.CreateElement(NODE_LISTELEMENT);
                    xeValue.InnerText = strValueNext;
                    xeValues.AppendChild(xeValue);
                }
                // InnerXml of the wrapper gives only the item elements, without the
                // SettingsCollection wrapper itself.
                strValue = xeValues.InnerXml;
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("JobHelpers::StringListToString", ex);
            }
            return strValue;
        }
        #endregion

        #region "Tariff"

        public static XmlNode TariffToXMLNode(Tariff tTariff, XmlDocument xdResults)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::TariffToXMLNode"))
            {
                return TariffToXMLNode(tTariff, TaskType.Unknown, xdResults);
            }
        }

        /// <summary>
        /// Same shape as MailbagToXMLNode: UniqueID always; IDMailbox, Description and settings
        /// only when not deleting.
        /// </summary>
        public static XmlNode TariffToXMLNode(Tariff tTariff, TaskType ttType, XmlDocument xdResults)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::TariffToXMLNode"))
            {
                XmlNode xnTariff = xdResults.CreateElement(NODE_TARIFF);
                if (ttType != TaskType.Unknown)
                    AddAttribute(xnTariff, ATTR_TASKTYPE, ttType.ToString());
                JobHelpers.AddNode(xnTariff, NODE_UNIQUEID, tTariff.UniqueID.ToString());
                if (ttType != TaskType.Delete)
                {
                    JobHelpers.AddNode(xnTariff, NODE_IDMAILBOX, tTariff.IDMailbox);
                    JobHelpers.AddNode(xnTariff, NODE_DESCRIPTION, tTariff.Description);
                    XmlNode xnTariffSettings = SettingsCollectionToXMLNode(NODE_TARIFFSETTINGS, tTariff.TariffSettings.Settings, xdResults);
                    xnTariff.AppendChild(xnTariffSettings);
                }
                return xnTariff;
            }
        }

        /// <summary>
        /// A tariff's UniqueID is kept as text, so unlike policies and mailbags no GUID parsing
        /// happens and any text is accepted.
        /// </summary>
        public static void XMLNodeToTariff(XmlNode xmlNode, ref Tariff tTariff)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::XMLNodeToTariff"))
            {
                foreach (XmlNode xnInner in xmlNode.ChildNodes)
                {
                    switch (xnInner.Name)
                    {
                        case NODE_UNIQUEID:
                            tTariff.UniqueID = JobHelpers.GetString(xnInner);
                            break;
                        case NODE_IDMAILBOX:
                            tTariff.IDMailbox = JobHelpers.GetInt32(xnInner);
                            break;
                        case NODE_DESCRIPTION:
                            tTariff.Description = JobHelpers.GetString(xnInner);
                            break;
                        case NODE_TARIFFSETTINGS:
                            SettingsCollection scSettings = tTariff.TariffSettings.Settings;
                            XmlNodeToSettingsCollection(xnInner, scSettings);
                            break;
                        default:
                            TraceLogger.WriteLine(1, "Tariff Unknown: {0}, {1}", xnInner.Name, xnInner.InnerText);
                            break;
                    }
                }
            }
        }

        #endregion

        #region RegionInfo
        /// <summary>
        /// The regions' serialized text is set as InnerXml, so it must be well-formed markup or an
        /// XmlException leaves the method. The tasktype attribute added first stays, because
        /// InnerXml replaces only the child nodes.
        /// </summary>
        public static XmlNode RegionsToXMLNode(Regions regions, TaskType ttType, XmlDocument results)
        {
            var result = results.CreateElement(NODE_REGIONINFO);
            if (ttType != TaskType.Unknown)
                AddAttribute(result, ATTR_TASKTYPE, ttType.ToString());
            result.InnerXml = regions.SaveToString();
            return result;
        }
        #endregion

        #region "AutoSave"

        public static XmlNode AutoSaveToXMLNode(AutoSave tAutoSave, XmlDocument xdResults)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::AutoSaveToXMLNode"))
            {
                return AutoSaveToXMLNode(tAutoSave, TaskType.Unknown, xdResults);
            }
        }

        /// <summary>
        /// UniqueID identifies the rule for Delete. The two enum fields are written by name with
        /// ToString(), which XMLNodeToAutoSave parses back with Enum.TryParse.
        /// </summary>
        public static XmlNode AutoSaveToXMLNode(AutoSave tAutoSave, TaskType ttType, XmlDocument xdResults)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::AutoSaveToXMLNode"))
            {
                XmlNode xnAutoSave = xdResults.CreateElement(NODE_AUTOSAVE);
                if (ttType != TaskType.Unknown)
                    AddAttribute(xnAutoSave, ATTR_TASKTYPE, ttType.ToString());
                JobHelpers.AddNode(xnAutoSave, NODE_UNIQUEID, tAutoSave.UniqueID.ToString());
                if (ttType != TaskType.Delete)
                {
                    JobHelpers.AddNode(xnAutoSave, NODE_FOLDER, tAutoSave.Folder);
                    JobHelpers.AddNode(xnAutoSave, NODE_FROM, tAutoSave.FromAddr);
                    JobHelpers.AddNode(xnAutoSave, NODE_RECIPIENT, tAutoSave.Recipient);
                    JobHelpers.AddNode(xnAutoSave, NODE_SUBJECT, tAutoSave.Subject);
                    JobHelpers.AddNode(xnAutoSave, NODE_SUBJECT_MATCH_TYPE, tAutoSave.SubjectMatchType.ToString());
                    JobHelpers.AddNode(xnAutoSave, NODE_DELIVER_TO_MAILBOX, tAutoSave.DeliverToMailbox);
                    JobHelpers.AddNode(xnAutoSave, NODE_EXISTING_FILE_HANDLING, tAutoSave.ExistingFileHandling.ToString());
                    JobHelpers.AddNode(xnAutoSave, NODE_ENABLED, tAutoSave.Enabled);
                    JobHelpers.AddNode(xnAutoSave, NODE_RUN_COMMAND, tAutoSave.RunCommand);
                    JobHelpers.AddNode(xnAutoSave, NODE_COMMAND, tAutoSave.Command);
                    JobHelpers.AddNode(xnAutoSave, NODE_ARGUMENTS, tAutoSave.Arguments);
                    JobHelpers.AddNode(xnAutoSave, NODE_UNIQUEID, tAutoSave.UniqueID);
                    JobHelpers.AddNode(xnAutoSave, NODE_UNZIP, tAutoSave.UnZip);
                    JobHelpers.AddNode(xnAutoSave, NODE_USENETWORK, tAutoSave.UseNetwork);
                }
                return xnAutoSave;
            }
        }

        /// <summary>
        /// Fills an AutoSave in place through the Get* helpers and Enum.TryParse, so bad values
        /// fall back to the text as given, false, or the enum's zero value instead of throwing.
        /// </summary>
        public static void XMLNodeToAutoSave(XmlNode xmlNode, ref AutoSave tAutoSave)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::XMLNodeToAutoSave"))
            {
                foreach (XmlNode xnInner in xmlNode.ChildNodes)
                {
                    switch (xnInner.Name)
                    {
                        case NODE_UNIQUEID:
                            tAutoSave.UniqueID = JobHelpers.GetString(xnInner);
                            break;
                        case NODE_FOLDER:
                            tAutoSave.Folder = JobHelpers.GetString(xnInner);
                            break;
                        case NODE_FROM:
                            tAutoSave.FromAddr = JobHelpers.GetString(xnInner);
                            break;
                        case NODE_RECIPIENT:
                            tAutoSave.Recipient = JobHelpers.GetString(xnInner);
                            break;
                        case NODE_SUBJECT:
                            tAutoSave.Subject = JobHelpers.GetString(xnInner);
                            break;
                        case NODE_SUBJECT_MATCH_TYPE:
                            // Enum values are read by name or as integers, and unparsable text
                            // gives 0.
                            SubjectMatching subjectMatching;
                            Enum.TryParse(JobHelpers.GetString(xnInner), out subjectMatching);
                            tAutoSave.SubjectMatchType = subjectMatching;
                            break;
                        case NODE_DELIVER_TO_MAILBOX:
                            tAutoSave.DeliverToMailbox = JobHelpers.GetBool(xnInner);
                            break;
                        case NODE_EXISTING_FILE_HANDLING:
                            ExistingFileHandling existingFileHandling;
                            Enum.TryParse(JobHelpers.GetString(xnInner), out existingFileHandling);
                            tAutoSave.ExistingFileHandling = existingFileHandling;
                            break;
                        case NODE_ENABLED:
                            tAutoSave.Enabled = JobHelpers.GetBool(xnInner);
                            break;
                        case NODE_RUN_COMMAND:
                            tAutoSave.RunCommand = JobHelpers.GetBool(xnInner);
                            break;
                        case NODE_COMMAND:
                            tAutoSave.Command = JobHelpers.GetString(xnInner);
                            break;
                        case NODE_ARGUMENTS:
                            tAutoSave.Arguments = JobHelpers.GetString(xnInner);
                            break;
                        case NODE_UNZIP:
                            tAutoSave.UnZip = JobHelpers.GetBool(xnInner);
                            break;
                        case NODE_USENETWORK:
                            tAutoSave.UseNetwork = JobHelpers.GetBool(xnInner);
                            break;
                        // Unknown names go to Logger.LogEssential here rather than the trace.
                        default:
                            Logger.LogEssential("Unknown: " + xnInner.Name + ", " + xnInner.InnerText);
                            break;
                    }
                }
            }
        }

        #endregion

        #region "EncoreSupportMessages"
        /// <summary>
        /// Has no tasktype attribute and no Delete branch: every field is always written. Start and
        /// End keep only the date, so XMLNodeToEncoreSupportMessage returns them at midnight.
        /// </summary>
        public static XmlNode EncoreSupportMessageToXMLNode(EncoreSupportMessage encoreSupportMessage, XmlDocument xdResults)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::EncoreSupportMessageToXMLNode"))
            {
                XmlNode xnSupportMessage = xdResults.CreateElement(NODE_SUPPORTMESSAGE);
                JobHelpers.AddNode(xnSupportMessage, NODE_RECIPIENTS, encoreSupportMessage.Recipients);
                JobHelpers.AddNode(xnSupportMessage, NODE_NOTES, encoreSupportMessage.Notes);
                JobHelpers.AddNode(xnSupportMessage, NODE_CONFIG, encoreSupportMessage.Config);
                JobHelpers.AddNode(xnSupportMessage, NODE_DATA, encoreSupportMessage.Data);
                JobHelpers.AddNode(xnSupportMessage, NODE_LOGS, encoreSupportMessage.Logs);
                JobHelpers.AddNodeDate(xnSupportMessage, NODE_START, encoreSupportMessage.Start);
                JobHelpers.AddNodeDate(xnSupportMessage, NODE_END, encoreSupportMessage.End);
                JobHelpers.AddNode(xnSupportMessage, NODE_CLIENTCOMMS, encoreSupportMessage.ClientComms);
                JobHelpers.AddNode(xnSupportMessage, NODE_CLIENTMAIL, encoreSupportMessage.ClientMail);
                return xnSupportMessage;
            }
        }

        /// <summary>
        /// Dates that are not exactly eight digits read as DateTime.MinValue, and flags other than
        /// true or false in any case read as false.
        /// </summary>
        public static void XMLNodeToEncoreSupportMessage(XmlNode xmlNode, ref EncoreSupportMessage encoreSupportMessage)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::XMLNodeToEncoreSupportMessage"))
            {
                foreach (XmlNode xnInner in xmlNode.ChildNodes)
                {
                    switch (xnInner.Name)
                    {
                        case NODE_RECIPIENTS:
                            encoreSupportMessage.Recipients = JobHelpers.GetString(xnInner);
                            break;
                        case NODE_NOTES:
                            encoreSupportMessage.Notes = JobHelpers.GetString(xnInner);
                            break;
                        case NODE_CONFIG:
                            encoreSupportMessage.Config = JobHelpers.GetBool(xnInner);
                            break;
                        case NODE_DATA:
                            encoreSupportMessage.Data = JobHelpers.GetBool(xnInner);
                            break;
                        case NODE_LOGS:
                            encoreSupportMessage.Logs = JobHelpers.GetBool(xnInner);
                            break;
                        case NODE_START:
                            encoreSupportMessage.Start = JobHelpers.GetDate(xnInner);
                            break;
                        case NODE_END:
                            encoreSupportMessage.End = JobHelpers.GetDate(xnInner);
                            break;
                        case NODE_CLIENTCOMMS:
                            encoreSupportMessage.ClientComms = JobHelpers.GetBool(xnInner);
                            break;
                        case NODE_CLIENTMAIL:
                            encoreSupportMessage.ClientMail = JobHelpers.GetBool(xnInner);
                            break;
                        default:
                            TraceLogger.WriteLine(1, "EncoreSupportMessage Unknown: {0}, {1}", xnInner.Name, xnInner.InnerText);
                            break;
                    }
                }
            }
        }
        #endregion

        #region "GPSData"
        /// <summary>
        /// Writes one GPSEntry element per list item, in list order, under a GPSData element; an
        /// empty list gives an empty GPSData element.
        /// </summary>
        public static XmlNode GPSDataCollectionToXMLNode(List<GPSEntryClient> gpsData, XmlDocument xdGPSData)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::GPSDataCollectionToXMLNode"))
            {
                XmlNode xnGPSData = xdGPSData.CreateElement(NODE_GPSDATA);
                foreach (GPSEntryClient gpsEntry in gpsData)
                {
                    XmlNode xnGPSEntry = GPSEntryToXmlNode(gpsEntry, xdGPSData);
                    xnGPSData.AppendChild(xnGPSEntry);
                }
                return xnGPSData;
            }
        }

        /// <summary>
        /// Latitude and Longitude always carry a number in invariant format. Speed and Course go
        /// through AddNodeDouble, so double.MaxValue in either is written as an empty element. Both
        /// timestamps use the fourteen-digit yyyyMMddHHmmss form.
        /// </summary>
        private static XmlNode GPSEntryToXmlNode(GPSEntryClient gpsEntry, XmlDocument xdGPSData)
        {
            XmlElement xeGPSEntry = xdGPSData.CreateElement(NODE_GPSENTRY);
            JobHelpers.AddNode(xeGPSEntry, NODE_DATAVALID, gpsEntry.DataValid);
            JobHelpers.AddNode(xeGPSEntry, NODE_LATITUDE, gpsEntry.Latitude);
            JobHelpers.AddNode(xeGPSEntry, NODE_LONGITUDE, gpsEntry.Longitude);
            JobHelpers.AddNodeDouble(xeGPSEntry, NODE_SPEED, gpsEntry.Speed);
            JobHelpers.AddNodeDouble(xeGPSEntry, NODE_COURSE, gpsEntry.Course);
            JobHelpers.AddNodeDateTime(xeGPSEntry, NODE_GPSTIME, gpsEntry.GpsFixTimeStamp);
            JobHelpers.AddNodeDateTime(xeGPSEntry, NODE_SCANTIME, gpsEntry.ScanTimeStamp);
            return xeGPSEntry;
        }
        #endregion

        #region "ClientAlerts"
        public static XmlNode ClientAlertToXMLNode(ClientAlert caAlert, XmlDocument xdResults)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::ClientAlertToXMLNode"))
            {
                return ClientAlertToXMLNode(caAlert, TaskType.Unknown, xdResults);
            }
        }

        /// <summary>
        /// UniqueID is always written; recipients, type, info, enabled flag and cooling-off value
        /// only when not deleting. AlertType is written as its integer value.
        /// </summary>
        public static XmlNode ClientAlertToXMLNode(ClientAlert caAlert, TaskType ttType, XmlDocument xdResults)
        {   
            using (TraceLogger.LogEntryExit(5, "JobHelpers::ClientAlertToXMLNode"))
            {
                XmlNode xnClientAlert = xdResults.CreateElement(NODE_CLIENT_ALERT);
                if (ttType != TaskType.Unknown)
                    AddAttribute(xnClientAlert, ATTR_TASKTYPE, ttType.ToString());
                JobHelpers.AddNode(xnClientAlert, NODE_UNIQUEID, caAlert.UniqueID);
                if (ttType != TaskType.Delete)
                {
                    JobHelpers.AddNode(xnClientAlert, NODE_RECIPIENTS, caAlert.Recipients);
                    JobHelpers.AddNode(xnClientAlert, NODE_ALERT_TYPE, (int)caAlert.AlertType);
                    JobHelpers.AddNode(xnClientAlert, NODE_INFO, caAlert.Info);
                    JobHelpers.AddNode(xnClientAlert, NODE_ENABLED, caAlert.Enabled);
                    JobHelpers.AddNode(xnClientAlert, NODE_COOLING_OFF, caAlert.CoolingOff);
                }
                return xnClientAlert;
            }
        }

        /// <summary>
        /// AlertType is cast from the integer with no range check, so a number the enum does not
        /// name still becomes a value; non-numeric text gives 0, as it does for CoolingOff.
        /// </summary>
        public static void XMLNodeToClientAlert(XmlNode xmlNode, ref ClientAlert caAlert)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::XMLNodeToClientAlert"))
            {
                foreach (XmlNode xnInner in xmlNode.ChildNodes)
                {
                    switch (xnInner.Name)
                    {
                        case NODE_UNIQUEID:
                            caAlert.UniqueID = JobHelpers.GetString(xnInner);
                            break;
                        case NODE_RECIPIENTS:
                            caAlert.Recipients = JobHelpers.GetString(xnInner);
                            break;
                        case NODE_ALERT_TYPE:
                            caAlert.AlertType = (AlertEnum) JobHelpers.GetInt32(xnInner);
                            break;
                        case NODE_INFO:
                            caAlert.Info = JobHelpers.GetString(xnInner);
                            break;
                        case NODE_ENABLED:
                            caAlert.Enabled = JobHelpers.GetBool(xnInner);
                            break;
                        case NODE_COOLING_OFF:
                            caAlert.CoolingOff = JobHelpers.GetInt32(xnInner);
                            break;
                        default:
                            TraceLogger.WriteLine(1, "Client Alert Unknown: {0}, {1}", xnInner.Name, xnInner.InnerText);
                            break;
                    }
                }
            }
        }
        #endregion

        #region "SharedFolder"
        /// <summary>
        /// Overload with no tasktype attribute.
        /// </summary>
        public static XmlNode SharedFolderToXMLNode(MailDeliverySharedFolder sharedFolder, XmlDocument xmlResults)
        {
            return SharedFolderToXMLNode(sharedFolder, TaskType.Unknown, xmlResults);
        }

        /// <summary>
        /// A shared folder is identified by IDSharedFolder; the user-data, named-user and folder
        /// IDs and the name follow only for non-Delete tasks.
        /// </summary>
        public static XmlNode SharedFolderToXMLNode(MailDeliverySharedFolder sharedFolder, TaskType taskType, XmlDocument xmlResults)
        {
            XmlNode xnSharedFolder = xmlResults.CreateElement(NodeSharedFolder);
            if (taskType != TaskType.Unknown)
                AddAttribute(xnSharedFolder, ATTR_TASKTYPE, taskType.ToString());
            JobHelpers.AddNode(xnSharedFolder, NodeSharedFolderId, sharedFolder.IDSharedFolder);
            if (taskType != TaskType.Delete)
            {
                JobHelpers.AddNode(xnSharedFolder, NodeSharedFolderIdUserData, sharedFolder.IDUserData);
                JobHelpers.AddNode(xnSharedFolder, NodeSharedFolderIdNamedUser, sharedFolder.IDNamedUser);
                JobHelpers.AddNode(xnSharedFolder, NodeSharedFolderIdFolder, sharedFolder.IDFolder);
                JobHelpers.AddNode(xnSharedFolder, NodeSharedFolderName, sharedFolder.SharedFolderName);
            }
            return xnSharedFolder;
        }

        /// <summary>
        /// Collects five values from the children, each staying 0 or empty when its child is
        /// missing or non-numeric; children with other names are ignored without logging. The
        /// object is rebuilt after every child, so the one returned reflects all of them, and an
        /// element with no children returns null.
        /// </summary>
        public static MailDeliverySharedFolder XMLNodeToSharedFolder(XmlNode xmlNode)
        {
            MailDeliverySharedFolder sharedFolder = null;
            int idSharedFolder = 0;
            int idUserData = 0;
            int idNamedUser = 0;
            int idFolder = 0;
            string sharedFolderName = string.Empty;

            foreach (XmlNode xnInner in xmlNode.ChildNodes)
            {
                switch (xnInner.Name)
                {
                    case NodeSharedFolderId:
                        idSharedFolder = JobHelpers.GetInt32(xnInner);
                        break;
                    case NodeSharedFolderIdUserData:
                        idUserData = JobHelpers.GetInt32(xnInner);
                        break;
                    case NodeSharedFolderIdNamedUser:
                        idNamedUser = JobHelpers.GetInt32(xnInner);
                        break;
                    case NodeSharedFolderIdFolder:
                        idFolder = JobHelpers.GetInt32(xnInner);
                        break;
                    case NodeSharedFolderName:
                        sharedFolderName = JobHelpers.GetString(xnInner);
                        break;
                }
                
                // The constructor takes the values in the order user-data ID, folder ID, name,
                // named-user ID, shared-folder ID, which differs from the element order.
                sharedFolder = new MailDeliverySharedFolder(idUserData, idFolder, sharedFolderName, idNamedUser, idSharedFolder);
            }

            return sharedFolder;
        }

        #endregion

        #region GAL Data    
        /// <summary>
        /// Builds one GALEntry per item under a GALData element, in list order; an empty list gives
        /// an empty GALData element.
        /// </summary>
        public static XmlNode GALDataCollectionToXMLNode(List<GALEntry> galData, XmlDocument xdGALData)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::GALDataCollectionToXMLNode"))
            {
                XmlNode xnGALData = xdGALData.CreateElement(NODE_GALDATA);
                foreach (GALEntry galEntry in galData)
                {
                    XmlNode xnGALEntry = GALEntryToXmlNode(galEntry, xdGALData);
                    xnGALData.AppendChild(xnGALEntry);
                }
                return xnGALData;
            }
        }

        /// <summary>
        /// An entry with no email address becomes an empty GALEntry element. With an address, Email
        /// and the update type are written, with DisplayName between them only when it is not null.
        /// </summary>
        private static XmlNode GALEntryToXmlNode(GALEntry galEntry, XmlDocument xdGALData)
        {
            XmlElement xeGALEntry = xdGALData.CreateElement(NODE_GALENTRY);        
                if (galEntry.EmailAddress != null)
                {
                    AddNode(xeGALEntry, NODE_EMAIL, galEntry.EmailAddress);
                    if (galEntry.DisplayName != null)
                    {
                        AddNode(xeGALEntry, NODE_DISPLAYNAME, galEntry.DisplayName);
                    }
                    AddNode(xeGALEntry, NODE_GALUPDATETYPE, galEntry.GALUpdateType);
                }

            return xeGALEntry;
        }

        #endregion

        #region "Licence"

        /// <summary>
        /// Fills a GTLicence in place. The ID goes through Convert.ToInt32 and throws on
        /// non-numeric text, while settings merge into the licence's existing collection in the
        /// same way as policy settings.
        /// </summary>
        public static void XMLNodeToLicence(XmlNode xnLicence, ref GTLicence licence)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::XMLNodeToLicence"))
            {
                foreach (XmlNode xnInner in xnLicence.ChildNodes)
                {
                    switch (xnInner.Name)
                    {
                        case NODE_LICENCEID:
                            licence.IDLicence = Convert.ToInt32(xnInner.InnerText);
                            break;
                        case NODE_LICENCENAME:
                            licence.LicenceName = Convert.ToString((xnInner.InnerText));
                            break;
                        case NODE_LICENCESETTINGS:
                            XmlNodeToSettingsCollection(xnInner, licence.LicenceSettings.Settings);
                            break;
                        default:
                            Logger.LogEssential(xnInner.Name + ": " + xnInner.InnerText);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// A null licence still yields an empty Licence element rather than null, so callers always
        /// get a node back.
        /// </summary>
        public static XmlNode LicenceToXMLNode(GTLicence licence, XmlDocument xdResults)
        {
            using (TraceLogger.LogEntryExit(5, "JobHelpers::LicenceToXMLNode"))
            {
                XmlNode xnLicence = xdResults.CreateElement(NODE_LICENCE);
                if (licence != null)
                {
                    AddNode(xnLicence, NODE_LICENCEID, licence.IDLicence);
                    AddNode(xnLicence, NODE_LICENCENAME, licence.LicenceName);
                    XmlNode xnLicenceSettings = SettingsCollectionToXMLNode(NODE_LICENCESETTINGS, licence.LicenceSettings.Settings, xdResults);
                    xnLicence.AppendChild(xnLicenceSettings);
                }
                return xnLicence;
            }
        }

        #endregion

        #region "NamedUser"

        /// <summary>
        /// Unlike the other readers, this one replaces all three ref arguments with new objects
        /// before reading, so anything the caller passed in is discarded. Each EmailAddresses or
        /// Assignments child adds one item to its list. Those items copy the named user's UniqueID
        /// at that moment, so they carry it only if the UniqueID child comes earlier, as
        /// NamedUserToXMLNode writes it.
        /// </summary>
        public static void XMLNodeToNamedUser(XmlNode nodeNamedUser, ref ClientNamedUser namedUser, 
            ref List<ClientNamedUserEmail> namedUserEmails, ref List<ClientNamedUserAssignment> namedUserAssignments)
        {
            namedUser = new ClientNamedUser();
            namedUserEmails = new List<ClientNamedUserEmail>();
            namedUserAssignments = new List<ClientNamedUserAssignment>();
            foreach (XmlNode xmlNode in nodeNamedUser.ChildNodes)
            {
                switch (xmlNode.Name)
                {
                    // Convert.ToInt32 throws on non-numeric ID text, which ends the read with the
                    // remaining children unprocessed.
                    case JobHelpers.NodeNamedUserID: namedUser.IDNamedUser = Convert.ToInt32(xmlNode.InnerText); break;
                    case JobHelpers.NodeNamedUserFirstName: namedUser.FirstName = xmlNode.InnerText; break;
                    case JobHelpers.NodeNamedUserLastName: namedUser.LastName = xmlNode.InnerText; break;
                    case JobHelpers.NodeNamedUserUsername: namedUser.Username = xmlNode.InnerText; break;
                    case JobHelpers.NodeNamedUserEmailAddresses: 
                        XmlNodeToNamedUserEmail(xmlNode, namedUser, ref namedUserEmails); 
                        break;
                    case JobHelpers.NodeNamedUserAssignments:
                        XmlNodeToNamedUserAssignment(xmlNode, namedUser, ref namedUserAssignments);
                        break;
                    case JobHelpers.NodeNamedUserPassword: namedUser.Password = xmlNode.InnerText; break;
                    case JobHelpers.NodeNamedUserUniqueID: namedUser.UniqueID = xmlNode.InnerText; break;
                    case JobHelpers.NodeNamedUserPolicy: namedUser.Policy = xmlNode.InnerText; break;
                    // PrimaryEmail carries the unique ID of the primary address, not the address
                    // itself, and is stored as such.
                    case JobHelpers.NodeNamedUserPrimaryEmail: namedUser.PrimaryEmailUniqueID = xmlNode.InnerText; break;
                    default:
                        Logger.LogEssential(xmlNode.Name + ": " + xmlNode.InnerText);
                        break;
                }
            }
        }
        /// <summary>
        /// Writes IDNamedUser, UniqueID and Username for every task, and Delete stops there. For
        /// other tasks the details follow, then one EmailAddresses element per address and one
        /// Assignments element per mailbox assignment. Password is written as given and masked only
        /// in the trace.
        /// </summary>
        public static XmlNode NamedUserToXMLNode(NamedUser namedUser, TaskType taskType,  XmlDocument xmlResults)
        {
            XmlNode xnNamedUser = xmlResults.CreateElement(NodeNamedUser);

            if (taskType != TaskType.Unknown)
                AddAttribute(xnNamedUser, ATTR_TASKTYPE, taskType.ToString());
            
            AddNode(xnNamedUser, NodeNamedUserID, namedUser.IDNamedUser);
            AddNode(xnNamedUser, NodeNamedUserUniqueID, namedUser.UniqueID);
            AddNode(xnNamedUser, NodeNamedUserUsername, namedUser.Username);

            if (taskType != TaskType.Delete)
            {                
                AddNode(xnNamedUser, NodeNamedUserFirstName, namedUser.FirstName);
                AddNode(xnNamedUser, NodeNamedUserLastName, namedUser.LastName);
                AddNode(xnNamedUser, NodeNamedUserPassword, namedUser.Password);
                AddNode(xnNamedUser, NodeNamedUserPolicy, namedUser.Policy);
                // Writes the primary address's UniqueID; when PrimaryNamedUserEmail is null, the
                // null-conditional passes null instead of throwing.
                AddNode(xnNamedUser, JobHelpers.NodeNamedUserPrimaryEmail, namedUser?.PrimaryNamedUserEmail?.UniqueID);
                foreach (ClientNamedUserEmail namedUserEmail in namedUser.EmailAddresses)
                {
                    // Each address element gets three attributes in a fixed order: Deleted,
                    // NewEmail, UniqueID. XmlNodeToNamedUserEmail reads them by position, so this
                    // order must not change.
                    XmlNode xnEmailAddress = AddNode(xnNamedUser, NodeNamedUserEmailAddresses, namedUserEmail.EmailAddress);
                    AddAttribute(xnEmailAddress, "Deleted", namedUserEmail.Deleted ? "true" : "false");
                    // NewEmail is "true" when the address has no database ID yet (IDNamedUserEmail
                    // is 0) or when the whole task is an Insert. Example: on an Update, an address
                    // with ID 0 gives "true" and one with ID 7 gives "false"; on an Insert both
                    // give "true".
                    AddAttribute(xnEmailAddress, "NewEmail", namedUserEmail.IDNamedUserEmail == 0 || taskType == TaskType.Insert ? "true" : "false"); 
                    AddAttribute(xnEmailAddress, "UniqueID", namedUserEmail.UniqueID);
                    xnNamedUser.AppendChild(xnEmailAddress);
                }
                foreach (ClientNamedUserAssignment namedUserAssignment in namedUser.Assignments)
                {                    
                    // Each assignment is sent as just its mailbox username.
                    XmlNode xnAssignment = AddNode(xnNamedUser, NodeNamedUserAssignments,
                        namedUserAssignment.MailboxUsername);
                    xnNamedUser.AppendChild(xnAssignment);
                }
            }
            return xnNamedUser;
        }

        /// <summary>
        /// Builds one ClientNamedUserEmail from an EmailAddresses element and adds it to the list.
        /// Attributes are read by index as Deleted, NewEmail and UniqueID, matching
        /// NamedUserToXMLNode's order. An element with no attributes gives false, false and an
        /// empty UniqueID; an element with any attributes must carry all three.
        /// </summary>
        private static void XmlNodeToNamedUserEmail(XmlNode emailNode, ClientNamedUser namedUser, ref List<ClientNamedUserEmail> namedUserEmails)
        {
            if (emailNode != null)
            {
                string emailAddress = emailNode.InnerText;

                bool deleted = false;
                bool newEmail = false;
                string namedUserEmailUniqueID = string.Empty;
                if (emailNode.Attributes.Count > 0)
                {
                    // Only "true" in any case counts, so "1" or "yes" reads as false.
                    deleted = emailNode.Attributes[0].Value.Equals("true", StringComparison.OrdinalIgnoreCase);
                    newEmail = emailNode.Attributes[1].Value.Equals("true", StringComparison.OrdinalIgnoreCase);
                    namedUserEmailUniqueID = emailNode.Attributes[2].Value;
                }

                ClientNamedUserEmail NamedUserEmail = new ClientNamedUserEmail()
                {
                    UniqueID = namedUserEmailUniqueID,
                    NamedUserUniqueID = namedUser.UniqueID,
                    EmailAddress = emailAddress,
                    Deleted = deleted,
                    NewEmail = newEmail,
                };

                namedUserEmails.Add(NamedUserEmail);
            }
           
        }

        /// <summary>
        /// Each assignment copies the named user's UniqueID and takes the element text as the
        /// mailbox username.
        /// </summary>
        private static void XmlNodeToNamedUserAssignment(XmlNode assignmentNode, ClientNamedUser namedUser, ref List<ClientNamedUserAssignment> namedUserAssignments)
        {
            if (assignmentNode != null)
            {
                string namedUserName = assignmentNode.InnerText;

                ClientNamedUserAssignment NamedUserAssignment = new ClientNamedUserAssignment()
                {
                    UniqueID = namedUser.UniqueID,
                    MailboxUsername = namedUserName,
                };

                namedUserAssignments.Add(NamedUserAssignment);
            }
        }
        #endregion

    }
}
