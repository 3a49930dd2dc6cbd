// BelviLix element and calculation layer (Welvidor.BelviLix): lets through the elements of the given unique ids (inversed: all others).
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public class CRevUniqueIdFilterRule : CRevElementFilterRuleBase
    {
        private readonly HashSet<string> m_uniqueIds;

        public CRevUniqueIdFilterRule(IEnumerable<string> uniqueIds)
        {
            m_uniqueIds = new HashSet<string>(uniqueIds, StringComparer.Ordinal);
        }

        protected override bool checkElementMatch(CRevElement revElem) => m_uniqueIds.Contains(revElem.element.UniqueId);

        protected override bool checkConnectorMatch(CRevConnector con) => con.owner != null && m_uniqueIds.Contains(con.owner.UniqueId);
    }
}
