/*
 * Declares the data-access contract for stored messages, their mailbox placements, recipients,
 * attachments, monitored headers, communication sessions and archiving, with no implementation
 * here. Single-record lookups share one shape: a bool result, with the record passed back through
 * an out parameter. Display list queries share a paging shape: a start index, an entry count, an
 * order column, a sort direction and a filter string, plus two out counts for total and displayed
 * records. MessageInMailboxStateEnum values narrow several of these queries and the old-message
 * report.
 */
using System.Collections.Generic ;
using EncoreClientLibrary.Types ;
using System;
using System.Data;

namespace EncoreClientLibrary.Interfaces
{
	public interface ICommsMessagesDAO
	{


		#region MessageData表

		long SaveMessageData(MessageData messageData) ;

		bool GetMessageDataByID(long IDMessage, out MessageData messageData);
		
		/// <summary>
		/// stateList takes several states at once. The two record counts come back through out
		/// parameters, separately from the returned page.
		/// </summary>
		List<MessageDataForDisplay> GetMessagesByIDMailbox(int idMailbox, List<MessageInMailboxStateEnum> stateList, long startIndex, int numEntries, string orderBy, string sortOrder, string filterString, out long totalNumRecord, out long totalNumDisplayRecords);
		/// <summary>
		/// Unlike the other quarantine and message queries, this one takes no paging, ordering or
		/// filter arguments and returns no counts.
		/// </summary>
		List<QuarantineMessageDataForDisplay> GetQuarantineMessagesForIDMailboxRoamingUser(int idMailbox, string roamingUser);
		/// <summary>
		/// Callers that omit includeSubGroups pass false.
		/// </summary>
		List<QuarantineMessageDataForDisplay> GetQuarantinedMessagesByIDMailboxGroup(int idMailboxGroup, List<MessageInMailboxStateEnum> stateList, long startIndex, int numEntries, string orderBy, string sortOrder, string filterString, out long totalNumRecord, out long totalNumDisplayRecords, bool includeSubGroups = false);
		List<MessageDataForDisplay> GetMessagesBySearch(MsgSearchCriteria msgSearchCriteria, long startIndex, int numEntries, string orderBy, string sortOrder, string filterString, out long totalNumRecord, out long totalNumDisplayRecords);
		#endregion

		#region MessageToMailbox表

		long SaveMessageToMailbox(MessageToMailbox messageToMailbox);
		bool GetMessageToMailBoxByID(long id, out MessageToMailbox messageToMailbox);

		bool GetMessageToMailBoxByMessageID(long id, out MessageToMailbox messageToMailbox);
		bool GetMessageToMailBoxByMessageIDAndFilename(long id, string filename, out MessageToMailbox messageToMailbox);
		List<MessageToMailbox> GetMessageToMailBoxListByMailboxIDAndState(int idMailbox, MessageInMailboxStateEnum state);
        /// <summary>
        /// Returns a long directly instead of using the bool-and-out pattern of the lookups above.
        /// </summary>
        long GetMessageToMailBoxIDByIDMailboxAndIDMessage(int idMailbox, long idMessage);
        long GetMessageToMailBoxIDByFilename(string filename, long idMessage);
		#endregion

		#region MsgRecipient表

		long SaveRecipient(MsgRecipient recipient);
		bool GetRecipientByID(long idRecipient, out MsgRecipient recipient);
		List<MsgRecipient> GetRecipients(long idMessage);
		#endregion

		#region MsgAttachment表

		long SaveAttachment(MsgAttachment attachment);
		bool GetAttachmentByID(long idAttachment, out MsgAttachment attachment);
		List<MsgAttachment> GetAttachments(long idMessage);
		#endregion

		#region 监控邮件头

