/*
 * Wraps a Tariff payload in event arguments with a caller-chosen event type.
 */
namespace EncoreClientLibrary.Types
{
    public class TariffEventArgs : EncoreEventArgsT<Tariff>
    {
        public TariffEventArgs(EventTypeEnum eventType, Tariff tTarrif) : base(eventType, tTarrif)
        {
        }
    }
}
