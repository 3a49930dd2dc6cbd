/*
 * Migrates a built topology into a destination drawing. For each functional bunch it creates a
 * positioned net bunch, the generator draws that bunch's single-line components, and the bunch
 * then copies source data onto them.
 */
using Autodesk.AutoCAD.DatabaseServices;
using JaldeMex.EAP.SingleLineDiagram;
using System.Collections.Generic;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator {
	public class PPMMigrator {

		private Database db = null;
		private HashSet<ObjectId> migratedItems = new HashSet<ObjectId>();


		public PPMMigrator(Database destDb) {
			this.db = destDb;
		}

		public void Migrate(PPMTopology topology) {
			SLDGenerator gen = new SLDGenerator(db);

			foreach (PPMFunctionalBunch bunch in topology.FunctionalBunchList) {
				FunctionalBunch f = bunch.CreateNetFunctionalBunch(topology.SourceDatabase);
				// The dynamic cast defers overload resolution of Generate to runtime, using the
				// concrete FunctionalBunch type.
				List<SLDComponent> list = gen.Generate((dynamic)f, true);
				bunch.Migrate(list, topology.SourceDatabase, db, topology);
			}
		}
	}
}
