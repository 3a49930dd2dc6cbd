// BelviLix element and calculation layer (Welvidor.BelviLix): lets through elements whose connectors have the given shape.
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevElementShapeFilterRule : CRevElementFilterRuleBase
    {
        public CRevElementShapeFilterRule(ConnectorProfileType shape)
        {
            this.shape = shape;
        }

        public ConnectorProfileType shape { get; }

        /// <summary>When set, every end connector must have the shape; else one is enough.</summary>
        public bool matchExactly { get; set; }

        protected override bool checkElementMatch(CRevElement revElem)
        {
            var connectors = revElem.endConnectors;
            return connectors.Count > 0 && (matchExactly ? connectors.All(c => comparedShape(c.shape) == comparedShape(shape)) : connectors.Any(c => comparedShape(c.shape) == comparedShape(shape)));
        }

        protected override bool checkConnectorMatch(CRevConnector con) => comparedShape(con.shape) == comparedShape(shape);
    }
}
