/*
 * Sets a new offset on a group of moved curves and taps relative to a reference level, then
 * rebuilds the connections around them. ChangeSegmentOffset is the single entry point. It first
 * disconnects direction-change fittings and sideways curves and captures collar and tap data while
 * the old geometry still exists. It then writes the offsets and regenerates, and finally snaps
 * flex curves, taps, collars, fittings and sideways curves back into place. The helpers pass
 * captured connector tuples from the early steps to the late ones, so their call order matters.
 * The two flags are set on each call and read by the helpers.
 */
namespace Welvidor.BelviLix.Features.Common
{
  using System;
  using System.Collections.Generic;
  using System.Reflection;
  using Autodesk.Revit.DB;
  using Welvidor.BelviLix.Common.Element;
  using Welvidor.BelviLix.Features.Common.Utils;
  using Welvidor.BelviLix.Interop.Utils;

  public class SegmentOffsetChanger
  {
    /// <summary>
    /// Taken from the start element in the constructor. It is used for Regenerate and for
    /// refreshing stale connectors after elements change.
    /// </summary>
    private Document document;
    private ChangeSegmentOffsetElements networkParts;
    private bool adjustTerminalCollar;
    /// <summary>
    /// Both flags are assigned at the start of every ChangeSegmentOffset call, before any helper
    /// reads them.
    /// </summary>
    private bool useFixedSegmentLength;

    /// <summary>
    /// network.StartElement and its ApiElement must be non-null, because the document is read from
    /// them immediately.
    /// </summary>
    public SegmentOffsetChanger(ChangeSegmentOffsetElements network)
    {
      this.networkParts = network;
      this.document = network.StartElement.ApiElement.Document;
    }

    /// <summary>
    /// offset_mm is the target offset in millimetres, applied to the start element's height. Other
    /// moved elements keep their height relative to the start element and are corrected for level
    /// differences.
    /// </summary>
    public void ChangeSegmentOffset(double offset_mm, Level referenceLevel, bool keepSegmentLengthSame, bool adjustTerminalCollarLength)
    {
      using (new MTraceFunc(MethodInfo.GetCurrentMethod()))
      {
        this.adjustTerminalCollar = adjustTerminalCollarLength;
        this.useFixedSegmentLength = keepSegmentLengthSame;

        // Runs before any offset is written, because the fitting-to-moved-element neighbours can
        // only be found while those connections still exist.
        var fittingsToMove = DisconnectFittingsFromMovedElement();

        var disconnectedConnectors = DisconnectSidewaysCurves();

        List<Tuple<CRevDetailedElement, CRevConnector, double>> collarData = null;

        if (this.adjustTerminalCollar)
        {
          // Collar data is computed from the terminals' current heights, so it must be read before
          // the moved elements change.
          collarData = this.GetCollarData(offset_mm);
        }

        List<Tuple<CRevElement, double, XYZ>> tapOffsetDiff = null;
        if (this.useFixedSegmentLength)
        {
          // Records the curve-to-fitting offset differences before the move, so MoveTaps can
          // restore them afterwards.
          tapOffsetDiff = this.GetTapData();
        }

        this.networkParts.StartElement.refresh();
        var startElement = this.networkParts.StartElement;
        // The reference height is the Z of the start element's first non-piping end connector, in
        // millimetres, and every moved element is measured against it.
        var referenceHeightOffsetMM = UnitUtils.ConvertFromInternalUnits(startElement.endConnectors.connectorsExcludingDomain(Domain.DomainPiping).connectorAt(0).connector.Origin.Z, UnitTypeId.Millimeters);

        foreach (var element in this.networkParts.MovedElements)
        {
          element.refresh();
          if (!element.isValid)
          {
            continue;
          }

          // Only rigid curves and taps get a new offset here. Flex curves are skipped and follow
          // their neighbours later in AdjustFlexCurves.
          if (!element.isCurve() && !element.isTap())
          {
            continue;
          }

          if (element.isFlexCurve())
          {
            continue;
          }

          double levelDifferenceMM = 0;
          if (element.level.Id != referenceLevel.Id)
          {
            // Converts the offset to the element's own level. For example, a reference level at
            // 3000 mm and an element level at 0 give +3000.
            levelDifferenceMM = UnitUtils.ConvertFromInternalUnits(referenceLevel.ProjectElevation - element.level.ProjectElevation, UnitTypeId.Millimeters);
          }

          var elementHeightMM = UnitUtils.ConvertFromInternalUnits(element.endConnectors.connectorsExcludingDomain(Domain.DomainPiping).connectorAt(0).connector.Origin.Z, UnitTypeId.Millimeters);
          // For example, an element connector at Z 2650 mm and a start connector at 2500 mm give
          // 150. With offset 2800 and the level difference of 3000, the written value is 5950.
          var elementHeightDiff = elementHeightMM - referenceHeightOffsetMM;

          if (element.isCurve())
          {
            element.Parameters.setValue(BuiltInParameter.RBS_OFFSET_PARAM, offset_mm + levelDifferenceMM + elementHeightDiff, UnitTypeId.Millimeters);
          }
          else if (element.isTap())
          {
            CRevCurveElement mainCurve = CRevCurveElement.tapMainCurve(element);

            // A tap is raised only when its main curve is horizontal. Taps on sloped or vertical
            // mains keep their elevation.
            if (mainCurve != null && mainCurve.isHorizontal())
            {
              element.Parameters.setValue(BuiltInParameter.INSTANCE_ELEVATION_PARAM, offset_mm + levelDifferenceMM + elementHeightDiff, UnitTypeId.Millimeters);
            }
          }
        }

        // Regenerates so the new offsets are in the geometry before the flex curve ends are
        // snapped to their neighbours' connector origins.
        this.document.Regenerate();

        this.AdjustFlexCurves();

        if (this.useFixedSegmentLength && tapOffsetDiff != null)
        {
          this.MoveTaps(tapOffsetDiff);
        }

        // A second regeneration makes tap moves visible before collar lengths change and
        // connectors are reattached.
        this.document.Regenerate();

        if (this.adjustTerminalCollar)
        {
          this.AdjustCollarLength(collarData);
        }

        // Fittings are reattached before the sideways curves are adjusted, because
        // AdjustSidewaysCurves looks for direction-change fittings and their connected curves.
        this.ConnectAndMoveFittings(fittingsToMove);

        this.AdjustSidewaysCurves(disconnectedConnectors);
      }
    }

