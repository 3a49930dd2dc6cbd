/*
 * Marks anything in a batch that is identified by a single Guid.
 */
using System;

namespace Welvidor.BelviLix.Command.Batch
{
	public interface IGlobalBatchItem
	{
		Guid GlobalId { get; }
	}
}
