using RenriRix.Data;

namespace RenriRix.Interfaces
{
    /// <summary>
    /// Used when receiving the result of fluid properties browsing.
    /// </summary>
    public interface IFluidProperties
    {
        string ShortName { get; }

        string FluidName { get; }

        Property[] Properties { get; }

        Property SelectedProperty { get; }

        TemperatureLimit TemperatureLimit { get; }

        bool IsIncompressibleSolution { get; }

        double FreezingTemperature { get; }

        FractionLimit FractionRange { get; }

        double Fraction { get; }
    }
}