    /// <summary>
    /// Scans each moved element that is a curve for connectors of type Curve whose neighbour is a
    /// fitting with an attached curve. For each one it records the fitting, the curve offset minus
    /// the fitting elevation, and the neighbour connector's origin. The values stay in whatever
    /// units tryGetValue returns, which MoveTaps treats as internal units.
    /// </summary>
    private List<Tuple<CRevElement, double, XYZ>> GetTapData()
    {
      using (new MTraceFunc(MethodInfo.GetCurrentMethod()))
      {
        var tapOffsetDiff = new List<Tuple<CRevElement, double, XYZ>>();

        foreach (var element in this.networkParts.MovedElements)
        {
          var e = element.ApiElement;
          var detailedElement = CRevElementFactory.instance.createDetailedElement(e);

          if (detailedElement.isCurve())
          {
            var curve = (CRevCurveElement)detailedElement;
            foreach (var crevConn in curve.connectors)
            {
              if (crevConn.connector.ConnectorType == ConnectorType.Curve)
              {
                var neighbour = crevConn.neighbour();
                if (neighbour != null)
                {
                  var neighbourElement = new CRevElement(neighbour.owner);
                  if (neighbourElement.isFitting())
                  {
                    CRevCurveElement neighbourCurve = CRevCurveElement.neighbourCurve(neighbour);
                    if (neighbourCurve != null)
                    {
                      double fittingHeight = 0;
                      neighbourElement.Parameters.tryGetValue(BuiltInParameter.INSTANCE_ELEVATION_PARAM, ref fittingHeight);

                      double curveHeight = 0;
                      neighbourCurve.Parameters.tryGetValue(BuiltInParameter.RBS_OFFSET_PARAM, ref curveHeight);

                      double diff = curveHeight - fittingHeight;
                      tapOffsetDiff.Add(Tuple.Create(neighbourElement, diff, neighbour.connector.Origin));
                    }
                  }
                }
              }
            }
          }
        }

        return tapOffsetDiff;
      }
    }

