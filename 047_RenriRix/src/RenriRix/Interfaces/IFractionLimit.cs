/*
 * Declares the lower and upper bounds of an allowed fraction.
 */
namespace RenriRix.Interfaces
{
    public interface IFractionLimit
    {
        double MinFraction { get; }

        double MaxFraction { get; }
    }
}
