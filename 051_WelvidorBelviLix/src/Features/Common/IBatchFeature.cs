/*
 * A feature that hands out the context for running its batch command.
 */
using Welvidor.BelviLix.Command.Batch;

namespace Welvidor.BelviLix.Features.Common
{
	public interface IBatchFeature
	{
		BatchCommandContext GetBatchExecutionContext();
	}
}
