// BelviLix element and calculation layer (Welvidor.BelviLix): a product variant (one size or type) as other parts see it.
namespace Welvidor.BelviLix
{
    public interface IRevProduct
    {
        /// <summary>The variant's code (article number).</summary>
        string code { get; }

        /// <summary>The id of the product (family) the variant belongs to.</summary>
        string headerId { get; }
    }
}
