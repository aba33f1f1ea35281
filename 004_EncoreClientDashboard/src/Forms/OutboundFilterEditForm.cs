/*
 * Dialog for creating or editing an OutboundFilter, which allows or blocks outbound mail,
 * optionally only for one recipient address and under a size limit. Load copies the filter into
 * the controls. Each click on the radio buttons or the size checkbox, and each change of the
 * recipient checkbox, reruns EnableControls to grey out controls that do not apply and to refresh
 * the caption. Save validates the address, writes the controls back into the filter and passes it
 * to SaveOutboundFilter. The DAO's filter event is subscribed in Initialise and unsubscribed
 * before saving or in Dispose.
 */
#region Imported Namespaces

using System;
using System.Windows.Forms;

using EncoreUtils;
using EncoreControls;
using EncoreClientLibrary;
using EncoreClientLibrary.Types;
using EncoreClientLibrary.Interfaces;

using EncoreClientDashboard.Properties;

#endregion

namespace EncoreClientDashboard.Forms
{
    public class OutboundFilterEditForm : EncoreEditForm
    {
        #region Member Variables and Constructors

        private OutboundFilter m_OutboundFilter = null;
        private IUserDataDAO m_ifUserDataDAO = null;

        /// <summary>
        /// The address the filter had when opened for editing; it lets validation accept that same
        /// address if the availability check reports it as in use.
        /// </summary>
        private string m_strAddress = string.Empty;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public OutboundFilterEditForm(IUserDataDAO ifUserDataDAO)
        {
            InitializeComponent();

            // New mode starts from a fresh filter, whose values SetupForm shows on Load.
            m_OutboundFilter = new OutboundFilter();

            this.Initialise(ifUserDataDAO);
        }

        /// <summary>
        /// Edit Constructor
        /// </summary>
        public OutboundFilterEditForm(IUserDataDAO ifUserDataDAO, OutboundFilter outboundFilter)
        {
            InitializeComponent();

            m_OutboundFilter = outboundFilter;
            // Set before Load so that UpdateCaption and ValidateOutboundFilter see edit mode.
            this.SetEditMode();

            if (m_OutboundFilter != null)
            {
                m_strAddress = m_OutboundFilter.EmailValue;
            }

            this.Initialise(ifUserDataDAO);
        }

        private void Initialise(IUserDataDAO ifUserDataDAO)
        {
            m_ifUserDataDAO = ifUserDataDAO;
            if (m_ifUserDataDAO != null)
            {
                // This subscription is removed in the Save path, or when the form is disposed if
                // the dialog is cancelled.
                m_ifUserDataDAO.OnOutboundFilterEvent += new OutboundFilterEventHandler(m_ifUserDataDAO_OnOutboundFilterEvent);
            }
        }

        private void m_ifUserDataDAO_OnOutboundFilterEvent(object sender, OutboundFilterEventArgs e)
        {
            // Control.Invoke marshals the event onto the form's own thread and waits for it to
            // finish.
            this.Invoke(new MethodInvoker(delegate { this.OnOutboundFilterEvent(e); }));
        }

        private void OnOutboundFilterEvent(OutboundFilterEventArgs e)
        {
        }


        private void OutboundFilterEditForm_Load(object sender, EventArgs e)
        {
            if (!this.DesignMode)
            {
                // SetupForm runs before EnableControls so the enabled states are computed from the
                // loaded values.
                this.SetupForm();
                this.EnableControls();
            }
        }

        private void UpdateFormCaption()
        {
            // change form text
            this.Text = string.Format("{0} {1}",
                base.ModeType,
                base.Caption
                );
        }

