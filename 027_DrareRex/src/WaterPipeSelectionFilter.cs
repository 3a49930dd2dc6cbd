/*
 * Selection filter that accepts only elements whose exact runtime type is Pipe. It rejects null
 * elements and every reference.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI.Selection;

namespace DrareRex
{
    /// <summary>
    /// 仅选择水管的选择器
    /// </summary>
    class WaterPipeSelectionFilter : ISelectionFilter
    {
        //constructor
        public WaterPipeSelectionFilter()
        {
        }

        public virtual bool AllowElement(Element element)
        {
            if (element == null)
            {
                return false;
            }

            return (element.GetType() == typeof(Pipe));

        }

        public virtual bool AllowReference(Reference refer, XYZ point)
        {
            return false;
        }

    }
}
