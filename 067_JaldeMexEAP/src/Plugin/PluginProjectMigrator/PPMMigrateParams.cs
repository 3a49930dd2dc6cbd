/*
 * Carries what one component migration needs: the source drawing, topology and bunch, plus the
 * destination drawing and its generated diagram components. PPMFunctionalBunch.Migrate fills one
 * instance and reuses it across components.
 */
using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator {
    public class PPMMigrateParams {
        public Database SourceDatabase { get; set; }
        public PPMTopology SourceTopology { get; set; }
        public PPMFunctionalBunch SourceBunch { get; set; }

        public Database DestDatabase { get; set; }
        internal List<SLDComponent> DestSLDComps { get; set; }
        internal SLDComponent DestSldComp { get; set; }
        internal ObjectId SourceSldCompObjectId { get; set; }
    }
}
