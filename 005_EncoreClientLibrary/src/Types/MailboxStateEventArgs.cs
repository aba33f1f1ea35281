/*
 * Handler signature for mailbox state events: a sender plus MailboxStateEventArgs.
 */
namespace EncoreClientLibrary.Types
{
    public delegate void MailboxStateEventHandler(object sender, MailboxStateEventArgs e);
}
