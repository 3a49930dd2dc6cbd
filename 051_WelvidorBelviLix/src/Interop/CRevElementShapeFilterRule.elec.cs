// BelviLix element and calculation layer (Welvidor.BelviLix): whether an oval connector counts as rectangular for the shape rule.
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevElementShapeFilterRule
    {
        /// <summary>When set (the default), an oval connector matches a rectangular shape and a rectangular one an oval shape.</summary>
        public bool handleOvalAsRectangular { get; set; } = true;

        /// <summary>The connector's shape as the rule compares it.</summary>
        private ConnectorProfileType comparedShape(ConnectorProfileType connectorShape)
            => handleOvalAsRectangular && connectorShape == ConnectorProfileType.Oval ? ConnectorProfileType.Rectangular : connectorShape;
    }
}
