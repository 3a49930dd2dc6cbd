/*
 * Scans a source drawing and groups its recognised block references into functional bunches for
 * migration. Build runs three passes in order. A traversal records, for each functional-block
 * group, the blocks with known names. BuildComponents turns each of those blocks into a
 * version-specific component that holds its block and attribute ids. BuildFunctionalBlocks then
 * hands each group's component list to the bunch factory. PPMMigrator reads FunctionalBunchList,
 * so Build must run before Migrate.
 */
using System.Linq;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components;
using JaldeMex.EAP.SingleLineDiagram;
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator {
	public class PPMTopology {

		public Database SourceDatabase { get; private set; }
		public PPMVersionEnum SourceVersion { get; private set; }
		/// <summary>
		/// Keyed by the second group id found on a block; each value pairs the first group id with
		/// the block name.
		/// </summary>
		public Dictionary<ObjectId, List<KeyValuePair<ObjectId, string>>> FunctionalBlockInfo { get; private set; }
		/// <summary>
		/// Uses the same keys as FunctionalBlockInfo and holds the components built from each pair.
		/// </summary>
		public Dictionary<ObjectId, List<PPMComponentBase>> ComponentInfo { get; private set; }
		public List<PPMFunctionalBunch> FunctionalBunchList { get; private set; }

		public PPMTopology(Database db, PPMVersionEnum version) {
			this.FunctionalBlockInfo = new Dictionary<ObjectId, List<KeyValuePair<ObjectId, string>>>();
			this.ComponentInfo = new Dictionary<ObjectId, List<PPMComponentBase>>();
			this.FunctionalBunchList = new List<PPMFunctionalBunch>();
			this.SourceVersion = version;
			this.SourceDatabase = db;
		}
		
		/// <summary>
		/// Collects the ids of every Group among the entity's persistent reactors, in reactor
		/// order; other reactor objects are skipped.
		/// </summary>
		private List<ObjectId> GetGroupIdList(Entity ent, Transaction trans) {
			List<ObjectId> idList = new List<ObjectId>();
			using (ObjectIdCollection objIds = ent.GetPersistentReactorIds()) {
				foreach (ObjectId id in objIds) {
					using (var obj = trans.GetObject(id, OpenMode.ForRead)) {
						if (obj is Group) {
							idList.Add(id);
						}
					}
				}
			}
			return idList;
		}

		private void BuildEntityInfo(Entity ent, Transaction trans) {
			if (!(ent is BlockReference)) 
				return;

			BlockReference blockRef = ent as BlockReference;
			String name = Utils.Instance.Dwg.GetBlockName(trans, blockRef);
			// Only names that exactly match a NetBlockNameEnumerator member are kept, so
			// BuildComponents can parse them without failing.
			if (Enum.IsDefined(typeof(NetBlockNameEnumerator), name)) {
				List<ObjectId> idList = GetGroupIdList(ent, trans);
				// A block that belongs to fewer than two groups is ignored. The first group
				// identifies the component and the second the functional block it belongs to.
				if (idList.Count < 2) { return; };
				ObjectId blockId = idList[0]; ObjectId groupId = idList[1];
				if (FunctionalBlockInfo.ContainsKey(groupId)) {
					FunctionalBlockInfo[groupId].Add(new KeyValuePair<ObjectId, string>(blockId, name));
				} else {
					List<KeyValuePair<ObjectId, string>> dict = new List<KeyValuePair<ObjectId, string>>();
					dict.Add(new KeyValuePair<ObjectId, string>(blockId, name));
					FunctionalBlockInfo.Add(groupId, dict);
				}
			}
		}

		private void BuildComponents() {
			using (Transaction trans = SourceDatabase.TransactionManager.StartTransaction()) {
				foreach (KeyValuePair<ObjectId, List<KeyValuePair<ObjectId, string>>> kv in FunctionalBlockInfo) {
					foreach (KeyValuePair<ObjectId, string> idBlkName in kv.Value) {
						NetBlockNameEnumerator value = (NetBlockNameEnumerator)Enum.Parse(typeof(NetBlockNameEnumerator), idBlkName.Value);
						PPMComponentBase comp = ComponentFactory.Instance.Create(SourceVersion, value);
						Group group = (Group)trans.GetObject(idBlkName.Key, OpenMode.ForRead);
						ObjectId[] entities = group.GetAllEntityIds();
						// The first entity of the component group becomes the component and the
						// second becomes its attribute entity.
						comp.ComponentId = entities[0];
						comp.AttributeId = entities[1];

						if (ComponentInfo.ContainsKey(kv.Key)) {
							ComponentInfo[kv.Key].Add(comp);
						} else {
							List<PPMComponentBase> tmp = new List<PPMComponentBase>();
							tmp.Add(comp);
							ComponentInfo.Add(kv.Key, tmp);
						}

						group.Dispose();
					}
				}
			}
		}

		private void BuildFunctionalBlocks() {
			foreach (KeyValuePair<ObjectId, List<PPMComponentBase>> kv in ComponentInfo) {
				List<PPMComponentBase> list = kv.Value;
				PPMFunctionalBunch b = FunctionalBunchFactory.Instance.Create(list);
				if (b != null) {
					FunctionalBunchList.Add(b);
				}
			}
		}

		public void Build() {
			FunctionalBlockInfo.Clear();
			Utils.Instance.Dwg.TraverseEntities(SourceDatabase, BuildEntityInfo);

			BuildComponents();
			FunctionalBunchList.Clear();
			BuildFunctionalBlocks();
		}
	}
}
