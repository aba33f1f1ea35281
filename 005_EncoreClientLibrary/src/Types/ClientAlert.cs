/*
 * Adds recipients, a last-sent time and an identifier to the base alert. The default and copy
 * constructors always assign a fresh GUID, while the row constructor keeps the stored one when it
 * can read it.
 */
using System;
using System.Data;
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Types
{
	[DataContract]
	public class ClientAlert : BaseAlert
	{
		#region Properties
		[DataMember]
		public Int32 IDClientAlert { get; set; }
		[DataMember]
		public String Recipients { get; set; }
		[DataMember]
		public DateTime LastSent { get; set; }
		[DataMember]
		public String UniqueID { get; set; }
		#endregion
		#region Constructor(s)
		public ClientAlert()
		{
			IDClientAlert = 0;
			Recipients = string.Empty;
			LastSent = DateTime.MinValue;
			UniqueID = Guid.NewGuid().ToString();
		}
		public ClientAlert(DataRow drData) : base(drData)
		{
			IDClientAlert = Convert.ToInt32(drData["IDClientAlert"]);
			Recipients = Convert.ToString(drData["Recipients"]);
			LastSent = Convert.ToDateTime(drData["LastSent"]);
			try
			{
				// A missing UniqueID column makes the indexer throw and lands in the catch; a
				// DBNull value instead yields an empty string.
				UniqueID = Convert.ToString(drData["UniqueID"]);
			}
			catch
			{
				UniqueID = Guid.NewGuid().ToString(); // To stop existing alerts throwing up
			}
		}
		/// <summary>
		/// The copy keeps the base fields and Recipients, but IDClientAlert stays 0 and LastSent
		/// stays the default DateTime.
		/// </summary>
		public ClientAlert(ClientAlert caAlert) : base(caAlert)
		{
			Recipients = caAlert.Recipients;
			UniqueID = Guid.NewGuid().ToString();
		}
		#endregion
	}
}
