// BelviLix element and calculation layer (Welvidor.BelviLix): a set of an element's connectors, with the lookups the tools use.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Interop;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix
{
    public partial class CRevConnectorSet : List<CRevConnector>
    {
        public CRevConnectorSet() { }

        public CRevConnectorSet(IEnumerable<CRevConnector> connectors) : base(connectors) { }

        public int size => Count;

        /// <summary>
        /// Returns null instead of throwing for an index outside 0..Count-1.
        /// </summary>
        public CRevConnector connectorAt(int index) => index >= 0 && index < Count ? this[index] : null;

        /// <summary>
        /// Returns the first connector with the id, or null.
        /// </summary>
        public CRevConnector connectorById(int id) => this.FirstOrDefault(c => c.id == id);

        /// <summary>
        /// The first connector whose origin IsAlmostEqualTo the position, within Revit's tolerance,
        /// or null.
        /// </summary>
        public CRevConnector connectorByPos(XYZ position) => this.FirstOrDefault(c => c.origin.IsAlmostEqualTo(position));

        /// <summary>
        /// Sorts the whole set on each call; OrderBy is stable, so a tie goes to the earlier
        /// connector; an empty set gives null.
        /// </summary>
        public CRevConnector nearestConnector(XYZ point) => this.OrderBy(c => c.origin.DistanceTo(point)).FirstOrDefault();

        public CRevConnector farthestConnector(XYZ point) => this.OrderByDescending(c => c.origin.DistanceTo(point)).FirstOrDefault();

        /// <summary>
        /// Looks only at unconnected connectors and returns null when all are connected.
        /// </summary>
        public CRevConnector nearestOpenConnector(XYZ point) => this.Where(c => !c.isConnected).OrderBy(c => c.origin.DistanceTo(point)).FirstOrDefault();

        public CRevConnector firstOpenConnector() => this.FirstOrDefault(c => !c.isConnected);

        public bool hasOpenConnector() => this.Any(c => !c.isConnected);

        /// <summary>
        /// Compares cross-section areas: πd²/4 when round, width×height otherwise. For example, a
        /// round 0.5 gives about 0.196 and a 0.4×0.5 rectangle gives 0.2, so the rectangle wins.
        /// </summary>
        public CRevConnector biggestConnector() => this.OrderByDescending(c => Area(c.size)).FirstOrDefault();

        public bool hasDomain(Domain domain) => this.Any(c => c.connector.Domain == domain);

        public CRevConnectorSet connectorsByDomain(Domain domain) => new CRevConnectorSet(this.Where(c => c.connector.Domain == domain));

        public CRevConnectorSet connectorsExcludingDomain(Domain domain) => new CRevConnectorSet(this.Where(c => c.connector.Domain != domain));

        public bool hasSystemClassification(MEPSystemClassification classification) => this.Any(c => (MEPSystemClassification)c.systemClassification() == classification);

        public CRevConnectorSet connectorsBySystemClassification(int classification) => connectorsBySystemClassification((MEPSystemClassification)classification);

        public CRevConnectorSet connectorsBySystemClassification(MEPSystemClassification classification) => new CRevConnectorSet(this.Where(c => (MEPSystemClassification)c.systemClassification() == classification));

        /// <summary>
        /// Compares the raw int, unlike the overload above, which casts to MEPSystemClassification
        /// first.
        /// </summary>
        public CRevConnector connectorBySystemClassification(int classification) => this.FirstOrDefault(c => c.systemClassification() == classification);

        /// <summary>
        /// Connected and RigidPipeConnection both select the connected connectors; every other
        /// state selects the unconnected ones.
        /// </summary>
        public CRevConnectorSet connectorsByConnectionState(CRevConnectionState state)
            => new CRevConnectorSet(this.Where(c => (state == CRevConnectionState.Connected || state == CRevConnectionState.RigidPipeConnection) == c.isConnected));

        /// <summary>Connectors whose neighbour is of the given kind (curves only for eCurveNeighbour).</summary>
        public CRevConnectorSet connectorsByNeighbourType(CRevNeighbourFlags flags) => new CRevConnectorSet(this.Where(c => c.neighbour(flags) != null));

        /// <summary>
        /// Keeps one system per element id, the first one met, in the order the connectors come.
        /// </summary>
        public List<MEPSystem> get_domainSystems(Domain domain)
            => this.Where(c => c.connector.Domain == domain && c.system != null).Select(c => c.system.system).GroupBy(s => s.Id.Value).Select(g => g.First()).ToList();

        public List<MEPSystem> mepSystems => this.Where(c => c.system != null).Select(c => c.system.system).GroupBy(s => s.Id.Value).Select(g => g.First()).ToList();

        /// <summary>
        /// Parallel means |cos| within 1e-6 of 1, so opposite directions count: (1,0,0) against
        /// (-2,0,0) is parallel. Both vectors are normalized, so their lengths don't matter.
        /// </summary>
        public CRevConnectorSet parallelConnectors(XYZ direction) => new CRevConnectorSet(this.Where(c => Math.Abs(Math.Abs(c.direction.Normalize().DotProduct(direction.Normalize())) - 1) < 1e-6));

        public CRevConnectorSet nonParallelConnectors(XYZ direction) => new CRevConnectorSet(this.Where(c => Math.Abs(Math.Abs(c.direction.Normalize().DotProduct(direction.Normalize())) - 1) >= 1e-6));

        /// <summary>
        /// The tolerance applies to the raw Z component, because the direction isn't normalized
        /// here.
        /// </summary>
        public CRevConnectorSet horizontalConnectors() => new CRevConnectorSet(this.Where(c => Math.Abs(c.direction.Z) < 1e-6));

        public CRevConnectorSet nonHorizontalConnectors() => new CRevConnectorSet(this.Where(c => Math.Abs(c.direction.Z) >= 1e-6));

        /// <summary>Connectors perpendicular to the first connector (a tee's or cross's branches).</summary>
        public CRevConnectorSet sidewaysConnectors()
        {
            // An empty set returns an empty result instead of failing on this[0].
            if (Count == 0) return new CRevConnectorSet();
            var main = this[0].direction.Normalize();
            // Perpendicular to the first connector means |cos| below 1e-6, so the first connector
            // is never in the result.
            return new CRevConnectorSet(this.Where(c => Math.Abs(c.direction.Normalize().DotProduct(main)) < 1e-6));
        }

        private static double Area(DimensionData d) => d.Shape == ConnectorProfileType.Round ? Math.PI * d.Diameter * d.Diameter / 4 : d.Width * d.Height;
    }
}
