/*
 * Declares the WCF service contract for saving, deleting, listing and fetching auto-attachment
 * entries, which are looked up by folder or listed with an enabled-only filter. Each operation
 * names WCFExceptionMsg as its fault contract, so a service can return failures to WCF clients as
 * FaultException<WCFExceptionMsg> carrying that detail.
 */
namespace EncoreClientLibrary.Interfaces
{
    using System;
    using System.ServiceModel;
    using EncoreClientLibrary.Types;
    using System.Collections.Generic;

    [ServiceContract]
    public interface IAutoAttachmentOperations
    {
        [OperationContract]
        [FaultContract (typeof (WCFExceptionMsg ))]
        void SaveAutoAttachment(AutoAttachment autoAttachment);

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        void DeleteAutoAttachment(AutoAttachment autoAttachment);

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        List<AutoAttachment> GetAutoAttachmentList(Boolean EnabledOnly);

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        AutoAttachment GetAutoAttachment(string Folder);

        [OperationContract]
        [FaultContract(typeof(WCFExceptionMsg))]
        Boolean DoesAutoAttachmentFolderExist(string Folder);
    }
}
