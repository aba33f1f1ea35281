using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using EncoreClientLibrary.Classes;

namespace EncoreClientLibrary.Types
{
    public class MessageUpdateList : EncoreListT<MessageUpdate>
    {
        /// <param name="messageUpdateArray"></param>
        public MessageUpdateList(MessageUpdate[] messageUpdateArray) : base(messageUpdateArray)
        {
        }

        public MessageUpdateList() : base()
        {
        }

        protected override MessageUpdate FindByID(MessageUpdate findObject)
        {
            return this.FirstOrDefault(muSearch => muSearch.MailboxID == findObject.MailboxID && muSearch.IDMessageHeader == findObject.IDMessageHeader);
        }
    }


    /// <summary>
    /// Update to the state of a message
    /// </summary>
    [DataContract]
    public class MessageUpdate
    {
        /// <summary>
        /// Gets or sets the mailboxid
        /// </summary>
        [DataMember]
        public int MailboxID { get; set; }

        /// <summary>
        /// Gets or sets the message header id
        /// </summary>
        [DataMember]
        public string IDMessageHeader { get; set; }

        /// <summary>
        /// Gets or sets the updated state
        /// </summary>
        [DataMember]
        public MessageUpdateEnum UpdateState { get; set; }

        /// <summary>
        /// Gets or sets the parameter list
        /// </summary>
        [DataMember]
        public List<string> Parameters { get; set; }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public MessageUpdate()
        {
            MailboxID = 0;
            IDMessageHeader = String.Empty;
            UpdateState = MessageUpdateEnum.NotSet;
            // Parameters starts as an empty list.
            Parameters = new List<string>();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="iMailboxID"></param>
        /// <param name="strIDMessageHeader"></param>
        /// <param name="eUpdateState"></param>
        /// <param name="lstrParameter"></param>
        public MessageUpdate (int iMailboxID, string strIDMessageHeader, MessageUpdateEnum eUpdateState, List<string> lstrParameter) : this()
        {
            MailboxID = iMailboxID;
            IDMessageHeader = strIDMessageHeader;
            UpdateState = eUpdateState;
            // Stores the caller's list as is. A null argument replaces the empty list from this(),
            // and a non-null one is shared with the caller.
            Parameters = lstrParameter;
        }
    }
}
