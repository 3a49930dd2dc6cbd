// BelviLix element and calculation layer (Welvidor.BelviLix): moves the wires of an element over to another element that takes its place.
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;

namespace Welvidor.BelviLix
{
    public class CRevElementWireUpdater
    {
        private readonly CRevElement element;

        public CRevElementWireUpdater(CRevElement element)
        {
            this.element = element;
        }

        /// <summary>
        /// Each wire joined to an electrical connector of the element is joined instead to the
        /// other element's electrical connector nearest to it. False when the other element has no
        /// electrical connector while wires are to be moved.
        /// </summary>
        public bool reconnectWiresToOtherElement(CRevElement other)
        {
            CRevConnectorSet targets = other.electricalConnectors;
            foreach (CRevConnector own in element.electricalConnectors)
            {
                foreach (Connector wireEnd in own.connector.AllRefs.Cast<Connector>().Where(c => c.Owner is Wire).ToList())
                {
                    CRevConnector target = targets.nearestConnector(own.origin);
                    if (target == null)
                        return false;
                    own.connector.DisconnectFrom(wireEnd);
                    target.connector.ConnectTo(wireEnd);
                }
            }
            return true;
        }
    }
}
