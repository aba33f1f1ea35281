/*
 * Edits one auto save rule in a dialog, along the same path as the auto attachment form. The
 * constructors chain to the private one, Load fills the controls, and Save validates, writes back
 * into the same AutoSave and passes it to SaveAutoSave. Unlike that form, it has no
 * one-rule-per-folder check, and sender and recipient may be left blank.
 */
using System;
using System.Windows.Forms;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreUtils;

namespace EncoreClientDashboard.Forms
{
    /// <summary>
    /// Adds or edits an auto save rule: mail matching the sender, recipient and subject given is
    /// saved into a folder. A new rule matches mail to the logged-on user unless changed.
    /// </summary>
    public partial class AutoSaveEdit : EncoreControls.EncoreEditForm
    {
        private IAutoSaveDAO m_ifAutoSaveDAO = null;
        private IUserDataDAO m_ifUserDataDAO = null;
        private AutoSave m_AutoSave;
        private UserData m_LoggedOnUser;

        /// <summary>
        /// Creates an enabled rule. With no logged-on user, the recipient keeps the default of a
        /// new AutoSave.
        /// </summary>
        public AutoSaveEdit(IAutoSaveDAO ifAutoSaveDAO, IUserDataDAO ifUserDataDAO, UserData loggedOnUser) : this()
        {
            m_ifAutoSaveDAO = ifAutoSaveDAO;
            m_ifUserDataDAO = ifUserDataDAO;
            m_LoggedOnUser = loggedOnUser;
            m_AutoSave = new AutoSave();
            m_AutoSave.Enabled = true;
            if (loggedOnUser != null)
            {
                m_AutoSave.Recipient = loggedOnUser.PrimaryEmail;
            }
        }

        /// <summary>
        /// Load shows this same rule and Save updates it. SetEditMode is called before Load runs.
        /// </summary>
        public AutoSaveEdit(IAutoSaveDAO ifAutoSaveDAO, IUserDataDAO ifUserDataDAO, AutoSave autoSave, UserData loggedOnUser) : this()
        {
            m_ifAutoSaveDAO = ifAutoSaveDAO;
            m_ifUserDataDAO = ifUserDataDAO;
            m_LoggedOnUser = loggedOnUser;
            m_AutoSave = autoSave;
            SetEditMode();
        }

        /// <summary>
        /// Private, so only the constructors that supply the DAO and the rule build the form. Load
        /// and ValidateForm use the controls created here.
        /// </summary>
        private AutoSaveEdit()
        {
            InitializeComponent();
        }

        private void AutoSaveEdit_Load(object sender, EventArgs e)
        {
            // Keeps the designer, where no rule has been supplied, from reading m_AutoSave.
            if (!DesignMode)
            {
                tbFolder.Text = m_AutoSave.Folder;
                tbFromAddr.Text = m_AutoSave.FromAddr;
                tbRecipient.Text = m_AutoSave.Recipient;
                tbSubject.Text = m_AutoSave.Subject;
                cbDeliverToMailbox.Checked = m_AutoSave.DeliverToMailbox;
                cbUnZip.Checked = m_AutoSave.UnZip;
                cbEnabled.Checked = m_AutoSave.Enabled;
                // Needed because assigning an unchanged, empty folder raises no TextChanged, which
                // would leave the caption unset.
                UpdateCaption();
            }
        }

        /// <summary>
        /// Clears stale error marks, then tests all fields without stopping. The folder only has to
        /// be nonblank; there is no duplicate lookup.
        /// </summary>
        private bool ValidateForm()
        {
            bool bValid = true;
            epErrors.SetError(tbFolder, string.Empty);
            epErrors.SetError(tbFromAddr, string.Empty);
            epErrors.SetError(tbRecipient, string.Empty);

            if (tbFolder.Text.Trim() == string.Empty)
            {
                epErrors.SetError(tbFolder, Properties.Resources.FolderBlankError);
                bValid = false;
            }
            // Sender and recipient are optional match criteria, but an address when given.
            if (tbFromAddr.Text.Trim() != string.Empty && !HelperUtils.IsEmailAddress(tbFromAddr.Text.Trim()))
            {
                epErrors.SetError(tbFromAddr, HelperStrings.EnterValidEmail);
                bValid = false;
            }
            if (tbRecipient.Text.Trim() != string.Empty && !HelperUtils.IsEmailAddress(tbRecipient.Text.Trim()))
            {
                epErrors.SetError(tbRecipient, HelperStrings.EnterValidEmail);
                bValid = false;
            }
            return bValid;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (ValidateForm())
            {
                // Trims folder and addresses, so a sender or recipient made only of spaces passes
                // validation and is stored empty. The subject is kept as typed.
                m_AutoSave.Folder = tbFolder.Text.Trim();
                m_AutoSave.FromAddr = tbFromAddr.Text.Trim();
                m_AutoSave.Recipient = tbRecipient.Text.Trim();
                m_AutoSave.Subject = tbSubject.Text;
                m_AutoSave.DeliverToMailbox = cbDeliverToMailbox.Checked;
                m_AutoSave.UnZip = cbUnZip.Checked;
                m_AutoSave.Enabled = cbEnabled.Checked;
                m_ifAutoSaveDAO.SaveAutoSave(m_AutoSave);
                // Reached only if SaveAutoSave returns, so an exception from it leaves the dialog
                // open.
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void tbFolder_TextChanged(object sender, EventArgs e)
        {
            UpdateCaption();
        }

        private void UpdateCaption()
        {
            // Shows the untrimmed folder text as typed, after the mode and caption.
            this.Text = string.Format("{0} {1}: {2}", ModeType, Caption, tbFolder.Text);
        }
    }
}
