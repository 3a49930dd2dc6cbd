// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.AngularDimension, written from the add-ins' calls.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class AngularDimension : Dimension
    {
        internal AngularDimension() { }

        /// <summary>An angular dimension along the arc in the view; its value is the arc's angle, in radians.</summary>
        public static AngularDimension Create(Document document, View dbView, Arc arc, IList<Reference> references, DimensionType dimensionStyle)
        {
            var references_ = new ReferenceArray();
            foreach (var reference in references) references_.Append(reference);
            return document.AddElement(new AngularDimension
            {
                Curve = arc,
                References = references_,
                Value = arc.Length / arc.Radius,
                OwnerViewId = dbView.Id,
                typeId = dimensionStyle?.Id ?? ElementId.InvalidElementId,
                category = document.Settings.Categories.get_Item(BuiltInCategory.OST_Dimensions),
            });
        }
    }
}
