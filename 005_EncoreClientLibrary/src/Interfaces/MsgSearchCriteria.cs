/*
 * Holds the filters for a mailbox message search: a mailbox id, a date window, subject, sender,
 * recipient and attachment-name text, and a list of message states. The parameterless constructor
 * sets every filter to its empty value (0, DateTime.MinValue, empty strings, empty state list).
 * The other constructor turns string input into typed values and expands one state keyword into
 * the enum states it covers.
 */
using System;
using System.Collections.Generic;
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Interfaces {
	public class MsgSearchCriteria {
		public int IDMailBox { get; set; }
		public DateTime FromDate { get; set; }
		public DateTime ToDate { get; set; }
		public string Subject { get; set; }
		public string SenderEmailAddress { get; set; }
		public string RecipientEmailAddress { get; set; }
		public string AttachmentName { get; set; }
		public List<MessageInMailboxStateEnum> StateList { get; set; }
		public MsgSearchCriteria() {
			IDMailBox = 0;
			FromDate = DateTime.MinValue;
			ToDate = DateTime.MinValue;
			Subject = string.Empty;
			SenderEmailAddress = string.Empty;
			RecipientEmailAddress = string.Empty;
			AttachmentName = string.Empty;
			StateList = new List<MessageInMailboxStateEnum>();
		} // MsgSearchCriteria()
		public MsgSearchCriteria(int idMailBox, string strFromDate, string strToDate, string subject, string senderEmailAddress,
			string recipientEmailAddress, string attachmentName, string msgState) {

			IDMailBox = idMailBox;
			// A null date string gives DateTime.MinValue; any other string goes to DateTime.Parse,
			// which throws for text it cannot read as a date.
			if (strFromDate != null) {
				FromDate = DateTime.Parse(strFromDate);
			} else {
				FromDate = DateTime.MinValue;
			}
			if (strToDate != null) {
				// The parsed to-date is moved one day later, so a date with no time part becomes
				// midnight at the start of the next day.
				ToDate = DateTime.Parse(strToDate).AddDays(1.0F);
			} else {
				ToDate = DateTime.MinValue;
			}
			Subject = subject;
			SenderEmailAddress = senderEmailAddress;
			RecipientEmailAddress = recipientEmailAddress;
			AttachmentName = attachmentName;
			StateList = new List<MessageInMailboxStateEnum>();
			// msgState must not be null, because ToLower is called on it directly; matching
			// ignores case, so "Sent" and "SENT" both hit the "sent" case.
			switch (msgState.ToLower()) {
				case "sent":
					StateList.Add(MessageInMailboxStateEnum.Sent);
					break;
				case "received":
					StateList.Add(MessageInMailboxStateEnum.Received);
					break;
				case "rejected":
					// The "rejected" keyword covers both Deleted and Rejected.
					StateList.Add(MessageInMailboxStateEnum.Deleted);
					StateList.Add(MessageInMailboxStateEnum.Rejected);
					break;
				case "processed":
					StateList.Add(MessageInMailboxStateEnum.Sent);
					StateList.Add(MessageInMailboxStateEnum.Received);
					StateList.Add(MessageInMailboxStateEnum.Deleted);
					StateList.Add(MessageInMailboxStateEnum.Rejected);
					break;
				case "mailbag":
					StateList.Add(MessageInMailboxStateEnum.Queued);
					StateList.Add(MessageInMailboxStateEnum.Holding);
					break;
				case "all":
				// Any keyword not matched above, including an empty string, falls through to this
				// case and selects all six states.
				default:
					StateList.Add(MessageInMailboxStateEnum.Sent);
					StateList.Add(MessageInMailboxStateEnum.Received);
					StateList.Add(MessageInMailboxStateEnum.Deleted);
					StateList.Add(MessageInMailboxStateEnum.Rejected);
					StateList.Add(MessageInMailboxStateEnum.Queued);
					StateList.Add(MessageInMailboxStateEnum.Holding);
					break;
			}
		} // MsgSearchCriteria()
	} // class MsgSearchCriteria
}
