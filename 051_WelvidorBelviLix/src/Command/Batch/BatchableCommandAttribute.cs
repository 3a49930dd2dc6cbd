/*
 * Marks a class as a batchable command, pairing a global Guid with an internal CommandId. Every
 * pairing is recorded in a static cache shared by all instances, so one Guid cannot be claimed by
 * two command ids.
 */
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix.Command.Batch
{
	[AttributeUsage(AttributeTargets.Class)]
	public class BatchableCommandAttribute : Attribute
	{
		private static readonly Dictionary<Guid, CommandId> GuidCache = new Dictionary<Guid, CommandId>();

		public BatchableCommandAttribute(Guid globalId, CommandId internalId) : this(internalId)
		{
			var empty = Guid.Empty;
			if (empty.Equals(globalId))
			{
				throw new ArgumentException("Guid cannot be empty");
			}

			SetGuid(globalId);
		}

		public BatchableCommandAttribute(string globalIdStr, CommandId internalId) : this(internalId)
		{
			if (string.IsNullOrEmpty(globalIdStr))
			{
				throw new ArgumentException("Guid cannot be empty");
			}

			SetGuid(Guid.Parse(globalIdStr));
		}

		/// <summary>
		/// Constructor chaining sets the defaults and then InternalId before the public
		/// constructors call SetGuid, which compares against InternalId.
		/// </summary>
		private BatchableCommandAttribute(CommandId internalId) : this()
		{
			InternalId = internalId;
		}

		private BatchableCommandAttribute()
		{
			OptionsRequired = false;
			OptionsLngId = -1;
		}

		public Guid GlobalId { get; set; }

		public CommandId InternalId { get; set; }

		public bool OptionsRequired { get; set; }

		public int OptionsLngId { get; set; }

		private void SetGuid(Guid guid)
		{
			if (GuidCache.ContainsKey(guid))
			{
				// Reusing a Guid with the same CommandId is allowed, because attribute instances
				// are built anew each time they are read through reflection.
				if (GuidCache[guid] != InternalId)
				{
					CRevDebug.Fail($"{guid} is dublicated!");
					throw new InvalidOperationException(
						$"The guid {guid} is already consumed by the {GuidCache[guid]:G} and thus cannot be assigned for the {InternalId:G}!");
				}
			}
			else
			{
				GuidCache.Add(guid, InternalId);
			}

			GlobalId = guid;
		}
	}
}
