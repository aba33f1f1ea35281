/*
 * Handler signature for integer-valued events: a sender plus IntEventArgs.
 */
namespace EncoreClientLibrary.Types
{
    public delegate void IntEventHandler(object sender, IntEventArgs e);
}
