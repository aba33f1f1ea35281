/*
 * Enum of quarantine filter types, with None as the zero default.
 */
namespace EncoreClientLibrary.Types
{
    public enum QuarantineFilterType
    {
        None,
        AL,
        AS,
        AT,
        AV,
        AP
    }
}
