/*
 * Edits the stored backup schedule. On load it reads the schedule and licence, fills the controls
 * and prefills the backup folder. On save it copies the controls back into the same schedule
 * object and stores it through IBackupInfoDAO. Bad recipients or network use without credentials
 * skip the save and reset DialogResult to None.
 */
using EmailValidation;
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreControls;
using EncoreUtils;
using SimpleImpersonation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace EncoreClientDashboard.Forms
{
    public partial class BackupScheduleForm : EncoreEditForm
    {
        IBackupInfoDAO m_ifBackupInfoDAO;
        IMailSettingsDAO m_MailSettingsDAO;
        BackupSchedule m_BackupSchedule;
        GTLicence m_licence;
        bool m_bNoSchedule = false;
        UserCredentials _userCredentials;

        public BackupScheduleForm(IBackupInfoDAO ifBackupInfoDAO, IMailSettingsDAO iMailSettingsDAO)
            : this()
        {
            m_ifBackupInfoDAO = ifBackupInfoDAO;
            m_MailSettingsDAO = iMailSettingsDAO;
            // Credentials are resolved once here; null means none are defined, and every later
            // check reads this snapshot.
            _userCredentials = NetworkHelper.GetCredentials(m_MailSettingsDAO.GetNetworkCredentials());
        }

        /// <summary>
        /// The public constructor chains here through this(), so the controls exist before the DAO
        /// fields are assigned.
        /// </summary>
        BackupScheduleForm()
        {
            InitializeComponent();
        }

        #region Events
        private void BackupScheduleForm_Load(object sender, EventArgs e)
        {
            m_BackupSchedule = m_ifBackupInfoDAO.GetBackupSchedule();
            m_licence = m_MailSettingsDAO.GetLicence();
            // A missing schedule is replaced by a default object so the control filling below and
            // a later save can use it.
            if (m_BackupSchedule == null)
            {
                m_bNoSchedule = true;
                m_BackupSchedule = new BackupSchedule();
            }
            // Ticked only when the schedule is enabled and the licence allows scheduling, so an
            // unlicensed save stores Enabled as false.
            cbEnabled.Checked = m_BackupSchedule.Enabled && m_licence.BackupScheduling;
            // nudEvery accepts 1 to 14, and a stored Days outside that range makes this assignment
            // throw.
            nudEvery.Value = (decimal)m_BackupSchedule.Days;
            useNetworkCheckBox.Checked = m_BackupSchedule.UseNetwork;
            if (!m_licence.BackupScheduling)
            {
                cbEnabled.Enabled = false;
            }
            if (m_BackupSchedule.BackupNotificationEnabled)
            {
                cbNotifyEmail.Checked = true;
                cbNotifyErrors.Checked = m_BackupSchedule.BackupNotificationErrors;
                cbNotifyCompletion.Checked = m_BackupSchedule.BackupNotificationCompletion;
                txtNotifyRecipients.Text = string.Join(";", m_BackupSchedule.BackupNotificationRecipients);
            }
            EnableControls();

            // The folder shown comes from the mail settings DAO, not from the schedule's stored
            // Path, which save overwrites with this text.
            backupLocation.Text = m_MailSettingsDAO.GetBackupLocationDirectory();
        }

        private void EnableControls()
        {
            lblBackupEvery.Enabled = cbEnabled.Checked;
            nudEvery.Enabled = cbEnabled.Checked;
            lblDays.Enabled = cbEnabled.Checked;
        }

        private void btnSelect_Click(object sender, EventArgs e)
        {
            if (fbdSelectDirectory.ShowDialog() == DialogResult.OK)
            {
                backupLocation.Text = fbdSelectDirectory.SelectedPath;
            }
        }

        private void Handle_CheckChange(object sender, EventArgs e)
        {
            EnableControls();
        }
        #endregion
        #region Buttons
        private void btnSaveSchedule_Click(object sender, EventArgs e)
        {
            // The schedule is updated before validation, so after a failed save it holds the
            // edited values but nothing is stored.
            m_BackupSchedule.Enabled = cbEnabled.Checked;
            m_BackupSchedule.Days = (int)nudEvery.Value;

            var DoesRecipientsMatch = true;
            var HasNetworkCredentials = true;

            m_BackupSchedule.UseNetwork = useNetworkCheckBox.Checked;

            m_BackupSchedule.BackupNotificationEnabled = cbNotifyEmail.Checked;
            m_BackupSchedule.BackupNotificationErrors = cbNotifyEmail.Checked ? cbNotifyErrors.Checked : false;
            m_BackupSchedule.BackupNotificationCompletion = cbNotifyEmail.Checked ? cbNotifyCompletion.Checked : false;
            m_BackupSchedule.BackupNotificationRecipients = cbNotifyEmail.Checked && txtNotifyRecipients.Text.Length > 0 ? txtNotifyRecipients.Text.Split(';').ToList() : new List<string>();
            m_BackupSchedule.Path = backupLocation.Text;

            if (cbNotifyEmail.Checked)
            {
                // The raw text is split again, so an empty box or a trailing ';' passes an empty
                // piece to EmailValidator.Validate. One failing piece fails the whole check.
                DoesRecipientsMatch = txtNotifyRecipients.Text.Split(';').All(r => EmailValidator.Validate(r));
            }

            if(useNetworkCheckBox.Checked && _userCredentials is null)
            {
                HasNetworkCredentials = false;
                HelperUtils.InfoDialog(string.Format(HelperStrings.NoNetworkCredentialsDefined, backupLocation.Text));
            }

            if (DoesRecipientsMatch && HasNetworkCredentials)
            {
                m_ifBackupInfoDAO.SetBackupSchedule(m_BackupSchedule);
                
                return;
            }

            if(!HasNetworkCredentials)
            {
                // None overrides the OK result the button sets and keeps the dialog open. The
                // success path returns earlier and keeps OK.
                DialogResult = DialogResult.None;
                epErrors.SetError(useNetworkCheckBox, string.Format(HelperStrings.NoNetworkCredentialsDefined, backupLocation.Text));
                return;
            }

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
        /// Warns as soon as Use Network is ticked without credentials but leaves the box ticked;
        /// save blocks it later.
        /// </summary>
        private void useNetworkCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if(_userCredentials is null && useNetworkCheckBox.Checked)
            {
                HelperUtils.InfoDialog(string.Format(HelperStrings.NoNetworkCredentialsDefined, backupLocation.Text));
            }
        }
        #endregion
    }
}
