/*
 * Handler signature for outbound filter events, taking OutboundFilterEventArgs.
 */
namespace EncoreClientLibrary.Types
{
    public delegate void OutboundFilterEventHandler(object sender, OutboundFilterEventArgs e);
}
