// BelviLix element and calculation layer (Welvidor.BelviLix): the product and size a calculation chose for an element.
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix
{
    public class CRevCalculationData
    {
        /// <summary>The product (size) id chosen; null when none was found.</summary>
        public string newProductId { get; set; }

        public string newProductCode { get; set; }

        /// <summary>The connection size chosen, in internal units.</summary>
        public DimensionData newSize { get; set; }
    }
}
