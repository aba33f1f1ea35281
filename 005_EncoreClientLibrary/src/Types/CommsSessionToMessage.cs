/*
 * Links one comms session to one message by their ids. A link built from ids gets ID 0, and a link
 * read from a DataRow carries its stored ID.
 */
using System;
using System.Data;

namespace EncoreClientLibrary.Types {
	public class CommsSessionToMessage {
		public long ID { get; set; }
		public long IDCommsSession { get; set; }
		public long IDMessage { get; set; }

		public CommsSessionToMessage(long idCommsSession, long idMessage) {
			ID = 0;
			IDCommsSession = idCommsSession;
			IDMessage = idMessage;
		} // CommsSessionToMessage()
		public CommsSessionToMessage(DataRow drData) {
			ID = Convert.ToInt64(drData["ID"]);
			IDCommsSession = Convert.ToInt64(drData["IDCommsSession"]);
			IDMessage = Convert.ToInt64(drData["IDMessage"]);
		} // CommsSessionToMessage()
	} // class CommsSessionToMessage
}
