/*
 * Shows the stored auto-attachment rules in a one-selection list and lets the user add, edit or
 * delete them through a toolbar. Both data interfaces are passed in through write-only properties
 * and must be set before the panel loads. On load, the list is filled and the panel subscribes to
 * the attachment data's change event. Each change event is marshalled to the UI thread and
 * rebuilds the list. Disposal removes that subscription.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using EncoreClientLibrary.Interfaces;
using EncoreClientDashboard.Properties;
using EncoreUtils;
using EncoreClientLibrary.Types;
using EncoreClientDashboard.Forms;

namespace EncoreClientDashboard.Panels
{
	public class AutoAttachmentPanel : EncoreControls.EncoreSettingsPanel
	{
		#region Fields

		private IAutoAttachmentDAO m_IfAutoAttachementData;
		private IUserDataDAO m_IfUserData;

		private IContainer components = null;
		private ToolStrip toolStrip1;
		private ToolStripButton toolStripButton1;
		private ToolStripButton tsbEdit;
		private ToolStripButton tsbDelete;
		private EncoreControls.EncoreListView elvAutoAttachment;
		private ColumnHeader chFolderName;
		private ColumnHeader chRecipient;
		private ColumnHeader chEnabled;

		#endregion

		#region Properties

		public IAutoAttachmentDAO IFAutoAttachmentData
		{
			set { m_IfAutoAttachementData = value; }
		}

		public IUserDataDAO IFUserData
		{
			set { m_IfUserData = value; }
		}

		#endregion

		#region Constructor

		public AutoAttachmentPanel()
		{
			InitializeComponent();
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Rebuilds the list from the data interface and reselects the row whose folder matches the
		/// one that was selected before. The folder name is captured before Items.Clear(), because
		/// clearing discards the selection.
		/// </summary>
		private void RefreshListView()
		{
			string selectedAutoAttachmentFolderName = string.Empty;
			if (elvAutoAttachment.SelectedItems.Count == 1)
			{
				selectedAutoAttachmentFolderName = elvAutoAttachment.SelectedItems[0].Text;
			}
			elvAutoAttachment.Items.Clear();

			// Passes false to the list query. A null result leaves the list empty rather than
			// failing.
			List<AutoAttachment> autoAttachments = m_IfAutoAttachementData.GetAutoAttachmentList(false);
			if (autoAttachments != null)
			{
				foreach (AutoAttachment aa in autoAttachments)
				{
					ListViewItem lvi = new ListViewItem(aa.Folder);
					lvi.SubItems.Add(aa.Recipient);
					lvi.SubItems.Add(aa.Enabled.ToString());
					// The full object is kept in Tag so that edit and delete can read it back
					// through SelectedItemTag.
					lvi.Tag = aa;
					if (aa.Folder == selectedAutoAttachmentFolderName)
					{
						lvi.Selected = true;
					}
					elvAutoAttachment.Items.Add(lvi);
				}
			}
			// Runs after the rebuild because clearing and reselecting can change how many rows are
			// selected.
			EnableControls();
			elvAutoAttachment.ResizeColumns();
		}

		/// <summary>
		/// Edit and Delete need exactly one selected row. With zero or several selected, both
		/// buttons are disabled.
		/// </summary>
		private void EnableControls()
		{
			bool selected = elvAutoAttachment.SelectedItems.Count == 1;
			tsbDelete.Enabled = selected;
			tsbEdit.Enabled = selected;
		}

		#endregion

		#region Event Handling

		private void AutoAttachmentPanel_Load(object sender, EventArgs e)
		{
			// Skipped in the designer, where the data interface has not been assigned. The list is
			// filled before the event is subscribed.
			if (!DesignMode)
			{
				RefreshListView();
				m_IfAutoAttachementData.OnAutoAttachmentEvent += m_IFAutoAttachmentData_OnAutoAttachmentEvent;
			}
		}

		private void m_IFAutoAttachmentData_OnAutoAttachmentEvent(object sender, EncoreAutoAttachmentEventArgs e)
		{
			// The data event may be raised on another thread. Invoke runs the refresh on the
			// control's UI thread and blocks until it has finished.
			this.Invoke((MethodInvoker)delegate { OnAutoAttachmentEvent(e); });
		}

		private void OnAutoAttachmentEvent(EncoreAutoAttachmentEventArgs e)
		{
			using (TraceLogger.LogEntryExit(TraceFacility.WIN_UI_Objects, "AutoAttachmentPanel::OnAutoAttachmentEvent()"))
			{
				RefreshListView();
			}
		}

		private void New_Handler(object sender, EventArgs e)
		{
			NewAutoAttachment();
		}

		private void NewAutoAttachment()
		{
			// The modal dialog is disposed by the using block once it closes.
			using (AutoAttachmentEdit aae = new AutoAttachmentEdit(m_IfAutoAttachementData, m_IfUserData, MainForm.LoggedOnUser))
			{
				aae.ShowDialog();
			}
		}

		private void Edit_Handler(object sender, EventArgs e)
		{
			EditAutoAttachment();
		}

		private void EditAutoAttachment()
		{
			AutoAttachment selectedAutoAttachment = elvAutoAttachment.SelectedItemTag as AutoAttachment;
			// A row double-click also reaches this method through Edit_Handler.
			using (AutoAttachmentEdit aae = new AutoAttachmentEdit(m_IfAutoAttachementData, m_IfUserData, selectedAutoAttachment, MainForm.LoggedOnUser))
			{
				aae.ShowDialog();
			}
		}

		private void Delete_Handler(object sender, EventArgs e)
		{
			DeleteAutoAttachment();
		}

		private void DeleteAutoAttachment()
		{
			AutoAttachment selectedAutoAttachment = elvAutoAttachment.SelectedItemTag as AutoAttachment;
			// Nothing is deleted unless a row is selected and the user confirms a prompt that
			// names its folder.
			if (selectedAutoAttachment != null &&
				HelperUtils.ConfirmationDialog(string.Format(Resources.ConfirmDeleteAutoAttachment, selectedAutoAttachment.Folder), Resources.PleaseConfirmCaption))
			{
				m_IfAutoAttachementData.DeleteAutoAttachment(selectedAutoAttachment);
				RefreshListView();
			}
		}

		private void tsmiRefresh_Click(object sender, EventArgs e)
		{
			RefreshListView();
		}

		private void elvAutoAttachment_SelectedIndexChanged(object sender, EventArgs e)
		{
			EnableControls();
		}

		#endregion

		#region Component Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			// Unsubscribing stops the data interface from calling Invoke on this panel after it
			// has been disposed.
			if (disposing && m_IfAutoAttachementData != null)
			{
				m_IfAutoAttachementData.OnAutoAttachmentEvent -= m_IFAutoAttachmentData_OnAutoAttachmentEvent;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Wires New, Edit and Delete to their handlers. MultiSelect is turned off so that at most
		/// one row can be selected.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(AutoAttachmentPanel));
			this.toolStrip1 = new ToolStrip();
			this.toolStripButton1 = new ToolStripButton();
			this.tsbEdit = new ToolStripButton();
			this.tsbDelete = new ToolStripButton();
			this.elvAutoAttachment = new EncoreControls.EncoreListView();
			this.chFolderName = new ColumnHeader();
			this.chRecipient = new ColumnHeader();
			this.chEnabled = new ColumnHeader();
			((ISupportInitialize)(this.epErrors)).BeginInit();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			//
			// toolStrip1
			//
			this.toolStrip1.Items.AddRange(new ToolStripItem[] {
				this.toolStripButton1,
				this.tsbEdit,
				this.tsbDelete});
			this.toolStrip1.Location = new Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new Size(640, 39);
			this.toolStrip1.TabIndex = 0;
			this.toolStrip1.Text = "toolStrip1";
			//
			// toolStripButton1
			//
			this.toolStripButton1.Image = ((Image)(resources.GetObject("toolStripButton1.Image")));
			this.toolStripButton1.ImageScaling = ToolStripItemImageScaling.None;
			this.toolStripButton1.ImageTransparentColor = Color.Magenta;
			this.toolStripButton1.Name = "toolStripButton1";
			this.toolStripButton1.Size = new Size(67, 36);
			this.toolStripButton1.Text = "New";
			this.toolStripButton1.ToolTipText = "New";
			this.toolStripButton1.Click += new EventHandler(this.New_Handler);
			//
			// tsbEdit
			//
			this.tsbEdit.Image = ((Image)(resources.GetObject("tsbEdit.Image")));
			this.tsbEdit.ImageScaling = ToolStripItemImageScaling.None;
			this.tsbEdit.ImageTransparentColor = Color.Magenta;
			this.tsbEdit.Name = "tsbEdit";
			this.tsbEdit.Size = new Size(63, 36);
			this.tsbEdit.Text = "Edit";
			this.tsbEdit.Click += new EventHandler(this.Edit_Handler);
			//
			// tsbDelete
			//
			this.tsbDelete.Image = ((Image)(resources.GetObject("tsbDelete.Image")));
			this.tsbDelete.ImageScaling = ToolStripItemImageScaling.None;
			this.tsbDelete.ImageTransparentColor = Color.Magenta;
			this.tsbDelete.Name = "tsbDelete";
			this.tsbDelete.Size = new Size(76, 36);
			this.tsbDelete.Text = "Delete";
			this.tsbDelete.Click += new EventHandler(this.Delete_Handler);
			//
			// elvAutoAttachment
			//
			this.elvAutoAttachment.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
				| AnchorStyles.Left)
				| AnchorStyles.Right)));
			this.elvAutoAttachment.Columns.AddRange(new ColumnHeader[] {
				this.chFolderName,
				this.chRecipient,
				this.chEnabled});
			this.elvAutoAttachment.FullRowSelect = true;
			this.elvAutoAttachment.HideSelection = false;
			this.elvAutoAttachment.Location = new Point(3, 42);
			this.elvAutoAttachment.MultiSelect = false;
			this.elvAutoAttachment.Name = "elvAutoAttachment";
			this.elvAutoAttachment.Size = new Size(637, 358);
			this.elvAutoAttachment.SortColumn = 0;
			this.elvAutoAttachment.TabIndex = 1;
			this.elvAutoAttachment.UseCompatibleStateImageBehavior = false;
			this.elvAutoAttachment.View = View.Details;
			this.elvAutoAttachment.SelectedIndexChanged += new EventHandler(this.elvAutoAttachment_SelectedIndexChanged);
			this.elvAutoAttachment.DoubleClick += new EventHandler(this.Edit_Handler);
			//
			// chFolderName
			//
			this.chFolderName.Text = "Folder";
			this.chFolderName.Width = 127;
			//
			// chRecipient
			//
			this.chRecipient.Text = "Recipient";
			this.chRecipient.Width = 141;
			//
			// chEnabled
			//
			this.chEnabled.Text = "Enabled";
			//
			// AutoAttachmentPanel
			//
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.elvAutoAttachment);
			this.Controls.Add(this.toolStrip1);
			this.Name = "AutoAttachmentPanel";
			this.Load += new EventHandler(this.AutoAttachmentPanel_Load);
			((ISupportInitialize)(this.epErrors)).EndInit();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
