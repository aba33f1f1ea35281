/*
 * Handler signature for session progress events, taking SessionProgressEventArgs.
 */
namespace EncoreClientLibrary.Types
{
    public delegate void SessionProgressEventHandler(object sender, SessionProgressEventArgs e);
}
