/*
 * Shows the users from a user-data DAO in a list view and lets the operator create, edit, delete,
 * import and reset passwords from a toolbar and a context menu. On load it fetches the licence
 * once, shows the import button according to the temporary-accounts setting, fills the list and
 * subscribes to DAO events. Those events are marshalled to the UI thread and rebuild the whole
 * list, after which EnableControls recomputes the button states against the licence's user cap.
 * Both DAO setters must be called before the panel loads, because Load and every handler use them
 * without null checks.
 */
namespace EncoreClientDashboard.Panels
{
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Linq;
  using System.Windows.Forms;
  using System.Collections.Generic;

  using EncoreClientLibrary.Interfaces;
  using EncoreClientLibrary.Types;
  using EncoreClientDashboard;
  using EncoreClientDashboard.Forms;
  using EncoreControls;
  using EncoreUtils;
  using System.Collections.Concurrent;

  public class UserPanel : EncoreSettingsPanel
  {

    /// <summary>
    /// Both the key and the header text of the Expiry column, which RefreshListView adds or removes
    /// at run time and finds again by this key.
    /// </summary>
    private const string EXPIRY = "Expiry";

    private IUserDataDAO m_ifUserDataDAO;
    private IMailSettingsDAO m_ifMailSettingsDAO;
    /// <summary>
    /// When true, EnableControls and the context menu disable New, Edit and Delete.
    /// </summary>
    private bool _importing;

    private IContainer components;
    private ToolStrip tsMenu;
    private ToolStripButton tsbNew;
    private ToolStripButton tsbEdit;
    private ToolStripButton tsbDelete;
    private EncoreListView elvUsers;
    private ColumnHeader chUsername;
    private ColumnHeader chDisplayName;
    private ColumnHeader chPrimaryEmail;
    private ContextMenuStrip cmsListView;
    private ToolStripMenuItem tsmiNewUser;
    private ToolStripMenuItem tsmiEditUser;
    private ToolStripMenuItem tsmiDeleteUser;
    private ColumnHeader chGateway;
    private ColumnHeader chPolicy;
    private ToolStripSeparator toolStripMenuItem1;
    private ToolStripMenuItem tsmiRefresh;
    private ToolStripButton tsbImport;
    private OpenFileDialog ofgImport;
    private ToolStripProgressBar importProgress;
    private ToolStripLabel progressLabel;
    private ToolStripMenuItem resetPasswordMenuItem;
    private ColumnHeader lockedOutColumnHeader;

    public IUserDataDAO IFUserDataDAO
    {
      set
      {
        m_ifUserDataDAO = value;
      }
    }

    public IMailSettingsDAO IFMailSettingsDAO
    {
      set
      {
        m_ifMailSettingsDAO = value;
      }
    }

    public UserPanel()
    {
      this.InitializeComponent();
    }

