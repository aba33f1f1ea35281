/*
 * Runs a recovery dialog in three steps: a challenge code is generated for the typed username and
 * saved on the user record with an expiry and an attempt limit, the response code the user types
 * is checked against one computed by HashHelper, and only after a match can a new password be
 * saved. Each button handler reloads the user through GetUser instead of keeping a copy, so the
 * stored record holds the code, expiry and attempts. _recoveryState records progress, and
 * EnableDisable turns it into the set of usable controls, so it must run after any change to the
 * state or to the response text. In every handler, a fault while loading the user closes the form.
 */
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreUtils;
using Ixmeren.TraceLib;
using System;
using System.Windows.Forms;

namespace EncoreClientDashboard.Forms
{
    public partial class RecoverLoginForm : Form
    {
        /// <summary>
        /// Keeps the label's designer text, a pattern with a {0} placeholder. UpdateDisplay
        /// overwrites the label, so each refresh has to format from this saved pattern.
        /// </summary>
        private readonly string _cachedAttempts;
        private IMailSettingsDAO _mailSettingsDAO;
        private IUserDataDAO _userDataDAO;
        /// <summary>
        /// Starts as Waiting, the enum default. The handlers set it and EnableDisable reads it.
        /// </summary>
        private RecoveryState _recoveryState;
        /// <summary>
        /// Copied into accountTextBox on Load. That text box, not this field, feeds the challenge
        /// and response hashing.
        /// </summary>
        private string _account;

        public RecoverLoginForm(IMailSettingsDAO mailSettingsDAO, IUserDataDAO userDataDAO, string account)
        {
            InitializeComponent();

            if (!this.DesignMode)
            {
                CustomBrandingManager instance = CustomBrandingManager.GetInstance();

                if (instance != null)
                {
                    if (instance.BackgroundColour.HasValue)
                    {
                        this.BackColor = instance.BackgroundColour.Value;
                    }
                }
            }

            _account = account;
            _mailSettingsDAO = mailSettingsDAO;
            _userDataDAO = userDataDAO;
            // Must follow InitializeComponent, which sets the label's text.
            _cachedAttempts = attemptsRemainingLabel.Text;
        }

        enum RecoveryState
        {
            Waiting,
            CodeGenerated,
            CodeValidated
        }