    /// <summary>
    /// Each fitting recorded by GetTapData is refreshed, and its first end connector whose
    /// neighbour is a curve connector is moved back to the recorded X and Y while keeping its
    /// current Z. Fittings with no such connector are skipped.
    /// </summary>
    private void MoveTaps(List<Tuple<CRevElement, double, XYZ>> tapOffsetDiff)
    {
      using (new MTraceFunc(MethodInfo.GetCurrentMethod()))
      {
        foreach (var item in tapOffsetDiff)
        {
          var fitting = item.Item1;
          fitting.refresh();

          var connectors = fitting.endConnectors.connectorsByNeighbourType(ConnectorType.Curve);
          CRevConnector fittingConnector = null;
          if (connectors?.size > 0)
          {
            fittingConnector = connectors.connectorAt(0);
          }

          if (fittingConnector != null)
          {
            var neighbourCurve = CRevCurveElement.neighbourCurve(fittingConnector);

            double fittingHeight = 0;
            fitting.Parameters.tryGetValue(BuiltInParameter.INSTANCE_ELEVATION_PARAM, ref fittingHeight);

            double curveHeight = 0;
            // neighbourCurve comes from the fitting connector found above and is used without a
            // null check.
            neighbourCurve.Parameters.tryGetValue(BuiltInParameter.RBS_OFFSET_PARAM, ref curveHeight);

            double diff = curveHeight - fittingHeight;

            var xyz = new XYZ(item.Item3.X, item.Item3.Y, fittingConnector.connector.Origin.Z);
            fittingConnector.moveTo(xyz);

            // The elevation is corrected only when the curve-to-fitting difference drifted by more
            // than 1 mm. For example, a recorded 100 mm that is now 250 mm raises the fitting by
            // 150 mm.
            var abs = Math.Abs(diff - item.Item2);
            if (abs > UnitUtils.ConvertToInternalUnits(1, UnitTypeId.Millimeters))
            {
              var d = diff - item.Item2;
              fittingHeight += d;
              // fittingHeight is in internal units until here, and setValue expects millimetres.
              fittingHeight = UnitUtils.ConvertFromInternalUnits(fittingHeight, UnitTypeId.Millimeters);
              fitting.Parameters.setValue(BuiltInParameter.INSTANCE_ELEVATION_PARAM, fittingHeight, UnitTypeId.Millimeters);
            }
          }
        }
      }
    }

    /// <summary>
    /// For each end of every sideways curve, finds the next direction-change fitting, skipping taps
    /// and slanted fittings. Every fitting connector attached to a moved element is disconnected,
    /// and the pair (fitting connector, former neighbour) is returned for ConnectAndMoveFittings.
    /// </summary>
    private List<Tuple<CRevConnector, CRevConnector>> DisconnectFittingsFromMovedElement()
    {
      using (new MTraceFunc(MethodInfo.GetCurrentMethod()))
      {
        var connectedFittingConnectors = new List<Tuple<CRevConnector, CRevConnector>>();

        foreach (var element in networkParts.SidewaysCurves)
        {
          element.refreshOnDemand();
          foreach (CRevConnector conn in element.endConnectors)
          {
            // Find the next direction change fitting
            var fitting = ChangeSegmentOffsetUtils.FindNextDirChangeFitting(conn);
            if (fitting == null || fitting.isTap() || ChangeSegmentOffsetUtils.IsSlantedFitting(fitting))
            {
              continue;
            }

            // Go through the fitting connectors
            foreach (CRevConnector fittingConn in fitting.endConnectors)
            {
              if (ChangeSegmentOffsetUtils.IsConnectedToMovedElement(fittingConn, networkParts.MovedElements))
              {
                // The neighbour must be read before disconnect, because afterwards the connection
                // no longer exists.
                var fittingNeighbourConn = fittingConn.neighbour();
                if (fittingNeighbourConn != null)
                {
                  // Disconnect the fitting connector
                  connectedFittingConnectors.Add(Tuple.Create(fittingConn, fittingNeighbourConn));
                  fittingConn.disconnect();
                }
              }
            }
          }
        }

        return connectedFittingConnectors;
      }
    }

