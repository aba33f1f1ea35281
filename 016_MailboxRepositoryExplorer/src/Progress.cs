/*
 * A small, always-on-top tool window with a status label and a progress bar, which callers drive
 * through SetStatus, SetProgress and SetMarquee. Each setter calls Refresh, which paints the
 * control straight away instead of waiting for queued paint messages.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MailboxRepositoryExplorer
{
    /// <summary>
    /// Modeless window shown by Main while a job runs; shows the RepositoryUtils Status, Progress
    /// and Marquee events. Jobs run on the UI thread, so each update repaints at once.
    /// </summary>
    public class Progress : Form
    {
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.ProgressBar pbProgress;

        public Progress()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Places the form over the middle of the owner.
        /// </summary>
        public void CentreForm( Form owner )
        {
            // Integer halving centres the form. For example, a 400-wide form over an 800-wide
            // owner at Left 100 gets Left 100 + 200 = 300. StartPosition is Manual, so this
            // Location is kept when the form is shown.
            Location = new Point( owner.Left + ( owner.Width - Width ) / 2, owner.Top + ( owner.Height - Height ) / 2 );
        }

        public void SetStatus( string strStatus )
        {
            lblStatus.Text = strStatus;
            lblStatus.Refresh();
        }

        /// <summary>
        /// iProgress is a percentage.
        /// </summary>
        public void SetProgress( int iProgress )
        {
            // Switches back from marquee so the value is drawn as blocks.
            pbProgress.Style = ProgressBarStyle.Blocks;
            // Clamps to the bar's default 0..100 range, because an out-of-range Value throws. For
            // example, 120 becomes 100 and -5 becomes 0.
            pbProgress.Value = Math.Max( 0, Math.Min( iProgress, 100 ) );
            pbProgress.Refresh();
        }

        public void SetMarquee()
        {
            pbProgress.Style = ProgressBarStyle.Marquee;
            pbProgress.Refresh();
        }

        private void InitializeComponent()
        {
            this.lblStatus = new System.Windows.Forms.Label();
            this.pbProgress = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            this.lblStatus.AutoEllipsis = true;
            this.lblStatus.Location = new System.Drawing.Point(12, 9);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(360, 20);
            this.lblStatus.TabIndex = 0;
            this.pbProgress.Location = new System.Drawing.Point(12, 32);
            this.pbProgress.MarqueeAnimationSpeed = 30;
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.Size = new System.Drawing.Size(360, 23);
            this.pbProgress.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.pbProgress.TabIndex = 1;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(384, 67);
            base.ControlBox = false;
            base.Controls.Add(this.pbProgress);
            base.Controls.Add(this.lblStatus);
            base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            base.Name = "Progress";
            base.ShowInTaskbar = false;
            base.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            base.TopMost = true;
            this.Text = "Please wait...";
            base.ResumeLayout(false);
        }
    }
}
