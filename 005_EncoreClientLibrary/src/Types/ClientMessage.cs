/*
 * Carries one history row as a WCF data contract. The full constructor chains to the parameterless
 * one, so Created takes the current UTC time at construction while the caller supplies the other
 * values.
 */
using System;
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Types
{
    /// <summary>
    /// One sent message as recorded in the history (tblClientMessages). Created is UTC, because the
    /// quota queries compare it against UTC period starts.
    /// </summary>
    [DataContract]
    public class ClientMessage
    {
        [DataMember]
        public long IDClientMessage { get; set; }
        [DataMember]
        public int IDUserData { get; set; }
        [DataMember]
        public DateTime Created { get; set; }
        [DataMember]
        public string MTS_ID { get; set; }
        [DataMember]
        public string Sender { get; set; }
        [DataMember]
        public string Subject { get; set; }
        [DataMember]
        public DateTime TimeStamp { get; set; }
        [DataMember]
        public long Size { get; set; }
        [DataMember]
        public string Recipients { get; set; }
        [DataMember]
        public int Attachments { get; set; }

        public ClientMessage()
        {
            // Strings start empty, not null, and both times start at the current UTC time; Size
            // and Attachments stay 0.
            Created = DateTime.UtcNow;
            MTS_ID = string.Empty;
            Sender = string.Empty;
            Subject = string.Empty;
            TimeStamp = DateTime.UtcNow;
            Recipients = string.Empty;
        }

        /// <summary>
        /// Chaining to this() sets Created; TimeStamp is then replaced by the caller's value, kept
        /// as given without conversion to UTC.
        /// </summary>
        public ClientMessage(int idUserData, string mtsId, string sender, string subject, DateTime timeStamp, long size,
            string recipients, int attachments) : this()
        {
            IDUserData = idUserData;
            // A null argument becomes an empty string, keeping the parameterless constructor's
            // rule that strings are never null.
            MTS_ID = mtsId ?? string.Empty;
            Sender = sender ?? string.Empty;
            Subject = subject ?? string.Empty;
            TimeStamp = timeStamp;
            Size = size;
            Recipients = recipients ?? string.Empty;
            Attachments = attachments;
        }
    }
}
