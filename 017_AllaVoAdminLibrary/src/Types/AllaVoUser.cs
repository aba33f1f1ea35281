/*
 * Serializable user account record for the service: login name, password, display name, primary
 * address, and IMAP and SMTP servers and ports. It has no constructor, so callers set each
 * property after creating the object.
 */
using AllaVoAdminLibrary.Utils;
using System.Runtime.Serialization;

namespace AllaVoAdminLibrary.Types
{
    [DataContract]
    public class AllaVoUser
    {
        [DataMember]
        public string UserName { get; set; }
        [DataMember]
        public string Password { get; set; }
        [DataMember]
        public string DisplayName { get; set; }
        /// <summary>
        /// The port numbers are plain ints with no range check, so the serializer passes any value
        /// unchanged.
        /// </summary>
        [DataMember]
        public int ImapPort { get; set; }
        [DataMember]
        public int SmtpPort { get; set; }
        [DataMember]
        public string PrimaryEmailAddress { get; set; }
        [DataMember]
        public string ImapServerAddress { get; set; }
        [DataMember]
        public string SmtpServerAddress { get; set; }
        /// <summary>
        /// This defaults to false when the member is missing from an incoming message.
        /// </summary>
        [DataMember]
        public bool SmtpAuthRequired { get; set; }
    }
}
