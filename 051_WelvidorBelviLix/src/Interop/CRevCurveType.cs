// BelviLix element and calculation layer (Welvidor.BelviLix): a duct, pipe, cable tray or conduit type with its routing preferences.
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevCurveType
    {
        public CRevCurveType(MEPCurveType curveType)
        {
            this.curveType = curveType;
        }

        public MEPCurveType curveType { get; }

        public string typeName => curveType?.Name;

        public ElementId Id => curveType?.Id;

        public RoutingPreferenceManager RoutingPreferenceManager => curveType?.RoutingPreferenceManager;

        public Parameter get_Parameter(BuiltInParameter parameter) => curveType?.get_Parameter(parameter);

        /// <summary>The fitting type the routing preferences give first for the group.</summary>
        public FamilySymbol activeFittingType(RoutingPreferenceRuleGroupType group, Welvidor.RevitAPI.Common.DimensionData size)
        {
            var manager = RoutingPreferenceManager;
            if (manager == null || manager.GetNumberOfRules(group) == 0) return null;
            return curveType.Document.GetElement(manager.GetRule(group, 0).MEPPartId) as FamilySymbol;
        }

        /// <summary>The tee or tap family the type uses for a junction of the given kind.</summary>
        public FamilySymbol activeJunctionType(PreferredJunctionType junction)
            => activeFittingType(junction == PreferredJunctionType.Tap ? RoutingPreferenceRuleGroupType.Junctions : RoutingPreferenceRuleGroupType.Junctions, null);
    }
}
