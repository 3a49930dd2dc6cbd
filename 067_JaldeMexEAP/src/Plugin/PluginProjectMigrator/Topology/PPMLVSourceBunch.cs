using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology
{
    /// <summary>
    /// Low-voltage source bunch anchored at terminal 1 of its circuit breaker.
    /// </summary>
    public class PPMLVSourceBunch : PPMFunctionalBunch
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PPMLVSourceBunch"/> class.
        /// </summary>
        /// <param name="components">The components.</param>
        public PPMLVSourceBunch(List<Components.Base.PPMComponentBase> components):base(components){}

        /// <summary>
        /// Creates the net functional bunch.
        /// </summary>
        /// <param name="db">The database.</param>
        public override FunctionalBunch CreateNetFunctionalBunch(Database db)
        {
            FunctionalBunch functionalBunch = new LVSourceBunch();
            // Terminal 1 is used as the origin; GetOriginPoint throws if the breaker is absent,
            // has no id, or has fewer than two terminals.
            Point3d originPoint = GetOriginPoint(db, typeof(ICircuitBreakerBase), 1);
            ExtendedProperties.SetOrigin(functionalBunch, originPoint);

            return functionalBunch;
        }
    }

}
