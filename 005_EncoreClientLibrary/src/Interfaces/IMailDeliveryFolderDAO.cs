using EncoreClientLibrary.Settings;
using EncoreClientLibrary.Types;
using System.Collections.Generic;
using System.Data.SQLite;
using System.ServiceModel;

// this interface is used as both a client-side and service side interface
// to service mail delivery for the mail folder options

namespace EncoreClientLibrary.Interfaces
{
    // client side for shared clients... this uses the WCF version
    public interface IMailDeliveryFolderDAO : IMailDeliveryFolderWCF
    {
        // when a change to mail settings or this mail settings DAO
        // needs to be recached
        event MailDeliverySharedFolderEventHandler OnSharedFolderEvent;

        /// <summary>
        /// Progress and completion of a mailbox repository scan come as two separate events.
        /// </summary>
        event MailboxRepositoryScanEventHandler OnMailboxRepositoryScanEvent;

        event MailboxRepositoryScanCompleteEventHandler OnMailboxRepositoryScanCompleteEvent;

        /// <summary>
        /// Cached list that is refreshed when OnSharedFolderEvent fires.
        /// </summary>
        MailDeliverySharedFolderList SharedFolderList { get; }

        // return a list of subscribed IMAP folders
        void GetAllSubscribedImapFolders(out List<SubscribedImapFolder> imapFolderList);
        /// <summary>
        /// Reads the stored UID for one user's subscribed IMAP folder, looked up by name.
        /// </summary>
        int GetSubscribedImapFolderUIDFromDB(EncoreClientLibrary.Types.UserData userData, string folderName);

    }
}
