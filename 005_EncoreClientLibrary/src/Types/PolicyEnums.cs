/*
 * Handler signature for policy events: a sender plus PolicyEventArgs.
 */
namespace EncoreClientLibrary.Types
{
    public delegate void PolicyEventHandler(object sender, PolicyEventArgs e);
}
