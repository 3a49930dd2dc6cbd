// BelviLix element and calculation layer (Welvidor.BelviLix): a connector of an element, over the Revit API's Connector.
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix
{
    public partial class CRevConnector
    {
        public CRevConnector(Connector connector)
        {
            this.connector = connector;
        }

        public Connector connector { get; private set; }

        public static explicit operator bool(CRevConnector revConnector) => revConnector != null && revConnector.isValid;

        public bool isValid => connector != null && connector.IsValidObject;

        public int id => connector.Id;

        public int Id => connector.Id;

        public Element owner => connector.Owner;

        public long ownerId64 => connector.Owner.Id.Value;

        public ElementId ownerElemId => connector.Owner.Id;

        public long ownerCategory64 => connector.Owner.Category?.Id.Value ?? -1;

        public XYZ origin => connector.Origin;

        /// <summary>The connector's outward direction (the Z axis of its coordinate system).</summary>
        public XYZ direction => connector.CoordinateSystem.BasisZ;

        public ConnectorProfileType shape => connector.Shape;

        public CRevSystem system => CRevSystem.create(connector.MEPSystem);

        public MEPSystemClassification SystemClassification => (MEPSystemClassification)systemClassification();

        /// <summary>The connector's size: its diameter, or width and height, in internal units.</summary>
        public DimensionData size
        {
            get => connector.Shape == ConnectorProfileType.Round
                ? new DimensionData(connector.Radius * 2) { Shape = ConnectorProfileType.Round }
                : new DimensionData(connector.Width, connector.Height) { Shape = connector.Shape };
            set
            {
                if (connector.Shape == ConnectorProfileType.Round) connector.Radius = value.Diameter / 2;
                else { connector.Width = value.Width; connector.Height = value.Height; }
            }
        }

        /// <summary>The connector's size in millimetres, as the routing tool compares it with the size chosen for the next curve.</summary>
        public DimensionData Dimensions => size.Converted(UnitTypeId.Feet, UnitTypeId.Millimeters);

        public bool isRound() => connector.Shape == ConnectorProfileType.Round;

        /// <summary>The primary connector: the element's first one (connector ids start at 1).</summary>
        public bool isPrimary() => connector.Id == 1;

        public bool isConnected => connector.IsConnected;

        /// <summary>Whether the direction points the other way (within 0.1°).</summary>
        public bool isOppositeDirection(XYZ other) => CRevGeomUtils.isOpposite(direction, other, 0.1);

        /// <summary>Two connectors are similar when they have the same shape and size.</summary>
        public bool isSimilar(CRevConnector other)
        {
            var a = size;
            var b = other.size;
            return a.Shape == b.Shape && Math.Abs(a.Diameter - b.Diameter) < 1e-9 && Math.Abs(a.Width - b.Width) < 1e-9 && Math.Abs(a.Height - b.Height) < 1e-9;
        }

        /// <summary>A reducer is needed between two connectors of different shape or size.</summary>
        public bool isReducerNeededWith(CRevConnector other) => !isSimilar(other);

        /// <summary>Width and height exchanged between two rectangular connectors of the same size.</summary>
        public bool isSwapped(CRevConnector other)
            => !isRound() && !other.isRound() && Math.Abs(connector.Width - other.connector.Height) < 1e-9 && Math.Abs(connector.Height - other.connector.Width) < 1e-9 && Math.Abs(connector.Width - connector.Height) > 1e-9;

        public bool isFlexCurve() => owner is FlexDuct || owner is FlexPipe;

        /// <summary>The classification named like the connector's duct, pipe or electrical system type, as its number.</summary>
        public int systemClassification()
        {
            string name;
            switch (connector.Domain)
            {
                case Domain.DomainHvac: name = connector.DuctSystemType.ToString(); break;
                case Domain.DomainPiping: name = connector.PipeSystemType.ToString(); break;
                case Domain.DomainElectrical: name = connector.ElectricalSystemType.ToString(); break;
                default: name = null; break;
            }
            return (int)(name != null && Enum.TryParse(name, out MEPSystemClassification c) ? c : MEPSystemClassification.UndefinedSystemClassification);
        }

        /// <summary>The connector of another element that this one is joined to, or null.</summary>
        public CRevConnector neighbour(CRevNeighbourFlags flags = CRevNeighbourFlags.ANY_ELEMENT)
        {
            foreach (Connector other in connector.AllRefs)
            {
                if (other.Owner == null || other.Owner.Id == connector.Owner.Id) continue;
                if (flags == CRevNeighbourFlags.eCurveNeighbour && !(other.Owner is MEPCurve)) continue;
                return new CRevConnector(other);
            }
            return null;
        }

        public CRevElement neighbourElement()
        {
            var n = neighbour();
            return n == null ? null : new CRevElement(n.owner);
        }

        public void refresh(Document document)
        {
            var cm = (document.GetElement(connector.Owner.Id) as MEPCurve)?.ConnectorManager ?? ((document.GetElement(connector.Owner.Id) as FamilyInstance)?.MEPModel?.ConnectorManager);
            var fresh = cm?.Lookup(connector.Id);
            if (fresh != null) connector = fresh;
        }

        public void disconnect()
        {
            foreach (Connector other in connector.AllRefs)
                connector.DisconnectFrom(other);
        }

        public void moveTo(XYZ position) => connector.Origin = position;

        /// <summary>Moves the connector to the position and its joined neighbour with it.</summary>
        public void moveNextTo(XYZ position)
        {
            var n = neighbour();
            connector.Origin = position;
            if (n != null) n.connector.Origin = position;
        }

        public Parameter get_Parameter(BuiltInParameter parameter) => connector.Owner.get_Parameter(parameter);
    }
}
