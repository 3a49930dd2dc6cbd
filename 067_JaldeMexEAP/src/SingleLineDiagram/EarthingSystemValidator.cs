/*
 * Checks that the earthing arrangement of every circuit breaker and fuse combination unit
 * downstream of a network's busbar matches the arrangement at the network's source. For each
 * network, the public method finds the diagram component bound to the network's first component
 * and passes it to the private method. The private method traces downstream from that component
 * and compares the arrangements as strings. A component and a replacement value can be passed in,
 * so that one component is checked against a proposed arrangement instead of its stored one.
 */
using System.Collections.Generic;
using System.Linq;
using JaldeMex.EAP.FunctionalBlockBuilder;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using JaldeMex.EAP.Plugin.Resources;
using System;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Class that implements validation rules
    /// </summary>
    class EarthingSystemValidator : BaseValidator
    {
        

        public EarthingSystemValidator(Database db) : base(db)
        {
        }

        private readonly PolarityPropogator pp = new PolarityPropogator();

        /// <summary>
        /// validate DistributionBunch
        /// </summary>
        private List<Defect> Validate(DistributionBunch db, SLDComponent sldbusbar, NetComponent editComponent = null, string newEarthingSystem = null)
        {
            var result = new List<Defect>();

            var sourceEs = pp.GetSourceEarthingSystem(db);

            // When the source arrangement is undefined, nothing is traced and the network yields
            // no defects.
            if (sourceEs != SystemEarthingArrangementEnumeration.Undefined)
            {
                var tracer = (JaldeMex.EAP.SingleLineDiagram.Model.Composites.SldComponentTracer)sldbusbar;

                var sldNetList = tracer.TraceStream(new Model.Composites.TraceParam(Model.Composites.StreamTypeEnumeration.Downstream, false, false, null, true));

                foreach(var sldNet in sldNetList)
                {
                    if(sldNet is SLDCircuitBreaker || sldNet is SLDFuseCombinationUnit)
                    {
                        var net = sldNet.NetComponent;
                        var localEarthingSystem = net.SystemEarthingArrangement.ToString();

                        // The override applies only when both optional arguments are given and
                        // editComponent compares equal to the component being checked.
                        if (editComponent != null && !String.IsNullOrEmpty(newEarthingSystem) && editComponent == net)
                        {
                            localEarthingSystem = newEarthingSystem;
                        }

                        // TNS below a TNC source is the only accepted mismatch. A TNC source with
                        // a local TNS passes, but a TNS source with a local TNC is reported.
                        if (localEarthingSystem != sourceEs.ToString()
                            && (!(sourceEs.ToString() == "TNC" && localEarthingSystem == "TNS")))
                        {
                            var specificText = String.Format(CompositeApplicationResource.resSystemEarthingFor0IsNotCompatibleWithTheUpsteamSystemEarthing1, localEarthingSystem, sourceEs.ToString());
                            var handleValue = Convert.ToInt64(net.Handle, 16);
                            var h = new Handle(handleValue);
                            var error = new GenericError(new Point3d(0, 0, 0), h, specificText);
                            result.Add(error);
                        }
                        
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// validate topology
        /// </summary>
        public List<Defect> Validate(SLDTopology topology, NetComponent editComponent = null, string newEarthingSystem = null)
        {
            var result = new List<Defect>();

            foreach (var item in topology.Networks)
            {
                var sldComponents = topology.Connections.Values.ToList();

                var netBusbar = ((FunctionalBunch)item).Components.ToList();

                // The first matching diagram component is used as the starting point of the
                // downstream trace.
                var sldbusbar = sldComponents.Where(x => x.NetComponent == netBusbar[0]).ToList();

                var resultOneDBus = Validate(item, sldbusbar[0], editComponent, newEarthingSystem);

                result.AddRange(resultOneDBus);
            }

            return result;
        }
    }
}
