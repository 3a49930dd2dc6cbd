// BelviLix element and calculation layer (Welvidor.BelviLix): lets through elements with a connector of the given system classifications (any, when none is given).
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevSystemClassificationFilterRule : CRevElementFilterRuleBase
    {
        /// <summary>
        /// The requested classifications; when the set is empty, any classification other than
        /// UndefinedSystemClassification passes.
        /// </summary>
        private readonly HashSet<MEPSystemClassification> m_classifications = new HashSet<MEPSystemClassification>();

        public CRevSystemClassificationFilterRule()
        {
        }

        public CRevSystemClassificationFilterRule(MEPSystemClassification classification)
        {
            m_classifications.Add(classification);
        }

        public CRevSystemClassificationFilterRule(IEnumerable<MEPSystemClassification> classifications)
        {
            m_classifications.UnionWith(classifications);
        }

        public void addCondition(MEPSystemClassification classification) => m_classifications.Add(classification);

        public void addConditions(IEnumerable<MEPSystemClassification> classifications) => m_classifications.UnionWith(classifications);

        /// <summary>
        /// An element passes when at least one of its end connectors passes, so an element with no
        /// end connectors never passes.
        /// </summary>
        protected override bool checkElementMatch(CRevElement revElem) => revElem.endConnectors.Any(checkConnectorMatch);

        protected override bool checkConnectorMatch(CRevConnector con)
        {
            // The connector's classification is cast to the MEPSystemClassification enum and
            // compared by its numeric value.
            var c = (MEPSystemClassification)con.systemClassification();
            // For a rule built with SupplyAir only, a ReturnAir connector fails, but an element
            // that has one SupplyAir and one ReturnAir connector still passes as an element.
            return m_classifications.Count == 0 ? c != MEPSystemClassification.UndefinedSystemClassification : m_classifications.Contains(c);
        }
    }
}
