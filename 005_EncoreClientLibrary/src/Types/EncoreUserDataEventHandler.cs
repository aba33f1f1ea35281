/*
 * Handler signature for user data events: a sender plus EncoreUserDataEventArgs.
 */
namespace EncoreClientLibrary.Types
{
    public delegate void EncoreUserDataEventHandler(object sender, EncoreUserDataEventArgs e);
}
