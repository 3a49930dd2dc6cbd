/*
 * Computes apparent (kVA) and reactive (kVAR) power totals for busbar-type components of a
 * single-line diagram and writes them back through ISLDPowerSumPropogator.UpdateBusbarPowerSum.
 * GetbusbarKva and GetbusbarKvar trace downstream from a busbar and keep only the loads and
 * asynchronous motors whose nearest upstream busbar-type component is that busbar. For each one
 * they add rated power over cos φ, scaled by count, Ku and Ks. PropogatePowerSum writes these sums
 * straight to the component given to the constructor. PropogatePowerSumForBusbar walks traced
 * chains from the largest busbar level value down and adds each lower busbar's Ks-weighted totals
 * onto its feeding busbar. It keeps per-feeder shares for the whole call, so several children add
 * up instead of replacing each other.
 */
using Autodesk.AutoCAD.DatabaseServices;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.ProjectProperty;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JaldeMex.EAP.SingleLineDiagram.Model.Composites
{
    /// <summary>
    /// Holds one diagram component and pushes calculated power sums into it or into the busbars
    /// that feed other busbars. No state besides the field survives between calls.
    /// </summary>
    class SLDPowerSumPropogator
    {
        /// <summary>
        /// Target of PropogatePowerSum. It must implement ISLDPowerSumPropogator, otherwise the
        /// cast there throws InvalidCastException.
        /// </summary>
        SLDComponent comp = null;

        /// <summary>
        /// Adds element index (0 = kVA, 1 = kVAR) across every child share recorded for one feeder.
        /// An empty dictionary gives 0.
        /// </summary>
        private static double SumShares(Dictionary<ObjectId, double[]> shares, int index)
        {
            return shares.Values.Sum(s => s[index]);
        }

        public SLDPowerSumPropogator(JaldeMex.EAP.SingleLineDiagram.SLDComponent comp)
        {
            this.comp = comp;
        }

        /// <summary>
        /// Computes reqdBusbar's own load kVA and kVAR from busbarlist and hands both rounded
        /// strings to the stored component. reqdBusbar must appear in busbarlist by reference,
        /// otherwise both values are "0".
        /// </summary>
        public void PropogatePowerSum(Autodesk.AutoCAD.DatabaseServices.Database db, List<SLDComponent> busbarlist, SLDComponent reqdBusbar)
        {
            ((ISLDPowerSumPropogator)comp).UpdateBusbarPowerSum(db, GetbusbarKva(busbarlist, reqdBusbar), GetbusbarKvar(busbarlist, reqdBusbar));
        }

        /// <summary>
        /// Entry point for cascading sums between busbars. busBarLevels supplies the order, and
        /// sldTracedResult supplies the chains to walk.
        /// </summary>
        public void PropogatePowerSumForBusbar(Autodesk.AutoCAD.DatabaseServices.Database db, Dictionary<ObjectId, int> busBarLevels, Dictionary<DistributionComponent, List<List<SLDComponent>>> sldTracedResult, SLDComponent reqNetworkComp)
        {
            UpdateBusbars(db, sldTracedResult, busBarLevels, reqNetworkComp);
        }

        /// <summary>
        /// For every chain, busbars are processed from the largest level value to the smallest.
        /// Each processed busbar's stored KVA and KVAR, multiplied by its feeder's Ks, become a
        /// share of that feeder. The feeder is then written with its own load sums plus all shares
        /// gathered so far.
        /// </summary>
        private void UpdateBusbars(Autodesk.AutoCAD.DatabaseServices.Database db, Dictionary<DistributionComponent, List<List<SLDComponent>>> sldTracedResult, Dictionary<ObjectId, int> busBarLevels, SLDComponent reqNetworkComp)
        {
            // Feeder ObjectId mapped to (child busbar ObjectId mapped to {kVA share, kVAR share}).
            // It lives for the whole call, so a feeder reached from several chains accumulates all
            // its children. A child seen twice overwrites its earlier share instead of adding it
            // again.
            Dictionary<ObjectId, Dictionary<ObjectId, double[]>> childShares = new Dictionary<ObjectId, Dictionary<ObjectId, double[]>>();


            foreach (KeyValuePair<DistributionComponent, List<List<SLDComponent>>> entry in sldTracedResult)
            {
                foreach (List<SLDComponent> listofComponent in entry.Value)
                {
                    // Per-chain scratch: the distribution components found in the chain and their
                    // ids, used to pick matching entries from busBarLevels.
                    List<SLDComponent> dist_comp = new List<SLDComponent>();
                    Dictionary<ObjectId, int> req_busBarLevels = new Dictionary<ObjectId, int>();
                    List<ObjectId> busbarList = new List<ObjectId>();
                    // This local comp is the chain element and hides the class field of the same
                    // name inside the loop.
                    foreach (var comp in listofComponent)
                    {
                        // Only ISLDDistributionComponent instances take part. Plain loads and
                        // other elements in the chain are skipped here.
                        if (!(comp is ISLDDistributionComponent))
                            continue;
                        else if (comp != null)
                        {
                            dist_comp.Add(comp);
                            busbarList.Add(comp.ComponentId.Value);
                        }
                    }

                    // A chain without distribution components has nothing to propagate and is left
                    // alone.
                    if (dist_comp.Count > 0)
                    {

                        // Keeps only the level entries whose busbar appears in this chain. Busbars
                        // present in the chain but absent from busBarLevels are never processed.
                        foreach (KeyValuePair<ObjectId, int> busBarLevel in busBarLevels)
                        {
                            ObjectId busBarId = busBarLevel.Key;
                            int busBarVal = busBarLevel.Value;
                            if (busbarList.Contains(busBarId))
                            {
                                req_busBarLevels.Add(busBarId, busBarVal);
                            }
                        }
                        // Ascending sort by level value. The reverse loop below then visits the
                        // largest level first. Example: levels {A:1, B:2, C:3} are visited C, B,
                        // A.
                        var sorted = req_busBarLevels.OrderBy(Value => Value.Value);
                        Dictionary<ObjectId, int> dictionary = sorted.ToDictionary(keyItem => keyItem.Key, valueItem => valueItem.Value);
                        // Walking the sorted keys backwards means a busbar's share is recorded
                        // before its own entry, with a smaller level value, is handled in the same
                        // chain.
                        for (int i = dictionary.Count - 1; i >= 0; --i)
                        {
                            // Id of the busbar handled in this pass. The inner loop finds its
                            // component object in dist_comp.
                            ObjectId currentbusbark = dictionary.Keys.ElementAt(i);
                            foreach (var comp in dist_comp)
                            {
                                if (!(comp is ISLDDistributionComponent))
                                    continue;
                                if (comp.ComponentId == currentbusbark)
                                {
                                    SldComponentTracer tracer = null;
                                    tracer = (SldComponentTracer)comp;
                                    // Upstream trace limited to DistributionComponent. The Where
                                    // below keeps only distribution components, so traceachain
                                    // lists the busbar chain above the current one.
                                    var traceachainDown = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, typeof(DistributionComponent), true));
                                    var traceachain = traceachainDown.Where(p => p.NetComponent is DistributionComponent).ToList();
                                    // Element 1 is used as the feeding busbar, so a trace with one
                                    // or no distribution component leaves this busbar without a
                                    // feeder and nothing is written for it.
                                    if (traceachain.Count > 1)
                                    {
                                        //previous bus bar power sum
                                        string bottomBusbarKVA = string.Empty;
                                        string bottomBusbarKVAR = string.Empty;
                                        GetbottomBusbarPowerSum(comp, out bottomBusbarKVA, out bottomBusbarKVAR);

                                        //current busbar power sum
                                        string connectingBusbarKVA = string.Empty;
                                        string connectingBusbarKVAR = string.Empty;
                                        string connectingBusbarKs = string.Empty;
                                        // Gets the feeder's Ks and its own directly connected load
                                        // kVA and kVAR. The trace is passed as the search list,
                                        // and it contains traceachain[1], so the lookup inside
                                        // succeeds.
                                        GetconnectingBusbarPowerSum(traceachain[1], out connectingBusbarKVA, out connectingBusbarKVAR, out connectingBusbarKs, traceachain);

                                        // The feeder's ObjectId keys its share dictionary. The
                                        // child busbar id keys the entry inside it.
                                        ObjectId feederId = traceachain[1].ComponentId.Value;
                                        if (!childShares.ContainsKey(feederId))
                                            childShares[feederId] = new Dictionary<ObjectId, double[]>();
                                        // The share is the child total weighted by the feeder's
                                        // Ks. Example: Ks "0.8", child KVA "50" and KVAR "20" give
                                        // {40, 16}.
                                        childShares[feederId][currentbusbark] = new double[] { Convert.ToDouble(connectingBusbarKs) * Convert.ToDouble(bottomBusbarKVA), Convert.ToDouble(connectingBusbarKs) * Convert.ToDouble(bottomBusbarKVAR) };
                                        // The feeder's own sum plus every share recorded for it.
                                        // Example: own 100 kVA with shares 40 and 24 gives 164.
                                        var updatedKVA = Convert.ToDouble(connectingBusbarKVA) + SumShares(childShares[feederId], 0);
                                        var updateKVAR = Convert.ToDouble(connectingBusbarKVAR) + SumShares(childShares[feederId], 1);
                                        ((ISLDPowerSumPropogator)traceachain[1]).UpdateBusbarPowerSum(db, updatedKVA.ToString(), updateKVAR.ToString());
                                        // Once the matching component is handled, the rest of
                                        // dist_comp is skipped and the loop moves to the next
                                        // level key.
                                        break;
                                    }

                                }

                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the KVA and KVAR text of a busbar, BTS distribution or BTS riser with the unit
        /// word removed, case-insensitively. Example: "120 kVA" becomes "120". Any other type
        /// leaves both outputs empty.
        /// </summary>
        private void GetbottomBusbarPowerSum(SLDComponent sldbusbar, out string bottomBusbarKVA, out string bottomBusbarKVAR)
        {
            bottomBusbarKVA = string.Empty;
            bottomBusbarKVAR = string.Empty;

            if (sldbusbar.NetComponent is NetBusbar)
            {
                NetBusbar bottomSldBusBar = sldbusbar.NetComponent as NetBusbar;
                // Lowercasing first lets one Replace strip "kVA", "KVA" or "kva" alike.
                bottomBusbarKVA = bottomSldBusBar.KVA.ToLower().Replace("kva", "").Trim();
                // "kvar" is stripped from the KVAR text separately, because stripping "kva" would
                // leave a stray "r".
                bottomBusbarKVAR = bottomSldBusBar.KVAR.ToLower().Replace("kvar", "").Trim();
            }
            else if (sldbusbar.NetComponent is NetBtsDistribution)
            {
                NetBtsDistribution bottomSldBusBar = sldbusbar.NetComponent as NetBtsDistribution;
                bottomBusbarKVA = bottomSldBusBar.KVA.ToLower().Replace("kva", "").Trim();
                bottomBusbarKVAR = bottomSldBusBar.KVAR.ToLower().Replace("kvar", "").Trim();
            }
            else if (sldbusbar.NetComponent is NetBtsRiser)
            {
                NetBtsRiser bottomSldBusBar = sldbusbar.NetComponent as NetBtsRiser;
                bottomBusbarKVA = bottomSldBusBar.KVA.ToLower().Replace("kva", "").Trim();
                bottomBusbarKVAR = bottomSldBusBar.KVAR.ToLower().Replace("kvar", "").Trim();
            }

        }

        /// <summary>
        /// Combines a busbar's Ks, read from whichever of the three busbar types its NetComponent
        /// is, with the kVA and kVAR of loads fed directly from it. busbarList must contain
        /// sldbusbar by reference for the sums to be anything other than "0".
        /// </summary>
        private void GetconnectingBusbarPowerSum(SLDComponent sldbusbar, out string connectingBusbarKVA, out string connectingBusbarKVAR, out string connectingBusbarKs, List<SLDComponent> busbarList)
        {
            connectingBusbarKVA = string.Empty;
            connectingBusbarKVAR = string.Empty;
            connectingBusbarKs = string.Empty;


            if (sldbusbar.NetComponent is NetBusbar)
            {
                NetBusbar busBar = sldbusbar.NetComponent as NetBusbar;
                connectingBusbarKs = busBar.Ks;

            }
            else if (sldbusbar.NetComponent is NetBtsDistribution)
            {
                NetBtsDistribution busBar = sldbusbar.NetComponent as NetBtsDistribution;
                connectingBusbarKs = busBar.Ks;
            }
            else if (sldbusbar.NetComponent is NetBtsRiser)
            {
                NetBtsRiser busBar = sldbusbar.NetComponent as NetBtsRiser;
                connectingBusbarKs = busBar.Ks;
            }


            // Own load sums are recomputed here from a fresh downstream trace, not read from the
            // feeder's stored KVA.
            connectingBusbarKVA = GetbusbarKva(busbarList, sldbusbar);
            connectingBusbarKVAR = GetbusbarKvar(busbarList, sldbusbar);

        }

        /// <summary>
        /// Finds reqdBusbar in busbarList, traces everything downstream of it and sums the kVA of
        /// loads, socket loads and asynchronous motors. Only items whose first busbar-type
        /// component upstream is reqdBusbar are counted. The result is rounded to a whole number
        /// and returned as text, or "0" when reqdBusbar is not in the list.
        /// </summary>
        private string GetbusbarKva(List<SLDComponent> busbarList, SLDComponent reqdBusbar)
        {
            double totalBusbarKva = 0.0;

            SldComponentTracer tracer = null;
            // Owner of the load currently examined. It is not reset per load, but a load with no
            // busbar-type component upstream keeps ksval at 0 and so adds nothing.
            SLDComponent downstreamDistribComp = null;

            foreach (SLDComponent comp in busbarList)
            {
                if (!(comp is ISLDDistributionComponent))
                    continue;
                else if (reqdBusbar == comp)
                {
                    tracer = (SldComponentTracer)comp;
                    // Downstream trace with no type filter, so loads behind deeper busbars are
                    // included here and are removed later by the owner check.
                    var traceachain = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream, false, false, null, true));

                    // Loads and motors are summed in separate passes because motors use
                    // ComponentCount instead of LoadsNumber.
                    var traceachainLoads = traceachain.Where(p => p.NetComponent is NetLoad).ToList();
                    var traceachainMotorLoads = traceachain.Where(p => p.NetComponent is NetAsynchronousMotor).ToList();
                    foreach (var comp1 in traceachainLoads)
                    {
                        tracer = (SldComponentTracer)comp1;
                        // Each load's upstream trace is limited to distribution components to find
                        // the busbar that feeds it.
                        var childComps = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, typeof(DistributionComponent), true));
                        double ksval = 0.0;
                        // The first busbar-type component in the upstream trace wins, both for Ks
                        // and for the owner test below. This relies on the trace order placing the
                        // nearest feeding busbar first.
                        foreach (var childComp in childComps.Where(c => c is SLDBusbar || c is SLDBtsDistribution || c is SLDBtsRiser).Take(1))
                        {
                            if (childComp is SLDBusbar)
                            {
                                downstreamDistribComp = childComp;
                                NetBusbar sldbusbar = childComp.NetComponent as NetBusbar;
                                ksval = Convert.ToDouble(sldbusbar.Ks);
                            }
                            else if (childComp is SLDBtsDistribution)
                            {
                                downstreamDistribComp = childComp;
                                NetBtsDistribution sldbusbar = childComp.NetComponent as NetBtsDistribution;
                                ksval = Convert.ToDouble(sldbusbar.Ks);
                            }
                            else if (childComp is SLDBtsRiser)
                            {
                                downstreamDistribComp = childComp;
                                NetBtsRiser sldbusbar = childComp.NetComponent as NetBtsRiser;
                                ksval = Convert.ToDouble(sldbusbar.Ks);
                            }
                        }


                        // Filters out loads that belong to a busbar further downstream, so each
                        // load counts only toward its nearest busbar.
                        if (downstreamDistribComp == reqdBusbar)
                        {
                            var sldload = comp1 as SLDLoad;
                            var sldsocketload = comp1 as SLDSocketLoad;
                            if (sldload != null)
                            {
                                NetLoad load = sldload.NetComponent as NetLoad;

                                PropertyDecorationImplementor implementationComponent = new PropertyDecorationImplementor((sldload.NetComponent).GetType());
                                // The rated power is passed through the property decorator's
                                // Migrate for the IEC region, and the returned text is used
                                // instead of Pr directly.
                                String loadPr = implementationComponent.Migrate<NetLoad>(x => load.Pr, load.Pr, RegionalTypeEnumeration.IEC);


                                double kvaLoad = (Convert.ToDouble(loadPr) / Convert.ToDouble(load.CosPhiRated));
                                kvaLoad = kvaLoad * double.Parse(load.LoadsNumber);
                                kvaLoad = kvaLoad * double.Parse(load.Ku);

                                totalBusbarKva += (kvaLoad * ksval);
                            }
                            else if (sldsocketload != null)
                            {
                                // Same formula as for plain loads, taken from the socket's own
                                // properties. A component matching neither SLDLoad nor
                                // SLDSocketLoad adds nothing.
                                NetSocket load = sldsocketload.NetComponent as NetSocket;

                                PropertyDecorationImplementor implementationComponent = new PropertyDecorationImplementor((sldsocketload.NetComponent).GetType());

                                String loadPr = implementationComponent.Migrate<NetSocket>(x => load.Pr, load.Pr, RegionalTypeEnumeration.IEC);

                                double kvaLoad = (Convert.ToDouble(loadPr) / Convert.ToDouble(load.CosPhiRated));
                                kvaLoad = kvaLoad * double.Parse(load.LoadsNumber);
                                kvaLoad = kvaLoad * double.Parse(load.Ku);

                                totalBusbarKva += (kvaLoad * ksval);
                            }

                        }

                    }

                    // Motors repeat the Ks lookup and owner check made for loads.
                    foreach (var comp1 in traceachainMotorLoads)
                    {
                        tracer = (SldComponentTracer)comp1;
                        var childComps = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, typeof(DistributionComponent), true));
                        double ksval = 0.0;
                        foreach (var childComp1 in childComps.Where(c => c is SLDBusbar || c is SLDBtsDistribution || c is SLDBtsRiser).Take(1))
                        {
                            if (childComp1 is SLDBusbar)
                            {
                                downstreamDistribComp = childComp1;
                                NetBusbar sldbusbar = childComp1.NetComponent as NetBusbar;
                                ksval = Convert.ToDouble(sldbusbar.Ks);
                            }
                            else if (childComp1 is SLDBtsDistribution)
                            {
                                downstreamDistribComp = childComp1;
                                NetBtsDistribution sldbusbar = childComp1.NetComponent as NetBtsDistribution;
                                ksval = Convert.ToDouble(sldbusbar.Ks);
                            }
                            else if (childComp1 is SLDBtsRiser)
                            {
                                downstreamDistribComp = childComp1;
                                NetBtsRiser sldbusbar = childComp1.NetComponent as NetBtsRiser;
                                ksval = Convert.ToDouble(sldbusbar.Ks);
                            }
                        }


                        if (downstreamDistribComp == reqdBusbar)
                        {
                            var sldload = comp1 as SLDAsynchronousMotor;
                            if (sldload != null)
                            {
                                NetAsynchronousMotor load = sldload.NetComponent as NetAsynchronousMotor;
                                PropertyDecorationImplementor implementationComponent = new PropertyDecorationImplementor((sldload.NetComponent).GetType());
                                String loadPr = implementationComponent.Migrate<NetAsynchronousMotor>(x => load.Pr, load.Pr, RegionalTypeEnumeration.IEC);

                                double kvaLoad = (Convert.ToDouble(loadPr) / Convert.ToDouble(load.CosPhiRated));
                                // Motor multiplicity comes from ComponentCount. The rest of the
                                // formula matches the load case.
                                kvaLoad = kvaLoad * double.Parse(load.ComponentCount);
                                kvaLoad = kvaLoad * double.Parse(load.Ku);

                                totalBusbarKva += (kvaLoad * ksval);
                            }
                        }
                    }

                    // Only the first list entry equal to reqdBusbar is processed.
                    break;
                }
            }


            // Math.Round with no mode rounds halves to the even neighbour, so 16.5 gives "16" and
            // 17.5 gives "18".
            var val = Math.Round(totalBusbarKva);
            return val.ToString();
        }

        /// <summary>
        /// Same traversal and owner test as GetbusbarKva, but each counted item adds its kVA ×
        /// sin(acos(cos φ)), which is its reactive power. The sum is rounded and returned as text,
        /// or "0" when reqdBusbar is not found.
        /// </summary>
        private string GetbusbarKvar(List<SLDComponent> busbarList, SLDComponent reqdBusbar)
        {
            SldComponentTracer tracer = null;
            SLDComponent downstreamDistribComp = null;
            double totalBusbarKvar = 0.0;

            foreach (SLDComponent comp in busbarList)
            {
                if (!(comp is ISLDDistributionComponent))
                    continue;
                else if (reqdBusbar == comp)
                {

                    tracer = (SldComponentTracer)comp;
                    var traceachain = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream, false, false, null, true));

                    var traceachainLoads = traceachain.Where(p => p.NetComponent is NetLoad).ToList();
                    var traceachainMotorLoads = traceachain.Where(p => p.NetComponent is NetAsynchronousMotor).ToList();

                    foreach (var comp1 in traceachainLoads)
                    {
                        double ksval = 0.0;
                        tracer = (SldComponentTracer)comp1;
                        var childComps = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, typeof(DistributionComponent), true));

                        foreach (var childComp in childComps.Where(c => c is SLDBusbar || c is SLDBtsDistribution || c is SLDBtsRiser).Take(1))
                        {
                            if (childComp is SLDBusbar)
                            {
                                downstreamDistribComp = childComp;
                                NetBusbar sldbusbar = childComp.NetComponent as NetBusbar;
                                ksval = Convert.ToDouble(sldbusbar.Ks);
                            }
                            else if (childComp is SLDBtsDistribution)
                            {
                                downstreamDistribComp = childComp;
                                NetBtsDistribution sldbusbar = childComp.NetComponent as NetBtsDistribution;
                                ksval = Convert.ToDouble(sldbusbar.Ks);
                            }
                            else if (childComp is SLDBtsRiser)
                            {
                                downstreamDistribComp = childComp;
                                NetBtsRiser sldbusbar = childComp.NetComponent as NetBtsRiser;
                                ksval = Convert.ToDouble(sldbusbar.Ks);
                            }
                        }

                        // comp equals reqdBusbar inside this branch, so this is the same owner
                        // test used in GetbusbarKva.
                        if (downstreamDistribComp == comp)
                        {
                            var sldload = comp1 as SLDLoad;
                            var sldsocketload = comp1 as SLDSocketLoad;

                            if (sldload != null)
                            {
                                NetLoad load = sldload.NetComponent as NetLoad;

                                PropertyDecorationImplementor implementationComponent = new PropertyDecorationImplementor((sldload.NetComponent).GetType());

                                String loadPr = implementationComponent.Migrate<NetLoad>(x => load.Pr, load.Pr, RegionalTypeEnumeration.IEC);

                                double kvaLoad = (Convert.ToDouble(loadPr) / Convert.ToDouble(load.CosPhiRated));
                                // kVAR = Pr / cos φ × sin(acos cos φ) × Ks × LoadsNumber × Ku.
                                // Example: Pr 10, cos φ 0.8 gives 12.5 × 0.6 = 7.5 before the
                                // multipliers, and cos φ 1 gives 0.
                                totalBusbarKvar += (kvaLoad * ksval * (Math.Sin(Math.Acos(Convert.ToDouble(load.CosPhiRated))) * double.Parse(load.LoadsNumber) * double.Parse(load.Ku)));
                            }
                            else if (sldsocketload != null)
                            {
                                NetSocket load = sldsocketload.NetComponent as NetSocket;

                                PropertyDecorationImplementor implementationComponent = new PropertyDecorationImplementor((sldsocketload.NetComponent).GetType());

                                String loadPr = implementationComponent.Migrate<NetSocket>(x => load.Pr, load.Pr, RegionalTypeEnumeration.IEC);

                                double kvaLoad = (Convert.ToDouble(loadPr) / Convert.ToDouble(load.CosPhiRated));
                                // Socket loads use the same reactive formula with their own cos φ,
                                // count and Ku.
                                totalBusbarKvar += (kvaLoad * ksval * (Math.Sin(Math.Acos(Convert.ToDouble(load.CosPhiRated))) * double.Parse(load.LoadsNumber) * double.Parse(load.Ku)));
                            }
                        }
                    }

                    foreach (var comp1 in traceachainMotorLoads)
                    {
                        tracer = (SldComponentTracer)comp1;
                        var childComps = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, typeof(DistributionComponent), true));
                        double ksval = 0.0;
                        foreach (var childComp in childComps.Where(c => c is SLDBusbar || c is SLDBtsDistribution || c is SLDBtsRiser).Take(1))
                        {
                            if (childComp is SLDBusbar)
                            {
                                downstreamDistribComp = childComp;
                                NetBusbar sldbusbar = childComp.NetComponent as NetBusbar;
                                ksval = Convert.ToDouble(sldbusbar.Ks);
                            }
                            else if (childComp is SLDBtsDistribution)
                            {
                                downstreamDistribComp = childComp;
                                NetBtsDistribution sldbusbar = childComp.NetComponent as NetBtsDistribution;
                                ksval = Convert.ToDouble(sldbusbar.Ks);
                            }
                            else if (childComp is SLDBtsRiser)
                            {
                                downstreamDistribComp = childComp;
                                NetBtsRiser sldbusbar = childComp.NetComponent as NetBtsRiser;
                                ksval = Convert.ToDouble(sldbusbar.Ks);
                            }
                        }

                        if (downstreamDistribComp == comp)
                        {
                            var sldload = comp1 as SLDAsynchronousMotor;
                            if (sldload != null)
                            {
                                NetAsynchronousMotor load = sldload.NetComponent as NetAsynchronousMotor;

                                PropertyDecorationImplementor implementationComponent = new PropertyDecorationImplementor((sldload.NetComponent).GetType());

                                String loadPr = implementationComponent.Migrate<NetAsynchronousMotor>(x => load.Pr, load.Pr, RegionalTypeEnumeration.IEC);

                                double kvaLoad = (Convert.ToDouble(loadPr) / Convert.ToDouble(load.CosPhiRated));
                                // Motor reactive power uses ComponentCount as the multiplicity, as
                                // in the kVA pass.
                                totalBusbarKvar += (kvaLoad * ksval * (Math.Sin(Math.Acos(Convert.ToDouble(load.CosPhiRated))) * double.Parse(load.ComponentCount) * double.Parse(load.Ku)));
                            }
                        }
                    }
                }
            }

            // Rounded the same way as the kVA total, so the pair written to a busbar are whole
            // numbers.
            var val = Math.Round(totalBusbarKvar);
            return val.ToString();
        }
    }
}
