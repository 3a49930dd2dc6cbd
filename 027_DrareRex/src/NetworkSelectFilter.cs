/*
 * Restricts interactive Revit picking to elements whose ids appear in the list given at
 * construction, and only when they are pipes, ducts, cable trays, or duct or pipe insulation text.
 */
#region Namespaces
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
#endregion

namespace DrareRex
{
	public class NetworkSelectFilter : Autodesk.Revit.UI.Selection.ISelectionFilter
	{
		public NetworkSelectFilter(List<Autodesk.Revit.DB.ElementId> lstId)
		{
			m_lstId = null;
			m_lstId = lstId;
		}

		public virtual bool AllowElement(Element element)
		{
			// Stays -1 when the element has no category, so it can never match either
			// insulation-text category.
			BuiltInCategory category = (BuiltInCategory)(-1);
			if (element.Category != null && element.Category.Id != null) {
				category = Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(element.Category.Id);
			}
			// Exact type comparison, so subclasses of these types are not accepted.
			if (element.GetType() == typeof(Autodesk.Revit.DB.Plumbing.Pipe) || element.GetType() == typeof(Autodesk.Revit.DB.Mechanical.Duct) || element.GetType() == typeof(Autodesk.Revit.DB.Electrical.CableTray) || category == BuiltInCategory.OST_DuctCurvesInsulationText || category == BuiltInCategory.OST_PipeCurvesInsulationText) {
				foreach (ElementId id in m_lstId) {
					if (element.Id == id)
						return true;
				}
			}
			return false;
		}

		public virtual bool AllowReference(Reference refer, XYZ point)
		{
			return false;
		}

		private List<ElementId> m_lstId;
	}
}
