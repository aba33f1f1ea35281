using System.Runtime.Serialization;

namespace EncoreClientLibrary.Types
{
    /// <summary>
    /// Payload of the comms engine's mailbag notification (ICommsWCFCallback.OnMailbagInfo).
    /// </summary>
    [DataContract]
    public class MailbagInfo
    {
    }
}
