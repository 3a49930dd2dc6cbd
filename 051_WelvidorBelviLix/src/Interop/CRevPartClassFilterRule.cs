// BelviLix element and calculation layer (Welvidor.BelviLix): lets through elements of the given part classes of the product data (any part class, when none is given).
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix
{
    public partial class CRevPartClassFilterRule : CRevElementFilterRuleBase
    {
        /// <summary>
        /// The requested classes; when the set is empty, any element with a positive PartTypeQpd
        /// passes.
        /// </summary>
        private readonly HashSet<int> m_partClasses = new HashSet<int>();

        public CRevPartClassFilterRule()
        {
        }

        public CRevPartClassFilterRule(int partClass)
        {
            m_partClasses.Add(partClass);
        }

        public CRevPartClassFilterRule(IEnumerable<int> partClasses)
        {
            m_partClasses.UnionWith(partClasses);
        }

        public CRevPartClassFilterRule(IEnumerable<partClassId> partClasses)
        {
            // partClassId values are stored by their integer value, so they match the same classes
            // as the int constructors.
            m_partClasses.UnionWith(partClasses.Select(p => (int)p));
        }

        public void addCondition(int partClass) => m_partClasses.Add(partClass);

        protected override bool checkElementMatch(CRevElement revElem)
        {
            var partClass = revElem.PartTypeQpd;
            // When compareSewerPartsAsPipeParts is on and isSewerPart holds, the element passes
            // whatever its own class, as soon as any requested class has 3 as its hundreds digit,
            // e.g. 305 / 100 = 3.
            if (compareSewerPartsAsPipeParts && isSewerPart(revElem) && m_partClasses.Any(p => p / 100 == 3))
                return true;
            return m_partClasses.Count == 0 ? partClass > 0 : m_partClasses.Contains(partClass);
        }

        /// <summary>
        /// A connector is judged by the element that owns it.
        /// </summary>
        protected override bool checkConnectorMatch(CRevConnector con) => checkElementMatch(new CRevElement(con.owner));
    }
}
