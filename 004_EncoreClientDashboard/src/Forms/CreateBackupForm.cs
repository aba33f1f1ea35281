/*
 * Queues a one-off backup request. On Create it builds a new BackupInfo marked pending and
 * unscheduled from the form fields, saves it through IBackupInfoDAO and tells the user. The
 * schedule form's recipient and network credential checks also apply here, and a failure resets
 * DialogResult to None so the dialog stays open.
 */
using EmailValidation;
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreControls;
using EncoreUtils;
using SimpleImpersonation;
using System;
using System.Linq;
using System.Windows.Forms;

namespace EncoreClientDashboard.Forms
{
    public partial class CreateBackupForm : EncoreEditForm
    {
        IBackupInfoDAO m_ifBackupInfoDAO;
        IMailSettingsDAO _mailSettingsDAO;
        UserCredentials _userCredentials;

        public CreateBackupForm(IBackupInfoDAO ifBackupInfoDAO, IMailSettingsDAO mailSettingsDAO)
            : this()
        {
            m_ifBackupInfoDAO = ifBackupInfoDAO;
            _mailSettingsDAO = mailSettingsDAO;
            // Read once; null means no network credentials are defined, which blocks saving with
            // Use Network ticked.
            _userCredentials = NetworkHelper.GetCredentials(_mailSettingsDAO.GetNetworkCredentials());
        }

        CreateBackupForm()
        {
            InitializeComponent();
        }

        private void CreateBackupForm_Load(object sender, EventArgs e)
        {
            // Prefills the folder from the mail settings DAO; the user can replace it by typing or
            // through btnSelect.
            backupLocation.Text = _mailSettingsDAO.GetBackupLocationDirectory();
        }

        private void btnSelect_Click(object sender, EventArgs e)
        {
            if (fbdSelectDirectory.ShowDialog() == DialogResult.OK)
            {
                backupLocation.Text = fbdSelectDirectory.SelectedPath;
            }
        }

        private void btnCreateBackup_Click(object sender, EventArgs e)
        {
            // Each click builds a fresh record, so a failed attempt leaves nothing behind and the
            // next click starts clean.
            var b = new BackupInfo();
            b.BackupDescription = tbDescription.Text;
            b.Pending = true;
            b.Scheduled = false;
            b.Path = backupLocation.Text;

            var DoesRecipientsMatch = true;
            var HasNetworkCredentials = true;

            b.UseNetwork = useNetworkCheckBox.Checked;

            if (cbNotifyEmail.Checked)
            {
                b.BackupNotificationEnabled = true;
                b.BackupNotificationErrors = cbNotifyErrors.Checked;
                b.BackupNotificationCompletion = cbNotifyCompletion.Checked;
                // An empty box or a trailing ';' hands an empty piece to EmailValidator.Validate.
                DoesRecipientsMatch = txtNotifyRecipients.Text.Split(';').All(r => EmailValidator.Validate(r));
                // With an empty box, BackupNotificationRecipients keeps the BackupInfo default and
                // never holds one empty string.
                if (txtNotifyRecipients.Text.Length > 0)
                {
                    b.BackupNotificationRecipients = txtNotifyRecipients.Text.Split(';').ToList();
                }
            }

            if (useNetworkCheckBox.Checked && _userCredentials is null)
            {
                HasNetworkCredentials = false;
                HelperUtils.InfoDialog(string.Format(HelperStrings.NoNetworkCredentialsDefined, backupLocation.Text));
            }

            // On success the button's OK DialogResult stands, and the dialog closes after the
            // confirmation.
            if (DoesRecipientsMatch && HasNetworkCredentials)
            {
                m_ifBackupInfoDAO.SaveBackupInfo(b);
                HelperUtils.InfoDialog(Properties.Resources.BackupWillBeCreated);
                return;
            }

            // A missing credential is reported ahead of bad recipients.
            if (!HasNetworkCredentials)
            {
                DialogResult = DialogResult.None;
                epErrors.SetError(useNetworkCheckBox, string.Format(HelperStrings.NoNetworkCredentialsDefined, backupLocation.Text));
                return;
            }

            // None overrides the OK result so the user can fix the recipients.
            DialogResult = DialogResult.None;
            epErrors.SetError(txtNotifyRecipients, Properties.Resources.InvalidBackupNotificationRecipientsWarning);
        }

        private void cbNotifyEmail_CheckedChanged(object sender, EventArgs e)
        {
            if (cbNotifyEmail.Checked)
            {
                cbNotifyErrors.Enabled = true;
                cbNotifyCompletion.Enabled = true;
                txtNotifyRecipients.Enabled = true;
            }
            else
            {
                cbNotifyErrors.Enabled = false;
                cbNotifyCompletion.Enabled = false;
                txtNotifyRecipients.Enabled = false;
            }
        }

        /// <summary>
        /// Warns at tick time without unticking; the save check enforces the rule.
        /// </summary>
        private void useNetworkCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (_userCredentials is null && useNetworkCheckBox.Checked)
            {
                HelperUtils.InfoDialog(string.Format(HelperStrings.NoNetworkCredentialsDefined, backupLocation.Text));
            }
        }
    }
}
