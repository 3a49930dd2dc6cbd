/*
 * Moves a picked component block, together with the rest of its functional bunch, to a point the
 * user drops it at, and then updates connections and names. Call_MoveComp checks the pick and
 * rebuilds the topology from terminal snapshots. It then sends busbar-type components to
 * MoveBusbarComponent and all others to MoveComponent; if the build throws, non-busbar blocks go
 * to TopologyFailedMoveComponent, which works only from drawing entities. Each path saves the
 * AutoCAD system variables, runs a jig chosen by component type, puts the variables back, moves
 * the entities, then flags a topology rebuild and calls Propogate. GetBunchName and
 * TopologyFailedMoveComponent share state through BunchDropAccepted.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.SingleLineDiagram;
using System;
using System.Collections.Generic;
using System.Linq;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using JaldeMex.EAP.SingleLineDiagram.Model.Composites;

namespace JaldeMex.EAP.Plugin.Ribbon.Edit
{
    internal class CompMove
    {
        /// <summary>
        /// Owning edit panel; every topology, jig, helper and builder object used here is reached
        /// through it, so it must be set before any move method runs.
        /// </summary>
        internal EditPanel EditRibbon { get; private set; }

        /// <summary>
        /// Set by GetBunchName to whether the last jig it ran ended with PromptStatus.OK;
        /// TopologyFailedMoveComponent reads it right after that call to decide whether to move
        /// anything.
        /// </summary>
        internal bool BunchDropAccepted { get; private set; }

        public CompMove(EditPanel er)
        {
            EditRibbon = er;
        }

        /// <summary>
        /// Entry point for the move command: it prompts for a block reference and then picks the
        /// move path from the topology.
        /// </summary>
        public void Call_MoveComp()
        {
            Database db = HostApplicationServices.WorkingDatabase;
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;

            PromptEntityOptions selEntityOpt = new PromptEntityOptions("\n " + CompositeApplicationResource.resSelectComponentToMove);
            selEntityOpt.SetRejectMessage(CompositeApplicationResource.resSelectedInvalidEntitySelectTheComponentBlock);
            // Passing true also accepts classes derived from BlockReference; other entities are
            // rejected with the message set above.
            selEntityOpt.AddAllowedClass(typeof(BlockReference), true);
            PromptEntityResult selEntityRes = ed.GetEntity(selEntityOpt);

            // A cancelled or failed pick ends the command before any drawing or topology work.
            if (selEntityRes.Status != PromptStatus.OK) return;

            string blkName = Utils.Instance.Dwg.GetBlockName(HostApplicationServices.WorkingDatabase, selEntityRes.ObjectId);
            // Enum.IsDefined on a string matches an exact, case-sensitive member name, so only
            // blocks named after a NetBlockNameEnumerator member can be moved.
            if (!Enum.IsDefined(typeof(NetBlockNameEnumerator), blkName))
            {
                ed.WriteMessage("\n" + CompositeApplicationResource.resNselectedInvalidEntity);
                return;
            }

            // The topology is rebuilt on every call so the Connections lookup below reflects the
            // drawing as it is now.
            try
            {
                // build the topology in the dwg
                TerminalSynchronizer ts = new TerminalSynchronizer(db);
                List<ComponentInfo> snapshots = ts.Synchronize();
                TopologyBuilder builder = new TopologyBuilder(db);
                EditRibbon.Ribbon.Topology = builder.Build(snapshots);
            }
            catch
            {
                // When the build fails, a busbar pick just ends; any other block is moved through
                // the entity-based fallback, which needs no topology.
                if (NetBlockNameEnumerator.NetBusbar.ToString() != blkName)
                {
                    TopologyFailedMoveComponent(db, selEntityRes.ObjectId);
                }

                return;
            }

            Dictionary<ObjectId, SLDComponent> connections = EditRibbon.Ribbon.Topology.Connections;
            // The picked id must be a key in Connections; the Dictionary indexer throws otherwise,
            // and this line is outside the try above.
            SLDComponent sldComp = connections[selEntityRes.ObjectId];

            // Busbars and both BTS kinds carry attached connectors and downstream groups, so they
            // take the multi-entity path; every other component moves as one functional bunch.
            if (sldComp is SLDBusbar || sldComp is SLDBtsDistribution || sldComp is SLDBtsRiser)
            {

                MoveBusbarComponent(db, sldComp);
            }
            else
            {
                MoveComponent(db, selEntityRes.ObjectId);
            }
        }

        /// <summary>
        /// Moves the functional bunch that contains moveobjId to a dropped point inside one
        /// transaction, then redoes parallel-transformer links, capacitor values and names as the
        /// drop needs.
        /// </summary>
        internal void MoveComponent(Database db, ObjectId moveobjId)
        {
            // Overwritten by the jig's out parameter; basePt is where the bunch's base point ends
            // up.
            Point3d basePt = new Point3d();

            bool isMove = false;
            bool isPlacedCorrectly = false;
            bool isSource = false;
            bool motorLoad = false;

            //Getting all SLDComponents from the Topology.
            List<SLDComponent> getallSldComp = EditRibbon.Ribbon.Topology.Connections.Values.ToList();

            //Selecting all SLDComponents of the Distribution Bunch
            List<SLDComponent> allSldCompExceptDistrbution = getallSldComp.Where(x => x.NetComponent is DistributionComponent).ToList();

            //List to Hilight the Connection connectors to be Deleted
            List<ObjectId> objIdsToBeHighlighted = new List<ObjectId>();

            //Getting Distribuiton Component, to further extend to get all other compoents
            foreach (SLDComponent sldComp in allSldCompExceptDistrbution)
            {
                objIdsToBeHighlighted.Add(sldComp.ComponentId.Value);
            }

            objIdsToBeHighlighted.Add(moveobjId);


            //Geting Name in the Bunch

            SLDNameAssigner myAssigner = new SLDNameAssigner(EditRibbon.Ribbon.Topology);
            // The bunch list is rebuilt from the fresh topology; sldComp1 comes back as the
            // component inside the found bunch that decides the jig type.
            List<List<SLDComponent>> allFunBunch = myAssigner.GetAllFunctionalBunch(EditRibbon.Ribbon.Topology.Connections);
            SLDComponent sldComp1 = null;
            List<SLDComponent> funBunch = EditRibbon.FunctionalBunchCopy.GetFunctionalBunch(allFunBunch,moveobjId, out sldComp1);
            // An empty bunch returns here, before any system variables are changed, so nothing
            // needs restoring.
            if (funBunch.Count == 0) return;

            SLDLoad loadComp = sldComp1 as SLDLoad;
            if (loadComp != null)
            {
                Dictionary<string, string> attributes = Utils.Instance.Dwg.GetAttributes(db, loadComp.AttributeId.Value);

                // The indexer throws if the load block has no CONTAINSMOTOR attribute.
                string isMotorLoad = attributes["CONTAINSMOTOR"];

                // Only the text after the first colon is parsed; for example "x: True" gives
                // motorLoad true, while a value with no colon or unparsable text leaves it false.
                string[] motorLoadValue = isMotorLoad.ToString().Split(':');

                if (motorLoadValue.Length > 1)
                {
                    Boolean.TryParse(motorLoadValue[1].Trim(), out motorLoad);
                }
            }



            //Get the old System Variables
            EditRibbon.OldVars.ReadSystemVariablesFromAcad();

            //Assign New variables for Jig
            EditRibbon.NewVars.ReadSystemVariablesFromAcad();
            // The jig runs with object snap mode 0x008, the snapper on and APERTURE at 50; OldVars
            // holds the user's values.
            EditRibbon.NewVars.Osmode = 0x008;
            EditRibbon.NewVars.Snapmode = (int)SnapMode.TurnOnSnapper;
            EditRibbon.NewVars.Aperture = 50;
            EditRibbon.NewVars.SetSystemVariablesToAcad();

            //Call the Jig for Placing the selected BuildingBlock
            PromptResult res;
            // Breaker and fuse bunches pass the bunch list so the jig block can be chosen from how
            // many protection and wiring parts the bunch holds.
            if (sldComp1 is SLDCircuitBreaker || sldComp1 is SLDFuseCombinationUnit)
            {
                res = EditRibbon.CompMove.CallJig(sldComp1, motorLoad, out basePt, out isMove, out isPlacedCorrectly, funBunch.Count, funBunch);
            }
            else
            {
                res = EditRibbon.CompMove.CallJig(sldComp1, motorLoad, out basePt, out isMove, out isPlacedCorrectly, funBunch.Count);
            }

            // Shows the busbar terminals again after the jig, which may have hidden them.
            EditRibbon.Helper.ShowBusBarTerminals(HostApplicationServices.WorkingDatabase);

            // Restored before the cancel check so a cancelled jig still leaves the user's settings
            // as they were.
            EditRibbon.OldVars.SetSystemVariablesToAcad();

            //Checking whether the user has canceled or not,
            if (res.Status != PromptStatus.OK) return;

            // isSource changes how GetBasePoint picks the bunch's reference point.
            if (sldComp1.NetComponent is SourceComponent)
            {
                isSource = true;
            }



            //Get the ObjectIdCollection  of allComponentswith attriubte entities
            List<ObjectId> allBunchObjId = new List<ObjectId>();
            // Both the block and its attribute entity of each bunch member are collected so labels
            // move with their symbols.
            foreach (SLDComponent sldComp in funBunch)
            {
                allBunchObjId.Add(sldComp.ComponentId.Value);
                allBunchObjId.Add(sldComp.AttributeId.Value);
            }

            //Set the Base Position of the Block being Copied
            Point3d blockBasePt = EditRibbon.FunctionalBunchMove.GetBasePoint(db, funBunch, isSource);
            // All edits below share one transaction so that the abort branch discards the move
            // together with everything done after it.
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                try
                {
                    //Move the Bunch to the Dropped Point by Vector Deviation
                    EditRibbon.FunctionalBunchMove.MoveEntity(db, allBunchObjId, blockBasePt, basePt);

                    // Only component blocks, without attributes, are passed to the vector graphics
                    // drawing.
                    ObjectIdCollection allIdsFromBunch = new ObjectIdCollection();
                    foreach (SLDComponent bunchComp in funBunch)
                    {
                        allIdsFromBunch.Add(bunchComp.ComponentId.Value);
                    }

                    bool cp = false;
                    // isMove holds the jig's isConnected result, that is, whether the drop point
                    // validated as touching a connection.
                    if (isMove)
                    {
                        // The last argument is 3 when the placement validated as correct and 1
                        // otherwise.
                        EditRibbon.Helper.DrawVectorGraphics(HostApplicationServices.WorkingDatabase, allIdsFromBunch, isPlacedCorrectly ? 3 : 1);

                        // A source dropped correctly has its parallel connections updated or
                        // removed and then rebuilt on its new busbar.
                        if (isPlacedCorrectly && funBunch[0].NetComponent is SourceComponent)
                        {
                            EditRibbon.CompDelete.UpdateorRemoveParallelConnection(funBunch[0]);
                            this.EditRibbon.SLDBuilder.ParallelTransformer.RemoveParallelConnection(db, funBunch[0]);
                            this.EditRibbon.SLDBuilder.ParallelTransformer.ProcessParallelTransformeronBusbar(funBunch[0], null);

                        }
                    }
                    else
                    {
                        // A source dropped away from any connection loses its parallel links and
                        // gets no new ones.
                        if (funBunch[0].NetComponent is NetSource)
                        {
                            EditRibbon.CompDelete.UpdateorRemoveParallelConnection(funBunch[0]);
                            this.EditRibbon.SLDBuilder.ParallelTransformer.RemoveParallelConnection(db, funBunch[0]);
                        }

                        foreach (SLDComponent comp in funBunch)
                        {
                            // A capacitor dropped away from any connection is reset by propagating
                            // "0" values with its own TargetCosPhi; cp records that this was done.
                            NetCapacitor netCap = comp.NetComponent as NetCapacitor;
                            if (netCap != null)
                            {
                                SLDCapacitorPropagator propagator = (SLDCapacitorPropagator)comp;
                                propagator.PropogateCapacitor(db, "0", "0", "0", netCap.TargetCosPhi);
                                cp = true;
                            }
                        }
                    }

                    //Setting the Old Variables
                    EditRibbon.OldVars.SetSystemVariablesToAcad();

                    // build the topology
                    EditRibbon.Ribbon.IsTopologyBuildRequired = true;

                    // reassign names for entities under bus-bar/bus-way
                    bool isRplyRequired = this.EditRibbon.SLDBuilder.EditRibbon.Propogate(db, objIdsToBeHighlighted, true);
                    // On the connected path cp is still false, so this scan sets it whenever the
                    // bunch holds a capacitor, feeding the abort test below.
                    if (!cp)
                    {
                        foreach (SLDComponent comp in funBunch)
                        {
                            if (comp.NetComponent is NetCapacitor)
                            {
                                cp = true;
                            }
                        }
                    }
                    // When the loop above finds a capacitor and the component was dropped onto a
                    // connection, and Propogate reports no reply needed, the whole transaction is
                    // aborted. The move, the vector graphics and the capacitor reset done in this
                    // transaction are discarded. In every other case they are committed; an
                    // exception aborts them and reports the error.
                    if (!isRplyRequired & cp && isMove)
                    {
                        tr.Abort();
                    }
                    else
                    {
                        tr.Commit();
                    }
                }
                catch (Exception ex)
                {
                    tr.Abort();
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\n" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Moves a busbar or BTS together with its upstream sources and attached connector groups,
        /// re-routing connectors whose far side stays put.
        /// </summary>
        internal void MoveBusbarComponent(Database db, SLDComponent sldComp)
        {
            Point3d basePt;

            //Get the List of of Moveble Component
            List<NetComponent> connectedCompList;
            List<NetComponent> connectorCompList;
            // The outs are passed in swapped order against the method's parameter names, so each
            // local list holds the list returned through the other parameter.
            List<ObjectId> mIdsToBeHighlighted = GetMoveSLDComponent(sldComp, out connectorCompList, out connectedCompList);

            List<SLDComponent> sldComponentsList = EditRibbon.Ribbon.Topology.Connections.Values.ToList();

            Dictionary<SLDComponent, SLDComponent> connectedComponentNameList = new Dictionary<SLDComponent, SLDComponent>();

            int connectorIndex = 0;
            foreach (NetComponent netcomp in connectedCompList)
            {
                // The keys are matched to connectedCompList while the index reads
                // connectorCompList. The index advances on every item, so each item keeps the
                // connector at its own position.
                SLDComponent sldNetComponent = sldComponentsList.Where(x => x.NetComponent == netcomp).Cast<SLDComponent>().FirstOrDefault();

                NetComponent netConnetedcomp = connectorCompList[connectorIndex];

                SLDComponent connectedSLDComponent = sldComponentsList.Where(x => x.NetComponent == netConnetedcomp).Cast<SLDComponent>().FirstOrDefault();

                // The cast assumes every SLD component found here is an SldComponentTracer; an
                // InvalidCastException is thrown otherwise.
                SldComponentTracer tracerTool = (SldComponentTracer)connectedSLDComponent;

                // The downstream trace uses NetBusbar as the type given to TraceParam; its result
                // length decides how this item is handled.
                List<SLDComponent> components = tracerTool.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream, false, false, typeof(NetBusbar), true));

                // A trace of exactly one component means the item moves with the busbar, so its
                // block and attribute join the moved set.
                if (components.Count == 1)
                {
                    mIdsToBeHighlighted.Add(connectedSLDComponent.ComponentId.Value);
                    mIdsToBeHighlighted.Add(connectedSLDComponent.AttributeId.Value);
                }
                else
                {
                    // Otherwise the pair is kept so the connector can be re-drawn between the
                    // moved busbar and the fixed component after the move.
                    connectedComponentNameList[sldNetComponent] = connectedSLDComponent;
                }
                connectorIndex++;

            }
            //Logic for Displaing the Vectors from Vertical Bus

            Point3dCollection busbar = new Point3dCollection();
            // The busbar terminals give the reference point the jig drags from.
            sldComp.GetTerminals(db, sldComp.ComponentId.Value, ref busbar);

            List<Point3d> busbarPoints = busbar.Cast<Point3d>().ToList<Point3d>();

            double maxYPoint = busbarPoints.Max(p => p.Y);

            // Only terminals at the exact top Y are kept, compared with Equals and no tolerance.
            List<Point3d> latestBusbarPoints = busbarPoints.Where(p => p.Y.Equals(maxYPoint)).ToList<Point3d>();

            double odd = Convert.ToDouble(latestBusbarPoints.Count);

            // Picks the middle top terminal: 3 points give ceiling(1.5)=2, so index 1; 4 points
            // give 2, index 1; 1 point gives index 0.
            decimal segment = Math.Ceiling(Convert.ToDecimal(odd) / 2);

            Point3d mSelectbusbarmidPt = latestBusbarPoints[(int)segment - 1];


            //Get the old System Variables
            EditRibbon.OldVars.ReadSystemVariablesFromAcad();

            //Assign New variables for Jig
            EditRibbon.NewVars.ReadSystemVariablesFromAcad();
            EditRibbon.NewVars.Osmode = 0x008;
            EditRibbon.NewVars.Snapmode = (int)SnapMode.TurnOnSnapper;
            EditRibbon.NewVars.Aperture = 50;
            EditRibbon.NewVars.SetSystemVariablesToAcad();
            // The multi-entity jig drags every id in the set from the busbar mid-point and reports
            // whether the user accepted a point.
            bool m_isMove = CallBusbarJig(mIdsToBeHighlighted, mSelectbusbarmidPt, out basePt);

            EditRibbon.OldVars.SetSystemVariablesToAcad();

            if (!m_isMove) return;

            var distance = mSelectbusbarmidPt.GetVectorTo(basePt).Length;

            // A drop less than one drawing unit from the start is treated as no move and ends here
            // with nothing changed.
            if (distance < 1) return;

            // This move runs without an explicit transaction in this method.
            EditRibbon.FunctionalBunchMove.MoveEntity(db, mIdsToBeHighlighted, mSelectbusbarmidPt, basePt);

            foreach (SLDComponent zconnector in connectedComponentNameList.Keys)
            {
                Point3dCollection connectorPoints = new Point3dCollection();
                zconnector.GetTerminals(db, zconnector.ComponentId.Value, ref connectorPoints);
                // vc is basePt minus the connector's first terminal, so connectorNewStart works
                // out to that terminal itself: basePt (10,5) and terminal (4,2) give vc (6,3) and
                // start (4,2).
                Vector2d vc = new Vector2d(basePt.X - connectorPoints[0].X, basePt.Y - connectorPoints[0].Y);

                Point2d connectorNewStart = new Point2d(basePt.X - vc.X, basePt.Y - vc.Y);

                Point3dCollection otherTerminalPoints = new Point3dCollection();
                SLDComponent nextSldComp = connectedComponentNameList[zconnector];
                nextSldComp.GetTerminals(db, nextSldComp.ComponentId.Value, ref otherTerminalPoints);

                SLDZConnector follower = zconnector as SLDZConnector;
                // The connector is redrawn from the first terminal of the fixed component to the
                // computed start point.
                follower.UpdateConnector(db, zconnector.ComponentId.Value, new Point2d(otherTerminalPoints[0].X, otherTerminalPoints[0].Y), new Point2d(connectorNewStart.X, connectorNewStart.Y));
            }

            // Names are propagated from the busbar only when no connector had to be re-routed.
            if (connectedComponentNameList.Count == 0)
            {
                List<SLDComponent> sldComponentsListNew = new List<SLDComponent>();
                sldComponentsListNew.Add(sldComp);
                EditRibbon.SLDBuilder.EditRibbon.Propogate(db, sldComponentsListNew, true);
            }
        }

        /// <summary>
        /// Fallback jig for a bunch given only as entity ids: it collects the component blocks and
        /// runs a jig for each recognised block name, returning whether the drop validated.
        /// </summary>
        public bool GetBunchName(List<ObjectId> bunchIds, Database db, out Point3d droppedPt, out bool isConnected, out bool source, out List<ObjectId> netCompIds)
        {
            bool placedCorrectly = false;
            droppedPt = new Point3d();
            isConnected = false;
            source = false;
            netCompIds = new List<ObjectId>();
            // Cleared before the loop so a bunch with no recognised block leaves it false and the
            // caller aborts.
            BunchDropAccepted = false;

            foreach (ObjectId attObjId in bunchIds)
            {
                string blkName = Utils.Instance.Dwg.GetBlockName(db, attObjId);

                // Attribute blocks are skipped, so netCompIds ends up with only the component
                // blocks.
                if (Enum.IsDefined(typeof(NetAttBlockNameEnumerator), blkName))
                    continue;

                netCompIds.Add(attObjId);

                // Each matching id starts its own jig, so with several recognised blocks the outs
                // and BunchDropAccepted reflect the last one.
                if (blkName == NetBlockNameEnumerator.NetSource.ToString())
                {
                    // Source and generator branches pass true here, load, socket, switch and
                    // capacitor branches false; source stays true once any source-type block is
                    // seen.
                    EditRibbon.Helper.HideBusbarTerminals(HostApplicationServices.WorkingDatabase, true);
                    BunchDropAccepted = EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.MVSourceFunctionalBlock, out droppedPt).Status == PromptStatus.OK;
                    placedCorrectly = EditRibbon.Helper.ValidateComponentConnection(HostApplicationServices.WorkingDatabase, droppedPt, true, false, out isConnected);
                    source = true;
                }
                else if (blkName == NetBlockNameEnumerator.NetLvNetworkFeeder.ToString())
                {
                    EditRibbon.Helper.HideBusbarTerminals(HostApplicationServices.WorkingDatabase, true);
                    BunchDropAccepted = EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.LVSourceFunctionalBlock, out droppedPt).Status == PromptStatus.OK;
                    placedCorrectly = EditRibbon.Helper.ValidateComponentConnection(HostApplicationServices.WorkingDatabase, droppedPt, true, false, out isConnected);
                    source = true;
                }
                else if (blkName == NetBlockNameEnumerator.NetLoad.ToString())
                {
                    EditRibbon.Helper.HideBusbarTerminals(HostApplicationServices.WorkingDatabase, false);
                    BunchDropAccepted = EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.PassiveLoadFunctionalBlock, out droppedPt).Status == PromptStatus.OK;
                    placedCorrectly = EditRibbon.Helper.ValidateComponentConnection(HostApplicationServices.WorkingDatabase, droppedPt, false, false, out isConnected);
                }
                else if (blkName == NetBlockNameEnumerator.NetSocket.ToString())
                {
                    EditRibbon.Helper.HideBusbarTerminals(HostApplicationServices.WorkingDatabase, false);
                    BunchDropAccepted = EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.SocketLoadFunctionalBlock, out droppedPt).Status == PromptStatus.OK;
                    placedCorrectly = EditRibbon.Helper.ValidateComponentConnection(HostApplicationServices.WorkingDatabase, droppedPt, false, false, out isConnected);
                }
                else if (blkName == NetBlockNameEnumerator.NetSynchronousGenerator.ToString())
                {
                    EditRibbon.Helper.HideBusbarTerminals(HostApplicationServices.WorkingDatabase, true);
                    BunchDropAccepted = EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.GeneratorSourceFunctionalBlock, out droppedPt).Status == PromptStatus.OK;
                    placedCorrectly = EditRibbon.Helper.ValidateComponentConnection(HostApplicationServices.WorkingDatabase, droppedPt, false, false, out isConnected);
                    source = true;
                }
                else if (blkName == NetBlockNameEnumerator.NetSwitch.ToString())
                {
                    EditRibbon.Helper.HideBusbarTerminals(HostApplicationServices.WorkingDatabase, false);
                    BunchDropAccepted = EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.InterconnectionBunchFunctionalBlock, out droppedPt).Status == PromptStatus.OK;
                    placedCorrectly = EditRibbon.Helper.ValidateComponentConnection(HostApplicationServices.WorkingDatabase, droppedPt, false, false, out isConnected);
                }
                else if (blkName == NetBlockNameEnumerator.NetCapacitor.ToString())
                {
                    EditRibbon.Helper.HideBusbarTerminals(HostApplicationServices.WorkingDatabase, false);
                    BunchDropAccepted = EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.CapacitorFunctionalBlock, out droppedPt).Status == PromptStatus.OK;
                    placedCorrectly = EditRibbon.Helper.ValidateComponentConnection(HostApplicationServices.WorkingDatabase, droppedPt, false, false, out isConnected);
                }
            }
            // placedCorrectly reflects the last validated drop, or false when no block name
            // matched.
            return placedCorrectly;

        }

        /// <summary>
        /// Jig for breaker and fuse bunches: the block shown is chosen from the counts of
        /// protection and wiring components in sldCopyCompList.
        /// </summary>
        internal PromptResult CallJig(SLDComponent compType, bool motorLoad, out Point3d droppedPt, out bool isConnected, out bool isPlacedCorrectly, int compListCount, List<SLDComponent> sldCopyCompList = null)
        {
            PromptResult res = null;
            isPlacedCorrectly = false;
            droppedPt = new Point3d();
            isConnected = false;
            EditRibbon.Helper.HideBusbarTerminals(HostApplicationServices.WorkingDatabase, false);
            // sldCopyCompList must not be null here; calls without a list resolve to the
            // six-parameter overload instead.
            List<SLDComponent> protectionComp = sldCopyCompList.Where(p => p.NetComponent is ProtectionComponent).ToList();
            List<SLDComponent> wiringComp = sldCopyCompList.Where(p => p.NetComponent is WiringComponent).ToList();
            // Two protection parts, one wiring part and four in total choose the breaker
            // interconnection block; one, one and three choose the wiring block; any other mix
            // falls to the BTS wiring block.
            if (protectionComp.Count == 2 && wiringComp.Count == 1 && compListCount == 4)
            {
                res = EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.InterconnectionBunchCBFunctionalBlock, out droppedPt);
            }
            else if (protectionComp.Count == 1 && wiringComp.Count == 1 && compListCount == 3)
            {
                res = EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.InterconnectionBunchWiringFunctionalBlock, out droppedPt);
            }
            else
            {
                res = EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.InterconnectionBunchWiringBtsFunctionalBlock, out droppedPt);
            }

            // The drop point is validated even when the jig was cancelled; the caller checks the
            // returned status before using it.
            isPlacedCorrectly = EditRibbon.Helper.ValidateComponentConnection(HostApplicationServices.WorkingDatabase, droppedPt, false, false, out isConnected);
            return res;
        }
        /// <summary>
        /// Jig for single-component bunches, chosen by the runtime type of compType; it returns
        /// null when compType matches none of the branches.
        /// </summary>
        internal PromptResult CallJig(SLDComponent compType, bool motorLoad, out Point3d droppedPt, out bool isConnected, out bool isPlacedCorrectly, int compListCount)
        {
            PromptResult res = null;
            isPlacedCorrectly = false;
            droppedPt = new Point3d();
            isConnected = false;
            if (compType is SLDLvNetworkFeeder)
            {
                EditRibbon.Helper.HideBusbarTerminals(HostApplicationServices.WorkingDatabase, true);
                res = EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.LVSourceFunctionalBlock, out droppedPt);
                isPlacedCorrectly = EditRibbon.Helper.ValidateComponentConnection(HostApplicationServices.WorkingDatabase, droppedPt, true, false, out isConnected);
            }
            else if (compType is SLDSource)
            {
                EditRibbon.Helper.HideBusbarTerminals(HostApplicationServices.WorkingDatabase, true);
                res = EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.MVSourceFunctionalBlock, out droppedPt);
                isPlacedCorrectly = EditRibbon.Helper.ValidateComponentConnection(HostApplicationServices.WorkingDatabase, droppedPt, true, false, out isConnected);
            }
            else if (compType is SLDBusbar)
            {

                // Distribution types leave busbar terminals as they are and validate with both
                // flags true.
                res = EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.DistributionalFunctionalBlock, out droppedPt);
                isPlacedCorrectly = EditRibbon.Helper.ValidateComponentConnection(HostApplicationServices.WorkingDatabase, droppedPt, true, true, out isConnected);
            }
            else if (compType is SLDLoad)
            {
                EditRibbon.Helper.HideBusbarTerminals(HostApplicationServices.WorkingDatabase, false);
                // A motor load is dragged with the motor variant of the passive load block.
                if (motorLoad)
                {
                    res = EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.PassiveLoadWithMotorFunctionalBlock, out droppedPt);
                }
                else
                {
                    res = EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.PassiveLoadFunctionalBlock, out droppedPt);
                }
                isPlacedCorrectly = EditRibbon.Helper.ValidateComponentConnection(HostApplicationServices.WorkingDatabase, droppedPt, false, false, out isConnected);
            }
            else if (compType is SLDSynchronousGenerator)
            {
                EditRibbon.Helper.HideBusbarTerminals(HostApplicationServices.WorkingDatabase, true);
                res = EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.GeneratorSourceFunctionalBlock, out droppedPt);
                isPlacedCorrectly = EditRibbon.Helper.ValidateComponentConnection(HostApplicationServices.WorkingDatabase, droppedPt, false, false, out isConnected);
            }
            else if (compType is SLDSocketLoad)
            {
                EditRibbon.Helper.HideBusbarTerminals(HostApplicationServices.WorkingDatabase, false);
                res = EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.SocketLoadFunctionalBlock, out droppedPt);
                isPlacedCorrectly = EditRibbon.Helper.ValidateComponentConnection(HostApplicationServices.WorkingDatabase, droppedPt, false, false, out isConnected);
            }
            else if (compType is SLDSwitch)
            {
                EditRibbon.Helper.HideBusbarTerminals(HostApplicationServices.WorkingDatabase, false);
                res = EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.InterconnectionBunchFunctionalBlock, out droppedPt);
                isPlacedCorrectly = EditRibbon.Helper.ValidateComponentConnection(HostApplicationServices.WorkingDatabase, droppedPt, false, false, out isConnected);
            }
            else if (compType is SLDCapacitor)
            {
                EditRibbon.Helper.HideBusbarTerminals(HostApplicationServices.WorkingDatabase, false);
                res = EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.CapacitorFunctionalBlock, out droppedPt);
                isPlacedCorrectly = EditRibbon.Helper.ValidateComponentConnection(HostApplicationServices.WorkingDatabase, droppedPt, false, false, out isConnected);
            }
            else if (compType is SLDBtsDistribution)
            {

                res = EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.DistributionalFunctionalBlock, out droppedPt);
                isPlacedCorrectly = EditRibbon.Helper.ValidateComponentConnection(HostApplicationServices.WorkingDatabase, droppedPt, true, true, out isConnected);
            }
            else if (compType is SLDBtsRiser)
            {
                res = EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.DistributionalFunctionalBlock, out droppedPt);
                isPlacedCorrectly = EditRibbon.Helper.ValidateComponentConnection(HostApplicationServices.WorkingDatabase, droppedPt, true, true, out isConnected);
            }
            return res;

            
        }

        /// <summary>
        /// Returns true only when the multi-entity jig ends with PromptStatus.OK; droppedPt is then
        /// the point the user chose.
        /// </summary>
        internal bool CallBusbarJig(List<ObjectId> moveObjIds, Point3d blockBasePt, out Point3d droppedPt)
        {
            //Call the MultiJigger Class for Placing the selected BuildingBlock
            bool isMove = false;
            droppedPt = new Point3d();
            PromptResult res = EditRibbon.MutiJigger.GetDroppedPoint(moveObjIds, blockBasePt, out droppedPt);
            if (res.Status == PromptStatus.OK)
                isMove = true;
            return isMove;
        }

        /// <summary>
        /// Builds the id set moved with a busbar: its own block and attribute, components of
        /// upstream source bunches, and downstream components, while pairing connected components
        /// with their ZConnectors in the two outs.
        /// </summary>
        internal List<ObjectId> GetMoveSLDComponent(SLDComponent sldComp, out List<NetComponent> connectedCompList, out List<NetComponent> connectorCompList)
        {
            connectedCompList = new List<NetComponent>();
            connectorCompList = new List<NetComponent>();

            //Push the select SLD Comp to highlight list
            List<ObjectId> objIds = new List<ObjectId>();
            objIds.Add(sldComp.ComponentId.Value);
            objIds.Add(sldComp.AttributeId.Value);

            // The functional bunch that owns the busbar gives the upstream and downstream bunches
            // used below.
            FunctionalBunch bunch = EditRibbon.Ribbon.Topology.FindBunch(sldComp.NetComponent);

            //Getting all SLDComponents from the Topology.
            List<SLDComponent> getallSldComp = EditRibbon.Ribbon.Topology.Connections.Values.ToList();

            List<NetComponent> netCompList = new List<NetComponent>();

            //adding components from upstream source bunch
            foreach (FunctionalBunch funBunch in bunch.Upstream)
            {
                foreach (NetComponent comp in funBunch.Components)
                {
                    // Only components of SourceBunch upstream bunches are moved with the busbar.
                    if (funBunch is SourceBunch)
                    {
                        netCompList.Add(comp);
                    }
                }

            }

            // With no upstream bunch the busbar is fed from another distribution component, found
            // by tracing upstream.
            if (bunch.Upstream.Count == 0)
            {
                SldComponentTracer tracerTool = (SldComponentTracer)sldComp;
                List<SLDComponent> components = tracerTool.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, null, true));
                var sldComponentList = components.Where(p => p.NetComponent is DistributionComponent).ToList();
                foreach (SLDComponent sldComponentBus in sldComponentList)
                {
                    // The busbar itself shows up in its own trace and is skipped.
                    if (sldComp.NetComponent == sldComponentBus.NetComponent)
                    {
                        continue;
                    }
                    FunctionalBunch funBunch = EditRibbon.Ribbon.Topology.FindBunch(sldComponentBus.NetComponent);
                    foreach (FunctionalBunch upFunBunch in funBunch.Downstream)
                    {
                        if (upFunBunch is InterConnectionBunch)
                        {
                            // Components are walked from the end of the bunch backwards; the walk
                            // stops at the first one not found in the upstream trace.
                            foreach (NetComponent comp in upFunBunch.Components.AsEnumerable().Reverse())
                            {
                                SLDComponent downStreamComponent = components.Where(p => p.NetComponent.Name == comp.Name).Cast<SLDComponent>().FirstOrDefault();
                                if (downStreamComponent == null)
                                {
                                    break;
                                }
                                // A name containing "bis", a switch, a cable or a BTS counts as a
                                // connected part; a cable or BTS found after one is already
                                // recorded stops the walk.
                                if (comp.Name.Contains("bis") || comp is NetSwitch || comp is NetCable || comp is NetBts)
                                {
                                    if ((comp is NetCable || comp is NetBts) && connectedCompList.Count > 0)
                                        break;
                                    connectedCompList.Add(comp);
                                    netCompList.Add(comp);
                                    // The first ZConnector of the same bunch is paired with the
                                    // connected part, and its attribute is moved too.
                                    NetComponent zconnetor = upFunBunch.Components.Where(x => x is ZConnector).Cast<NetComponent>().FirstOrDefault();
                                    connectorCompList.Add(zconnetor);
                                    SLDComponent connetorComponent = getallSldComp.Where(x => x.NetComponent == zconnetor).Cast<SLDComponent>().FirstOrDefault();
                                    if (connetorComponent != null)
                                        objIds.Add(connetorComponent.AttributeId.Value);
                                }
                            }
                        }
                    }
                    // Only the first distribution component other than the busbar is looked at.
                    break;
                }
            }

            foreach (FunctionalBunch funBunch in bunch.Downstream)
            {
                foreach (NetComponent comp in funBunch.Components)
                {
                    // && binds tighter than ||, so a cable counts only inside an
                    // InterConnectionProtectionWiringBunch while "bis" names and switches count in
                    // any InterConnectionBunch.
                    if (funBunch is InterConnectionBunch && (comp.Name.Contains("bis") || comp is NetSwitch || comp is NetCable && funBunch is InterConnectionProtectionWiringBunch))
                    {
                        connectedCompList.Add(comp);
                        // The pairing relies on order: a ZConnector that comes just before the
                        // connected part in the same walk is the one taken.
                        if (netCompList.Last() is ZConnector)
                            connectorCompList.Add(netCompList.Last());
                    }
                    else
                        netCompList.Add(comp);
                }
            }

            foreach (NetComponent netcomp in netCompList)
            {
                SLDComponent connetorComponent = getallSldComp.Where(x => x.NetComponent == netcomp).Cast<SLDComponent>().FirstOrDefault();
                // Components with no SLD entry in the topology are skipped, not treated as errors.
                if (connetorComponent == null)
                {
                    continue;
                }
                objIds.Add(connetorComponent.ComponentId.Value);
                objIds.Add(connetorComponent.AttributeId.Value);
            }


            return objIds;
        }

        /// <summary>
        /// Move path used when the topology cannot be built: the bunch is taken from drawing
        /// entities, dragged with GetBunchName and moved, and the topology is rebuilt only when a
        /// source lands correctly.
        /// </summary>
        internal void TopologyFailedMoveComponent(Database db, ObjectId objId)
        {
            // Ids of every entity in the bunch that holds objId, attribute blocks included;
            // GetBunchName filters them.
            List<ObjectId> objIds = EditRibbon.FunctionalBunchCopy.GetBunchFromEntity(db, objId);

            List<ObjectId> mIdsToBeHighlighted;
            Point3d droppedPt;
            bool isConnected;
            bool isSource;
            bool isPlacedCorrectly = GetBunchName(objIds, db, out droppedPt, out isConnected, out isSource, out mIdsToBeHighlighted);
            // Nothing is moved unless the jig ended with PromptStatus.OK.
            if (!BunchDropAccepted) return;

            EditRibbon.FunctionalBunchMove.MoveBunchEntity(db, mIdsToBeHighlighted, droppedPt, isSource);

            ObjectIdCollection allIdsFromBunch = new ObjectIdCollection();
            foreach (ObjectId bunchObjId in mIdsToBeHighlighted)
            {
                allIdsFromBunch.Add(bunchObjId);
            }

            // Graphics, parallel links and names are only updated when the drop touches a
            // connection; an unconnected drop just moves the entities.
            if (isConnected)
            {
                EditRibbon.Helper.DrawVectorGraphics(HostApplicationServices.WorkingDatabase, allIdsFromBunch, isPlacedCorrectly ? 3 : 1);
                if (isPlacedCorrectly)
                {
                    // A source needs a fresh topology here because parallel-transformer processing
                    // works on SLD components, which the failed build did not provide.
                    if (isSource)
                    {
                        // rebuild the topology
                        TerminalSynchronizer ts = new TerminalSynchronizer(db);
                        List<ComponentInfo> snapshots = ts.Synchronize();
                        TopologyBuilder builder = new TopologyBuilder(db);
                        EditRibbon.Ribbon.Topology = builder.Build(snapshots);


                        SLDNameAssigner myAssigner = new SLDNameAssigner(EditRibbon.Ribbon.Topology);
                        List<List<SLDComponent>> allFunBunch = myAssigner.GetAllFunctionalBunch(EditRibbon.Ribbon.Topology.Connections);
                        SLDComponent sldComp1 = null;
                        List<SLDComponent> funBunch = EditRibbon.FunctionalBunchCopy.GetFunctionalBunch(allFunBunch, objId, out sldComp1);
                        // Parallel links are rebuilt only when the found bunch starts with a
                        // NetSource.
                        if (funBunch.Count > 0 && funBunch[0].NetComponent is NetSource)
                        {
                            this.EditRibbon.SLDBuilder.ParallelTransformer.RemoveParallelConnection(db, funBunch[0]);
                            this.EditRibbon.SLDBuilder.ParallelTransformer.ProcessParallelTransformeronBusbar(funBunch[0], null);
                        }
                    }
                    List<ObjectId> objIdsToBeHighlighted = new List<ObjectId>();
                    objIdsToBeHighlighted.Add(objId);
                    // Flags a rebuild before propagating names from the moved block, as the main
                    // path does.
                    EditRibbon.Ribbon.IsTopologyBuildRequired = true;
                    this.EditRibbon.SLDBuilder.EditRibbon.Propogate(db, objIdsToBeHighlighted, true);
                }
            }
        }

    }

}
