namespace Welvidor.BelviLix.Command.Batch
{
	/// <summary>
	/// Implementation class for batch command instance
	/// </summary>
	public interface IBatchCommand
	{
		/// <summary>
		/// Returns the outcome of running one command on the given data.
		/// </summary>
		CRevOperationResult Run(BatchCommandData commandData);
	}

}
