// BelviLix element and calculation layer (Welvidor.BelviLix): lets through elements of the given disciplines (mrvDiscipline ids; an element's own discipline as CRevElement.defaultDiscipline finds it).
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public class CRevDisciplineFilterRule : CRevElementFilterRuleBase
    {
        private readonly HashSet<int> m_disciplines;

        public CRevDisciplineFilterRule(IEnumerable<int> disciplines)
        {
            m_disciplines = new HashSet<int>(disciplines);
        }

        protected override bool checkElementMatch(CRevElement revElem) => m_disciplines.Contains((int)revElem.defaultDiscipline());

        protected override bool checkConnectorMatch(CRevConnector con) => checkElementMatch(new CRevElement(con.owner));
    }
}