    public void PublicRefreshListView()
    {
      RefreshListView();
    }
    /// <summary>
    /// Rebuilds every row rather than updating rows in place. The selection is restored by matching
    /// username text, so a renamed or deleted user leaves nothing selected.
    /// </summary>
    private void RefreshListView()
    {
      bool expiryEnabled = m_ifMailSettingsDAO.GetTemporaryAccountsEnabled();

      // preserve the selection across the refresh
      string selectedUser = string.Empty;
      if (elvUsers.SelectedItems.Count == 1)
      {
        selectedUser = elvUsers.SelectedItems[0].Text;
      }

      elvUsers.Items.Clear();

      // The two checks make the column toggle idempotent: after each refresh there is exactly one
      // Expiry column when temporary accounts are enabled and none otherwise.
      if (elvUsers.Columns.ContainsKey(EXPIRY) && expiryEnabled == false)
      {
        elvUsers.Columns.RemoveByKey(EXPIRY);
      }

      if (expiryEnabled && elvUsers.Columns.ContainsKey(EXPIRY) == false)
      {
        elvUsers.Columns.Add(EXPIRY, EXPIRY, 100);
      }

      // populate the list
      foreach (UserData ud in m_ifUserDataDAO.UserList)
      {
        // Subitems are added in column order (username, display name, locked out, email, gateway,
        // policy, then expiry), so any reordering here must match the columns.
        ListViewItem lvi = new(ud.UserName);
        lvi.SubItems.Add(ud.DisplayName);
        lvi.SubItems.Add(ud.LockedOut.AsYesNo());

        if (ud.PrimaryEmail != string.Empty)
        {
          lvi.SubItems.Add(ud.PrimaryEmail);
        }
        else
        {
          lvi.SubItems.Add(Properties.Resources.NoPrimaryEmail);
        }

        // gateways
        string gateway = Properties.Resources.DefaultString;
        // An IDGateway of zero or less keeps the default text and skips the lookup.
        if (ud.IDGateway > 0) gateway = m_ifUserDataDAO.GatewayList.FindByID(ud.IDGateway).GatewayName;

        lvi.SubItems.Add(gateway);

        // Policy
        string policy = Properties.Resources.DefaultString;
        // Any failure of the policy lookup, not only a missing ID, shows <SYSTEM>.
        try
        {
          policy = m_ifUserDataDAO.PolicyList.FindByID(ud.IDPolicy).PolicyName;
        }
        catch
        {
          policy = "<SYSTEM>";
        }
        lvi.SubItems.Add(policy);

        if (expiryEnabled)
        {
          string exString = "<NEVER>";
          // A permanent user, or a temporary one whose ExpiryDate is still DateTime.MinValue,
          // shows <NEVER>.
          if (ud.Temporary && ud.ExpiryDate > DateTime.MinValue)
          {
            exString = string.Format("{0:yyyy-MM-dd}", ud.ExpiryDate);
          }
          lvi.SubItems.Add(exString);
        }

        lvi.Tag = ud;
        
        // The item is marked selected before it is added, so the restored selection survives the
        // clear above.
        if (ud.UserName == selectedUser) lvi.Selected = true;
        elvUsers.Items.Add(lvi);
      }

      // Runs after the rows are added because it reads the selection count and the user list.
      this.EnableControls();
      elvUsers.ResizeColumns();
    }

    private void UserPanel_Load(object sender, EventArgs e)
    {
      if (DesignMode == false)
      {
        // The licence is fetched on the first load only; EnableControls and the context menu read
        // it, so neither can run before this.
        if (currentLicense == null) // only do this once
        {
          currentLicense = m_ifMailSettingsDAO.GetLicence();
        }

        tsbImport.Visible = m_ifMailSettingsDAO.GetTemporaryAccountsEnabled();
        RefreshListView();

        // Subscribing here instead of in the constructor is required because the DAOs are assigned
        // only after construction.
        m_ifUserDataDAO.OnUserDataEvent += new EncoreUserDataEventHandler(this.m_IFUserData_OnUserDataEvent);
        m_ifUserDataDAO.OnPolicyEvent += new PolicyEventHandler(this.m_IFUserData_OnPolicyEvent);

        m_ifMailSettingsDAO.OnSettingsUpdated += M_ifMailSettingsDAO_OnSettingsUpdated;
      }
    }

    private void M_ifMailSettingsDAO_OnSettingsUpdated(object? sender, EventArgs e)
    {
      // Invoke runs the visibility change on the control's UI thread, whichever thread raised the
      // settings event.
      this.Invoke((MethodInvoker) (() => 
      { 
        tsbImport.Visible = m_ifMailSettingsDAO.GetTemporaryAccountsEnabled();
      }));
    }

    /// <summary>
    /// Returns null unless exactly one row is selected and its Tag holds a UserData.
    /// </summary>
    private UserData? SelectedUserData
    {
      get
      {
        UserData? ud = null;

        if (elvUsers.SelectedItems.Count == 1)
        {
          ListViewItem l = elvUsers.SelectedItems[0];
          if (l != null) ud = l.Tag as UserData;
        }

        return ud;
      }
    }

    // WCF events to IF User
    private void m_IFUserData_OnUserDataEvent(object sender, EncoreUserDataEventArgs e)
    {
      // Invoke blocks the raising thread until the list refresh has finished on the UI thread.
      this.Invoke(new MethodInvoker(() => { OnUserDataEvent(e); }));
    }
    private void m_IFUserData_OnPolicyEvent(object? sender, PolicyEventArgs e)
    {
      this.Invoke(new MethodInvoker(() => { OnPolicyDataEvent(e); }));
    }

