// BelviLix element and calculation layer (Welvidor.BelviLix): taking a union out of a cable packet.
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevCurveElement
    {
        /// <summary>
        /// Deletes the union between two pieces of a cable packet and joins the pieces back into
        /// one, which is handed back. False when the union does not join two curves. Needs an open
        /// transaction.
        /// </summary>
        public static bool deleteUnionAndJoinCurves(CRevDetailedElement union, ref CRevCurveElement newCurveElement)
        {
            var pieces = union.endNeighbours.Select(c => c.owner).Where(e => e is MEPCurve).Select(e => new CRevCurveElement(e)).ToList();
            if (pieces.Count != 2)
                return false;
            CRevCurveElement kept = pieces[0];
            CRevCurveElement removed = pieces[1];
            XYZ unionPoint = union.locationPoint ?? union.endConnectors.connectorAt(0).origin;
            XYZ keptFar = kept.endConnectors.farthestConnector(unionPoint).origin;
            CRevConnector removedFar = removed.endConnectors.farthestConnector(unionPoint);
            CRevConnector farNeighbour = removedFar.neighbour();
            XYZ removedFarPoint = removedFar.origin;
            if (farNeighbour != null)
                removedFar.connector.DisconnectFrom(farNeighbour.connector);

            Document document = union.element.Document;
            document.Delete(union.element.Id);
            document.Delete(removed.element.Id);
            (kept.element.Location as LocationCurve).Curve = Line.CreateBound(keptFar, removedFarPoint);
            document.Regenerate();
            newCurveElement = new CRevCurveElement(kept.element);
            if (farNeighbour != null)
                newCurveElement.endConnectors.nearestConnector(removedFarPoint).connector.ConnectTo(farNeighbour.connector);
            return true;
        }
    }
}
