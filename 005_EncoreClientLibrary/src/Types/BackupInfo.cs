/*
 * Describes one backup run as a data contract object, either created with defaults for a new run
 * or filled from a database DataRow. The row constructor chains to the default constructor first,
 * so any optional column found to be DBNull keeps the default set there. The other columns are
 * read without a null check. Notification recipients arrive as one semicolon-separated column and
 * become a list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using EncoreUtils;

namespace EncoreClientLibrary.Types
{
	[DataContract]
	public class BackupInfo
	{
		[DataMember]
		public Int32 IDBackupInfo { get; set; }
		[DataMember]
		public Boolean Pending { get; set; }
		[DataMember]
		public DateTime Created { get; set; }
		[DataMember]
		public DateTime Completed { get; set; }
		[DataMember]
		public String Path { get; set; }
		[DataMember]
		public Boolean Scheduled { get; set; }
		[DataMember]
		public Boolean Remote { get; set; }
		[DataMember]
		public Boolean UseNetwork { get; set; }
		[DataMember]
		public String BackupDescription { get; set; } = string.Empty;
		[DataMember]
		public BackupStatus BackupStatus { get; set; }
		[DataMember]
		public Int64 BackupSizeBytes { get; set; }
		[DataMember]
		public Int32 BackupProgress { get; set; }
		[DataMember]
		public Boolean BackupNotificationEnabled { get; set; }
		[DataMember]
		public Boolean BackupNotificationErrors { get; set; }
		[DataMember]
		public Boolean BackupNotificationCompletion { get; set; }
		[DataMember]
		public List<String> BackupNotificationRecipients { get; set; } = new List<String>();
		
		public BackupInfo()
		{
			IDBackupInfo = 0;
			Pending = true;
			// Created takes the local clock time at construction; the DataRow constructor later
			// overwrites it.
			Created = DateTime.Now;
			// Completed starts at DateTime.MinValue until a stored value replaces it.
			Completed = DateTime.MinValue;
			Path = string.Empty;
			Scheduled = false;
			Remote = false;
			UseNetwork = false;
			BackupStatus = BackupStatus.Pending;
			BackupDescription = string.Empty;
		}

		/// <summary>
		/// Every column named here must exist in the row's table, or the indexer throws. The first
		/// seven must also be non-null, since Convert.ToInt32, ToBoolean and ToDateTime throw on
		/// DBNull, while Convert.ToString turns a DBNull Path into an empty string.
		/// </summary>
		public BackupInfo(DataRow drData) : this()
		{
			IDBackupInfo = Convert.ToInt32(drData["IDBackupInfo"]);
			Pending = Convert.ToBoolean(drData["Pending"]);
			Created = Convert.ToDateTime(drData["Created"]);
			Completed = Convert.ToDateTime(drData["Completed"]);
			Path = Convert.ToString(drData["Path"]);
			Scheduled = Convert.ToBoolean(drData["Scheduled"]);
			Remote = Convert.ToBoolean(drData["Remote"]);
			if (drData["UseNetwork"] != DBNull.Value) 
			{
				UseNetwork = Convert.ToBoolean(drData["UseNetwork"]);
			}
			if (drData["BackupStatus"] != DBNull.Value)
			{
				// Any stored integer is cast, including one with no matching BackupStatus member.
				BackupStatus = (BackupStatus)Convert.ToInt32(drData["BackupStatus"]);
			}
			if (drData["BackupDescription"] != DBNull.Value)
			{
				BackupDescription = Convert.ToString(drData["BackupDescription"]);
			}
			if (drData["BackupSizeBytes"] != DBNull.Value)
			{
				BackupSizeBytes = Convert.ToInt64(drData["BackupSizeBytes"]);
			}
			if (drData["BackupProgress"] != DBNull.Value)
			{
				BackupProgress = Convert.ToInt32(drData["BackupProgress"]);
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
				// Splitting keeps empty entries: "a@x;b@y" gives two recipients, an empty string
				// gives one empty entry, and a trailing semicolon adds an empty last one.
				BackupNotificationRecipients = Convert.ToString(drData["BackupNotificationRecipients"]).Split(';').ToList();
			}
		}
	}
}
