/*
 * Adds or edits one UserData, chosen by the constructor: one starts a blank user, the other takes
 * an existing one and switches to edit mode. Load reads the account address, fills the policy and
 * gateway lists with the user's current entries selected, and copies the text fields into the
 * boxes. While adding, each change to the name rebuilds the address and the caption. Save runs
 * every check in ValidateForm and, only when all pass, copies the fields into the same UserData,
 * passes it to SaveUser and closes with OK.
 */
using System;
using System.Windows.Forms;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreUtils;

namespace EncoreClientDashboard.Forms
{
    /// <summary>
    /// Adds or edits a mail user: name, display name, primary address, password, policy and mail
    /// gateway. A new user's address is the user name joined onto the account's address, as the
    /// user import builds it; an existing user keeps the password unless a new one is typed.
    /// </summary>
    public partial class UserDataEditForm : EncoreControls.EncoreEditForm
    {
        private IUserDataDAO m_ifUserDataDAO = null;
        private IMailSettingsDAO m_ifMailSettingsDAO = null;
        /// <summary>
        /// In edit mode this is the caller's object, and Save changes it in place.
        /// </summary>
        private UserData m_UserData;
        /// <summary>
        /// Empty until Load reads it; the generated address uses it.
        /// </summary>
        private string m_strAccountEmail = string.Empty;

        public UserDataEditForm(IUserDataDAO ifUserDataDAO, IMailSettingsDAO ifMailSettingsDAO) : this()
        {
            m_ifUserDataDAO = ifUserDataDAO;
            m_ifMailSettingsDAO = ifMailSettingsDAO;
            m_UserData = new UserData();
        }

        public UserDataEditForm(IUserDataDAO ifUserDataDAO, IMailSettingsDAO ifMailSettingsDAO, UserData userData) : this()
        {
            m_ifUserDataDAO = ifUserDataDAO;
            m_ifMailSettingsDAO = ifMailSettingsDAO;
            m_UserData = userData;
            // Sets the mode that EditMode reports in Load, in validation and in the name handler.
            SetEditMode();
        }

        private UserDataEditForm()
        {
            InitializeComponent();
        }

        private void UserDataEditForm_Load(object sender, EventArgs e)
        {
            if (!DesignMode)
            {
                // Read before the name box is filled below, because filling it raises TextChanged,
                // which builds the address from this value.
                m_strAccountEmail = m_ifMailSettingsDAO.GetAccountDetails().EmailAddress;

                // Index 0 of the gateways is the default gateway. Policy 0 marks a system user, so
                // only stored policies are offered; the first is the default policy.
                foreach (Policy policy in m_ifUserDataDAO.PolicyList)
                {
                    cmbPolicy.Items.Add(policy);
                    // Policies are matched by ID; when none matches, the selection stays empty and
                    // index 0 is chosen below.
                    if (policy.IDPolicy == m_UserData.IDPolicy)
                    {
                        cmbPolicy.SelectedItem = policy;
                    }
                }
                // This entry is a plain string, not a gateway, so choosing it saves IDGateway as
                // 0.
                cmbGateway.Items.Add(Properties.Resources.DefaultString);
                foreach (EncoreClientGateway gateway in m_ifUserDataDAO.GatewayList)
                {
                    cmbGateway.Items.Add(gateway);
                    if (gateway.IDEncoreClientGateway == m_UserData.IDGateway)
                    {
                        cmbGateway.SelectedItem = gateway;
                    }
                }
                // Requires at least one policy in the list; with none, index 0 is out of range and
                // the setter throws.
                if (cmbPolicy.SelectedIndex < 0)
                {
                    cmbPolicy.SelectedIndex = 0;
                }
                if (cmbGateway.SelectedIndex < 0)
                {
                    cmbGateway.SelectedIndex = 0;
                }

                tbUserName.Text = m_UserData.UserName;
                // The user name identifies the mailbox, so an existing user keeps it.
                tbUserName.ReadOnly = EditMode;
                tbDisplayName.Text = m_UserData.DisplayName;
                tbPrimaryEmail.Text = m_UserData.PrimaryEmail;
                UpdateCaption();
            }
        }

