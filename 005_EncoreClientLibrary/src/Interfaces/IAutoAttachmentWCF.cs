/*
 * Makes the auto-attachment contract duplex, so clients connect with a callback object
 * implementing IAutoAttachmentWCFCallback; its OnAutoAttachment is one-way, so the service does
 * not wait for the client's reply.
 */
using System.ServiceModel;
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Interfaces
{
    public interface IAutoAttachmentWCFCallback
    {
        [OperationContract (IsOneWay = true)]
        void OnAutoAttachment(EventTypeEnum eventType, AutoAttachment autoAttachment);
    }

    [ServiceContract (CallbackContract = typeof (IAutoAttachmentWCFCallback))]
    public interface IAutoAttachmentWCF : IAutoAttachmentOperations
    {
        [OperationContract]
        bool Subscribe();
        [OperationContract]
        bool Unsubscribe();
    }
}
