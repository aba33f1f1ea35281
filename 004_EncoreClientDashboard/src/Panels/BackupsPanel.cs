/*
 * Shows the backup records returned by an injected backup-info DAO in a list view and offers
 * create, schedule, restore, restore-from-file, delete and export actions through the toolbar and
 * context menu. The host must set IFEncoreCommon before the panel loads, because Load calls it
 * without a null check to read the machine name; if that name differs from the local machine,
 * every action handler except Refresh shows a warning instead of acting. DAO events, selection
 * changes and Refresh all go through RefreshListView and EnableControls, and a shared in-progress
 * flag set from backup status events disables the item actions while a backup runs. Restore
 * launches a configuration executable elevated, once with the backup path and then, if that
 * succeeds, once more.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using EncoreControls;
using EncoreUtils;
using Ixmeren.TraceLib;
using EncoreClientDashboard.Properties;
using EncoreClientLibrary.Types;
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Interfaces;
using EncoreClientDashboard.Forms;
using System.IO;

namespace EncoreClientDashboard.Panels
{
    public partial class BackupsPanel : EncoreSettingsPanel
    {
        /// <summary>
        /// Set only through IFBackupInfo. Load refreshes only when it is set, but the Refresh menu
        /// item and Delete_Handler call RefreshListView without that check.
        /// </summary>
        private IBackupInfoDAO _backupInfoDAO;
        private IMailSettingsDAO _mailSettingsDAO;
        private IEncoreCommon _commonClient;

        /// <summary>
        /// Set from status events: true for any status other than Pending or Complete. While true,
        /// EnableControls turns off restore, export, delete and restore-from-file whatever is
        /// selected; Create Backup and Backup Schedule are never disabled here.
        /// </summary>
        private bool _backupInProgress = false;
        /// <summary>
        /// Starts true, so an empty machine name from the common client leaves the dashboard
        /// treated as local.
        /// </summary>
        private bool _localDashboard = true;
        /// <summary>
        /// Machine name reported by the common client; also formatted into the remote-dashboard
        /// warnings.
        /// </summary>
        private string _strConnected = string.Empty;

        /// <summary>
        /// Each assignment subscribes both handlers again and never unsubscribes, so assigning
        /// twice makes every DAO event refresh the list once per subscription.
        /// </summary>
        public IBackupInfoDAO IFBackupInfo
        {
            set
            {
                _backupInfoDAO = value;

                _backupInfoDAO.OnBackupStatusStateEvent +=
                    new BackupStatusEventHandler(m_ifBackupInfoDAO_OnBackupStatusStateEvent);

                _backupInfoDAO.OnBackupInfoEvent +=
                    new BackupInfoEventHandler(_backupInfoDAO_OnBackupInfoEvent);
            }
        }

        public IMailSettingsDAO IFMailSettingsDAO
        {
            set
            {
                _mailSettingsDAO = value;
            }
        }

        /// <summary>
        /// Required before Load, which reads the machine name from this client.
        /// </summary>
        public IEncoreCommon IFEncoreCommon
        {
            set
            {
                _commonClient = value;
            }
        }

        /// <summary>
        /// This runs on whatever thread raises the DAO event. Invoke marshals the work onto the UI
        /// thread before any control is touched. Only the Pending and Complete statuses clear the
        /// in-progress flag; every other status sets it.
        /// </summary>
        private void m_ifBackupInfoDAO_OnBackupStatusStateEvent(object sender, BackupStatusStateEventArgs e)
        {
            // The delegate captures the event args and runs on the UI thread once passed to Invoke
            // below.
            MethodInvoker method = delegate
            {
                BackupStatus status = e.Helper.backupInfo.BackupStatus;
                switch (status)
                {
                    case BackupStatus.Pending:
                    case BackupStatus.Complete:
                        _backupInProgress = false;
                        break;

                    default:
                        _backupInProgress = true;
                        break;

                }
                // Only the list is rebuilt here, not the button states, so the new flag shows in
                // the buttons after the next selection change or backup-info event.
                RefreshListView();
            };

            if (IsDisposed)
            {
                return;
            }
            // Invoke blocks the raising thread until the delegate has finished on the UI thread.
            Invoke(method);
        }

        /// <summary>
        /// Unlike the status event, this also re-evaluates the buttons after the list is rebuilt.
        /// </summary>
        private void _backupInfoDAO_OnBackupInfoEvent(object sender, BackupInfoEventArgs e)
        {
            MethodInvoker method = delegate
            {
                RefreshListView();
                EnableControls();
            };
            if (IsDisposed)
            {
                return;
            }
            Invoke(method);
        }

        private void HandleSettingsUpdate()
        {
            // Guards the first refresh at load when no backup DAO has been injected.
            if (_backupInfoDAO != null)
            {
                RefreshListView();
                EnableControls();
            }
        }

        public BackupsPanel() : base()
        {
            InitializeComponent();
        }

        private void BackupsPanel_Load(object sender, EventArgs e)
        {
            // The designer hosts the panel without injected clients, so the machine-name lookup is
            // skipped there.
            if (DesignMode == false)
            {
                _strConnected = _commonClient.GetMachineName();

                // For example, the client reports "HOST-A" while this machine is "HOST-B": the
                // panel becomes remote. An empty name keeps it local.
                if ((_strConnected != string.Empty) && (Environment.MachineName != _strConnected))
                {
                    _localDashboard = false;
                }

                HandleSettingsUpdate();
            }
        }

        /// <summary>
        /// The list is rebuilt from scratch on every call, so clearing the items also drops the
        /// current selection.
        /// </summary>
        private void RefreshListView()
        {
            BackupInfoList backupInfoList;

            backupInfoList = _backupInfoDAO.GetBackupInfoList();

            elvBackups.Items.Clear();

            foreach (BackupInfo info in backupInfoList)
            {
                ListViewItem lvi = new ListViewItem();

                // The ID is the first column, which the designer gives zero width, so it is kept
                // but not shown.
                lvi.Text = info.IDBackupInfo.ToString();
                lvi.SubItems.Add(info.BackupDescription ?? "N/A");
                lvi.SubItems.Add(HelperStrings.AsYesNo(info.Scheduled));
                // DateTime.MinValue counts as "not set" and gives a blank cell rather than a
                // formatted date.
                lvi.SubItems.Add(info.Created != DateTime.MinValue ? HelperUtils.DateTimeToString(info.Created) : string.Empty);
                lvi.SubItems.Add(info.Completed != DateTime.MinValue ? HelperUtils.DateTimeToString(info.Completed) : string.Empty);
                lvi.SubItems.Add(info.GetBackupStatus() ?? "");
                // A size of 0 or below shows "N/A"; only positive byte counts are converted to a
                // readable unit.
                lvi.SubItems.Add(info.BackupSizeBytes > 0 ? HelperUtils.ConvertBytesToSmartUnit(info.BackupSizeBytes) : "N/A" );
                lvi.SubItems.Add(info.Path);
                // The handlers read this BackupInfo back through SelectedItemTag.
                lvi.Tag = info;

                elvBackups.Items.Add(lvi);
            }
        }

        private void EnableControls()
        {
            if (_backupInProgress == false)
            {
                BackupInfo backup = elvBackups.SelectedItemTag as BackupInfo;

                // A selected backup whose status is Started keeps the per-item actions disabled
                // even when the in-progress flag is false.
                if ((backup != null) && !backup.BackupStatus.Equals(BackupStatus.Started))
                {
                    tsbRestore.Enabled = true;
                    tsbExportBackup.Enabled = true;
                    tsmiRestoreBackup.Enabled = true;
                    tsbDelete.Enabled = true;
                    tsmiDeleteBackup.Enabled = true;
                }
                else
                {
                    tsbRestore.Enabled = false;
                    tsbExportBackup.Enabled = false;
                    tsmiRestoreBackup.Enabled = false;
                    tsbDelete.Enabled = false;
                    tsmiDeleteBackup.Enabled = false;
                }
                // Restoring from a file needs no selection, so it is enabled whenever no backup is
                // in progress.
                tsbRestoreFromBackup.Enabled = true;
            }
            else
            {
                // Disable controls during a backup
                tsbDelete.Enabled = false;
                tsbRestore.Enabled = false;
                tsbExportBackup.Enabled = false;
                tsbRestoreFromBackup.Enabled = false;

                tsmiRestoreBackup.Enabled = false;
                tsmiDeleteBackup.Enabled = false;
            }
        }

        private void New_Handler(object sender, EventArgs e)
        {
            if (_localDashboard == true)
            {
                using (CreateBackupForm frmBackup =
                new CreateBackupForm(_backupInfoDAO, _mailSettingsDAO))
                {
                    // ShowDialog blocks until the form closes; the using block then disposes it.
                    frmBackup.ShowDialog();
                }
            }
            else
            {
                HelperUtils.WarningDialog(String.Format(Resources.NotAvailableRemoteDashboard, _strConnected));
            }

            return;
        }

        private void Restore_Handler(object sender, EventArgs e)
        {
            if (_localDashboard == true)
            {
                string strHostPath = string.Empty;
                string strClientConfiguration = string.Empty;
                int intExitCode = 0;

                // Restore needs a selection, the user's confirmation, administrator rights and an
                // existing backup file, checked in that order.
                Logger.LogEssential("btnRestore_Click");
                strHostPath = Path.GetDirectoryName(HelperUtils.HostExe);
                // The configuration executable is expected in the same folder as the host
                // executable.
                strClientConfiguration = Path.Combine(strHostPath, @"EncoreClientConfiguration.exe");

                BackupInfo backup = elvBackups.SelectedItemTag as BackupInfo;
                // With no selection nothing happens and no dialog appears.
                if ((backup != null) &&
                    HelperUtils.ConfirmationDialog(Resources.ConfirmRestore))
                {
                    if (HelperUtils.IsUserAdmin() == true)
                    {
                        if (File.Exists(backup.Path))
                        {
                            strHostPath = Path.GetDirectoryName(HelperUtils.HostExe);

                            Logger.LogEssential("strHostPath: " + strHostPath);
                            Logger.LogEssential("strClientConfiguration: " + strClientConfiguration);

                            // Step 1. Invokes the executable in administrator mode
                            string strArgs = "\"Restore\" \"" + backup.Path + "\"";
                            Logger.LogEssential("strArgs: " + strArgs);

                            try
                            {
                                using (Process process = new Process())
                                {
                                    // The "runas" verb only takes effect with UseShellExecute set
                                    // to true; it asks Windows to start the executable elevated.
                                    process.StartInfo = new ProcessStartInfo()
                                    {
                                        FileName = strClientConfiguration,
                                        Arguments = strArgs,
                                        UseShellExecute = true,
                                        Verb = "runas"
                                    };
                                    process.Start();
                                    // WaitForExit blocks the UI thread until the executable ends,
                                    // and the exit code is read before Close releases the process.
                                    process.WaitForExit();
                                    intExitCode = process.ExitCode;
                                    process.Close();
                                }
                            }
                            catch (Exception exx)
                            {
                                Logger.LogException("PrepareRestore Process Failed", exx);
                                // The exception is logged and passed on to the caller, so the
                                // second step never runs.
                                throw exx;
                            }

                            // Step 2. If we are here and successful invoke the executable restore command.
                            if (intExitCode == 1)
                            {
                                // Reached only when the first run exits with code 1; any other
                                // code, 0 included, ends the restore with no message.
                                strHostPath = Path.GetDirectoryName(HelperUtils.HostExe);

                                Logger.LogEssential("strHostPath: " + strHostPath);
                                Logger.LogEssential("strClientConfiguration: " + strClientConfiguration);

                                // The second run gets only the "Restore" argument, without the
                                // backup path.
                                string strArgs2 = "\"Restore\"";
                                Logger.LogEssential("strArgs: " + strArgs2);

                                try
                                {
                                    using (Process process = new Process())
                                    {
                                        process.StartInfo = new ProcessStartInfo()
                                        {
                                            FileName = strClientConfiguration,
                                            Arguments = strArgs2,
                                            UseShellExecute = true,
                                            Verb = "runas"
                                        };
                                        Logger.LogEssential("Restore Process Start");
                                        process.Start();
                                        process.WaitForExit();
                                        Logger.LogEssential("Restore Process Complete");
                                        process.Close();
                                    }
                                }
                                catch (Exception exx)
                                {
                                    Logger.LogException("Restore Process Failed", exx);
                                    throw exx;
                                }
                            }
                        }
                        else
                        {
                            // The record exists in the list but its file is missing, so no process
                            // is launched.
                            HelperUtils.WarningDialog(Resources.RestoreFileDoesNotExist);
                            return;
                        }
                    }
                    else
                    {
                        HelperUtils.WarningDialog(Resources.RestoreAsAdministrator);
                        return;
                    }
                }
            }
            else
            {
                HelperUtils.WarningDialog(String.Format(Resources.NotAvailableRemoteDashboard, _strConnected));
            }
        }

        private void Delete_Handler(object sender, EventArgs e)
        {
            if (_localDashboard == true)
            {
                // Deletion needs administrator rights, checked before the selection is read.
                if (HelperUtils.IsUserAdmin() == true)
                {
                    BackupInfo backup = elvBackups.SelectedItemTag as BackupInfo;
                    if (backup != null)
                    {
                        if (HelperUtils.ConfirmationDialog(Resources.BackupDeletionConfirmation, "Backup Deletion"))
                        {
                            // DeleteBackup returns success or failure, and each gets its own
                            // dialog.
                            if (_backupInfoDAO.DeleteBackup(backup) == true)
                            {
                                HelperUtils.InfoDialog(Resources.BackupDeleted);
                            }
                            else
                            {
                                HelperUtils.WarningDialog(Resources.BackupDeletionProblem);
                            }
                        }
                        // The list is rebuilt even when the user declines the confirmation.
                        RefreshListView();
                    }
                }
                else
                {
                    HelperUtils.WarningDialog(Resources.RestoreAsAdministrator);
                    return;
                }
            }
            else
            {
                HelperUtils.WarningDialog(String.Format(Resources.NotAvailableRemoteDashboard, _strConnected));
            }
        }

        private void tsmiRefresh_Click(object sender, EventArgs e)
        {
            // Also bound to F5 through the menu item's shortcut key.
            RefreshListView();
        }

        private void elvBackups_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selection changes drive the enabled state of the per-item actions.
            EnableControls();
        }

        private void tsEditSchedule_Click(object sender, EventArgs e)
        {
            // Editing the schedule needs no administrator check, only a local dashboard.
            if (_localDashboard == true)
            {
                using (BackupScheduleForm frmBackupSchedule =
                new BackupScheduleForm(_backupInfoDAO, _mailSettingsDAO))
                {
                    frmBackupSchedule.ShowDialog();
                }
            }
            else
            {
                HelperUtils.WarningDialog(String.Format(Resources.NotAvailableRemoteDashboard, _strConnected));
            }
        }

        private void tsbRestoreFromBackup_Click(object sender, EventArgs e)
        {
            if (_localDashboard == true)
            {
                // The restore-from-file form opens only for administrators.
                if (HelperUtils.IsUserAdmin() == true)
                {
                    using (RestoreBackupForm frmRestore =
                    new RestoreBackupForm(_backupInfoDAO, _mailSettingsDAO))
                    {
                        frmRestore.ShowDialog();
                    }
                }
                else
                {
                    HelperUtils.WarningDialog(Resources.RestoreAsAdministrator); ;
                    return;
                }
            }
            else
            {
                HelperUtils.WarningDialog(String.Format(Resources.NotAvailableRemoteDashboard, _strConnected));
            }
        }

        private void tsbExportBackup_Click(object sender, EventArgs e)
        {
            if (_localDashboard == true)
            {
                if (HelperUtils.IsUserAdmin() == true)
                {
                    BackupInfo backup = elvBackups.SelectedItemTag as BackupInfo;
                    if (backup != null)
                    {
                        // Cancelling the folder dialog ends the export without any message.
                        if (fbdSelectDirectory.ShowDialog() == DialogResult.OK)
                        {
                            // The selected backup's file is copied into the chosen folder, and the
                            // result decides which dialog appears.
                            if (RestoreHelper.CopyBackup(backup.Path, fbdSelectDirectory.SelectedPath))
                            {
                                HelperUtils.InfoDialog(Resources.BackupExported);
                            }
                            else
                            {
                                HelperUtils.WarningDialog(Resources.BackupExportProblem);
                            }
                        }
                    }
                }
                else
                {
                    HelperUtils.WarningDialog(Resources.RestoreAsAdministrator); ;
                    return;
                }
            }
            else
            {
                HelperUtils.WarningDialog(String.Format(Resources.NotAvailableRemoteDashboard, _strConnected));
            }
        }
    }
}
