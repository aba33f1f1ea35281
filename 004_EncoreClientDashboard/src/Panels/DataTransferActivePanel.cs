/*
 * StartSession attaches the DAO's three session events once, stores a fresh token and the
 * connection name in the user settings, resets the display and asks the DAO to start. On success
 * it enables Stop, and Preview if the connection previews messages, and asks for this panel to be
 * shown. Each event handler moves its work to the UI thread and updates the state label, the
 * progress bars or the log. HandleSessionState keeps the latest state, which Stop uses to name the
 * session, and treats an inactive state that arrives while Stop is enabled as the end of the
 * session. Dispose detaches the events and disposes the preview window.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using EncoreClientDashboard.Forms;
using EncoreClientDashboard.Properties;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Settings;
using EncoreClientLibrary.Types;
using EncoreControls;
using EncoreUtils;

namespace EncoreClientDashboard.Panels
{
    /// <summary>
    /// Runs the session the data transfer panel starts: the session is started with a token saved
    /// in the user settings (the inbound preview acts only when the service's token matches it),
    /// then its state, progress and log are shown until it ends or is stopped.
    /// </summary>
    public class DataTransferActivePanel : EncoreMainPanel
    {
        /// <summary>
        /// Set through IFCommsDAO; it must be set before StartSession.
        /// </summary>
        private ICommsDAO m_ifCommsDAO;
        /// <summary>
        /// StartSession can run many times; without this guard each run would attach the handlers
        /// again and every event would arrive once per attachment.
        /// </summary>
        private bool m_bEventsCreated = false;
        /// <summary>
        /// Latest state from the DAO; null between a start and the first state event.
        /// </summary>
        private SessionState m_SessionState;
        /// <summary>
        /// Created on the first Preview click and then reused.
        /// </summary>
        private InboundMessagePreviewForm m_InboundMessagePreviewForm;

        public DataTransferActivePanel() : base()
        {
            InitializeComponent();
        }

        #region Properties

        public ICommsDAO IFCommsDAO
        {
            set { m_ifCommsDAO = value; }
        }

        #endregion

        #region Public Methods

        public void StartSession(BaseSettings bsConnection)
        {
            if (!m_bEventsCreated)
            {
                m_ifCommsDAO.OnSessionStateEvent += new SessionStateEventHandler(m_ifCommsDAO_OnSessionStateEvent);
                m_ifCommsDAO.OnProgressEvent += new SessionProgressEventHandler(m_ifCommsDAO_OnProgressEvent);
                m_ifCommsDAO.OnSessionLoggingEvent += new SessionLoggingEventHandler(m_ifCommsDAO_OnSessionLoggingEvent);
                m_bEventsCreated = true;
            }

            // The token marks this dashboard as the one that started the session; the connection
            // is offered again the next time the data transfer panel opens.
            string strToken = Guid.NewGuid().ToString();
            // Save writes the token and connection name to the user settings at once, before the
            // session starts.
            Settings.Default.Token = strToken;
            Settings.Default.SelectedConnection = bsConnection.ConnectionName;
            Settings.Default.Save();

            lblConnection.Text = bsConnection.ConnectionName;
            lblState.Text = string.Empty;
            pbSent.Value = 0;
            pbReceived.Value = 0;
            lbLog.Items.Clear();
            // Cleared so that Stop does not send the IDs of a previous session.
            m_SessionState = null;

            if (m_ifCommsDAO.StartSession(bsConnection, strToken))
            {
                btnStop.Enabled = true;
                btnPreview.Enabled = bsConnection.PreviewMessages;
                // The panel change is requested only on success; on failure the warning shows and
                // the current panel stays.
                FirePanelChangeEvent(PanelType.DataTransferActivePanel);
            }
            else
            {
                HelperUtils.WarningDialog(Resources.SessionNotStarted);
            }
        }

        #endregion

        #region Event handlers

        private void m_ifCommsDAO_OnSessionStateEvent(object sender, SessionStateEventArgs e)
        {
            // Session events are raised off the UI thread.
            Invoke(new MethodInvoker(() => HandleSessionState(e.EventObject)));
        }

        private void m_ifCommsDAO_OnProgressEvent(object sender, SessionProgressEventArgs e)
        {
            // Invoke blocks the raising thread until the UI thread has run the update.
            Invoke(new MethodInvoker(() =>
            {
                // Clamped because a ProgressBar throws on values outside 0 to 100: 120 shows as
                // 100 and -5 shows as 0.
                pbSent.Value = Math.Max(0, Math.Min(100, e.EventObject.TXPercentProgress));
                pbReceived.Value = Math.Max(0, Math.Min(100, e.EventObject.RXPercentProgress));
            }));
        }

        private void m_ifCommsDAO_OnSessionLoggingEvent(object sender, SessionLoggingEventArgs e)
        {
            Invoke(new MethodInvoker(() =>
            {
                lbLog.Items.Add(e.EventObject.ToString());
                // Scrolls so that the newest line is the top visible row.
                lbLog.TopIndex = lbLog.Items.Count - 1;
            }));
        }

        private void HandleSessionState(SessionState sessionState)
        {
            m_SessionState = sessionState;
            // For example, a state with information "x" reads "State: x"; with no information only
            // the state is shown.
            lblState.Text = string.IsNullOrEmpty(sessionState.Information)
                ? sessionState.State.ToString()
                : string.Format("{0}: {1}", sessionState.State, sessionState.Information);

            // Checking btnStop.Enabled makes the end handling run once: later inactive states find
            // Stop already disabled. After a failed start Stop was never enabled, so no end notice
            // appears.
            if (!sessionState.Active && btnStop.Enabled)
            {
                // The session has ended.
                btnStop.Enabled = false;
                btnPreview.Enabled = false;
                if (m_InboundMessagePreviewForm != null)
                {
                    m_InboundMessagePreviewForm.CloseRejectForm();
                    // Hidden rather than disposed, so the next Preview click shows the same
                    // window.
                    m_InboundMessagePreviewForm.Hide();
                }
                if (Settings.Default.ShowNotifications)
                {
                    // Shown only when the ShowNotifications user setting is on.
                    MessageDialog.ShowInformation(lblTop.Text,
                        string.Format(Resources.SessionFinished, lblConnection.Text, lblState.Text), true, Settings.Default.NotificationTime);
                }
            }
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            if (m_SessionState != null)
            {
                // Stops the session named by the endpoint and account IDs of the latest state;
                // Stop stays enabled until an inactive state arrives.
                m_ifCommsDAO.StopSession(m_SessionState.EndPointID, m_SessionState.AccountID);
            }
            else
            {
                // Before any state has arrived there are no IDs, so 0 and an empty string are
                // sent.
                m_ifCommsDAO.StopSession(0, string.Empty);
            }
        }

        private void btnPreview_Click(object sender, EventArgs e)
        {
            // One preview window for the panel's life: closing it only hides it.
            if (m_InboundMessagePreviewForm == null)
            {
                m_InboundMessagePreviewForm = new InboundMessagePreviewForm(m_ifCommsDAO);
            }
            m_InboundMessagePreviewForm.Show();
            m_InboundMessagePreviewForm.BringToFront();
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            FirePanelChangeEvent(PanelType.DataTransferPanel);
        }

        #endregion

        #region Component Designer generated code

        private IContainer components = null;
        private Label lblTop;
        private PictureBox pbTop;
        private Label lblConnectionCaption;
        private Label lblConnection;
        private Label lblStateCaption;
        private Label lblState;
        private Label lblSent;
        private ProgressBar pbSent;
        private Label lblReceived;
        private ProgressBar pbReceived;
        private ListBox lbLog;
        private Button btnStop;
        private Button btnPreview;
        private Button btnBack;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The preview window is not held in components, so it is disposed here.
                if (m_InboundMessagePreviewForm != null)
                {
                    m_InboundMessagePreviewForm.Dispose();
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // A new delegate for the same method and instance compares equal, so each -= removes
            // the handler attached in StartSession, and the DAO stops calling into the disposed
            // panel.
            if (disposing && m_bEventsCreated)
            {
                m_ifCommsDAO.OnSessionStateEvent -= new SessionStateEventHandler(m_ifCommsDAO_OnSessionStateEvent);
                m_ifCommsDAO.OnProgressEvent -= new SessionProgressEventHandler(m_ifCommsDAO_OnProgressEvent);
                m_ifCommsDAO.OnSessionLoggingEvent -= new SessionLoggingEventHandler(m_ifCommsDAO_OnSessionLoggingEvent);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// pnlTop and epErrors are not declared in this class, so they come from EncoreMainPanel.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTop = new System.Windows.Forms.Label();
            this.pbTop = new System.Windows.Forms.PictureBox();
            this.lblConnectionCaption = new System.Windows.Forms.Label();
            this.lblConnection = new System.Windows.Forms.Label();
            this.lblStateCaption = new System.Windows.Forms.Label();
            this.lblState = new System.Windows.Forms.Label();
            this.lblSent = new System.Windows.Forms.Label();
            this.pbSent = new System.Windows.Forms.ProgressBar();
            this.lblReceived = new System.Windows.Forms.Label();
            this.pbReceived = new System.Windows.Forms.ProgressBar();
            this.lbLog = new System.Windows.Forms.ListBox();
            this.btnStop = new System.Windows.Forms.Button();
            this.btnPreview = new System.Windows.Forms.Button();
            this.btnBack = new System.Windows.Forms.Button();
            this.pnlTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbTop)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.lblTop);
            this.pnlTop.Controls.Add(this.pbTop);
            // 
            // lblTop
            // 
            this.lblTop.AutoSize = true;
            this.lblTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F);
            this.lblTop.Location = new System.Drawing.Point(80, 24);
            this.lblTop.Name = "lblTop";
            this.lblTop.TabIndex = 1;
            this.lblTop.Text = "Data Transfer";
            // 
            // pbTop
            // 
            this.pbTop.BackgroundImage = global::EncoreClientDashboard.Properties.Resources.satellite_dish_64;
            this.pbTop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pbTop.Location = new System.Drawing.Point(8, 8);
            this.pbTop.Name = "pbTop";
            this.pbTop.Size = new System.Drawing.Size(64, 64);
            this.pbTop.TabIndex = 0;
            this.pbTop.TabStop = false;
            // 
            // lblConnectionCaption
            // 
            this.lblConnectionCaption.AutoSize = true;
            this.lblConnectionCaption.Location = new System.Drawing.Point(20, 100);
            this.lblConnectionCaption.Name = "lblConnectionCaption";
            this.lblConnectionCaption.TabIndex = 1;
            this.lblConnectionCaption.Text = "Connection:";
            // 
            // lblConnection
            // 
            this.lblConnection.AutoSize = true;
            this.lblConnection.Location = new System.Drawing.Point(120, 100);
            this.lblConnection.Name = "lblConnection";
            this.lblConnection.TabIndex = 2;
            // 
            // lblStateCaption
            // 
            this.lblStateCaption.AutoSize = true;
            this.lblStateCaption.Location = new System.Drawing.Point(20, 125);
            this.lblStateCaption.Name = "lblStateCaption";
            this.lblStateCaption.TabIndex = 3;
            this.lblStateCaption.Text = "State:";
            // 
            // lblState
            // 
            this.lblState.AutoSize = true;
            this.lblState.Location = new System.Drawing.Point(120, 125);
            this.lblState.Name = "lblState";
            this.lblState.TabIndex = 4;
            // 
            // lblSent
            // 
            this.lblSent.AutoSize = true;
            this.lblSent.Location = new System.Drawing.Point(20, 155);
            this.lblSent.Name = "lblSent";
            this.lblSent.TabIndex = 5;
            this.lblSent.Text = "Sent:";
            // 
            // pbSent
            // 
            this.pbSent.Location = new System.Drawing.Point(120, 150);
            this.pbSent.Name = "pbSent";
            this.pbSent.Size = new System.Drawing.Size(400, 23);
            this.pbSent.TabIndex = 6;
            // 
            // lblReceived
            // 
            this.lblReceived.AutoSize = true;
            this.lblReceived.Location = new System.Drawing.Point(20, 185);
            this.lblReceived.Name = "lblReceived";
            this.lblReceived.TabIndex = 7;
            this.lblReceived.Text = "Received:";
            // 
            // pbReceived
            // 
            this.pbReceived.Location = new System.Drawing.Point(120, 180);
            this.pbReceived.Name = "pbReceived";
            this.pbReceived.Size = new System.Drawing.Size(400, 23);
            this.pbReceived.TabIndex = 8;
            // 
            // lbLog
            // 
            this.lbLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbLog.IntegralHeight = false;
            this.lbLog.Location = new System.Drawing.Point(20, 215);
            this.lbLog.Name = "lbLog";
            this.lbLog.Size = new System.Drawing.Size(984, 490);
            this.lbLog.TabIndex = 9;
            // 
            // btnStop
            // 
            this.btnStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStop.Enabled = false;
            this.btnStop.Location = new System.Drawing.Point(767, 720);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(75, 30);
            this.btnStop.TabIndex = 10;
            this.btnStop.Text = "&Stop";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // btnPreview
            // 
            this.btnPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPreview.Enabled = false;
            this.btnPreview.Location = new System.Drawing.Point(848, 720);
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.Size = new System.Drawing.Size(75, 30);
            this.btnPreview.TabIndex = 11;
            this.btnPreview.Text = "&Preview";
            this.btnPreview.UseVisualStyleBackColor = true;
            this.btnPreview.Click += new System.EventHandler(this.btnPreview_Click);
            // 
            // btnBack
            // 
            this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBack.Location = new System.Drawing.Point(929, 720);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(75, 30);
            this.btnBack.TabIndex = 12;
            this.btnBack.Text = "&Back";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // DataTransferActivePanel
            // 
            this.Controls.Add(this.lblConnectionCaption);
            this.Controls.Add(this.lblConnection);
            this.Controls.Add(this.lblStateCaption);
            this.Controls.Add(this.lblState);
            this.Controls.Add(this.lblSent);
            this.Controls.Add(this.pbSent);
            this.Controls.Add(this.lblReceived);
            this.Controls.Add(this.pbReceived);
            this.Controls.Add(this.lbLog);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.btnPreview);
            this.Controls.Add(this.btnBack);
            this.Name = "DataTransferActivePanel";
            this.Size = new System.Drawing.Size(1024, 768);
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbTop)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
