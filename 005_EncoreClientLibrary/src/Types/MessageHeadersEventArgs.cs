/*
 * Handler signature for message header events, taking MessageHeadersEventArgs.
 */
namespace EncoreClientLibrary.Types
{
    public delegate void MessageHeadersEventHandler(object sender, MessageHeadersEventArgs e);
}
