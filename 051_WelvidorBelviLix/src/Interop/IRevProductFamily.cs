// BelviLix element and calculation layer (Welvidor.BelviLix): a product family: its sizes and its classification.
namespace Welvidor.BelviLix
{
    public interface IRevProductFamily
    {
        IRevSizeData sizeData { get; }

        CRevProductClassification classification { get; }
    }
}