    private void OnUserDataEvent(EncoreUserDataEventArgs e)
    {
      using (TraceLogger.LogEntryExit(5, "UserPanel::OnUserDataEvent"))
      {
        RefreshListView();
      }
    }
    private void OnPolicyDataEvent(PolicyEventArgs e)
    {
      using (TraceLogger.LogEntryExit(5, "UserPanel::OnPolicyDataEvent()"))
      {
        RefreshListView();
      }
    }

    private void EnableControls()
    {
      bool juSelected = ((elvUsers.SelectedItems.Count == 1) && (!_importing));

      bool maxedOut = false;
      // A MaxUsers of 0 means no cap. With MaxUsers 10 and ten non-system users, maxedOut is true
      // and New is disabled; system users never count.
      if (currentLicense.MaxUsers != 0)
      {
        int c = 0;
        foreach (UserData userData in m_ifUserDataDAO.UserList)
        {
          if (!userData.SystemUser) c++;
        }
        maxedOut = currentLicense.MaxUsers <= c;
      }

      tsbNew.Enabled = (!_importing) & (!maxedOut);
      if (maxedOut)
      {
        tsbNew.ToolTipText = "Max Users reached";
      }
      else
      {
        tsbNew.ToolTipText = "New";
      }
      tsbEdit.Enabled = juSelected;
      tsbDelete.Enabled = juSelected;

    }

    private void encoreListView1_SelectedIndexChanged(object sender, EventArgs e)
    {
      EnableControls();
    }

    private void cmsListView_Opening(object sender, CancelEventArgs e)
    {
      bool systemUserSelected = false;
      bool temporarySelected = false;
      bool maxUsersReached = false;

      UserData selectedItem = this.SelectedUserData;

      if (currentLicense.MaxUsers > 0)
      {
        // Uses the same count of non-system users as EnableControls.
        int c = m_ifUserDataDAO.UserList.Count(userData => !userData.SystemUser);
        maxUsersReached = currentLicense.MaxUsers <= c;
      }

      if (selectedItem != null)
      {
        // The flag is true when the selected user is not a system user, so Edit and Delete are
        // enabled only for such users.
        systemUserSelected = !selectedItem.SystemUser;
        temporarySelected = selectedItem.Temporary;
      }

      tsmiNewUser.Enabled = (!maxUsersReached) && !_importing;
      tsmiEditUser.Enabled = systemUserSelected && !_importing;
      tsmiDeleteUser.Enabled = systemUserSelected && !_importing;
      // Reset Password appears only for a temporary, non-system user.
      resetPasswordMenuItem.Visible = systemUserSelected && temporarySelected;
    }
    private void NewUser_Handler(object sender, EventArgs e)
    {
      // Allowed below 100 rows, or always when temporary accounts are enabled. For example, with
      // 100 rows and temporary accounts off, a warning is shown instead. Nothing here refreshes
      // the list after the dialog closes.
      if (elvUsers.Items.Count < 100 || m_ifMailSettingsDAO.GetTemporaryAccountsEnabled())
      {
        using (UserDataEditForm f = new(m_ifUserDataDAO, m_ifMailSettingsDAO))
        {
          f.ShowDialog();
        }
      }
      else
      {
        HelperUtils.WarningDialog(Properties.Resources.UserLimit);
      }
    }

    private void EditUser_Handler(object sender, EventArgs e)
    {
      UserData? ud = this.SelectedUserData;
      if (ud != null && !ud.SystemUser)
      {
        using (UserDataEditForm f = new(m_ifUserDataDAO, m_ifMailSettingsDAO, ud))
        {
          f.ShowDialog();
        }
      }
    }

