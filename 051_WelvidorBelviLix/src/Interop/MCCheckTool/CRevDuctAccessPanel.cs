// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.MCCheckTool): how an access panel sits on the ductwork.
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.MCCheckTool
{
    public partial class CRevDuctAccessPanel
    {
        /// <summary>The panel stands in the duct run: it has two duct ends.</summary>
        public bool isInline { get; private set; }

        /// <summary>The panel closes the end of a duct: its one duct end is joined to a duct's end.</summary>
        public bool isEndOfDuctAllowed { get; private set; }

        /// <summary>Reads how the placed panel sits from its duct connectors.</summary>
        public void initInstanceData(CRevProductElement panel)
        {
            var ends = panel.endConnectors.connectorsByDomain(Domain.DomainHvac);
            isInline = ends.Count == 2;
            isEndOfDuctAllowed = ends.Count == 1 && ends[0].connector.AllRefs.Cast<Connector>()
                                     .Any(o => o.Owner is MEPCurve && o.ConnectorType == ConnectorType.End);
        }
    }
}
