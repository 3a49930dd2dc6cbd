// BelviLix element and calculation layer (Welvidor.BelviLix): the sizes of a product and the one in use.
namespace Welvidor.BelviLix
{
    public interface IRevSizeData
    {
        /// <summary>The variant (type) in use.</summary>
        IRevProduct activeVariant { get; }

        /// <summary>Whether the sizes share one code and differ by their dimension only.</summary>
        bool isDimensionDriven { get; }

        /// <summary>The main dimension in use, in millimetres.</summary>
        int activeSize { get; }
    }
}
