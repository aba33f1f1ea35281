/*
 * Declares the one-way notifications a service can push to duplex clients about shared folders and
 * mailbox repository scans.
 */
using System.ServiceModel;
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Interfaces
{
    public interface IMailDeliveryFolderWCFCallback
    {
        #region "Callback Methods"
        #region Shared Folders
        /// <summary>
        /// One-way calls return void, and the service does not wait for the client to process them.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void OnSharedFolder(EventTypeEnum eventType, MailDeliverySharedFolder sharedFolder);
        #endregion
        #region Server Service 
        [OperationContract(IsOneWay = true)]
        void OnMailboxRepositoryScan(MailboxRepositoryScanStatesEnum scanState);
        #endregion
        [OperationContract(IsOneWay = true)]
        void OnMailboxRepositoryScanComplete();


        #endregion
    }
}