    /// <summary>
    /// Tuple items are read in reverse. Item2, the moved element's connector, becomes fittingConn,
    /// and Item1, the fitting's connector, becomes fittingNeighbourConn. The fitting side is moved
    /// onto the moved element's connector and then connected.
    /// </summary>
    private void ConnectAndMoveFittings(List<Tuple<CRevConnector, CRevConnector>> disconnectedFittings)
    {
      using (new MTraceFunc(MethodInfo.GetCurrentMethod()))
      {
        foreach (var fittingPair in disconnectedFittings)
        {
          var fittingConn = fittingPair.Item2;
          var fittingNeighbourConn = fittingPair.Item1;

          // Both connectors are refreshed against the document, because the elements changed since
          // they were captured.
          fittingConn.refresh(this.document);
          fittingNeighbourConn.refresh(this.document);

          if (fittingConn != null && fittingConn.isValid && fittingNeighbourConn != null && fittingNeighbourConn.isValid)
          {
            fittingNeighbourConn.moveTo(fittingConn.connector.Origin);
            fittingNeighbourConn.connector.ConnectTo(fittingConn.connector);
          }
        }
      }
    }

    /// <summary>
    /// For each sideways curve, records end connectors 0 and 1 with their neighbours as (end1,
    /// neighbour1, end2, neighbour2), with null where an end or neighbour is absent. The
    /// connections are then cut from the neighbour side. AdjustSidewaysCurves consumes this list.
    /// </summary>
    private List<Tuple<CRevConnector, CRevConnector, CRevConnector, CRevConnector>> DisconnectSidewaysCurves()
    {
      using (new MTraceFunc(MethodInfo.GetCurrentMethod()))
      {
        var sidewaysCurves = new List<Tuple<CRevConnector, CRevConnector, CRevConnector, CRevConnector>>();
        foreach (var curve in this.networkParts.SidewaysCurves)
        {
          curve.refresh();

          CRevConnector ownerConn1 = null;
          CRevConnector ownerConn1NeighbourConn = null;

          CRevConnector ownerConn2 = null;
          CRevConnector ownerConn2NeighbourConn = null;

          ownerConn1 = curve.endConnectors.connectorAt(0);
          if (ownerConn1 != null)
          {
            ownerConn1NeighbourConn = ownerConn1.neighbour();
          }

          ownerConn2 = curve.endConnectors.connectorAt(1);
          if (ownerConn2 != null)
          {
            ownerConn2NeighbourConn = ownerConn2.neighbour();
          }

          // Both neighbours are read before either end is disconnected.
          if (ownerConn1NeighbourConn != null)
          {
            ownerConn1NeighbourConn.disconnect();
          }

          if (ownerConn2NeighbourConn != null)
          {
            ownerConn2NeighbourConn.disconnect();
          }

          sidewaysCurves.Add(Tuple.Create(ownerConn1, ownerConn1NeighbourConn, ownerConn2, ownerConn2NeighbourConn));
        }

        return sidewaysCurves;
      }
    }

    /// <summary>
    /// Returns true when any connected non-piping end connector of conn's owner leads to a curve
    /// whose Id64 matches a valid moved element. Moved elements are refreshed on every comparison,
    /// so the cost grows with connectors times moved elements.
    /// </summary>
    private bool HasConnectorConnectedToMovedElement(CRevConnector conn)
    {
      using (new MTraceFunc(MethodInfo.GetCurrentMethod()))
      {
        if (conn == null)
        {
          return false;
        }

        var connElement = new CRevElement(conn.owner);
        var connSet = connElement.endConnectors.connectorsExcludingDomain(Domain.DomainPiping);
        foreach (CRevConnector c in connSet)
        {
          if (c.connector.IsConnected)
          {
            CRevCurveElement neighbourCurve = CRevCurveElement.neighbourCurve(c);
            if (neighbourCurve != null)
            {
              foreach (var elem in this.networkParts.MovedElements)
              {
                elem.refresh();

                if (elem.isValid && elem.Id64 == neighbourCurve.Id64)
                {
                  return true;
                }
              }
            }
          }
        }

        return false;
      }
    }

