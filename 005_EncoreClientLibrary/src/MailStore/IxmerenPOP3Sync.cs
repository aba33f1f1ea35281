/*
 * Polls a packet store service every five minutes and pulls mail from its Download folder into
 * local POP3 mailboxes. A dedicated thread loops on an exit event, and each pass checks two
 * settings flags. For each of three services it then finds the linked user and syncs only if that
 * user was active within the configured number of days. Sentinel packets are copied and left on
 * the server, skipping any already in the Inbox, while RAFT and eNOAD packets are stored and then
 * deleted from the server. A shared set of packet ids stops a packet from being handled twice
 * while the object lives, and Start must run before Stop.
 */
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using Ixmeren.TraceLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace EncoreClientLibrary.MailStore
{
    //we don't seem to get a notification when mail is deleted from Ixmeren
    //sync regularly
    internal class IxmerenPOP3Sync
    {
        /// <summary>
        /// Copy leaves packets on the server and checks the Inbox for duplicates first; move
        /// deletes each packet from the server once it is stored.
        /// </summary>
        enum SyncType
        {
            CopyToPOP3,
            MoveToPOP3,
        }
        private IUserDataDAO m_ifUserDataDAO;
        private IMailSettingsDAO m_ifMailSettingsDAO;
        private MailBoxRepository m_MailboxRepository;
        private ManualResetEvent m_eExit = new ManualResetEvent(false); //so that thread can be ended
        private Thread m_SyncThread = null;
        /// <summary>
        /// Packet ids already handled in any pass. It is locked because continuations of several
        /// SyncAccount calls can run at the same time on thread pool threads.
        /// </summary>
        private HashSet<string> m_ItemsSynced = new HashSet<string>();
        /// <summary>
        /// Delay between passes in milliseconds: 300000 ms is five minutes.
        /// </summary>
        private int DEFAULT_DELAY = 300000;

        internal IxmerenPOP3Sync(IUserDataDAO ifUserDataDAO, IMailSettingsDAO ifMailSettingsDAO, MailBoxRepository mailboxRespository)
        {
            m_ifUserDataDAO = ifUserDataDAO;
            m_ifMailSettingsDAO = ifMailSettingsDAO;
            m_MailboxRepository = mailboxRespository;
        }
        internal void Start()
        {
            Logger.LogDetailed("IxmerenPOP3Sync::Start");
            // Clearing the event lets a stopped instance start again; without it the new thread's
            // wait would return at once and the loop would end.
            m_eExit.Reset();
            m_SyncThread = new Thread(SyncThread);
            m_SyncThread.Start();
        }
        internal void Stop()
        {
            m_eExit.Set();
            // Waits only for the loop thread; SyncAccount work already started can keep running
            // after this, because DoSync does not await it.
            m_SyncThread.Join();
            Logger.LogDetailed("IxmerenPOP3Sync::Stop");
        }

        internal void SyncThread()
        {
            //we only need to do something if Sentinel, Raft or eNIO are active
            while (!m_eExit.WaitOne(DEFAULT_DELAY))
            {
                Logger.LogEssential("Checking Ixmeren");
                if (m_ifMailSettingsDAO.GetIxmerenEnabled())
                {
                    if (m_ifMailSettingsDAO.GetIxmerenPOP3Sync())
                    {
                        DoSync();
                    }
                    else Logger.LogEssential("Ixmeren Sync DISABLED");
                }
                else Logger.LogEssential("Ixmeren DISABLED");
            }
        }

        private void DoSync()
        {
            UserDataList list = m_ifUserDataDAO.UserList;
            UserData sentinel = list.FindByPOP3Service(POP3Service.Sentinel);
            // A null user makes the comparison false. Otherwise the account is active while last
            // access plus the configured days is still ahead: with 7 days, a user last seen 3 days
            // ago is synced and one seen 10 days ago is not.
            if (sentinel?.LastAccess.AddDays(m_ifMailSettingsDAO.GetSyncActiveDays()) > DateTime.UtcNow)
            {
                // SyncAccount is async void, so this call returns at its first await and the next
                // account begins without waiting for this one to finish.
                SyncAccount(Ixmeren.PacketStore.ClientLib.Services.Sentinel, sentinel, SyncType.CopyToPOP3, false);
            }
            UserData raft = list.FindByPOP3Service(POP3Service.RAFT);
            if (raft?.LastAccess.AddDays(m_ifMailSettingsDAO.GetSyncActiveDays()) > DateTime.UtcNow)
            {
                SyncAccount(Ixmeren.PacketStore.ClientLib.Services.RAFT, raft, SyncType.MoveToPOP3, true);
            }
            UserData eNIO = list.FindByPOP3Service(POP3Service.eNOAD);
            if (eNIO?.LastAccess.AddDays(m_ifMailSettingsDAO.GetSyncActiveDays()) > DateTime.UtcNow)
            {
                SyncAccount(Ixmeren.PacketStore.ClientLib.Services.ENOAD, eNIO, SyncType.MoveToPOP3, true);
            }
        }

        private async void SyncAccount(Ixmeren.PacketStore.ClientLib.Services serviceType, UserData user, SyncType syncType, bool bDelete)
        {
            Logger.LogEssential("Syncing " + user.UserName);
            try
            {
                // The client reaches the configured address and port over plain HTTP and downloads
                // into the shared drop directory.
                Ixmeren.PacketStore.ClientLib.Client packetClient = new Ixmeren.PacketStore.ClientLib.Client(serviceType, EncoreUtils.HelperUtils.IxmerenDropDir, $"http://{ m_ifMailSettingsDAO.GetIxmerenAddress()}:{ m_ifMailSettingsDAO.GetIxmerenPort()}");
                var packets = await packetClient.List(Ixmeren.PacketStore.ClientLib.Folders.Download);
                //download as email files to the drop folder
                if (packets.Count() > 0)
                {
                    //if we are copying we need a list of the messages already in pop3
                    List<EmailSummary> messageList = new List<EmailSummary>();
                    // Only copy mode loads the existing Inbox summaries. In move mode the list
                    // stays empty, so the check below never skips anything.
                    if (syncType == SyncType.CopyToPOP3)
                    {
                        m_MailboxRepository.GetEmailSummary(user.UserName, "Inbox", ref messageList);
                    }
                    foreach (var packet in packets)
                    {
                        bool bSynced;
                        lock (m_ItemsSynced) { bSynced = m_ItemsSynced.Contains(packet.Id); }
                        if (!bSynced)   //this might still be here if we fail to delete, so we don't retry
                        {
                            // A new GUID file name keeps concurrent downloads for different
                            // accounts from overwriting each other.
                            string sourceEML = Path.Combine(EncoreUtils.HelperUtils.IxmerenDropDir, Guid.NewGuid().ToString() + ".eml");
                            var res = await packetClient.DownloadAsEmail(packet.Id, sourceEML, false);
                            // A failed download leaves the id unmarked, so the packet is tried
                            // again on the next pass.
                            if (res == true)
                            {
                                try
                                {
                                    Chilkat.Email email = new Chilkat.Email();
                                    email.LoadEml(sourceEML);
                                    //if this message already exists in the pop3 skip this step
                                    string messageId = email.GetHeaderField("Message-ID");
                                    // Without a Message-ID the subject is compared ignoring case;
                                    // with one, any Inbox summary whose decoded header contains
                                    // that id counts as a match.
                                    if (messageList.Where(x => string.IsNullOrEmpty(messageId) ? x.Header_Subject.Equals(email.Subject, StringComparison.InvariantCultureIgnoreCase) : x.HeaderDecoded.Contains(messageId)).Count() == 0)
                                    {
                                        m_MailboxRepository.StoreMsg(user.UserName, sourceEML);
                                        File.Delete(sourceEML);
                                        // The id is marked only after storing succeeds; if
                                        // StoreMsg throws, the file stays in the drop directory
                                        // and the packet is retried next pass.
                                        lock (m_ItemsSynced) { m_ItemsSynced.Add(packet.Id); }
                                        if (syncType == SyncType.MoveToPOP3)
                                        {
                                            // Deletion comes last, after the message is stored and
                                            // marked.
                                            var packetRes = await packetClient.Delete(packet.Id, Ixmeren.PacketStore.ClientLib.Folders.Download);
                                            if (!packetRes)
                                            {
                                                Logger.LogError("Error deleting " + packet.Id);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Already in the inbox: the download is removed and the
                                        // id marked, so later passes do not fetch it again.
                                        File.Delete(sourceEML);
                                        lock (m_ItemsSynced) { m_ItemsSynced.Add(packet.Id); }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Catching here confines a failure to one packet, so the loop
                                    // goes on with the remaining packets.
                                    Logger.LogException("SyncAccount1", ex);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex2)
            {
                // Exceptions have to be caught inside an async void method; one that escaped could
                // not be observed by DoSync and would be raised on the thread pool.
                Logger.LogException("SyncAccount2", ex2);
            }
        }
    }
}
