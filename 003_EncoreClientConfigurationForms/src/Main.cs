/*
 * Sets up a mail client account and its first users, writing the result through two service
 * clients: one for account settings and one for user data. The constructors build the controls,
 * then create and start both clients, switching both to other endpoints if the user-data client
 * reports a security failure. On load, the account fields come either from stored settings or from
 * an XML settings file, and m_UserDataList is built from the server's users plus a default list.
 * The combo boxes and list view are all filled from m_UserDataList and share its UserData objects.
 * Saving validates every field, writes the settings, then saves the new users and drops a pick-up
 * file; closing asks for confirmation while stored settings are incomplete, and the closed form
 * stops both clients.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using Ixmeren.TraceLib;

using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreClientLibraryWCF;
using EncoreClientConfiguration.Properties;

using EncoreControls;
using EncoreUtils;

namespace EncoreClientConfiguration.Forms
{
    public partial class Main : EncoreEditForm
    {
        #region Constants

        /// <summary>
        /// These values are indexes into cmbType's items, which the designer adds in the order no
        /// configuration, basic user configuration, restore from backup; changing that order breaks
        /// every comparison against these constants.
        /// </summary>
        private const int NO_CONFIGURATION = 0;
        private const int BASIC_USER_CONFIGURATION = 1;
        private const int RESTORE_FROM_BACKUP = 2;

        #endregion

        #region Fields

        /// <summary>
        /// Working user list shared by the list view, both combo boxes and the edit and import
        /// handlers, so an edit made through any of them is seen by all; it is replaced wholesale
        /// each time SetupDisplayFields runs.
        /// </summary>
        private UserDataList m_UserDataList = new UserDataList();
        private EncoreUserDataClient m_ClientUserData;
        private EncoreMailSettingsClient m_ClientMailSettings;
        /// <summary>
        /// Settings files handed to the constructor; SetupDisplayFields reads one directly when
        /// there is exactly one, and asks the user to choose when there are several.
        /// </summary>
        private List<string> m_lstrSettingsFiles = new List<string>();
        /// <summary>
        /// Users collected from ClientUser elements in the settings file; when there is at least
        /// one, they replace Properties.Settings.Default.DefaultUsers entirely instead of being
        /// added to them.
        /// </summary>
        private List<string> m_lstrAltUsers = new List<string>();
        /// <summary>
        /// Set from a SilentMode element in the settings file; when true, Main_VisibleChanged
        /// clicks Save the first time the form is shown.
        /// </summary>
        private bool m_SilentMode = false;

        #endregion

        #region Construction

        /// <summary>
        /// True only when all five stored account values are non-empty; one empty value is enough
        /// to make it false. Each read calls Initialise again and re-reads the settings client, so
        /// the result follows what has been saved. In the designer it is always true.
        /// </summary>
        public bool Configured
        {
            get
            {
                bool bRetVal = true;

                if (!DesignMode)
                {
                    // Whether or not Initialise succeeds, the values below are still read from the
                    // settings client.
                    try
                    {
                        m_ClientMailSettings.Initialise();
                    }
                    catch  //db support for older version of database.
                    { }
                    string strAccountID = m_ClientMailSettings.AccountID;
                    string strAccountName = m_ClientMailSettings.AccountName;
                    string strPassword = m_ClientMailSettings.Password;
                    string strEmail = m_ClientMailSettings.EmailAddress;
                    string strLicenseKey = m_ClientMailSettings.LicenseKey;
                    
                    TraceLogger.WriteLine(TraceLevels.TRACE, string.Format("Is ClientMailSettings connected: {0}", m_ClientMailSettings.Connected));
                    // The password and licence key are masked in the trace; only the other values
                    // are written out.
                    TraceLogger.WriteLine(TraceLevels.TRACE, "Main::Configured: AccountID: " + strAccountID + ", AccountName: " + strAccountName + ", Password: ******, Email: " + strEmail + ", LicenseKey: ******");

                    if (strAccountID == string.Empty || strAccountName == string.Empty || strPassword == string.Empty ||
                        strEmail == string.Empty || strLicenseKey == string.Empty)
                    {
                        bRetVal = false;
                    }
                }

                return bRetVal;
            }
        }

        /// <summary>
        /// Used when settings files are supplied; this path always turns auto-recovery on for both
        /// clients.
        /// </summary>
        public Main(List<string> strSettingsFiles)
            : this(true)
        {
            m_lstrSettingsFiles = strSettingsFiles;
        }

        /// <summary>
        /// Starts the user-data client first and checks SecurityFailure before starting the
        /// settings client. On failure both clients are stopped, pointed at the "System Data" and
        /// "System Settings" endpoints and started again; otherwise the settings client starts on
        /// its original endpoint.
        /// </summary>
        public Main(bool bAutoRecover)
            : this()
        {
            if (!DesignMode)
            {
                m_ClientUserData = EncoreUserDataClient.GetInstance("Enhanced System Data");
                m_ClientMailSettings = EncoreMailSettingsClient.GetInstance("Enhanced System Settings");
                m_ClientUserData.AutoRecovery = bAutoRecover;
                m_ClientMailSettings.AutoRecovery = bAutoRecover;

                m_ClientUserData.Start();
                if (m_ClientUserData.SecurityFailure == true)
                {
                    TraceLogger.WriteLine(TraceLevels.ERROR, "Unable to establish secure connection");
                    m_ClientUserData.Stop();
                    m_ClientMailSettings.Stop();
                    m_ClientUserData.OverrideEndPoint("System Data");
                    m_ClientMailSettings.OverrideEndPoint("System Settings");
                    m_ClientUserData.Start();
                    m_ClientMailSettings.Start();
                }
                else
                {
                    m_ClientMailSettings.Start();
                }

                try
                {
                    m_ClientMailSettings.Initialise();
                }
                catch  //db support for older version of database.
                { }
            }
        }

        /// <summary>
        /// Only builds the controls; both public constructors chain here, so the controls exist
        /// before any client is created.
        /// </summary>
        private Main()
        {
            InitializeComponent();
        }

        #endregion

        #region Events

        /// <summary>
        /// Applies branding to the icon and title, then fills the fields and list before
        /// EnableControls, because the Edit button's state depends on the list contents.
        /// </summary>
        private void Main_Load(object sender, EventArgs e)
        {
            if (!DesignMode)
            {
                CustomBrandingManager brandingManager = CustomBrandingManager.GetInstance();

                if (brandingManager != null)
                {
                    if (brandingManager.ConfigurationIcon != null)
                    {
                        Icon = brandingManager.ConfigurationIcon;
                    }
                    
                    if (brandingManager.ClientProductName != null)
                    {
                        // The title becomes the branded product name followed by the Configuration
                        // resource string, replacing the designer's default title.
                        this.Text = string.Format("{0} {1}", brandingManager.ClientProductName, Properties.Resources.Configuration);
                    }
                }

                SetupDisplayFields();
                EnableControls();
                // cmbType has no initial selection, so this assignment raises
                // SelectedIndexChanged, and DisplayControls then shows the account, user and save
                // sections.
                cmbType.SelectedIndex = BASIC_USER_CONFIGURATION;
            }
        }

        /// <summary>
        /// Edit is enabled only when the selected row's UserData has an IDUserData of 0, the same
        /// test RefreshListView uses to draw a row bold instead of italic.
        /// </summary>
        private void EnableControls()
        {
            bool bEnabled = false;

            if (encoreListView1.SelectedItems.Count > 0)
            {
                UserData user = encoreListView1.SelectedItemTag as UserData;      
                if (user != null && user.IDUserData == 0)
                {
                    bEnabled = true;
                }
            }

            btnEdit.Enabled = bEnabled;
        }

        /// <summary>
        /// Account fields come from the stored settings when Configured is true, and otherwise from
        /// a settings file; when there is no file, or the user cancels the choice, they stay blank.
        /// The user list and both combo boxes are rebuilt afterwards in either case.
        /// </summary>
        private void SetupDisplayFields()
        {
            UserData defaultUser = null;
            UserData postmaster = null;

            if(Configured)
            {
                tbAccountID.Text = m_ClientMailSettings.AccountID;
                tbAccountName.Text = m_ClientMailSettings.AccountName;
                tbEmailAddress.Text = m_ClientMailSettings.EmailAddress;
                tbPassword.Text = m_ClientMailSettings.Password;
                tbLicenceKey.Text = m_ClientMailSettings.LicenseKey;
            }
            else
            {
                string strConfigurationFile = string.Empty;

                if(m_lstrSettingsFiles.Count == 1)
                {
                    strConfigurationFile = m_lstrSettingsFiles[0];
                }
                else if(m_lstrSettingsFiles.Count > 1)
                {
                    // Cancelling this dialog leaves strConfigurationFile empty, so no file is
                    // read.
                    using(SelectConfigurationForm form = new SelectConfigurationForm(m_lstrSettingsFiles))
                    {
                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            strConfigurationFile = form.SelectedConfiguration; 
                        }
                    }
                }

                if(strConfigurationFile != string.Empty)
                {
                    XmlDocument doc = new XmlDocument();
                    // A null resolver stops the loader from fetching external resources such as
                    // DTDs referenced by the file.
                    doc.XmlResolver = null;
                    doc.Load(strConfigurationFile);

                    // Only direct children of the root element are examined, and unknown names are
                    // ignored. A repeated account element overwrites the earlier one, while every
                    // ClientUser element is added.
                    foreach (XmlNode setting in doc.DocumentElement.ChildNodes)
                    {
                        switch (setting.Name)
                        {
                            case "ClientDetailsAccountName":
                                tbAccountName.Text = setting.InnerText; 
                                break;
                            case "ClientDetailsAccountID":
                                tbAccountID.Text = setting.InnerText; 
                                break;
                            case "ClientDetailsPassword":
                                tbPassword.Text = setting.InnerText; 
                                break;
                            case "ClientDetailsEmailAddress":
                                tbEmailAddress.Text = setting.InnerText;
                                break;
                            case "ClientDetailsLicenseKey":
                                tbLicenceKey.Text = setting.InnerText;
                                break;
                            case "ClientDetailsSecondaryEmail":
                                tbSecondaryEmail.Text = setting.InnerText;
                                break;
                            case "ClientUser":
                                m_lstrAltUsers.Add(setting.InnerText);
                                break;
                            // A value Convert.ToBoolean cannot parse is ignored and leaves
                            // m_SilentMode unchanged.
                            case "SilentMode":
                                try
                                {
                                    m_SilentMode = Convert.ToBoolean(setting.InnerText);
                                }
                                catch
                                {
                                }
                                break;
                        }
                    }
                }
            }

            // Users flagged SystemUser on the server are left out, so they never appear in the
            // list or either combo box.
            m_UserDataList = new UserDataList();

            foreach (UserData user in m_ClientUserData.GetUserList())
            {
                if (!user.SystemUser)
                {
                    m_UserDataList.Add(user);
                }
            }

            List<string> lstrDefaultUserList = new List<string>();

            if(m_lstrAltUsers.Count == 0)
            {
                foreach(string strDefaultUser in Properties.Settings.Default.DefaultUsers)
                {
                    lstrDefaultUserList.Add(strDefaultUser);
                }
            }
            else
            {
                lstrDefaultUserList.AddRange(m_lstrAltUsers);
            }

            // Each entry must have at least three comma-separated parts, which are username,
            // display name and password, and any further parts are ignored. For example,
            // "Sales,Sales Team,pass12" gives username "sales" (lower-cased with the invariant
            // culture), display name "Sales Team" and password "pass12".
            foreach (string strDefaultUser in lstrDefaultUserList)
            {
                string[] strDetails = strDefaultUser.Split(',');

                string strUsername = strDetails[0].ToLowerInvariant();
                string strDisplayName = strDetails[1];
                string strPassword = strDetails[2];

                // A username the server does not have is added as a new UserData with no ID set
                // here. An existing one is checked against the stored default user and postmaster,
                // so only default-list users that already exist can be preselected below.
                UserData user = m_UserDataList.FindByUsername(strUsername);

                if (user == null)
                {
                    UserData newUser = new UserData();
                    newUser.UserName = strUsername;
                    newUser.DisplayName = strDisplayName;
                    newUser.Password = strPassword;
                    m_UserDataList.Add(newUser);
                }
                else
                {
                    if (user.UserName == m_ClientMailSettings.DefaultUserName)
                    {
                        defaultUser = user;
                    }

                    if (user.UserName == m_ClientMailSettings.Postmaster)
                    {
                        postmaster = user;
                    }
                }
            }

            cmbDefaultUsername.Items.Clear();
            cmbDefaultUsername.Items.AddRange(m_UserDataList.ToArray());

            // When the stored default user was not matched, the first user is picked; with an
            // empty list nothing is selected, which ValidateSettings reports in basic mode.
            if (defaultUser != null)
            {
                cmbDefaultUsername.SelectedItem = defaultUser;
            }
            else if (cmbDefaultUsername.Items.Count > 0)
            {
                cmbDefaultUsername.SelectedIndex = 0;
            }

            cmbPostmaster.Items.Clear();
            cmbPostmaster.Items.AddRange(m_UserDataList.ToArray());

            if (postmaster != null)
            {
                cmbPostmaster.SelectedItem = postmaster;
            }
            else if (cmbPostmaster.Items.Count > 0)
            {
                cmbPostmaster.SelectedIndex = 0;
            }

            RefreshListView();
        }

        /// <summary>
        /// Rebuilds every row from m_UserDataList. The selection is restored by comparing
        /// usernames, because each call creates new ListViewItem objects.
        /// </summary>
        private void RefreshListView()
        {
            string strSelectedUsername = string.Empty;
            UserData selectedUser = encoreListView1.SelectedItemTag as UserData;
            if (selectedUser != null)
            {
                strSelectedUsername = selectedUser.UserName;
            }

            encoreListView1.Items.Clear();

            foreach (UserData defaultUser in m_UserDataList)
            {
                // A positive IDUserData marks a user that exists on the server; such users are
                // drawn italic and never get the account-name prefix.
                bool bSystemUser = defaultUser.IDUserData > 0;

                List<string> lstrItemColumns = new List<string>();
                lstrItemColumns.Add(defaultUser.UserName);
                if(cbPrefixToUserDisplayName.Checked && !bSystemUser)
                {
                    // The prefix here is only for display; for example, account name "North
                    // Office" and display name "Sales" show as "North Office - Sales". The stored
                    // DisplayName changes only when Save runs.
                    lstrItemColumns.Add(string.Format("{0} - {1}", tbAccountName.Text, defaultUser.DisplayName));
                }
                else
                {
                    lstrItemColumns.Add(defaultUser.DisplayName);
                }

                ListViewItem item = new ListViewItem(lstrItemColumns.ToArray());
                item.Tag = defaultUser;

                if (bSystemUser)
                {
                    Font font = new Font(item.Font, FontStyle.Italic);
                    item.Font = font;
                }
                else
                {
                    Font font = new Font(item.Font, FontStyle.Bold);
                    item.Font = font;
                }

                if (defaultUser.UserName == strSelectedUsername)
                {
                    item.Selected = true;
                }

                encoreListView1.Items.Add(item);
            }

            encoreListView1.ResizeColumns();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Writes an XML file holding only a declaration and an empty ClientConfigured root into
        /// the client configuration pick-up folder, named with a new GUID so that each save gets
        /// its own file. A failure is only traced, so btnSave_Click still closes the form.
        /// </summary>
        private void CreateClientConfiguredFile()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                XmlDeclaration xmldecl;
                xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-8", string.Empty);
                XmlElement root = doc.CreateElement("ClientConfigured");

                doc.AppendChild(xmldecl);
                doc.AppendChild(root);

                string strFilename = string.Format("{0}\\{1}.xml", HelperUtils.ClientConfigurationPickUp, Guid.NewGuid().ToString());
                doc.Save(strFilename);
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("CreateClientConfiguredFile", ex);
            }
        }

        /// <summary>
        /// Clears the earlier error marks, then runs every check without stopping at the first
        /// failure, so all bad fields are marked at once. Default user and postmaster are checked
        /// only in basic mode; the other checks apply to every type.
        /// </summary>
        private bool ValidateSettings()
        {
            bool bValid = true;

            epErrors.SetError(tbEmailAddress, string.Empty);
            epErrors.SetError(cmbDefaultUsername, string.Empty);
            epErrors.SetError(cmbPostmaster, string.Empty);
            epErrors.SetError(tbPassword, string.Empty);
            epErrors.SetError(tbAccountName, string.Empty);
            epErrors.SetError(tbLicenceKey, string.Empty);

            if (cmbType.SelectedIndex == BASIC_USER_CONFIGURATION)
            {
                if (cmbDefaultUsername.SelectedIndex < 0)
                {
                    epErrors.SetError(cmbDefaultUsername, HelperStrings.SelectDefaultUser);
                    bValid = false;
                }

                if (cmbPostmaster.SelectedIndex < 0)
                {
                    epErrors.SetError(cmbPostmaster, HelperStrings.SelectPostmaster);
                    bValid = false;
                }
            }
            
            if (!HelperUtils.IsEmailAddress(tbEmailAddress.Text))
            {
                epErrors.SetError(tbEmailAddress, HelperStrings.EnterValidEmail);
                bValid = false;
            }

            // The &= operator always evaluates its right side, so both helpers run and set their
            // error marks even when an earlier check already failed.
            bValid &= ValidateAccountID();
            bValid &= ValidateLicenseKey();

            // The password must be at least six characters; its content is not checked here.
            if (tbPassword.Text.Length < 6)
            {
                epErrors.SetError(tbPassword, HelperStrings.PasswordLength);
                bValid = false;
            }

            if (tbAccountName.Text.Trim() == string.Empty)
            {
                epErrors.SetError(tbAccountName, HelperStrings.AccountNameBlank);
                bValid = false;
            }

            return bValid;
        }

        /// <summary>
        /// The key is judged together with the account ID through ClientDetails.ValidLicenseKey, so
        /// changing the account ID can make a key that was valid fail here.
        /// </summary>
        private bool ValidateLicenseKey()
        {
            bool bValid = true;
 
            epErrors.SetError(tbLicenceKey, string.Empty);
            ClientDetails details = new ClientDetails();
            details.LicenseKey = tbLicenceKey.Text;
            details.AccountID = tbAccountID.Text;

            if (!details.ValidLicenseKey)
            {
                epErrors.SetError(tbLicenceKey, HelperStrings.InvalidLicenceKey);
                bValid = false;
            }

            return bValid;
        }

        /// <summary>
        /// The account ID must be exactly MaxLength characters (10 from the designer); the text box
        /// already blocks longer input, so "ABC123", at 6 characters, fails and is marked.
        /// </summary>
        private bool ValidateAccountID()
        {
            bool bValid = true;

            epErrors.SetError(tbAccountID, string.Empty);
            if (tbAccountID.Text.Length < tbAccountID.MaxLength)
            {
                epErrors.SetError(tbAccountID, HelperStrings.ClientAccountIDLength);
                bValid = false;
            }

            return bValid;
        }

        #endregion

        #region UI Events
        
        /// <summary>
        /// Refills the items from m_UserDataList each time the list opens, then re-selects the
        /// previously selected UserData object.
        /// </summary>
        private void cmbDefaultUsername_DropDown(object sender, EventArgs e)
        {
            UserData selectedUser = cmbDefaultUsername.SelectedItem as UserData;
            cmbDefaultUsername.Items.Clear();
            cmbDefaultUsername.Items.AddRange(m_UserDataList.ToArray());

            if (selectedUser != null)
            {
                cmbDefaultUsername.SelectedItem = selectedUser;
            }
        }
        
        private void cmbPostmaster_DropDown(object sender, EventArgs e)
        {
            UserData selectedUser = cmbPostmaster.SelectedItem as UserData;
            cmbPostmaster.Items.Clear();
            cmbPostmaster.Items.AddRange(m_UserDataList.ToArray());

            if (selectedUser != null)
            {
                cmbPostmaster.SelectedItem = selectedUser;
            }
        }

        /// <summary>
        /// Repeats the EnableControls test so that only users with an IDUserData of 0 can be
        /// edited; UserEditForm receives the whole list along with the user, and the rows are
        /// redrawn only on OK.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            UserData user = encoreListView1.SelectedItemTag as UserData;
            if (user != null && user.IDUserData == 0)
             {
                using (UserEditForm form = new UserEditForm(m_UserDataList, user, true))
                {
                     if (form.ShowDialog() == DialogResult.OK)
                     {
                         RefreshListView();
                     }
                }
             }
        }
        
        /// <summary>
        /// Nothing is written unless ValidateSettings passes. The account values go to the settings
        /// client first (the account name trimmed), and in basic mode so do the chosen default user
        /// and postmaster. WaitingForConfig is cleared in basic mode and set otherwise, and
        /// SaveChanges stores everything before any user is saved.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (ValidateSettings())
            {
                m_ClientMailSettings.AccountID = tbAccountID.Text;
                m_ClientMailSettings.AccountName = tbAccountName.Text.Trim();
                m_ClientMailSettings.EmailAddress = tbEmailAddress.Text;
                m_ClientMailSettings.Password = tbPassword.Text;
                m_ClientMailSettings.LicenseKey = tbLicenceKey.Text;

                if (cmbType.SelectedIndex == BASIC_USER_CONFIGURATION)
                {
                    UserData user = cmbDefaultUsername.SelectedItem as UserData;
                   
                    if(user != null)
                    {
                        m_ClientMailSettings.DefaultUserName = user.UserName;
                    }

                    user = cmbPostmaster.SelectedItem as UserData;
                   
                    if(user != null)
                    {
                        m_ClientMailSettings.Postmaster = user.UserName;
                    }

                    m_ClientMailSettings.WaitingForConfig = false;
                }
                else
                {
                    m_ClientMailSettings.WaitingForConfig = true;
                }

                m_ClientMailSettings.SaveChanges();

                if (cmbType.SelectedIndex == BASIC_USER_CONFIGURATION)
                {
                    // Blocks the UI thread for two seconds between saving the settings and saving
                    // the users.
                    System.Threading.Thread.Sleep(2000);

                    // Walks the list view rows and takes each user from the row's Tag, which holds
                    // the same UserData objects as m_UserDataList; only users with an IDUserData
                    // of 0 are saved.
                    foreach (ListViewItem item in encoreListView1.Items)
                    {
                        UserData user = item.Tag as UserData;
                        
                        if (user != null && user.IDUserData == 0)
                        {
                            // Each new user's addresses are the username, a dot, and then the
                            // account or secondary email address; the secondary address is added
                            // only when the secondary text is itself a valid address.
                            string strEmail = string.Format("{0}.{1}", user.UserName, m_ClientMailSettings.EmailAddress);
                            string strSecondaryEmail = string.Format("{0}.{1}", user.UserName, tbSecondaryEmail.Text);
                            user.Emails.Add(strEmail);

                            if(HelperUtils.IsEmailAddress(tbSecondaryEmail.Text))
                            {
                                user.Emails.Add(strSecondaryEmail);
                            }

                            // Here the prefix is written into the stored DisplayName, in the same
                            // "account - name" form that RefreshListView shows.
                            if (cbPrefixToUserDisplayName.Checked)
                            {
                                user.DisplayName = string.Format("{0} - {1}", tbAccountName.Text, user.DisplayName);
                            }

                            user.PrimaryEmail = strEmail;
                            m_ClientUserData.SaveUser(user);
                        }
                    }
                }

                // Close raises FormClosing, so ConfirmClose runs and re-reads the stored settings
                // through Configured before the form goes away.
                CreateClientConfiguredFile();
                Close();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Main_FormClosing asks for the confirmation.
            Close();
        }

        /// <summary>
        /// Asks only while the stored settings are incomplete; answering no makes Main_FormClosing
        /// cancel the close, and in every other case the close goes ahead.
        /// </summary>
        private bool ConfirmClose()
        {
            bool bRetVal = true;

            if (!Configured)
            {
                bRetVal = HelperUtils.ConfirmationDialog(Properties.Resources.NotConfigured);
            }

            return bRetVal;
        }

        private void tbAccountID_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Setting Handled to true discards the typed character; whether it is discarded
            // depends only on HelperUtils.AlphaNumericValidate.
            e.Handled = HelperUtils.AlphaNumericValidate(e.KeyChar);
        }

        private void tbAccountID_Validating(object sender, CancelEventArgs e)
        {
            // Only marks the field; e.Cancel is never set, so focus can leave even when the ID is
            // too short.
            ValidateAccountID();
        }

        /// <summary>
        /// The designer wires this to Click instead of CheckedChanged; with the default AutoCheck
        /// the check state has already flipped when Click fires, so the redraw sees the new value.
        /// </summary>
        private void cbPrefixToUserDisplayName_CheckedChanged(object sender, EventArgs e)
        {
            RefreshListView();
        }

        private void tbAccountName_TextChanged(object sender, EventArgs e)
        {
            // The prefix shown in the list is the account name, so the rows are redrawn on each
            // keystroke, but only while prefixing is on.
            if(cbPrefixToUserDisplayName.Checked)
            {
                RefreshListView();
            }
        }

        private void encoreListView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        private void Main_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Stops the clients that the constructor started; this runs once the close has not
            // been cancelled.
            m_ClientUserData.Stop();
            m_ClientMailSettings.Stop();
        }

        /// <summary>
        /// After the user picks a .bck file and confirms, this sends restore logging to a file
        /// under Logs\Restores named by UTC time of day; a restore at 14:05:09 UTC logs to
        /// RestoreLog-140509.txt. It then shows the progress form without blocking, runs the
        /// restore, restarts both clients and exits the application.
        /// </summary>
        private void btnRestore_Click(object sender, EventArgs e)
        {
            if(ofdBackup.ShowDialog() == DialogResult.OK)
            {
                if (HelperUtils.ConfirmationDialog(HelperStrings.RestoreWarning))
                {
                    // Configure text logging
                    string strLogFilename = Path.Combine(HelperUtils.EncoreBaseDir, "Logs", "Restores", string.Format("RestoreLog-{0:HHmmss}.txt", DateTime.UtcNow));
                    Logger.SetExternalLogger(new BackupRestoreLogger(strLogFilename, (IProgressLogger)null), false);

                    RestoreProgressForm progressForm = new RestoreProgressForm();
                    progressForm.Show();
                    RestoreHelper.Restore(ofdBackup.FileName, false, false, progressForm);
                    m_ClientMailSettings.Start();
                    m_ClientUserData.Start();
                    Application.Exit();
                }
            }
        }

        private void cmbType_SelectedIndexChanged(object sender, EventArgs e)
        {
            DisplayControls();
        }

        /// <summary>
        /// Maps the type index to section visibility. Restore mode hides the save panel, so only
        /// the restore button can be used; in no-configuration mode the users section is hidden and
        /// saving sets WaitingForConfig. Any other index leaves visibility as it was.
        /// </summary>
        private void DisplayControls()
        {
            switch(cmbType.SelectedIndex)
            {
                case NO_CONFIGURATION:
                    gbAccountInfo.Visible = true;
                    gbUsers.Visible = false;
                    pnlSave.Visible = true;
                    pnlRestore.Visible = false;
                    break;
                case BASIC_USER_CONFIGURATION:
                    gbAccountInfo.Visible = true;
                    gbUsers.Visible = true;
                    pnlSave.Visible = true;
                    pnlRestore.Visible = false;
                    break;
                case RESTORE_FROM_BACKUP:
                    gbAccountInfo.Visible = false;
                    gbUsers.Visible = false;
                    pnlSave.Visible = false;
                    pnlRestore.Visible = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reads the chosen file, patches its declared character set, and requires exactly one
        /// USERS element; a child is skipped when it is named SYSADMIN (a case-sensitive match) or
        /// when it throws. This can only update passwords of existing users with an IDUserData of 0
        /// whose password differs; it never adds users.
        /// </summary>
        private void btnImportRydexUsers_Click(object sender, EventArgs e)
        {
            if(ofdRydexImport.ShowDialog() == DialogResult.OK)
            {
                // The exported xml declares the character set "X-USER-DEFINED", which fails to load.
                // Quick fix is to replace this with ascii.
                UserDataList usersToImport = new UserDataList();
                string strXml = File.ReadAllText(ofdRydexImport.FileName).Replace("X-USER-DEFINED", "ascii");
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(strXml);
                XmlNodeList users = doc.GetElementsByTagName("USERS");

                if (users.Count == 1)
                {
                    // Enumerating the node yields all of its child nodes; text or comment children
                    // have null Attributes, so they throw and the catch below skips them.
                    foreach (XmlNode user in users[0])
                    {
                        try
                        {
                            string username = user.Attributes["NAME"].Value;
                            if (username != "SYSADMIN")
                            {
                                string password = user.Attributes["PASSWORD"].Value;
                                string description = username;

                                // When there is no DESCRIPTION child, the display name falls back
                                // to the username as read, before it is lower-cased.
                                XmlNode xnDescription = user["DESCRIPTION"];
                                if (xnDescription != null)
                                {
                                    description = xnDescription.InnerText;
                                }

                                UserData userData = new UserData();
                                userData.UserName = username.ToLowerInvariant();
                                userData.Password = password;
                                userData.DisplayName = description;
                                usersToImport.Add(userData);
                            }
                        }
                        catch
                        { }
                    }
                }

                if (usersToImport.Count != 0)
                {
                    // The count offered for confirmation covers every parsed entry, including ones
                    // that will match no user or change no password.
                    if (HelperUtils.ConfirmationDialog(string.Format("{0} user(s) were found, click yes to confirm import", usersToImport.Count)))
                    {
                        int UsersUpdated = 0;

                        foreach (UserData userToImport in usersToImport)
                        {
                            UserData user = m_UserDataList.FindByUsername(userToImport.UserName);

                            if (user != null)
                            {
                                if (user.IDUserData == 0 && user.Password != userToImport.Password)
                                {
                                    user.Password = userToImport.Password;
                                    UsersUpdated++;
                                }
                            }
                        }

                        HelperUtils.InfoDialog(string.Format("{0} user(s) updated", UsersUpdated));
                        RefreshListView();
                    }
                }
            }
        }

        private void Main_VisibleChanged(object sender, EventArgs e)
        {
            // When run this way, Save closes the form only if validation passes; otherwise the
            // form stays open with the error marks shown.
            if(!DesignMode && this.Visible && m_SilentMode)
            {
                // only auto close the form the first time it's shown
                m_SilentMode = false;
                TraceLogger.WriteLine(TraceLevels.ERROR, "Silent Mode specified - automatically closing dialogue.");
                btnSave.PerformClick();
            }
        }

        /// <summary>
        /// This runs for every close, whether from Cancel, from Save's Close or from the window's
        /// close box, and cancels it when the user declines.
        /// </summary>
        private void Main_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!ConfirmClose())
            {
                e.Cancel = true;
            }
        }

        #endregion
    }
}
