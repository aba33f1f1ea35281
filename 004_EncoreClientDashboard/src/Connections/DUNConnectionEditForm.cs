using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EncoreClientLibrary.Settings;
using EncoreClientLibrary.Interfaces;
using EncoreClientDashboard.Properties;
using EncoreUtils;

namespace EncoreClientDashboard.Connections
{
    /// <summary>
    /// The editor for DUN connections
    /// </summary>
    public class DUNConnectionEditForm : BaseIPConnectionForm
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox gbDUN;
        private System.Windows.Forms.Label lblModem;
        private System.Windows.Forms.ComboBox cmbModems;
        private System.Windows.Forms.TextBox tbPassword;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox tbUsername;
        private System.Windows.Forms.Label lblUsername;
        private System.Windows.Forms.TextBox tbNumber;
        private System.Windows.Forms.Label lblNumber;
        private System.Windows.Forms.TextBox tbExtraInitialisation;
        private System.Windows.Forms.Label lblExtraInitialisation;

        /// <summary>
        /// This constructor is used when adding a new instance of DUNConnectionEditForm
        /// </summary>
        /// <param name="ifCommsDAO">The database connection interface</param>
        /// <param name="ifMailbagDAO">The mailbag database connection interface</param>
        /// <param name="ifMailSettingsDAO">The mailsettings database connection interface</param>
        /// <param name="ifTariff">The tariff interface</param>
        /// <param name="bsTerminal">The terminal settings</param>
        public DUNConnectionEditForm(ICommsDAO ifCommsDAO, IMailbagDAO ifMailbagDAO, IMailSettingsDAO ifMailSettingsDAO, ITariff ifTariff, BaseSettings bsTerminal)
            : base(ifCommsDAO, ifMailbagDAO, ifMailSettingsDAO, ifTariff)
        {
            InitializeComponent();
            // The new connection starts from the terminal's settings. It must be a DUNSettings
            // because SetupFields and SaveSettings cast m_bsConnection to that type.
            m_bsConnection = new DUNSettings(bsTerminal);
        }

        /// <summary>
        /// This constructor is for both the editing and copying of connections
        /// </summary>
        /// <param name="ifCommsDAO">The database connection interface</param>
        /// <param name="ifMailbagDAO">The mailbag database connection interface</param>
        /// <param name="ifMailSettingsDAO">The mailsettings database connection interface</param>
        /// <param name="ifTariff">The tariff interface</param>
        /// <param name="bsConnection">The connection we're editing or copying</param>
        /// <param name="bCopy">Whether we're editing a connection or copying it</param>
        public DUNConnectionEditForm(ICommsDAO ifCommsDAO, IMailbagDAO ifMailbagDAO, IMailSettingsDAO ifMailSettingsDAO, ITariff ifTariff, BaseSettings bsConnection, bool bCopy)
            : base(ifCommsDAO, ifMailbagDAO, ifMailSettingsDAO, ifTariff)
        {
            InitializeComponent();
            // This flag has to be set on every path before the branch. The base form reads it to
            // tell a copy from an edit.
            m_bCopy = bCopy;
            if (bCopy)
            {
                // We're copying, so use the connection as it is
                m_bsConnection = bsConnection;
            }
            else
            {
                // We're editing, so make sure the edit mode is set before copying the parent connection to get the
                // connection type into our own member variable straight away
                SetEditMode();
                m_bsConnection = new DUNSettings(bsConnection);
            }
        }

        /// <summary>
        /// This constructor is added to prevent the warning message. We should never call this constructor.
        /// </summary>
        protected DUNConnectionEditForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the Terminal Category
        /// </summary>
        /// <returns>The Terminal Category</returns>
        protected override TerminalCategoryEnum GetTerminalCategory()
        {
            return TerminalCategoryEnum.DialUpNetworking;
        }

        /// <summary>
        /// Sets up the extra fields for the DUN connection
        /// </summary>
        protected override void SetupForm()
        {
            // We need a list of modems and that is specific to each terminal type
            List<string> lstModems = m_ifCommsDAO.GetModemList();
            
            // Then set the dropdown values
            string[] sModemList = lstModems.ToArray();
            // The modem names must be in the list before base.SetupForm runs. SelectedItem in
            // SetupFields only takes a value that is already in the list; any other value leaves
            // nothing selected, and ValidateForm then asks for a modem.
            cmbModems.Items.AddRange(sModemList);

            // The drop-down is widened to fit the longest modem name and is never narrowed. For
            // example, if the widest name measures 250 pixels against a DropDownWidth of 188, it
            // becomes 250; if the widest is 150, it stays 188.
            int iBestWidth = 0;
            foreach (string s in sModemList)
            {
                Size size = TextRenderer.MeasureText(s, cmbModems.Font);
                if (size.Width > iBestWidth)
                {
                    iBestWidth = size.Width;
                }
            }

            if (iBestWidth > cmbModems.DropDownWidth)
            {
                cmbModems.DropDownWidth = iBestWidth;
            }

            base.SetupForm();
        }

