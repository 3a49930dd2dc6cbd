/*
 * Holds deserialized batch processes and expands a chosen one into flat runnable processes,
 * resolving references by GlobalId against BatchProcesses. PostDeSerializationOperations first
 * numbers each process's items by position and then attaches options info to its command items.
 */
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Interop.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Command.Batch
{
	[XmlRoot(ElementName = "BatchProcessConfiguration")]
	public class BatchProcessConfiguration : SerializeXmlBase
	{
		public BatchProcessConfiguration()
		{
			Application = "MRV";
			Version = CRevAppUtils.versionNumberString();
			Format = "201";
			BatchProcesses = new List<BatchProcess>();
		}

		[XmlArray(ElementName = "BatchProcesses", IsNullable = false)]
		[XmlArrayItem("BatchProcess", typeof(BatchProcess), IsNullable = false)]
		public List<BatchProcess> BatchProcesses { get; set; }

		public void PostDeSerializationOperations(IBatchInfo binfo)
		{
			ApplySorting();
			SetBatchInfo(binfo);
		}

		public BatchProcess FindBatchProcess(Guid gid)
		{
			return this?.BatchProcesses.FirstOrDefault(bp => bp.GlobalId.Equals(gid));
		}

		public List<BatchItem> FindReferenceItems(Guid processRef)
		{
			var items = new List<BatchItem>();
			BatchProcesses.ForEach(pb =>
				{
					var refIteems = pb.Items.Where(bi => bi.ProcessRef == processRef);
					items.AddRange(refIteems);
				}
			);
			return items;
		}

		public List<BatchProcess> CreateRunnableProcesses(BatchProcess bp)
		{
			return CreateRunnableProcesses(bp, new HashSet<Guid>());
		}

		private List<BatchProcess> CreateRunnableProcesses(BatchProcess bp, HashSet<Guid> path)
		{
			var validBatches = new List<BatchProcess>();
			// A process with items becomes a copy under a fresh Guid that keeps only its direct
			// command items, while reference items expand recursively. For example, A holding cmd1
			// and a reference to B, which holds cmd2, yields A' with cmd1 and B' with cmd2.
			if (bp.Items.Any()) // virtual batch
			{
				// Guards against cycles: A to B to A stops at the second A. The id is removed
				// afterwards, so a process referenced by two siblings still expands twice.
				if (!path.Add(bp.GlobalId))
				{
					return validBatches;
				}
				var virtualBatch = new BatchProcess { GlobalId = Guid.NewGuid() };
				virtualBatch.CopyInfoPropertiesFrom(bp);
				validBatches.Add(virtualBatch);
				foreach (var item in bp.Items)
				{
					if (item.Command != null)
					{
						virtualBatch.Items.Add(item);
					}
					else
					{
						var nbp = FindBatchProcess(item.ProcessRef);
						if (nbp != null)
						{
							validBatches.AddRange(CreateRunnableProcesses(nbp, path));
						}
					}
				}
				path.Remove(bp.GlobalId);
			}
			else // physical batch
			{
				var nbp = FindBatchProcess(bp.GlobalId);
				// A process without items is replaced by the configured process with the same
				// GlobalId, but only when that one is active and is a different instance.
				if (nbp?.IsActive == true && !ReferenceEquals(bp, nbp))
				{
					validBatches.AddRange(CreateRunnableProcesses(nbp, path));
				}
			}

			return validBatches.Where(newBp => newBp?.Items?.Any() == true).ToList();
		}

		private void SetBatchInfo(IBatchInfo binfo)
		{
			BatchProcesses?.ForEach(bp =>
				bp.Items.Where(bitem => bitem.Command != null).ToList().ForEach(bitem =>
					bitem.OptionsInfo = binfo.GetOptionsInfo(bitem.Command)));
		}

		private void ApplySorting()
		{
			BatchProcesses.ForEach(bp => bp.Items.Aggregate(0, (sortIndex, BatchItem) =>
			{
				BatchItem.SortPriority = sortIndex++;
				return sortIndex;
			}));
		}
	}
}
