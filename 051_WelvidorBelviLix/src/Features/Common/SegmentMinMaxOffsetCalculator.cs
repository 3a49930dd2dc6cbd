/*
 * Works out how far a run of duct or pipe may be raised or lowered, as a pair of level-relative
 * millimetre heights, plus a second pair for the case where a fitting's attached segment keeps its
 * length. CalculateMinMaxOffset starts both pairs at the unbounded constants and narrows them in
 * two stages. First GetHorizontalTapsMinMaxOffset handles taps on sloped mains. Then each
 * connected non-horizontal connector gets its limits from GetFixedSegmentLengthOffsets and
 * GetMinMaxOffset. Both of those lean on the small geometry helpers below them and on the shared
 * networkParts field. CalculateAirTerminalCollarMinAndMaxOffset narrows the same four values by
 * reference from air terminal collar data, working in level-relative millimetres like the main
 * method's results.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Features.Common.Utils;
using Welvidor.BelviLix.Interop.Utils;

namespace Welvidor.BelviLix.Features.Common
{
    /// <summary>
    /// Holds one network description and turns it into offset limits; it has no other state, so one
    /// instance can be asked repeatedly while the network is unchanged.
    /// </summary>
    public class SegmentMinMaxOffsetCalculator
    {
        /// <summary>
        /// The network passed here supplies the start element, the horizontal, non-horizontal and
        /// moved element sets and the collar terminals that every method reads.
        /// </summary>
        public SegmentMinMaxOffsetCalculator(ChangeSegmentOffsetElements network)
        {
            networkParts = network;
        }

        /// <summary>
        /// Fills min/max (general limits) and fixedMin/fixedMax (limits from the
        /// fixed-segment-length calculation) as level-relative whole millimetres; a side that
        /// nothing constrained stays near the ±999999999 sentinels, shifted by the level elevation.
        /// The only return statement returns true.
        /// </summary>
        public bool CalculateMinMaxOffset(out double min, out double max, out double fixedMin,
          out double fixedMax)
        {
            // The using block disposes the trace scope however the method exits, including by
            // exception.
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // Starting from the sentinels lets every later "if smaller/larger" test narrow the
                // range; the first real limit always wins against them.
                min = AbsoluteMinOffset;
                max = AbsoluteMaxOffset;
                fixedMin = AbsoluteMinOffset;
                fixedMax = AbsoluteMaxOffset;

                CRevElement startElement = networkParts.StartElement;
                Level level = null;
                // In 3D, section and elevation views the start element's own level is the
                // reference; in any other view type the active view's generating level is used, so
                // results are relative to the level the user is working in.
                if (startElement.ApiElement.Document.ActiveView.ViewType == ViewType.ThreeD ||
                    startElement.ApiElement.Document.ActiveView.ViewType == ViewType.Section ||
                    startElement.ApiElement.Document.ActiveView.ViewType == ViewType.Elevation)
                {
                    level = startElement.level;
                }
                else
                {
                    level = startElement.ApiElement.Document.ActiveView.GenLevel;
                }

                // Absolute height of the start element's first non-electrical end connector, in
                // millimetres. It is the fallback when a connector cannot move: both limits of a
                // pair are collapsed to it, which allows no offset change.
                double startElementZ = startElement.endConnectors.connectorsExcludingDomain(Domain.DomainElectrical).connectorAt(0).connector.Origin.Z;
                double startElementZmm = UnitUtils.ConvertFromInternalUnits(startElementZ, UnitTypeId.Millimeters);

                // Taps on sloped mains are applied before the loop, so the per-connector limits
                // below can only tighten what they set, except where a connector is pinned.
                GetHorizontalTapsMinMaxOffset(ref min, ref max, ref fixedMin, ref fixedMax);

                // Every connector of every non-horizontal element that points off the horizontal
                // contributes its own limits; the final range is their intersection.
                foreach (CRevDetailedElement nonHorElem in networkParts.NonHorizontalElements)
                {
                    CRevConnectorSet nonHorConnSet = nonHorElem.endConnectors.connectorsExcludingDomain
                      (Domain.DomainElectrical).nonHorizontalConnectors();

                    foreach (CRevConnector nonHorConn in nonHorConnSet)
                    {
                        // An open connector drags nothing with it, so it sets no limit.
                        if (nonHorConn.connector.IsConnected == false)
                            continue;
                        // A tap whose non-horizontal connector joins a curve-type connector is
                        // skipped, so that connection adds no limit here.
                        if (nonHorElem.isTap())
                        {
                            CRevConnector connectedConn = nonHorConn.neighbour();
                            if (connectedConn.connector.ConnectorType == ConnectorType.Curve)
                                continue;
                        }

                        double fixedMaxOffset = 0;
                        double fixedMinOffset = 0;
                        // Floor on the upper limit and ceiling on the lower one keep the rounded
                        // range inside the computed one, e.g. fixedMaxOffset 2500.7 gives 2500 and
                        // fixedMinOffset 1200.2 gives 1201.
                        bool isFittingMoveable = GetFixedSegmentLengthOffsets(nonHorConn, out fixedMaxOffset, out fixedMinOffset);
                        if (isFittingMoveable)
                        {
                            if (fixedMaxOffset < fixedMax)
                                fixedMax = Math.Floor(fixedMaxOffset);
                            if (fixedMinOffset > fixedMin)
                                fixedMin = Math.Ceiling(fixedMinOffset);
                        }
                        else
                        {
                            // A false result means the fixed-length case cannot move. The pair is
                            // overwritten with the start height, discarding earlier narrowing;
                            // later connectors may still change it.
                            fixedMin = startElementZmm;
                            fixedMax = startElementZmm;
                        }

                        // Straight fittings get their own general limits; for slanted fittings the
                        // general range is only clipped to the fixed range.
                        if (ChangeSegmentOffsetUtils.IsSlantedFitting(nonHorElem) == false)
                        {
                            double maxOffset = 0;
                            double minOffset = 0;
                            bool isPipeMoveable = GetMinMaxOffset(nonHorConn, out maxOffset, out minOffset);
                            if (isPipeMoveable)
                            {
                                if (maxOffset < max)
                                    max = Math.Floor(maxOffset);
                                if (minOffset > min)
                                    min = Math.Ceiling(minOffset);
                            }
                            else
                            {
                                // Pinned like the fixed pair above: a connector whose limits
                                // cannot be worked out stops the general range from moving.
                                min = startElementZmm;
                                max = startElementZmm;
                            }
                        }
                        else
                        {
                            // For a slanted fitting the general range may never be wider than the
                            // fixed one, so each side takes the tighter value.
                            if (fixedMin > min)
                                min = fixedMin;
                            if (fixedMax < max)
                                max = fixedMax;
                        }
                    }
                }

                // All limits so far are absolute Z in millimetres; subtracting the level's project
                // elevation makes them offsets from that level. For example, an absolute minimum
                // of 3500 with the level at 3000 gives 500.
                double levelElevation_mm = UnitUtils.ConvertFromInternalUnits(level.ProjectElevation, UnitTypeId.Millimeters);
                min = min - levelElevation_mm;
                max = max - levelElevation_mm;
                // Rounding to whole millimetres; values already floored or ceiled are unchanged,
                // but the pinned start height and the level shift may carry fractions.
                min = Math.Round(min, 0);
                max = Math.Round(max, 0);

                fixedMin = fixedMin - levelElevation_mm;
                fixedMax = fixedMax - levelElevation_mm;
                fixedMin = Math.Round(fixedMin, 0);
                fixedMax = Math.Round(fixedMax, 0);

                return true;
            }
        }

        /// <summary>
        /// Narrows all four limits by reference so that every valid collar-adjustable terminal can
        /// still reach its new height within its collar length range. It only raises lower limits
        /// and only lowers upper limits, and both pairs are narrowed with the same values.
        /// </summary>
        public void CalculateAirTerminalCollarMinAndMaxOffset(ref double min, ref double max, ref double fixedMin, ref double fixedMax)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                List<Tuple<CRevDetailedElement, CRevConnector, double>> collarMinMaxList =
                    new List<Tuple<CRevDetailedElement, CRevConnector, double>>();
                foreach (var terminal in networkParts.CollarChangeableTerminal)
                {
                    // The terminal is refreshed and checked for validity before its parameters and
                    // connectors are read, and invalid ones are skipped.
                    terminal.refresh();
                    if (terminal.isValid == false)
                        continue;
                    double collarLength = 0;
                    // The current collar length, read from the instance's "Collar_Length"
                    // parameter and converted from internal units to millimetres.
                    terminal.Parameters.tryGetValue("Collar_Length", out collarLength);
                    collarLength = UnitUtils.ConvertFromInternalUnits(collarLength, UnitTypeId.Millimeters);
                    // The terminal's first HVAC end connector gives the height the collar hangs
                    // from.
                    var connector = terminal.endConnectors.connectorsByDomain(Domain.DomainHvac).connectorAt(0);
                    double terminalZ = 0.0;
                    // Connector height above the terminal's level in millimetres; with no level it
                    // stays 0, so the limits below reduce to the collar offsets alone.
                    if (terminal.level != null)
                    {
                        terminalZ = UnitUtils.ConvertFromInternalUnits(connector.connector.Origin.Z - terminal.level.ProjectElevation, UnitTypeId.Millimeters);
                    }
                    double length = 0;
                    double lowOffset = 0;
                    double highOffset = 0;
                    // The type's collar data fills highOffset and lowOffset, which bound how far
                    // the collar can be changed.
                    CRevUtil.getCollarLengthData((FamilySymbol)terminal.TypeElement, ref length, ref highOffset, ref lowOffset);
                    // Offsets are taken relative to the current collar length. With lowOffset 50,
                    // highOffset 300 and collar 100: minOffset is -50 and maxOffset 200.
                    double minOffset = lowOffset - collarLength;
                    double maxOffset = highOffset - collarLength;
                    // Continuing that example with terminalZ 2700, min1 becomes ceil(2900) = 2900;
                    // it raises min and fixedMin when they are lower.
                    double min1 = Math.Ceiling(maxOffset + terminalZ);
                    if (min1 > min)
                    {
                        min = Math.Round(min1, 0);
                    }
                    if (min1 > fixedMin)
                    {
                        fixedMin = Math.Round(min1, 0);
                    }
                    // In the same example max1 is floor(2650) = 2650, which lowers max and
                    // fixedMax when they are higher.
                    double max1 = Math.Floor(minOffset + terminalZ);
                    if (max1 < max)
                    {
                        max = Math.Round(max1, 0);
                    }
                    if (max1 < fixedMax)
                    {
                        fixedMax = Math.Round(max1, 0);
                    }

                }
            }
        }

        /// <summary>
        /// Returns, in millimetres, how much a fitting on a non-horizontal connector will shift
        /// with the moved element: the Z of a reference connector minus the Z of the farthest
        /// connector reached. If no reference connector is found it returns 0.
        /// </summary>
        private double GetNonHorizontalFittingOffset(CRevConnector nonHorizontalConn)
        {
            //Offset is calculated as the height difference of the current fitting position
            //and the nearest non-horizontal connector of a fitting connected to the moved element.
            using (new MTraceFunc(MethodInfo.GetCurrentMethod()))
            {
                // Wraps the connector's owner so that the tap and connector queries below can be
                // used on it.
                CRevDetailedElement nonHorElement = new CRevDetailedElement(nonHorizontalConn.owner);
                double projectZOffset = 0; //Offset in Revit coordinate system
                CRevConnector farthestConnector = nonHorizontalConn;
                //If this is a rigid duct or pipe also the neighbour can change offset.
                CRevConnector nHorNeighbour = nonHorizontalConn.neighbour(CRevNeighbourFlags.ANY_ELEMENT);
                // When a neighbour exists, its connector replaces the fitting's own as the far end
                // of the height difference.
                if(nHorNeighbour != null)
                    farthestConnector = nHorNeighbour;

                CRevConnector curveFitConnector = null;
                // For a tap the reference is the first end connector of its main curve; for other
                // fittings it is the connector attached to a moved element.
                if (nonHorElement.isTap())
                {
                    CRevCurveElement tapMainCurve = CRevCurveElement.tapMainCurve(nonHorElement);
                    if (tapMainCurve != null)
                        curveFitConnector = tapMainCurve.endConnectors.connectorAt(0);
                }
                else
                {
                    curveFitConnector = FindConnectorConnectedToMovedElement(nonHorElement);
                }

                if (curveFitConnector != null)
                {
                    // Positive when the reference is higher; for example, a reference at 10 ft and
                    // a far connector at 9 ft give 1 ft, returned as 304.8 mm.
                    projectZOffset = curveFitConnector.connector.Origin.Z - farthestConnector.connector.Origin.Z;
                }
                return UnitUtils.ConvertFromInternalUnits(projectZOffset, UnitTypeId.Millimeters);
            }

        }

        /// <summary>
        /// For a flexible duct or pipe only the connector's own end bounds the move. The limit is
        /// the point 3 mm back along the reversed connector direction. It returns false, leaving
        /// both sentinels, when the owner is not a flex curve.
        /// </summary>
        private bool GetFlexCurveOffsets(CRevConnector nonHorizontalConn, out double maxOffset_mm, out double minOffset_mm)
        {
            maxOffset_mm = AbsoluteMaxOffset;
            minOffset_mm = AbsoluteMinOffset;
            CRevDetailedElement nonHorElement = new CRevDetailedElement(nonHorizontalConn.owner);
            if (nonHorElement.isFlexCurve())
            {
                // Negating the direction moves the point back into the flex element, keeping 3 mm
                // of it.
                XYZ moveDir = nonHorizontalConn.direction.Negate();
                //Move duct/pipe connector with 3mm.
                XYZ movedPt = CRevGeomUtils.move(nonHorizontalConn.connector.Origin, moveDir, UnitUtils.ConvertToInternalUnits(3, UnitTypeId.Millimeters));
                double connZoffset = UnitUtils.ConvertFromInternalUnits(movedPt.Z, UnitTypeId.Millimeters);
                // An upward-facing connector caps the maximum, any other caps the minimum. For
                // example, a straight-up connector at 3000 mm gives a maximum of 2997.
                if (nonHorizontalConn.direction.Z > 0)
                    maxOffset_mm = connZoffset;
                else
                    minOffset_mm = connZoffset;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Limits for the case where the curve attached at nonHorizontalConn keeps its length.
        /// Every false return means "cannot move", which the caller turns into a range pinned at
        /// the start height. On success both outputs are set and ordered so that min ≤ max.
        /// </summary>
        private bool GetFixedSegmentLengthOffsets(CRevConnector nonHorizontalConn, out double maxOffset_mm, out double minOffset_mm)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {

                maxOffset_mm = AbsoluteMaxOffset;
                minOffset_mm = AbsoluteMinOffset;

                CRevDetailedElement nonHorElement = new CRevDetailedElement(nonHorizontalConn.owner);
                // Flexible elements use the simpler 3 mm end rule and skip the rest of the
                // analysis.
                if (nonHorElement.isFlexCurve())
                {
                    return GetFlexCurveOffsets(nonHorizontalConn, out maxOffset_mm, out minOffset_mm);
                }

                // movedCurve is the duct or pipe attached at the non-horizontal connector; without
                // one there is nothing to keep at fixed length.
                CRevCurveElement movedCurve = CRevCurveElement.neighbourCurve(nonHorizontalConn);
                if (movedCurve == null)
                    return false;


                // The moved curve's end farthest from the fitting is where the next direction
                // change is searched for.
                CRevConnector movedCurveOtherEnd = movedCurve.endConnectors.farthestConnector(nonHorizontalConn.connector.Origin);
                CRevCurveElement dirChangeConnectedCurve = null;
                CRevDetailedElement secondFitting = null;
                // If the connector itself is vertical (tolerance 0.5), the moved curve is the one
                // whose direction change limits the move. Otherwise the curve leaving the next
                // direction-change fitting takes that role.
                if (CRevGeomUtils.isVertical(nonHorizontalConn.direction, 0.5))
                {
                    dirChangeConnectedCurve = movedCurve;
                }
                else
                {
                    secondFitting = ChangeSegmentOffsetUtils.FindNextDirChangeFitting(movedCurveOtherEnd);
                    // A missing, slanted, or multi-branch second fitting (more than 3 end
                    // connectors with more than 2 sideways ones) makes the fixed-length case
                    // unsolvable, so the method reports "not moveable".
                    if (secondFitting == null)
                        return false;
                    if (ChangeSegmentOffsetUtils.IsSlantedFitting(secondFitting))
                        return false;
                    if (secondFitting.endConnectors.size > 3 &&
                      secondFitting.endConnectors.sidewaysConnectors().size > 2)
                        return false;
                    // The second fitting's connector farthest from the moved curve leads to the
                    // curve beyond it, which is the one whose geometry sets the limit.
                    CRevConnector curveConnectedToMovedFitting = secondFitting.endConnectors.farthestConnector(movedCurveOtherEnd.connector.Origin);
                    dirChangeConnectedCurve = CRevCurveElement.neighbourCurve(curveConnectedToMovedFitting);

                }

                if(!CRevGeomUtils.isVertical(nonHorizontalConn.direction, 0.5))
                {
                    // For non-vertical connectors, a chain of non-direction-change elements
                    // hanging off the moved curve's far end also makes the move unsupported.
                    if (IsTooManyMovingParts(movedCurveOtherEnd))
                        return false;
                }

                if (dirChangeConnectedCurve == null)
                    return false;
                // A flexible curve beyond the direction change gives no fixed geometry to measure
                // against.
                if(dirChangeConnectedCurve.isFlexCurve())
                    return false;

                // The end of the direction-change curve nearest the moved curve's far end, and its
                // opposite end, are the two references for all distances below.
                CRevConnector dirChangeConnectedCurveOtherEnd = dirChangeConnectedCurve.endConnectors.nearestConnector(movedCurveOtherEnd.connector.Origin);
                if (dirChangeConnectedCurveOtherEnd == null)
                    return false;
                CRevConnector dirChangeCurveMovedEnd = dirChangeConnectedCurve.endConnectors.farthestConnector(movedCurveOtherEnd.connector.Origin);

                // How far the fitting itself shifts; added to the vertical-curve limits and to the
                // maximum in the sloped case.
                double fittingOffset = GetNonHorizontalFittingOffset(nonHorizontalConn);

                double minOffset = AbsoluteMinOffset;
                double maxOffset = AbsoluteMaxOffset;
                // A vertical direction-change curve limits the move along Z directly: the bound is
                // a point 3 mm inside that curve, plus a vertical distance.
                if (CRevGeomUtils.isVertical(dirChangeConnectedCurve.direction, 0.5))
                {
                    XYZ moveDir = null;
                    double offsetDist = 0;
                    // Same curve: the point is 3 mm in from the moved curve's far end, and the
                    // fitting shift is the added distance.
                    if (movedCurve.Id64 == dirChangeConnectedCurve.Id64)
                    {
                        moveDir = CRevGeomUtils.move(movedCurveOtherEnd.connector.Origin, movedCurveOtherEnd.direction.Negate(), UnitUtils.ConvertToInternalUnits(3, UnitTypeId.Millimeters));
                        offsetDist = fittingOffset;
                    }
                    else
                    {
                        // Different curve: the point is 3 mm in from the direction-change curve's
                        // far end. The added distance is the vertical gap between that curve's
                        // near end and the tap main curve's first end or the fitting's farthest
                        // horizontal connector.
                        moveDir = CRevGeomUtils.move(dirChangeCurveMovedEnd.connector.Origin, dirChangeCurveMovedEnd.direction.Negate(), UnitUtils.ConvertToInternalUnits(3, UnitTypeId.Millimeters));

                        CRevConnector tapNonHorConn = null;
                        if (nonHorElement.isTap())
                        {
                            CRevCurveElement tapMainCurve = CRevCurveElement.tapMainCurve(nonHorElement);
                            if (tapMainCurve != null)
                                tapNonHorConn = tapMainCurve.endConnectors.connectorAt(0);
                        }
                        else
                        {
                            tapNonHorConn = nonHorElement.endConnectors.horizontalConnectors().farthestConnector(nonHorizontalConn.connector.Origin);
                        }
                        if (tapNonHorConn != null)
                        {
                            // The gap is taken as an absolute value, so the order of the two
                            // heights does not matter.
                            offsetDist = Math.Abs(dirChangeConnectedCurveOtherEnd.connector.Origin.Z - tapNonHorConn.connector.Origin.Z);
                            offsetDist = UnitUtils.ConvertFromInternalUnits(offsetDist, UnitTypeId.Millimeters);
                        }
                    }
                    double moveDirOffset_mm = UnitUtils.ConvertFromInternalUnits(moveDir.Z, UnitTypeId.Millimeters);
                    // For example, a point at 4000 mm and a gap of 150 give 4150, which becomes
                    // the maximum if the moved curve's far end faces up and the minimum otherwise.
                    double substractedOffset_mm = moveDirOffset_mm + offsetDist;

                    if (movedCurveOtherEnd.direction.Z > 0)
                    {
                        maxOffset = substractedOffset_mm;
                    }
                    else
                    {
                        minOffset = substractedOffset_mm;
                    }
                }
                else
                {
                    XYZ verticalDir = null;
                    // (d × Z) × Z gives the reversed horizontal part of d, e.g. d = (0.6, 0, 0.8)
                    // gives (0, -0.6, 0) and then (-0.6, 0, 0). A straight vertical connector
                    // yields zero length, and the method returns false.
                    XYZ crossDir1 = nonHorizontalConn.direction.CrossProduct(XYZ.BasisZ);
                    if (crossDir1.IsZeroLength() == false)
                    {
                        verticalDir = crossDir1.CrossProduct(XYZ.BasisZ);
                    }
                    if (verticalDir == null || verticalDir.IsZeroLength())
                        return false;

                    CRevDetailedElement fitting = new CRevDetailedElement(nonHorizontalConn.owner);
                    // Without a connector attached to a moved element there is no moved end to
                    // measure from.
                    CRevConnector movedFittingConnector = FindConnectorConnectedToMovedElement(fitting);
                    if (movedFittingConnector == null)
                        return false;
                    // When the two directions are not parallel, they must differ by at least 90°.
                    // Here the angle is measured against the reversed moved-fitting direction, so
                    // smaller angles give "not moveable".
                    if (!CRevGeomUtils.areParallel(dirChangeConnectedCurveOtherEnd.direction, movedFittingConnector.direction, 0.5))
                    {
                        double angle = dirChangeConnectedCurveOtherEnd.direction.AngleTo(movedFittingConnector.direction.Negate());
                        if (angle < Math.PI / 2)
                            return false;
                    }

                    CRevCurveElement curveConnectedToMovedFitting = CRevCurveElement.neighbourCurve(movedFittingConnector);

                    bool isOverlapping = false;
                    // The point where the moved curve meets the curve at the moved fitting is the
                    // pivot from which the minimum is measured in both branches below.
                    XYZ dirChangedCurveIntesectionWithMovedCurve = movedCurve.intersectionWith(curveConnectedToMovedFitting, ref isOverlapping);
                    // A non-elbow second fitting, such as a tee or tap, has a branch curve that
                    // the moved run must clear. That branch limits the minimum.
                    if(secondFitting != null && secondFitting.isElbow() == false)
                    {
                        CRevConnector secondFittingMinOffsetConnector = MinOffsetConnector(secondFitting, nonHorizontalConn);
                        if (secondFittingMinOffsetConnector != null)
                        {
                            CRevCurveElement secondCurve = new CRevCurveElement(secondFittingMinOffsetConnector.owner);
                            isOverlapping = false;
                            // Where the branch curve, if extended, meets the moved curve;
                            // distances along the moved curve are measured from here.
                            XYZ secondCurveIntercept = secondCurve.intersectionWith(movedCurve, ref isOverlapping);
                            Line nonHorConnLine = Line.CreateUnbound(nonHorizontalConn.connector.Origin, nonHorizontalConn.direction);
                            CRevConnector secondCurveOtherConnector = secondCurve.endConnectors.farthestConnector(secondFittingMinOffsetConnector.connector.Origin);
                            XYZ secondFittingConnectedCurveOtherEnd = secondFittingMinOffsetConnector.connector.Origin;
                            // When the branch curve has curve-type connectors, the one nearest a
                            // point 0.1 mm from the intercept replaces the branch end as the
                            // clearance reference.
                            if(secondCurve.curveConnectors.size > 0)
                            {
                                XYZ pt = CRevGeomUtils.move(secondCurveIntercept, secondFittingMinOffsetConnector.direction, UnitUtils.ConvertToInternalUnits(0.1, UnitTypeId.Millimeters));
                                CRevConnector curveConn = secondCurve.curveConnectors.nearestConnector(pt, secondCurveOtherConnector.direction.Negate());
                                if(curveConn != null)
                                {
                                    secondFittingConnectedCurveOtherEnd = curveConn.connector.Origin;
                                }
                            }
                            // The reference is pulled back 3 mm, and two candidate intercepts on
                            // the direction-change line are formed. When both exist, the one
                            // nearer the branch intercept is used.
                            XYZ movedPt = CRevGeomUtils.move(secondFittingConnectedCurveOtherEnd, secondFittingMinOffsetConnector.direction.Negate(), UnitUtils.ConvertToInternalUnits(3, UnitTypeId.Millimeters));
                            XYZ intercept = CRevGeomUtils.getIntersection(movedPt, movedFittingConnector.direction, dirChangeConnectedCurve.unboundLine);
                            XYZ intercept2 = CRevGeomUtils.getIntersection(dirChangedCurveIntesectionWithMovedCurve, movedFittingConnector.direction, dirChangeConnectedCurve.unboundLine);
                            XYZ clostestIntercept = null;
                            if (intercept != null && intercept2 != null)
                            {
                                if (intercept.DistanceTo(secondCurveIntercept) < intercept2.DistanceTo(secondCurveIntercept))
                                    clostestIntercept = intercept;
                                else
                                    clostestIntercept = intercept2;
                            }
                            if (clostestIntercept != null)
                            {
                                XYZ sameLevelIntercept = CRevGeomUtils.getIntersection(clostestIntercept, secondFittingMinOffsetConnector.direction, nonHorConnLine);
                                // dist is the vertical-plane distance from the chosen intercept to
                                // the connector's line; dist2 is its distance from the branch
                                // intercept along the run.
                                double dist = UnitUtils.ConvertFromInternalUnits(sameLevelIntercept.DistanceTo(clostestIntercept), UnitTypeId.Millimeters);
                                double dist2 = UnitUtils.ConvertFromInternalUnits(clostestIntercept.DistanceTo(secondCurveIntercept), UnitTypeId.Millimeters);
                                // The clearance starts at 3 mm and grows by the fitting's own
                                // extent: for a tap, a length projected onto the branch curve;
                                // otherwise, the distance from the nearest parallel connector to
                                // the intercept.
                                double secondFittingCurveDist1 = 3;
                                if (secondFitting.isTap())
                                {
                                    double secondFittingCurveDist = UnitUtils.ConvertFromInternalUnits(dirChangedCurveIntesectionWithMovedCurve.DistanceTo(secondCurveIntercept), UnitTypeId.Millimeters);
                                    double dist4 = (secondFittingCurveDist - movedCurve.length_mm + 3);

                                    CRevConnector curFittingConn = secondFitting.endConnectors.farthestConnector(secondCurveIntercept);
                                    if (curFittingConn != null)
                                    {
                                        XYZ pt1 = CRevGeomUtils.move(secondCurveIntercept, curFittingConn.direction, UnitUtils.ConvertToInternalUnits(dist4, UnitTypeId.Millimeters));
                                        XYZ projPt = secondCurve.projectOf(pt1);
                                        if (projPt != null)
                                        {
                                            secondFittingCurveDist1 += UnitUtils.ConvertFromInternalUnits(projPt.DistanceTo(secondCurveIntercept), UnitTypeId.Millimeters);
                                        }
                                    }
                                    
                                }
                                else
                                {
                                    CRevConnector parallelConnector = secondFitting.endConnectors.parallelConnectors(secondCurve.direction)?.nearestConnector(secondFittingMinOffsetConnector.connector.Origin);
                                    if(parallelConnector != null)
                                    {
                                        secondFittingCurveDist1 += UnitUtils.ConvertFromInternalUnits(parallelConnector.connector.Origin.DistanceTo(secondCurveIntercept), UnitTypeId.Millimeters);
                                    }
                                }

                                // The clearance is scaled onto dist by similar triangles. For
                                // example, dist 400, dist2 800 and clearance 103 give dist3 = 400
                                // - 103 × 0.5 = 348.5.
                                double dist3 = dist - secondFittingCurveDist1 * dist / dist2;

                                // dist3 is applied below or above the pivot height depending on
                                // whether the chosen intercept lies below it.
                                if (clostestIntercept.Z < dirChangedCurveIntesectionWithMovedCurve.Z)
                                {
                                    minOffset = UnitUtils.ConvertFromInternalUnits(dirChangedCurveIntesectionWithMovedCurve.Z, UnitTypeId.Millimeters) - dist3;
                                }
                                else
                                {
                                    minOffset = UnitUtils.ConvertFromInternalUnits(dirChangedCurveIntesectionWithMovedCurve.Z, UnitTypeId.Millimeters) + dist3;
                                }
                            }
                        }
                    }
                    else
                    {
                        // An elbow, or no second fitting, limits the minimum by the moved curve's
                        // own length. The pivot is projected horizontally onto the line through
                        // the direction-change curve's far end.
                        Line movedCurveFittingLine = Line.CreateUnbound(dirChangeCurveMovedEnd.connector.Origin, dirChangeCurveMovedEnd.direction.Negate());
                        XYZ sameLevelIntercept = CRevGeomUtils.getIntersection(dirChangedCurveIntesectionWithMovedCurve, verticalDir, movedCurveFittingLine);
                        if (sameLevelIntercept != null)
                        {
                            XYZ dirChangeConnProjPt = movedCurve.intersectionWith(dirChangeConnectedCurve, ref isOverlapping);
                            double dist = 0;
                            if (dirChangeConnProjPt != null && dirChangedCurveIntesectionWithMovedCurve != null)
                            {
                                dist = UnitUtils.ConvertFromInternalUnits(dirChangeConnProjPt.DistanceTo(dirChangedCurveIntesectionWithMovedCurve), UnitTypeId.Millimeters);
                            }
                            // Same similar-triangle scaling. For example, dist 1000 and length 900
                            // give dist3 103; with dist2 500, dist1 = 500 - 103 × 500 / 1000 =
                            // 448.5.
                            double dist3 = dist - movedCurve.length_mm + 3;
                            double dist2 = UnitUtils.ConvertFromInternalUnits(sameLevelIntercept.DistanceTo(dirChangedCurveIntesectionWithMovedCurve), UnitTypeId.Millimeters);
                            double dist1 = dist2 - (dist3 * dist2 / dist);
                            if (sameLevelIntercept.Z < dirChangedCurveIntesectionWithMovedCurve.Z)
                            {
                                minOffset = UnitUtils.ConvertFromInternalUnits(dirChangedCurveIntesectionWithMovedCurve.Z, UnitTypeId.Millimeters) - dist1;
                            }
                            else
                            {
                                minOffset = UnitUtils.ConvertFromInternalUnits(dirChangedCurveIntesectionWithMovedCurve.Z, UnitTypeId.Millimeters) + dist1;
                            }
                        }
                    }

                    // The maximum starts from the direction-change curve's far end, offset by
                    // vector1, the vector from its near end to the moved curve's far end.
                    XYZ movedFittingConnOrigin = dirChangeCurveMovedEnd.connector.Origin;
                    XYZ vector1 = movedCurveOtherEnd.connector.Origin - dirChangeConnectedCurveOtherEnd.connector.Origin;
                    // Behind a tap the start point moves to the curve connector on the
                    // direction-change curve nearest the curve intersection, and vector1 is taken
                    // from that intersection instead.
                    if(secondFitting != null && secondFitting.isTap())
                    {
                        CRevConnector secondFittingMinOffsetConnector = MinOffsetConnector(secondFitting, nonHorizontalConn);
                        if (secondFittingMinOffsetConnector != null)
                        {
                            bool isOverlap = false;
                            XYZ curveIntersection = dirChangeConnectedCurve.intersectionWith(movedCurve, ref isOverlap);
                            XYZ pt = CRevGeomUtils.move(curveIntersection, secondFittingMinOffsetConnector.direction.Negate(), UnitUtils.ConvertToInternalUnits(0.1, UnitTypeId.Millimeters));
                            CRevConnector conn = dirChangeConnectedCurve.curveConnectors.nearestConnector(pt, secondFittingMinOffsetConnector.direction.Negate());
                            if(conn != null)
                            {
                                movedFittingConnOrigin = conn.connector.Origin;
                            }
                            vector1 = movedCurveOtherEnd.connector.Origin - curveIntersection;
                        }
                    }
                    else
                    {
                        //For other (not Taps) if there is an overlap detection 
                        CRevConnector conn = dirChangeConnectedCurve.curveConnectors.nearestConnector(movedCurveOtherEnd.connector.Origin);
                        if (conn != null)
                        {
                            double dist = movedFittingConnOrigin.DistanceTo(conn.connector.Origin);
                            // Otherwise the start shifts along the near-end direction by the
                            // distance to the direction-change curve's nearest curve connector.
                            movedFittingConnOrigin = CRevGeomUtils.move(movedFittingConnOrigin, dirChangeConnectedCurveOtherEnd.direction, dist);
                        }
                    }
                    // A further 3 mm of clearance, then vector1 carries the point over to where
                    // the moved curve's far end would sit.
                    movedFittingConnOrigin = CRevGeomUtils.move(movedFittingConnOrigin, dirChangeConnectedCurveOtherEnd.direction, UnitUtils.ConvertToInternalUnits(3, UnitTypeId.Millimeters));
                    XYZ adjacentCurveConnorigin = movedFittingConnOrigin.Add(vector1);
                    Line nonHorConnLine2 = Line.CreateUnbound(adjacentCurveConnorigin, nonHorizontalConn.direction.Negate());

                    CRevConnector maxOffsetReferenceConnector = movedCurve.endConnectors.nearestConnector(nonHorizontalConn.connector.Origin);
                    // The line from that point along the reversed connector direction is hit
                    // horizontally from the moved curve's end nearest the fitting. The hit height
                    // plus the fitting shift becomes the maximum.
                    XYZ maxRefPlaneIntercept = CRevGeomUtils.getIntersection(maxOffsetReferenceConnector.connector.Origin, verticalDir, nonHorConnLine2);
                    if (maxRefPlaneIntercept != null)
                    {
                        maxOffset = UnitUtils.ConvertFromInternalUnits(maxRefPlaneIntercept.Z, UnitTypeId.Millimeters) + fittingOffset;
                    }
                }

                // The two branches can produce the bounds in either order, so they are swapped
                // when needed to keep min ≤ max for the caller's comparisons.
                if (minOffset > maxOffset)
                {
                    maxOffset_mm = minOffset;
                    minOffset_mm = maxOffset;
                }
                else
                {
                    maxOffset_mm = maxOffset;
                    minOffset_mm = minOffset;
                }

                // If the fitting meets the moved element through a horizontal connector (tolerance
                // 3), both limits shift by the start element's height minus that connector's
                // height. For example, 3000 and 2800 add 200.
                CRevConnector horizontalFitDir = FindConnectorConnectedToMovedElement(new CRevDetailedElement(nonHorizontalConn.owner));
                if (horizontalFitDir != null && CRevGeomUtils.isHorizontal(horizontalFitDir.direction, 3))
                {
                    //Move min/max based on moved elbow offset from the curve (curve is not changed)
                    double curveOffset = UnitUtils.ConvertFromInternalUnits(networkParts.StartElement.endConnectors.
                      connectorsExcludingDomain(Domain.DomainElectrical).connectorAt(0).connector.Origin.Z, UnitTypeId.Millimeters);
                    double movedFittingOffset = UnitUtils.ConvertFromInternalUnits(horizontalFitDir.connector.Origin.Z,
                      UnitTypeId.Millimeters);
                    double diff = curveOffset - movedFittingOffset;
                    maxOffset_mm += diff;
                    minOffset_mm += diff;
                }

                // Reached only after every rejection above was passed, so true means the
                // fixed-length limits are meaningful.
                return true;
            }
        }

        /// <summary>
        /// General limits for one non-horizontal connector. One side comes from the curve attached
        /// at that connector, with 3 mm clearance. The other side comes from the horizontal curve
        /// on the fitting's far side when the geometry is not a plain vertical riser. False means
        /// "not moveable" to the caller.
        /// </summary>
        private bool GetMinMaxOffset(CRevConnector nonHorizontalConn, out double maxOffset_mm, out double minOffset_mm)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                maxOffset_mm = AbsoluteMaxOffset;
                minOffset_mm = AbsoluteMinOffset;
                CRevDetailedElement nonHorElement = new CRevDetailedElement(nonHorizontalConn.owner);

                if (nonHorElement.isFlexCurve())
                {
                    // Flexible elements use only the 3 mm end rule.
                    return GetFlexCurveOffsets(nonHorizontalConn, out maxOffset_mm, out minOffset_mm);
                }

                CRevConnector curveFitConn = null;
                if (nonHorElement.isTap())
                {
                    // The fitting's far side: for a tap, any end connector farthest from the
                    // non-horizontal one; otherwise, only horizontal connectors are considered.
                    curveFitConn = nonHorElement.endConnectors.farthestConnector(nonHorizontalConn.connector.Origin);
                }
                else
                {
                    curveFitConn = nonHorElement.endConnectors.horizontalConnectors().farthestConnector(nonHorizontalConn.connector.Origin);
                }
                if (curveFitConn == null)
                    return false;

                // Both the horizontal curve and the curve on the non-horizontal connector must
                // exist, or there is nothing to measure.
                CRevCurveElement horizontalCurve = CRevCurveElement.neighbourCurve(curveFitConn);
                if (horizontalCurve == null)
                    return false;

                CRevCurveElement nonHorCurve = CRevCurveElement.neighbourCurve(nonHorizontalConn);
                if (nonHorCurve == null)
                    return false;

                // May be null, for example for elbows; the branches that need it check for that.
                CRevConnector minOffsetResultConnector = MinOffsetConnector(nonHorElement, nonHorizontalConn);

                CRevConnector movedCurveFarConnector = nonHorCurve.endConnectors.farthestConnector(nonHorizontalConn.connector.Origin);
                // The far end of the non-horizontal curve, pulled 3 mm back inside, plus the
                // fitting's own shift. For example, a far end at 4000 mm facing up and a shift of
                // 200 give 3997 + 200 = 4197.
                XYZ refFittingMovedPt = CRevGeomUtils.move(movedCurveFarConnector.connector.Origin,
                  movedCurveFarConnector.direction.Negate(),
                  UnitUtils.ConvertToInternalUnits(3, UnitTypeId.Millimeters));
                double fixedMinOffsetZ = UnitUtils.ConvertFromInternalUnits(refFittingMovedPt.Z, UnitTypeId.Millimeters);
                double nonHorFittingMoveOffset = GetNonHorizontalFittingOffset(nonHorizontalConn);
                double fixedOffsetZ = fixedMinOffsetZ + nonHorFittingMoveOffset;

                if (nonHorElement.isElbow() == false && minOffsetResultConnector != null)
                {
                    // AngleTo returns radians from 0 to π. Its tangent turns the usable length of
                    // the branch curve into the height that length allows.
                    double maxElbowOffset = minOffsetResultConnector.direction.AngleTo(nonHorizontalConn.direction);
                    CRevCurveElement curve = new CRevCurveElement(minOffsetResultConnector.owner);
                    CRevConnector curveConn = null;
                    if (nonHorElement.isTap())
                    {
                        CRevConnector trunkConnector = nonHorElement.endConnectors.farthestConnector(nonHorizontalConn.connector.Origin);
                        curveConn = trunkConnector.neighbour();
                    }
                    else
                    {
                        curveConn = curve.endConnectors.farthestConnector(minOffsetResultConnector.connector.Origin);
                    }

                    if (curveConn != null)
                    {
                        CRevConnector nextCurveConn = curve.nextConnector(curveConn, minOffsetResultConnector.direction);
                        // Usable length between two consecutive connectors on the branch curve,
                        // less 3 mm. For example, 503 mm at 45° allows 500 × tan 45° = 500 above
                        // the curve's first connector.
                        double lenghtMoved = UnitUtils.ConvertFromInternalUnits(nextCurveConn.connector.Origin.DistanceTo(curveConn.connector.Origin), UnitTypeId.Millimeters) - 3;
                        double onlyOffsetAmount = Math.Tan(maxElbowOffset) * lenghtMoved;
                        double movedFittingOffset = UnitUtils.ConvertFromInternalUnits(curve.endConnectors.connectorAt(0).connector.Origin.Z, UnitTypeId.Millimeters) + onlyOffsetAmount;
                        // Only a lower value replaces fixedOffsetZ, so the tighter of the riser
                        // and branch limits is kept.
                        if (movedFittingOffset < fixedOffsetZ)
                        {
                            fixedOffsetZ = movedFittingOffset;
                        }
                    }

                }
                // An upward-facing far end makes the value a maximum, any other direction a
                // minimum; the opposite side is filled by the block below.
                bool isOverlap = movedCurveFarConnector.direction.Z > 0;


                if (isOverlap)
                {
                    maxOffset_mm = fixedOffsetZ;
                }
                else
                {
                    minOffset_mm = fixedOffsetZ;
                }

                // A plain vertical, non-slanted connector perpendicular to the far-side connector
                // (tolerance 1) skips this block, leaving the opposite side at its sentinel.
                if (!CRevGeomUtils.isVertical(nonHorizontalConn.direction)
                    || ChangeSegmentOffsetUtils.IsSlantedFitting(nonHorElement)
                    || !CRevGeomUtils.isPerpendicular(nonHorizontalConn.direction, curveFitConn.direction, 1))
                {
                    // The horizontal curve's end nearest the fitting, pushed 3 mm along the
                    // fitting's far connector direction. For a tap, the intersection of the two
                    // curves is used instead.
                    CRevConnector horizontalCurveOtherEnd = horizontalCurve.endConnectors.nearestConnector(curveFitConn.connector.Origin);
                    XYZ adjacentConnOrigin = CRevGeomUtils.move(horizontalCurveOtherEnd.connector.Origin, curveFitConn.direction,
                      UnitUtils.ConvertToInternalUnits(3, UnitTypeId.Millimeters));
                    if (nonHorElement.isTap())
                    {
                        bool isOverlapping = false;
                        adjacentConnOrigin = horizontalCurve.intersectionWith(nonHorCurve, ref isOverlapping);
                    }
                    Line nonHorConnLine = Line.CreateUnbound(adjacentConnOrigin, nonHorizontalConn.direction.Negate());


                    //* Move Min / Max limit point to the element connected to the non-horizontal element final point.

                    CRevConnector maxOffsetFarConnector = horizontalCurve.endConnectors.farthestConnector(curveFitConn.connector.Origin);
                    if (maxOffsetFarConnector == null)
                        return false;
                    XYZ maxOffsetFarConnectorDir = maxOffsetFarConnector.direction;
                    CRevDetailedElement secondFitting = ChangeSegmentOffsetUtils.FindNextDirChangeFitting(maxOffsetFarConnector);

                    // For a tap, a tap sitting on the horizontal curve next along the reversed
                    // min-offset direction replaces that fitting.
                    if (nonHorElement.isTap())
                    {
                        nonHorConnLine = Line.CreateUnbound(adjacentConnOrigin, nonHorizontalConn.direction.Negate());
                        CRevConnector horizontalCurveSecondFitConn = curveFitConn.neighbour();
                        if (minOffsetResultConnector != null)
                        {
                            CRevConnector actualMinOffsetConn = horizontalCurve.nextConnector(horizontalCurveSecondFitConn, minOffsetResultConnector.direction.Negate());
                            if (actualMinOffsetConn != null && actualMinOffsetConn.connector.ConnectorType == ConnectorType.Curve)
                            {
                                CRevDetailedElement tmpSecondFitting = new CRevDetailedElement(actualMinOffsetConn.neighbour().owner);
                                if (tmpSecondFitting.isTap())
                                {
                                    secondFitting = tmpSecondFitting;
                                }
                            }
                        }
                    }

                    CRevConnector secondFittingFirstConnector = null;

                    // The reference connector on that fitting: for a tap, the first whose
                    // neighbour is an end connector; otherwise, the first not parallel to the
                    // connector facing the horizontal curve. An empty set returns false.
                    if (secondFitting != null && secondFitting.isTap())
                    {
                        secondFittingFirstConnector = secondFitting.endConnectors.connectorsByNeighbourType(ConnectorType.End).connectorAt(0);
                    }
                    else if(secondFitting != null)
                    {
                        CRevConnector secondFittingConnector = secondFitting.endConnectors.nearestConnector(maxOffsetFarConnector.connector.Origin);
                        CRevConnectorSet otherConnectors = (secondFitting.endConnectors.nonParallelConnectors(secondFittingConnector.direction));
                        if (otherConnectors.size == 0)
                            return false;
                        secondFittingFirstConnector = otherConnectors.connectorAt(0);
                        if (secondFittingFirstConnector == null)
                            return false;
                    }
                    
                    // When both fittings can move together, the cutting direction becomes (n × s)
                    // × s, perpendicular to s in the plane of n and s. For example, n = Z and s =
                    // X give (0, 1, 0) and then (0, 0, -1).
                    if (secondFittingFirstConnector != null &&
                      IsBothFittingMoveable(horizontalCurve, nonHorizontalConn, secondFittingFirstConnector))
                    {
                        XYZ crossDir = nonHorizontalConn.direction.CrossProduct(secondFittingFirstConnector.direction);
                        if (crossDir == null || crossDir.IsZeroLength())
                            return false;
                        XYZ crossDir2 = crossDir.CrossProduct(secondFittingFirstConnector.direction);
                        if (crossDir2 == null || crossDir2.IsZeroLength())
                            return false;
                        maxOffsetFarConnectorDir = crossDir2;
                    }

                    // For a tap the reference is the fitting's own neighbour connector, and the
                    // search runs against the min-offset direction. Otherwise it runs inward from
                    // the horizontal curve's near end.
                    CRevConnector refConnector = horizontalCurveOtherEnd;
                    XYZ vector2Dir = horizontalCurveOtherEnd.direction.Negate();
                    if (nonHorElement.isTap())
                    {
                        refConnector = curveFitConn.neighbour();
                        if (minOffsetResultConnector != null)
                        {
                            vector2Dir = minOffsetResultConnector.direction.Negate();
                        }
                    }
                    CRevConnector horizontalCurveMovedConn = horizontalCurve.nextConnector(refConnector, vector2Dir);
                    XYZ horizontalCurveMovedOrigin = horizontalCurveMovedConn?.connector.Origin;
                    // The next connector along the horizontal curve is projected onto the
                    // connector line. Its height fills the side not set earlier: the minimum when
                    // the far end faced up, otherwise the maximum.
                    XYZ horizontalRefPlaneIntercept = CRevGeomUtils.getIntersection(horizontalCurveMovedOrigin, maxOffsetFarConnectorDir, nonHorConnLine);
                    if (horizontalRefPlaneIntercept != null)
                    {
                        if (isOverlap)
                            minOffset_mm = UnitUtils.ConvertFromInternalUnits(horizontalRefPlaneIntercept.Z, UnitTypeId.Millimeters);
                        else
                            maxOffset_mm = UnitUtils.ConvertFromInternalUnits(horizontalRefPlaneIntercept.Z, UnitTypeId.Millimeters);
                    }
                }

                // Same correction as at the end of GetFixedSegmentLengthOffsets: the limits follow
                // the start element's height when the fitting joins the moved element
                // horizontally.
                CRevConnector horizontalFitDir = FindConnectorConnectedToMovedElement(new CRevDetailedElement(nonHorizontalConn.owner));
                if (horizontalFitDir != null && CRevGeomUtils.isHorizontal(horizontalFitDir.direction, 3))
                {
                    //Move min/max based on moved elbow offset from the curve (curve is not changed)
                    double curveOffset = UnitUtils.ConvertFromInternalUnits(networkParts.StartElement.endConnectors.
                      connectorsExcludingDomain(Domain.DomainElectrical).connectorAt(0).connector.Origin.Z, UnitTypeId.Millimeters);
                    double movedFittingOffset = UnitUtils.ConvertFromInternalUnits(horizontalFitDir.connector.Origin.Z,
                      UnitTypeId.Millimeters);
                    double diff = curveOffset - movedFittingOffset;
                    maxOffset_mm += diff;
                    minOffset_mm += diff;
                }

                return true;

            }
        }

        /// <summary>
        /// Returns the connector that marks the end of a fitting's branch, which must stay clear of
        /// the move, or null. Elbows have no branch. For a tap it is the first end connector of its
        /// main curve; otherwise, the far end of the curve on a branch connector.
        /// </summary>
        private CRevConnector MinOffsetConnector(CRevDetailedElement movedFitting, CRevConnector nonHorConn)
        {
            using (new MTraceFunc(MethodInfo.GetCurrentMethod()))
            {
                XYZ moveDir = nonHorConn.direction;
                // The move direction faces out of the fitting that owns the connector and is
                // reversed, so "opposite" is judged the same way for either fitting.
                if (movedFitting.Id64 == nonHorConn.ownerId64)
                    moveDir = nonHorConn.direction.Negate();

                if (movedFitting.isElbow())
                    return null;
                else if (movedFitting.isTap())
                {
                    CRevCurveElement trunkElement = CRevCurveElement.tapMainCurve(movedFitting);
                    foreach (CRevConnector trunkConnector in trunkElement.endConnectors)
                    {
                        double connAngle = UnitUtils.ConvertFromInternalUnits(trunkConnector.direction.AngleTo(moveDir), UnitTypeId.Degrees);
                        // More than 91° means the connector points back against the move, with 1°
                        // of margin. For example, a connector at 180° qualifies and one at 90°
                        // does not.
                        if (connAngle > 91)
                            return trunkConnector;
                    }
                }
                else
                {
                    // Parallel connectors are excluded first; the first qualifying connector that
                    // has a curve attached decides the result.
                    foreach (CRevConnector conn in movedFitting.endConnectors.nonParallelConnectors(moveDir))
                    {
                        double connAngle = UnitUtils.ConvertFromInternalUnits(conn.direction.AngleTo(moveDir), UnitTypeId.Degrees);
                        if (connAngle > 91)
                        {
                            CRevCurveElement curveConnected = CRevCurveElement.neighbourCurve(conn);
                            if (curveConnected != null)
                                return curveConnected.endConnectors.farthestConnector(conn.connector.Origin);
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// True only when both connector points lie on the same side of the plane through the
        /// curve's first end, with the curve normal as plane normal, each more than 0.1 mm away,
        /// and both are less than 0.1 mm, including any negative value, from the plane whose normal
        /// is direction × normal.
        /// </summary>
        private bool IsBothFittingMoveable(CRevCurveElement movedCurve, CRevConnector fittingConn1, CRevConnector fittingConn2)
        {
            using (new MTraceFunc(MethodInfo.GetCurrentMethod()))
            {
                XYZ curveOtherAxis = movedCurve.direction.CrossProduct(movedCurve.normal);
                Plane movedCurvePlane = Plane.CreateByNormalAndOrigin(movedCurve.normal, movedCurve.endConnectors.connectorAt(0).connector.Origin);
                Plane curveOtherAxisPlane = Plane.CreateByNormalAndOrigin(curveOtherAxis, movedCurve.endConnectors.connectorAt(0).connector.Origin);

                double distance1 = UnitUtils.ConvertFromInternalUnits(CRevGeomUtils.signedDistanceTo(movedCurvePlane, fittingConn1.connector.Origin), UnitTypeId.Millimeters);
                double distance2 = UnitUtils.ConvertFromInternalUnits(CRevGeomUtils.signedDistanceTo(movedCurvePlane, fittingConn2.connector.Origin), UnitTypeId.Millimeters);
                double distance3 = UnitUtils.ConvertFromInternalUnits(CRevGeomUtils.signedDistanceTo(curveOtherAxisPlane, fittingConn1.connector.Origin), UnitTypeId.Millimeters);
                double distance4 = UnitUtils.ConvertFromInternalUnits(CRevGeomUtils.signedDistanceTo(curveOtherAxisPlane, fittingConn2.connector.Origin), UnitTypeId.Millimeters);

                bool isSameSign = false;
                // Points within 0.1 mm of the plane, on either side, count as neither side, so a
                // connector lying in the plane gives false.
                if ((distance1 > 0.1 && distance2 > 0.1) || (distance1 < -0.1 && distance2 < -0.1))
                {
                    isSameSign = true;
                }

                bool isOtherVertical = false;
                if ((distance3 < 0.1 && distance4 < 0.1))
                {
                    isOtherVertical = true;
                }

                if (isOtherVertical)
                {
                    if (isSameSign)
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Walks from the connector's neighbour through reducers and flanges. It returns true at
        /// the first other element that is neither a direction-change fitting nor a
        /// single-connector end. A direction change, an end or a broken chain gives false.
        /// </summary>
        private bool IsTooManyMovingParts(CRevConnector conn)
        {
            using (new MTraceFunc(MethodInfo.GetCurrentMethod()))
            {
                CRevConnector neighbour = conn.neighbour();
                while (neighbour != null)
                {
                    CRevDetailedElement neighbourEl = new CRevDetailedElement(neighbour.owner);
                    if (ChangeSegmentOffsetUtils.IsDirChangeFitting(neighbourEl))
                        return false;

                    if (neighbourEl.endConnectors.connectorsExcludingDomain
                      (Domain.DomainElectrical).size == 1)
                        return false;

                    // Reducers and flanges are passed through via their connector farthest from
                    // the entry point, continuing with that connector's neighbour.
                    if (neighbourEl.isReducer() == false && neighbourEl.isFlange() == false)
                        return true;
                    CRevConnector exitConn = neighbourEl.endConnectors.connectorsExcludingDomain(Domain.DomainElectrical).farthestConnector(neighbour.connector.Origin);
                    if (exitConn != null)
                        neighbour = exitConn.neighbour();
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the first connected end connector, in enumeration order, that is joined to one
        /// of the network's moved elements, or null if there is none.
        /// </summary>
        private CRevConnector FindConnectorConnectedToMovedElement(CRevDetailedElement fitting)
        {
            foreach (CRevConnector conn in fitting.endConnectors)
            {
                if (conn.connector.IsConnected &&
                  ChangeSegmentOffsetUtils.IsConnectedToMovedElement(conn, networkParts.MovedElements))
                {
                    return conn;
                }
            }
            return null;
        }

        /// <summary>
        /// For each tap among the horizontal elements whose main curve is sloped, the move must
        /// stay 3 mm inside the main curve's neighbouring connectors. Both the general and the
        /// fixed pairs are narrowed by the same values.
        /// </summary>
        private void GetHorizontalTapsMinMaxOffset(ref double min, ref double max, ref double fixedMin, ref double fixedMax)
        {
            foreach (var horElement in networkParts.HorizontalElements)
            {
                if (horElement.isTap())
                {
                    CRevCurveElement horElementMainCurve = CRevCurveElement.tapMainCurve(horElement);
                    if (horElementMainCurve != null && horElementMainCurve.isHorizontal() == false)
                    {
                        // Only connectors whose neighbour is a curve-type connector are used,
                        // which are where the tap sits on its main curve.
                        CRevConnectorSet conns = horElement.endConnectors.connectorsByNeighbourType
                           (ConnectorType.Curve);
                        foreach (var conn in conns)
                        {
                            XYZ dir = horElementMainCurve.endConnectors.connectorAt(0).direction;
                            // The main curve's first end direction is flipped when its Z is below
                            // 0.001, so that otherConn is looked up along a direction that
                            // normally points up.
                            if (dir.Z < 0.001)
                                dir = dir.Negate();

                            CRevConnector otherConn = horElementMainCurve.nextConnector(conn, dir);
                            if (otherConn != null)
                            {
                                CRevConnector otherConn1 = horElementMainCurve.nextConnector(conn, dir.Negate());
                                if (otherConn1 != null)
                                {
                                    // For example, neighbours at 4000 and 2500 mm give a cap of
                                    // 3997 on max and fixedMax and a floor of 2503 on min and
                                    // fixedMin, after floor and ceiling.
                                    double zval = UnitUtils.ConvertFromInternalUnits(otherConn.connector.Origin.Z, UnitTypeId.Millimeters) - 3;
                                    double zval1 = UnitUtils.ConvertFromInternalUnits(otherConn1.connector.Origin.Z, UnitTypeId.Millimeters) + 3;
                                    double min1 = zval;
                                    double max1 = zval1;
                                    // Each bound is only tightened, never widened, so the order in
                                    // which taps are visited does not change the result.
                                    if (zval < fixedMax)
                                    {
                                        fixedMax = Math.Floor(zval);
                                    }

                                    if (zval1 > fixedMin)
                                    {
                                        fixedMin = Math.Ceiling(zval1);
                                    }

                                    if (min1 < max)
                                    {
                                        max = Math.Floor(min1);
                                    }

                                    if (max1 > min)
                                    {
                                        min = Math.Ceiling(max1);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sentinels meaning "no limit"; any real height is tighter. A side left at this value
        /// reaches the caller as a huge number shifted by the level elevation.
        /// </summary>
        private const double AbsoluteMaxOffset = 999999999.0;
        private const double AbsoluteMinOffset = -999999999.0;

        /// <summary>
        /// Set once by the constructor and only read afterwards; every limit calculation takes its
        /// elements and start height from it.
        /// </summary>
        private ChangeSegmentOffsetElements networkParts;
    }
}
