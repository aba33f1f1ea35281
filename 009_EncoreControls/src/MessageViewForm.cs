/*
 * Shows one mailbox message in a read-only window. The header fields come from the MessageHeaders
 * passed in, and the status text and HTML body are fetched through the IMailbagDAO on Load.
 * Attachments are listed by their string form. When there are none, the list is hidden and the
 * body takes over its row. If forwarding is allowed, the Forward button opens ForwardMessageForm
 * and sends its values back through the same DAO as one Forward update.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;

using EncoreUtils;
using EncoreClientLibrary;

namespace EncoreControls
{
    public class MessageViewForm : EncoreEditForm
    {
        #region Properties

        #endregion

        #region Private data

        private IMailbagDAO m_ifMailbagDAO = null;
        private MessageHeaders m_mhMessage = null;
        private bool m_bAllowForward = false;

        #endregion

        #region Controls

        private IContainer components;
        private TableLayoutPanel tlpMessage;
        private EncoreListView encoreListView1;
        private Panel pnlBody;
        private WebBrowser wbBody;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel tsslStatus;
        private Label lblSubjectText;
        private Label lblSubject;
        private Label lblRecipients;
        private Label lblFrom;
        private Panel pnlRight;
        private Button btnForward;
        private Label lblSentText;
        private Label lblSent;
        private Label lblFromText;
        private RichTextBox rtbRecipients;

        #endregion

        #region Constructors

        /// <summary>
        /// Load dereferences the DAO and the message, so this is the constructor to use at run
        /// time; the private one leaves both null.
        /// </summary>
        public MessageViewForm(IMailbagDAO ifMailbagDAO, MessageHeaders mhMessage, bool bAllowForward)
        {
            InitializeComponent();
            m_ifMailbagDAO = ifMailbagDAO;
            m_mhMessage = mhMessage;
            m_bAllowForward = bAllowForward;
        }

        private MessageViewForm()
        {
            InitializeComponent();
        }

        #endregion

        #region Event handlers

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                // Closes the form but still passes the key on to the base handling.
                Close();
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void MessageViewForm_Load(object sender, EventArgs e)
        {
            // Skipped in design mode, where no DAO or message has been supplied.
            if (!DesignMode)
            {
                // One DAO call per load, keyed by the message's mailbox and header IDs; its result
                // supplies only the status text and the body.
                MessagePreview mpp = m_ifMailbagDAO.GetMessagePreview(m_mhMessage.IDMailbox, m_mhMessage.IDMessageHeader);

                btnForward.Visible = m_bAllowForward;
                lblFromText.Text = m_mhMessage.Sender;
                rtbRecipients.Text = m_mhMessage.Recipients;
                lblSubjectText.Text = m_mhMessage.Subject;
                lblSentText.Text = m_mhMessage.DateSent.ToString();
                tsslStatus.Text = mpp.MessageStatus;
                wbBody.DocumentText = mpp.MessageBody;

                if (m_mhMessage.Attachments.Count > 0)
                {
                    foreach (AttachmentInfo att in m_mhMessage.Attachments)
                    {
                        ListViewItem li = new ListViewItem();
                        li.Text = att.ToString();
                        encoreListView1.Items.Add(li);
                    }
                    encoreListView1.ResizeColumns();
                }
                else
                {
                    encoreListView1.Visible = false;
                    // Without attachments, the body panel moves from row 4 up to row 3 and spans
                    // both rows. It then fills the fixed 60-pixel attachment row as well as the
                    // stretching last row.
                    tlpMessage.SetRow(pnlBody, 3);
                    tlpMessage.SetRowSpan(pnlBody, 2);
                }
            }
        }

        private void btnForward_Click(object sender, EventArgs e)
        {
            // The subject comes from the displayed label, which Load filled from the message
            // header.
            using (ForwardMessageForm frmFW = new ForwardMessageForm(lblSubjectText.Text))
            {
                if (frmFW.ShowDialog() == DialogResult.OK)
                {
                    // The list carries no field names, so the four values are told apart only by
                    // their position: To, CC, Subject, Notes.
                    List<string> lstParams = new List<string>();
                    lstParams.Add(frmFW.To);
                    lstParams.Add(frmFW.CC);
                    lstParams.Add(frmFW.Subject);
                    lstParams.Add(frmFW.Notes);

                    MessageUpdate mu = new MessageUpdate(m_mhMessage.IDMailbox, m_mhMessage.IDMessageHeader, MessageUpdateEnum.Forward, lstParams);
                    MessageUpdateList mul = new MessageUpdateList();
                    mul.Add(mu);

                    // Nothing is sent when the dialog is cancelled; on OK a one-item update list
                    // is submitted.
                    m_ifMailbagDAO.UpdateMessageHeaders(mul);
                }
            }
        }

        private void rtbRecipients_ContentsResized(object sender, ContentsResizedEventArgs e)
        {
            RichTextBox rtb = sender as RichTextBox;
            if (rtb != null)
            {
                int iHeight = e.NewRectangle.Height;
                // Keeps the recipients box between 20 and 160 pixels tall. Content 8 px high gives
                // 20, 300 px gives 160, and 90 px stays 90.
                if (iHeight < 20)
                {
                    iHeight = 20;
                }
                else if (iHeight > 160)
                {
                    iHeight = 160;
                }
                rtb.Height = iHeight;
            }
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

        private void InitializeComponent()
        {
            this.tlpMessage = new TableLayoutPanel();
            this.lblSubjectText = new Label();
            this.lblSubject = new Label();
            this.lblRecipients = new Label();
            this.lblFrom = new Label();
            this.encoreListView1 = new EncoreListView();
            this.pnlBody = new Panel();
            this.wbBody = new WebBrowser();
            this.pnlRight = new Panel();
            this.btnForward = new Button();
            this.lblSentText = new Label();
            this.lblSent = new Label();
            this.lblFromText = new Label();
            this.rtbRecipients = new RichTextBox();
            this.statusStrip1 = new StatusStrip();
            this.tsslStatus = new ToolStripStatusLabel();
            ((ISupportInitialize)(this.epErrors)).BeginInit();
            this.tlpMessage.SuspendLayout();
            this.pnlBody.SuspendLayout();
            this.pnlRight.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpMessage
            // 
            this.tlpMessage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tlpMessage.ColumnCount = 3;
            this.tlpMessage.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90F));
            this.tlpMessage.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlpMessage.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 160F));
            this.tlpMessage.Controls.Add(this.lblSubjectText, 1, 2);
            this.tlpMessage.Controls.Add(this.lblSubject, 0, 2);
            this.tlpMessage.Controls.Add(this.lblRecipients, 0, 1);
            this.tlpMessage.Controls.Add(this.lblFrom, 0, 0);
            this.tlpMessage.Controls.Add(this.encoreListView1, 0, 3);
            this.tlpMessage.Controls.Add(this.pnlBody, 0, 4);
            this.tlpMessage.Controls.Add(this.pnlRight, 2, 0);
            this.tlpMessage.Controls.Add(this.lblFromText, 1, 0);
            this.tlpMessage.Controls.Add(this.rtbRecipients, 1, 1);
            this.tlpMessage.Location = new Point(0, 0);
            this.tlpMessage.Name = "tlpMessage";
            this.tlpMessage.RowCount = 5;
            this.tlpMessage.RowStyles.Add(new RowStyle());
            this.tlpMessage.RowStyles.Add(new RowStyle());
            this.tlpMessage.RowStyles.Add(new RowStyle());
            this.tlpMessage.RowStyles.Add(new RowStyle(SizeType.Absolute, 60F));
            this.tlpMessage.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tlpMessage.Size = new Size(624, 335);
            this.tlpMessage.TabIndex = 0;
            // 
            // lblSubjectText
            // 
            this.tlpMessage.SetColumnSpan(this.lblSubjectText, 2);
            this.lblSubjectText.Dock = DockStyle.Fill;
            this.lblSubjectText.Location = new Point(90, 44);
            this.lblSubjectText.Margin = new Padding(0);
            this.lblSubjectText.Name = "lblSubjectText";
            this.lblSubjectText.Size = new Size(534, 20);
            this.lblSubjectText.TabIndex = 5;
            this.lblSubjectText.Text = "lblSubjectText";
            this.lblSubjectText.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblSubject
            // 
            this.lblSubject.Dock = DockStyle.Fill;
            this.lblSubject.Location = new Point(3, 44);
            this.lblSubject.Name = "lblSubject";
            this.lblSubject.Size = new Size(84, 20);
            this.lblSubject.TabIndex = 4;
            this.lblSubject.Text = "Subject:";
            this.lblSubject.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblRecipients
            // 
            this.lblRecipients.Dock = DockStyle.Fill;
            this.lblRecipients.Location = new Point(3, 20);
            this.lblRecipients.Name = "lblRecipients";
            this.lblRecipients.Size = new Size(84, 24);
            this.lblRecipients.TabIndex = 2;
            this.lblRecipients.Text = "Recipients:";
            // 
            // lblFrom
            // 
            this.lblFrom.Dock = DockStyle.Fill;
            this.lblFrom.Location = new Point(3, 0);
            this.lblFrom.Name = "lblFrom";
            this.lblFrom.Size = new Size(84, 20);
            this.lblFrom.TabIndex = 0;
            this.lblFrom.Text = "From:";
            this.lblFrom.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // encoreListView1
            // 
            this.tlpMessage.SetColumnSpan(this.encoreListView1, 3);
            this.encoreListView1.Dock = DockStyle.Fill;
            this.encoreListView1.FullRowSelect = true;
            this.encoreListView1.GridLines = true;
            this.encoreListView1.HeaderStyle = ColumnHeaderStyle.None;
            this.encoreListView1.HideSelection = false;
            this.encoreListView1.Location = new Point(3, 67);
            this.encoreListView1.MultiSelect = false;
            this.encoreListView1.Name = "encoreListView1";
            this.encoreListView1.Size = new Size(618, 54);
            this.encoreListView1.SortColumn = 0;
            this.encoreListView1.Sorting = SortOrder.Ascending;
            this.encoreListView1.TabIndex = 7;
            this.encoreListView1.UseCompatibleStateImageBehavior = false;
            this.encoreListView1.View = View.List;
            // 
            // pnlBody
            // 
            this.pnlBody.BorderStyle = BorderStyle.FixedSingle;
            this.tlpMessage.SetColumnSpan(this.pnlBody, 3);
            this.pnlBody.Controls.Add(this.wbBody);
            this.pnlBody.Dock = DockStyle.Fill;
            this.pnlBody.Location = new Point(3, 127);
            this.pnlBody.Name = "pnlBody";
            this.pnlBody.Size = new Size(618, 205);
            this.pnlBody.TabIndex = 2;
            // 
            // wbBody
            // 
            this.wbBody.Dock = DockStyle.Fill;
            this.wbBody.IsWebBrowserContextMenuEnabled = false;
            this.wbBody.Location = new Point(0, 0);
            this.wbBody.MinimumSize = new Size(20, 20);
            this.wbBody.Name = "wbBody";
            this.wbBody.Size = new Size(616, 203);
            this.wbBody.TabIndex = 0;
            this.wbBody.TabStop = false;
            // 
            // pnlRight
            // 
            this.pnlRight.Controls.Add(this.btnForward);
            this.pnlRight.Controls.Add(this.lblSentText);
            this.pnlRight.Controls.Add(this.lblSent);
            this.pnlRight.Location = new Point(467, 3);
            this.pnlRight.Name = "pnlRight";
            this.tlpMessage.SetRowSpan(this.pnlRight, 2);
            this.pnlRight.Size = new Size(154, 38);
            this.pnlRight.TabIndex = 6;
            // 
            // btnForward
            // 
            this.btnForward.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnForward.Location = new Point(3, 15);
            this.btnForward.Name = "btnForward";
            this.btnForward.Size = new Size(75, 23);
            this.btnForward.TabIndex = 2;
            this.btnForward.Text = "Forward";
            this.btnForward.UseVisualStyleBackColor = true;
            this.btnForward.Click += new EventHandler(this.btnForward_Click);
            // 
            // lblSentText
            // 
            this.lblSentText.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblSentText.AutoSize = true;
            this.lblSentText.Location = new Point(46, 0);
            this.lblSentText.Name = "lblSentText";
            this.lblSentText.Size = new Size(60, 13);
            this.lblSentText.TabIndex = 1;
            this.lblSentText.Text = "lblSentText";
            // 
            // lblSent
            // 
            this.lblSent.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblSent.AutoSize = true;
            this.lblSent.Location = new Point(3, 0);
            this.lblSent.Name = "lblSent";
            this.lblSent.Size = new Size(32, 13);
            this.lblSent.TabIndex = 0;
            this.lblSent.Text = "Sent:";
            // 
            // lblFromText
            // 
            this.lblFromText.Dock = DockStyle.Fill;
            this.lblFromText.Location = new Point(90, 0);
            this.lblFromText.Margin = new Padding(0);
            this.lblFromText.Name = "lblFromText";
            this.lblFromText.Size = new Size(374, 20);
            this.lblFromText.TabIndex = 1;
            this.lblFromText.Text = "lblFromText";
            this.lblFromText.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // rtbRecipients
            // 
            this.rtbRecipients.BackColor = Color.White;
            this.rtbRecipients.BorderStyle = BorderStyle.None;
            this.rtbRecipients.Dock = DockStyle.Fill;
            this.rtbRecipients.Location = new Point(93, 20);
            this.rtbRecipients.Margin = new Padding(3, 0, 3, 0);
            this.rtbRecipients.Name = "rtbRecipients";
            this.rtbRecipients.ReadOnly = true;
            this.rtbRecipients.Size = new Size(368, 24);
            this.rtbRecipients.TabIndex = 3;
            this.rtbRecipients.Text = "";
            this.rtbRecipients.ContentsResized += new ContentsResizedEventHandler(this.rtbRecipients_ContentsResized);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new ToolStripItem[] { this.tsslStatus });
            this.statusStrip1.Location = new Point(0, 340);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new Size(624, 22);
            this.statusStrip1.TabIndex = 1;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // tsslStatus
            // 
            this.tsslStatus.Name = "tsslStatus";
            this.tsslStatus.Size = new Size(56, 17);
            this.tsslStatus.Text = "tsslStatus";
            // 
            // MessageViewForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(624, 362);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.tlpMessage);
            this.FormBorderStyle = FormBorderStyle.Sizable;
            this.MaximizeBox = true;
            this.MinimumSize = new Size(600, 400);
            this.Name = "MessageViewForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Message Preview";
            this.Load += new EventHandler(this.MessageViewForm_Load);
            ((ISupportInitialize)(this.epErrors)).EndInit();
            this.tlpMessage.ResumeLayout(false);
            this.pnlBody.ResumeLayout(false);
            this.pnlRight.ResumeLayout(false);
            this.pnlRight.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
