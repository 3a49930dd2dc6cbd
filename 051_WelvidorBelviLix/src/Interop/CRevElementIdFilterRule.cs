// BelviLix element and calculation layer (Welvidor.BelviLix): lets through the elements of the given ids (inversed: all others).
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevElementIdFilterRule : CRevElementFilterRuleBase
    {
        private readonly HashSet<long> m_ids;

        public CRevElementIdFilterRule(ElementId id)
        {
            m_ids = new HashSet<long> { id.Value };
        }

        public CRevElementIdFilterRule(IEnumerable<ElementId> ids)
        {
            m_ids = new HashSet<long>(ids.Select(i => i.Value));
        }

        protected override bool checkElementMatch(CRevElement revElem) => m_ids.Contains(revElem.Id64);

        protected override bool checkConnectorMatch(CRevConnector con) => m_ids.Contains(con.ownerId64);
    }
}
