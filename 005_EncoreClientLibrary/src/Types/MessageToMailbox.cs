/*
 * Records a message's place in a mailbox: the file name, compression size, state, and who or what
 * machine last changed it. It can be built for a new record from values or read back from a
 * DataRow.
 */
using System;
using System.Data;

namespace EncoreClientLibrary.Types {
	public class MessageToMailbox {
		public long ID { get; set; }
		public DateTime Created { get; private set; }
		public DateTime Updated { get; private set; }
		public Int32 IDMailbox { get; set; }
		public long IDMessage { get; set; }
		public string FileName { get; set; }
		public Int32 CompressionSize { get; set; }
		public MessageInMailboxStateEnum State { get; set; }
		public string AlteredBy { get; set; }
		public string RemoteMachine { get; set; }

		/// <summary>
		/// AlteredBy and RemoteMachine default to empty strings. A new record gets ID 0, and
		/// Created and Updated are set to DateTime.MinValue.
		/// </summary>
		public MessageToMailbox(Int32 idMailbox, long idMessage, string fileName, Int32 compressionSize, MessageInMailboxStateEnum state, string alteredBy = "", string remoteMachine = "") {
			ID = 0;
			Created = DateTime.MinValue;
			Updated = DateTime.MinValue;
			IDMailbox = idMailbox;
			IDMessage = idMessage;
			FileName = fileName;
			CompressionSize = compressionSize;
			State = state;
			AlteredBy = alteredBy;
			RemoteMachine = remoteMachine;
		}
		public MessageToMailbox(DataRow drData) {
			ID = Convert.ToInt64(drData["ID"]);
			// A DBNull in Created or Updated leaves that property at its default,
			// DateTime.MinValue, so a missing date reads the same as on a new record.
			if (drData["Created"] != DBNull.Value) {
				Created = Convert.ToDateTime(drData["Created"]);
			}
			if (drData["Updated"] != DBNull.Value) {
				Updated = Convert.ToDateTime(drData["Updated"]);
			}
			IDMailbox = Convert.ToInt32(drData["IDMailbox"]);
			IDMessage = Convert.ToInt64(drData["IDMessage"]);
			FileName = Convert.ToString(drData["FileName"]);
			CompressionSize = Convert.ToInt32(drData["CompressionSize"]);
			// The state integer is cast to MessageInMailboxStateEnum without a range check.
			State = (MessageInMailboxStateEnum)Convert.ToInt32(drData["State"]);
			AlteredBy = Convert.ToString(drData["AlteredBy"]);
			RemoteMachine = Convert.ToString(drData["RemoteMachine"]);
		} // MessageToMailbox()
	} // class MessageToMailbox
}
