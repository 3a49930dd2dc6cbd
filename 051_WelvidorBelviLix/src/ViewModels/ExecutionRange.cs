namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// ExecutionRange when running the batch command
	/// </summary>
	public enum ExecutionRange
	{
		/// <summary>
		/// Starts at 1, so All is 6 and 0 matches no range.
		/// </summary>
		Preselection = 1,
		Select,
		Network,
		System,
		Branch,
		All
	}
}
