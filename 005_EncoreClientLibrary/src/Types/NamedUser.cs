using System.Collections.Generic;

namespace EncoreClientLibrary.Types
{
    /// <summary>
    /// A named user together with its addresses and mailbox assignments, as written by
    /// JobHelpers.NamedUserToXMLNode.
    /// </summary>
    public class NamedUser : ClientNamedUser
    {
        public ClientNamedUserEmail PrimaryNamedUserEmail { get; set; }
        public IEnumerable<ClientNamedUserEmail> EmailAddresses { get; set; } = new List<ClientNamedUserEmail>();
        public IEnumerable<ClientNamedUserAssignment> Assignments { get; set; } = new List<ClientNamedUserAssignment>();
    }
}
