/*
 * Selection filter that admits only elements accepted by GAHUUtility.IsGAHUInstance. It rejects
 * every reference, such as faces or edges.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace SelvaLin
{
    /// <summary>
    /// Filter out Generic AHU instance
    /// </summary>
    public class GAHUFilter : ISelectionFilter
    {
        public bool AllowElement(Element elem)
        {
            return GAHUUtility.IsGAHUInstance(elem) ? true : false;
        }

        public bool AllowReference(Reference refer, XYZ point)
        {
            return false;
        }
    }
}
