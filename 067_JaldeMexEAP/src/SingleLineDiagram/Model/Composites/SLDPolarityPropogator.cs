/*
 * Works out which phase polarity and phase connection an SLD component should show from the loads
 * traced around it, and pushes polarity, and optionally earthing visibility, onto connected
 * components. Propogate is the main path. It first traces both ways from the wrapped component and
 * gives the highest load polarity to every polarity implementor upstream of the first distribution
 * component. It then sets each implementor downstream of every distribution component from the
 * loads below it. Polarity and connection values pass between engine and function forms through
 * PropertyDecorationImplementor.Migrate. Earthing visibility is refreshed only when Propogate is
 * called with IsUpdateEarthingSystem true.
 */
using JaldeMex.EAP.FunctionalBlockBuilder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace JaldeMex.EAP.SingleLineDiagram.Model.Composites
{
    /// <summary>
    /// Responsible for Propogating Polarities in an SLD Diagram downstream and upstream.
    /// </summary>
    internal class SLDPolarityPropogator
    {
        private readonly SLDComponent comp = null;
        /// <summary>
        /// Engine polarity keys; they are compared with Engine-migrated values and passed to
        /// Migrate to get function values, and onephase and neutral are matched as substrings.
        /// </summary>
        private static readonly string onephase = "OnePhase";
        private static readonly string neutral = "Neutral";
        private static readonly string threephase = "ThreePhases";
        private static readonly string threephaseneutral = "ThreePhasesNeutral";
        public SLDPolarityPropogator(SLDComponent comp)
        {
            this.comp = comp;
        }
        
        public string GetPolarityFromWiring(Autodesk.AutoCAD.DatabaseServices.Database db)
        {
            var tracer = (SldComponentTracer)this.comp;
            // The trace stops at WiringComponent; the polarity comes from the first visibility
            // implementor reached, or is an empty string when none is found.
            var lstCompUpstream = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, stopperNetCompType: typeof(WiringComponent)));
            var comp = lstCompUpstream.Find(x => x is ISLDPolarityVisibilityImplementor);

            if (comp != null)
            {
                return ((ISLDPolarityVisibilityImplementor)comp).GetPolarityFromVisibility(db);
            }

            return string.Empty;
        }           

        /// <summary>
        /// Picks the phase connection carrying the least load by summing Sr, per connection, over
        /// the downstream loads that are not three-phase-with-neutral, then taking the smallest
        /// sum.
        /// </summary>
        public string UpdatePhaseConnection(FunctionalBunch funcbunch)
        {
            List<NetLoad> lstLoadDownstream = new List<NetLoad>();
            var typSchemaDef = new PropertyDecorationImplementor(typeof(NetLoad));
            foreach (var item in funcbunch.Downstream)
            {
                if (item is LoadBunch)
                {
                    var lstNetComponent = item.Components.ToList();
                    foreach (var comp in lstNetComponent)
                    {
                        // The component's own NetComponent is excluded, so its current Sr does not
                        // weigh on the choice.
                        if (comp is NetLoad && (comp != this.comp.NetComponent))
                        {
                            var net = (NetLoad)comp;
                            if (typSchemaDef.Migrate<NetLoad>(t => t.Polarity, net.Polarity, RegionalTypeEnumeration.Engine) != threephaseneutral)
                            {
                                lstLoadDownstream.Add(net);
                            }
                        }
                    }
                }
            }
            var connection = new List<string>();
            var propList = Plugin.Helpers.ComponentPropertyManager.Instance.GetCompConfig(this.comp.NetComponent.GetType()).PropertyList;
            foreach (var item in propList)
            {
                if (item.Id == "CON.ATT.PhasesConnection")
                {
                    // Only active regional entries are used, kept in their listed order as engine
                    // values.
                    var lstRegional = item.RangeValues.Value.RegionalKeyValueList.Where(x => x.IsActive).ToList();
                    foreach (var kv in lstRegional)
                    {
                        connection.Add(kv.Engine);
                    }
                    // The last active entry is dropped before summing, so it can never be chosen.
                    connection.RemoveAt(connection.Count - 1);
                    break;
                }
            }

            var dic = new Dictionary<string, double>();
            foreach (var con in connection)
            {
                double sum = 0.0;
                foreach (var net in lstLoadDownstream)
                {
                    if (typSchemaDef.Migrate<NetLoad>(t => t.Connection, net.Connection, RegionalTypeEnumeration.Engine) == con)
                    {
                        sum = sum + Convert.ToDouble(net.Sr);
                    }
                }
                dic.Add(con, sum);
            }
            //get min key from the dictionary
            string key = dic.Aggregate((i, j) => i.Value <= j.Value ? i : j).Key;
            var iplMigrator = new PropertyDecorationImplementor(this.comp.NetComponent.GetType());
            // Converts the chosen engine key back to the component's function value for its
            // Connection property.
            var ret = iplMigrator.Migrate("Connection", key, RegionalTypeEnumeration.Function);
            return ret;
        }
        public void Propogate(bool IsUpdateEarthingSystem = false)
        {
            var tracer = (SldComponentTracer)this.comp;
            var lstCompBothStream = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Both));
            var lstSource = lstCompBothStream.Where(x => x.NetComponent is DistributionComponent).ToList();
            var lstLoad = lstCompBothStream.Where(x => x.NetComponent is LoadComponent).ToList();

            // Considers every load in the both-way trace; this polarity is what the upstream
            // implementors receive.
            var loadPolarity = GetHighestLoadPolarity(lstLoad);
            if (lstSource.Count > 0)
            {
                // propogate polarity towards upstream i.e Busbar
                tracer = (SldComponentTracer)lstSource[0];
                // Only the first distribution component is used for the upstream pass.
                var lstCompUpstream = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream));
                var lstBusbar = lstCompUpstream.Where(x => x is ISLDPolarityVisibilityImplementor).Cast<ISLDPolarityVisibilityImplementor>().ToList();
                foreach (var comp in lstBusbar)
                {
                   comp.SetPolarityVisibility(Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase, loadPolarity);
                }
                UpdateSourceEarthingSystem(IsUpdateEarthingSystem, lstCompUpstream);
            }

            //propgoate polarity towards downstream
            foreach (var comp in lstSource)
            {
                tracer = (SldComponentTracer)comp;
                var lstCompDownstream = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream));
                var lstScr = lstCompDownstream.Where(x => x is ISLDPolarityVisibilityImplementor).Cast<ISLDPolarityVisibilityImplementor>().ToList();
                foreach (var source in lstScr)
                {
                    tracer = (SldComponentTracer)(source as SLDComponent);
                    var lstCompBoth = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream));
                    var polarity = string.Empty;
                    // A busbar takes the highest polarity among all loads below it, while any
                    // other implementor takes the polarity of the first load found.
                    if (source is SLDBusbar)
                    {
                        polarity = GetHighestLoadPolarity(lstCompBoth);
                    }
                    else
                    {
                        polarity = GetLoadPolarity(lstCompBoth);
                    }
                    source.SetPolarityVisibility(Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase, polarity);
                }
                UpdateLoadEarthingSystem(IsUpdateEarthingSystem, lstCompDownstream, tracer);
            }
        }

        /// <summary>
        /// Gets load polarity 
        /// </summary>
        public string GetHighestLoadPolarity(List<SLDComponent> sldCompList)
        {
            // Starts at three phases and upgrades to three phases with neutral when an
            // asynchronous motor is found, or when a NetLoad's engine polarity contains OnePhase
            // or Neutral, which also ends the loop. E.g. loads [ThreePhases, OnePhase] give
            // ThreePhasesNeutral; no loads give ThreePhases.
            var typSchemaDef = new PropertyDecorationImplementor(typeof(NetLoad));
            var typPolarity = typSchemaDef.Migrate<NetLoad>(t => t.Polarity, threephase, RegionalTypeEnumeration.Function);
            var retVal = typPolarity;
            var lstItems = sldCompList.Where(x => x.NetComponent is LoadComponent).ToList();
            foreach (var item in lstItems)
            {
                var net = item.NetComponent as NetLoad;
                if (net == null)
                {
                    // An asynchronous motor is not a NetLoad, so it is checked by type.
                    if (item.NetComponent is NetAsynchronousMotor)
                    {
                        retVal = typSchemaDef.Migrate<NetLoad>(t => t.Polarity, threephaseneutral, RegionalTypeEnumeration.Function);
                    }
                }
                else
                {
                    var migPolarity = typSchemaDef.Migrate<NetLoad>(t => t.Polarity, net.Polarity, RegionalTypeEnumeration.Engine);
                    if (migPolarity.Contains(onephase) || migPolarity.Contains(neutral))
                    {
                        retVal = typSchemaDef.Migrate<NetLoad>(t => t.Polarity, threephaseneutral, RegionalTypeEnumeration.Function);
                        break;
                    }
                }
            }

            return retVal;
        }

        public string GetLoadPolarity(List<SLDComponent> sldCompList)
        {
            // The result is the default in function form unless a NetLoad is found, whose polarity
            // is returned as migrated with RegionalTypeEnumeration.Engine.
            var typSchemaDef = new PropertyDecorationImplementor(typeof(NetLoad));
            var typPolarity = typSchemaDef.Migrate<NetLoad>(t => t.Polarity, threephase, RegionalTypeEnumeration.Function);
            var lstItems = sldCompList.Where(x => x.NetComponent is LoadComponent).ToList();
            foreach (var item in lstItems)
            {
                var net = item.NetComponent as NetLoad;
                if (net == null)
                {
                    if (item.NetComponent is NetAsynchronousMotor)
                    {
                        // The loop keeps going after a motor, so a later NetLoad overrides this
                        // value.
                        typPolarity = typSchemaDef.Migrate<NetLoad>(t => t.Polarity, threephaseneutral, RegionalTypeEnumeration.Function);
                    }
                }
                else
                {
                    typPolarity = typSchemaDef.Migrate<NetLoad>(t => t.Polarity, net.Polarity, RegionalTypeEnumeration.Engine);
                    // An empty migrated polarity does not stop the loop; the next NetLoad is
                    // tried, and the empty value is returned if none follows.
                    if (!string.IsNullOrEmpty(typPolarity))
                        break;
                }
            }
            return typPolarity;
        }
        public void UpdateSourceEarthingSystem(bool IsUpdateEarthingSystem, List<SLDComponent> sourceCompList)
        {
            // Does nothing unless the caller asked for an earthing update.
            if (IsUpdateEarthingSystem)
            {
                var lstSourceEarth = sourceCompList.Where(x => x is ISLDEarthingFromSourcePropogator).Cast<ISLDEarthingFromSourcePropogator>().ToList();
                var earthingSystem = SystemEarthingArrangementEnumeration.TNS;
                // Each qualifying source overwrites the value, so the last source in list order
                // that is neither a circuit breaker nor a fuse combination unit decides it; TNS
                // applies if there is none.
                foreach (var comp in lstSourceEarth)
                {
                    if (!(comp is SLDCircuitBreaker) && !(comp is SLDFuseCombinationUnit))
                    {
                        earthingSystem = comp == null ? SystemEarthingArrangementEnumeration.TNS : comp.SourceEarthingSystem;
                    }
                }
                var lstSourceEarthUpdater = sourceCompList.Where(x => x is ISLDEarthingVisibilityUpdator).Cast<ISLDEarthingVisibilityUpdator>().ToList();
                foreach (var source in lstSourceEarthUpdater)
                {
                    source.UpdateVisibilityBasedOnEarthingSystem(Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase, earthingSystem);
                }
            }
        }

        public void UpdateLoadEarthingSystem(bool IsUpdateEarthingSystem, List<SLDComponent> downCompList, SldComponentTracer tracer)
        {
            if (IsUpdateEarthingSystem)
            {
                // Only components that are both earthing visibility updaters and earthing sources
                // start a redraw below them.
                var lstLoad = downCompList.Where(x => x is ISLDEarthingVisibilityUpdator).Cast<ISLDEarthingVisibilityUpdator>().ToList();
                var lstEarth = lstLoad.Where(x => x is ISLDEarthingFromSourcePropogator).Cast<ISLDEarthingFromSourcePropogator>().ToList();
                // Each such source redraws everything below it with its own earthing system. A
                // component below two sources therefore ends with the value of whichever source
                // comes later in the list.
                foreach (var comp in lstEarth)
                {
                    var earthingSystem = comp.SourceEarthingSystem;
                    tracer = (SldComponentTracer)(comp as SLDComponent);
                    var lstCompDownstream = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream));
                    var lstEarthUpdator = lstCompDownstream.Where(x => x is ISLDEarthingVisibilityUpdator).Cast<ISLDEarthingVisibilityUpdator>().ToList();
                    foreach (var earth in lstEarthUpdator)
                    {
                        earth.UpdateVisibilityBasedOnEarthingSystem(Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase, earthingSystem);
                    }
                }
            }
        }
    }
}
