/*
 * Runs a step-by-step wizard that finds a GTIxmeren instance, either by discovery or from an
 * address and port the user types and tests. It then shows the chosen account, address and port,
 * lets the user assign user accounts to three legacy POP3 services, and on Finish writes
 * everything through the two data objects passed to the constructor. The _currentPanel field holds
 * the current step. Next, Back and Finish change it and call UpdateControls, which shows one panel
 * and sets the buttons for that step. Values found along the way are kept in _account, _address
 * and _port until Finish stores them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EncoreClientLibrary.Interfaces;
using EncoreControls;
using EncoreClientLibrary.Types;

namespace EncoreClientDashboard.Forms
{
    public partial class IxmerenConfiguration : EncoreEditForm
    {
        /// <summary>
        /// Wizard steps in the order the user normally meets them; Searching is only shown while
        /// discovery runs, and Manual and Multiple are alternative outcomes of that search.
        /// </summary>
        private enum ConfigurationPanel
        {
            Start,
            Searching,
            Manual,
            Multiple,
            IxmerenSettings,
            LegacySettings
        };

        #region Private members

        /// <summary>
        /// Both data objects are set only by the public constructor; the private one leaves them
        /// null, and most steps after Start call into them.
        /// </summary>
        IMailSettingsDAO _clientMailSettings = null;
        IUserDataDAO _clientUserData = null;
        private ConfigurationPanel _currentPanel = ConfigurationPanel.Start;
        /// <summary>
        /// Filled by a single tested discovery result or a list selection; the manual test sets
        /// only _address and _port, so _account keeps whatever it held before.
        /// </summary>
        private string _account = null;
        private string _address = null;
        /// <summary>
        /// Stays 0 until a search or test succeeds, so the settings step would show "0" if reached
        /// without one.
        /// </summary>
        private int _port;

        #endregion

        /// <summary>
        /// Chains to the private constructor so InitializeComponent builds the controls before the
        /// data objects are stored.
        /// </summary>
        public IxmerenConfiguration(IMailSettingsDAO clientMailSettings, IUserDataDAO clientUserData)
            : this()
        {
            _clientMailSettings = clientMailSettings;
            _clientUserData = clientUserData;
        }

        private IxmerenConfiguration()
        {
            InitializeComponent();
        }

        #region Form overrides

        /// <summary>
        /// The designer spreads the six panels over a large surface so each can be edited. At run
        /// time the form shrinks to its minimum size and stacks every panel on pnlStart's spot, so
        /// only visibility decides which step is seen. DesignMode skips this so the designer layout
        /// stays intact.
        /// </summary>
        private void IxmerenConfiguration_Load(object sender, EventArgs e)
        {
            if (!DesignMode)
            {
                Size = MinimumSize;
                pnlSearching.Location = pnlStart.Location;
                pnlManual.Location = pnlStart.Location;
                pnlMultiple.Location = pnlStart.Location;
                pnlIxmerenSettings.Location = pnlStart.Location;
                pnlLegacySettings.Location = pnlStart.Location;
                UpdateControls();
            }
        }

        #endregion

        #region Update controls

        /// <summary>
        /// Each branch sets the Visible flag of all six panels, not just the new one, so exactly
        /// one step is shown whichever step came before.
        /// </summary>
        private void UpdateControls()
        {
            switch (_currentPanel)
            {
                case ConfigurationPanel.Start:
                    UpdateControlsStartPanel();
                    break;
                case ConfigurationPanel.Searching:
                    UpdateControlsSearchingPanel();
                    break;
                case ConfigurationPanel.Manual:
                    UpdateControlsManualPanel();
                    break;
                case ConfigurationPanel.Multiple:
                    UpdateControlsMultiplePanel();
                    break;
                case ConfigurationPanel.IxmerenSettings:
                    UpdateControlsIxmerenSettingsPanel();
                    break;
                case ConfigurationPanel.LegacySettings:
                    UpdateControlsLegacySettingsPanel();
                    break;
            }
        }

        private void UpdateControlsStartPanel()
        {
            pnlStart.Visible = true;
            pnlSearching.Visible = false;
            pnlManual.Visible = false;
            pnlMultiple.Visible = false;
            pnlIxmerenSettings.Visible = false;
            pnlLegacySettings.Visible = false;

            btnBack.Enabled = false;
            btnNext.Enabled = true;
            // btnFinish and btnCancel sit at the same point on the form, so each step shows one of
            // them and hides the other.
            btnFinish.Visible = false;
            btnCancel.Visible = true;
        }

        private void UpdateControlsSearchingPanel()
        {
            pnlStart.Visible = false;
            pnlSearching.Visible = true;
            pnlManual.Visible = false;
            pnlMultiple.Visible = false;
            pnlIxmerenSettings.Visible = false;
            pnlLegacySettings.Visible = false;

            // Back and Next are disabled while discovery blocks, so no second search or step
            // change can start from this panel.
            btnBack.Enabled = false;
            btnNext.Enabled = false;
            btnFinish.Visible = false;
            btnCancel.Visible = true;
        }

        private void UpdateControlsManualPanel()
        {
            pnlStart.Visible = false;
            pnlSearching.Visible = false;
            pnlManual.Visible = true;
            pnlMultiple.Visible = false;
            pnlIxmerenSettings.Visible = false;
            pnlLegacySettings.Visible = false;

            btnBack.Enabled = true;
            btnNext.Enabled = true;
            btnFinish.Visible = false;
            btnCancel.Visible = true;
        }

        private void UpdateControlsMultiplePanel()
        {
            pnlStart.Visible = false;
            pnlSearching.Visible = false;
            pnlManual.Visible = false;
            pnlMultiple.Visible = true;
            pnlIxmerenSettings.Visible = false;
            pnlLegacySettings.Visible = false;

            btnBack.Enabled = true;
            btnNext.Enabled = true;
            btnFinish.Visible = false;
            btnCancel.Visible = true;
        }

        private void UpdateControlsIxmerenSettingsPanel()
        {
            pnlStart.Visible = false;
            pnlSearching.Visible = false;
            pnlManual.Visible = false;
            pnlMultiple.Visible = false;
            pnlIxmerenSettings.Visible = true;
            pnlLegacySettings.Visible = false;

            btnBack.Enabled = true;
            btnNext.Enabled = true;
            btnFinish.Visible = false;
            // From here on Cancel is hidden, leaving only Back, and later Finish, to leave this
            // part of the wizard.
            btnCancel.Visible = false;

            // The labels are refreshed on every visit, so a different instance picked after going
            // Back shows its own values.
            lblIxmerenAccountValue.Text = _account;
            lblIxmerenAddressValue.Text = _address;
            lblIxmerenPortValue.Text = _port.ToString();
        }

        /// <summary>
        /// The three combos are cleared and rebuilt on each visit, so moving Back and Next again
        /// neither duplicates entries nor keeps an earlier unsaved choice.
        /// </summary>
        private void UpdateControlsLegacySettingsPanel()
        {
            pnlStart.Visible = false;
            pnlSearching.Visible = false;
            pnlManual.Visible = false;
            pnlMultiple.Visible = false;
            pnlIxmerenSettings.Visible = false;
            pnlLegacySettings.Visible = true;

            btnBack.Enabled = true;
            btnNext.Enabled = false;
            btnFinish.Visible = true;
            btnCancel.Visible = false;

            // Populate methods with user accounts
            cmbRAFTAccount.Items.Clear();
            cmbSentinelAccount.Items.Clear();
            cmbENOADPlusAccount.Items.Clear();

            // Always allow user to set a POP service to "- no synchronisation -"
            cmbRAFTAccount.Items.Add(_noSynchronisation);
            cmbSentinelAccount.Items.Add(_noSynchronisation);
            cmbENOADPlusAccount.Items.Add(_noSynchronisation);

            // Now populate the combo's with the user accounts
            UserDataList users = _clientUserData.UserList;
            // Every user is added to all three combos, so one account may be picked for more than
            // one service.
            foreach (UserData userData in users)
            {
                cmbRAFTAccount.Items.Add(userData);
                cmbSentinelAccount.Items.Add(userData);
                cmbENOADPlusAccount.Items.Add(userData);
            }

            // See if we can find the POP3 users based upon service
            UserData rafPop3User = users.FindByPOP3Service(POP3Service.RAFT);
            // The stored service assignment wins. Only when no user holds the service is a user
            // with the matching fixed username proposed instead, for example a user named "raft"
            // for RAFT.
            if (rafPop3User == null) // Do it on username
            {
                rafPop3User = users.FindByUsername("raft");
            }
            UserData nod32Pop3User = users.FindByPOP3Service(POP3Service.Sentinel);
            if (nod32Pop3User == null) // Do it on username
            {
                nod32Pop3User = users.FindByUsername("nod32");
            }
            UserData enoad32Pop3User = users.FindByPOP3Service(POP3Service.eNOAD);
            if (enoad32Pop3User == null) // Do it on username
            {
                enoad32Pop3User = users.FindByUsername("enoad");
            }

            // Set the combo's based upon the POP3 service
            SetPOP3ServiceCombo(cmbRAFTAccount, rafPop3User);
            SetPOP3ServiceCombo(cmbSentinelAccount, nod32Pop3User);
            SetPOP3ServiceCombo(cmbENOADPlusAccount, enoad32Pop3User);
        }

        #endregion

        #region Methods

        /// <summary>
        /// The shared "no synchronisation" entry; SetPOP3ServiceCombo selects it and
        /// UpdateUserPOP3Service compares against it to tell "nobody" apart from a real user.
        /// </summary>
        UserData _noSynchronisation = UserData.NoSynchronisation;
        /// <summary>
        /// Select the user account in the combobox
        /// </summary>
        private void SetPOP3ServiceCombo(ComboBox comboBox, UserData userData)
        {
            // A null user means no match was found, so the combo falls back to the "no
            // synchronisation" entry rather than leaving nothing selected.
            if (userData != null)
            {
                comboBox.SelectedItem = userData;
            }
            else
            {
                comboBox.SelectedItem = _noSynchronisation;
            }
        }

        /// <summary>
        /// Search for running GTIxmeren instances
        /// </summary>
        private void SearchIxmeren()
        {
            List<IxmerenInstance> discovered = _clientMailSettings.DiscoverIxmeren();

            // Zero results go to manual entry. One result is tested before it is accepted, and a
            // failed test goes to manual entry with the failure message already shown. Several
            // results are listed untested for the user to choose.
            if (discovered.Count == 0)
            {
                _currentPanel = ConfigurationPanel.Manual;
            }
            else if (discovered.Count == 1)
            {
                if (_clientMailSettings.TestIxmeren(discovered[0].Address, discovered[0].Port))
                {
                    _account = discovered[0].Account;
                    _address = discovered[0].Address;
                    _port = discovered[0].Port;
                    _currentPanel = ConfigurationPanel.IxmerenSettings;
                }
                else
                {
                    _currentPanel = ConfigurationPanel.Manual;
                    lblTestUnsuccessful.Visible = true;
                }
            }
            else if (discovered.Count > 1)
            {
                _currentPanel = ConfigurationPanel.Multiple;

                // Copy instances to list view
                encoreListView1.Items.Clear();
                foreach (IxmerenInstance instance in discovered)
                {
                    ListViewItem item = new ListViewItem(instance.Account);
                    item.SubItems.Add(instance.Address);
                    item.SubItems.Add(instance.Port.ToString());
                    // The instance itself is kept in the item's Tag, which HandleNext reads back
                    // through SelectedItemTag when the user confirms a row.
                    item.Tag = instance;
                    encoreListView1.Items.Add(item);
                }
                encoreListView1.ResizeColumns();
            }
            // Update controls
            UpdateControls();
        }

        /// <summary>
        /// Test manually entered Ixmeren Address and Port
        /// </summary>
        private void ManualTestIxmeren()
        {
            // Hides a failure message left by SearchIxmeren or an earlier attempt, so it reappears
            // only if this test fails.
            lblTestUnsuccessful.Visible = false;
            // nudIxmerenPort is limited to 1 to 65535, so the decimal always fits in the int cast.
            if (_clientMailSettings.TestIxmeren(tbIxmerenAddress.Text, (int)nudIxmerenPort.Value))
            {
                _address = tbIxmerenAddress.Text;
                _port = (int)nudIxmerenPort.Value;
                // Only a successful test moves the wizard on; a failed one leaves the user on
                // Manual to edit and press Next again.
                _currentPanel = ConfigurationPanel.IxmerenSettings;
                UpdateControls();
                return;
            }
            lblTestUnsuccessful.Visible = true;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Move to next page in wizard
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            HandleNext();
        }

        /// <summary>
        /// Searching and LegacySettings have no case here; Next is disabled on both, so pressing it
        /// there does nothing.
        /// </summary>
        private void HandleNext()
        {
            switch (_currentPanel)
            {
                case ConfigurationPanel.Start:
                    // The searching panel is shown before SearchIxmeren because discovery runs on
                    // the UI thread and blocks until it returns.
                    _currentPanel = ConfigurationPanel.Searching;
                    UpdateControls();
                    // SearchIxmeren sets the next step itself and calls UpdateControls, so no
                    // refresh is needed after it.
                    SearchIxmeren();
                    break;
                case ConfigurationPanel.Manual:
                    ManualTestIxmeren();
                    break;
                case ConfigurationPanel.Multiple:
                    // The prompt is hidden first and shown again only if nothing is selected, so
                    // it does not stay after a valid choice.
                    lblSelectIxmeren.Visible = false;
                    if (encoreListView1.SelectedItemTag != null)
                    {
                        IxmerenInstance instance = encoreListView1.SelectedItemTag as IxmerenInstance;
                        _account = instance.Account;
                        _address = instance.Address;
                        _port = instance.Port;
                        _currentPanel = ConfigurationPanel.IxmerenSettings;
                        UpdateControls();
                    }
                    else
                    {
                        lblSelectIxmeren.Visible = true;
                    }
                    break;
                case ConfigurationPanel.IxmerenSettings:
                    _currentPanel = ConfigurationPanel.LegacySettings;
                    UpdateControls();
                    break;
            }
        }

        /// <summary>
        /// Move to previous page in wizard
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            HandleBack();
        }

        /// <summary>
        /// Every later step returns straight to Start, so pressing Next again repeats discovery
        /// from scratch. Start and Searching have Back disabled.
        /// </summary>
        private void HandleBack()
        {
            switch (_currentPanel)
            {
                case ConfigurationPanel.Manual:
                case ConfigurationPanel.Multiple:
                case ConfigurationPanel.IxmerenSettings:
                case ConfigurationPanel.LegacySettings:
                    _currentPanel = ConfigurationPanel.Start;
                    UpdateControls();
                    break;
            }
        }

        /// <summary>
        /// Finish the configuration wizard
        /// </summary>
        private void btnFinish_Click(object sender, EventArgs e)
        {
            HandleFinish();
        }

        /// <summary>
        /// Finish is visible only on LegacySettings, and the switch repeats that rule. Because the
        /// button's DialogResult is OK, a modal form closes after this handler returns.
        /// </summary>
        private void HandleFinish()
        {
            switch (_currentPanel)
            {
                case ConfigurationPanel.LegacySettings:
                    ConfigureIxmeren();
                    break;
            }
        }

        private void ConfigureIxmeren()
        {
            UserDataList users = _clientUserData.UserList;

            // See which user accounts have been selected for POP3 services
            UserData selectedRafPop3User = cmbRAFTAccount.SelectedItem as UserData;
            UserData selectedNod32Pop3User = cmbSentinelAccount.SelectedItem as UserData;
            UserData selectedENOADPop3User = cmbENOADPlusAccount.SelectedItem as UserData;

            // Find the current POP3 users for the services
            UserData rafPop3User = users.FindByPOP3Service(POP3Service.RAFT);
            UserData nod32Pop3User = users.FindByPOP3Service(POP3Service.Sentinel);
            UserData enoadpPop3User = users.FindByPOP3Service(POP3Service.eNOAD);

            // Update the users POP3 service with the user selection
            UpdateUserPOP3Service(selectedRafPop3User, rafPop3User, POP3Service.RAFT);
            UpdateUserPOP3Service(selectedNod32Pop3User, nod32Pop3User, POP3Service.Sentinel);
            UpdateUserPOP3Service(selectedENOADPop3User, enoadpPop3User, POP3Service.eNOAD);

            // Prevent database version changes for settings
            _clientMailSettings.SuppressDBVersionChange();
            // Record the settings for Ixmeren
            _clientMailSettings.SetIxmerenAddress(_address);
            _clientMailSettings.SetIxmerenPort(_port);
            _clientMailSettings.SetIxmerenPOP3Sync(cbLegacyPOP3.Checked);
            // Enable Ixmeren
            _clientMailSettings.SetIxmerenEnabled(true);
            // Allow database version changes for settings
            _clientMailSettings.EnableDBVersionChange();
        }

        /// <summary>
        /// Moves one service from its current holder to the selected user. For example, if RAFT is
        /// held by user A and B is chosen, A is set to None and saved, then B is set to RAFT and
        /// saved. If the same user is chosen, nothing is saved. If "no synchronisation" is chosen,
        /// only A is cleared. If no one held the service, only B is set.
        /// </summary>
        private void UpdateUserPOP3Service(UserData selectedUser, UserData currentUser, POP3Service pop3Service)
        {
            if (currentUser != selectedUser)
            {
                // Remove service for current user
                if ((currentUser != null) && (currentUser != _noSynchronisation))
                {
                    currentUser.LegacyPOP3Service = POP3Service.None;
                    _clientUserData.SaveUser(currentUser);
                }
                // Set service for new user
                if (selectedUser != _noSynchronisation)
                {
                    selectedUser.LegacyPOP3Service = pop3Service;
                    _clientUserData.SaveUser(selectedUser);
                }
            }
        }

        /// <summary>
        /// Enables or disables the three account labels and combos together with the checkbox. The
        /// designer starts it checked, so they begin enabled.
        /// </summary>
        private void cbLegacyPOP3_CheckedChanged(object sender, EventArgs e)
        {
            lblRAFTAccount.Enabled = cbLegacyPOP3.Checked;
            cmbRAFTAccount.Enabled = cbLegacyPOP3.Checked;
            lblSentinelAccount.Enabled = cbLegacyPOP3.Checked;
            cmbSentinelAccount.Enabled = cbLegacyPOP3.Checked;
            lblENOADPlusAccount.Enabled = cbLegacyPOP3.Checked;
            cmbENOADPlusAccount.Enabled = cbLegacyPOP3.Checked;
        }
        #endregion

    }
}
