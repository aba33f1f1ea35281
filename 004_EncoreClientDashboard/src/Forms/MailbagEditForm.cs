/*
 * A Windows Forms dialog that edits a Mailbag's name, size limits and message filter flags, either
 * for a new Mailbag or an existing one. On load it copies the Mailbag's values into the controls,
 * turning byte sizes into kB by dividing by 1024, and caps the per-message size control at the
 * SMTP server's limit when that lookup succeeds. Save validates the name, copies the controls back
 * with sizes multiplied by 1024, and passes the Mailbag to the mailbag DAO. A failed check keeps
 * the dialog open. The limit checkbox enables or disables the message size box, and name edits
 * refresh the caption.
 */
using System;
using System.Windows.Forms;
using EncoreControls;

using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using System.Diagnostics;
using EncoreClientLibrary.Classes;
using EncoreClientDashboard.Properties;

namespace EncoreClientDashboard.Forms
{
    /// <summary>
    /// Mailbag Properties form.
    /// </summary>
    public class MailbagEditForm : EncoreEditForm
    {
        /// <summary>
        ///Intance represents the mailbag being edited by this form.
        /// </summary>
        private Mailbag m_Mailbag;

        /// <summary>
        /// A local reference to the Mailbag Repository.
        ///</summary>
        private IMailbagDAO m_ifMailbagDAO;

        /// <summary>
        /// A reference to the SMTP DAO used to fetch the server settings
        ///</summary>
        private IMailSettingsDAO _mailSettingsDAO;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private GroupBox gbMailbagDetails;
        private GroupBox gbMailbagCriteria;
        private TextBox tbMailbagName;
        private Label lblMailbagName;
        private Label lblMaxSize;
        private NumericUpDown nudMaxMailbagSize;
        private Label lblMaxMessages;
        private NumericUpDown nudMaxMessages;
        private NumericUpDown nudMaxMessageSize;
        private Button btnCancel;
        private Button btnSave;
        private CheckBox cbLimitMessageSize;
        private CheckBox cbHighPriorityMesssages;
        private CheckBox cbExcludeRaftMessages;
        private CheckBox cbExcludeMail4CrewMessages;
        private CheckBox cbExcludeAttachmentMessages;
        private CheckBox cbExcludeSentinelMessages;

        /// <summary>
        /// Only builds the controls. Both public constructors chain here, so the controls exist
        /// before the fields are set.
        /// </summary>
        private MailbagEditForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Starts from a blank Mailbag, so Save creates the values entered here.
        /// </summary>
        public MailbagEditForm(IMailbagDAO ifMailbagDAO, IMailSettingsDAO mailSettingsDAO) : this()
        {
            this.m_ifMailbagDAO = ifMailbagDAO;
            _mailSettingsDAO = mailSettingsDAO;
            this.m_Mailbag = new Mailbag();
        }

        /// <summary>
        /// Edits the Mailbag passed in rather than a copy, and switches the form into edit mode.
        /// </summary>
        public MailbagEditForm(IMailbagDAO ifMailbagDAO, IMailSettingsDAO mailSettingsDAO, Mailbag mMailbag) : this()
        {
            this.m_ifMailbagDAO = ifMailbagDAO;
            _mailSettingsDAO = mailSettingsDAO;
            this.m_Mailbag = mMailbag;
            this.SetEditMode();
        }

        private void MailbagEditForm_Load(object sender, EventArgs e)
        {
            // Skips data loading in the designer, where no DAOs are supplied.
            if (this.DesignMode == false)
            {
                this.SetupForm();
                this.EnableControls();
                this.UpdateFormCaption();
            }
        }

