/*
 * Accepts only elements whose category id appears in the supplied list.
 */
using System.Collections.Generic;

namespace BelviLix.Plugins.Revit.Filters
{
    public class BuiltInCategoriesFilter : BaseFilter
    {
        public BuiltInCategoriesFilter(List<long> builtInCategoryList) : base(builtInCategoryList)
        {
        }
    }
}
