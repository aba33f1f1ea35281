using System;
using System.IO;
using System.Linq;
using EncoreClientLibrary.DAO;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreLibrary.SQLDBs;
using EncoreUtils;
using Ixmeren.TraceLib;

namespace EncoreClientLibrary.Classes
{
    /// <summary>
    /// Restoring a backup outside the services (configuration tool, dashboard). A backup is a
    /// ".bck" file (the configuration) with a ".dat" (the mail archive) and a ".db" (the web mail
    /// database) of the same name beside it.
    /// </summary>
    public static class RestoreHelper
    {
        private static readonly string[] BackupExtensions = { ".bck", ".dat", ".db" };

        /// <summary>
        /// Restores the backup into the data of the mail and comms services. The services are
        /// stopped meanwhile, so their stores are opened here directly, each in its service's data
        /// folder.
        /// </summary>
        public static void Restore(string strFile, bool bRestoreClientDashboard, bool bDeleteRestoreFiles, IRestoreStatus restoreStatus)
        {
            string mailData = Path.Combine(HelperUtils.HostDataPath, "EncoreClientMail");
            string commsData = Path.Combine(HelperUtils.HostDataPath, "EncoreClientComms");
            Directory.CreateDirectory(mailData);
            Directory.CreateDirectory(commsData);

            MailSettingsDAO mailSettings = MailSettingsDAO.GetInstance(mailData,
                EncoreClientSettings.GetDefaultEncoreClientMailSettings(), EncoreClientSettings.GetUpdateSettings());
            ClientUserDataDAO userData = ClientUserDataDAO.GetInstance(mailData, mailSettings);

            ClientJobProcessor clientJobProcessor = ClientJobProcessor.GetInstance(userData,
                CommsDAO.GetInstance(mailSettings, null),
                mailSettings,
                ClientMailbagStorageDAO.GetInstance(commsData),
                ClientCommsTariffDAO.GetInstance(mailSettings, Database(commsData, "SystemData.db"), true),
                null,
                BackupInfoDAO.GetInstance(Database(mailData, "BackupInfo.db")),
                ClientAlertsDAO.GetInstance(mailSettings, Database(commsData, "Alerts.db")),
                userData,
                ClientAutoAttachmentDAO.GetInstance(mailData, mailSettings),
                ClientAutoSaveDAO.GetInstance(mailData),
                ClientNamedUserDAO.GetInstance(mailData, mailSettings),
                MailDeliveryFolderDAO.GetInstance(mailData, mailSettings));

            clientJobProcessor.RestoreNow(strFile, bRestoreClientDashboard, bDeleteRestoreFiles, restoreStatus);
        }

        /// <summary>
        /// Copies a backup (the chosen ".bck" and its companions) into the folder.
        /// </summary>
        public static bool CopyExportedBackup(string strFile, string strDirectory)
        {
            return CopyBackup(strFile, strDirectory);
        }

        /// <summary>
        /// The ".bck" file copied into the client configuration folder, or an empty string.
        /// </summary>
        public static string CheckForRestoreFile()
        {
            string strDirectory = HelperUtils.ClientConfigurationBaseDir;
            return Directory.Exists(strDirectory)
                ? Directory.GetFiles(strDirectory).FirstOrDefault(f => Path.GetExtension(f).Equals(".bck", StringComparison.OrdinalIgnoreCase)) ?? string.Empty
                : string.Empty;
        }

        /// <summary>
        /// Copies the backup files that exist to the folder, replacing files of the same name; false
        /// when the ".bck" is missing or a copy fails.
        /// </summary>
        public static bool CopyBackup(string strFile, string strDirectory)
        {
            bool bCopied = false;
            try
            {
                if (File.Exists(strFile))
                {
                    Directory.CreateDirectory(strDirectory);
                    foreach (string strSource in BackupExtensions.Select(e => Path.ChangeExtension(strFile, e)).Where(File.Exists))
                    {
                        Logger.LogEssential($"Copying {strSource} to {strDirectory}");
                        File.Copy(strSource, Path.Combine(strDirectory, Path.GetFileName(strSource)), true);
                    }
                    bCopied = true;
                }
            }
            catch (Exception e)
            {
                Logger.LogException("RestoreHelper::CopyBackup", e);
            }
            return bCopied;
        }

        private static SQLiteDatabase Database(string strDirectory, string strFile)
        {
            return new SQLiteDatabase("Data Source=" + strDirectory + "\\" + strFile + ";");
        }
    }
}
