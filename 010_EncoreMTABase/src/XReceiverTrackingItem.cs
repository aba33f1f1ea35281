/*
 * Defines a per-recipient routing record and a container of message metadata.
 * XReceiverTrackingItem holds route, mailbox, status and processed values plus a list of
 * "name:value" parameter strings that GetParameter and SetParameter read and update by prefix,
 * alongside per-recipient quarantine and phishing-action fields. GTHeader is a name/data pair, and
 * MessageData gathers header values, message flags, size, a database ID, a list of tracking items
 * and the GT headers. XReceiverTrackingFields names the field keys, and XReceiverTrackingItem
 * reuses them for its status and processed constants.
 */
using System;
using System.Collections.Generic;
using EncoreClientLibrary.Types;

namespace EncoreMTABase
{
	/// <summary>
	/// Field names shared by tracking entries; STATUS and PROCESSED in XReceiverTrackingItem are
	/// bound to these, so the keys cannot drift apart.
	/// </summary>
	public class XReceiverTrackingFields
	{
		public const String ROUTE_FIELD = "route";
		public const String DEFAULT_FIELD = "default";
		public const String MAILBOX_FIELD = "mailbox";
		public const String STATUS_FIELD = "status";
		public const String PROCESSED_FIELD = "processed";
	}

	public class XReceiverTrackingItem
	{
		public const String STATUS = XReceiverTrackingFields.STATUS_FIELD;
		public const String PROCESSED = XReceiverTrackingFields.PROCESSED_FIELD;
		/// <summary>
		/// Values meant for Status; Status itself is a free string, so nothing here limits it to
		/// these.
		/// </summary>
		public const String STATUS_FOUND = "found";
		public const String STATUS_UNKNOWN = "unknown";
		public const String STATUS_DEFAULT = "default";
		public const String STATUS_OVERRULED = "overruled";

        /// <summary>
        /// Starts empty so GetParameter and SetParameter work on a new item without setup; entries
        /// written by SetParameter take the form "name:value".
        /// </summary>
        private List<String> m_sParameters = new List<String>();

		private String m_sRoute;
        public string Route
        {
            get { return m_sRoute; }
            set { m_sRoute = value; }
        }
        public Boolean Roaming { get; set; }
        public Boolean Ixmeren { get; set; }
        public String IxmerenStream { get; set; }

		private bool m_bDefaultGateway;
        public bool DefaultGateway
        {
            get { return m_bDefaultGateway; }
            set { m_bDefaultGateway = value; }
        }

		private String m_sMailbox;
        public string Mailbox
        {
            get { return m_sMailbox; }
            set { m_sMailbox = value; }
        }

		private String m_sStatus;
        public string Status
        {
            get { return m_sStatus; }
            set { m_sStatus = value; }
        }

		private Boolean m_bProcessed;
        public bool Processed
        {
            get { return m_bProcessed; }
            set { m_bProcessed = value; }
        }

        public List<String> Parameters
        {
            get { return m_sParameters; }
            set { m_sParameters = value; }
        }

		/// <summary>
		/// Any colon anywhere counts, so "user@host" gives false while "size:10" gives true.
		/// </summary>
		public Boolean IsAddressParameter(String sBuffer)
		{
			return (sBuffer.IndexOf(':') != -1);
		}


		/// <summary>
		/// Returns the text after the name and colon from the first entry starting with "name:".
		/// Returns an empty string when no entry starts with it, so a missing parameter and an
		/// empty value look the same.
		/// </summary>
		public String GetParameter(String sName)
		{
			String sRetVal = "";
			for (int i = 0; i < Parameters.Count; i++)
			{
				// The colon is part of the prefix, so asking for "size" does not match
				// "sizelimit:5"; the comparison is ordinal and case-sensitive.
				if (Parameters[i].StartsWith(sName + ":", StringComparison.Ordinal))
				{
					sRetVal = Parameters[i].Substring((sName + ":").Length);
					break;
				}
			}
			return sRetVal;
		}

