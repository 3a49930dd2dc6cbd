/*
 * Resizes a batch of product elements in a document and reports per element how the resize went.
 * Callers queue components with Add and then call ResizeComponents. That method first snapshots
 * each component's curve neighbours into ComponentConnections. It then lets the subclass load
 * families and change types, and sets connection sizes and insulation on components not yet
 * reported. Next it creates, resizes or removes reducers next to each component and flags
 * components whose neighbouring curves became faulty. CheckResults runs afterwards and uses the
 * snapshots to add one message per element. Results is shared by all steps: an element that
 * already has a message is skipped by the later steps.
 */
using Autodesk.Revit.Exceptions;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Common.Product;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using System;
using System.Collections.Generic;
using MCither = Welvidor.BelviLix.Interop;

namespace Welvidor.BelviLix.Features.Common
{
    /// <summary>
    /// Subclasses supply the family loading, the type change and the connection sizing; the shared
    /// sequence and the reducer handling live here.
    /// </summary>
    public abstract class ComponentResizer
    {
        /// <summary>
        /// All three lists start empty; the document, result collector and progress bar are kept
        /// for use by subclasses.
        /// </summary>
        public ComponentResizer(Autodesk.Revit.DB.Document doc, CRevOperationResult opeResult, 
            CRevThreadedProgressBar progbar)
        {
            Components = new List<CRevProductElement>();
            ResizedComponents = new List<CRevProductElement>();
            Document = doc;
            Results = opeResult;
            ComponentConnections = new List<ComponentNeighborData>();
            ProgressBar = progbar;
        }
        /// <summary>
        /// Counts queued components, not resized ones.
        /// </summary>
        public int Count { get { return Components.Count; } }
        protected abstract void LoadComponentFamiliesToProject();
        protected abstract void ChangeComponentsType();
        protected abstract void SetConnectionSize(CRevProductElement component);
        protected List<CRevProductElement> Components { get; set; }
        protected List<CRevProductElement> ResizedComponents { get; set; }
        protected Autodesk.Revit.DB.Document Document { get; set; }
        protected List<ComponentNeighborData> ComponentConnections { get; set; }
        protected CRevOperationResult Results { get; set; }
        protected CRevThreadedProgressBar ProgressBar { get; set;  }

        public bool ResizeComponents()
        {
            // With no queued components the document is not touched and false is returned.
            if (Components.Count > 0)
            {
                // The snapshots must be taken before any type change, so that CheckResults can
                // compare against the original curve neighbours.
                Components.ForEach(comp => AddConnectionData(comp));
                LoadComponentFamiliesToProject();

                // Select target types for components first
                Document.Regenerate();
                // The regenerations around the type change make the document reflect the loaded
                // families and the new types before connectors are read again.
                ChangeComponentsType();
                Document.Regenerate();

                // Check which components were successfully resized
                foreach (CRevProductElement component in Components)
                {
                    // A component that already has a message in Results, for example from family
                    // loading or the type change, is neither sized nor counted as resized.
                    if (!ResultAlreadySet(component))
                    {
                        SetConnectionSize(component);
                        UpdateInsulationThickness(component);
                        ResizedComponents.Add(component);
                    }
                }
                // Reducers are handled only after every component's connection size is set, so the
                // sizes they copy are final.
                UpdateReducers();
                foreach (CRevProductElement comp in ResizedComponents)
                {
                    // The return value is ignored; a failure shows up only as an error message in
                    // Results.
                    CheckCurveConnections(comp);
                }
            }
            // True means at least one component reached the sizing step, not that sizing worked;
            // CheckResults decides that.
            return ResizedComponents.Count > 0;
        }

        public void Add(CRevProductElement component)
        {
            Components.Add(component);
        }

