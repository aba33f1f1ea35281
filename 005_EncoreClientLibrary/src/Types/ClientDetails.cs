/*
 * Holds a client's account name, ID, password, email and license key as a serializable data
 * contract, and checks the key against a hash of AccountID. ValidLicenseKey has no DataMember
 * attribute, so it is not serialized. It reruns the check on every read, so a change to AccountID
 * or LicenseKey shows at once. The equality operators compare all five stored strings.
 */
#region Using Directives

using System.Runtime.Serialization;
using EncoreUtils;
using System;

#endregion

namespace EncoreClientLibrary.Types
{
    [DataContract]
    public class ClientDetails
    {
        #region Fields


        #endregion

        #region Properties

        [DataMember]
        public String AccountName { get; set; }

        [DataMember]
        public String AccountID { get; set; }

        [DataMember]
        public String Password { get; set; }

        [DataMember]
        public String EmailAddress { get; set; }

        [DataMember]
        public String LicenseKey { get; set; }

        public Boolean ValidLicenseKey
        {
            get
            {
                return ValidateLicenseKey();
            }
        }

        #endregion

        #region Constructors

        public ClientDetails()
        {

        }

        ///*****************************************************************************
        ///Name:		ClientDetails
        ///Purpose:		Copy constructor
        ///Parameters:	[in] Source data
        ///*****************************************************************************
        public ClientDetails(ClientDetails copyDetails)
        {
            AccountName = copyDetails.AccountName;
            AccountID = copyDetails.AccountID;
            Password = copyDetails.Password;
            EmailAddress = copyDetails.EmailAddress;
            LicenseKey = copyDetails.LicenseKey;
        }

        #endregion

        #region Defining "=="

        /// <summary>
        /// Same reference, including both null, gives true and exactly one null gives false.
        /// Otherwise all five strings must match ordinally and case-sensitively.
        /// </summary>
        public static bool operator ==(ClientDetails a, ClientDetails b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return false;

            //compare fields
            return (a.AccountName == b.AccountName 
                && a.AccountID == b.AccountID  
                && a.Password == b.Password 
                && a.EmailAddress == b.EmailAddress 
                && a.LicenseKey == b.LicenseKey
                );
        }
        #endregion

        #region Defining "!="

        public static bool operator !=(ClientDetails a, ClientDetails b)
        {
            return !(a == b);
        }

        #endregion

        #region Defining Equals

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }
        #endregion

        #region Defining GetHashcode
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Any exception from hashing, such as a null AccountID, is logged and yields false. The
        /// match is case-sensitive, so a key must be in the uppercase hex form that CreateHashValue
        /// returns.
        /// </summary>
        private bool ValidateLicenseKey()
        {
            Boolean blnIsValid = false;

            try
            {
                if (CreateHashValue() == LicenseKey) blnIsValid = true;
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("ClientDetails::ValidateLicenseKey", e);
            }

            return blnIsValid;
        }

        /// <summary>
        /// Walks AccountID from its last character to its first, XORing each UTF-16 code unit into
        /// the 64-bit state and then multiplying by the prime. Under the default unchecked setting
        /// the product wraps modulo 2^64. The result is uppercase hex with no leading zeros; an
        /// empty AccountID leaves the offset basis, giving CBF29CE484222325.
        /// </summary>
        private String CreateHashValue()
        {
            //FNV-1 64 bit offset basis and prime
            UInt64 hashValue = UInt64.Parse("14695981039346656037");
            Int32 i;

            for (i = AccountID.Length; i >= 1; i--)
            {
                hashValue ^= AccountID[i - 1];
                hashValue *= UInt64.Parse("1099511628211");
            }

            return hashValue.ToString("X");
        }

        #endregion

    }
}
