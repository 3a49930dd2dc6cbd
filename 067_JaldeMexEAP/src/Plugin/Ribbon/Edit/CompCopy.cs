/*
 * Copies a single-line-diagram component, together with the functional bunch it belongs to, to a
 * point the user picks. Call_CopyComp does the work in order. It checks the picked block, rebuilds
 * the topology into EditRibbon.Ribbon.Topology and traces the picked component's stream. Inside
 * one transaction it then swaps snap settings in for the placement jig, copies the bunch and
 * propagates. If synchronizing terminals or building the topology throws,
 * TopologyFailedCopyComponent copies the entities found from the drawing instead. Both paths share
 * state only through EditRibbon, and both set IsTopologyBuildRequired before calling Propogate.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.Common.Adapters.Version;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.Model.Composites;
using System.Collections.Generic;
using System.Linq;

namespace JaldeMex.EAP.Plugin.Ribbon.Edit
{
    /// <summary>
    /// Comp copy.
    /// </summary>
    class CompCopy
    {
        /// <summary>
        /// Gets the edit ribbon.
        /// </summary>
        /// <value>The edit ribbon.</value>
		internal EditPanel EditRibbon { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="JaldeMex.EAP.Plugin.Ribbon.Edit.CompCopy"/> class.
        /// </summary>
        /// <param name="er">Expected parameter is of type, <see cref="JaldeMex.EAP.Plugin.Ribbon.Edit.EditPanel"/>.</param>
        public CompCopy(EditPanel er)
        {
            // Every collaborator reaches this class through the panel: topology, system-variable
            // snapshots, jig, bunch copier, helper and builder.
            EditRibbon = er;
        }

        /// <summary>
        /// Calls the copy comp.
        /// </summary>
        public void Call_CopyComp()
        {
            Database db = HostApplicationServices.WorkingDatabase;
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            ObjectIdCollection selectedIdCollection = new ObjectIdCollection();

            // Asks user to select the component to copy 
            PromptEntityOptions entityResultsSingle = new PromptEntityOptions("\n " + Resources.CompositeApplicationResource.resSelectComponentToCopy);
            entityResultsSingle.SetRejectMessage(Resources.CompositeApplicationResource.resSelectedInvalidEntitySelectTheComponentBlock);
            // The second argument asks for an exact match, so only BlockReference itself passes,
            // not derived types. Any other pick shows the reject message and prompts again.
            entityResultsSingle.AddAllowedClass(typeof(BlockReference), true);

            PromptEntityResult res = ed.GetEntity(entityResultsSingle);
            // Escape, or any other status that is not OK, ends the command quietly.
            if (res.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                return;
            }

            string blockName = JaldeMex.EAP.SingleLineDiagram.Utils.Instance.Dwg.GetBlockName(HostApplicationServices.WorkingDatabase, res.ObjectId);
            // Enum.IsDefined matches the block name against the enum member names,
            // case-sensitively. A block whose name is not a member is reported and not copied.
            if (!System.Enum.IsDefined(typeof(NetBlockNameEnumerator), blockName))
            {
				ed.WriteMessage("\n" + Resources.CompositeApplicationResource.resNselectedInvalidEntity);
                return;
            }
            // These three flags are filled by the jig's out parameters or by the source check
            // further down. They stay false if those steps never run.
            bool incrementalnaming = false;
            bool copyParallel = false;
            bool directionReversed = false;
            Point3d start;
            // Terminals are synchronized and the topology rebuilt first, so that Connections
            // matches the drawing as it stands now.
            try
            {
                JaldeMex.EAP.SingleLineDiagram.TerminalSynchronizer synchronizer = new JaldeMex.EAP.SingleLineDiagram.TerminalSynchronizer(db);
                List<JaldeMex.EAP.SingleLineDiagram.ComponentInfo> infoMgs = synchronizer.Synchronize();

                JaldeMex.EAP.SingleLineDiagram.TopologyBuilder topologyBuilder = new JaldeMex.EAP.SingleLineDiagram.TopologyBuilder(db);
                EditRibbon.Ribbon.Topology = topologyBuilder.Build(infoMgs);
            }
            catch
            {
                // Falls back to copying from drawing entities alone, with no topology; this method
                // then ends.
                TopologyFailedCopyComponent(db, res.ObjectId);
                return;
            }

            Dictionary<ObjectId, JaldeMex.EAP.SingleLineDiagram.SLDComponent> conn = EditRibbon.Ribbon.Topology.Connections;
            // The picked id must be a key in Connections; if it is not, the Dictionary indexer
            // throws.
            JaldeMex.EAP.SingleLineDiagram.SLDComponent fsBranch = conn[res.ObjectId];
            JaldeMex.EAP.SingleLineDiagram.Model.Composites.SldComponentTracer t = (JaldeMex.EAP.SingleLineDiagram.Model.Composites.SldComponentTracer)fsBranch;
            // Traces both stream directions from the picked component. Only distribution
            // components are kept from the result.
            var bunchLst = t.TraceStream(new TraceParam(StreamTypeEnumeration.Both, false, false, null, true));
            var distCompLst = (from x in bunchLst where x.NetComponent is DistributionComponent select x).ToList();

            // When the picked component is itself a distribution component, nothing is copied,
            // even though the trace has already run.
            if (fsBranch.NetComponent is DistributionComponent)
            {
                return;
            }
            // These ids of connected distribution components are propagated later, together with
            // the first id of the copy.
            List<ObjectId> selectedIdLst = new List<ObjectId>();
            foreach (var comp in distCompLst)
            {
                selectedIdLst.Add((ObjectId)comp.ComponentId);
            }
            using (Transaction acTrans = db.TransactionManager.StartTransaction())
            {
                // Both snapshots read the current values. OldVars keeps the user's settings for
                // restoring, and only NewVars is changed.
                EditRibbon.OldVars.ReadSystemVariablesFromAcad();
                EditRibbon.NewVars.ReadSystemVariablesFromAcad();

                // Set as required
                EditRibbon.NewVars.Osmode = 8;
                EditRibbon.NewVars.Snapmode = (int)SnapMode.TurnOnSnapper;  // Turn on snap
                EditRibbon.NewVars.Aperture = 50;    // Set aperature size to 50 pixels
                // Applied before the jig runs, so that placement uses the node snap, the snapper
                // and the wider aperture.
                EditRibbon.NewVars.SetSystemVariablesToAcad();

                //select that function bunch
                SLDNameAssigner assigner = new SLDNameAssigner(EditRibbon.Ribbon.Topology);
                List<List<SLDComponent>> lstfunctionBunch = assigner.GetAllFunctionalBunch(EditRibbon.Ribbon.Topology.Connections);
                SLDComponent functionBunch=null;
                // Returns the members of the bunch holding the picked id. The head component of
                // that bunch comes back through the out parameter.
                var lst = EditRibbon.FunctionalBunchCopy.GetFunctionalBunch(lstfunctionBunch, res.ObjectId, out functionBunch);

                bool hasMotor = false;
                SLDLoad sldLoad = functionBunch as SLDLoad;
                if (sldLoad != null)
                {
                    Dictionary<string, string> keyValues = JaldeMex.EAP.SingleLineDiagram.Utils.Instance.Dwg.GetAttributes(db, sldLoad.AttributeId.Value);

                    // The attribute text is split on ':' and the part after the first colon is
                    // parsed. For example "x:True" gives hasMotor true; text with no colon, or a
                    // second part that is not a bool, leaves it false.
                    string containsmotor = keyValues["CONTAINSMOTOR"];
                    string[] values = containsmotor.ToString().Split(new char[] { ':' });
                    if (values.Length > 1)
                        bool.TryParse(values[1], out hasMotor);
                }
                PromptResult res2 = null;
                // Only circuit-breaker bunches also pass the member list to the jig.
                if (functionBunch is SLDCircuitBreaker)
                {
                    res2 = EditRibbon.CompMove.CallJig(functionBunch, hasMotor, out start, out incrementalnaming, out copyParallel,lst.Count,lst);
                }
                else
                {
                    res2 = EditRibbon.CompMove.CallJig(functionBunch, hasMotor, out start, out incrementalnaming, out copyParallel, lst.Count);
                }
                // Select end point
                if (res2.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                {
                    // User cancelled
                    EditRibbon.OldVars.SetSystemVariablesToAcad();
                    // On cancel the user's variables are restored and the transaction is left
                    // without a commit.
                    return;
                }

                // On success the settings are restored before copying, so the copy runs under the
                // user's own settings.
                EditRibbon.OldVars.SetSystemVariablesToAcad();

                EditRibbon.Helper.ShowBusBarTerminals(HostApplicationServices.WorkingDatabase);
                if (functionBunch.NetComponent is SourceComponent)
                {
                    // A bunch headed by a source component is copied with its direction reversed.
                    // That flag feeds both the base point and the copy.
                    directionReversed = true;
                }
                // The base point of the existing bunch. Together with the jig's start point, it
                // places the copy.
                Point3d end=EditRibbon.FunctionalBunchMove.GetBasePoint(db,lst,directionReversed);
                try
                {
                    // Returns the ids of the newly created entities.
                    selectedIdCollection = EditRibbon.FunctionalBunchCopy.CopyFunctionalBunch(lst, start, end, directionReversed);
                    selectedIdLst.Add(selectedIdCollection[0]);

                    if (selectedIdCollection.Count > 0)
                    {
                        if (incrementalnaming)
                        {
                            // Runs only when incremental naming was chosen in the jig. It passes 3
                            // for a parallel copy and 1 otherwise.
                            EditRibbon.Helper.DrawVectorGraphics(HostApplicationServices.WorkingDatabase, selectedIdCollection, copyParallel ? 3 : 1);
                        }
                        if (copyParallel && functionBunch is SLDSource)
                        {
                            // Parallel copies of a source bunch are handled on the busbar using
                            // the copied ids.
                            EditRibbon.SLDBuilder.ParallelTransformer.ProcessParallelTransformeronBusbar(null, selectedIdCollection);
                        }
                        if (copyParallel && functionBunch is SLDSynchronousGenerator)
                        {
                            EditRibbon.SLDBuilder.ParallelTransformer.ProcessParallelTransformeronBusbar(null, selectedIdCollection);
                        }
                        bool result = false;
                        // Set before propagating, so the topology is rebuilt on its next use after
                        // the drawing has changed.
                        EditRibbon.Ribbon.IsTopologyBuildRequired = true;
                        // Propagates over the connected distribution ids plus the first copied id.
                        // The returned flag helps decide commit or abort below.
                        result = EditRibbon.SLDBuilder.EditRibbon.Propogate(HostApplicationServices.WorkingDatabase, selectedIdLst,true);

                        bool capacitorpropogation = false;

                        // Capacitor values are propagated only when incremental naming was not
                        // chosen.
                        if (!incrementalnaming)
                        {
                            foreach (SLDComponent sldComponent in lst)
                            {
                                NetCapacitor cap = sldComponent.NetComponent as NetCapacitor;
                                if (cap != null)
                                {
                                    SLDCapacitorPropagator capacitorPropagator = (SLDCapacitorPropagator)sldComponent;
                                    NetCapacitor capacitor = (NetCapacitor)sldComponent.NetComponent;

                                    capacitorPropagator.PropogateCapacitor(db, "0", "0", "0", capacitor.TargetCosPhi, selectedIdCollection[5]);
                                    capacitorpropogation = true;
                                }
                            }
                        }

                        // If no capacitor was propagated, check whether the copied bunch contains a capacitor
                        if (!capacitorpropogation)
                        {
                            // Covers the incremental-naming case: the flag is also set when the
                            // bunch merely contains a capacitor.
                            foreach (SLDComponent sldComponent in lst)
                            {
                                if (sldComponent.NetComponent is NetCapacitor)
                                {
                                    capacitorpropogation = true;
                                }
                            }

                        }
                        // Both operands are evaluated. The copy is rolled back only when
                        // propagation returned false and a capacitor is involved. For example,
                        // result false with no capacitor still commits.
                        if (!result & capacitorpropogation)
                        {
                            acTrans.Abort();
                        }
                        else
                        {
                            acTrans.Commit();
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // Any failure while copying or propagating rolls back everything done in this
                    // transaction and shows the exception text.
                    acTrans.Abort();
                    ed.WriteMessage("\n" + ex.Message);
                    return;
                }
            }
        }

        /// <summary>
        /// Topologies the failed copy component.
        /// </summary>
        /// <param name="db">Db.</param>
        /// <param name="selectedId">Selected identifier.</param>
        internal void TopologyFailedCopyComponent(Database db, ObjectId selectedId)
        {
            // Collects the bunch by reading the drawing around the selected entity, without using
            // the topology.
            List<ObjectId> Entities = EditRibbon.FunctionalBunchCopy.GetBunchFromEntity(db, selectedId);
            List<ObjectId> oldbunch;
            bool supportIncremental;
            bool flipDirection;
            Point3d start;
            // Supplies the placement point and the flags through out parameters, together with the
            // ids of the existing bunch.
            bool FoundBunch = EditRibbon.CompMove.GetBunchName(Entities, db, out start, out supportIncremental, out flipDirection, out oldbunch);
            // If the drop was not accepted, nothing is copied.
            if (!EditRibbon.CompMove.BunchDropAccepted) return;
            // Copy objects
            ObjectIdCollection selectedIds = EditRibbon.FunctionalBunchCopy.CopyMoveBunchEntity(db, Entities, start, flipDirection);
            ObjectIdCollection selectedIdCollection = new ObjectIdCollection();
            // These are the ids of the existing bunch, not the copies, and they are what the
            // vector graphics are drawn for.
            foreach (ObjectId item in oldbunch)
            {
                selectedIdCollection.Add(item);
            }
            if (supportIncremental)
            {
                EditRibbon.Helper.DrawVectorGraphics(HostApplicationServices.WorkingDatabase, selectedIdCollection, FoundBunch ? 3 : 1);
            }

            var lst = new List<ObjectId>();
            lst.Add(selectedId);
            // Propagation happens only when a named bunch was found.
            if (FoundBunch)
            {

                // When the direction is flipped, terminals are resynchronized and the topology
                // rebuilt so that it includes the new copies. A source-headed bunch then gets
                // busbar parallel processing on the copied ids.
                if (flipDirection)
                {
                    JaldeMex.EAP.SingleLineDiagram.TerminalSynchronizer synchronizer = new JaldeMex.EAP.SingleLineDiagram.TerminalSynchronizer(db);
                    List<JaldeMex.EAP.SingleLineDiagram.ComponentInfo> infoMgs = synchronizer.Synchronize();

                    JaldeMex.EAP.SingleLineDiagram.TopologyBuilder topologyBuilder = new JaldeMex.EAP.SingleLineDiagram.TopologyBuilder(db);
                    EditRibbon.Ribbon.Topology = topologyBuilder.Build(infoMgs);

                    JaldeMex.EAP.SingleLineDiagram.Model.Composites.SLDNameAssigner assigner = new JaldeMex.EAP.SingleLineDiagram.Model.Composites.SLDNameAssigner(EditRibbon.Ribbon.Topology);
                    List<List<JaldeMex.EAP.SingleLineDiagram.SLDComponent>> ven = assigner.GetAllFunctionalBunch(EditRibbon.Ribbon.Topology.Connections);
                    SLDComponent functionBunch = null;
                    var lst2 = EditRibbon.FunctionalBunchCopy.GetFunctionalBunch(ven, selectedId, out functionBunch);

                    if (functionBunch is SLDSource)
                    {
                        EditRibbon.SLDBuilder.ParallelTransformer.ProcessParallelTransformeronBusbar(null, selectedIds);
                    }
                }

                EditRibbon.Ribbon.IsTopologyBuildRequired = true;
                // Propagates from the originally selected id only.
                EditRibbon.SLDBuilder.EditRibbon.Propogate(db, lst, true);
            }
        }       

    }
}
