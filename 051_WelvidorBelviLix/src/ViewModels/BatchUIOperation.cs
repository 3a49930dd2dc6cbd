/*
 * Batch UI operations: saving processes or triggers, and creating, removing or editing a process.
 */
namespace Welvidor.BelviLix.ViewModels
{
	internal enum BatchUIOperation
	{
		SaveBatchProcesses,
		SaveTriggers,
		NewBatchProcess,
		RemoveBatchProcess,
		EditBatchProcess
	}
}