    private void DeleteUser_Handler(object sender, EventArgs e)
    {
      UserData? ud = this.SelectedUserData;
      if (ud != null && !ud.SystemUser)
      {
        // The default user is rejected before the confirmation dialog is shown.
        if (m_ifMailSettingsDAO.GetDefaultUserName() == ud.UserName)
        {
          HelperUtils.WarningDialog(Properties.Resources.CannotDeleteDefaultUser);
          return;
        }

        if (HelperUtils.ConfirmationDialog(string.Format(HelperStrings.ConfirmDeleteUser, ud.UserName), Properties.Resources.PleaseConfirmCaption))
        {
          m_ifUserDataDAO.DeleteUser(ud);
        }
      }
    }


    private void tsmiRefresh_Click(object sender, EventArgs e)
    {
      RefreshListView();
    }


    private void tsbImport_Click(object sender, EventArgs e)
    {
      using (UserImport uif = new(m_ifUserDataDAO, m_ifMailSettingsDAO))
      {
        uif.ShowDialog();
      }
    }

    private void resetPasswordMenuItem_Click(object sender, EventArgs e)
    {
      UserData? ud = this.SelectedUserData;
      if (ud != null)
      {
        if (HelperUtils.ConfirmationDialog("Please confirm you wish to reset the password for the following user " + ud.UserName))
        {
          // The new password is saved and then shown once in the info dialog.
          ud.Password = HelperUtils.GeneratePassword(6);
          m_ifUserDataDAO.SaveUser(ud);
          HelperUtils.InfoDialog("Password changed for " + ud.UserName + " to " + ud.Password);
        }
      }
    }

