/*
 * Edits one auto attachment rule in a dialog. Both public constructors chain to the private one so
 * the controls exist before the rule is set: either a fresh enabled rule, or the caller's rule
 * with SetEditMode called. Load copies the rule into the controls. Save validates, writes the
 * values back into the same rule, passes it to SaveAutoAttachment and closes with OK.
 */
using System;
using System.Windows.Forms;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreUtils;

namespace EncoreClientDashboard.Forms
{
    /// <summary>
    /// Adds or edits an auto attachment rule: files appearing in a folder are mailed as
    /// attachments. A new rule is sent from the logged-on user's address unless changed.
    /// </summary>
    public partial class AutoAttachmentEdit : EncoreControls.EncoreEditForm
    {
        private IAutoAttachmentDAO m_ifAutoAttachmentDAO = null;
        private IUserDataDAO m_ifUserDataDAO = null;
        private AutoAttachment m_AutoAttachment;
        private UserData m_LoggedOnUser;

        public AutoAttachmentEdit(IAutoAttachmentDAO ifAutoAttachmentDAO, IUserDataDAO ifUserDataDAO, UserData loggedOnUser) : this()
        {
            m_ifAutoAttachmentDAO = ifAutoAttachmentDAO;
            m_ifUserDataDAO = ifUserDataDAO;
            m_LoggedOnUser = loggedOnUser;
            m_AutoAttachment = new AutoAttachment();
            m_AutoAttachment.Enabled = true;
            if (loggedOnUser != null)
            {
                m_AutoAttachment.FromAddr = loggedOnUser.PrimaryEmail;
            }
        }

        public AutoAttachmentEdit(IAutoAttachmentDAO ifAutoAttachmentDAO, IUserDataDAO ifUserDataDAO, AutoAttachment autoAttachment, UserData loggedOnUser) : this()
        {
            m_ifAutoAttachmentDAO = ifAutoAttachmentDAO;
            m_ifUserDataDAO = ifUserDataDAO;
            m_LoggedOnUser = loggedOnUser;
            m_AutoAttachment = autoAttachment;
            SetEditMode();
        }

        /// <summary>
        /// Private, so the form is built only through the public constructors that supply the DAO
        /// and the rule. Load and ValidateForm need the controls made here.
        /// </summary>
        private AutoAttachmentEdit()
        {
            InitializeComponent();
        }

        private void AutoAttachmentEdit_Load(object sender, EventArgs e)
        {
            // Keeps the designer, where no rule has been supplied, from reading m_AutoAttachment.
            if (!DesignMode)
            {
                tbFolder.Text = m_AutoAttachment.Folder;
                tbFileMask.Text = m_AutoAttachment.FileMask;
                cbIncludeSubDirectories.Checked = m_AutoAttachment.IncludeSubDirectories;
                tbFromAddr.Text = m_AutoAttachment.FromAddr;
                tbRecipient.Text = m_AutoAttachment.Recipient;
                tbSubject.Text = m_AutoAttachment.Subject;
                tbBody.Text = m_AutoAttachment.Body;
                cbZip.Checked = m_AutoAttachment.Zip;
                cbEnabled.Checked = m_AutoAttachment.Enabled;
                // Assigning tbFolder.Text raises TextChanged only when the text changes. Without
                // this call, an empty folder would leave the caption unset.
                UpdateCaption();
            }
        }

        /// <summary>
        /// Clears old error marks first, then tests every field without stopping so all problems
        /// show together. Returns true only if none failed.
        /// </summary>
        private bool ValidateForm()
        {
            bool bValid = true;
            epErrors.SetError(tbFolder, string.Empty);
            epErrors.SetError(tbFromAddr, string.Empty);
            epErrors.SetError(tbRecipient, string.Empty);

            // Only a nonblank folder reaches the lookup. When editing, if the trimmed text equals
            // the stored folder ignoring case (for example stored C:\Out and typed " c:\out "),
            // the DAO is not asked, so a rule never clashes with itself. Otherwise any existing
            // rule for that folder rejects it.
            if (tbFolder.Text.Trim() == string.Empty)
            {
                epErrors.SetError(tbFolder, Properties.Resources.FolderBlankError);
                bValid = false;
            }
            else if (!(EditMode && HelperUtils.EqualsIgnoreCase(tbFolder.Text.Trim(), m_AutoAttachment.Folder)) &&
                m_ifAutoAttachmentDAO.GetAutoAttachment(tbFolder.Text.Trim()) != null)
            {
                // One rule per folder.
                epErrors.SetError(tbFolder, Properties.Resources.FolderInUse);
                bValid = false;
            }
            // Unlike the auto save form, both addresses are tested with no exemption for a blank
            // box.
            if (!HelperUtils.IsEmailAddress(tbFromAddr.Text.Trim()))
            {
                epErrors.SetError(tbFromAddr, HelperStrings.EnterValidEmail);
                bValid = false;
            }
            if (!HelperUtils.IsEmailAddress(tbRecipient.Text.Trim()))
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
                // Folder, mask and addresses are trimmed, as ValidateForm tested them. Subject and
                // body are stored exactly as typed.
                m_AutoAttachment.Folder = tbFolder.Text.Trim();
                m_AutoAttachment.FileMask = tbFileMask.Text.Trim();
                m_AutoAttachment.IncludeSubDirectories = cbIncludeSubDirectories.Checked;
                m_AutoAttachment.FromAddr = tbFromAddr.Text.Trim();
                m_AutoAttachment.Recipient = tbRecipient.Text.Trim();
                m_AutoAttachment.Subject = tbSubject.Text;
                m_AutoAttachment.Body = tbBody.Text;
                m_AutoAttachment.Zip = cbZip.Checked;
                m_AutoAttachment.Enabled = cbEnabled.Checked;
                m_ifAutoAttachmentDAO.SaveAutoAttachment(m_AutoAttachment);
                // Reached only if SaveAutoAttachment returns. An exception from it leaves the
                // dialog open.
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
            // Uses the untrimmed folder text, so typing C:\Out makes the title end in ": C:\Out".
            this.Text = string.Format("{0} {1}: {2}", ModeType, Caption, tbFolder.Text);
        }
    }
}
