/*
 * Shapes exchanged with the store: MailItem and Packet are what the client's list calls
 * deserialize, and MailRejection pairs a rejection option with an optional note.
 */
namespace Ixmeren.PacketStore
{
  public enum MailRejectionOptions { Silently, NDR, WithNote }

  public class MailItem
  {
    public int Id { get; set; }
    public string PacketId { get; set; }
    public string From { get; set; }
    public string To { get; set; }
    public string Subject { get; set; }
    public string Date { get; set; }
    public bool Rejected { get; set; }
    public MailRejection Rejection { get; set; }
  }
  public class MailRejection {
    public MailRejectionOptions Option { get; set; }
    public string Note { get; set; }
    /// <summary>
    /// NDR leaves Note null and WithNote fills it; Silently has no factory and is the default
    /// Option value.
    /// </summary>
    public static MailRejection NDR()
    {
      return new MailRejection { Option = MailRejectionOptions.NDR };
    }
    public static MailRejection WithNote(string note)
    {
      return new MailRejection { Option = MailRejectionOptions.WithNote, Note = note };
    }
  }
}

namespace Ixmeren.PacketStore.ClientLib
{
  public class Packet
  {
    public string Id { get; set; }
    public string Service { get; set; }
  }
}
