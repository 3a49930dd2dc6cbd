// BelviLix element and calculation layer (Welvidor.BelviLix): lets through elements of the given categories.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Matches by category: an element, or a connector's owner, passes when its category id has
    /// been added; with none added, nothing matches.
    /// </summary>
    public class CRevCategoryFilterRule : CRevElementFilterRuleBase
    {
        /// <summary>
        /// Holds each BuiltInCategory widened to long so it compares directly with Category64 and
        /// ownerCategory64; adding a category twice has no effect.
        /// </summary>
        private readonly HashSet<long> m_categories = new HashSet<long>();

        public CRevCategoryFilterRule()
        {
        }

        public CRevCategoryFilterRule(BuiltInCategory category)
        {
            addCategory(category);
        }

        public CRevCategoryFilterRule(IEnumerable<BuiltInCategory> categories)
        {
            foreach (var c in categories) addCategory(c);
        }

        public void addCategory(BuiltInCategory category) => m_categories.Add((long)category);

        /// <summary>
        /// Same as addCategory.
        /// </summary>
        public void addCondition(BuiltInCategory category) => addCategory(category);

        public bool hasCondition(long category) => m_categories.Contains(category);

        public void addConditions(IEnumerable<BuiltInCategory> categories)
        {
            foreach (var c in categories) addCategory(c);
        }

        protected override bool checkElementMatch(CRevElement revElem) => m_categories.Contains(revElem.Category64);

        protected override bool checkConnectorMatch(CRevConnector con) => m_categories.Contains(con.ownerCategory64);
    }
}
