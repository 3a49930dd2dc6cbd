using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace BelviLix.Plugins.Revit.Filters
{
    /// <summary>
    /// Accepts duct curves and duct fittings whose family part type is 5.
    /// </summary>
    public class DuctFilter : ISelectionFilter
    {
        protected const BuiltInParameter FamilyPartTypeParameter = (BuiltInParameter)(-1114206);

        public bool AllowElement(Element element)
        {
            if (element.Category == null) return false;
            BuiltInCategory builtInCategory = (BuiltInCategory)element.CategoryIdValue();

            switch (builtInCategory)
            {
                case BuiltInCategory.OST_DuctFitting:
                {
                    // A direct cast; a fitting that is not a FamilyInstance throws here, since
                    // there is no try block.
                    FamilyInstance fi = (FamilyInstance)element;
                    int partType = 0;
                    Parameter param = fi.Symbol.Family.get_Parameter(FamilyPartTypeParameter);
                    if (param != null)
                    {
                        partType = param.AsInteger();
                    }

                    // A missing part-type parameter counts as 0, which rejects the fitting.
                    return partType == 5;
                }
                case BuiltInCategory.OST_DuctCurves:
                    return true;
            }

            return false;
        }

        public bool AllowReference(Reference r, XYZ p)
        {
            return false;
        }
    }

    public class BendDuctFilter : DuctFilter
    {
        /// <summary>
        /// It hides the base method with new rather than overriding it, so a caller holding the
        /// object as DuctFilter or ISelectionFilter runs the base check, which also accepts duct
        /// curves.
        /// </summary>
        public new bool AllowElement(Element element)
        {
            BuiltInCategory builtInCategory = (BuiltInCategory)element.CategoryIdValue();

            if (builtInCategory == BuiltInCategory.OST_DuctFitting)
            {
                FamilyInstance fi = (FamilyInstance)element;
                int partType = 0;
                Parameter param = fi.Symbol.Family.get_Parameter(FamilyPartTypeParameter);
                if (param != null)
                {
                    partType = param.AsInteger();
                }

                return partType == 5;
            }

            return false;
        }
    }
}