    /// <summary>
    /// Removes the handlers added in Load so the DAOs stop invoking into a disposed control.
    /// Removing via a new delegate works because delegates compare equal by target and method.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (m_ifUserDataDAO != null)
        {
          m_ifUserDataDAO.OnUserDataEvent -= new EncoreUserDataEventHandler(this.m_IFUserData_OnUserDataEvent);
          m_ifUserDataDAO.OnPolicyEvent -= new PolicyEventHandler(this.m_IFUserData_OnPolicyEvent);
        }
        if (m_ifMailSettingsDAO is IDataSync dataSync)
        {
          dataSync.OnSettingsUpdated -= M_ifMailSettingsDAO_OnSettingsUpdated;
        }
      }
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the layout. The toolbar and the menu share the same New, Edit and Delete handlers, a
    /// double-click edits, F5 refreshes, and the Opening event recomputes the menu's states each
    /// time it opens.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserPanel));
      this.tsMenu = new System.Windows.Forms.ToolStrip();
      this.tsbNew = new System.Windows.Forms.ToolStripButton();
      this.tsbEdit = new System.Windows.Forms.ToolStripButton();
      this.tsbDelete = new System.Windows.Forms.ToolStripButton();
      this.tsbImport = new System.Windows.Forms.ToolStripButton();
      this.importProgress = new System.Windows.Forms.ToolStripProgressBar();
      this.progressLabel = new System.Windows.Forms.ToolStripLabel();
      this.elvUsers = new EncoreControls.EncoreListView();
      this.chUsername = new System.Windows.Forms.ColumnHeader();
      this.chDisplayName = new System.Windows.Forms.ColumnHeader();
      this.lockedOutColumnHeader = new System.Windows.Forms.ColumnHeader();
      this.chPrimaryEmail = new System.Windows.Forms.ColumnHeader();
      this.chGateway = new System.Windows.Forms.ColumnHeader();
      this.chPolicy = new System.Windows.Forms.ColumnHeader();
      this.cmsListView = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.tsmiNewUser = new System.Windows.Forms.ToolStripMenuItem();
      this.tsmiEditUser = new System.Windows.Forms.ToolStripMenuItem();
      this.tsmiDeleteUser = new System.Windows.Forms.ToolStripMenuItem();
      this.resetPasswordMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
      this.tsmiRefresh = new System.Windows.Forms.ToolStripMenuItem();
      this.ofgImport = new System.Windows.Forms.OpenFileDialog();
      ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
      this.tsMenu.SuspendLayout();
      this.cmsListView.SuspendLayout();
      this.SuspendLayout();
      // 
      // tsMenu
      // 
      this.tsMenu.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.tsMenu.ImageScalingSize = new System.Drawing.Size(32, 32);
      this.tsMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbNew,
            this.tsbEdit,
            this.tsbDelete,
            this.tsbImport,
            this.importProgress,
            this.progressLabel});
      this.tsMenu.Location = new System.Drawing.Point(0, 0);
      this.tsMenu.Name = "tsMenu";
      this.tsMenu.Size = new System.Drawing.Size(640, 39);
      this.tsMenu.TabIndex = 0;
      this.tsMenu.Text = "tsUsers";
      // 
      // tsbNew
      // 
      this.tsbNew.Image = ((System.Drawing.Image)(resources.GetObject("tsbNew.Image")));
      this.tsbNew.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.tsbNew.Name = "tsbNew";
      this.tsbNew.Size = new System.Drawing.Size(67, 36);
      this.tsbNew.Text = "&New";
      this.tsbNew.Click += new System.EventHandler(this.NewUser_Handler);
      // 
      // tsbEdit
      // 
      this.tsbEdit.Image = ((System.Drawing.Image)(resources.GetObject("tsbEdit.Image")));
      this.tsbEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.tsbEdit.Name = "tsbEdit";
      this.tsbEdit.Size = new System.Drawing.Size(63, 36);
      this.tsbEdit.Text = "&Edit";
      this.tsbEdit.Click += new System.EventHandler(this.EditUser_Handler);
      // 
      // tsbDelete
      // 
      this.tsbDelete.Image = ((System.Drawing.Image)(resources.GetObject("tsbDelete.Image")));
      this.tsbDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.tsbDelete.Name = "tsbDelete";
      this.tsbDelete.Size = new System.Drawing.Size(76, 36);
      this.tsbDelete.Text = "&Delete";
      this.tsbDelete.Click += new System.EventHandler(this.DeleteUser_Handler);
      // 
      // tsbImport
      // 
      this.tsbImport.Image = ((System.Drawing.Image)(resources.GetObject("tsbImport.Image")));
      this.tsbImport.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.tsbImport.Name = "tsbImport";
      this.tsbImport.Size = new System.Drawing.Size(79, 36);
      this.tsbImport.Text = "Import Personal Accounts";
      this.tsbImport.ToolTipText = "Import";
      this.tsbImport.Visible = false;
      this.tsbImport.Click += new System.EventHandler(this.tsbImport_Click);
      // 
      // importProgress
      // 
      this.importProgress.Name = "importProgress";
      this.importProgress.Size = new System.Drawing.Size(100, 36);
      this.importProgress.Visible = false;
      // 
      // progressLabel
      // 
      this.progressLabel.Name = "progressLabel";
      this.progressLabel.Size = new System.Drawing.Size(103, 36);
      this.progressLabel.Text = "Processing Import";
      this.progressLabel.Visible = false;
      // 
      // elvUsers
      // 
      this.elvUsers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.elvUsers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chUsername,
            this.chDisplayName,
            this.lockedOutColumnHeader,
            this.chPrimaryEmail,
            this.chGateway,
            this.chPolicy});
      this.elvUsers.ContextMenuStrip = this.cmsListView;
      this.elvUsers.FullRowSelect = true;
      this.elvUsers.HideSelection = false;
      this.elvUsers.Location = new System.Drawing.Point(3, 42);
      this.elvUsers.MultiSelect = false;
      this.elvUsers.Name = "elvUsers";
      this.elvUsers.Size = new System.Drawing.Size(634, 355);
      this.elvUsers.SortColumn = 0;
      this.elvUsers.Sorting = System.Windows.Forms.SortOrder.Ascending;
      this.elvUsers.TabIndex = 1;
      this.elvUsers.UseCompatibleStateImageBehavior = false;
      this.elvUsers.View = System.Windows.Forms.View.Details;
      this.elvUsers.SelectedIndexChanged += new System.EventHandler(this.encoreListView1_SelectedIndexChanged);
      this.elvUsers.DoubleClick += new System.EventHandler(this.EditUser_Handler);
      // 
      // chUsername
      // 
      this.chUsername.Text = "Username";
      this.chUsername.Width = 75;
      // 
      // chDisplayName
      // 
      this.chDisplayName.Text = "Display Name";
      this.chDisplayName.Width = 80;
      // 
      // lockedOutColumnHeader
      // 
      this.lockedOutColumnHeader.Text = "Locked Out";
      this.lockedOutColumnHeader.Width = 75;
      // 
      // chPrimaryEmail
      // 
      this.chPrimaryEmail.Text = "Primary Email";
      this.chPrimaryEmail.Width = 80;
      // 
      // chGateway
      // 
      this.chGateway.Text = "Gateway";
      // 
      // chPolicy
      // 
      this.chPolicy.Text = "Policy";
      // 
      // cmsListView
      // 
      this.cmsListView.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiNewUser,
            this.tsmiEditUser,
            this.tsmiDeleteUser,
            this.resetPasswordMenuItem,
            this.toolStripMenuItem1,
            this.tsmiRefresh});
      this.cmsListView.Name = "cmsListView";
      this.cmsListView.Size = new System.Drawing.Size(156, 120);
      this.cmsListView.Opening += new System.ComponentModel.CancelEventHandler(this.cmsListView_Opening);
      // 
      // tsmiNewUser
      // 
      this.tsmiNewUser.Image = ((System.Drawing.Image)(resources.GetObject("tsmiNewUser.Image")));
      this.tsmiNewUser.Name = "tsmiNewUser";
      this.tsmiNewUser.Size = new System.Drawing.Size(155, 22);
      this.tsmiNewUser.Text = "&New User";
      this.tsmiNewUser.Click += new System.EventHandler(this.NewUser_Handler);
      // 
      // tsmiEditUser
      // 
      this.tsmiEditUser.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
      this.tsmiEditUser.Image = ((System.Drawing.Image)(resources.GetObject("tsmiEditUser.Image")));
      this.tsmiEditUser.Name = "tsmiEditUser";
      this.tsmiEditUser.Size = new System.Drawing.Size(155, 22);
      this.tsmiEditUser.Text = "&Edit User";
      this.tsmiEditUser.Click += new System.EventHandler(this.EditUser_Handler);
      // 
      // tsmiDeleteUser
      // 
      this.tsmiDeleteUser.Image = ((System.Drawing.Image)(resources.GetObject("tsmiDeleteUser.Image")));
      this.tsmiDeleteUser.Name = "tsmiDeleteUser";
      this.tsmiDeleteUser.Size = new System.Drawing.Size(155, 22);
      this.tsmiDeleteUser.Text = "&Delete User";
      this.tsmiDeleteUser.Click += new System.EventHandler(this.DeleteUser_Handler);
      // 
      // resetPasswordMenuItem
      // 
      this.resetPasswordMenuItem.Name = "resetPasswordMenuItem";
      this.resetPasswordMenuItem.Size = new System.Drawing.Size(155, 22);
      this.resetPasswordMenuItem.Text = "Reset Password";
      this.resetPasswordMenuItem.Visible = false;
      this.resetPasswordMenuItem.Click += new System.EventHandler(this.resetPasswordMenuItem_Click);
      // 
      // toolStripMenuItem1
      // 
      this.toolStripMenuItem1.Name = "toolStripMenuItem1";
      this.toolStripMenuItem1.Size = new System.Drawing.Size(152, 6);
      // 
      // tsmiRefresh
      // 
      this.tsmiRefresh.Name = "tsmiRefresh";
      this.tsmiRefresh.ShortcutKeys = System.Windows.Forms.Keys.F5;
      this.tsmiRefresh.Size = new System.Drawing.Size(155, 22);
      this.tsmiRefresh.Text = "Refresh";
      this.tsmiRefresh.Click += new System.EventHandler(this.tsmiRefresh_Click);
      // 
      // ofgImport
      // 
      this.ofgImport.Filter = "CSV files|*.csv";
      // 
      // UserPanel
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.Controls.Add(this.elvUsers);
      this.Controls.Add(this.tsMenu);
      this.Name = "UserPanel";
      this.Load += new System.EventHandler(this.UserPanel_Load);
      ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
      this.tsMenu.ResumeLayout(false);
      this.tsMenu.PerformLayout();
      this.cmsListView.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
