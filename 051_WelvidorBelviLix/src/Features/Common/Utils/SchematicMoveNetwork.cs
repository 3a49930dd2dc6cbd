/*
 * Builds a network of schematic parts around one picked element in the active Revit view, marks
 * each part as moved, adjusted or held, and later checks and reconnects the parts after a move.
 * GetNetwork must run first. It gathers the movable elements in the view and picks a reference
 * line. It then walks intersections depth-first through GetConnectedElements, attaches leftover
 * symbols through GetMissingSymbols and GetSymbolData, marks loose ends and sets the reference.
 * The parts list, handledElementIds and ignoredElemIds build up over the instance's lifetime and
 * are never cleared. CheckPermissions, ValidateMovement and Reconnect then work on status-filtered
 * views of those parts.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Document;
using Welvidor.RevitAPI.Element;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Welvidor.BelviLix.Features.Common.Utils
{
    public class SchematicMoveNetwork
    {
        /// <summary>
        /// Ids already visited by GetConnectedElements, including intersected elements that can't
        /// be moved. Each element is walked at most once per instance, which ends the recursion
        /// when lines form loops.
        /// </summary>
        private readonly HashSet<ElementId> handledElementIds;
        /// <summary>
        /// Holds one SchematicPart per element id, kept unique by GetOrCreatePart. Status changes
        /// and connections made through different paths therefore land on the same object.
        /// </summary>
        private readonly List<SchematicPart> parts;

        /// <summary>
        /// Part of the element passed to GetNetwork, forced to ScMove; it stays null until
        /// GetNetwork has run, and IsReference reads it without a null check.
        /// </summary>
        private SchematicPart referencePart;
        /// <summary>
        /// Line of the picked element or, when that element has none, the first line met among
        /// intersected elements during the walk. Its direction decides which connected lines move
        /// along rather than adjust.
        /// </summary>
        private Line referenceLine;
        /// <summary>
        /// Movable-category instances in the active view, minus filled regions and ignored ids; set
        /// by GetNetwork and used as the search set for line elements.
        /// </summary>
        private List<Element> elementsInView;
        /// <summary>
        /// Subset of elementsInView that are lines; symbols are only tested against these, and
        /// validation checks connections against them.
        /// </summary>
        private List<Element> linesInView;
        /// <summary>
        /// Added to by every GetNetwork call that passes ids and never emptied, so ids from earlier
        /// calls keep being excluded.
        /// </summary>
        private readonly List<ElementId> ignoredElemIds;

        public SchematicMoveNetwork(UIApplication uiApp)
        {
            parts = new List<SchematicPart>();
            handledElementIds = new HashSet<ElementId>();

            UiApplication = uiApp;
            referencePart = null;
            referenceLine = null;
            elementsInView = null;
            linesInView = null;
            ReferenceParallelToX = false;
            ReferenceParallelToY = false;
            ignoredElemIds = new List<ElementId>();
        }

        public UIApplication UiApplication { get; private set; }
        /// <summary>
        /// Set when the reference line is parallel to world X or Y within 0.01; Reconnect then
        /// turns off symbol rotation and MoveVectorForSymbolReference drops one component.
        /// </summary>
        public bool ReferenceParallelToX { get; private set; }
        public bool ReferenceParallelToY { get; private set; }

        /// <summary>
        /// Each of these properties filters parts again on every access and returns a new list; the
        /// list is a copy but the SchematicPart objects in it are shared with the network.
        /// </summary>
        public List<SchematicPart> SymbolParts => parts.Where(part => part.IsSymbol).ToList();

        /// <summary>
        /// Non-symbol parts marked ScMove; Reconnect and the first stage of ValidateMovement
        /// iterate these.
        /// </summary>
        public List<SchematicPart> MovingLineParts => parts.Where(part => part.MoveStatus == SchematicMoveStatus.ScMove && !part.IsSymbol).ToList();

        /// <summary>
        /// Ids of MovingLineParts in the same order, built from a fresh filter on each access.
        /// </summary>
        public List<ElementId> MovingElemIds
        {
            get
            {
                List<ElementId> ids = new List<ElementId>();

                MovingLineParts.ForEach(movingPart =>
                {
                    ids.Add(movingPart.ElemID);
                });

                return ids;
            }
        }

        public List<SchematicPart> MovingSymbols => parts.Where(part => part.MoveStatus == SchematicMoveStatus.ScMove && part.IsSymbol).ToList();

        /// <summary>
        /// Lines marked ScAdjust, that is lines reached at an end from moved geometry that are not
        /// parallel to the reference and so have to be reshaped rather than moved.
        /// </summary>
        public List<SchematicPart> AdjustedParts => parts.Where(part => !part.IsSymbol && part.MoveStatus == SchematicMoveStatus.ScAdjust).ToList();

        /// <summary>
        /// Looks for part1's link to part2 and, only if that exists, returns part2's link back to
        /// part1. A one-sided link or a part failing PartIsValid gives null. Each connection's
        /// ConnectedPart is also checked with PartIsValid before its id is compared.
        /// </summary>
        public static SchematicConnection FindConnection(SchematicPart part1, SchematicPart part2)
        {
            SchematicConnection connection = null;

            if (SchematicMoveUtils.PartIsValid(part1) && SchematicMoveUtils.PartIsValid(part2))
            {
                connection = part1.Connections.Find(conn => { return SchematicMoveUtils.PartIsValid(conn.ConnectedPart) && conn.ConnectedPart.ElemID.Equals(part2.ElemID); });

                if (connection != null)
                {
                    connection = part2.Connections.Find(conn => { return SchematicMoveUtils.PartIsValid(conn.ConnectedPart) && conn.ConnectedPart.ElemID.Equals(part1.ElemID); });
                }
            }

            return connection;
        }

        /// <summary>
        /// True only when both parts hold a link to each other, as found by FindConnection.
        /// </summary>
        public static bool IsConnected(SchematicPart part1, SchematicPart part2)
        {
            return FindConnection(part1, part2) != null;
        }

        /// <summary>
        /// Returns false without touching any state when the picked element can't be moved. The
        /// steps run in order for these reasons: the view sets must exist before the walk searches
        /// them. The reference line must be known before parallel tests. GetMissingSymbols runs
        /// after the walk because it skips symbols that already have connection data. Loose ends
        /// are marked once all connections exist, and the reference is set last.
        /// </summary>
        public bool GetNetwork(Element element, List<ElementId> ignoredIds = null)
        {
            if (!SchematicPart.CanBeMoved(element))
            {
                return false;
            }

            if (ignoredIds != null)
            {
                ignoredElemIds.AddRange(ignoredIds);
            }

            View view = UiApplication.ActiveUIDocument.ActiveView;
            List<BuiltInCategory> schematicCategories = SchematicMoveUtils.SchematicMoveCategories();
            // Instances of the schematic move categories that are visible in the active view.
            List<Element> elements = Welvidor.RevitAPI.Element.ElementIter.ElementInstances(element.Document, schematicCategories, view.Id);

            // The second argument inverts the filter, so it passes every element except
            // FilledRegion instances.
            ElementClassFilter cf = new ElementClassFilter(typeof(FilledRegion), true);

            // Filter ignore elements
            elementsInView = elements.FindAll(el => cf.PassesFilter(el) && !ignoredElemIds.Contains(el.Id));

            linesInView = elementsInView.FindAll(elem => { return SchematicMoveUtils.IsLine(elem); });

            referenceLine = SchematicMoveUtils.GetLine(element);
            // When the picked element is a symbol, referenceLine is null here, and the walk later
            // takes the first intersected line as reference.
            referencePart = GetOrCreatePart(element);
            referencePart.MoveStatus = SchematicMoveStatus.ScMove;

            if (referenceLine != null)
            {
                ReferenceParallelToX = CRevGeomUtils.areParallelWithRevitTolerance(referenceLine.Direction, XYZ.BasisX, 0.01);
                ReferenceParallelToY = CRevGeomUtils.areParallelWithRevitTolerance(referenceLine.Direction, XYZ.BasisY, 0.01);
            }

            // lastLoop false so the picked element's neighbours are expanded in full.
            GetConnectedElements(element, false);
            GetMissingSymbols();
            MarkLooseEnds();
            SetReference();

            return true;
        }

        /// <summary>
        /// True when no part marked ScMove or ScAdjust lacks edit permission; held parts are not
        /// checked, and an empty network passes.
        /// </summary>
        public bool CheckPermissions()
        {
            return parts.Find(part => (part.MoveStatus == SchematicMoveStatus.ScMove || part.MoveStatus == SchematicMoveStatus.ScAdjust) && !part.PermissionToEdit) == null;
        }

        /// <summary>
        /// Depth-first walk from one element. With lastLoop false, intersected line parts are added
        /// to the network and recursed into. With lastLoop true, connections are recorded but the
        /// walk stops. A line not yet in the network then gets a throwaway part that is never added
        /// to parts. The lastLoop value passed on decides how far movement spreads: parallel lines
        /// keep expanding and adjusted lines stop one step later.
        /// </summary>
        public void GetConnectedElements(Element element, bool lastLoop)
        {
            if (element == null || !element.IsValidObject)
            {
                return;
            }

            if (handledElementIds.Contains(element.Id))
            {
                SchematicMoveUtils.DebugPrint("GetConnectedElements: Element already checked " + element.Id.GetValue().ToString());
                return;
            }

            // The id is recorded before the CanBeMoved test, so an unmovable element is also
            // skipped on any later visit.
            handledElementIds.Add(element.Id);

            if (!SchematicPart.CanBeMoved(element))
            {
                return;
            }

            Line line = SchematicMoveUtils.GetLine(element);
            SchematicPart elementPart = GetOrCreatePart(element);
            SchematicMoveUtils.DebugPrint("GetConnectedElements: Searching intersecting elements for " + element.Id.GetValue().ToString() + ", lastloop " + lastLoop.ToString());

            List<Tuple<ElementId, List<XYZ>>> intersectionPoints = null;
            List<Element> elements = elementsInView;

            // Symbols are searched only against lines and get a list to collect intersection
            // points; for lines the point list stays null.
            if (elementPart.IsSymbol)
            {
                // We check symbol elements only on lines. This is because other symbols are likely mounted on rooms
                // and we shouldn't make additional symbol checks. Otherwise we just simply have overlapping symbols
                // and they shouldn't to be adjusted.
                intersectionPoints = new List<Tuple<ElementId, List<XYZ>>>();
                elements = linesInView;
            }

            List<Element> intersElems = CRevElementIter.getIntersectedElements(element, elements, UiApplication.ActiveUIDocument.ActiveView.Id, intersectionPoints);

            if (elementPart.IsSymbol)
            {
                // Fallback for a symbol whose only hit is itself or nothing. It looks up elements
                // of the schematic categories at the symbol's location point and drops ignored
                // ids. It then records that point as the intersection point for each one, so
                // GetSymbolData can later tell whether it sits on a line end.
                if (intersElems == null || intersElems.Count == 0 || (intersElems.Count == 1 && intersElems[0].Id.Equals(element.Id)))
                {
                    if (elementPart.ApiElement.Location is LocationPoint locPoint)
                    {
                        List<BuiltInCategory> schematicCategories = SchematicMoveUtils.SchematicMoveCategories();
                        intersElems = CRevElementIter.getIntersectedElements(elementPart.OwnerDocument, locPoint.Point, schematicCategories, elementPart.OwnerDocument.ActiveView.Id);

                        RemoveIgnoredIds(intersElems);

                        List<XYZ> pointList = new List<XYZ>();
                        pointList.Add(locPoint.Point);
                        intersElems.ForEach(el =>
                        {
                            intersectionPoints.Add(new Tuple<ElementId, List<XYZ>>(el.Id, pointList));
                        });
                    }
                }
            }

            if (intersElems != null && intersElems.Count > 0)
            {
                SchematicMoveUtils.DebugPrint(element.Id.GetValue().ToString() + " GetConnectedElements: elements found: " + intersElems.Count.ToString());

                // The location-point lookup may return non-lines, so symbols keep only lines.
                if (elementPart.IsSymbol)
                {
                    intersElems = intersElems.FindAll(el => { return SchematicMoveUtils.IsLine(el); });
                }

                // Reference fallback when the picked element had no line: the first intersected
                // line found sets the reference and the X/Y flags.
                if (referenceLine == null)
                {
                    foreach (Element intElem in intersElems)
                    {
                        Line refLine = SchematicMoveUtils.GetLine(intElem);

                        if (refLine != null)
                        {
                            referenceLine = refLine;
                            ReferenceParallelToX = CRevGeomUtils.areParallelWithRevitTolerance(referenceLine.Direction, XYZ.BasisX, 0.01);
                            ReferenceParallelToY = CRevGeomUtils.areParallelWithRevitTolerance(referenceLine.Direction, XYZ.BasisY, 0.01);
                            break;
                        }
                    }
                }

                foreach (Element intElem in intersElems)
                {
                    // Unmovable intersected elements are marked handled so no later branch
                    // processes them.
                    if (!SchematicPart.CanBeMoved(intElem))
                    {
                        if (intElem != null)
                        {
                            handledElementIds.Add(intElem.Id);
                        }
                    }
                    else if (!intElem.Id.Equals(element.Id))
                    {
                        SchematicMoveUtils.DebugPrint("GetConnectedElements: Element " + element.Id.GetValue().ToString() + " intersects " + intElem.Id.GetValue().ToString());
                        Line intLine = SchematicMoveUtils.GetLine(intElem);

                        // Defaults treat any contact involving a non-line as an end contact. For
                        // two lines, the two end indices from GetIntersectionEndPoints decide
                        // whether the crossing lies at an end of either line. Lines that cross
                        // mid-span on both are not linked.
                        int indexApi = -1;
                        int indexExtremeFlags = -1;
                        bool isLineEnd = true;

                        if (intLine != null && line != null)
                        {
                            SchematicMoveUtils.GetIntersectionEndPoints(line, intLine, out indexExtremeFlags, out indexApi);
                            isLineEnd = SchematicConnection.IsLineEnd(indexExtremeFlags) || SchematicConnection.IsLineEnd(indexApi);
                        }

                        if (isLineEnd)
                        {
                            SchematicPart intPart = null;

                            // On the last loop a line not yet in the network gets only a temporary
                            // part, enough for the connections below; elements without a line are
                            // stored so they aren't handled again.
                            if (lastLoop)
                            {
                                intPart = GetPart(intElem.Id);

                                if (intPart == null)
                                {
                                    if (intLine == null)
                                    {
                                        // This may be some part which doesn't have an element. Let's keep the element instance stored so that
                                        // it won't be handled again.
                                        intPart = GetOrCreatePart(intElem);
                                    }
                                    else
                                    {
                                        // This is needed to be able to check connections
                                        intPart = new SchematicPart(intElem);
                                    }
                                }
                            }
                            else
                            {
                                intPart = GetOrCreatePart(intElem);
                            }

                            // Links are made in both directions so FindConnection and IsConnected
                            // see the pair.
                            SchematicConnection conn1 = GetOrCreateConnection(ref elementPart, ref intPart);
                            SchematicConnection conn2 = GetOrCreateConnection(ref intPart, ref elementPart);

                            if (intLine != null)
                            {
                                // Each side of the link stores the end index of the intersection.
                                conn1.LineEndIndex = indexExtremeFlags;
                                conn2.LineEndIndex = indexApi;

                                if (!lastLoop)
                                {
                                    // Starts as lastLoop, which is false inside this branch, so
                                    // only the adjusted cases below limit the next recursion.
                                    bool handleIntersectedElement = lastLoop;

                                    // When the reference is a symbol, every line reached is
                                    // adjusted and its walk stops after one level.
                                    if (referencePart.IsSymbol)
                                    {
                                        intPart.MoveStatus = SchematicMoveStatus.ScAdjust;
                                        handleIntersectedElement = true;
                                    }
                                    else if (referenceLine != null && CRevGeomUtils.isParallel(intLine.Direction, referenceLine.Direction, 0.01))
                                    {
                                        SchematicMoveUtils.DebugPrint(string.Format("GetConnectedElements: Element {0} is parallel to {1}", element.Id.GetValue(), intElem.Id.GetValue()));
                                        // A line parallel to the reference moves along with it,
                                        // and the walk continues from it with lastLoop false.
                                        intPart.MoveStatus = SchematicMoveStatus.ScMove;
                                    }
                                    else
                                    {
                                        // A line already marked ScMove from another path is not
                                        // downgraded to ScAdjust.
                                        if (intPart.MoveStatus != SchematicMoveStatus.ScMove)
                                        {
                                            intPart.MoveStatus = SchematicMoveStatus.ScAdjust;
                                        }

                                        SchematicMoveUtils.DebugPrint(string.Format("GetConnectedElements: Element {0} ({1}) intersects {2}  ({3})", element.Id.GetValue(), indexExtremeFlags, intElem.Id.GetValue(), indexApi));
                                        handleIntersectedElement = true;
                                    }

                                    GetConnectedElements(intElem, handleIntersectedElement);
                                }
                            }
                            else // This is a symbol element. We shouldn't "adjust" other elements
                            {
                                SchematicMoveUtils.DebugPrint(string.Format("GetConnectedElements: Element {0} intersects symbol {1}", element.Id.GetValue(), intElem.Id.GetValue()));

                                // A symbol still held takes the status of the element it was
                                // reached from; a symbol that already has a status keeps it.
                                if (intPart.MoveStatus == SchematicMoveStatus.ScHold)
                                {
                                    intPart.MoveStatus = elementPart.MoveStatus;
                                }

                                if (!lastLoop)
                                {
                                    GetConnectedElements(intElem, lastLoop);
                                }
                            }
                        }
                    }

                    // Runs inside the loop after each intersected element. Line parts created in
                    // this pass are then found by GetPart in GetSymbolData; repeat passes reuse
                    // existing parts and links through the GetOrCreate methods.
                    if (elementPart.IsSymbol)
                    {
                        GetSymbolData(element, intersElems, intersectionPoints);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the first entry recorded for elemId and tests its points in order against line end
        /// 0, then end 1, with tolerance 0.1. It returns on the first match, with the matching end
        /// in endIndex. A null or empty list, a missing entry or no match returns false with
        /// endIndex -1.
        /// </summary>
        public bool IntersectionPointsOnEnd(ElementId elemId, List<Tuple<ElementId, List<XYZ>>> intersectionPoints, Line line, out int endIndex)
        {
            endIndex = -1;

            if (intersectionPoints != null && intersectionPoints.Count > 0)
            {
                Tuple<ElementId, List<XYZ>> pair = intersectionPoints.Find(data => { return data.Item1.Equals(elemId) && data.Item2 != null; });

                if (pair != null)
                {
                    List<XYZ> intPoints = pair.Item2;

                    if (intPoints != null && intPoints.Count > 0)
                    {
                        foreach (XYZ intPoint in intPoints)
                        {
                            if (CRevGeomUtils.isAlmostEqualPoint(line.GetEndPoint(0), intPoint, 0.1))
                            {
                                SchematicMoveUtils.DebugPrint(elemId?.ToString() + " IntersectionPointsOnEnd 0");
                                endIndex = 0;
                                return true;
                            }
                            else if (CRevGeomUtils.isAlmostEqualPoint(line.GetEndPoint(1), intPoint, 0.1))
                            {
                                SchematicMoveUtils.DebugPrint(elemId?.ToString() + " IntersectionPointsOnEnd 1");
                                endIndex = 1;
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        public SchematicPart GetPart(ElementId elemId)
        {
            // Linear search by element id; null when the element has no part.
            return parts?.Find(part => part.ElemID.Equals(elemId));
        }

        /// <summary>
        /// Returns null for a null element. Otherwise it returns the one stored part for the id,
        /// creating and adding it first if needed, so a single object holds all status and
        /// connections for that element.
        /// </summary>
        public SchematicPart GetOrCreatePart(Element elem)
        {
            SchematicPart part = null;

            if (elem != null)
            {
                part = GetPart(elem.Id);

                if (part == null)
                {
                    part = new SchematicPart(elem);
                    parts.Add(part);
                    part = GetPart(elem.Id);
                }
            }

            return part;
        }

        /// <summary>
        /// Null when elemId has no part or the part has no link to connectedElemId.
        /// </summary>
        public SchematicConnection GetConnection(ElementId elemId, ElementId connectedElemId)
        {
            SchematicPart part = GetPart(elemId);
            return part?.GetConnection(connectedElemId);
        }

        /// <summary>
        /// Returns null when either part fails PartIsValid; otherwise the part's own method finds
        /// or adds the link to connectedPart.
        /// </summary>
        public SchematicConnection GetOrCreateConnection(ref SchematicPart part, ref SchematicPart connectedPart)
        {
            SchematicConnection conn = null;

            if (SchematicMoveUtils.PartIsValid(part) && SchematicMoveUtils.PartIsValid(connectedPart))
            {
                conn = part.GetOrCreateConnection(ref connectedPart);
            }

            return conn;
        }

        /// <summary>
        /// Writes one trace line per part and one per connection. Each connection line shows the
        /// end index of the reverse link (-1 when absent), and for symbol neighbours the symbol's
        /// ratio and connection point vector.
        /// </summary>
        public void PrintNetwork()
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                foreach (var part in parts)
                {
                    MTrace.WriteLine(MTrace.Note, string.Format("Network Part {0}, Action: {1}, Symbol: {2}", part.Id64, part.MoveStatus, part.IsSymbol));

                    foreach (var conn1 in part.Connections)
                    {
                        SchematicConnection conn2 = conn1.ConnectedPart.GetConnection(part.ElemID);
                        int index = -1;

                        if (conn2 != null)
                        {
                            index = conn2.LineEndIndex;
                        }

                        string msg1 = conn1.ConnectedPart.Id64.ToString() + ", End index " + conn1.LineEndIndex;
                        string msg2 = "";

                        if (conn1.ConnectedPart.IsSymbol)
                        {
                            SchematicConnection conn3 = conn1.ConnectedPart.GetConnection(part.ElemID);
                            if (conn3 == null)
                            {
                                msg1 += ", No symbolToLineConn, ";
                            }
                            else if (conn3.ConnectionPointVector == null)
                            {
                                msg1 += ", No ConnectionPointVector";
                            }
                            else
                            {
                                msg1 += string.Format(", Ratio {0}, ConnecPoint ({1} {2})", conn3.LineRatioForSymbol, conn3.ConnectionPointVector.X, conn3.ConnectionPointVector.Y);
                            }
                        }

                        msg2 = string.Format(" -- Connected elem: (IsSymbol {0}, Status {1}, end index: {2})", conn1.ConnectedPart.IsSymbol, conn1.ConnectedPart.MoveStatus, index);
                        MTrace.WriteLine(MTrace.Note, " * Network connection " + msg1 + msg2);
                    }
                }
            }
        }

        /// <summary>
        /// Three stages, each run only if the previous one passed. Moved lines must keep a valid
        /// direction. Adjusted lines must keep both direction and connections against linesInView.
        /// Then every symbol part, whatever its status, must keep its connections. Empty sets pass.
        /// </summary>
        public bool ValidateMovement()
        {
            bool validationIsOk = MovingLineParts.Exists(part => !part.ValidateDirection()) == false;

            SchematicMoveUtils.DebugPrint("ValidateMovement: moved lines (direction) " + validationIsOk.ToString());

            if (validationIsOk)
            {
                View activeView = UiApplication.ActiveUIDocument.ActiveView;
                validationIsOk = AdjustedParts.Exists(part => !part.ValidateDirection() || !part.ValidateConnections(linesInView, activeView)) == false;

                SchematicMoveUtils.DebugPrint("ValidateMovement: adjusted lines  " + validationIsOk.ToString());

                if (validationIsOk)
                {
                    validationIsOk = SymbolParts.Find(part => !part.ValidateConnections(linesInView, activeView)) == null;
                    SchematicMoveUtils.DebugPrint("ValidateMovement: symbols " + validationIsOk.ToString());
                }
            }

            return validationIsOk;
        }

        /// <summary>
        /// Each valid moved line goes through four steps in turn: update line connections, update
        /// symbol connections at the ends, adjust loose ends, then update the remaining symbol
        /// connections. Regenerate after each step makes the next step read current geometry. The
        /// first failing step returns false at once; changes already made are left in the document.
        /// Lines adjusted because of moved symbols are handled last.
        /// </summary>
        public bool Reconnect()
        {
            Document doc = UiApplication.ActiveUIDocument.Document;

            foreach (SchematicPart linePart in MovingLineParts)
            {
                if (SchematicMoveUtils.PartIsValid(linePart))
                {
                    if (!linePart.UpdateLineConnections())
                    {
                        return false;
                    }

                    SchematicMoveUtils.DebugPrint("Reconnect/Lines updated");
                    doc.Regenerate();

                    // Symbols are not rotated when the reference runs along world X or Y.
                    bool disableSymbolRotation = ReferenceParallelToX || ReferenceParallelToY;

                    if (!linePart.UpdateSymbolConnections(disableSymbolRotation, true))
                    {
                        return false;
                    }

                    SchematicMoveUtils.DebugPrint("Reconnect/Symbols in the end updated");
                    doc.Regenerate();

                    if (!linePart.AdjustLooseEnds())
                    {
                        return false;
                    }

                    SchematicMoveUtils.DebugPrint("Reconnect/Loose ends updated");
                    doc.Regenerate();

                    if (!linePart.UpdateSymbolConnections(disableSymbolRotation, false))
                    {
                        return false;
                    }
                }
            }

            if (!UpdateAdjustedLinesRelatedToSymbols())
            {
                return false;
            }

            SchematicMoveUtils.DebugPrint("Reconnect done ok.");
            return true;
        }

        public void SetReference()
        {
            // Does nothing before GetNetwork has set a reference part.
            referencePart?.SetAsReference(referenceLine);
        }

        public bool IsReference(ElementId id)
        {
            // Needs GetNetwork to have set referencePart first.
            return referencePart.ElemID.Equals(id);
        }

        /// <summary>
        /// Changes the vector only when the reference is a symbol; otherwise it comes back
        /// unchanged. Y alignment is checked before X. With the reference parallel to Y, (3, 4, 0)
        /// becomes (0, 4, 0); parallel to X, it becomes (3, 0, 0). With neither and a line link
        /// given, a correction toward the line is added at the symbol's new location.
        /// </summary>
        public XYZ MoveVectorForSymbolReference(SchematicConnection lineConn, XYZ moveVector)
        {
            XYZ symbolMoveVector = moveVector;

            if (referencePart?.IsSymbol ?? false)
            {
                if (ReferenceParallelToY)
                {
                    symbolMoveVector = new XYZ(0, moveVector.Y, moveVector.Z);
                }
                else if (ReferenceParallelToX)
                {
                    symbolMoveVector = new XYZ(moveVector.X, 0, moveVector.Z);
                }
                else if (lineConn != null)
                {
                    // Reads the reference symbol's location as a point; this branch relies on the
                    // symbol having a LocationPoint.
                    LocationPoint locationPoint = referencePart.ApiElement.Location as LocationPoint;
                    XYZ newLocation = locationPoint.Point.Add(moveVector);
                    XYZ adjustingMoveVector = lineConn.SymbolAdjustmentVectorToLine(newLocation);
                    symbolMoveVector = moveVector.Add(adjustingMoveVector);

                    SchematicMoveUtils.DebugPrint(string.Format("MoveVectorForSymbolReference NO XY refElem {0}, Line {1}, newLocation {2}, adjustment {3}",
                                                                referencePart.Id64, lineConn.ConnectedPart.Id64, newLocation, adjustingMoveVector));
                }

                SchematicMoveUtils.DebugPrint(string.Format("MoveVectorForSymbolReference refElem {0}, moveVector {1}", referencePart.Id64, symbolMoveVector));
            }

            return symbolMoveVector;
        }

        /// <summary>
        /// Acts only on elements with no line and a location point. Each intersected element that
        /// already has a part is linked both ways, and the symbol is flagged as having connection
        /// data. For lines it also stores the nearest end, its offset and the ratio along the line.
        /// Intersected elements with no part are linked one-way to fresh parts that are never added
        /// to parts. This happens only if at least one known part was found, since the symbol's own
        /// part is created only then.
        /// </summary>
        private void GetSymbolData(Element symbolElem, List<Element> intersElems, List<Tuple<ElementId, List<XYZ>>> intersectionPoints)
        {
            if (symbolElem == null || !symbolElem.IsValidObject)
            {
                return;
            }

            Line symbolLine = SchematicMoveUtils.GetLine(symbolElem);

            if (symbolLine == null)
            {
                // This is a symbol element (i.e. it has a location point)
                if (symbolElem.Location is LocationPoint symbolLocation)
                {
                    if (intersElems != null)
                    {
                        List<Element> missingElements = new List<Element>();
                        SchematicPart symbolPart = null;

                        foreach (Element intersElem in intersElems)
                        {
                            if (intersElem != null && !intersElem.Id.Equals(symbolElem.Id))
                            {
                                SchematicPart connectedPart = GetPart(intersElem.Id);
                                if (connectedPart == null)
                                {
                                    missingElements.Add(intersElem);
                                    continue;
                                }

                                if (symbolPart == null)
                                {
                                    symbolPart = GetOrCreatePart(symbolElem);
                                }

                                SchematicConnection symbolToLineConn = GetOrCreateConnection(ref symbolPart, ref connectedPart);
                                SchematicConnection ConnLineToSymbol = GetOrCreateConnection(ref connectedPart, ref symbolPart);

                                symbolPart.HasConnectionData = true;

                                SchematicMoveUtils.DebugPrint("GetSymbolData/SymbolPart found " + symbolElem.Id.GetValue().ToString() + ",  Line " + intersElem.Id.GetValue().ToString());

                                // Relies on the enum's numeric order: the symbol's status only
                                // ever rises to that of a connected part.
                                if (symbolPart.MoveStatus < connectedPart.MoveStatus)
                                {
                                    symbolPart.MoveStatus = connectedPart.MoveStatus;
                                }

                                Line connectionLine = SchematicMoveUtils.GetLine(intersElem);

                                if (connectionLine != null && symbolLocation != null)
                                {
                                    // Picks the nearer end, with ties going to end 1. Example:
                                    // line (0,0)-(10,0) and symbol at (2,1): distances are about
                                    // 2.24 and 8.06, so end 0 is chosen.
                                    int lineEndIndex = connectionLine.GetEndPoint(0).DistanceTo(symbolLocation.Point) >= connectionLine.GetEndPoint(1).DistanceTo(symbolLocation.Point) ? 1 : 0;

                                    // This vector will have no Z component if the symbol and the line are in the same level plane
                                    XYZ symbolPosition = connectionLine.GetEndPoint(lineEndIndex).Subtract(symbolLocation.Point);
                                    // Offset from the symbol to the chosen end, (-2, -1) in the
                                    // example; UpdateAdjustedLinesRelatedToSymbols adds it to the
                                    // moved symbol's location to rebuild that line end.
                                    symbolToLineConn.ConnectionPointVector = symbolPosition;
                                    symbolToLineConn.LineEndIndex = lineEndIndex;
                                    // Distance to the chosen end divided by line length: 2.24 / 10
                                    // ≈ 0.224 in the example. A zero-length line divides by zero
                                    // and gives infinity or NaN as a double.
                                    symbolToLineConn.LineRatioForSymbol = (connectionLine.GetEndPoint(lineEndIndex).DistanceTo(symbolLocation.Point) / connectionLine.GetEndPoint(0).DistanceTo(connectionLine.GetEndPoint(1)));

                                    symbolToLineConn.SetDistanceToLine(symbolLocation.Point, connectionLine);

                                    int conn2EndIndex = -1;
                                    // The line-side end index is set only when a recorded
                                    // intersection point lies on one of the line's ends; otherwise
                                    // it keeps the value the link was created with.
                                    if (IntersectionPointsOnEnd(intersElem.Id, intersectionPoints, connectionLine, out conn2EndIndex))
                                    {
                                        ConnLineToSymbol.LineEndIndex = conn2EndIndex;

                                        SchematicMoveUtils.DebugPrint("GetSymbolData/IntersectionPoint on end point" + symbolElem.Id.GetValue().ToString() + " Line " + intersElem.Id.GetValue().ToString());
                                    }
                                }

                                continue;
                            }
                        }

                        if (symbolPart != null)
                        {
                            foreach (Element missElem in missingElements)
                            {
                                SchematicPart missingPart = new SchematicPart(missElem);
                                symbolPart.AddConnection(ref missingPart);
                                SchematicMoveUtils.DebugPrint("GetSymbolData/Symbol connected to new part " + symbolElem.Id.GetValue().ToString() + " Line " + missElem.Id?.ToString());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After the walk, visits every movable non-line element in view that has no part yet or no
        /// connection data. It finds the lines it touches, with the same location-point fallback as
        /// the walk, and passes them to GetSymbolData. That attaches only to lines already in the
        /// network, so a symbol touching only outside lines gains no part.
        /// </summary>
        private void GetMissingSymbols()
        {
            Document doc = UiApplication.ActiveUIDocument.Document;
            View view = UiApplication.ActiveUIDocument.ActiveView;
            List<BuiltInCategory> schematicCategories = SchematicMoveUtils.SchematicMoveCategories();

            // Both sets are filled by GetNetwork before it calls this method.
            if (elementsInView != null && linesInView != null)
            {
                foreach (Element el in elementsInView)
                {
                    if (SchematicPart.CanBeMoved(el))
                    {
                        Line line = SchematicMoveUtils.GetLine(el);

                        if (line == null)
                        {
                            // This may be a symbol element, lets check it
                            SchematicPart symPart = GetPart(el.Id);
                            if (symPart == null || !symPart.HasConnectionData)
                            {
                                List<Tuple<ElementId, List<XYZ>>> intersectionPoints = new List<Tuple<ElementId, List<XYZ>>>();

                                List<Element> intersElems = CRevElementIter.getIntersectedElements(el, linesInView, view.Id, intersectionPoints);
                                if (intersElems == null || intersElems.Count == 0 || (intersElems.Count == 1 && intersElems[0].Id.Equals(el.Id)))
                                {
                                    if (el.Location is LocationPoint locPoint)
                                    {
                                        intersElems = CRevElementIter.getIntersectedElements(doc, locPoint.Point, schematicCategories, view.Id);

                                        RemoveIgnoredIds(intersElems);

                                        List<XYZ> pointList = new List<XYZ>();
                                        pointList.Add(locPoint.Point);
                                        intersElems.ForEach(intElem =>
                                        {
                                            intersectionPoints.Add(new Tuple<ElementId, List<XYZ>>(intElem.Id, pointList));
                                        });
                                    }
                                }

                                if (intersElems != null && intersElems.Count > 0)
                                {
                                    GetSymbolData(el, intersElems, intersectionPoints);
                                }
                            }
                        }
                    }
                }
            }
        }

        private void MarkLooseEnds()
        {
            // Runs once all connections exist, since loose points depend on them.
            parts?.ForEach(part => part.UpdateLoosePoints());
        }

        /// <summary>
        /// Update line layouts related to symbols. Those line layouts may need updating, too.
        /// </summary>
        /// <returns></returns>
        private bool UpdateAdjustedLinesRelatedToSymbols()
        {
            // For each moved symbol and each adjusted line linked to it at one of the line's ends,
            // the line end is rebuilt at the symbol's location plus the stored offset. The curve
            // is replaced only when CreateNewLineIfNeeded reports a change. A failed creation
            // returns false at once.
            foreach (var symbolPart in SymbolParts)
            {
                if (SchematicMoveUtils.PartIsValid(symbolPart) && symbolPart.MoveStatus == SchematicMoveStatus.ScMove)
                {
                    foreach (SchematicConnection conn1 in symbolPart.Connections)
                    {
                        SchematicPart linePart = conn1.ConnectedPart;
                        if (SchematicMoveUtils.PartIsValid(linePart) && linePart.MoveStatus == SchematicMoveStatus.ScAdjust)
                        {
                            SchematicConnection conn2 = linePart.GetConnection(symbolPart.ElemID);

                            if (conn2 != null && conn2.IsInLineEnd)
                            {
                                LocationCurve locCurve = null;
                                Line line = SchematicMoveUtils.GetLine(linePart, out locCurve);
                                var apiIndex = conn2.LineEndIndex;

                                if (symbolPart.ApiElement.Location is LocationPoint location)
                                {
                                    // The offset comes from the symbol-to-line link, which
                                    // GetSymbolData fills.
                                    XYZ lineEndPoint = location.Point?.Add(conn1.ConnectionPointVector);

                                    Line newLine = null;
                                    if (SchematicMoveUtils.CreateNewLineIfNeeded(line, apiIndex, lineEndPoint, out newLine))
                                    {
                                        if (newLine == null)
                                        {
                                            SchematicMoveUtils.DebugPrint(string.Format("UpdateAdjustedLinesRelatedToSymbols: Line creation failed, {0}", linePart.Id64));
                                            return false;
                                        }

                                        locCurve.Curve = newLine;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }

        private void RemoveIgnoredIds(List<ElementId> list)
        {
            // Filters the list in place; a null list is left alone.
            list?.RemoveAll(id => { return ignoredElemIds.Contains(id); });
        }

        private void RemoveIgnoredIds(List<Element> list)
        {
            // Same in-place filter by element id; a null list is left alone.
            list?.RemoveAll(el => { return ignoredElemIds.Contains(el.Id); });
        }
    }
}
