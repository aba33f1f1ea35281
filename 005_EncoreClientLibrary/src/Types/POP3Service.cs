/*
 * Enum of POP3 service kinds with explicit values, None being zero.
 */
namespace EncoreClientLibrary.Types
{
    public enum POP3Service
    {
        None = 0,
        Sentinel = 1,
        RAFT = 2,
        eNOAD = 3
    }
}
