/*
 * Pairs a ClientAlert with an event type through the generic base.
 */
namespace EncoreClientLibrary.Types
{
	public class ClientAlertEventArgs : EncoreEventArgsT<ClientAlert>
	{
		public ClientAlertEventArgs(EventTypeEnum eventType, ClientAlert alert) : base(eventType, alert) { }
	}
}
