/*
 * Describes one attachment of a message by name and size. An attachment built from values gets
 * IDAttachment 0, and one read from a DataRow carries its stored id.
 */
using System;
using System.Data;

namespace EncoreClientLibrary.Types {
	public class MsgAttachment {
		public long IDAttachment { get; set; }
		public long IDMessage { get; set; }
		public string AttachmentName { get; set; }
		/// <summary>
		/// Size is an Int32, so the DataRow constructor's Convert.ToInt32 throws OverflowException
		/// for a stored size above Int32.MaxValue.
		/// </summary>
		public Int32 Size { get; set; }

		public MsgAttachment(long idMessage, string attachmentName, Int32 size) {
			IDAttachment = 0;
			IDMessage = idMessage;
			AttachmentName = attachmentName;
			Size = size;
		} // MsgAttachment()
		public MsgAttachment(DataRow drData) {
			IDAttachment = Convert.ToInt64(drData["IDAttachment"]);
			IDMessage = Convert.ToInt64(drData["IDMessage"]);
			AttachmentName = Convert.ToString(drData["AttachmentName"]);
			Size = Convert.ToInt32(drData["Size"]);
		} // MsgAttachment()
	} // class MsgAttachment
}
