// BelviLix element and calculation layer (Welvidor.BelviLix): a duct, pipe, cable tray or conduit, over the Revit API's MEPCurve.
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix
{
    public class CRevCurveElement : CRevDetailedElement
    {
        public CRevCurveElement(Element element) : base(element)
        {
        }

        public MEPCurve mepCurve => element as MEPCurve;

        public Line line => (element.Location as LocationCurve)?.Curve as Line;

        public Line unboundLine => line == null ? null : Line.CreateUnbound(line.GetEndPoint(0), line.Direction);

        public XYZ startPoint => line?.GetEndPoint(0);

        public XYZ endPoint => line?.GetEndPoint(1);

        public XYZ direction => line?.Direction;

        /// <summary>The direction of the curve's height: up for a horizontal curve, else perpendicular to it in the vertical plane.</summary>
        public XYZ normal
        {
            get
            {
                var d = direction;
                if (d == null) return XYZ.BasisZ;
                var side = d.CrossProduct(XYZ.BasisZ);
                return side.GetLength() < 1e-9 ? XYZ.BasisX : side.CrossProduct(d).Normalize();
            }
        }

        public override double length => line?.Length ?? 0;

        public double length_mm => ToMM(length);

        public DimensionData dimensions => size;

        public double diameter_mm => ToMM(mepCurve?.Diameter ?? 0);

        public double width_mm => ToMM(mepCurve?.Width ?? 0);

        public double height_mm => ToMM(mepCurve?.Height ?? 0);

        public double outerDiameter_mm => ToMM(element.get_Parameter(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER)?.AsDouble() ?? mepCurve?.Diameter ?? 0);

        /// <summary>Insulation thickness, in internal units.</summary>
        public double iThickness => element.get_Parameter(BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS)?.AsDouble() ?? 0;

        public double outerHeightWithInsulation_mm => ToMM((isRound() ? mepCurve?.Diameter ?? 0 : mepCurve?.Height ?? 0) + 2 * iThickness);

        public CRevCurveType curveType => new CRevCurveType(element.Document?.GetElement(element.GetTypeId()) as MEPCurveType);

        public CRevConnectorSet curveConnectors => endConnectors;

        public CRevConnectorSet mainConnectors() => endConnectors;

        public bool isRound() => Shape == ConnectorProfileType.Round;

        public bool isRectangular() => Shape == ConnectorProfileType.Rectangular;

        public bool isRectangularCurve() => isRectangular();

        public bool isHorizontal() => direction != null && Math.Abs(direction.Z) < 1e-6;

        public bool isVertical() => direction != null && Math.Abs(Math.Abs(direction.Z) - 1) < 1e-6;

        /// <summary>The point of the curve's line nearest to the given point.</summary>
        public XYZ projectOf(XYZ point) => unboundLine?.Project(point)?.XYZPoint;

        /// <summary>The connector after the given one in the direction asked for, or the other end.</summary>
        public CRevConnector nextConnector(CRevConnector from, XYZ towards)
            => endConnectors.Where(c => c.id != from.id).OrderByDescending(c => (c.origin - from.origin).DotProduct(towards)).FirstOrDefault();

        /// <summary>Joins two curves' nearest open ends with an elbow of the type's routing preferences.</summary>
        public FamilyInstance connectWithElbow(CRevCurveElement other)
        {
            var (a, b) = NearestEnds(other);
            return a == null ? null : element.Document.Create.NewElbowFitting(a.connector, b.connector);
        }

        /// <summary>Joins two curves of different size with a transition.</summary>
        public FamilyInstance connectWithTransition(CRevCurveElement other)
        {
            var (a, b) = NearestEnds(other);
            return a == null ? null : element.Document.Create.NewTransitionFitting(a.connector, b.connector);
        }

        /// <summary>Joins the two curves' nearest ends directly.</summary>
        public bool join(CRevCurveElement other)
        {
            var (a, b) = NearestEnds(other);
            if (a == null) return false;
            a.connector.ConnectTo(b.connector);
            return true;
        }

        /// <summary>Joins two connectors of different size with a transition; null when none could be made.</summary>
        public static CRevProductElement connectWithTransition(CRevConnector a, CRevConnector b)
        {
            var fitting = a.owner.Document.Create.NewTransitionFitting(a.connector, b.connector);
            return fitting == null ? null : new CRevProductElement(fitting);
        }

        /// <summary>The curve joined to the connector, or null.</summary>
        public static CRevCurveElement neighbourCurve(CRevConnector connector)
        {
            var n = connector?.neighbour(CRevNeighbourFlags.eCurveNeighbour);
            return n == null ? null : new CRevCurveElement(n.owner);
        }

        /// <summary>The curve a tap sits on: the curve joined to it through the curve's side (a connector that is not an end).</summary>
        public static CRevCurveElement tapMainCurve(CRevElement tap)
        {
            foreach (var c in tap.endConnectors)
            {
                foreach (Connector other in c.connector.AllRefs)
                {
                    if (other.Owner is MEPCurve && other.ConnectorType != ConnectorType.End) return new CRevCurveElement(other.Owner);
                }
            }
            return null;
        }

        private (CRevConnector, CRevConnector) NearestEnds(CRevCurveElement other)
        {
            CRevConnector bestA = null, bestB = null;
            double best = double.MaxValue;
            foreach (var a in endConnectors.Where(c => !c.isConnected))
                foreach (var b in other.endConnectors.Where(c => !c.isConnected))
                {
                    var d = a.origin.DistanceTo(b.origin);
                    if (d < best) { best = d; bestA = a; bestB = b; }
                }
            return (bestA, bestB);
        }
    }
}
