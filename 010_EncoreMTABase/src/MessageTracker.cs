/*
 * Holds the tracking state of one mail message and builds it from the raw message file.
 * CreateFromMessage reads the header from sMessageFilename, joins folded lines into HeaderData
 * groups and passes each joined header to ProcessHeader. ProcessHeader fills the properties and
 * the recipient route list. Headers it consumes are dropped, and the rest, followed by the body,
 * are written to sRFC822Filename. Most properties delegate to a MessageData instance that Save and
 * Load serialise as XML to sTrackingFilename. All three filenames must be set before
 * CreateFromMessage, and sTrackingFilename before Load, Save or Purge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using EncoreUtils;
using EncoreCodec;
using Ixmeren.TraceLib;
using EncoreClientLibrary.Types;

namespace EncoreMTABase
{
	public class MessageTracker
	{
		/// <summary>
		/// Unlike the mode constructor, this one assigns no GUID, so GUID stays null until set.
		/// m_MTAMode keeps its field default.
		/// </summary>
		public MessageTracker()
		{
			m_MessageData = new MessageData();
			OtherQuarantineMatchingFilterTypes = new List<QuarantineFilterType>();
			OtherQuarantineReasons = new List<string>();
		}

        public const string TRACKING_FILE_SUFFIX = ".XML";
		public const string RFC822_FILE_SUFFIX = ".822";
		public const string UTF8_SUBJECT_PREFIX = "=?UTF-8?B?";

		/// <summary>
		/// ProcessHeader compares this with SERVER to decide whether an x-gtmailplus-server header
		/// marks a default gateway or a loop.
		/// </summary>
		private Encore_MTA.MTAModes m_MTAMode = new Encore_MTA.MTAModes();

		private string m_sTrackingFilename;		// Tracking file (RFC822 + Msg Tracking Structure)
		private string m_sMessageFilename;		// Message file  (Full unprocessed message for reference purposes)
		private string m_sRFC822Filename;		// Processed RC822 (Used for final delivery)
												
		private string m_sMessage;				// The scanned and cleaned RFC822 message
        private string m_sGUID;					// Unique tracking ID

		/// <summary>
		/// Backing store for most properties. Save and Load serialise only this object, so Load
		/// replaces every delegated property at once, while GUID, filenames, MTAScanCount and the
		/// quarantine values live outside it.
		/// </summary>
		private MessageData m_MessageData;

	    public bool SystemMessage 
		{
			get
			{ return m_MessageData.SystemMessage; }
			set
			{ m_MessageData.SystemMessage = value; }
		}

		public bool RaftMessage 
		{
			get
			{ return m_MessageData.RaftMessage; }
			set
			{ m_MessageData.RaftMessage = value; }
		}

		public bool QuarantineMessage
		{
			get { return m_MessageData.QuarantineMessage; }
			set { m_MessageData.QuarantineMessage = value; }
		}

		public bool SentinelMessage 
		{
			get
			{ return m_MessageData.SentinelMessage; }
			set
			{ m_MessageData.SentinelMessage = value; }
		}

		public bool Mail4CrewMessage
		{
			get
			{ return m_MessageData.Mail4CrewMessage; }
			set
			{ m_MessageData.Mail4CrewMessage = value; }
		}

		public bool RemoteConfigMessage 
		{
			get
			{ return m_MessageData.RemoteConfigMessage; }
			set
			{ m_MessageData.RemoteConfigMessage = value; }
		}

		public bool AutoMessage 
		{
			get
			{ return m_MessageData.AutoMessage; }
			set
			{ m_MessageData.AutoMessage = value; }
		}

		public bool AutoSubmitted
		{
			get
			{ return m_MessageData.AutoSubmitted; }
			set
			{ m_MessageData.AutoSubmitted = value; }
		}

		public bool ClientJournalMessage
		{
			get
			{ return m_MessageData.ClientJournalMessage; }
			set
			{ m_MessageData.ClientJournalMessage = value; }
		}

		public bool ServerJournalMessage
		{
			get
			{ return m_MessageData.ServerJournalMessage; }
			set
			{ m_MessageData.ServerJournalMessage = value; }
		}

		public string ErrorMessage 
		{
			get
			{ return m_MessageData.EncoreStatusMessage; }
			set
			{ m_MessageData.EncoreStatusMessage = value; }
		}

		public bool Report 
		{
			get
			{ return m_MessageData.Report; }
			set
			{ m_MessageData.Report = value; }
		}

		public string InReplyTo
		{
			get
			{ return m_MessageData.InReplyTo; }
			set
			{ m_MessageData.InReplyTo = value; }
		}

		public long Size
		{
			get
			{ return m_MessageData.Size; }
			set
			{ m_MessageData.Size = value; }
		}

		public bool HighPriority
		{
			get
			{ return m_MessageData.HighPriority; }
			set
			{ m_MessageData.HighPriority = value; }
		}

		public string DispositionNotificationTo 
		{
			get
			{ return m_MessageData.DispositionNotificationTo; }
			set
			{ m_MessageData.DispositionNotificationTo = value; }
		}

		/// <summary>
		/// These quarantine values are plain auto-properties on the tracker, not in m_MessageData,
		/// so Save and Load do not carry them.
		/// </summary>
		public QuarantineFilterType QuarantineMatchingFilterType { get; set; }
		public List<QuarantineFilterType> OtherQuarantineMatchingFilterTypes { get; set; }
		public string QuarantineReason { get; set; }
		public List<string> OtherQuarantineReasons { get; set; }

		public string ReturnReceiptTo 
		{
			get
			{ return m_MessageData.ReturnReceiptTo; }
			set
			{ m_MessageData.ReturnReceiptTo = value; }
		}

		public string ReplyTo 
		{
			get
			{ return m_MessageData.ReplyTo; }
			set
			{ m_MessageData.ReplyTo = value; }
		}

		public string ReturnPath 
		{
			get
			{ return m_MessageData.ReturnPath; }
			set
			{ m_MessageData.ReturnPath = value; }
		}

		public string FromDisplayName
		{
			get
			{ return m_MessageData.FromDisplayName; }
			set
			{ m_MessageData.FromDisplayName = value; }
		}

		public string FromAddress 
		{
			get
			{ return m_MessageData.FromAddress; }
			set
			{ m_MessageData.FromAddress = value; }
		}

		public string CleanFromAddress
		{
			get
			{
				const string _Prefix = "btv1==";
				var v = FromAddress;
                if (v.StartsWith(_Prefix, StringComparison.InvariantCultureIgnoreCase))
				{
					try
					{
						var _Split = new string[] { "==" };
						var _Strings = v.Split(_Split, StringSplitOptions.RemoveEmptyEntries);
						v = _Strings[_Strings.Length - 1];
					}
					catch
					{
						// Do nothing but use main svalue
					}
				}
				return v;
			}
		}

		public string Date 
		{
			get
			{ return m_MessageData.Date; }
			set
			{ m_MessageData.Date = value; }
		}

		public string MessageID 
		{
			get
			{ return m_MessageData.MessageID; }
			set
			{ m_MessageData.MessageID = value; }
		}

		public string XSender 
		{
			get
			{ return m_MessageData.XSender; }
			set
			{ m_MessageData.XSender = value; }
		}

		public string Sender 
		{
			get
			{ return m_MessageData.Sender; }
			set
			{ m_MessageData.Sender = value; }
		}

		public string Subject 
		{
			get
			{ return m_MessageData.Subject; }
			set
			{ m_MessageData.Subject = value; }
		}

		public string OriginatingMailbox 
		{
			get
			{ return m_MessageData.OriginatingMailbox; }
			set
			{ m_MessageData.OriginatingMailbox = value; }
		}

		public long IDMessageInSQL 
		{
            get
			{ return m_MessageData.IDMessageInSQL; }
			set
			{ m_MessageData.IDMessageInSQL = value; }
        }

		public List<GTHeader> GTHeaders 
		{
			get
				{ return m_MessageData.GTHeaders; }
		}

		public string GUID
		{
			get
			{ return m_sGUID; }
			set
			{ m_sGUID = value; }
		}

		public bool LoopDetected
		{
			get
			{ return m_MessageData.LoopDetected; }
			set
			{ m_MessageData.LoopDetected = value; }
		}

		/// <summary>
		/// Returns the first non-null, non-empty value in the order ReturnPath, FromAddress,
		/// ReplyTo, XSender, Sender. An empty string left by Reset counts as absent, and "" comes
		/// back if all are empty.
		/// </summary>
		public string GetReturnPath()
		{
			string retstr = "";

			if (retstr == "")
			{
				if (ReturnPath != null)
				{
					retstr = ReturnPath;
				}
			}

			if (retstr == "")
			{
				if (FromAddress != null)
				{
					retstr = FromAddress;
				}
			}

			if (retstr == "")
			{
				if (ReplyTo != null)
				{
					retstr = ReplyTo;
				}
			}

			if (retstr == "")
			{
				if (XSender != null)
				{
					retstr = XSender;
				}
			}

			if (retstr == "")
			{
				if (Sender != null)
				{
					retstr = Sender;
				}
			}

			return retstr;
		}

		public string sMessage
		{
			get
			{ return m_sMessage; }
			set
			{ m_sMessage = value; }
		}

		public string sMessageFilename
		{
			get
			{ return m_sMessageFilename; }
			set
			{ m_sMessageFilename = value; }
		}

		/// <summary>
		/// Appends ".XML" unless the name already ends with it in any case. For example, "abc"
		/// becomes "abc.XML", and "abc.xml" is kept as is. A null value throws.
		/// </summary>
		public string sTrackingFilename
		{
			get
			{ return m_sTrackingFilename; }
			set
			{ 
                m_sTrackingFilename = value;
			    if (m_sTrackingFilename.ToUpper().EndsWith(TRACKING_FILE_SUFFIX) == false)
                {
                    m_sTrackingFilename += TRACKING_FILE_SUFFIX;
                }
            }
		}

		/// <summary>
		/// Same rule as sTrackingFilename with ".822", so "msg" becomes "msg.822".
		/// </summary>
		public string sRFC822Filename
		{
			get
			{ return m_sRFC822Filename; }
			set
			{ 
                m_sRFC822Filename = value;
			    if (m_sRFC822Filename.ToUpper().EndsWith(RFC822_FILE_SUFFIX) == false)
			    {
			        m_sRFC822Filename += RFC822_FILE_SUFFIX;
                }
            }
		}

		public const int MTAMaxScanCount = 5;

		/// <summary>
		/// Prefix that ProcessHeader uses to keep any other x-gt-* header as a monitored header.
		/// </summary>
		public const string X_GT_HEADER = "x-gt-";

		/// <summary>
		/// Set from an x-gt-mta-scan-count header during ProcessHeader; not reset by Reset.
		/// </summary>
		public int MTAScanCount { get; set; }

		/// <summary>
		/// Gives every tracker built this way a fresh GUID.
		/// </summary>
		public MessageTracker(Encore_MTA.MTAModes MTAMode)
		{
			m_MTAMode = MTAMode;
			m_MessageData = new MessageData();
			OtherQuarantineMatchingFilterTypes = new List<QuarantineFilterType>();
			OtherQuarantineReasons = new List<string>();
			m_sGUID = Guid.NewGuid().ToString();
		}

		/// <summary>
		/// Adds an unprocessed route with empty mailbox and status and no parameter.
		/// </summary>
		public void Add(string sRoute, bool bDefaultGateway)
		{
			Add(sRoute, bDefaultGateway, "", "", false, "" /* no parameters */);
		}

		/// <summary>
		/// Handles encoded words of the form =?charset?enc?text?=. The subject is split on spaces
		/// and each word on '?'. For example, "=?UTF-8?B?xyz?=" gives "=", "UTF-8", "B", "xyz" and
		/// "=", so part[1] is the charset, part[2] the encoding and part[3] the text. Decoded words
		/// are joined with no space. A word with fewer than four parts throws, which is logged, and
		/// only the text built so far is returned. Subject must not be null.
		/// </summary>
		public string GetDecodedSubject()
		{
			string subj = String.Empty;
			//some emails have the subject in UTF-8, therefore it will look something like this:=?UTF-8?B?TlXhu5JJIFNJTlMgSOG6vk0gQ0jhu6YgQ0QgNC44X0jGoU4gNyBL4bq+TSBOxqEgUkkgIDIwMTYg4BH?="
			//the subject copied from ME will actually be:Subject: Subject: =?UTF-8?B?TlXhu5JJIFNJTlMgSOG6vk0gQ0jhu6YgQ0QgNC44X0jGoU4gNyBL4bq+TSBOxqEgUkkgIDIwMTYg4BH?=
			//https://www.w3.org/Protocols/rfc1341/5_Content-Transfer-Encoding.html
			if (m_MessageData.Subject.StartsWith("=?", StringComparison.InvariantCultureIgnoreCase)
				&&
				m_MessageData.Subject.EndsWith("?=", StringComparison.InvariantCultureIgnoreCase))
			{
				var subPart = m_MessageData.Subject.Split(' ');
				try
				{
                    foreach (string subLine in subPart)
                    {
                        var part = subLine.Split('?');
                        if (String.Compare(part[2], "B", StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            //it's base64, so decode it
                            subj += part[3].ConvertFromBase64(part[1]);
                        }
                        else
                        {
                            //it's probably some other format, use it as it is
                            subj += part[3];
                        }
                    }
				}
				catch(Exception ex)
				{
					Logger.LogException("GetDecodedSubject", ex);
				}
			}
			else
			{
				subj = m_MessageData.Subject;
			}
			return subj;
		}

		/// <summary>
		/// No duplicate check here. ProcessHeader calls Find on the route before adding. An empty
		/// sParameter adds nothing to Parameters.
		/// </summary>
		public void Add(string sRoute, bool bDefaultGateway, string sMailbox, string sStatus, bool bProcessed, string sParameter)
		{
			var strct = new XReceiverTrackingItem
			{
				Route = sRoute,
				DefaultGateway = bDefaultGateway,
				Mailbox = sMailbox,
				Status = sStatus,
				Processed = bProcessed
			};

			if (sParameter != "")
			{
                strct.Parameters.Add(sParameter);
			}

			m_MessageData.TrackingList.Add(strct);
		}

        /// <summary>
        /// Appends without checking for an existing entry with the same header name.
        /// </summary>
        public void AddMonitoredHeader(string strHeader, string strData)
		{
            m_MessageData.GTHeaders.Add(new GTHeader(strHeader , strData));
		}

		/// <summary>
		/// Clears routes and the standard header fields only. GTHeaders, the system and journal
		/// flags, AutoSubmitted, IDMessageInSQL, OriginatingMailbox and MTAScanCount keep their
		/// values.
		/// </summary>
		public void Reset()
		{
			m_MessageData.TrackingList.Clear();

			m_MessageData.AutoMessage = false;
			m_MessageData.Date = "";
			m_MessageData.DispositionNotificationTo = "";
			m_MessageData.EncoreStatusMessage = "";
			m_MessageData.FromAddress = "";
			m_MessageData.FromDisplayName = "";
			m_MessageData.HighPriority = false;
			m_MessageData.InReplyTo = "";
			m_MessageData.Report = false;			
			m_MessageData.LoopDetected = false;
			m_MessageData.MessageID = "";
			m_MessageData.ReplyTo = "";
			m_MessageData.ReturnPath = "";
			m_MessageData.ReturnReceiptTo = "";
			m_MessageData.Sender = "";
			m_MessageData.Size = 0;
			m_MessageData.Subject = "";
			m_MessageData.XSender = "";
			ErrorMessage = "";
		}

		public int Count()
		{
            return m_MessageData.TrackingList.Count;
		}

		/// <summary>
		/// Always returns false. An out-of-range nIdx throws from the list indexer rather than
		/// being reported through the return value.
		/// </summary>
		public bool Get(int nIdx, ref string sRoute, ref bool bDefaultGateway, ref string sMailbox, ref string sStatus, ref bool bProcessed)
		{
			bool bRetCode = false;
		    var oXReceiverTrackingItem = m_MessageData.TrackingList[nIdx];
		    sRoute = oXReceiverTrackingItem.Route;
		    bDefaultGateway = oXReceiverTrackingItem.DefaultGateway;
		    sMailbox = oXReceiverTrackingItem.Mailbox;
		    sStatus = oXReceiverTrackingItem.Status;
		    bProcessed = oXReceiverTrackingItem.Processed;

			return bRetCode;
		}

		/// <summary>
		/// Returns false in every case; the item comes back through the ref parameter.
		/// </summary>
		public bool Get(int nIdx, ref XReceiverTrackingItem oXReceiverTrackingItem)
		{
			var bRetCode = false;

		    oXReceiverTrackingItem = m_MessageData.TrackingList[nIdx];

			return bRetCode;
		}

		/// <summary>
		/// Copies the five values into the item at nIdx and returns false.
		/// </summary>
		public bool Set(int nIdx, ref string sRoute, ref bool bDefaultGateway, ref string sMailbox, ref string sStatus, ref bool bProcessed)
		{
			bool bRetCode = false;

		    var oXReceiverTrackingItem = m_MessageData.TrackingList[nIdx];
		    oXReceiverTrackingItem.Route = sRoute;
		    oXReceiverTrackingItem.DefaultGateway = bDefaultGateway;
		    oXReceiverTrackingItem.Mailbox = sMailbox;
		    oXReceiverTrackingItem.Status = sStatus;
		    oXReceiverTrackingItem.Processed = bProcessed;

			return bRetCode;
		}

		/// <summary>
		/// Replaces the list entry at nIdx and returns false.
		/// </summary>
		public bool Set(int nIdx, ref XReceiverTrackingItem oXReceiverTrackingItem)
		{
			bool bRetCode = false;

            m_MessageData.TrackingList[nIdx] = oXReceiverTrackingItem;

			return bRetCode;
		}
        
		/// <summary>
		/// Walks backwards so RemoveAt does not shift entries not yet visited. The result is that
		/// of Save, so a write failure makes Purge return false even after removal.
		/// </summary>
		public bool Purge()
		{
			for (var x = m_MessageData.TrackingList.Count - 1; x >= 0; x--)
			{
				if (m_MessageData.TrackingList[x].Processed)
				{
					m_MessageData.TrackingList.RemoveAt(x);
				}
			}

            return Save();
		}

		/// <summary>
		/// Returns the first index at or after nFrom whose field equals sData ignoring case, or -1
		/// if none matches. Booleans compare as text, so Find(0, "processed", "TRUE") matches a
		/// processed route. An unknown field name returns -2 on the first iteration, but -1 if
		/// nFrom is already at or past Count().
		/// </summary>
		public int Find(int nFrom, string sField, string sData)
		{
			var iResult = -1;

			for (var x = nFrom; x < Count(); x++)
			{
				switch (sField.ToLower())
				{
					case "route":
						if (m_MessageData.TrackingList[x].Route.ToLower() == sData.ToLower())
							iResult = x;
						break;
					case "default":
                        if (m_MessageData.TrackingList[x].DefaultGateway.ToString().ToLower() == sData.ToLower())
							iResult = x;
						break;
					case "mailbox":
                        if (m_MessageData.TrackingList[x].Mailbox.ToLower() == sData.ToLower())
							iResult = x;
						break;
					case "status":
                        if (m_MessageData.TrackingList[x].Status.ToLower() == sData.ToLower())
							iResult = x;
						break;
					case "processed":
                        if (m_MessageData.TrackingList[x].Processed.ToString().ToLower() == sData.ToLower())
							iResult = x;
						break;
					default:
						iResult = -2;
						break;
				}

				if (iResult != -1)
				{
					break;
				}
			}

			return iResult;
		}

		/// <summary>
		/// Any failure, such as a missing file or bad XML, is swallowed and returns false, leaving
		/// m_MessageData as it was.
		/// </summary>
		public bool Load()
		{
			var bRetCode = false;

			try
			{
				var serializer = new XmlSerializer(m_MessageData.GetType());
				TextReader file = new StreamReader(sTrackingFilename);

				m_MessageData = (MessageData)serializer.Deserialize(file);

				file.Close();
				bRetCode = true;
			}
			catch (Exception)
			{
			}

			return bRetCode;
		}

		/// <summary>
		/// StreamWriter overwrites the tracking file. Exceptions are logged and reported as false.
		/// </summary>
		public bool Save()
		{
			var bRetCode = false;

			try
			{
				var serializer = new XmlSerializer(m_MessageData.GetType());
				TextWriter file = new StreamWriter(sTrackingFilename);

				serializer.Serialize(file, m_MessageData);
				file.Close();

				bRetCode = true;
			}
			catch (Exception exception)
			{
				TraceLogger.WriteException("Save", exception);
			}

			return bRetCode;
		}

		public static bool GetMessageHeader(string sBuffer, string sHeader)
		{
			var sData = "";

			return GetMessageHeader(sBuffer, sHeader, ref sData);
		}

	    /// <summary>
	    /// Case-insensitive prefix match where sHeader includes the ": " and sometimes a value. For
	    /// example, "X-Priority: 1 (Highest)" matches "x-priority: 1" with sData "(Highest)". sData
	    /// is cleared even when nothing matches.
	    /// </summary>
	    public static bool GetMessageHeader(string sBuffer, string sHeader, ref string sData)
		{
			var bRetCode = false;

			sData = "";

			if ((sBuffer.Length >= sHeader.Length) && (sBuffer.Substring(0, sHeader.Length).ToLower() == sHeader.ToLower()))
			{
				sData = sBuffer.Substring(sHeader.Length).Trim();

				bRetCode = true;
			}

			return bRetCode;
		}

        /// <summary>
        /// The name found runs up to the first colon and keeps its original case. For example,
        /// "X-GT-Foo: bar" with prefix "x-gt-" gives the name "X-GT-Foo" and the data "bar". A line
        /// with no colon is rejected.
        /// </summary>
        public static bool GetMessageHeaderPartialMatch(string strBuffer, string strHeader, ref string strHeaderFound, ref string strData)
        {
            var bRetCode = false;

            strHeaderFound = string.Empty;
            strData = string.Empty;

            if (strBuffer.Length >= strHeader.Length && strBuffer.StartsWith(strHeader, StringComparison.InvariantCultureIgnoreCase))
            {
                var indexOfColon = strBuffer.IndexOf(":");

                if (indexOfColon > 0)
                {
                    strHeaderFound = strBuffer.Substring(0, indexOfColon);

                    strData = strBuffer.Substring(indexOfColon+1).Trim();

                    bRetCode = true;
                }
            }

            return bRetCode;
        }
        
		private void ExtractFromChevons(ref string sData)
		{
			sData = sData.Trim().ToLower();

			// Scan for a start chevon
			var nPos = sData.IndexOf('<');
			if (nPos != -1)
			{
				sData = sData.Substring(nPos + 1);
			}

			sData = sData.Trim().ToLower();

			// Scan for an end chevon
			nPos = sData.IndexOf('>');
			if (nPos != -1)
			{
				sData = sData.Substring(0, nPos);
			}

			sData = sData.Trim().ToLower();
		}

		/// <summary>
		/// Takes one unfolded header. The else-if chain means the first matching prefix wins.
		/// Returns true only for headers that should be dropped from the rewritten message:
		/// x-sender, the x-gtmailplus auto, default, server, id and client headers,
		/// x-gt-mta-scan-count, x-envelope-to and x-receiver. Other headers are copied through.
		/// </summary>
		private bool ProcessHeader(string sBuffer, ref long lPostPopulateDefault, ref bool bDefaultGateway)
		{
			var bRetCode = false;
			var sData = string.Empty;

			// A content-type of multipart/report indicates that the message is a report.
			if (GetMessageHeader(sBuffer, "content-type: ", ref sData))
			{
				if (sData.ToLower().Contains("multipart/report"))
				{
					Report = true;
					AutoSubmitted = true;
				}
			}
			else if (GetMessageHeader(sBuffer, "in-reply-to: ", ref sData))
			{
				ExtractFromChevons(ref sData);

				InReplyTo = sData;
			}
			else if (GetMessageHeader(sBuffer, "x-priority: 1", ref sData) || GetMessageHeader(sBuffer, "x-msmail-priority: high", ref sData) || GetMessageHeader(sBuffer, "importance: high", ref sData))
			{
				HighPriority = true;
			}
			else if (GetMessageHeader(sBuffer, "disposition-notification-to: ", ref sData))
			{
				ExtractFromChevons(ref sData);

				DispositionNotificationTo = sData;
			}
			else if (GetMessageHeader(sBuffer, "return-receipt-to: ", ref sData))
			{
				ExtractFromChevons(ref sData);

				ReturnReceiptTo = sData;
			}
			else if (GetMessageHeader(sBuffer, "reply-to: ", ref sData))
			{
				ExtractFromChevons(ref sData);

				ReplyTo = sData;
			}
			else if (GetMessageHeader(sBuffer, "return-path: ", ref sData))
			{
				ExtractFromChevons(ref sData);

				ReturnPath = sData;
			}
			else if (GetMessageHeader(sBuffer, "from: ", ref sData))
			{
				// Use the address within the standard RFC format of display name and address in chevrons
				try
				{
					// MailAddress splits "Name <addr>" into display name and address. If parsing
					// throws, both properties take the raw header text.
					var mail = new MailAddress(sData);
					var strDisplayName = mail.DisplayName;
					var strAddress = mail.Address;
					FromDisplayName = strDisplayName;
					FromAddress = strAddress;
				}
				catch (Exception e)
				{
					// Raise the display if the above fails atlhough its probably a mal-formed address (as address within chevons)
					FromDisplayName = sData;
					FromAddress = sData;
				}
			}
			else if (GetMessageHeader(sBuffer, "date: ", ref sData))
			{
				Date = sData;
			}
			else if (GetMessageHeader(sBuffer, "message-id: ", ref sData))
			{
				ExtractFromChevons(ref sData);

				MessageID = sData;
			}
			else if (GetMessageHeader(sBuffer, "subject: ", ref sData))
			{
				Subject = sData;
			}
			else if (GetMessageHeader(sBuffer, "sender: ", ref sData))
			{
                try
                {
                    var mail = new MailAddress(sData);
                    Sender = mail.Address;
                }
                catch (Exception e)
				{
					// Otherwise just use the display field
					Sender = sData;
				}
			}
			else if (GetMessageHeader(sBuffer, "x-sender: ", ref sData))
			{
                try
				{
                    var mail = new MailAddress(sData);
                    XSender = mail.Address;
				}
				catch (Exception e)
				{
					XSender = sData;
				}
				bRetCode = true;
			}
			else if (GetMessageHeader(sBuffer, "x-gtmailplus-auto: ", ref sData))
			{
				AutoMessage = true;
				bRetCode = true;
			}
			else if (GetMessageHeader(sBuffer, "auto-submitted: ", ref sData) && (sData != string.Empty) && (sData.Trim().ToLower() != "no"))
			{
				AutoSubmitted = true;
			}
			else if (GetMessageHeader(sBuffer, "x-gtmailplus-default: ", ref sData))
			{
				// Routes added after this header get DefaultGateway true directly through Add.
				// Recording the current count lets CreateFromMessage go back and mark the routes
				// added before it.
				bDefaultGateway = true;
				lPostPopulateDefault = Count();
				bRetCode = true;
			}
            else if (GetMessageHeader(sBuffer, "x-gtmailplus-server: ", ref sData))
            {
				// If direction is out then this must be the host we came from directly
				// and it will have done its job iro loop control.
				// If direction is in then this message may have been returned from a customer mailbox
				// and we now have a loop.
				// A loop can also result from a single mailbox changing domain without actually leaving the cluster.
    			if (m_MTAMode == Encore_MTA.MTAModes.SERVER)
				{
					// Same effect as x-gtmailplus-default: later routes are marked directly,
					// earlier ones by the count.
					bDefaultGateway = true;
					lPostPopulateDefault = Count();
				}
				else
				{
					LoopDetected = true;
				}
				bRetCode = true;
			}
			else if (GetMessageHeader(sBuffer, "x-gtmailplus-id: ", ref sData))
			{
				try
				{
                    IDMessageInSQL = long.Parse(sData);
				}
				catch (Exception e)
				{
                    // ignore - leaves an id of 0
				}
				// The id header is dropped from the output whether or not the value parsed.
				bRetCode = true;
			}
			else if (GetMessageHeader(sBuffer, "x-gtmailplus-client: ", ref sData))
			{
				OriginatingMailbox = sData;
				bRetCode = true;
			}
			else if (GetMessageHeader(sBuffer, "x-gtmailplus-sys: ", ref sData))
			{
				// An unrecognised kind sets only SystemMessage. The header returns false, so it
				// stays in the output.
				SystemMessage = true;

                switch (sData.Trim().ToLower())
				{
					case "remoteconfig":  RemoteConfigMessage = true;
						break;
					case "raft":          RaftMessage         = true;
						break;
					case "sentinel":      SentinelMessage     = true;
						break;
                    case "mail4crew":     Mail4CrewMessage    = true;
						break;
                    case "cjournal":      ClientJournalMessage= true;
					    break;
					case "sjournal":      ServerJournalMessage = true;
						break;
				}
			}
            else if (GetMessageHeader(sBuffer, "x-spam-score: ", ref sData))
            {
                // Spam-scanner headers are recorded under x-gt- names but still copied to the
                // output.
                AddMonitoredHeader("x-gt-score-spam", sData);
            }
            else if (GetMessageHeader(sBuffer, "x-spam-flag: ", ref sData))
            {
                AddMonitoredHeader("x-gt-flag-spam", sData);
            }
            else if (GetMessageHeader(sBuffer, "x-amavis-alert: ", ref sData))
            {
                AddMonitoredHeader("x-gt-status", sData);
            }
			else if (GetMessageHeader(sBuffer, "x-gt-mta-scan-count: ", ref sData))
			{
				var scanCount = 0;
				// A non-numeric value leaves MTAScanCount unchanged.
				if (int.TryParse(sData, out scanCount))
				{
					MTAScanCount = scanCount;
				}
				bRetCode = true;
			}
            else
            {
                var strKey = string.Empty;
                var strValue = string.Empty;
                // This catch-all must stay after the exact x-gt-mta-scan-count test, because that
                // header also starts with "x-gt-" and would otherwise be kept as a monitored
                // header instead of being dropped.
                if (GetMessageHeaderPartialMatch(sBuffer, X_GT_HEADER, ref strKey, ref strValue))
                {
                    AddMonitoredHeader(strKey, strValue);
                }
                else if (GetMessageHeader(sBuffer, "x-envelope-to: ", ref sData))
				{
					sBuffer = sData;
					// Addresses are comma-separated. Each is lowercased and stripped of chevrons,
					// then added only if no route with that text exists yet, using the current
					// bDefaultGateway.
					var strList = sBuffer.Split(',');
					foreach (string sString in strList)
					{
						sData = sString.Trim().ToLower();
						ExtractFromChevons(ref sData);

						if ((sData != "") && (Find(0, "route", sData) == -1))
						{
							Add(sData, bDefaultGateway);
						}
					}
					bRetCode = true;
				}
				else if (GetMessageHeader(sBuffer, "x-receiver: ", ref sData))
				{
					// Same as x-envelope-to but with semicolon-separated addresses.
					var strList = sData.Split(';');
					foreach (var s in strList)
					{
						sData = s;
						ExtractFromChevons(ref sData);

						if ((sData != "") && (Find(0, "route", sData) == -1))
						{
							Add(sData, bDefaultGateway);
						}
					}
					bRetCode = true;
				}
            }

			return bRetCode;
		}
        
		public bool CreateFromMessage()
		{
			// Clears the routes and header fields so a rebuild does not mix with earlier data.
			Reset();

			FileStream fsRFC822 = null;
			FileStream fsTo = null;

			RFC822Reader objRFC822 = null;
			RFC822Writer objTo = null;

			var sBuffer = "";
			long lPostPopulateDefault = 0;

			// Must default to false or this algoritm fails.
			var bDefaultGateway = false;
			var bSuccess = true;

			try
			{
				fsRFC822 = EncoreUtils.HelperUtils.CreateFileStreamWithRetry(sMessageFilename, FileMode.Open,   FileAccess.Read);
				fsTo     = EncoreUtils.HelperUtils.CreateFileStreamWithRetry(sRFC822Filename, FileMode.Create, FileAccess.Write);

				if (fsRFC822 == null || fsTo == null)
				{
					TraceLogger.WriteLine(1, "Error creating tracking file - could not open stream. [fsFrom ({0}) fsTo ({1})]", (fsRFC822 != null), (fsTo != null));
				}

				objRFC822 = new RFC822Reader(fsRFC822, Encoding.UTF8);
				// UTF8Encoding(false) writes no byte-order mark at the start of the output.
				objTo = new RFC822Writer(fsTo, new UTF8Encoding(false));

				// Matches the fixed 1024-byte copy in HeaderLine.
				const int MAX_BYTES = 1024;
				var byBuffer = new byte[MAX_BYTES];

				// Scan the header of the message - RFC822 - rewriting the message into a RFC822Writer
				var iSizeRFC822 = 0;

                var lstRFC822 = new List<HeaderData>();

				HeaderData oHeader = null;

				// Loops until ReadLine returns -1. The count it returns is the number of bytes in
				// byBuffer that HeaderLine copies.
				while ((iSizeRFC822 = objRFC822.ReadLine(ref sBuffer, byBuffer)) != -1)
				{
					// The first blank line ends the header. sBuffer still holds it for the
					// WriteLine after the loop.
					if (sBuffer.Trim().Length == 0)
					{
						// End of header processing
                        if (oHeader != null)
					    {
					        lstRFC822.Add(oHeader);
					    }
					    break;
					}

                    // Lines starting with whitespace are folded continuations and join the current
                    // header group.
                    if (sBuffer[0] == '\t' || sBuffer[0] == ' ')
					{
                        // We concat these to the header if a line start with tab or space!
                        oHeader.AddHeaderLine(sBuffer, byBuffer, iSizeRFC822);
                    }
					else
					{
					    // A new field begins, so the finished group is queued before starting the
					    // next.
					    if (oHeader != null)
					    {
					        lstRFC822.Add(oHeader);
                            oHeader = null;
					    }

					    if (oHeader == null)
                        {
                            oHeader = new HeaderData(sBuffer, byBuffer, iSizeRFC822);
                        }
					}
				}

                foreach (var oData in lstRFC822)
				{
				    // Joins the text of the folded lines with no separator so ProcessHeader sees
				    // one logical header. The raw bytes stay per line for writing.
				    var strLine = string.Join(string.Empty, oData.Select(oLine => oLine.StringBuffer));

				    // A header consumed by ProcessHeader is left out. Any other header is written
				    // back byte for byte as read.
				    if (!ProcessHeader(strLine, ref lPostPopulateDefault, ref bDefaultGateway))
				    {
				        foreach (var oLine in oData)
				        {
				            objTo.Write(oLine.ByteBuffer, 0, oLine.Size);
				        }
				    }
				}

				// Writes the blank separator line, then copies the remaining body unchanged.
				objTo.WriteLine(sBuffer);
				objTo.BlockCopy(objRFC822);
			}
			catch (Exception e)
			{
				TraceLogger.WriteException("EncoreMTA::CreateFromMessage", e);
				bSuccess = false;
			}

			// Runs whether or not an exception occurred; readers and writers close before their
			// streams.
			if (objRFC822 != null)
			{
				objRFC822.Close();
			}

			if (fsRFC822 != null)
			{
				fsRFC822.Close();
			}

			if (objTo != null)
			{
				objTo.Close();
			}

			if (fsTo != null)
			{
				fsTo.Close();
			}

			// Small routine added to populare bDefaultGateway column - the above
			// algoritm only works when any 'for us' messages supercede the current
			// process mail header line.
			if (lPostPopulateDefault > 0)
			{
				XReceiverTrackingItem strct = new XReceiverTrackingItem();

				// For example, if x-receiver added two routes and an x-gtmailplus-default header
				// followed, lPostPopulateDefault is 2. Routes 0 and 1 then get DefaultGateway set
				// to the final bDefaultGateway, which is true once that header was seen.
				for (var x = 0; x < lPostPopulateDefault; x++)
				{
					Get(x, ref strct);
					strct.DefaultGateway = bDefaultGateway;
					Set(x, ref strct);
				}
			}

			var bRetCode = bSuccess;
			
			if (bRetCode)
			{
				// Size is the length of the rewritten RFC822 file. The result of Save is not
				// reflected in the return value.
				Size = GetFileLength(sRFC822Filename);
		        Save();
			}

			return bRetCode;
		}

		/// <summary>
		/// Returns 0 if the file cannot be read, for example when it is missing.
		/// </summary>
		private long GetFileLength(string sFilename)
		{
			long iResult = 0;
			
			try
			{
				iResult = new FileInfo(sFilename).Length;
			}
			catch
			{
				// Ignore
			}
			
			return iResult;
		}
	}
}
