/*
 * Selection filter for interactive picking that admits only spatial elements in the Rooms or MEP
 * Spaces categories. When the shape option is RectangleOnly, an element must also pass the
 * rectangle test on its outline. References are always refused, so the user can pick only whole
 * elements. IsRectangular is public and can also be called outside a selection.
 */
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using BelviLix.Plugins.Services;

namespace BelviLix.Plugins.Revit.Filters
{
    /// <summary>
    /// Lets rooms and MEP spaces be picked; with RectangleOnly, only those whose outline is a
    /// rectangle.
    /// </summary>
    public class SpaceFilter : ISelectionFilter
    {
        private readonly SupportedRoomShapes allowedRoomShapes;

        public SpaceFilter(SupportedRoomShapes allowedRoomShapes)
        {
            this.allowedRoomShapes = allowedRoomShapes;
        }

        public bool AllowElement(Element element)
        {
            if (!(element is SpatialElement spatialElement) || element.Category == null)
                return false;
            // The category id value is cast directly to BuiltInCategory, so only these two
            // built-in categories pass.
            var category = (BuiltInCategory)element.Category.Id.Value;
            if (category != BuiltInCategory.OST_MEPSpaces && category != BuiltInCategory.OST_Rooms)
                return false;
            return allowedRoomShapes != SupportedRoomShapes.RectangleOnly || IsRectangular(spatialElement);
        }

        public bool AllowReference(Reference reference, XYZ position) => false;

        /// <summary>Whether the first boundary loop of the room is a rectangle.</summary>
        public static bool IsRectangular(SpatialElement spatialElement)
        {
            // Only the first boundary loop is tested and any other loops are ignored; a room with
            // no boundary gives no loops and fails.
            var loops = spatialElement.GetBoundarySegments(new SpatialElementBoundaryOptions());
            if (loops == null || loops.Count == 0)
                return false;
            var curves = loops[0].Select(segment => segment.GetCurve()).ToList();
            return RevitUtils.IsShapeRectangular(curves.Select(curve => curve.GetEndPoint(0)).ToList(), curves.Select(curve => curve.GetEndPoint(1)).ToList());
        }
    }
}
