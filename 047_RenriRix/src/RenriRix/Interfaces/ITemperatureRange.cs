/*
 * Declares a temperature span from one value to another.
 */
namespace RenriRix.Interfaces
{
    public interface ITemperatureRange
    {
        double FromTemperature { get; }

        double ToTemperature { get; }
    }
}
