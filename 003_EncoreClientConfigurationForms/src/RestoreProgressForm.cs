/*
 * Reports a restore through IRestoreStatus. Program.Restore shows the form, passes it to
 * RestoreHelper.Restore running on the same thread, then runs a message loop on it until the user
 * closes it. Afterwards Program reads RestoreStatus, mapping Complete to exit code 1.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;

namespace EncoreClientConfiguration.Forms
{
    /// <summary>
    /// Shows what a restore reports: the email progress and the restore log. The restore runs on
    /// the thread that shows this form, so every report repaints at once; Close is offered only
    /// once the restore has ended.
    /// </summary>
    public class RestoreProgressForm : Form, IRestoreStatus
    {
        #region Properties

        /// <summary>
        /// The last status reported; Complete or Failed once the restore has ended.
        /// </summary>
        public RestoreStatusEnum RestoreStatus { get; private set; }

        #endregion

        #region Controls

        private IContainer components = null;
        private ProgressBar pbProgress;
        private TextBox tbLog;
        private Button btnClose;

        #endregion

        #region Constructors

        public RestoreProgressForm()
        {
            InitializeComponent();
        }

        #endregion

        #region IRestoreStatus Members

        /// <summary>
        /// A final status fills the bar and ignores progress. Otherwise progress must fall within
        /// the bar's default 0 to 100 range, because setting Value outside it throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void UpdateRestoreStatus(RestoreStatusEnum status, int progress = 0)
        {
            RestoreStatus = status;

            if (status == RestoreStatusEnum.Complete || status == RestoreStatusEnum.Failed)
            {
                pbProgress.Value = pbProgress.Maximum;
                Text = status == RestoreStatusEnum.Complete ? Properties.Resources.RestoreComplete : Properties.Resources.RestoreFailed;
                // With ControlBox off, this button is the visible way out, and closing the form
                // ends Application.Run in Program.Restore.
                btnClose.Enabled = true;
            }
            else
            {
                pbProgress.Value = progress;
            }

            // Repaints at once, because no message loop pumps while the restore holds this thread.
            Refresh();
        }

        public void UpdateRestoreLog(string status)
        {
            // Each report becomes one log line.
            tbLog.AppendText(status + "\r\n");
            Refresh();
        }

        #endregion

        #region Events

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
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
            this.pbProgress = new ProgressBar();
            this.tbLog = new TextBox();
            this.btnClose = new Button();
            this.SuspendLayout();
            // 
            // pbProgress
            // 
            this.pbProgress.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.pbProgress.Location = new Point(12, 12);
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.Size = new Size(460, 23);
            this.pbProgress.TabIndex = 0;
            // 
            // tbLog
            // 
            this.tbLog.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tbLog.Location = new Point(12, 41);
            this.tbLog.Multiline = true;
            this.tbLog.Name = "tbLog";
            this.tbLog.ReadOnly = true;
            this.tbLog.ScrollBars = ScrollBars.Vertical;
            this.tbLog.Size = new Size(460, 279);
            this.tbLog.TabIndex = 1;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.Enabled = false;
            this.btnClose.Location = new Point(397, 326);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // RestoreProgressForm
            // 
            this.AcceptButton = this.btnClose;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(484, 361);
            this.ControlBox = false;
            this.Controls.Add(this.pbProgress);
            this.Controls.Add(this.tbLog);
            this.Controls.Add(this.btnClose);
            this.Name = "RestoreProgressForm";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Restore";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
