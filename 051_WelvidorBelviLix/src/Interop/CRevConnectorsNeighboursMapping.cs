// BelviLix element and calculation layer (Welvidor.BelviLix): which neighbour connector each end of an element was joined to.
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public class CRevConnectorsNeighboursMapping
    {
        private readonly Dictionary<int, CRevConnector> m_neighbours = new Dictionary<int, CRevConnector>();

        public void add(CRevConnector own, CRevConnector neighbour) => m_neighbours[own.id] = neighbour;

        /// <summary>The neighbour the end with the id was joined to, or null.</summary>
        public CRevConnector neighbourOf(int connectorId) => m_neighbours.TryGetValue(connectorId, out var n) ? n : null;
    }
}
