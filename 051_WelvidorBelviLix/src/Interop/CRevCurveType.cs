// BelviLix element and calculation layer (Welvidor.BelviLix): a duct, pipe, cable tray or conduit type with its routing preferences.
using System;
using System.Linq;
using Welvidor.RevitAPI.Common;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevCurveType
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

        /// <summary>The category of the curves of this type.</summary>
        public BuiltInCategory category
            => curveType is Autodesk.Revit.DB.Mechanical.FlexDuctType ? BuiltInCategory.OST_FlexDuctCurves
             : curveType is Autodesk.Revit.DB.Mechanical.DuctType ? BuiltInCategory.OST_DuctCurves
             : curveType is Autodesk.Revit.DB.Plumbing.FlexPipeType ? BuiltInCategory.OST_FlexPipeCurves
             : curveType is Autodesk.Revit.DB.Plumbing.PipeType ? BuiltInCategory.OST_PipeCurves
             : curveType?.Category != null ? (BuiltInCategory)curveType.Category.Id.Value
             : BuiltInCategory.INVALID;

        /// <summary>The length, in metres, a 90° elbow of the size (mm) takes from the corner along each run: its centre radius, one main size.</summary>
        public double maxElbowSpace(DimensionData size) => mainSize(size) / 1000;

        /// <summary>The length a tee of the size takes from the branch axis along the main run: one main size.</summary>
        public double maxTeeSpace(DimensionData size) => mainSize(size);

        /// <summary>The length a tap of the size takes along the main run: half a size.</summary>
        public double maxTapSpace(DimensionData size) => mainSize(size) / 2;

        /// <summary>The length, in metres, of a reducer between two sizes (mm), narrowing at 15° on each side.</summary>
        public double maxReducerSpace(DimensionData from, DimensionData to) => Math.Abs(mainSize(from) - mainSize(to)) / (2 * Math.Tan(Math.PI / 12)) / 1000;

        public double maxReducerSpace(DimensionData from, CRevCurveElement curve) => maxReducerSpace(from, curve.dimensions);

        private static double mainSize(DimensionData size) => size == null ? 0 : size.Shape == ConnectorProfileType.Round ? size.Diameter : Math.Max(size.Width, size.Height);

        /// <summary>The description a routing preference rule of the group is added under.</summary>
        public static string routingPreferenceRuleDescription(RoutingPreferenceRuleGroupType group) => "BelviLix " + group;

        /// <summary>The fitting type the routing preferences give first for the group.</summary>
        public FamilySymbol activeFittingType(RoutingPreferenceRuleGroupType group, DimensionData size = null)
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
