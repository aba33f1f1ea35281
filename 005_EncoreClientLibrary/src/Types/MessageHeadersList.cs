using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using EncoreUtils;
using EncoreClientLibrary.Classes;

namespace EncoreClientLibrary.Types
{
    /// <summary>
    /// List of message header objects
    /// </summary>
    public class MessageHeadersList : EncoreListT<MessageHeaders>
    {
        /// <summary>
        /// Constructor from an array of message headers
        /// </summary>
        public MessageHeadersList(MessageHeaders[] messageHeaderArray) : base(messageHeaderArray)
        {
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public MessageHeadersList() : base()
        {
        }

        protected override MessageHeaders FindByID(MessageHeaders findObject)
        {
            return this.FirstOrDefault(mhSearch => mhSearch.IDMailbox == findObject.IDMailbox && mhSearch.IDMessageHeader == findObject.IDMessageHeader);
        }

        /// <summary>
        /// Override GetHashCode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Determines whether the collection of message headers is the same as the object passed in
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            bool bEqual = false;

            // as yields null for null or any other type, so those cases fall through to false.
            MessageHeadersList messageHeaderList = obj as MessageHeadersList;

            if (messageHeaderList != null)
            {
                // Equal only when both lists have the same length and their items are equal pair
                // by pair in the same position.
                if (Count == messageHeaderList.Count)
                {
                    // if the lists are empty then they are the same
                    if (Count > 0)
                    {
                        // check the list contents, its imperative they are the same order
                        for (int i = 0; i < this.Count; i++)
                        {
                            // Uses MessageHeaders.Equals on each pair and stops at the first
                            // mismatch. The same headers in a different order compare unequal.
                            if (this[i].Equals(messageHeaderList[i]))
                            {
                                bEqual = true;
                            }
                            else
                            {
                                bEqual = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        bEqual = true;
                    }
                }
            }

            return bEqual;
        }
    }

    /// <summary>
    /// This class used to store message header information
    /// </summary>
    [DataContract]
    public class MessageHeaders
    {
        #region Properties

        /// <summary>
        /// Gets the encrypted id for the mailbox the message belongs to
        /// </summary>
        /// <remarks>Used as the SessionID when calling methods in a json service</remarks>
        public string EncryptedMailboxID
        {
            get
            {
                // Computed from IDMailbox on every read and not a DataMember, so it is never
                // serialized. Changing IDMailbox changes the result.
                return new H2OEncryptor().EncryptID(IDMailbox);
            }
        }

        /// <summary>
        /// Gets or sets the Mailbox ID
        /// </summary>
        [DataMember]
        public int IDMailbox { get; set; }

        /// <summary>
        /// Starts as an empty list and is kept when the full constructor receives null. Equals
        /// compares it with SequenceEqual, so the order of ids matters.
        /// </summary>
        [DataMember]
        public List<int> MailbagIDs { get; set; }

        /// <summary>
        /// Gets or sets the Message Header ID
        /// </summary>
        [DataMember]
        public string IDMessageHeader { get; set; }

        /// <summary>
        /// Gets or sets the Message Status
        /// </summary>
        [DataMember]
        public MessageStateEnum MessageState { get; set; }

        /// <summary>
        /// Gets the message state as a string, to make viewing the state to humans easier
        /// Used in the web persistent service to convert the message state into a readable string
        /// </summary>
        public string MessageStateString
        {
            get
            {
                return MessageState.ToString();
            }
        }

        /// <summary>
        /// Gets whether a message that is queued and has not been transmitted yet or a message that is being held can
        /// be deleted.  If a message is transmitted in some way, say for exameple it is transferring, then it cannot be deleted.
        /// </summary>
        public bool AllowMsgDelete
        {
            get
            {
                bool bAllowMsgDelete = false;

                // Only Queued and Holding allow deletion. Every other state, including NotSet,
                // returns false.
                if (MessageState == MessageStateEnum.Queued || MessageState == MessageStateEnum.Holding)
                {
                    bAllowMsgDelete = true;
                }

                return bAllowMsgDelete;
            }
        }

        /// <summary>
        /// Gets or sets the Sender
        /// </summary>
        [DataMember]
        public string Sender { get; set; }

        /// <summary>
        /// Gets or sets the Recipients
        /// </summary>
        [DataMember]
        public string Recipients { get; set; }

        /// <summary>
        /// Gets or sets the Subject
        /// </summary>
        [DataMember]
        public string Subject { get; set; }

        /// <summary>
        /// Gets or sets the Date Sent
        /// </summary>
        [DataMember]
        public DateTime DateSent { get; set; }

        /// <summary>
        /// Gets or sets the uncompressed message size
        /// </summary>
        [DataMember]
        public int Size { get; set; }

        /// <summary>
        /// Gets and sets the compressed message size.
        /// </summary>
        [DataMember]
        public int CompressedSize { get; set; }

        /// <summary>
        /// Gets or sets a flag that indicates whether this message is a system message or not
        /// </summary>
        [DataMember]
        public bool SystemMessage { get; set; }

        /// <summary>
        /// Gets or sets the List of Attachment Information
        /// </summary>
        [DataMember]
        public AttachmentInfoList Attachments { get; set; }

        /// <summary>
        /// Gets or sets the MTSID
        /// </summary>
        [DataMember]
        public string MTSID { get; set; }

        /// <summary>
        /// Gets or sets the high prioruty flag.
        /// </summary>
        [DataMember]
        public bool HighPriority { get; set; }

        /// <summary>
        /// Gets or sets wheter the message had been edited or not.
        /// </summary>
        public bool Edited { get; set; }

        /// <summary>
        /// Gets or sets the message system type
        /// </summary>
        [DataMember]
        public string SystemType { get; set; }

        /// <summary>
        /// Gets or sets whether the message was sent via an autosubmit event
        /// </summary>
        [DataMember]
        public bool AutoSubmitted { get; set; }

        /// <summary>
        /// Gets or sets whether the message was sent from a temporary account
        /// </summary>
        [DataMember]
        public bool TemporaryAccount { get; set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public MessageHeaders()
        {
            // Strings and lists start empty rather than null because Equals calls instance methods
            // on Sender, Recipients, Subject, MTSID, SystemType, MailbagIDs and Attachments.
            IDMailbox = 0;
            MailbagIDs = new List<int>();
            IDMessageHeader = string.Empty;
            MessageState = MessageStateEnum.NotSet;
            Sender = string.Empty;
            Recipients = string.Empty;
            Subject = string.Empty;
            DateSent = DateTime.MinValue;
            Size = 0;
            CompressedSize = 0;
            Attachments = new AttachmentInfoList();
            SystemMessage = false;
            MTSID = string.Empty;
            HighPriority = false;
            // Edited has no DataMember, so it is not serialized, and a deserialized header reads
            // false.
            Edited = false;
            SystemType = "";
            AutoSubmitted = false;
            TemporaryAccount = false;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="iIDMailbox" cref="MessageHeaders.IDMailbox">ToolTip for IDMailbox</param>
        /// <param name="liMailbagIDs">List of mailbag ids</param>
        /// <param name="strIDMessageHeader" cref="MessageHeaders.IDMessageHeader">ToolTip for IDMessageHeader</param>
        /// <param name="eMessageState" cref="MessageHeaders.MessageState">ToolTip for MessageState</param>
        /// <param name="strSender" cref="MessageHeaders.Sender">ToolTip for Sender</param>
        /// <param name="strRecipients" cref="MessageHeaders.Recipients">ToolTip for Recipients</param>
        /// <param name="strSubject" cref="MessageHeaders.Subject">ToolTip for Subject</param>
        /// <param name="dtDateSent" cref="MessageHeaders.DateSent">ToolTip for DateSent</param>
        /// <param name="iSize" cref="MessageHeaders.Size">ToolTip for Size</param>
        /// <param name="iCompressedSize">Compressed message size</param>
        /// <param name="ailAttachments" cref="MessageHeaders.Attachments">ToolTip for Attachments</param>
        /// <param name="strMTSID" cref="MessageHeaders.MTSID">ToolTip for MTSID</param>
        /// <param name="bHighPriority">Message high priority flag</param>
        /// <param name="bAutoSubmitted">Message autosubmit flag</param>
        /// <param name="bTemporaryAccount">Message sent from temporary account</param>
        public MessageHeaders(int iIDMailbox, List<int> liMailbagIDs, string strIDMessageHeader, MessageStateEnum eMessageState,
            string strSender, string strRecipients, string strSubject, DateTime dtDateSent, int iSize, int iCompressedSize, AttachmentInfoList ailAttachments,
            string strMTSID, bool bHighPriority, bool bAutoSubmitted, bool bTemporaryAccount)
            : this()
        {
            IDMailbox = iIDMailbox;

            // A null list or attachments argument keeps the empty instance from this() instead of
            // storing null.
            if (liMailbagIDs != null)
            {
                MailbagIDs = liMailbagIDs;
            }

            IDMessageHeader = strIDMessageHeader;
            MessageState = eMessageState;
            Sender = strSender;
            Recipients = strRecipients;
            Subject = strSubject;
            DateSent = dtDateSent;
            Size = iSize;
            CompressedSize = iCompressedSize;

            if (ailAttachments != null)
            {
                Attachments = ailAttachments;
            }

            // SystemMessage, SystemType and Edited are not parameters, so they keep their defaults
            // from this().
            MTSID = strMTSID;
            HighPriority = bHighPriority;
            AutoSubmitted = bAutoSubmitted;
            TemporaryAccount = bTemporaryAccount;
        }

        #endregion Constructors

        #region Public Methods
        /// <summary>
        /// Override GetHashCode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Determines whether the message header passed in has the same properties as the current object.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            bool bEqual = false;

            MessageHeaders mhCompare = obj as MessageHeaders;

            if (mhCompare != null)
            {
                // CompressedSize and Edited take no part in equality. Subject compares
                // case-sensitively, while Sender, Recipients, MTSID and SystemType ignore case.
                // Attachments is compared with AttachmentInfoList.Equals.
                if (IDMailbox == mhCompare.IDMailbox &&
                    MailbagIDs.SequenceEqual(mhCompare.MailbagIDs) &&
                    IDMessageHeader == mhCompare.IDMessageHeader &&
                    MessageState == mhCompare.MessageState &&
                    Sender.Equals(mhCompare.Sender, StringComparison.OrdinalIgnoreCase) &&
                    Recipients.Equals(mhCompare.Recipients, StringComparison.OrdinalIgnoreCase) &&
                    Subject.Equals(mhCompare.Subject) &&
                    DateSent == mhCompare.DateSent &&
                    Size == mhCompare.Size &&
                    SystemMessage == mhCompare.SystemMessage &&
                    Attachments.Equals(mhCompare.Attachments) &&
                    MTSID.Equals(mhCompare.MTSID, StringComparison.OrdinalIgnoreCase) &&
                    HighPriority == mhCompare.HighPriority &&
                    SystemType.Equals(mhCompare.SystemType, StringComparison.OrdinalIgnoreCase) &&
                    AutoSubmitted == mhCompare.AutoSubmitted &&
                    TemporaryAccount == mhCompare.TemporaryAccount)
                {
                    bEqual = true;
                }
            }

            return bEqual;
        }
        #endregion Public Methods

    }

    /// <summary>
    /// Encore Message Headers event arguments class
    /// </summary>
    public class MessageHeadersEventArgs : EventArgs
    {
        #region Member Variables
        /// <summary>
        /// Carries only the mailbox id, not the headers themselves.
        /// </summary>
        private int m_iIDMailbox;

        #endregion Member Variables
        #region Properties
        /// <summary>
        /// Gets the IDMailbox value 
        /// </summary>
        public int IDMailbox
        {
            get { return m_iIDMailbox; }
        }
        #endregion Properties

        #region Encore Members

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="iIDMailbox"></param>
        public MessageHeadersEventArgs(int iIDMailbox)
        {
            m_iIDMailbox = iIDMailbox;
        }

        #endregion Encore Members
    }
}
