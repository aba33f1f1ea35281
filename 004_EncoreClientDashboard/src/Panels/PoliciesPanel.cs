/*
 * Shows each policy from the user data object as a list row with yes/no columns for remote comms,
 * configuration and external email, and passes the selected policy to the editor or deletes it.
 * Each time the page becomes visible the list is rebuilt. The first time, the page also subscribes
 * to the policy event, whose handler rebuilds the list on the UI thread, and Dispose detaches that
 * handler. Both data objects come in through write-only properties and must be set before the page
 * is first shown. The dialogs never reload the list themselves.
 */
using EncoreClientDashboard.Forms;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreControls;
using EncoreUtils;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace EncoreClientDashboard.Panels
{
    /// <summary>
    /// Settings page listing the user policies; New, Edit and Copy open the policy editor.
    /// </summary>
    public class PoliciesPanel : EncoreSettingsPanel
    {
        #region Fields

        /// <summary>
        /// Null until the settings panel sets them; RefreshListView and Delete_Handler use
        /// m_ifUserDataDAO without a null check.
        /// </summary>
        private IUserDataDAO m_ifUserDataDAO;
        private IMailSettingsDAO m_ifMailSettingsDAO;

        /// <summary>
        /// True once DataEvent is attached, so later shows add no second handler, and Dispose
        /// detaches only when it is set.
        /// </summary>
        private bool m_bEventsCreated = false;

        #endregion

        #region Properties

        /// <summary>
        /// Set by the settings panel before this page is shown.
        /// </summary>
        public IUserDataDAO UserDataDAO { set { m_ifUserDataDAO = value; } }
        public IMailSettingsDAO MailSettingsDAO { set { m_ifMailSettingsDAO = value; } }

        #endregion

        #region Construction

        public PoliciesPanel()
        {
            InitializeComponent();
        }

        #endregion

        #region Private Functions

        private void PoliciesPanel_VisibleChanged(object sender, EventArgs e)
        {
            // The DesignMode test keeps the designer away from the unset data object. Hiding the
            // page does nothing, so the rows stay as they were while the page is hidden.
            if (!DesignMode && Visible)
            {
                RefreshListView();
                // Subscribed once, after the first fill, so an event never arrives before the
                // list exists.
                if (!m_bEventsCreated)
                {
                    m_ifUserDataDAO.OnPolicyEvent += new PolicyEventHandler(DataEvent);

                    m_bEventsCreated = true;
                }
            }
        }

        /// <summary>
        /// Null whenever the tag it reads is missing or not a Policy, because the as cast yields
        /// null instead of throwing.
        /// </summary>
        private Policy SelectedPolicy
        {
            get { return elvPolicies.SelectedItemTag as Policy; }
        }

        private void RefreshListView()
        {
            // Read before Clear, which drops the selection along with the rows. Rows are matched
            // back by UniqueID, not by reference, so the policy stays selected even if the list
            // hands back new objects.
            Policy selected = SelectedPolicy;
            elvPolicies.Items.Clear();
            foreach (Policy policy in m_ifUserDataDAO.PolicyList)
            {
                ListViewItem item = new ListViewItem(policy.PolicyName);
                item.SubItems.Add(HelperStrings.AsYesNo(policy.RemoteCommsAllowed));
                item.SubItems.Add(HelperStrings.AsYesNo(policy.ConfigurationAllowed));
                item.SubItems.Add(HelperStrings.AsYesNo(policy.ExternalEmailAllowed));

                item.Tag = policy;
                item.Selected = (selected != null && selected.UniqueID == policy.UniqueID);
                elvPolicies.Items.Add(item);
            }
            // Sets the buttons from the restored selection. For example, if the selected policy
            // was deleted, no row is selected and Edit, Copy and Delete turn off.
            EnableControls();
            elvPolicies.ResizeColumns();
        }

        private void EnableControls()
        {
            // Needs exactly one row: both no rows and a multi-row selection disable the three
            // buttons, while New and Refresh stay on.
            bool bEnable = (elvPolicies.SelectedItems.Count == 1);
            tsbEdit.Enabled = bEnable;
            tsbCopy.Enabled = bEnable;
            tsbDelete.Enabled = bEnable;
        }

        private void DataEvent(object sender, EventArgs e)
        {
            // Raised off the UI thread by the data object.
            this.Invoke(new MethodInvoker(() => RefreshListView()));
        }

        #region Event handlers

        /// <summary>
        /// Nothing here reloads the list after the dialog closes; a saved policy appears when the
        /// policy event fires or Refresh is pressed.
        /// </summary>
        private void New_Handler(object sender, EventArgs e)
        {
            using (PolicyEditForm frm = new PolicyEditForm(m_ifUserDataDAO, m_ifMailSettingsDAO))
            {
                frm.ShowDialog();
            }
        }

        /// <summary>
        /// Also wired to double-clicking the list, so the null check covers a double-click with no
        /// row selected.
        /// </summary>
        private void Edit_Handler(object sender, EventArgs e)
        {
            Policy policy = SelectedPolicy;
            if (policy != null)
            {
                using (PolicyEditForm frm = new PolicyEditForm(m_ifUserDataDAO, m_ifMailSettingsDAO, policy, false))
                {
                    frm.ShowDialog();
                }
            }
        }

        private void Copy_Handler(object sender, EventArgs e)
        {
            Policy policy = SelectedPolicy;
            if (policy != null)
            {
                // Same call as Edit except that the final flag is true; what that flag changes is
                // up to PolicyEditForm.
                using (PolicyEditForm frm = new PolicyEditForm(m_ifUserDataDAO, m_ifMailSettingsDAO, policy, true))
                {
                    frm.ShowDialog();
                }
            }
        }

        private void Delete_Handler(object sender, EventArgs e)
        {
            Policy policy = SelectedPolicy;
            if (policy != null)
            {
                // An exception from the usage check, the dialog or the delete is only written to
                // the trace log, so a failure leaves the page unchanged and tells the user
                // nothing.
                try
                {
                    // A policy still assigned to users stays.
                    if (m_ifUserDataDAO.PolicyHasUsers(policy))
                    {
                        HelperUtils.WarningDialog(Properties.Resources.PolicyHasUsersError);
                    }
                    else if (HelperUtils.ConfirmationDialog(string.Format(Properties.Resources.ConfirmDeletePolicy, policy.PolicyName), Properties.Resources.PleaseConfirmCaption))
                    {
                        m_ifUserDataDAO.DeletePolicy(policy);
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("PoliciesPanel::Delete_Handler", ex);
                }
            }
        }

        private void Refresh_Handler(object sender, EventArgs e)
        {
            RefreshListView();
        }

        private void elvPolicies_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        #endregion

        #endregion

        #region Component Designer generated code

        private IContainer components = null;
        private ToolStrip tsMenu;
        private ToolStripButton tsbNew;
        private ToolStripButton tsbEdit;
        private ToolStripButton tsbCopy;
        private ToolStripButton tsbDelete;
        private ToolStripButton tsbRefresh;
        private EncoreListView elvPolicies;
        private ColumnHeader chName;
        private ColumnHeader chRemoteComms;
        private ColumnHeader chConfiguration;
        private ColumnHeader chExternalEmail;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && m_bEventsCreated)
            {
                // A new delegate over the same method and instance compares equal to the one
                // added, so this removes that subscription.
                m_ifUserDataDAO.OnPolicyEvent -= new PolicyEventHandler(DataEvent);
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tsMenu = new System.Windows.Forms.ToolStrip();
            this.tsbNew = new System.Windows.Forms.ToolStripButton();
            this.tsbEdit = new System.Windows.Forms.ToolStripButton();
            this.tsbCopy = new System.Windows.Forms.ToolStripButton();
            this.tsbDelete = new System.Windows.Forms.ToolStripButton();
            this.tsbRefresh = new System.Windows.Forms.ToolStripButton();
            this.elvPolicies = new EncoreControls.EncoreListView();
            this.chName = new System.Windows.Forms.ColumnHeader();
            this.chRemoteComms = new System.Windows.Forms.ColumnHeader();
            this.chConfiguration = new System.Windows.Forms.ColumnHeader();
            this.chExternalEmail = new System.Windows.Forms.ColumnHeader();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            this.tsMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // tsMenu
            // 
            this.tsMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbNew,
            this.tsbEdit,
            this.tsbCopy,
            this.tsbDelete,
            this.tsbRefresh});
            this.tsMenu.Location = new System.Drawing.Point(0, 0);
            this.tsMenu.Name = "tsMenu";
            this.tsMenu.Size = new System.Drawing.Size(600, 25);
            this.tsMenu.TabIndex = 0;
            // 
            // tsbNew
            // 
            this.tsbNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbNew.Name = "tsbNew";
            this.tsbNew.Text = "&New";
            this.tsbNew.Click += new System.EventHandler(this.New_Handler);
            // 
            // tsbEdit
            // 
            this.tsbEdit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbEdit.Name = "tsbEdit";
            this.tsbEdit.Text = "&Edit";
            this.tsbEdit.Click += new System.EventHandler(this.Edit_Handler);
            // 
            // tsbCopy
            // 
            this.tsbCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbCopy.Name = "tsbCopy";
            this.tsbCopy.Text = "&Copy";
            this.tsbCopy.Click += new System.EventHandler(this.Copy_Handler);
            // 
            // tsbDelete
            // 
            this.tsbDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbDelete.Name = "tsbDelete";
            this.tsbDelete.Text = "&Delete";
            this.tsbDelete.Click += new System.EventHandler(this.Delete_Handler);
            // 
            // tsbRefresh
            // 
            this.tsbRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbRefresh.Name = "tsbRefresh";
            this.tsbRefresh.Text = "&Refresh";
            this.tsbRefresh.Click += new System.EventHandler(this.Refresh_Handler);
            // 
            // elvPolicies
            // 
            this.elvPolicies.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chName,
            this.chRemoteComms,
            this.chConfiguration,
            this.chExternalEmail});
            this.elvPolicies.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elvPolicies.Location = new System.Drawing.Point(0, 25);
            this.elvPolicies.Name = "elvPolicies";
            this.elvPolicies.Size = new System.Drawing.Size(600, 375);
            this.elvPolicies.SortColumn = 0;
            this.elvPolicies.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.elvPolicies.TabIndex = 1;
            this.elvPolicies.UseCompatibleStateImageBehavior = false;
            this.elvPolicies.SelectedIndexChanged += new System.EventHandler(this.elvPolicies_SelectedIndexChanged);
            this.elvPolicies.DoubleClick += new System.EventHandler(this.Edit_Handler);
            // 
            // chName
            // 
            this.chName.Text = "Name";
            this.chName.Width = 200;
            // 
            // chRemoteComms
            // 
            this.chRemoteComms.Text = "Remote Comms";
            this.chRemoteComms.Width = 100;
            // 
            // chConfiguration
            // 
            this.chConfiguration.Text = "Configuration";
            this.chConfiguration.Width = 100;
            // 
            // chExternalEmail
            // 
            this.chExternalEmail.Text = "External Email";
            this.chExternalEmail.Width = 100;
            // 
            // PoliciesPanel
            // 
            this.Controls.Add(this.elvPolicies);
            this.Controls.Add(this.tsMenu);
            this.Name = "PoliciesPanel";
            this.Size = new System.Drawing.Size(600, 400);
            this.VisibleChanged += new System.EventHandler(this.PoliciesPanel_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            this.tsMenu.ResumeLayout(false);
            this.tsMenu.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
