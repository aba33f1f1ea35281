using System.Windows.Forms;
using EncoreClientLibrary.Settings;
using EncoreClientLibrary.Interfaces;
using EncoreUtils;

namespace EncoreClientDashboard.Connections
{
    /// <summary>
    /// The dialog box for editing the OpenPort connection
    /// </summary>
    public class OpenPortConnectionEditForm : BaseIPConnectionForm
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// This constructor is used when adding a new instance of OpenPortConnectionEditForm
        /// </summary>
        /// <param name="ifCommsDAO">The database connection interface</param>
        /// <param name="ifMailbagDAO">The mailbag database connection interface</param>
        /// <param name="ifMailSettingsDAO">The mailsettings database connection interface</param>
        /// <param name="ifTariff">The tariff interface</param>
        public OpenPortConnectionEditForm(ICommsDAO ifCommsDAO, IMailbagDAO ifMailbagDAO, IMailSettingsDAO ifMailSettingsDAO, ITariff ifTariff)
            : base(ifCommsDAO, ifMailbagDAO, ifMailSettingsDAO, ifTariff)
        {
            InitializeComponent();

            // Unlike the other dialogs, a new OpenPort connection takes no terminal settings and
            // starts from a default OpenPortSettings.
            m_bsConnection = new OpenPortSettings();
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
        public OpenPortConnectionEditForm(ICommsDAO ifCommsDAO, IMailbagDAO ifMailbagDAO, IMailSettingsDAO ifMailSettingsDAO, ITariff ifTariff, BaseSettings bsConnection, bool bCopy)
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
                m_bsConnection = new OpenPortSettings(bsConnection);
            }
        }

        /// <summary>
        /// This constructor is added to prevent the warning message. We should never call this constructor.
        /// </summary>
        protected OpenPortConnectionEditForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets up the form for the OpenPort connection
        /// </summary>
        protected override void SetupForm()
        {
            // This dialog adds no controls of its own; the whole layout comes from the base form.
            base.SetupForm();
        }

        /// <summary>
        /// Sets up the fields for the OpenPort connection
        /// </summary>
        protected override void SetupFields()
        {
            // There are no OpenPort-specific fields to fill in, so only the base fields are
            // loaded.
            base.SetupFields();
        }

        /// <summary>
        /// Validates the form
        /// </summary>
        /// <returns>Whether the form has been validated</returns>
        protected override bool ValidateForm()
        {
            // There is no check of its own here, so the result always equals base.ValidateForm().
            // Any OpenPort-specific check should clear bStep1 here.
            bool bStep1 = true;

            return bStep1 & base.ValidateForm();
        }

        /// <summary>
        /// Saves the OpenPort settings to the base connection and Terminal Dialog object
        /// </summary>
        protected override void SaveSettings()
        {
            // Nothing extra is stored for OpenPort; the base form saves all fields.
            base.SaveSettings();
        }

        /// <summary>
        /// Creates the OpenPort settings
        /// </summary>
        /// <param name="selectedTerminal">The terminal settings</param>
        /// <returns>The OpenPort settings</returns>
        protected override BaseSettings GetSettings(BaseSettings selectedTerminal)
        {
            // This builds an OpenPortSettings from a terminal's settings, matching the type the
            // adding constructor creates.
            return new OpenPortSettings(selectedTerminal);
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
            this.tcSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            this.SuspendLayout();
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(293, 257);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(374, 257);
            // 
            // tcSettings
            // 
            this.tcSettings.Size = new System.Drawing.Size(462, 251);
            // 
            // tpGeneral
            // 
            this.tpGeneral.Size = new System.Drawing.Size(454, 225);
            // 
            // tpCustom
            // 
            this.tpCustom.Size = new System.Drawing.Size(454, 268);
            // 
            // OpenPortConnectionEditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(461, 292);
            this.Name = "OpenPortConnectionEditForm";
            this.Text = "OpenPort Connection";
            this.tcSettings.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