        private void SetupForm()
        {
            this.tbAddress.Text = m_OutboundFilter.EmailValue;

            // An empty address means the filter applies to every recipient, matching what
            // btnSave_Click stores when the recipient box is unticked; for example, an EmailValue
            // of "" leaves the box unticked and the caption ending in ": *".
            if (tbAddress.TextLength == 0)
            {
                this.cbRecipientMatches.Checked = false;
            }
            else
            {
                this.cbRecipientMatches.Checked = true;
            }

            // Exactly one radio button ends up checked, with Blocked chosen when Allowed is false.
            if (m_OutboundFilter.Allowed)
            {
                this.rbAreAllowed.Checked = true;
            }
            else
            {
                this.rbBlocked.Checked = true;
            }
            this.cbForMessages.Checked = m_OutboundFilter.EnableSizeLimit;
            // NumericUpDown throws ArgumentOutOfRangeException for a value outside its range, here
            // 0 to 10000 as set in InitializeComponent with Minimum left at its default.
            this.nudSizeLimit.Value = m_OutboundFilter.SizeLimit;
            this.overrideAssignedPolicyCheckBox.Checked = m_OutboundFilter.OverridePolicy;

        }

        private void EnableControls()
        {
            this.tbAddress.Enabled = this.cbRecipientMatches.Checked;
            // The size limit applies only to allowed messages. With Allowed chosen and the size
            // box ticked, the number box is enabled; switch to Blocked and both are disabled, even
            // though the size box stays ticked.
            this.cbForMessages.Enabled = this.rbAreAllowed.Checked;
            nudSizeLimit.Enabled = this.cbForMessages.Checked && this.cbForMessages.Enabled;
            lblInSize.Enabled = nudSizeLimit.Enabled;
            this.UpdateCaption();
        }

        /// <summary>
        /// Shared handler for Click on both radio buttons and on the size checkbox, and for
        /// CheckedChanged on the recipient checkbox.
        /// </summary>
        private void Handle_Click(object sender, EventArgs e)
        {
            this.EnableControls();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (m_ifUserDataDAO != null)
            {
                if (this.ValidateOutboundFilter())
                {
                    // With the recipient box unticked, the typed address is discarded and an empty
                    // string is stored, which SetupForm reads back as all recipients.
                    if (this.cbRecipientMatches.Checked)
                    {
                        m_OutboundFilter.EmailValue = this.tbAddress.Text;
                    }
                    else
                    {
                        m_OutboundFilter.EmailValue = string.Empty;
                    }
                    m_OutboundFilter.Allowed = this.rbAreAllowed.Checked;
                    // The size settings are written even when their controls are disabled, so a
                    // blocked filter keeps whatever limit was last shown.
                    m_OutboundFilter.EnableSizeLimit = this.cbForMessages.Checked;
                    // The box's Maximum of 10000 keeps this cast within int range.
                    m_OutboundFilter.SizeLimit = (int)nudSizeLimit.Value;
                    m_OutboundFilter.OverridePolicy = this.overrideAssignedPolicyCheckBox.Checked;

                    /// detach the event handler
                    m_ifUserDataDAO.OnOutboundFilterEvent -= new OutboundFilterEventHandler(m_ifUserDataDAO_OnOutboundFilterEvent);

                    /// make the changes
                    m_ifUserDataDAO.SaveOutboundFilter(m_OutboundFilter);
                }
                else
                {
                    // Keeps the dialog open when validation fails, since Save is set to return OK.
                    this.DialogResult = DialogResult.None;
                }
            }
        }

        private bool ValidateOutboundFilter()
        {
            // Starts false and is set true only on a passing path, so any other branch fails
            // validation.
            bool bResult = false;

            // clear any previous error
            epErrors.SetError(tbAddress, string.Empty);

            if (cbRecipientMatches.Checked)
            {
                // The address must be non-empty and accepted by HelperUtils.IsAddressSpace before
                // the DAO is asked about it.
                if (tbAddress.Text.Length > 0 && HelperUtils.IsAddressSpace(tbAddress.Text))
                {
                    if (m_ifUserDataDAO.OutboundFilterAddressAvailable(tbAddress.Text))
                    {
                        bResult = true;
                    }
                    else
                    {
                        if (this.EditMode && HelperUtils.EqualsIgnoreCase(tbAddress.Text, m_strAddress))
                        {
                            bResult = true;
                        }
                        else
                        {
                            epErrors.SetError(tbAddress, Resources.OutboundFilterAlreadyUsed);
                        }
                    }
                }
                else
                {
                    epErrors.SetError(tbAddress, Resources.InvalidOutboundFilter);
                }
            }
            else
            {
                // With no recipient match the address is not used, so there is nothing to check.
                bResult = true;
            }

            return bResult;
        }

