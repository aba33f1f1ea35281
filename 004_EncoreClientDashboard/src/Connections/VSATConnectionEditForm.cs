/*
 * Provides the Windows Forms editor for a VSAT connection, adding a VSat group box to
 * BaseIPConnectionForm with IP address, port, username and password fields. The constructors build
 * the controls, then set the shared m_bsConnection either to a VSATSettings constructed from the
 * given terminal or connection, or, when copying, to the passed object unchanged. SetupFields
 * copies the four terminal values into the boxes, ValidateForm flags a bad port while still
 * running the base checks, and SaveSettings writes the boxes back before the base save.
 * GetSettings builds a VSATSettings from any terminal picked on the form.
 */
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Settings;
using EncoreUtils;
using System.ComponentModel;
using System.Windows.Forms;

namespace EncoreClientDashboard.Connections
{
    /// <summary>
    /// Edit form for VSat connection type
    /// </summary>
    /// <seealso cref="EncoreClientDashboard.Connections.BaseIPConnectionForm" />
    public class VSATConnectionEditForm : BaseIPConnectionForm
    {
        /// <summary>
        /// Released in Dispose, and only when it is non-null.
        /// </summary>
        private IContainer components = null;
        private GroupBox gbVSat;
        private TextBox tbVSatIPPort;
        private Label lblVSatIPPort;
        private TextBox tbVSatIPAddress;
        private Label lblVSatIPAddress;
        private TextBox tbVSatPassword;
        private Label lblPassword;
        private TextBox tbVSatUsername;
        private Label lblUsername;

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VSATConnectionEditForm" /> class.
        /// </summary>
        /// <param name="ifCommsDAO">The interface to the comms DAO.</param>
        /// <param name="ifMailbagDAO">The interface to the Mailbag DAO.</param>
        /// <param name="ifMailSettingsDAO">The triggerfilter DAO.</param>
        /// <param name="ifTariff">tariff interface</param>
        /// <param name="bsTerminal">The terminal.</param>
        public VSATConnectionEditForm(ICommsDAO ifCommsDAO
                                    , IMailbagDAO ifMailbagDAO
                                    , IMailSettingsDAO ifMailSettingsDAO
                                    , ITariff ifTariff
                                    , BaseSettings bsTerminal)
            : base(ifCommsDAO, ifMailbagDAO, ifMailSettingsDAO, ifTariff)
        {
            // The base constructor has already created tcSettings, tpGeneral and epErrors, which
            // InitializeComponent resizes and extends.
            InitializeComponent();
            // New-connection path: no edit mode, and the form edits a VSATSettings constructed
            // from the terminal's settings.
            m_bsConnection = new VSATSettings(bsTerminal);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VSATConnectionEditForm" /> class.
        /// </summary>
        /// <param name="ifCommsDAO">The interface to the comms DAO.</param>
        /// <param name="ifMailbagDAO">The interface to the Mailbag DAO.</param>
        /// <param name="ifMailSettingsDAO">The triggerfilter DAO.</param>
        /// <param name="ifTariff">tariff interface</param>
        /// <param name="bsConnection">The connection.</param>
        /// <param name="bCopy">Copy settings into new object or amend in place</param>
        public VSATConnectionEditForm(ICommsDAO ifCommsDAO
                                    , IMailbagDAO ifMailbagDAO
                                    , IMailSettingsDAO ifMailSettingsDAO
                                    , ITariff ifTariff
                                    , BaseSettings bsConnection
                                    , bool bCopy)
            : base(ifCommsDAO, ifMailbagDAO, ifMailSettingsDAO, ifTariff)
        {
            InitializeComponent();
            m_bCopy = bCopy;
            // When copying, the passed object is stored by reference without edit mode, so it must
            // already be a VSATSettings (or derive from it) for the casts in SetupFields and
            // SaveSettings to succeed.
            if (bCopy)
            {
                m_bsConnection = bsConnection;
                return;
            }

            // Editing path: edit mode is set and a new VSATSettings is constructed from
            // bsConnection for the form to work on.
            SetEditMode();
            m_bsConnection = new VSATSettings(bsConnection);
        }

        #endregion Public Constructors

        #region Private Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VSATConnectionEditForm"/> class.
        /// </summary>
        private VSATConnectionEditForm()
        {
            // Only builds the controls; no settings object is assigned, and only code inside this
            // class can call it.
            InitializeComponent();
        }

        #endregion Private Constructors

        #region Protected Methods

        /// <summary>
        /// Gets the terminal category.
        /// </summary>
        /// <returns></returns>
        protected override TerminalCategoryEnum GetTerminalCategory()
        {
            return TerminalCategoryEnum.VSat;
        }

        /// <summary>
        /// Sets up the form.
        /// </summary>
        protected override void SetupForm()
        {
            base.SetupForm();
        }

        protected override void SetupFields()
        {
            // Base fields are loaded first; then all four VSat boxes are filled from
            // m_bsConnection, including the username.
            base.SetupFields();
            VSATSettings vSATSettings = (VSATSettings)m_bsConnection;
            tbVSatIPAddress.Text = vSATSettings.TerminalAddress;
            tbVSatIPPort.Text = vSATSettings.TerminalPort.ToString();
            tbVSatUsername.Text = vSATSettings.TerminalUsername;
            tbVSatPassword.Text = vSATSettings.TerminalPassword;
        }

        /// <summary>
        /// Validates the form.
        /// </summary>
        /// <returns>True if successful, False otherwise.</returns>
        protected override bool ValidateForm()
        {
            bool bValidated = true;
            // The port check marks its box in epErrors without returning early, so the base checks
            // still run.
            if (!HelperUtils.ValidatePort(tbVSatIPPort.Text))
            {
                epErrors.SetError(tbVSatIPPort, HelperStrings.PortInvalid);
                bValidated = false;
            }
            // A single & rather than && evaluates base.ValidateForm in every case, so port and
            // base errors are shown together; true & false gives false with both sides checked.
            return bValidated & base.ValidateForm();
        }

        /// <summary>
        /// Saves the settings.
        /// </summary>
        protected override void SaveSettings()
        {
            VSATSettings vSATSettings = (VSATSettings)m_bsConnection;
            vSATSettings.TerminalAddress = tbVSatIPAddress.Text;
            // int.Parse throws on non-numeric text, so the port must have passed ValidateForm
            // before this runs.
            vSATSettings.TerminalPort = int.Parse(tbVSatIPPort.Text);
            vSATSettings.TerminalUsername = tbVSatUsername.Text;
            vSATSettings.TerminalPassword = tbVSatPassword.Text;
            // The VSat fields are set on the settings object before the base save runs.
            base.SaveSettings();
        }

        /// <summary>
        /// Gets the settings.
        /// </summary>
        /// <param name="selectedTerminal">The selectedTerminal.</param>
        /// <returns></returns>
        protected override BaseSettings GetSettings(BaseSettings selectedTerminal)
        {
            // Converts a terminal chosen on the form into VSATSettings, matching what the terminal
            // constructor does.
            return new VSATSettings(selectedTerminal);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Disposes the specified disposing.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected override void Dispose(bool disposing)
        {
            // Components are released only on explicit disposal; base.Dispose runs in both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gbVSat = new System.Windows.Forms.GroupBox();
            this.tbVSatPassword = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.tbVSatUsername = new System.Windows.Forms.TextBox();
            this.lblUsername = new System.Windows.Forms.Label();
            this.tbVSatIPPort = new System.Windows.Forms.TextBox();
            this.lblVSatIPPort = new System.Windows.Forms.Label();
            this.tbVSatIPAddress = new System.Windows.Forms.TextBox();
            this.lblVSatIPAddress = new System.Windows.Forms.Label();
            this.tcSettings.SuspendLayout();
            this.tpGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            this.gbVSat.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(293, 384);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(374, 384);
            // 
            // tcSettings
            // 
            this.tcSettings.Size = new System.Drawing.Size(462, 378);
            // 
            // tpGeneral
            // 
            this.tpGeneral.Controls.Add(this.gbVSat);
            this.tpGeneral.Size = new System.Drawing.Size(454, 352);
            this.tpGeneral.Controls.SetChildIndex(this.gbVSat, 0);
            // 
            // tpCustom
            // 
            this.tpCustom.Size = new System.Drawing.Size(454, 352);
            // 
            // gbVSat
            // 
            this.gbVSat.Controls.Add(this.tbVSatPassword);
            this.gbVSat.Controls.Add(this.lblPassword);
            this.gbVSat.Controls.Add(this.tbVSatUsername);
            this.gbVSat.Controls.Add(this.lblUsername);
            this.gbVSat.Controls.Add(this.tbVSatIPPort);
            this.gbVSat.Controls.Add(this.lblVSatIPPort);
            this.gbVSat.Controls.Add(this.tbVSatIPAddress);
            this.gbVSat.Controls.Add(this.lblVSatIPAddress);
            this.gbVSat.Location = new System.Drawing.Point(6, 223);
            this.gbVSat.Name = "gbVSat";
            this.gbVSat.Size = new System.Drawing.Size(439, 123);
            this.gbVSat.TabIndex = 2;
            this.gbVSat.TabStop = false;
            this.gbVSat.Text = "VSat";
            // 
            // tbVSatPassword
            // 
            this.tbVSatPassword.Location = new System.Drawing.Point(226, 97);
            this.tbVSatPassword.Name = "tbVSatPassword";
            this.tbVSatPassword.UseSystemPasswordChar = true;
            this.tbVSatPassword.Size = new System.Drawing.Size(188, 20);
            this.tbVSatPassword.TabIndex = 7;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(13, 100);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(53, 13);
            this.lblPassword.TabIndex = 6;
            this.lblPassword.Text = "Password";
            // 
            // tbVSatUsername
            // 
            this.tbVSatUsername.Location = new System.Drawing.Point(226, 71);
            this.tbVSatUsername.Name = "tbVSatUsername";
            this.tbVSatUsername.Size = new System.Drawing.Size(188, 20);
            this.tbVSatUsername.TabIndex = 5;
            // 
            // lblUsername
            // 
            this.lblUsername.AutoSize = true;
            this.lblUsername.Location = new System.Drawing.Point(13, 74);
            this.lblUsername.Name = "lblUsername";
            this.lblUsername.Size = new System.Drawing.Size(55, 13);
            this.lblUsername.TabIndex = 4;
            this.lblUsername.Text = "Username";
            // 
            // tbVSatIPPort
            // 
            this.tbVSatIPPort.Location = new System.Drawing.Point(226, 45);
            this.tbVSatIPPort.Name = "tbVSatIPPort";
            this.tbVSatIPPort.Size = new System.Drawing.Size(55, 20);
            this.tbVSatIPPort.TabIndex = 3;
            this.tbVSatIPPort.Text = "23";
            // 
            // lblVSatIPPort
            // 
            this.lblVSatIPPort.AutoSize = true;
            this.lblVSatIPPort.Location = new System.Drawing.Point(13, 48);
            this.lblVSatIPPort.Name = "lblVSatIPPort";
            this.lblVSatIPPort.Size = new System.Drawing.Size(39, 13);
            this.lblVSatIPPort.TabIndex = 2;
            this.lblVSatIPPort.Text = "IP P&ort";
            // 
            // tbVSatIPAddress
            // 
            this.tbVSatIPAddress.Location = new System.Drawing.Point(226, 19);
            this.tbVSatIPAddress.Name = "tbVSatIPAddress";
            this.tbVSatIPAddress.Size = new System.Drawing.Size(89, 20);
            this.tbVSatIPAddress.TabIndex = 1;
            this.tbVSatIPAddress.Text = "192.168.0.1";
            // 
            // lblVSatIPAddress
            // 
            this.lblVSatIPAddress.AutoSize = true;
            this.lblVSatIPAddress.Location = new System.Drawing.Point(13, 22);
            this.lblVSatIPAddress.Name = "lblVSatIPAddress";
            this.lblVSatIPAddress.Size = new System.Drawing.Size(58, 13);
            this.lblVSatIPAddress.TabIndex = 0;
            this.lblVSatIPAddress.Text = "&IP Address";
            // 
            // VSATConnectionEditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(461, 419);
            this.Name = "VSATConnectionEditForm";
            this.Text = "VSAT Connection";
            this.tcSettings.ResumeLayout(false);
            this.tpGeneral.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            this.gbVSat.ResumeLayout(false);
            this.gbVSat.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion Private Methods

    }
}
