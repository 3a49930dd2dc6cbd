// BelviLix element and calculation layer (Welvidor.BelviLix): connector lookups by the kind of joint and by direction.
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevConnectorSet
    {
        /// <summary>Connectors joined to another element's connector of the kind (Curve: a curve's side, as a tap is).</summary>
        public CRevConnectorSet connectorsByNeighbourType(ConnectorType type)
            => new CRevConnectorSet(this.Where(c => c.connector.AllRefs.Cast<Connector>().Any(o => o.Owner != null && o.Owner.Id != c.ownerElemId && o.ConnectorType == type)));

        /// <summary>The connector nearest the point among those that face the direction (within 0.1°), or null.</summary>
        public CRevConnector nearestConnector(XYZ point, XYZ direction)
            => this.Where(c => !CRevGeomUtils.isOpposite(c.direction, direction, 0.1) && CRevGeomUtils.isParallel(c.direction, direction, 0.1))
                   .OrderBy(c => c.origin.DistanceTo(point)).FirstOrDefault();
    }
}
