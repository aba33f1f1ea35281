/*
 * Two handler signatures, for scan updates and scan completion, sharing
 * MailboxRepositoryScanEventArgs.
 */
namespace EncoreClientLibrary.Types
{
    public delegate void MailboxRepositoryScanEventHandler(object sender, MailboxRepositoryScanEventArgs e);
    public delegate void MailboxRepositoryScanCompleteEventHandler(object sender, MailboxRepositoryScanEventArgs e);
}
