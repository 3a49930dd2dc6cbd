using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.FunctionalBlockBuilder;
using System.Collections.Generic;
using System.Linq;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Validates capacitor block network
    /// </summary>
    internal class CapacitorBlockValidator : BaseValidator
    {
        /// <summary>
        /// Create a new instance of the validator 
        /// </summary>
        /// <param name="db">dwg</param>
        public CapacitorBlockValidator(Autodesk.AutoCAD.DatabaseServices.Database db)
            : base(db) { }

        /// <summary>
        /// Validates capacitor block
        /// </summary>
        /// <param name="topology">SLDTopology</param>
        /// <param name="busbarList">List of busbars</param>
        /// <returns>List of defects</returns>
        private List<Defect> Validate(SLDTopology topology, List<SLDBusbar> busbarList)
        {
            List<Defect> defects = new List<Defect>();

            // Every traced root except busbar-trunking distributions and risers is cast to
            // NetBusbar, so any other root type throws an InvalidCastException here.
            var ret = topology.SldTracedResult;

            SLDBusbar busbar = null;
            var sourceBusbars = new List<SLDBusbar>();

            foreach (var item in ret)
            {
                var netComp = item.Key;

                if (netComp is NetBtsDistribution || netComp is NetBtsRiser)
                    continue;

                var compBusbar = (NetBusbar)item.Key;

                // The last match across all traced roots is the trace start; every matched busbar
                // counts as a reference.
                foreach (var bb in busbarList)
                {
                    var b = bb.NetComponent as NetBusbar;
                    if (compBusbar.Handle == b.Handle)
                    {
                        busbar = bb;
                        sourceBusbars.Add(bb);
                    }
                }
            }

            // With no traced busbar there is nothing to measure against and no defects are
            // reported.
            if (busbar == null)
                return defects;

            var tracer = (Model.Composites.SldComponentTracer)busbar;
            // Both directions are traced from the busbar, so all capacitors reachable in either
            // direction are collected.
            var downstreamComps = tracer.TraceStream(new Model.Composites.TraceParam(Model.Composites.StreamTypeEnumeration.Both, false, false, null, true));
            var caps = downstreamComps.Where(x => x is SLDCapacitor).Cast<SLDCapacitor>().ToList();

            foreach (var capacitor in caps)
            {
                if (capacitor.NetComponent != null && capacitor.NetComponent is NetCapacitor)
                {
                    var netCap = (NetCapacitor)capacitor.NetComponent;

                    tracer = (Model.Composites.SldComponentTracer)capacitor;
                    var upstreamComps = tracer.TraceStream(new Model.Composites.TraceParam(Model.Composites.StreamTypeEnumeration.Upstream, false, false, typeof(NetBusbar), true));

                    // Tracing upstream stops at busbars; reaching any busbar other than the
                    // references adds a defect, one for each such busbar found.
                    foreach (var item in upstreamComps)
                    {
                        if (item.NetComponent is NetBusbar && !sourceBusbars.Any(s => ReferenceEquals(s, (SLDBusbar)item)))
                        {
                            var msg = string.Format(Plugin.Resources.CompositeApplicationResource.resYouCannotAddaCapacitorBankToBusbarsThatAreNotConnectedToSource);
                            // The capacitor handle is stored as hexadecimal text, so it is parsed
                            // in base 16 to find the entity; the defect has no location and uses
                            // the origin.
                            var h = Convert.ToInt64(netCap.Handle, 16);
                            var handle = new Handle(h);
                            var error = new GenericError(new Point3d(0, 0, 0), handle, msg);
                            defects.Add(error);
                        }
                    }
                }
            }

            return defects;
        }

        /// <summary>
        /// Validates capacitor block
        /// </summary>
        /// <param name="topology">SLDTopology</param>
        /// <param name="editComponent">Optional edit component</param>
        /// <returns>List of defects</returns>
        public List<Defect> Validate(SLDTopology topology, NetComponent editComponent = null)
        {
            List<Defect> result = new List<Defect>();
            //for every distribution network
            foreach (var distNetwork in topology.Networks)
            {
                // The busbar list and validation do not depend on distNetwork, so the check
                // runs only once.
                var components = topology.Connections.Values.ToList();
                var busbarList = components.Where(x => x is SLDBusbar).Cast<SLDBusbar>().ToList();

                List<Defect> defects = Validate(topology, busbarList);
                result.AddRange(defects);
                break;
            }

            return result;
        }
    }
}
