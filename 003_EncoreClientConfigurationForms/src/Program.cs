using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Ixmeren.TraceLib;

using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreClientConfiguration.Forms;

using EncoreUtils;

[assembly: InternalsVisibleTo("EncoreClientConfiguration.Tests")]

namespace EncoreClientConfiguration
{
    static class Program
    {
        /// <summary>
        /// Without arguments the configuration form opens; settings files named on the command line
        /// fill it (several: the user picks one). "Restore file" (started by the dashboard's backups
        /// panel and restore form) restores that backup and exits with 1 when it completed.
        /// "/BASE:dir" moves the data folders as it does for the services.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            Logger.Start(false);
            int iExitCode = 0;
            List<string> lstrArgs = new List<string>();

            foreach (string strArg in args)
            {
                if (strArg.StartsWith("/BASE:", StringComparison.InvariantCultureIgnoreCase))
                {
                    HelperUtils.SetSystemBaseDir(strArg.Substring(6));
                    Logger.LogPath = HelperUtils.HostLogsPath;
                }
                else
                {
                    lstrArgs.Add(strArg);
                }
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            if (lstrArgs.Count > 0 && lstrArgs[0].Equals("Restore", StringComparison.InvariantCultureIgnoreCase))
            {
                // A bare "Restore" names no backup, so there is nothing to restore.
                if (lstrArgs.Count > 1)
                {
                    iExitCode = Restore(lstrArgs[1]);
                }
            }
            else
            {
                Application.Run(new Main(lstrArgs));
            }

            return iExitCode;
        }

        /// <summary>
        /// Restores the backup as the form's restore button does, then leaves the progress form with
        /// the restore log open until the user closes it. 1 when the restore completed.
        /// </summary>
        internal static int Restore(string strFile)
        {
            string strLogFilename = Path.Combine(HelperUtils.EncoreBaseDir, "Logs", "Restores", string.Format("RestoreLog-{0:HHmmss}.txt", DateTime.UtcNow));
            Logger.SetExternalLogger(new BackupRestoreLogger(strLogFilename, (IProgressLogger)null), false);

            RestoreProgressForm progressForm = new RestoreProgressForm();
            progressForm.Show();

            try
            {
                RestoreHelper.Restore(strFile, false, false, progressForm);
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("Program::Restore", ex);
                progressForm.UpdateRestoreLog(ex.Message);
                progressForm.UpdateRestoreStatus(RestoreStatusEnum.Failed);
            }

            Application.Run(progressForm);

            return progressForm.RestoreStatus == RestoreStatusEnum.Complete ? 1 : 0;
        }
    }
}
