/*
 * Event arguments that pair an event type with the affected outbound filter.
 */
namespace EncoreClientLibrary.Types {
  public class OutboundFilterEventArgs : EncoreEventArgsT<OutboundFilter> {
    public OutboundFilterEventArgs(EventTypeEnum eventType, OutboundFilter outboundFilter)
      : base(eventType, outboundFilter) {
    }
  }
}