        /// <summary>
        /// Sets up the extra fields for the DUN connection
        /// </summary>
        protected override void SetupFields()
        {
            base.SetupFields();

            DUNSettings dunSettings = (DUNSettings)m_bsConnection;

            // An empty modem name means none was saved. The selection is left unset so that
            // validation makes the user pick one.
            if (dunSettings.DUNModem != string.Empty)
            {
                cmbModems.SelectedItem = dunSettings.DUNModem;
            }
            tbNumber.Text = dunSettings.DUNNumber;
            tbUsername.Text = dunSettings.DUNUsername;
            tbPassword.Text = dunSettings.DUNPassword;
            tbExtraInitialisation.Text = dunSettings.DUNExtraInitialisation;
        }

        /// <summary>
        /// Validates the form
        /// </summary>
        /// <returns>Whether the form has been validated</returns>
        protected override bool ValidateForm()
        {
            bool bStep1 = true;

            // Old error marks are cleared first, so a field the user has since fixed loses its
            // marker.
            epErrors.SetError(cmbModems, string.Empty);
            epErrors.SetError(tbNumber, string.Empty);
            if (cmbModems.SelectedIndex < 0)
            {
                epErrors.SetError(cmbModems, Resources.SelectModem);
                bStep1 = false;
            }
            // The text is trimmed so that a number made only of spaces counts as blank.
            if (tbNumber.Text.Trim().Length == 0)
            {
                epErrors.SetError(tbNumber, Resources.NumberBlankError);
                bStep1 = false;
            }

            // A single & rather than && makes base.ValidateForm run even when this step failed.
            // Its fields get their error marks in the same pass.
            return bStep1 & base.ValidateForm();
        }

        /// <summary>
        /// Saves the DUN settings to the base connection and Terminal Dialog object
        /// </summary>
        protected override void SaveSettings()
        {
            DUNSettings dunSettings = (DUNSettings)m_bsConnection;

            // SelectedItem is non-null only after ValidateForm has passed, because a null item
            // here throws NullReferenceException. Saving must therefore follow a successful
            // validation.
            dunSettings.DUNModem = cmbModems.SelectedItem.ToString();
            dunSettings.DUNNumber = tbNumber.Text;
            dunSettings.DUNUsername = tbUsername.Text;
            dunSettings.DUNPassword = tbPassword.Text;
            dunSettings.DUNExtraInitialisation = tbExtraInitialisation.Text;

            // The DUN fields are written into the settings object before the base form saves its
            // own fields.
            base.SaveSettings();
        }

