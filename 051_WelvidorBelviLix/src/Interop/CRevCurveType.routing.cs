// BelviLix element and calculation layer (Welvidor.BelviLix): the routing preferences of a curve type and the room its junctions take, for the routing and branch tools.
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix
{
    public partial class CRevCurveType
    {
        /// <summary>
        /// Adds the fitting to the group's routing preferences for the sizes of the criterion, first (taking precedence) or
        /// last; a rule of the group for the same fitting is replaced. Needs an open transaction.
        /// </summary>
        public void addRoutingPreferenceRule(CRevDetailedElement fitting, RoutingPreferenceRuleGroupType group, RoutingCriterionBase criterion, bool first)
        {
            var manager = RoutingPreferenceManager;
            if (manager == null || fitting?.element == null) return;
            for (int i = manager.GetNumberOfRules(group) - 1; i >= 0; i--)
            {
                if (manager.GetRule(group, i).MEPPartId == fitting.element.Id) manager.RemoveRule(group, i);
            }
            var rule = new RoutingPreferenceRule(fitting.element.Id, routingPreferenceRuleDescription(group));
            if (criterion != null) rule.AddCriterion(criterion);
            if (first) manager.AddRule(group, rule, 0);
            else manager.AddRule(group, rule);
        }
    }
}
