// BelviLix element and calculation layer (Welvidor.BelviLix): the QPD system type of a connector.
using System.Linq;

namespace Welvidor.BelviLix
{
    public partial class CRevConnector
    {
        /// <summary>
        /// The QPD system type of the connector's system. A connector in no system has none, unless
        /// asked to find it from the system of another connector of its element.
        /// </summary>
        public int systemTypeQpd(bool findSystemClassificationFromSystem = false)
        {
            var mepSystem = connector.MEPSystem;
            if (mepSystem == null && findSystemClassificationFromSystem)
                mepSystem = new CRevElement(owner).endConnectors.Select(c => c.connector.MEPSystem).FirstOrDefault(s => s != null);
            return CRevSystemManager.instance().systemTypeQpd(mepSystem);
        }
    }
}
