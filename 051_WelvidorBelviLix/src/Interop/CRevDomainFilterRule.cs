// BelviLix element and calculation layer (Welvidor.BelviLix): lets through elements with a connector of the given domain (HVAC, piping, electrical).
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevDomainFilterRule : CRevElementFilterRuleBase
    {
        private readonly Domain m_domain;

        public CRevDomainFilterRule(Domain domain)
        {
            m_domain = domain;
        }

        protected override bool checkElementMatch(CRevElement revElem) => revElem.endConnectors.Any(checkConnectorMatch);

        protected override bool checkConnectorMatch(CRevConnector con) => con.connector.Domain == m_domain;
    }
}
