/*
 * Gives unnamed single-line-diagram components numbered names and writes them into the NAME
 * attribute of their drawing blocks. GetAllFunctionalBunch groups the components of
 * Topology.Connections into chains. It traces from sources, distribution, load, capacitor, switch,
 * BTS, protection, wiring and switchgear components, and keeps only the traces that match fixed
 * shapes. GetHighestPartNumber reads existing names of the form "code number" to find the first
 * free number. AssignComponentName then walks the chains in the order they were built. Every
 * still-unnamed component in a chain gets the same number, and the number advances once for each
 * chain that named anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using JaldeMex.EAP.Commands;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.FunctionalBlockBuilder;


namespace JaldeMex.EAP.SingleLineDiagram.Model.Composites
{
    /// <summary>
    /// Keeps only the topology; all naming state lives in locals of AssignComponentName, so a
    /// repeated call only touches components whose name is still empty.
    /// </summary>
    internal class SLDNameAssigner
    {
        private readonly SLDTopology Topology = null;

        public SLDNameAssigner(SLDTopology Topology)
        {
            this.Topology = Topology;
        }

        /// <summary>
        /// A component can appear in several overlapping chains: the first chain that holds it
        /// names it, and later chains skip it because its name is no longer empty. A chain whose
        /// components were all named already leaves the counter unchanged.
        /// </summary>
        public void AssignComponentName()
        {
            // Reflects the most recently named component of the current chain; after the chain it
            // decides whether the counter moves by 2 (busbar, reserving the next number for its
            // upper board name) or by 1.
            bool bIsBusBarAsPrimarySource = false;
            // Set when at least one component of the current chain got a name, so chains that
            // named nothing consume no number.
            bool bVerifyPartNumberCurrentGap = false;
            var fbList = GetAllFunctionalBunch(Topology.Connections);
            // Starts above every number already used, e.g. existing "Q 4" and "Q 6" give 7.
            int iPartCountStart = GetHighestPartNumber(fbList);
            foreach (var individualCableChain in fbList)
            {
                // Names given within this chain only; it lets a second component with the same
                // code in one chain be told apart.
                var nameList = new List<string>();
                foreach (var fbComp in individualCableChain)
                {
                    // Components that already carry a name keep it, whether set before this run or
                    // by an earlier chain.
                    if (string.IsNullOrEmpty(fbComp.NetComponent.Name))
                    {
                        if (fbComp as SLDBusbar != null)
                        {
                            bIsBusBarAsPrimarySource = true;
                        }
                        else
                        {
                            bIsBusBarAsPrimarySource = false;
                        }
                        string netCompCode = fbComp.NetComponent.Code;
                        // Example: code "Q" and counter 7 give "Q 7"; every unnamed component of
                        // this chain shares the number 7.
                        fbComp.NetComponent.Name = string.Format("{0} {1}", netCompCode, iPartCountStart);
                        // A repeated code in the same chain takes the "bis" suffix, e.g. the
                        // second "Q" becomes "Q 7bis".
                        if (nameList.Contains(fbComp.NetComponent.Name))
                        {
                            fbComp.NetComponent.Name = string.Format("{0} {1}bis", netCompCode, iPartCountStart);
                        }
                        else
                        {
                            // A BTS always takes the "bis" form and is not recorded in nameList,
                            // so a later component with the same code in this chain still receives
                            // the plain name.
                            if (fbComp as SLDBts != null)
                            {
                                fbComp.NetComponent.Name = string.Format("{0} {1}bis", netCompCode, iPartCountStart);
                            }
                            else
                            {
                                nameList.Add(fbComp.NetComponent.Name);
                            }
                        }

                        // Writes into the component's block in the working database; components
                        // that kept an existing name get no attribute update.
                        var att_id = fbComp.AttributeId.Value;
                        Utils.Instance.Dwg.UpdateAttribute(HostApplicationServices.WorkingDatabase, att_id, "NAME", fbComp.NetComponent.Name);

                        if (bIsBusBarAsPrimarySource) //Set Upper Name
                        {
                            // The busbar's upper board takes the next number, e.g. counter 7 gives
                            // "UC 8"; the counter then advances by 2 so that 8 is not reused by
                            // the next chain.
                            var uppName = string.Format("{0} {1}", "UC", iPartCountStart + 1);
                            Utils.Instance.Dwg.UpdateAttribute(HostApplicationServices.WorkingDatabase, att_id, "LVBOARDNAME", uppName);
                        }
                        bVerifyPartNumberCurrentGap = true;
                    }
                }
                // Checked once per chain, after all its components, so the step depends on whether
                // the last component named in the chain was a busbar.
                if (bVerifyPartNumberCurrentGap)
                {
                    if (bIsBusBarAsPrimarySource)
                    {
                        iPartCountStart += 2;
                    }
                    else
                    {
                        iPartCountStart++;
                    }
                    bVerifyPartNumberCurrentGap = false;
                }
            }
        }

        /// <summary>
        /// Go through all functional bunchh to get the highest part number.
        /// </summary>
        /// <param name="fbList"></param>
        /// <returns></returns>
        private int GetHighestPartNumber(List<List<SLDComponent>> fbList)
        {
            // Starting at -1 makes the result 0 when no name can be parsed (-1 + 1).
            int highestPartNumber = -1;
            // Step of the component holding the current maximum: a busbar uses 2 numbers (its own
            // and its "UC" upper board name), anything else uses 1.
            int partCountStep = 1;
            foreach (var individualCableChain in fbList)
            {
                foreach (var fbComp in individualCableChain)
                {
                    if (!string.IsNullOrEmpty(fbComp.NetComponent.Name))
                    {
                        // Only names with exactly two space-separated parts count, so a code
                        // containing a space is ignored; "bis" is stripped, so "Q 7bis" counts as
                        // 7.
                        string[] ss = fbComp.NetComponent.Name.Split(' ');
                        if (ss == null) { continue; }
                        if (ss.Count() == 2)
                        {
                            int tst1 = 0;
                            if (int.TryParse(ss[1].Replace("bis", ""), out tst1))
                            {
                                int partNumber = int.Parse(ss[1].Replace("bis", ""));
                                // Strictly greater, so on a tie the first component found keeps
                                // its step. Example: "Q 9" followed by busbar "B 9" returns 10,
                                // while busbar "B 9" alone returns 11.
                                if (partNumber > highestPartNumber)
                                {
                                    highestPartNumber = partNumber;
                                    if (fbComp as SLDBusbar != null)
                                    {
                                        partCountStep = 2;
                                    }
                                    else
                                    {
                                        partCountStep = 1;
                                    }
                                }
                            }
                        }
                    }
                }

            }
            highestPartNumber += partCountStep;
            return highestPartNumber;
        }



        #region Identify functional bunch with overall function tracing method

        /// <summary>
        /// Each pass below adds one list per qualifying start component, and this order decides
        /// which chain names a shared component first. Every trace gets a new TraceParam with
        /// InitTracedList true, because TraceStream turns that flag off while recursing. Tracing
        /// also rewrites LevelColumn on the components it visits.
        /// </summary>
        internal List<List<SLDComponent>> GetAllFunctionalBunch(Dictionary<ObjectId, SLDComponent> topolagyConnections)
        {
            var connections = topolagyConnections;
            var sldComponents = new List<SLDComponent>();

            var functionalChainList = new List<List<SLDComponent>>();
            foreach (var item in connections.Values)
            {
                sldComponents.Add(item);
            }


            #region Trace 1. Source component (Network feeder or Sync generator)
            // The downstream trace stops at the first ProtectionComponent it reaches and includes
            // it as the last entry, so a feeder chain ends with that protection.
            var networkFeeders = sldComponents.Where(p => p.NetComponent as NetSource != null).ToList();
            foreach (var networkFeeder in networkFeeders)
            {
                SldComponentTracer tracer = (SldComponentTracer)networkFeeder;
                List<SLDComponent> downStreamComps = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream, false, bHighlight: false, stopperNetCompType: typeof(ProtectionComponent)));
                functionalChainList.Add(downStreamComps);
            }
            #endregion

            #region Grid source type: source component can be Lv Network feeder
            var gridNetworkFeeders = sldComponents.Where(p => p.NetComponent as NetLvNetworkFeeder != null).ToList();
            foreach (var gridNetworkFeeder in gridNetworkFeeders)
            {
                SldComponentTracer tracer = (SldComponentTracer)gridNetworkFeeder;
                List<SLDComponent> downStreamComps = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream, false, bHighlight: false, stopperNetCompType: typeof(ProtectionComponent)));
                functionalChainList.Add(downStreamComps);
            }
            #endregion

            #region Trace 1.1 Sync generator component
            var syncGenerators = sldComponents.Where(p => p.NetComponent as NetSynchronousGenerator != null).ToList();
            foreach (var syncGenerator in syncGenerators)
            {
                SldComponentTracer tracer = (SldComponentTracer)syncGenerator;
                List<SLDComponent> downStreamComps = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream, false, bHighlight: false, stopperNetCompType: typeof(ProtectionComponent)));
                functionalChainList.Add(downStreamComps);
            }
            #endregion

            #region Trace 2. Distribution component (3 relevent cases) (only by searching the distribution component)

            // Each distribution component forms a one-element chain without tracing, so it gets
            // its own number unless an earlier chain already named it.
            var distributions = sldComponents.Where(p => p.NetComponent as DistributionComponent != null).ToList();
            foreach (var distribution in distributions)
            {
                List<SLDComponent> distCompCompList = new List<SLDComponent>();
                distCompCompList.Add(distribution);
                functionalChainList.Add(distCompCompList);
            }
            #endregion

            #region Trace 3. Load component
            // Loads, and below them capacitors and switches, are traced upstream up to and
            // including the first protection reached.
            var loads = sldComponents.Where(p => p.NetComponent as LoadComponent != null).ToList();
            foreach (var load in loads)
            {
                SldComponentTracer tracer = (SldComponentTracer)load;
                List<SLDComponent> upStreamComps = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, bHighlight: false, stopperNetCompType: typeof(ProtectionComponent)));
                functionalChainList.Add(upStreamComps);
            }
            #endregion

            #region Trace 4. Capacitor component
            var capComponents = sldComponents.Where(p => p.NetComponent as NetCapacitor != null).ToList();
            foreach (var capComp in capComponents)
            {
                SldComponentTracer tracer = (SldComponentTracer)capComp;
                List<SLDComponent> upStreamComps = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, bHighlight: false, stopperNetCompType: typeof(ProtectionComponent)));
                functionalChainList.Add(upStreamComps);
            }
            #endregion

            #region Trace 4. Switch component
            var switchComponents = sldComponents.Where(p => p.NetComponent as NetSwitch != null).ToList();
            foreach (var switchComp in switchComponents)
            {
                SldComponentTracer tracer = (SldComponentTracer)switchComp;
                List<SLDComponent> upStreamComps = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, bHighlight: false, stopperNetCompType: typeof(ProtectionComponent)));
                functionalChainList.Add(upStreamComps);
            }
            #endregion

            #region Trace 4. NetBts component
            var btsComponents = sldComponents.Where(p => p.NetComponent as NetBts != null).ToList();
            foreach (var btsComp in btsComponents)
            {
                SldComponentTracer tracer = (SldComponentTracer)btsComp;
                List<SLDComponent> tmpComps = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, bHighlight: false, stopperNetCompType: typeof(ProtectionComponent)));
                
                // The chain is kept only when the trace, counting the BTS itself, holds exactly 4
                // components: 1 protection and 2 wiring among them.
                var protectionComps = tmpComps.Where(p => p.NetComponent as ProtectionComponent != null).ToList();
                var wiringComps = tmpComps.Where(p => p.NetComponent as WiringComponent != null).ToList();

                if (protectionComps.Count == 1 && wiringComps.Count == 2 && tmpComps.Count == 4)
                {
                    functionalChainList.Add(tmpComps);
                }
            }
            #endregion
            #region Trace 5. NetProtection -> NetProtection
            var protections = sldComponents.Where(p => p.NetComponent as ProtectionComponent != null).ToList();
            foreach (var protection in protections)
            {
                SldComponentTracer tracer = (SldComponentTracer)protection;
                // The start protection is not treated as a stopper on the first call, so the trace
                // runs on to the next protection. The chain is kept only with 4 components: the
                // start and the reached protection, 1 wiring and one other.
                List<SLDComponent> downStreamComps = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream, false, bHighlight: false, stopperNetCompType: typeof(ProtectionComponent)));
                var protectionComps = downStreamComps.Where(p => p.NetComponent as ProtectionComponent != null).ToList();
                var wiringComps = downStreamComps.Where(p => p.NetComponent as WiringComponent != null).ToList();
                if (protectionComps.Count == 2 && wiringComps.Count == 1 && downStreamComps.Count == 4)
                {
                    functionalChainList.Add(downStreamComps); 
                }
            }
            #endregion

            #region Trace 6. Wiring -> NetProtection
            var wirings = sldComponents.Where(p => p.NetComponent as WiringComponent != null).ToList();
            foreach (var wiring in wirings)
            {
                SldComponentTracer tracer = (SldComponentTracer)wiring;
                // The start wiring is the single wiring allowed, so a kept chain is that wiring, 1
                // protection and one component of neither kind.
                List<SLDComponent> upStreamComps = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, bHighlight: false, stopperNetCompType: typeof(ProtectionComponent)));
                var protectionComps = upStreamComps.Where(p => p.NetComponent as ProtectionComponent != null).ToList();
                var wiringComps = upStreamComps.Where(p => p.NetComponent as WiringComponent != null).ToList();
                if (protectionComps.Count == 1 && wiringComps.Count == 1 && upStreamComps.Count == 3)
                {
                    functionalChainList.Add(upStreamComps);
                }
            }
            #endregion

            #region Trace 7. NetProtection -> Wiring
            var protectionComps7 = sldComponents.Where(p => p.NetComponent as ProtectionComponent != null).ToList();
            foreach (var protection in protectionComps7)
            {
                SldComponentTracer tracer = (SldComponentTracer)protection;
                // Same downstream trace as pass 5, with another shape: exactly 2 components, only
                // the start being protection. So one non-protection component was reached and no
                // further protection was met.
                List<SLDComponent> downStreamComps = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream, false, bHighlight: false, stopperNetCompType: typeof(ProtectionComponent)));
                var protectionComps = downStreamComps.Where(p => p.NetComponent as ProtectionComponent != null).ToList();
                if (protectionComps.Count == 1 && downStreamComps.Count == 2)
                {
                    functionalChainList.Add(downStreamComps);
                }
            }
            #endregion

            #region Trace 8. Switchgear -> Switchgear
            var switchgearComps = sldComponents.Where(p => p.NetComponent as SwitchgearComponent != null).ToList();
            foreach (var switchGear in switchgearComps)
            {
                SldComponentTracer tracer = (SldComponentTracer)switchGear;
                // Here the stopper is SwitchgearComponent. The chain is kept with exactly 2
                // components, of which only the start is switchgear.
                List<SLDComponent> downStreamComps = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream, false, bHighlight: false, stopperNetCompType: typeof(SwitchgearComponent)));
                var swG = downStreamComps.Where(p => p.NetComponent as SwitchgearComponent != null).ToList();
                if (swG.Count == 1 && downStreamComps.Count == 2) { functionalChainList.Add(downStreamComps); }
            }

            #endregion
            return functionalChainList;
        }

        #endregion
    }
}
