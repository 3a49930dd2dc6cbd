/*
 * Works out a design current for the protection components and distribution assemblies of a
 * single-line diagram, and passes that value, as a string, to each of them through
 * ISLDCircuitBreakerIbPropagator.UpdateCircuitBreakerIb. UpdateCircuitBreakerCbValues takes the
 * components from the shared SLDTopology connections and runs eleven numbered steps in a fixed
 * order. Each step selects one kind of component and traces upstream or downstream from it. It
 * then derives a value from ratings such as Sr, Vr, Ir, kVA or kvar and sends that value to the
 * components found. GetIbValue and GetSourceVrValue supply source voltages and busbar currents for
 * the later steps. A protection component reached from several steps gets several updates in one
 * run, and the last one comes from the latest step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using JaldeMex.EAP.FunctionalBlockBuilder;

namespace JaldeMex.EAP.SingleLineDiagram.Model.Composites
{
    /// <summary>
    /// This class will manage all the Functions related to CB Values.
    /// </summary>
    class SLDCircuitBreakerIbPropagator
    {
        /// <summary>
        /// Topology whose Connections dictionary supplies every component examined by
        /// UpdateCircuitBreakerCbValues. It is set once by the constructor and never replaced.
        /// </summary>
        private readonly SLDTopology Topology = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="SLDCircuitBreakerIbPropagator" /> class.
        /// </summary>
        /// <param name="Topology">The topology.</param>
        public SLDCircuitBreakerIbPropagator(SLDTopology Topology)
        {
            // Stored as given. A null topology only fails later, when UpdateCircuitBreakerCbValues
            // reads Connections.
            this.Topology = Topology;
        }

        /// <summary>
        /// Propogates the circuit breaker.
        /// </summary>
        /// <param name="db">The current active database.</param>
        /// <param name="ib">The ib value of the upstream node being traced.</param>
        /// <param name="cbList">The circuit breaker list.</param>
        private void PropogateCircuitBreaker(Database db, string ib, List<SLDComponent> cbList)
        {
            // Each element is cast to ISLDCircuitBreakerIbPropagator, so every list passed here
            // must hold only components that implement it. Any other element makes the explicit
            // cast throw InvalidCastException, and the remaining updates are not made. An empty
            // list makes no calls, and every element gets the same ib string and database.
            foreach (SLDComponent cbComponent in cbList)
            {
                ((ISLDCircuitBreakerIbPropagator)cbComponent).UpdateCircuitBreakerIb(db, ib);
            }
        }

        /// <summary>
        /// Updates the circuit breaker cb values.
        /// </summary>
        /// <param name="db">The database.</param>
        public void UpdateCircuitBreakerCbValues(Database db)
        {
            // Connections is keyed by ObjectId, but only its values are used. They are copied into
            // one list that every step below filters by the type of NetComponent.
            Dictionary<ObjectId, SLDComponent> BlockConnection = Topology.Connections;
            List<SLDComponent> components = new List<SLDComponent>();
            foreach (SLDComponent cbComponent in BlockConnection.Values)
            {
                components.Add(cbComponent);
            }

            List<SLDComponent> lstLvNetworkFeeder;
            List<SLDComponent> lstSynchronousGenerator;
            List<SLDComponent> lstPowerTransformer;
            List<SLDComponent> lstLoad;
            List<SLDComponent> lstMotor;
            List<SLDComponent> lstCapacitor;
            List<SLDComponent> lstSwitch;
            List<SLDComponent> lstProtection;
            List<SLDComponent> lstWiring;
            List<SLDComponent> lstBTSDistribution;

            /*1. Power Transformer*/
            lstPowerTransformer = components.Where(p => p.NetComponent is NetPowerTransformer).ToList();
            foreach (SLDComponent component in lstPowerTransformer)
            {
                SldComponentTracer tracer = component;
                NetPowerTransformer netPowerTransformer = (NetPowerTransformer)component.NetComponent;
                string strSr = netPowerTransformer.Sr;
                string strVr = netPowerTransformer.Vr;
                string strIb = Math.Round(Convert.ToDouble(strSr) / (Convert.ToDouble(strVr) * Math.Sqrt(3))).ToString();
                // The trace is given ProtectionComponent as its type, yet its result is filtered
                // again. Traces can return other kinds too, as the wiring counts checked in steps
                // 9 and 10 show.
                List<SLDComponent> streamResponse = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream, false, false, typeof(ProtectionComponent), true));
                List<SLDComponent> lstProtectionFunctions = streamResponse.Where(p => p.NetComponent is ProtectionComponent).ToList();
                PropogateCircuitBreaker(db, strIb, lstProtectionFunctions);
            }

            /* 2.LvNetworkFeeder*/
            lstLvNetworkFeeder = components.Where(p => p.NetComponent is NetLvNetworkFeeder).ToList();
            foreach (SLDComponent component in lstLvNetworkFeeder)
            {
                SldComponentTracer tracer = component;
                NetLvNetworkFeeder netLvNetworkFeeder = (NetLvNetworkFeeder)component.NetComponent;
                // RatedCurrent is passed on as stored, without the parsing and rounding used in
                // steps 1 and 3.
                string strRatedCurrent = netLvNetworkFeeder.RatedCurrent;
                List<SLDComponent> streamResponse = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream, false, false, typeof(ProtectionComponent), true));
                List<SLDComponent> lstProtectionFunctions = streamResponse.Where(p => p.NetComponent is ProtectionComponent).ToList();

                List<SLDComponent> streamResponseLoad = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream, false, false, typeof(LoadComponent), true));
                List<SLDComponent> lstLoadFunctions = streamResponseLoad.Where(p => p.NetComponent is LoadComponent).ToList();
                // A second downstream trace looks for loads. If none is found, the feeder sends
                // "0" in place of its rated current.
                if (lstLoadFunctions.Count <= 0) strRatedCurrent = "0";
                PropogateCircuitBreaker(db, strRatedCurrent, lstProtectionFunctions);
            }

            /*3. Synchronous Generator*/
            lstSynchronousGenerator = components.Where(p => p.NetComponent is NetSynchronousGenerator).ToList();
            foreach (SLDComponent component in lstSynchronousGenerator)
            {
                SldComponentTracer tracer = component;
                NetSynchronousGenerator netSynchronousGenerator = (NetSynchronousGenerator)component.NetComponent;
                string strSr = netSynchronousGenerator.Sr;
                string strVr = netSynchronousGenerator.Vr;
                // Same formula as step 1. For example, Sr "500000" and Vr "400" give 721.7, which
                // is sent as "722".
                string strIb = Math.Round(Convert.ToDouble(strSr) / (Convert.ToDouble(strVr) * Math.Sqrt(3))).ToString();

                List<SLDComponent> streamResponse = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream, false, false, typeof(ProtectionComponent), true));
                List<SLDComponent> lstProtectionFunctions = streamResponse.Where(p => p.NetComponent is ProtectionComponent).ToList();
                PropogateCircuitBreaker(db, strIb, lstProtectionFunctions);
            }

            /*4. Load*/
            lstLoad = components.Where(p => p.NetComponent is LoadComponent).ToList();
            // Only components whose NetComponent is NetLoad pass the check below; other
            // LoadComponent kinds are skipped by this loop.
            foreach (SLDComponent component in lstLoad)
            {
                SldComponentTracer tracer = component;
                if (!(component.NetComponent is NetLoad ))
                {
                    continue;
                }
                NetLoad netLoad = (NetLoad)component.NetComponent;
                string strTotalLoadCurrent = netLoad.Ir.ToString();
                // From here on the steps trace upstream, so the value reaches the protection that
                // feeds the component. The load current Ir is sent as its ToString text, without
                // rounding.
                List<SLDComponent> streamResponse = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, typeof(ProtectionComponent), true));
                List<SLDComponent> lstProtectionFunctions = streamResponse.Where(p => p.NetComponent is ProtectionComponent).ToList();
                PropogateCircuitBreaker(db, strTotalLoadCurrent, lstProtectionFunctions);
            }

            /*5. Asynchortonous Motor*/
            lstMotor = components.Where(p => p.NetComponent is NetAsynchronousMotor).ToList();

            foreach (SLDComponent netMotor in lstMotor)
            {
                SldComponentTracer tracer = netMotor;
                NetAsynchronousMotor netAsynchronousMotor = (NetAsynchronousMotor)netMotor.NetComponent;
                string strTotalMotorLoadCurrent = netAsynchronousMotor.Ir.ToString();
                // The motor's Ir goes to the upstream protection in the same way as a load's Ir.
                List<SLDComponent> streamResponse = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, typeof(ProtectionComponent), true));
                List<SLDComponent> lstProtectionFunctions = streamResponse.Where(p => p.NetComponent is ProtectionComponent).ToList();
                PropogateCircuitBreaker(db, strTotalMotorLoadCurrent, lstProtectionFunctions);
            }

            /*6.Capacitor*/
            lstCapacitor = components.Where(p => p.NetComponent is NetCapacitor).ToList();
            foreach (SLDComponent capacitorComponent in lstCapacitor)
            {
                
                SldComponentTracer tracer = capacitorComponent;
                // There are two upstream traces. The first gathers the protection to update; the
                // second looks for a power transformer, and GetSourceVrValue scans its result for
                // a source voltage.
                List<SLDComponent> streamResponsePro = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, typeof(ProtectionComponent), true));
                List<SLDComponent> lstProtectionFunctions = streamResponsePro.Where(p => p.NetComponent is ProtectionComponent).ToList();

                List<SLDComponent> streamResponsePt = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, typeof(NetPowerTransformer), true));

                NetCapacitor netCapacitor = (NetCapacitor)capacitorComponent.NetComponent;
                // A KVAR suffix is stripped in any letter case before parsing, and the number is
                // turned back into text. For example, "50 kVAr" becomes "50 KVAR", then "50 ",
                // then 50.0, then "50". Text that still does not parse throws FormatException.
                string strKvar = (Convert.ToDouble((netCapacitor.TotalReactivePowerToCompensate.ToUpper().Replace("KVAR", ""))).ToString());
                string strVr = GetSourceVrValue(streamResponsePt);
                // If no upstream source supplied a voltage, this step leaves the capacitor's
                // protection untouched.
                if (!string.IsNullOrEmpty(strVr))
                {
                    // kvar is multiplied by 1000 before dividing by Vr·√3. For example, "50" with
                    // Vr "400" gives 50000 / 692.82 = 72.2, which is sent as "72".
                    string strIb = Math.Round((Convert.ToDouble(strKvar) * 1000) / (Convert.ToDouble(strVr) * Math.Sqrt(3))).ToString();
                    PropogateCircuitBreaker(db, strIb, lstProtectionFunctions);
                }
            }

            /*7.Switch*/
            lstSwitch = components.Where(p => p.NetComponent is NetSwitch).ToList();
            foreach (SLDComponent SwitchComponent in lstSwitch)
            {
                SldComponentTracer tracer = SwitchComponent;
                List<SLDComponent> streamResponse = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, typeof(ProtectionComponent), true));
                List<SLDComponent> lstProtectionFunctions = streamResponse.Where(p => p.NetComponent is ProtectionComponent).ToList();
                // The protection upstream of a switch gets the busbar-based current that
                // GetIbValue computes from the switch's own position. That value is "0" when no
                // distribution component lies downstream.
                string strIb = GetIbValue(tracer);
                PropogateCircuitBreaker(db, strIb, lstProtectionFunctions);
            }

            /*8.ProtectionComponent Downstream Busbar Scenario */
            lstProtection = components.Where(p => p.NetComponent is ProtectionComponent).ToList();
            List<SLDComponent> streamResponseProtection;
            List<SLDComponent> lstProtectionFunction;
            List<SLDComponent> lstWiringFunctions;

            foreach (SLDComponent cpProtection in lstProtection)
            {
                SldComponentTracer tracer = cpProtection;
                // Traces downstream from each protection component, with NetBusbar as the trace
                // type.
                streamResponseProtection = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream, false, false, typeof(NetBusbar), true));
                lstProtectionFunction = streamResponseProtection.Where(p => p.NetComponent is ProtectionComponent).ToList();
                lstWiringFunctions = streamResponseProtection.Where(p => p.NetComponent is WiringComponent).ToList();
                // The value is propagated only for one exact result shape: five components in
                // total, exactly two of them protection and exactly one wiring. Any other count
                // skips the component.
                if (lstProtectionFunction.Count == 2 && lstWiringFunctions.Count == 1 && streamResponseProtection.Count == 5)
                {
                    string strIb = GetIbValue(tracer);
                    // Repeats the lstProtectionFunction filter, so the two protection components
                    // of the trace receive the value from GetIbValue.
                    List<SLDComponent> cpWithProtectListValue = streamResponseProtection.Where(p => p.NetComponent is ProtectionComponent).ToList();
                    PropogateCircuitBreaker(db, strIb, cpWithProtectListValue);
                }
            }


            /*9.WiringComponent Upstream Busbar Scenario */
            lstWiring = components.Where(p => p.NetComponent is WiringComponent).ToList();
            List<SLDComponent> streamResponseWiringProtect;
            List<SLDComponent> lstProtectionFunctionsWithWiring;
            List<SLDComponent> lstWiringFunctionsWith;
            foreach (SLDComponent cpWiring in lstWiring)
            {
                SldComponentTracer tracer = cpWiring;
                // Traces upstream from each wiring component.
                streamResponseWiringProtect = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, typeof(ProtectionComponent), true));
                lstProtectionFunctionsWithWiring = streamResponseWiringProtect.Where(p => p.NetComponent is ProtectionComponent).ToList();
                lstWiringFunctionsWith = streamResponseWiringProtect.Where(p => p.NetComponent is WiringComponent).ToList();
                // Acts only when the result has exactly three components, one of them protection
                // and one wiring.
                if (lstProtectionFunctionsWithWiring.Count == 1 && lstWiringFunctionsWith.Count == 1 && streamResponseWiringProtect.Count == 3)
                {
                    string strIb = GetIbValue(tracer);
                    List<SLDComponent> cpWiringWithProtectListValue = streamResponseWiringProtect.Where(p => p.NetComponent is ProtectionComponent).ToList();
                    PropogateCircuitBreaker(db, strIb, cpWiringWithProtectListValue);
                }
            }

            /*10.WiringComponent Downstream Busbar Scenario */
            lstWiring = components.Where(p => p.NetComponent is WiringComponent).ToList();
            List<SLDComponent> streamResponseWiringProtectDown;
            List<SLDComponent> lstProtectionFunctionsWithWiringDown;
            List<SLDComponent> lstWiringFunctionsWithDown;

            foreach (SLDComponent cpWiring in lstWiring)
            {
                SldComponentTracer tracer = cpWiring;
                streamResponseWiringProtectDown = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, typeof(ProtectionComponent), true));
                lstProtectionFunctionsWithWiringDown = streamResponseWiringProtectDown.Where(p => p.NetComponent is ProtectionComponent).ToList();
                lstWiringFunctionsWithDown = streamResponseWiringProtectDown.Where(p => p.NetComponent is WiringComponent).ToList();
                // Uses the same upstream trace as step 9, but accepts a different shape: four
                // components, one protection and two wiring. The two shapes cannot both hold for
                // one trace result, so for a given result at most one of steps 9 and 10 applies.
                if (lstProtectionFunctionsWithWiringDown.Count == 1 && lstWiringFunctionsWithDown.Count == 2 && streamResponseWiringProtectDown.Count == 4)
                {
                    string strIb = GetIbValue(tracer);
                    List<SLDComponent> cpWiringWithProtectListValueDown = streamResponseWiringProtectDown.Where(p => p.NetComponent is ProtectionComponent).ToList();
                    PropogateCircuitBreaker(db, strIb, cpWiringWithProtectListValueDown);
                }
            }

            /*11.DistributionComponent  */
            lstBTSDistribution = components.Where(p => p.NetComponent is DistributionComponent).ToList();
            List<SLDComponent> streamResponseBtsProtect;
            List<SLDComponent> lstProtectionFunctionsWithBtsDistribution;
            List<SLDComponent> binbount;

            foreach (SLDComponent distributionAssembly in lstBTSDistribution)
            {
                SldComponentTracer tracer = distributionAssembly;
                // In this step the value goes to the distribution component itself, not to the
                // protection found upstream of it.
                streamResponseBtsProtect = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, typeof(ProtectionComponent), true));
                lstProtectionFunctionsWithBtsDistribution = streamResponseBtsProtect.Where(p => p.NetComponent is ProtectionComponent).ToList();
                double gMiBinVal = 0;
                // With no upstream protection the sum stays 0, and the component still receives
                // "0".
                if (lstProtectionFunctionsWithBtsDistribution.Count != 0)
                {
                    foreach (SLDComponent component in lstProtectionFunctionsWithBtsDistribution)
                    {
                        var circuitBreaker = component.NetComponent as NetCircuitBreaker;
                        var fuseCombinationUnit = component.NetComponent as NetFuseCombinationUnit;
                        // Adds each breaker's or fuse combination unit's ISizePhaseUser. Other
                        // protection kinds, and null or empty sizes, add nothing. For example,
                        // breakers sized "63" and "100" give 163, which is sent as "163".
                        if (circuitBreaker != null && !string.IsNullOrEmpty(circuitBreaker.ISizePhaseUser))
                        {
                            gMiBinVal = gMiBinVal + Convert.ToDouble(circuitBreaker.ISizePhaseUser);
                        }
                        else if (fuseCombinationUnit != null && !string.IsNullOrEmpty(fuseCombinationUnit.ISizePhaseUser))
                        {
                            gMiBinVal = gMiBinVal + Convert.ToDouble(fuseCombinationUnit.ISizePhaseUser);
                        }
                    }
                }
                // Wrapped in a one-element list so the shared PropogateCircuitBreaker loop can be
                // reused. The distribution component must therefore implement
                // ISLDCircuitBreakerIbPropagator.
                binbount = new List<SLDComponent> { distributionAssembly };
                PropogateCircuitBreaker(db, gMiBinVal.ToString(), binbount);
            }
        }

        /// <summary>
        /// Gets the ib value.
        /// </summary>
        /// <param name="tracer">The tracer.</param>
        /// <returns>A string value.</returns>
        internal string GetIbValue(SldComponentTracer tracer)
        {
            // Traces upstream for a source and takes Vr from the first LV network feeder, power
            // transformer or synchronous generator, in trace order. Other source kinds are passed
            // over, and if none is found Vr stays empty.
            List<SLDComponent> sourceComp = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, typeof(SourceComponent), true));
            string Vr = string.Empty;
            string kva = string.Empty;
            string strIb = string.Empty;
            foreach (SLDComponent sourceComponent in sourceComp)
            {
                if ((sourceComponent is SLDLvNetworkFeeder))
                {
                    // The check is on the SLD component type, but the cast is on its NetComponent.
                    // Each such component must carry the matching Net type, or the cast throws.
                    NetLvNetworkFeeder netLvNetworkFeeder = (NetLvNetworkFeeder)sourceComponent.NetComponent;
                    Vr = netLvNetworkFeeder.Vr;
                    break;
                }
                else if (sourceComponent is SLDPowerTransformer)
                {
                    NetPowerTransformer netPowerTransformer = (NetPowerTransformer)sourceComponent.NetComponent;
                    Vr = netPowerTransformer.Vr;
                    break;
                }
                else if (sourceComponent is SLDSynchronousGenerator)
                {
                    NetSynchronousGenerator netSynchronousGenerator = (NetSynchronousGenerator)sourceComponent.NetComponent;
                    Vr = netSynchronousGenerator.Vr;
                    break;
                }
            }
            // Then traces downstream for distribution components; only the first one found
            // supplies a rating.
            List<SLDComponent> distComp = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream, false, false, typeof(DistributionComponent), true));
            List<SLDComponent> lstDistributionAssemblyComp = distComp.Where(p => p.NetComponent is DistributionComponent).ToList();
            if (lstDistributionAssemblyComp.Count == 0)
            {
                // strIb is still empty here, so this path returns "0".
                if (string.IsNullOrEmpty(strIb)) strIb = "0";
                return strIb;
            }
            // Only a busbar or a BTS distribution supplies a kVA rating. Any other distribution
            // kind leaves kva empty, and the method returns "0".
            if (lstDistributionAssemblyComp[0].NetComponent is NetBusbar)
            {
                NetBusbar netBusbar = lstDistributionAssemblyComp[0].NetComponent as NetBusbar;
                // The KVA suffix is removed in any letter case and the text trimmed. For example,
                // "250kVA" becomes "250".
                if (netBusbar != null) kva = netBusbar.KVA.ToUpper().Replace("KVA", "").Trim();
            }
            else if (lstDistributionAssemblyComp[0].NetComponent is NetBtsDistribution)
            {
                NetBtsDistribution netBtsDistribution = lstDistributionAssemblyComp[0].NetComponent as NetBtsDistribution;
                if (netBtsDistribution != null) kva = netBtsDistribution.KVA.ToUpper().Replace("KVA", "").Trim();
            }
            if (Vr != string.Empty && kva != string.Empty)
            {
                // For example, kva "250" and Vr "400" give 250000 / 692.82 = 360.8, which is
                // returned as "361".
                strIb = Math.Round(Convert.ToDouble(kva) * 1000 / (Convert.ToDouble(Vr) * Math.Sqrt(3))).ToString();
            }
            // A missing voltage or rating leaves strIb empty, and that is reported as "0" so
            // callers always send a number.
            if (string.IsNullOrEmpty(strIb)) strIb = "0";
            return strIb;
        }

        /// <summary>
        /// Gets the source vr value.
        /// </summary>
        /// <param name="sourceComp">The source comp.</param>
        /// <returns>A string value.</returns>
        internal string GetSourceVrValue(List<SLDComponent> sourceComp)
        {
            // Scans the given trace result in order and returns the Vr of the first LV network
            // feeder, power transformer or synchronous generator. An empty string means none was
            // found, and the capacitor step then skips its update.
            string sourceVr = string.Empty;
            foreach (SLDComponent sourceComponent in sourceComp)
            {
                if ((sourceComponent is SLDLvNetworkFeeder))
                {
                    NetLvNetworkFeeder netLvNetworkFeeder = (NetLvNetworkFeeder)sourceComponent.NetComponent;
                    sourceVr = netLvNetworkFeeder.Vr;
                    break;
                }
                else if (sourceComponent is SLDPowerTransformer)
                {
                    NetPowerTransformer netPowerTransformer = (NetPowerTransformer)sourceComponent.NetComponent;
                    sourceVr = netPowerTransformer.Vr;
                    break;
                }
                else if (sourceComponent is SLDSynchronousGenerator)
                {
                    NetSynchronousGenerator netSynchronousGenerator = (NetSynchronousGenerator)sourceComponent.NetComponent;
                    sourceVr = netSynchronousGenerator.Vr;
                    break;
                }
            }
            return sourceVr;
        }
    }
}
