using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.SingleLineDiagram.Model.Composites;
using JaldeMex.EAP.Plugin;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Goes through the network objects (i.e. AutoCAD blocks) ultimately representing one LV network, one DB could contain
    /// multiple LV networks with Feeders. Every time a connection is made between 2 network objects it will recursively traverse
    /// the objects and mark these as visited. Traversal continues in this fashion until there are no more network objects to
    /// traverse. The top element should be an AutoCAD block element that represents a Utility Connection or a Feeder CB or a Feeder Fuse.
    /// Optionally, all Feeders with their downstream objects should not be traversed, if the network tracer is used to build the model.
    /// This, because the SLD data model is already populated with this information from a previous pass.
    /// </summary>
    internal class NetworkTracer
    {
        /// <summary>
        /// Represents the AutoCAD database on which the tracing will take place
        /// </summary>
        private readonly Database _db = null;  

        /// <summary>
        /// Represents the history of AutoCAD ObjectIds that have been traced.
        /// </summary>                                                                                
        private readonly List<ObjectId> traceHistory = new List<ObjectId>();
  
        /// <summary>
        /// constructor expects an AutoCAD database 
        /// </summary>
        /// <param name="db"></param>
        public NetworkTracer(Database db)
        {
            _db = db;
        }

        /// <summary>
        /// Recursive trace of network objects
        /// </summary> 
        public List<SLDComponent> Trace(ObjectId objId, SLDComponent comp)
        {                  
            List<SLDComponent> list = new List<SLDComponent>();
            // traceHistory makes a component count once even when it is reached over several
            // terminals, which also stops loops in the wiring from recursing forever.
            if (!traceHistory.Contains(objId))  //marks objId as visited
            {                                                                                                                                
                list.Add(comp); //add component
                traceHistory.Add(objId);
                foreach (KeyValuePair<int, SLDComponent> kp in comp.Terminals)
                {
                    // Each terminal is followed depth-first, so the result list holds components
                    // in visit order and the first component comes first.
                    List<SLDComponent> lst = Trace(kp.Value.ComponentId.Value, kp.Value); //reference to the next object
                    list.AddRange(lst);
                }
            }
            return list;
        }

        /// <summary>
        /// Traces the DB looking for network objects to validate open networks and disconnected networks
        /// </summary>
        /// <param name="sldCompList">a List of 'SLD (CAD) components' which basically wraps the corresponding AutoCAD ObjectId</param>
        /// <returns>A Dictionary which contains key value pairs, each key is a known FunctionalBlock component which is a DistributionComponent.
        /// For each DistributionComponent a List of Lists of Netcomponents exists which represent the trace results.</returns>
        public Dictionary<DistributionComponent, List<List<SLDComponent>>> Trace(Dictionary<ObjectId, SLDComponent> sldCompList)
        {
            Dictionary<DistributionComponent, List<List<SLDComponent>>> retVal = new Dictionary<DistributionComponent, List<List<SLDComponent>>>();
            // History from earlier calls is cleared so a reused tracer does not skip components.
            this.traceHistory.Clear();

            /////////////////////////////////////////////////////////////////////////
            /// 1st Stage - trace all net objects upstream
            /// identify all distribution components with single upstream connection and mark these for 
            /// further processing
            /////////////////////////////////////////////////////////////////////////
            var distComponents = sldCompList.Where(x => x.Value.NetComponent is DistributionComponent);
            var candidates = new Dictionary<ObjectId, SLDComponent>();

            foreach (KeyValuePair<ObjectId, SLDComponent> keyValuePair in distComponents)
            {
                var comp = (SldComponentTracer)keyValuePair.Value;
                
                // The upstream trace counts the distribution components above this one, including
                // itself. At most one means nothing else feeds it, so it is treated as a network
                // root.
                List<SLDComponent> upstream = (List<SLDComponent>)comp.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, null, true));
              
                //Find all ditribution components
                var result = upstream.Where(x => x.NetComponent is DistributionComponent);

                //Select only those no more distribution components exist 
                if (result != null && result.Count() <= 1)
                {
                    candidates.Add(keyValuePair.Key, keyValuePair.Value);                   
                }
            }
            /////////////////////////////////////////////////////////////////////////


            /////////////////////////////////////////////////////////////////////////
            /// 2nd Stage - trace all distribution components downstream and in the reverse direction at the same time
            /////////////////////////////////////////////////////////////////////////
            foreach (KeyValuePair<ObjectId, SLDComponent> keyValuePair in candidates)
            {
                var comp = (SldComponentTracer)keyValuePair.Value;                
                // The trace in both directions is made before the terminals below are read.
                comp.TraceStream(new TraceParam(StreamTypeEnumeration.Both, false, false, null, true));

                var x = new List<List<SLDComponent>>();
                // Adding throws ArgumentException if two candidates share the same
                // DistributionComponent.
                retVal.Add(keyValuePair.Value.NetComponent as DistributionComponent, x);
                foreach (var term in keyValuePair.Value.Terminals)
                {
                    /////////////////////////////////////////////////////////////////////////
                    /// 3rd Stage - trace the DB looking for network objects to validate open networks and disconnected networks
                    /// each distribution components is traced individually
                    /////////////////////////////////////////////////////////////////////////
                    this.traceHistory.Clear();
                    // The root is marked visited first so a branch that loops back to it does not
                    // walk into its other terminals.
                    this.traceHistory.Add(keyValuePair.Key); //note: this line was not included in the Trace method above
                    List<SLDComponent> ret = Trace(term.Value.ComponentId.Value, term.Value);
                    x.Add(ret);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Extracts NetComponents from a list of SLD components (trace results).
        /// </summary>
        /// <param name="sldTraceList">A list of SLDComponents</param>
        /// <returns>A list of NetComponent associated with each distribution component and trace position</returns>
        public Dictionary<DistributionComponent, List<List<NetComponent>>> GetNetComponentTrace(Dictionary<DistributionComponent, List<List<SLDComponent>>> sldTraceList)
        {
            var retVal = new Dictionary<DistributionComponent, List<List<NetComponent>>>();
            foreach (var item in sldTraceList)
            {
                var traceList = new List<List<NetComponent>>();
                // The result has the same keys and the same per-terminal order of lists as the
                // trace it was built from.
                retVal.Add(item.Key, traceList);
                foreach (var trace in item.Value)
                {
                    var trace1 = new List<NetComponent>(); 
                    foreach (var sldComponent in trace)
                    {
                        trace1.Add(sldComponent.NetComponent);                        
                    }
                    traceList.Add(trace1);
                }
            }
            return retVal;
        }
    }
}
