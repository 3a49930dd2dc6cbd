/*
 * Holds two duct selection filters. The base filter accepts duct curves and those duct fittings
 * whose family has part type 5, while the derived filter accepts only such fittings. The part type
 * is read from the family through a built-in parameter id. A missing parameter counts as 0, which
 * rejects the fitting.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace BelviLix.Plugins.Revit.Filters
{
    public class DuctFilter : ISelectionFilter
    {
        /// <summary>
        /// This is protected so that the derived filter reads the same parameter.
        /// </summary>
        protected const BuiltInParameter FamilyPartTypeParameter = (BuiltInParameter)(-1114206);

        public virtual bool AllowElement(Element element)
        {
            if (element.Category == null) return false;
            BuiltInCategory builtInCategory = (BuiltInCategory)element.CategoryIdValue();

            switch (builtInCategory)
            {
                case BuiltInCategory.OST_DuctFitting:
                {
                    FamilyInstance fi = (FamilyInstance)element;
                    int partType = 0;
                    // The parameter is read from the family, not from the type or the instance,
                    // and partType stays 0 when the parameter is missing.
                    Parameter param = fi.Symbol.Family.get_Parameter(FamilyPartTypeParameter);
                    if (param != null)
                    {
                        partType = param.AsInteger();
                    }

                    return partType == 5;
                }
                case BuiltInCategory.OST_DuctCurves:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// References are never selectable, including for the derived filter, which does not
        /// override this method.
        /// </summary>
        public bool AllowReference(Reference r, XYZ p)
        {
            return false;
        }
    }

    public class BendDuctFilter : DuctFilter
    {
        /// <summary>
        /// It overrides the base method, so a caller holding the object as DuctFilter or
        /// ISelectionFilter runs this check, which accepts only duct fittings and not duct
        /// curves.
        /// </summary>
        public override bool AllowElement(Element element)
        {
            if (element.Category == null) return false;
            BuiltInCategory builtInCategory = (BuiltInCategory)element.CategoryIdValue();

            // Uses the same fitting test as the base filter, while duct curves and every other
            // category fall through to false.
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
