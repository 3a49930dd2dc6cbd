/*
 * Answers geometric questions about fittings along a connected run by reading connector directions
 * and neighbours. IsDirChangeFitting decides whether one element is a bend or a tap.
 * FindNextDirChangeFitting walks the run from a connector until it reaches such an element.
 * IsSlantedFitting tests whether a fitting turns in a plane that is neither horizontal nor
 * vertical, and IsConnectedToMovedElement matches a connector's neighbouring curve against a list;
 * all are static and share no state.
 */
using Autodesk.Revit.UI;
using ZalroRex.Lib;
using Welvidor.RevitAPI;
using System.Collections.Generic;
using System.Windows;

namespace Welvidor.BelviLix.Features.Common.Utils
{
    public class ChangeSegmentOffsetUtils
    {
        /// <summary>
        /// The cross product of two connector directions is the normal of the plane the fitting
        /// turns in, and the method returns false when that normal is vertical or horizontal.
        /// Example: (1,0,0) and (0,1,1) give (0,-1,1), which is neither, so the fitting counts as
        /// slanted; (1,0,0) and (0,1,0) give (0,0,1), which is vertical, so it does not.
        /// </summary>
        public static bool IsSlantedFitting(CRevDetailedElement fitting)
        {
            Autodesk.Revit.DB.XYZ direction = null;
            if (fitting.isTap())
            {
                CRevConnectorSet connectors = fitting.endConnectors.connectorsByNeighbourType(Autodesk.Revit.DB.ConnectorType.Curve);
                if (connectors?.size > 0)
                {
                    // For a tap, the second direction comes from the curve reached through its
                    // first neighbour of curve type.
                    var connectedTap = connectors.connectorAt(0)?.neighbour()?.owner;

                    if (connectedTap != null)
                    {
                        var connectedCurve = new CRevCurveElement(connectors.connectorAt(0).neighbour().owner);
                        direction = fitting.endConnectors.connectorAt(0).direction.CrossProduct(connectedCurve.endConnectors.connectorAt(0).direction);
                    }
                }
            }
            else if (fitting.endConnectors.size == 2)
            {
                direction = fitting.endConnectors.connectorAt(0).direction.CrossProduct(fitting.endConnectors.connectorAt(1).direction);
            }
            else if (fitting.endConnectors.size > 2)
            {
                // With more than two connectors, the first connector not parallel to connector 0
                // supplies the second direction.
                CRevConnectorSet oppositeConnectors = fitting.endConnectors.nonParallelConnectors(fitting.endConnectors.connectorAt(0).direction);
                if (oppositeConnectors.size > 0)
                {
                    direction = oppositeConnectors.connectorAt(0).direction.CrossProduct(fitting.endConnectors.connectorAt(0).direction);
                }
            }

            // When no direction was found, such as for a tap with no connected curve, the method
            // falls through and reports true.
            if (direction != null)
            {
                bool isVertical = CRevGeomUtils.isVertical(direction);
                bool isHorizontal = CRevGeomUtils.isHorizontal(direction);

                if (isVertical|| isHorizontal) return false;
            }
            return true;
        }
        /// <summary>
        /// Returns the first bend or tap met after conn. It returns null at a dead end with one
        /// non-electrical connector, at a non-fitting element whose connectors are not all
        /// parallel, or where a connector has no neighbour.
        /// </summary>
        public static CRevDetailedElement FindNextDirChangeFitting(CRevConnector conn)
        {
            CRevConnector next = conn.neighbour();
            while (next != null)
            {
                CRevDetailedElement nextFitting = new CRevDetailedElement(next.owner);

                if (IsDirChangeFitting(nextFitting))
                {
                    return nextFitting;
                }

                CRevConnectorSet connectors = nextFitting.endConnectors.connectorsExcludingDomain(Autodesk.Revit.DB.Domain.DomainElectrical);

                if (connectors.size == 1)
                {
                    return null;
                }

                if (!nextFitting.isFitting())
                {
                    CRevConnectorSet connset = connectors.parallelConnectors(connectors.connectorAt(0).direction);
                    if (connset.size != connectors.size)
                    {
                        return null;
                    }
                }

                // Leaving by the connector farthest from the entry point carries the walk on
                // through the element instead of back the way it came.
                CRevConnector farthest = connectors.farthestConnector(next.connector.Origin);
                if (farthest != null)
                {
                    next = farthest.neighbour();
                }
            }
            return null;
        }

        /// <summary>
        /// A tap, or a fitting with any end connector not parallel to connector 0, counts as a
        /// direction change; null input, fewer than two end connectors and non-fitting elements do
        /// not.
        /// </summary>
        public static bool IsDirChangeFitting(CRevDetailedElement elem)
        {
            if (elem == null)
            {
                return false;
            }

            if (elem.endConnectors.size < 2)
            {
                return false;
            }

            if (!elem.isFitting())
            {
                return false;
            }
            //Check for elbow and bend
            CRevConnectorSet parallelConnectors = elem.endConnectors.parallelConnectors(elem.endConnectors.connectorAt(0).direction);
            if (parallelConnectors.size != elem.endConnectors.size || elem.isTap())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each listed element is refreshed before the comparison, so ones no longer valid are
        /// skipped; the result is false for a null connector, no neighbouring curve, or an empty
        /// list.
        /// </summary>
        public static bool IsConnectedToMovedElement(CRevConnector conn, List<CRevDetailedElement> movedElements)
        {
            if (conn == null)
            {
                return false;
            }

            if (conn != null)
            {
                //Check if connected to any of the possibly moved curves
                CRevCurveElement neighbourCurve = CRevCurveElement.neighbourCurve(conn);
                if (neighbourCurve != null)
                {
                    foreach (var movedElement in movedElements)
                    {
                        movedElement.refresh();
                        if (movedElement.isValid && movedElement.Id64 == neighbourCurve.Id64)
                            return true;
                    }
                }
            }

            return false;
        }
    }
}
