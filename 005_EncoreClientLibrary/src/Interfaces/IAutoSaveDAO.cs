/*
 * Adds an EncoreAutoSaveEventHandler event to the auto-save operations.
 */
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Interfaces
{
    public interface IAutoSaveDAO : IAutoSaveOperations
    {
        event EncoreAutoSaveEventHandler OnAutoSaveEvent;
    }
}
