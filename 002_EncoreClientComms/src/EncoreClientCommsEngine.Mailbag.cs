/*
 * Keeps the outbound mail queue as files in the comms pick-up folder and its Held subfolder. It
 * builds dashboard headers and previews from those files, and it applies operator updates:
 * release, hold, approve and reject, where a reject can also send the sender a notice. While an
 * administrator lock is on, updates are stored and only applied on Commit. Sessions use the queue
 * too: they pick the files a connection may send and flag each upload as transferring. A folder
 * watcher and each state change raise the mailbag events so listeners reload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Settings;
using EncoreClientLibrary.Types;
using EncoreUtils;
using MimeKit;

namespace EncoreClientComms
{
    /// <summary>
    /// The outbound queue: the messages the MTA writes into the comms pick-up folder as
    /// &lt;account&gt;.&lt;id&gt;.EML (.JEML for journal copies). A held message waits in its Held
    /// subfolder; one the MTA marked for approval waits until an approver queues it. While an
    /// administrator holds the mailbox locked, message updates are kept pending until a commit.
    /// </summary>
    public partial class EncoreClientCommsEngine
    {
        // the dashboard addresses the ship's one outbound queue as mailbox 0
        private const int OUTBOX_MAILBOX_ID = 0;
        /// <summary>
        /// Subfolder of the pick-up folder; GetQueueFiles reads it only when asked for held files,
        /// so a held file is never chosen for sending.
        /// </summary>
        private const string HELD_FOLDER = "Held";
        /// <summary>
        /// A queued file carrying this header shows as Approval and is not sent; removing the
        /// header is what approves it.
        /// </summary>
        private const string APPROVAL_HEADER = "x-gtmailplus-approval-needed";

        /// <summary>
        /// Guards the mailbox state fields, the pending updates and the transferring set;
        /// CheckMailboxLock relies on its callers holding it.
        /// </summary>
        private object m_oMailbagLock = new object();
        private MailboxStateEnum m_eMailboxState = MailboxStateEnum.Available;
        private DateTime m_dtMailboxStateChange = DateTime.Now;
        /// <summary>
        /// DateTime.MinValue means the lock has no expiry and lasts until Commit, Revert or Free.
        /// </summary>
        private DateTime m_dtMailboxUnlock = DateTime.MinValue;
        /// <summary>
        /// Updates made while locked; Commit applies them, while Revert, Free or an expired lock
        /// drops them.
        /// </summary>
        private MessageUpdateList m_PendingUpdates = new MessageUpdateList();
        /// <summary>
        /// File names being uploaded; case-insensitive to match FindQueueFile, so an update can't
        /// touch a file mid-upload.
        /// </summary>
        private HashSet<string> m_hsTransferring = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private FileSystemWatcher m_QueueWatcher;

        private string CommsPickUpDir
        {
            // Read from the settings on every access and trimmed, so a changed folder takes effect
            // without a restart.
            get { return m_ifMailSettingsDAO.GetEncoreClientCommsMsgForCommsPickUpDir().Trim(); }
        }

        private string HeldDir
        {
            get { return Path.Combine(CommsPickUpDir, HELD_FOLDER); }
        }

        private string RouterPickUpDir
        {
            get { return m_ifMailSettingsDAO.GetEncoreClientMailRouterMsgPickUpDir().Trim(); }
        }

        #region IMailbag

        /// <summary>
        /// A file that fails to load is logged and left out, so one bad file doesn't empty the
        /// whole list.
        /// </summary>
        public MessageHeadersList GetMessageHeaders(int iMailboxID)
        {
            MessageHeadersList headers = new MessageHeadersList();
            foreach (string strFile in GetQueueFiles(true))
            {
                try
                {
                    headers.Add(ReadMessageHeaders(iMailboxID, strFile));
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("EncoreClientCommsEngine::GetMessageHeaders", ex);
                }
            }
            return headers;
        }

        public MessagePreview GetMessagePreview(int iMailboxID, string strIDMessageHeader)
        {
            // The header ID is the file name with its extension, matched case-insensitively in
            // both the pick-up and Held folders; null comes back when neither has it.
            string strFile = FindQueueFile(strIDMessageHeader);
            MessagePreview preview = null;
            if (strFile != null)
            {
                MessageHeaders headers = ReadMessageHeaders(iMailboxID, strFile);
                MimeMessage message = MimeMessage.Load(strFile);
                // The plain-text body is preferred, then HTML, then an empty string.
                preview = new MessagePreview(strIDMessageHeader, message.TextBody ?? message.HtmlBody ?? string.Empty, headers.MessageState.ToString(), headers);
            }
            return preview;
        }

        /// <summary>
        /// Queued releases a held message or approves one awaiting approval, Holding holds it,
        /// Deleted rejects it (with a notice to the sender when the first parameter is "True", the
        /// second being the note).
        /// </summary>
        public void UpdateMessageHeaders(MessageUpdateList messages)
        {
            // The lock check and the choice between storing and applying happen under one lock, so
            // a concurrent Commit can't miss these updates.
            lock (m_oMailbagLock)
            {
                if (CheckMailboxLock() == MailboxStateEnum.LockedByAdministrator)
                {
                    m_PendingUpdates.AddRange(messages);
                }
                else
                {
                    ApplyMessageUpdates(messages);
                }
            }
            // Events are raised after the lock is released, so listeners that call back run
            // without it held.
            m_MailbagDAO.FireOnMessageHeaders(OUTBOX_MAILBOX_ID);
            m_MailbagDAO.FireOnMailboxState(GetMailboxState(OUTBOX_MAILBOX_ID));
        }

        public MailboxState GetMailboxState(int iMailboxID)
        {
            lock (m_oMailbagLock)
            {
                List<string> lsFiles = GetQueueFiles(true);
                // CheckMailboxLock here may end an expired lock, so reading the state can also
                // revert the pending updates.
                return new MailboxState(iMailboxID, CheckMailboxLock(), m_dtMailboxStateChange, m_dtMailboxUnlock, lsFiles.Count, lsFiles.Sum(f => (int)new FileInfo(f).Length), m_PendingUpdates.Count);
            }
        }

        /// <summary>
        /// Lock holds the mailbox for iMinutes (0: until freed); Commit applies the updates made
        /// while locked, Revert and Free drop them; each of the three unlocks it.
        /// </summary>
        public void UpdateMailboxState(int iMailboxID, MailboxStateUpdateEnum eMailboxUpdate, int iMinutes)
        {
            lock (m_oMailbagLock)
            {
                if (eMailboxUpdate == MailboxStateUpdateEnum.Lock)
                {
                    m_eMailboxState = MailboxStateEnum.LockedByAdministrator;
                    // For example, iMinutes 15 unlocks at now + 15 minutes; 0 or a negative value
                    // sets no expiry.
                    m_dtMailboxUnlock = iMinutes > 0 ? DateTime.Now.AddMinutes(iMinutes) : DateTime.MinValue;
                }
                else
                {
                    if (eMailboxUpdate == MailboxStateUpdateEnum.Commit)
                    {
                        // Applied before the Clear below; every update other than Lock (Commit,
                        // Revert, Free) clears and unlocks.
                        ApplyMessageUpdates(m_PendingUpdates);
                    }
                    m_PendingUpdates.Clear();
                    m_eMailboxState = MailboxStateEnum.Available;
                    m_dtMailboxUnlock = DateTime.MinValue;
                }
                m_dtMailboxStateChange = DateTime.Now;
            }
            m_MailbagDAO.FireOnMailboxState(GetMailboxState(iMailboxID));
            m_MailbagDAO.FireOnMessageHeaders(iMailboxID);
        }

        #endregion

        /// <summary>
        /// A lock whose time has run out ends as a revert.
        /// </summary>
        private MailboxStateEnum CheckMailboxLock()
        {
            // Example: a lock taken at 10:00 for 15 minutes; the first check at or after 10:15
            // discards the pending updates and reports Available.
            if (m_eMailboxState == MailboxStateEnum.LockedByAdministrator && m_dtMailboxUnlock != DateTime.MinValue && DateTime.Now >= m_dtMailboxUnlock)
            {
                m_PendingUpdates.Clear();
                m_eMailboxState = MailboxStateEnum.Available;
                m_dtMailboxUnlock = DateTime.MinValue;
                m_dtMailboxStateChange = DateTime.Now;
            }
            return m_eMailboxState;
        }

        private void SetMailboxState(MailboxStateEnum eState)
        {
            lock (m_oMailbagLock)
            {
                m_eMailboxState = eState;
                m_dtMailboxStateChange = DateTime.Now;
            }
            // SendQueuedMessages sets Transfer before uploading and Available after, and listeners
            // get the new state each time.
            m_MailbagDAO.FireOnMailboxState(GetMailboxState(OUTBOX_MAILBOX_ID));
        }

        private void SetTransferring(string strName, bool bTransferring)
        {
            lock (m_oMailbagLock)
            {
                if (bTransferring)
                {
                    // Adding a name twice or removing an absent one does nothing, so the set holds
                    // each name once.
                    m_hsTransferring.Add(strName);
                }
                else
                {
                    m_hsTransferring.Remove(strName);
                }
            }
            // Lets the dashboard see the message switch to Transferring and back.
            m_MailbagDAO.FireOnMessageHeaders(OUTBOX_MAILBOX_ID);
        }

        private void ApplyMessageUpdates(MessageUpdateList messages)
        {
            foreach (MessageUpdate update in messages)
            {
                string strFile = FindQueueFile(update.IDMessageHeader);
                // A file already sent, deleted or mid-upload is skipped, and the update is dropped
                // rather than kept pending.
                if (strFile == null || m_hsTransferring.Contains(update.IDMessageHeader))
                {
                    continue;
                }
                try
                {
                    // The directory of HeldDir plus the name is HeldDir itself, so this is an
                    // exact string comparison of the file's folder with the Held folder.
                    bool bHeld = Path.GetDirectoryName(strFile) == Path.GetDirectoryName(Path.Combine(HeldDir, update.IDMessageHeader));
                    switch (update.UpdateState)
                    {
                        case MessageUpdateEnum.Queued:
                            // A held file is moved back to the pick-up folder; a file that isn't
                            // held is approved, and removing the header is a no-op if it is
                            // absent.
                            if (bHeld)
                            {
                                File.Move(strFile, Path.Combine(CommsPickUpDir, update.IDMessageHeader));
                            }
                            else
                            {
                                RemoveApprovalHeader(strFile);
                            }
                            break;
                        case MessageUpdateEnum.Holding:
                            if (!bHeld)
                            {
                                // Creating an existing folder does nothing, so the first hold
                                // creates Held and later holds reuse it.
                                Directory.CreateDirectory(HeldDir);
                                File.Move(strFile, Path.Combine(HeldDir, update.IDMessageHeader));
                            }
                            break;
                        case MessageUpdateEnum.Deleted:
                        case MessageUpdateEnum.DeleteRemoteConfig:
                            // bool.Parse accepts only true or false in any case; anything else
                            // throws, the catch below logs it, and the file is not deleted.
                            if (update.Parameters != null && update.Parameters.Count > 0 && bool.Parse(update.Parameters[0]))
                            {
                                // The notice must come before the delete because it reads the
                                // original's headers.
                                SendRejectionNotice(strFile, update.Parameters.Count > 1 ? update.Parameters[1] : string.Empty);
                            }
                            File.Delete(strFile);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Caught per update, so one failing file does not stop the rest.
                    TraceLogger.WriteException("EncoreClientCommsEngine::ApplyMessageUpdates", ex);
                }
            }
        }

        private void RemoveApprovalHeader(string strFile)
        {
            MimeMessage message = MimeMessage.Load(strFile);
            // Headers.Remove returns true only when the header was present, so an unchanged file
            // is not rewritten.
            if (message.Headers.Remove(APPROVAL_HEADER))
            {
                // The rewrite goes to a .$$$ name first, which the EML/JEML listings don't match;
                // it then replaces the original.
                message.DosWriteTo(strFile + ".$$$");
                File.Delete(strFile);
                File.Move(strFile + ".$$$", strFile);
            }
        }

        /// <summary>
        /// Tells the sender the message was rejected: a notice handed to the MTA through its router
        /// pick-up folder, addressed by the x-sender of the queued message.
        /// </summary>
        private void SendRejectionNotice(string strFile, string strNote)
        {
            MimeMessage original = MimeMessage.Load(strFile);
            // The x-sender envelope header wins; otherwise the first From mailbox is used, and
            // First throws when there is none.
            string strSender = original.Headers["x-sender"] ?? original.From.Mailboxes.First().Address;
            MimeMessage notice = new MimeMessage();
            notice.From.Add(new MailboxAddress("Postmaster", "postmaster"));
            notice.To.Add(MailboxAddress.Parse(strSender));
            notice.Subject = "Message rejected: " + original.Subject;
            notice.Body = new TextPart("plain") { Text = string.Format("Your message \"{0}\" to {1} was rejected and not sent.\r\n{2}", original.Subject, original.To, strNote) };
            string strTarget = Path.Combine(RouterPickUpDir, Guid.NewGuid().ToString() + ".EML");
            // The x-sender and x-receiver lines are written with CRLF ahead of the MIME message;
            // Flush pushes them into the stream before the message bytes go to BaseStream.
            using (StreamWriter writer = new StreamWriter(strTarget + ".$$$") { NewLine = "\r\n" })
            {
                writer.WriteLine("x-sender: " + m_ifMailSettingsDAO.GetAccountDetails().EmailAddress);
                writer.WriteLine("x-receiver: " + strSender);
                writer.Flush();
                notice.DosWriteTo(writer.BaseStream);
            }
            // The rename happens only after the writer is closed, so the router sees the .EML name
            // only on a complete file.
            File.Move(strTarget + ".$$$", strTarget);
        }

        /// <summary>
        /// The queued message files, oldest first, with the held ones when asked.
        /// </summary>
        private List<string> GetQueueFiles(bool bWithHeld)
        {
            List<string> lsFiles = new List<string>();
            // SelectMessagesForConnection passes false, so held messages are never sent.
            foreach (string strDir in bWithHeld ? new[] { CommsPickUpDir, HeldDir } : new[] { CommsPickUpDir })
            {
                if (Directory.Exists(strDir))
                {
                    lsFiles.AddRange(Directory.GetFiles(strDir, "*.EML"));
                    lsFiles.AddRange(Directory.GetFiles(strDir, "*.JEML"));
                }
            }
            // Oldest first by last write time; OrderBy is stable, so files with equal times keep
            // their listing order.
            return lsFiles.OrderBy(f => File.GetLastWriteTimeUtc(f)).ToList();
        }

        private string FindQueueFile(string strIDMessageHeader)
        {
            // If both folders held the same name, the older file would be returned.
            return GetQueueFiles(true).FirstOrDefault(f => Path.GetFileName(f).Equals(strIDMessageHeader, StringComparison.OrdinalIgnoreCase));
        }

        private MessageHeaders ReadMessageHeaders(int iMailboxID, string strFile)
        {
            MimeMessage message = MimeMessage.Load(strFile);
            string strName = Path.GetFileName(strFile);
            int iSize = (int)new FileInfo(strFile).Length;

            // Precedence: Transferring, then Holding, then Approval; otherwise Queued.
            MessageStateEnum eState = MessageStateEnum.Queued;
            if (m_hsTransferring.Contains(strName))
            {
                eState = MessageStateEnum.Transferring;
            }
            else if (Path.GetDirectoryName(strFile) == Path.GetDirectoryName(Path.Combine(HeldDir, strName)))
            {
                eState = MessageStateEnum.Holding;
            }
            else if (message.Headers.Contains(APPROVAL_HEADER))
            {
                eState = MessageStateEnum.Approval;
            }

            AttachmentInfoList attachments = new AttachmentInfoList();
            foreach (MimeEntity attachment in message.Attachments)
            {
                // The name comes from the disposition file name, then the content-type name, then
                // empty; an attached message (MessagePart) is flagged as one.
                attachments.Add(new AttachmentInfo(attachment.ContentDisposition?.FileName ?? attachment.ContentType.Name ?? string.Empty, string.Empty, attachment is MessagePart, 0, 0));
            }
            // When x-receiver envelope headers exist, they replace the To header as the recipient
            // list, joined with "; ".
            string[] receivers = message.Headers.Where(h => h.Field.Equals("x-receiver", StringComparison.OrdinalIgnoreCase)).Select(h => h.Value.Trim()).ToArray();
            // In MimeKit, XPriority below Normal means High or Highest.
            bool bHighPriority = message.Importance == MessageImportance.High || message.XPriority < XMessagePriority.Normal;

            MessageHeaders headers = new MessageHeaders(iMailboxID, null, strName, eState, message.Headers["x-sender"] ?? message.From.ToString(),
                receivers.Length > 0 ? string.Join("; ", receivers) : message.To.ToString(), message.Subject ?? string.Empty, message.Date.LocalDateTime,
                iSize, iSize, attachments, message.MessageId ?? string.Empty, bHighPriority, message.Headers.Contains("Auto-Submitted"), message.Headers.Contains("x-gt-temporary"));
            headers.SystemType = message.Headers["x-gtmailplus-sys"] ?? string.Empty;
            // A message counts as a system message when it is a journal copy (.JEML), its file
            // name starts with "Support.", or it has a system-type header.
            headers.SystemMessage = strName.EndsWith(".JEML", StringComparison.OrdinalIgnoreCase) || strName.StartsWith("Support.", StringComparison.OrdinalIgnoreCase) || headers.SystemType != string.Empty;
            return headers;
        }

        /// <summary>
        /// The queued messages a session on this connection sends, oldest first: all of them for
        /// the default mailbag, otherwise those the connection's mailbag accepts, up to its message
        /// count and size.
        /// </summary>
        private List<string> SelectMessagesForConnection(BaseSettings connection)
        {
            Mailbag mailbag = null;
            Guid gMailbag;
            // A default mailbag, an unparsable GUID or a failed lookup leaves mailbag null, and
            // then every Queued message is selected.
            if (!connection.DefaultMailbag && Guid.TryParse(connection.Mailbag, out gMailbag))
            {
                mailbag = m_MailbagDAO.GetMailbagByUniqueID(OUTBOX_MAILBOX_ID, gMailbag);
            }

            List<string> lsSelected = new List<string>();
            int iTotalSize = 0;
            foreach (string strFile in GetQueueFiles(false))
            {
                MessageHeaders headers = ReadMessageHeaders(OUTBOX_MAILBOX_ID, strFile);
                // Messages awaiting approval or mid-upload are skipped.
                if (headers.MessageState != MessageStateEnum.Queued)
                {
                    continue;
                }
                if (mailbag != null)
                {
                    // A hit limit ends the whole selection, so no later message is tried. Example:
                    // a 100000-byte limit with 60000 already taken stops at a 50000-byte message,
                    // because 110000 > 100000.
                    if (lsSelected.Count >= mailbag.MaxMessages || iTotalSize + headers.Size > mailbag.MaxMailbagSize)
                    {
                        break;
                    }
                    MessageParameters parameters = new MessageParameters() { Sender = headers.Sender, Recipient = headers.Recipients, Subject = headers.Subject, MessageSize = headers.Size, HighPriority = headers.HighPriority };
                    // A message the mailbag's rules don't match, or one with attachments when they
                    // are excluded, is skipped and counts toward neither limit.
                    if (new MailbagList(new[] { mailbag }).MatchMailbags(parameters).Count == 0 || (mailbag.ExcludeAttachments && headers.Attachments.Count > 0))
                    {
                        continue;
                    }
                }
                lsSelected.Add(strFile);
                iTotalSize += headers.Size;
            }
            return lsSelected;
        }

        /// <summary>
        /// Tells the mailbag's listeners when the MTA adds a message to the queue or one leaves it.
        /// </summary>
        private void StartQueueWatcher()
        {
            // FileSystemWatcher needs an existing folder, so the folder is created first.
            Directory.CreateDirectory(CommsPickUpDir);
            m_QueueWatcher = new FileSystemWatcher(CommsPickUpDir);
            // Only events in the pick-up folder itself are watched; Held is a subfolder and is not
            // included.
            m_QueueWatcher.Created += (sender, e) => m_MailbagDAO.FireOnMessageHeaders(OUTBOX_MAILBOX_ID);
            m_QueueWatcher.Deleted += (sender, e) => m_MailbagDAO.FireOnMessageHeaders(OUTBOX_MAILBOX_ID);
            m_QueueWatcher.Renamed += (sender, e) => m_MailbagDAO.FireOnMessageHeaders(OUTBOX_MAILBOX_ID);
            m_QueueWatcher.EnableRaisingEvents = true;
        }

        private void StopQueueWatcher()
        {
            // The null-conditional lets Stop run even if Start never created the watcher.
            m_QueueWatcher?.Dispose();
            m_QueueWatcher = null;
        }
    }
}
