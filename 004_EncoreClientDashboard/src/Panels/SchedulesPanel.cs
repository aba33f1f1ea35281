/*
 * Shows the schedules held by the comms DAO as rows in a list view, with the last and next connect
 * times, and tracks whether the mail settings enable the scheduler. DAO events are passed to the
 * UI thread with Invoke and then either rebuild the whole list or patch one row's times. The New,
 * Edit, Copy and Delete actions open a ScheduleEditForm or call DeleteSchedule, but the list is
 * not rebuilt after them; the panel relies on the DAO's update event or a manual refresh. Both DAO
 * properties must be set before the panel loads, because RefreshListView uses them without null
 * checks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using EncoreUtils;                              // TraceLogger

using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Settings;
using EncoreClientLibrary.Types;

namespace EncoreClientDashboard.Panels
{
	public class SchedulesPanel : EncoreControls.EncoreSettingsPanel
	{
		#region Attributes
		private ICommsDAO m_ifCommsDAO = null;                  // CommDAO Interface
		private IMailSettingsDAO m_ifMailSettingsDAO;           // MailSettings Interface
        /// <summary>
        /// Sub-item names used as keys to find the time columns in HandleSchedulesTimesUpdateEvent;
        /// they must match the names given in RefreshListView.
        /// </summary>
        private const string m_strLastConnect = "LastConnect";
        private const string m_strNextConnect = "NextConnect";
        #endregion

        #region Public Properties

        /// <summary>
        /// Write-only; the value must be non-null, because the setter subscribes to its events at
        /// once.
        /// </summary>
        public ICommsDAO IFCommsDAO
		{
			set
			{
				m_ifCommsDAO = value;
				m_ifCommsDAO.OnSchedulesUpdateEvent += new EventHandler(m_ifCommsDAO_OnSchedulesUpdateEvent);
                m_ifCommsDAO.OnScheduleTimesUpdateEvent += new ScheduleTimesEventHandler(m_ifCommsDAO_OnScheduleTimesUpdateEvent);
            }
		}

		public IMailSettingsDAO IFMailSettingsDAO
		{
			set
			{
				m_ifMailSettingsDAO = value;
				m_ifMailSettingsDAO.OnSettingsUpdated += new EventHandler(this.m_ifMailSettingsDAO_OnSettingsUpdated);
			}
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Invoke needs a window handle, so an event raised before the handle exists or after
		/// disposal is dropped. Invoke blocks the caller until the UI thread has run the update.
		/// </summary>
		private void m_ifMailSettingsDAO_OnSettingsUpdated(object sender, System.EventArgs e)
		{
			if (!IsHandleCreated || IsDisposed)
			{
				return;
			}
			Invoke(new MethodInvoker(() =>
            {
                HandleSettingsUpdate();
            }));
		}

		/// <summary>
		/// Starts as Enabled, so with no mail DAO the label shows Enabled and the list is not
		/// rebuilt.
		/// </summary>
		private void HandleSettingsUpdate()
		{
			String strEndResult = Properties.Resources.Enabled;
			if (m_ifMailSettingsDAO != null)
			{
				if (!m_ifMailSettingsDAO.GetEnableScheduler())
				{
					strEndResult = Properties.Resources.Disabled;
				}

				RefreshListView();
			}

			tslSchedulerState.Text = strEndResult;
		}

        private void m_ifCommsDAO_OnScheduleTimesUpdateEvent(object sender, ScheduleTimesEventArgs e)
        {
            if (!IsHandleCreated || IsDisposed)
            {
                return;
            }
            Invoke(new MethodInvoker(() =>
            {
                HandleSchedulesTimesUpdateEvent(e);
            }));
        }

		private void m_ifCommsDAO_OnSchedulesUpdateEvent(object sender, System.EventArgs e)
		{
			if (!IsHandleCreated || IsDisposed)
			{
				return;
			}
			Invoke(new MethodInvoker(() =>
            {
                HandleSchedulesUpdateEvent();
            }));
		}

		#endregion

		#region Private Methods

        /// <summary>
        /// Updates one row in place, found by item key (the schedule name). MinValue shows as
        /// Unknown for both times, and MaxValue also shows as Unknown for the next time. Unlike
        /// RefreshListView, this does not check the Enabled flags, so a row reading Disabled gets a
        /// time or Unknown here.
        /// </summary>
        private void HandleSchedulesTimesUpdateEvent(ScheduleTimesEventArgs e)
        {
            using (TraceLogger.LogEntryExit(Levels.Progress, "SchedulesPanel::HandleSchedulesTimesUpdateEvent()"))
            {
                // The string indexer returns null when no item has this key, which leads to the
                // warning branch.
                ListViewItem listViewItem = elvSchedules.Items[e.EventObject.Name];
                if (listViewItem != null)
                {
                    String strLastConnect = Properties.Resources.Unknown;
                    String strNextConnect = Properties.Resources.Unknown;
                    DateTime dtLastConnect = e.EventObject.LastConnect;
                    DateTime dtNextConnect = e.EventObject.NextConnect;
                    if (dtLastConnect != DateTime.MinValue)
                    {
                        strLastConnect = dtLastConnect.ToString();
                    }
                    if (dtNextConnect != DateTime.MinValue &&
                        dtNextConnect != DateTime.MaxValue)
                    {
                        strNextConnect = dtNextConnect.ToString();
                    }

                    listViewItem.SubItems[m_strLastConnect].Text = strLastConnect;
                    // The raw DateTime is kept in Tag next to the display text, as RefreshListView
                    // does.
                    listViewItem.SubItems[m_strLastConnect].Tag = dtLastConnect;
                    listViewItem.SubItems[m_strNextConnect].Text = strNextConnect;
                    listViewItem.SubItems[m_strNextConnect].Tag = dtNextConnect;
                    elvSchedules.Sort();

                }
                else
                {
                    TraceLogger.WriteLine(Levels.Warning, "No matching Schedule: {0}", e.EventObject.Name);
                }
            }

        }

        private void HandleSchedulesUpdateEvent()
		{
			using (TraceLogger.LogEntryExit(Levels.Progress, "SchedulesPanel::HandleSchedulesUpdateEvent()"))
			{
				RefreshListView();
			}
		}

		#endregion

		#region Constructor

		public SchedulesPanel()
		{
			InitializeComponent();
		}

		#endregion

		#region Event Handlers
		private void SchedulePanel_Load(object sender, EventArgs e)
		{
			// At design time there are no DAOs, so nothing is loaded. When a mail DAO is set,
			// HandleSettingsUpdate already rebuilds the list, so the list is built twice on load.
			if (!DesignMode)
			{
				HandleSettingsUpdate();
				RefreshListView();
			}
		}

		/// <summary>
		/// Clears and rebuilds every row from SchedulesList, then restores the selection by
		/// matching names. Sub-items are added in the column order Name, Primary, Backup, Last,
		/// Next. Example: an enabled schedule with the scheduler on, LastConnect MinValue and a
		/// real NextConnect shows Unknown and that time. If either Enabled flag is off, the next
		/// column shows Disabled with a MaxValue tag.
		/// </summary>
		private void RefreshListView()
		{
			using (TraceLogger.LogEntryExit(Levels.Progress, "SchedulesPanel::RefreshListView()"))
			{
				String strPrevSelected = String.Empty;

				// Remember the selected item
				if (elvSchedules.SelectedItems.Count == 1)
				{
					ListViewItem lviSelectedItem = elvSchedules.SelectedItems[0];
					if (lviSelectedItem != null)
					{
						strPrevSelected = lviSelectedItem.Text;
					}
				}

				// Clear the current contents
				elvSchedules.Items.Clear();

				ScheduleSettingsList lstScheduleSettings = m_ifCommsDAO.SchedulesList;
				Boolean bEnableScheduler = m_ifMailSettingsDAO.GetEnableScheduler();

				foreach (ScheduleSettings schSettings in lstScheduleSettings)
				{
					// May return null; the row then keeps Unknown text with MinValue and MaxValue
					// tags.
					ScheduleTimesSettings schTimes = m_ifCommsDAO.GetScheduleTimes(schSettings.Name);

					// Save in the list view for easy retrieval
					ListViewItem lviNew = new ListViewItem();
					lviNew.Name = schSettings.Name;
					lviNew.Text = schSettings.Name;
					lviNew.SubItems.Add(schSettings.Primary);
					lviNew.SubItems.Add(schSettings.Backup);
					lviNew.Tag = schSettings;

					String strLastConnect = Properties.Resources.Unknown;
					String strNextConnect = Properties.Resources.Unknown;
					DateTime dtLastConnect = DateTime.MinValue;
					// Stays MaxValue unless both Enabled flags are on and times exist.
					DateTime dtNextConnect = DateTime.MaxValue;

					if (schTimes != null)
					{
						dtLastConnect = schTimes.LastConnect;
						if (dtLastConnect != DateTime.MinValue)
						{
							strLastConnect = dtLastConnect.ToString();
						}

						if (schSettings.Enabled && bEnableScheduler)
						{
							dtNextConnect = schTimes.NextConnect;
							if (dtNextConnect != DateTime.MinValue &&
								dtNextConnect != DateTime.MaxValue)
							{
								strNextConnect = dtNextConnect.ToString();
							}
						}
					}

					// Overrides Unknown or a real time whenever the schedule or the whole
					// scheduler is off, even when schTimes is null.
					if (!schSettings.Enabled || !bEnableScheduler)
					{
						strNextConnect = Properties.Resources.Disabled;
					}

					// Create and add the LastConnect column
					ListViewItem.ListViewSubItem lviFirstConnectSubItem = new ListViewItem.ListViewSubItem();
					lviFirstConnectSubItem.Name = m_strLastConnect;
					lviFirstConnectSubItem.Text = strLastConnect;
					lviFirstConnectSubItem.Tag = dtLastConnect;
					lviNew.SubItems.Add(lviFirstConnectSubItem);

					// Create and add the NextConnect column
					ListViewItem.ListViewSubItem lviNextConnectSubItem = new ListViewItem.ListViewSubItem();
					lviNextConnectSubItem.Name = m_strNextConnect;
					lviNextConnectSubItem.Text = strNextConnect;
					lviNextConnectSubItem.Tag = dtNextConnect;
					lviNew.SubItems.Add(lviNextConnectSubItem);

					lviNew.ToolTipText = schSettings.HintText;

					// Selection is matched by name only; the list view is single-select.
					if (lviNew.Text == strPrevSelected)
					{
						lviNew.Selected = true;
					}

					elvSchedules.Items.Add(lviNew);
				}
				// Runs after all rows are added, so the widths fit the new contents.
				elvSchedules.ResizeColumns();

				// Enable appropriate menu items
				EnableControls();
			}
		}

		/// <summary>
		/// Edit, Copy and Delete need exactly one selected row; New is always left enabled.
		/// </summary>
		private void EnableControls()
		{
			// Enable buttons specific only to Schedule objects
			Boolean bSelected = elvSchedules.SelectedItems.Count == 1;
			tsbEdit.Enabled = bSelected;
			tsmiEditSchedule.Enabled = bSelected;
			tsbCopy.Enabled = bSelected;
			tsmiCopySchedule.Enabled = bSelected;
			tsbDelete.Enabled = bSelected;
			tsmiDeleteSchedule.Enabled = bSelected;
		}

		private void encoreListView1_SelectedIndexChanged(object sender, EventArgs e)
		{
			EnableControls();
		}

		private void New_Schedule_Handler(object sender, EventArgs e)
		{
			// The panel does not rebuild the list when the dialog closes; new rows appear only
			// through the DAO update event or Refresh.
			using (EncoreClientDashboard.Forms.ScheduleEditForm dlg = new EncoreClientDashboard.Forms.ScheduleEditForm(m_ifCommsDAO))
			{
				dlg.ShowDialog();
			}
		}

		private void Edit_Schedule_Handler(object sender, EventArgs e)
		{
			// The item Tag holds the ScheduleSettings set in RefreshListView; when the cast yields
			// null, nothing happens. A double-click on the list also comes here.
			ScheduleSettings schSettings = elvSchedules.SelectedItemTag as ScheduleSettings;
			if (schSettings != null)
			{
				// Edit and Copy build the same dialog and differ only in this third argument,
				// false here and true in Copy.
				using (EncoreClientDashboard.Forms.ScheduleEditForm dlg = new EncoreClientDashboard.Forms.ScheduleEditForm(m_ifCommsDAO, schSettings, false))
				{
					dlg.ShowDialog();
				}
			}
		}

		private void Copy_Schedule_Handler(object sender, EventArgs e)
		{
			ScheduleSettings schSettings = elvSchedules.SelectedItemTag as ScheduleSettings;
			if (schSettings != null)
			{
				using (EncoreClientDashboard.Forms.ScheduleEditForm dlg = new EncoreClientDashboard.Forms.ScheduleEditForm(m_ifCommsDAO, schSettings, true))
				{
					dlg.ShowDialog();
				}
			}
		}

		private void Delete_Schedule_Handler(object sender, EventArgs e)
		{
			ScheduleSettings schSettings = elvSchedules.SelectedItemTag as ScheduleSettings;
			if (schSettings != null)
			{
				// Deletes by name only after the user confirms; the row is removed when the DAO's
				// update event triggers a rebuild.
				if (EncoreUtils.HelperUtils.ConfirmationDialog(String.Format(Properties.Resources.ConfirmDeleteSchedule, schSettings.Name)))
				{
					m_ifCommsDAO.DeleteSchedule(schSettings.Name);
				}
			}
		}

		/// <summary>
		/// Lets outside callers force the same full rebuild that Refresh and F5 perform.
		/// </summary>
		public void PublicRefreshListView()
		{
			RefreshListView();
		}

		private void tsmiRefresh_Click(object sender, EventArgs e)
		{
			RefreshListView();
		}

		#endregion

		#region Component Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SchedulesPanel));
			this.elvSchedules = new EncoreControls.EncoreListView();
			this.chName = new System.Windows.Forms.ColumnHeader();
			this.chPrimary = new System.Windows.Forms.ColumnHeader();
			this.chBackup = new System.Windows.Forms.ColumnHeader();
			this.chLastConnect = new System.Windows.Forms.ColumnHeader();
			this.chNextConnect = new System.Windows.Forms.ColumnHeader();
			this.cmsSchedules = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.tsmiNewSchedule = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiEditSchedule = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiCopySchedule = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiDeleteSchedule = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiRefresh = new System.Windows.Forms.ToolStripMenuItem();
			this.tsMenu = new System.Windows.Forms.ToolStrip();
			this.tsbNew = new System.Windows.Forms.ToolStripButton();
			this.tsbEdit = new System.Windows.Forms.ToolStripButton();
			this.tsbCopy = new System.Windows.Forms.ToolStripButton();
			this.tsbDelete = new System.Windows.Forms.ToolStripButton();
			this.tslSchedulerState = new System.Windows.Forms.ToolStripLabel();
			this.tslScheduler = new System.Windows.Forms.ToolStripLabel();
			((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
			this.cmsSchedules.SuspendLayout();
			this.tsMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// elvSchedules
			// 
			this.elvSchedules.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.elvSchedules.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chName,
            this.chPrimary,
            this.chBackup,
            this.chLastConnect,
            this.chNextConnect});
			this.elvSchedules.ContextMenuStrip = this.cmsSchedules;
			this.elvSchedules.FullRowSelect = true;
			this.elvSchedules.HideSelection = false;
			this.elvSchedules.Location = new System.Drawing.Point(3, 42);
			this.elvSchedules.MultiSelect = false;
			this.elvSchedules.Name = "elvSchedules";
			this.elvSchedules.ShowItemToolTips = true;
			this.elvSchedules.Size = new System.Drawing.Size(634, 357);
			this.elvSchedules.SortColumn = 0;
			this.elvSchedules.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.elvSchedules.TabIndex = 1;
			this.elvSchedules.UseCompatibleStateImageBehavior = false;
			this.elvSchedules.View = System.Windows.Forms.View.Details;
			this.elvSchedules.SelectedIndexChanged += new System.EventHandler(this.encoreListView1_SelectedIndexChanged);
			this.elvSchedules.DoubleClick += new System.EventHandler(this.Edit_Schedule_Handler);
			// 
			// chName
			// 
			this.chName.Text = "Name";
			this.chName.Width = 100;
			// 
			// chPrimary
			// 
			this.chPrimary.Text = "Primary";
			this.chPrimary.Width = 100;
			// 
			// chBackup
			// 
			this.chBackup.Text = "Backup";
			this.chBackup.Width = 100;
			// 
			// chLastConnect
			// 
			this.chLastConnect.Tag = "DateTime";
			this.chLastConnect.Text = "Last Connect";
			this.chLastConnect.Width = 120;
			// 
			// chNextConnect
			// 
			this.chNextConnect.Tag = "DateTime";
			this.chNextConnect.Text = "Next Connect";
			this.chNextConnect.Width = 120;
			// 
			// cmsSchedules
			// 
			this.cmsSchedules.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiNewSchedule,
            this.tsmiEditSchedule,
            this.tsmiCopySchedule,
            this.tsmiDeleteSchedule,
            this.toolStripMenuItem1,
            this.tsmiRefresh});
			this.cmsSchedules.Name = "cmsConnections";
			this.cmsSchedules.Size = new System.Drawing.Size(159, 120);
			// 
			// tsmiNewSchedule
			// 
			this.tsmiNewSchedule.Image = ((System.Drawing.Image)(resources.GetObject("tsmiNewSchedule.Image")));
			this.tsmiNewSchedule.Name = "tsmiNewSchedule";
			this.tsmiNewSchedule.Size = new System.Drawing.Size(158, 22);
			this.tsmiNewSchedule.Text = "&New Schedule";
			this.tsmiNewSchedule.Click += new System.EventHandler(this.New_Schedule_Handler);
			// 
			// tsmiEditSchedule
			// 
			this.tsmiEditSchedule.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tsmiEditSchedule.Image = ((System.Drawing.Image)(resources.GetObject("tsmiEditSchedule.Image")));
			this.tsmiEditSchedule.Name = "tsmiEditSchedule";
			this.tsmiEditSchedule.Size = new System.Drawing.Size(158, 22);
			this.tsmiEditSchedule.Text = "&Edit Schedule";
			this.tsmiEditSchedule.Click += new System.EventHandler(this.Edit_Schedule_Handler);
			// 
			// tsmiCopySchedule
			// 
			this.tsmiCopySchedule.Image = ((System.Drawing.Image)(resources.GetObject("tsmiCopySchedule.Image")));
			this.tsmiCopySchedule.Name = "tsmiCopySchedule";
			this.tsmiCopySchedule.Size = new System.Drawing.Size(158, 22);
			this.tsmiCopySchedule.Text = "&Copy Schedule";
			this.tsmiCopySchedule.Click += new System.EventHandler(this.Copy_Schedule_Handler);
			// 
			// tsmiDeleteSchedule
			// 
			this.tsmiDeleteSchedule.Image = ((System.Drawing.Image)(resources.GetObject("tsmiDeleteSchedule.Image")));
			this.tsmiDeleteSchedule.Name = "tsmiDeleteSchedule";
			this.tsmiDeleteSchedule.Size = new System.Drawing.Size(158, 22);
			this.tsmiDeleteSchedule.Text = "&Delete Schedule";
			this.tsmiDeleteSchedule.Click += new System.EventHandler(this.Delete_Schedule_Handler);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(155, 6);
			// 
			// tsmiRefresh
			// 
			this.tsmiRefresh.Name = "tsmiRefresh";
			this.tsmiRefresh.ShortcutKeys = System.Windows.Forms.Keys.F5;
			this.tsmiRefresh.Size = new System.Drawing.Size(158, 22);
			this.tsmiRefresh.Text = "Refresh";
			this.tsmiRefresh.Click += new System.EventHandler(this.tsmiRefresh_Click);
			// 
			// tsMenu
			// 
			this.tsMenu.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.tsMenu.ImageScalingSize = new System.Drawing.Size(32, 32);
			this.tsMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbNew,
            this.tsbEdit,
            this.tsbCopy,
            this.tsbDelete,
            this.tslSchedulerState,
            this.tslScheduler});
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
			this.tsbNew.Text = "New";
			this.tsbNew.Click += new System.EventHandler(this.New_Schedule_Handler);
			// 
			// tsbEdit
			// 
			this.tsbEdit.Image = ((System.Drawing.Image)(resources.GetObject("tsbEdit.Image")));
			this.tsbEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbEdit.Name = "tsbEdit";
			this.tsbEdit.Size = new System.Drawing.Size(63, 36);
			this.tsbEdit.Text = "Edit";
			this.tsbEdit.Click += new System.EventHandler(this.Edit_Schedule_Handler);
			// 
			// tsbCopy
			// 
			this.tsbCopy.Image = ((System.Drawing.Image)(resources.GetObject("tsbCopy.Image")));
			this.tsbCopy.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbCopy.Name = "tsbCopy";
			this.tsbCopy.Size = new System.Drawing.Size(71, 36);
			this.tsbCopy.Text = "Copy";
			this.tsbCopy.Click += new System.EventHandler(this.Copy_Schedule_Handler);
			// 
			// tsbDelete
			// 
			this.tsbDelete.Image = ((System.Drawing.Image)(resources.GetObject("tsbDelete.Image")));
			this.tsbDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbDelete.Name = "tsbDelete";
			this.tsbDelete.Size = new System.Drawing.Size(76, 36);
			this.tsbDelete.Text = "Delete";
			this.tsbDelete.Click += new System.EventHandler(this.Delete_Schedule_Handler);
			// 
			// tslSchedulerState
			// 
			this.tslSchedulerState.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.tslSchedulerState.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tslSchedulerState.Name = "tslSchedulerState";
			this.tslSchedulerState.Size = new System.Drawing.Size(50, 36);
			this.tslSchedulerState.Text = "Enabled";
			// 
			// tslScheduler
			// 
			this.tslScheduler.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.tslScheduler.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tslScheduler.Name = "tslScheduler";
			this.tslScheduler.Size = new System.Drawing.Size(66, 36);
			this.tslScheduler.Text = "Scheduler:";
			// 
			// SchedulesPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.elvSchedules);
			this.Controls.Add(this.tsMenu);
			this.Name = "SchedulesPanel";
			this.Load += new System.EventHandler(this.SchedulePanel_Load);
			((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
			this.cmsSchedules.ResumeLayout(false);
			this.tsMenu.ResumeLayout(false);
			this.tsMenu.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Attributes

		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Each item's Name and Text hold the schedule name, and its Tag holds the
		/// ScheduleSettings; the Last and Next sub-items carry DateTime tags.
		/// </summary>
		private EncoreControls.EncoreListView elvSchedules;
		private System.Windows.Forms.ColumnHeader chName;
		private System.Windows.Forms.ColumnHeader chPrimary;
		private System.Windows.Forms.ColumnHeader chBackup;
		private System.Windows.Forms.ToolStrip tsMenu;
		private System.Windows.Forms.ToolStripButton tsbNew;
		private System.Windows.Forms.ToolStripButton tsbEdit;
		private System.Windows.Forms.ToolStripButton tsbCopy;
		private System.Windows.Forms.ToolStripButton tsbDelete;
		private System.Windows.Forms.ContextMenuStrip cmsSchedules;
		private System.Windows.Forms.ToolStripMenuItem tsmiNewSchedule;
		private System.Windows.Forms.ToolStripMenuItem tsmiEditSchedule;
		private System.Windows.Forms.ToolStripMenuItem tsmiCopySchedule;
		private System.Windows.Forms.ToolStripMenuItem tsmiDeleteSchedule;
        private System.Windows.Forms.ColumnHeader chLastConnect;
        private System.Windows.Forms.ColumnHeader chNextConnect;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        /// <summary>
        /// Context-menu item bound to F5; it rebuilds the list from the DAO.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem tsmiRefresh;
        /// <summary>
        /// Shows Enabled or Disabled, set by HandleSettingsUpdate from GetEnableScheduler.
        /// </summary>
        private System.Windows.Forms.ToolStripLabel tslSchedulerState;
        private System.Windows.Forms.ToolStripLabel tslScheduler;
        #endregion
    }
}
