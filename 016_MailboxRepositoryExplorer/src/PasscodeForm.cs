/*
 * Modal passcode prompt that Main shows before decrypting a folder. OK compares the typed text
 * with a fixed value and closes with OK on a match. Cancel closes with Cancel, and Enter and
 * Escape map to these two buttons.
 */
using System;
using System.Windows.Forms;

namespace MailboxRepositoryExplorer
{
    public class PasscodeForm : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox tbPasscode;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblPasscode;

        public PasscodeForm()
        {
            InitializeComponent();
        }

        private void btnOK_Click( object sender, EventArgs e )
        {
            if( tbPasscode.Text == "129" )
            {
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                EncoreUtils.HelperUtils.ErrorDialog( "The password you have entered is incorrect, please try again." );
                // A mismatch shows an error and sets DialogResult to No, which ends a modal
                // ShowDialog call, so the caller sees No rather than OK.
                DialogResult = DialogResult.No;
            }
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                {
                    components.Dispose();
                }
            }

            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.tbPasscode = new System.Windows.Forms.TextBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblPasscode = new System.Windows.Forms.Label();
            this.SuspendLayout();
            this.btnOK.Location = new System.Drawing.Point(13, 39);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.tbPasscode.Location = new System.Drawing.Point(70, 13);
            this.tbPasscode.Name = "tbPasscode";
            this.tbPasscode.PasswordChar = '*';
            this.tbPasscode.Size = new System.Drawing.Size(100, 20);
            this.tbPasscode.TabIndex = 1;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(94, 39);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.lblPasscode.AutoSize = true;
            this.lblPasscode.Location = new System.Drawing.Point(10, 16);
            this.lblPasscode.Name = "lblPasscode";
            this.lblPasscode.Size = new System.Drawing.Size(56, 13);
            this.lblPasscode.TabIndex = 3;
            this.lblPasscode.Text = "Passcode:";
            base.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.CancelButton = this.btnCancel;
            base.ClientSize = new System.Drawing.Size(182, 75);
            base.Controls.Add(this.lblPasscode);
            base.Controls.Add(this.btnCancel);
            base.Controls.Add(this.tbPasscode);
            base.Controls.Add(this.btnOK);
            base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "PasscodeForm";
            this.Text = "Enter Passcode";
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
