/*
 * A selection filter that rejects every element and every reference, so a pick that uses it can
 * select nothing.
 */
#region Namespaces

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

#endregion

namespace DrareRex
{
	public class NoSelectFilter : Autodesk.Revit.UI.Selection.ISelectionFilter
	{
		public NoSelectFilter()
		{
		}

		public virtual bool AllowElement(Element element)
		{
			return false;
		}

		public virtual bool AllowReference(Reference refer, XYZ point)
		{
			return false;
		}
	}
}
