/*
 * Returns a list of batchable commands and the options info for any one of them.
 */
using System.Collections.Generic;

namespace Welvidor.BelviLix.Command.Batch
{
	public interface IBatchInfo
	{
		IList<IBatchable> GetCommands();
		BatchOptionsInfo GetOptionsInfo(IBatchable batchable);
	}
}
