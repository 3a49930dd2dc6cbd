/*
 * Accepts elements of one category whose model manufacturer exactly equals the given name.
 */
namespace BelviLix.Plugins.Revit.Filters
{
    public class PumpFilter : BaseFilter
    {
        public PumpFilter(string manufacturer) : base(-2001140, manufacturer)
        {
        }
    }
}
