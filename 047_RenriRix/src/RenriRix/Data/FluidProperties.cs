/*
 * Plain settable holders for fluid data behind the IFluidProperties, IProperty, ITemperatureLimit
 * and IFractionLimit interfaces. A fluid has a table of per-temperature properties with one
 * selected entry, a temperature range, a freezing point, and a fraction with its allowed range for
 * solutions. None of the classes validate values or check that a value lies inside its limits.
 */
using RenriRix.Interfaces;

namespace RenriRix.Data
{
    public class FluidProperties : IFluidProperties
    {
        public string ShortName { get; set; }
        public string FluidName { get; set; }
        public Property[] Properties { get; set; }
        public Property SelectedProperty { get; set; }
        public TemperatureLimit TemperatureLimit { get; set; }
        public bool IsIncompressibleSolution { get; set; }
        public double FreezingTemperature { get; set; }
        public FractionLimit FractionRange { get; set; }
        public double Fraction { get; set; }
    }

    public class Property : IProperty
    {
        public double Temperature { get; set; }
        public double SpecificHeat { get; set; }
        public double DynamicViscosity { get; set; }
        public double Density { get; set; }
    }

    public class TemperatureLimit : ITemperatureLimit
    {
        public double MinTemperature { get; set; }
        public double MaxTemperature { get; set; }
    }

    public class FractionLimit : IFractionLimit
    {
        public double MinFraction { get; set; }
        public double MaxFraction { get; set; }
    }
}
