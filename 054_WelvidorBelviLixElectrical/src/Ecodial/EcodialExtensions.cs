/*
 * Gathers the named components of a FunctionalBunch into one dictionary keyed by component name.
 * It does the same, recursively, for every upstream and downstream bunch, and each entry remembers
 * the bunch it came from.
 */
using System.Collections.Generic;
using System.Linq;
using JaldeMex.EAP.FunctionalBlockBuilder;

namespace Welvidor.BelviLix.Electrical.Ecodial
{
    public static class EcodialExtensions
    {
        public static Dictionary<string, EcodialNetworkComponent> ComponentsData(this FunctionalBunch fb)
        {
            Dictionary<string, EcodialNetworkComponent> netComps = new Dictionary<string, EcodialNetworkComponent>();
            // Unnamed components are dropped because the name is the dictionary key.
            IEnumerable<EcodialNetworkComponent> eComps = fb.Components.Where(c => !string.IsNullOrEmpty(c.Name))
                                                            .Select(c => new EcodialNetworkComponent(fb, c));
            // Add throws ArgumentException if two components in this same bunch share a name.
            eComps.ToList().ForEach(bc => netComps.Add(bc.Name, bc));

            // Entries from neighbour bunches are written by indexer, so on a name clash the bunch
            // merged later wins. Downstream results are merged after upstream ones and can
            // overwrite them.
            fb.Upstream.ForEach(fbu => fbu.ComponentsData()
                                          .ToList()
                                          .ForEach(x => netComps[x.Key] = x.Value));
            fb.Downstream.ForEach(fbd => fbd.ComponentsData()
                                            .ToList()
                                            .ForEach(x => netComps[x.Key] = x.Value));

            return netComps;
        }
    }
}
