using System.Windows.Forms;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Settings;
using EncoreClientDashboard.Properties;
using EncoreUtils;

namespace EncoreClientDashboard.Connections
{
    /// <summary>
    /// This is the dialog for a Sailor 4300 connection. On top of the base IP fields it holds the
    /// terminal address, the port and an access token.
    /// </summary>
    public class Sailor4300ConnectionForm : BaseIPConnectionForm
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox terminalGroupBox;
        private System.Windows.Forms.TextBox authenticationTokenTextBox;
        private System.Windows.Forms.Label authenticationTokenLabel;
        private System.Windows.Forms.TextBox ipPortTextBox;
        private System.Windows.Forms.Label ipPortLabel;
        private System.Windows.Forms.TextBox ipAddressTextBox;
        private System.Windows.Forms.Label ipAddressLabel;

        /// <summary>
        /// This constructor is used when adding a new instance of Sailor4300ConnectionForm
        /// </summary>
        /// <param name="ifCommsDAO">The database connection interface</param>
        /// <param name="ifMailbagDAO">The mailbag database connection interface</param>
        /// <param name="ifMailSettingsDAO">The mailsettings database connection interface</param>
        /// <param name="ifTariff">The tariff interface</param>
        /// <param name="bsTerminal">The terminal settings</param>
        public Sailor4300ConnectionForm(ICommsDAO ifCommsDAO, IMailbagDAO ifMailbagDAO, IMailSettingsDAO ifMailSettingsDAO, ITariff ifTariff, BaseSettings bsTerminal)
            : base(ifCommsDAO, ifMailbagDAO, ifMailSettingsDAO, ifTariff)
        {
            InitializeComponent();

            // A new connection starts from the terminal's settings. It must be a
            // Sailor4300Settings because SetupFields and SaveSettings cast to that type.
            m_bsConnection = new Sailor4300Settings(bsTerminal);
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
        public Sailor4300ConnectionForm(ICommsDAO ifCommsDAO, IMailbagDAO ifMailbagDAO, IMailSettingsDAO ifMailSettingsDAO, ITariff ifTariff, BaseSettings bsConnection, bool bCopy)
            : base(ifCommsDAO, ifMailbagDAO, ifMailSettingsDAO, ifTariff)
        {
            InitializeComponent();
            // This flag is set before the branch so the base form can tell a copy from an edit.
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
                m_bsConnection = new Sailor4300Settings(bsConnection);
            }
        }

        /// <summary>
        /// This constructor is added to prevent the warning message. We should never call this constructor.
        /// </summary>
        protected Sailor4300ConnectionForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the Terminal Category
        /// </summary>
        /// <returns>The Terminal Category</returns>
        protected override TerminalCategoryEnum GetTerminalCategory()
        {
            return TerminalCategoryEnum.IridiumCertus;
        }

        /// <summary>
        /// Sets up the forms fields related to the IP settings
        /// </summary>
        protected override void SetupForm()
        {
            base.SetupForm();
        }

        /// <summary>
        /// Sets up the extra fields for the Sailor 4300 connection
        /// </summary>
        protected override void SetupFields()
        {
            base.SetupFields();

            Sailor4300Settings sailor4300Settings = (Sailor4300Settings)m_bsConnection;

            ipAddressTextBox.Text = sailor4300Settings.TerminalAddress;
            // The port is shown as text and turned back into a number by int.Parse in
            // SaveSettings. Both places must agree on the format.
            ipPortTextBox.Text = sailor4300Settings.TerminalPort.ToString();
            authenticationTokenTextBox.Text = sailor4300Settings.AuthenticationToken;
        }

        /// <summary>
        /// Validates the form
        /// </summary>
        /// <returns>Whether the form is validated</returns>
        protected override bool ValidateForm()
        {
            bool bStep1 = true;

            // This check guards the int.Parse in SaveSettings. If it is loosened so that
            // non-numeric text gets through, saving throws FormatException.
            if (!HelperUtils.ValidatePort(ipPortTextBox.Text))
            {
                epErrors.SetError(ipPortTextBox, HelperStrings.PortInvalid);
                bStep1 = false;
            }
            // Only null or empty text is rejected here, so a token made only of spaces passes.
            if (string.IsNullOrEmpty(authenticationTokenTextBox.Text))
            {
                epErrors.SetError(authenticationTokenTextBox, Resources.AuthenticationToken);
                bStep1 = false;
            }

            // A single & makes base.ValidateForm run and mark its own fields even when this step
            // failed.
            return bStep1 & base.ValidateForm();
        }

        /// <summary>
        /// Save the IP settings to the base connection and Terminal Dialog object
        /// </summary>
        protected override void SaveSettings()
        {
            Sailor4300Settings sailor4300Settings = (Sailor4300Settings)m_bsConnection;

            sailor4300Settings.TerminalAddress = ipAddressTextBox.Text;
            // This relies on ValidateForm having accepted the port text; it is only safe to call
            // after a successful validation.
            sailor4300Settings.TerminalPort = int.Parse(ipPortTextBox.Text);
            sailor4300Settings.AuthenticationToken = authenticationTokenTextBox.Text;

            // The terminal fields are written before the base form saves its own fields.
            base.SaveSettings();
        }

