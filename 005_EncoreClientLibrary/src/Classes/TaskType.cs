/*
 * Lists Insert, Update and Delete with Unknown first, so Unknown has value 0 and is what
 * default(TaskType) gives.
 */
using Ixmeren.TraceLib;

namespace EncoreClientLibrary.Classes
{
    public enum TaskType
    {
        Unknown,
        Insert,
        Update,
        Delete
    }
}
