namespace Welvidor.BelviLix.ViewModels
{
	public enum BatchItemRole
	{
		/// <summary>
		/// Process and ProcessRef become 201 and 202; Incomplete is fixed at 299.
		/// </summary>
		Command = 200,
		Process,
		ProcessRef,
		Incomplete = 299,
		// The roles of the rows in the batch lists (their Role values).
		EmptyItem = 100,
		ProcessItem,
		ProcessRefItem,
		// a process's row (the processes offered to reactive ones)
		CategoryItem = Process,
		NotUsed = 104
	}
}
