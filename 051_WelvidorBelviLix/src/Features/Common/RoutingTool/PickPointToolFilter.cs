/*
 * Selection filter that admits only elements whose category id, mapped through
 * ElemId.GetCategoryValue, is in the given built-in category list; every reference is accepted.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Welvidor.RevitAPI.Element;
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix.Features.Common.RoutingTool {

	public class PickPointToolFilter : ISelectionFilter
	{
		private System.Collections.Generic.List<BuiltInCategory> allowedCategories;

		public PickPointToolFilter( List<BuiltInCategory> categories)
		{
			allowedCategories = categories;
		}

		public bool AllowElement(Element element)
		{
			// Elements without a category are rejected.
			if (null != element?.Category && allowedCategories.Contains( ElemId.GetCategoryValue( element.Category.Id)))
			{
				return true;
			}
			return false;
		}

		public bool AllowReference(Reference refer, XYZ point)
		{
			return true;
		}
	}
}
