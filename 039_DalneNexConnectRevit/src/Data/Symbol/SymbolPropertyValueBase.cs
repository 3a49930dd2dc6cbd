/*
 * Base for symbol property values; each subclass decides what HasValue reports.
 */
namespace DalneNex.Connect.Revit.Data.Symbol
{
    public abstract class SymbolPropertyValueBase
    {
        public abstract bool HasValue { get; }
    }
}
