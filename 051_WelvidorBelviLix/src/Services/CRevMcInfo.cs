using System.Collections.Generic;
using System.Globalization;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.API.V1;
using MagiQpdSrv;

namespace Welvidor.BelviLix.Services
{
    /// <summary>
    /// What the API tells other add-ins about BelviLix: the add-in's version, the user interface's
    /// language, and the market area and units of the active project (its display units of flow,
    /// pressure drop and velocity for ducts and pipes, and of the radiators' mass, power,
    /// temperature and volume, as the product data's unit ids; -1 for a unit it has none of).
    /// </summary>
    public class CRevMcInfo : IMcInfo
    {
        private static readonly Dictionary<ForgeTypeId, unitId> sm_units = new Dictionary<ForgeTypeId, unitId>
        {
            { UnitTypeId.LitersPerSecond, unitId.unit_qv_l_s },
            { UnitTypeId.CubicMetersPerHour, unitId.L21_m3h },
            { UnitTypeId.Pascals, unitId.unit_dp_Pa },
            { UnitTypeId.Kilopascals, unitId.unit_dp_kPa },
            { UnitTypeId.MetersPerSecond, unitId.unit_ms },
            { UnitTypeId.Kilograms, unitId.unit_mass_kg },
            { UnitTypeId.Kilowatts, unitId.unit_power_kW },
            { UnitTypeId.Celsius, unitId.unit_T_C },
            { UnitTypeId.Liters, unitId.unit_vol_l },
        };

        private static Document activeDocument => RALBERENInteropModule.activeAddIn?.UIApp?.ActiveUIDocument?.Document;

        public string BelviLixVersion => typeof(CRevMcInfo).Assembly.GetName().Version.ToString();

        public string UiLanguage => CultureInfo.CurrentUICulture.Name;

        public string MarketArea => activeDocument == null ? string.Empty : CRevDocument.get(activeDocument).marketArea;

        public McUnitInfo ActiveUnits()
        {
            Units units = activeDocument?.GetUnits();
            int unit(ForgeTypeId spec)
            {
                ForgeTypeId unitTypeId = units?.GetFormatOptions(spec).GetUnitTypeId();
                return unitTypeId != null && sm_units.TryGetValue(unitTypeId, out var id) ? (int)id : -1;
            }
            return new McUnitInfo(
                new FlowUnits(unit(SpecTypeId.AirFlow), unit(SpecTypeId.HvacPressure), unit(SpecTypeId.HvacVelocity)),
                new FlowUnits(unit(SpecTypeId.Flow), unit(SpecTypeId.PipingPressure), unit(SpecTypeId.PipingVelocity)),
                new RadiatorUnits(unit(SpecTypeId.PipingMass), unit(SpecTypeId.HvacPower), unit(SpecTypeId.PipingTemperature), unit(SpecTypeId.PipingVolume)));
        }
    }
}
