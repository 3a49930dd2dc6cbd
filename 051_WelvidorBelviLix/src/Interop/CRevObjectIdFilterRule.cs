// BelviLix element and calculation layer (Welvidor.BelviLix): lets through the elements of the given object ids, each an element's unique id in its project (inversed: all others).
using System.Collections.Generic;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public class CRevObjectIdFilterRule : CRevElementFilterRuleBase
    {
        private readonly HashSet<ObjectId> m_ids;

        public CRevObjectIdFilterRule(IEnumerable<ObjectId> ids)
        {
            m_ids = new HashSet<ObjectId>(ids);
        }

        protected override bool checkElementMatch(CRevElement revElem) => m_ids.Contains(revElem.element.GetObjectId());

        protected override bool checkConnectorMatch(CRevConnector con) => m_ids.Contains(con.owner.GetObjectId());
    }
}
