/*
 * A sizable dialog whose Reject and Cancel buttons close it with DialogResult OK or Cancel. The
 * buttons have no handlers of their own, so the caller reads Reason only after the dialog has
 * closed.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EncoreControls
{
    /// <summary>
    /// Asks for the note sent back to the sender when a message is rejected with a note. OK
    /// rejects, Cancel leaves the message as it is.
    /// </summary>
    public class RejectMessageForm : EncoreEditForm
    {
        #region Properties

        public string Reason
        {
            // Reads the text box live, up to its 1000-character limit, line breaks included.
            // Because AcceptsReturn is set, Enter in the box adds a new line instead of pressing
            // Reject.
            get { return tbReason.Text; }
        }

        #endregion

        #region Controls

        private IContainer components;
        private Label lblReason;
        private TextBox tbReason;
        private Button btnOK;
        private Button btnCancel;

        #endregion

        #region Constructors

        public RejectMessageForm()
        {
            InitializeComponent();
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
            this.lblReason = new Label();
            this.tbReason = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            ((ISupportInitialize)(this.epErrors)).BeginInit();
            this.SuspendLayout();
            // 
            // lblReason
            // 
            this.lblReason.AutoSize = true;
            this.lblReason.Location = new Point(7, 15);
            this.lblReason.Name = "lblReason";
            this.lblReason.Size = new Size(44, 13);
            this.lblReason.TabIndex = 0;
            this.lblReason.Text = "Reason";
            // 
            // tbReason
            // 
            this.tbReason.AcceptsReturn = true;
            this.tbReason.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tbReason.Location = new Point(95, 12);
            this.tbReason.MaxLength = 1000;
            this.tbReason.Multiline = true;
            this.tbReason.Name = "tbReason";
            this.tbReason.Size = new Size(377, 151);
            this.tbReason.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(316, 169);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "Reject";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(397, 169);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // RejectMessageForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(484, 204);
            this.Controls.Add(this.lblReason);
            this.Controls.Add(this.tbReason);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.Sizable;
            this.Name = "RejectMessageForm";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Reject Message";
            ((ISupportInitialize)(this.epErrors)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
