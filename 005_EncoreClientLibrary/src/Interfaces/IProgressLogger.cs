/*
 * Receives progress messages as plain text.
 */
namespace EncoreClientLibrary.Interfaces;

public interface IProgressLogger
{
    void UpdateProgress(string log);
}
