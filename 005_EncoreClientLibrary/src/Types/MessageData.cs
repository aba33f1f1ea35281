/*
 * Holds one message's header data: sender, subject, timestamp, size, attachment count and flags.
 * It can be built empty, from individual values, or from a DataRow.
 */
using System;
using System.Data;

namespace EncoreClientLibrary.Types {
	public class MessageData {
		public long IDMessage { get; set; }
		/// <summary>
		/// Received has a private setter, so it can only be set by a constructor. Only the DataRow
		/// constructor gives it a real value; the other two set DateTime.MinValue.
		/// </summary>
		public DateTime Received { get; private set; }
		public string MTS_ID { get; set; }
		public string Sender { get; set; }
		public string Subject { get; set; }
		public DateTime TimeStamp { get; set; }
		public Int64 Size { get; set; }
		public Int32 AttachmentCount { get; set; }
		public bool FromMailbox { get; set; }
		public bool HighPriority { get; set; }

		public MessageData() {
			IDMessage = 0;
			Received = DateTime.MinValue;
			MTS_ID = string.Empty;
			Sender = string.Empty;
			Subject = string.Empty;
			// A new empty message is stamped with the current UTC time. AttachmentCount is not
			// assigned here, so it keeps the int default of 0.
			TimeStamp = DateTime.UtcNow;
			Size = 0;
			FromMailbox = false;
			HighPriority = false;
		} // MessageData()
		public MessageData(string mts_id, string sender, string subject, DateTime timeStamp, Int64 size, Int32 attachmentCount,
			bool fromMailbox, bool bHighPriority) {
			Received = DateTime.MinValue;
			IDMessage = 0;
			MTS_ID = mts_id;
			Sender = sender;
			Subject = subject;
			TimeStamp = timeStamp;
			Size = size;
			AttachmentCount = attachmentCount;
			FromMailbox = fromMailbox;
			HighPriority = bHighPriority;
		} // MessageData()
		public MessageData(DataRow drData) {
			Received = Convert.ToDateTime(drData["Received"]);
			IDMessage = Convert.ToInt64(drData["IDMessage"]);
			MTS_ID = Convert.ToString(drData["MTS_ID"]);
			Sender = Convert.ToString(drData["Sender"]);
			Subject = Convert.ToString(drData["Subject"]);
			TimeStamp = Convert.ToDateTime(drData["TimeStamp"]);
			Size = Convert.ToInt64(drData["Size"]);
			AttachmentCount = Convert.ToInt32(drData["AttachmentCount"]);
			FromMailbox = Convert.ToBoolean(drData["FromMailbox"]);
			HighPriority = Convert.ToBoolean(drData["HighPriority"]);
		}
	} // class MessageData
} // namespace
