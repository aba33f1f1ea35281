using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreClientLibraryWCF;
using EncoreControls;
using EncoreUtils;
using Ixmeren.TraceLib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace EncoreClientDashboard.Forms
{
    public partial class SettingsForm : EncoreEditForm
    {
        /// <summary>
        /// Interface to the UserData DAO
        /// </summary>
        IUserDataDAO m_ifUserDataDAO;

        /// <summary>
        /// Communications with the MailSettings WCF layer of the service
        /// </summary>
        private EncoreMailSettingsClient m_Client;

        /// <summary>
        /// Communications with the MailSettings WCF layer of the service - new implementation
        /// </summary>
        private EncoreMailSettingsClientN m_ClientN;

        private GTLicence m_licence;

        /// <summary>
        /// Services selected for this client
        /// </summary>
        private EncoreServicesEnum _services;

        /// <summary>
        /// Mimic the 'no sync' option so it is no longer a cause of confusion
        /// </summary>
        private UserData _noSynchronisation = UserData.NoSynchronisation;

        /// <summary>
        /// The general options form
        /// </summary>
        /// <param name="ifUserDataDAO">Interface to the UserDataDAO</param>
        public SettingsForm(IUserDataDAO ifUserDataDAO)
        {
            InitializeComponent();

            this.m_ifUserDataDAO = ifUserDataDAO;
        }

        private void GeneralOptions_Load(object sender, EventArgs e)
        {
            // Check if the shift key is held down to show the hidden tab
            if (!ModifierKeys.HasFlag(Keys.Shift))
            {
                // Remove hidden tab
                tcSettings.TabPages.Remove(advancedTabPage);
                // The transaction control is still populated and saved while hidden, so its stored
                // value passes through unchanged.
                smtpMaxTransactionsLabel.Visible = false;
                smtpMaxTransactionsNumericUpDown.Visible = false;
            }

            // Get an instance of the WCF client
            m_Client = EncoreMailSettingsClient.GetInstance("System Settings");
            // Both clients are fetched under the same name. The licence comes from the new client
            // and all other settings come from the old one.
            m_ClientN = EncoreMailSettingsClientN.GetInstance("System Settings");

            // Subscribe to the SettingsUpdated event
            m_Client.OnSettingsUpdated += OnSettingsUpdated;

            // Reverts changes from other sections of the dashboard
            m_Client.RevertChanges();

            // Refresh the displayed values
            RefreshValues();

            // Get the licence
            m_licence = m_ClientN.GetLicence();

            // Ixmeren settings
            cbShowNotifications.Checked = Properties.Settings.Default.ShowNotifications;
            // The stored time must lie within 10 to 30 or the assignment throws.
            nudNotificationTime.Value = Properties.Settings.Default.NotificationTime;

            // Hide the Ixmeren settings
            tcSettings.TabPages.Remove(tpIxmeren);

            // Product names in the account labels are replaced only when branding defines them.
            // Otherwise the designer text stays.
            var cbm = CustomBrandingManager.GetInstance();
            if (cbm != null)
            {
                if (cbm.GTRAFTProductName != null)
                    lblRAFTAccount.Text = cbm.ChangeGTRAFTProductName(lblRAFTAccount.Text, true);
                if (cbm.GTSentinelProductName != null)
                    lblSentinelAccount.Text = cbm.ChangeGTSentinelProductName(lblSentinelAccount.Text, true);
                if (cbm.GTeNOADPlusProductName != null)
                    lblENOADPlusAccount.Text = cbm.ChangeGTeNOADPlusProductName(lblENOADPlusAccount.Text, true);
            }

            // Store services and display services
            _services = m_Client.EncoreServices;
            // This must come after GetLicence, because EnableControls reads m_licence to decide
            // whether alerts can be enabled.
            EnableControls();
        }

        /// <summary>
        /// Refreshes the values on the form
        /// </summary>
        private void RefreshValues()
        {
            // LDAP Settings
            tbLDAPServerIP.Text = m_Client.m_LDAPSettings.ServerIP;
            tbLDAPPort.Text = m_Client.m_LDAPSettings.Port.ToString();
            tbLDAPBaseDN.Text = m_Client.m_LDAPSettings.BaseDN;
            tbLDAPUsername.Text = m_Client.m_LDAPSettings.Username;
            tbLDAPPassword.Text = m_Client.m_LDAPSettings.Password;

            // Get the account details
            tbAccountID.Text = m_Client.AccountID;
            tbPassword.Text = m_Client.Password;
            tbLicenseKey.Text = m_Client.LicenseKey;
            tbAccountName.Text = m_Client.AccountName;
            tbEmailAddress.Text = m_Client.EmailAddress;
            // This fetches the licence again on every refresh, including refreshes triggered by
            // settings-updated notifications.
            tbLicenceType.Text = m_ClientN.GetLicence().LicenceName;

            // Get the port numbers
            tbPOP3Port.Text = m_Client.Pop3Port.ToString();
            tbIMAPPort.Text = m_Client.ImapPort.ToString();
            tbSMTPPort.Text = m_Client.SmtpPort.ToString();
            pop3TLSTextBox.Text = m_Client.Pop3PortTLS.ToString();
            imapTLSTextBox.Text = m_Client.ImapPortTLS.ToString();
            smtpTLSTextBox.Text = m_Client.SmtpPortTLS.ToString();
            tbWebMailPort.Text = m_Client.WebServerPort.ToString();

            // Get current SMTP Authentication
            cbEnableSmtpAuthentication.Checked = m_Client.SmtpAuthRequired;

            // Get the current maximum message size allowed
            try
            {
                // NumericUpDown throws when the value is outside 10 to 25. The catch clamps values
                // that are out of range and leaves the designer default for any other failure.
                nudSMTPMaxMessageSize.Value = m_Client.SmtpMaxMessageSize;
            }
            catch (Exception ex)
            {
                Logger.LogException(nameof(nudSMTPMaxMessageSize), ex);

                // Default to either the maximum or minimum value if this was clearly the form of the error (outside allowed range) otherwise leave as is
                if (m_Client.SmtpMaxMessageSize > nudSMTPMaxMessageSize.Maximum)
                {
                    // Example: a stored size of 40 shows as 25. Saving then writes 25 back to the
                    // client.
                    nudSMTPMaxMessageSize.Value = nudSMTPMaxMessageSize.Maximum;
                }
                else if (m_Client.SmtpMaxMessageSize < nudSMTPMaxMessageSize.Minimum)
                {
                    nudSMTPMaxMessageSize.Value = nudSMTPMaxMessageSize.Minimum;
                }
            }

            // Enable the scheduler
            cbEnableScheduler.Checked = m_Client.EnableScheduler;

            // Enable alerts
            cbEnableAlerts.Checked = m_Client.EnableAlerts;

            // Get the backup retention limit
            nudRetentionLimit.Value = m_Client.RetentionLimit;

            // Get the backup limit
            nudBackupLimit.Value = m_Client.BackupLimit;

            // Use POP3 sync with a legacy system
            cbLegacyPOP3Sync.Checked = m_Client.IxmerenPOP3Sync;

            // Clear the combobox
            cmbDefaultUsername.Items.Clear();
            cmbPostmaster.Items.Clear();
            cmbRAFTAccount.Items.Clear();
            cmbSentinelAccount.Items.Clear();
            cmbENOADPlusAccount.Items.Clear();
            cmbJournalingAccount.Items.Clear();

            // Add initial item for POP3 user selections
            cmbRAFTAccount.Items.Add(_noSynchronisation);
            cmbSentinelAccount.Items.Add(_noSynchronisation);
            cmbENOADPlusAccount.Items.Add(_noSynchronisation);

            // Get the full listing of user accounts 
            UserDataList userList = m_ifUserDataDAO.UserList;

            // Add users to select from
            foreach (UserData ud in userList)
            {
                // Add user to Combo box and save UserData object
                if (!ud.SystemUser)
                {
                    // System users are kept out of the default, postmaster and journaling choices.
                    // They are still offered for POP3 synchronisation below.
                    cmbDefaultUsername.Items.Add(ud);
                    cmbPostmaster.Items.Add(ud);
                    cmbJournalingAccount.Items.Add(ud);
                }

                // Allow the system user when selecting POP3 users only
                cmbRAFTAccount.Items.Add(ud);
                cmbSentinelAccount.Items.Add(ud);
                cmbENOADPlusAccount.Items.Add(ud);
            }

            // Find the Default and Postmaster users' UserData objects
            UserData defaultUser = null;
            UserData postmaster = null;
            UserData clientJournalingAccount = null;

            // Locate the configured default, postmaster and journaling users
            foreach (UserData ud in userList)
            {
                // Users are matched by exact UserName. If several users share a name, the last one
                // in the list wins.
                if (ud.UserName == m_Client.DefaultUserName)
                    defaultUser = ud;

                if (ud.UserName == m_Client.Postmaster)
                    postmaster = ud;

                if (ud.UserName == m_Client.ClientJournalingAccount)
                    clientJournalingAccount = ud;
            }

            // Select the users from the combo lists
            cmbDefaultUsername.SelectedItem = defaultUser;
            cmbPostmaster.SelectedItem = postmaster;
            cmbJournalingAccount.SelectedItem = clientJournalingAccount;

            // Stops empty combo-boxes after changing configuration
            if (cmbDefaultUsername.SelectedItem == null)
            {
                try
                {
                    // This throws when the list is empty, for example when every user is a system
                    // user. The exception is logged and the combo stays unselected, so
                    // ValidateSettings then blocks the save.
                    cmbDefaultUsername.SelectedIndex = 0;
                }
                catch (Exception ex)
                {
                    Logger.LogException($"{nameof(SettingsForm)}::{nameof(RefreshValues)}1", ex);
                }
            }

            if (cmbPostmaster.SelectedItem == null)
            {
                try
                {
                    cmbPostmaster.SelectedIndex = 0;
                }
                catch (Exception ex)
                {
                    Logger.LogException($"{nameof(SettingsForm)}::{nameof(RefreshValues)}2", ex);
                }
            }

            if (cmbJournalingAccount.SelectedItem == null)
            {
                try
                {
                    cmbJournalingAccount.SelectedIndex = 0;
                }
                catch (Exception ex)
                {
                    Logger.LogException($"{nameof(SettingsForm)}::{nameof(RefreshValues)}3", ex);
                }
            }

            // Lookup the assigned users for POP3 synchronisation
            UserData raftUser = userList.FindByPOP3Service(POP3Service.RAFT);
            UserData sentinelUser = userList.FindByPOP3Service(POP3Service.Sentinel);
            UserData enoadplusUser = userList.FindByPOP3Service(POP3Service.eNOAD);

            // Set the POP3 services combo box to the configured user and default option if nothing has been set
            SetPOP3ServiceCombo(cmbRAFTAccount, _noSynchronisation, raftUser);
            SetPOP3ServiceCombo(cmbSentinelAccount, _noSynchronisation, sentinelUser);
            SetPOP3ServiceCombo(cmbENOADPlusAccount, _noSynchronisation, enoadplusUser);

            // POP3 Synchronisation Settings
            serviceRestartAlertCheckBox.Checked = m_Client.ServiceRestartAlert;
            serviceRestartAlertRecipientsTextBox.Text = m_Client.ServiceRestartAlertRecipients;
            enableTLSCheckBox.Checked = m_Client.EnableTLS;
            encryptMailbagsCheckBox.Checked = m_Client.MailbagEncryption;
            enableAutoHoldCheckBox.Checked = m_Client.EnableAutoHold;

            // Client Journaling
            cbEnableJournaling.Checked = m_Client.ClientJournalingEnabled;
            // The combo's enabled state is set directly because the checkbox may not raise
            // CheckedChanged when its value does not change.
            cmbJournalingAccount.Enabled = cbEnableJournaling.Checked;
            tbJournalingExclusions.Text = m_Client.ClientJournalingExclusions;

            // Services
            cbPOP3.Checked = m_Client.EncoreServices.HasFlag(EncoreServicesEnum.POP3);
            cbSMTP.Checked = m_Client.EncoreServices.HasFlag(EncoreServicesEnum.SMTP);
            cbIMAP.Checked = m_Client.EncoreServices.HasFlag(EncoreServicesEnum.IMAP);
            cbWebMail.Checked = m_Client.EncoreServices.HasFlag(EncoreServicesEnum.Webmail);

            // Mailbag Repair
            enableMailbagRepairCheckBox.Checked = m_Client.EnableMailbagRepair;

            // Entities
            accountsTextBox.Text = string.Join(Environment.NewLine, m_Client.EncoreAllowedEntities);

            // Network credentials
            domainTextBox.Text = m_Client.NetworkDomain;
            usernameTextBox.Text = m_Client.NetworkUsername;
            passwordTextBox.Text = m_Client.NetworkPassword;

            // SMTP Transactions
            smtpMaxTransactionsNumericUpDown.SetValue(m_Client.SmtpMaxTransactions);

            // Inbox Correction
            inboxToINBOXCheckBox.Checked = m_Client.InboxToINBOX;

            // Backup Location
            backupLocation.Text = m_Client.BackupLocationDirectory;

            // Dashboard timeout settings
            nudDashboardTimeout.Value = m_Client.DashboardTimeout;
            chkDashboardTimeout.Checked = m_Client.DashboardTimeoutEnabled;
        }

        /// <summary>
        /// Sets the POP3 User account for each service based on the assigned user, otherwise sets the default option
        /// </summary>
        /// <param name="comboBox">The POP3 user/service combo box</param>
        /// <param name="noSynchronisation">The user represented as 'No Synchronisation'</param>
        /// <param name="userData">The assigned user for the service</param>
        private void SetPOP3ServiceCombo(ComboBox comboBox, UserData noSynchronisation, UserData userData)
        {
            // A null user means no account holds this service, so the no-sync entry is shown
            // instead of an empty selection.
            if (userData != null)
            {
                comboBox.SelectedItem = userData;
            }
            else
            {
                comboBox.SelectedItem = noSynchronisation;
            }
        }

        /// <summary>
        /// Once notified by the OnSettingsUpdated event, will refresh the user on their updated settings.
        /// </summary>
        private void OnSettingsUpdated()
        {
            // Ensure that we are on the dispatchers thread
            Invoke((MethodInvoker)(() =>
            {
                // Refresh the form values
                RefreshValues();
            }));
        }

        /// <summary>
        /// Performs a client side validation of the forms values and stores the settings using
        /// the EncoreMailSettingsClient class.
        /// </summary>
        /// <param name="sender">Object that instigated this event</param>
        /// <param name="e">Event arguments</param>
        private void btnSave_Click(object sender, EventArgs e)
        {
            // Only save when the settings are valid
            if (ValidateSettings())
            {
                // Unsubscribe from the SettingsUpdated event while we make changes
                m_Client.OnSettingsUpdated -= OnSettingsUpdated;

                // Set the values in the client
                m_Client.AccountID = tbAccountID.Text;
                m_Client.Password = tbPassword.Text;
                m_Client.LicenseKey = tbLicenseKey.Text;
                // Only the account name is trimmed, which matches the blank check in
                // ValidateSettings, where it is also trimmed.
                m_Client.AccountName = tbAccountName.Text.Trim();        // Trim any leading and trailing white space characters
                m_Client.EmailAddress = tbEmailAddress.Text;
                // These parses run only after ValidateSettings has passed ValidatePort on each of
                // these text boxes.
                m_Client.Pop3Port = int.Parse(tbPOP3Port.Text);
                m_Client.Pop3PortTLS = int.Parse(pop3TLSTextBox.Text);
                m_Client.ImapPort = int.Parse(tbIMAPPort.Text);
                m_Client.ImapPortTLS = int.Parse(imapTLSTextBox.Text);
                m_Client.SmtpPort = int.Parse(tbSMTPPort.Text);
                m_Client.SmtpPortTLS = int.Parse(smtpTLSTextBox.Text);
                m_Client.WebServerPort = int.Parse(tbWebMailPort.Text);
                m_Client.SmtpAuthRequired = cbEnableSmtpAuthentication.Checked;
                m_Client.SmtpMaxMessageSize = (int)nudSMTPMaxMessageSize.Value;
                m_Client.EnableScheduler = cbEnableScheduler.Checked;
                m_Client.EnableAlerts = cbEnableAlerts.Checked;
                m_Client.RetentionLimit = (int)nudRetentionLimit.Value;
                m_Client.BackupLimit = (int)nudBackupLimit.Value;
                m_Client.IxmerenPOP3Sync = cbLegacyPOP3Sync.Checked;
                m_Client.ServiceRestartAlert = serviceRestartAlertCheckBox.Checked;
                m_Client.ServiceRestartAlertRecipients = serviceRestartAlertRecipientsTextBox.Text;
                m_Client.EnableTLS = enableTLSCheckBox.Checked;
                m_Client.ClientJournalingEnabled = cbEnableJournaling.Checked;
                m_Client.ClientJournalingExclusions = tbJournalingExclusions.Text;
                m_Client.MailbagEncryption = encryptMailbagsCheckBox.Checked;
                // LDAP Settings
                m_Client.m_LDAPSettings.ServerIP = tbLDAPServerIP.Text;
                // Text that is not a whole number is stored as port 0 rather than rejected. The
                // LDAP port is not among the fields ValidateSettings checks.
                int val = (int.TryParse(tbLDAPPort.Text, out val)) ? val : 0;
                m_Client.m_LDAPSettings.Port = val;
                m_Client.m_LDAPSettings.BaseDN = tbLDAPBaseDN.Text;
                m_Client.m_LDAPSettings.Username = tbLDAPUsername.Text;
                m_Client.m_LDAPSettings.Password = tbLDAPPassword.Text;
                m_Client.EnableAutoHold = enableAutoHoldCheckBox.Checked;
                // Store which services are enabled
                m_Client.EncoreServices = _services;
                // Enable mailbag repair
                m_Client.EnableMailbagRepair = enableMailbagRepairCheckBox.Checked;

                // Store the entity connection overrides
                var linesCollection = new List<string>(accountsTextBox.Text.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
                m_Client.EncoreAllowedEntities = linesCollection;

                // Store the network credentials
                m_Client.NetworkDomain = domainTextBox.Text;
                m_Client.NetworkUsername = usernameTextBox.Text;
                m_Client.NetworkPassword = passwordTextBox.Text;

                // Store the SMTP transactions setting
                m_Client.SmtpMaxTransactions = (int)smtpMaxTransactionsNumericUpDown.Value;

                // Store the inbox correction
                m_Client.InboxToINBOX = inboxToINBOXCheckBox.Checked;

                // Store the backup location
                m_Client.BackupLocationDirectory = backupLocation.Text;

                // Store the dashboard timeout settings
                m_Client.DashboardTimeout = (int)nudDashboardTimeout.Value;
                m_Client.DashboardTimeoutEnabled = chkDashboardTimeout.Checked;

                // Save the changes
                m_Client.SaveChanges();

                // Store the current notification settings
                Properties.Settings.Default.ShowNotifications = cbShowNotifications.Checked;
                // The notification settings exist only in local user settings. The dashboard
                // timeout is written both to the service and locally.
                Properties.Settings.Default.NotificationTime = (int)nudNotificationTime.Value;
                Properties.Settings.Default.DashboardTimeout = (int)nudDashboardTimeout.Value;
                Properties.Settings.Default.DashboardTimeoutEnabled = chkDashboardTimeout.Checked;
                // Local settings are saved after SaveChanges, so if the service save throws,
                // nothing is stored locally.
                Properties.Settings.Default.Save();

                // Update the users assigned to the POP3 services
                UpdatePOP3Users();
            }
            else // Settings area invalid
            {
                // The Save button's DialogResult is OK, so the click would close the dialog
                // anyway. Setting None here keeps the form open so the user can correct the fields
                // flagged by the error provider.
                DialogResult = DialogResult.None;           // Change the result so we do not exit on validation errors!
            }
        }

        /// <summary>
        /// Updates the POP3 users on each POP3 service and if necessary removes them from a previous service
        /// </summary>
        private void UpdatePOP3Users()
        {
            // The list is read again after SaveChanges so the current owner of each service
            // reflects stored data rather than what the form showed at load.
            UserDataList userList = m_ifUserDataDAO.UserList;
            UserData selectedRAFTsUser = cmbRAFTAccount.SelectedItem as UserData;
            UserData selectedSentinelsUser = cmbSentinelAccount.SelectedItem as UserData;
            UserData selectedENOADPlussUser = cmbENOADPlusAccount.SelectedItem as UserData;

            UserData currentUserForRAFT = userList.FindByPOP3Service(POP3Service.RAFT);
            UserData currentUserForSentinel = userList.FindByPOP3Service(POP3Service.Sentinel);
            UserData currentUserForENOADPlus = userList.FindByPOP3Service(POP3Service.eNOAD);

            UpdateUserPOP3Service(selectedRAFTsUser, currentUserForRAFT, POP3Service.RAFT);
            UpdateUserPOP3Service(selectedSentinelsUser, currentUserForSentinel, POP3Service.Sentinel);
            UpdateUserPOP3Service(selectedENOADPlussUser, currentUserForENOADPlus, POP3Service.eNOAD);
        }

        /// <summary>
        /// Updates an individual user and removes the POP3 service from the original user
        /// </summary>
        /// <param name="selectedUser">The user from the POP3 services dropdown</param>
        /// <param name="currentUser">The user from the POP3 service list</param>
        /// <param name="pop3Service">The service being updated such as RAFT or Sentinel</param>
        private void UpdateUserPOP3Service(UserData selectedUser, UserData currentUser, POP3Service pop3Service)
        {
            // Only save if they are different
            if (currentUser != selectedUser)
            {
                // Remove the POP3 service from the currently selected user. The holder is read
                // again, as the save for an earlier service may have moved this one to it.
                currentUser = m_ifUserDataDAO.UserList.FindByPOP3Service(pop3Service);
                if (currentUser != null && currentUser != _noSynchronisation)
                {
                    // Each service is held by one user: the previous holder is cleared and saved
                    // before the new one is assigned. Users are compared by reference, so
                    // reselecting the same object saves nothing.
                    currentUser.LegacyPOP3Service = POP3Service.None;
                    m_ifUserDataDAO.SaveUser(currentUser);
                }

                // Store the new POP3 service on the selected user
                if (selectedUser != _noSynchronisation)
                {
                    // Choosing the no-sync entry only clears the old holder. Nothing is assigned.
                    selectedUser.LegacyPOP3Service = pop3Service;
                    m_ifUserDataDAO.SaveUser(selectedUser);
                } 
            }
        }

        /// <summary>
        /// Performs a general validation of the options forms values on the client side.
        /// </summary>
        /// <returns>True for success else false</returns>
        private bool ValidateSettings()
        {
            // Assume success
            bool success = true;

            // Reset the error providers
            epErrors.SetError(tbEmailAddress, string.Empty);
            // Every message is cleared first so errors from an earlier attempt do not linger once
            // fixed.
            epErrors.SetError(cmbDefaultUsername, string.Empty);
            epErrors.SetError(cmbPostmaster, string.Empty);
            epErrors.SetError(cmbJournalingAccount, string.Empty);
            epErrors.SetError(tbPassword, string.Empty);
            epErrors.SetError(tbAccountName, string.Empty);
            epErrors.SetError(tbPOP3Port, string.Empty);
            epErrors.SetError(tbSMTPPort, string.Empty);
            epErrors.SetError(tbIMAPPort, string.Empty);
            epErrors.SetError(pop3TLSTextBox, string.Empty);
            epErrors.SetError(smtpTLSTextBox, string.Empty);
            epErrors.SetError(imapTLSTextBox, string.Empty);
            epErrors.SetError(tbWebMailPort, string.Empty);
            epErrors.SetError(backupLocation, string.Empty);
            epErrors.SetError(domainTextBox, string.Empty);

            if (cmbDefaultUsername.SelectedIndex < 0)
            {
                epErrors.SetError(cmbDefaultUsername, HelperStrings.SelectDefaultUser);
                // Each failing check switches to its own tab. The last failure checked decides
                // which tab ends up visible.
                tcSettings.SelectedTab = tpGeneral;
                success = false;
            }
            if (cmbPostmaster.SelectedIndex < 0)
            {
                epErrors.SetError(cmbPostmaster, HelperStrings.SelectPostmaster);
                tcSettings.SelectedTab = tpGeneral;
                success = false;
            }
            if (cmbJournalingAccount.SelectedIndex < 0)
            {
                epErrors.SetError(cmbJournalingAccount, HelperStrings.SelectJournalingAccount);
                tcSettings.SelectedTab = tpGeneral;
                success = false;
            }

            // Ensure the email address is valid
            if (!HelperUtils.IsEmailAddress(tbEmailAddress.Text))
            {
                epErrors.SetError(tbEmailAddress, HelperStrings.EnterValidEmail);
                tcSettings.SelectedTab = tpAccount;
                success = false;
            }

            // Validate the AccountID section
            success &= ValidateAccountID();

            // Validate the LicenseKey section
            success &= ValidateLicenseKey();

            // Check that the password length is at least 6
            if (tbPassword.Text.Length < 6)
            {
                epErrors.SetError(tbPassword, HelperStrings.PasswordLength);
                tcSettings.SelectedTab = tpAccount;
                success = false;
            }

            // Check that we have entered a value into the account name field
            if (tbAccountName.Text.Trim() == String.Empty)
            {
                epErrors.SetError(tbAccountName, HelperStrings.AccountNameBlank);
                tcSettings.SelectedTab = tpAccount;
                success = false;
            }

            // Validate the POP3 Port Number
            if (!HelperUtils.ValidatePort(tbPOP3Port.Text))
            {
                epErrors.SetError(tbPOP3Port, HelperStrings.PortInvalid);
                tcSettings.SelectedTab = tpPorts;
                success = false;
            }

            // Validate the SMTP Port Number
            if (!HelperUtils.ValidatePort(tbSMTPPort.Text))
            {
                epErrors.SetError(tbSMTPPort, HelperStrings.PortInvalid);
                tcSettings.SelectedTab = tpPorts;
                success = false;
            }

            // Validate the IMAP Port Number
            if (!HelperUtils.ValidatePort(tbIMAPPort.Text))
            {
                epErrors.SetError(tbIMAPPort, HelperStrings.PortInvalid);
                tcSettings.SelectedTab = tpPorts;
                success = false;
            }

            // Validate the POP3TLS Port Number
            if (!HelperUtils.ValidatePort(pop3TLSTextBox.Text))
            {
                epErrors.SetError(pop3TLSTextBox, HelperStrings.PortInvalid);
                tcSettings.SelectedTab = tpPorts;
                success = false;
            }

            // Validate the SMTPTLS Port Number
            if (!HelperUtils.ValidatePort(smtpTLSTextBox.Text))
            {
                epErrors.SetError(smtpTLSTextBox, HelperStrings.PortInvalid);
                tcSettings.SelectedTab = tpPorts;
                success = false;
            }

            // Validate the IMAPTLS Port Number
            if (!HelperUtils.ValidatePort(imapTLSTextBox.Text))
            {
                epErrors.SetError(imapTLSTextBox, HelperStrings.PortInvalid);
                tcSettings.SelectedTab = tpPorts;
                success = false;
            }

            // Validate the WebMail Port Number
            if (!HelperUtils.ValidatePort(tbWebMailPort.Text))
            {
                epErrors.SetError(tbWebMailPort, HelperStrings.PortInvalid);
                tcSettings.SelectedTab = tpPorts;
                success = false;
            }

            // Check a file directory has been set for backups
            if (string.IsNullOrWhiteSpace(backupLocation.Text))
            {
                epErrors.SetError(backupLocation, HelperStrings.EmptyBackupLocation);
                tcSettings.SelectedTab = tpMaintenance;
                success = false;
            }

            // If we are still successful we need to perform some other checks!
            if (success)
            {
                // Check that the port numbers are different!
                int requiredSize = 4;
                // Ports are compared as raw text, so "25" and "025" count as different entries.
                // Example: POP3 110, IMAP 143, SMTP 25, WebMail 110 gives a set of 3, below the
                // required 4, so the entries are reported as duplicated.
                var ports = new HashSet<string>
                {
                    tbPOP3Port.Text,
                    tbIMAPPort.Text,
                    tbSMTPPort.Text,
                    tbWebMailPort.Text
                };

                // Cater for the TLS ports too
                if (enableTLSCheckBox.Checked)
                {
                    // With TLS switched on in this dialog, seven distinct texts are required.
                    requiredSize = 7;
                    ports.Add(pop3TLSTextBox.Text);
                    ports.Add(imapTLSTextBox.Text);
                    ports.Add(smtpTLSTextBox.Text);
                }

                // If not the correct size then at least one port is duplicated
                if (ports.Count < requiredSize)
                {
                    tcSettings.SelectedTab = tpPorts;
                    success = false;

                    // Apply the message to all ports
                    var portMessage = Properties.Resources.PortDuplicated;
                    // A duplicate cannot be traced to one box from the set's count alone, so every
                    // port box gets the message.
                    epErrors.SetError(tbPOP3Port, portMessage);
                    epErrors.SetError(tbIMAPPort, portMessage);
                    epErrors.SetError(tbSMTPPort, portMessage);
                    epErrors.SetError(tbWebMailPort, portMessage);
                    if (enableTLSCheckBox.Checked)
                    {
                        // Also apply the message to all the TLS ports
                        epErrors.SetError(pop3TLSTextBox, portMessage);
                        epErrors.SetError(imapTLSTextBox, portMessage);
                        epErrors.SetError(smtpTLSTextBox, portMessage);
                    }
                }
            } // if we are still successful

            // Return the result
            return success;
        }

        /// <summary>
        /// Validates the license key field ensuring it is of the correct format.
        /// </summary>
        /// <returns>True for success else false</returns>
        private bool ValidateLicenseKey()
        {
            // Assume success
            bool success = true;

            // Reset the error provider
            epErrors.SetError(tbLicenseKey, String.Empty);

            // Check the license key entered
            ClientDetails cd = new ClientDetails { LicenseKey = tbLicenseKey.Text, AccountID = tbAccountID.Text };
            // The key is checked together with the account ID. A key that is valid for another ID
            // still fails.
            if (!cd.ValidLicenseKey)
            {
                epErrors.SetError(tbLicenseKey, HelperStrings.InvalidLicenceKey);
                success = false;
            }

            // Send back the result
            return success;
        }

        /// <summary>
        /// Sets the default username ready for processing when the user commits the changes.
        /// </summary>
        /// <param name="sender">Object that instigated this event</param>
        /// <param name="e">Event arguments</param>
        private void cmbDefaultUsername_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Get the selected UserData object
            UserData ud = cmbDefaultUsername.SelectedItem as UserData;

            // Store in the client
            m_Client.DefaultUserName = ud.UserName;
        }

        /// <summary>
        /// Sets the postmaster username ready for processing when the user commits the changes.
        /// </summary>
        /// <param name="sender">Object that instigated this event</param>
        /// <param name="e">Event arguments</param>
        private void cmbPostmaster_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Get the selected UserData object
            UserData ud = cmbPostmaster.SelectedItem as UserData;

            // Store in the client
            m_Client.Postmaster = ud.UserName;
        }

        /// <summary>
        /// Sets the journaling username ready for processing when the user commits the changes.
        /// </summary>
        /// <param name="sender">Object that instigated this event</param>
        /// <param name="e">Event arguments</param>
        private void cmbJournalingAccount_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Get the selected UserData object
            UserData ud = cmbJournalingAccount.SelectedItem as UserData;

            // Store in the client
            m_Client.ClientJournalingAccount = ud.UserName;
        }

        /// <summary>
        /// Event that fires that we wish to validate a field.
        /// </summary>
        /// <param name="sender">Object that instigated this event</param>
        /// <param name="e">Event arguments</param>
        private void tbAccountID_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Do the validation
            ValidateAccountID();
        }

        /// <summary>
        /// Performs a validation on the mailbag account ID
        /// </summary>
        /// <returns>True for success else false</returns>
        private bool ValidateAccountID()
        {
            // Assume success
            bool success = true;

            // Reset the error provider
            epErrors.SetError(tbAccountID, String.Empty);

            // Check that we have entered a value of 10 chars into the account id text box
            if (tbAccountID.Text.Length < tbAccountID.MaxLength)
            {
                // MaxLength is 10 in the designer, so the ID must be exactly 10 characters. Typing
                // cannot exceed MaxLength.
                epErrors.SetError(tbAccountID, HelperStrings.ClientAccountIDLength);
                success = false;
            }

            // Return the result
            return success;
        }

        /// <summary>
        /// Checks that only alpha-numeric characters are entered into the mailbag account id
        /// </summary>
        /// <param name="sender">Object that instigated this event</param>
        /// <param name="e">Event arguments</param>
        private void tbAccountID_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Setting Handled to true drops the typed character before it reaches the box. Pasted
            // text does not raise KeyPress.
            e.Handled = HelperUtils.AlphaNumericValidate(e.KeyChar);
        }

        private void EnableControls()
        {
            // The notification time can be edited only while notifications are shown.
            nudNotificationTime.Enabled = cbShowNotifications.Checked;

            // Can't turn on alerts without a licence
            cbEnableAlerts.Enabled = m_licence.Alerts;

            // Enable and disable the TLS Ports
            EnableTLSPorts();
        }

        /// <summary>
        /// This handler is wired to the notifications checkbox's CheckedChanged. It re-evaluates
        /// every dependent control.
        /// </summary>
        private void Click_Handler(object sender, EventArgs e)
        {
            EnableControls();
        }

        private void cbLegacyPOP3Sync_CheckedChanged(object sender, EventArgs e)
        {
            // The account labels and combos follow the sync checkbox.
            lblRAFTAccount.Enabled = cbLegacyPOP3Sync.Checked;
            cmbRAFTAccount.Enabled = cbLegacyPOP3Sync.Checked;
            lblSentinelAccount.Enabled = cbLegacyPOP3Sync.Checked;
            cmbSentinelAccount.Enabled = cbLegacyPOP3Sync.Checked;
            lblENOADPlusAccount.Enabled = cbLegacyPOP3Sync.Checked;
            cmbENOADPlusAccount.Enabled = cbLegacyPOP3Sync.Checked;
        }

        private void alertOnServiceFailCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Recipients can be edited only while restart alerts are on.
            serviceRestartAlertRecipientsTextBox.Enabled = serviceRestartAlertCheckBox.Checked;
        }

        private void btnShowLDAPPassword_Click(object sender, EventArgs e)
        {
            // Change the appearance of the Password field
            if (tbLDAPPassword.UseSystemPasswordChar)
            {
                // The button text names the action that the next click performs.
                tbLDAPPassword.UseSystemPasswordChar = false;
                btnShowLDAPPassword.Text = "Hide";
            }
            else
            {
                tbLDAPPassword.UseSystemPasswordChar = true;
                btnShowLDAPPassword.Text = "Show";
            }
        }

        private void btnShowAccountPassword_Click(object sender, EventArgs e)
        {
            // Change the appearance of the Password field
            if (tbPassword.UseSystemPasswordChar)
            {
                tbPassword.UseSystemPasswordChar = false;
                btnShowAccountPassword.Text = "Hide";
            }
            else
            {
                tbPassword.UseSystemPasswordChar = true;
                btnShowAccountPassword.Text = "Show";
            }
        }

        private void encoreSettingsCheckedChanged(object sender, EventArgs e)
        {
            // Cast to get the reference
            var check = sender as CheckBox;
            if (check != null)
            {
                // Use the select control to determine which enum to toggle
                var change = EncoreServicesEnum.None; // <= will be ignored
                // One handler serves all four service checkboxes. The sender picks the flag to
                // toggle.
                if (check == cbPOP3)
                {
                    change = EncoreServicesEnum.POP3;
                }
                else if (check == cbSMTP)
                {
                    change = EncoreServicesEnum.SMTP;
                }
                else if (check == cbIMAP)
                {
                    change = EncoreServicesEnum.IMAP;
                }
                else if (check == cbWebMail)
                {
                    change = EncoreServicesEnum.Webmail;
                }

                // Update the services enumeration flags
                if (change != EncoreServicesEnum.None)
                {
                    if (check.Checked)
                    {
                        // Add service
                        _services |= change;
                    }
                    else
                    {
                        // Remove service
                        _services &= ~change;
                    }
                }
            }
        }

        private void cbEnableJournaling_CheckedChanged(object sender, EventArgs e)
        {
            cmbJournalingAccount.Enabled = cbEnableJournaling.Checked;
        }

        private void enableTLSCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            EnableTLSPorts();
        }

        /// <summary>
        /// The TLS port boxes follow the checkbox, as does the duplicate check.
        /// </summary>
        private void EnableTLSPorts()
        {
            bool enable = enableTLSCheckBox.Checked;
            pop3TLSTextBox.Enabled = enable;
            imapTLSTextBox.Enabled = enable;
            smtpTLSTextBox.Enabled = enable;
        }

        private void showPasswordButton_Click(object sender, EventArgs e)
        {
            // Change the appearance of the Password field
            if (passwordTextBox.UseSystemPasswordChar)
            {
                passwordTextBox.UseSystemPasswordChar = false;
                showPasswordButton.Text = "Hide";
            }
            else
            {
                passwordTextBox.UseSystemPasswordChar = true;
                showPasswordButton.Text = "Show";
            }
        }

        private void backupLocationButton_Click(object sender, EventArgs e)
        {
            if (backupLocationBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                // The box is read-only, so this dialog is the only way to change the location.
                // Cancelling keeps the previous path.
                backupLocation.Text = backupLocationBrowserDialog.SelectedPath;
            }
        }

    }
}
