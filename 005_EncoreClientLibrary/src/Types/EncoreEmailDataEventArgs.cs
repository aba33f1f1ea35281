/*
 * Event arguments that pair an event type with the EmailData it concerns.
 */
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Types {
  public class EncoreEmailDataEventArgs : EncoreEventArgsT<EmailData> {
    public EncoreEmailDataEventArgs(EventTypeEnum eventType, EmailData emailData)
      : base(eventType, emailData) {
    }
  }
}
