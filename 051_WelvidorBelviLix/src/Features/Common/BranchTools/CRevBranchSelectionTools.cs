using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Welvidor.BelviLix.Interop;
using Welvidor.BelviLix.ViewModels;

namespace Welvidor.BelviLix.Features.Common.BranchTools
{
    /// <summary>
    /// Picks branches and main segments of duct, pipe, cable tray and conduit networks for the branch tools.
    /// A branch is the network behind a picked segment; it starts at the connector, nearest the pick, that
    /// leads through fittings with two connectors to the main segment (a tee, or a curve that a tap sits on).
    /// </summary>
    public static class CRevBranchSelectionTools
    {
        /// <summary>Distance (feet) within which a main segment is found at an offset point.</summary>
        const double searchTolerance = 0.5;

        /// <summary>Whether a mouse button is held while picking.</summary>
        public static bool isMouseDown { get; private set; }

        /// <summary>The last mouse position while picking.</summary>
        public static System.Drawing.Point mousePosition { get; private set; }

        public static void PickMouseDownEventHandler(object sender, MouseEventArgs e) { isMouseDown = true; mousePosition = e.Location; }

        public static void PickMouseUpEventHandler(object sender, MouseEventArgs e) { isMouseDown = false; mousePosition = e.Location; }

        public static void PickMouseMoveEventHandler(object sender, MouseEventArgs e) { mousePosition = e.Location; }

        /// <summary>
        /// Lets the user pick branches until ESC and returns the element ids of each branch. For each branch the
        /// lists get its start connector, the elements from it to the trunk, the trunk segments beside them and
        /// the point on the trunk.
        /// </summary>
        public static List<List<ElementId>> SelectMultipleBranches(UIDocument uiDocument, CRevElementFilter filter,
            ref List<Connector> startConnectorsOfBranches, ref List<List<ElementId>> elementIdsFromBranchesToTrunks,
            ref List<List<ElementId>> oldMainSegmentIds, ref List<XYZ> pointsOnMainSegments,
            ref bool hasDuplicatedElementBetweenBranches, List<BuiltInCategory> acceptableCategories, string selectionText)
        {
            var branches = new List<List<ElementId>>();
            startConnectorsOfBranches = new List<Connector>();
            elementIdsFromBranchesToTrunks = new List<List<ElementId>>();
            oldMainSegmentIds = new List<List<ElementId>>();
            pointsOnMainSegments = new List<XYZ>();
            hasDuplicatedElementBetweenBranches = false;
            Document doc = uiDocument.Document;
            while (true)
            {
                Reference picked;
                try { picked = uiDocument.Selection.PickObject(ObjectType.Element, filter, selectionText); }
                catch (Autodesk.Revit.Exceptions.OperationCanceledException) { if (branches.Count == 0) throw; break; }
                Element element = doc.GetElement(picked);
                if (element == null || !acceptableCategories.Any(c => element.Category != null && element.Category.Id.IntegerValue == (int)c))
                    continue;
                XYZ pickPoint = picked.GlobalPoint ?? (element.Location as LocationCurve)?.Curve.GetEndPoint(0);
                Connector toTrunk = connectors(element).Where(c => c.IsConnected)
                    .OrderBy(c => pickPoint == null ? 0 : c.Origin.DistanceTo(pickPoint)).FirstOrDefault();
                if (toTrunk == null)
                    continue;
                // walk towards the trunk through fittings with two connectors
                var path = new List<ElementId>();
                Connector start = toTrunk;
                Connector trunkSide = linked(start);
                var seen = new HashSet<int> { element.Id.IntegerValue };
                while (trunkSide != null && !(trunkSide.Owner is MEPCurve) && connectors(trunkSide.Owner).Count == 2
                       && seen.Add(trunkSide.Owner.Id.IntegerValue))
                {
                    Connector other = connectors(trunkSide.Owner).First(c => c != trunkSide);
                    Connector next = linked(other);
                    if (next == null)
                        break;
                    start = other;
                    trunkSide = next;
                }
                if (trunkSide == null)
                    continue;
                List<ElementId> onMain;
                List<ElementId> toConnect;
                XYZ point = GetPointOnMainSegment(doc, new CRevConnector(start), out onMain, out toConnect);
                path.AddRange(onMain);
                // the branch: all that is reached from its start without crossing the trunk side
                var branch = new List<ElementId>();
                var blocked = new HashSet<int>(onMain.Select(id => id.IntegerValue));
                blocked.Add(trunkSide.Owner.Id.IntegerValue);
                var stack = new Stack<Element>();
                stack.Push(start.Owner);
                var visited = new HashSet<int>();
                while (stack.Count > 0)
                {
                    Element e = stack.Pop();
                    if (blocked.Contains(e.Id.IntegerValue) || !visited.Add(e.Id.IntegerValue))
                        continue;
                    branch.Add(e.Id);
                    foreach (Connector c in connectors(e))
                    {
                        Connector l = linked(c);
                        if (l != null)
                            stack.Push(l.Owner);
                    }
                }
                var known = new HashSet<int>(branches.SelectMany(b => b).Select(id => id.IntegerValue));
                if (branch.Any(id => known.Contains(id.IntegerValue)))
                    hasDuplicatedElementBetweenBranches = true;
                branches.Add(branch);
                startConnectorsOfBranches.Add(start);
                elementIdsFromBranchesToTrunks.Add(path);
                oldMainSegmentIds.Add(toConnect);
                pointsOnMainSegments.Add(point);
            }
            return branches;
        }

