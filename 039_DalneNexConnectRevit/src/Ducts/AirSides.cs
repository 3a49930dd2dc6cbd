using System.Collections.Generic;
using BelviLix.Plugins.MagiDefines;

namespace DalneNex.Connect.Revit
{
    /// <summary>
    /// The supply side (outdoor and supply air) and the extract side (extract and exhaust air) of
    /// an air handling unit, as read from the selected ducts.
    /// </summary>
    public class AirSides
    {
        public AirSide SupplyAirSide { get; } = new AirSide();
        public AirSide ExtractAirSide { get; } = new AirSide();

        public AirSide SideOf(EWA_SystemType type) =>
            type == EWA_SystemType.OdaAir || type == EWA_SystemType.SupplyAir ? SupplyAirSide : ExtractAirSide;
    }

    /// <summary>
    /// Airflow (m³/h) and pressure drop (Pa) per system found on one side.
    /// </summary>
    public class AirSide
    {
        private readonly Dictionary<EWA_SystemType, double> airflows = new Dictionary<EWA_SystemType, double>();
        private readonly Dictionary<EWA_SystemType, double> pressureDrops = new Dictionary<EWA_SystemType, double>();

        public bool SystemFound(EWA_SystemType type) => airflows.ContainsKey(type);

        public void Add(EWA_SystemType type, double airflow, double pressureDrop)
        {
            airflows.TryGetValue(type, out double flow);
            pressureDrops.TryGetValue(type, out double drop);
            airflows[type] = flow + airflow;
            // The pressure drop of a system is the largest one of its branches.
            pressureDrops[type] = System.Math.Max(drop, pressureDrop);
        }

        public double GetOutdoorSystemPressureDrop() => Get(pressureDrops, EWA_SystemType.OdaAir);
        public double GetSupplySystemAirFlow() => Get(airflows, EWA_SystemType.SupplyAir);
        public double GetSupplySystemPressureDrop() => Get(pressureDrops, EWA_SystemType.SupplyAir);
        public double GetExtractSystemAirFlow() => Get(airflows, EWA_SystemType.ExtractAir);
        public double GetExtractSystemPressureDrop() => Get(pressureDrops, EWA_SystemType.ExtractAir);
        public double GetExhaustSystemPressureDrop() => Get(pressureDrops, EWA_SystemType.ExhaustAir);

        private static double Get(Dictionary<EWA_SystemType, double> values, EWA_SystemType type) =>
            values.TryGetValue(type, out double value) ? value : 0;
    }
}