		/// <summary>
		/// Replaces the first entry that starts with "name:", or appends a new entry when none
		/// does, keeping the order: with ["a:1"], SetParameter("a","2") yields ["a:2"], and
		/// SetParameter("b","3") then yields ["a:2","b:3"].
		/// </summary>
		public void SetParameter(String sName, String sValue)
		{
			Boolean bFound = false;
			String sBuffer = sName + ":" + sValue;
			for (int i = 0; i < Parameters.Count; i++)
			{
				int iOffset = Parameters[i].IndexOf(sName);
				if ((iOffset == 0) && Parameters[i].StartsWith(sName + ":", StringComparison.Ordinal))
				{
					Parameters[i] = sBuffer;
					bFound = true;
					break;
				}
			}
			if (!bFound)
			{
				Parameters.Add(sBuffer);
			}

		}

		/// <summary>
		/// Stores the limit as text under the attachmentsizelimit key; 1048576 becomes the entry
		/// "attachmentsizelimit:1048576".
		/// </summary>
		public void AttachmentSizeLimit(Int64 lValue)
		{
			SetParameter("attachmentsizelimit", lValue.ToString());
		}

		/// <summary>
		/// Returns the stored text rather than a number, and an empty string when no limit was set,
		/// so callers must parse it and handle the empty case.
		/// </summary>
		public String AttachmentSizeLimit()
		{
			return GetParameter("attachmentsizelimit");
		}

        #region QuarantineValues

        /// <summary>
        /// Per-recipient counterparts of the message-level quarantine and phishing-action members
        /// used by Encore_MTA_Message.
        /// </summary>
        public bool Quarantined { get; set; }
        public QuarantineFilterType QuarantineMatchingFilterType { get; set; }
        /// <summary>
        /// Unlike the parameter list, the two lists in this region are not created here and stay
        /// null until assigned.
        /// </summary>
        public List<QuarantineFilterType> OtherQuarantineMatchingFilterTypes { get; set; }
        public string QuarantineReason { get; set; }
        public List<String> OtherQuarantineReasons { get; set; }
        public bool TagSubjectLine { get; set; }
        public bool TagSubjectThreat { get; set; }
        public bool AddBannerToMessageBody { get; set; }
        public bool SendMessageAsAttachment { get; set; }

        #endregion

    }

    public class GTHeader
    {
        /// <summary>
        /// Leaves Header and Data null until they are set, unlike the two-argument form.
        /// </summary>
        public GTHeader()
        {
        }
        public GTHeader(string strHeader, string strData)
        {
            this.Header = strHeader;
            this.Data = strData;
        }
        public string Header { get; set; }
        public string Data { get; set; }
    }

    public class MessageData
	{
		/// <summary>
		/// Flag and size fields default to false and 0.
		/// </summary>
		private bool m_bSystemMessage;
		private bool m_bRemoteConfigMessage;
		private bool m_bMail4CrewMessage;
		private bool m_bRaftMessage;
		private bool m_bQuarantineMessage;
		private bool m_bDirectQuarantineUpload;
		private bool m_bSentinelMessage;
		private bool m_bAutoMessage;
		private bool m_bAutoSubmitted;
		private bool m_bClientJournalMessage;
		private bool m_bServerJournalMessage;
		private bool m_bHighPriority;
		private bool m_bReport;
		private Int64 m_lSize;
		private bool m_bLoopDetected;
        private Int64 m_lIDMessageInSQL;
        private List<XReceiverTrackingItem> m_TrackingList;
        private List<GTHeader> m_GTHeaders;

        /// <summary>
        /// String fields start empty, so their getters return "" rather than null unless a caller
        /// assigns null.
        /// </summary>
        private string m_sEncoreStatusMessage = "";
        private string m_sXSender = "";
		private string m_sSender = "";
		private string m_sSubject = "";
		private string m_sMessageID = "";
		private string m_sDate = "";
		private string m_sFromDisplayName = "";
		private string m_sFromAddress = "";
		private string m_sDispositionNotificationTo = "";
		private string m_sReturnReceiptTo = "";
		private string m_sReplyTo = "";
		private string m_sInReplyTo = "";
		private string m_sReturnPath = "";
        private string m_sOriginatingMailbox = "";

        /// <summary>
        /// Creating both lists here lets callers add tracking items and headers at once; the
        /// setters can still swap in other lists.
        /// </summary>
        public MessageData()
        {
            m_TrackingList = new List<XReceiverTrackingItem>();
            m_GTHeaders = new List<GTHeader>();
        }

