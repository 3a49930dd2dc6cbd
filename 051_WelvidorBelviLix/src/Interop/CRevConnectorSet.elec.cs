// BelviLix element and calculation layer (Welvidor.BelviLix): a connector set over the Revit API's.
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevConnectorSet
    {
        public CRevConnectorSet(ConnectorSet connectors) : base(connectors.Cast<Connector>().Select(c => new CRevConnector(c)))
        {
        }
    }
}
