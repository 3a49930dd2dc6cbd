/*
 * Lets the user pick a component block in the drawing and delete it together with its functional
 * bunch. Call_DeleteComp checks the picked block's name against NetBlockNameEnumerator,
 * resynchronizes terminals and rebuilds the topology stored on the ribbon. It then gathers the SLD
 * components to delete: for busbar and BTS blocks, the components of the neighbouring upstream and
 * downstream bunches plus the selected one; for other blocks, the bunch returned by
 * FunctionalBunchCopy. DeleteBunch first detaches parallel source connections when that set holds
 * a source, then passes the list to FunctionalBunchDelete. After a successful delete, the topology
 * is flagged for rebuild, the traced distribution components are propagated and the component
 * properties palette is hidden.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Ribbon.Project;
using JaldeMex.EAP.Plugin.Ribbon.SLD;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.Model.Composites;
using System.Collections.Generic;
using System.Linq;
using JaldeMex.EAP.Plugin.Resources;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Windows;

namespace JaldeMex.EAP.Plugin.Ribbon.Edit
{
    /// <summary>
    /// This call is used to delete the functional bunch and SLD Component
    /// </summary>
    class CompDelete
    {
        /// <summary>
        /// Set only by the constructor; it gives access to the shared ribbon topology, the bunch
        /// copy and delete helpers, and the SLD builder.
        /// </summary>
        internal EditPanel EditRibbon { get; private set; }

        /// <summary>
        /// Constructor of CompDelete
        /// </summary>
        public CompDelete(EditPanel er)
        {
            this.EditRibbon = er;
        }

        /// <summary>
        /// This call is used to delete functional bunch and SLD component
        /// </summary>
        public void Call_DeleteComp()
        {
            Database db = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
            Editor editor = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            PromptEntityOptions peo = new PromptEntityOptions("\n " + CompositeApplicationResource.resSelectComponentToDelete);
            peo.SetRejectMessage(CompositeApplicationResource.resSelectedInvalidEntitySelectTheComponentBlock);
            // Passing true makes the match exact, so only BlockReference itself is accepted and
            // any other entity gets the reject message.
            peo.AddAllowedClass(typeof(BlockReference), true);
            PromptEntityResult per = editor.GetEntity(peo);

            // A cancelled or failed pick ends the command without a message.
            if (per.Status != PromptStatus.OK)
            {
                return;
            }
            else
            {
                string blockName = Utils.Instance.Dwg.GetBlockName(HostApplicationServices.WorkingDatabase, per.ObjectId);

                // Enum.IsDefined with a string matches member names exactly and case-sensitively,
                // so only blocks named after an enumerator member go on.
                if (!NetBlockNameEnumerator.IsDefined(typeof(NetBlockNameEnumerator), blockName))
                {
                    editor.WriteMessage("\n" + CompositeApplicationResource.resNselectedInvalidEntity);
                    return;
                }
                else 
                { 

                    // Stays false when the try block throws, so the fallback delete never sets the
                    // rebuild flag or propagates.
                    bool res = false;
                    List<ObjectId> sldCompObjectIdList = new List<ObjectId>();

                    try
                    {
                        // The topology is rebuilt from freshly synchronized terminals and replaces
                        // the ribbon's copy, so the lookups below see the current drawing.
                        TerminalSynchronizer synchronizer = new TerminalSynchronizer(db);
                        List<ComponentInfo> connectionPoints = synchronizer.Synchronize();

                        TopologyBuilder topBuilder = new TopologyBuilder(db);
                        EditRibbon.Ribbon.Topology = topBuilder.Build(connectionPoints);

                        Dictionary<ObjectId, SLDComponent> connections = EditRibbon.Ribbon.Topology.Connections;
                        // Throws if the picked entity has no entry in the topology, and the cast
                        // below throws if the entry is not a tracer; either failure lands in the
                        // catch fallback.
                        SLDComponent sldSelectedComp = connections[per.ObjectId];
                        SldComponentTracer sldTracer = (SldComponentTracer)sldSelectedComp;

                        // Traces the stream in both directions from the selected component; only
                        // the distribution components found are kept, and their ids are propagated
                        // after the delete.
                        List<SLDComponent> fbsld = sldTracer.TraceStream(new TraceParam(StreamTypeEnumeration.Both, false, false, null, true));

                        List<SLDComponent> dbSymList = fbsld.Where(x => x.NetComponent is DistributionComponent).ToList();

                        foreach (SLDComponent comp in dbSymList)
                        {
                            sldCompObjectIdList.Add(comp.ComponentId.Value);
                        }

                        List<SLDComponent> fb = new List<SLDComponent>();

                        // Busbar, BTS distribution and BTS riser blocks are handled through the
                        // bunches next to the selected one rather than through the bunch list.
                        if (NetBlockNameEnumerator.NetBusbar.ToString() == blockName || NetBlockNameEnumerator.NetBtsDistribution.ToString() == blockName || NetBlockNameEnumerator.NetBtsRiser.ToString() == blockName)
                        {
                            FunctionalBunch fBSelected = EditRibbon.Ribbon.Topology.FindBunch(sldSelectedComp.NetComponent);
                            var downstreamComponents = new List<NetComponent>();

                            // Collects the components of every upstream bunch and then every
                            // downstream bunch into one list.
                            foreach (FunctionalBunch upstream in fBSelected.Upstream)
                            {
                                foreach (NetComponent comp in upstream.Components)
                                    downstreamComponents.Add(comp);
                            }
                            foreach (FunctionalBunch downstream in fBSelected.Downstream)
                            {
                                foreach (NetComponent comp in downstream.Components)
                                    downstreamComponents.Add(comp);
                            }
                            var sld = EditRibbon.Ribbon.Topology.Connections
                                    .Values.ToList();

                            // Each network component is mapped back to its SLD component by
                            // reference equality; components with no drawing entry are skipped.
                            // The scan of all connections runs once per component.
                            foreach (var netComp in downstreamComponents)
                            {
                                var sldComp =
                                        sld.Where(x => x.NetComponent == netComp).Cast<SLDComponent>().FirstOrDefault();
                                if (sldComp == null)
                                    continue;
                                fb.Add(sldComp);
                            }
                            fb.Add(sldSelectedComp);
                            // The selected component is already in the delete set, so it is taken
                            // off the propagation list; Remove drops only its first occurrence and
                            // does nothing if it is absent.
                            sldCompObjectIdList.Remove(sldSelectedComp.ComponentId.Value);
                        }
                        else
                        {
                            SLDNameAssigner obj = new SLDNameAssigner(EditRibbon.Ribbon.Topology);
                            List<List<SLDComponent>> fbList = obj.GetAllFunctionalBunch(EditRibbon.Ribbon.Topology.Connections);
                            SLDComponent firstComp = null;
                            // The out value firstComp is not used after this call.
                            fb = EditRibbon.FunctionalBunchCopy.GetFunctionalBunch(fbList, per.ObjectId, out firstComp);
                        }

                        res = DeleteBunch(fb, sldCompObjectIdList, HostApplicationServices.WorkingDatabase);

                    }
                    catch
                    {
                        // Fallback when the topology path fails: the bunch ids are taken straight
                        // from the entity and deleted, and res keeps its false value.
                        List<ObjectId> oids = EditRibbon.FunctionalBunchCopy.GetBunchFromEntity(db, per.ObjectId);
                        EditRibbon.FunctionalBunchDelete.DeleteBunch(oids);
                    }

                    if (res)
                    {
                        EditRibbon.Ribbon.IsTopologyBuildRequired = true;
                        // Propagation runs only when distribution components were found by the
                        // trace and remain after removing the selected one.
                        if (sldCompObjectIdList.Count > 0)
                        {
                            EditRibbon.SLDBuilder.EditRibbon.Propogate(db, sldCompObjectIdList, false);

                            // The palette is hidden only when project info has a
                            // ComponentProperties entry and that palette set is currently visible.
                            var containsKey = ProjectHelper.Instance.DwgProjectInfo.ContainsKey("ComponentProperties");
                            if (containsKey)
                            {
                                var paneSetInformation = ProjectHelper.Instance.DwgProjectInfo["ComponentProperties"];
                                if (paneSetInformation.EditComponentPaletteSet.Visible)
                                {
                                    paneSetInformation.EditComponentPaletteSet.Visible = false;
                                }
                            }
                        }
                
                    }
                }
            }
        }

        /// <summary>
        /// This call is used to delete the bunch
        /// </summary>
        public bool DeleteBunch(List<SLDComponent> fb, List<ObjectId> sldCompObjectIdList, Database db)
        {
            // Only the first source component in the set is used, and parallel connections are
            // detached only when there are also distribution components to propagate.
            var sldSourceComp =
                               fb.Where(x => x.NetComponent is SourceComponent).Cast<SLDComponent>().FirstOrDefault();
            if ((sldSourceComp != null) && (sldCompObjectIdList.Count > 0))
            {
                UpdateorRemoveParallelConnection(sldSourceComp);
            }

            bool res = EditRibbon.FunctionalBunchDelete.DeleteBunch(fb);
            return res;

        }


        /// <summary>
        /// Scans every network's parallel source mapping for a key whose source handle equals the
        /// deleted component's handle, collects the bunches mapped to it, and removes the parallel
        /// connection of each bunch's source or generator.
        /// </summary>
        internal void UpdateorRemoveParallelConnection(SLDComponent sldDeleteComp)
        {
            var listSourceBunch = new List<SourceBunch>();
            bool isMV = false;
            bool isHVHV = false;
            foreach (DistributionBunch bunch in this.EditRibbon.Ribbon.Topology.Networks)
            {
                // A network with no parallel source mapping is skipped and the search goes on
                // with the next network.
                if (bunch.ParallelSourceBunchMapping.Count == 0) continue;

                List<SourceBunch> parallelSourceBunchMappingkeys = bunch.ParallelSourceBunchMapping.Keys.ToList();


                // isMV and isHVHV are set by every key inspected, not only the matching one, and
                // they stay set across networks; for example, if an MV key is seen before a
                // generator match, both flags are true.
                foreach (var sourceBunch in parallelSourceBunchMappingkeys)
                {
                    string netSourceComponentHandle = string.Empty;

                    if (sourceBunch is MVSourceBunch)
                    {
                        MVSourceBunch mvSource = sourceBunch as MVSourceBunch;
                        netSourceComponentHandle = mvSource.Source.Handle;
                        isMV = true;

                    }
                    else if (sourceBunch is GeneratorSourceBunch)
                    {
                        GeneratorSourceBunch generatorSourceBunch =
                            sourceBunch as GeneratorSourceBunch;
                        netSourceComponentHandle = generatorSourceBunch.Source.Handle;
                        isHVHV = true;

                    }
                    if (netSourceComponentHandle == sldDeleteComp.NetComponent.Handle)
                    {
                        listSourceBunch.AddRange(bunch.ParallelSourceBunchMapping[sourceBunch]);
                        // Stops at the first match in this network; the outer loop still goes on
                        // to the remaining networks.
                        break;
                    }
                }
            }
            // Nothing is removed when no network maps the deleted source.
            if (listSourceBunch.Count == 0) return;

            foreach (var funcBunch in listSourceBunch)
            {
                NetComponent netcomp = null;

                // A NetSource is looked for first; a synchronous generator is tried only when none
                // was found and a generator key was seen.
                if (isMV)
                {
                    netcomp = funcBunch.Components.Where(x => x.ComponentType == ElectricalNetworkComponentTypeEnumeration.NetSource).Cast<NetSource>().FirstOrDefault();
                }
                if (isHVHV && netcomp == null)
                {
                    netcomp = funcBunch.Components.Where(x => x.ComponentType == ElectricalNetworkComponentTypeEnumeration.NetSynchronousGenerator).Cast<NetSynchronousGenerator>().FirstOrDefault();
                }
                if (netcomp != null)
                {
                    // The SLD component is found by reference equality on its network component.
                    var netSLDComp =
                         this.EditRibbon.Ribbon.Topology.Connections.Values.Where(x => x.NetComponent == netcomp)
                             .Cast<SLDComponent>()
                             .FirstOrDefault<SLDComponent>();
                    // Removes the parallel connection of that SLD component in the working
                    // database.
                    this.EditRibbon.SLDBuilder.ParallelTransformer.RemoveParallelConnection(Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase, netSLDComp);
                }

            }
        }

    }
}
