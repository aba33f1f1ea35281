/*
 * Lists session transfer outcomes, each pinned to a fixed integer.
 */
namespace EncoreClientLibrary.Types
{
	public enum SessionTransferStateEnum
	{
		Failed = 0,
		Partial = 1,
		Success = 2,
		Empty = 3
	}
}
