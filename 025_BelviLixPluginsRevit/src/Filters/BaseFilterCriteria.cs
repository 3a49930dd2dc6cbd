/*
 * Enumerates filter criteria: category, category with manufacturer or part class id, or a category
 * list.
 */
namespace BelviLix.Plugins.Revit.Filters
{
    public enum BaseFilterCriteria
    {
        BuiltInCategory,
        BuiltInCategoryAndManufacturer,
        BuiltInCategoryAndPartClassId,
        BuiltInCategoryList
    }
}
