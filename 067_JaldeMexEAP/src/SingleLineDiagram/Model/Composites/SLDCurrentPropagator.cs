/*
 * Recomputes rated currents and load power values for the network reachable from one
 * single-line-diagram component, and writes the results back onto the components' Net objects.
 * Propogate traces the wrapped component upstream and downstream and splits what it finds into
 * distribution components, loads and sources. It pushes any new Ks, Ku or load rating onto the
 * wrapped component, can rerun power sums, and then sets a rated current on each source and each
 * load. The helpers do the arithmetic: GetLoadList maps each source to the loads below it,
 * GetTotalLoadKva sums their ratings, and the two GetCurrentValue overloads turn power into
 * current using the Vr string that Propogate passes as sourceCurrent. Order matters because the
 * current calculations read the Ks, Ku and Sr values that earlier steps write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Resources;

namespace JaldeMex.EAP.SingleLineDiagram.Model.Composites
{
    /// <summary>
    /// Holds one diagram component and drives the current recalculation around it; that component
    /// is the only state, and each call to Propogate traces the network again before calculating.
    /// </summary>
    internal class SLDCurrentPropagator
    {
        #region Fields

        /// <summary>
        /// The component whose Net properties receive the Ks, Ku and load values passed in;
        /// Propogate casts it to SldComponentTracer, so any other type throws InvalidCastException
        /// there.
        /// </summary>
        readonly SLDComponent comp = null;

        #endregion

        #region Constructor

        /// <summary>
        /// Stores the component without checks; a null only surfaces when Propogate calls
        /// TraceStream on it.
        /// </summary>
        public SLDCurrentPropagator(SLDComponent comp)
        {
            this.comp = comp;
        }

        #endregion

        #region Methods

        /// <summary>
        /// An empty ks, ku or loadValue leaves that property unchanged. Despite its name,
        /// sourceCurrent is compared with and copied into the sources' Vr, and it is the V in I = S
        /// / (√3 × V). When it is empty it is taken from the traced sources, and if none supplies
        /// one, no load or current updates happen. TransformerException is thrown only after all
        /// sources and loads have been written.
        /// </summary>
        public void Propogate(string sourceCurrent, string loadValue, bool powerSumRequired, string ks, string ku, Dictionary<ObjectId, int> busBarLevels, Dictionary<DistributionComponent, List<List<SLDComponent>>> sldTracedResult, SLDTopology topology)
        {
            SldComponentTracer comp1 = (SldComponentTracer)this.comp;
            // The trace in both directions yields every component connected to the wrapped one;
            // this list is the working set for the rest of the method.
            List<SLDComponent> comps = comp1.TraceStream(new TraceParam(StreamTypeEnumeration.Both, false, false, null, true));

            /// ISLDSourceRatedCurrentPropogator is Composite of Distribution,Load,Source Interface
            List<ISLDSourceRatedCurrentPropogator> sldCurrentPropogator = comps.Where(x => x is ISLDSourceRatedCurrentPropogator).Cast<ISLDSourceRatedCurrentPropogator>().ToList();
            // Trace order is kept here because index 0 is later used to start the busbar-level
            // power sum.
            List<SLDComponent> sldCurrentDistributor = comps.Where(x => x is ISLDDistributionComponent).Cast<SLDComponent>().ToList();
            // Ks is written only to the wrapped component itself and only when it is a busbar,
            // distribution or riser; the loop just confirms it appears in its own trace.
            if (ks != string.Empty)
            {
                foreach (SLDComponent sldCompoennt in sldCurrentDistributor)
                {
                    if (sldCompoennt == this.comp)
                    {
                        if (sldCompoennt is SLDBusbar)
                        {
                            NetBusbar busbar = (NetBusbar)sldCompoennt.NetComponent;
                            busbar.Ks = ks;
                        }
                        else if (sldCompoennt is SLDBtsDistribution)
                        {
                            NetBtsDistribution btsDistribution = (NetBtsDistribution)sldCompoennt.NetComponent;
                            btsDistribution.Ks = ks;
                        }
                        else if (sldCompoennt is SLDBtsRiser)
                        {
                            NetBtsRiser btsRiser = (NetBtsRiser)sldCompoennt.NetComponent;
                            btsRiser.Ks = ks;
                        }
                    }
                }
            }

            /// loads is Loads as SLDComponent(for linq join functionality)
            var loads = sldCurrentPropogator.Where(x => x is SLDSocketLoad || x is SLDLoad || x is SLDAsynchronousMotor).Cast<SLDComponent>().ToList();
            /// sources is Sources as ISLDSourceRatedCurrentPropogator and SLDComponent(for linq join functionality)
            var sources = sldCurrentPropogator.Where(x => !loads.Any(X1 => X1 == x)).Cast<SLDComponent>().ToList();

            // getSourceCurrent returns the Vr of the first transformer, LV feeder or generator in
            // trace order, or an empty string when there is none, which skips the load and current
            // sections below.
            if (sourceCurrent == string.Empty)
                sourceCurrent = getSourceCurrent(sources);

            #region KU

            /// Update Ku value to the Loads' NetEquipment
            if (ku != string.Empty)
            {
                // Ku goes to the wrapped component only; Migrate converts the string with the
                // AppLocal regional setting, and sockets use NetSocket property metadata instead
                // of NetLoad's.
                NetLoad netLoad = this.comp.NetComponent as NetLoad;
                if (netLoad != null)
                {
                    if (this.comp.NetComponent is NetSocket)
                    {
                        PropertyDecorationImplementor propDeco = new PropertyDecorationImplementor(this.comp.NetComponent.GetType());
                        netLoad.Ku = propDeco.Migrate<NetSocket>(x => x.Ku, ku.ToString(), RegionalTypeEnumeration.AppLocal);
                    }
                    else
                    {
                        PropertyDecorationImplementor propDeco = new PropertyDecorationImplementor(this.comp.NetComponent.GetType());
                        netLoad.Ku = propDeco.Migrate<NetLoad>(x => x.Ku, ku.ToString(), RegionalTypeEnumeration.AppLocal);
                    }
                }

                /// This is for asyncronus MOTORSTARTER. Update ku value to the Motor NetEquipment
                NetAsynchronousMotor netAsyncMotor = this.comp.NetComponent as NetAsynchronousMotor;
                // Motors are matched as NetAsynchronousMotor rather than NetLoad; a component of
                // neither kind ignores Ku.
                if (netAsyncMotor != null)
                {
                    PropertyDecorationImplementor propDeco = new PropertyDecorationImplementor(this.comp.NetComponent.GetType());
                    netAsyncMotor.Ku = propDeco.Migrate<NetAsynchronousMotor>(x => x.Ku, ku.ToString(), RegionalTypeEnumeration.AppLocal);
                }
            }

            #endregion

            #region Load Component and MotorStarter

            /// Update Load values to the Loads' NetEquipment
            /// For Sockets
            if (sourceCurrent != string.Empty)
            {
                // The load rating is applied only when a source value is known and loadValue is
                // non-empty.
                NetLoad netLoad = this.comp.NetComponent as NetLoad;

                if (netLoad != null && !string.IsNullOrEmpty(loadValue))
                {
                    if (this.comp.NetComponent is NetSocket)
                    {
                        PropertyDecorationImplementor propDeco = new PropertyDecorationImplementor(this.comp.NetComponent.GetType());
                        netLoad.Sr = propDeco.Migrate<NetSocket>(x => x.Sr, loadValue.ToString(), RegionalTypeEnumeration.SI_Center);
                        netLoad.Pr = (Convert.ToDouble(netLoad.Sr) * Convert.ToDouble(netLoad.CosPhiRated)).ToString();
                    }
                    else
                    {
                        PropertyDecorationImplementor propDeco = new PropertyDecorationImplementor(this.comp.NetComponent.GetType());
                        netLoad.Sr = propDeco.Migrate<NetLoad>(x => x.Sr, loadValue.ToString(), RegionalTypeEnumeration.SI_Center);
                        netLoad.Pr = (Convert.ToDouble(netLoad.Sr) * Convert.ToDouble(netLoad.CosPhiRated)).ToString();
                    }
                }

                /// This is for asyncronus MOTORSTARTER. Update Sr value to the Motor NetEquipment
                NetAsynchronousMotor netAsyncMotor = this.comp.NetComponent as NetAsynchronousMotor;
                // Motors get the same Sr write and Pr = Sr × CosPhiRated derivation as loads.
                if (netAsyncMotor != null && !string.IsNullOrEmpty(loadValue))
                {
                    PropertyDecorationImplementor propDeco = new PropertyDecorationImplementor(this.comp.NetComponent.GetType());
                    netAsyncMotor.Sr = propDeco.Migrate<NetAsynchronousMotor>(x => x.Sr, loadValue.ToString(), RegionalTypeEnumeration.SI_Center);
                    netAsyncMotor.Pr = (Convert.ToDouble(netAsyncMotor.Sr) * Convert.ToDouble(netAsyncMotor.CosPhiRated)).ToString();
                }
            }

            #endregion

            #region Kva Calculations for Source Rated Current

            /// Section for PowerSum calculations
            if (powerSumRequired)
            {
                // Power sums run only when at least one load exists. Every distribution component
                // is cast to SLDPowerSumPropogator, so one of any other type throws
                // InvalidCastException.
                if (loads.Count > 0)
                {
                    foreach (SLDComponent sldDistributionComp in sldCurrentDistributor)
                    {
                        SLDPowerSumPropogator sldPowerSumPropogator = (SLDPowerSumPropogator)sldDistributionComp;
                        sldPowerSumPropogator.PropogatePowerSum(HostApplicationServices.WorkingDatabase, sldCurrentDistributor, sldDistributionComp);
                    }

                    // With more than one distribution component, the busbar-level sum is started
                    // once, from the first in trace order, with busBarLevels, sldTracedResult and
                    // the wrapped component.
                    if (sldCurrentDistributor.Count > 1)
                    {
                        SLDComponent sldDistributionComp = sldCurrentDistributor[0];
                        SLDPowerSumPropogator sldPowerSumPropogator = (SLDPowerSumPropogator)sldDistributionComp;
                        sldPowerSumPropogator.PropogatePowerSumForBusbar(HostApplicationServices.WorkingDatabase, busBarLevels, sldTracedResult, this.comp);
                    }
                }
            }

            /// Specific variables for TransformerException
            bool TransformerException = false;
            // Holds the total kVA of the source processed most recently; the exception message
            // reports this value, so with several sources it reflects the last one iterated.
            string trafoKvaWithException = string.Empty;

            /// Section for updating Source and Load RatedCurrent
            if (sourceCurrent != string.Empty)
            {
                // Currents are computed only when loads exist; without loads neither sources nor
                // loads are updated and the transformer flag cannot be set.
                if (loads.Count > 0)
                {
                    /// sldLoadsInLevel is loads of each source
                    Dictionary<SLDComponent, List<SLDComponent>> sldLoadsInLevel = GetLoadList(sources, topology);

                    /// Parallel source handling
                    bool isParallelSource = false;
                    // Divisor that splits a source's load among parallel sources; 1 means the
                    // source carries all of it.
                    int parallelCnt = 1;
                    Dictionary<SourceBunch, List<SourceBunch>> parallelMap = null;

                    #region Source Iteration
                    /// Source iteration
                    foreach (SLDComponent sldsource in sources)
                    {
                        // Every source is checked against every entry of the traced result. An
                        // entry keyed by a busbar, distribution or riser that is absent from this
                        // trace is skipped. Entries with other key types are not skipped and leave
                        // the top name empty. The same source can therefore be updated once per
                        // matching entry.
                        foreach (KeyValuePair<DistributionComponent, List<List<SLDComponent>>> sldsource1 in sldTracedResult)
                        {
                            NetComponent source = sldsource1.Key;

                            string topBusbarName = string.Empty;
                            string topBusbarKva = string.Empty;

                            if (source is NetBusbar)
                            {
                                NetBusbar topBusbar = (NetBusbar)sldsource1.Key;
                                SLDComponent findTopBusbar;
                                findTopBusbar = sldCurrentDistributor.Find(new Predicate<SLDComponent>(x => x.NetComponent == topBusbar));
                                if (findTopBusbar == null)
                                    continue;

                                topBusbarName = topBusbar.Name;
                                topBusbarKva = topBusbar.KVA;
                            }
                            else if (source is NetBtsDistribution)
                            {
                                NetBtsDistribution topBusbar = (NetBtsDistribution)sldsource1.Key;
                                SLDComponent findTopBusbar;
                                findTopBusbar = sldCurrentDistributor.Find(new Predicate<SLDComponent>(x => x.NetComponent == topBusbar));
                                if (findTopBusbar == null)
                                    continue;

                                topBusbarName = topBusbar.Name;
                                topBusbarKva = topBusbar.KVA;
                            }
                            else if (source is NetBtsRiser)
                            {
                                NetBtsRiser topBusbar = (NetBtsRiser)sldsource1.Key;
                                SLDComponent findTopBusbar;
                                findTopBusbar = sldCurrentDistributor.Find(new Predicate<SLDComponent>(x => x.NetComponent == topBusbar));
                                if (findTopBusbar == null)
                                    continue;

                                topBusbarName = topBusbar.Name;
                                topBusbarKva = ((NetBtsDistribution)topBusbar).KVA;
                            }

                            // Parallel state is reset for each entry, so one entry's mapping never
                            // carries into the next entry's divisor.
                            isParallelSource = false;
                            parallelCnt = 1;
                            parallelMap = null;
                            // Parallel handling applies only with more than one source; the filter
                            // below keeps every source, since all of them came from the
                            // ISLDSourceRatedCurrentPropogator list.
                            if (sources.Count > 1)
                            {
                                List<SLDComponent> parallelsources = sources.Where(x => x is ISLDSourceRatedCurrentPropogator).ToList();

                                if (parallelsources.Count > 1)
                                {
                                    var distribution = topology.Networks;
                                    // Networks are matched by the top component's Name. A later
                                    // matching network overwrites parallelMap, possibly with null,
                                    // which is why both the flag and the map are checked before
                                    // use.
                                    foreach (DistributionBunch dbunch in distribution)
                                    {
                                        /// to find out source is exists in any bunch
                                        NetComponent netcomp = dbunch.Components.Where(x => x.Name == topBusbarName).Cast<NetComponent>().FirstOrDefault();
                                        if (netcomp != null)
                                        {
                                            /// Find the mapping of parallelcount to strem
                                            parallelMap = dbunch.ParallelSourceBunchMapping;
                                            if (parallelMap != null)
                                            {
                                                isParallelSource = true;
                                            }
                                        }
                                    }
                                }
                            }

                            // Kva Calculations Based on parenets and distribution -- Loads
                            trafoKvaWithException = GetTotalLoadKva(sldLoadsInLevel[sldsource]);
                            if (isParallelSource && parallelMap != null)
                            {
                                // A group is the key bunch plus its mapped bunches, and membership
                                // is tested by source Name. When the source appears in any bunch
                                // of a group, parallelCnt becomes the group size: a key bunch with
                                // two mapped bunches gives 3. The break leaves only the inner
                                // loop, so if several groups match, the last one wins.
                                foreach (KeyValuePair<SourceBunch, List<SourceBunch>> keyValuePair in parallelMap)
                                {
                                    List<SourceBunch> sourceBunch = new List<SourceBunch>();
                                    sourceBunch.Add(keyValuePair.Key);
                                    sourceBunch.AddRange(keyValuePair.Value);
                                    foreach (SourceBunch sldsource2 in sourceBunch)
                                    {
                                        IEnumerable<NetComponent> sourceExist = sldsource2.Components.Where(x => x.Name == sldsource.NetComponent.Name).Cast<NetComponent>();
                                        if (sourceExist.Any())
                                        {
                                            parallelCnt = sourceBunch.Count;
                                            break;
                                        }
                                    }
                                }
                            }

                            // Updating Source if Transformer
                            SLDPowerTransformer sldPowerTransformer = sldsource as SLDPowerTransformer;
                            // Inside this block sourceCurrent is non-empty, so the transformer's
                            // Vr is overwritten with the value used for the calculation.
                            if (sldPowerTransformer != null)
                            {
                                SLDPowerTransformer trafoSource = (SLDPowerTransformer)sldsource;
                                NetPowerTransformer sourceTransformer = (NetPowerTransformer)trafoSource.NetComponent;
                                if (sourceCurrent == string.Empty)
                                    sourceCurrent = sourceTransformer.Vr;
                                else
                                    sourceTransformer.Vr = sourceCurrent;
                            }
                            // Updating Source if SynchronousGenerator
                            SLDSynchronousGenerator sldSynchronousGenerator = sldsource as SLDSynchronousGenerator;
                            // Generators receive the same Vr overwrite as transformers before
                            // their current is computed.
                            if (sldSynchronousGenerator != null)
                            {
                                SLDSynchronousGenerator trafoSource = (SLDSynchronousGenerator)sldsource;
                                NetSynchronousGenerator sourceTransformer = (NetSynchronousGenerator)trafoSource.NetComponent;
                                if (sourceCurrent == string.Empty)
                                    sourceCurrent = sourceTransformer.Vr;
                                else
                                    sourceTransformer.Vr = sourceCurrent;
                            }


                            // Getting Source Current Value
                            string sourceCurrentValue = GetCurrentValue(sourceCurrent, Math.Round(Convert.ToDouble(trafoKvaWithException) / parallelCnt).ToString());
                            /// Updating source current value
                            ((ISLDSourceRatedCurrentPropogator)sldsource).UpdateSourceRatedCurrent(HostApplicationServices.WorkingDatabase, sourceCurrentValue);


                            // Checking the Transformer rating and updating its solution values
                            if (sldsource is SLDPowerTransformer)
                            {
                                // The check reverses the current formula as I × √3 × Vr. For
                                // example, 630 kVA at Vr 400 gives I = 909, and 909 × 692.82 ≈
                                // 629,773, below the 3,150,000 limit. The flag only records the
                                // failure, so all remaining sources and loads are still updated.
                                NetPowerTransformer sldPowerTrasformer = sldsource.NetComponent as NetPowerTransformer;
                                double calculatedkva = ExtendedProperties.ToDouble(sourceCurrentValue) * Math.Sqrt(3) * ExtendedProperties.ToDouble(sldPowerTrasformer.Vr);
                                /// Above the highest available Transformer rating the load cannot be supplied.
                                if (calculatedkva > (3.15 * 1000000))
                                    TransformerException = true;

                                ((ISLDPowerTransformerSolutionPropogator)sldsource).UpdatePowerTransformerSolutionValues(HostApplicationServices.WorkingDatabase, sourceCurrentValue, sourceCurrent);
                            }
                        }
                    }
                    #endregion
                    #region Load Iteration
                    /// Load loop
                    foreach (SLDComponent sldload in loads)
                    {
                        // Each load is passed alone, so GetCurrentValue's running total is just
                        // that load's Sr × Ku × Ks × count.
                        List<SLDComponent> filterload = new List<SLDComponent>();
                        filterload.Add(sldload);

                        string loadCurrentValue = GetCurrentValue(sourceCurrent, filterload);

                        /// Updateing load current value
                        ((ISLDSourceRatedCurrentPropogator)sldload).UpdateSourceRatedCurrent(HostApplicationServices.WorkingDatabase, loadCurrentValue);
                    }
                    #endregion
                }

                /// Specific for Transformer Exception - Throwing Error (SourceLess than user input, User input cannot be synchronised)
                if (TransformerException)
                {
                    // The throw comes after every current has been written, so those updates stay
                    // in place even though Propogate ends in an exception.
                    string msg = string.Format(CompositeApplicationResource.resTransformerUndersizedNoTransformerIsPowerfulEnoughToSupplyTheRequiredRatingUsingTheSelectedTechnologyEcodialSectedTheHighestPowerRatingAvailableInTheCatalogue, trafoKvaWithException);
                    throw new TransformerException(msg);
                }
            }

            #endregion
        }

        /// <summary>
        /// Returns the Vr of the first source in list order that is a power transformer, LV network
        /// feeder or synchronous generator; other types are passed over, and an empty list or no
        /// match gives an empty string.
        /// </summary>
        internal string getSourceCurrent(List<SLDComponent> sourceComps)
        {
            foreach (SLDComponent sldcomp in sourceComps)
            {
                if (sldcomp is SLDPowerTransformer)
                {
                    NetPowerTransformer netpt = (sldcomp.NetComponent as NetPowerTransformer);
                    return netpt.Vr;
                }
                else if (sldcomp is SLDLvNetworkFeeder)
                {
                    NetLvNetworkFeeder netln = (sldcomp.NetComponent as NetLvNetworkFeeder);
                    return netln.Vr;
                }
                else if (sldcomp is SLDSynchronousGenerator)
                {
                    NetSynchronousGenerator netsg = (sldcomp.NetComponent as NetSynchronousGenerator);
                    return netsg.Vr;
                }
            }
            return "";
        }

        /// <summary>
        /// Turns the summed power of the given loads into a current string rounded to three
        /// decimals, with sourceCurrent as the voltage. The list must be non-empty, because
        /// loads[0] selects the unit conversion and the phase formula.
        /// </summary>
        internal string GetCurrentValue(string sourceCurrent, List<SLDComponent> loads)
        {
            double totalKva = 0;

            foreach (SLDComponent sldload in loads)
            {
                NetLoad netLoad = sldload.NetComponent as NetLoad;
                if (netLoad == null)
                    continue;

                /// Applying ks to Load Kva
                SldComponentTracer compTraceLoad = (SldComponentTracer)sldload;
                // The upstream trace gets NetBusbar as its type argument, and the first busbar in
                // the result supplies Ks. A load with no upstream busbar makes the whole method
                // return "0" at once, discarding anything already summed.
                List<SLDComponent> sldLoaddown = compTraceLoad.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, typeof(NetBusbar), true));
                List<SLDComponent> sldBusbarTrace = sldLoaddown.Where(p => p.NetComponent is NetBusbar).ToList();
                if (sldBusbarTrace.Count == 0)
                    return "0";
                else
                {
                    NetBusbar netbusbar = sldBusbarTrace[0].NetComponent as NetBusbar;
                    double ks = Convert.ToDouble(netbusbar.Ks);

                    PropertyDecorationImplementor propDeco = new PropertyDecorationImplementor(sldload.NetComponent.GetType());
                    string sr = netLoad.Sr;
                    if (sr != string.Empty)
                    {
                        string ku;
                        string srr;
                        if (sldload.NetComponent is NetSocket)
                        {
                            srr = propDeco.Migrate<NetSocket>(x => x.Sr, sr.ToString(), RegionalTypeEnumeration.AppLocal);
                            ku = propDeco.Migrate<NetSocket>(x => x.Ku, netLoad.Ku.ToString(), RegionalTypeEnumeration.AppLocal);
                        }
                        else
                        {
                            srr = propDeco.Migrate<NetLoad>(x => x.Sr, sr.ToString(), RegionalTypeEnumeration.AppLocal);
                            ku = propDeco.Migrate<NetLoad>(x => x.Ku, netLoad.Ku.ToString(), RegionalTypeEnumeration.AppLocal);
                        }

                        // The count multiplies after adding, so it scales everything accumulated
                        // so far. For one load, Sr 10, Ku 0.8, Ks 0.9 and LoadsNumber 2 give 7.2,
                        // then 14.4. A load with empty Sr adds nothing and skips the
                        // multiplication.
                        totalKva += (Convert.ToDouble(srr) * Convert.ToDouble(ku) * ks);
                        totalKva *= double.Parse(netLoad.LoadsNumber);
                    }
                }
            }

            // Motors are summed in a second pass with the same formula, with ComponentCount as the
            // multiplier; loads and motors in one list feed a single total.
            foreach (SLDComponent sldmot in loads)
            {
                NetAsynchronousMotor netAsyncMotor = sldmot.NetComponent as NetAsynchronousMotor;
                if (netAsyncMotor == null)
                    continue;

                /// Applying ks to Load Kva
                SldComponentTracer compTraceLoad = (SldComponentTracer)sldmot;
                List<SLDComponent> sldLoaddown = compTraceLoad.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, typeof(NetBusbar), true));
                List<SLDComponent> sldBusbarTrace = sldLoaddown.Where(p => p.NetComponent is NetBusbar).ToList();
                if (sldBusbarTrace.Count == 0)
                    return "0";
                else
                {
                    NetBusbar netbusbar = sldBusbarTrace[0].NetComponent as NetBusbar;
                    double ks = Convert.ToDouble(netbusbar.Ks);

                    PropertyDecorationImplementor propDeco = new PropertyDecorationImplementor(sldmot.NetComponent.GetType());
                    string sr = netAsyncMotor.Sr;
                    if (sr != string.Empty)
                    {
                        string ks1;
                        string ku = string.Empty;
                        ks1 = propDeco.Migrate<NetAsynchronousMotor>(x => x.Sr, sr.ToString(), RegionalTypeEnumeration.AppLocal);
                        ku = propDeco.Migrate<NetAsynchronousMotor>(x => x.Ku, netAsyncMotor.Ku.ToString(), RegionalTypeEnumeration.AppLocal);

                        totalKva += (Convert.ToDouble(ks1) * Convert.ToDouble(ku) * ks);
                        totalKva *= double.Parse(netAsyncMotor.ComponentCount);
                    }
                }
            }



            /// Getting the Migrated value of Sr
            PropertyDecorationImplementor propDecoSource = new PropertyDecorationImplementor(loads[0].NetComponent.GetType());
            // The total is converted back with SI_Center using the first item's type. Unlike the
            // kVA overload, no factor of 1000 is applied here, so the result depends on the unit
            // Migrate produces.
            string result = string.Empty;
            if (loads[0].NetComponent is NetSocket)
            {
                result = propDecoSource.Migrate<NetSocket>(x => x.Sr, totalKva.ToString(), RegionalTypeEnumeration.SI_Center);
            }
            else if (loads[0].NetComponent is NetAsynchronousMotor)
            {
                result = propDecoSource.Migrate<NetAsynchronousMotor>(x => x.Sr, totalKva.ToString(), RegionalTypeEnumeration.SI_Center);
            }
            else
            {
                result = propDecoSource.Migrate<NetLoad>(x => x.Sr, totalKva.ToString(), RegionalTypeEnumeration.SI_Center);
            }

            /// Calculating Load Current Value
            string loadCurrent = Math.Round(Convert.ToDouble(result) / (Math.Sqrt(3) * Convert.ToDouble(sourceCurrent)), 3).ToString();

            /// if load is single phase or phase to netural,then the current is Sr / (Vr / sqrt(3))
            if (loads[0].NetComponent is NetLoad)
            {
                // Only loads[0]'s polarity decides. Dividing by V / √3 instead of √3 × V triples
                // the current: 14400 at 400 gives 20.785 for three phases and 62.354 for OnePhase
                // or 1Ph+N.
                NetLoad netld = loads[0].NetComponent as NetLoad;
                if (netld.Polarity == "OnePhase" || netld.Polarity == "1Ph+N")
                {
                    loadCurrent = Math.Round(Convert.ToDouble(result) / (Convert.ToDouble(sourceCurrent) / Math.Sqrt(3)), 3).ToString();
                }
            }

            return loadCurrent;
        }

        internal string GetCurrentValue(string sourceCurrent, string kva)
        {
            // Rounds to a whole number: kVA × 1000 / (√3 × V), so 630 and 400 give 630000 / 692.82
            // ≈ 909.33, returned as "909". Non-numeric text throws FormatException, while a zero
            // voltage yields a non-numeric result string rather than an exception.
            string loadCurrent = Math.Round(Convert.ToDouble(kva) * 1000 / (Math.Sqrt(3) * Convert.ToDouble(sourceCurrent))).ToString();
            return loadCurrent;
        }

        /// <summary>
        /// Sums one source's load ratings with phase balancing. Loads whose polarity lacks
        /// "ThreePhases" are grouped by connection, and only the largest group, tripled, counts;
        /// three-phase loads and all motors add at face value. Single-phase groups of 8 and 4, plus
        /// a 10 three-phase load and a 15 motor, give 8 × 3 + 10 + 15 = 49. An empty list gives
        /// "0".
        /// </summary>
        internal string GetTotalLoadKva(List<SLDComponent> loads)
        {
            Dictionary<string, double> threePhaseKvaDiscrt = new Dictionary<string, double>();
            List<double> otherKvaList = new List<double>();

            /// NetLoad filter
            foreach (SLDComponent sldload in loads)
            {
                if (sldload.NetComponent is NetLoad)
                {
                    NetLoad netLoad = (NetLoad)sldload.NetComponent;

                    PropertyDecorationImplementor propDeco = new PropertyDecorationImplementor(netLoad.GetType());
                    string srr = "";
                    string polarity = "";
                    string connection = "";
                    if (netLoad is NetSocket)
                    {
                        // Sr is read in AppLocal form while polarity and connection are read in
                        // SI_Center form, so the "ThreePhases" test and the grouping keys compare
                        // SI_Center values.
                        srr = propDeco.Migrate<NetSocket>(x => x.Sr, netLoad.Sr, RegionalTypeEnumeration.AppLocal);
                        polarity = propDeco.Migrate<NetSocket>(x => x.Polarity, netLoad.Polarity, RegionalTypeEnumeration.SI_Center);
                        connection = propDeco.Migrate<NetSocket>(x => x.Connection, netLoad.Connection, RegionalTypeEnumeration.SI_Center);
                    }
                    else if (netLoad != null)
                    {
                        srr = propDeco.Migrate<NetLoad>(x => x.Sr, netLoad.Sr, RegionalTypeEnumeration.AppLocal);
                        polarity = propDeco.Migrate<NetLoad>(x => x.Polarity, netLoad.Polarity, RegionalTypeEnumeration.SI_Center);
                        connection = propDeco.Migrate<NetLoad>(x => x.Connection, netLoad.Connection, RegionalTypeEnumeration.SI_Center);
                    }

                    if (!polarity.Contains("ThreePhases"))
                    {
                        // Loads on the same connection accumulate into one sum, which is what
                        // makes the largest-group rule below a per-connection comparison.
                        if (threePhaseKvaDiscrt.Keys.Contains(connection))
                        {
                            threePhaseKvaDiscrt[connection] += Convert.ToDouble(srr);
                        }
                        else
                            threePhaseKvaDiscrt.Add(connection, Convert.ToDouble(srr));
                    }
                    else
                        otherKvaList.Add(Convert.ToDouble(srr));
                }
            }

            /// NetMotor filter
            foreach (SLDComponent sldmot in loads)
            {
                if (!(sldmot.NetComponent is NetAsynchronousMotor))
                    continue;

                NetAsynchronousMotor netAsyncMotor = (NetAsynchronousMotor)sldmot.NetComponent;

                PropertyDecorationImplementor propDeco = new PropertyDecorationImplementor(netAsyncMotor.GetType());
                string srr = "";
                if (netAsyncMotor != null)
                {
                    srr = propDeco.Migrate<NetAsynchronousMotor>(x => x.Sr, netAsyncMotor.Sr, RegionalTypeEnumeration.AppLocal);
                    otherKvaList.Add(Convert.ToDouble(srr));
                }
            }

            // Empty collections are guarded because Max throws InvalidOperationException on an
            // empty sequence.
            double threePhaseKva = threePhaseKvaDiscrt.Count > 0 ? threePhaseKvaDiscrt.Values.Max() * 3 : 0;
            double otherKva = otherKvaList.Count > 0 ? otherKvaList.Sum() : 0;
            string totalKva = Convert.ToString(threePhaseKva + otherKva);
            return totalKva;
        }

        /// <summary>
        /// Maps each source to the distinct loads downstream of its first distribution component,
        /// or downstream of the source itself when there is none. A load is any component whose Net
        /// object is a LoadComponent, kept in trace order.
        /// </summary>
        internal Dictionary<SLDComponent, List<SLDComponent>> GetLoadList(List<SLDComponent> sourceList, SLDTopology sldTopology, bool parallelConnectionChk = true)
        {
            Dictionary<SLDComponent, List<SLDComponent>> sourceLoadMap = new Dictionary<SLDComponent, List<SLDComponent>>();

            foreach (SLDComponent sourceComponent in sourceList)
            {
                /// Parent is the first of the distribution component to trace; a source with none downstream feeds its loads itself
                SldComponentTracer compTrace = (SldComponentTracer)sourceComponent;
                List<SLDComponent> sldParent = compTrace.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream, false, false, typeof(DistributionComponent), true));
                SLDComponent sldParentcomp = sldParent.FirstOrDefault(x => x is ISLDDistributionComponent);

                // A source listed twice keeps its first mapping; without this check Dictionary.Add
                // would throw on the repeated key.
                if (!sourceLoadMap.ContainsKey(sourceComponent))
                {
                    compTrace = (SldComponentTracer)(sldParentcomp ?? sourceComponent);
                    List<SLDComponent> sldDistribution = compTrace.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream, false, false, null, true));
                    List<SLDComponent> sldLoad = sldDistribution.Where(x => x.NetComponent is LoadComponent).ToList();
                    List<SLDComponent> sldLoadComps = new List<SLDComponent>();
                    // Components the trace returns more than once are dropped while first-seen
                    // order is kept, so each load counts once in GetTotalLoadKva.
                    foreach (SLDComponent comp in sldLoad)
                    {
                        if (!sldLoadComps.Contains(comp))
                        {
                            sldLoadComps.Add(comp);
                        }
                    }
                    sourceLoadMap.Add(sourceComponent, sldLoadComps);
                }
            }
            return (sourceLoadMap);
        }
        #endregion
    }
}
