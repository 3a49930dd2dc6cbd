using Autodesk.Revit.DB;

namespace DrareRex
{
    internal partial class MEPModelSelectionFilter
    {
        /// <summary>A service of the host model that a support can stand on.</summary>
        public virtual bool AllowElement(Element element)
        {
            return element != null && SHRevitCommon.IsSHValidMepType(element);
        }
    }
}
