using System.IO;

namespace EncoreClientLibrary.MailStore
{
    /// <summary>
    /// Holds the parts of one stored message that an IMAP fetch reads (stream, header bytes).
    /// </summary>
    public class EmailMessageItems
    {
        public EmailMessageItems(string messageID, IMAP_MessageItems_enum messageItems)
        {
            MessageID = messageID;
            MessageItems = messageItems;
            MessageExists = true;
        }

        public string MessageID { get; }

        public IMAP_MessageItems_enum MessageItems { get; }

        public Stream MessageStream { get; set; }

        public byte[] Header { get; set; }

        public bool MessageExists { get; set; }
    }
}
