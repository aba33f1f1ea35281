using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using EncoreUtils.Properties;
using Ixmeren.TraceLib;

namespace EncoreUtils
{
    /// <summary>
    /// Shared helpers: dialogs, input checks, conversions, file and process helpers, and the
    /// folders of the installation. Every folder follows the base folder, which a service moves
    /// with /BASE:dir (SetSystemBaseDir).
    /// </summary>
    /// <remarks>
    /// TraceLogger's static constructor reads HostAssembly and HostLogsPath, so nothing in the
    /// static set-up of this class may use TraceLogger.
    /// </remarks>
    public static class HelperUtils
    {
        private const string DATE_TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";
        private const string PASSWORD_CHARACTERS = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
        private const int FILE_RETRIES = 5;
        private const int FILE_RETRY_DELAY = 200;

        private static string m_strEncoreBaseDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Encore");

        #region Folders ----------------------------------------------------------------
        /// <summary>
        /// Moves every folder below to a new base folder.
        /// </summary>
        public static void SetSystemBaseDir(string strBaseDir)
        {
            m_strEncoreBaseDir = Path.GetFullPath(strBaseDir);
        }

        public static string EncoreBaseDir
        {
            get { return m_strEncoreBaseDir; }
        }

        private static Assembly HostAssemblyInfo
        {
            // A host started in another application domain has no entry assembly.
            get { return Assembly.GetEntryAssembly() ?? typeof(HelperUtils).Assembly; }
        }

        public static string HostExe
        {
            get { return HostAssemblyInfo.Location; }
        }

        public static string HostPath
        {
            get { return Path.GetDirectoryName(HostExe); }
        }

        public static string HostAssembly
        {
            get { return Path.GetFileNameWithoutExtension(HostExe); }
        }

        /// <summary>
        /// The log folder of all hosts; each host's files carry its name as prefix.
        /// </summary>
        public static string HostLogsPath
        {
            get { return Path.Combine(EncoreBaseDir, "Logs"); }
        }

        /// <summary>
        /// The data shared by the hosts (licence, web mail and RoundCube databases).
        /// </summary>
        public static string HostDataPath
        {
            get { return Path.Combine(EncoreBaseDir, "Data"); }
        }

        /// <summary>
        /// This host's own data (its settings and databases).
        /// </summary>
        public static string DataBasePath
        {
            get { return Path.Combine(HostDataPath, HostAssembly); }
        }

        public static string SystemDataDataBasePath
        {
            get { return Path.Combine(DataBasePath, "SystemData.db"); }
        }

        public static string RoundCubeDataBasePath
        {
            get { return Path.Combine(HostDataPath, "RoundCube", "roundcube.db"); }
        }

        public static string SessionLogsPath
        {
            get { return Path.Combine(HostLogsPath, "Sessions"); }
        }

        public static string GPSSettingsDir
        {
            get { return Path.Combine(HostDataPath, "GPS"); }
        }

        public static string ClientConfigurationBaseDir
        {
            get { return Path.Combine(EncoreBaseDir, "ClientConfiguration"); }
        }

        /// <summary>
        /// Kept beside ClientConfigurationBaseDir, not in it, as a restore clears that folder.
        /// </summary>
        public static string ClientConfigurationPickUp
        {
            get { return Path.Combine(EncoreBaseDir, "ClientConfigurationPickUp"); }
        }

        public static string IxmerenDropDir
        {
            get { return Path.Combine(EncoreBaseDir, "Ixmeren", "Drop"); }
        }

        public static string IxmerenPickupDir
        {
            get { return Path.Combine(EncoreBaseDir, "Ixmeren", "PickUp"); }
        }

        public static string DefaultBackupLocation
        {
            get { return Path.Combine(EncoreBaseDir, "Backups"); }
        }

        public static string ApachePath
        {
            get { return Path.Combine(HostPath, "EncoreClientRoundCube", "Apache24"); }
        }

        /// <summary>
        /// Ends with a separator: callers add the file name directly.
        /// </summary>
        public static string SchedulerBaseDir
        {
            get { return CommsFolder("Schedules"); }
        }

        /// <summary>
        /// Ends with a separator: callers add the file name directly.
        /// </summary>
        public static string ConnectionsBaseDir
        {
            get { return CommsFolder("Connections"); }
        }