        private void SetupForm()
        {
            // When branding is available, the RAFT and Sentinel checkbox labels use the branded
            // product names. Otherwise the designer text stays.
            var lCBM = CustomBrandingManager.GetInstance();
            if (lCBM != null)
            {
                cbExcludeRaftMessages.Text = "Exclude " + lCBM.GTRAFTProductName + " Messages";
                cbExcludeSentinelMessages.Text = "Exclude " + lCBM.GTSentinelProductName + " Messages";
            }

            this.tbMailbagName.Text = this.m_Mailbag.MailbagName;
            // Mailbag stores bytes, and the control shows kB. For example, 10485760 bytes shows as
            // 10240. Integer division drops any remainder below 1 kB.
            this.nudMaxMailbagSize.SetValue(this.m_Mailbag.MaxMailbagSize / 1024);
            this.nudMaxMessages.SetValue(this.m_Mailbag.MaxMessages);
            this.cbLimitMessageSize.Checked = this.m_Mailbag.LimitMessageSize;
            // Maximum must be set before the size value at the next step, so the stored size is
            // placed against the server's limit. If the lookup throws, the designer's 10240 kB
            // maximum stays.
            try
            {
                this.nudMaxMessageSize.Maximum = _mailSettingsDAO.GetSmtpMaxMessageSize() / 1024;
            }
            catch
            {
                Debug.WriteLine("_mailSettingsDAO.GetSmtpMaxMessageSize() failed");
            }
            this.nudMaxMessageSize.SetValue(this.m_Mailbag.MaxMessageSize / 1024);
            this.cbHighPriorityMesssages.Checked = this.m_Mailbag.HighPriorityMessages;
            this.cbExcludeRaftMessages.Checked = this.m_Mailbag.ExcludeRaftMessages;
            this.cbExcludeMail4CrewMessages.Checked = this.m_Mailbag.ExcludeMail4CrewMessages;
            this.cbExcludeSentinelMessages.Checked = this.m_Mailbag.ExcludeSentinelMessages;
            this.cbExcludeAttachmentMessages.Checked = this.m_Mailbag.ExcludeAttachments;
        }

        private void EnableControls()
        {
            // Runs on load and on every change of the limit checkbox, so the size box is editable
            // only while limiting is on.
            this.nudMaxMessageSize.Enabled = this.cbLimitMessageSize.Checked;
        }

        private void UpdateFormCaption()
        {
            // Builds a caption like "<mode> <caption>: <name>" from the base form's mode and
            // caption text.
            this.Text = string.Format("{0} {1}: {2}", this.ModeType, this.Caption, this.tbMailbagName.Text);
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // With no DAO nothing is saved, but the button's OK result still closes the dialog.
            if (this.m_ifMailbagDAO != null)
            {
                if (this.ValidateMailbag())
                {
                    this.m_Mailbag.MailbagName = this.tbMailbagName.Text;
                    // Converts kB back to bytes, so 10240 becomes 10485760. The control's 30720
                    // maximum keeps the product within int range.
                    this.m_Mailbag.MaxMailbagSize = (int)this.nudMaxMailbagSize.Value * 1024;
                    this.m_Mailbag.MaxMessages = (int)this.nudMaxMessages.Value;
                    this.m_Mailbag.LimitMessageSize = this.cbLimitMessageSize.Checked;
                    // The size is stored even when limiting is off, so it survives the next time
                    // the box is checked.
                    this.m_Mailbag.MaxMessageSize = (int)this.nudMaxMessageSize.Value * 1024;
                    this.m_Mailbag.HighPriorityMessages = this.cbHighPriorityMesssages.Checked;

                    this.m_Mailbag.ExcludeMail4CrewMessages = this.cbExcludeMail4CrewMessages.Checked;
                    this.m_Mailbag.ExcludeRaftMessages = this.cbExcludeRaftMessages.Checked;
                    this.m_Mailbag.ExcludeSentinelMessages = this.cbExcludeSentinelMessages.Checked;
                    this.m_Mailbag.ExcludeAttachments = this.cbExcludeAttachmentMessages.Checked;

                    this.m_ifMailbagDAO.SaveMailbag(this.m_Mailbag);
                }
                else
                {
                    // Overrides the button's OK result so the dialog stays open and the user can
                    // correct the name.
                    this.DialogResult = DialogResult.None;
                }
            }
        }

