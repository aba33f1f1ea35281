/*
 * Carries one address book record across the service boundary, holding identity, owner, size
 * limit, contact, postal and status fields. The constructor fills every property from its
 * arguments in declared order.
 */
using System;
using System.Runtime.Serialization;


namespace AllaVoAdminLibrary.Types
{
    /// <summary>
    /// With DataContract, only members marked DataMember are serialized, and all sixteen properties
    /// here are marked.
    /// </summary>
    [DataContract]
    public class AllaVoAddressBookEntry
    {
        [DataMember]
        public string UserName { get; set; }
        [DataMember]
        public string Guid { get; set; }
        [DataMember]
        public string OriginatingAddress { get; set; }
        [DataMember]
        public string OwnerEmailAccount { get; set; }
        /// <summary>
        /// This is a plain int with no range check, so zero or negative values pass through
        /// unchanged.
        /// </summary>
        [DataMember]
        public int MaxSize { get; set; }
        [DataMember]
        public bool Active { get; set; }
        [DataMember]
        public string SMSNumber { get; set; }
        [DataMember]
        public string FirstName { get; set; }
        [DataMember]
        public string LastName { get; set; }
        [DataMember]
        public string AddressLine1 { get; set; }
        [DataMember]
        public string AddressLine2 { get; set; }
        [DataMember]
        public string AddressCity { get; set; }
        [DataMember]
        public string AddressRegion { get; set; }
        [DataMember]
        public string AddressCountry { get; set; }
        [DataMember]
        public string AddressPostCode { get; set; }
        /// <summary>
        /// If this member is absent from an incoming message, it deserializes to false, the bool
        /// default, just as Active does.
        /// </summary>
        [DataMember]
        public bool Deleted { get; set; }

        /// <summary>
        /// DataContractSerializer builds instances without running constructors, so this
        /// constructor runs only when code creates an entry directly.
        /// </summary>
        public AllaVoAddressBookEntry(string userName, string guid, string originatingAddress, string ownerEmailAccount, int maxSize, bool active, string smsNumber, string firstName, string lastName, string addressLine1, string addressLine2, string addressCity, string addressRegion, string addressCountry, string addressPostCode, bool deleted)
        {
            UserName = userName;
            // Inside this class, Guid names this string property rather than the System.Guid type,
            // so this assigns the property.
            Guid = guid;
            OriginatingAddress = originatingAddress;
            OwnerEmailAccount = ownerEmailAccount;
            MaxSize = maxSize;
            Active = active;
            SMSNumber = smsNumber;
            FirstName = firstName;
            LastName = lastName;
            AddressLine1 = addressLine1;
            AddressLine2 = addressLine2;
            AddressCity = addressCity;
            AddressRegion = addressRegion;
            AddressCountry = addressCountry;
            AddressPostCode = addressPostCode;
            Deleted = deleted;
        }
    }
}
