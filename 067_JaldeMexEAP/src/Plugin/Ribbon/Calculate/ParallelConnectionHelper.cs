/*
 * Copies each network's parallel source mapping into a second map on the same network, keyed by
 * the source bunch's FunctionBunchIdentifier instead of by the SourceBunch object.
 */
using JaldeMex.EAP.FunctionalBlockBuilder;
using System.Collections.Generic;
using System.Linq;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.Ribbon.Calculate
{
    internal class ParallelConnectionHelper
    {
        internal void UpdateParallelSourceBunchMappingEngine(SLDTopology topo)
        {
            foreach (DistributionBunch d in topo.Networks)
            {
                if (d.ParallelSourceBunchMapping.Count > 0)
                {
                    // The keys are copied to a list before looping so the mapping is not
                    // enumerated while the engine map is being filled.
                    List<SourceBunch> mapKeys = d.ParallelSourceBunchMapping.Keys.ToList<SourceBunch>();
                    foreach (SourceBunch tKey in mapKeys)
                    {
                        List<SourceBunch> ldValue = d.ParallelSourceBunchMapping[tKey];
                        d.ParallelSourceBunchMappingEngine.Add(tKey.FunctionBunchIdentifier, ldValue);
                    }
                }
            }
        }
    }
}