        /// <summary>
        /// Finds where the branch that starts at the given connector meets the trunk. A tee there is returned in
        /// the first list (it goes with the branch), the trunk segments on its other connectors in the second
        /// (they are joined again); a tap on a curve leaves both empty. Returns the point on the trunk.
        /// </summary>
        public static XYZ GetPointOnMainSegment(Document document, CRevConnector startConnector,
            out List<ElementId> elementIdsOnMainSegment, out List<ElementId> mainSegmentsToConnect)
        {
            elementIdsOnMainSegment = new List<ElementId>();
            mainSegmentsToConnect = new List<ElementId>();
            Connector start = startConnector.connector;
            Connector trunkSide = linked(start);
            if (trunkSide == null)
                return start.Origin;
            if (trunkSide.Owner is MEPCurve trunkCurve)
            {
                Curve curve = (trunkCurve.Location as LocationCurve)?.Curve;
                return curve != null ? curve.Project(start.Origin).XYZPoint : start.Origin;
            }
            elementIdsOnMainSegment.Add(trunkSide.Owner.Id);
            foreach (Connector c in connectors(trunkSide.Owner))
            {
                Connector l = c == trunkSide ? null : linked(c);
                if (l != null)
                    mainSegmentsToConnect.Add(l.Owner.Id);
            }
            return (trunkSide.Owner.Location as LocationPoint)?.Point ?? trunkSide.Origin;
        }

        /// <summary>
        /// Lets the user pick main segments until ESC; each comes with the point on it nearest the pick.
        /// </summary>
        public static IList<KeyValuePair<ElementId, XYZ>> SelectMultipleMainSegments(UIDocument uiDocument, CRevElementFilter filter,
            List<XYZ> pointOnBranches, List<MEPSystemClassification> systemClassifications, CopyBranchData copyBranchData)
        {
            var result = new List<KeyValuePair<ElementId, XYZ>>();
            Document doc = uiDocument.Document;
            while (true)
            {
                Reference picked;
                try { picked = uiDocument.Selection.PickObject(ObjectType.Element, filter); }
                catch (Autodesk.Revit.Exceptions.OperationCanceledException) { break; }
                Curve curve = ((doc.GetElement(picked) as MEPCurve)?.Location as LocationCurve)?.Curve;
                if (curve == null)
                    continue;
                XYZ near = picked.GlobalPoint ?? (result.Count < pointOnBranches.Count ? pointOnBranches[result.Count] : curve.GetEndPoint(0));
                result.Add(new KeyValuePair<ElementId, XYZ>(picked.ElementId, curve.Project(near).XYZPoint));
            }
            return result.Count == 0 ? null : result;
        }

