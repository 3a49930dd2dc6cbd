/*
 * An attribute that pairs a CommandId with a Guid parsed from a string; BatchInfoHost collects
 * these as trigger commands keyed by that Guid.
 */
using System;

namespace Welvidor.BelviLix.Command.Batch
{
	[AttributeUsage(AttributeTargets.Class)]
	public class TriggerCommandAttribute : Attribute
	{
		public TriggerCommandAttribute(CommandId cid, string guidStr)
		{
			GlobalId = Guid.Parse(guidStr);
			CommandId = cid;
		}
		public Guid GlobalId { get; private set; }

		public CommandId CommandId { get; private set; }
	}
}
