/*
 * Accepts only elements in the single built-in category that this class passes to the base filter.
 */
namespace BelviLix.Plugins.Revit.Filters
{
    public class PlumpingFixtureFilter : BaseFilter
    {
        public PlumpingFixtureFilter() : base(-2001160)
        {
        }
    }
}
