/*
 * Declares the duplex service contract for managing user, named-user and shared mail delivery
 * folders, IMAP folder subscriptions and the mailbox repository scan. A client calls Subscribe to
 * receive calls on IMailDeliveryFolderWCFCallback, and Unsubscribe to stop them. Operations marked
 * with the WCFExceptionMsg fault contract can report service failures to the caller as typed
 * faults carrying that message type.
 */
using System.Collections.Generic;
using System.ServiceModel;
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Interfaces
{
    /// <summary>
    /// Naming a callback contract makes this a duplex contract, so any binding used with it must
    /// support calls from the service back to the client.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IMailDeliveryFolderWCFCallback))]
    public interface IMailDeliveryFolderWCF
    {
        /// <summary>
        /// Subscribe and Unsubscribe declare no fault contract, so a WCFExceptionMsg fault is not
        /// part of their declared results.
        /// </summary>
        [OperationContract]
        bool Subscribe();

        [OperationContract]
        bool Unsubscribe();

        #region User Folder Maintenance
        /// <summary>
        /// User folders are looked up by a user-data ID, named-user folders by a named-user ID, and
        /// a single folder by its folder ID.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        MailDeliveryFolderList GetUserFolders(int IDUserData);

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        MailDeliveryFolderList GetNamedUserFolders(int IDNamedUser);

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        MailDeliveryFolder GetUserFolderByID(int IDFolder);

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        void CreateUserFolder(MailDeliveryFolder mailDeliveryFolder);

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        void DeleteUserFolder(MailDeliveryFolder mailDeliveryFolder);

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        void UpdateUserFolder(MailDeliveryFolder mailDeliveryFolder);
        #endregion
        #region Shared Folder Maintenance
        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        MailDeliverySharedFolderList GetSharedFolders();

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        void CreateSharedFolder(MailDeliverySharedFolder mailDeliverySharedFolder);

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        void DeleteSharedFolder(MailDeliverySharedFolder mailDeliverySharedFolder);

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        void UpdateSharedFolder(MailDeliverySharedFolder mailDeliverySharedFolder);
        #endregion
        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        void DeleteAllFolders(int idUser);

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        void DeleteAllNamedUserFolders(int idNamedUser);
        #region User IMAP Folder Subscriptions Maintenance
        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        List<SubscribedImapFolder> GetSubscribedImapFolders(int idUser);

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        List<SubscribedImapFolder> GetNamedUserSubscribedImapFolders(int idNamedUser);

        /// <summary>
        /// Callers compiled against this interface may omit idNamedUser, which then passes 0.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        void AddImapFolderSubscription(int idUser, string subscribedFolderName, int idNamedUser = 0);

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        void RemoveImapFolderSubscription(SubscribedImapFolder imapFolderToUnsuscribe);

        /// <summary>
        /// Takes the existing subscription plus a new name rather than an edited object, so the
        /// service receives both the old and the new folder names.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        void UpdateImapFolderSubscription(SubscribedImapFolder oldSubscribedFolder, string newSubscribedFolderName);
        #endregion
        #region Mailbox Repository scanning
        /// <summary>
        /// The callback contract has one-way scan state and completion notifications that match
        /// these request-side operations.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        bool StartMailboxRepositoryScan();

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        bool MailboxRepositoryScanComplete();

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        MailboxRepositoryScanStatesEnum GetMailboxRepositoryScanState();

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        void SetMailboxRepositoryScanState(MailboxRepositoryScanStatesEnum scanstate);
        #endregion
    }
}
