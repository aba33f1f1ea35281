/*
 * Handler signature for session state events, taking SessionStateEventArgs.
 */
namespace EncoreClientLibrary.Types
{
    public delegate void SessionStateEventHandler(object sender, SessionStateEventArgs e);
}