        /// <summary>
        /// For each offset, finds the main segment of each branch at its trunk point moved by the offset: a curve
        /// the filter accepts, of the branch's system type where one is given, within the search tolerance. With
        /// isFreePoint an offset point where none lies is kept in freePoints (trunk point, offset point).
        /// </summary>
        public static Dictionary<XYZ, IList<KeyValuePair<ElementId, XYZ>>> SearchAllMainSegmentsByOffsetValue(UIDocument uiDocument,
            CRevElementFilter filter, List<XYZ> pointsOnMainSegments, List<Connector> startConnectorsOfBranches, List<XYZ> offsetValues,
            List<MEPSystemType> systemTypes, CopyBranchData copyBranchData, bool isFreePoint, out List<KeyValuePair<XYZ, XYZ>> freePoints)
        {
            freePoints = new List<KeyValuePair<XYZ, XYZ>>();
            var result = new Dictionary<XYZ, IList<KeyValuePair<ElementId, XYZ>>>();
            Document doc = uiDocument.Document;
            List<MEPCurve> curves = new FilteredElementCollector(doc).OfClass(typeof(MEPCurve)).Cast<MEPCurve>()
                .Where(c => filter == null || filter.AllowElement(c)).ToList();
            foreach (XYZ offset in offsetValues)
            {
                var found = new List<KeyValuePair<ElementId, XYZ>>();
                for (int i = 0; i < pointsOnMainSegments.Count; i++)
                {
                    XYZ target = pointsOnMainSegments[i] + offset;
                    MEPSystemType systemType = i < systemTypes.Count ? systemTypes[i] : null;
                    var best = curves
                        .Where(c => systemType == null || c.MEPSystem?.GetTypeId() == systemType.Id)
                        .Select(c => new { c, hit = ((c.Location as LocationCurve)?.Curve)?.Project(target) })
                        .Where(x => x.hit != null && x.hit.Distance <= searchTolerance)
                        .OrderBy(x => x.hit.Distance).FirstOrDefault();
                    if (best != null)
                        found.Add(new KeyValuePair<ElementId, XYZ>(best.c.Id, best.hit.XYZPoint));
                    else if (isFreePoint)
                        freePoints.Add(new KeyValuePair<XYZ, XYZ>(pointsOnMainSegments[i], target));
                }
                if (found.Count > 0)
                    result[offset] = found;
            }
            return result;
        }

        /// <summary>
        /// The points where two lines in space come nearest: returns the one on the first line and gives the one on
        /// the second through the out argument. Parallel lines return null.
        /// </summary>
        public static XYZ CalculateIntersectedPointIn3DSpace(XYZ direction1, XYZ point1, XYZ direction2, XYZ point2, out XYZ pointOnLine2)
        {
            pointOnLine2 = null;
            XYZ w = point1 - point2;
            double a = direction1.DotProduct(direction1), b = direction1.DotProduct(direction2), c = direction2.DotProduct(direction2);
            double d = direction1.DotProduct(w), e = direction2.DotProduct(w);
            double denominator = a * c - b * b;
            if (Math.Abs(denominator) < 1e-12)
                return null;
            double s = (b * e - c * d) / denominator, t = (a * e - b * d) / denominator;
            pointOnLine2 = point2 + direction2 * t;
            return point1 + direction1 * s;
        }

        static List<Connector> connectors(Element element)
        {
            ConnectorManager manager = (element as MEPCurve)?.ConnectorManager ?? (element as FamilyInstance)?.MEPModel?.ConnectorManager;
            return manager == null ? new List<Connector>() : manager.Connectors.Cast<Connector>().ToList();
        }

        static Connector linked(Connector connector) =>
            connector.AllRefs.Cast<Connector>().FirstOrDefault(c => c.Owner != null && !(c.Owner is MEPSystem) && c.Owner.Id != connector.Owner.Id);
    }
}
