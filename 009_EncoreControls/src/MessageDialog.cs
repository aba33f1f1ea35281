/*
 * Shows a modal information box with a caption, text and the system information icon through the
 * static ShowInformation overloads. The shorter overloads pass on the defaults of no auto-close
 * and a 30 second timeout. When auto-close is on, a one-second timer counts down on the OK
 * button's caption and clicks OK itself at zero, closing the dialog with OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EncoreControls
{
    public class MessageDialog : Form
    {
        private const int DEFAULT_TIMEOUT = 30;

        #region Static method(s) for showing messages

        public static void ShowInformation(string strCaption, string strText)
        {
            ShowInformation(strCaption, strText, false);
        }

        public static void ShowInformation(string strCaption, string strText, bool bAutoClose)
        {
            ShowInformation(strCaption, strText, bAutoClose, DEFAULT_TIMEOUT);
        }

        public static void ShowInformation(string strCaption, string strText, bool bAutoClose, int iTimeout)
        {
            // The using block disposes the dialog, and with it the timer held in components, once
            // ShowDialog returns.
            using (MessageDialog messageDialog = new MessageDialog())
            {
                messageDialog.m_bAutoClose = bAutoClose;
                messageDialog.m_iCounter = iTimeout;
                messageDialog.m_iInterval = iTimeout;
                messageDialog.Text = strCaption;
                messageDialog.lblText.Text = strText;
                messageDialog.ShowDialog();
            }
        }
        #endregion

        #region Private fields

        private bool m_bAutoClose;
        private int m_iInterval = DEFAULT_TIMEOUT;
        private int m_iCounter = DEFAULT_TIMEOUT;
        private string m_strOK = string.Empty;

        #endregion

        #region Controls

        private IContainer components;
        private PictureBox pbIcon;
        private Button btnOK;
        private Label lblText;
        private Timer tCountdown;

        #endregion

        #region Constructors

        private MessageDialog()
        {
            InitializeComponent();
        }
        #endregion

        #region Event handlers

        private void MessageDialog_Load(object sender, EventArgs e)
        {
            pbIcon.Image = (Image)SystemIcons.Information.ToBitmap();
            if (m_bAutoClose)
            {
                // Keeps the original caption so that each tick rebuilds the text from it instead
                // of appending to the previous countdown.
                m_strOK = btnOK.Text;
                tCountdown.Enabled = true;
            }
        }

        private void tCountdown_Tick(object sender, EventArgs e)
        {
            lock (tCountdown)
            {
                // Shows the count before decrementing it. With a timeout of 3 the button reads "OK
                // (3s)", "OK (2s)", "OK (1s)" and "OK (0s)" on successive ticks and is clicked on
                // the fourth tick, about four seconds after loading. A timeout of 0 clicks on the
                // first tick.
                btnOK.Text = string.Format("{0} ({1}s)", m_strOK, m_iCounter);
                if (m_iCounter == 0)
                {
                    // btnOK has DialogResult OK, so this simulated click closes the modal dialog.
                    btnOK.PerformClick();
                }
                else
                {
                    m_iCounter--;
                }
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
            this.components = new Container();
            this.pbIcon = new PictureBox();
            this.btnOK = new Button();
            this.lblText = new Label();
            this.tCountdown = new Timer(this.components);
            ((ISupportInitialize)(this.pbIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // pbIcon
            // 
            this.pbIcon.Location = new Point(12, 12);
            this.pbIcon.Name = "pbIcon";
            this.pbIcon.Size = new Size(32, 32);
            this.pbIcon.TabIndex = 2;
            this.pbIcon.TabStop = false;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(279, 83);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // lblText
            // 
            this.lblText.Location = new Point(51, 12);
            this.lblText.Name = "lblText";
            this.lblText.Size = new Size(303, 68);
            this.lblText.TabIndex = 4;
            // 
            // tCountdown
            // 
            this.tCountdown.Interval = 1000;
            this.tCountdown.Tick += new EventHandler(this.tCountdown_Tick);
            // 
            // MessageDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(366, 118);
            this.Controls.Add(this.lblText);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.pbIcon);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MessageDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "MessageDialog";
            this.Load += new EventHandler(this.MessageDialog_Load);
            ((ISupportInitialize)(this.pbIcon)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
