/*
 * Dialog that creates a new mail gateway or edits an existing one. On Load it copies an
 * EncoreClientGateway into the text boxes and check boxes, and on Save it writes them back. Save
 * runs ValidateGateway first: a new name must be non-blank and unused, the port must pass
 * HelperUtils.ValidatePort, and a gateway that points back at this server's own SMTP listener is
 * rejected. The form subscribes to the user-data DAO's gateway event in Initialise and
 * unsubscribes either just before saving or in Dispose. The username and password boxes are
 * enabled only while Requires Authentication is ticked.
 */
#region Imported Namespaces

using System;
using System.Windows.Forms;
using System.Collections.Generic;

using EncoreClientLibrary;
using EncoreClientLibrary.Types;
using EncoreClientLibrary.Interfaces;
using EncoreControls;
using EncoreUtils;
using System.Drawing;

#endregion

namespace EncoreClientDashboard.Forms
{
    public class GatewayEditForm : EncoreEditForm
    {
        #region Member Variables and Constructors

        /// <summary>
        /// The EncoreClientGateway object containing the gateway data
        /// </summary>
        private EncoreClientGateway m_GatewayData = null;
        /// <summary>
        /// Used to look up existing names, receive gateway events and persist the gateway; when
        /// null, Save does nothing and the dialog closes with the button's OK result.
        /// </summary>
        private IUserDataDAO m_IUserDataDAO = null;
        /// <summary>
        /// Supplies this server's own SMTP listening ports for the loop check in ValidateGateway.
        /// </summary>
        private IMailSettingsDAO m_ifMailSettingsDAO = null;
        /// <summary>
        /// Cast to IEncoreCommonWCF in ValidateGateway to read the machine name and local IP
        /// addresses, so the object passed in must implement that interface whenever the loop check
        /// runs.
        /// </summary>
        private IEncoreCommon m_ifCommon = null;

        /// <summary>
        /// New
        /// </summary>
        public GatewayEditForm(IUserDataDAO mIUserDataDAO, IMailSettingsDAO ifMailSettingsDAO, IEncoreCommon ifCommon)
        {
            InitializeComponent();

            // New mode starts from an empty gateway whose fields are filled in only once Save
            // passes validation.
            m_GatewayData = new EncoreClientGateway();

            this.Initialise(mIUserDataDAO, ifMailSettingsDAO, ifCommon);
        }

        /// <summary>
        /// Edit
        /// </summary>
        public GatewayEditForm(IUserDataDAO mIUserDataDAO, IMailSettingsDAO ifMailSettingsDAO, IEncoreCommon ifCommon, EncoreClientGateway clientGateway)
        {
            InitializeComponent();

            m_GatewayData = clientGateway;
            // Edit mode is set before the form loads because Load, ValidateGateway and
            // OnGatewayEvent all branch on EditMode.
            base.SetEditMode();

            this.Initialise(mIUserDataDAO, ifMailSettingsDAO, ifCommon);
        }

        private void Initialise(IUserDataDAO mIUserDataDAO, IMailSettingsDAO ifMailSettingsDAO, IEncoreCommon ifCommon)
        {
            m_IUserDataDAO = mIUserDataDAO;
            m_ifMailSettingsDAO = ifMailSettingsDAO;
            m_ifCommon = ifCommon;
            if (m_IUserDataDAO != null)
            {
                // As in the filter dialog, this handler is detached on a successful Save, and
                // otherwise when the form is disposed.
                m_IUserDataDAO.OnGatewayEvent += new EncoreClientGatewayEventHandler(m_IUserDataDAO_OnGatewayEvent);
            }
        }

        private void m_IUserDataDAO_OnGatewayEvent(object sender, EncoreClientGatewayEventArgs e)
        {
            // Control.Invoke runs the handler synchronously on the thread that owns the form, so
            // the event may arrive from another thread; it needs the form's window handle to
            // exist.
            this.Invoke(new MethodInvoker(delegate { this.OnGatewayEvent(e); }));
        }

        private void OnGatewayEvent(EncoreClientGatewayEventArgs e)
        {
            if (this.EditMode)
            {
                int index = m_GatewayData.IDEncoreClientGateway;
                int id = e.EventObject.IDEncoreClientGateway;
            }
        }

