/*
 * Displays the client's alerts in a list and lets the user create, edit, copy and delete them
 * through ClientAlertEditForm. The host injects the alert and mail-settings interfaces through the
 * write-only properties, whose setters subscribe to their change events. Those events can arrive
 * off the UI thread, so the handlers marshal back with Invoke before touching controls. The list
 * is rebuilt from GetClientAlerts on load (via HandleSettingsUpdate), on alert events, on settings
 * updates and on Refresh (F5). Edit, copy and delete buttons are enabled only while exactly one
 * row is selected.
 */
using System;
using System.Windows.Forms;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreClientDashboard.Forms;
using EncoreUtils;
using EncoreControls;

namespace EncoreClientDashboard.Panels
{
    public partial class AlertsPanel : EncoreSettingsPanel
    {
        IClientAlerts m_ifClientAlerts;
        IMailSettingsDAO m_ifMailSettingsDAO;
        IUserDataDAO m_ifUserDataDAO;
        public IClientAlerts IFClientAlerts
        {
            set
            {
                m_ifClientAlerts = value;
                // Each assignment adds a handler, so the alert interface must be set before the
                // panel loads, because RefreshListView dereferences it.
                m_ifClientAlerts.OnClientAlertEvent += new ClientAlertEventHandler(m_ifClientAlerts_OnClientAlertEvent);
            }
        }
        public IMailSettingsDAO IFMailSettingsDAO
        {
            set
            {
                m_ifMailSettingsDAO = value;
                m_ifMailSettingsDAO.OnSettingsUpdated += new EventHandler(m_ifMailSettingsDAO_OnSettingsUpdated);
            }
        }

        public IUserDataDAO IFUserDataDAO
        {
            set
            {
                m_ifUserDataDAO = value;
            }
        }
        void m_ifMailSettingsDAO_OnSettingsUpdated(object sender, EventArgs e)
        {
            // Without a window handle Invoke would throw, and a disposed panel has no controls
            // left to update, so the event is dropped.
            if (!IsHandleCreated || IsDisposed)
            {
                return;
            }
            this.Invoke((MethodInvoker)delegate
            {
                HandleSettingsUpdate();
            }
            );
        }
        void m_ifClientAlerts_OnClientAlertEvent(object sender, ClientAlertEventArgs e)
        {
            if (!IsHandleCreated || IsDisposed)
            {
                return;
            }
            this.Invoke((MethodInvoker)delegate
            {
                RefreshListView();
            }
            );
        }
        /// <summary>
        /// The label defaults to the Enabled text and only switches to Disabled when the mail
        /// settings say alerts are off. If no mail-settings interface was injected, the list is not
        /// refreshed here at all.
        /// </summary>
        private void HandleSettingsUpdate() 
        {
            string strEnabled = Properties.Resources.Enabled;
            if (m_ifMailSettingsDAO != null)
            {
                if (!m_ifMailSettingsDAO.GetEnableAlerts())
                {
                    strEnabled = Properties.Resources.Disabled;
                }
                RefreshListView();
            }
            tslAlertsEnabled.Text = strEnabled;
        }
        public AlertsPanel()
        {
            InitializeComponent();
        }
        public void PublicRefreshListView()
        {
            RefreshListView();
        }
        private void AlertsPanel_Load(object sender, EventArgs e)
        {
            if (!this.DesignMode)
            {
                HandleSettingsUpdate();
            }
        }
        private void RefreshListView()
        {
            // Rebuilds every row from scratch; clearing the items also drops any selection, which
            // is why EnableControls runs at the end.
            ClientAlerts clientAlerts = m_ifClientAlerts.GetClientAlerts();
            elvAlerts.Items.Clear();
            
            // fill the list view
            foreach (ClientAlert alert in clientAlerts)
            {
                ListViewItem lvi = new ListViewItem();
                lvi.Text = alert.AlertTypeString;
                lvi.SubItems.Add(HelperStrings.AsYesNo(alert.Enabled));
                
                // cooling off
                string strCoolingOffState = Properties.Resources.NotApplicable;
                // A cooling-off of 0 or less shows the not-applicable text, while 30 shows "30".
                if (alert.CoolingOff > 0)
                {
                    strCoolingOffState = alert.CoolingOff.ToString();
                }
                lvi.SubItems.Add(strCoolingOffState);

                // last sent
                string strLastSent = Properties.Resources.Never;
                // An unset LastSent (DateTime.MinValue) is shown as the Never text rather than as
                // the minimum date.
                if (alert.LastSent > DateTime.MinValue)
                {
                    strLastSent = alert.LastSent.ToString();
                }
                lvi.SubItems.Add(strLastSent);
                
                // save reference to the alert stucture
                lvi.Tag = alert;

                // add to the list view
                elvAlerts.Items.Add(lvi);

            }
            EnableControls();
        }
        private void EnableControls()
        {
            // All six edit, copy and delete items share one rule: they are enabled only for a
            // single selected row, and MultiSelect is off in the list.
            bool bEnable = (elvAlerts.SelectedItems.Count == 1);
            tsbEdit.Enabled = bEnable;
            tsmiEditAlert.Enabled = bEnable;
            tsbCopy.Enabled = bEnable;
            tsmiCopyAlert.Enabled = bEnable;
            tsbDelete.Enabled = bEnable;
            tsmiDeleteAlert.Enabled = bEnable;
        }
        private void New_Handler(object sender, EventArgs e)
        {
            // The panel does not rebuild the list after the dialog closes; new rows appear through
            // the alert event handler or a manual refresh.
            using (ClientAlertEditForm Form = new ClientAlertEditForm(m_ifClientAlerts, m_ifUserDataDAO))
            {
                Form.ShowDialog();
            }
        }

        private void Edit_Handler(object sender, EventArgs e)
        {
            DoEdit(false);
        }
        private void Copy_Handler(object sender, EventArgs e)
        {
            DoEdit(true);
        }

        /// <summary>
        /// Edit and copy share one form; bCreateCopy tells it whether to update the selected alert
        /// or start a new one from it.
        /// </summary>
        private void DoEdit(bool bCreateCopy)
        {
            // If no row is selected, or the tag is not a ClientAlert, the as-cast yields null and
            // no form opens.
            ClientAlert clientAlert = elvAlerts.SelectedItemTag as ClientAlert;
            if (clientAlert != null)
            {
                using (ClientAlertEditForm Form = new ClientAlertEditForm(m_ifClientAlerts, m_ifUserDataDAO, clientAlert, bCreateCopy))
                {
                    Form.ShowDialog();
                }
            }
        }

        private void Delete_Handler(object sender, EventArgs e)
        {
            ClientAlert clientAlert = elvAlerts.SelectedItemTag as ClientAlert;
            if (clientAlert != null)
            {
                if (HelperUtils.ConfirmationDialog(Properties.Resources.ConfirmDeleteAlert, Properties.Resources.PleaseConfirmCaption))
                {
                    // The list is not rebuilt here; the row goes away once the alert event or a
                    // refresh reloads the list.
                    m_ifClientAlerts.DeleteClientAlert(clientAlert);
                }
            }
        }

        private void tsmiRefresh_Click(object sender, EventArgs e)
        {
            RefreshListView();
        }

        private void elvAlerts_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

    }
}
