// BelviLix element and calculation layer (Welvidor.BelviLix): a cable packet, the conduits and fittings that carry cables from a switchboard, with the unions that devices are linked to.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public class CRevCablePacket
    {
        /// <summary>The type of the union families.</summary>
        public const string UnionTypeName = "Standard";

        public CRevCablePacket(CRevNetworkNew network)
        {
            cablePacketParts = network.elements.Select(e => new CRevCablePacketPart(e)).ToList();
        }

        public List<CRevCablePacketPart> cablePacketParts { get; }

        /// <summary>
        /// The parts from the part to the switchboard of the packet, both included, each joined to
        /// the next. Throws when the packet has no switchboard, or more than one.
        /// </summary>
        public List<CRevCablePacketPart> getPathToPanelBoard(CRevCablePacketPart part)
        {
            List<CRevCablePacketPart> panels = cablePacketParts.Where(p => p.isElectricalPanel()).ToList();
            if (panels.Count == 0)
                throw new ERevCablePacketInvalidOperationException("Cable packet is not connected to a switchboard", -1, new[] { part.Id64 });
            if (panels.Count > 1)
                throw new ERevCablePacketInvalidOperationException("Cable packet is connected to several switchboards", -1, panels.Select(p => p.Id64));

            var byId = cablePacketParts.ToDictionary(p => p.Id64);
            var previous = new Dictionary<long, long> { { part.Id64, part.Id64 } };
            var queue = new Queue<CRevCablePacketPart>();
            queue.Enqueue(part);
            while (queue.Count > 0)
            {
                CRevCablePacketPart current = queue.Dequeue();
                if (current.Id64 == panels[0].Id64)
                {
                    var path = new List<CRevCablePacketPart>();
                    for (long id = current.Id64; ; id = previous[id])
                    {
                        path.Add(byId[id]);
                        if (id == part.Id64)
                            break;
                    }
                    path.Reverse();
                    return path;
                }
                foreach (CRevConnector neighbour in current.endNeighbours)
                {
                    if (byId.ContainsKey(neighbour.ownerId64) && !previous.ContainsKey(neighbour.ownerId64))
                    {
                        previous[neighbour.ownerId64] = current.Id64;
                        queue.Enqueue(byId[neighbour.ownerId64]);
                    }
                }
            }
            throw new ERevCablePacketInvalidOperationException("Cable packet is not connected to a switchboard", -1, new[] { part.Id64 });
        }

        /// <summary>
        /// Splits the packet (a conduit) at the point nearest to the given one and joins the two
        /// pieces with a union of the family; the union is handed back. Needs an open transaction.
        /// </summary>
        public static bool splitCablePacket(CRevCurveElement packet, XYZ point, string unionFamilyName, ref CRevElement union)
        {
            Document document = packet.element.Document;
            FamilySymbol unionSymbol = ElementIter.FamilySymbol(document, BuiltInCategory.OST_ConduitFitting, unionFamilyName, UnionTypeName);
            Line line = packet.line;
            if (unionSymbol == null || line == null)
            {
                MTrace.WriteLine(MTrace.Error, "Union family " + unionFamilyName + " or the packet's line is missing");
                return false;
            }
            XYZ start = line.GetEndPoint(0);
            XYZ end = line.GetEndPoint(1);
            XYZ splitPoint = line.Project(point).XYZPoint;
            if (splitPoint.IsAlmostEqualTo(start) || splitPoint.IsAlmostEqualTo(end))
                return false;

            // The far end's neighbour moves over to the new piece.
            CRevConnector farEnd = packet.endConnectors.nearestConnector(end);
            CRevConnector farNeighbour = farEnd?.neighbour();
            if (farNeighbour != null)
                farEnd.connector.DisconnectFrom(farNeighbour.connector);

            (packet.element.Location as LocationCurve).Curve = Line.CreateBound(start, splitPoint);
            Conduit newPiece = Conduit.Create(document, packet.element.GetTypeId(), splitPoint, end, packet.element.LevelId);
            double diameter = packet.element.get_Parameter(BuiltInParameter.RBS_CONDUIT_DIAMETER_PARAM)?.AsDouble() ?? 0;
            if (diameter > 0)
                newPiece.get_Parameter(BuiltInParameter.RBS_CONDUIT_DIAMETER_PARAM)?.Set(diameter);
            document.Regenerate();

            var piece = new CRevCurveElement(newPiece);
            if (farNeighbour != null)
                piece.endConnectors.nearestConnector(end).connector.ConnectTo(farNeighbour.connector);

            if (!unionSymbol.IsActive)
                unionSymbol.Activate();
            FamilyInstance unionInstance = document.Create.NewFamilyInstance(splitPoint, unionSymbol, document.GetElement(packet.element.LevelId) as Level, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
            document.Regenerate();
            var revUnion = new CRevElement(unionInstance);
            CRevConnectorSet unionConnectors = revUnion.endConnectors.connectorsByDomain(Domain.DomainCableTrayConduit);
            if (unionConnectors.Count < 2)
            {
                MTrace.WriteLine(MTrace.Error, "Union family " + unionFamilyName + " has fewer than two conduit connectors");
                return false;
            }
            CRevConnector packetEnd = new CRevCurveElement(packet.element).endConnectors.nearestConnector(splitPoint);
            CRevConnector pieceStart = piece.endConnectors.nearestConnector(splitPoint);
            unionConnectors.nearestConnector(start).connector.ConnectTo(packetEnd.connector);
            unionConnectors.nearestConnector(end).connector.ConnectTo(pieceStart.connector);
            union = revUnion;
            return true;
        }

        /// <summary>
        /// Links the device to the union: the union keeps the unique ids of its devices. 0 when the
        /// link can't be kept, 1 when the device was linked already, 2 when the link is new.
        /// </summary>
        public static int createCablePacketLink(Document document, ElementId deviceId, ElementId unionId)
        {
            Element device = document.GetElement(deviceId);
            Element union = document.GetElement(unionId);
            if (device == null || union == null)
                return 0;
            List<string> linked = getLinkedDeviceIds(union);
            if (linked.Contains(device.UniqueId))
                return 1;
            linked.Add(device.UniqueId);
            if (!new CElementParameters(union).setValue(CSharedParamId.arg09ElementCircuitSelectionRuleHidden, string.Join(";", linked)))
                return 0;
            return 2;
        }

        /// <summary>The unique ids of the devices linked to the union.</summary>
        public static List<string> getLinkedDeviceIds(Element union)
        {
            string value = string.Empty;
            CElementParameters.tryGetValue(union, CSharedParamId.arg09ElementCircuitSelectionRuleHidden, ref value);
            return (value ?? string.Empty).Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        /// <summary>
        /// The distance between the two elements along the axes (internal units): the sum of the
        /// differences in x, y and, unless only the horizontal run is asked for, z.
        /// </summary>
        public static double getOrthoDistance(CRevElement from, CRevElement to, bool horizontalOnly)
        {
            XYZ a = position(from);
            XYZ b = position(to);
            if (a == null || b == null)
                return 0;
            double distance = System.Math.Abs(a.X - b.X) + System.Math.Abs(a.Y - b.Y);
            return horizontalOnly ? distance : distance + System.Math.Abs(a.Z - b.Z);
        }

        private static XYZ position(CRevElement element)
        {
            if (element.locationPoint != null)
                return element.locationPoint;
            Curve curve = (element.element.Location as LocationCurve)?.Curve;
            return curve?.Evaluate(0.5, true) ?? element.electricalConnector?.origin;
        }
    }
}
