using System.Runtime.Serialization;
using EncoreClientLibrary.Classes;

namespace EncoreClientLibrary.Types
{
    /// <summary>
    /// Summary description for MessagePreview
    /// </summary>
    [DataContract]
    public class MessagePreview
    {
        #region Properties
        /// <summary>
        /// Gets or sets the message header
        /// </summary>
        [DataMember]
        public MessageHeaders MessageHeader { get; set; }

        /// <summary>
        /// Gets or sets the message header id
        /// </summary>
        [DataMember]
        public string IDMessageHeader { get; set; }
        /// <summary>
        /// Gets or sets the message body text
        /// </summary>
        [DataMember]
        public string MessageBody { get; set; }
        /// <summary>
        /// Gets or sets the message status
        /// </summary>
        [DataMember]
        public string MessageStatus { get; set; }
        #endregion Properties

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public MessagePreview()
        {
            // Initialise sets only the three strings, so MessageHeader stays null on this path.
            Initialise();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="strIDMessageHeader"></param>
        /// <param name="strMessageBody"></param>
        /// <param name="strMessageStatus"></param>
        /// <param name="messageHeader"></param>
        public MessagePreview(string strIDMessageHeader, string strMessageBody, string strMessageStatus, MessageHeaders messageHeader)
        {
            // Initialise runs first, so the arguments always take effect, including null ones.
            Initialise();
            IDMessageHeader = strIDMessageHeader;
            MessageBody = strMessageBody;
            MessageStatus = strMessageStatus;
            MessageHeader = messageHeader;
        }
        #endregion Constructors

        #region Encore members

        private void Initialise()
        {
            IDMessageHeader = string.Empty;
            MessageBody = string.Empty;
            MessageStatus = string.Empty;
        }

        #endregion Encore members
    }
}
