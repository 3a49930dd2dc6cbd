// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Calculation): gathers the elements joined to a start element through connectors of a domain, as far as the filter lets it go.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

namespace Welvidor.BelviLix.Interop.Calculation
{
    /// <summary>
    /// Builds each CRevNetworkNew from a breadth-first walk over connector joints; the result is
    /// the reached elements in the order reached, starting with the start element.
    /// </summary>
    public class CRevNetWorkBuilderNew
    {
        /// <summary>A joint is followed only when every rule lets both of its connectors through.</summary>
        public CRevElementFilter filter { get; set; } = new CRevElementFilter();

        public CRevNetworkNew buildNetwork(CRevElement start, Domain domain, int options = 0) => buildNetwork(start, new List<Domain> { domain });

        /// <summary>
        /// A connector is followed only when its own Domain is one of the given domains.
        /// </summary>
        public CRevNetworkNew buildNetwork(CRevElement start, List<Domain> domains)
            => new CRevNetworkNew(Walk(start.element, c => domains.Contains(c.connector.Domain), null));

        public CRevNetworkNew buildDuctNetwork(CRevElement start) => buildNetwork(start, Domain.DomainHvac);

        /// <summary>The network of the given elements only, joined among themselves in the HVAC domain.</summary>
        public CRevNetworkNew buildDuctBranch(List<Element> branch, bool includeEnds)
        {
            if (branch.Count == 0) return new CRevNetworkNew(new CRevDetailedElement[0]);
            var allowed = new HashSet<long>(branch.Select(e => e.Id.Value));
            // The walk starts at the first element and only enters neighbours whose ids are in the
            // branch, so branch elements not joined to the first one through other branch elements
            // are left out.
            return new CRevNetworkNew(Walk(branch[0], c => c.connector.Domain == Domain.DomainHvac, allowed));
        }

        /// <summary>From a connector's element up to and with the first curve reached.</summary>
        public CRevNetworkNew buildNetworkToNextCurve(CRevConnector from)
        {
            var result = new List<CRevDetailedElement>();
            var visited = new HashSet<long>();
            var queue = new Queue<Element>();
            queue.Enqueue(from.owner);
            // Unlike Walk, no domain is checked here. A neighbour is marked visited before the
            // filter is tested, so one refused at a joint is not reached through another joint
            // either.
            visited.Add(from.ownerId64);
            while (queue.Count > 0)
            {
                var element = queue.Dequeue();
                result.Add(Detailed(element));
                // Curves other than the start are added but not expanded, so the walk stops at
                // each curve it meets. A start that is itself a curve is still expanded. For
                // example, from a fitting through an elbow to a duct, all three are returned and
                // nothing beyond the duct.
                if (element is MEPCurve && element.Id.Value != from.ownerId64) continue;
                foreach (var c in new CRevElement(element).endConnectors)
                {
                    var n = c.neighbour();
                    if (n != null && visited.Add(n.ownerId64) && Passes(c, n)) queue.Enqueue(n.owner);
                }
            }
            return new CRevNetworkNew(result);
        }

        private IEnumerable<CRevDetailedElement> Walk(Element start, System.Func<CRevConnector, bool> connectorInDomain, HashSet<long> allowed)
        {
            var result = new List<CRevDetailedElement>();
            var visited = new HashSet<long> { start.Id.Value };
            var queue = new Queue<Element>();
            queue.Enqueue(start);
            while (queue.Count > 0)
            {
                var element = queue.Dequeue();
                result.Add(Detailed(element));
                foreach (var c in new CRevElement(element).endConnectors.Where(connectorInDomain))
                {
                    var n = c.neighbour();
                    // The filter is tested before the visited check, so a neighbour refused at one
                    // joint can still be reached through another.
                    if (n == null || (allowed != null && !allowed.Contains(n.ownerId64)) || !Passes(c, n)) continue;
                    // Marking an element visited when it is queued keeps it in the result only
                    // once, even in a looped network.
                    if (visited.Add(n.ownerId64)) queue.Enqueue(n.owner);
                }
            }
            return result;
        }

        /// <summary>
        /// With no rules, All is true on the empty list and every joint is followed.
        /// </summary>
        private bool Passes(CRevConnector own, CRevConnector neighbour) => filter.rules.All(r => r.allowConnector(own) && r.allowConnector(neighbour));

        private static CRevDetailedElement Detailed(Element element)
            => element is MEPCurve ? new CRevCurveElement(element) : element is FamilyInstance ? new CRevProductElement(element) : new CRevDetailedElement(element);
    }
}
