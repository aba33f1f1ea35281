/*
 * Declares the mailbag info handler and its args, which pass one MailbagInfo to the generic base.
 */
namespace EncoreClientLibrary.Types
{
    public delegate void MailbagInfoEventHandler(object sender, MailbagInfoEventArgs e);

    public class MailbagInfoEventArgs : EncoreEventArgsT<MailbagInfo>
    {
        public MailbagInfoEventArgs(MailbagInfo mailbagInfo) : base(mailbagInfo) { }
    }
}