        /// <summary>
        /// Creates the Sailor 4300 settings
        /// </summary>
        /// <param name="selectedTerminal">The terminal settings</param>
        /// <returns>The Sailor 4300 settings</returns>
        protected override BaseSettings GetSettings(BaseSettings selectedTerminal)
        {
            return new Sailor4300Settings(selectedTerminal);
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
            this.terminalGroupBox = new System.Windows.Forms.GroupBox();
            this.authenticationTokenTextBox = new System.Windows.Forms.TextBox();
            this.authenticationTokenLabel = new System.Windows.Forms.Label();
            this.ipPortTextBox = new System.Windows.Forms.TextBox();
            this.ipPortLabel = new System.Windows.Forms.Label();
            this.ipAddressTextBox = new System.Windows.Forms.TextBox();
            this.ipAddressLabel = new System.Windows.Forms.Label();
            this.tcSettings.SuspendLayout();
            this.tpGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            this.terminalGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(293, 369);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(374, 369);
            // 
            // tcSettings
            // 
            this.tcSettings.Size = new System.Drawing.Size(462, 363);
            // 
            // tpGeneral
            // 
            this.tpGeneral.Controls.Add(this.terminalGroupBox);
            this.tpGeneral.Size = new System.Drawing.Size(454, 337);
            this.tpGeneral.Controls.SetChildIndex(this.terminalGroupBox, 0);
            // 
            // tpCustom
            // 
            this.tpCustom.Size = new System.Drawing.Size(454, 337);
            // 
            // terminalGroupBox
            // 
            this.terminalGroupBox.Controls.Add(this.authenticationTokenTextBox);
            this.terminalGroupBox.Controls.Add(this.authenticationTokenLabel);
            this.terminalGroupBox.Controls.Add(this.ipPortTextBox);
            this.terminalGroupBox.Controls.Add(this.ipPortLabel);
            this.terminalGroupBox.Controls.Add(this.ipAddressTextBox);
            this.terminalGroupBox.Controls.Add(this.ipAddressLabel);
            this.terminalGroupBox.Location = new System.Drawing.Point(6, 223);
            this.terminalGroupBox.Name = "terminalGroupBox";
            this.terminalGroupBox.Size = new System.Drawing.Size(439, 104);
            this.terminalGroupBox.TabIndex = 2;
            this.terminalGroupBox.TabStop = false;
            this.terminalGroupBox.Text = "Terminal";
            // 
            // authenticationTokenTextBox
            // 
            this.authenticationTokenTextBox.Location = new System.Drawing.Point(226, 71);
            this.authenticationTokenTextBox.Name = "authenticationTokenTextBox";
            this.authenticationTokenTextBox.Size = new System.Drawing.Size(188, 20);
            this.authenticationTokenTextBox.TabIndex = 5;
            // 
            // authenticationTokenLabel
            // 
            this.authenticationTokenLabel.AutoSize = true;
            this.authenticationTokenLabel.Location = new System.Drawing.Point(13, 74);
            this.authenticationTokenLabel.Name = "authenticationTokenLabel";
            this.authenticationTokenLabel.Size = new System.Drawing.Size(76, 13);
            this.authenticationTokenLabel.TabIndex = 4;
            this.authenticationTokenLabel.Text = "Access Token";
            // 
            // ipPortTextBox
            // 
            this.ipPortTextBox.Location = new System.Drawing.Point(226, 45);
            this.ipPortTextBox.Name = "ipPortTextBox";
            this.ipPortTextBox.Size = new System.Drawing.Size(55, 20);
            this.ipPortTextBox.TabIndex = 3;
            this.ipPortTextBox.Text = "8091";
            // 
            // ipPortLabel
            // 
            this.ipPortLabel.AutoSize = true;
            this.ipPortLabel.Location = new System.Drawing.Point(13, 48);
            this.ipPortLabel.Name = "ipPortLabel";
            this.ipPortLabel.Size = new System.Drawing.Size(39, 13);
            this.ipPortLabel.TabIndex = 2;
            this.ipPortLabel.Text = "IP P&ort";
            // 
            // ipAddressTextBox
            // 
            this.ipAddressTextBox.Location = new System.Drawing.Point(226, 19);
            this.ipAddressTextBox.Name = "ipAddressTextBox";
            this.ipAddressTextBox.Size = new System.Drawing.Size(89, 20);
            this.ipAddressTextBox.TabIndex = 1;
            this.ipAddressTextBox.Text = "192.168.0.1";
            // 
            // ipAddressLabel
            // 
            this.ipAddressLabel.AutoSize = true;
            this.ipAddressLabel.Location = new System.Drawing.Point(13, 22);
            this.ipAddressLabel.Name = "ipAddressLabel";
            this.ipAddressLabel.Size = new System.Drawing.Size(58, 13);
            this.ipAddressLabel.TabIndex = 0;
            this.ipAddressLabel.Text = "&IP Address";
            // 
            // Sailor4300ConnectionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(461, 404);
            this.Name = "Sailor4300ConnectionForm";
            this.Text = "Sailor 4300";
            this.tcSettings.ResumeLayout(false);
            this.tpGeneral.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            this.terminalGroupBox.ResumeLayout(false);
            this.terminalGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
