// BelviLix element and calculation layer (Welvidor.BelviLix): lets through connectors that lie level (within the tolerance, in degrees, unless matching exactly), and elements whose connectors all do.
using System;
using System.Linq;

namespace Welvidor.BelviLix
{
    public class CRevHorizontalConnectorRule : CRevElementFilterRuleBase
    {
        public CRevHorizontalConnectorRule(double toleranceDeg)
        {
            this.toleranceDeg = toleranceDeg;
        }

        public double toleranceDeg { get; }

        public bool matchExactly { get; set; }

        protected override bool checkConnectorMatch(CRevConnector con)
            => matchExactly ? Math.Abs(con.direction.Z) < 1e-9 : CRevGeomUtils.isHorizontal(con.direction, toleranceDeg);

        protected override bool checkElementMatch(CRevElement revElem) => revElem.endConnectors.All(checkConnectorMatch);
    }
}
