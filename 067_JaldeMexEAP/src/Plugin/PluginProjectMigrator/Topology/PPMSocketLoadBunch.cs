using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology
{
    /// <summary>
    /// Socket load bunch anchored at terminal 0 of its circuit breaker, unlike the sources, which
    /// use terminal 1.
    /// </summary>
    public class PPMSocketLoadBunch : PPMFunctionalBunch
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PPMSocketLoadBunch"/> class.
        /// </summary>
        /// <param name="components">The components.</param>
        public PPMSocketLoadBunch(List<Components.Base.PPMComponentBase> components):base(components){}

        /// <summary>
        /// Creates the net functional bunch.
        /// </summary>
        /// <param name="db">The database.</param>
        public override FunctionalBunch CreateNetFunctionalBunch(Database db)
        {
            FunctionalBunch functionalBunch = new SocketLoadBunch();
            // Terminal 0 is used as the origin; GetOriginPoint throws if the breaker is absent or
            // has no id.
            Point3d originPoint = GetOriginPoint(db, typeof(ICircuitBreakerBase), 0);
            ExtendedProperties.SetOrigin(functionalBunch, originPoint);

            return functionalBunch;
        }
    }
}
