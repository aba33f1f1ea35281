/*
 * Two-value enum, Contains or Matches, with Contains as the zero default.
 */
namespace EncoreClientLibrary.Types
{
    public enum SubjectMatching
    {
        Contains,
        Matches
    }
}
