/*
 * Holds a text symbol property value; HasValue stays true even when Value is null.
 */
namespace DalneNex.Connect.Revit.Data.Symbol
{
    public class SymbolPropertyString : SymbolPropertyValueBase
    {
        public override bool HasValue => true;

        public string Value { get; set; }
    }
}