		public bool SystemMessage
		{
			get { return m_bSystemMessage; }
			set { m_bSystemMessage = value; }
		}

		public bool RaftMessage
		{
			get { return m_bRaftMessage; }
			set { m_bRaftMessage = value; }
        }
		public bool QuarantineMessage
		{
			get { return m_bQuarantineMessage; }
			set { m_bQuarantineMessage = value; }
		}

		public bool SentinelMessage
		{
			get { return m_bSentinelMessage; }
			set { m_bSentinelMessage = value; }
		}

		public bool Mail4CrewMessage
		{
			get { return m_bMail4CrewMessage; }
			set { m_bMail4CrewMessage = value; }
		}

		public bool RemoteConfigMessage
		{
			get { return m_bRemoteConfigMessage; }
			set { m_bRemoteConfigMessage = value; }
		}

		public bool AutoMessage
		{
			get { return m_bAutoMessage; }
			set { m_bAutoMessage = value; }
		}

		public bool AutoSubmitted
		{
			get { return m_bAutoSubmitted; }
			set { m_bAutoSubmitted = value; }
		}

		public bool ClientJournalMessage
		{
			get { return m_bClientJournalMessage; }
			set { m_bClientJournalMessage = value; }
		}

		public bool ServerJournalMessage
		{
			get { return m_bServerJournalMessage; }
			set { m_bServerJournalMessage = value; }
		}

		public string EncoreStatusMessage
		{
			get { return m_sEncoreStatusMessage; }
			set { m_sEncoreStatusMessage = value; }
		}

		public bool Report
		{
			get { return m_bReport; }
			set { m_bReport = value; }
		}

		public string InReplyTo
		{
			get { return m_sInReplyTo; }
			set { m_sInReplyTo = value; }
		}

		public bool HighPriority
		{
			get { return m_bHighPriority; }
			set { m_bHighPriority = value; }
		}

		public string DispositionNotificationTo
		{
			get { return m_sDispositionNotificationTo; }
			set { m_sDispositionNotificationTo = value; }
		}

		public string ReturnReceiptTo
		{
			get { return m_sReturnReceiptTo; }
			set { m_sReturnReceiptTo = value; }
		}

		public string ReplyTo
		{
			get { return m_sReplyTo; }
			set { m_sReplyTo = value; }
		}

		public string ReturnPath
		{
			get { return m_sReturnPath; }
			set { m_sReturnPath = value; }
		}

		public string FromDisplayName
		{
			get { return m_sFromDisplayName; }
			set { m_sFromDisplayName = value; }
		}

		public string FromAddress
		{
			get { return m_sFromAddress; }
			set { m_sFromAddress = value; }
		}

		public string Date
		{
			get { return m_sDate; }
			set { m_sDate = value; }
		}

		public string MessageID
		{
			get { return m_sMessageID; }
			set { m_sMessageID = value; }
		}

		public string XSender
		{
			get { return m_sXSender; }
			set { m_sXSender = value; }
		}

		public string Sender
		{
			get { return m_sSender; }
			set { m_sSender = value; }
		}

		public string Subject
		{
			get { return m_sSubject; }
			set { m_sSubject = value; }
		}

		public string OriginatingMailbox
		{
			get { return m_sOriginatingMailbox; }
			set { m_sOriginatingMailbox = value; }
		}

		public Int64 IDMessageInSQL
		{
			get { return m_lIDMessageInSQL; }
			set { m_lIDMessageInSQL = value; }
		}

		/// <summary>
		/// Held as Int64, so sizes past the Int32 range still fit.
		/// </summary>
		public Int64 Size
		{
			get { return m_lSize; }
			set { m_lSize = value; }
		}

		public bool LoopDetected
		{
			get { return m_bLoopDetected; }
			set { m_bLoopDetected = value; }
		}
        /// <summary>
        /// Returned by reference, so adding to this list changes this object's data directly.
        /// </summary>
        public List<XReceiverTrackingItem> TrackingList
        {
            get { return m_TrackingList; }
            set { m_TrackingList = value; }
        }
        /// <summary>
        /// Also returned by reference; headers stay in the order added, and duplicate names are
        /// allowed.
        /// </summary>
        public List<GTHeader> GTHeaders
        {
            get { return m_GTHeaders; }
            set { m_GTHeaders = value; }
        }
    }
}
