// BelviLix element and calculation layer (Welvidor.BelviLix): the classification of a product in the product database.
using MagiQpdSrv;

namespace Welvidor.BelviLix
{
    public class CRevProductClassification
    {
        public CRevProductClassification(partClassId partClassId)
        {
            this.partClassId = partClassId;
        }

        public partClassId partClassId { get; }
    }
}
