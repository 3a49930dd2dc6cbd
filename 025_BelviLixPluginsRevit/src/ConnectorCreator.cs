using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using SolnoVia.BelviLix.Interface;

namespace BelviLix.Plugins.Revit
{
    /// <summary>
    /// Adds connector families to placed products: each connector goes to the product model's port
    /// named after its kind, turned with the product, and joins its system when one is given.
    /// </summary>
    public class ConnectorCreator
    {
        private readonly Document document;
        private readonly List<ConnectorTypeAndSystemId> connectors;
        private readonly List<ConnectionPort> ports;

        public ConnectorCreator(Document document, List<ConnectorTypeAndSystemId> connectors, MemoryStream modelStream, string modelParameters)
        {
            this.document = document;
            this.connectors = connectors;
            ports = new QmodelService(modelStream, modelParameters).GetConnectionPorts();
        }

        /// <summary>
        /// Places the connectors of the host; statusMsg names the connectors that could not be placed
        /// (no port in the model or no connector family loaded). Needs an open transaction.
        /// </summary>
        public bool CreateConnectorFamilyInstances(FamilyInstance host, out List<FamilyInstance> connectorInstances, out string statusMsg)
        {
            connectorInstances = new List<FamilyInstance>();
            var missing = new List<string>();
            var origin = (host.Location as LocationPoint)?.Point ?? XYZ.Zero;
            var transform = Transform.CreateTranslation(origin);
            transform.BasisX = host.HandOrientation;
            transform.BasisY = host.FacingOrientation;
            transform.BasisZ = XYZ.BasisZ;
            foreach (var connector in connectors)
            {
                var port = ports.FirstOrDefault(p => p.Name == connector.Type.ToString());
                var symbol = ConnectorFamily.Symbol(document, connector.Type);
                if (port == null || symbol == null)
                {
                    missing.Add(connector.Type.ToString());
                    continue;
                }

                if (!symbol.IsActive)
                    symbol.Activate();
                var local = new XYZ(UnitUtils.ConvertToInternalUnits(port.Position.X, UnitTypeId.Millimeters),
                    UnitUtils.ConvertToInternalUnits(port.Position.Y, UnitTypeId.Millimeters),
                    UnitUtils.ConvertToInternalUnits(port.Position.Z, UnitTypeId.Millimeters));
                var instance = document.Create.NewFamilyInstance(transform.OfPoint(local), symbol, StructuralType.NonStructural);
                if (!string.IsNullOrEmpty(connector.SystemId) && document.GetElement(connector.SystemId) is MEPSystem system && instance.MEPModel?.ConnectorManager != null)
                {
                    var set = new ConnectorSet();
                    foreach (Connector c in instance.MEPModel.ConnectorManager.Connectors)
                        set.Insert(c);
                    system.Add(set);
                }

                connectorInstances.Add(instance);
            }

            statusMsg = missing.Count == 0 ? string.Empty : "Connectors not placed: " + string.Join(", ", missing);
            return missing.Count == 0;
        }
    }
}
