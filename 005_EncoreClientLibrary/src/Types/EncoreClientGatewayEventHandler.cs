/*
 * Handler signature for client gateway events: a sender plus EncoreClientGatewayEventArgs.
 */
namespace EncoreClientLibrary.Types
{
    public delegate void EncoreClientGatewayEventHandler(object sender, EncoreClientGatewayEventArgs e);
}
