/*
 * Provides the Windows Forms editor for a Thales link terminal connection, adding a Terminal group
 * box to BaseIPConnectionForm with IP address, port and password fields. Each constructor builds
 * the controls first, then fills the shared m_bsConnection with a ThalesVesselLink700Settings,
 * either constructed from the settings passed in or, when copying, the passed object itself.
 * SetupFields loads the Terminal fields from that object, ValidateForm checks the port together
 * with the base checks, and SaveSettings writes the fields back before the base save runs.
 * GetSettings turns a selected terminal into the same settings type.
 */
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Settings;
using EncoreUtils;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EncoreClientDashboard.Connections
{
    /// <summary>
    /// Edit form for Thales Link connection type
    /// </summary>
    /// <seealso cref="EncoreClientDashboard.Connections.BaseIPConnectionForm" />
    public class ThalesLink : BaseIPConnectionForm
    {
        #region Private Fields

        /// <summary>
        /// Released in Dispose, and only when it is non-null.
        /// </summary>
        private IContainer components;
        private GroupBox gbVSat;
        private TextBox tbVSatPassword;
        private Label lblPassword;
        private TextBox tbVSatUsername;
        private Label lblUsername;
        private TextBox tbVSatIPPort;
        private Label lblVSatIPPort;
        private TextBox tbVSatIPAddress;
        private Label lblVSatIPAddress;

        #endregion Private Fields

        #region Protected Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ThalesLink" /> class.
        /// </summary>
        protected ThalesLink()
        {
            // Builds only the controls and assigns no settings object.
            InitializeComponent();
        }

        #endregion Protected Constructors

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ThalesLink" /> class.
        /// </summary>
        /// <param name="ifCommsDAO">The data access interface object for writing to the database.</param>
        /// <param name="ifTariff">interface for accessing tariff details</param>
        /// <param name="bsTerminal">The Base terminal settings.</param>
        public ThalesLink(ICommsDAO ifCommsDAO, IMailbagDAO ifMailbagDAO, IMailSettingsDAO ifMailSettingsDAO, ITariff ifTariff, BaseSettings bsTerminal)
        : base(ifCommsDAO, ifMailbagDAO, ifMailSettingsDAO, ifTariff)
        {
            // The base constructor has already run, so tcSettings, tpGeneral and epErrors exist
            // when InitializeComponent adjusts them.
            InitializeComponent();
            // New-connection path: the terminal's settings are used to construct a
            // ThalesVesselLink700Settings, and edit mode is not set.
            m_bsConnection = new ThalesVesselLink700Settings(bsTerminal);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ThalesLink" /> class.
        /// </summary>
        /// <param name="ifCommsDAO">The data access interface object for writing to the database.</param>
        /// <param name="ifTariff">interface for accessing tariff details</param>
        /// <param name="bsConnection">The Base connection settings.</param>
        public ThalesLink(ICommsDAO ifCommsDAO, IMailbagDAO ifMailbagDAO, IMailSettingsDAO ifMailSettingsDAO, ITariff ifTariff, BaseSettings bsConnection, bool bCopy)
        : base(ifCommsDAO, ifMailbagDAO, ifMailSettingsDAO, ifTariff)
        {
            InitializeComponent();
            m_bCopy = bCopy;
            // With bCopy true the passed object is kept as it is and edit mode is skipped; it must
            // already be a ThalesVesselLink700Settings (or derive from it), or the casts in
            // SetupFields and SaveSettings throw InvalidCastException.
            if (bCopy)
            {
                m_bsConnection = bsConnection;
                return;
            }

            // Editing path: edit mode is set and the form works on a new
            // ThalesVesselLink700Settings constructed from bsConnection.
            SetEditMode();
            m_bsConnection = new ThalesVesselLink700Settings(bsConnection);
        }

        #endregion Public Constructors

        #region Protected Methods

        /// <summary>
        /// Gets the terminal category.
        /// </summary>
        /// <returns></returns>
        protected override TerminalCategoryEnum GetTerminalCategory()
        {
            return TerminalCategoryEnum.IridiumCertus;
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
            // Base fields are filled first, then the Terminal box is loaded from m_bsConnection,
            // with the integer port shown as text.
            base.SetupFields();
            ThalesVesselLink700Settings tl700s = (ThalesVesselLink700Settings)m_bsConnection;
            tbVSatIPAddress.Text = tl700s.TerminalAddress;
            tbVSatIPPort.Text = tl700s.TerminalPort.ToString();
            tbVSatPassword.Text = tl700s.TerminalPassword;
        }

        /// <summary>
        /// Validate the form before saving the settings.
        /// </summary>
        /// <returns></returns>
        protected override bool ValidateForm()
        {
            bool bValidated = true;
            // A bad port is flagged on its box through epErrors, but validation goes on to the
            // base checks.
            if (!HelperUtils.ValidatePort(tbVSatIPPort.Text))
            {
                epErrors.SetError(tbVSatIPPort, HelperStrings.PortInvalid);
                bValidated = false;
            }
            // The non-short-circuit & makes base.ValidateForm run even after a port failure, so
            // every error is marked in one pass; for example false & true gives false only after
            // both checks have run.
            return bValidated & base.ValidateForm();
        }

        /// <summary>
        /// Saves the settings.
        /// </summary>
        protected override void SaveSettings()
        {
            ThalesVesselLink700Settings tl700s = (ThalesVesselLink700Settings)m_bsConnection;
            tl700s.TerminalAddress = tbVSatIPAddress.Text;
            // int.Parse throws on text that is not a number, so this relies on ValidateForm having
            // accepted the port first.
            tl700s.TerminalPort = int.Parse(tbVSatIPPort.Text);
            tl700s.TerminalPassword = tbVSatPassword.Text;
            // The Terminal values are set on the settings object before the base save runs.
            base.SaveSettings();
        }

        /// <summary>
        /// Gets the settings.
        /// </summary>
        /// <param name="selectedTerminal">The selectedTerminal.</param>
        /// <returns></returns>
        protected override BaseSettings GetSettings(BaseSettings selectedTerminal)
        {
            // Same conversion the terminal constructor applies, used here for a terminal chosen on
            // the form.
            return new ThalesVesselLink700Settings(selectedTerminal);
        }

        #endregion Protected Methods

        #region Protected Methods

        /// <summary>
        /// Disposes the specified disposing.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on explicit disposal, not from a finalizer.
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
            this.btnSave.Location = new System.Drawing.Point(293, 425);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(374, 425);
            // 
            // tcSettings
            // 
            this.tcSettings.Size = new System.Drawing.Size(459, 419);
            // 
            // tpGeneral
            // 
            this.tpGeneral.Controls.Add(this.gbVSat);
            this.tpGeneral.Size = new System.Drawing.Size(451, 393);
            this.tpGeneral.Controls.SetChildIndex(this.gbVSat, 0);
            // 
            // tpCustom
            // 
            this.tpCustom.Size = new System.Drawing.Size(451, 393);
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
            this.gbVSat.Location = new System.Drawing.Point(6, 227);
            this.gbVSat.Name = "gbVSat";
            this.gbVSat.Size = new System.Drawing.Size(439, 123);
            this.gbVSat.TabIndex = 3;
            this.gbVSat.TabStop = false;
            this.gbVSat.Text = "Terminal";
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
            // ThalesLink
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(461, 460);
            this.Name = "ThalesLink";
            this.Text = "Thales Link";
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
