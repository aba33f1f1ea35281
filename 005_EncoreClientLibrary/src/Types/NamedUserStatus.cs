/*
 * Enum of named user statuses with explicit values 0 to 6, then UpdateFailed at 8.
 */
namespace EncoreClientLibrary.Types
{
    public enum NamedUserStatus
    {
        Unassigned = 0,
        PendingAssignment = 1,
        Assigned = 2,
        PendingRemoval = 3,
        RemovalFailed = 4,
        AssignmentFailed = 5,
        UpdatePending = 6,
        UpdateFailed = 8
    }
}
