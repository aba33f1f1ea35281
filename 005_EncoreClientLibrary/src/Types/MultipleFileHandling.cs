/*
 * Two-value enum, SingleEmail or EmailPerFile, with SingleEmail as the zero default.
 */
namespace EncoreClientLibrary.Types
{
    public enum MultipleFileHandling
    {
        SingleEmail,
        EmailPerFile
    }
}
