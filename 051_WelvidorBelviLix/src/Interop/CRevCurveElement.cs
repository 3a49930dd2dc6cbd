// BelviLix element and calculation layer (Welvidor.BelviLix): a duct, pipe, cable tray or conduit, over the Revit API's MEPCurve.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix
{
    public partial class CRevCurveElement : CRevDetailedElement, IDisposable
    {
        public CRevCurveElement(Element element) : base(element)
        {
            m_initialDirection = element == null ? null : direction;
        }

        public CRevCurveElement(Document document, ElementId id) : this(document.GetElement(id))
        {
        }

        /// <summary>The end of the curve that lies higher (the start when both lie as high).</summary>
        public XYZ highPoint => startPoint == null ? null : startPoint.Z >= endPoint.Z ? startPoint : endPoint;

        /// <summary>The end of the curve that lies lower (the end when both lie as high).</summary>
        public XYZ lowPoint => startPoint == null ? null : startPoint.Z >= endPoint.Z ? endPoint : startPoint;

        /// <summary>The id of the curve's reference level.</summary>
        public long levelID64 => Welvidor.RevitAPI.Element.ElemId.GetValue(mepCurve?.ReferenceLevel?.Id ?? element.LevelId);

        public MEPCurve mepCurve => element as MEPCurve;

        public Line line => (element.Location as LocationCurve)?.Curve as Line;

        public Line unboundLine => line == null ? null : Line.CreateUnbound(line.GetEndPoint(0), line.Direction);

        public XYZ startPoint => line?.GetEndPoint(0);

        public XYZ endPoint => line?.GetEndPoint(1);

        public override XYZ direction => line?.Direction;

        /// <summary>The direction of the curve's height: up for a horizontal curve, else perpendicular to it in the vertical plane.</summary>
        public override XYZ normal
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

        /// <summary>
        /// Where the curve's line, unbounded, meets the other curve's (the point on this line nearest the other's when they pass
        /// each other); null for parallel lines, which overlap when they lie on one line.
        /// </summary>
        public XYZ intersectionWith(CRevCurveElement other, ref bool isOverlapping)
        {
            isOverlapping = false;
            if (line == null || other?.line == null)
                return null;
            XYZ p1 = startPoint, d1 = direction, p2 = other.startPoint, d2 = other.direction;
            XYZ between = p2 - p1;
            double cross = d1.CrossProduct(d2).GetLength();
            if (cross < 1e-9)
            {
                isOverlapping = between.CrossProduct(d1).GetLength() < 1e-6;
                return null;
            }
            double b = d1.DotProduct(d2);
            double t = (between.DotProduct(d1) - b * between.DotProduct(d2)) / (1 - b * b);
            return p1 + d1 * t;
        }

        /// <summary>Turns the curve about its axis so that its cross section stands as the connector's does (a half turn counts as none).</summary>
        public void rotateNormal(CRevConnector target) => rotateNormalTo(target?.connector.CoordinateSystem.BasisY);

        /// <summary>Turns the curve about its axis so that its cross section stands as the other curve's does.</summary>
        public void rotateNormal(CRevCurveElement other) => rotateNormalTo(other?.endConnectors.connectorAt(0)?.connector.CoordinateSystem.BasisY);

        private void rotateNormalTo(XYZ targetUp)
        {
            XYZ axis = direction;
            XYZ ownUp = endConnectors.connectorAt(0)?.connector.CoordinateSystem.BasisY;
            if (axis == null || ownUp == null || targetUp == null)
                return;
            XYZ from = ownUp - axis * ownUp.DotProduct(axis);
            XYZ to = targetUp - axis * targetUp.DotProduct(axis);
            if (from.GetLength() < 1e-9 || to.GetLength() < 1e-9)
                return;
            double angle = Math.Atan2(axis.DotProduct(from.CrossProduct(to)), from.DotProduct(to));
            if (angle > Math.PI / 2) angle -= Math.PI;
            else if (angle < -Math.PI / 2) angle += Math.PI;
            if (Math.Abs(angle) < 1e-9)
                return;
            ElementTransformUtils.RotateElement(element.Document, element.Id, Line.CreateUnbound(startPoint, axis), angle);
        }

        public double length_mm => ToMM(length);

        /// <summary>The curve's size in millimetres, as the routing and branch tools read it (size keeps internal units).</summary>
        public DimensionData dimensions => size.Converted(UnitTypeId.Feet, UnitTypeId.Millimeters);

        public double diameter_mm
        {
            get => ToMM(mepCurve?.Diameter ?? 0);
            set { if (mepCurve != null) mepCurve.Diameter = UnitUtils.ConvertToInternalUnits(value, UnitTypeId.Millimeters); }
        }

        public double width_mm
        {
            get => ToMM(mepCurve?.Width ?? 0);
            set { if (mepCurve != null) mepCurve.Width = UnitUtils.ConvertToInternalUnits(value, UnitTypeId.Millimeters); }
        }

        public double height_mm
        {
            get => ToMM(mepCurve?.Height ?? 0);
            set { if (mepCurve != null) mepCurve.Height = UnitUtils.ConvertToInternalUnits(value, UnitTypeId.Millimeters); }
        }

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
        public CRevProductElement connectWithElbow(CRevCurveElement other)
        {
            var (a, b) = NearestEnds(other);
            return Product(a == null ? null : element.Document.Create.NewElbowFitting(a.connector, b.connector));
        }

        /// <summary>Joins two curves of different size with a transition.</summary>
        public CRevProductElement connectWithTransition(CRevCurveElement other)
        {
            var (a, b) = NearestEnds(other);
            return Product(a == null ? null : element.Document.Create.NewTransitionFitting(a.connector, b.connector));
        }

        /// <summary>Joins the branch curve's end nearest to this curve onto this curve's side with a tap.</summary>
        public CRevProductElement connectWithTap(CRevCurveElement branch)
        {
            var end = branch.endConnectors.Where(c => !c.isConnected).OrderBy(c => projectOf(c.origin)?.DistanceTo(c.origin) ?? double.MaxValue).FirstOrDefault();
            return Product(end == null ? null : element.Document.Create.NewTakeoffFitting(end.connector, mepCurve));
        }

        /// <summary>Joins this curve, as the branch, between the two main connectors with a tee.</summary>
        public CRevProductElement connectWithLateralTee(CRevConnector main1, CRevConnector main2)
        {
            if (main1 == null || main2 == null) return null;
            var mid = (main1.origin + main2.origin) / 2;
            var end = endConnectors.Where(c => !c.isConnected).OrderBy(c => c.origin.DistanceTo(mid)).FirstOrDefault();
            return Product(end == null ? null : element.Document.Create.NewTeeFitting(main1.connector, main2.connector, end.connector));
        }

        /// <summary>The name of the curve's insulation type, or null when it has none.</summary>
        public string iSerie
        {
            get
            {
                var doc = element.Document;
                foreach (var id in InsulationLiningBase.GetInsulationIds(doc, element.Id))
                    if (doc.GetElement(id) is InsulationLiningBase insulation && (insulation is DuctInsulation || insulation is Autodesk.Revit.DB.Plumbing.PipeInsulation))
                        return doc.GetElement(insulation.GetTypeId())?.Name;
                return null;
            }
        }

        public CRevConnectorSet connectors => endConnectors;

        /// <summary>Turns a curve about its own axis by the angle (radians).</summary>
        public bool locationRotate(double angle)
        {
            var l = line;
            return l != null && element.Location.Rotate(Line.CreateUnbound(l.GetEndPoint(0), l.Direction), angle);
        }

        /// <summary>Copies the other element's values into the parameters that both have and that this one may set.</summary>
        public void inheritParameters(CRevElement other) => new CRevProductElement(element).inheritParameters(other);

        /// <summary>A new duct, pipe, cable tray or conduit of the type between two points, on the level (the type's first level when none is given).</summary>
        public static CRevCurveElement createNewCurve(Element curveType, ElementId levelId, ElementId systemTypeId, XYZ start, XYZ end)
        {
            var doc = curveType.Document;
            if (levelId == null || levelId == ElementId.InvalidElementId)
                levelId = new FilteredElementCollector(doc).OfClass(typeof(Level)).Cast<Level>().OrderBy(l => Math.Abs(l.Elevation - Math.Min(start.Z, end.Z))).FirstOrDefault()?.Id ?? ElementId.InvalidElementId;
            MEPCurve curve;
            switch (curveType)
            {
                case Autodesk.Revit.DB.Plumbing.PipeType _: curve = Autodesk.Revit.DB.Plumbing.Pipe.Create(doc, systemTypeId, curveType.Id, levelId, start, end); break;
                case DuctType _: curve = Duct.Create(doc, systemTypeId, curveType.Id, levelId, start, end); break;
                default:
                    var category = curveType.Category?.Id.Value;
                    if (category == (long)BuiltInCategory.OST_CableTray) curve = CableTray.Create(doc, curveType.Id, start, end, levelId);
                    else if (category == (long)BuiltInCategory.OST_Conduit) curve = Conduit.Create(doc, curveType.Id, start, end, levelId);
                    else return null;
                    break;
            }
            return curve == null ? null : new CRevCurveElement(curve);
        }

        /// <summary>
        /// Breaks the curve at the point: this curve keeps its start up to the point, a new curve of the same type runs on to
        /// the end and takes over the end's joint. Gives the two connectors that meet at the point.
        /// </summary>
        public List<CRevConnector> split(XYZ point)
        {
            var l = line;
            var at = projectOf(point);
            if (l == null || at == null || at.DistanceTo(l.GetEndPoint(0)) < 1e-6 || at.DistanceTo(l.GetEndPoint(1)) < 1e-6) return new List<CRevConnector>();
            var end = l.GetEndPoint(1);
            var endConnector = endConnectors.nearestConnector(end);
            var joined = endConnector?.neighbour();
            endConnector?.disconnect();
            var piece = createNewCurve(element.Document.GetElement(element.GetTypeId()), element.LevelId, mepCurve?.MEPSystem?.GetTypeId(), at, end);
            if (piece == null) return new List<CRevConnector>();
            piece.inheritParameters(this);
            ((LocationCurve)element.Location).Curve = Line.CreateBound(l.GetEndPoint(0), at);
            endConnector?.moveTo(at);
            if (joined != null) piece.endConnectors.nearestConnector(end)?.connector.ConnectTo(joined.connector);
            return new List<CRevConnector> { endConnectors.nearestConnector(at), piece.endConnectors.nearestConnector(at) };
        }

        private static CRevProductElement Product(FamilyInstance fitting) => fitting == null ? null : new CRevProductElement(fitting);

        /// <summary>Joins the two curves' nearest ends directly: this curve's end is drawn onto the other's, closing a gap.</summary>
        public bool join(CRevCurveElement other)
        {
            var (a, b) = NearestEnds(other);
            if (a == null) return false;
            var l = line;
            if (l != null && a.origin.DistanceTo(b.origin) > 1e-6)
            {
                bool atStart = l.GetEndPoint(0).DistanceTo(a.origin) < l.GetEndPoint(1).DistanceTo(a.origin);
                ((LocationCurve)element.Location).Curve = atStart ? Line.CreateBound(b.origin, l.GetEndPoint(1)) : Line.CreateBound(l.GetEndPoint(0), b.origin);
                a.moveTo(b.origin);
            }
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
