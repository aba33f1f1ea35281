#region Using Directives

using System;
using System.Runtime.Serialization;

#endregion

namespace EncoreClientLibrary.Types
{
    /// <summary>
    /// Used for updating the UI
    /// </summary>
    [DataContract]
    public class DynamicHeaders
    {
        #region Properties

        /// <summary>
        /// Used as ID in conjunction with MessageHeaderID as join. Matches the GatewayData ID.
        /// </summary>
        [DataMember]
        public Int32 EndPointID { get; set; }

        /// <summary>
        /// Used as ID in conjunction with EndPointID as join. Matches the MessageHeader ID.
        /// </summary>
        [DataMember]
        public Int32 MessageHeaderID { get; set; }

        [DataMember]
        public DynamicStateEnum DynamicState { get; set; }

        [DataMember]
        public String Sender { get; set; }

        [DataMember]
        public String Recipients { get; set; }

        /// <summary>
        /// Extended field, not used in the main message log but used for updating the Search Results form
        /// </summary>
        [DataMember]
        public String Subject { get; set; }

        [DataMember]
        public Int32 Progress { get; set; }

        [DataMember]
        public Int32 Size { get; set; }

        [DataMember]
        public Int32 CompressedSize { get; set; }

        /// <summary>
        /// Semi-colon delimiter 
        /// </summary>
        [DataMember]
        public String Attachments { get; set; }

        [DataMember]
        public String Filename { get; set; }

        [DataMember]
        public Boolean SystemMessage { get; set; }

        [DataMember]
        public DateTime DateSent { get; set; }

        /// <summary>
        /// Edited and SystemType have no DataMember, so they are not transmitted. After
        /// deserialization Edited is false and SystemType is null.
        /// </summary>
        public Boolean Edited { get; set; }

        /// <summary>
        /// Extended field, not used in the main message log but used for updating the UI, e.g. iFax to decide on image or msg
        /// </summary>
        public String SystemType { get; set; }

        [DataMember]
        public Boolean HighPriority { get; set; }
        #endregion

        #region Constructors

        /// <summary>
        /// DataContractSerializer does not run constructors, so these defaults never apply to
        /// deserialized instances.
        /// </summary>
        private DynamicHeaders()
        {
            EndPointID = 0;
            MessageHeaderID = 0;
            DynamicState = DynamicStateEnum.Pending;
            Sender = String.Empty;
            Recipients = String.Empty;
            Subject = String.Empty;
            Progress = 0;
            Size = 0;
            CompressedSize = 0;
            Attachments = String.Empty;
            Filename = String.Empty;
            SystemMessage = false;
            DateSent = DateTime.MinValue;
            HighPriority = false;
            SystemType = String.Empty;
        }

        /// <summary>
        /// Chains to the defaults first, then reassigns every property, so null string arguments
        /// replace the empty-string defaults. No range is enforced on Progress, Size or
        /// CompressedSize.
        /// </summary>
        public DynamicHeaders(Int32 iEndPointID, Int32 iMessageHeaderID, DynamicStateEnum eDynamicState, String strSender, String strRecipients, String strSubject, Int32 iProgress, 
                              Int32 iSize, Int32 iCompressedSize, String strAttachments, String strFilename, Boolean bSystemMessage, DateTime dtDateSent, Boolean bHighPriority, String strSystemType)
            : this()
        {
            EndPointID = iEndPointID;
            MessageHeaderID = iMessageHeaderID;
            DynamicState = eDynamicState;
            Sender = strSender;
            Recipients = strRecipients;
            Subject = strSubject;
            Progress = iProgress;
            Size = iSize;
            CompressedSize = iCompressedSize;
            Attachments = strAttachments;
            Filename = strFilename;
            SystemMessage = bSystemMessage;
            DateSent = dtDateSent;
            HighPriority = bHighPriority;
            SystemType = strSystemType;
        }
        #endregion
    }
}