        /// <summary>
        /// An empty or expired stored code is always replaced. An unexpired code is replaced only
        /// if the user confirms.
        /// </summary>
        private void generateButton_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(usernameTextBox.Text))
            {
                var userResult = GetUser();

                if (userResult.HasFault == false &&
                    userResult.User != null)
                {
                    bool generateNew = false;

                    if (string.IsNullOrWhiteSpace(userResult.User.OTPCode))
                    {
                        generateNew = true;
                    }
                    else
                    {
                        if (userResult.User.OTPExpiry <= DateTime.UtcNow)
                        {
                            generateNew = true;
                        }
                        else
                        {
                            // If the user declines, the existing code and its remaining attempt
                            // count are kept and shown, and the form moves to CodeGenerated so
                            // Validate can be used.
                            generateNew = HelperUtils.ConfirmationDialog(Properties.Resources.ConfirmGenerateNewOTP);

                            if (generateNew == false)
                            {
                                UpdateDisplay(userResult.User);
                                _recoveryState = RecoveryState.CodeGenerated;
                            }
                        }
                    }

                    if (generateNew)
                    {
                        int challenge = HashHelper.GenerateChallenge(accountTextBox.Text, userResult.User.UserName);
                        // Zero-pads to seven digits, so a challenge of 4213 becomes "0004213".
                        // Seven is also responseTextBox's MaxLength.
                        userResult.User.OTPCode = string.Format("{0,0:D7}", challenge);
                        userResult.User.OTPExpiry = DateTime.UtcNow.AddDays(2);
                        userResult.User.OTPAttemptsRemaining = 5;
                        _recoveryState = RecoveryState.CodeGenerated;
                        // Clears any earlier response so that text typed for the old challenge
                        // cannot leave Validate enabled.
                        responseTextBox.Text = string.Empty;
                        UpdateDisplay(userResult.User);
                        _userDataDAO.SaveUserQuiet(userResult.User);
                        EnableDisable();
                    }
                }
                else
                {
                    // A fault closes the form. A user that is simply not found only hides the
                    // attempts label and shows a message.
                    if (userResult.HasFault)
                    {
                        Close();
                        return;
                    }
                    attemptsRemainingLabel.Visible = false;
                    EnableDisable();
                    HelperUtils.InfoDialog(Properties.Resources.UserNotFound);
                }
            }
            else
            {
                attemptsRemainingLabel.Visible = false;
                EnableDisable();
                HelperUtils.InfoDialog(HelperStrings.UsernameTooShort);
            }
        }

        private void UpdateDisplay(UserData userData)
        {
            attemptsRemainingLabel.Visible = true;
            // For example, 5 remaining attempts gives "5 attempt(s) remaining".
            attemptsRemainingLabel.Text = string.Format(_cachedAttempts, userData.OTPAttemptsRemaining);
            challengeTextBox.Text = userData.OTPCode;
            EnableDisable();
        }

        private void RecoverLoginForm_Load(object sender, EventArgs e)
        {
            accountTextBox.Text = _account;
        }

        /// <summary>
        /// The attempt count is lowered and saved before the response is compared. A click
        /// therefore uses up an attempt even when the response is unparseable or wrong, and a wrong
        /// response changes only the shown count.
        /// </summary>
        private void validateButton_Click(object sender, EventArgs e)
        {
            var userResult = GetUser();

            if (userResult.HasFault == false &&
                userResult.User != null)
            {
                if (userResult.User.OTPAttemptsRemaining > 0)
                {
                    if (userResult.User.OTPExpiry > DateTime.UtcNow)
                    {
                        userResult.User.OTPAttemptsRemaining--;
                        _userDataDAO.SaveUserQuiet(userResult.User);
                        UpdateDisplay(userResult.User);

                        // Parses the stored code back to the challenge number, with leading zeros
                        // dropped: "0004213" gives 4213, the value generateButton_Click hashed.
                        int challenge = int.Parse(userResult.User.OTPCode);
                        int expectedResponse;
                        if (!int.TryParse(responseTextBox.Text, out expectedResponse))
                        {
                            return;
                        }

                        // The expected response depends on the account, the username and the
                        // challenge. If any of these differs from what the helpdesk side used, the
                        // codes will not match.
                        int response = HashHelper.GenerateResponse(accountTextBox.Text, userResult.User.UserName, challenge);

                        if (response == expectedResponse)
                        {
                            _recoveryState = RecoveryState.CodeValidated;
                            EnableDisable();
                        }
                    }
                    else
                    {
                        HelperUtils.InfoDialog(Properties.Resources.OTPExpired);
                        return;
                    }
                }
                else
                {
                    HelperUtils.InfoDialog(Properties.Resources.OTPAttemptsUsed);
                    return;
                }
            }
            else
            {
                if (userResult.HasFault)
                {
                    Close();
                }
            }
        }

        private void numericOnly_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Setting Handled to true drops the key. Digits and control keys such as Backspace get
            // through; letters and punctuation are blocked.
            e.Handled = !char.IsNumber(e.KeyChar) && !char.IsControl(e.KeyChar);
        }

        /// <summary>
        /// Validate is enabled only in CodeGenerated and only while the response box holds exactly
        /// MaxLength characters. CodeValidated locks the username because
        /// updatePasswordButton_Click reloads the user by that text, and the lock keeps the
        /// password change on the user who was validated.
        /// </summary>
        private void EnableDisable()
        {
            bool usernameEnabled = true;
            bool recoveryCodeEnabled = false;
            bool passwordsEnabled = false;

            switch (_recoveryState)
            {
                case RecoveryState.CodeGenerated:
                    recoveryCodeEnabled = responseTextBox.TextLength == responseTextBox.MaxLength;
                    break;
                case RecoveryState.CodeValidated:
                    passwordsEnabled = true;
                    usernameEnabled = false;
                    break;
            }

            usernameTextBox.Enabled = usernameEnabled;
            validateButton.Enabled = recoveryCodeEnabled;
            passwordTextBox.Enabled = passwordsEnabled;
            confirmPasswordTextBox.Enabled = passwordsEnabled;
            updatePasswordButton.Enabled = passwordsEnabled;
        }

        private void updatePasswordButton_Click(object sender, EventArgs e)
        {
            var userResult = GetUser();

            if (userResult.HasFault == false &&
                userResult.User != null)
            {
                // The two boxes must match exactly, including case.
                if (passwordTextBox.Text.Equals(confirmPasswordTextBox.Text))
                {
                    userResult.User.Password = passwordTextBox.Text;
                    // Clearing OTPCode means the next Generate must create a fresh code.
                    userResult.User.OTPCode = string.Empty;
                    userResult.User.InvalidAttempts = 0;
                    _userDataDAO.SaveUser(userResult.User);
                    HelperUtils.InfoDialog(Properties.Resources.PasswordUpdated);
                    // Setting DialogResult on a form shown modally closes it and returns OK to the
                    // caller.
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    HelperUtils.InfoDialog(Properties.Resources.PasswordsDoNotMatch);
                }
            }
            else
            {
                if (userResult.HasFault)
                {
                    Close();
                }
            }
        }

        /// <summary>
        /// Wired to responseTextBox, so Validate becomes enabled as soon as the seventh digit is
        /// typed and disabled again when one is removed.
        /// </summary>
        private void Handle_TextChanged(object sender, EventArgs e)
        {
            EnableDisable();
        }

        /// <summary>
        /// If the DAO throws, the exception is logged, a message is shown, and the tuple returns
        /// HasFault true with a null User. Otherwise HasFault is false and User is whatever the DAO
        /// returned; callers check User for null themselves.
        /// </summary>
        private (bool HasFault, UserData User) GetUser()
        {
            UserData userData = null;
            bool hasFault = false;

            try
            {
                userData = _userDataDAO.GetUser(usernameTextBox.Text);
            }
            catch (Exception ex)
            {
                Logger.LogException("GetUser", ex);
                HelperUtils.InfoDialog(EncoreClientDashboard.Properties.Resources.RecoveryProblem);
                hasFault = true;
            }

            return (hasFault, userData);
        }
    }
}
