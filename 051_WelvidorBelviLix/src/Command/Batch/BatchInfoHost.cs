/*
 * Holds process-wide registries of batchable features and trigger commands, found by reflection
 * over assemblies, and answers batch queries from them. The static constructor seeds a table of
 * permitted assembly ids and then scans this class's own assembly; AddBatchablesFrom and
 * AddTriggerCommandsFrom add further assemblies. A feature scan only proceeds when the assembly's
 * GuidAttribute id is in that table and not yet marked scanned, while trigger scans have no such
 * gate. GetCommands, GetOptionsInfo and FeatureRefOf all read the shared BatchFeatures list, and
 * the last two match on GlobalId.
 */
using Welvidor.BelviLix.Common.Utility.Misc;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Interop.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace Welvidor.BelviLix.Command.Batch
{
	[KnownType(typeof(BatchCommand))]
	public class BatchInfoHost : IBatchInfo
	{
		private static readonly List<BatchCommandFeatureRef> BatchFeatures = null;
		private static readonly Dictionary<Guid, CommandId> TriggerCommands;
		/// <summary>
		/// Maps an assembly id to whether its batchable features have already been scanned; ids
		/// absent from it are rejected.
		/// </summary>
		private static readonly Dictionary<Guid, bool> AssemblyQualifyMap = new Dictionary<Guid, bool>();

		static BatchInfoHost()
		{
			using (new MTraceFunc(MethodBase.GetCurrentMethod()))
			{
				AssemblyQualifyMap.Add(Guid.Parse("f2a7ba0e-6607-40f4-8e8c-c33f2694277f"), false);
				AssemblyQualifyMap.Add(Guid.Parse("81c4da8c-a1d1-4659-a40b-4f72a8218a70"), false);

				// Internals
				BatchFeatures = new List<BatchCommandFeatureRef>();
				TriggerCommands = new Dictionary<Guid, CommandId>();
				FetchBatchableFeaturesOf(typeof(BatchInfoHost).Assembly);
				FetchTriggerCommandsOf(typeof(BatchInfoHost).Assembly);
			}
		}

		/// <summary>
		///     Adds additiona assembly to scan for Batchable features.
		///     Note: Assembly needs to have GuidAttribute, and it has be added before any batch process are retrieved. (static
		///     constructor here)
		/// </summary>
		public static void AddBatchablesFrom(Assembly asm)
		{
			using (new MTraceFunc(MethodBase.GetCurrentMethod()))
			{
				FetchBatchableFeaturesOf(asm);
			}
		}

		/// <summary>
		///     Adds additional assembly to scan for TriggerCommand features.
		/// </summary>
		public static void AddTriggerCommandsFrom(Assembly asm)
		{
			using (new MTraceFunc(MethodBase.GetCurrentMethod()))
			{
				FetchTriggerCommandsOf(asm);
			}
		}

		public virtual IList<IBatchable> GetCommands()
		{
			// Builds a fresh BatchCommand for each registered feature, titled with the localized
			// command name and with empty comments.
			return BatchFeatures.Select(
					bfr => new BatchCommand(bfr.GlobalId, CommandUtils.LocalCommandName(bfr.InternalId, true), string.Empty))
				.Cast<IBatchable>().ToList();
		}

		public virtual BatchOptionsInfo GetOptionsInfo(IBatchable batchable)
		{
			var fref = BatchFeatures.FirstOrDefault(bf => bf.GlobalId.Equals(batchable.GlobalId));
			// FirstOrDefault gives the default feature reference when nothing matches, and IsEmpty
			// detects that case.
			if (fref.IsEmpty)
			{
				throw new ArgumentException($"No mathing feature found: {batchable.Title} ({batchable.GlobalId})");
			}

			return fref.FetchOptionsInfo();
		}

		internal static BatchCommandFeatureRef FeatureRefOf(IBatchable batchable)
		{
			using (new MTraceFunc(MethodBase.GetCurrentMethod()))
			{
				var fref = BatchFeatures.FirstOrDefault(bfr =>
					bfr.GlobalId.Equals(batchable.GlobalId));
				return fref;
			}
		}

		internal static List<Tuple<Guid, CommandId>> GetTriggerCommands()
		{
			return TriggerCommands.Select(kvp => Tuple.Create(kvp.Key, kvp.Value)).ToList();
		}

		private static void FetchBatchableFeaturesOf(Assembly asm)
		{
			using (new MTraceFunc(MethodBase.GetCurrentMethod()))
			{
				// Rejects an assembly without a GuidAttribute, one whose id is not in
				// AssemblyQualifyMap, or one already scanned, so a repeated call for the same
				// assembly throws instead of adding duplicates.
				if (!CheckAssemblyQualification(asm))
				{
					throw new ArgumentException("Non qualified assembly.", nameof(asm));
				}

				var tc = AssemblyTypeCache.Create(asm);
				var batches = tc.FindSubTypesOf(typeof(IBatchFeature)).ToList();
				MTrace.WriteLine(MTrace.Note, $"Found {batches.Count()} implementing IBatchFeature");
				var features = BatchUtils.BatchCommandFeatureRefsOf(batches);
				MTrace.WriteLine(MTrace.Note, $"Found {features.Count()} supporting features.");
				BatchFeatures.AddRange(features);
			}
		}

		private static void FetchTriggerCommandsOf(Assembly asm)
		{
			using (new MTraceFunc(MethodBase.GetCurrentMethod()))
			{
				var tc = AssemblyTypeCache.Create(asm);
				var typeTuples = tc.LoadableTypes().Select(t =>
				{
					var arr = t.GetCustomAttributes(typeof(TriggerCommandAttribute), true);
					if (arr.Length != 0)
					{
						MTrace.WriteLine(MTrace.Note,
							$"TriggerCommandAttribute found from the {t.Name}.");
						var tca = (TriggerCommandAttribute)arr[0];
						// Only the first TriggerCommandAttribute on each type is used, including
						// an inherited one; the tuple is (CommandId, GlobalId).
						return Tuple.Create(tca.CommandId, tca.GlobalId);
					}

					return null;
				}).Where(t => t != null && !TriggerCommands.ContainsKey(t.Item2)).ToList();
				typeTuples.ForEach(tuple =>
				{
					// The Where filter only sees entries added before this scan. This second check
					// stops two types in the same assembly that share a GlobalId from making Add
					// throw, and the first one wins.
					if (!TriggerCommands.ContainsKey(tuple.Item2))
					{
						TriggerCommands.Add(tuple.Item2, tuple.Item1);
					}
				});
			}
		}

		private static bool CheckAssemblyQualification(Assembly asm)
		{
			var id = AssemblyGuid(asm);
			if (id == Guid.Empty)
			{
				return false;
			}

			if (!AssemblyQualifyMap.ContainsKey(id))
			{
				return false;
			}

			if (AssemblyQualifyMap[id])
			{
				// scanned already...
				return false;
			}

			// Marks the id as scanned, so this returns true only once for each permitted assembly.
			AssemblyQualifyMap[id] = true;
			return true;
		}

		private static Guid AssemblyGuid(Assembly asm)
		{
			if (asm.GetCustomAttributes(typeof(GuidAttribute))
				.FirstOrDefault() is GuidAttribute attribute)
			{
				return Guid.Parse(attribute.Value);
			}

			return Guid.Empty;
		}
	}
}
