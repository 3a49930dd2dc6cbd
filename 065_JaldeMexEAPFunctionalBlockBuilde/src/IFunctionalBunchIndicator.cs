namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    /// <summary>
    /// Marks the components that stand at the head of a functional bunch (source, distribution,
    /// load, compensation).
    /// </summary>
    public interface IFunctionalBunchIndicator
    {
    }
}
