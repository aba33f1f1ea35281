/*
 * Handler signature for auto-save events: a sender plus EncoreAutoSaveEventArgs.
 */
namespace EncoreClientLibrary.Types
{
    public delegate void EncoreAutoSaveEventHandler(object sender, EncoreAutoSaveEventArgs e);
}
