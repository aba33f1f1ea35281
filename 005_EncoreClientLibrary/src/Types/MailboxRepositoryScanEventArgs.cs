/*
 * Carries a repository scan state through the single-argument generic base constructor.
 */
namespace EncoreClientLibrary.Types
{
	public class MailboxRepositoryScanEventArgs : EncoreEventArgsT<MailboxRepositoryScanStatesEnum>
	{
		public MailboxRepositoryScanEventArgs(MailboxRepositoryScanStatesEnum scanState) : base(scanState) { }
	}
}