        private void cbRequiresAuthentication_CheckedChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        /// <summary>
        /// Enable Controls
        /// </summary>
        private void EnableControls()
        {
            // Both boxes follow the checkbox, but their text is still copied into the gateway on
            // Save even while disabled.
            tbUsername.Enabled = cbRequiresAuthentication.Checked;
            tbPassword.Enabled = cbRequiresAuthentication.Checked;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (m_IUserDataDAO != null)
            {
                if (ValidateGateway())
                {
                    m_GatewayData.GatewayName = tbName.Text;
                    m_GatewayData.SMTPHost = tbSMTPHost.Text;
                    // This parse relies on ValidateGateway having required
                    // HelperUtils.ValidatePort to accept the same text.
                    m_GatewayData.SMTPPort = int.Parse(tbSMTPPort.Text);
                    m_GatewayData.Authenticate = cbRequiresAuthentication.Checked;
                    m_GatewayData.Username = tbUsername.Text;
                    m_GatewayData.Password = tbPassword.Text;
                    m_GatewayData.TLSOnly = cbTLSOnly.Checked;

                    // detach the event handler
                    m_IUserDataDAO.OnGatewayEvent -= new EncoreClientGatewayEventHandler(m_IUserDataDAO_OnGatewayEvent);

                    // make the changes
                    m_IUserDataDAO.SaveGateway(m_GatewayData);
                }
                else
                {
                    // Save has DialogResult OK, so clicking it would close the dialog; resetting
                    // to None keeps it open with the error icons showing.
                    this.DialogResult = DialogResult.None;
                }
            }

        }

        /// <summary>
        /// Validate the gateway controls used on the UI form
        /// </summary>
        /// <returns><see cref="bool"/></returns>
        private bool ValidateGateway()
        {
            // Starts true and is cleared by each failing check, so name and port errors are shown
            // together rather than stopping at the first.
            bool bResult = true;

            // clear any previous errors
            epErrors.SetError(this.tbName, string.Empty);
            epErrors.SetError(this.tbSMTPPort, string.Empty);
            epErrors.SetError(this.tbSMTPHost, string.Empty);

            // The name is checked only for new gateways; in edit mode the name box is read-only.
            if (!this.EditMode)
            {
                if (this.tbName.Text.Length > 0)
                {
                    // A non-null result means a gateway with this name already exists.
                    if (m_IUserDataDAO.GetGateway(this.tbName.Text) != null)
                    {
                        epErrors.SetError(this.tbName, Properties.Resources.GatewayNameInUse);
                        bResult = false;
                    }
                }
                else
                {
                    epErrors.SetError(this.tbName, Properties.Resources.GatewayNameBlank);
                    bResult = false;
                }
            }

            if (!HelperUtils.ValidatePort(this.tbSMTPPort.Text))
            {
                epErrors.SetError(this.tbSMTPPort, HelperStrings.PortInvalid);
                bResult = false;
            }

            // The loop check runs only when every earlier check passed, which is what lets
            // int.Parse below run on text that ValidatePort accepted.
            if (bResult)
            {
                // if the gateway port is one this server listens on then check the host is not this machine
                // otherwise we have loop
                if (int.Parse(this.tbSMTPPort.Text) == m_ifMailSettingsDAO.GetSmtpPort()
                    ||
                    ((m_ifMailSettingsDAO.GetEnableTLS()) && (int.Parse(this.tbSMTPPort.Text) == m_ifMailSettingsDAO.GetSmtpPortTLS()))
                    )
                {
                    // Example: with the server listening on 25 and the gateway set to port 25 and
                    // host " LocalHost ", trimming and lowercasing gives "localhost", which is in
                    // the list built below, so Save is refused with GatewayLoop.
                    string GatewayHost = this.tbSMTPHost.Text.Trim().ToLowerInvariant();
                    string MachineName = ((IEncoreCommonWCF)m_ifCommon).GetMachineName().ToLowerInvariant();
                    List<string> LocalIPs = ((IEncoreCommonWCF)m_ifCommon).GetLocalIPAddresses();
                    LocalIPs.Add("127.0.0.1");
                    LocalIPs.Add("localhost");
                    LocalIPs.Add(MachineName);

                    // List.Contains compares strings exactly, which is why the host and machine
                    // name are lowercased first.
                    if (LocalIPs.Contains(GatewayHost))
                    {
                        bResult = false;
                        epErrors.SetError(this.tbSMTPHost, Properties.Resources.GatewayLoop);

                    }

                }

            }

            return bResult;
        }