    private void AdjustSidewaysCurves(List<Tuple<CRevConnector, CRevConnector, CRevConnector, CRevConnector>> disconnectConnectors)
    {
      using (new MTraceFunc(MethodInfo.GetCurrentMethod()))
      {
        foreach (var connPair in disconnectConnectors)
        {
          CRevConnector curveConn = null;
          CRevConnector neighbourConn = null;
          CRevConnector otherCurveConn = null;
          CRevConnector otherNeighbourConn = null;

          // The end whose former neighbour's owner touches a moved element becomes curveConn and
          // neighbourConn, and the opposite end becomes otherCurveConn and otherNeighbourConn.
          if (this.HasConnectorConnectedToMovedElement(connPair.Item2))
          {
            curveConn = connPair.Item1;
            neighbourConn = connPair.Item2;
            otherCurveConn = connPair.Item3;
            otherNeighbourConn = connPair.Item4;
          }
          else
          {
            otherCurveConn = connPair.Item1;
            otherNeighbourConn = connPair.Item2;
            curveConn = connPair.Item3;
            neighbourConn = connPair.Item4;
          }

          curveConn?.refresh(this.document);
          otherCurveConn?.refresh(this.document);

          // curveConn.owner is read without a null check, so the chosen end must exist.
          CRevCurveElement element = new CRevCurveElement(curveConn.owner);

          CRevDetailedElement neighbourConnFitting = null;
          CRevDetailedElement otherNeighbourConnFitting = null;

          if (neighbourConn != null)
          {
            neighbourConn.refresh(this.document);

            neighbourConnFitting = new CRevDetailedElement(neighbourConn.owner);

            // When the direct neighbour is not itself a direction-change fitting, the search
            // continues from the neighbour's connector farthest from the curve.
            if (!ChangeSegmentOffsetUtils.IsDirChangeFitting(neighbourConnFitting))
            {
              var c = neighbourConnFitting.endConnectors.farthestConnector(neighbourConn.connector.Origin);
              if (c != null)
              {
                neighbourConnFitting = ChangeSegmentOffsetUtils.FindNextDirChangeFitting(c);
              }
            }
          }

          if (otherNeighbourConn != null)
          {
            otherNeighbourConn.refresh(this.document);

            otherNeighbourConnFitting = new CRevDetailedElement(otherNeighbourConn.owner);

            if (!ChangeSegmentOffsetUtils.IsDirChangeFitting(otherNeighbourConnFitting))
            {
              var c = otherNeighbourConnFitting.endConnectors.farthestConnector(otherNeighbourConn.connector.Origin);
              if (c != null)
              {
                otherNeighbourConnFitting = ChangeSegmentOffsetUtils.FindNextDirChangeFitting(c);
              }
            }
          }

          bool isSlanted = false;

          if (neighbourConnFitting != null)
          {
            isSlanted = ChangeSegmentOffsetUtils.IsSlantedFitting(neighbourConnFitting);
          }

          CRevCurveElement otherNeighbourCurve = null;

          // When segment lengths are fixed or the neighbour fitting is slanted, the two fittings
          // are swapped, so the curve to shift is taken from the far side.
          if (this.useFixedSegmentLength || isSlanted)
          {
            var t = neighbourConnFitting;
            neighbourConnFitting = otherNeighbourConnFitting;
            otherNeighbourConnFitting = t;
          }

          // Taps are not followed. From the chosen fitting, the connector farthest from the
          // curve's neighbour leads to the curve that will be shifted.
          if (neighbourConnFitting != null && !neighbourConnFitting.isTap())
          {
            CRevConnector c = null;

            if (neighbourConn != null)
            {
              c = neighbourConnFitting.endConnectors.farthestConnector(neighbourConn.connector.Origin);
            }
            else if (otherNeighbourConn != null)
            {
              c = neighbourConnFitting.endConnectors.farthestConnector(otherNeighbourConn.connector.Origin);
            }

            otherNeighbourCurve = CRevCurveElement.neighbourCurve(c);
          }

          if (otherNeighbourCurve != null && neighbourConn != null)
          {
            if (!this.useFixedSegmentLength && !isSlanted)
            {
              CRevConnector c = element.endConnectors.nearestConnector(neighbourConn.connector.Origin);

              var neighbourDirChangeLine = Line.CreateUnbound(c.connector.Origin, neighbourConn.direction);

              // CRevGeomUtils.getIntersection is called with the neighbour connector's origin, the
              // other curve's normal and the line through the curve's near end along the
              // neighbour's direction.
              var intersection = CRevGeomUtils.getIntersection(neighbourConn.connector.Origin, otherNeighbourCurve.normal, neighbourDirChangeLine);

              if (intersection != null)
              {
                var oNCcNC = otherNeighbourCurve.endConnectors.nearestConnector(neighbourConn.connector.Origin);

                if (oNCcNC != null)
                {
                  var distanceBetweenElems = oNCcNC.connector.Origin - curveConn.connector.Origin;
                  // The shift keeps the existing offset between the other curve's near end and
                  // curveConn, then adds that offset to the intersection point. The connected
                  // neighbour moves with it.
                  var positionToMove = intersection + distanceBetweenElems;

                  oNCcNC.moveNextTo(positionToMove);
                  var oNCn = oNCcNC.neighbour();
                  oNCn?.moveNextTo(positionToMove);
                }
              }
            }
            else
            {
              var neighbourDirChangeLine = Line.CreateUnbound(neighbourConn.connector.Origin, neighbourConn.direction);

              XYZ distanceBetweenElems = null;

              var oNCcNC = otherNeighbourCurve.endConnectors.nearestConnector(otherNeighbourConn.connector.Origin);
              if (oNCcNC != null)
              {
                var intersection = CRevConnector.getIntersectionPoint(neighbourConn, oNCcNC);
                var backup = CRevConnector.getIntersectionPoint(otherCurveConn, oNCcNC);

                if (intersection != null && backup != null)
                {
                  // Here the offset is taken from the intersection on the other side
                  // (otherCurveConn), and the curve's near end is moved to the neighbour-side
                  // intersection plus that offset.
                  distanceBetweenElems = oNCcNC.connector.Origin - backup;

                  var positionToMove = intersection + distanceBetweenElems;

                  oNCcNC.moveNextTo(positionToMove);

                  var oNCn = oNCcNC.neighbour();
                  oNCn?.moveNextTo(positionToMove);
                }
              }
            }
          }

          double curveLength = 0;
          if (curveConn != null && otherCurveConn != null)
          {
            curveLength = curveConn.connector.Origin.DistanceTo(otherCurveConn.connector.Origin);
          }

          if (neighbourConn != null)
          {
            // The curve's chosen end is snapped onto its former neighbour and reconnected.
            curveConn.moveTo(neighbourConn.connector.Origin);
            curveConn.connector.ConnectTo(neighbourConn.connector);
          }

          if (otherNeighbourConn != null)
          {
            if (!element.isFlexCurve())
            {
              if (neighbourConn != null)
              {
                // For a rigid curve, the far end is placed where the other neighbour's direction
                // meets the line running back from neighbourConn, so the curve lies along the
                // neighbour's direction. Flex curves skip the move and are only reconnected.
                var neighbourDirChangeLine = Line.CreateUnbound(neighbourConn.connector.Origin, neighbourConn.direction.Negate());

                var intersection = CRevGeomUtils.getIntersection(otherNeighbourConn.connector.Origin, otherNeighbourConn.direction, neighbourDirChangeLine);

                if (intersection != null)
                {
                  otherCurveConn.moveTo(intersection);
                }
              }
              else
              {
                otherCurveConn.moveTo(otherNeighbourConn.connector.Origin);
              }
            }

            otherCurveConn.connector.ConnectTo(otherNeighbourConn.connector);
          }
        }
      }
    }

