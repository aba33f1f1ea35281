/*
 * Represents a named user account as a data contract object, loaded from a DataRow or built empty.
 * On load the password is decrypted in place, and EncryptPassword and DecryptPassword convert the
 * same Password property back and forth through an H2OEncryptor. The lockout flag is derived from
 * the stored invalid-attempt count.
 */
using System;
using System.Runtime.Serialization;
using System.Data;
using EncoreClientLibrary.Interfaces;
using EncoreUtils;

namespace EncoreClientLibrary.Types
{
    [DataContract]
    public class ClientNamedUser : INamedUser
    {
        public delegate void EncoreClientNamedUserEventHandler(object sender, EncoreClientNamedUserEventArgs e);
        public class EncoreClientNamedUserEventArgs : EncoreEventArgsT<ClientNamedUser>
        {
            public EncoreClientNamedUserEventArgs(EventTypeEnum eventType, ClientNamedUser namedUser) : base(eventType, namedUser) { }
        }

        #region Properties

        [DataMember]
        public Int32 IDNamedUser { get; set; }
        [DataMember]
        public String FirstName { get; set; } = string.Empty;
        [DataMember]
        public String LastName { get; set; } = string.Empty;
        [DataMember]
        public String FullName { get; set; } = string.Empty;
        [DataMember]
        public String Username { get; set; } = string.Empty;
        [DataMember]
        public String Password { get; set; } = string.Empty;
        /// <summary>
        /// Each instance gets a fresh GUID unless a row or payload supplies one.
        /// </summary>
        [DataMember]
        public String UniqueID { get; set; } = Guid.NewGuid().ToString();
        [DataMember]
        public String Policy { get; set; } = string.Empty;
        [DataMember]
        public bool LockedOut { get; set; }
        [DataMember]
        public int InvalidLoginAttempts { get; set; }
        [DataMember]
        public string PrimaryEmailUniqueID { get; set; } = string.Empty;
        [DataMember]
        public string PrimaryEmail { get; set; } = string.Empty;

        #endregion

        [DataMember]
        private int _maxInvalidLoginAttempts = 10;
        private EncoreUtils.H2OEncryptor _h2OEncryptor = new EncoreUtils.H2OEncryptor();

        /// <summary>
        /// The encryptor is not a data member, and the serializer skips field initializers, so it
        /// is recreated here; otherwise the encrypt and decrypt methods would hit a null field on a
        /// deserialized user.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context) { _h2OEncryptor = new EncoreUtils.H2OEncryptor(); }

        #region Constructors

        public ClientNamedUser() { }
        public ClientNamedUser(DataRow dataRow)
        {
            IDNamedUser = Convert.ToInt32(dataRow["IDNamedUser"]);
            FirstName = Convert.ToString(dataRow["FirstName"]);
            LastName = Convert.ToString(dataRow["LastName"]);
            Username = Convert.ToString(dataRow["Username"]);
            Password = Convert.ToString(dataRow["Password"]);

            // An empty stored password, which a DBNull also becomes through Convert.ToString, is
            // left as is rather than passed to the decryptor.
            if (Password != string.Empty)
            {
                DecryptPassword();
            }

            UniqueID = Convert.ToString(dataRow["UniqueID"]);
            // Here FullName is built from the two parts: "Ann" and "Lee" give "Ann Lee", and two
            // empty names give a single space.
            FullName = FirstName + " " + LastName;
            PrimaryEmailUniqueID = Convert.ToString(dataRow["PrimaryEmailUniqueID"]);
            if (dataRow["PrimaryEmail"] != DBNull.Value) 
            {
                PrimaryEmail = Convert.ToString(dataRow["PrimaryEmail"]);
            }
            Policy = Convert.ToString(dataRow["Policy"]);
            InvalidLoginAttempts = Convert.ToInt32(dataRow["InvalidLoginAttempts"]);
            // With the threshold at 10, a count of 10 or more locks the user out and 9 does not.
            LockedOut = InvalidLoginAttempts >= _maxInvalidLoginAttempts;
        }

        #endregion

        #region Data Encryption

        /// <summary>
        /// Each call transforms Password in place, so calls must alternate: encrypting twice leaves
        /// a doubly encrypted value.
        /// </summary>
        public void EncryptPassword() { this.Password = _h2OEncryptor.EncryptString(Password); }
        public void DecryptPassword() { this.Password = _h2OEncryptor.DecryptString(Password); }

        #endregion
    }
}
