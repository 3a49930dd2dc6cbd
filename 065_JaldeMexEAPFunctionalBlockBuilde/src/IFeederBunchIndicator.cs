namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    /// <summary>
    /// Marks the bunches that feed others (sources and interconnections).
    /// </summary>
    public interface IFeederBunchIndicator
    {
    }
}
