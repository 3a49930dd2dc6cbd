// BelviLix element and calculation layer (Welvidor.BelviLix): a connector's cross-section axis and where two connectors' axes meet.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevConnector
    {
        /// <summary>The up direction of the connector's cross section (the Y axis of its coordinate system).</summary>
        public XYZ normal => connector.CoordinateSystem.BasisY;

        /// <summary>Where the axes of the two connectors meet (the point of the first's axis nearest the second's); null when they are parallel.</summary>
        public static XYZ getIntersectionPoint(CRevConnector first, CRevConnector second)
        {
            XYZ d1 = first.direction.Normalize(), d2 = second.direction.Normalize();
            double b = d1.DotProduct(d2);
            if (1 - b * b < 1e-12)
                return null;
            XYZ between = second.origin - first.origin;
            double t = (between.DotProduct(d1) - b * between.DotProduct(d2)) / (1 - b * b);
            return first.origin + d1 * t;
        }
    }
}
