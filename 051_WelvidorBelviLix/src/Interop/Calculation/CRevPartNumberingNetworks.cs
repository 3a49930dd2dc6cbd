// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Calculation): the networks of the elements given for part numbering, each walked from one of its ends.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public abstract class CRevPartNumberingNetworks
    {
        private readonly List<Element> m_elements;

        private readonly Domain m_domain;

        protected CRevPartNumberingNetworks(List<Element> elements, Domain domain)
        {
            m_elements = elements;
            m_domain = domain;
        }

        /// <summary>One network per group of joined elements among the given ones; an element joined to none makes its own.</summary>
        public List<CRevNetworkNew> Networks()
        {
            var given = m_elements.Where(e => e != null).GroupBy(e => e.Id.Value).Select(g => g.First()).ToList();
            var allowed = new HashSet<long>(given.Select(e => e.Id.Value));
            var done = new HashSet<long>();
            var result = new List<CRevNetworkNew>();
            var builder = new CRevNetWorkBuilderNew();
            // Ends first: an element joined to at most one other given element starts its network.
            foreach (var seed in given.OrderBy(e => JoinedGiven(e, allowed)))
            {
                if (done.Contains(seed.Id.Value)) continue;
                var network = builder.buildNetwork(new CRevElement(seed), m_domain);
                var members = network.revElements.Where(r => allowed.Contains(r.Id64) && !done.Contains(r.Id64)).ToList();
                if (members.All(m => m.Id64 != seed.Id.Value)) members.Insert(0, new CRevDetailedElement(seed));
                foreach (var m in members) done.Add(m.Id64);
                result.Add(new CRevNetworkNew(members));
            }
            return result;
        }

        private int JoinedGiven(Element element, HashSet<long> allowed)
            => new CRevElement(element).endConnectors.Select(c => c.neighbour()).Count(n => n != null && allowed.Contains(n.ownerId64));
    }
}
