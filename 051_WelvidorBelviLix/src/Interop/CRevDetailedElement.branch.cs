// BelviLix element and calculation layer (Welvidor.BelviLix): an element's logical joints, its product and its turn about a given axis.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevDetailedElement
    {
        /// <summary>Breaks the joints of the element's logical connectors (those with no physical end).</summary>
        public void removeLogicalConnections()
        {
            var cm = connectorManager;
            if (cm == null) return;
            foreach (Connector c in cm.Connectors)
            {
                if (c.ConnectorType != ConnectorType.Logical) continue;
                foreach (Connector other in c.AllRefs)
                    c.DisconnectFrom(other);
            }
        }

        /// <summary>The id of the element's product (its size) in the product database, carried by its type.</summary>
        public string productId => TypeElement?.LookupParameter("magiProductId")?.AsString();

        /// <summary>The code of the element's product in the product database, or null.</summary>
        public string productCode => CRevProduct.productCode(productId);

        /// <summary>The product and size a calculation chose for the element.</summary>
        public CRevCalculationData calculationData { get; } = new CRevCalculationData();

        /// <summary>Turns the element about the axis line by the angle (radians).</summary>
        public void rotate(Line axis, double angle) => ElementTransformUtils.RotateElement(element.Document, element.Id, axis, angle);
    }
}
