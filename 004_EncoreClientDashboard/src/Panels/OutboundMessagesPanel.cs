/*
 * Lists a mailbag's outbound messages in a grouped list and lets an administrator lock the
 * mailbox, change or reject messages, and commit or revert those changes. The mailbag DAO set
 * through IFMailbagDAO supplies the mailbox state and the message headers. SetupForm pulls both
 * whenever the panel becomes visible, and it subscribes once to the DAO's header, connection and
 * state events, whose handlers move onto the UI thread with Invoke. m_MailboxState is the shared
 * state: UpdateStateDisplay turns it into status text and toolbar buttons, and CanEditMailbag
 * allows message edits only while it is LockedByAdministrator. Menu actions go through
 * UpdateMessageState, which batches MessageUpdate entries in m_muUpdate and hands them to the DAO,
 * while the ribbon buttons ask the host to switch panels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using EncoreClientLibrary.Types;
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Interfaces;
using EncoreControls;
using EncoreUtils;

namespace EncoreClientDashboard.Panels
{
    public class OutboundMessagesPanel : EncoreMainPanel
    {
        /// <summary>
        /// Set once SetupForm has attached the DAO event handlers, so that repeated visibility
        /// changes do not subscribe twice and Dispose only detaches handlers that were attached.
        /// </summary>
        private bool m_bEventsCreated = false; 
        private IMailbagDAO m_ifMailbagDAO;
        private IMailSettingsDAO m_ifMailSettingsDAO;
        /// <summary>
        /// Header list last fetched by RefreshListView; it is replaced wholesale on every refresh.
        /// </summary>
        private MessageHeadersList m_mhHeaders = null;
        /// <summary>
        /// Pending message updates built by UpdateMessageState; when they are sent to the DAO, the
        /// list is cleared so no entry is sent twice.
        /// </summary>
        private MessageUpdateList m_muUpdate = new MessageUpdateList();
        /// <summary>
        /// Starts as true and is not changed in this class, so every batch in m_muUpdate goes to
        /// the DAO as soon as it is built.
        /// </summary>
        private bool m_bImmediateCommit = true;
        /// <summary>
        /// Last mailbox state received from the DAO; it stays null until the first successful
        /// GetMailboxState or state event, and a null result never overwrites an earlier value.
        /// </summary>
        private MailboxState m_MailboxState;
        /// <summary>
        /// Message edits are allowed only while the mailbox is LockedByAdministrator; it is false
        /// while no state has been received yet.
        /// </summary>
        private bool CanEditMailbag
        {
            get
            {
                bool bRtn = false;
                if(m_MailboxState != null)
                {
                    bRtn = (m_MailboxState.State == MailboxStateEnum.LockedByAdministrator);
                }
                return bRtn;
            }
        }
        private string m_strDescription = string.Empty;
        private string m_strAccountID = string.Empty;

        private System.ComponentModel.IContainer components = null;
        private EncoreControls.EncoreListView elvOutboundMessages;
        private System.Windows.Forms.ColumnHeader chFrom;
        private System.Windows.Forms.ColumnHeader chTo;
        private System.Windows.Forms.ColumnHeader chSubject;
        private System.Windows.Forms.ColumnHeader chSize;
        private System.Windows.Forms.ColumnHeader chCompressedSize;
        private System.Windows.Forms.ContextMenuStrip cmsMessages;
        private System.Windows.Forms.ToolStripMenuItem tsmiState;
        private System.Windows.Forms.ToolStripMenuItem tsmiCMQueued;
        private System.Windows.Forms.ToolStripMenuItem tsmiCMHolding;
        private System.Windows.Forms.ToolStripMenuItem tsmiView;
        private System.Windows.Forms.ToolStripMenuItem tsmiReject;
        private System.Windows.Forms.ColumnHeader chSent;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem refreshToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmiSilently;
        private System.Windows.Forms.ToolStripMenuItem tsmiWithNDR;
        private System.Windows.Forms.ToolStripMenuItem tsmiWithNote;
        private System.Windows.Forms.Label lblTop;
        private System.Windows.Forms.PictureBox pbTop;
        private System.Windows.Forms.Button btnLaunchWebmail;
        private System.Windows.Forms.Button btnHome;
        private System.Windows.Forms.Button btnDataTransfer;
        private System.Windows.Forms.Button btnSettings;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Button btnOutboundMessages;
        private System.Windows.Forms.ToolStripDropDownButton tsddbMessage;
        private System.Windows.Forms.Panel pnlOutboundMessages;
        private System.Windows.Forms.StatusStrip ssMessages;
        private System.Windows.Forms.ToolStripStatusLabel tsslMailbagSize;
        private System.Windows.Forms.ToolStripStatusLabel tsslMailbagSizeValue;
        private System.Windows.Forms.ToolStripStatusLabel tsslPendingMessages;
        private System.Windows.Forms.ToolStripStatusLabel tsslPendingMessagesValue;
        private System.Windows.Forms.ToolStripStatusLabel tsslState;
        private System.Windows.Forms.ToolStripStatusLabel tsslStateValue;
        private System.Windows.Forms.ToolStrip tsOptions;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton tsbLockMailbox;
        private System.Windows.Forms.ToolStripButton tsbCommitMailbox;
        private System.Windows.Forms.ToolStripButton tsbRevertMailbox;
        private System.Windows.Forms.ToolStripButton tsbFreeMailbox;
        private System.Windows.Forms.Label lblOutboundMessages;
        private System.Windows.Forms.ToolStripMenuItem approveToolStripMenuItem;

        /// <summary>
        /// The MultiSelect assignment runs after InitializeComponent, so it overrides the
        /// designer's false and lets several messages be changed in one action.
        /// </summary>
        public OutboundMessagesPanel() : base()
        {
            InitializeComponent();
            this.elvOutboundMessages.MultiSelect = true;
        }

        /// <summary>
        /// Write-only; it must be set before the panel is first shown, because SetupForm subscribes
        /// to this object's events and every refresh reads from it.
        /// </summary>
        public IMailbagDAO IFMailbagDAO
        {
            set
            {
                m_ifMailbagDAO = value;
            }
        }

        public IMailSettingsDAO IFMailSettingsDAO
        {
            set
            {
                m_ifMailSettingsDAO = value;
            }
        }
        
        #region Mailbag event handlers

        /// <summary>
        /// The DAO can raise this on another thread, so Invoke runs the work on the UI thread and
        /// blocks the raising thread until it finishes.
        /// </summary>
        private void m_ifMailbagDAO_OnConnectedEvent(object sender, ConnectedEventArgs e)
        {
            this.Invoke(new MethodInvoker(() => { HandleMailbagConnectedEvent(e); }));
        }

        private void HandleMailbagConnectedEvent(ConnectedEventArgs e)
        {
            using (TraceLogger.LogEntryExit(4, "MessagesPanel::HandleConnectedEvent", "{0}, {1}", new object[] { e.Connected, e.Aborted }))
            {
                // Reads the DAO's own Connected property rather than the event arguments, which
                // are only logged.
                if (m_ifMailbagDAO.Connected) /* refresh controls if being constructed and we got a successful connection event */
                {
                    // If no state comes back, the previous m_MailboxState and its display are
                    // kept, but the list is still reloaded.
                    MailboxState msTemp = m_ifMailbagDAO.GetMailboxState(0);

                    if (msTemp != null)
                    {
                        m_MailboxState = msTemp;
                        UpdateStateDisplay();
                    }

                    RefreshListView();
                }
            }
        }

        /// <summary>
        /// Marshalled to the UI thread like the other DAO events, because UpdateStateDisplay
        /// touches controls.
        /// </summary>
        private void m_ifMailbagDAO_OnMailboxStateEvent(object sender, MailboxStateEventArgs e)
        {
            Invoke(new MethodInvoker(() => MailbagStateEvent(e)));
        }
        
        private void MailbagStateEvent(MailboxStateEventArgs e)
        {
            // The event's state replaces the cached one without a null check, and
            // UpdateStateDisplay reads it straight away.
            this.m_MailboxState = e.MailboxState;
            UpdateStateDisplay();
        }

        /// <summary>
        /// Rebuilds the status text and toolbar buttons from m_MailboxState, which must be non-null
        /// here. Only the buttons valid for the current state are shown. For example, Locked shows
        /// Commit and Revert, while Waiting, Compressing and Busy show only Free.
        /// </summary>
        private void UpdateStateDisplay()
        {
            string strState = m_MailboxState.State.ToString();
            
            // This state is shown with a resource string instead of the enum name; every other
            // state shows State.ToString().
            if (m_MailboxState.State == MailboxStateEnum.LockedByAdministrator)
            {
                strState = Properties.Resources.LockedTitleCase;
            }

            // Every state except Available shows when it began, e.g. "Waiting at 14:05".
            if (m_MailboxState.State != MailboxStateEnum.Available)
            {
                 strState += string.Format(" {0} {1}", Properties.Resources.At, m_MailboxState.StateChangeTime.ToShortTimeString());
            }

            bool bShowLockButton = false;
            bool bShowFreeButton = false;
            bool bShowCommitButton = false;
            bool bShowRevertButton = false;

            bool bEnableLockButton = false;
            bool bEnableFreeButton = false;
            bool bEnableCommitButton = false;
            bool bEnableRevertButton = false;

            if (m_MailboxState.State == MailboxStateEnum.Available)
            {
                // Has no state 
                bShowLockButton = true;
                bEnableLockButton = true;
            }
            else if (m_MailboxState.State == MailboxStateEnum.Waiting || m_MailboxState.State == MailboxStateEnum.Compressing || m_MailboxState.State == MailboxStateEnum.Busy)
            {
                // Has FREE state
                bShowFreeButton = true;
                bEnableFreeButton = true;
            }
            else if (m_MailboxState.State == MailboxStateEnum.LockedByAdministrator)
            {
                // Has REVERT & COMMIT state
                bShowCommitButton = true;
                bShowRevertButton = true;
                bEnableCommitButton = true;
                bEnableRevertButton = true;

                // DateTime.MinValue stands for no unlock time, so the text ends with the
                // Indefinitely resource instead of an "until" time.
                if (m_MailboxState.UnlockTime != DateTime.MinValue)
                {
                    strState += string.Format(" {0} {1}", Properties.Resources.Until, m_MailboxState.UnlockTime.ToShortTimeString());
                }
                else
                {
                    strState += " " + Properties.Resources.Indefinitely;
                }
            }
            else
            {
                // Error State: Communication Failue.
                bShowLockButton = true;
            }

            // Visibility and enabled state are set separately: in the last branch, which covers
            // any state not named above, Lock is shown but left disabled.
            this.tsbLockMailbox.Enabled = bEnableLockButton;
            this.tsbLockMailbox.Visible = bShowLockButton;

            this.tsbFreeMailbox.Enabled = bEnableFreeButton;
            this.tsbFreeMailbox.Visible = bShowFreeButton;

            this.tsbCommitMailbox.Enabled = bEnableCommitButton;
            this.tsbCommitMailbox.Visible = bShowCommitButton;

            this.tsbRevertMailbox.Enabled = bEnableRevertButton;
            this.tsbRevertMailbox.Visible = bShowRevertButton;

            this.tsslStateValue.Text = strState;
            // Size is formatted by the helper to a kB string with one decimal place, matching the
            // message size columns.
            this.tsslMailbagSizeValue.Text = HelperUtils.BytesTokBytesString1DP(m_MailboxState.Size);
            this.tsslPendingMessagesValue.Text = m_MailboxState.Pending.ToString();
        }
        #endregion

        #region MessageHeaderList event handlers

        /// <summary>
        /// Any header change reloads the whole list rather than patching single rows.
        /// </summary>
        private void m_ifMailbagDAO_OnMessageHeadersEvent(object sender, MessageHeadersEventArgs e)
        {
            Invoke(new MethodInvoker(() => RefreshListView()));
        }
        #endregion

        #region Event Handlers

        private void RefreshListView()
        {
            using (TraceLogger.LogEntryExit(5, "MessagesPanel::RefreshListView"))
            {
                // Fetches a new header list and rebuilds every row, so selection and the italic
                // marks from UpdateMessageState are lost.
                m_mhHeaders = m_ifMailbagDAO.GetMessageHeaders(0);

                elvOutboundMessages.Items.Clear();

                foreach(MessageHeaders mh in m_mhHeaders)
                {
                    ListViewGroup lvg = null; 

                    // Queued and Holding messages are split into system and user groups by
                    // SystemMessage. Any other state leaves lvg null, so the item is added with no
                    // group.
                    switch(mh.MessageState)
                    {
                        case MessageStateEnum.Queued:
                            if(mh.SystemMessage)
                            {
                                lvg = elvOutboundMessages.Groups["lvgSystemQueued"];
                            }
                            else
                            {
                                lvg = elvOutboundMessages.Groups["lvgQueued"];
                            }
                            break;
                        case MessageStateEnum.Holding:
                            if(mh.SystemMessage)
                            {
                                lvg = elvOutboundMessages.Groups["lvgSystemHolding"];
                            }
                            else
                            {
                                lvg = elvOutboundMessages.Groups["lvgHolding"];
                            }
                            break;
                        case MessageStateEnum.Approval:
                            lvg = elvOutboundMessages.Groups["approvalListViewGroup"];
                            break;
                        case MessageStateEnum.Transferring:
                            lvg = elvOutboundMessages.Groups["lvgTransferring"];
                            break;
                        case MessageStateEnum.Deleted:
                            lvg = elvOutboundMessages.Groups["lvgDeleted"];
                            break;
                    }

                    // The group keys above must match the group Name values set in
                    // InitializeComponent; a key with no match gives a null group.
                    ListViewItem lvi = new ListViewItem(lvg);
                    
                    lvi.Text = mh.Sender;
                    lvi.SubItems.Add(mh.Recipients);
                    lvi.SubItems.Add(mh.Subject);
                    
                    // Date and size subitems keep the raw value in Tag next to the formatted Text,
                    // so the original DateTime or byte count is still available from the row.
                    ListViewItem.ListViewSubItem lvsiDateSent = new ListViewItem.ListViewSubItem();
                    lvsiDateSent.Text = mh.DateSent.ToString();
                    lvsiDateSent.Tag = mh.DateSent;
                    lvi.SubItems.Add(lvsiDateSent);

                    ListViewItem.ListViewSubItem lvsiSize = new ListViewItem.ListViewSubItem();
                    lvsiSize.Text = HelperUtils.BytesTokBytesString1DP(mh.Size);
                    lvsiSize.Tag = mh.Size;
                    lvi.SubItems.Add(lvsiSize);
                    
                    ListViewItem.ListViewSubItem lvsiCompressedSize = new ListViewItem.ListViewSubItem();
                    lvsiCompressedSize.Text = HelperUtils.BytesTokBytesString1DP(mh.CompressedSize);
                    lvsiCompressedSize.Tag = mh.CompressedSize;
                    lvi.SubItems.Add(lvsiCompressedSize);
                    
                    // The header object in Tag is what EnableControls, UpdateMessageState and
                    // ViewMessage read back from the selection.
                    lvi.Tag = mh;
                    elvOutboundMessages.Items.Add(lvi);
                }

                // update headers to show counts
                foreach(ListViewGroup lvg in elvOutboundMessages.Groups)
                {
                    // Any earlier count is cut off before the new one is appended. For example,
                    // "Queued: 3 " plus the Messages text has ": " at index 6, Remove(6) leaves
                    // "Queued", and with five items the header becomes "Queued: 5 " plus that
                    // text.
                    string strHeader = lvg.Header;
                    int iIndex = strHeader.IndexOf(": ");
                    
                    // A ": " at index 0 is not treated as an earlier count, so the header is kept
                    // whole before the count is appended.
                    if(iIndex > 0)
                    {
                        strHeader = strHeader.Remove(iIndex);
                    }
                    
                    lvg.Header = string.Format("{0}: {1} {2}", strHeader, lvg.Items.Count, Properties.Resources.Messages);
                }

                elvOutboundMessages.ResizeColumns();
                // The rebuild clears the selection, so the menu state is recalculated from an
                // empty selection.
                EnableControls();
            }
        }

        /// <summary>
        /// Sets the context menu items from the selected message and the mailbox state. Every edit
        /// item stays disabled unless the mailbox is LockedByAdministrator and the message has not
        /// been edited since the last refresh. View depends only on there being exactly one
        /// selected row.
        /// </summary>
        private void EnableControls()
        {
            MessageHeaders mh = elvOutboundMessages.SelectedItemTag as MessageHeaders;
            
            bool bEnableQueued = false;
            bool bEnableHolding = false;
            bool bEnableRejectMenu = false;
            bool bEnableViewMessage = false;
            bool bSystemMessage = false;
            bool bSetApproveState = false;
            bool bEnableApprove = false;

            if(CanEditMailbag) // if not then all must be false
            {
                // With several rows selected, only the first selected row decides which items are
                // enabled, even though UpdateMessageState later applies the action to all of them.
                if(elvOutboundMessages.SelectedItems.Count > 1)
                {
                    mh = elvOutboundMessages.SelectedItems[0].Tag as MessageHeaders;
                }

                // A message already marked Edited by UpdateMessageState enables nothing until a
                // refresh brings back its header again.
                if(mh != null && !mh.Edited)
                {
                    if(mh.MessageState == MessageStateEnum.Queued)
                    { 
                        bEnableRejectMenu = true;
                        bEnableQueued = true;
                    }
                    
                    if(mh.MessageState == MessageStateEnum.Holding)
                    {
                        bEnableRejectMenu = true;
                        bEnableHolding = true; 
                    }
                    // Approval messages can be approved or rejected only when the logged-on policy
                    // has ApproveAutoHold set.
                    if (mh.MessageState == MessageStateEnum.Approval && Forms.MainForm.LoggedOnPolicy.ApproveAutoHold)
                    {
                        bEnableRejectMenu = true;
                        bEnableApprove = true;
                        bSetApproveState = true; 
                    }
                    
                    bSystemMessage = mh.SystemMessage;
                }
            }

            if(elvOutboundMessages.SelectedItems.Count == 1)
            {
                bEnableViewMessage = true;
            }

            tsmiCMQueued.Enabled = bEnableRejectMenu;
            tsmiCMHolding.Enabled = bEnableRejectMenu;
            
            // The Checked marks show the message's current state, Queued or Holding, while both
            // items are enabled together.
            tsmiCMQueued.Checked = bEnableQueued;
            tsmiCMHolding.Checked = bEnableHolding;
            
            // System messages can still change state, but none of the three reject options is
            // enabled for them.
            tsmiSilently.Enabled = bEnableRejectMenu && !bSystemMessage;
            tsmiWithNDR.Enabled = bEnableRejectMenu && !bSystemMessage;
            tsmiWithNote.Enabled = bEnableRejectMenu && !bSystemMessage;
            
            tsmiView.Enabled = bEnableViewMessage;

            // For an approvable message the State submenu is swapped for Approve, so the two items
            // are never shown together.
            tsmiState.Visible = !bSetApproveState;
            approveToolStripMenuItem.Visible = bSetApproveState;
            approveToolStripMenuItem.Enabled = bEnableApprove;
        }

        // context menu

        private void Queued_Handler(object sender, System.EventArgs e)
        {
            UpdateMessageState(MessageUpdateEnum.Queued);
        }
        
        private void Holding_Handler(object sender, System.EventArgs e)
        {
            UpdateMessageState(MessageUpdateEnum.Holding);
        }

        /// <summary>
        /// Plain state changes carry no NDR flag and no reason, so their parameter list stays
        /// empty.
        /// </summary>
        private void UpdateMessageState(MessageUpdateEnum eNewState)
        {
            UpdateMessageState(eNewState, false, string.Empty);
        }

        /// <summary>
        /// Applies eNewState to every selected row. The mailbox state is fetched again first, so
        /// the lock check uses the server's current state rather than the cached one. If the
        /// mailbox is not locked, nothing is queued and a warning is shown.
        /// </summary>
        private void UpdateMessageState(MessageUpdateEnum eNewState, bool bNDR, string strReason)
        {
            using (TraceLogger.LogEntryExit(5, "MessagesPanel::UpdateMessageState", "{0}", new object[] { eNewState.ToString() }))
            {
                MailboxState msTemp = m_ifMailbagDAO.GetMailboxState(0);
                    
                if(msTemp != null)
                {
                    m_MailboxState = msTemp;
                    UpdateStateDisplay();
                }
               
                if(CanEditMailbag)
                {
                    foreach(ListViewItem lvi in elvOutboundMessages.SelectedItems)
                    {
                        // Marking the header Edited keeps EnableControls from offering further
                        // actions on this message until the list is reloaded.
                        MessageHeaders mhHeaders = lvi.Tag as MessageHeaders;

                        mhHeaders.Edited = true;

                        // The parameter order is fixed: for Deleted the NDR flag comes first as
                        // "True" or "False", then the reason if one was given. For example, a
                        // rejection with the note "spam" sends ["True", "spam"], while a silent
                        // reject sends ["False"].
                        List<string> ESCParams = new List<string>();

                        if(eNewState == MessageUpdateEnum.Deleted)
                        {
                            ESCParams.Add(bNDR.ToString());
                        }

                        if(strReason != String.Empty)
                        {
                            ESCParams.Add(strReason);
                        }

                        m_muUpdate.Add(new MessageUpdate(0, mhHeaders.IDMessageHeader, eNewState, ESCParams));
                        
                        // Edited was just set to true, so every updated row is drawn in italics.
                        if(mhHeaders.Edited == true)
                        {
                            lvi.Font = new System.Drawing.Font(lvi.Font, System.Drawing.FontStyle.Italic);
                        }
                    }

                    // The whole batch for this action is sent in one call and then cleared.
                    if(m_bImmediateCommit == true)
                    {
                        m_ifMailbagDAO.UpdateMessageHeaders(m_muUpdate);
                        
                        m_muUpdate.Clear();
                    }
                }
                else
                {
                    HelperUtils.WarningDialog(Properties.Resources.MailbagLocked);
                }
            }
        }

        private void ViewMessage_Handler(object sender, System.EventArgs e)
        {
            ViewMessage();
        }

        /// <summary>
        /// Selection changes and menu opening both call EnableControls, so the menu matches the
        /// rows in focus.
        /// </summary>
        private void elvOutboundMessages_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            EnableControls();
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Opens a message only when exactly one row is selected, the main form allows outbound
        /// content, and the message does not belong to a temporary account. Each refusal is
        /// reported with its own message.
        /// </summary>
        private void ViewMessage()
        {
            using (TraceLogger.LogEntryExit(5, "MessagesPanel::ViewMessage"))
            {
                if(elvOutboundMessages.SelectedItems.Count == 1)
                {
                    if(Forms.MainForm.OutboundMessageContentAllowed)
                    {
                        MessageHeaders mh = elvOutboundMessages.SelectedItemTag as MessageHeaders;
                        if (!mh.TemporaryAccount)
                        {
                            // The view form is modal and is disposed when it closes.
                            using (var mvf = new EncoreControls.MessageViewForm(m_ifMailbagDAO, mh, false))
                            {
                                mvf.ShowDialog();
                            }
                        }
                        else
                        {
                            MessageBox.Show("This is a message from a Personal Account and cannot be viewed");
                        }
                    }
                    else
                    {
                        HelperUtils.WarningDialog(Properties.Resources.OutboundMessagesNotAllowed);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the same steps as showing the panel; an exception is logged and not rethrown, so a
        /// failed refresh leaves the panel open.
        /// </summary>
        private void Refresh_Handler(object sender, System.EventArgs e)
        {
            try
            {
                SetupForm();
            }
            catch(Exception ex)
            {
                TraceLogger.WriteException("MessagesPanel::Refresh_Handler", ex);
            }
        }

        /// <summary>
        /// A silent reject is a Deleted update with the NDR flag false, and it is sent only after
        /// the user confirms.
        /// </summary>
        private void Delete_Handler(object sender, System.EventArgs e)
        {
            if(HelperUtils.ConfirmationDialog(HelperStrings.ConfirmMessageRejectSilently))
            {
                UpdateMessageState(MessageUpdateEnum.Deleted, false, String.Empty);
            }
        }

        /// <summary>
        /// The same Deleted update as a silent reject, but with the NDR flag true.
        /// </summary>
        private void Reject_Handler(object sender, System.EventArgs e)
        {
            if(HelperUtils.ConfirmationDialog(HelperStrings.ConfirmMessageRejectWithNDR))
            {
                UpdateMessageState(MessageUpdateEnum.Deleted, true, String.Empty);
            }
        }

        /// <summary>
        /// The reason typed into the dialog is added after the NDR flag; cancelling the dialog
        /// sends nothing.
        /// </summary>
        private void RejectWithNote_Handler(object sender, System.EventArgs e)
        {
            using (var rejectMessageForm = new EncoreControls.RejectMessageForm())
            {
                if(rejectMessageForm.ShowDialog() == DialogResult.OK)
                {
                    UpdateMessageState(MessageUpdateEnum.Deleted, true, rejectMessageForm.Reason);
                }
            }
        }

        /// <summary>
        /// The button is disabled before the request so it cannot be clicked twice. It stays
        /// disabled until UpdateStateDisplay runs again, for example from a state event or a
        /// refresh.
        /// </summary>
        private void tsbLockMailbag_Click(object sender, System.EventArgs e)
        {
            this.tsbLockMailbox.Enabled = false;
            m_ifMailbagDAO.UpdateMailboxState(0, MailboxStateUpdateEnum.Lock, 0);
        }

        private void tsbFreeMailbag_Click(object sender, System.EventArgs e)
        {
            this.tsbFreeMailbox.Enabled = false;
            m_ifMailbagDAO.UpdateMailboxState(0, MailboxStateUpdateEnum.Free, 0);
        }

        /// <summary>
        /// Commit and Revert are disabled together, because after either one the other makes no
        /// sense until a new state arrives.
        /// </summary>
        private void tsbCommitMailbox_Click(object sender, System.EventArgs e)
        {
            this.tsbCommitMailbox.Enabled = false;
            this.tsbRevertMailbox.Enabled = false;
            m_ifMailbagDAO.UpdateMailboxState(0, MailboxStateUpdateEnum.Commit, 0);
        }

        private void tsbRevertMailbox_Click(object sender, System.EventArgs e)
        {
            this.tsbCommitMailbox.Enabled = false;
            this.tsbRevertMailbox.Enabled = false;
            m_ifMailbagDAO.UpdateMailboxState(0, MailboxStateUpdateEnum.Revert, 0);
        }

        private void cmsMessages_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            EnableControls();
        }
        #endregion

        /// <summary>
        /// Each time the panel becomes visible outside the designer, it reloads state and messages.
        /// </summary>
        private void OutboundMessagesPanel_VisibleChanged(object sender, System.EventArgs e)
        {
            if(!DesignMode && Visible)
            {
                this.SetupForm();
            }
        }

        /// <summary>
        /// Shows the message panel in place of the full-size notice label, pulls state and headers
        /// if the DAO is connected, then attaches the DAO events the first time through.
        /// EnableControls still runs while disconnected, so the menu reflects the current list.
        /// </summary>
        private void SetupForm()
        {
            this.lblOutboundMessages.Visible = false;
            this.pnlOutboundMessages.Visible = true;

            if(m_ifMailbagDAO != null)
            {
                 if(m_ifMailbagDAO.Connected) /* refresh controls if being constructed and we got a successful connection event */
                {
                    MailboxState msTemp = m_ifMailbagDAO.GetMailboxState(0);

                    if(msTemp != null)
                    {
                        m_MailboxState = msTemp;
                        UpdateStateDisplay();
                    }

                    RefreshListView();
                }

                this.EnableControls();
            }

            // Handlers are attached only once for the life of the panel; Dispose detaches them.
            if (!m_bEventsCreated)
            {
                m_ifMailbagDAO.OnMessageHeadersEvent += new MessageHeadersEventHandler(m_ifMailbagDAO_OnMessageHeadersEvent);
                m_ifMailbagDAO.OnConnectedEvent += new ConnectedEventHandler(m_ifMailbagDAO_OnConnectedEvent);
                m_ifMailbagDAO.OnMailboxStateEvent += new MailboxStateEventHandler(m_ifMailbagDAO_OnMailboxStateEvent);

                m_bEventsCreated = true;
            }
        }

        #region Ribbon

        /// <summary>
        /// Home, Data Transfer, Settings and Help all ask MailboxNavigationConfirmation before
        /// switching panels; Launch Webmail does not.
        /// </summary>
        private void btnHome_Click(object sender, EventArgs e)
        {
            if(MailboxNavigationConfirmation())
            {
                FirePanelChangeEvent(PanelType.HomePanel);
            }
        }

        private void btnLaunchWebmail_Click(object sender, EventArgs e)
        {
            FirePanelChangeEvent(PanelType.LaunchWebmailPanel);
        }

        private void btnDataTransfer_Click(object sender, EventArgs e)
        {
            if(MailboxNavigationConfirmation())
            {
                FirePanelChangeEvent(PanelType.DataTransferPanel);
            }
        }

        private void btnSettings_Click(object sender, EventArgs e)
        {
            if(MailboxNavigationConfirmation())
            {
                FirePanelChangeEvent(PanelType.SettingsPanel);
            }
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            if(MailboxNavigationConfirmation())
            {
                FirePanelChangeEvent(PanelType.HelpPanel);
            }
        }

        /// <summary>
        /// Returns true unless the mailbox is LockedByAdministrator and the user declines the
        /// confirmation, so leaving the panel while holding the lock needs explicit consent. With
        /// no state received yet it returns true.
        /// </summary>
        private bool MailboxNavigationConfirmation()
        {
            bool bRtn = true;

            if(m_MailboxState != null)
            {
                if(m_MailboxState.State == MailboxStateEnum.LockedByAdministrator)
                {
                    bRtn = HelperUtils.ConfirmationDialog(Properties.Resources.ConfirmMailboxLock);
                }
            }
            
            return bRtn;
        }

        #endregion

        /// <summary>
        /// Applies custom branding outside the designer: each image or text replaces the designer
        /// default only when the branding manager supplies it.
        /// </summary>
        private void OutboundMessagesPanel_Load(object sender, EventArgs e)
        {
            if(!DesignMode)
            {
                CustomBrandingManager cbm = CustomBrandingManager.GetInstance();

                if(cbm != null)
                {
                    this.pbTop.BackgroundImage = cbm.OutboundMessages64;

                    if(cbm.Home32 != null)
                    {
                        this.btnHome.Image = cbm.Home32;
                    }

                    if(cbm.LaunchWebmail32 != null)
                    {
                        this.btnLaunchWebmail.Image = cbm.LaunchWebmail32;
                    }

                    if(cbm.OutboundMessages32 != null)
                    {
                        this.btnOutboundMessages.Image = cbm.OutboundMessages32;
                    }

                    if(cbm.DataTransfer32 != null)
                    {
                        this.btnDataTransfer.Image = cbm.DataTransfer32;
                    }

                    if(cbm.Settings32 != null)
                    {
                        this.btnSettings.Image = cbm.Settings32;
                    }

                    if(cbm.Help32 != null)
                    {
                        this.btnHelp.Image = cbm.Help32;
                    }

                    if(cbm.BorderColour.HasValue == true)
                    {
                        this.btnHome.FlatAppearance.BorderSize = cbm.BorderSize;
                        this.btnLaunchWebmail.FlatAppearance.BorderSize = cbm.BorderSize;
                        this.btnOutboundMessages.FlatAppearance.BorderSize = cbm.BorderSize;
                        this.btnDataTransfer.FlatAppearance.BorderSize = cbm.BorderSize;
                        this.btnSettings.FlatAppearance.BorderSize = cbm.BorderSize;
                        this.btnHelp.FlatAppearance.BorderSize = cbm.BorderSize;

                        this.btnHome.FlatAppearance.BorderColor = cbm.BorderColour.Value;
                        this.btnLaunchWebmail.FlatAppearance.BorderColor = cbm.BorderColour.Value;
                        this.btnOutboundMessages.FlatAppearance.BorderColor = cbm.BorderColour.Value;
                        this.btnDataTransfer.FlatAppearance.BorderColor = cbm.BorderColour.Value;
                        this.btnSettings.FlatAppearance.BorderColor = cbm.BorderColour.Value;
                        this.btnHelp.FlatAppearance.BorderColor = cbm.BorderColour.Value;
                    }

                    if(cbm.HoverColour.HasValue == true)
                    {
                        this.btnHome.FlatAppearance.MouseOverBackColor = cbm.HoverColour.Value;
                        this.btnHome.FlatAppearance.MouseDownBackColor = cbm.HoverColour.Value;

                        this.btnLaunchWebmail.FlatAppearance.MouseOverBackColor = cbm.HoverColour.Value;
                        this.btnLaunchWebmail.FlatAppearance.MouseDownBackColor = cbm.HoverColour.Value;

                        this.btnOutboundMessages.FlatAppearance.MouseOverBackColor = cbm.HoverColour.Value;
                        this.btnOutboundMessages.FlatAppearance.MouseDownBackColor = cbm.HoverColour.Value;

                        this.btnDataTransfer.FlatAppearance.MouseOverBackColor = cbm.HoverColour.Value;
                        this.btnDataTransfer.FlatAppearance.MouseDownBackColor = cbm.HoverColour.Value;

                        this.btnSettings.FlatAppearance.MouseOverBackColor = cbm.HoverColour.Value;
                        this.btnSettings.FlatAppearance.MouseDownBackColor = cbm.HoverColour.Value;

                        this.btnHelp.FlatAppearance.MouseOverBackColor = cbm.HoverColour.Value;
                        this.btnHelp.FlatAppearance.MouseDownBackColor = cbm.HoverColour.Value;

                        // The hover colour also becomes the back colour of this panel's own ribbon
                        // button, marking it as the current panel.
                        this.btnOutboundMessages.BackColor = cbm.HoverColour.Value;
                    }

                    // The picture and title label are attached to pnlTop before the branding
                    // background colour is applied to them and to the panel.
                    this.pbTop.Parent = this.pnlTop;
                    this.lblTop.Parent = this.pnlTop;

                    if(cbm.ButtonBackgroundColour.HasValue == true)
                    {
                        this.pbTop.BackColor = cbm.ButtonBackgroundColour.Value;
                        this.lblTop.BackColor = cbm.ButtonBackgroundColour.Value;
                        this.pnlTop.BackColor = cbm.ButtonBackgroundColour.Value;
                    }
                    

                    if (cbm.LaunchWebmail != null)
                    {
                        this.btnLaunchWebmail.Text = cbm.LaunchWebmail;
                    }

                    if(cbm.OutboundMessages != null)
                    {
                        this.btnOutboundMessages.Text = cbm.OutboundMessages;
                        this.lblTop.Text = cbm.OutboundMessages;
                    }

                    if(cbm.DataTransfer != null)
                    {
                        this.btnDataTransfer.Text = cbm.DataTransfer;
                    }
                }
            }
        }

        /// <summary>
        /// Approving moves the message from Approval to Queued through the same path as a manual
        /// state change, so it also needs the mailbox lock.
        /// </summary>
        private void approveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UpdateMessageState(MessageUpdateEnum.Queued);
        }

        /// <summary>
        /// Besides the designer components, it detaches the DAO handlers if they were attached, so
        /// the DAO stops calling back into a disposed panel. Delegates with the same target and
        /// method compare equal, so the new instances remove the ones added in SetupForm.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && m_bEventsCreated)
            {
                m_ifMailbagDAO.OnMessageHeadersEvent -= new MessageHeadersEventHandler(m_ifMailbagDAO_OnMessageHeadersEvent);
                m_ifMailbagDAO.OnConnectedEvent -= new ConnectedEventHandler(m_ifMailbagDAO_OnConnectedEvent);
                m_ifMailbagDAO.OnMailboxStateEvent -= new MailboxStateEventHandler(m_ifMailbagDAO_OnMailboxStateEvent);
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Builds the panel's controls. The ListViewGroup Name values are the keys that
        /// RefreshListView looks up, and the column order From, To, Subject, Sent, Size, Compressed
        /// matches the order in which it adds subitems. The context menu serves both as the list's
        /// right-click menu and as the Message toolbar drop-down, and Refresh is also bound to F5.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewGroup listViewGroup1 = new System.Windows.Forms.ListViewGroup("Queued", System.Windows.Forms.HorizontalAlignment.Center);
            System.Windows.Forms.ListViewGroup listViewGroup2 = new System.Windows.Forms.ListViewGroup("Postponed", System.Windows.Forms.HorizontalAlignment.Center);
            System.Windows.Forms.ListViewGroup listViewGroup3 = new System.Windows.Forms.ListViewGroup("Holding", System.Windows.Forms.HorizontalAlignment.Center);
            System.Windows.Forms.ListViewGroup listViewGroup4 = new System.Windows.Forms.ListViewGroup("System Queued", System.Windows.Forms.HorizontalAlignment.Center);
            System.Windows.Forms.ListViewGroup listViewGroup5 = new System.Windows.Forms.ListViewGroup("Transferring", System.Windows.Forms.HorizontalAlignment.Center);
            System.Windows.Forms.ListViewGroup listViewGroup6 = new System.Windows.Forms.ListViewGroup("Deleted", System.Windows.Forms.HorizontalAlignment.Center);
            System.Windows.Forms.ListViewGroup listViewGroup7 = new System.Windows.Forms.ListViewGroup("System Holding", System.Windows.Forms.HorizontalAlignment.Center);
            System.Windows.Forms.ListViewGroup listViewGroup8 = new System.Windows.Forms.ListViewGroup("Awaiting Approval", System.Windows.Forms.HorizontalAlignment.Center);
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutboundMessagesPanel));
            this.elvOutboundMessages = new EncoreControls.EncoreListView();
            this.chFrom = new System.Windows.Forms.ColumnHeader();
            this.chTo = new System.Windows.Forms.ColumnHeader();
            this.chSubject = new System.Windows.Forms.ColumnHeader();
            this.chSent = new System.Windows.Forms.ColumnHeader();
            this.chSize = new System.Windows.Forms.ColumnHeader();
            this.chCompressedSize = new System.Windows.Forms.ColumnHeader();
            this.cmsMessages = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiState = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCMQueued = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCMHolding = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiView = new System.Windows.Forms.ToolStripMenuItem();
            this.approveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiReject = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSilently = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiWithNDR = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiWithNote = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsddbMessage = new System.Windows.Forms.ToolStripDropDownButton();
            this.pbTop = new System.Windows.Forms.PictureBox();
            this.lblTop = new System.Windows.Forms.Label();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnSettings = new System.Windows.Forms.Button();
            this.btnDataTransfer = new System.Windows.Forms.Button();
            this.btnHome = new System.Windows.Forms.Button();
            this.btnLaunchWebmail = new System.Windows.Forms.Button();
            this.btnOutboundMessages = new System.Windows.Forms.Button();
            this.pnlOutboundMessages = new System.Windows.Forms.Panel();
            this.ssMessages = new System.Windows.Forms.StatusStrip();
            this.tsslMailbagSize = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsslMailbagSizeValue = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsslPendingMessages = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsslPendingMessagesValue = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsslState = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsslStateValue = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsOptions = new System.Windows.Forms.ToolStrip();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbLockMailbox = new System.Windows.Forms.ToolStripButton();
            this.tsbCommitMailbox = new System.Windows.Forms.ToolStripButton();
            this.tsbRevertMailbox = new System.Windows.Forms.ToolStripButton();
            this.tsbFreeMailbox = new System.Windows.Forms.ToolStripButton();
            this.lblOutboundMessages = new System.Windows.Forms.Label();
            this.pnlTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            this.cmsMessages.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbTop)).BeginInit();
            this.pnlOutboundMessages.SuspendLayout();
            this.ssMessages.SuspendLayout();
            this.tsOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.btnOutboundMessages);
            this.pnlTop.Controls.Add(this.btnLaunchWebmail);
            this.pnlTop.Controls.Add(this.btnHome);
            this.pnlTop.Controls.Add(this.btnDataTransfer);
            this.pnlTop.Controls.Add(this.btnSettings);
            this.pnlTop.Controls.Add(this.btnHelp);
            this.pnlTop.Controls.Add(this.lblTop);
            this.pnlTop.Controls.Add(this.pbTop);
            this.pnlTop.Size = new System.Drawing.Size(1024, 80);
            // 
            // elvOutboundMessages
            // 
            this.elvOutboundMessages.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.elvOutboundMessages.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chFrom,
            this.chTo,
            this.chSubject,
            this.chSent,
            this.chSize,
            this.chCompressedSize});
            this.elvOutboundMessages.ContextMenuStrip = this.cmsMessages;
            this.elvOutboundMessages.FullRowSelect = true;
            listViewGroup1.Header = "Queued";
            listViewGroup1.HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            listViewGroup1.Name = "lvgQueued";
            listViewGroup2.Header = "Postponed";
            listViewGroup2.HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            listViewGroup2.Name = "lvgPostponed";
            listViewGroup3.Header = "Holding";
            listViewGroup3.HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            listViewGroup3.Name = "lvgHolding";
            listViewGroup4.Header = "System Queued";
            listViewGroup4.HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            listViewGroup4.Name = "lvgSystemQueued";
            listViewGroup5.Header = "Transferring";
            listViewGroup5.HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            listViewGroup5.Name = "lvgTransferring";
            listViewGroup6.Header = "Deleted";
            listViewGroup6.HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            listViewGroup6.Name = "lvgDeleted";
            listViewGroup7.Header = "System Holding";
            listViewGroup7.HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            listViewGroup7.Name = "lvgSystemHolding";
            listViewGroup8.Header = "Awaiting Approval";
            listViewGroup8.HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            listViewGroup8.Name = "approvalListViewGroup";
            this.elvOutboundMessages.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            listViewGroup1,
            listViewGroup2,
            listViewGroup3,
            listViewGroup4,
            listViewGroup5,
            listViewGroup6,
            listViewGroup7,
            listViewGroup8});
            this.elvOutboundMessages.HideSelection = false;
            this.elvOutboundMessages.Location = new System.Drawing.Point(0, 26);
            this.elvOutboundMessages.MultiSelect = false;
            this.elvOutboundMessages.Name = "elvOutboundMessages";
            this.elvOutboundMessages.Size = new System.Drawing.Size(1024, 641);
            this.elvOutboundMessages.SortColumn = 0;
            this.elvOutboundMessages.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.elvOutboundMessages.TabIndex = 2;
            this.elvOutboundMessages.UseCompatibleStateImageBehavior = false;
            this.elvOutboundMessages.View = System.Windows.Forms.View.Details;
            this.elvOutboundMessages.SelectedIndexChanged += new System.EventHandler(this.elvOutboundMessages_SelectedIndexChanged);
            this.elvOutboundMessages.DoubleClick += new System.EventHandler(this.ViewMessage_Handler);
            // 
            // chFrom
            // 
            this.chFrom.Text = "From";
            this.chFrom.Width = 75;
            // 
            // chTo
            // 
            this.chTo.Text = "To";
            this.chTo.Width = 75;
            // 
            // chSubject
            // 
            this.chSubject.Text = "Subject";
            this.chSubject.Width = 80;
            // 
            // chSent
            // 
            this.chSent.Tag = "DateTime";
            this.chSent.Text = "Sent";
            this.chSent.Width = 70;
            // 
            // chSize
            // 
            this.chSize.Tag = "int";
            this.chSize.Text = "Size";
            this.chSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.chSize.Width = 70;
            // 
            // chCompressedSize
            // 
            this.chCompressedSize.Tag = "int";
            this.chCompressedSize.Text = "Compressed";
            this.chCompressedSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.chCompressedSize.Width = 100;
            // 
            // cmsMessages
            // 
            this.cmsMessages.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiState,
            this.tsmiView,
            this.approveToolStripMenuItem,
            this.tsmiReject,
            this.toolStripMenuItem2,
            this.refreshToolStripMenuItem});
            this.cmsMessages.Name = "cmsMessages";
            this.cmsMessages.OwnerItem = this.tsddbMessage;
            this.cmsMessages.Size = new System.Drawing.Size(133, 120);
            this.cmsMessages.Opening += new System.ComponentModel.CancelEventHandler(this.cmsMessages_Opening);
            // 
            // tsmiState
            // 
            this.tsmiState.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiCMQueued,
            this.tsmiCMHolding});
            this.tsmiState.Name = "tsmiState";
            this.tsmiState.Size = new System.Drawing.Size(132, 22);
            this.tsmiState.Text = "State";
            // 
            // tsmiCMQueued
            // 
            this.tsmiCMQueued.Name = "tsmiCMQueued";
            this.tsmiCMQueued.Size = new System.Drawing.Size(117, 22);
            this.tsmiCMQueued.Text = "Queued";
            this.tsmiCMQueued.ToolTipText = "Transmit message in the next session";
            this.tsmiCMQueued.Click += new System.EventHandler(this.Queued_Handler);
            // 
            // tsmiCMHolding
            // 
            this.tsmiCMHolding.Name = "tsmiCMHolding";
            this.tsmiCMHolding.Size = new System.Drawing.Size(117, 22);
            this.tsmiCMHolding.Text = "Holding";
            this.tsmiCMHolding.ToolTipText = "Delay transmission permanently";
            this.tsmiCMHolding.Click += new System.EventHandler(this.Holding_Handler);
            // 
            // tsmiView
            // 
            this.tsmiView.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.tsmiView.Name = "tsmiView";
            this.tsmiView.Size = new System.Drawing.Size(132, 22);
            this.tsmiView.Text = "View";
            this.tsmiView.Click += new System.EventHandler(this.ViewMessage_Handler);
            // 
            // approveToolStripMenuItem
            // 
            this.approveToolStripMenuItem.Name = "approveToolStripMenuItem";
            this.approveToolStripMenuItem.Size = new System.Drawing.Size(132, 22);
            this.approveToolStripMenuItem.Text = "Approve";
            this.approveToolStripMenuItem.Click += new System.EventHandler(this.approveToolStripMenuItem_Click);
            // 
            // tsmiReject
            // 
            this.tsmiReject.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiSilently,
            this.tsmiWithNDR,
            this.tsmiWithNote});
            this.tsmiReject.Name = "tsmiReject";
            this.tsmiReject.Size = new System.Drawing.Size(132, 22);
            this.tsmiReject.Text = "Reject";
            // 
            // tsmiSilently
            // 
            this.tsmiSilently.Name = "tsmiSilently";
            this.tsmiSilently.Size = new System.Drawing.Size(128, 22);
            this.tsmiSilently.Text = "Silently";
            this.tsmiSilently.Click += new System.EventHandler(this.Delete_Handler);
            // 
            // tsmiWithNDR
            // 
            this.tsmiWithNDR.Name = "tsmiWithNDR";
            this.tsmiWithNDR.Size = new System.Drawing.Size(128, 22);
            this.tsmiWithNDR.Text = "With NDR";
            this.tsmiWithNDR.Click += new System.EventHandler(this.Reject_Handler);
            // 
            // tsmiWithNote
            // 
            this.tsmiWithNote.Name = "tsmiWithNote";
            this.tsmiWithNote.Size = new System.Drawing.Size(128, 22);
            this.tsmiWithNote.Text = "With Note";
            this.tsmiWithNote.Click += new System.EventHandler(this.RejectWithNote_Handler);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(129, 6);
            // 
            // refreshToolStripMenuItem
            // 
            this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
            this.refreshToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F5;
            this.refreshToolStripMenuItem.Size = new System.Drawing.Size(132, 22);
            this.refreshToolStripMenuItem.Text = "Refresh";
            this.refreshToolStripMenuItem.Click += new System.EventHandler(this.Refresh_Handler);
            // 
            // tsddbMessage
            // 
            this.tsddbMessage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsddbMessage.DropDown = this.cmsMessages;
            this.tsddbMessage.Image = ((System.Drawing.Image)(resources.GetObject("tsddbMessage.Image")));
            this.tsddbMessage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsddbMessage.Name = "tsddbMessage";
            this.tsddbMessage.Size = new System.Drawing.Size(66, 22);
            this.tsddbMessage.Text = "Message";
            // 
            // pbTop
            // 
            this.pbTop.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.pbTop.BackgroundImage = Properties.Resources.mail_64;
            this.pbTop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pbTop.Location = new System.Drawing.Point(3, 3);
            this.pbTop.Name = "pbTop";
            this.pbTop.Size = new System.Drawing.Size(64, 74);
            this.pbTop.TabIndex = 0;
            this.pbTop.TabStop = false;
            // 
            // lblTop
            // 
            this.lblTop.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lblTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTop.Location = new System.Drawing.Point(73, 3);
            this.lblTop.Name = "lblTop";
            this.lblTop.Size = new System.Drawing.Size(212, 74);
            this.lblTop.TabIndex = 0;
            this.lblTop.Text = "Outbound Messages";
            this.lblTop.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.BackColor = System.Drawing.Color.Transparent;
            this.btnHelp.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(101)))), ((int)(((byte)(161)))));
            this.btnHelp.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(201)))));
            this.btnHelp.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(201)))));
            this.btnHelp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnHelp.Image = Properties.Resources.unknown_32;
            this.btnHelp.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnHelp.Location = new System.Drawing.Point(947, 3);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(74, 74);
            this.btnHelp.TabIndex = 5;
            this.btnHelp.Text = "Help";
            this.btnHelp.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnHelp.UseVisualStyleBackColor = false;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnSettings
            // 
            this.btnSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSettings.BackColor = System.Drawing.Color.Transparent;
            this.btnSettings.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(101)))), ((int)(((byte)(161)))));
            this.btnSettings.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(201)))));
            this.btnSettings.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(201)))));
            this.btnSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSettings.Image = Properties.Resources.window_gear_32;
            this.btnSettings.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnSettings.Location = new System.Drawing.Point(867, 3);
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.Size = new System.Drawing.Size(74, 74);
            this.btnSettings.TabIndex = 4;
            this.btnSettings.Text = "Settings";
            this.btnSettings.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnSettings.UseVisualStyleBackColor = false;
            this.btnSettings.Click += new System.EventHandler(this.btnSettings_Click);
            // 
            // btnDataTransfer
            // 
            this.btnDataTransfer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDataTransfer.BackColor = System.Drawing.Color.Transparent;
            this.btnDataTransfer.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(101)))), ((int)(((byte)(161)))));
            this.btnDataTransfer.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(201)))));
            this.btnDataTransfer.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(201)))));
            this.btnDataTransfer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDataTransfer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnDataTransfer.Image = Properties.Resources.satellite_dish_32;
            this.btnDataTransfer.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnDataTransfer.Location = new System.Drawing.Point(787, 3);
            this.btnDataTransfer.Name = "btnDataTransfer";
            this.btnDataTransfer.Size = new System.Drawing.Size(74, 74);
            this.btnDataTransfer.TabIndex = 3;
            this.btnDataTransfer.Text = "Data Transfer";
            this.btnDataTransfer.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnDataTransfer.UseVisualStyleBackColor = false;
            this.btnDataTransfer.Click += new System.EventHandler(this.btnDataTransfer_Click);
            // 
            // btnHome
            // 
            this.btnHome.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHome.BackColor = System.Drawing.Color.Transparent;
            this.btnHome.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(101)))), ((int)(((byte)(161)))));
            this.btnHome.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(201)))));
            this.btnHome.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(201)))));
            this.btnHome.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnHome.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnHome.Image = Properties.Resources.home_32;
            this.btnHome.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnHome.Location = new System.Drawing.Point(547, 3);
            this.btnHome.Name = "btnHome";
            this.btnHome.Size = new System.Drawing.Size(74, 74);
            this.btnHome.TabIndex = 1;
            this.btnHome.Text = "Home";
            this.btnHome.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnHome.UseVisualStyleBackColor = false;
            this.btnHome.Click += new System.EventHandler(this.btnHome_Click);
            // 
            // btnLaunchWebmail
            // 
            this.btnLaunchWebmail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnLaunchWebmail.BackColor = System.Drawing.Color.Transparent;
            this.btnLaunchWebmail.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(101)))), ((int)(((byte)(161)))));
            this.btnLaunchWebmail.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(201)))));
            this.btnLaunchWebmail.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(201)))));
            this.btnLaunchWebmail.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLaunchWebmail.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnLaunchWebmail.Image = Properties.Resources.mail_cloud_32;
            this.btnLaunchWebmail.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnLaunchWebmail.Location = new System.Drawing.Point(627, 3);
            this.btnLaunchWebmail.Name = "btnLaunchWebmail";
            this.btnLaunchWebmail.Size = new System.Drawing.Size(74, 74);
            this.btnLaunchWebmail.TabIndex = 2;
            this.btnLaunchWebmail.Text = "Launch Webmail";
            this.btnLaunchWebmail.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnLaunchWebmail.UseVisualStyleBackColor = false;
            this.btnLaunchWebmail.Click += new System.EventHandler(this.btnLaunchWebmail_Click);
            // 
            // btnOutboundMessages
            // 
            this.btnOutboundMessages.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOutboundMessages.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(201)))));
            this.btnOutboundMessages.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(201)))));
            this.btnOutboundMessages.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(201)))));
            this.btnOutboundMessages.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(201)))));
            this.btnOutboundMessages.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOutboundMessages.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOutboundMessages.Image = Properties.Resources.mail_32;
            this.btnOutboundMessages.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnOutboundMessages.Location = new System.Drawing.Point(707, 3);
            this.btnOutboundMessages.Name = "btnOutboundMessages";
            this.btnOutboundMessages.Size = new System.Drawing.Size(74, 74);
            this.btnOutboundMessages.TabIndex = 6;
            this.btnOutboundMessages.Text = "Outbound Messages";
            this.btnOutboundMessages.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnOutboundMessages.UseVisualStyleBackColor = false;
            // 
            // pnlOutboundMessages
            // 
            this.pnlOutboundMessages.Controls.Add(this.ssMessages);
            this.pnlOutboundMessages.Controls.Add(this.tsOptions);
            this.pnlOutboundMessages.Controls.Add(this.elvOutboundMessages);
            this.pnlOutboundMessages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlOutboundMessages.Location = new System.Drawing.Point(0, 80);
            this.pnlOutboundMessages.Name = "pnlOutboundMessages";
            this.pnlOutboundMessages.Size = new System.Drawing.Size(1024, 688);
            this.pnlOutboundMessages.TabIndex = 4;
            // 
            // ssMessages
            // 
            this.ssMessages.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsslMailbagSize,
            this.tsslMailbagSizeValue,
            this.tsslPendingMessages,
            this.tsslPendingMessagesValue,
            this.tsslState,
            this.tsslStateValue});
            this.ssMessages.Location = new System.Drawing.Point(0, 666);
            this.ssMessages.Name = "ssMessages";
            this.ssMessages.Size = new System.Drawing.Size(1024, 22);
            this.ssMessages.TabIndex = 4;
            this.ssMessages.Text = "Messages";
            // 
            // tsslMailbagSize
            // 
            this.tsslMailbagSize.Name = "tsslMailbagSize";
            this.tsslMailbagSize.Size = new System.Drawing.Size(76, 17);
            this.tsslMailbagSize.Text = "Mailbag Size:";
            // 
            // tsslMailbagSizeValue
            // 
            this.tsslMailbagSizeValue.Name = "tsslMailbagSizeValue";
            this.tsslMailbagSizeValue.Size = new System.Drawing.Size(38, 17);
            this.tsslMailbagSizeValue.Text = "0.0 kB";
            // 
            // tsslPendingMessages
            // 
            this.tsslPendingMessages.Name = "tsslPendingMessages";
            this.tsslPendingMessages.Size = new System.Drawing.Size(108, 17);
            this.tsslPendingMessages.Text = "Pending Messages:";
            // 
            // tsslPendingMessagesValue
            // 
            this.tsslPendingMessagesValue.Name = "tsslPendingMessagesValue";
            this.tsslPendingMessagesValue.Size = new System.Drawing.Size(13, 17);
            this.tsslPendingMessagesValue.Text = "0";
            // 
            // tsslState
            // 
            this.tsslState.Name = "tsslState";
            this.tsslState.Size = new System.Drawing.Size(36, 17);
            this.tsslState.Text = "State:";
            // 
            // tsslStateValue
            // 
            this.tsslStateValue.Name = "tsslStateValue";
            this.tsslStateValue.Size = new System.Drawing.Size(58, 17);
            this.tsslStateValue.Text = "Unknown";
            // 
            // tsOptions
            // 
            this.tsOptions.AutoSize = false;
            this.tsOptions.CanOverflow = false;
            this.tsOptions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator1,
            this.tsddbMessage,
            this.toolStripSeparator4,
            this.tsbLockMailbox,
            this.tsbCommitMailbox,
            this.tsbRevertMailbox,
            this.tsbFreeMailbox});
            this.tsOptions.Location = new System.Drawing.Point(0, 0);
            this.tsOptions.Name = "tsOptions";
            this.tsOptions.Size = new System.Drawing.Size(1024, 25);
            this.tsOptions.TabIndex = 3;
            this.tsOptions.Text = "Options";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbLockMailbox
            // 
            this.tsbLockMailbox.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbLockMailbox.Image = ((System.Drawing.Image)(resources.GetObject("tsbLockMailbox.Image")));
            this.tsbLockMailbox.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbLockMailbox.Name = "tsbLockMailbox";
            this.tsbLockMailbox.Size = new System.Drawing.Size(82, 22);
            this.tsbLockMailbox.Text = "Lock Mailbox";
            this.tsbLockMailbox.Click += new System.EventHandler(this.tsbLockMailbag_Click);
            // 
            // tsbCommitMailbox
            // 
            this.tsbCommitMailbox.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbCommitMailbox.Image = ((System.Drawing.Image)(resources.GetObject("tsbCommitMailbox.Image")));
            this.tsbCommitMailbox.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbCommitMailbox.Name = "tsbCommitMailbox";
            this.tsbCommitMailbox.Size = new System.Drawing.Size(104, 22);
            this.tsbCommitMailbox.Text = "Commit Changes";
            this.tsbCommitMailbox.Click += new System.EventHandler(this.tsbCommitMailbox_Click);
            // 
            // tsbRevertMailbox
            // 
            this.tsbRevertMailbox.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbRevertMailbox.Image = ((System.Drawing.Image)(resources.GetObject("tsbRevertMailbox.Image")));
            this.tsbRevertMailbox.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbRevertMailbox.Name = "tsbRevertMailbox";
            this.tsbRevertMailbox.Size = new System.Drawing.Size(93, 22);
            this.tsbRevertMailbox.Text = "Revert Changes";
            this.tsbRevertMailbox.Click += new System.EventHandler(this.tsbRevertMailbox_Click);
            // 
            // tsbFreeMailbox
            // 
            this.tsbFreeMailbox.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbFreeMailbox.Image = ((System.Drawing.Image)(resources.GetObject("tsbFreeMailbox.Image")));
            this.tsbFreeMailbox.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbFreeMailbox.Name = "tsbFreeMailbox";
            this.tsbFreeMailbox.Size = new System.Drawing.Size(79, 22);
            this.tsbFreeMailbox.Text = "Free Mailbox";
            this.tsbFreeMailbox.Click += new System.EventHandler(this.tsbFreeMailbag_Click);
            // 
            // lblOutboundMessages
            // 
            this.lblOutboundMessages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblOutboundMessages.Font = new System.Drawing.Font("Microsoft Sans Serif", 24F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOutboundMessages.Location = new System.Drawing.Point(0, 0);
            this.lblOutboundMessages.Name = "lblOutboundMessages";
            this.lblOutboundMessages.Size = new System.Drawing.Size(1024, 768);
            this.lblOutboundMessages.TabIndex = 5;
            this.lblOutboundMessages.Text = "Outbound message control is disabled, all Outbound message control\r\n is now performed by QuaraZo.";
            this.lblOutboundMessages.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // OutboundMessagesPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlOutboundMessages);
            this.Controls.Add(this.lblOutboundMessages);
            this.Name = "OutboundMessagesPanel";
            this.Size = new System.Drawing.Size(1024, 768);
            this.Load += new System.EventHandler(this.OutboundMessagesPanel_Load);
            this.VisibleChanged += new System.EventHandler(this.OutboundMessagesPanel_VisibleChanged);
            this.Controls.SetChildIndex(this.lblOutboundMessages, 0);
            this.Controls.SetChildIndex(this.pnlTop, 0);
            this.Controls.SetChildIndex(this.pnlOutboundMessages, 0);
            this.pnlTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            this.cmsMessages.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbTop)).EndInit();
            this.pnlOutboundMessages.ResumeLayout(false);
            this.pnlOutboundMessages.PerformLayout();
            this.ssMessages.ResumeLayout(false);
            this.ssMessages.PerformLayout();
            this.tsOptions.ResumeLayout(false);
            this.tsOptions.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
