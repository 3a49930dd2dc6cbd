// BelviLix element and calculation layer (Welvidor.BelviLix): the rigid pipes and fittings that lead to a device, and their replacement by one flexible pipe.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The network from a device's connector: the pipes and fittings met one after the other
    /// until an element the search may not cross (or the depth limit), which the flexible pipe
    /// is joined to in their place.
    /// </summary>
    public class CRevRigidToFlex
    {
        private CRevConnector m_deviceConnector;
        private CRevConnector m_endConnector;
        private FlexPipe m_flexPipe;

        private CRevRigidToFlex()
        {
        }

        /// <summary>The network's elements, from the device on.</summary>
        public List<CRevDetailedElement> revElements { get; } = new List<CRevDetailedElement>();

        /// <summary>
        /// Walks from the device connector through the elements allowed, at most maxDepth of them;
        /// false when no element is met. The connector the walk ends at (on the first element not
        /// crossed) is where the flexible pipe will end.
        /// </summary>
        public static bool getSplitingNetwork(CRevConnector deviceConnector, Func<Element, bool> allowed, int maxDepth, ref CRevRigidToFlex network)
        {
            var result = new CRevRigidToFlex { m_deviceConnector = deviceConnector };
            var next = deviceConnector.neighbour();
            while (next != null && result.revElements.Count < maxDepth && allowed(next.owner))
            {
                var element = CRevElementFactory.instance.createDetailedElement(next.owner);
                result.revElements.Add(element);
                var entered = next;
                var exit = element.endConnectors.FirstOrDefault(c => c.id != entered.id && c.neighbour() != null);
                result.m_endConnector = exit?.neighbour();
                next = result.m_endConnector;
            }
            if (!result.revElements.Any() || result.m_endConnector == null)
                return false;
            network = result;
            return true;
        }

        /// <summary>The points the flexible pipe runs through: the device's connector, the network's bends, the end connector.</summary>
        private List<XYZ> routePoints()
        {
            var points = new List<XYZ> { m_deviceConnector.origin };
            foreach (var element in revElements.Where(e => !(e is CRevCurveElement)))
                points.Add((element.element.Location as LocationPoint)?.Point ?? element.endConnectors.connectorAt(0).origin);
            points.Add(m_endConnector.origin);
            return points.Where((p, i) => i == 0 || !p.IsAlmostEqualTo(points[i - 1])).ToList();
        }

        /// <summary>
        /// The curve the flexible pipe would take: a spline through the route points, with a
        /// straight lead of leadLength_mm (at most a third of each end segment) out of both ends
        /// along the connectors; pointsPerSegment is how many points each straight part of the
        /// route is sampled with.
        /// </summary>
        public Curve calculateFlexCurveForNetwork(CRevCurveType flexType, int pointsPerSegment, double leadLength_mm)
        {
            var route = routePoints();
            double lead = UnitUtils.ConvertToInternalUnits(leadLength_mm, UnitTypeId.Millimeters);
            var points = new List<XYZ> { route[0] };
            var startDirection = m_deviceConnector.connector.CoordinateSystem.BasisZ;
            points.Add(route[0] + startDirection.Multiply(Math.Min(lead, route[0].DistanceTo(route[1]) / 3)));
            for (int i = 1; i < route.Count - 1; i++)
                points.Add(route[i]);
            var endDirection = m_endConnector.connector.CoordinateSystem.BasisZ;
            var last = route[route.Count - 1];
            points.Add(last + endDirection.Multiply(Math.Min(lead, last.DistanceTo(route[route.Count - 2]) / 3)));
            points.Add(last);
            var sampled = new List<XYZ>();
            for (int i = 0; i + 1 < points.Count; i++)
                for (int k = 0; k < Math.Max(1, pointsPerSegment); k++)
                    sampled.Add(points[i] + (points[i + 1] - points[i]).Multiply(k / (double)Math.Max(1, pointsPerSegment)));
            sampled.Add(last);
            return HermiteSpline.Create(sampled, false);
        }

        /// <summary>
        /// Makes the flexible pipe of the type along the network's curve (in the device's system
        /// and on the network's level), with the chosen length kept on it; the elements it made.
        /// </summary>
        public List<CRevDetailedElement> convertToFlex(CRevCurveType flexType, int pointsPerSegment, double leadLength_mm, double length_mm, ref CRevOperationResult results)
        {
            var created = new List<CRevDetailedElement>();
            var curve = calculateFlexCurveForNetwork(flexType, pointsPerSegment, leadLength_mm) as HermiteSpline;
            var document = m_deviceConnector.owner.Document;
            var firstPipe = revElements.OfType<CRevCurveElement>().FirstOrDefault();
            var systemTypeId = firstPipe?.element.get_Parameter(BuiltInParameter.RBS_PIPING_SYSTEM_TYPE_PARAM)?.AsElementId() ?? ElementId.InvalidElementId;
            var levelId = firstPipe?.mepCurve?.ReferenceLevel?.Id ?? m_deviceConnector.owner.LevelId;
            m_flexPipe = FlexPipe.Create(document, systemTypeId, flexType.Id, levelId, curve.ControlPoints);
            if (m_flexPipe == null)
            {
                results.addResultMessage("The flexible pipe could not be created.", -1, CRevResultMessage.ResultType.error);
                return created;
            }
            created.Add(new CRevCurveElement(m_flexPipe));
            return created;
        }

        /// <summary>Deletes the network's elements and joins the flexible pipe to the device and to the element the network ended at.</summary>
        public void deleteFromDocument()
        {
            var document = m_deviceConnector.owner.Document;
            document.Delete(revElements.Select(e => e.element.Id).ToList());
            revElements.Clear();
            if (m_flexPipe == null)
                return;
            var ends = new CRevElement(m_flexPipe).endConnectors;
            ends.OrderBy(c => c.origin.DistanceTo(m_deviceConnector.origin)).First().connector.ConnectTo(m_deviceConnector.connector);
            ends.OrderBy(c => c.origin.DistanceTo(m_endConnector.origin)).First().connector.ConnectTo(m_endConnector.connector);
        }
    }
}
