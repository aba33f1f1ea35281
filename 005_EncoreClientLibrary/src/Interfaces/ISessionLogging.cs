/*
 * Accepts session logging text through a single method.
 */
namespace EncoreClientLibrary.Interfaces;

public interface ISessionLogging
{
    void FireOnSessionLogging(string strLogging);
}
