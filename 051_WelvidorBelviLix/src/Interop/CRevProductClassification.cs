// BelviLix element and calculation layer (Welvidor.BelviLix): where a product stands in the product data: its part class.
namespace Welvidor.BelviLix
{
    public class CRevProductClassification
    {
        public CRevProductClassification(int partClassId)
        {
            this.partClassId = partClassId;
        }

        public int partClassId { get; }
    }
}
