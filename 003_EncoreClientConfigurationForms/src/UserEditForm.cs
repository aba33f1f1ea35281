/*
 * Edits one UserData object in a modal dialog. The constructor copies its user name, display name
 * and password into the text boxes. Save runs ValidateForm and, only when every check passes,
 * writes the values back into the same object and closes with OK. Cancel closes with
 * DialogResult.Cancel and leaves the object unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using EncoreClientLibrary.Types;

using EncoreControls;
using EncoreUtils;

namespace EncoreClientConfiguration.Forms
{
    /// <summary>
    /// Edits a default user before it is stored: user name, display name and password. The user
    /// name must stay unique in the list and is typed in lower case, as the default users are.
    /// </summary>
    public class UserEditForm : EncoreEditForm
    {
        #region Fields

        /// <summary>
        /// Used only to look up whether another entry already holds the typed user name.
        /// </summary>
        private UserDataList m_UserDataList;
        /// <summary>
        /// Changed in place on Save, so the caller reads the edits from the object it passed in
        /// once the dialog returns OK.
        /// </summary>
        private UserData m_UserData;

        #endregion

        #region Controls

        private IContainer components = null;
        private Label lblUsername;
        private TextBox tbUsername;
        private Label lblDisplayName;
        private TextBox tbDisplayName;
        private Label lblPassword;
        private TextBox tbPassword;
        private Button btnSave;
        private Button btnCancel;

        #endregion

        #region Constructors

        public UserEditForm(UserDataList userDataList, UserData user, bool bEdit)
        {
            InitializeComponent();
            m_UserDataList = userDataList;
            m_UserData = user;

            if (bEdit)
            {
                SetEditMode();
            }

            tbUsername.Text = user.UserName;
            tbDisplayName.Text = user.DisplayName;
            tbPassword.Text = user.Password;
            // The caption shows the user name as it was when the form opened; it does not follow
            // later typing.
            Text = string.Format("{0} {1}: {2}", ModeType, Caption, user.UserName);
        }

        #endregion

        #region Events

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (ValidateForm())
            {
                // Both names are stored trimmed, matching what ValidateForm checked, but the
                // password is stored exactly as typed.
                m_UserData.UserName = tbUsername.Text.Trim();
                m_UserData.DisplayName = tbDisplayName.Text.Trim();
                m_UserData.Password = tbPassword.Text;
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        #endregion

        #region Methods

        private bool ValidateForm()
        {
            bool bValid = true;
            string strUsername = tbUsername.Text.Trim();

            // Clearing both errors first keeps marks from an earlier failed Save from lingering
            // after the input is corrected.
            epErrors.SetError(tbUsername, string.Empty);
            epErrors.SetError(tbPassword, string.Empty);

            if (strUsername == string.Empty)
            {
                epErrors.SetError(tbUsername, Properties.Resources.UsernameBlank);
                bValid = false;
            }
            else
            {
                UserData user = m_UserDataList.FindByUsername(strUsername);

                // A match that is the edited object itself is allowed, so saving a user under its
                // unchanged name passes. Protected names are rejected even when no entry holds
                // them.
                if ((user != null && user != m_UserData) || HelperUtils.IsProtectedUsername(strUsername))
                {
                    epErrors.SetError(tbUsername, Properties.Resources.UsernameInUse);
                    bValid = false;
                }
            }

            // The password is not trimmed, so a password of only spaces passes this check.
            if (tbPassword.Text == string.Empty)
            {
                epErrors.SetError(tbPassword, Properties.Resources.PasswordBlank);
                bValid = false;
            }

            // Every check runs before returning, so all errors show at once.
            return bValid;
        }

        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The user name box forces lower case as it is typed. The password box masks its text.
        /// Save is the AcceptButton, so Enter runs validation.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblUsername = new Label();
            this.tbUsername = new TextBox();
            this.lblDisplayName = new Label();
            this.tbDisplayName = new TextBox();
            this.lblPassword = new Label();
            this.tbPassword = new TextBox();
            this.btnSave = new Button();
            this.btnCancel = new Button();
            ((ISupportInitialize)(this.epErrors)).BeginInit();
            this.SuspendLayout();
            // 
            // lblUsername
            // 
            this.lblUsername.AutoSize = true;
            this.lblUsername.Location = new Point(12, 15);
            this.lblUsername.Name = "lblUsername";
            this.lblUsername.Size = new Size(55, 13);
            this.lblUsername.TabIndex = 0;
            this.lblUsername.Text = "Username";
            // 
            // tbUsername
            // 
            this.tbUsername.CharacterCasing = CharacterCasing.Lower;
            this.tbUsername.Location = new Point(100, 12);
            this.tbUsername.Name = "tbUsername";
            this.tbUsername.Size = new Size(180, 20);
            this.tbUsername.TabIndex = 1;
            // 
            // lblDisplayName
            // 
            this.lblDisplayName.AutoSize = true;
            this.lblDisplayName.Location = new Point(12, 41);
            this.lblDisplayName.Name = "lblDisplayName";
            this.lblDisplayName.Size = new Size(72, 13);
            this.lblDisplayName.TabIndex = 2;
            this.lblDisplayName.Text = "Display Name";
            // 
            // tbDisplayName
            // 
            this.tbDisplayName.Location = new Point(100, 38);
            this.tbDisplayName.Name = "tbDisplayName";
            this.tbDisplayName.Size = new Size(180, 20);
            this.tbDisplayName.TabIndex = 3;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new Point(12, 67);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new Size(53, 13);
            this.lblPassword.TabIndex = 4;
            this.lblPassword.Text = "Password";
            // 
            // tbPassword
            // 
            this.tbPassword.Location = new Point(100, 64);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.Size = new Size(180, 20);
            this.tbPassword.TabIndex = 5;
            this.tbPassword.UseSystemPasswordChar = true;
            // 
            // btnSave
            // 
            this.btnSave.Location = new Point(124, 98);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(75, 23);
            this.btnSave.TabIndex = 6;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(205, 98);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // UserEditForm
            // 
            this.AcceptButton = this.btnSave;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(304, 133);
            this.Controls.Add(this.lblUsername);
            this.Controls.Add(this.tbUsername);
            this.Controls.Add(this.lblDisplayName);
            this.Controls.Add(this.tbDisplayName);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.tbPassword);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UserEditForm";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Default User";
            ((ISupportInitialize)(this.epErrors)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
