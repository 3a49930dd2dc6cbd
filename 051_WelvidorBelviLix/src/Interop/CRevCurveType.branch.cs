// BelviLix element and calculation layer (Welvidor.BelviLix): the room a branch fitting of the type takes on a main curve.
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix
{
    public partial class CRevCurveType
    {
        /// <summary>
        /// The length a tap for the branch size (mm) takes along the main curve (mainSpace, internal units) and along the
        /// branch (branchSpace, in metres, as the routing tool reads it). Throws when the type has no junction fitting or the main
        /// curve is too short for the tap; else true.
        /// </summary>
        public bool maxTapSpace(CRevCurveElement main, DimensionData branchSize, ref double mainSpace, ref double branchSpace)
            => junctionSpace(main, maxTapSpace(branchSize), maxTapSpace(main.size), ref mainSpace, ref branchSpace);

        /// <summary>The length a tee for the branch size takes along the main curve (mainSpace) and along the branch (branchSpace).</summary>
        public bool maxTeeSpace(CRevCurveElement main, DimensionData branchSize, ref double mainSpace, ref double branchSpace)
            => junctionSpace(main, maxTeeSpace(branchSize), maxTeeSpace(main.size), ref mainSpace, ref branchSpace);

        private bool junctionSpace(CRevCurveElement main, double alongMain, double alongBranch, ref double mainSpace, ref double branchSpace)
        {
            if (activeFittingType(RoutingPreferenceRuleGroupType.Junctions, null) == null)
                throw new ERevFittingNotAvailableException("No junction fitting in the routing preferences of " + typeName);
            alongMain = UnitUtils.ConvertToInternalUnits(alongMain, UnitTypeId.Millimeters);
            if (main.length < 2.0 * alongMain)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The main curve is shorter than the junction fitting needs.");
            mainSpace = alongMain;
            branchSpace = UnitUtils.ConvertFromInternalUnits(alongBranch, UnitTypeId.Meters);
            return true;
        }
    }
}
