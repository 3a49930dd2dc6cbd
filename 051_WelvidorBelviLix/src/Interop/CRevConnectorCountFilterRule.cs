// BelviLix element and calculation layer (Welvidor.BelviLix): lets through elements with a number of connectors in one of the connection states given (at least that many, or exactly).
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Interop;

namespace Welvidor.BelviLix
{
    public class CRevConnectorCountFilterRule : CRevElementFilterRuleBase
    {
        public CRevConnectorCountFilterRule(int count, CRevConnectionState state)
        {
            this.count = count;
            this.state = state;
        }

        public int count { get; }

        public CRevConnectionState state { get; }

        public bool matchExactly { get; set; }

        /// <summary>When set, a connector joined to a component (a valve, a fitting) counts as connected through it.</summary>
        public bool componentPassTrough { get; set; }

        /// <summary>Only connectors of this domain are counted; DomainUndefined counts all.</summary>
        public Domain connectorDomain { get; set; } = Domain.DomainUndefined;

        protected override bool checkElementMatch(CRevElement revElem)
        {
            var connectors = revElem.endConnectors.Where(c => connectorDomain == Domain.DomainUndefined || c.connector.Domain == connectorDomain);
            var n = connectors.Count(c => (state & (c.isConnected ? CRevConnectionState.Connected | CRevConnectionState.RigidPipeConnection : CRevConnectionState.Free)) != 0);
            return matchExactly ? n == count : n >= count;
        }

        protected override bool checkConnectorMatch(CRevConnector con) => checkElementMatch(new CRevElement(con.owner));
    }
}
