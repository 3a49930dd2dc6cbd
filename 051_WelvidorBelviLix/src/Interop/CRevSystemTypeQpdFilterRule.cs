// BelviLix element and calculation layer (Welvidor.BelviLix): lets through elements with a connector whose system type is one of the given QPD system types.
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix
{
    public class CRevSystemTypeQpdFilterRule : CRevElementFilterRuleBase
    {
        private readonly HashSet<int> m_systemTypes;

        public CRevSystemTypeQpdFilterRule(IEnumerable<int> systemTypes)
        {
            m_systemTypes = new HashSet<int>(systemTypes);
        }

        protected override bool checkElementMatch(CRevElement revElem) => revElem.endConnectors.Any(checkConnectorMatch);

        protected override bool checkConnectorMatch(CRevConnector con) => m_systemTypes.Contains(con.systemTypeQpd(true));
    }
}
