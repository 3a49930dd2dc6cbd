// BelviLix element and calculation layer (Welvidor.BelviLix): the extent of what a view shows, from a point in it.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevView
    {
        /// <summary>
        /// How far the bottom of what the view shows lies from the point, in millimetres: a plan's bottom clip plane, height
        /// relative to the point; a section shows from its own plane, where the point lies.
        /// </summary>
        public double bottomOffset_mm(XYZ point) => view is ViewPlan plan ? PlaneOffsetMM(plan, PlanViewPlane.BottomClipPlane, point) : 0;

        /// <summary>How far the top of what the view shows lies from the point, in millimetres: a plan's top clip plane, a section's far clip depth.</summary>
        public double topOffset_mm(XYZ point)
            => view is ViewPlan plan ? PlaneOffsetMM(plan, PlanViewPlane.TopClipPlane, point)
             : UnitUtils.ConvertFromInternalUnits(view.CropBox.Max.Z - view.CropBox.Min.Z, UnitTypeId.Millimeters);

        private static double PlaneOffsetMM(ViewPlan plan, PlanViewPlane plane, XYZ point)
        {
            var range = plan.GetViewRange();
            var level = plan.Document.GetElement(range.GetLevelId(plane)) as Level ?? plan.GenLevel;
            double elevation = (level?.ProjectElevation ?? 0) + range.GetOffset(plane);
            return UnitUtils.ConvertFromInternalUnits(elevation - point.Z, UnitTypeId.Millimeters);
        }
    }
}
