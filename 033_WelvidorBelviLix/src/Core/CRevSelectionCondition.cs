using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// A condition on the current selection under which a contextual ribbon item shows: its
    /// criteria, the categories they look for, or a custom element filter (met, or with inversed,
    /// not met).
    /// </summary>
    public class CRevSelectionCondition
    {
        public CRevSelectionCondition(CRevSelectionCriteria criteria)
        {
            this.criteria = criteria;
        }

        public CRevSelectionCriteria criteria { get; }

        public List<BuiltInCategory> categories { get; private set; } = new List<BuiltInCategory>();

        public CRevElementFilter customFilter { get; private set; }

        public bool inversed { get; private set; }

        public static CRevSelectionCondition createCustomCondition(CRevElementFilter filter, bool inversed)
        {
            var condition = new CRevSelectionCondition(CRevSelectionCriteria.CustomCriteria);
            condition.setCustomFilter(filter);
            condition.inversed = inversed;
            return condition;
        }

        public void setCategoryFilter(List<BuiltInCategory> categories)
        {
            this.categories = categories;
        }

        public void setCategoryFilter(BuiltInCategory category)
        {
            categories = new List<BuiltInCategory> { category };
        }

        public void setCustomFilter(CRevElementFilter filter)
        {
            customFilter = filter;
        }
    }
}
