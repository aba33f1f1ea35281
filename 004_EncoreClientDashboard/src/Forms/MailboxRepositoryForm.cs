/*
 * A Windows Forms dialog that switches automatic mailbox repository scanning on or off and starts
 * a manual scan. The scan state is held by the mail delivery folder DAO, and the form reads and
 * writes it through private wrappers. A click moves the state from Stopped to Pending, disables
 * the button and starts the scan. The DAO's completion event sets the state back to Stopped and
 * re-enables the button. The form subscribes to that event in its constructors and unsubscribes in
 * Dispose.
 */
using EncoreClientLibrary;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreControls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EncoreClientDashboard.Forms {
    public class MailboxRepositoryForm : EncoreEditForm {
        private IUserDataDAO m_ifUserDataDAO;
        private IMailDeliveryFolderDAO m_ifMailDeliveryFolderDAO;
        private IMailSettingsDAO m_ifIMailSettingsDAO;
        /// <summary>
        /// Stays true until the three-argument constructor finishes. This keeps the checkbox being
        /// loaded from stored settings from writing the same value back. Only that constructor
        /// clears it, so with the other constructors checkbox changes are never acted on.
        /// </summary>
        private bool m_Startup = true;

        /* Constructor */

        public MailboxRepositoryForm(IUserDataDAO ifUserDataDAO, IMailDeliveryFolderDAO ifIMailDeliveryFolderDAO) {
            #pragma warning disable 618
            InitializeComponent();
            // The DAOs are only wired up at run time, not when the designer hosts the form.
            if (!DesignMode) {
                m_ifUserDataDAO = ifUserDataDAO;
                m_ifMailDeliveryFolderDAO = ifIMailDeliveryFolderDAO;
                // The event keeps a reference to this form until Dispose removes the handler.
                m_ifMailDeliveryFolderDAO.OnMailboxRepositoryScanCompleteEvent += OnMailboxRepositoryScanCompleteEvent;
            }
        }

        public MailboxRepositoryForm(
            IUserDataDAO ifUserDataDAO,
            IMailDeliveryFolderDAO ifIMailDeliveryFolderDAO,
            IMailSettingsDAO ifIMailSettingsDAO) {
#pragma warning disable 618
            InitializeComponent();
            if (!DesignMode) {
                m_ifUserDataDAO = ifUserDataDAO;
                m_ifMailDeliveryFolderDAO = ifIMailDeliveryFolderDAO;
                m_ifIMailSettingsDAO = ifIMailSettingsDAO;
                m_ifMailDeliveryFolderDAO.OnMailboxRepositoryScanCompleteEvent += OnMailboxRepositoryScanCompleteEvent;
                bool mailboxIntegrityEnabled = m_ifIMailSettingsDAO.GetMailboxIntegrityEnabled();
                // Setting Checked raises CheckedChanged here, but m_Startup is still true, so the
                // handler returns at once.
                cbEnableAutomaticMailboxRepositoryScan.Checked = mailboxIntegrityEnabled;
                btnRunIntegrityCheck.Enabled = mailboxIntegrityEnabled;
            }

            m_Startup = false;
        }

        public MailboxRepositoryForm() {
            InitializeComponent();
        }

        /* Private Methods Section */

        private void MailboxRepositoryScanEnabled(bool enabled) {
            // Enabling resets the state to Stopped so a manual scan can start. Disabling sets
            // Disabled, which makes the click handler ignore the button.
            m_ifIMailSettingsDAO.SetMailboxIntegrityEnabled(enabled);
            btnRunIntegrityCheck.Enabled = enabled;
            if (enabled) {
                SetMailboxRepositoryScanState(MailboxRepositoryScanStatesEnum.Stopped);
            } else {
                SetMailboxRepositoryScanState(MailboxRepositoryScanStatesEnum.Disabled);
            }
        }

        private void cbEnableAutomaticMailboxRepositoryScan_CheckedChanged(object sender, EventArgs e) {
            if (m_Startup) {
                return;
            }
            this.MailboxRepositoryScanEnabled(((CheckBox)sender).Checked);
        }

        private void btnRunMailboxRepositoryScan_Click(object sender, EventArgs e) {
            // A scan starts only from the idle Stopped state, so a click while a scan is running or
            // while scanning is disabled does nothing.
            if (this.GetMailboxRepositoryScanState() == MailboxRepositoryScanStatesEnum.Stopped) {
                this.SetMailboxRepositoryScanState(MailboxRepositoryScanStatesEnum.Pending);
                btnRunIntegrityCheck.Enabled = false;
                this.StartMailboxRepositoryScan();
            }
        }

        private void OnMailboxRepositoryScanCompleteEvent(object sender, MailboxRepositoryScanEventArgs e) {
            // now that the scan is complete, revert back to the idle 'Stopped' state
            this.SetMailboxRepositoryScanState(MailboxRepositoryScanStatesEnum.Stopped);
            // Only the Enabled change is queued through BeginInvoke onto the thread that owns the
            // button, so the handler can run on whichever thread raises the event.
            btnRunIntegrityCheck.BeginInvoke(new Action(() => {
                btnRunIntegrityCheck.Enabled = true;
            }));
        }

        // Returns whether the scan has been run or not
        private bool StartMailboxRepositoryScan() {
            return m_ifMailDeliveryFolderDAO.StartMailboxRepositoryScan();
        }

        private MailboxRepositoryScanStatesEnum GetMailboxRepositoryScanState() {
            return m_ifMailDeliveryFolderDAO.GetMailboxRepositoryScanState();
        }

        private void SetMailboxRepositoryScanState(MailboxRepositoryScanStatesEnum scanState) {
            m_ifMailDeliveryFolderDAO.SetMailboxRepositoryScanState(scanState);
        }

        /* Designer Section */

        private IContainer components = null;
        private Button btnCancel;
        private Button btnRunIntegrityCheck;
        private CheckBox cbEnableAutomaticMailboxRepositoryScan;

        protected override void Dispose(bool disposing) {
            // The DAO is null when the parameterless constructor was used, so there is no handler
            // to remove.
            if (disposing && m_ifMailDeliveryFolderDAO != null) {
                m_ifMailDeliveryFolderDAO.OnMailboxRepositoryScanCompleteEvent -= OnMailboxRepositoryScanCompleteEvent;
            }
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.btnCancel = new Button();
            this.btnRunIntegrityCheck = new Button();
            this.cbEnableAutomaticMailboxRepositoryScan = new CheckBox();
            ((ISupportInitialize)(this.epErrors)).BeginInit();
            this.SuspendLayout();
            //
            // btnCancel
            //
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(292, 372);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            //
            // btnRunIntegrityCheck
            //
            this.btnRunIntegrityCheck.Location = new Point(12, 50);
            this.btnRunIntegrityCheck.Name = "btnRunIntegrityCheck";
            this.btnRunIntegrityCheck.Size = new Size(188, 23);
            this.btnRunIntegrityCheck.TabIndex = 1;
            this.btnRunIntegrityCheck.Text = "Run Mailbox Repository Scan";
            this.btnRunIntegrityCheck.UseVisualStyleBackColor = true;
            this.btnRunIntegrityCheck.Click += new EventHandler(this.btnRunMailboxRepositoryScan_Click);
            //
            // cbEnableAutomaticMailboxRepositoryScan
            //
            this.cbEnableAutomaticMailboxRepositoryScan.AutoSize = true;
            this.cbEnableAutomaticMailboxRepositoryScan.Location = new Point(12, 12);
            this.cbEnableAutomaticMailboxRepositoryScan.Name = "cbEnableAutomaticMailboxRepositoryScan";
            this.cbEnableAutomaticMailboxRepositoryScan.Size = new Size(269, 17);
            this.cbEnableAutomaticMailboxRepositoryScan.TabIndex = 2;
            this.cbEnableAutomaticMailboxRepositoryScan.Text = "Enable Automatic Mailbox Repository Integrity Scan";
            this.cbEnableAutomaticMailboxRepositoryScan.UseVisualStyleBackColor = true;
            this.cbEnableAutomaticMailboxRepositoryScan.CheckedChanged += new EventHandler(this.cbEnableAutomaticMailboxRepositoryScan_CheckedChanged);
            //
            // MailboxRepositoryForm
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(377, 407);
            this.Controls.Add(this.cbEnableAutomaticMailboxRepositoryScan);
            this.Controls.Add(this.btnRunIntegrityCheck);
            this.Controls.Add(this.btnCancel);
            this.Name = "MailboxRepositoryForm";
            this.Text = "Mailbox Repository Scan";
            ((ISupportInitialize)(this.epErrors)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
