/*
 * Lists the states a message can have within a mailbox.
 */
namespace EncoreClientLibrary.Types
{
	public enum MessageInMailboxStateEnum
	{
		Received,
		Rejected,
		Sent,
		Queued,
		Holding,
		Pending,
		Deleted,
		Quarantined,
		Quarantine,
		Released,
		Release
	}

}
