/*
 * Lists auto-save entries (folder, sender, recipient, subject, enabled) and lets the user add,
 * edit and delete them with the AutoSaveEdit form. The host must set IFAutoSaveData before the
 * panel loads, because the Load handler fills the list from it and then subscribes to its
 * auto-save event. Dispose in the designer file removes that subscription again. Each event is
 * marshalled onto the UI thread and rebuilds the list, keeping the previously selected folder
 * selected.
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
    public partial class AutoSavePanel : EncoreSettingsPanel
    {
        IAutoSaveDAO m_IfAutoSaveData;
        IUserDataDAO m_IfUserData;
        public IAutoSaveDAO IFAutoSaveData
        {
            set
            {
                m_IfAutoSaveData = value;
            }
        }
        public IUserDataDAO IFUserData
        {
            set
            {
                m_IfUserData = value;
            }
        }
        public AutoSavePanel()
        {
            InitializeComponent();
        }

        private void RefreshListView()
        {
            // The selection is captured by folder text before Clear wipes it. For example, if
            // "Invoices" was selected, the rebuilt row whose Folder is "Invoices" is selected
            // again.
            string strSelectedFolder = String.Empty;
            if (elvAutoSave.SelectedItems.Count == 1)
            {
                strSelectedFolder = elvAutoSave.SelectedItems[0].Text;
            }

            elvAutoSave.Items.Clear();

            AutoSaveList autoSaveList = m_IfAutoSaveData.GetAutoSaveList(false);
            // A null list leaves the view empty rather than throwing.
            if (autoSaveList != null)
            {
                foreach (AutoSave autoSave in autoSaveList)
                {
                    ListViewItem lvi = new ListViewItem(autoSave.Folder);
                    lvi.SubItems.Add(autoSave.FromAddr);
                    lvi.SubItems.Add(autoSave.Recipient);
                    lvi.SubItems.Add(autoSave.Subject);
                    lvi.SubItems.Add(autoSave.Enabled.ToString());
                    lvi.Tag = autoSave;

                    if (autoSave.Folder == strSelectedFolder)
                    {
                        lvi.Selected = true;
                    }
                    elvAutoSave.Items.Add(lvi);
                }
            }

            EnableControls();
            // Columns are resized after filling so their widths fit the new contents.
            elvAutoSave.ResizeColumns();
        }

        private void EnableControls()
        {
            bool bEnable = (elvAutoSave.SelectedItems.Count == 1);
            tsbDeleteAutoSave.Enabled = bEnable;
            tsbEditAutoSave.Enabled = bEnable;
        }



        private void AutoSavePanel_Load(object sender, EventArgs e)
        {
            if (!this.DesignMode)
            {
                RefreshListView();
                // Subscribing only after the first fill means events cannot rebuild a list that
                // has not been loaded yet; the designer's Dispose unsubscribes the same handler.
                m_IfAutoSaveData.OnAutoSaveEvent += new EncoreAutoSaveEventHandler(m_IFAutoSaveData_OnAutoSaveEvent);
            }
        }

        void m_IFAutoSaveData_OnAutoSaveEvent(object sender, EncoreAutoSaveEventArgs e)
        {
            this.Invoke((MethodInvoker)delegate
            {
                OnAutoSaveEvent(e);
            }
            );
        }

        private void OnAutoSaveEvent(EncoreAutoSaveEventArgs e)
        {
            // Wraps the refresh in an entry/exit trace at level 5.
            using (var tl = TraceLogger.LogEntryExit(5, "AutoSavePanel::OnAutoSaveEvent()"))
            {
                RefreshListView();
            }
        }

        private void New_Handler(object sender, EventArgs e)
        {
            NewAutoSave();
        }

        private void NewAutoSave()
        {
            // The logged-on user from MainForm is passed to the form along with both data
            // interfaces.
            using (AutoSaveEdit frm = new AutoSaveEdit(m_IfAutoSaveData, m_IfUserData, MainForm.LoggedOnUser))
                frm.ShowDialog();
        }

        private void Edit_Handler(object sender, EventArgs e)
        {
            EditAutoSave();
        }

        private void EditAutoSave()
        {
            // The selected row's tag is handed to the form as the entry to edit.
            AutoSave autoSave = elvAutoSave.SelectedItemTag as AutoSave;
            using (AutoSaveEdit frm = new AutoSaveEdit(m_IfAutoSaveData, m_IfUserData, autoSave, MainForm.LoggedOnUser))
                frm.ShowDialog();
        }

        private void Delete_Handler(object sender, EventArgs e)
        {
            DeleteAutoSave();
        }

        private void DeleteAutoSave()
        {
            AutoSave autoSave = elvAutoSave.SelectedItemTag as AutoSave;
            if (autoSave != null)
            {
                if (HelperUtils.ConfirmationDialog(String.Format(Properties.Resources.ConfirmDeleteAutoSave, autoSave.Folder), Properties.Resources.PleaseConfirmCaption))
                {
                    // Unlike the other actions, delete rebuilds the list right away instead of
                    // waiting for an auto-save event.
                    m_IfAutoSaveData.DeleteAutoSave(autoSave);
                    RefreshListView();
                }
            }
        }

        private void tsmiRefresh_Click(object sender, EventArgs e)
        {
            RefreshListView();
        }

        private void elvAutoSave_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableControls();
        }
    }
}
