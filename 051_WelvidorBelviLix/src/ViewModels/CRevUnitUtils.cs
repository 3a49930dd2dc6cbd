using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Unit helpers of the electrical calculation's fields: a value written in one unit rewritten in
    /// another, and the label of a unit.
    /// </summary>
    public static class CRevUnitUtils
    {
        /// <summary>
        /// The number in the text, read in one unit, written in the other; false (result untouched)
        /// when the text is no number or a unit is missing.
        /// </summary>
        public static bool convertValue(ForgeTypeId fromUnit, string value, ForgeTypeId toUnit, ref string result)
        {
            double number = 0.0;
            if (fromUnit == null || toUnit == null || !StaticUtils.StringToDouble(value, ref number))
            {
                return false;
            }
            result = StaticUtils.DoubleToString(UnitUtils.Convert(number, fromUnit, toUnit));
            return true;
        }

        /// <summary>The unit's label; false when there is no unit.</summary>
        public static bool getUnitLabel(ForgeTypeId unit, ref string label)
        {
            if (unit == null || string.IsNullOrEmpty(unit.TypeId))
            {
                return false;
            }
            label = LabelUtils.GetLabelForUnit(unit);
            return true;
        }
    }
}
