using System;
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Types
{
    /// <summary>
    /// One e-mail address of a named user (tblNamedUserEmails). NewEmail and Deleted tell
    /// NamedUserDAO whether to add or remove the address when the user is saved.
    /// </summary>
    [DataContract]
    public class ClientNamedUserEmail
    {
        [DataMember]
        public int IDNamedUserEmail { get; set; }
        [DataMember]
        public string UniqueID { get; set; } = Guid.NewGuid().ToString();
        [DataMember]
        public string NamedUserUniqueID { get; set; } = string.Empty;
        [DataMember]
        public string EmailAddress { get; set; } = string.Empty;
        [DataMember]
        public bool Deleted { get; set; }
        [DataMember]
        public bool NewEmail { get; set; }
    }
}
