/*
 * Item factory for the description tool. Its constructor resets the shared
 * CRevDescriptionValueProvider. Category items are built as CRevDescProjectCategoryItem, with the
 * name passed only when it is non-empty.
 */
using System;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
	internal class CRevDscProjectProductItemFactory : CRevProjectProductItemFactory
	{
		public CRevDscProjectProductItemFactory(Document doc)
			: base(doc)
		{
			CRevDescriptionValueProvider.instance.reset();
			GC.KeepAlive(this);
		}

		protected override CRevProjectCategoryItem createCategoryItem(long id, string name)
		{
			CRevProjectCategoryItem cRevProjectCategoryItem;
			if (String.IsNullOrEmpty(name))
			{
				GC.KeepAlive(this);
				cRevProjectCategoryItem = new CRevDescProjectCategoryItem(id);
			}
			else
			{
				cRevProjectCategoryItem = new CRevDescProjectCategoryItem(id, name);
			}
			return cRevProjectCategoryItem;
		}
	}
}
