using System.Runtime.Serialization;

namespace EncoreClientLibrary.Types
{
    /// <summary>
    /// An Ixmeren packet store found by discovery: its account, address, port and machine name.
    /// </summary>
    [DataContract]
    public class IxmerenInstance
    {
        [DataMember]
        public string Account { get; set; }
        [DataMember]
        public string Address { get; set; }
        [DataMember]
        public int Port { get; set; }
        [DataMember]
        public string Machine { get; set; }
    }
}
