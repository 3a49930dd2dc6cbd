/*
 * Declares the minimum and maximum temperature of an allowed range.
 */
namespace RenriRix.Interfaces
{
    public interface ITemperatureLimit
    {
        double MinTemperature { get; }

        double MaxTemperature { get; }
    }
}
