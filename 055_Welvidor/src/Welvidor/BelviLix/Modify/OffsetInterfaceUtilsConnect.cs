using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Modify
{
    /// <summary>
    /// Reconnecting a moved group: the group is moved, and each moved end is joined to the stationary end it was broken
    /// from, directly where they meet again, else through a new segment of the moved run's type with an elbow at each
    /// segment side.
    /// </summary>
    public partial class OffsetInterfaceUtils
    {
        /// <summary>The default offset: the ends are joined by a segment at right angles to the move (90° elbows).</summary>
        public EVerticalCrossingResult GroupAndConnectMEPSegmentsInTrans(List<Element> movedElements, XYZ moveVec, bool ignoreRevitError)
            => GroupAndConnectMEPSegmentsInTrans(movedElements, moveVec, ignoreRevitError, 90.0);

        /// <summary>
        /// Moves the elements and joins pair list i of moved connectors with pair list i of stationary ones in one
        /// transaction. A stationary segment end is drawn back by |move| / tan(angle) (angle in degrees) so the joining
        /// segment leaves it at that angle; 90° or more keeps it in place.
        /// </summary>
        private EVerticalCrossingResult tryConnectByNoSteps(Dictionary<long, Element> movedElements, List<List<KeyValuePair<Element, int>>> movedEleToConsList,
                                                            List<List<KeyValuePair<long, int>>> otherEleToConsList, XYZ moveVec, double angle)
        {
            using (Transaction trans = new Transaction(m_doc))
            {
                if (trans.Start("Offset") != TransactionStatus.Started)
                    return EVerticalCrossingResult.eUnknown;
                try
                {
                    ElementTransformUtils.MoveElements(m_doc, movedElements.Values.Select(e => e.Id).ToList(), moveVec);
                    m_doc.Regenerate();
                    List<Element> links = new List<Element>();
                    for (int i = 0; i < movedEleToConsList.Count && i < otherEleToConsList.Count; i++)
                    {
                        List<CRevConnector> others = otherEleToConsList[i]
                            .Select(p => getendConnectorOfRevElementById(new CRevElement(m_doc, new ElementId(p.Key)), p.Value))
                            .Where(c => c != null).ToList();
                        foreach (KeyValuePair<Element, int> moved in movedEleToConsList[i])
                        {
                            CRevConnector movedCon = getendConnectorOfRevElementById(new CRevElement(m_doc, moved.Key.Id), moved.Value);
                            if (movedCon == null)
                                continue;
                            CRevConnector otherCon = others.Where(c => !c.isConnected).OrderBy(c => c.origin.DistanceTo(movedCon.origin - moveVec)).FirstOrDefault();
                            if (otherCon == null)
                                continue;
                            Element link = joinMovedEnd(movedCon, otherCon, moveVec, angle);
                            if (link != null)
                                links.Add(link);
                        }
                    }
                    checkAndUpdateNullSystem(links);
                    return trans.Commit() == TransactionStatus.Committed ? EVerticalCrossingResult.eOK : EVerticalCrossingResult.eUnknown;
                }
                catch (Exception)
                {
                    if (trans.GetStatus() == TransactionStatus.Started)
                        trans.RollBack();
                    return EVerticalCrossingResult.eFailedWithOtherException;
                }
            }
        }

        /// <summary>Joins a moved end to a stationary end; gives the new joining segment, if one was drawn.</summary>
        private Element joinMovedEnd(CRevConnector movedCon, CRevConnector otherCon, XYZ moveVec, double angle)
        {
            if (movedCon.origin.IsAlmostEqualTo(otherCon.origin))
            {
                if (movedCon.isReducerNeededWith(otherCon))
                    CRevCurveElement.connectWithTransition(movedCon, otherCon);
                else
                    movedCon.connector.ConnectTo(otherCon.connector);
                return null;
            }

            MEPCurve otherCurve = otherCon.owner as MEPCurve;
            if (otherCurve != null && angle > 0 && angle < 90)
            {
                double back = moveVec.GetLength() / Math.Tan(angle * Math.PI / 180);
                LocationCurve location = (LocationCurve)otherCurve.Location;
                XYZ start = location.Curve.GetEndPoint(0), end = location.Curve.GetEndPoint(1);
                bool atEnd = otherCon.origin.DistanceTo(end) < otherCon.origin.DistanceTo(start);
                XYZ inward = ((atEnd ? start : end) - otherCon.origin).Normalize();
                if (back < location.Curve.Length)
                {
                    XYZ moved = otherCon.origin + inward * back;
                    location.Curve = atEnd ? Line.CreateBound(start, moved) : Line.CreateBound(moved, end);
                    otherCon.moveTo(moved);
                    otherCon.refresh(m_doc);
                }
            }

            MEPCurve typeSource = movedCon.owner as MEPCurve ?? otherCurve;
            if (typeSource == null)
                return null;
            CRevCurveElement link = CRevCurveElement.createNewCurve(m_doc.GetElement(typeSource.GetTypeId()), typeSource.ReferenceLevel?.Id, typeSource.MEPSystem?.GetTypeId(), otherCon.origin, movedCon.origin);
            if (link == null)
                return null;
            link.inheritParameters(new CRevElement(typeSource));
            foreach (CRevConnector side in new[] { otherCon, movedCon })
            {
                CRevConnector linkEnd = link.endConnectors.nearestConnector(side.origin);
                if (side.owner is MEPCurve && !CRevGeomUtils.isParallel(side.direction, linkEnd.direction, 0.1))
                    m_doc.Create.NewElbowFitting(side.connector, linkEnd.connector);
                else
                    side.connector.ConnectTo(linkEnd.connector);
            }
            return link.element;
        }
    }
}
