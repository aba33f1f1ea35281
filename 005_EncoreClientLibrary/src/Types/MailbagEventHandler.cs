/*
 * Handler signature for mailbag events: a sender plus MailbagEventArgs.
 */
namespace EncoreClientLibrary.Types
{
    public delegate void MailbagEventHandler(object sender, MailbagEventArgs e);
}