        private void GatewayEditForm_Load(object sender, EventArgs e)
        {
            if (!this.DesignMode)
            {
                // Runs once up front so the credential boxes match the checkbox's state; in edit
                // mode, setting Checked below raises CheckedChanged and reruns it if the value
                // changes.
                this.EnableControls();

                if (this.EditMode)
                {
                    // The name is fixed once a gateway exists, and ValidateGateway skips the name
                    // checks in edit mode on that basis.
                    this.tbName.ReadOnly = true;
                    this.tbName.TabStop = false;
                    // Setting Text raises TextChanged when the name differs from the box's current
                    // text, which refreshes the caption in this branch; only the new-mode branch
                    // calls UpdateFormCaption directly.
                    this.tbName.Text = m_GatewayData.GatewayName;
                    this.tbSMTPHost.Text = m_GatewayData.SMTPHost;
                    this.tbSMTPPort.Text = m_GatewayData.SMTPPort.ToString();
                    this.cbRequiresAuthentication.Checked = m_GatewayData.Authenticate;
                    this.tbUsername.Text = m_GatewayData.Username;
                    this.tbPassword.Text = m_GatewayData.Password;
                    this.cbTLSOnly.Checked = m_GatewayData.TLSOnly;
                }
                else
                {
                    UpdateFormCaption();
                }
            }
        }

        private void tbName_TextChanged(object sender, EventArgs e)
        {
            UpdateFormCaption();
        }

        /// <summary>
        /// The caption is the form mode, then the base caption, then the typed name, and it is
        /// refreshed on every change to the name box.
        /// </summary>
        private void UpdateFormCaption()
        {
            // change form text
            this.Text = string.Format("{0} {1}: {2}",
                base.ModeType,
                base.Caption,
                this.tbName.Text
                );
        }

        #endregion

