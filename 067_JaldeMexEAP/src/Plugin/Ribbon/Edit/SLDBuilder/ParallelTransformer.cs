/*
 * Links transformer source bunches in a single-line diagram as parallel feeds on a shared busbar,
 * and keeps the linked bunches' attributes in step afterwards. ProcessParallelTransformeronBusbar
 * rebuilds the topology from synchronized terminals, finds the source bunch behind the given
 * component and hands the owning distribution bunch's parallel mapping to
 * GenerateParallelConnection. GenerateParallelConnection filters identical bunches, checks both
 * sides reach the same busbar, prompts the user, places the parallel symbol, copies attributes and
 * clears solution locks. UpdateParallelConnectedTransformer later spreads an edit from one linked
 * bunch to the others, and may first create a link through MakeParallelConnectiononEdit. All
 * methods read the shared Topology on SLDBuilder.EditRibbon.Ribbon, which
 * ProcessParallelTransformeronBusbar replaces, so that topology must be current before the others
 * run.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.Model.Composites;
using JaldeMex.EAP.SingleLineDiagram.Model.MapComponents.Utils;
using static JaldeMex.EAP.SingleLineDiagram.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder
{
    /// <summary>
    /// Keeps no drawing state of its own; each method reads the topology and its Connections map
    /// through the owning builder at call time.
    /// </summary>
    internal class ParallelTransformer
    {
        #region Property

        /// <summary>
        /// Set once by the constructor and used only to reach the shared ribbon topology.
        /// </summary>
        internal JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.SLDBuilder SLDBuilder { get; private set; }

        /// <summary>
        /// Max no of connection
        /// </summary>
        private readonly int MaxNoofConnection = 4;

        #endregion Property

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="builder"></param>
        public ParallelTransformer(Ribbon.Edit.SLDBuilder.SLDBuilder builder)
        {
            // The builder is stored, not copied, so topology changes made through it are seen
            // here.
            this.SLDBuilder = builder;
        }

        #endregion Constructor

        /// <summary>
        /// Process Parallel connections
        /// </summary>
        /// <param name="sldParallelComp"></param>
        /// <param name="copyobjIds"></param>
        internal bool ProcessParallelTransformeronBusbar(SLDComponent sldParallelComp, ObjectIdCollection copyobjIds = null)
        {
            // Stays false on every early exit and becomes true only when
            // GenerateParallelConnection reports a completed link.
            bool IsSuccess = false;
            Database db = HostApplicationServices.WorkingDatabase;
            // Terminals are synchronized first so that the topology built next reflects the
            // drawing as it is now.
            JaldeMex.EAP.SingleLineDiagram.TerminalSynchronizer synchronizer = new JaldeMex.EAP.SingleLineDiagram.TerminalSynchronizer(db);
            List<ComponentInfo> compInfoNew = synchronizer.Synchronize();

            TopologyBuilder builder = new TopologyBuilder(db);
            // Replaces the shared topology; GenerateParallelConnection and the other helpers read
            // this new instance, so this step must come before them.
            this.SLDBuilder.EditRibbon.Ribbon.Topology = builder.Build(compInfoNew);

            // Networks gives the distribution bunches scanned below, and Connections gives the SLD
            // wrappers used to look components up by id.
            List<DistributionBunch> bunchTopology = this.SLDBuilder.EditRibbon.Ribbon.Topology.Networks;
            List<SLDComponent> allComps = this.SLDBuilder.EditRibbon.Ribbon.Topology.Connections.Values.ToList();

            //get the copied component if objectcollection is not null
            if (copyobjIds != null && sldParallelComp == null)
            {
                // With copied ids and no component, the component to link is taken from the copied
                // source blocks, then its parallel look is reset before linking again.
                List<SLDComponent> copiedsource = this.SLDBuilder.EditRibbon.Ribbon.Topology.Connections.Values.Where(x => x.NetComponent is SourceComponent).Cast<SLDComponent>().ToList();
                foreach (var source in copiedsource)
                {
                    // Picks the first source component whose block id is among the copied ids; the
                    // loop stops at that match.
                    if (copyobjIds.Contains(source.ComponentId.Value))
                    {
                        sldParallelComp = source;
                        break;
                    }
                }
                //remove the copied connection
                this.SLDBuilder.ParallelTransformer.RemoveParallelConnection(db, sldParallelComp);
            }

            //get the actual topology component and then get the parallel connection for that component. if no connection then do nothing.
            SLDComponent parallelcomp = allComps.Find(x => x.ComponentId == sldParallelComp.ComponentId);

            // Filled only when a source bunch's handle matches the component's network handle; it
            // is not reset between distribution bunches.
            SourceBunch parallelSource = null;
            // Starts empty, so when no bunch qualifies the later call finds no identical bunches
            // and returns false.
            Dictionary<SourceBunch, List<SourceBunch>> mainSourecBunchMapping = new Dictionary<SourceBunch, List<SourceBunch>>();

            bool MVSourceExist = false;
            bool SSGeneratorExist = false;
            // For each distribution bunch, scans its upstream source bunches, notes whether MV
            // sources and generators appear, and records the bunch whose source handle matches the
            // component.
            foreach (DistributionBunch bunch in bunchTopology)
            {
                List<SourceBunch> sbunchList = bunch.Upstream.Where(x => x is SourceBunch).Cast<SourceBunch>().ToList();
                // Both flags are reset per distribution bunch so a mix of kinds is judged per
                // bunch.
                MVSourceExist = false;
                SSGeneratorExist = false;
                foreach (SourceBunch source in sbunchList)
                {
                    // Only MV and generator bunches set a handle and a flag; any other kind of
                    // source bunch is passed over.
                    string handle = String.Empty;
                    if (source is MVSourceBunch)
                    {
                        MVSourceBunch MVsource = source as MVSourceBunch;
                        handle = MVsource.Source.Handle;
                        MVSourceExist = true;
                    }
                    else if (source is GeneratorSourceBunch)
                    {
                        GeneratorSourceBunch generatorSource = source as GeneratorSourceBunch;
                        handle = generatorSource.Source.Handle;
                        SSGeneratorExist = true;
                    }

                    if (handle == parallelcomp.NetComponent.Handle)
                    {
                        parallelSource = source;
                    }
                }

                // No match yet, so the next distribution bunch is tried.
                if (parallelSource == null)
                    continue;

                // A distribution bunch fed by both MV sources and generators is not used for
                // parallel linking.
                if (MVSourceExist && SSGeneratorExist)
                    continue;

                // The mapping keys are main source bunches, each listing the bunches already
                // linked to it in parallel.
                mainSourecBunchMapping = bunch.ParallelSourceBunchMapping;
                break;
            }

            if (parallelSource != null)
            {
                //show prompt to user for selecting parallel source. if user press enter without selecting source
                //then function should return
                SLDComponent sourceSLDComponent = null;
                // The chosen main source returned through the out value is not needed here.
                IsSuccess = GenerateParallelConnection(mainSourecBunchMapping, parallelSource, parallelcomp, out sourceSLDComponent);
            }
            return IsSuccess;
        }

        /// <summary>
        /// Generate Parallel connection
        /// </summary>
        /// <param name="ParallelMvSourceBunch"></param>
        /// <param name="parallelSourceBunch"></param>
        /// <param name="parallelcomp"></param>
        internal bool GenerateParallelConnection(Dictionary<SourceBunch, List<SourceBunch>> ParallelMvSourceBunch, SourceBunch parallelSourceBunch, SLDComponent parallelcomp, out SLDComponent sourceSLDComp)
        {
            // The active document's editor is used both for the keyword prompt and for the limit
            // message.
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            bool IsSuccess = false;
            sourceSLDComp = null;
            // Every key of the mapping is a candidate main bunch.
            var copymainSourceList = ParallelMvSourceBunch.Keys.ToList();
            if (copymainSourceList == null)
                return IsSuccess;

            // Used to turn network components back into SLD wrappers by reference.
            List<SLDComponent> allComps = this.SLDBuilder.EditRibbon.Ribbon.Topology.Connections.Values.ToList();

            //get identical source comp
            List<SourceBunch> identicalSourceList = GetIdentialBunchComponent(copymainSourceList, parallelSourceBunch);

            // With no identical candidate there is nothing to offer, and false is returned without
            // a prompt.
            if (identicalSourceList.Count > 0)
            {
                List<SLDComponent> sourceComponentList = new List<SLDComponent>();
                List<NetComponent> mainNetComponents = new List<NetComponent>();

                // Collects the head component of each candidate: NetSource for MV bunches,
                // NetSynchronousGenerator for generator bunches; other kinds add nothing.
                foreach (SourceBunch sBunch in identicalSourceList)
                {
                    if (sBunch is MVSourceBunch)
                    {
                        var net = sBunch.Components.Where(x => x.ComponentType == ElectricalNetworkComponentTypeEnumeration.NetSource).Cast<NetSource>();
                        mainNetComponents.AddRange(net);
                    }
                    else if (sBunch is GeneratorSourceBunch)
                    {
                        var net = sBunch.Components.Where(x => x.ComponentType == ElectricalNetworkComponentTypeEnumeration.NetSynchronousGenerator).Cast<NetSynchronousGenerator>();
                        mainNetComponents.AddRange(net);
                    }
                }

                foreach (NetComponent netcomp in mainNetComponents)
                {
                    // The order of sourceComponentList follows mainNetComponents and fixes the
                    // numbering shown in the prompt.
                    SLDComponent comp = allComps.Find(x => x.NetComponent == netcomp);
                    sourceComponentList.Add(comp);
                }

                // Redraws the screen before the prompt appears.
                ed.UpdateScreen();

                //check the connectivity of parallelcomp via tracer whether it is connected with busbar at downstream side starting from component
                SldComponentTracer tracer = parallelcomp;
                // Traces downstream from the component being linked and keeps the handle of the
                // first busbar reached.
                List<SLDComponent> IsSrc = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream, false, false, typeof(DistributionComponent), true));
                List<SLDComponent> components = IsSrc.Where(x => x is SLDBusbar).Cast<SLDComponent>().ToList();
                string workingBusbarHandle = string.Empty;
                if (components.Count > 0)
                {
                    workingBusbarHandle = components[0].NetComponent.Handle;
                }

                //check the connectivity of sourceComponentList via tracer whether it is connected with busbar at downstream side starting from component.
                //it should be connected to busbar
                SldComponentTracer mainSourcecomp = sourceComponentList[0];
                // Only the first candidate source is traced, and its first busbar must be the same
                // as the one found for the component being linked.
                IsSrc = mainSourcecomp.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream, false, false, typeof(DistributionComponent), true));
                List<SLDComponent> tracerResult = IsSrc.Where(x => x is SLDBusbar).Cast<SLDComponent>().ToList();
                string downstreamBusbarHandle = string.Empty;
                if (tracerResult.Count > 0)
                {
                    downstreamBusbarHandle = tracerResult[0].NetComponent.Handle;
                }

                // Bunches that reach different busbars can't be paralleled, so the method returns
                // false without prompting.
                if (downstreamBusbarHandle != workingBusbarHandle)
                {
                    //do nothing. no possibility of parallel connection
                    return IsSuccess;
                }

                // Keywords are "1" to "n". For example, two candidates give keywords "1" and "2",
                // each shown with its source name.
                PromptKeywordOptions keywordOptions = new PromptKeywordOptions("\n Use Source in Parallel");
                for (int i = 1; i <= sourceComponentList.Count; i++)
                {
                    keywordOptions.Keywords.Add(i.ToString(),
                        "Source : " + sourceComponentList[i - 1].NetComponent.Name); //getting parallel source for parallel connection
                }

                // Any status other than OK, such as a cancel, leaves the result false and changes
                // nothing.
                PromptResult result = ed.GetKeywords(keywordOptions);
                if (result.Status == PromptStatus.OK)
                {
                    // The keyword is a 1-based position: answer "2" selects index 1.
                    SLDComponent selectedCom = sourceComponentList[Convert.ToInt32(result.StringResult) - 1];
                    SourceBunch selectedBunch = null;
                    NetComponent selectedNetComp = null;
                    //get parent component
                    foreach (SourceBunch sbunch in identicalSourceList)
                    {
                        if (sbunch is MVSourceBunch)
                        {
                            selectedNetComp = sbunch.Components.Where(x => x.ComponentType == ElectricalNetworkComponentTypeEnumeration.NetSource).Cast<NetSource>().FirstOrDefault();
                        }
                        else if (sbunch is GeneratorSourceBunch)
                        {
                            selectedNetComp = sbunch.Components.Where(x => x.ComponentType == ElectricalNetworkComponentTypeEnumeration.NetSynchronousGenerator).Cast<NetSynchronousGenerator>().FirstOrDefault();
                        }

                        if (selectedNetComp == selectedCom.NetComponent)
                        {
                            selectedBunch = sbunch;
                            break;
                        }
                    }

                    //check the no of parallel source exist
                    if (ParallelMvSourceBunch[selectedBunch].Count >= MaxNoofConnection - 1)
                    {
                        // With the limit of 4, a main bunch that already lists 3 parallel bunches
                        // is rejected, because with the main bunch that already makes 4 sources.
                        ed.WriteMessage("\n Plugin does not permit more than {0} Parallel Sources..", MaxNoofConnection);
                        return IsSuccess;
                    }

                    //place parallel symbol and modify dynamic property of source symbol
                    Database db = HostApplicationServices.WorkingDatabase;
                    // Changes only the block of the component being linked; the main source block
                    // is read but not changed.
                    PlaceParallelconnection(db, selectedCom, parallelcomp);
                    // Tells the caller which main source was chosen, which
                    // MakeParallelConnectiononEdit uses to re-key the mapping.
                    sourceSLDComp = selectedCom;

                    //make other identical transformer based on mainsouce block
                    if (selectedBunch != null)
                    {
                        // identical upstream transformer are made...
                        SynIdenticalBunchProperties(db, selectedBunch, parallelSourceBunch);
                    }

                    //unlock the solution of all parallel connected bunches
                    List<SourceBunch> tobeLockedBunch = new List<SourceBunch>();
                    // The existing parallels, the main bunch and the newly linked bunch are all
                    // unlocked together.
                    tobeLockedBunch.AddRange(ParallelMvSourceBunch[selectedBunch]);
                    tobeLockedBunch.Add(selectedBunch);
                    tobeLockedBunch.Add(parallelSourceBunch);
                    UnlockAllParallelConnectedBunch(db, tobeLockedBunch);

                    // Success is reported only after the symbol, attributes and locks have all
                    // been updated.
                    IsSuccess = true;
                }
            }

            return IsSuccess;
        }

        /// <summary>
        /// Get identical source which is not in parallel connection
        /// </summary>
        /// <param name="mainSourceList"></param>
        /// <param name="parallelSource"></param>
        /// <returns></returns>
        internal List<SourceBunch> GetIdentialBunchComponent(List<SourceBunch> mainSourceList, SourceBunch parallelSource)
        {
            // Holds the candidates whose component types line up with the parallel bunch.
            List<SourceBunch> allidentialSource = new List<SourceBunch>();

            // Both this bunch and every candidate need at least one component, since the first
            // entries are compared.
            List<NetComponent> parallelBunchComps = parallelSource.Components.ToList();
            foreach (SourceBunch mSource in mainSourceList)
            {
                //parallel connected bunch can't match with itself
                List<NetComponent> mainBunchComps = mSource.Components.ToList();
                // The first component's handle identifies the bunch, so this skips the parallel
                // bunch itself.
                if (mainBunchComps[0].Handle == parallelBunchComps[0].Handle)
                    continue;

                //if true then save it. identical bunch
                bool IsIdentical = mainBunchComps.Count == parallelBunchComps.Count;
                // Components are compared by position and type only. Both bunches must have the
                // same number of components in the same order.
                for (int i = 0; IsIdentical && i < mainBunchComps.Count; i++)
                {
                    //if not the same then false
                    if (mainBunchComps[i].ComponentType != parallelBunchComps[i].ComponentType)
                        IsIdentical = false;
                }

                // For example, [NetSource, NetCircuitBreaker, NetCable] matches another bunch with
                // the same three types in that order, but not [NetSource, NetCable,
                // NetCircuitBreaker] and not a two-component bunch.
                if (IsIdentical)
                    allidentialSource.Add(mSource);
            }

            // May be empty, which makes GenerateParallelConnection return false.
            return allidentialSource;
        }

        /// <summary>
        /// Place parallel Block
        /// </summary>
        /// <param name="mainSource"></param>
        /// <param name="parallelSource"></param>
        internal void PlaceParallelconnection(Database db, SLDComponent mainSource, SLDComponent parallelSource)
        {
            //get terminal position
            Point3dCollection mainTermCollection = new Point3dCollection();
            // Only the first terminal of each block is used for the measurement below.
            mainSource.GetTerminals(db, mainSource.ComponentId.Value, ref mainTermCollection);
            Point3dCollection paralleltermCollection = new Point3dCollection();
            parallelSource.GetTerminals(db, parallelSource.ComponentId.Value, ref paralleltermCollection);

            //calculate the distance for parallel ccomponent
            Point2d val1 = new Point2d(mainTermCollection[0].X, mainTermCollection[0].Y);
            Point2d val11 = new Point2d(paralleltermCollection[0].X, paralleltermCollection[0].Y);

            // Planar distance that ignores Z. For example, terminals at (0,0) and (10,0) give 10.
            double dist = val1.GetDistanceTo(val11);
            // The vector runs from the parallel source to the main source, and its Angle is in
            // radians from 0 to 2π. It is wrapped to the range -π to π and rounded to a whole
            // number. Only angles that round to 0 give "0": for example 0.4 rad rounds to 0, and
            // an angle just under 2π (6.2) wraps to about -0.08 and also rounds to 0. Anything
            // else gives "180": π (3.14) rounds to 3.
            double angle = Math.Abs(Math.Round(Math.IEEERemainder(val11.GetVectorTo(val1).Angle, 2 * Math.PI)));

            //modify dynamic properties of parallel component
            Instance.Dwg.UpdateDynamicProperty(db, parallelSource.ComponentId.Value, "Visibility1", "WithoutSource");
            // The visibility change is applied to the block behind AttributeId as well as to the
            // component block.
            Instance.Dwg.UpdateDynamicProperty(db, parallelSource.AttributeId.Value, "Visibility1", "NOATTRIBUTE");
            // The measured distance between the two first terminals is stored in the block's
            // Distance property.
            Instance.Dwg.UpdateDynamicProperty(db, parallelSource.ComponentId.Value, "Distance", dist);
            // With the main source at (0,0) and the parallel one at (10,0), the vector is (-10,0)
            // with angle π, so the result is "180". With the parallel one at (-10,0), the angle is
            // 0 and the result is "0".
            Instance.Dwg.UpdateDynamicProperty(db, parallelSource.ComponentId.Value, "Lookup1", angle.Equals(0) ? "0" : "180");
        }

        /// <summary>
        /// Remove parallel connection
        /// </summary>
        /// <param name="sourceComp"></param>
        internal void RemoveParallelConnection(Database db, SLDComponent sourceComp)
        {
            //modify dynamic properties of parallel component
            Instance.Dwg.UpdateDynamicProperty(db, sourceComp.ComponentId.Value, "Visibility1", "WithSource");
        }

        /// <summary>
        /// Synhronize identical bunch properties
        /// </summary>
        /// <param name="db"></param>
        /// <param name="mainBunch"></param>
        /// <param name="parallelBunch"></param>
        private void SynIdenticalBunchProperties(Database db, SourceBunch mainBunch, SourceBunch parallelBunch)
        {
            // For each component of the parallel bunch, the first main component of the same type
            // supplies the values. If the main bunch has two of a type, only the first is used.
            List<SLDComponent> allComps = this.SLDBuilder.EditRibbon.Ribbon.Topology.Connections.Values.ToList();
            List<NetComponent> mainNetBunch = mainBunch.Components.ToList();
            foreach (NetComponent netcomp in parallelBunch.Components)
            {
                //find matching main network comp
                NetComponent mainNetComp = mainNetBunch.Where(x => x.ComponentType == netcomp.ComponentType).Cast<NetComponent>().FirstOrDefault();

                //find main sld comp
                SLDComponent mainSldComp = allComps.Where(x => x.NetComponent == mainNetComp).Cast<SLDComponent>().FirstOrDefault();

                //find parallel sld comp
                SLDComponent parallelSldComp = allComps.Where(x => x.NetComponent == netcomp).Cast<SLDComponent>().FirstOrDefault();

                //update parallel comp attribute same like main source.  //do not update name
                Dictionary<string, string> allAttribute = Instance.Dwg.GetAttributes(db, mainSldComp.AttributeId.Value);

                // Copies every attribute except Name, compared without regard to case, so each
                // bunch keeps its own name.
                foreach (KeyValuePair<string, string> attribute in allAttribute)
                {
                    if (attribute.Key.Equals("Name", StringComparison.InvariantCultureIgnoreCase))
                        continue;
                    else
                        parallelSldComp.UpdateAttribute(db, attribute.Key, attribute.Value, false);
                }

                //HasRcd
                if (mainSldComp.NetComponent is ProtectionComponent)
                {
                    // Only fuse combination units and circuit breakers supply HasRcd; other
                    // protection components write an empty value.
                    string hasRcd = string.Empty;
                    if (mainSldComp.NetComponent is NetFuseCombinationUnit)
                    {
                        NetFuseCombinationUnit FusePCU = mainSldComp.NetComponent as NetFuseCombinationUnit;
                        hasRcd = FusePCU.HasRcd;
                    }
                    else if (mainSldComp.NetComponent is NetCircuitBreaker)
                    {
                        NetCircuitBreaker CBPcu = mainSldComp.NetComponent as NetCircuitBreaker;
                        hasRcd = CBPcu.HasRcd;
                    }
                    // HasRcd is written from the network object rather than from the attribute
                    // list read above.
                    parallelSldComp.UpdateAttribute(db, "HasRcd", hasRcd, false);
                }
            }
        }

        /// <summary>
        /// Unlock the all parallel connected bunch
        /// </summary>
        /// <param name="db"></param>
        /// <param name="parallelList"></param>
        private void UnlockAllParallelConnectedBunch(Database db, List<SourceBunch> parallelList)
        {
            // Used to find the drawing wrapper of each circuit breaker that gets unlocked.
            List<SLDComponent> allComps = this.SLDBuilder.EditRibbon.Ribbon.Topology.Connections.Values.ToList();
            // Only circuit breakers are checked. A flag that doesn't parse is treated as unlocked
            // and left alone.
            foreach (SourceBunch Bunch in parallelList)
            {
                foreach (NetComponent comp in Bunch.Components)
                {
                    if (comp is NetCircuitBreaker)
                    {
                        NetCircuitBreaker netCB = comp as NetCircuitBreaker;
                        bool IsSolutionLocked = false;
                        bool.TryParse(netCB.IsSolutionLocked, out IsSolutionLocked);
                        if (IsSolutionLocked)
                        {
                            // The network object and the drawing attribute are both set, so the
                            // model and the drawing agree.
                            netCB.IsSolutionLocked = false.ToString();

                            SLDComponent sldComp = allComps.Where(x => x.NetComponent == comp).Cast<SLDComponent>().FirstOrDefault();
                            sldComp.UpdateAttribute(db, "IsSolutionLocked", false.ToString(), true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Update parallel connected transformer attribute
        /// </summary>
        /// <param name="sldcomp"></param>
        /// <param name="componentName"></param>
        /// <param name="propvalue"></param>
        internal void UpdateParallelConnectedTransformer(Database db, SLDComponent sldcomp, string componentName, string propvalue)
        {
            // Each distribution bunch with a non-empty mapping is handled in turn.
            Dictionary<SourceBunch, List<SourceBunch>> mSourecBunchMapping = null;
            SLDTopology fulTopology = this.SLDBuilder.EditRibbon.Ribbon.Topology;
            List<DistributionBunch> bunchTopology = fulTopology.Networks;
            List<SLDComponent> allComps = this.SLDBuilder.EditRibbon.Ribbon.Topology.Connections.Values.ToList();

            foreach (DistributionBunch bunch in bunchTopology)
            {
                mSourecBunchMapping = bunch.ParallelSourceBunchMapping;
                if (mSourecBunchMapping.Count == 0)
                    continue;

                List<SourceBunch> withParallelBunchList = new List<SourceBunch>();
                List<SourceBunch> withoutParallelBunchList = new List<SourceBunch>();

                // Splits the mapping into groups. For example, {A:[B], C:[]} gives a linked list
                // [A, B] and an unlinked list [C].
                foreach (KeyValuePair<SourceBunch, List<SourceBunch>> bunchMap in mSourecBunchMapping)
                {
                    if (bunchMap.Value.Count == 0)
                    {
                        withoutParallelBunchList.Add(bunchMap.Key);
                    }
                    else
                    {
                        withParallelBunchList.Add(bunchMap.Key);
                        withParallelBunchList.AddRange(bunchMap.Value);
                    }
                }

                //mapping or making parallel connection
                if (componentName.Equals("ComponentChoice", StringComparison.InvariantCultureIgnoreCase) && withoutParallelBunchList.Count > 0)
                {
                    // A ComponentChoice edit on an unlinked bunch may first create a link; on
                    // success, any newly linked groups not yet listed are added.
                    bool IsMappingSuccess = MakeParallelConnectiononEdit(bunch, withoutParallelBunchList, sldcomp);
                    if (IsMappingSuccess)
                    {
                        foreach (KeyValuePair<SourceBunch, List<SourceBunch>> bunchMap in bunch.ParallelSourceBunchMapping)
                        {
                            if (bunchMap.Value.Count > 0 && !withParallelBunchList.Contains(bunchMap.Key))
                            {
                                withParallelBunchList.Add(bunchMap.Key);
                                withParallelBunchList.AddRange(bunchMap.Value);
                            }
                        }
                    }
                }

                // With one bunch or none there is nothing to spread the edit to.
                if (withParallelBunchList.Count <= 1)
                    continue;

                //get updatebunch
                SourceBunch updateBunch = null;
                // The bunch holding a component with the edited component's name is the source of
                // the change.
                foreach (SourceBunch bunchhh in withParallelBunchList)
                {
                    NetComponent comp = bunchhh.Components.Where(x => x.Name == sldcomp.NetComponent.Name).FirstOrDefault();
                    if (comp != null)
                    {
                        updateBunch = bunchhh;
                        break;
                    }
                }

                if (updateBunch == null)
                    continue;

                //update transformation
                foreach (SourceBunch Bunch in withParallelBunchList)
                {
                    // The edited bunch already has the new value.
                    if (Bunch == updateBunch)
                        continue;

                    SLDComponent src = sldcomp;
                    // For ComponentChoice, a component in the other bunch changes only when the
                    // edited bunch has no component of its type. For example, other [NetSource,
                    // NetCircuitBreaker] against edited [NetSource, NetCable] changes the circuit
                    // breaker.
                    if (componentName.Equals("ComponentChoice", StringComparison.InvariantCultureIgnoreCase))
                    {
                        //make transformation from identical main souce bunch
                        foreach (NetComponent netcomp in Bunch.Components.ToList())
                        {
                            NetComponent selectNetComp = updateBunch.Components.ToList().Where(x => x.ComponentType == netcomp.ComponentType).FirstOrDefault();
                            if (selectNetComp == null)
                            {
                                SLDComponent sldNetComp = allComps.Where(x => x.NetComponent == netcomp).FirstOrDefault();
                                ComponentTypeAttributeChange(db, sldNetComp, componentName, propvalue);
                            }
                        }
                    }
                    else if (componentName.Equals("HasRcd", StringComparison.InvariantCultureIgnoreCase) || componentName.Equals("IsSolutionLocked", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // HasRcd and IsSolutionLocked go to the first component of the edited
                        // component's kind in each other bunch; kinds other than breaker, cable
                        // and Bts are ignored.
                        if (src is SLDCircuitBreaker)
                        {
                            NetCircuitBreaker selectnetComp = Bunch.Components.ToList().Where(x => x.ComponentType == ElectricalNetworkComponentTypeEnumeration.NetCircuitBreaker).Cast<NetCircuitBreaker>().FirstOrDefault();
                            if (selectnetComp != null)
                            {
                                SLDComponent sldc = allComps.Where(x => x.NetComponent == selectnetComp).FirstOrDefault();
                                sldc.UpdateAttribute(db, componentName, propvalue, true);
                            }
                        }
                        else if (src is SLDCable)
                        {
                            NetCable selectnetComp = Bunch.Components.ToList().Where(x => x.ComponentType == ElectricalNetworkComponentTypeEnumeration.NetCable).Cast<NetCable>().FirstOrDefault();
                            if (selectnetComp != null)
                            {
                                SLDComponent sldc = allComps.Where(x => x.NetComponent == selectnetComp).FirstOrDefault();
                                sldc.UpdateAttribute(db, componentName, propvalue, true);
                            }
                        }
                        else if (src is SLDBts)
                        {
                            NetBts selectnetComp = Bunch.Components.ToList().Where(x => x.ComponentType == ElectricalNetworkComponentTypeEnumeration.NetBts).Cast<NetBts>().FirstOrDefault();
                            if (selectnetComp != null)
                            {
                                SLDComponent sldc = allComps.Where(x => x.NetComponent == selectnetComp).FirstOrDefault();
                                sldc.UpdateAttribute(db, componentName, propvalue, true);
                            }
                        }
                    }
                    else
                    {
                        // Every other edit copies all attributes except Name from the edited
                        // block, so the new value must already be written on it.
                        NetComponent parallelNetComp = Bunch.Components.ToList().Where(x => x.ComponentType == sldcomp.NetComponent.ComponentType).FirstOrDefault();
                        SLDComponent parallelSldComp = allComps.Where(x => x.NetComponent == parallelNetComp).FirstOrDefault();
                        Dictionary<string, string> allAttribute = Instance.Dwg.GetAttributes(db, src.AttributeId.Value);

                        foreach (KeyValuePair<string, string> attribute in allAttribute)
                        {
                            if (attribute.Key.Equals("Name", StringComparison.InvariantCultureIgnoreCase))
                                continue;
                            else
                                parallelSldComp.UpdateAttribute(db, attribute.Key, attribute.Value, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Make parallel connection
        /// </summary>
        /// <param name="withoutParallelBunchList"></param>
        /// <param name="sldcomp"></param>
        private bool MakeParallelConnectiononEdit(DistributionBunch dbunch, List<SourceBunch> withoutParallelBunchList, SLDComponent sldcomp)
        {
            // False unless a link is made by GenerateParallelConnection.
            bool IsParallelSuccess = false;
            SourceBunch boundedorParallelBunch = null;
            if (withoutParallelBunchList.Count > 0)
            {
                // Finds the unlinked bunch that holds a component with the edited component's
                // name.
                foreach (SourceBunch sBunch in withoutParallelBunchList)
                {
                    NetComponent comp = sBunch.Components.ToList().Where(x => x.Name == sldcomp.NetComponent.Name).FirstOrDefault();
                    if (comp != null)
                    {
                        boundedorParallelBunch = sBunch;
                        break;
                    }
                }
            }

            if (boundedorParallelBunch != null)
            {
                // The first component of the bunch is used as its source when linking.
                NetComponent netSource = boundedorParallelBunch.Components.ToList()[0];
                List<SLDComponent> allComps = this.SLDBuilder.EditRibbon.Ribbon.Topology.Connections.Values.ToList();
                SLDComponent comp = allComps.Where(x => x.NetComponent == netSource).FirstOrDefault();
                SLDComponent psldcomp = null;
                // Runs the same busbar check and user prompt as the first-time link.
                IsParallelSuccess = GenerateParallelConnection(dbunch.ParallelSourceBunchMapping, boundedorParallelBunch, comp, out psldcomp);
                if (IsParallelSuccess && psldcomp != null)
                {
                    //remove
                    dbunch.ParallelSourceBunchMapping.Remove(boundedorParallelBunch);
                    //replace with new comp
                    FunctionalBunch fbunch = this.SLDBuilder.EditRibbon.Ribbon.Topology.FindBunch(psldcomp.NetComponent);
                    // The bunch found for the chosen main source is cast to SourceBunch and must
                    // already be a key of the mapping.
                    dbunch.ParallelSourceBunchMapping[(SourceBunch)fbunch].Add(boundedorParallelBunch);
                }
            }
            return IsParallelSuccess;
        }

        /// <summary>
        /// Change the parallel attribute
        /// </summary>
        /// <param name="sldComp"></param>
        /// <param name="propName"></param>
        /// <param name="propValue"></param>
        private void ComponentTypeAttributeChange(Database db, SLDComponent sldComp, string propName, string propValue)
        {
            // Holds the visibility value from before the update, for comparison afterwards.
            string oldvisibilityValue = string.Empty;
            //get visibilty property
            oldvisibilityValue = Instance.Dwg.GetDynamicProperty(db, sldComp.ComponentId.Value, "Visibility1").ToString();

            //update attribute
            sldComp.UpdateAttribute(db, propName, propValue, true);

            //retrieve blockname and visibilty value
            string blockname = Instance.Dwg.GetBlockName(db, sldComp.ComponentId.Value);
            // Read again after the attribute update, since that update can change the block's
            // visibility.
            string visibility = Instance.Dwg.GetDynamicProperty(db, sldComp.ComponentId.Value, "Visibility1").ToString();

            //replace the block only when the visibility has changed
            if (visibility.Equals(oldvisibilityValue, StringComparison.InvariantCultureIgnoreCase))
                return;

            // Replace swaps in a new block for the new visibility, and the attribute visibility is
            // then refreshed for the current display.
            SLDComponent boundBlockComp = this.SLDBuilder.EditRibbon.Ribbon.Topology.Replace(db, sldComp, blockname, visibility, propName);
            this.SLDBuilder.EditRibbon.Ribbon.Topology.RefreshAttributeVisibility(boundBlockComp, db, this.SLDBuilder.EditRibbon.Ribbon.CurrentDisplay);
        }
    }
}
