using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The display unit of a value kind (spec) in the active project: the unit the user reads and
    /// types values in, and its symbol. Where only supported units are used, a project unit that
    /// the add-in does not compute in gives way to the add-in's first unit for the kind.
    /// </summary>
    public class CRevUnit
    {
        private static readonly Dictionary<ForgeTypeId, ForgeTypeId[]> sm_supportedUnits = new Dictionary<ForgeTypeId, ForgeTypeId[]>
        {
            { SpecTypeId.Length, new[] { UnitTypeId.Millimeters, UnitTypeId.Meters } },
            { SpecTypeId.AirFlow, new[] { UnitTypeId.LitersPerSecond, UnitTypeId.CubicMetersPerHour } },
        };

        private readonly ForgeTypeId m_spec;

        public CRevUnit(ForgeTypeId spec)
        {
            m_spec = spec;
        }

        public bool useOnlySupportedUnit { get; set; } = true;

        private FormatOptions formatOptions =>
            RALBERENInteropModule.activeAddIn?.UIApp?.ActiveUIDocument?.Document?.GetUnits().GetFormatOptions(m_spec);

        /// <summary>The unit values of the kind are shown in.</summary>
        public ForgeTypeId uiUnit
        {
            get
            {
                ForgeTypeId unit = formatOptions?.GetUnitTypeId();
                if (!useOnlySupportedUnit)
                {
                    return unit ?? UnitTypeId.General;
                }
                ForgeTypeId[] supported;
                if (!sm_supportedUnits.TryGetValue(m_spec, out supported))
                {
                    return unit ?? UnitTypeId.General;
                }
                return supported.Contains(unit) ? unit : supported[0];
            }
        }

        /// <summary>The symbol of the unit values are shown in, e.g. "mm" or "L/s".</summary>
        public string unitSymbolLabel
        {
            get
            {
                ForgeTypeId symbol = formatOptions?.GetSymbolTypeId();
                if (symbol != null && !string.IsNullOrEmpty(symbol.TypeId) && formatOptions.GetUnitTypeId() == uiUnit)
                {
                    return LabelUtils.GetLabelForSymbol(symbol);
                }
                return LabelUtils.GetLabelForUnit(uiUnit);
            }
        }
    }
}
