/*
 * Pairs a BackupInfo with an event type through the generic base.
 */
namespace EncoreClientLibrary.Types
{
	public class BackupInfoEventArgs : EncoreEventArgsT<BackupInfo>
	{
		public BackupInfoEventArgs(EventTypeEnum eventType, BackupInfo backupInfo) : base(eventType, backupInfo) { }
	}

}
