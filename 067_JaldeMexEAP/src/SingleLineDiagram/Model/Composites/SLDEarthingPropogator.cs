/*
 * Propagates an earthing-system arrangement across the components connected to one SLD component
 * and refreshes their earthing-dependent visibility. Both methods cast the wrapped component to
 * SldComponentTracer, collect connected components with TraceStream, and then filter them by
 * interface. Components that are ISLDEarthingFromSourcePropogator supply the earthing system, and
 * components that are ISLDEarthingVisibilityUpdator receive it. AssignEarthingSystemFromSource
 * writes the value into each traced NetComponent, while UpdateVisibilityBasedOnEarthingSystem only
 * redraws. When that method is asked for Undefined, it first resolves the value from upstream
 * sources. TNS is the fallback when no source is found.
 */
using Autodesk.AutoCAD.DatabaseServices;
using JaldeMex.EAP.FunctionalBlockBuilder;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JaldeMex.EAP.SingleLineDiagram.Model.Composites
{
    /// <summary>
    /// Responsible for Propogating Earthing Systems in an SLD Diagram.
    /// </summary>
    internal class SLDEarthingPropogator
    {
        /// <summary>
        /// The component every trace starts from; it must also be an SldComponentTracer, because
        /// both methods cast it.
        /// </summary>
        private readonly SLDComponent comp = null;
        public SLDEarthingPropogator(SLDComponent comp)
        {
            this.comp = comp;
        }
        public void AssignEarthingSystemFromSource()
        {
            var tracer = (SldComponentTracer)this.comp;
            var lstCompUpstream = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Both));
            // The first match in trace order wins, so when several sources are connected only the
            // first one supplies the value.
            var comp = lstCompUpstream.Find(x => x is ISLDEarthingFromSourcePropogator);

            var sourceEarthingSystem = comp == null ? SystemEarthingArrangementEnumeration.TNS : 
                ((ISLDEarthingFromSourcePropogator)comp).SourceEarthingSystem;
            

            // Writes the value into every traced component, including those that are not sources
            // themselves.
            lstCompUpstream.ForEach(x => x.NetComponent.SystemEarthingArrangement = sourceEarthingSystem);
        }
        public void UpdateVisibilityBasedOnEarthingSystem(Database db, SystemEarthingArrangementEnumeration earthingSystem)
        {
            var tracer = (SldComponentTracer)this.comp;            
            List<SLDComponent> tapOffComponent = null;
            var lstCompDown = new List<SLDComponent>();
            // iterate upstream to tap off component
            if (earthingSystem == SystemEarthingArrangementEnumeration.Undefined)
            {
                // An Undefined request means the arrangement is resolved from upstream sources
                // before redrawing.
                var lstCompUpstream = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream));
                var lstSource = lstCompUpstream.Where(x => x is ISLDEarthingFromSourcePropogator).Cast<ISLDEarthingFromSourcePropogator>().ToList();
                earthingSystem = SystemEarthingArrangementEnumeration.TNS;
                SLDComponent lvNetwork = null;
                // Stops at the first LV network feeder, power transformer or generator; if none
                // exists, lvNetwork ends as the last source in the list, e.g. sources [A, B] of
                // other types give B.
                foreach (var source in lstSource)
                {
                    //check for LVNetwork feeder return if found
                    if ((source is SLDLvNetworkFeeder) || (source is SLDPowerTransformer) || (source is SLDGenerator))
                    {
                        lvNetwork = source as SLDComponent;
                        break;
                    }
                    lvNetwork = source as SLDComponent;
                }

                if (lvNetwork != null)
                {
                    earthingSystem = ((ISLDEarthingFromSourcePropogator)lvNetwork).SourceEarthingSystem;
                }
                
                // tapOffComponent is only set in this branch, so the later both-way trace can skip
                // the components already updated here.
                tapOffComponent = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Both));
                var lstComp = tapOffComponent.Where(x => x is ISLDEarthingVisibilityUpdator).Cast<ISLDEarthingVisibilityUpdator>().ToList();
                foreach (var updator in lstComp)
                {
                    updator.UpdateVisibilityBasedOnEarthingSystem(db, earthingSystem);
                }
            }

            // iterate downstream
            if(this.comp is SLDBusbar)
            {
                // A busbar only updates what lies below it.
                lstCompDown = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream));
            }
            else
            {
                var lstComp = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Both));
                //exclude end points of tap off
                foreach (var item in lstComp)
                {
                    // When a defined earthing system was passed in, tapOffComponent is still null
                    // and every traced component is updated.
                    if (tapOffComponent == null)
                    {
                        lstCompDown.Add(item);
                    }
                    else
                    {
                        // Skips components already updated in the Undefined branch, so each one is
                        // redrawn once per call.
                        if (!tapOffComponent.Contains(item))
                            lstCompDown.Add(item);
                    }
                }
            }
            var list = lstCompDown.Where(x => x is ISLDEarthingVisibilityUpdator).Cast<ISLDEarthingVisibilityUpdator>().ToList();
            foreach (var src in list)
            {
                src.UpdateVisibilityBasedOnEarthingSystem(db,  earthingSystem);
            }
        }
    }
}
