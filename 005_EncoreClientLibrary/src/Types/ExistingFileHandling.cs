/*
 * Two-value enum, Overwrite or Rename, with Overwrite as the zero default.
 */
namespace EncoreClientLibrary.Types
{
    public enum ExistingFileHandling
    {
        Overwrite, 
        Rename
    }
}
