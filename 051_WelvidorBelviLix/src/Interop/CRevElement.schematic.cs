// BelviLix element and calculation layer (Welvidor.BelviLix): an element's level and offset kept to where it stands.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevElement
    {
        /// <summary>
        /// Puts a point-placed instance on the level its elevation stands on (the highest level at
        /// or below it), with the offset from that level, so that it keeps its place; false for an
        /// element that is not placed at a point.
        /// </summary>
        public bool updateElevation()
        {
            var point = locationPoint;
            if (point == null || famInstance == null)
                return false;
            var newLevel = CRevDocument.get(element.Document).solveLevelOfElevation(point.Z);
            if (newLevel == null)
                return false;
            if (level == null || level.Id.Value != newLevel.Id.Value)
            {
                level = newLevel;
                element.get_Parameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM)?.Set(point.Z - newLevel.Elevation);
            }
            return true;
        }
    }
}
