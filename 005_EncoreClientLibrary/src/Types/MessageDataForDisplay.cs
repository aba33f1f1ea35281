/*
 * Adds mailbox-placement fields to MessageData for display, reading every field from one DataRow.
 * The quarantine subclass also gathers filter types and reasons from further rows, one AddReason
 * call per row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace EncoreClientLibrary.Types {
	public class MessageDataForDisplay : MessageData {
		public long ID { get; set; }
		public Int32 IDMailbox { get; set; }
		public string FileName { get; set; }
		public Int32 CompressionSize { get; protected set; }
		public MessageInMailboxStateEnum State { get; set; }
		public string AlteredBy { get; set; }
		public string RemoteMachine { get; set; }
		public DateTime Updated { get; private set;}

		public MessageDataForDisplay(DataRow drData)
			: base(drData) {
			ID = Convert.ToInt64(drData["ID"]);
			IDMailbox = Convert.ToInt32(drData["IDMailbox"]);
			FileName = Convert.ToString(drData["FileName"]);
			CompressionSize = Convert.ToInt32(drData["CompressionSize"]);
			State = (MessageInMailboxStateEnum)Convert.ToInt32(drData["State"]);
			AlteredBy = Convert.ToString(drData["AlteredBy"]);
			RemoteMachine = Convert.ToString(drData["RemoteMachine"]);
			// When the row has no Updated value, Received (already set by the base constructor) is
			// used instead, so Updated always has a date.
			if (drData["Updated"] != DBNull.Value) {
				Updated = Convert.ToDateTime(drData["Updated"]);
			} else {
				Updated = Received;
			}
		} // MessageDataForDisplay()
	} // class MessageDataForDisplay

	public class QuarantineMessageDataForDisplay : MessageDataForDisplay {
		public List<string> QuarantineFilterTypes { get; set; }
		public List<string> QuarantineReasons { get; set; }
		public string AccountID { get; set; }

		public QuarantineMessageDataForDisplay(DataRow drData)
			: base(drData) {

			QuarantineFilterTypes = new List<string>();
			QuarantineReasons = new List<string>();

			// After the base constructor, FileName is read again, this time from the "Filename"
			// column.
			FileName = drData["Filename"].ToString();
		}

		/// <summary>
		/// A reason already in the list is skipped, along with its filter type. This keeps the two
		/// lists in step, so entry i of QuarantineFilterTypes belongs to entry i of
		/// QuarantineReasons.
		/// </summary>
		public void AddReason(DataRow drData) {
			if (!((IEnumerable<object>)QuarantineReasons).Contains(drData["Reason"])) {
				QuarantineFilterTypes.Add(Convert.ToString(drData["FilterType"]));
				QuarantineReasons.Add(Convert.ToString(drData["Reason"])??"");
			}
		}
	} // class QuarantineMessageDataForDisplay
}
