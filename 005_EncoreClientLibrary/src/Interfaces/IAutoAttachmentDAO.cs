/*
 * Adds an EncoreAutoAttachmentEventHandler event to the auto-attachment operations, so an
 * implementation both serves the calls and raises the event.
 */
using System.ServiceModel;
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Interfaces
{
    public interface IAutoAttachmentDAO : IAutoAttachmentOperations
    {
        event EncoreAutoAttachmentEventHandler OnAutoAttachmentEvent;
    }
}
