/*
 * Shows the inbound messages held on the server, grouped by their state, and lets the user send
 * state changes back for them. Each time the form becomes visible it subscribes to the ICommsDAO
 * events, reloads the header list and rebuilds both the list view and the ID-to-item dictionary.
 * Progress and state events from ICommsDAO are marshalled onto the UI thread and applied to the
 * matching rows through that dictionary. The toolbar and context-menu actions move the affected
 * rows to a new group at once, show them in italics, and send one batch of updates to the server.
 * The server's later state event restores the regular font and records the new state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using EncoreClientLibrary.Types;
using EncoreClientLibrary.Interfaces;
using EncoreUtils;
using EncoreControls;
using EncoreClientLibrary.Classes;

namespace EncoreClientDashboard.Forms
{
    public partial class InboundMessagePreviewForm : Form
    {
        #region Variables
        /// <summary>
        /// Set to true when the settings token matches the server token. Every action button and
        /// menu item requires it. Nothing in this class sets it back to false, so once set it stays
        /// true for the life of the form.
        /// </summary>
        private bool            m_bInitiator;
        /// <summary>
        /// Supplied by the public constructor. It must be non-null before the form is first shown,
        /// because VisibleChanged uses it straight away.
        /// </summary>
        private ICommsDAO       m_ifCommsDAO;
        /// <summary>
        /// Key given to the progress sub-item so UpdateDynamicListViewItem can find it by name
        /// instead of by column position.
        /// </summary>
        private const string    m_SubItemProgress = "Progress";

        /// <summary>
        /// Refers to the reject dialog only while it is open, so CloseRejectForm can cancel it from
        /// outside. Otherwise it is null.
        /// </summary>
        private RejectMessageForm   m_rmfForm;
        #endregion

        #region Initialisation & Termination
        /// <summary>
        /// Class constructor with parameters.
        /// </summary>
        /// <param name="ifCommsDAO"></param>
        public InboundMessagePreviewForm(ICommsDAO ifCommsDAO) : this()
        {
            // The private constructor runs first, so the controls and branding already exist when
            // the DAO is stored.
            m_ifCommsDAO = ifCommsDAO;
        }

        /// <summary>
        /// Maps MessageHeaderID to its row so events can find rows without scanning. It is rebuilt
        /// together with the list view each time the form is shown, so the two always hold the same
        /// items.
        /// </summary>
        Dictionary<int, ListViewItem> m_dDynamicHeaders = new Dictionary<int,ListViewItem>();

        private InboundMessagePreviewForm()
        {
            // This must run before the branding below, which overwrites colours and images that
            // InitializeComponent set.
            InitializeComponent();

            // Skipped in the designer, where the branding singleton should not be consulted.
            if ( !DesignMode )
            {
                // Initialise any custom branding before anything else is done
                CustomBrandingManager cbmManager = CustomBrandingManager.GetInstance();
                // Each branding value is applied on its own and only when present. Anything
                // missing keeps the designer default.
                if ( cbmManager != null )
                {
                    if ( cbmManager.ClientProductName != null )
                    {
                        // The resource string is used as a format whose placeholder takes the
                        // client product name.
                        Text = String.Format(EncoreClientDashboard.Properties.Resources.ApplicationDashboard, cbmManager.ClientProductName);
                    }
                    if ( cbmManager.BackgroundColour.HasValue )
                    {
                        pnlTop.BackColor = cbmManager.BackgroundColour.Value;
                    }
                    if ( cbmManager.ForegroundColour.HasValue )
                    {
                        pnlTop.ForeColor = cbmManager.ForegroundColour.Value;
                    }
                    if ( cbmManager.MessagePreview64 != null )
                    {
                        pbTop.BackgroundImage = cbmManager.MessagePreview64;
                    }
                }
            }
        }
        #endregion



        private void InboundMessagePreviewForm_VisibleChanged(object sender, EventArgs e)
        {
            // The hide path (Visible false) does nothing here. Subscriptions are removed only in
            // FormClosing.
            if ( Visible )
            {
                // Removing the handlers before adding them keeps exactly one subscription, however
                // many times the form is shown and hidden. Removing a handler that is not attached
                // has no effect.
                m_ifCommsDAO.OnDynamicProgressEvent -= new DynamicProgressEventHandler(m_ifCommsDAO_OnDynamicProgressEvent);
                m_ifCommsDAO.OnDynamicHeaderStateEvent -= new DynamicHeaderStateEventHandler(m_ifCommsDAO_OnDynamicHeaderStateEvent);
                m_ifCommsDAO.OnDynamicProgressEvent += new DynamicProgressEventHandler(m_ifCommsDAO_OnDynamicProgressEvent);
                m_ifCommsDAO.OnDynamicHeaderStateEvent += new DynamicHeaderStateEventHandler(m_ifCommsDAO_OnDynamicHeaderStateEvent);

                // Only a client whose saved token equals the server token may change message
                // states. See EnableControls.
                string strToken = m_ifCommsDAO.GetToken();
                if ( EncoreClientDashboard.Properties.Settings.Default.Token == strToken )
                {
                    m_bInitiator = true;
                }

                // The dictionary and the list are cleared together. Otherwise the dictionary Add
                // below would throw on IDs left over from the previous showing.
                m_dDynamicHeaders.Clear();
                elvPreviewMessages.Items.Clear();
                // request the headers from the server.
                List<DynamicHeaders> dhlHeaders = (List<DynamicHeaders>)m_ifCommsDAO.GetDynamicHeaders(0);

                // The sub-items are added in the same order as the designer columns: Type,
                // Subject, Compressed, Transferred, Date Sent after the From text. Reordering them
                // would put values under the wrong headers.
                foreach (DynamicHeaders dhHeader in dhlHeaders)
                {
                    ListViewItem lviItem = new ListViewItem();
                    // The item Name is the header ID as text, which links the row to its server
                    // record.
                    lviItem.Name = dhHeader.MessageHeaderID.ToString();

                    lviItem.Text = dhHeader.Sender; 
                    lviItem.ToolTipText = GetToolTipText(dhHeader); 

                    string strType = "Message";
                    if (dhHeader.SystemMessage)
                    {
                        strType = "System";
                    }
                    lviItem.SubItems.Add(strType);
                    lviItem.SubItems.Add(dhHeader.Subject);

                    ListViewItem.ListViewSubItem lvsiSubItem = new ListViewItem.ListViewSubItem();
                    lvsiSubItem.Text = HelperUtils.BytesTokBytesString1DP(dhHeader.CompressedSize);
                    // The Tag keeps the raw byte count next to the formatted text.
                    lvsiSubItem.Tag = dhHeader.CompressedSize;
                    lviItem.SubItems.Add(lvsiSubItem);

                    // A zero compressed size leaves progress at 0% and avoids dividing by zero.
                    int iProgress = 0;
                    if ( dhHeader.CompressedSize > 0 )
                    {
                        // The multiply is done in long, so a large Progress times 100 cannot
                        // overflow int before the division. Integer division truncates: 1023 of
                        // 2048 gives 102300/2048 = 49, shown as "49%".
                        iProgress = (int)((long)dhHeader.Progress * 100 / dhHeader.CompressedSize);
                    }

                    ListViewItem.ListViewSubItem lvsiProgress = new ListViewItem.ListViewSubItem();
                    lvsiProgress.Name = m_SubItemProgress;
                    lvsiProgress.Text = String.Format("{0}%", iProgress);
                    lviItem.SubItems.Add(lvsiProgress);

                    TraceLogger.WriteLine(TraceLevel.Verbose, "{0}, {1}", dhHeader.MessageHeaderID, dhHeader.DynamicState);
                    // A state outside the switch leaves the item without a group.
                    UpdateDynamiceListViewItemGroup(lviItem, dhHeader.DynamicState);

                    ListViewItem.ListViewSubItem lvsiDateSent = new ListViewItem.ListViewSubItem();
                    lvsiDateSent.Text = dhHeader.DateSent.ToString();
                    lvsiDateSent.Tag = dhHeader.DateSent;
                    lviItem.SubItems.Add(lvsiDateSent);

                    // The whole header object rides on the item. The handlers and EnableControls
                    // read its state, flags and ID from here.
                    lviItem.Tag = dhHeader;
                    elvPreviewMessages.Items.Add(lviItem);
                    // A duplicate MessageHeaderID in the server list would make this Add throw
                    // partway through the loop.
                    m_dDynamicHeaders.Add(dhHeader.MessageHeaderID, lviItem);
                }

                // The counters are refreshed once, after every row has been placed in its group.
                UpdateGroupHeaderTexts();
                elvPreviewMessages.ResizeColumns(); 
            }
        }

        void m_ifCommsDAO_OnDynamicHeaderStateEvent(object sender, DynamicHeaderStateEventArgs e)
        {
            // DAO events can be raised off the UI thread. Invoke runs the handler on the form's
            // thread and blocks the raiser until it finishes.
            Invoke((MethodInvoker)delegate()
            {
                HandleDynamicHeaderStateEvent(e);
            });
        }

        void m_ifCommsDAO_OnDynamicProgressEvent(object sender, DynamicProgressEventArgs e)
        {
            Invoke((MethodInvoker)delegate()
            {
                HandleDynamicProgressEvent(e.EventObject);
            });
        }

        private void HandleDynamicHeaderStateEvent(DynamicHeaderStateEventArgs e)
        {
            // Events that arrive while hidden are dropped. The next showing reloads everything
            // from the server anyway.
            if ( Visible )
            {
                TraceLogger.WriteLine(TraceLevel.Info, "Dynamic Header: {0}, {1}",
                                               e.EventObject.MessageHeaderID,
                                               e.EventObject.DynamicState);
                DynamicHeaderState dhsState = e.EventObject as DynamicHeaderState;
                // IDs that were not in the last loaded list are ignored.
                if ( m_dDynamicHeaders.ContainsKey(dhsState.MessageHeaderID) )
                {
                    ListViewItem lviHeader = m_dDynamicHeaders[dhsState.MessageHeaderID];
                    UpdateDynamiceListViewItemGroup(lviHeader, dhsState.DynamicState);
                    UpdateGroupHeaderTexts();

                    DynamicHeaders  dhHeaders = lviHeader.Tag as DynamicHeaders;
                    if ( dhHeaders != null )
                    {
                        // The server confirmed a change, so the italic "edited" marking set by
                        // UpdateDynamicHeaderState is cleared.
                        if ( dhHeaders.Edited )
                        {
                            dhHeaders.Edited = false;
                            lviHeader.Font = new Font(lviHeader.Font, FontStyle.Regular);
                        }
                        // Only the server event updates the stored state. EnableControls and
                        // CollectAll read this field, so until the event arrives they still see
                        // the old state. Button states are recomputed only when the selection
                        // changes.
                        dhHeaders.DynamicState = dhsState.DynamicState;
                    }
                }
            }
        }

        private void HandleDynamicProgressEvent(DynamicProgress dynamicProgress)
        {
            if ( Visible )
            {   // If we are not visible, ignore the events
                if ( m_dDynamicHeaders.ContainsKey(dynamicProgress.MessageHeaderID) )
                {
                    ListViewItem lviHeader = m_dDynamicHeaders[dynamicProgress.MessageHeaderID];
                    UpdateDynamicListViewItem(lviHeader, dynamicProgress);
                }
            }
        }

        private void UpdateDynamicListViewItem(ListViewItem lviHeader, DynamicProgress dynamicProgress)
        {
            // Unlike the initial load, this uses the percentage already computed in the event
            // instead of deriving it from the byte counts.
            string strProgress = dynamicProgress.PercentProgress.ToString() + "%";
            lviHeader.SubItems[m_SubItemProgress].Text = strProgress;
        }

        private string GetToolTipText(DynamicHeaders dhHeader)
        {
            // A null header gives an empty tooltip.
            string strToolTip = string.Empty;

            if ( dhHeader != null )
            {
                string strType = "Message";
                if (dhHeader.SystemMessage)
                {
                    strType = "System";
                }

                // The resource is a format with four slots: type, newline, recipients, and total
                // size (not the compressed size) in kB with one decimal place.
                strToolTip = String.Format(EncoreClientDashboard.Properties.Resources.RecipientsSize,
                                               strType,
                                               Environment.NewLine,
                                               dhHeader.Recipients,
                                               HelperUtils.BytesTokBytesString1DP(dhHeader.Size));

                // The attachments line is appended only when the string is non-empty.
                if (dhHeader.Attachments != string.Empty)
                {
                    strToolTip += String.Format(EncoreClientDashboard.Properties.Resources.Attachments, dhHeader.Attachments);
                }
            }

            return strToolTip;
        }

        /// <summary>
        /// Only four groups have counters. Transferring and Rejected rows are counted nowhere.
        /// "Collected" shows the size of the Complete group.
        /// </summary>
        private void UpdateGroupHeaderTexts()
        {
            // These group keys must match the Name values given to the ListViewGroups in
            // InitializeComponent.
            tslPendingValue.Text = elvPreviewMessages.Groups["lvgPending"].Items.Count.ToString();
            tslCollectingValue.Text = elvPreviewMessages.Groups["lvgCollect"].Items.Count.ToString();
            tslCollectedValue.Text = elvPreviewMessages.Groups["lvgComplete"].Items.Count.ToString();
            tslHoldingValue.Text = elvPreviewMessages.Groups["lvgHold"].Items.Count.ToString();
        }

        /// <summary>
        /// Only moves the row between groups. The header's stored DynamicState is not touched here.
        /// </summary>
        private void UpdateDynamiceListViewItemGroup(ListViewItem lviHeader, DynamicStateEnum dynamicStateEnum)
        {
            switch ( dynamicStateEnum )
            {
                case DynamicStateEnum.Pending:
                    {
                        lviHeader.Group = elvPreviewMessages.Groups["lvgPending"];
                        break;
                    }
                case DynamicStateEnum.Collect:
                    {
                        lviHeader.Group = elvPreviewMessages.Groups["lvgCollect"];
                        break;
                    }
                case DynamicStateEnum.Complete:
                    {
                        lviHeader.Group = elvPreviewMessages.Groups["lvgComplete"];
                        break;
                    }
                case DynamicStateEnum.Hold:
                    {
                        lviHeader.Group = elvPreviewMessages.Groups["lvgHold"];
                        break;
                    }
                case DynamicStateEnum.Reject:
                    {
                        lviHeader.Group = elvPreviewMessages.Groups["lvgReject"];
                        break;
                    }
                case DynamicStateEnum.Transferring:
                    {
                        lviHeader.Group = elvPreviewMessages.Groups["lvgTransferring"];
                        break;
                    }
            }
        }

        private void elvPreviewMessages_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Buttons are re-evaluated on every selection change, including when the selection
            // becomes empty.
            EnableControls();

            string strToolTip = String.Empty;
            // The info box is filled only for exactly one selected row. Otherwise it is blanked.
            if ( elvPreviewMessages.SelectedItems.Count == 1 )
            {
                DynamicHeaders dynamicHeaders = elvPreviewMessages.SelectedItemTag as DynamicHeaders;
                if ( dynamicHeaders != null )
                {
                    strToolTip = GetToolTipText(dynamicHeaders);
                }
            }
            tbDynamicHeaderInfo.Text = strToolTip;
        }

        private void EnableControls()
        {
            // With nothing selected this stays null, so every per-row action is disabled and only
            // Collect All depends on m_bInitiator.
            DynamicHeaders dynamicHeaders = elvPreviewMessages.SelectedItemTag as DynamicHeaders;

            bool bCollect = false;
            bool bHold = false;
            bool bReject = false;
            bool bSystem = false;

            if ( elvPreviewMessages.SelectedItems.Count > 1 )
            {
                // With several rows selected, the first selected row decides which actions are
                // enabled, but a system message anywhere in the selection disables reject.
                dynamicHeaders = elvPreviewMessages.SelectedItems[0].Tag as DynamicHeaders;
                foreach ( ListViewItem lviSelected in elvPreviewMessages.SelectedItems )
                {
                    DynamicHeaders dhSelected = lviSelected.Tag as DynamicHeaders;
                    if ( dhSelected != null && dhSelected.SystemMessage )
                    {
                        bSystem = true;
                    }
                }
            }

            if ( dynamicHeaders != null )
            {
                // The enabled actions follow from the current state: Pending allows collect, hold
                // and reject; Collect or Transferring allows hold and reject; Hold allows collect
                // and reject; Reject allows collect and hold; Complete allows none.
                switch ( dynamicHeaders.DynamicState )
                {
                    case DynamicStateEnum.Pending:
                        {
                            bCollect = true;
                            bHold = true;
                            bReject = true;
                            break;
                        }
                    case DynamicStateEnum.Collect:
                    case DynamicStateEnum.Transferring:
                        {
                            bHold = true;
                            bReject = true;
                            break;
                        }
                    case DynamicStateEnum.Hold:
                        {
                            bCollect = true;
                            bReject = true;
                            break;
                        }
                    case DynamicStateEnum.Reject:
                        {
                            bCollect = true;
                            bHold = true;
                            break;
                        }
                    case DynamicStateEnum.Complete:
                        {
                            break;
                        }
                }
                // A system message can never be rejected, whether it is the decisive row or
                // elsewhere in a multiple selection.
                bSystem = bSystem || dynamicHeaders.SystemMessage;
            }

            tsbCollect.Enabled = bCollect && m_bInitiator;
            tsmiCollect.Enabled = bCollect && m_bInitiator;

            // Collect All does not depend on the selection. It only needs the initiator token.
            tsbCollectAll.Enabled = m_bInitiator;
            tsmiCollectAll.Enabled = m_bInitiator;

            tsbHold.Enabled = bHold && m_bInitiator;
            tsmiHold.Enabled = bHold && m_bInitiator;

            // The toolbar drop-down and the context submenu are kept in step, as are the other
            // toolbar/menu pairs above.
            tsddbReject.Enabled = bReject && m_bInitiator && !bSystem;
            tsmiReject.Enabled = bReject && m_bInitiator && !bSystem;
        }

        /// <summary>
        /// Update any selected items to a new dynamic state
        /// </summary>
        /// <param name="eNewState"></param>
        private void UpdateDynamicHeaderState(DynamicStateEnum eNewState)
        {
            // Collect and Hold go through here with no NDR flag and no reason, so their update
            // data list is empty.
            UpdateDynamicHeaderState(eNewState, false, string.Empty);
        }

        /// <summary>
        /// Update any selected items to a new dynamic state
        /// </summary>
        /// <param name="eNewState"></param>
        private void UpdateDynamicHeaderState(DynamicStateEnum eNewState, bool bNDR, string strReason)
        {
            // The log entry is written on entry and again on exit, because the logger object is
            // disposed at the end of the using block.
            using (TraceLogger.LogEntryExit(TraceLevel.EntryExit, "SessionPanel::UpdateDynamicHeaderState", "{0}", eNewState.ToString()))
            {
                DynamicUpdateList dynamicUpdateList = new DynamicUpdateList();
                // Every selected row gets the same new state, and the whole batch is sent in one
                // server call.
                foreach ( ListViewItem lviItem in elvPreviewMessages.SelectedItems )
                {
                    DynamicHeaders dhHeader = lviItem.Tag as DynamicHeaders;
                    // Marks the row as changed locally until the server's state event clears the
                    // flag in HandleDynamicHeaderStateEvent.
                    dhHeader.Edited = true;
                    UpdateDynamiceListViewItemGroup(lviItem, eNewState);

                    List<string> data = new List<string>();
                    // The data list depends on the call. A Reject first adds the NDR flag as
                    // "True" or "False", then a non-empty reason is added. For example, a reject
                    // with note "spam" sends ["True", "spam"], a silent reject sends ["False"],
                    // and a collect sends [].
                    if ( eNewState == DynamicStateEnum.Reject )
                    {
                        data.Add(bNDR.ToString());
                    }
                    if ( strReason != string.Empty )
                    {
                        data.Add(strReason);
                    }

                    // we keep any edited items in italics 
                    if ( dhHeader.Edited )
                    {
                        lviItem.Font = new Font(lviItem.Font, FontStyle.Italic); ;
                    }
                    // add to dynamic update list
                    dynamicUpdateList.Add(new DynamicUpdate(dhHeader.MessageHeaderID, eNewState, data));
                }

                // The counters reflect the local regrouping before the server has answered.
                UpdateGroupHeaderTexts();

                // This is sent after all local changes. The server replies through
                // OnDynamicHeaderStateEvent.
                m_ifCommsDAO.UpdateDynamicHeaders(dynamicUpdateList);
            }
        }

        /// <summary>
        /// Update all pending items to a new dynamic state
        /// </summary>
        /// <param name="eNewState"></param>
        private void UpdateAllDynamicHeaderState(DynamicStateEnum eNewState)
        {
            UpdateAllDynamicHeaderState(eNewState, false, string.Empty);
        }

        /// <summary>
        /// Update all pending items to a new dynamic state
        /// </summary>
        /// <param name="eNewState"></param>
        private void UpdateAllDynamicHeaderState(DynamicStateEnum eNewState, bool bNDR, string strReason)
        {
            using (TraceLogger.LogEntryExit(TraceLevel.EntryExit, "SessionPanel::UpdateDynamicHeaderState", "{0}", eNewState.ToString()))
            {
                DynamicUpdateList dynamicUpdateList = new DynamicUpdateList();
                // This walks every row, not the selection, but acts only on headers whose stored
                // state is Pending. Rows moved locally but not yet confirmed by the server still
                // count as Pending here.
                foreach ( ListViewItem lviItem in elvPreviewMessages.Items )
                {
                    DynamicHeaders dhSelectedHeader = lviItem.Tag as DynamicHeaders;
                    if ( dhSelectedHeader.DynamicState == DynamicStateEnum.Pending )
                    {
                        dhSelectedHeader.Edited = true;
                        UpdateDynamiceListViewItemGroup(lviItem, eNewState);

                        List<string> data = new List<string>();
                        if ( eNewState == DynamicStateEnum.Reject )
                        {
                            data.Add(bNDR.ToString());
                        }
                        if ( strReason != string.Empty )
                        {
                            data.Add(strReason);
                        }

                        // we keep any edited items in italics 
                        if ( dhSelectedHeader.Edited )
                        {
                            lviItem.Font = new Font(lviItem.Font, FontStyle.Italic);
                        }

                        dynamicUpdateList.Add(new DynamicUpdate(dhSelectedHeader.MessageHeaderID, eNewState, data));
                    }
                }

                UpdateGroupHeaderTexts();
                m_ifCommsDAO.UpdateDynamicHeaders(dynamicUpdateList);
            }
        }

        private void Collect_Handler(object sender, EventArgs e)
        {
            UpdateDynamicHeaderState(DynamicStateEnum.Collect);
        }

        private void Hold_Handler(object sender, EventArgs e)
        {
            UpdateDynamicHeaderState(DynamicStateEnum.Hold);
        }

        private void Delete_Handler(object sender, EventArgs e)
        {
            // The confirmation text is the delete prompt followed on a new line by the no-NDR
            // notice. Confirming rejects without an NDR.
            if ( HelperUtils.ConfirmationDialog( String.Format("{0}\n{1}", EncoreClientDashboard.Properties.Resources.ConfirmMessageDelete, EncoreClientDashboard.Properties.Resources.NoNDR),
                                                 EncoreClientDashboard.Properties.Resources.PleaseConfirmCaption) )
            {
                UpdateDynamicHeaderState(DynamicStateEnum.Reject, false, string.Empty);
            }
        }

        private void Reject_Handler(object sender, EventArgs e)
        {
            // The same rejection as the silent one, except that the NDR flag is sent as true.
            if ( HelperUtils.ConfirmationDialog(EncoreClientDashboard.Properties.Resources.ConfirmMessageDelete,
                                                EncoreClientDashboard.Properties.Resources.PleaseConfirmCaption) )
            {
                UpdateDynamicHeaderState(DynamicStateEnum.Reject, true, string.Empty);
            }
        }

        private void RejectWithNote_Handler(object sender, EventArgs e)
        {
            // The dialog is disposed when the using block ends. The field is cleared before that,
            // so CloseRejectForm never reaches a disposed form.
            using ( RejectMessageForm rejectMessage = new RejectMessageForm() )
            {
                rejectMessage.TopMost = true;
                m_rmfForm = rejectMessage;
                // A cancelled dialog sends nothing. Only OK passes the entered reason along with
                // the NDR flag set.
                if ( rejectMessage.ShowDialog() == DialogResult.OK )
                {
                    UpdateDynamicHeaderState(DynamicStateEnum.Reject, true, rejectMessage.Reason);
                }
                m_rmfForm = null;
            }
        }

        private void InboundMessagePreviewForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A reject dialog that is still open is cancelled first, so it does not outlive the
            // form.
            CloseRejectForm();

            // A user close only hides the form, keeping its instance and its DAO subscriptions for
            // the next showing.
            if ( e.CloseReason == CloseReason.UserClosing )
            {
                e.Cancel = true;
                Hide();
            }
            else
            {
                // For any other close reason, such as application exit, the handlers are detached
                // so the DAO no longer calls into this form.
                m_ifCommsDAO.OnDynamicProgressEvent -= new DynamicProgressEventHandler(m_ifCommsDAO_OnDynamicProgressEvent);
                m_ifCommsDAO.OnDynamicHeaderStateEvent -= new DynamicHeaderStateEventHandler(m_ifCommsDAO_OnDynamicHeaderStateEvent);
            }
        }

        private void CollectAll_Handler(object sender, EventArgs e)
        {
            // Only rows whose stored state is Pending are collected. See
            // UpdateAllDynamicHeaderState.
            UpdateAllDynamicHeaderState(DynamicStateEnum.Collect);
        }

        /// <summary>
        /// Public so that code outside the form can dismiss an open reject dialog. Clicking the
        /// dialog's cancel button ends ShowDialog, and RejectWithNote_Handler then sends no update.
        /// </summary>
        public void CloseRejectForm()
        {
            if ( m_rmfForm != null )
            {
                m_rmfForm.CancelButton.PerformClick();
            }
        }
}
}