        /// <summary>
        /// Ends with a separator: callers add the file name directly.
        /// </summary>
        public static string TerminalsBaseDir
        {
            get { return CommsFolder("Terminals"); }
        }

        private static string CommsFolder(string strName)
        {
            // The comms settings are listed before anything has been saved, and nothing else
            // creates these folders, so they are created on first use.
            string strDir = Path.Combine(HostDataPath, strName);
            Directory.CreateDirectory(strDir);
            return strDir + Path.DirectorySeparatorChar;
        }
        #endregion Folders -------------------------------------------------------------

        #region Dialogs ----------------------------------------------------------------
        /// <summary>
        /// Asks a Yes/No question; true for Yes.
        /// </summary>
        public static bool ConfirmationDialog(string strText, string strCaption = null)
        {
            return MessageBox.Show(strText, strCaption ?? Resources.PleaseConfirmCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        public static void WarningDialog(string strText)
        {
            MessageBox.Show(strText, Resources.WarningCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public static void InfoDialog(string strText)
        {
            MessageBox.Show(strText, Resources.InfoCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Shows an error, with its detail on a paragraph of its own.
        /// </summary>
        public static void ErrorDialog(string strText, string strDetail = null)
        {
            string strMessage = strDetail == null ? strText : strText + Environment.NewLine + Environment.NewLine + strDetail;
            MessageBox.Show(strMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        #endregion Dialogs -------------------------------------------------------------

        #region Checks -----------------------------------------------------------------
        /// <summary>
        /// True for a whole number from 1 to 65535.
        /// </summary>
        public static bool ValidatePort(string strPort)
        {
            int iPort;
            return int.TryParse(strPort, NumberStyles.None, CultureInfo.InvariantCulture, out iPort) && iPort >= 1 && iPort <= 65535;
        }

        public static bool IsEmailAddress(string strAddress)
        {
            return strAddress != null && Regex.IsMatch(strAddress, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        /// <summary>
        /// An address, or a wildcard suffix of addresses such as "*@example.com".
        /// </summary>
        public static bool IsAddressSpace(string strAddress)
        {
            if (strAddress != null && strAddress.StartsWith("*"))
            {
                return Regex.IsMatch(strAddress.Substring(1), @"^[@.]?[^@\s*]+\.[^@\s*]+$");
            }
            return IsEmailAddress(strAddress);
        }

        /// <summary>
        /// For a KeyPress handler: true rejects the key. Letters, digits and control keys
        /// (backspace) pass.
        /// </summary>
        public static bool AlphaNumericValidate(char cKey)
        {
            return !(char.IsLetterOrDigit(cKey) || char.IsControl(cKey));
        }

        public static bool EqualsIgnoreCase(string strFirst, string strSecond)
        {
            return string.Equals(strFirst, strSecond, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsEmpty(string strText)
        {
            return string.IsNullOrWhiteSpace(strText);
        }

        /// <summary>
        /// The accounts the product creates for itself.
        /// </summary>
        public static bool IsProtectedUsername(string strUsername)
        {
            return EqualsIgnoreCase(strUsername, "administrator") || EqualsIgnoreCase(strUsername, "raft");
        }

        public static bool IsUserAdmin()
        {
            return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
        }
        #endregion Checks --------------------------------------------------------------

        #region Conversions ------------------------------------------------------------
        /// <summary>
        /// Read back by StringToDateTime, to the second.
        /// </summary>
        public static string DateTimeToString(DateTime dtValue)
        {
            return dtValue.ToString(DATE_TIME_FORMAT, CultureInfo.InvariantCulture);
        }

        public static DateTime StringToDateTime(string strValue)
        {
            return DateTime.ParseExact(strValue, DATE_TIME_FORMAT, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A time of day such as "09:30"; the date part is today.
        /// </summary>
        public static DateTime StringToDateTime_HHmm(string strTime)
        {
            return DateTime.ParseExact(strTime.Trim(), "H:mm", CultureInfo.InvariantCulture);
        }

        public static string BoolToBinary(bool bValue)
        {
            return bValue ? "1" : "0";
        }

        /// <summary>
        /// A size in kilobytes to one decimal place, such as "1.5 kB".
        /// </summary>
        public static string BytesTokBytesString1DP(long lBytes)
        {
            return string.Format("{0:0.0} kB", lBytes / 1024.0);
        }

        /// <summary>
        /// A size in the largest unit that keeps it at 1 or more, such as "1.5 MB".
        /// </summary>
        public static string ConvertBytesToSmartUnit(long lBytes)
        {
            string[] astrUnits = { "bytes", "KB", "MB", "GB", "TB" };
            double dSize = lBytes;
            int iUnit = 0;
            while (dSize >= 1024 && iUnit < astrUnits.Length - 1)
            {
                dSize /= 1024;
                iUnit++;
            }
            return string.Format("{0:0.#} {1}", dSize, astrUnits[iUnit]);
        }

        public static string GeneratePassword(int iLength)
        {
            byte[] abyRandom = new byte[iLength];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(abyRandom);
            }
            StringBuilder sbPassword = new StringBuilder(iLength);
            foreach (byte byRandom in abyRandom)
            {
                sbPassword.Append(PASSWORD_CHARACTERS[byRandom % PASSWORD_CHARACTERS.Length]);
            }
            return sbPassword.ToString();
        }
        #endregion Conversions ---------------------------------------------------------

        #region Files ------------------------------------------------------------------
        // A file another process (the mail client, a virus scanner) briefly holds is tried again
        // a few times before giving up.

        /// <summary>
        /// Waits a little for a file that is not there yet; returns its FileInfo either way.
        /// </summary>
        public static FileInfo FileInfoWithRetry(string strFile)
        {
            FileInfo fi = new FileInfo(strFile);
            for (int iTry = 1; iTry < FILE_RETRIES && !fi.Exists; iTry++)
            {
                Thread.Sleep(FILE_RETRY_DELAY);
                fi.Refresh();
            }
            return fi;
        }

        /// <summary>
        /// True when the file is gone.
        /// </summary>
        public static bool FileDeleteWithRetry(string strFile)
        {
            for (int iTry = 0; iTry < FILE_RETRIES; iTry++)
            {
                try
                {
                    File.Delete(strFile);
                    return true;
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    Thread.Sleep(FILE_RETRY_DELAY);
                }
            }
            return !File.Exists(strFile);
        }

        /// <summary>
        /// Null when the file cannot be opened.
        /// </summary>
        public static FileStream CreateFileStreamWithRetry(string strFile, FileMode mode, FileAccess access)
        {
            for (int iTry = 0; iTry < FILE_RETRIES; iTry++)
            {
                try
                {
                    return new FileStream(strFile, mode, access);
                }
                catch (IOException ex)
                {
                    if (iTry == FILE_RETRIES - 1)
                    {
                        Logger.LogException("HelperUtils::CreateFileStreamWithRetry", ex);
                    }
                    Thread.Sleep(FILE_RETRY_DELAY);
                }
            }
            return null;
        }

        /// <summary>
        /// Deletes a file; a failure is logged, not thrown.
        /// </summary>
        public static bool DeleteFile(string strFile)
        {
            try
            {
                File.Delete(strFile);
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogException("HelperUtils::DeleteFile", ex);
                return false;
            }
        }

        public static void CreateDirectory(string strDir)
        {
            Directory.CreateDirectory(strDir);
        }

        /// <summary>
        /// Deletes everything in the folder and keeps the folder.
        /// </summary>
        public static void ClearDirectory(string strDir)
        {
            DirectoryInfo di = new DirectoryInfo(strDir);
            if (!di.Exists)
            {
                return;
            }
            foreach (FileInfo fi in di.GetFiles())
            {
                fi.Delete();
            }
            foreach (DirectoryInfo diSub in di.GetDirectories())
            {
                diSub.Delete(true);
            }
        }

        /// <summary>
        /// Encrypts the folder and everything in it with NTFS encryption (Windows only).
        /// </summary>
        public static void NTFSEncyptDirectoryAndFiles(string strDir)
        {
            File.Encrypt(strDir);
            foreach (string strEntry in Directory.EnumerateFileSystemEntries(strDir, "*", SearchOption.AllDirectories))
            {
                File.Encrypt(strEntry);
            }
        }

        /// <summary>
        /// Writes the system user's details for the mail programs that log on as it, to
        /// HostDataPath\&lt;user&gt;.ini.
        /// </summary>
        public static void WriteSystemUserINI(string strMachine, int iSmtpPort, int iPop3Port, string strAccount, string strUser, string strPassword, string strEmail)
        {
            StringBuilder sbIni = new StringBuilder();
            sbIni.AppendLine("[Server]");
            sbIni.AppendLine("Machine=" + strMachine);
            sbIni.AppendLine("SmtpPort=" + iSmtpPort.ToString(CultureInfo.InvariantCulture));
            sbIni.AppendLine("Pop3Port=" + iPop3Port.ToString(CultureInfo.InvariantCulture));
            sbIni.AppendLine("[Account]");
            sbIni.AppendLine("Name=" + strAccount);
            sbIni.AppendLine("[User]");
            sbIni.AppendLine("Username=" + strUser);
            sbIni.AppendLine("Password=" + strPassword);
            sbIni.AppendLine("Email=" + strEmail);

            Directory.CreateDirectory(HostDataPath);
            File.WriteAllText(Path.Combine(HostDataPath, strUser + ".ini"), sbIni.ToString());
        }
        #endregion Files ---------------------------------------------------------------

        #region Disk -------------------------------------------------------------------
        /// <summary>
        /// True when the drive holding the path has more free space than asked for.
        /// </summary>
        public static bool CheckDiskSpace(string strPath, long lRequiredBytes)
        {
            DriveInfo di = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(strPath)));
            return di.AvailableFreeSpace > lRequiredBytes;
        }

        /// <summary>
        /// The bytes held in the mailbox repository under the base folder.
        /// </summary>
        public static long GetMailboxRepositorySize()
        {
            DirectoryInfo di = new DirectoryInfo(Path.Combine(EncoreBaseDir, "MailBoxRepository"));
            if (!di.Exists)
            {
                return 0;
            }
            return di.EnumerateFiles("*", SearchOption.AllDirectories).Sum(fi => fi.Length);
        }
        #endregion Disk ----------------------------------------------------------------

        #region Host -------------------------------------------------------------------
        /// <summary>
        /// True when nothing listens on the TCP port yet.
        /// </summary>
        public static bool CheckAvailableServerPort(int iPort)
        {
            TcpListener listener = new TcpListener(IPAddress.Any, iPort);
            try
            {
                listener.Start();
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
            finally
            {
                listener.Stop();
            }
        }

        /// <summary>
        /// Records in the operating status whether a server's port is free to use.
        /// </summary>
        public static void OperatingPortHelper(string strName, int iPort)
        {
            TraceLogger.UpdateOperatingStatus(strName, CheckAvailableServerPort(iPort) ? OperatingState.Running : OperatingState.Error);
        }

        public static Version GetVersion()
        {
            return HostAssemblyInfo.GetName().Version;
        }

        /// <summary>
        /// This machine's fully qualified name, or its host name when it has no domain.
        /// </summary>
        public static string GetFQDN()
        {
            IPGlobalProperties properties = IPGlobalProperties.GetIPGlobalProperties();
            string strHost = properties.HostName;
            string strDomain = properties.DomainName;
            if (string.IsNullOrEmpty(strDomain) || strHost.EndsWith("." + strDomain, StringComparison.OrdinalIgnoreCase))
            {
                return strHost;
            }
            return strHost + "." + strDomain;
        }

        /// <summary>
        /// Under a Turkish culture "i".ToUpper() is not "I", which breaks the case-insensitive
        /// name handling; the calling thread is moved to English.
        /// </summary>
        public static void OverrideTurkishCultureToEnglish(string strCaller)
        {
            if (Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName == "tr")
            {
                Logger.LogEssential(string.Format("{0}: culture {1} overridden with en-US", strCaller, Thread.CurrentThread.CurrentCulture.Name));
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            }
        }

        /// <summary>
        /// Ends every process of that name and waits until each has gone.
        /// </summary>
        public static void KillProcessWaitConfirm(string strProcessName)
        {
            foreach (Process proc in Process.GetProcessesByName(strProcessName))
            {
                using (proc)
                {
                    proc.Kill();
                    proc.WaitForExit();
                }
            }
        }

        /// <summary>
        /// Starts a program through the desktop shell, so it runs as the signed-in user rather
        /// than as the service.
        /// </summary>
        public static void StartProcessFromExplorer(string strQuotedExePath)
        {
            Process.Start("explorer.exe", strQuotedExePath);
        }
        #endregion Host ----------------------------------------------------------------
    }
}