		/// <summary>
		/// The four overloads combine an optional header name with an optional start and end date
		/// pair. Rows come back as an untyped DataTable rather than typed objects.
		/// </summary>
		DataTable GetMonitoredHeaders();
		DataTable GetMonitoredHeaders(string strHeader);
		DataTable GetMonitoredHeaders(DateTime dtStart, DateTime dtEnd);
		DataTable GetMonitoredHeaders(DateTime dtStart, DateTime dtEnd, string strHeader);

		#endregion
		#region CommSession表

		long SaveCommSession(CommsSession commSession);
		/// <summary>
		/// This overload also hands back boolPreviouslyConnected, a flag with the same name as the
		/// per-mailbox PreviouslyConnected check below.
		/// </summary>
		long SaveCommSession(CommsSession commSession, out bool boolPreviouslyConnected);
		bool GetCommSessionByID(long idCommsSession, out CommsSession commSession);
		List<CommsSession> GetCommSessionsByMailBoxID(int idMailBox, long startIndex, int numEntries, string orderBy, string sortOrder, string filterString, out long totalNumRecord, out long totalNumDisplayRecords);

		#endregion
		#region CommSessionAddInfo表

		long SaveCommsSessionAddInfo(CommsSessionAddInfo commSessionAddInfo);
		List<CommsSessionAddInfo> GetCommsSessionAddInfo(long idCommsSession);
		bool GetCommSessionAddInfoByID(long id, out CommsSessionAddInfo commSessionAddInfo);

		#endregion
		#region CommSessionToMessage表

		long SaveCommSessionToMessage(CommsSessionToMessage commSessionToMessage);
		bool GetCommSessionToMessageByID(long id, out CommsSessionToMessage commSessionToMessage);
		List<MessageDataForDisplay> GetCommSessionToMessageList(long idCommsSession, long startIndex, int numEntries, string orderBy, string sortOrder, string filterString, out long totalNumRecord, out long totalNumDisplayRecords);

		#endregion

		#region 统计函数
		bool PreviouslyConnected(int idMailbox);
		bool GetLastCommSessionForMailbox(int idMailbox, out CommsSession lastCommSession);
		bool GetLastSuccessfulCommSessionForMailbox(int idMailbox, out CommsSession lastSuccessfulCommSession);
		#endregion

		#region 归档和删除
		/// <summary>
		/// ArchiveData and ArchiveDataSafeMode take the same arguments: a mailbox ID, a date limit
		/// and a row cap.
		/// </summary>
		void ArchiveData(int iIDMailbox, DateTime dtLimit, int iMaxRows);
		void ArchiveDataSafeMode(int iIDMailbox, DateTime dtLimit, int iMaxRows);
		/// <summary>
		/// bFromArchive chooses which store the delete reads from. The other arguments match the
		/// archive calls.
		/// </summary>
		void DeleteData(bool bFromArchive, int iIDMailbox, DateTime dtLimit, int iMaxRows);
		void DeleteDataSafeMode(bool bFromArchive, int iIDMailbox, DateTime dtLimit, int iMaxRows);
		void AddArchiveStats(bool bDeleted, int iIDMailbox, int iTotalFiles, long lTotalBytes, long lTotalTime);
		/// <summary>
		/// Among the cleanup methods, only this one and ReportOldMessages return an int.
		/// </summary>
		int DeleteArchiveStats(DateTime dtLimit, bool bDeleteRows, int iMaxRows);
		void DeleteOldMessages(bool bFromArchive, DateTime dtLimit, int iMaxRows);
		/// <summary>
		/// Takes a single state, where the paged display queries take a list of states.
		/// </summary>
		int ReportOldMessages(bool bFromArchive, int iIDMailbox, DateTime dtLimit, MessageInMailboxStateEnum eState);
		#endregion

		/// <summary>
		/// Takes both a mailbox ID and a message ID and has no paging, unlike
		/// GetCommSessionsByMailBoxID.
		/// </summary>
		List<CommsSession> GetCommsSessions(int iIDMailbox, long lIDMessage);
	}
}
