// BelviLix element and calculation layer (Welvidor.BelviLix): lets through elements of the given API class.
using System;

namespace Welvidor.BelviLix
{
    public class CRevElementTypeFilterRule : CRevElementFilterRuleBase
    {
        public CRevElementTypeFilterRule(Type type)
        {
            this.type = type;
        }

        public Type type { get; }

        protected override bool checkElementMatch(CRevElement revElem) => type.IsInstanceOfType(revElem.element);

        protected override bool checkConnectorMatch(CRevConnector con) => type.IsInstanceOfType(con.owner);
    }
}