        /// <summary>
        /// Walks the snapshots rather than Components. Each element is refreshed if stale and its
        /// parameters are reset, so the comparison below uses current values. Elements already
        /// reported are skipped, so each element gets at most one message from here.
        /// </summary>
        public void CheckResults()
        {
            foreach(ComponentNeighborData data in ComponentConnections)
            {
                CRevDetailedElement elem = data.Element;
                if (null != elem)
                {
                    if (!elem.isValid) elem.refresh();
                    elem.ResetParameters();
                    if (!ResultAlreadySet(elem))
                    {
                        // A match on either the product id or the product code against the
                        // calculation target counts as a successful resize.
                        if (elem.productId == elem.calculationData.newProductId || elem.productCode == elem.calculationData.newProductCode)
                        {
                            // Even with the right product, a lost curve connection turns the
                            // result into error 75618.
                            if (data.CheckNeighborConnections())
                            {
                                Results.addResultMessage(CRevString.localStr(75610, "The product was resized successfully"), 75610, CRevResultMessage.ResultType.ResultTypeNone, elem.element);
                                MTrace.WriteLine(MTrace.Note, string.Format("ResizeComponents/CheckResults: Elem {0}: The product was resized successfully.", elem?.Id64));
                            }
                            else
                            {
                                Results.addResultMessage(CRevString.localStr(75618, "All the connections could not be be kept after the resizing."), 75618, CRevResultMessage.ResultType.ResultTypeError, elem.element);
                                MTrace.WriteLine(MTrace.Note, string.Format("ResizeComponents/CheckResults: Elem {0}: The connections could be be kept after the resizing.", elem?.Id64));
                            }
                        }
                        else
                        {
                            Results.addResultMessage(CRevString.localStr(75620, "Sizing failed."), 75620, CRevResultMessage.ResultType.ResultTypeError, elem.element);
                            MTrace.WriteLine(MTrace.Note, string.Format("ResizeComponents/CheckResults: Elem {0}: Sizing failed", elem?.Id64));
                        }
                    }
                }
            }
        }