    /// <summary>
    /// For each valid terminal, the new collar length is the old length plus the offset minus the
    /// terminal height above its level. For example, 200 + (2800 − 2600) gives 400. A terminal with
    /// no level counts its height as 0. Terminals whose new length falls outside the type's minimum
    /// and maximum are skipped.
    /// </summary>
    private List<Tuple<CRevDetailedElement, CRevConnector, double>> GetCollarData(double offset_mm)
    {
      using (new MTraceFunc(MethodInfo.GetCurrentMethod()))
      {
        var collarData = new List<Tuple<CRevDetailedElement, CRevConnector, double>>();

        foreach (var terminal in this.networkParts.CollarChangeableTerminal)
        {
          terminal.refresh();

          if (!terminal.isValid)
          {
            continue;
          }

          double collarLength = 0;
          terminal.Parameters.tryGetValue("Collar_Length", out collarLength);
          collarLength = UnitUtils.ConvertFromInternalUnits(collarLength, UnitTypeId.Millimeters);

          var terminalConn = terminal.endConnectors.connectorsExcludingDomain(Domain.DomainPiping).connectorAt(0);

          double terminalHeight = 0;
          if (terminal.level != null)
          {
            terminalHeight = UnitUtils.ConvertFromInternalUnits(terminalConn.connector.Origin.Z - terminal.level.ProjectElevation, UnitTypeId.Millimeters);
          }

          double heightDifference = offset_mm - terminalHeight;

          double newCollarLength = collarLength + heightDifference;

          double nominalWidth = 0;
          double maxCollarLength = 0;
          double minCollarLength = 0;
          // The terminal's type element is cast to FamilySymbol, which throws if it is any other
          // type.
          CRevUtil.getCollarLengthData((FamilySymbol)terminal.TypeElement, ref nominalWidth, ref minCollarLength, ref maxCollarLength);

          if (newCollarLength < minCollarLength || newCollarLength > maxCollarLength)
          {
            continue;
          }

          // Only a terminal with exactly one connection is recorded. Any other count is
          // reconnected to the nearest terminal connectors at once and left unchanged.
          var connList = terminal.disconnect();
          if (connList.Count == 1)
          {
            // Collect data
            collarData.Add(Tuple.Create(terminal, connList[0], newCollarLength));
          }
          else
          {
            foreach (var formerConn in connList)
            {
              var nearestConn = terminal.endConnectors.nearestConnector(formerConn.connector.Origin);
              nearestConn?.connector.ConnectTo(formerConn.connector);
            }
          }
        }

        return collarData;
      }
    }

