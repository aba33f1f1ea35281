/*
 * Handler signature for shared-folder delivery events, taking MailDeliverySharedFolderEventArgs.
 */
namespace EncoreClientLibrary.Types
{
    public delegate void MailDeliverySharedFolderEventHandler(object sender, MailDeliverySharedFolderEventArgs e);
}
