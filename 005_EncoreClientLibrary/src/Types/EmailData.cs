/*
 * Carries one email address linked to a user record as a serializable data contract, built empty,
 * from a bare address, or from a database row.
 */
#region Using Directives

using System;
using System.Data;
using System.Runtime.Serialization;

#endregion

namespace EncoreClientLibrary.Types
{
    [DataContract]
    public class EmailData
    {
        #region Properties

        [DataMember]
        public Int32 IDEmailData { get; set; }

        [DataMember]
        public String Email { get; set; }

        [DataMember]
        public Int32 IDUserData { get; set; }

        [DataMember]
        public Boolean Deleted { get; set; }

        #endregion

        #region Constructors

        public EmailData()
        {
            IDEmailData = 0;
            Email = String.Empty;
            IDUserData = 0;
            Deleted = false;
        }

        public EmailData(String strEmail)
            : this()
        {
            IDEmailData = 0;
            Email = strEmail;
            IDUserData = 0;
            Deleted = false;
        }

        /// <summary>
        /// Reads the IDEmailData, Email and IDUserData columns; a missing column throws, and a
        /// DBNull Email becomes an empty string. Deleted is never read from the row and starts
        /// false.
        /// </summary>
        public EmailData(DataRow drData)
            : this()
        {
            IDEmailData = Convert.ToInt32(drData["IDEmailData"]);
            Email = Convert.ToString(drData["Email"]);
            IDUserData = Convert.ToInt32(drData["IDUserData"]);
            Deleted = false;
        }
        #endregion

        #region Methods

        #endregion

        #region Object Overrides

        /// <summary>
        /// Returns only the address, so it is null when the object was built with a null string.
        /// </summary>
        public override String ToString()
        {
            return Email;
        }

        #endregion
    }
}