        #region Standard Codegen

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Removes the gateway-event subscription when the dialog closes without a successful
            // Save.
            if (disposing && m_IUserDataDAO != null)
            {
                m_IUserDataDAO.OnGatewayEvent -= new EncoreClientGatewayEventHandler(m_IUserDataDAO_OnGatewayEvent);
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.TextBox tbSMTPHost;
        private System.Windows.Forms.Label lblSMTPHost;
        private System.Windows.Forms.Label lblSMTPPort;
        private System.Windows.Forms.CheckBox cbRequiresAuthentication;
        private System.Windows.Forms.TextBox tbPassword;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox tbUsername;
        private System.Windows.Forms.Label lblUsername;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.TextBox tbSMTPPort;
        private System.Windows.Forms.CheckBox cbTLSOnly;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblName = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.tbSMTPHost = new System.Windows.Forms.TextBox();
            this.lblSMTPHost = new System.Windows.Forms.Label();
            this.lblSMTPPort = new System.Windows.Forms.Label();
            this.cbRequiresAuthentication = new System.Windows.Forms.CheckBox();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.tbUsername = new System.Windows.Forms.TextBox();
            this.lblUsername = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.tbSMTPPort = new System.Windows.Forms.TextBox();
            this.cbTLSOnly = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(12, 15);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(35, 13);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "&Name";
            // 
            // tbName
            // 
            this.tbName.Location = new System.Drawing.Point(133, 12);
            this.tbName.MaxLength = 50;
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(139, 20);
            this.tbName.TabIndex = 1;
            this.tbName.TextChanged += new System.EventHandler(this.tbName_TextChanged);
            // 
            // tbSMTPHost
            // 
            this.tbSMTPHost.Location = new System.Drawing.Point(133, 38);
            this.tbSMTPHost.MaxLength = 100;
            this.tbSMTPHost.Name = "tbSMTPHost";
            this.tbSMTPHost.Size = new System.Drawing.Size(139, 20);
            this.tbSMTPHost.TabIndex = 3;
            // 
            // lblSMTPHost
            // 
            this.lblSMTPHost.AutoSize = true;
            this.lblSMTPHost.Location = new System.Drawing.Point(12, 41);
            this.lblSMTPHost.Name = "lblSMTPHost";
            this.lblSMTPHost.Size = new System.Drawing.Size(103, 13);
            this.lblSMTPHost.TabIndex = 2;
            this.lblSMTPHost.Text = "&Forward SMTP Host";
            // 
            // lblSMTPPort
            // 
            this.lblSMTPPort.AutoSize = true;
            this.lblSMTPPort.Location = new System.Drawing.Point(12, 67);
            this.lblSMTPPort.Name = "lblSMTPPort";
            this.lblSMTPPort.Size = new System.Drawing.Size(100, 13);
            this.lblSMTPPort.TabIndex = 4;
            this.lblSMTPPort.Text = "Forward &SMTP Port";
            // 
            // cbRequiresAuthentication
            // 
            this.cbRequiresAuthentication.AutoSize = true;
            this.cbRequiresAuthentication.Location = new System.Drawing.Point(16, 121);
            this.cbRequiresAuthentication.Name = "cbRequiresAuthentication";
            this.cbRequiresAuthentication.Size = new System.Drawing.Size(139, 17);
            this.cbRequiresAuthentication.TabIndex = 7;
            this.cbRequiresAuthentication.Text = "&Requires Authentication";
            this.cbRequiresAuthentication.UseVisualStyleBackColor = true;
            this.cbRequiresAuthentication.CheckedChanged += new System.EventHandler(this.cbRequiresAuthentication_CheckedChanged);
            // 
            // tbPassword
            // 
            this.tbPassword.Location = new System.Drawing.Point(161, 172);
            this.tbPassword.MaxLength = 50;
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.UseSystemPasswordChar = true;
            this.tbPassword.Size = new System.Drawing.Size(111, 20);
            this.tbPassword.TabIndex = 11;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(33, 175);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(53, 13);
            this.lblPassword.TabIndex = 10;
            this.lblPassword.Text = "&Password";
            // 
            // tbUsername
            // 
            this.tbUsername.Location = new System.Drawing.Point(161, 145);
            this.tbUsername.MaxLength = 50;
            this.tbUsername.Name = "tbUsername";
            this.tbUsername.Size = new System.Drawing.Size(111, 20);
            this.tbUsername.TabIndex = 9;
            // 
            // lblUsername
            // 
            this.lblUsername.AutoSize = true;
            this.lblUsername.Location = new System.Drawing.Point(33, 149);
            this.lblUsername.Name = "lblUsername";
            this.lblUsername.Size = new System.Drawing.Size(55, 13);
            this.lblUsername.TabIndex = 8;
            this.lblUsername.Text = "&Username";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(203, 203);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 13;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnSave.Location = new System.Drawing.Point(122, 203);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 12;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // tbSMTPPort
            // 
            this.tbSMTPPort.Location = new System.Drawing.Point(133, 64);
            this.tbSMTPPort.Name = "tbSMTPPort";
            this.tbSMTPPort.Size = new System.Drawing.Size(64, 20);
            this.tbSMTPPort.TabIndex = 5;
            this.ttHints.SetToolTip(this.tbSMTPPort, "The port of the SMTP forward mailserver, this is usually 25");
            // 
            // cbTLSOnly
            // 
            this.cbTLSOnly.AutoSize = true;
            this.cbTLSOnly.Location = new System.Drawing.Point(16, 92);
            this.cbTLSOnly.Name = "cbTLSOnly";
            this.cbTLSOnly.Size = new System.Drawing.Size(70, 17);
            this.cbTLSOnly.TabIndex = 6;
            this.cbTLSOnly.Text = "&TLS Only";
            this.cbTLSOnly.UseVisualStyleBackColor = true;
            // 
            // GatewayEditForm
            // 
            this.AcceptButton = this.btnSave;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(290, 238);
            this.Controls.Add(this.cbTLSOnly);
            this.Controls.Add(this.tbSMTPPort);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.tbPassword);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.tbUsername);
            this.Controls.Add(this.lblUsername);
            this.Controls.Add(this.cbRequiresAuthentication);
            this.Controls.Add(this.lblSMTPPort);
            this.Controls.Add(this.tbSMTPHost);
            this.Controls.Add(this.lblSMTPHost);
            this.Controls.Add(this.tbName);
            this.Controls.Add(this.lblName);
            this.Name = "GatewayEditForm";
            this.Text = "Mail Gateway";
            this.Load += new System.EventHandler(this.GatewayEditForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        #endregion
        }
        #endregion
    }

}
