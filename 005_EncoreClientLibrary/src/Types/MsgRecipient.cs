/*
 * Holds one recipient email address of a message. A recipient built from values gets IDRecipient
 * 0, and one read from a DataRow carries its stored id.
 */
using System;
using System.Data;

namespace EncoreClientLibrary.Types {
	public class MsgRecipient {
		public long IDRecipient { get; set; }
		public long IDMessage { get; set; }
		public string EmailAddress { get; set; }

		public MsgRecipient(long idMessage, string emailAddress) {
			IDRecipient = 0;
			IDMessage = idMessage;
			EmailAddress = emailAddress;
		} // MsgRecipient()
		public MsgRecipient(DataRow drData) {
			IDRecipient = Convert.ToInt64(drData["IDRecipient"]);
			IDMessage = Convert.ToInt64(drData["IDMessage"]);
			EmailAddress = Convert.ToString(drData["EmailAddress"]);
		}
	} // class MsgRecipient
}
