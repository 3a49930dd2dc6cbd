// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Connector, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Electrical;

namespace Autodesk.Revit.DB
{
    public class Connector : IConnector
    {
        internal readonly List<Connector> links = new List<Connector>();
        internal Connector(ConnectorManager manager, int id, Domain domain, XYZ origin, XYZ direction)
        {
            ConnectorManager = manager; Id = id; Domain = domain; origin = origin_ = origin;
            var z = direction.Normalize(); var x = Math.Abs(z.Z) < 0.9 ? XYZ.BasisZ.CrossProduct(z).Normalize() : XYZ.BasisX;
            CoordinateSystem = new Transform(origin, x, z.CrossProduct(x), z);
        }
        private XYZ origin_;
        public ConnectorManager ConnectorManager { get; }
        public Element Owner => ConnectorManager.Owner;
        public int Id { get; }
        public Domain Domain { get; }
        public ConnectorType ConnectorType { get; internal set; } = ConnectorType.End;
        private ConnectorProfileType? shape;
        /// <summary>Given, else a curve's connector has its type's profile, else round.</summary>
        public ConnectorProfileType Shape { get => shape ?? (Owner.Document?.GetElement(Owner.GetTypeId()) as MEPCurveType)?.Shape ?? ConnectorProfileType.Round; internal set => shape = value; }
        /// <summary>Moving the connector is a change of its owner: a rolled-back transaction puts it back where and as it was turned.</summary>
        public XYZ Origin
        {
            get => origin_;
            set
            {
                var t = CoordinateSystem; XYZ o = origin_, x = t.BasisX, y = t.BasisY, z = t.BasisZ;
                Owner.Document?.Change(Owner, "connector " + Id + " moved", () => { origin_ = o; t.Origin = o; t.BasisX = x; t.BasisY = y; t.BasisZ = z; });
                origin_ = value; t.Origin = value;
            }
        }
        public Transform CoordinateSystem { get; }
        public double Radius { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Flow { get; internal set; }
        public double Angle { get; internal set; }
        public double PressureDrop { get; set; }
        public string Description { get; internal set; } = "";
        public FlowDirectionType Direction { get; internal set; } = FlowDirectionType.Bidirectional;
        /// <summary>Its piping system's classification; while it is in none, the family connector's own (undefined unless given).</summary>
        public PipeSystemType PipeSystemType { get => (MEPSystem as PipingSystem)?.SystemType ?? pipeSystemType; internal set => pipeSystemType = value; }
        private PipeSystemType pipeSystemType = PipeSystemType.UndefinedSystemType;
        public DuctSystemType DuctSystemType { get; internal set; }
        public ElectricalSystemType ElectricalSystemType { get; internal set; }
        public MEPSystem MEPSystem { get; internal set; }
        public bool IsConnected => links.Count > 0;
        public MEPSystemClassification SystemClassification { get; internal set; } = MEPSystemClassification.UndefinedSystemClassification;
        internal readonly Dictionary<long, ParameterValue> parameterValues = new Dictionary<long, ParameterValue>();
        /// <summary>The family connector's parameter values; null for a connector of a curve.</summary>
        public MEPConnectorInfo GetMEPConnectorInfo() => Owner is FamilyInstance ? new MEPFamilyConnectorInfo(parameterValues) : null;
        public ConnectorSet AllRefs { get { var s = new ConnectorSet(); foreach (var c in links) s.Insert(c); return s; } }
        public bool IsConnectedTo(Connector connector) => links.Contains(connector);
        public void ConnectTo(Connector connector)
        {
            if (links.Contains(connector)) return;
            links.Add(connector); connector.links.Add(this);
            Owner.Document?.Change(Owner, "connected to " + connector.Owner.Id, () => { links.Remove(connector); connector.links.Remove(this); });
        }
        public void DisconnectFrom(Connector connector)
        {
            if (!links.Remove(connector)) return;
            connector.links.Remove(this);
            Owner.Document?.Change(Owner, "disconnected from " + connector.Owner.Id, () => { links.Add(connector); connector.links.Add(this); });
        }
        /// <summary>
        /// Always true in this stub; in Revit it turns false once the connector stops being valid,
        /// for example after its owner is deleted.
        /// </summary>
        public bool IsValidObject => true;
        public double AssignedFlow { get; set; }
        public DuctFlowConfigurationType AssignedDuctFlowConfiguration { get; set; }
        public FlowDirectionType AssignedFlowDirection { get; set; }
    }
}
