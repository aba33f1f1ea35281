/*
 * Lets the user create, edit or copy one ClientAlert and save it through IClientAlerts. The
 * constructors decide which alert object the form works on and whether it is in edit mode; Load
 * copies that object's values into the controls, and Save checks the recipient list, writes the
 * controls back into the same object, saves it and closes with OK. Both public constructors chain
 * to the private one, so the controls exist before any field is set.
 */
using System;
using System.Windows.Forms;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreControls;
using EncoreUtils;

namespace EncoreClientDashboard.Forms
{
    /// <summary>
    /// Adds, edits or copies a client alert: its type, the value it watches (a size, an address,
    /// a number of days, depending on the type), the cooling-off hours and who is told.
    /// </summary>
    public partial class ClientAlertEditForm : EncoreControls.EncoreEditForm
    {
        /// <summary>
        /// Receives the saved alert in btnSave_Click; must be set by a public constructor before
        /// Save is pressed.
        /// </summary>
        private IClientAlerts m_ifClientAlerts = null;
        private IUserDataDAO m_ifUserDataDAO = null;
        /// <summary>
        /// The one object Load reads from and Save writes into and passes to SaveClientAlert.
        /// </summary>
        private ClientAlert m_ClientAlert;

        public ClientAlertEditForm(IClientAlerts ifClientAlerts, IUserDataDAO ifUserDataDAO) : this()
        {
            m_ifClientAlerts = ifClientAlerts;
            m_ifUserDataDAO = ifUserDataDAO;
            // A new alert keeps the form's default mode and starts from the ClientAlert defaults
            // that Load shows.
            m_ClientAlert = new ClientAlert();
        }

        public ClientAlertEditForm(IClientAlerts ifClientAlerts, IUserDataDAO ifUserDataDAO, ClientAlert clientAlert, bool bCopy) : this()
        {
            m_ifClientAlerts = ifClientAlerts;
            m_ifUserDataDAO = ifUserDataDAO;
            if (bCopy)
            {
                // Builds a new ClientAlert from the given one and skips SetEditMode, so the form
                // stays in its default mode and the caller's object is left untouched.
                m_ClientAlert = new ClientAlert(clientAlert);
            }
            else
            {
                // The caller's own instance is changed in place when Save succeeds, so the caller
                // sees the new values without reloading.
                m_ClientAlert = clientAlert;
                SetEditMode();
            }
        }

        private ClientAlertEditForm()
        {
            InitializeComponent();
        }

        private void ClientAlertEditForm_Load(object sender, EventArgs e)
        {
            if (!DesignMode)
            {
                foreach (AlertEnum alertType in Enum.GetValues(typeof(AlertEnum)))
                {
                    cmbAlertType.Items.Add(alertType);
                }
                // The combo holds the boxed enum values added above, so setting the alert's enum
                // value selects the matching entry.
                cmbAlertType.SelectedItem = m_ClientAlert.AlertType;
                tbInfo.Text = m_ClientAlert.Info;
                cbEnabled.Checked = m_ClientAlert.Enabled;
                nudCoolingOff.SetValue(m_ClientAlert.CoolingOff);
                tbRecipients.Text = m_ClientAlert.Recipients;
                // The caption combines the base form's mode text and caption.
                this.Text = string.Format("{0} {1}", ModeType, Caption);
            }
        }

        private bool ValidateForm()
        {
            bool bValid = true;
            // Cleared first so an error from an earlier failed save disappears once the list is
            // valid.
            epErrors.SetError(tbRecipients, string.Empty);

            // At least one recipient, every one a valid address.
            string[] straRecipients = tbRecipients.Text.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (straRecipients.Length == 0)
            {
                bValid = false;
            }
            // Every entry is checked even after a failure, but only one error is shown, on the
            // whole recipients box.
            foreach (string strRecipient in straRecipients)
            {
                if (!HelperUtils.IsEmailAddress(strRecipient.Trim()))
                {
                    bValid = false;
                }
            }
            if (!bValid)
            {
                epErrors.SetError(tbRecipients, HelperStrings.EnterValidEmail);
            }
            return bValid;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (ValidateForm())
            {
                // Values are written back only after validation passes, so a failed save leaves
                // the alert unchanged.
                m_ClientAlert.AlertType = (AlertEnum)cmbAlertType.SelectedItem;
                m_ClientAlert.Info = tbInfo.Text.Trim();
                m_ClientAlert.Enabled = cbEnabled.Checked;
                // The cast from decimal drops any fraction.
                m_ClientAlert.CoolingOff = (int)nudCoolingOff.Value;
                // Stored as the trimmed text, with its separators, not as the split list.
                m_ClientAlert.Recipients = tbRecipients.Text.Trim();
                // If this call throws, DialogResult is not set and the form stays open.
                m_ifClientAlerts.SaveClientAlert(m_ClientAlert);
                DialogResult = DialogResult.OK;
                Close();
            }
        }
    }
}
