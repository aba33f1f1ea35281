/*
 * Pairs a client message event delegate with its arguments type, which passes the event type and
 * message to the generic EncoreEventArgsT base.
 */
namespace EncoreClientLibrary.Types;

public delegate void ClientMessageEventHandler(object sender, ClientMessageEventArgs e);

public class ClientMessageEventArgs : EncoreEventArgsT<ClientMessage>
{
    public ClientMessageEventArgs(EventTypeEnum eventType, ClientMessage clientMessage) : base(eventType, clientMessage) { }
}
