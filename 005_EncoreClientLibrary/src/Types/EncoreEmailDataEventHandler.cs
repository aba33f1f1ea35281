/*
 * Handler signature for email data events: a sender plus EncoreEmailDataEventArgs.
 */
namespace EncoreClientLibrary.Types
{
    public delegate void EncoreEmailDataEventHandler(object sender, EncoreEmailDataEventArgs e);
}
