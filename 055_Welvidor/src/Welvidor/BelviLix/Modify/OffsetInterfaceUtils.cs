/*
 * Reconnects MEP runs after they have been offset. OffsetElementsGroupOp splits the moved elements
 * into groups, and each group is handled inside its own Revit TransactionGroup, which is
 * assimilated when the group reports eOK and rolled back otherwise. For each group,
 * breakAndGetConnectPairs runs one transaction that detaches end connectors, deleting the fittings
 * on their routes or splitting curves near them, and records moved-side and other-side connector
 * pairs. removeRepeatElement thins the moved-element map, and tryConnectByNoSteps receives the
 * pairs. Results are EVerticalCrossingResult flags combined with bitwise OR, and m_doc is the
 * document every step edits.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using CalleRia;
using ElemId = Welvidor.RevitAPI.Element.ElemId;

namespace Welvidor.BelviLix.Modify
{
    public partial class OffsetInterfaceUtils
    {
        private UIApplication m_uiApp;
        private UIDocument m_uiDoc;
        private Document m_doc;
        /// <summary>
        /// Starts as true, is set to the caller's choice only while one group is being connected,
        /// and can also be set through setIgnoreErrorWaringFlag.
        /// </summary>
        private bool m_ignoreErrorWaringFlag;

        /// <summary>
        /// Reads ActiveUIDocument.Document at once, so an application must have an active document
        /// when this object is built.
        /// </summary>
        public OffsetInterfaceUtils(UIApplication uiApp)
        {
            m_ignoreErrorWaringFlag=true;
            m_uiApp = uiApp;        
            m_uiDoc =uiApp.ActiveUIDocument;
            m_doc = m_uiDoc.Document;
        }
        /// <summary>
        /// Returns the OR of every group's result flags. eOK is set if at least one group was
        /// assimilated, and eFailedWithOtherException is set if any group threw. Any exception
        /// outside the per-group handling is swallowed, and the flags gathered so far are returned.
        /// </summary>
        public EVerticalCrossingResult GroupAndConnectMEPSegmentsInTrans(List<Element> movedElements,XYZ moveVec, bool ignoreRevitError,double angle)
        {
            EVerticalCrossingResult result = EVerticalCrossingResult.eUnknown;
            try
            {
                OffsetElementsGroupOp groupOP = new OffsetElementsGroupOp();
                // Each group is processed and committed or undone independently, so one failing
                // group does not undo groups that were already assimilated.
                List<OffsetElementGroup> offsetgroups = groupOP.runGroup(movedElements);
                bool finalresult = false;
                foreach (OffsetElementGroup offsetgroup in offsetgroups)
                {
                    TransactionGroup transG = new TransactionGroup(m_doc);
                    if (transG.Start("Offset Sub") == TransactionStatus.Started)
                    {
                        try
                        {
                            // The caller's ignore-errors choice applies only during this group's
                            // connect call. The flag is reset to true right after that call
                            // returns.
                            m_ignoreErrorWaringFlag = ignoreRevitError;
                            result =  result | connectMEPSegmentsInTransWithoutUI(offsetgroup, moveVec,angle);
                            m_ignoreErrorWaringFlag = true;
                            // result accumulates across groups, so the eOK bits are tested here
                            // and then toggled off by XOR below. The next group's test then sees
                            // only its own eOK, and eOK is restored once after the loop.
                            if ((result & EVerticalCrossingResult.eOK) != EVerticalCrossingResult.eUnknown)
                            {
                                transG.Assimilate();
                                result = result ^ EVerticalCrossingResult.eOK;
                                finalresult = true;
                            }
                            else
                            {                               
                                // Undoes every transaction this group committed, including the
                                // fitting deletions and curve splits made by
                                // breakAndGetConnectPairs.
                                transG.RollBack();
                            }
                        }
                        catch (Exception)
                        {
                            // breakAndGetConnectPairs rethrows after rolling back its own
                            // transaction. That exception lands here, where the whole group is
                            // undone if it is still open.
                            if (transG.GetStatus() == TransactionStatus.Started)
                            {
                                transG.RollBack();
                            }
                            result = result | EVerticalCrossingResult.eFailedWithOtherException;
                        }
                        
                    }
                }
                // Adds eOK back when any group succeeded, even if other groups failed.
                if (finalresult)
                {
                    result = result | EVerticalCrossingResult.eOK;
                }
                
            }
            catch (Exception )
            {
            }
            

            return  result;
        }
        public void setIgnoreErrorWaringFlag(bool flag)
        {
            m_ignoreErrorWaringFlag = flag;
        }
        

        /// <summary>
        /// Runs the three per-group phases in order: break connections and collect pairs in a
        /// committed transaction, drop repeated moved elements, then hand the pairs to
        /// tryConnectByNoSteps. The result of that last call is what gets returned.
        /// </summary>
        private EVerticalCrossingResult connectMEPSegmentsInTransWithoutUI(OffsetElementGroup offsetgroup, XYZ moveVec,double angle)
        {
            EVerticalCrossingResult result = EVerticalCrossingResult.eUnknown;
            // movedEleToConsList and otherEleToConsList grow in step, so entry i of each describes
            // the same end. The moved side is keyed by Element and the other side by 64-bit
            // element id, each with a connector id.
            List<List<KeyValuePair<Element, int>>> movedEleToConsList = new List<List<KeyValuePair<Element, int>>>();
            List<List<KeyValuePair<long, int>>> otherEleToConsList = new List<List<KeyValuePair<long, int>>>();
            // Keyed by 64-bit element id. It is filled only by the multi-connector branches or by
            // the fallback at the end of breakAndGetConnectPairs.
            Dictionary<long, Element> movedElements = new Dictionary<long, Element>();

            breakAndGetConnectPairs(offsetgroup, moveVec, movedEleToConsList, otherEleToConsList, movedElements);
            
            removeRepeatElement(movedElements);

            EVerticalCrossingResult transResult = tryConnectByNoSteps(movedElements, movedEleToConsList, otherEleToConsList, moveVec, angle);
            if (EVerticalCrossingResult.eOK == transResult)
                result = EVerticalCrossingResult.eOK;
            else
                result = transResult;

            return result;
        }

        /// <summary>
        /// Runs in a single transaction. For every end connector of the group that is still
        /// connected, it either disconnects the connector and deletes the fittings on its route, or
        /// splits a curve near the connector so the piece next to the joint can move on its own. It
        /// appends matching entries to movedEleToConsList and otherEleToConsList and may change
        /// offsetgroup by removing elements or adding connector groups.
        /// </summary>
        private void breakAndGetConnectPairs(OffsetElementGroup offsetgroup, XYZ offsetVec, List<List<KeyValuePair<Element, int>>> movedEleToConsList, List<List<KeyValuePair<long, int>>> otherEleToConsList,  Dictionary<long, Element> movedElements)
        {
            using (Transaction transDeleteFitting = new Transaction(m_doc))
            {
                if (transDeleteFitting.Start("Break & Delete Fittings") == TransactionStatus.Started)
                {
                    try
                    {
                        // Holds unique ids of end connectors already handled, so a connector that
                        // shares an end-connector group with an earlier one is skipped.
                        List<string> handledEndConList = new List<string>();
                        // Each value pairs an element with a connector id, which
                        // getendConnectorOfRevElementById resolves to a CRevConnector. Pairs that
                        // do not resolve are dropped.
                        List<KeyValuePair<Element, int>> eles = new List<KeyValuePair<Element, int>>(offsetgroup.m_endConnList.Values);

                        List<CRevConnector> listConnectors = new List<CRevConnector>();
                        foreach (KeyValuePair<Element, int> pair in eles)
                        {
                            CRevConnector connector = getendConnectorOfRevElementById(new CRevElement(pair.Key), pair.Value);
                            if (connector == null)
                                continue;
                            // Connectors facing against the offset vector are put at the front, so
                            // they are handled before the others.
                            if (connector.isOppositeDirection(offsetVec))
                            {
                                listConnectors.Insert(0, connector) ;                 
                            }
                            else
                            {
                                listConnectors.Add(connector);                    
                            }                            
                        }
                        foreach (CRevConnector connector in listConnectors)
                        {
                            CRevConnector connInGroup = connector;
                            if (connector == null)
                                continue;
                            // A connector with no neighbour is not attached to anything, so there
                            // is nothing to break.
                            CRevConnector neighbour = connector.neighbour();
                            if (neighbour == null)
                                continue;

                            // This is an exact type test, so subclasses of FamilyInstance do not
                            // take this branch.
                            if (connector.owner.GetType() == typeof(FamilyInstance))
                            {
                                if (OffSetCrossUtils.IsUnionFitting(connector.owner as FamilyInstance))
                                {
                                    // For a union, the first other end neighbour that is a
                                    // supported segment in this group replaces the union as the
                                    // working connector. The union is then removed from the group,
                                    // and processing continues from that segment's connector and
                                    // its neighbour.
                                    foreach (CRevConnector unionNeighbour in new CRevElement(connector.owner).endNeighbours)
                                    {
                                        if (unionNeighbour.ownerId64 == neighbour.ownerId64)
                                            continue;
                                        if (OffsetElementsGroupOp.isSupportedMEPSegment(unionNeighbour.owner) && offsetgroup.containElement(unionNeighbour.ownerId64))
                                        {
                                            offsetgroup.removeElement(connInGroup.ownerId64);
                                            connInGroup = unionNeighbour;
                                            neighbour = unionNeighbour.neighbour();
                                            break;
                                        }
                                    }
                                }
                                else if (connector.isRound())
                                {
                                    // For a round fitting, the route is traversed from its
                                    // neighbour. If it ends in exactly two distinct, parallel
                                    // (tolerance 0.1) supported segments that are both in the
                                    // group, the fitting is dropped from the group and the far
                                    // ends of those two segments become a new connector group.
                                    // Processing then continues from the first far end.
                                    Dictionary<long, CRevElement> neighbourRouteElements = new Dictionary<long, CRevElement>();
                                    List<CRevConnector> neighbourRouteEnds = new List<CRevConnector>();
                                    OffsetElementsGroupOp.traverseRouteByConnector(neighbour, neighbourRouteElements, neighbourRouteEnds);
                                    if (neighbourRouteEnds.Count == 2
                                        && offsetgroup.containElement(neighbourRouteEnds[0].ownerId64)
                                        && offsetgroup.containElement(neighbourRouteEnds[1].ownerId64)
                                        && OffsetElementsGroupOp.isSupportedMEPSegment(neighbourRouteEnds[0].owner)
                                        && OffsetElementsGroupOp.isSupportedMEPSegment(neighbourRouteEnds[1].owner)
                                        && CRevGeomUtils.areParallel(neighbourRouteEnds[0].direction, neighbourRouteEnds[1].direction, 0.1)
                                        && neighbourRouteEnds[0].ownerId64 != neighbourRouteEnds[1].ownerId64)
                                    {
                                        CRevConnector firstOtherEnd = otherEndConnectorOfCurveElement(neighbourRouteElements[neighbourRouteEnds[0].ownerId64] as CRevCurveElement, neighbourRouteEnds[0].connector.Id);
                                        CRevConnector secondOtherEnd = otherEndConnectorOfCurveElement(neighbourRouteElements[neighbourRouteEnds[1].ownerId64] as CRevCurveElement, neighbourRouteEnds[1].connector.Id);
                                        if (firstOtherEnd != null && secondOtherEnd != null)
                                        {
                                            offsetgroup.removeElement(connector.ownerId64);
                                            List<CRevConnector> newConnGroup = new List<CRevConnector>();
                                            newConnGroup.Add(firstOtherEnd);
                                            newConnGroup.Add(secondOtherEnd);
                                            offsetgroup.addConnGroups(newConnGroup);
                                            connInGroup = firstOtherEnd;
                                            neighbour = firstOtherEnd.neighbour();
                                        }
                                    }
                                }
                            }

                            // Skips connectors whose group was already handled through an earlier
                            // member. Pulling in the whole group at once keeps each group to a
                            // single set of pairs.
                            string uniqueId = OffsetElementGroup.uniqueIdOfConnector(connInGroup);
                            if (handledEndConList.Contains(uniqueId))
                                continue;

                            List<long> groupOwnerIds = new List<long>();
                            groupOwnerIds.Add(connInGroup.ownerId64);
                            List<CRevConnector> groupConnectors = new List<CRevConnector>();
                            groupConnectors.Add(connInGroup);
                            // Every end-connector group containing this connector adds its other
                            // members, and their owner ids, to the working set. All of those ids
                            // are marked handled.
                            foreach (List<string> endConnGroup in offsetgroup.m_endConnGroups)
                            {
                                if (endConnGroup.Contains(uniqueId))
                                {
                                    handledEndConList.AddRange(endConnGroup);
                                    foreach (string conId in endConnGroup)
                                    {
                                        if (conId == uniqueId)
                                            continue;
                                        if (offsetgroup.m_endConnList.ContainsKey(conId))
                                        {
                                            KeyValuePair<Element, int> endPair = offsetgroup.m_endConnList[conId];
                                            CRevConnector endCon = getendConnectorOfRevElementById(new CRevElement(endPair.Key), endPair.Value);
                                            groupConnectors.Add(endCon);
                                            groupOwnerIds.Add(ElemId.GetValue(endPair.Key.Id));
                                        }
                                    }
                                }
                            }

                            // Supported segments reached on the route from the working connector,
                            // other than the group's own owners, contribute their far end
                            // connector. These far ends make up the other side that the moved ends
                            // must reconnect to.
                            Dictionary<long, CRevElement> routeElements = new Dictionary<long, CRevElement>();
                            List<CRevConnector> routeConnectors = new List<CRevConnector>();
                            OffsetElementsGroupOp.traverseRouteByConnector(connInGroup, routeElements, routeConnectors);
                            List<CRevConnector> otherEndConnectors = new List<CRevConnector>();
                            foreach (CRevConnector routeCon in routeConnectors)
                            {
                                if (OffsetElementsGroupOp.isSupportedMEPSegment(routeCon.owner))
                                {
                                    if (groupOwnerIds.Contains(routeCon.ownerId64))
                                        continue;
                                    CRevConnector otherEnd = otherEndConnectorOfCurveElement(routeElements[routeCon.ownerId64] as CRevCurveElement, routeCon.connector.Id);
                                    if (otherEnd != null)
                                        otherEndConnectors.Add(otherEnd);
                                }
                            }

                            List<CRevConnector> allConnectors = new List<CRevConnector>();
                            allConnectors.AddRange(groupConnectors);
                            allConnectors.AddRange(otherEndConnectors);
                            // Decides from the directions of the group's connectors and the far
                            // ends whether the offset lies in their plane. This answer drives the
                            // choice between splitting a curve and deleting fittings.
                            bool movedInPlane = isMoveInPlane(allConnectors, offsetVec);

                            // Single-connector case. It adds exactly one pair of lists, and it
                            // does not add to movedElements.
                            if (groupConnectors.Count == 1)
                            {
                                List<KeyValuePair<Element, int>> movedConnectors = new List<KeyValuePair<Element, int>>();
                                List<KeyValuePair<long, int>> otherConnectors = new List<KeyValuePair<long, int>>();
                                bool isFamilyInstance = connInGroup.owner.GetType() == typeof(FamilyInstance);
                                // For a fitting moved out of plane, the neighbouring segment is
                                // split instead, if it is a supported segment. Otherwise both
                                // lists stay empty but are still added.
                                if (isFamilyInstance && !movedInPlane)
                                {
                                    if (OffsetElementsGroupOp.isSupportedMEPSegment(neighbour.owner))
                                    {
                                        splitCurveAndSaveConnectors(neighbour, movedConnectors, otherConnectors);
                                    }
                                }
                                else
                                {
                                    // A fitting moved in plane leaves needSplit false and goes
                                    // straight to disconnecting and deleting fittings.
                                    bool needSplit = false;
                                    if (!isFamilyInstance)
                                    {
                                        bool hasAccessory = false;
                                        foreach (KeyValuePair<long, CRevElement> routePair in routeElements)
                                        {
                                            if (routePair.Value.isAccessory())
                                            {
                                                hasAccessory = true;
                                                break;
                                            }
                                        }
                                        // An accessory anywhere on the route always forces a
                                        // split, ahead of the geometric rules below.
                                        if (hasAccessory)
                                        {
                                            needSplit = true;
                                        }
                                        else
                                        {
                                            if (!movedInPlane && otherEndConnectors.Count > 1)
                                                needSplit = true;
                                            // Exception for round connectors: when both far ends
                                            // are not parallel to the working connector, no split
                                            // is done even out of plane. For example, if the
                                            // working connector points along X and the two far
                                            // ends point along Y and Z, needSplit is set back to
                                            // false.
                                            if (otherEndConnectors.Count == 2 && connInGroup.isRound()
                                                && !CRevGeomUtils.areParallel(connInGroup.direction, otherEndConnectors[0].direction, 0.1)
                                                && !CRevGeomUtils.areParallel(connInGroup.direction, otherEndConnectors[1].direction, 0.1))
                                                needSplit = false;
                                        }
                                    }

                                    // After the split, pieces still owned by the working
                                    // connector's element form the moved side, and pieces of any
                                    // other element form the other side.
                                    if (needSplit)
                                    {
                                        foreach (CRevConnector splitCon in splitCurveElementNearConnector(connInGroup))
                                        {
                                            if (splitCon.ownerId64 != connInGroup.ownerId64)
                                                otherConnectors.Add(new KeyValuePair<long, int>(ElemId.GetValue(splitCon.owner.Id), splitCon.connector.Id));
                                            else
                                                movedConnectors.Add(new KeyValuePair<Element, int>(splitCon.owner, splitCon.connector.Id));
                                        }
                                    }
                                    else
                                    {
                                        // Connectors are disconnected before fittings are deleted,
                                        // so the moved ends are detached from the fittings first.
                                        foreach (CRevConnector groupCon in groupConnectors)
                                        {
                                            groupCon.disconnect();
                                        }
                                        foreach (KeyValuePair<long, CRevElement> routePair in routeElements)
                                        {
                                            if (routePair.Value.isFitting())
                                                m_doc.Delete(routePair.Value.element.Id);
                                        }
                                        foreach (CRevConnector groupCon in groupConnectors)
                                        {
                                            movedConnectors.Add(new KeyValuePair<Element, int>(groupCon.owner, groupCon.connector.Id));
                                        }
                                        foreach (CRevConnector otherCon in otherEndConnectors)
                                        {
                                            otherConnectors.Add(new KeyValuePair<long, int>(ElemId.GetValue(otherCon.owner.Id), otherCon.connector.Id));
                                        }
                                    }
                                }
                                // Added even when empty, which keeps the two lists index-aligned.
                                movedEleToConsList.Add(movedConnectors);
                                otherEleToConsList.Add(otherConnectors);
                            }
                            else
                            {
                                // Splitting is skipped when two parallel round group connectors
                                // face at most two far ends. In that case the fittings between
                                // them are removed instead.
                                bool canSplit = true;
                                if (connInGroup.isRound() && (otherEndConnectors.Count == 2 || otherEndConnectors.Count == 1) && groupConnectors.Count == 2
                                    && CRevGeomUtils.areParallel(groupConnectors[0].direction, groupConnectors[1].direction, 0.1))
                                {
                                    canSplit = false;
                                }

                                // Out of plane with splitting allowed, each group connector's
                                // element is split on its own and gets its own pair of lists. The
                                // moved pieces are also recorded in movedElements.
                                if (!movedInPlane && canSplit)
                                {
                                    foreach (CRevConnector groupCon in groupConnectors)
                                    {
                                        List<CRevConnector> splitConnectors = splitCurveElementNearConnector(groupCon);
                                        List<KeyValuePair<Element, int>> movedConnectors = new List<KeyValuePair<Element, int>>();
                                        List<KeyValuePair<long, int>> otherConnectors = new List<KeyValuePair<long, int>>();
                                        foreach (CRevConnector splitCon in splitConnectors)
                                        {
                                            if (splitCon.ownerId64 != groupCon.ownerId64)
                                            {
                                                otherConnectors.Add(new KeyValuePair<long, int>(ElemId.GetValue(splitCon.owner.Id), splitCon.connector.Id));
                                            }
                                            else
                                            {
                                                movedConnectors.Add(new KeyValuePair<Element, int>(splitCon.owner, splitCon.connector.Id));
                                            }
                                        }
                                        foreach (KeyValuePair<Element, int> movedPair in movedConnectors)
                                        {
                                            long id = ElemId.GetValue(movedPair.Key.Id);
                                            if (!movedElements.ContainsKey(id))
                                                movedElements.Add(id, movedPair.Key);
                                        }
                                        movedEleToConsList.Add(movedConnectors);
                                        otherEleToConsList.Add(otherConnectors);
                                    }
                                }
                                else
                                {
                                    // In plane, or when splitting is not allowed, all group
                                    // connectors share one pair of lists after they are
                                    // disconnected and the fittings on the route are deleted.
                                    foreach (CRevConnector groupCon in groupConnectors)
                                    {
                                        groupCon.disconnect();
                                    }
                                    foreach (KeyValuePair<long, CRevElement> routePair in routeElements)
                                    {
                                        if (routePair.Value.isFitting())
                                            m_doc.Delete(routePair.Value.element.Id);
                                    }
                                    List<KeyValuePair<Element, int>> movedConnectors = new List<KeyValuePair<Element, int>>();
                                    List<KeyValuePair<long, int>> otherConnectors = new List<KeyValuePair<long, int>>();
                                    foreach (CRevConnector groupCon in groupConnectors)
                                    {
                                        movedConnectors.Add(new KeyValuePair<Element, int>(groupCon.owner, groupCon.connector.Id));
                                    }
                                    foreach (CRevConnector otherCon in otherEndConnectors)
                                    {
                                        otherConnectors.Add(new KeyValuePair<long, int>(ElemId.GetValue(otherCon.owner.Id), otherCon.connector.Id));
                                    }
                                    foreach (KeyValuePair<Element, int> movedPair in movedConnectors)
                                    {
                                        long id = ElemId.GetValue(movedPair.Key.Id);
                                        if (!movedElements.ContainsKey(id))
                                            movedElements.Add(id, movedPair.Key);
                                    }
                                    movedEleToConsList.Add(movedConnectors);
                                    otherEleToConsList.Add(otherConnectors);
                                }
                            }

                            // Regenerates after each connector, so connectors, neighbours and
                            // routes read for the next one reflect the splits and deletions just
                            // made.
                            m_doc.Regenerate();
                        }

                        // Fallback when no branch recorded a moved element. It takes the first
                        // element of the first dictionary in m_elementsList that is not a tap
                        // fitting, and if that dictionary holds only tap fittings, nothing is
                        // added.
                        if (movedElements.Count == 0)
                        {
                            foreach (Dictionary<long, CRevElement> groupElements in offsetgroup.m_elementsList)
                            {
                                foreach (KeyValuePair<long, CRevElement> elementPair in groupElements)
                                {
                                    if (elementPair.Value.element.GetType() == typeof(FamilyInstance) && OffSetCrossUtils.IsTapFitting(elementPair.Value.element as FamilyInstance))
                                        continue;
                                    movedElements.Add(elementPair.Key, elementPair.Value.element);
                                    break;
                                }
                                break;
                            }
                        }

                        transDeleteFitting.Commit();
                    }
                    catch (Exception)
                    {
                        // Rolls back this transaction and rethrows, so the caller also rolls back
                        // the enclosing TransactionGroup.
                        if (transDeleteFitting.GetStatus() == TransactionStatus.Started)
                        {
                            transDeleteFitting.RollBack();
                        }
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Removes moved elements that another kept entry already covers through
        /// Utility.GetPipeAndFittingByElevation. An id already marked as repeated is not used to
        /// mark others, so of two related entries the one enumerated first survives. Ids are
        /// removed after the loop because changing a Dictionary while enumerating it throws.
        /// </summary>
        private void removeRepeatElement(Dictionary<long, Element> movedElements)
        {
            List<long> repeatIds = new List<long>();
            foreach (var pair in movedElements)
            {
                if (!repeatIds.Contains(pair.Key))
                {
                    foreach (Element ele in Utility.GetPipeAndFittingByElevation(pair.Value))
                    {
                        long id = ElemId.GetValue(ele.Id);
                        if (id != pair.Key && movedElements.ContainsKey(id))
                            repeatIds.Add(id);
                    }
                }
            }

            foreach (long id in repeatIds)
            {
                movedElements.Remove(id);
            }
        }

        /// <summary>
        /// Gives pipes and ducts that have no MEPSystem the system type found on the other segments
        /// of the same kind. When several segments have a system, the id from the last one seen is
        /// used. Only the exact Pipe and Duct types are checked.
        /// </summary>
        private void checkAndUpdateNullSystem(List<Element> segments)
        {
            //check whether null pipe system
            ElementId pipeSystemId = null;
            ElementId ductSystemId = null;
            List<MEPCurve> nullSystemSegments = new List<MEPCurve>();
            string pipeSystemName = null;
            pipeSystemId = null;
            ductSystemId = null;
            foreach (Element ele in segments)
            {
                if (ele.GetType() == typeof(Pipe) || ele.GetType() == typeof(Duct))
                {
                    MEPCurve curve = ele as MEPCurve;
                    if (curve == null)
                        continue;
                    if (curve.MEPSystem != null)
                    {
                        // Both kinds share one name buffer. Only the ids written through ref are
                        // used later.
                        pipeSystemName = "";
                        if (ele.GetType() == typeof(Pipe))
                        {
                            CalleRia.RevitModifyInteraction.GetDuctPipeSystemTypeIdAndName(m_doc, curve, ref pipeSystemId, ref pipeSystemName);
                        }
                        else if (ele.GetType() == typeof(Duct))
                        {
                            CalleRia.RevitModifyInteraction.GetDuctPipeSystemTypeIdAndName(m_doc, curve, ref ductSystemId, ref pipeSystemName);
                        }                        
                    }
                    else
                    {
                        // Segments without a system are collected here and changed later, in one
                        // transaction.
                        nullSystemSegments.Add(curve);
                    }
                }
            }
            if (nullSystemSegments.Count>0)
            {
                // Nothing is changed unless at least one system type id was found. Each segment is
                // changed only when an id of its own kind is available.
                if (pipeSystemId != null || ductSystemId != null)
                {                    
                    using (Transaction transChangePipeDuctType = new Transaction(m_doc))
                    {
                        if (transChangePipeDuctType.Start("Adjust segments") == TransactionStatus.Started)
                        {
                            try
                            {
                                foreach (MEPCurve curve in nullSystemSegments)
                                {
                                    if (curve.GetType() == typeof(Pipe) && pipeSystemId != null)
                                    {
                                        (curve as Pipe).SetSystemType(pipeSystemId);
                                    }
                                    else if (curve.GetType() == typeof(Duct) && ductSystemId != null)
                                    {
                                        (curve as Duct).SetSystemType(ductSystemId);
                                    }
                                }
                                transChangePipeDuctType.Commit();
                            }
                            catch (Exception)
                            {
                                // A failure rolls back all system type changes in this transaction
                                // and is not reported to the caller.
                                if (transChangePipeDuctType.GetStatus() == TransactionStatus.Started)
                                {
                                    transChangePipeDuctType.RollBack();
                                }     
                            }
                        }                            
                    }
                }
            }           
        }

        /// <summary>
        /// The end connector with the given id is written to givenIdCon, and any other end
        /// connector goes to otherCon, with the last one winning. If no connector matches, a ref is
        /// left as the caller passed it.
        /// </summary>
        private void getCurveElementEndConnector(CRevElement movedCurveEle, int id, ref CRevConnector givenIdCon, ref CRevConnector otherCon)
        {
            foreach (CRevConnector pCon in movedCurveEle.endConnectors)
            {
                if (pCon.connector.Id == id)
                {
                    givenIdCon = pCon;
                }
                else
                {
                    otherCon = pCon;
                }
            }
        }

        /// <summary>
        /// Returns the first end connector whose id differs from curid. It returns null if the
        /// element is null, for example when a cast with as failed, or if no such end exists.
        /// </summary>
        private CRevConnector otherEndConnectorOfCurveElement(CRevCurveElement movedCurveEle, int curid)
        {
            if(movedCurveEle == null)
                return null;
            foreach (CRevConnector pCon in movedCurveEle.endConnectors)
            {
                if (pCon.connector.Id != curid)
                {
                    return pCon;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the end connector whose connector id equals curid, or null if the element is
        /// null or has no such end.
        /// </summary>
        private CRevConnector getendConnectorOfRevElementById(CRevElement revEle, int curid)
        {            
            if (revEle == null)
                return null;
            foreach (CRevConnector pCon in revEle.endConnectors)
            {
                if (pCon.connector.Id == curid)
                {
                    return pCon;
                }
            }
            return null;
        }

        /// <summary>
        /// Splits the connector's own curve element a short distance in from that connector and
        /// returns the connectors that movedele.split produces.
        /// </summary>
        private List<CRevConnector> splitCurveElementNearConnector(CRevConnector connInGroup)
        {
            CRevCurveElement movedele = new CRevCurveElement(connInGroup.owner);
            // Offset is twice the outer diameter, or twice the height for rectangular elements,
            // converted from millimetres to the document's feet.
            double elec_min_offset = (movedele.outerDiameter_mm * 2) / CRevConstants.feetToMM;
            if (movedele.isRectangular())
            {
                elec_min_offset = (movedele.height_mm * 2 )/ CRevConstants.feetToMM;
            }
            XYZ direction;
            double ourEndDistance, beyondEndDistance;
            // When the start point is nearer the connector, the end point is chosen, so direction
            // always points from the connector toward the far end of the element.
            double dist1 = movedele.startPoint.DistanceTo(connInGroup.connector.Origin);
            beyondEndDistance = movedele.endPoint.DistanceTo(connInGroup.connector.Origin);
            XYZ nearValidPoint = movedele.startPoint;
            if (dist1 < beyondEndDistance)
            {
                nearValidPoint = movedele.endPoint;
            }
            direction = nearValidPoint - connInGroup.connector.Origin;
            direction = direction.Normalize();
            // This is the sum of the connector's distances to both ends, which is the element
            // length when the connector sits at an end.
            ourEndDistance = beyondEndDistance + dist1;
            List<CRevConnector> unhandledConnectors;
            // For example, with a 100 mm outer diameter the offset is 200 mm. A 1000 mm element,
            // being over 400 mm, is split 200 mm from the connector, while a 300 mm element is
            // split at a third of its length, 100 mm from it.
            if (ourEndDistance > elec_min_offset * 2)
            {
                unhandledConnectors = movedele.split(connInGroup.connector.Origin + direction * elec_min_offset);
            }
            else
            {
                unhandledConnectors = movedele.split(connInGroup.connector.Origin + direction * ourEndDistance / 3);
            }
            return unhandledConnectors;
        }

        /// <summary>
        /// Splits near the given connector. Unlike the other split sites here, pieces owned by an
        /// element other than the given connector's go to movedConnectors, and pieces still owned
        /// by it go to otherConnectors.
        /// </summary>
        private void splitCurveAndSaveConnectors(CRevConnector connInGroup, List<KeyValuePair<Element, int>> movedConnectors, List<KeyValuePair<long, int>> otherConnectors)
        {
            List<CRevConnector> unhandledConnectors = splitCurveElementNearConnector(connInGroup);
            foreach (CRevConnector con in unhandledConnectors)
            {
                if (con.ownerId64 != connInGroup.ownerId64)
                {
                    KeyValuePair<Element, int> pair = new KeyValuePair<Element, int>(con.owner, con.connector.Id);
                    movedConnectors.Add(pair);
                }
                else
                {
                    KeyValuePair<long, int> pair = new KeyValuePair<long, int>(ElemId.GetValue(con.owner.Id), con.connector.Id);
                    otherConnectors.Add(pair);
                }
                
            }
        }

        /// <summary>
        /// Returns true when some connector direction is not parallel to the first one and the
        /// offset is not parallel to their cross product. Otherwise it returns whether the first
        /// connector's direction is parallel to the offset, and an empty list gives false.
        /// </summary>
        private bool isMoveInPlane(List<CRevConnector> allConnectors, XYZ offsetDir)
        {
            int cur = 1;
            bool isMovedInPlane = false;
            if (cur < allConnectors.Count)
            {
                // Skips directions parallel to the first one (tolerance 0.1) to find a second
                // direction that, together with the first, spans a plane.
                while (cur < allConnectors.Count && CRevGeomUtils.areParallel(allConnectors[cur].direction, allConnectors[0].direction, 0.1))
                {
                    ++cur;
                }
                if (cur < allConnectors.Count)
                {
                    // For example, directions X and Y give a normal along Z. An offset along X is
                    // not parallel to it and returns true here, while an offset along Z falls
                    // through to the check below.
                    XYZ norm = allConnectors[cur].direction.CrossProduct(allConnectors[0].direction);
                    if (!CRevGeomUtils.areParallel(offsetDir, norm, 0.1))
                    {
                        isMovedInPlane = true;
                        return isMovedInPlane;
                    }
                }
            }
            // Reached when all directions are parallel, when there is a single connector, or when
            // the offset lies along the normal. Only the first connector is tested before
            // returning, so with one connector along X and an offset along X the result is true.
            foreach (CRevConnector con in allConnectors)
            {
                return CRevGeomUtils.areParallel(con.direction, offsetDir, 0.1) ? true : false;
            }
            return isMovedInPlane;
        }
    }
}
