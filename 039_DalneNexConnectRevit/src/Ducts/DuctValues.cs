namespace DalneNex.Connect.Revit
{
    /// <summary>
    /// Airflows (m³/h) and pressure drops (Pa) read from the ducts of an air handling unit.
    /// </summary>
    public class DuctValues
    {
        public int OutdoorPressureDrop { get; set; }
        public int SupplyAirflow { get; set; }
        public int SupplyPressureDrop { get; set; }
        public int ExtractAirflow { get; set; }
        public int ExtractPressureDrop { get; set; }
        public int ExhaustPressureDrop { get; set; }
    }
}
