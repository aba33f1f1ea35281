/*
 * Holds a recurring backup setting as a data contract object, created with defaults or loaded from
 * a DataRow. As with BackupInfo, the row constructor chains to the default one, so optional
 * columns that are DBNull keep their defaults. Recipients arrive as one semicolon-separated
 * string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Types
{
	[DataContract]
	public class BackupSchedule
	{
		[DataMember]
		public Int32 IDBackupSchedule { get; set; }
		[DataMember]
		public Boolean Enabled { get; set; }
		[DataMember]
		public Int32 Days { get; set; }
		[DataMember]
		public DateTime LastBackup { get; set; }
		[DataMember]
		public Boolean Remote { get; set; }
		[DataMember]
		public String Path { get; set; } = string.Empty;
		[DataMember]
		public Boolean UseNetwork { get; set; }
		[DataMember]
		public Boolean BackupNotificationEnabled { get; set; }
		[DataMember]
		public Boolean BackupNotificationErrors { get; set; }
		[DataMember]
		public Boolean BackupNotificationCompletion { get; set; }
		[DataMember]
		public List<String> BackupNotificationRecipients { get; set; } = new List<String>();

		public BackupSchedule()
		{
			IDBackupSchedule = 0;
			Enabled = true;
			// New schedules start with Days at 7 and LastBackup at DateTime.MinValue, which a
			// stored row replaces.
			Days = 7;
			LastBackup = DateTime.MinValue;
			Remote = false;
			UseNetwork = false;
		}

		/// <summary>
		/// The first six columns are read unchecked: DBNull in any of them but Path makes Convert
		/// throw, and any missing column throws from the indexer.
		/// </summary>
		public BackupSchedule(DataRow drData) : this()
		{
			IDBackupSchedule = Convert.ToInt32(drData["IDBackupSchedule"]);
			Enabled = Convert.ToBoolean(drData["Enabled"]);
			Days = Convert.ToInt32(drData["Days"]);
			LastBackup = Convert.ToDateTime(drData["LastBackup"]);
			Remote = Convert.ToBoolean(drData["Remote"]);
			Path = Convert.ToString(drData["Path"]);
			if (drData["UseNetwork"] != DBNull.Value) 
			{
				UseNetwork = Convert.ToBoolean(drData["UseNetwork"]);
			}
			if (drData["BackupNotificationEnabled"] != DBNull.Value)
			{
				BackupNotificationEnabled = Convert.ToBoolean(drData["BackupNotificationEnabled"]);
			}
			if (drData["BackupNotificationErrors"] != DBNull.Value)
			{
				BackupNotificationErrors = Convert.ToBoolean(drData["BackupNotificationErrors"]);
			}
			if (drData["BackupNotificationCompletion"] != DBNull.Value)
			{
				BackupNotificationCompletion = Convert.ToBoolean(drData["BackupNotificationCompletion"]);
			}
			if (drData["BackupNotificationRecipients"] != DBNull.Value)
			{
				// Empty pieces survive the split, so an empty column yields a one-item list
				// holding an empty string.
				BackupNotificationRecipients = Convert.ToString(drData["BackupNotificationRecipients"]).Split(';').ToList();
			}
		}
	}
}
