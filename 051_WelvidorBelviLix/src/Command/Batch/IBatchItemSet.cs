/*
 * Describes a named set whose list of batch items can be read and replaced whole.
 */
using System.Collections.Generic;

namespace Welvidor.BelviLix.Command.Batch
{
	public interface IBatchItemSet
	{
		string Name { get; }
		List<BatchItem> Items { get; set; }
	}
}
