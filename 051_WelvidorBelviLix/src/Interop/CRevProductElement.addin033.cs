// BelviLix element and calculation layer (Welvidor.BelviLix): the product a product element is an instance of.
namespace Welvidor.BelviLix
{
    public partial class CRevProductElement
    {
        private CRevProduct m_product;

        /// <summary>The product of the element's family type; null for an element that is no family instance.</summary>
        public CRevProduct product => m_product ??= CRevProduct.create(famInstance?.Symbol);
    }
}