        private void tbAddress_TextChanged(object sender, EventArgs e)
        {
            UpdateCaption();
        }

        private void UpdateCaption()
        {
            // The caption ends with the address, or with "*" when the filter matches every
            // recipient.
            if (cbRecipientMatches.Checked)
            {
                this.Text = string.Format("{0} {1}: {2}",
                    base.ModeType,
                    base.Caption,
                    this.tbAddress.Text
                    );
            }
            else
            {
                this.Text = string.Format("{0} {1}: *",
                    base.ModeType,
                    base.Caption
                    );
            }
        }

        #endregion

        #region Standard Codegen

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Drops the filter-event subscription when the dialog closes without a successful
            // Save.
            if (disposing && (m_ifUserDataDAO != null))
            {
                m_ifUserDataDAO.OnOutboundFilterEvent -= new OutboundFilterEventHandler(m_ifUserDataDAO_OnOutboundFilterEvent);
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label lblAllMessages;
        private System.Windows.Forms.TextBox tbAddress;
        private System.Windows.Forms.RadioButton rbAreAllowed;
        private System.Windows.Forms.RadioButton rbBlocked;
        private System.Windows.Forms.CheckBox cbForMessages;
        private System.Windows.Forms.NumericUpDown nudSizeLimit;
        private System.Windows.Forms.Label lblInSize;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblUnder;
        private System.Windows.Forms.CheckBox cbRecipientMatches;
        private System.Windows.Forms.CheckBox overrideAssignedPolicyCheckBox;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblAllMessages = new System.Windows.Forms.Label();
            this.tbAddress = new System.Windows.Forms.TextBox();
            this.rbAreAllowed = new System.Windows.Forms.RadioButton();
            this.rbBlocked = new System.Windows.Forms.RadioButton();
            this.cbForMessages = new System.Windows.Forms.CheckBox();
            this.nudSizeLimit = new System.Windows.Forms.NumericUpDown();
            this.lblInSize = new System.Windows.Forms.Label();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblUnder = new System.Windows.Forms.Label();
            this.cbRecipientMatches = new System.Windows.Forms.CheckBox();
            this.overrideAssignedPolicyCheckBox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSizeLimit)).BeginInit();
            this.SuspendLayout();
            // 
            // lblAllMessages
            // 
            this.lblAllMessages.AutoSize = true;
            this.lblAllMessages.Location = new System.Drawing.Point(9, 9);
            this.lblAllMessages.Name = "lblAllMessages";
            this.lblAllMessages.Size = new System.Drawing.Size(116, 13);
            this.lblAllMessages.TabIndex = 0;
            this.lblAllMessages.Text = "&All outbound messages";
            // 
            // tbAddress
            // 
            this.tbAddress.CharacterCasing = System.Windows.Forms.CharacterCasing.Lower;
            this.tbAddress.Location = new System.Drawing.Point(12, 51);
            this.tbAddress.MaxLength = 200;
            this.tbAddress.Name = "tbAddress";
            this.tbAddress.Size = new System.Drawing.Size(252, 20);
            this.tbAddress.TabIndex = 2;
            this.tbAddress.TextChanged += new System.EventHandler(this.tbAddress_TextChanged);
            // 
            // rbAreAllowed
            // 
            this.rbAreAllowed.AutoSize = true;
            this.rbAreAllowed.Location = new System.Drawing.Point(12, 100);
            this.rbAreAllowed.Name = "rbAreAllowed";
            this.rbAreAllowed.Size = new System.Drawing.Size(79, 17);
            this.rbAreAllowed.TabIndex = 4;
            this.rbAreAllowed.TabStop = true;
            this.rbAreAllowed.Text = "a&re allowed";
            this.rbAreAllowed.UseVisualStyleBackColor = true;
            this.rbAreAllowed.Click += new System.EventHandler(this.Handle_Click);
            // 
            // rbBlocked
            // 
            this.rbBlocked.AutoSize = true;
            this.rbBlocked.Location = new System.Drawing.Point(12, 77);
            this.rbBlocked.Name = "rbBlocked";
            this.rbBlocked.Size = new System.Drawing.Size(95, 17);
            this.rbBlocked.TabIndex = 3;
            this.rbBlocked.TabStop = true;
            this.rbBlocked.Text = "&will be blocked";
            this.rbBlocked.UseVisualStyleBackColor = true;
            this.rbBlocked.Click += new System.EventHandler(this.Handle_Click);
            // 
            // cbForMessages
            // 
            this.cbForMessages.AutoSize = true;
            this.cbForMessages.Location = new System.Drawing.Point(33, 125);
            this.cbForMessages.Name = "cbForMessages";
            this.cbForMessages.Size = new System.Drawing.Size(88, 17);
            this.cbForMessages.TabIndex = 5;
            this.cbForMessages.Text = "&for messages";
            this.cbForMessages.UseVisualStyleBackColor = true;
            this.cbForMessages.Click += new System.EventHandler(this.Handle_Click);
            // 
            // nudSizeLimit
            // 
            this.nudSizeLimit.Location = new System.Drawing.Point(89, 148);
            this.nudSizeLimit.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nudSizeLimit.Name = "nudSizeLimit";
            this.nudSizeLimit.Size = new System.Drawing.Size(64, 20);
            this.nudSizeLimit.TabIndex = 7;
            // 
            // lblInSize
            // 
            this.lblInSize.AutoSize = true;
            this.lblInSize.Location = new System.Drawing.Point(159, 150);
            this.lblInSize.Name = "lblInSize";
            this.lblInSize.Size = new System.Drawing.Size(52, 13);
            this.lblInSize.TabIndex = 8;
            this.lblInSize.Text = "kB in size";
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnSave.Location = new System.Drawing.Point(116, 202);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 9;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(197, 202);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 10;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // lblUnder
            // 
            this.lblUnder.AutoSize = true;
            this.lblUnder.Location = new System.Drawing.Point(39, 150);
            this.lblUnder.Name = "lblUnder";
            this.lblUnder.Size = new System.Drawing.Size(34, 13);
            this.lblUnder.TabIndex = 6;
            this.lblUnder.Text = "&under";
            // 
            // cbRecipientMatches
            // 
            this.cbRecipientMatches.AutoSize = true;
            this.cbRecipientMatches.Location = new System.Drawing.Point(12, 28);
            this.cbRecipientMatches.Name = "cbRecipientMatches";
            this.cbRecipientMatches.Size = new System.Drawing.Size(141, 17);
            this.cbRecipientMatches.TabIndex = 1;
            this.cbRecipientMatches.Text = "where recipient matches";
            this.cbRecipientMatches.UseVisualStyleBackColor = true;
            this.cbRecipientMatches.CheckedChanged += new System.EventHandler(this.Handle_Click);
            // 
            // overrideAssignedPolicyCheckBox
            // 
            this.overrideAssignedPolicyCheckBox.AutoSize = true;
            this.overrideAssignedPolicyCheckBox.Location = new System.Drawing.Point(12, 179);
            this.overrideAssignedPolicyCheckBox.Name = "overrideAssignedPolicyCheckBox";
            this.overrideAssignedPolicyCheckBox.Size = new System.Drawing.Size(141, 17);
            this.overrideAssignedPolicyCheckBox.TabIndex = 11;
            this.overrideAssignedPolicyCheckBox.Text = "&Override assigned policy";
            this.overrideAssignedPolicyCheckBox.UseVisualStyleBackColor = true;
            // 
            // OutboundFilterEditForm
            // 
            this.AcceptButton = this.btnSave;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(284, 237);
            this.Controls.Add(this.overrideAssignedPolicyCheckBox);
            this.Controls.Add(this.cbRecipientMatches);
            this.Controls.Add(this.lblUnder);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.lblInSize);
            this.Controls.Add(this.nudSizeLimit);
            this.Controls.Add(this.cbForMessages);
            this.Controls.Add(this.rbBlocked);
            this.Controls.Add(this.rbAreAllowed);
            this.Controls.Add(this.tbAddress);
            this.Controls.Add(this.lblAllMessages);
            this.Name = "OutboundFilterEditForm";
            this.Text = "Outbound Filter";
            this.Load += new System.EventHandler(this.OutboundFilterEditForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSizeLimit)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        #endregion
        }

        #endregion
    }
}
