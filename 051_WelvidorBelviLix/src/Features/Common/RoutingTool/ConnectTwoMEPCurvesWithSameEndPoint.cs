using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Features.Common.RoutingTool;
using Welvidor.BelviLix.Features.Common.Utils;
using Welvidor.BelviLix.Utils;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Document;
using Welvidor.RevitAPI.Element;
using System;
using System.Linq;

namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
  /// <summary>
  /// This class is responsible of connecting two MEP curves when they are to be 
  /// connected in such a way that their end points are equal. I.e. a round to flat, 
  /// rectangular transition. 
  /// </summary>
  public class ConnectTwoMEPCurvesWithSameEndPoint
  {
    /// <summary>
    /// Used as the tolerance for the parallel checks on unit direction vectors.
    /// </summary>
    private const double geomTolerance = 0.1;

    public ConnectTwoMEPCurvesWithSameEndPoint()
    {
    }

    /// <summary>
    /// The connection routing of Round to round duct
    /// </summary>
    /// <param name="threeDRoutingPathCalculation">Round to round duct instance</param>
    /// <param name="newMEPCurve">New MEP curve</param>
    /// <param name="newConnector">Not used along this routing (set to null)</param>
    public static bool CalculateRoutingPathOfRoundToRound(ThreeDRoutingPathCalculationBase threeDRoutingPathCalculation, 
      ref MEPCurve newMEPCurve, ref Connector newConnector)
    {
      // Returns true when the new round duct can simply continue the current one with the same
      // size and no fitting. Otherwise it returns the result of creating a transition or an elbow
      // fitting. It returns false for a null input or when either shape is not round.
      if (null == threeDRoutingPathCalculation)
      {
        return false;
      }

      
      ConnectorProfileType connProfileType = threeDRoutingPathCalculation.CurrentConnector.Shape;
      ConnectorProfileType newProfileType = threeDRoutingPathCalculation.NewMEPCurveDataStruct.selectedSize.Shape;

      // Check if the connection is truly from round to round
      if (connProfileType == ConnectorProfileType.Round && newProfileType == ConnectorProfileType.Round)
      {
        // Align the connection point to the MEP axis
        if (threeDRoutingPathCalculation.CurrentConnector.Shape == ConnectorProfileType.Round &&
          threeDRoutingPathCalculation.NewMEPCurveDataStruct.selectedSize.Shape == ConnectorProfileType.Round)
        {
          XYZ routingDir = threeDRoutingPathCalculation.EndPointOfNewMEPCurve 
            - threeDRoutingPathCalculation.CoordinateSystemOfRouting.OriginPoint;
          routingDir = routingDir.Normalize();
          // When the routing runs along the local Z axis of the routing system, it is a straight
          // run, and only the size decides whether a transition is needed. Any other direction
          // needs an elbow.
          if (CRevGeomUtils.isParallel(threeDRoutingPathCalculation.CoordinateSystemOfRouting.BasisZDirection,
            routingDir, geomTolerance))
          {
            CRevConnector currentRevCon = new CRevConnector(threeDRoutingPathCalculation.CurrentConnector);

            // Check if the connector diameter matches with the new MEP curve
            if (currentRevCon.Dimensions.Equals(threeDRoutingPathCalculation.NewMEPCurveDataStruct.selectedSize))
            {
              // When the routing is done based on the current MEP curve, reposition the connector
              // in case the selected size has different justification to the current one.
              if (threeDRoutingPathCalculation.CoordinateSystemOfRouting.RoutingPathStartFrom == RoutingStartFrom.ConnectorOfMEPCurve 
                && null != threeDRoutingPathCalculation.CurrentMEPCurve)
              {
                // The size is converted from millimetres to feet, because Revit positions are
                // given in feet.
                DimensionData dim = threeDRoutingPathCalculation.NewMEPCurveDataStruct.selectedSize.Converted(UnitTypeId.Millimeters, UnitTypeId.Feet);
                double vertOffset = dim.CalculateOffsetByJustification(threeDRoutingPathCalculation.VerticalJustification);
                double horOffset = dim.CalculateOffsetByJustification(threeDRoutingPathCalculation.HorizontalJustification);

                // Calculate the vertical offset
                XYZ vertOffsetVector = vertOffset * XYZ.BasisZ;

                // Calculate the horizontal offset according to the connector
                XYZ newOrigin = new XYZ(0, 0, 0);
                // For a vertical connector, its own X basis is used as the horizontal offset
                // direction. Otherwise, Z × connector Z gives a horizontal vector perpendicular to
                // the duct. That product is never zero here, because the parallel case has already
                // been handled.
                if (CRevGeomUtils.isParallel(XYZ.BasisZ, threeDRoutingPathCalculation.CurrentConnector.CoordinateSystem.BasisZ, geomTolerance))
                {
                  newOrigin = horOffset * threeDRoutingPathCalculation.CurrentConnector.CoordinateSystem.BasisX;
                }
                else
                {
                  XYZ horOffsetVector = XYZ.BasisZ.CrossProduct(threeDRoutingPathCalculation.CurrentConnector.CoordinateSystem.BasisZ);
                  horOffsetVector = horOffsetVector.Normalize();
                   newOrigin = horOffset * horOffsetVector;
                }

                threeDRoutingPathCalculation.CurrentConnector.Origin = threeDRoutingPathCalculation.EndPointOfNewMEPCurve
                  + vertOffsetVector + newOrigin;
              }

              // It means the two ducts are connected end to end without fitting
              return true;
            }

            // The duct dimension does not match, create a transition
            return threeDRoutingPathCalculation.CreateMEPCurveAndTransitionFittingWithoutRotate(ref newMEPCurve, ref newConnector);
          }
          else
          {
            // The fitting angle usage setting decides between an elbow at any angle and one of the
            // larger fixed angles.
            if (threeDRoutingPathCalculation.FittingAngleUsageType == FittingAngleUsage.UseAnyAngle)
            {
              return threeDRoutingPathCalculation.CreateMEPCurveAndElbowFittingWithoutRotate(ref newMEPCurve, ref newConnector);
            }

            return threeDRoutingPathCalculation.CreateMEPCurveAndElbowFittingOfBigSpecificAngleWithoutRotate(ref newMEPCurve, ref newConnector);
          }
        }
      }

      return false; 
    }
   
    /// <summary>
    /// The connection routing of Rectangular to rectangular duct
    /// </summary>
    /// <param name="threeDRoutingPathCalculation">Rectangular to rectangular duct instance</param>
    /// <param name="newMEPCurve">New MEP curve</param>
    /// <param name="newConnector">Not used along this routing (set to null)</param>
    public static bool CalculateRoutingPathOfRectangularToRectangular(ThreeDRoutingPathCalculationBase threeDRoutingPathCalculation, 
      ref MEPCurve newMEPCurve, ref Connector newConnector)
    {
      if (null == threeDRoutingPathCalculation)
      {
        return false;
      }

      ConnectorProfileType connProfileType = threeDRoutingPathCalculation.CurrentConnector.Shape;
      ConnectorProfileType newProfileType = threeDRoutingPathCalculation.NewMEPCurveDataStruct.selectedSize.Shape;

      return false;
    }  

    /// <summary>
    /// The connection routing of Rectangular to round duct
    /// </summary>
    /// <param name="threeDRoutingPathCalculation">Rectangular to round duct instance</param>
    /// <param name="newMEPCurve">New MEP curve</param>
    /// <param name="newConnector">Not used along this routing (set to null)</param>
    public static bool CalculateRoutingPathOfRectangularToRound(ThreeDRoutingPathCalculationBase threeDRoutingPathCalculation,
      ref MEPCurve newMEPCurve, ref Connector newConnector)
    {
      if (null == threeDRoutingPathCalculation)
      {
        return false;
      }

      ConnectorProfileType connProfileType = threeDRoutingPathCalculation.CurrentConnector.Shape;
      ConnectorProfileType newProfileType = threeDRoutingPathCalculation.NewMEPCurveDataStruct.selectedSize.Shape;

      return false;
    }

    /// <summary>
    /// The connection routing of Round to Rectangular duct
    /// </summary>
    /// <param name="threeDRoutingPathCalculation">Round to Rectangular instance</param>
    /// <param name="newMEPCurve">New MEP curve</param>
    /// <param name="newConnector">Not used along this routing (set to null)</param>
    public static bool CalculateRoutingPathOfRoundToRectangular(ThreeDRoutingPathCalculationBase threeDRoutingPathCalculation,
      ref MEPCurve newMEPCurve, ref Connector newConnector)
    {
      if (null == threeDRoutingPathCalculation)
      {
        return false;
      }

      ConnectorProfileType connProfileType = threeDRoutingPathCalculation.CurrentConnector.Shape;
      ConnectorProfileType newProfileType = threeDRoutingPathCalculation.NewMEPCurveDataStruct.selectedSize.Shape;

      return false;
    }
  }
}
