/*
 * Runs the dashboard's login dialog. On load it upgrades and prunes per-user settings, restores
 * the last user, client and, if remembered, the decrypted password, and fills the client list with
 * agents found by a UDP search. On Login it builds a list of candidate addresses: the typed or
 * selected client first, then the selected agent's endpoints. For each address it starts the three
 * service clients, authenticates, and places the UserData and policy in MainForm's static
 * LoggedOnUser and LoggedOnPolicy, stopping the clients before the next address or before
 * finishing. A once-a-second timer presses Cancel after five minutes with no attempt or keypress,
 * and Address, Unsecure and NamedUser expose the outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Drawing;
using System.Windows.Forms;
using EncoreClientLibrary.Types;
using EncoreClientLibrary.Classes;
using EncoreUtils;
using EncoreClientLibraryWCF;
using System.Configuration;
using System.IO;
using Ixmeren.TraceLib;

namespace EncoreClientDashboard.Forms
{
    public partial class LogonForm : Form
    {
        #region private data members

        /// <summary>
        /// Deadline in UTC after which the timer cancels the dialog; Load sets it before enabling
        /// the timer, so MinValue is never compared.
        /// </summary>
        DateTime m_dtFormClose = DateTime.MinValue;
        /// <summary>
        /// Reported through Address; replaced by the address that answered when a login succeeds or
        /// the server rejects the credentials, otherwise it keeps this default.
        /// </summary>
        string m_strAddress = "localhost";
        /// <summary>
        /// The three service clients are started and stopped together for each candidate address;
        /// these endpoint names are used first, and StartConnection switches to the names without
        /// the Enhanced prefix on fallback.
        /// </summary>
        private EncoreUserDataClient _clientUserData = EncoreUserDataClient.GetInstance("Enhanced System Data");
        private EncoreMailSettingsClientN _clientSettings = EncoreMailSettingsClientN.GetInstance("Enhanced System Settings");
        private NamedUserDataClient _clientNamedUser = NamedUserDataClient.GetInstance("Enhanced Named User");

        #endregion

        #region constructor

        /// <summary>
        /// Applies custom branding over the designer defaults; InitializeComponent must run first
        /// so the controls exist before they are restyled.
        /// </summary>
        public LogonForm()
        {
            InitializeComponent();

            if (!DesignMode)
            {
                CustomBrandingManager cbm = CustomBrandingManager.GetInstance();
                // Each branding value is optional; only non-null values replace the designer's
                // title, icon, colours and logo.
                if (cbm != null)
                {
                    // Title becomes the product name, a space, then the localized Login resource
                    // text.
                    if (cbm.ClientProductName != null)
                        this.Text = string.Format("{0} {1}",
                            cbm.ClientProductName,
                            Properties.Resources.Login);

                    if (cbm.DashboardIcon != null)
                        this.Icon = cbm.DashboardIcon;

                    if (cbm.BackgroundColour != null)
                    {
                        this.pbLogonLogo.BackColor = (Color)cbm.BackgroundColour;
                        this.BackColor = (Color)cbm.BackgroundColour;
                    }

                    // With both gradient colours, a gradient bitmap (70 passed as its third
                    // argument) is stretched as the banner background and the logo is drawn on top
                    // as the foreground image; otherwise the logo becomes the background and keeps
                    // the designer's centred layout.
                    if (cbm.MainGradientTop != null && cbm.MainGradientBottom != null)
                    {
                        pbLogonLogo.BackgroundImage = (Image)cbm.CreateGradientBitmap(
                            cbm.MainGradientTop.Value, cbm.MainGradientBottom.Value, 70);
                        pbLogonLogo.BackgroundImageLayout = ImageLayout.Stretch;
                        pbLogonLogo.Image = (Image)cbm.LogonLogo;
                    }
                    else
                    {
                        pbLogonLogo.BackgroundImage = (Image)cbm.LogonLogo;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Set whenever authentication succeeds as a named user, even if the login is then refused
        /// for lacking an assignment; it is never cleared on this form and stays null for ordinary
        /// users.
        /// </summary>
        public ClientNamedUser NamedUser { get; private set; }
        #region public properties
        public string Address { get { return m_strAddress; } }
        /// <summary>
        /// True only when an attempt fell back to unsecured endpoints; reset at the start of each
        /// Login or recovery attempt.
        /// </summary>
        public bool Unsecure { get; private set; }
        #endregion

        #region form and control event handlers

        /// <summary>
        /// Sets the deadline and starts the timer first, so the five-minute timeout counts from
        /// load.
        /// </summary>
        private void LogonForm_Load(object sender, EventArgs e)
        {
            this.ResetFormCloseTime();
            this.tTimeout.Enabled = true;

            // UpdateSettings works as a once-per-version flag: Upgrade copies values from the
            // previous version's settings store, and clearing and saving the flag stops it
            // repeating.
            if (Properties.Settings.Default.UpdateSettings)
            {
                Properties.Settings.Default.Upgrade();
                Properties.Settings.Default.UpdateSettings = false;
                Properties.Settings.Default.Save();
            }

            // remove user configuration directories left behind by other versions of the dashboard
            string dataUserDirectory = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;
            // With the standard layout of an exe folder, then a version folder, then user.config,
            // the first call scans version folders beside the current one and the second scans exe
            // folders beside the current exe folder.
            var userConfig = new DirectoryInfo(dataUserDirectory);
            RemoveOldUserConfig(userConfig.Parent.Parent, dataUserDirectory);
            RemoveOldUserConfig(userConfig.Parent.Parent.Parent, dataUserDirectory);

            // Prefills the username from the last successful login.
            if (Properties.Settings.Default.LastUser != string.Empty)
                this.tbUsername.Text = Properties.Settings.Default.LastUser;

            // H2O encrypt/decrypt - upgrade cleartext passwords
            this.cbRememberPassword.Checked = Properties.Settings.Default.RememberPassword;
            // Password migration: an older cleartext LastPassword is encrypted into Password once
            // and then blanked; if both are set, the encrypted one wins and the cleartext is
            // discarded.
            if (this.cbRememberPassword.Checked)
            {
                H2OEncryptor h2o = new H2OEncryptor();
                if(!string.IsNullOrEmpty(Properties.Settings.Default.LastPassword) &&
                    string.IsNullOrEmpty(Properties.Settings.Default.Password))
                {
                    Logger.LogEssential("Migrating password");
                    Properties.Settings.Default.Password = h2o.EncryptString(Properties.Settings.Default.LastPassword);
                    Properties.Settings.Default.LastPassword = string.Empty;
                    Properties.Settings.Default.Save();
                }
                else if (!string.IsNullOrEmpty(Properties.Settings.Default.LastPassword) &&
                    !string.IsNullOrEmpty(Properties.Settings.Default.Password))
                {
                    // if both have values then clear the LastPassword
                    Properties.Settings.Default.LastPassword = string.Empty;
                    Properties.Settings.Default.Save();
                }

                // Fills the password box from the encrypted Password setting.
                this.tbPassword.Text = h2o.DecryptString(Properties.Settings.Default.Password);
            }

            // Invoke from the UI thread runs FindAgents synchronously, so Load blocks until the
            // UDP search returns.
            this.Invoke(new MethodInvoker(() => FindAgents()));

            // Applied after the agent list is filled, because FindAgents clears the items and may
            // preselect a lone agent; setting Text afterwards lets the saved client take
            // precedence.
            if (Properties.Settings.Default.LastClient != string.Empty)
                this.cmbClient.Text = Properties.Settings.Default.LastClient;
        }

        /// <summary>
        /// Searches with 50130 and 50131 as arguments and lists every EncoreAgent found; a single
        /// result is preselected so Login can use it without a choice.
        /// </summary>
        private void FindAgents()
        {
            using (var pl = TraceLogger.LogEntryExit(5, "LogonForm::FindAgents()"))
            {
                var encoreAgents = EncoreUDPClient.FindEncoreAgents(50130, 50131);
                cmbClient.Items.Clear();
                foreach (EncoreAgent encoreAgent in encoreAgents)
                    cmbClient.Items.Add(encoreAgent);
                if (this.cmbClient.Items.Count == 1)
                    this.cmbClient.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Moves the auto-cancel deadline 300 seconds past now; called on load, on each Login or
        /// recovery attempt and on each keypress in the username or password box.
        /// </summary>
        private void ResetFormCloseTime()
        {
            this.m_dtFormClose = DateTime.UtcNow.AddSeconds(300.0);
        }

        /// <summary>
        /// The user-data client starts first and its SecurityFailure flag decides for all three: if
        /// it is clear, the other two start on the same endpoints. If it is set, all three are
        /// stopped and, only when the user answers Yes, switched to the plain endpoint names,
        /// restarted, and Unsecure is set. Declining returns with all three stopped.
        /// </summary>
        private void StartConnection(string address)
        {
            this._clientUserData.Start(address);
            if (this._clientUserData.SecurityFailure)
            {
                Logger.LogError("Unable to establish secure connection");

                this._clientUserData.Stop();
                this._clientSettings.Stop();
                this._clientNamedUser.Stop();

                if (MessageBox.Show(this,
                        "A secure connection to the server could not be established. Continue over an unsecured connection?",
                        this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                    return;

                // OverrideEndPoint is called before Start so the restart uses the other endpoint
                // names.
                this._clientUserData.OverrideEndPoint("System Data");
                this._clientSettings.OverrideEndPoint("System Settings");
                this._clientNamedUser.OverrideEndPoint("Named User");

                this._clientUserData.Start(address);
                this._clientSettings.Start(address);
                this._clientNamedUser.Start(address);
                this.Unsecure = true;
            }
            else
            {
                this._clientSettings.Start(address);
                this._clientNamedUser.Start(address);
            }
        }

        private void StopConnection()
        {
            this._clientUserData.Stop();
            this._clientSettings.Stop();
            this._clientNamedUser.Stop();
        }

        /// <summary>
        /// Requires client, username and password, then tries each candidate address in order. A
        /// success, a server-side rejection or a refused dashboard login sets connected and ends
        /// the loop, while an exception or invalid account details on that server move on to the
        /// next address.
        /// </summary>
        private void btnLogin_Click(object sender, EventArgs e)
        {
            Unsecure = false;
            this.ResetFormCloseTime();
            string strClient = this.cmbClient.Text;
            bool ErrorDisplayed = false;

            if (strClient != string.Empty)
            {
                if (this.tbUsername.Text != string.Empty && this.tbPassword.Text != string.Empty)
                {
                    // Disables the button, and DoEvents repaints it greyed before the blocking
                    // connection attempts begin.
                    this.btnLogin.Enabled = false;
                    Application.DoEvents();

                    // create a list of addresses to check
                    // first the address entered or selected by the user
                    List<string> addressesToCheck = new List<string>();
                    // Only a discovered agent adds extra addresses: typed text gives one
                    // candidate, while an agent with two endpoints gives its displayed text
                    // followed by both endpoint IPs.
                    EncoreAgent agent = cmbClient.SelectedItem as EncoreAgent;

                    addressesToCheck.Add(strClient);

                    if (agent != null)
                    {
                        // then the other server(s) on the same LAN
                        foreach (IPEndPoint ep in agent.EndPoints)
                            addressesToCheck.Add(ep.Address.ToString());
                    }

                    bool connected = false;
                    // AutoRecovery is switched off on all three clients before probing addresses
                    // and is not switched back on here.
                    _clientUserData.AutoRecovery = false;
                    _clientSettings.AutoRecovery = false;
                    _clientNamedUser.AutoRecovery = false;

                    foreach (string address in addressesToCheck)
                    {
                        this.StartConnection(address);

                        try
                        {
                            // When ValidAccountDetails is false, this server is skipped without a
                            // dialog; connected stays false and the next address is tried.
                            if (_clientSettings.ValidAccountDetails() == true)
                            {
                                string error;
                                ClientNamedUser namedUser;

                                // On failure the returned error text is shown and the loop stops,
                                // because the server did answer.
                                if (this.AuthenticateUser(tbUsername.Text, tbPassword.Text, out error, out namedUser))
                                {
                                    UserData user = null;

                                    // A named user reaches the dashboard through its first mailbox
                                    // assignment; with no assignment the login is refused.
                                    if (namedUser != null)
                                    {
                                        this.NamedUser = namedUser;
                                        ClientNamedUserAssignment assignment = _clientNamedUser.GetNamedUserAssignments(namedUser.UniqueID).FirstOrDefault();
                                        // dashboard logins only allow one account assignment
                                        if (assignment != null)
                                        {
                                            user = _clientUserData.GetUser(assignment.MailboxUsername);
                                        }
                                        else
                                        {
                                            connected = true;
                                            HelperUtils.ErrorDialog(Properties.Resources.LogonUnsuccessful,
                                                Properties.Resources.DashboardLogonNotAllowed);
                                            ErrorDisplayed = true;
                                        }
                                    }
                                    else
                                    {
                                        user = _clientUserData.DetermineUser(tbUsername.Text);
                                    }

                                    // System users are refused dashboard access even with valid
                                    // credentials.
                                    if (user.SystemUser == true)
                                    {
                                        connected = true;
                                        HelperUtils.ErrorDialog(Properties.Resources.LogonUnsuccessful,
                                            Properties.Resources.DashboardLogonNotAllowed);
                                        ErrorDisplayed = true;
                                    }
                                    else
                                    {
                                        // The password is stored encrypted only when the box is
                                        // ticked and the username is not administrator (ignoring
                                        // case); otherwise both stored password settings are
                                        // blanked.
                                        Properties.Settings.Default.RememberPassword = this.cbRememberPassword.Checked;
                                        if (this.cbRememberPassword.Checked)
                                        {
                                            bool saveRememberPassword = true;
                                            if (this.tbUsername.Text.ToLower().Equals("administrator"))
                                            {
                                                saveRememberPassword = false;
                                            }

                                            if (saveRememberPassword)
                                            {
                                                H2OEncryptor h2o = new H2OEncryptor();
                                                Properties.Settings.Default.Password = h2o.EncryptString(this.tbPassword.Text);
                                            }
                                            else
                                            {
                                                Properties.Settings.Default.LastPassword = string.Empty;
                                                Properties.Settings.Default.Password = string.Empty;
                                            }
                                        }
                                        else
                                        {
                                            // if we don't want password remembered clear the existing password
                                            Properties.Settings.Default.LastPassword = string.Empty;
                                            Properties.Settings.Default.Password = string.Empty;
                                        }
                                        // Last user and client are saved on every successful login
                                        // regardless of the checkbox, and all changes persist in
                                        // one Save.
                                        Properties.Settings.Default.LastUser = this.tbUsername.Text;
                                        Properties.Settings.Default.LastClient = strClient;
                                        Properties.Settings.Default.Save();

                                        // Results go to the main form through static properties; a
                                        // named user's policy comes from its Policy unique ID, an
                                        // ordinary user's from the user's IDPolicy.
                                        MainForm.LoggedOnUser = user;

                                        if (MainForm.LoggedOnUser != null)
                                        {
                                            if (namedUser != null)
                                            {
                                                MainForm.LoggedOnPolicy = _clientUserData.GetPolicyByUniqueID(namedUser.Policy);
                                            }
                                            else
                                            {
                                                MainForm.LoggedOnPolicy = _clientUserData.GetPolicy(MainForm.LoggedOnUser.IDPolicy);
                                            }
                                        }

                                        // Setting DialogResult closes the modal dialog after the
                                        // handler returns; the timer is stopped so it cannot press
                                        // Cancel first.
                                        this.DialogResult = DialogResult.OK;
                                        this.m_strAddress = address;
                                        this.tTimeout.Enabled = false;

                                        connected = true;
                                    }
                                }
                                else
                                {
                                    // A rejection by this server counts as connected so no other
                                    // address is tried, and its address is recorded.
                                    connected = true;
                                    HelperUtils.ErrorDialog(Properties.Resources.LogonUnsuccessful, error);
                                    ErrorDisplayed = true;
                                    this.m_strAddress = address;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // An exception is only traced; connected stays false, so the next
                            // address is tried.
                            TraceLogger.WriteException("LogonForm::btnLogin_Click", ex);
                        }

                        // Each attempted address is stopped before the next is tried or the loop
                        // ends.
                        this.StopConnection();

                        if (connected == true)
                            break;
                    }

                    // The generic cannot-connect error appears only when no login succeeded and no
                    // specific error was already shown.
                    if (this.DialogResult != DialogResult.OK && !ErrorDisplayed)
                    {
                        HelperUtils.ErrorDialog(Properties.Resources.LogonUnsuccessful,
                            Properties.Resources.CannotConnectClient);
                    }

                    this.btnLogin.Enabled = true;
                }
                else
                {
                    HelperUtils.ErrorDialog(Properties.Resources.LogonUnsuccessful,
                        Properties.Resources.EnterUsernamePassword);
                }
            }
            else
            {
                HelperUtils.ErrorDialog(Properties.Resources.LogonUnsuccessful,
                    Properties.Resources.EnterServerAddress);
            }
        }

        /// <summary>
        /// Checks the deadline once a second; PerformClick on Cancel applies its
        /// DialogResult.Cancel, closing the dialog as if the user cancelled.
        /// </summary>
        private void tTimeout_Tick(object sender, EventArgs e)
        {
            if (this.m_dtFormClose < DateTime.UtcNow)
            {
                TraceLogger.WriteLine(1, "LoginForm::Timeout");
                this.btnCancel.PerformClick();
            }
        }

        /// <summary>
        /// Shared by both text boxes; any keypress there postpones the timeout.
        /// </summary>
        private void tb_KeyPress(object sender, KeyPressEventArgs e)
        {
            this.ResetFormCloseTime();
        }

        /// <summary>
        /// Builds the same candidate-address list as Login but needs no credentials; if the first
        /// address that starts without throwing has valid account details, a RecoverLoginForm is
        /// shown modally with the settings and user-data clients and the account ID.
        /// </summary>
        private void recoverLogin_Click(object sender, EventArgs e)
        {
            Logger.LogEssential("recoverLogin_Click");
            Unsecure = false;
            this.ResetFormCloseTime();
            
            // create a list of addresses to check
            // first the address entered or selected by the user
            List<string> addressesToCheck = new List<string>();
            addressesToCheck.Add(cmbClient.Text);
            EncoreAgent agent = cmbClient.SelectedItem as EncoreAgent;
            if (agent != null)
            {
                // then the other server(s) on the same LAN
                foreach (IPEndPoint ep in agent.EndPoints)
                    addressesToCheck.Add(ep.Address.ToString());
            }

            bool connected = false;
            _clientUserData.AutoRecovery = false;
            _clientSettings.AutoRecovery = false;
            _clientNamedUser.AutoRecovery = false;
            foreach (string address in addressesToCheck)
            {
                try
                {
                    StartConnection(address);

                    if (_clientSettings.ValidAccountDetails() == true)
                    {
                        var clientDetails = _clientSettings.GetAccountDetails();
                        RecoverLoginForm loginForm = new RecoverLoginForm(_clientSettings, _clientUserData, clientDetails.AccountID);
                        loginForm.ShowDialog();
                    }

                    // The loop ends after the first address that does not throw, whether or not
                    // the recovery form was shown; the connection error appears only when every
                    // address throws.
                    StopConnection();

                    connected = true;
                    break;
                }
                catch (Exception ex)
                {
                    Logger.LogException("recoverLogin_Click", ex);
                }
            }

            if (!connected)
            {
                HelperUtils.ErrorDialog(Properties.Resources.ConnectionError,
                    Properties.Resources.CannotConnectClient);
            }
        }

        /// <summary>
        /// Checks both UserData and NamedUser for user login - but named user account is checked first
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="error"></param>
        /// <param name="namedUser">The named user profile - will be null if login is for a normal user</param>
        /// <returns></returns>
        private bool AuthenticateUser(string username, string password, out string error, out ClientNamedUser namedUser)
        {
            // Reads the username and password from the text boxes, not from its parameters; a
            // lookup by name chooses named-user or ordinary authentication, and namedUser lets the
            // caller tell the two apart.
            bool result = false;
            error = string.Empty;
            namedUser = null;
            _clientNamedUser.GetNamedUser(tbUsername.Text, out namedUser);
            if (namedUser != null)
            {
                result = _clientNamedUser.AuthenticateNamedUser(tbUsername.Text, tbPassword.Text, out error);
            }
            else
            {
                result = _clientUserData.AuthenticateUser(tbUsername.Text, tbPassword.Text, out error);
            }

            return result;
        }

        #endregion
        /// <summary>
        /// Recursively deletes each subdirectory of checkDirectory whose full path contains
        /// EncoreClientDashboard.exe (ignoring case), unless the current config path begins with
        /// that directory's path. A failure on one folder is logged and the scan continues; a
        /// failure enumerating checkDirectory is logged and ends the scan.
        /// </summary>
        private void RemoveOldUserConfig(DirectoryInfo checkDirectory, string userConfig)
        {
            try
            {
                foreach (var dir in checkDirectory.EnumerateDirectories())
                {
                    try
                    {
                        // IndexOf returning 0 means the current config path starts with this
                        // directory, so the folder that holds the live settings is kept.
                        if (userConfig.IndexOf(dir.FullName, StringComparison.OrdinalIgnoreCase) != 0 &&
                            dir.FullName.IndexOf("EncoreClientDashboard.exe", StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            dir.Delete(true);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.LogException("Error deleting directory " + dir.FullName, e);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogException("Error accessing user configuration: ", e);
            }
        }
    }

}
