// BelviLix element and calculation layer (Welvidor.BelviLix): lets through fittings (of the given part type, when one is given).
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevFittingTypeFilterRule : CRevElementFilterRuleBase
    {
        private readonly PartType? m_partType;

        public CRevFittingTypeFilterRule()
        {
        }

        public CRevFittingTypeFilterRule(PartType partType)
        {
            m_partType = partType;
        }

        protected override bool checkElementMatch(CRevElement revElem) => revElem.isFitting() && (m_partType == null || revElem.partType == m_partType);

        protected override bool checkConnectorMatch(CRevConnector con) => checkElementMatch(new CRevElement(con.owner));
    }
}
