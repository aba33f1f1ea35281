/*
 * Wraps a BackupInfo for data contract transfer and for handing to event handlers through
 * BackupStatusStateEventArgs.
 */
using System;
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Types
{
	[DataContract]
	public class BackupStatusHelper
	{
		[DataMember]
		public BackupInfo backupInfo { get; set; }
		public BackupStatusHelper()
		{
			// Default construction gives a non-null backupInfo, but the data contract serializer
			// does not run this constructor, so a deserialized helper holds only what the payload
			// carries.
			backupInfo = new BackupInfo();
		}
	}
	public class BackupStatusStateEventArgs : EventArgs
	{
		private BackupStatusHelper _helper;
		public BackupStatusHelper Helper { get { return _helper; } }
		public BackupStatusStateEventArgs(BackupStatusHelper helper)
		{
			_helper = helper;
		}
	}
}
