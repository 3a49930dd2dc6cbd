namespace RenriRix.Interfaces
{
    /// <summary>
    /// Used when getting the properties at a specific temperature of a fluid.
    /// </summary>
    public interface IProperty
    {
        double Temperature { get; }

        double SpecificHeat { get; }

        double DynamicViscosity { get; }

        double Density { get; }
    }
}
