// BelviLix element and calculation layer (Welvidor.BelviLix): the routing preferences of a curve type and the room its junctions take, for the routing and branch tools.
using System;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix
{
    public partial class CRevCurveType
    {
        /// <summary>The fitting type the routing preferences give first for the group, whatever the size.</summary>
        public FamilySymbol activeFittingType(RoutingPreferenceRuleGroupType group) => activeFittingType(group, null);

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

        /// <summary>
        /// The room a tee of the branch size takes on the main curve: along the main from the branch's axis (internal units,
        /// the main's size) and for the branch before its next fitting (metres, the branch's size). Throws
        /// ERevFittingNotAvailableException when the routing preferences give no junction.
        /// </summary>
        public bool maxTeeSpace(CRevCurveElement main, DimensionData branchSize, ref double alongMain, ref double branchSpace)
            => JunctionSpace(main, branchSize, 1.0, ref alongMain, ref branchSpace);

        /// <summary>As maxTeeSpace for a tap, which takes half the room.</summary>
        public bool maxTapSpace(CRevCurveElement main, DimensionData branchSize, ref double alongMain, ref double branchSpace)
            => JunctionSpace(main, branchSize, 0.5, ref alongMain, ref branchSpace);

        private bool JunctionSpace(CRevCurveElement main, DimensionData branchSize, double share, ref double alongMain, ref double branchSpace)
        {
            if (activeFittingType(RoutingPreferenceRuleGroupType.Junctions) == null)
                throw new ERevFittingNotAvailableException("No junction in the routing preferences of " + typeName);
            double mainMM = main.isRound() ? main.diameter_mm : Math.Max(main.width_mm, main.height_mm);
            alongMain = UnitUtils.ConvertToInternalUnits(mainMM * share, UnitTypeId.Millimeters);
            branchSpace = mainSize(branchSize) * share / 1000;
            return true;
        }
    }
}