        private void AddConnectionData(CRevDetailedElement elem)
        {
            ComponentConnections.Add(new ComponentNeighborData(elem));
        }
        /// <summary>
        /// Checks the curve on the far side of each end connector. Because success is combined with
        /// &amp;=, one faulty curve makes the result false for good. The message is added at most
        /// once per call, and only if the component has none yet.
        /// </summary>
        private bool CheckCurveConnections(CRevDetailedElement component)
        {
            bool success = true;
            bool result_set = false;
            CRevConnectorSet connSet = component.endConnectorsMechanical;
            for (int i = 0; i < connSet.size; ++i)
            {
                CRevConnector conn = connSet.connectorAt(i);
                if (conn != null)
                {
                    if (!conn.isValid)
                        conn.refresh(Document);
                    // Only curve neighbours are checked; fittings attached directly are ignored
                    // here.
                    CRevConnector neigh = conn.neighbour(CRevNeighbourFlags.eCurveNeighbour);
                    if (neigh?.owner != null)
                    {

                        CRevDetailedElement neighElem = CRevElementFactory.instance.createDetailedElement(neigh.owner);
                        success &= CRevPartWorkNew.checkFaultyCurve(neighElem, null);
                        if (!success && !result_set)
                        {
                            result_set = true;
                            if (!ResultAlreadySet(component))
                                Results.addResultMessage(CRevString.localStr(75618, "All the connections could not be be kept after the resizing."), 75618, CRevResultMessage.ResultType.ResultTypeError, component.element);
                            MTrace.WriteLine(MTrace.Note, string.Format("ResizeComponents/checkFaultyCurve: Elem {0}: The connections could be be kept after the resizing.", component?.Id64));
                        }
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Reads an insulation type name from the RBS_REFERENCE_ANNOTATION_PARA parameter. It
        /// reapplies insulation only when that name is present and not empty. Returns whether
        /// insulating succeeded; ResizeComponents ignores the result.
        /// </summary>
        private bool UpdateInsulationThickness(CRevDetailedElement elem)
        {
            string insulationType = string.Empty;
            if(elem.Parameters.tryGetValue(Autodesk.Revit.DB.BuiltInParameter.RBS_REFERENCE_ANNOTATION_PARA, out insulationType) 
                && !string.IsNullOrEmpty(insulationType))
            {
                if (CRevUtil.insulate(Document, elem.element, insulationType))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// An exception while gathering is only logged. Reducers collected before the throw are
        /// still sized and offset, and reducers marked for removal are still removed.
        /// </summary>
        private void UpdateReducers()
        {
            List<CRevDetailedElement> reducers = new List<CRevDetailedElement>();
            List<CRevDetailedElement> skippedReducers = new List<CRevDetailedElement>();
            try
            {
                GetAndCreateReducers(reducers, skippedReducers);
            }
            catch (System.Exception ex)
            {
                MTrace.WriteLine(MTrace.Note, "ResizeComponents/UpdateReducers: Reducer creation failed: " + ex.Message);
            }
            // Sizes are set before offsets are computed, and removal comes last so removed
            // reducers are never sized.
            reducers.ForEach(reducer => { Reducer_SetSizes(reducer); });
            CRevCalcResultData.setReducerOffsets(Document, reducers);
            RemoveReducers(skippedReducers, Document);
        }
        /// <summary>
        /// Copies the neighbour connector's size onto con. For a non-round connector whose
        /// orientation is swapped relative to the neighbour, the two dimensions are swapped first.
        /// Returns true when the sizes already match or the size was set. Returns false when either
        /// connector is null or Revit rejects the size with InvalidOperationException.
        /// </summary>
        private bool Setsize(CRevConnector con, CRevConnector neighCon)
        {
            if (con != null && neighCon != null)
            {
                DimensionData newSize = new DimensionData(neighCon.size);
                if (!con.isRound() && con.isSwapped(neighCon))
                    newSize.Swap();
                if (con.size.Equals(newSize))
                    return true;
                try
                {
                    con.size = newSize;
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                {
                    return false; //Cannot change the size.
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// For each end connector of each component, it looks at the directly connected neighbour
        /// and the nearest curve. When both exist and the curve needs a reducer, an existing
        /// reducer is reused, or else a transition is created, bypassing a directly attached
        /// flange. When no reducer is needed, an existing reducer is marked for removal. A reducer
        /// with no curve beyond is still collected for sizing.
        /// </summary>
        private void GetAndCreateReducers(List<CRevDetailedElement> reducers, List<CRevDetailedElement> removed)
        {
            foreach (CRevProductElement component in Components)
            {
                CRevConnectorSet componentConnectorSet = component.endConnectorsMechanical;
                // Limits transition failures to one error message per component.
                bool hasErrors = false;
                for (int i = 0; i < componentConnectorSet.size; i++)
                {
                    CRevConnector componentConnector = componentConnectorSet.connectorAt(i);
                    if (!componentConnector.isValid) componentConnector.refresh(component.OwnerDocument);
                    var neighborConnector = componentConnector?.neighbour();
                    var reducingConnector = componentConnector?.neighbour(CRevNeighbourFlags.eCurveNeighbour);

                    if (null != neighborConnector && null != reducingConnector)
                    {
                        CRevDetailedElement neighborElement = CRevElementFactory.instance.createDetailedElement(neighborConnector.owner);
                        // The test is between the curve's connector and the component's connector,
                        // not the directly attached neighbour.
                        if (reducingConnector.isReducerNeededWith(componentConnector))
                        {
                            if (neighborElement.isReducer())
                            {
                                reducers.Add(neighborElement);
                            }
                            else
                            {
                                CRevConnector newNeighbour = null;
                                CRevDetailedElement flange = null;
                                // If the neighbour is a flange, it is disconnected and the
                                // transition is made to whatever the flange was attached to on its
                                // far side.
                                if (SkipFlange(component, neighborElement, ref newNeighbour, ref flange))
                                {
                                    neighborConnector = newNeighbour;
                                    neighborElement = CRevElementFactory.instance.createDetailedElement(neighborConnector.owner);
                                }
                                CRevProductElement creationResult = null;
                                bool productMissing;
                                if (CRevPartWorkNew.connectWithTransition(component, componentConnector, neighborElement, neighborConnector, ref creationResult, out productMissing) &&
                                    null != creationResult)
                                {
                                    if (creationResult.element.IsValidObject)
                                    {
                                        // The new transition takes over parameters from the
                                        // element it connects to and has its elevation updated
                                        // before it is sized.
                                        creationResult.inheritParameters(neighborElement);
                                        creationResult.updateElevation();
                                        reducers.Add(creationResult);
                                    }
                                    else
                                    {
                                        MTrace.WriteLine(MTrace.Error, string.Format("GetAndCreateReducers: Elem {0}: Reducer creation failed", component?.Id64));
                                    }
                                    // The bypassed flange is deleted only after the transition
                                    // call succeeded.
                                    if (null != flange)
                                        Document.Delete(flange.element.Id);
                                }
                                else if (!hasErrors)
                                {
                                    hasErrors = true;
                                    string message = CRevString.localStr(75618, "All the connections could not be be kept after the resizing.");
                                    int cultureId = 75618;
                                    // When no matching transition product exists, the
                                    // routing-preferences hint is appended and its message id
                                    // replaces 75618.
                                    if (productMissing)
                                    {
                                        message += "\n" + CRevString.localStr(880, "Could not find a matching Transition. Please check the routing preferences of the used type.");
                                        cultureId = 880;
                                    }
                                    Results.addResultMessage(message, cultureId, CRevResultMessage.ResultType.ResultTypeError, component.element);
                                }
                            }
                        }
                        else if (neighborElement.isReducer())
                        {
                            removed.Add(neighborElement);
                        }
                    }
                    else if (null != neighborConnector)
                    {
                        CRevDetailedElement neighborElement = CRevElementFactory.instance.createDetailedElement(neighborConnector.owner);
                        if (neighborElement.isReducer()) reducers.Add(neighborElement);
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when both elements are valid and neighElem is a flange. The flange is
        /// disconnected and recorded in skippedFlange whenever that happens, even if it does not
        /// yield exactly two ends. With two ends, the end not owned by comp becomes the new
        /// neighbour connector. Example: ends [A on comp, B on a duct] gives B. Returns true only
        /// in that two-end case.
        /// </summary>
        private bool SkipFlange(CRevDetailedElement comp, CRevDetailedElement neighElem, ref CRevConnector newNeighConn, 
            ref CRevDetailedElement skippedFlange)
        {
            if (null != comp && comp.isValid && null != neighElem && neighElem.isValid && neighElem.isFlange())
            {
                List<CRevConnector> flangeEnds = neighElem.disconnect();
                skippedFlange = neighElem;
                if (null != flangeEnds && flangeEnds.Count == 2)
                {
                    // check which end is the neighbor.
                    CRevConnector end1 = flangeEnds[0];
                    CRevConnector end2 = flangeEnds[1];
                    if (end1.ownerElemId?.Equals(comp.ElemID) == true)
                        newNeighConn = end2;
                    else
                        newNeighConn = end1;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Each reducer is disconnected and its id queued for deletion. Its two former neighbours
        /// are then joined directly, but only when the disconnect returns exactly two valid
        /// connectors.
        /// </summary>
        private void RemoveReducers(List<CRevDetailedElement> reducers, Autodesk.Revit.DB.Document doc)
        {
            List<Autodesk.Revit.DB.ElementId> remove = new List<Autodesk.Revit.DB.ElementId>();

            foreach (CRevDetailedElement red in reducers)
            {
                remove.Add(red.ElemID);
                List<CRevConnector> connectors = red.disconnect();
                if (connectors != null && connectors.Count == 2 &&
                    connectors[0].isValid && connectors[1].isValid)
                {
                    CRevConnector con1 = connectors[0];
                    CRevConnector con2 = connectors[1];
                    CRevDetailedElement elem1 = CRevElementFactory.instance.createDetailedElement(con1.owner);
                    CRevDetailedElement elem2 = CRevElementFactory.instance.createDetailedElement(con2.owner);

                    // Unless the first end belongs to an accessory, the ends are swapped, so con1
                    // is the accessory side whenever the first end was an accessory.
                    if (!elem1.isAccessory())
                    {
                        CRevDetailedElement tmpElem = elem1; elem1 = elem2; elem2 = tmpElem;
                        CRevConnector tmpCon = con1; con1 = con2; con2 = tmpCon;
                    }

                    if (con2 != null && con1 != null)
                    {
                        // A duct, a pipe or a flange on the con2 side is moved onto con1's origin
                        // to close the gap left by the reducer before the connectors are joined.
                        if (con2.ownerCategory64 == (long)Autodesk.Revit.DB.BuiltInCategory.OST_DuctCurves ||
                            con2.ownerCategory64 == (long)Autodesk.Revit.DB.BuiltInCategory.OST_PipeCurves ||
                            elem2.isFlange())
                            con2.moveNextTo(con1.connector.Origin);

                        con2.connector.ConnectTo(con1.connector);
                    }
                }
            }

            // All reducers are deleted in one call after every reconnection is done.
            if (remove.Count > 0)
                doc.Delete(remove);
        }

        /// <summary>
        /// True when Results already holds a message that references this element's Revit element.
        /// </summary>
        private bool ResultAlreadySet(CRevDetailedElement elem)
        {
            List<object> references = new List<object>();
            references.Add(elem.element);
            return Results.containsReferences(references);
        }

        /// <summary>
        /// If a stale reducer cannot be refreshed, nothing is changed. Otherwise its first two end
        /// connectors each take the size of their own neighbour; the Setsize results are ignored.
        /// </summary>
        private void Reducer_SetSizes(CRevDetailedElement reducer)
        {
            bool connSizeSet = true;
            if (reducer != null)
            {
                if (!reducer.isValid) connSizeSet = reducer.refresh();

                if (connSizeSet)
                {
                    var reducerFittings = reducer.endConnectorsMechanical;

                    var con1 = reducerFittings.connectorAt(0);
                    var neighCon1 = con1?.neighbour();
                    Setsize(con1, neighCon1);

                    var con2 = reducerFittings.connectorAt(1);
                    var neighCon2 = con2?.neighbour();
                    Setsize(con2, neighCon2);
                }
            }
        }

        /// <summary>
        /// A snapshot pairing each end connector's id with the id of its curve neighbour, or
        /// InvalidElementId when there is none, taken before the type change.
        /// </summary>
        protected class ComponentNeighborData
        {
            public ComponentNeighborData(CRevDetailedElement elem)
            {
                Element = elem;
                NeighborCurves = new List<Tuple<int, Autodesk.Revit.DB.ElementId>>();
                foreach (CRevConnector ownConn in elem.endConnectorsMechanical)
                {
                    CRevConnector neigh = ownConn.neighbour(CRevNeighbourFlags.eCurveNeighbour);
                    Autodesk.Revit.DB.ElementId neighId = (neigh?.owner == null) ? Autodesk.Revit.DB.ElementId.InvalidElementId : neigh.ownerElemId;
                    NeighborCurves.Add(Tuple.Create(ownConn.id, neighId));
                }
            }
            public List<Tuple<int, Autodesk.Revit.DB.ElementId>> NeighborCurves { get; set; }
            public CRevDetailedElement Element { get; set; }
            /// <summary>
            /// Matches current connectors to snapshot entries by position, or by connector id when
            /// the id at that position differs. It returns false as soon as a connector that had a
            /// curve neighbour now has none. It only checks that some curve is still attached, not
            /// that it is the same curve. Example: snapshot [(1, X), (2, none)] and current order
            /// [2, 1]. Connector 2 finds (2, none) and is skipped; connector 1 finds (1, X) and
            /// must still have a curve neighbour.
            /// </summary>
            public bool CheckNeighborConnections()
            {
                if (Element != null)
                {
                    int i = 0;
                    foreach (CRevConnector ownConn in Element.endConnectorsMechanical)
                    {
                        if (!ownConn.isValid) ownConn.refresh(Element.OwnerDocument);
                        int newid = ownConn.id;
                        int orgid = NeighborCurves[i].Item1;
                        Autodesk.Revit.DB.ElementId orgNeigh = Autodesk.Revit.DB.ElementId.InvalidElementId;
                        if (newid != orgid)
                        {
                            // If the id is not in the snapshot at all, orgNeigh stays invalid and
                            // this connector is not checked.
                            var item = NeighborCurves.Find(entry => entry.Item1 == newid);
                            if (item != null)
                            {
                                orgid = newid;
                                orgNeigh = item.Item2;
                            }
                        }
                        else orgNeigh = NeighborCurves[i].Item2;

                        if (orgNeigh != Autodesk.Revit.DB.ElementId.InvalidElementId)
                        {
                            CRevConnector newNeigh = ownConn.neighbour(CRevNeighbourFlags.eCurveNeighbour);

                            if (newNeigh?.owner == null)
                            {
                                MTrace.WriteLine(MTrace.Error,
                                    string.Format("ComponentNeighborData/CheckNeighborConnections: Elem {0}: curve neighbors are not the same anymore. Connections have been lost. Old connection to curve {1}", Element?.Id64, ElemId.GetValue(orgNeigh)));
                                return false;
                            }
                        }
                        ++i;
                    }
                }
                return true;
            }
        }
    }
}
