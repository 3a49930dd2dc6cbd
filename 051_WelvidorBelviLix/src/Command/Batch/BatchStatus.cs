/*
 * Batch run states; ExecutionFailed is pinned to 5, so no member has 4 and the last three run from
 * 5 to 7.
 */
namespace Welvidor.BelviLix.Command.Batch
{
	public enum BatchStatus
	{
		Unknown,
		Queued,
		Executed,
		Aborted,
		ExecutionFailed=5,
		ExecutionPartlyFailed,
		ExecutionSkipped,

	}
}
