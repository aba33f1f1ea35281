/*
 * Exposes a fixed Guid string through a getter-only data member.
 */
using System.Runtime.Serialization;

namespace AllaVoAdminLibrary.Types
{
    [DataContract]
    public class AuthorisationToken
    {
        [DataMember]
        public string Guid { get { return "YOUR_AUTHORISATION_TOKEN_GUID"; } }
    }
}
