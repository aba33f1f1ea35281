/*
 * Collects forwarding details for a message: To and CC addresses, a subject and free notes, which
 * the caller reads back through the four read-only properties after ShowDialog returns OK. The
 * constructor stores the original subject, and Load shows it in the subject box with "FW: " in
 * front. Clicking Send closes the dialog with OK only when both address boxes pass validation.
 * Otherwise the dialog stays open with an error shown beside each failing box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EncoreUtils;

namespace EncoreControls
{
    /// <summary>
    /// This form implements forwarding a message form, to a collection of parties. The sender is purposefully left out here 
    /// as we cannot give up authentication details of the person currently viewing the mailbox. 
    /// </summary>
    public class ForwardMessageForm : EncoreEditForm
    {
        #region Properties

        public string To
        {
            get { return tbTo.Text; }
        }

        public string CC
        {
            get { return tbCC.Text; }
        }

        public string Subject
        {
            get { return tbSubject.Text; }
        }

        public string Notes
        {
            get { return tbNotes.Text; }
        }

        #endregion

        #region Private data

        private string m_strSubject = string.Empty;

        #endregion

        #region Controls

        private IContainer components;
        private Button btnSend;
        private Label lblCC;
        private TextBox tbNotes;
        private Label label1;
        private TextBox tbCC;
        private Label lblTo;
        private TextBox tbTo;
        private Label label2;
        private TextBox tbSubject;

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves m_strSubject empty, so the subject box opens as just "FW: ".
        /// </summary>
        private ForwardMessageForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor to initialise subject
        /// </summary>
        public ForwardMessageForm(string strSubject)
        {
            InitializeComponent();
            m_strSubject = strSubject;
        }
        #endregion

        #region Event handlers

        private void ForwardMessageForm_Load(object sender, EventArgs e)
        {
            // For example "Hello" becomes "FW: Hello"; a subject that already starts with "FW: "
            // gets a second prefix.
            tbSubject.Text = "FW: " + m_strSubject;
        }

        #region OK/Cancel Buttons

        private void btnSend_Click(object sender, EventArgs e)
        {
            // btnSend has DialogResult OK, so the click would close the form; resetting it to None
            // keeps the form open for correction.
            if (!ValidateForm())
            {
                DialogResult = DialogResult.None;
            }
        }

        /// <summary>
        /// Validate the forms' controls.
        /// </summary>
        /// <returns>Boolean to signify controls are valid</returns>
        private bool ValidateForm()
        {
            bool bValid = true;

            // Uses &= rather than && so the CC box is still checked, and its error updated, even
            // when the To box has already failed.
            bValid &= ValidateEmail(tbTo);
            bValid &= ValidateEmail(tbCC);

            return bValid;
        }

        /// <summary>
        /// Validate email address
        /// </summary>
        private bool ValidateEmail(TextBox tbEmails)
        {
            bool bValid = true;

            // Clears the earlier error first, so a corrected box doesn't keep an old message.
            epErrors.SetError(tbEmails, string.Empty);
            // An empty box counts as valid, so both To and CC may be left blank.
            if (tbEmails.TextLength > 0)
            {
                string[] straEmails = tbEmails.Text.Split(';');
                foreach (string strEmail in straEmails)
                {
                    string strTempEmail = strEmail.Trim();
                    if ((strTempEmail != string.Empty))
                    {
                        if (!HelperUtils.IsEmailAddress(strTempEmail))
                        {
                            epErrors.SetError(tbEmails, HelperStrings.EnterValidEmail);
                            bValid = false;
                            break;
                        }
                    }
                };
            }

            return bValid;
        }
        #endregion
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

        private void InitializeComponent()
        {
            this.btnSend = new Button();
            this.lblCC = new Label();
            this.tbNotes = new TextBox();
            this.label1 = new Label();
            this.tbCC = new TextBox();
            this.lblTo = new Label();
            this.tbTo = new TextBox();
            this.label2 = new Label();
            this.tbSubject = new TextBox();
            ((ISupportInitialize)(this.epErrors)).BeginInit();
            this.SuspendLayout();
            // 
            // btnSend
            // 
            this.btnSend.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnSend.DialogResult = DialogResult.OK;
            this.btnSend.Location = new Point(397, 247);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new Size(75, 23);
            this.btnSend.TabIndex = 8;
            this.btnSend.Text = "Send";
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Click += new EventHandler(this.btnSend_Click);
            // 
            // lblCC
            // 
            this.lblCC.AutoSize = true;
            this.lblCC.Location = new Point(7, 41);
            this.lblCC.Name = "lblCC";
            this.lblCC.Size = new Size(21, 13);
            this.lblCC.TabIndex = 2;
            this.lblCC.Text = "CC";
            // 
            // tbNotes
            // 
            this.tbNotes.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tbNotes.Location = new Point(95, 90);
            this.tbNotes.MaxLength = 1000;
            this.tbNotes.Multiline = true;
            this.tbNotes.Name = "tbNotes";
            this.tbNotes.Size = new Size(377, 151);
            this.tbNotes.TabIndex = 7;
            this.tbNotes.Text = "Please see attached message";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(7, 93);
            this.label1.Name = "label1";
            this.label1.Size = new Size(35, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "Notes";
            // 
            // tbCC
            // 
            this.tbCC.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbCC.Location = new Point(95, 38);
            this.tbCC.MaxLength = 500;
            this.tbCC.Name = "tbCC";
            this.tbCC.Size = new Size(358, 20);
            this.tbCC.TabIndex = 3;
            // 
            // lblTo
            // 
            this.lblTo.AutoSize = true;
            this.lblTo.Location = new Point(8, 15);
            this.lblTo.Name = "lblTo";
            this.lblTo.Size = new Size(20, 13);
            this.lblTo.TabIndex = 0;
            this.lblTo.Text = "To";
            // 
            // tbTo
            // 
            this.tbTo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbTo.Location = new Point(95, 12);
            this.tbTo.MaxLength = 500;
            this.tbTo.Name = "tbTo";
            this.tbTo.Size = new Size(358, 20);
            this.tbTo.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(7, 67);
            this.label2.Name = "label2";
            this.label2.Size = new Size(43, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Subject";
            // 
            // tbSubject
            // 
            this.tbSubject.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbSubject.Location = new Point(95, 64);
            this.tbSubject.MaxLength = 500;
            this.tbSubject.Name = "tbSubject";
            this.tbSubject.Size = new Size(358, 20);
            this.tbSubject.TabIndex = 5;
            // 
            // ForwardMessageForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(484, 282);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tbSubject);
            this.Controls.Add(this.tbTo);
            this.Controls.Add(this.lblCC);
            this.Controls.Add(this.tbNotes);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tbCC);
            this.Controls.Add(this.lblTo);
            this.Controls.Add(this.btnSend);
            this.FormBorderStyle = FormBorderStyle.Sizable;
            this.Name = "ForwardMessageForm";
            this.ShowIcon = false;
            this.Text = "Forward Message";
            this.Load += new EventHandler(this.ForwardMessageForm_Load);
            ((ISupportInitialize)(this.epErrors)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
