/*
 * Event arguments that pair an event type with a mailbag.
 */
namespace EncoreClientLibrary.Types {
  public class MailbagEventArgs : EncoreEventArgsT<Mailbag> {
    public MailbagEventArgs(EventTypeEnum eventType, Mailbag mailbag)
      : base(eventType, mailbag) {
    }
  }
}
