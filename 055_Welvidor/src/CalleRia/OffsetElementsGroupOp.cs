/*
 * Splits a selection of Revit MEP elements into groups of connected elements, each with the
 * boundary connectors where the group meets the rest of the network. runGroup runs three stages in
 * order. initializeGroup builds groups from the non-segment elements, each reaching out to the
 * nearest pipe, duct, cable tray or conduit segments, and adds one group for each selected segment
 * left over. mergeConnectedGroupList then keeps joining groups whose end connectors lead into
 * later groups. mergeGroupList wraps each group in an OffsetElementGroup and merges those whose
 * end connectors reach each other. traverseRouteByConnector is the shared walker, and the mode and
 * view given at construction decide which fittings initializeGroup leaves out.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.Element;
using View = Autodesk.Revit.DB.View;
namespace CalleRia
{
    public partial class OffsetElementsGroupOp
    {
        /// <summary>
        /// Set at construction. VerticalMode switches initializeGroup to the view-based fitting
        /// test. Any other value uses the test against the global Z axis.
        /// </summary>
        private OffsetOperationMode _mode;

        /// <summary>
        /// Read only in VerticalMode, where its view type and its right and up directions fix the
        /// reference axis. It must then be non-null; the parameterless constructor leaves it null.
        /// </summary>
        private View _view;
        public OffsetElementsGroupOp(OffsetOperationMode offsetOperMode, View view)
        {
            this._mode = offsetOperMode;
            this._view = view;
        }
        /// <summary>
        /// Defaults to LineMode with no view. This covers every path except VerticalMode grouping,
        /// which dereferences _view.
        /// </summary>
        public OffsetElementsGroupOp()
        {
            this._mode = OffsetOperationMode.LineMode;
            this._view = null;
        }
        /// <summary>
        /// Collects the selection plus whatever traverseElementsInLineByConnector adds to the
        /// shared dictionary when called from each end connector of each selected segment.
        /// </summary>
        public List<Element> runLineGroup(List<Element> eleList)
        {
            // Returns null rather than an empty list for null or empty input, as runGroup does.
            if (eleList == null || eleList.Count == 0)
            {
                return null;
            }
            // Results are keyed by element id value, so an element reached from several segments,
            // or selected twice, appears once.
            Dictionary<long, Element> dictionary = new Dictionary<long, Element>();
            foreach (Element current in eleList)
            {
                if (OffsetElementsGroupOp.isSupportedMEPSegment(current))
                {
                    long value = ElemId.GetValue(current.Id);
                    // A segment whose id is already a key, either from an earlier traversal or
                    // from a duplicate selection entry, is not traversed again.
                    if (!dictionary.ContainsKey(value))
                    {
                        CRevElement detailedElement = CRevElementFactory.instance.createDetailedElement(current);
                        foreach (CRevConnector current2 in detailedElement.endConnectors)
                        {
                            this.traverseElementsInLineByConnector(current2, null, dictionary);
                        }
                    }
                }
            }
            // Every input element is kept whatever its type. If its id is already present, the
            // element stored first is kept.
            foreach (Element current3 in eleList)
            {
                long value2 = ElemId.GetValue(current3.Id);
                if (!dictionary.ContainsKey(value2))
                {
                    dictionary.Add(value2, current3);
                }
            }
            // The order follows the dictionary's enumeration, so it is not promised to match the
            // input order.
            return new List<Element>(dictionary.Values);
        }
        /// <summary>
        /// Each stage consumes the previous one's list. initializeGroup appends the connected
        /// elements it discovers to eleList, so the caller's list grows during this call.
        /// </summary>
        public List<OffsetElementGroup> runGroup(List<Element> eleList)
        {
            List<ConnectedElementGroup> dataList;
            if (eleList == null || eleList.Count == 0)
            {
                return null;
            }
            List<ConnectedElementGroup> groupList = this.initializeGroup(eleList);
            dataList = this.mergeConnectedGroupList(groupList);
            return this.mergeGroupList(dataList);
        }
        /// <summary>
        /// Fills offsetElements with pickEle and the non-segment elements reachable from it, up to
        /// and including the first segments on each route. endConns receives the boundary
        /// connectors of that route.
        /// </summary>
        public static void searchElementsToSegment(Element pickEle, Dictionary<long, CRevElement> offsetElements, List<CRevConnector> endConns)
        {
            // Nothing happens if any argument is null.
            if (pickEle != null)
            {
                if (offsetElements != null)
                {
                    if (endConns != null)
                    {
                        CRevElement cRevElement = new CRevElement(pickEle);
                        CRevConnectorSet endConnectors = cRevElement.endConnectors;
                        // An element without end connectors is ignored and nothing is recorded for
                        // it.
                        if (endConnectors != null && endConnectors.size > 0)
                        {
                            // Dictionary.Add throws if this id is already present, so
                            // offsetElements must not yet contain the picked element.
                            offsetElements.Add(ElemId.GetValue(cRevElement.element.Id), cRevElement);
                            // A picked segment is its own route: its own end connectors become the
                            // boundaries and no traversal happens.
                            if (OffsetElementsGroupOp.isSupportedMEPSegment(pickEle))
                            {
                                foreach (CRevConnector current in endConnectors)
                                {
                                    endConns.Add(current);
                                }
                                return;
                            }
                            // A non-segment is walked outward through each of its end connectors.
                            // Each walk stops at segments or open ends.
                            foreach (CRevConnector current2 in endConnectors)
                            {
                                OffsetElementsGroupOp.traverseRouteByConnector(current2, offsetElements, endConns);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Walks from inputConn into the neighbouring element and onward through non-segments,
        /// adding every element entered to offsetElements and every boundary connector to endConns.
        /// For example, walking from pipe A's connector into elbow E, which joins pipe B: E is
        /// added, E's other connector is followed, B is added, and B's far connector becomes the
        /// only boundary.
        /// </summary>
        public static void traverseRouteByConnector(CRevConnector inputConn, Dictionary<long, CRevElement> offsetElements, List<CRevConnector> endConns)
        {
            CRevConnector cRevConnector = inputConn.neighbour();
            // With no neighbour, inputConn itself is an open end of the route and is the boundary.
            if (cRevConnector == null)
            {
                endConns.Add(inputConn);
                return;
            }
            CRevElement cRevElement = CRevElementFactory.instance.createDetailedElement(cRevConnector.owner);
            // A segment ends the walk. It is recorded once, and its end connectors other than the
            // one just entered become boundaries.
            if (OffsetElementsGroupOp.isSupportedMEPSegment(cRevConnector.owner))
            {
                if (!offsetElements.ContainsKey(cRevElement.Id64))
                {
                    offsetElements.Add(cRevElement.Id64, cRevElement);
                }
                CRevConnectorSet endConnectors = cRevElement.endConnectors;
                if (endConnectors == null || endConnectors.size <= 0)
                {
                    return;
                }
                foreach (CRevConnector current in endConnectors)
                {
                    // Connector ids are compared within one element, which skips the connector the
                    // walk came in through.
                    if (current.connector.Id == cRevConnector.connector.Id)
                    {
                        continue;
                    }
                    endConns.Add(current);
                }
                return;
            }
            if (!offsetElements.ContainsKey(cRevElement.Id64))
            {
                offsetElements.Add(cRevElement.Id64, cRevElement);
            }
            CRevConnectorSet endConnectors2 = cRevElement.endConnectors;
            if (endConnectors2 == null || endConnectors2.size <= 0)
            {
                return;
            }
            // A non-segment with only one end connector ends the route, and that connector is
            // recorded as a boundary.
            if (endConnectors2.size == 1)
            {
                endConns.Add(endConnectors2.connectorAt(0));
                return;
            }
            // Recursion continues through every other connector of the fitting. Each branch
            // appends to the same dictionary and list.
            foreach (CRevConnector current2 in endConnectors2)
            {
                if (current2.connector.Id == cRevConnector.connector.Id)
                {
                    continue;
                }
                OffsetElementsGroupOp.traverseRouteByConnector(current2, offsetElements, endConns);
            }
        }
        /// <summary>
        /// Compares exact runtime types, so an instance of a subclass of these four types does not
        /// count. Null gives false.
        /// </summary>
        public static bool isSupportedMEPSegment(Element ele)
        {
            return ele != null && (ele.GetType() == typeof(Pipe) || ele.GetType() == typeof(Duct) || ele.GetType() == typeof(CableTray) || ele.GetType() == typeof(Conduit));
        }
        /// <summary>
        /// Finds the first connector direction that is not parallel (tolerance 0.1) to connector 0.
        /// It returns true at once if offsetDir is not parallel to the cross product of those two
        /// directions. Otherwise, or if every direction is parallel to connector 0, the result is
        /// whether connector 0 itself is parallel to offsetDir. For example, with directions X and
        /// Z and offsetDir Z, the cross product Z×X is Y, which is not parallel to Z, so the result
        /// is true.
        /// </summary>
        public static bool IfMoveInPlane(List<CRevConnector> allConnectors, XYZ offsetDir)
        {
            int i = 1;
            // Only an empty list reaches the final return with this false.
            bool result = false;
            while (i < allConnectors.Count)
            {
                if (CRevGeomUtils.areParallel(allConnectors[i].direction, allConnectors[0].direction, 0.1))
                {
                    i++;
                }
                else
                {
                    // The cross product of two non-parallel connector directions is normal to the
                    // plane they span.
                    XYZ value = allConnectors[i].direction.CrossProduct(allConnectors[0].direction);
                    if (!CRevGeomUtils.areParallel(offsetDir, value, 0.1))
                    {
                        return true;
                    }
                    // If offsetDir lies along that normal, the remaining connectors are not
                    // examined.
                    break;
                }
            }
            // This only reads the first connector and returns at once. The enumerator form has the
            // same effect as indexing element 0 of a non-empty list.
            using (List<CRevConnector>.Enumerator enumerator = allConnectors.GetEnumerator())
            {
                if (enumerator.MoveNext())
                {
                    CRevConnector current = enumerator.Current;
                    bool result2 = CRevGeomUtils.areParallel(current.direction, offsetDir, 0.1);
                    return result2;
                }
            }
            return result;
        }
        /// <summary>
        /// Builds groups in stages. First, the route of each non-segment element becomes a group
        /// that claims still-unclaimed selected segments. Next, each selected segment still
        /// unclaimed becomes its own group. Last, curve elements pull in neighbours attached at
        /// their curve connectors.
        /// </summary>
        private List<ConnectedElementGroup> initializeGroup(List<Element> eleList)
        {
            // Result groups. Single-segment groups with curve connectors are inserted at the
            // front.
            List<ConnectedElementGroup> list = new List<ConnectedElementGroup>();
            // Selected segments still unclaimed. Entries are removed as fitting groups claim them,
            // and whatever is left becomes single-segment groups.
            Dictionary<long, Element> dictionary = new Dictionary<long, Element>();
            // Ids of all selected segments. Unlike the dictionary above, this list never shrinks,
            // so it still answers "was this segment selected" after claiming.
            List<long> list2 = new List<long>();
            // Extra elements reached from selected segments along routes that contain no curve
            // element and are not themselves selected.
            Dictionary<long, Element> connectedElements = new Dictionary<long, Element>();
            // The selection deduplicated by id. It lets the route stage ignore already-selected
            // elements and gives the VerticalMode fallback a segment to read.
            Dictionary<long, Element> dictionary2 = new Dictionary<long, Element>();
            foreach (Element current in eleList)
            {
                long value = ElemId.GetValue(current.Id);
                if (!dictionary2.ContainsKey(value))
                {
                    dictionary2.Add(value, current);
                }
            }
            foreach (Element current2 in eleList)
            {
                if (OffsetElementsGroupOp.isSupportedMEPSegment(current2))
                {
                    long value2 = ElemId.GetValue(current2.Id);
                    if (!dictionary.ContainsKey(value2))
                    {
                        dictionary.Add(value2, current2);
                        list2.Add(value2);
                        CRevElement cRevElement = new CRevCurveElement(current2);
                        foreach (CRevConnector current3 in cRevElement.endConnectors)
                        {
                            // Only connected ends are walked. An open segment end contributes
                            // nothing.
                            if (current3.neighbour() != null)
                            {
                                Dictionary<long, CRevElement> dictionary3 = new Dictionary<long, CRevElement>();
                                List<CRevConnector> list3 = new List<CRevConnector>();
                                OffsetElementsGroupOp.traverseRouteByConnector(current3, dictionary3, list3);
                                bool reachesCurve = false;
                                foreach (KeyValuePair<long, CRevElement> current4 in dictionary3)
                                {
                                    if (current4.Value.isCurve())
                                    {
                                        reachesCurve = true;
                                        break;
                                    }
                                }
                                // A route is taken over only when none of its elements reports
                                // isCurve. A route touching any curve element adds none of its
                                // elements.
                                if (!reachesCurve)
                                {
                                    foreach (KeyValuePair<long, CRevElement> current5 in dictionary3)
                                    {
                                        if (!connectedElements.ContainsKey(current5.Key) && !dictionary2.ContainsKey(current5.Key))
                                        {
                                            connectedElements.Add(current5.Key, current5.Value.element);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The discovered elements join the caller's list, so the grouping loop below also
            // starts groups from them.
            eleList.AddRange(connectedElements.Values);
            // Ids already placed in a group. An element already swallowed by an earlier group's
            // route does not start a group of its own.
            List<long> list4 = new List<long>();
            foreach (Element current6 in eleList)
            {
                long value3 = ElemId.GetValue(current6.Id);
                if (!list4.Contains(value3))
                {
                    // Groups are started only from non-segments. Segments join groups through the
                    // routes, or in the per-segment stage below.
                    if (!OffsetElementsGroupOp.isSupportedMEPSegment(current6))
                    {
                        Dictionary<long, CRevElement> dictionary4 = new Dictionary<long, CRevElement>();
                        List<CRevConnector> allConnectors = new List<CRevConnector>();
                        // dictionary4 gets this element's route out to the first segments, and
                        // allConnectors gets that route's boundaries.
                        OffsetElementsGroupOp.searchElementsToSegment(current6, dictionary4, allConnectors);
                        // Category is read from the element's category id. The check below only
                        // acts on pipe, duct and conduit fittings.
                        BuiltInCategory builtInCategory = ElemId.GetCategoryValue(current6.Category.Id);
                        if (this._mode != OffsetOperationMode.VerticalMode)
                        {
                            // In non-vertical modes the fitting test needs at least two selected
                            // segments in total, not necessarily on this fitting.
                            if ((builtInCategory == BuiltInCategory.OST_PipeFitting || builtInCategory == BuiltInCategory.OST_DuctFitting || builtInCategory == BuiltInCategory.OST_ConduitFitting) && list2.Count >= 2)
                            {
                                CRevDetailedElement cRevDetailedElement = new CRevDetailedElement(current6);
                                bool movesInPlane = false;
                                // The plane test runs only when the route has three or more
                                // boundaries. With fewer, only the round four-boundary case below
                                // can apply.
                                if (allConnectors.Count >= 3)
                                {
                                    movesInPlane = OffsetElementsGroupOp.IfMoveInPlane(allConnectors, XYZ.BasisZ);
                                }
                                // The test applies when the fitting's first end connector is round
                                // and the route has exactly four boundaries, or when the Z-axis
                                // plane test holds.
                                if ((allConnectors != null && cRevDetailedElement.endConnectors.size > 0 && cRevDetailedElement.endConnectors.connectorAt(0).shape == ConnectorProfileType.Round && allConnectors.Count == 4) || movesInPlane)
                                {
                                    bool opposite = false;
                                    CRevConnector cRevConnector = null;
                                    int selectedCount = 0;
                                    // Counts the boundaries that belong to selected segments and
                                    // records whether any of them points opposite to the first one
                                    // found.
                                    foreach (CRevConnector current7 in allConnectors)
                                    {
                                        long value4 = ElemId.GetValue(current7.owner.Id);
                                        if (list2.Contains(value4))
                                        {
                                            selectedCount++;
                                            if (cRevConnector == null)
                                            {
                                                cRevConnector = current7;
                                            }
                                            else
                                            {
                                                opposite = (cRevConnector.isOppositeDirection(current7.direction) || opposite);
                                            }
                                        }
                                    }
                                    // A fitting whose route reaches exactly two selected segments
                                    // facing opposite ways is left ungrouped and is not added to
                                    // the grouped ids, so a later route may still include it.
                                    if (opposite && selectedCount == 2)
                                    {
                                        continue;
                                    }
                                }
                            }
                        }
                        else if ((builtInCategory == BuiltInCategory.OST_PipeFitting || builtInCategory == BuiltInCategory.OST_DuctFitting || builtInCategory == BuiltInCategory.OST_ConduitFitting) && list2.Count >= 1)
                        {
                            // VerticalMode needs only one selected segment and compares against a
                            // direction taken from the view.
                            CRevDetailedElement cRevDetailedElement2 = new CRevDetailedElement(current6);
                            XYZ basisZ = XYZ.BasisZ;
                            View view = this._view;
                            // For detail and section views, the reference axis is the view's right
                            // direction crossed with its up direction, which is normal to the view
                            // plane. Other view types keep global Z.
                            if (view.ViewType == ViewType.Detail || view.ViewType == ViewType.Section)
                            {
                                basisZ = view.RightDirection.CrossProduct(view.UpDirection);
                            }
                            XYZ xYZ = null;
                            // Takes the direction of the first still-unclaimed selected segment
                            // that the dictionary enumerates. The using block disposes the wrapper
                            // after reading.
                            foreach (KeyValuePair<long, Element> current8 in dictionary)
                            {
                                using (CRevCurveElement cRevCurveElement = new CRevCurveElement(current8.Value))
                                {
                                    xYZ = cRevCurveElement.direction;
                                }
                                break;
                            }
                            // If every selected segment has already been claimed, the first
                            // selected segment is used instead. That segment always exists because
                            // this branch requires at least one.
                            if (xYZ == null)
                            {
                                using (CRevCurveElement cRevCurveElement = new CRevCurveElement(dictionary2[list2[0]]))
                                {
                                    xYZ = cRevCurveElement.direction;
                                }
                            }
                            // The offset direction is perpendicular both to the reference axis and
                            // to the segment direction.
                            XYZ offsetDir = basisZ.CrossProduct(xYZ);
                            bool movesInOffsetPlane = OffsetElementsGroupOp.IfMoveInPlane(allConnectors, offsetDir);
                            if (allConnectors != null && cRevDetailedElement2.endConnectors.size > 0 && movesInOffsetPlane)
                            {
                                bool opposite = false;
                                CRevConnector cRevConnector2 = null;
                                int selectedCount = 0;
                                foreach (CRevConnector current9 in allConnectors)
                                {
                                    long value5 = ElemId.GetValue(current9.owner.Id);
                                    if (list2.Contains(value5))
                                    {
                                        selectedCount++;
                                        if (cRevConnector2 == null)
                                        {
                                            cRevConnector2 = current9;
                                        }
                                        else
                                        {
                                            opposite = (cRevConnector2.isOppositeDirection(current9.direction) || opposite);
                                        }
                                    }
                                }
                                // With the plane test true, a fitting touching exactly one
                                // selected segment is skipped in this mode. So is one touching
                                // exactly two that face opposite ways.
                                if (selectedCount == 1)
                                {
                                    continue;
                                }
                                if (opposite && selectedCount == 2)
                                {
                                    continue;
                                }
                            }
                        }
                        CRevDetailedElement cRevDetailedElement3 = new CRevDetailedElement(current6);
                        // Elbows get an extra test against curve elements their route reaches that
                        // are not selected segments.
                        if (cRevDetailedElement3.isElbow())
                        {
                            bool reachesUnselectedCurve = false;
                            foreach (KeyValuePair<long, CRevElement> current10 in dictionary4)
                            {
                                if (current10.Value.isCurve() && !list2.Contains(current10.Key))
                                {
                                    reachesUnselectedCurve = true;
                                    break;
                                }
                            }
                            if (reachesUnselectedCurve)
                            {
                                // A round elbow leading to such an unselected curve is never
                                // grouped.
                                if (cRevDetailedElement3.endConnectors.connectorAt(0).shape == ConnectorProfileType.Round)
                                {
                                    continue;
                                }
                                if (cRevDetailedElement3.endConnectors.connectorAt(0).shape == ConnectorProfileType.Rectangular)
                                {
                                    // A rectangular elbow is skipped only when its first two end
                                    // connectors differ in height by more than 0.0001. Elbows
                                    // whose ends are level are still grouped.
                                    if (Math.Abs(cRevDetailedElement3.endConnectors.connectorAt(0).connector.Origin.Z - cRevDetailedElement3.endConnectors.connectorAt(1).connector.Origin.Z) > 0.0001)
                                    {
                                        continue;
                                    }
                                }
                            }
                        }
                        // Builds the group's element set. Non-segments on the route are always
                        // included. A segment is included only if it was selected and is still
                        // unclaimed.
                        Dictionary<long, CRevElement> dictionary5 = new Dictionary<long, CRevElement>();
                        foreach (KeyValuePair<long, CRevElement> current11 in dictionary4)
                        {
                            if (OffsetElementsGroupOp.isSupportedMEPSegment(current11.Value.element))
                            {
                                if (dictionary.ContainsKey(current11.Key))
                                {
                                    dictionary5.Add(current11.Key, current11.Value);
                                    // Removing the segment here means a selected segment is
                                    // claimed by at most one fitting group and is not given its
                                    // own group later.
                                    dictionary.Remove(current11.Key);
                                }
                            }
                            else
                            {
                                dictionary5.Add(current11.Key, current11.Value);
                            }
                        }
                        // Builds the group's boundary connectors from the route's boundaries.
                        List<CRevConnector> list5 = new List<CRevConnector>();
                        foreach (CRevConnector current12 in allConnectors)
                        {
                            // A boundary lies on a segment outside this group, either unselected
                            // or claimed by an earlier group. The boundary is then moved back to
                            // the fitting side of that segment, to the neighbour of the segment's
                            // other connector. This keeps the excluded segment out of the group.
                            if (OffsetElementsGroupOp.isSupportedMEPSegment(current12.owner) && !dictionary5.ContainsKey(current12.ownerId64))
                            {
                                CRevCurveElement cRevCurveElement2 = new CRevCurveElement(current12.owner);
                                CRevConnector cRevConnector3 = null;
                                foreach (CRevConnector current13 in cRevCurveElement2.endConnectors)
                                {
                                    if (current13.connector.Id != current12.connector.Id)
                                    {
                                        cRevConnector3 = current13;
                                        break;
                                    }
                                }
                                // If the segment's other connector has no neighbour, this boundary
                                // is dropped.
                                CRevConnector cRevConnector4 = cRevConnector3.neighbour();
                                if (cRevConnector4 != null)
                                {
                                    list5.Add(cRevConnector4);
                                }
                            }
                            else
                            {
                                CRevElement cRevElement2 = new CRevElement(current12.owner);
                                // A single-connector element whose neighbour's owner is already in
                                // the group is not a real boundary and is skipped. The (bool) cast
                                // relies on CRevConnector's own conversion.
                                if (cRevElement2.endConnectors.size == 1 && (bool)current12.neighbour())
                                {
                                    if (dictionary5.ContainsKey(current12.neighbour().ownerId64))
                                    {
                                        continue;
                                    }
                                }
                                list5.Add(current12);
                            }
                        }
                        list.Add(new ConnectedElementGroup(dictionary5, list5));
                        // Marks every member as grouped. Later non-segment elements already inside
                        // this group do not start new groups.
                        list4.AddRange(dictionary5.Keys);
                    }
                }
            }
            // Each selected segment no fitting group claimed becomes a one-element group whose
            // boundaries are all its end connectors.
            foreach (KeyValuePair<long, Element> current14 in dictionary)
            {
                CRevElement cRevElement3 = new CRevElement(current14.Value);
                CRevConnectorSet endConnectors = cRevElement3.endConnectors;
                // A segment without end connectors produces no group.
                if (endConnectors != null)
                {
                    if (endConnectors.size != 0)
                    {
                        Dictionary<long, CRevElement> dictionary6 = new Dictionary<long, CRevElement>();
                        dictionary6.Add(current14.Key, cRevElement3);
                        List<CRevConnector> list6 = new List<CRevConnector>();
                        foreach (CRevConnector current15 in endConnectors)
                        {
                            list6.Add(current15);
                        }
                        if (cRevElement3.isCurve())
                        {
                            CRevCurveElement cRevCurveElement3 = new CRevCurveElement(current14.Value);
                            if (cRevCurveElement3.curveConnectors.size > 0)
                            {
                                // Curve segments that have curve connectors are placed first,
                                // ahead of every fitting group built above.
                                list.Insert(0, new ConnectedElementGroup(dictionary6, list6));
                            }
                            else
                            {
                                list.Add(new ConnectedElementGroup(dictionary6, list6));
                            }
                        }
                        else
                        {
                            list.Add(new ConnectedElementGroup(dictionary6, list6));
                        }
                    }
                }
            }
            // Pulls into each group any element attached at a curve connector of one of its curve
            // members. That element's other connected end connectors are added as boundaries.
            foreach (ConnectedElementGroup current16 in list)
            {
                // The values are copied into a new list first, so the changes addElement makes to
                // the group do not disturb this enumeration.
                foreach (CRevElement current17 in new List<CRevElement>(current16.m_elements.Values))
                {
                    if (current17.isCurve())
                    {
                        foreach (CRevConnector current18 in new CRevCurveElement(current17.element).curveConnectors)
                        {
                            CRevConnector cRevConnector5 = current18.neighbour();
                            if (cRevConnector5 != null)
                            {
                                // A neighbour already in the group is ignored, so a curve element
                                // joined to two group members is not added twice from the same
                                // group.
                                if (!current16.m_elements.ContainsKey(cRevConnector5.ownerId64))
                                {
                                    CRevElement element = current18.neighbourElement();
                                    current16.addElement(element);
                                    foreach (CRevConnector current19 in element.endConnectors)
                                    {
                                        if (current19.connector.Id != cRevConnector5.connector.Id)
                                        {
                                            // Only connected connectors of the added element count
                                            // as boundaries. Its open ends are left out.
                                            if (current19.connector.IsConnected)
                                            {
                                                current16.addConn(current19);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// Merges groups in repeated passes. Within a pass, each surviving group i walks out from
        /// each of its end connectors, and later groups reached by every boundary of that walk are
        /// absorbed into group i. Passes repeat until one absorbs nothing.
        /// </summary>
        private List<ConnectedElementGroup> mergeConnectedGroupList(List<ConnectedElementGroup> groupList)
        {
            // Returns null on null or empty input. mergeGroupList then turns that into an empty
            // result.
            if (groupList == null || groupList.Count == 0)
            {
                return null;
            }
            List<ConnectedElementGroup> list = groupList;
            List<int> list2;
            do
            {
                // Indexes absorbed during this pass. They are skipped as merge sources and as
                // targets, and dropped when the list is rebuilt.
                list2 = new List<int>();
                // With zero or one group, the index list stays empty and the do loop ends after
                // this pass.
                if (list.Count > 1)
                {
                    int i = 0;
                    while (i < list.Count)
                    {
                        if (!list2.Contains(i))
                        {
                            ConnectedElementGroup connectedElementGroup = list[i];
                            // Elements found on the walks that led to merges. They are added to
                            // group i after its ends are rewritten.
                            Dictionary<long, CRevElement> dictionary = new Dictionary<long, CRevElement>();
                            // Maps each end connector of group i that led to a merge onto its
                            // replacement end connectors.
                            Dictionary<CRevConnector, List<CRevConnector>> dictionary2 = new Dictionary<CRevConnector, List<CRevConnector>>();
                            // Later groups merged into group i in this pass.
                            List<int> list3 = new List<int>();
                            foreach (CRevConnector current in connectedElementGroup.m_endConns)
                            {
                                Dictionary<long, CRevElement> dictionary3 = new Dictionary<long, CRevElement>();
                                List<CRevConnector> list4 = new List<CRevConnector>();
                                // Walks from the end connector. dictionary3 gets the elements in
                                // between and list4 the boundaries on the far side.
                                OffsetElementsGroupOp.traverseRouteByConnector(current, dictionary3, list4);
                                int matchCount = 0;
                                List<int> list5 = new List<int>();
                                int j = 0;
                                // The loop also stops early once dictionary3 empties. matchCount
                                // then stays below list4.Count and no merge happens for this end.
                                while (j < list4.Count && dictionary3.Count != 0)
                                {
                                    CRevConnector cRevConnector = list4[j];
                                    long ownerId = cRevConnector.ownerId64;
                                    long farOwnerId = -1L;
                                    CRevConnector cRevConnector2 = null;
                                    // When the boundary sits on a segment, the connector past the
                                    // segment's other end is found too. A later group may begin
                                    // beyond that segment rather than at it.
                                    if (OffsetElementsGroupOp.isSupportedMEPSegment(cRevConnector.owner))
                                    {
                                        foreach (CRevConnector current2 in new CRevCurveElement(cRevConnector.owner).endConnectors)
                                        {
                                            if (current2.connector.Id != cRevConnector.connector.Id)
                                            {
                                                CRevConnector cRevConnector3 = current2.neighbour();
                                                if (cRevConnector3 != null)
                                                {
                                                    cRevConnector2 = cRevConnector3;
                                                    farOwnerId = cRevConnector3.ownerId64;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    // Only groups after i are searched, and for each boundary only
                                    // the first matching group counts.
                                    int laterIndex = i + 1;
                                    if (laterIndex < list.Count)
                                    {
                                        while (laterIndex < list.Count)
                                        {
                                            if (!list2.Contains(laterIndex))
                                            {
                                                ConnectedElementGroup connectedElementGroup2 = list[laterIndex];
                                                if (connectedElementGroup2.m_elements.ContainsKey(ownerId))
                                                {
                                                    matchCount++;
                                                    if (!list5.Contains(laterIndex))
                                                    {
                                                        list5.Add(laterIndex);
                                                    }
                                                    break;
                                                }
                                                // A match beyond the segment removes the segment
                                                // from the walked elements. The boundary is also
                                                // replaced by the connector past it, so the segment
                                                // is not pulled into the merged group.
                                                if (connectedElementGroup2.m_elements.ContainsKey(farOwnerId))
                                                {
                                                    matchCount++;
                                                    if (!list5.Contains(laterIndex))
                                                    {
                                                        list5.Add(laterIndex);
                                                    }
                                                    dictionary3.Remove(ownerId);
                                                    list4[j] = cRevConnector2;
                                                    break;
                                                }
                                            }
                                            laterIndex++;
                                        }
                                    }
                                    j++;
                                }
                                if (matchCount != 0)
                                {
                                    // This end leads to a merge only when every boundary of its
                                    // walk landed in some later group. A walk with any open or
                                    // unmatched boundary leaves group i unchanged at this end.
                                    if (matchCount == list4.Count)
                                    {
                                        dictionary2.Add(current, new List<CRevConnector>());
                                        Dictionary<XYZ, CRevConnector> dictionary4 = new Dictionary<XYZ, CRevConnector>();
                                        foreach (int current3 in list5)
                                        {
                                            // A group already merged through an earlier end of
                                            // group i contributes its end connectors only once.
                                            if (!list3.Contains(current3))
                                            {
                                                list3.Add(current3);
                                                foreach (CRevConnector current4 in list[current3].m_endConns)
                                                {
                                                    // The absorbed group's end connectors become
                                                    // replacement ends, except one at this end's own
                                                    // position (within 0.01), which is the joint being
                                                    // closed.
                                                    if (current4.connector.Origin.DistanceTo(current.connector.Origin) >= 0.01)
                                                    {
                                                        bool cancelsExisting = false;
                                                        foreach (KeyValuePair<XYZ, CRevConnector> current5 in dictionary4)
                                                        {
                                                            // Two absorbed ends at the same position (within
                                                            // 0.01) face each other and are both internal. The
                                                            // one already collected is removed and this one is
                                                            // not added.
                                                            if (current4.connector.Origin.DistanceTo(current5.Key) < 0.01)
                                                            {
                                                                dictionary2[current].Remove(current5.Value);
                                                                cancelsExisting = true;
                                                                break;
                                                            }
                                                        }
                                                        if (!cancelsExisting)
                                                        {
                                                            dictionary2[current].Add(current4);
                                                            dictionary4.Add(current4.connector.Origin, current4);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        foreach (KeyValuePair<long, CRevElement> current6 in dictionary3)
                                        {
                                            if (!dictionary.ContainsKey(current6.Key))
                                            {
                                                dictionary.Add(current6.Key, current6.Value);
                                            }
                                        }
                                    }
                                }
                            }
                            // Changes to group i happen after all its ends have been examined, so
                            // the loop over m_endConns above is not disturbed.
                            if (list3.Count > 0)
                            {
                                list2.AddRange(list3);
                                foreach (KeyValuePair<CRevConnector, List<CRevConnector>> current7 in dictionary2)
                                {
                                    // Each end that led to a merge is replaced by its collected
                                    // replacements. If all of them cancelled, it is simply
                                    // removed.
                                    connectedElementGroup.removeConn(current7.Key);
                                    if (current7.Value.Count != 0)
                                    {
                                        connectedElementGroup.addConns(current7.Value);
                                    }
                                }
                                foreach (int current8 in list3)
                                {
                                    // Group i absorbs the elements of every merged group and of
                                    // the walks that reached them.
                                    connectedElementGroup.addElements(list[current8].m_elements);
                                }
                                connectedElementGroup.addElements(dictionary);
                            }
                        }
                        i++;
                    }
                    // Absorbed groups are dropped. The survivors keep their relative order for the
                    // next pass.
                    List<ConnectedElementGroup> list6 = new List<ConnectedElementGroup>();
                    for (int k = 0; k < list.Count; k++)
                    {
                        if (!list2.Contains(k))
                        {
                            list6.Add(list[k]);
                        }
                    }
                    list = list6;
                }
            }
            while (list2.Count != 0);
            return list;
        }
        /// <summary>
        /// Wraps each connected group in an OffsetElementGroup. It then merges groups whose end
        /// connectors reach each other: the walk from end i contains end j's owner, and the walk
        /// from end j contains end i's owner. Returns an empty list rather than null on null or
        /// empty input.
        /// </summary>
        private List<OffsetElementGroup> mergeGroupList(List<ConnectedElementGroup> connectedgroupList)
        {
            List<OffsetElementGroup> list = new List<OffsetElementGroup>();
            if (connectedgroupList == null || connectedgroupList.Count == 0)
            {
                return list;
            }
            // A flat list of every end connector paired with the index of the OffsetElementGroup
            // it currently belongs to. The indexes are rewritten as groups are absorbed.
            List<KeyValuePair<CRevConnector, int>> list2 = new List<KeyValuePair<CRevConnector, int>>();
            foreach (ConnectedElementGroup current in connectedgroupList)
            {
                OffsetElementGroup offsetElementGroup = new OffsetElementGroup();
                list.Add(offsetElementGroup);
                offsetElementGroup.m_elementsList.Add(current.m_elements);
                foreach (CRevConnector current2 in current.m_endConns)
                {
                    KeyValuePair<Element, int> value = new KeyValuePair<Element, int>(current2.owner, current2.connector.Id);
                    // Ends are keyed by uniqueIdOfConnector and store the owner element with the
                    // connector id. A duplicate key would make Dictionary.Add throw.
                    offsetElementGroup.m_endConnList.Add(OffsetElementGroup.uniqueIdOfConnector(current2), value);
                    KeyValuePair<CRevConnector, int> item = new KeyValuePair<CRevConnector, int>(current2, list.Count - 1);
                    list2.Add(item);
                }
            }
            // Caches the element ids reached by walking from each end index, so each end is walked
            // at most once.
            Dictionary<int, List<long>> dictionary = new Dictionary<int, List<long>>();
            // End indexes already paired with an earlier end. They are not examined again.
            List<int> list3 = new List<int>();
            for (int i = 0; i < list2.Count; i++)
            {
                if (!list3.Contains(i))
                {
                    if (!dictionary.ContainsKey(i))
                    {
                        Dictionary<long, CRevElement> dictionary2 = new Dictionary<long, CRevElement>();
                        List<CRevConnector> allConnectors = new List<CRevConnector>();
                        OffsetElementsGroupOp.traverseRouteByConnector(list2[i].Key, dictionary2, allConnectors);
                        dictionary.Add(i, new List<long>(dictionary2.Keys));
                    }
                    List<long> list4 = dictionary[i];
                    long value3 = ElemId.GetValue(list2[i].Key.owner.Id);
                    List<int> list5 = new List<int>();
                    // For example, if pipes P and Q meet through one fitting, an end on P walks
                    // through the fitting into Q. If Q's end walks back into P, the two ends are
                    // paired.
                    for (int j = i + 1; j < list2.Count; j++)
                    {
                        if (!list3.Contains(j))
                        {
                            if (!dictionary.ContainsKey(j))
                            {
                                Dictionary<long, CRevElement> dictionary3 = new Dictionary<long, CRevElement>();
                                List<CRevConnector> allConnectors2 = new List<CRevConnector>();
                                OffsetElementsGroupOp.traverseRouteByConnector(list2[j].Key, dictionary3, allConnectors2);
                                dictionary.Add(j, new List<long>(dictionary3.Keys));
                            }
                            List<long> list6 = dictionary[j];
                            long value4 = ElemId.GetValue(list2[j].Key.owner.Id);
                            if (list4.Contains(value4) && list6.Contains(value3))
                            {
                                list5.Add(j);
                            }
                        }
                    }
                    if (list5.Count > 0)
                    {
                        // Paired ends are consumed. End i itself is not added, since the outer
                        // loop moves past it.
                        list3.AddRange(list5);
                        List<string> list7 = new List<string>();
                        // The group that owns end i is the merge target.
                        int value5 = list2[i].Value;
                        OffsetElementGroup offsetElementGroup2 = list[value5];
                        List<OffsetElementGroup> list8 = new List<OffsetElementGroup>();
                        list7.Add(OffsetElementGroup.uniqueIdOfConnector(list2[i].Key));
                        List<int> list9 = new List<int>();
                        foreach (int current3 in list5)
                        {
                            string item2 = OffsetElementGroup.uniqueIdOfConnector(list2[current3].Key);
                            if (!list7.Contains(item2))
                            {
                                list7.Add(item2);
                            }
                            int value6 = list2[current3].Value;
                            if (!list9.Contains(value6))
                            {
                                list9.Add(value6);
                                list8.Add(list[value6]);
                            }
                        }
                        // Merging happens only when the paired ends give more than one distinct
                        // unique id. Pairs that collapse to the same id change nothing.
                        if (list7.Count > 1)
                        {
                            // The target absorbs the groups of the paired ends, and the collected
                            // connector ids are passed along with them.
                            offsetElementGroup2.mergeGroups(list8, list7);
                            using (List<int>.Enumerator enumerator3 = list9.GetEnumerator())
                            {
                                while (enumerator3.MoveNext())
                                {
                                    int absorbedIndex = enumerator3.Current;
                                    // Every end still pointing at an absorbed group is redirected
                                    // to the target. Ends absorbed earlier follow along as their
                                    // group is absorbed in turn.
                                    for (int k = 0; k < list2.Count; k++)
                                    {
                                        if (list2[k].Value == absorbedIndex)
                                        {
                                            KeyValuePair<CRevConnector, int> keyValuePair = list2[k];
                                            CRevConnector key = keyValuePair.Key;
                                            KeyValuePair<CRevConnector, int> item3 = new KeyValuePair<CRevConnector, int>(key, value5);
                                            list2[k] = item3;
                                        }
                                    }
                                }
                                continue;
                            }
                        }
                    }
                }
            }
            // The result holds each group still referenced by some end, in order of first
            // reference. Absorbed groups drop out. So does any group that had no end connectors,
            // because nothing in the end list points to it.
            List<OffsetElementGroup> list10 = new List<OffsetElementGroup>();
            List<int> list11 = new List<int>();
            for (int l = 0; l < list2.Count; l++)
            {
                KeyValuePair<CRevConnector, int> keyValuePair2 = list2[l];
                int value7 = keyValuePair2.Value;
                if (!list11.Contains(value7))
                {
                    list11.Add(value7);
                    list10.Add(list[value7]);
                }
            }
            return list10;
        }
    }
}
