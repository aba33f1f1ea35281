using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Types
{
    /// <summary>
    /// Gives a named user (by its UniqueID) access to one onboard mailbox (tblNamedUserAssignments).
    /// </summary>
    [DataContract]
    public class ClientNamedUserAssignment
    {
        [DataMember]
        public int IDNamedUserAssignment { get; set; }
        [DataMember]
        public string UniqueID { get; set; } = string.Empty;
        [DataMember]
        public string MailboxUsername { get; set; } = string.Empty;

        public ClientNamedUserAssignment() { }

        public ClientNamedUserAssignment(DataRow dataRow)
        {
            IDNamedUserAssignment = Convert.ToInt32(dataRow["IDNamedUserAssignment"]);
            UniqueID = Convert.ToString(dataRow["UniqueID"]);
            MailboxUsername = Convert.ToString(dataRow["MailboxUsername"]);
        }
    }

    /// <summary>
    /// Two assignments are the same when they join the same named user to the same mailbox; the
    /// row id is not compared.
    /// </summary>
    public class ClientNamedUserAssignmentComparer : IEqualityComparer<ClientNamedUserAssignment>
    {
        public bool Equals(ClientNamedUserAssignment x, ClientNamedUserAssignment y)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (x == null || y == null)
                return false;
            return StringComparer.OrdinalIgnoreCase.Equals(x.UniqueID, y.UniqueID) &&
                   StringComparer.OrdinalIgnoreCase.Equals(x.MailboxUsername, y.MailboxUsername);
        }

        public int GetHashCode(ClientNamedUserAssignment obj)
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(obj.UniqueID ?? string.Empty) ^
                   StringComparer.OrdinalIgnoreCase.GetHashCode(obj.MailboxUsername ?? string.Empty);
        }
    }
}
