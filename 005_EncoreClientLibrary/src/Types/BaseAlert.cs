/*
 * Defines the alert fields shared by client alerts, which can be copied from another alert or
 * loaded from a DataRow, and maps the alert type to display text.
 */
using System;
using System.Data;
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Types
{
	[DataContract]
	public class BaseAlert
	{
		#region Properties
		[DataMember]
		public AlertEnum AlertType { get; set; }
		[DataMember]
		public String Info { get; set; }
		[DataMember]
		public Boolean Enabled { get; set; }
		[DataMember]
		public Int32 CoolingOff { get; set; }
		[DataMember]
		public String AlertTypeString
		{
			// Seven alert types get fixed display text; any other value falls back to the enum
			// name from ToString.
			get
			{
				String ss = AlertType.ToString();
				switch (AlertType)
				{
					case AlertEnum.MailbagSize:
						ss = "Mailbag Size";
						break;
					case AlertEnum.HighPriority:
						ss = "High Priority Message";
						break;
					case AlertEnum.LastSession:
						ss = "Last Connection";
						break;
					case AlertEnum.RestrictedMailbag:
						ss = "Restricted Mailbag Transferred";
						break;
					case AlertEnum.MessageFrom:
						ss = "Message From";
						break;
					case AlertEnum.DataUsage:
						ss = "Data Usage";
						break;
					case AlertEnum.DataUsageFrom:
						ss = "Data Usage From a Fixed Day";
						break;
				}
				return ss;
			}
			// The data contract serializer needs a setter on a data member property, so this one
			// exists but discards whatever is assigned.
			set
			{
			}
		}
		#endregion
		#region Constructor(s)
		public BaseAlert()
		{
			AlertType = AlertEnum.MailbagSize;
			Info = string.Empty;
			Enabled = true;
			CoolingOff = 4;
		}
		public BaseAlert(BaseAlert bAlert)
		{
			AlertType = bAlert.AlertType;
			Info = bAlert.Info;
			Enabled = bAlert.Enabled;
			CoolingOff = bAlert.CoolingOff;
		}
		/// <summary>
		/// All four columns are required; a DBNull in any of them except Info makes Convert throw.
		/// </summary>
		public BaseAlert(DataRow drData)
		{
			AlertType = (AlertEnum)Convert.ToInt32(drData["AlertType"]);
			Info = Convert.ToString(drData["Info"]);
			Enabled = Convert.ToBoolean(drData["Enabled"]);
			CoolingOff = Convert.ToInt32(drData["CoolingOff"]);
		}
		#endregion
	}
}
