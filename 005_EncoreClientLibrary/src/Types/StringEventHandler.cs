/*
 * Handler signature for string-valued events: a sender plus StringEventArgs.
 */
namespace EncoreClientLibrary.Types
{
    public delegate void StringEventHandler(object sender, StringEventArgs e);
}
