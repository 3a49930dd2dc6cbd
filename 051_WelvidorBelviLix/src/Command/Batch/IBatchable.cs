/*
 * A batchable entry adds a title and comments to the Guid it inherits.
 */
namespace Welvidor.BelviLix.Command.Batch
{
	public interface IBatchable : IGlobalBatchItem
	{
		string Title{ get; }
		string Comments { get; }
	}
}
