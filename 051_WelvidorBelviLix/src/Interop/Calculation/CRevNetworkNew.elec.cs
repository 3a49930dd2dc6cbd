// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Calculation): whether a network is a cable packet with a union devices are linked to.
using System.Linq;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public partial class CRevNetworkNew
    {
        public bool containsCablePacketUnion() => elements.Any(e => new CRevCablePacketPart(e).isUnion);
    }
}
