/*
 * Accepts only elements in the single built-in category that this class passes to the base filter.
 */
namespace BelviLix.Plugins.Revit.Filters
{
    public class AhuFilter : BaseFilter
    {
        public AhuFilter() : base(-2001140)
        {
        }
    }
}
