/*
 * Holds a numeric symbol property value with its display unit and formula. Formula starts as an
 * empty string rather than null, and HasValue is always true.
 */
using Autodesk.Revit.DB;

namespace DalneNex.Connect.Revit.Data.Symbol
{
    public class SymbolPropertyDouble : SymbolPropertyValueBase
    {
        public SymbolPropertyDouble()
        {
            Formula = string.Empty;
        }

        public override bool HasValue => true;

        public double Value { get; set; }
        public ForgeTypeId DisplayUnitType { get; set; }
        public string Formula { get; set; }
    }
}