        private bool ValidateMailbag()
        {
            bool lbOK = true;

            // Clears any earlier error first, so a corrected name loses its error icon.
            this.epErrors.SetError(this.tbMailbagName, string.Empty);
            // Empty names and names shorter than 3 characters are rejected. The text box caps
            // length at 32.
            if (this.tbMailbagName.TextLength < 3)
            {
                lbOK = false;
                this.epErrors.SetError(this.tbMailbagName, Resources.MailbagNameError);
            }

            return lbOK;
        }

        /// <summary>
        /// Wired only to the limit checkbox.
        /// </summary>
        private void Handle_CheckChanged(object sender, EventArgs e)
        {
            this.EnableControls();
        }

        private void tbMailbagName_TextChanged(object sender, EventArgs e)
        {
            this.UpdateFormCaption();
        }

        #region Required designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases designer-held components only when called from Dispose, not from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gbMailbagDetails = new System.Windows.Forms.GroupBox();
            this.lblMaxMessages = new System.Windows.Forms.Label();
            this.nudMaxMessages = new System.Windows.Forms.NumericUpDown();
            this.lblMaxSize = new System.Windows.Forms.Label();
            this.nudMaxMailbagSize = new System.Windows.Forms.NumericUpDown();
            this.tbMailbagName = new System.Windows.Forms.TextBox();
            this.lblMailbagName = new System.Windows.Forms.Label();
            this.gbMailbagCriteria = new System.Windows.Forms.GroupBox();
            this.cbExcludeSentinelMessages = new System.Windows.Forms.CheckBox();
            this.cbExcludeAttachmentMessages = new System.Windows.Forms.CheckBox();
            this.cbExcludeRaftMessages = new System.Windows.Forms.CheckBox();
            this.cbExcludeMail4CrewMessages = new System.Windows.Forms.CheckBox();
            this.cbHighPriorityMesssages = new System.Windows.Forms.CheckBox();
            this.cbLimitMessageSize = new System.Windows.Forms.CheckBox();
            this.nudMaxMessageSize = new System.Windows.Forms.NumericUpDown();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            this.gbMailbagDetails.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxMessages)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxMailbagSize)).BeginInit();
            this.gbMailbagCriteria.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxMessageSize)).BeginInit();
            this.SuspendLayout();
            // 
            // gbMailbagDetails
            // 
            this.gbMailbagDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbMailbagDetails.Controls.Add(this.lblMaxMessages);
            this.gbMailbagDetails.Controls.Add(this.nudMaxMessages);
            this.gbMailbagDetails.Controls.Add(this.lblMaxSize);
            this.gbMailbagDetails.Controls.Add(this.nudMaxMailbagSize);
            this.gbMailbagDetails.Controls.Add(this.tbMailbagName);
            this.gbMailbagDetails.Controls.Add(this.lblMailbagName);
            this.gbMailbagDetails.Location = new System.Drawing.Point(12, 12);
            this.gbMailbagDetails.Name = "gbMailbagDetails";
            this.gbMailbagDetails.Size = new System.Drawing.Size(343, 97);
            this.gbMailbagDetails.TabIndex = 0;
            this.gbMailbagDetails.TabStop = false;
            this.gbMailbagDetails.Text = "Mailbag Details";
            // 
            // lblMaxMessages
            // 
            this.lblMaxMessages.AutoSize = true;
            this.lblMaxMessages.Location = new System.Drawing.Point(16, 73);
            this.lblMaxMessages.Name = "lblMaxMessages";
            this.lblMaxMessages.Size = new System.Drawing.Size(102, 13);
            this.lblMaxMessages.TabIndex = 4;
            this.lblMaxMessages.Text = "Ma&ximum Messages";
            // 
            // nudMaxMessages
            // 
            this.nudMaxMessages.Location = new System.Drawing.Point(183, 71);
            this.nudMaxMessages.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.nudMaxMessages.Name = "nudMaxMessages";
            this.nudMaxMessages.Size = new System.Drawing.Size(79, 20);
            this.nudMaxMessages.TabIndex = 5;
            this.nudMaxMessages.Value = new decimal(new int[] {
            200,
            0,
            0,
            0});
            // 
            // lblMaxSize
            // 
            this.lblMaxSize.AutoSize = true;
            this.lblMaxSize.Location = new System.Drawing.Point(16, 47);
            this.lblMaxSize.Name = "lblMaxSize";
            this.lblMaxSize.Size = new System.Drawing.Size(96, 13);
            this.lblMaxSize.TabIndex = 2;
            this.lblMaxSize.Text = "M&aximum Size (kB)";
            // 
            // nudMaxMailbagSize
            // 
            this.nudMaxMailbagSize.Location = new System.Drawing.Point(183, 45);
            this.nudMaxMailbagSize.Maximum = new decimal(new int[] {
            30720,
            0,
            0,
            0});
            this.nudMaxMailbagSize.Name = "nudMaxMailbagSize";
            this.nudMaxMailbagSize.Size = new System.Drawing.Size(79, 20);
            this.nudMaxMailbagSize.TabIndex = 3;
            this.nudMaxMailbagSize.Value = new decimal(new int[] {
            10240,
            0,
            0,
            0});
            // 
            // tbMailbagName
            // 
            this.tbMailbagName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbMailbagName.Location = new System.Drawing.Point(183, 19);
            this.tbMailbagName.MaxLength = 32;
            this.tbMailbagName.Name = "tbMailbagName";
            this.tbMailbagName.Size = new System.Drawing.Size(138, 20);
            this.tbMailbagName.TabIndex = 1;
            this.tbMailbagName.TextChanged += new System.EventHandler(this.tbMailbagName_TextChanged);
            // 
            // lblMailbagName
            // 
            this.lblMailbagName.AutoSize = true;
            this.lblMailbagName.Location = new System.Drawing.Point(16, 22);
            this.lblMailbagName.Name = "lblMailbagName";
            this.lblMailbagName.Size = new System.Drawing.Size(75, 13);
            this.lblMailbagName.TabIndex = 0;
            this.lblMailbagName.Text = "&Mailbag Name";
            // 
            // gbMailbagCriteria
            // 
            this.gbMailbagCriteria.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbMailbagCriteria.Controls.Add(this.cbExcludeSentinelMessages);
            this.gbMailbagCriteria.Controls.Add(this.cbExcludeAttachmentMessages);
            this.gbMailbagCriteria.Controls.Add(this.cbExcludeRaftMessages);
            this.gbMailbagCriteria.Controls.Add(this.cbExcludeMail4CrewMessages);
            this.gbMailbagCriteria.Controls.Add(this.cbHighPriorityMesssages);
            this.gbMailbagCriteria.Controls.Add(this.cbLimitMessageSize);
            this.gbMailbagCriteria.Controls.Add(this.nudMaxMessageSize);
            this.gbMailbagCriteria.Location = new System.Drawing.Point(12, 115);
            this.gbMailbagCriteria.Name = "gbMailbagCriteria";
            this.gbMailbagCriteria.Size = new System.Drawing.Size(343, 159);
            this.gbMailbagCriteria.TabIndex = 1;
            this.gbMailbagCriteria.TabStop = false;
            this.gbMailbagCriteria.Text = "Mailbag Criteria";
            // 
            // cbExcludeSentinelMessages
            // 
            this.cbExcludeSentinelMessages.AutoSize = true;
            this.cbExcludeSentinelMessages.Location = new System.Drawing.Point(18, 106);
            this.cbExcludeSentinelMessages.Name = "cbExcludeSentinelMessages";
            this.cbExcludeSentinelMessages.Size = new System.Drawing.Size(156, 17);
            this.cbExcludeSentinelMessages.TabIndex = 6;
            this.cbExcludeSentinelMessages.Text = "Exclude Sentinel Messages";
            this.cbExcludeSentinelMessages.UseVisualStyleBackColor = true;
            // 
            // cbExcludeAttachmentMessages
            // 
            this.cbExcludeAttachmentMessages.AutoSize = true;
            this.cbExcludeAttachmentMessages.Location = new System.Drawing.Point(18, 129);
            this.cbExcludeAttachmentMessages.Name = "cbExcludeAttachmentMessages";
            this.cbExcludeAttachmentMessages.Size = new System.Drawing.Size(176, 17);
            this.cbExcludeAttachmentMessages.TabIndex = 5;
            this.cbExcludeAttachmentMessages.Text = "Exclude Email with &Attachments";
            this.cbExcludeAttachmentMessages.UseVisualStyleBackColor = true;
            // 
            // cbExcludeRaftMessages
            // 
            this.cbExcludeRaftMessages.AutoSize = true;
            this.cbExcludeRaftMessages.Location = new System.Drawing.Point(18, 84);
            this.cbExcludeRaftMessages.Name = "cbExcludeRaftMessages";
            this.cbExcludeRaftMessages.Size = new System.Drawing.Size(146, 17);
            this.cbExcludeRaftMessages.TabIndex = 4;
            this.cbExcludeRaftMessages.Text = "Exclude &RAFT Messages";
            this.cbExcludeRaftMessages.UseVisualStyleBackColor = true;
            // 
            // cbExcludeMail4CrewMessages
            // 
            this.cbExcludeMail4CrewMessages.AutoSize = true;
            this.cbExcludeMail4CrewMessages.Location = new System.Drawing.Point(18, 61);
            this.cbExcludeMail4CrewMessages.Name = "cbExcludeMail4CrewMessages";
            this.cbExcludeMail4CrewMessages.Size = new System.Drawing.Size(167, 17);
            this.cbExcludeMail4CrewMessages.TabIndex = 3;
            this.cbExcludeMail4CrewMessages.Text = "Exclude &Mail4Crew Messages";
            this.cbExcludeMail4CrewMessages.UseVisualStyleBackColor = true;
            // 
            // cbHighPriorityMesssages
            // 
            this.cbHighPriorityMesssages.AutoSize = true;
            this.cbHighPriorityMesssages.Location = new System.Drawing.Point(18, 41);
            this.cbHighPriorityMesssages.Name = "cbHighPriorityMesssages";
            this.cbHighPriorityMesssages.Size = new System.Drawing.Size(157, 17);
            this.cbHighPriorityMesssages.TabIndex = 2;
            this.cbHighPriorityMesssages.Text = "Only &High Priority Messages";
            this.cbHighPriorityMesssages.UseVisualStyleBackColor = true;
            // 
            // cbLimitMessageSize
            // 
            this.cbLimitMessageSize.AutoSize = true;
            this.cbLimitMessageSize.Location = new System.Drawing.Point(18, 19);
            this.cbLimitMessageSize.Name = "cbLimitMessageSize";
            this.cbLimitMessageSize.Size = new System.Drawing.Size(150, 17);
            this.cbLimitMessageSize.TabIndex = 0;
            this.cbLimitMessageSize.Text = "&Limit Message Size (kB) to";
            this.cbLimitMessageSize.UseVisualStyleBackColor = true;
            this.cbLimitMessageSize.CheckedChanged += new System.EventHandler(this.Handle_CheckChanged);
            // 
            // nudMaxMessageSize
            // 
            this.nudMaxMessageSize.Location = new System.Drawing.Point(183, 19);
            this.nudMaxMessageSize.Maximum = new decimal(new int[] {
            10240,
            0,
            0,
            0});
            this.nudMaxMessageSize.Name = "nudMaxMessageSize";
            this.nudMaxMessageSize.Size = new System.Drawing.Size(79, 20);
            this.nudMaxMessageSize.TabIndex = 1;
            this.nudMaxMessageSize.Value = new decimal(new int[] {
            1024,
            0,
            0,
            0});
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(280, 285);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnSave.Location = new System.Drawing.Point(199, 285);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 2;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // MailbagEditForm
            // 
            this.AcceptButton = this.btnSave;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(367, 320);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.gbMailbagCriteria);
            this.Controls.Add(this.gbMailbagDetails);
            this.Margin = new System.Windows.Forms.Padding(6);
            this.Name = "MailbagEditForm";
            this.Text = "Mailbag";
            this.Load += new System.EventHandler(this.MailbagEditForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            this.gbMailbagDetails.ResumeLayout(false);
            this.gbMailbagDetails.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxMessages)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxMailbagSize)).EndInit();
            this.gbMailbagCriteria.ResumeLayout(false);
            this.gbMailbagCriteria.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxMessageSize)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