        /// <summary>
        /// Clears the three error markers first so messages from an earlier attempt do not linger,
        /// then runs every check rather than stopping at the first, so all problems show at once.
        /// The name and blank-password checks apply only when adding; in edit mode two empty
        /// password boxes pass.
        /// </summary>
        private bool ValidateForm()
        {
            bool bValid = true;
            string strUserName = tbUserName.Text.Trim();
            epErrors.SetError(tbUserName, string.Empty);
            epErrors.SetError(tbPrimaryEmail, string.Empty);
            epErrors.SetError(tbConfirmPassword, string.Empty);

            if (!EditMode)
            {
                if (strUserName == string.Empty)
                {
                    epErrors.SetError(tbUserName, Properties.Resources.NameBlankError);
                    bValid = false;
                }
                else if (HelperUtils.IsProtectedUsername(strUserName) || m_ifUserDataDAO.UserList.FindByUsername(strUserName) != null)
                {
                    epErrors.SetError(tbUserName, Properties.Resources.UserNameInUse);
                    bValid = false;
                }
                if (tbPassword.Text == string.Empty)
                {
                    epErrors.SetError(tbConfirmPassword, Properties.Resources.EnterUsernamePassword);
                    bValid = false;
                }
            }
            if (!HelperUtils.IsEmailAddress(tbPrimaryEmail.Text.Trim()))
            {
                epErrors.SetError(tbPrimaryEmail, HelperStrings.EnterValidEmail);
                bValid = false;
            }
            // Compared exactly and untrimmed, so a trailing space in one box counts as a mismatch.
            if (tbPassword.Text != tbConfirmPassword.Text)
            {
                epErrors.SetError(tbConfirmPassword, Properties.Resources.PasswordsDoNotMatch);
                bValid = false;
            }
            return bValid;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (ValidateForm())
            {
                m_UserData.UserName = tbUserName.Text.Trim();
                m_UserData.DisplayName = tbDisplayName.Text.Trim();
                string strPrimaryEmail = tbPrimaryEmail.Text.Trim();
                // Added only when missing, so saving twice with the same address does not list it
                // twice; earlier addresses stay in the list.
                if (!m_UserData.Emails.Contains(strPrimaryEmail))
                {
                    m_UserData.Emails.Add(strPrimaryEmail);
                }
                m_UserData.PrimaryEmail = strPrimaryEmail;
                // An empty password leaves the stored one unchanged.
                m_UserData.Password = tbPassword.Text;
                Policy policy = cmbPolicy.SelectedItem as Policy;
                if (policy != null)
                {
                    m_UserData.IDPolicy = policy.IDPolicy;
                }
                EncoreClientGateway gateway = cmbGateway.SelectedItem as EncoreClientGateway;
                // Example: with the default entry selected, the as-cast yields null and 0 is
                // stored; with a gateway selected, its ID is stored.
                m_UserData.IDGateway = (gateway == null) ? 0 : gateway.IDEncoreClientGateway;
                m_ifUserDataDAO.SaveUser(m_UserData);
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void tbUserName_TextChanged(object sender, EventArgs e)
        {
            // A new user's address follows the name until it is typed over.
            if (!EditMode)
            {
                // With name "jo" and account address A, the box becomes "jo.A"; each edit of the
                // name overwrites any address typed in by hand.
                tbPrimaryEmail.Text = string.Format("{0}.{1}", tbUserName.Text.Trim(), m_strAccountEmail);
            }
            UpdateCaption();
        }

        private void UpdateCaption()
        {
            // Shows the mode, the caption and the current name, in that order.
            this.Text = string.Format("{0} {1}: {2}", ModeType, Caption, tbUserName.Text);
        }
    }
}
