// BelviLix element and calculation layer (Welvidor.BelviLix): an MEP system of the model, and the elements that belong to the system of an element.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Interop.Calculation;

namespace Welvidor.BelviLix
{
    public partial class CRevSystem
    {
        private CRevSystem(MEPSystem system)
        {
            this.system = system;
        }

        public static CRevSystem create(MEPSystem system) => system == null ? null : new CRevSystem(system);

        public MEPSystem system { get; }

        public MEPSystemType mepSystemType => system.GetSystemType();

        public string name => system.Name;

        /// <summary>Puts the connector (and its element) into the system.</summary>
        public void add(CRevConnector connector)
        {
            var set = new ConnectorSet();
            set.Insert(connector.connector);
            system.Add(set);
        }

        /// <summary>
        /// The elements joined to the start element in the domain that belong to its system (the
        /// system of its first connector in the domain that has one; elements with a connector in it,
        /// and fittings without a system of their own); null when the element has no system there.
        /// </summary>
        public static List<Element> elementsBySystem(Element start, Domain domain, ref MEPSystem system) => elementsBySystem(start, new List<Domain> { domain }, ref system);

        public static List<Element> elementsBySystem(Element start, List<Domain> domains, ref MEPSystem system)
        {
            if (start == null) return null;
            var found = new CRevElement(start).endConnectors.FirstOrDefault(c => domains.Contains(c.connector.Domain) && c.system != null)?.system.system;
            if (found == null) return null;
            system = found;
            var id = found.Id.Value;
            var network = new CRevNetWorkBuilderNew().buildNetwork(new CRevElement(start), domains);
            return network.revElements
                .Where(e =>
                {
                    var connectors = e.endConnectors.Where(c => domains.Contains(c.connector.Domain)).ToList();
                    return connectors.Any(c => c.system?.system.Id.Value == id) || connectors.All(c => c.system == null);
                })
                .Select(e => e.element).ToList();
        }
    }
}
