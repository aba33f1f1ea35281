/*
 * Handler signature for auto-attachment events: a sender plus EncoreAutoAttachmentEventArgs.
 */
namespace EncoreClientLibrary.Types
{
    public delegate void EncoreAutoAttachmentEventHandler(object sender, EncoreAutoAttachmentEventArgs e);
}