        /// <summary>
        /// Creates the dial up settings
        /// </summary>
        /// <param name="selectedTerminal">The terminal settings</param>
        /// <returns>The dial up settings</returns>
        protected override BaseSettings GetSettings(BaseSettings selectedTerminal)
        {
            // This builds a new DUNSettings from a terminal's settings, the same way the adding
            // constructor does.
            return new DUNSettings(selectedTerminal);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gbDUN = new System.Windows.Forms.GroupBox();
            this.tbExtraInitialisation = new System.Windows.Forms.TextBox();
            this.lblExtraInitialisation = new System.Windows.Forms.Label();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.tbUsername = new System.Windows.Forms.TextBox();
            this.lblUsername = new System.Windows.Forms.Label();
            this.tbNumber = new System.Windows.Forms.TextBox();
            this.lblNumber = new System.Windows.Forms.Label();
            this.lblModem = new System.Windows.Forms.Label();
            this.cmbModems = new System.Windows.Forms.ComboBox();
            this.tcSettings.SuspendLayout();
            this.tpGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            this.gbDUN.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(293, 418);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(374, 418);
            // 
            // tcSettings
            // 
            this.tcSettings.Size = new System.Drawing.Size(462, 412);
            // 
            // tpGeneral
            // 
            this.tpGeneral.Controls.Add(this.gbDUN);
            this.tpGeneral.Size = new System.Drawing.Size(454, 386);
            this.tpGeneral.Controls.SetChildIndex(this.gbDUN, 0);
            // 
            // tpCustom
            // 
            this.tpCustom.Size = new System.Drawing.Size(454, 386);
            // 
            // gbDUN
            // 
            this.gbDUN.Controls.Add(this.tbExtraInitialisation);
            this.gbDUN.Controls.Add(this.lblExtraInitialisation);
            this.gbDUN.Controls.Add(this.tbPassword);
            this.gbDUN.Controls.Add(this.lblPassword);
            this.gbDUN.Controls.Add(this.tbUsername);
            this.gbDUN.Controls.Add(this.lblUsername);
            this.gbDUN.Controls.Add(this.tbNumber);
            this.gbDUN.Controls.Add(this.lblNumber);
            this.gbDUN.Controls.Add(this.lblModem);
            this.gbDUN.Controls.Add(this.cmbModems);
            this.gbDUN.Location = new System.Drawing.Point(6, 223);
            this.gbDUN.Name = "gbDUN";
            this.gbDUN.Size = new System.Drawing.Size(439, 155);
            this.gbDUN.TabIndex = 2;
            this.gbDUN.TabStop = false;
            this.gbDUN.Text = "Dial Up";
            // 
            // tbExtraInitialisation
            // 
            this.tbExtraInitialisation.Location = new System.Drawing.Point(226, 124);
            this.tbExtraInitialisation.Name = "tbExtraInitialisation";
            this.tbExtraInitialisation.Size = new System.Drawing.Size(188, 20);
            this.tbExtraInitialisation.TabIndex = 9;
            // 
            // lblExtraInitialisation
            // 
            this.lblExtraInitialisation.AutoSize = true;
            this.lblExtraInitialisation.Location = new System.Drawing.Point(13, 127);
            this.lblExtraInitialisation.Name = "lblExtraInitialisation";
            this.lblExtraInitialisation.Size = new System.Drawing.Size(143, 13);
            this.lblExtraInitialisation.TabIndex = 8;
            this.lblExtraInitialisation.Text = "Extra Initialisation Commands";
            // 
            // tbPassword
            // 
            this.tbPassword.Location = new System.Drawing.Point(226, 98);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.UseSystemPasswordChar = true;
            this.tbPassword.Size = new System.Drawing.Size(188, 20);
            this.tbPassword.TabIndex = 7;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(13, 101);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(53, 13);
            this.lblPassword.TabIndex = 6;
            this.lblPassword.Text = "Password";
            // 
            // tbUsername
            // 
            this.tbUsername.Location = new System.Drawing.Point(226, 72);
            this.tbUsername.Name = "tbUsername";
            this.tbUsername.Size = new System.Drawing.Size(188, 20);
            this.tbUsername.TabIndex = 5;
            // 
            // lblUsername
            // 
            this.lblUsername.AutoSize = true;
            this.lblUsername.Location = new System.Drawing.Point(13, 75);
            this.lblUsername.Name = "lblUsername";
            this.lblUsername.Size = new System.Drawing.Size(55, 13);
            this.lblUsername.TabIndex = 4;
            this.lblUsername.Text = "Username";
            // 
            // tbNumber
            // 
            this.tbNumber.Location = new System.Drawing.Point(226, 46);
            this.tbNumber.Name = "tbNumber";
            this.tbNumber.Size = new System.Drawing.Size(188, 20);
            this.tbNumber.TabIndex = 3;
            // 
            // lblNumber
            // 
            this.lblNumber.AutoSize = true;
            this.lblNumber.Location = new System.Drawing.Point(13, 49);
            this.lblNumber.Name = "lblNumber";
            this.lblNumber.Size = new System.Drawing.Size(44, 13);
            this.lblNumber.TabIndex = 2;
            this.lblNumber.Text = "Number";
            // 
            // lblModem
            // 
            this.lblModem.AutoSize = true;
            this.lblModem.Location = new System.Drawing.Point(13, 22);
            this.lblModem.Name = "lblModem";
            this.lblModem.Size = new System.Drawing.Size(42, 13);
            this.lblModem.TabIndex = 0;
            this.lblModem.Text = "Modem";
            // 
            // cmbModems
            // 
            this.cmbModems.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbModems.FormattingEnabled = true;
            this.cmbModems.Location = new System.Drawing.Point(226, 19);
            this.cmbModems.Name = "cmbModems";
            this.cmbModems.Size = new System.Drawing.Size(188, 21);
            this.cmbModems.TabIndex = 1;
            // 
            // DUNConnectionEditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(461, 453);
            this.Name = "DUNConnectionEditForm";
            this.Text = "DUN Connection";
            this.tcSettings.ResumeLayout(false);
            this.tpGeneral.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            this.gbDUN.ResumeLayout(false);
            this.gbDUN.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
