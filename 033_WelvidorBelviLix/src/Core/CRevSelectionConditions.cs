using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// A contextual ribbon item's selection conditions and how they combine.
    /// </summary>
    public class CRevSelectionConditions
    {
        public List<CRevSelectionCondition> conditions { get; } = new List<CRevSelectionCondition>();

        public MultiConditionRule multiConditionRule { get; set; } = MultiConditionRule.BoolAnd;

        public void addCondition(CRevSelectionCondition condition)
        {
            conditions.Add(condition);
        }
    }
}
