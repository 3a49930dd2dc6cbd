using System;
using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// A value of a kind (spec), given in a unit, as the user reads it: in the unit the given units
    /// (else the active project's, see CRevUnit) show the kind in, rounded to their accuracy.
    /// </summary>
    public class CRevUnitValueConverter
    {
        private readonly ForgeTypeId m_spec;
        private readonly ForgeTypeId m_unit;
        private readonly double m_value;
        private readonly Units m_units;

        public CRevUnitValueConverter(ForgeTypeId spec, ForgeTypeId unit, double value, Units units = null)
        {
            m_spec = spec;
            m_unit = unit;
            m_value = value;
            m_units = units;
        }

        public bool useOnlySupportedUnit { get; set; } = true;

        /// <summary>The unit the value is shown in.</summary>
        public ForgeTypeId uiUnit => m_units != null
            ? m_units.GetFormatOptions(m_spec).GetUnitTypeId()
            : new CRevUnit(m_spec) { useOnlySupportedUnit = useOnlySupportedUnit }.uiUnit;

        /// <summary>The value in the shown unit, rounded to the units' accuracy where they are given.</summary>
        public double uiValue
        {
            get
            {
                var value = UnitUtils.Convert(m_value, m_unit, uiUnit);
                var accuracy = m_units?.GetFormatOptions(m_spec).Accuracy ?? 0.0;
                return accuracy > 0.0 ? Math.Round(value / accuracy) * accuracy : value;
            }
        }

        public string uiValueStr => StaticUtils.DoubleToString(uiValue);
    }
}
