// BelviLix element and calculation layer (Welvidor.BelviLix): which use a list of the product data's part classes is asked for.
namespace Welvidor.BelviLix
{
    public enum qpdPartClassCheckCall
    {
        /// <summary>Every part class a product of the dataset may have.</summary>
        all = 0,
        /// <summary>The part classes whose products are families (named and loaded as families in the model).</summary>
        fabProNaming = 1,
        /// <summary>The part classes offered to other add-ins through the public API.</summary>
        checkExternalApiCall = 2,
    }
}