    private void AdjustCollarLength(List<Tuple<CRevDetailedElement, CRevConnector, double>> collarData)
    {
      using (new MTraceFunc(MethodInfo.GetCurrentMethod()))
      {
        foreach (var item in collarData)
        {
          var newheight = item.Item3;
          item.Item1.Parameters.setValue("Collar_Length", newheight, UnitTypeId.Millimeters);

          // Regenerates for each terminal so the changed collar length moves the connector before
          // it is read.
          this.document.Regenerate();

          // The terminal's first HVAC connector is moved onto the former neighbour's connector
          // origin and reconnected.
          var terminalDisconnected = item.Item1.endConnectors.connectorsByDomain(Domain.DomainHvac).connectorAt(0);
          terminalDisconnected.moveTo(item.Item2.connector.Origin);
          terminalDisconnected.connector.ConnectTo(item.Item2.connector);
        }
      }
    }

    private void AdjustFlexCurves()
    {
      using (new MTraceFunc(MethodInfo.GetCurrentMethod()))
      {
        foreach (var element in this.networkParts.MovedElements)
        {
          element.refresh();

          if (!element.isValid)
          {
            continue;
          }

          // Flex curves kept their connections during the move, so each end is simply snapped to
          // its neighbour's current origin.
          if (element.isFlexCurve())
          {
            foreach (CRevConnector conn in element.endConnectors)
            {
              var neighbour = conn.neighbour();
              if (neighbour != null)
              {
                conn.moveTo(neighbour.connector.Origin);
              }
            }
          }
        }
      }
    }
  }
}
