/*
 * Handler signature for session logging events, taking SessionLoggingEventArgs.
 */
namespace EncoreClientLibrary.Types
{
    public delegate void SessionLoggingEventHandler(object sender, SessionLoggingEventArgs e);
}
