using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;

namespace Welvidor.BelviLix
{
    internal abstract partial class CRevTagTool
    {
        /// <summary>The part class of the element's product data (its type's), or NullPartClassId without one.</summary>
        protected static int getElementPartClass(Element element)
        {
            int partClass = new ElementBase(element).PartTypeQpd;
            return partClass > 0 ? partClass : NullPartClassId;
        }

        /// <summary>
        /// The tag category that tags the model category: the multi-category tags for the MEP runs, parts,
        /// products and devices the tool tags, NullCategoryId for any other category.
        /// </summary>
        protected static long getTagCategory(long category)
        {
            var taggable = new HashSet<BuiltInCategory>(CExtProjectProductCategories.products());
            taggable.UnionWith(CRevCategoryGroupUtils.curves);
            taggable.UnionWith(CRevCategoryGroupUtils.mepParts);
            return taggable.Contains((BuiltInCategory)category) ? (long)BuiltInCategory.OST_MultiCategoryTags : NullCategoryId;
        }
    }
}
