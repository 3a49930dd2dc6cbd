/*
 * Routes a cable tray from the current connector toward a picked end point, using one straight run
 * or two runs joined by fittings. The override classifies the direction from the routing origin O
 * to the end point P: along the routing Z axis, in the YOZ, XOZ or XOY plane, or anywhere else.
 * Each case goes to its own private method. These methods share base-class state:
 * CoordinateSystemOfRouting, EndPointOfNewMEPCurve, CurrentMEPCurve and CurrentConnector. Two-run
 * cases draw a short stub first, then move the routing frame to the stub's end and make the stub
 * current, so the second create call continues from it. The constructor adds nothing to the base
 * class.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;

namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
    /// <summary>
    /// 电缆桥架的3D多段路由路径的计算
    /// </summary>
	public class ThreeDRoutingPathCalculationOfCableTray : ThreeDRoutingPathCalculationBase
	{
		// 构造函数
		public ThreeDRoutingPathCalculationOfCableTray( ThreeDRoutingCoordinateSystem coordinateSystem,
														XYZ endPoint,
														CRevCurveDialogData newMEPCurveData,
														ElementId refLevelId,
														MEPCurve currentMEPCurve,
                                                        Connector currentConnector,
														CRevCurveElement refRevCurve) 
													  : base(coordinateSystem, endPoint, newMEPCurveData, refLevelId, currentMEPCurve, currentConnector, refRevCurve)
		{

		}

		// 计算创建的MEPCurve和FamilyInstance
		public override bool CalculateRoutingPathForStartingFromConnectorOfMEPCurve(ref MEPCurve newMEPCurve, ref Connector newConnector)
		{
			// 获取新的终结点进行判断:新的终结点在路由坐标系Z轴所在的直线上；路由坐标系的XOY、YOZ、XOZ平面上；立体空间的所在的任意点
			XYZ newOriginPoint = CoordinateSystemOfRouting.OriginPoint;
			XYZ newEndPoint = EndPointOfNewMEPCurve;
			// Only the direction of OP decides the case here; the drawing methods take the full
			// distance from EndPointOfNewMEPCurve.
			XYZ newBasisZ = ( newEndPoint - newOriginPoint ).Normalize();

            // 射线OP与路由坐标系Z轴平行
            if( CRevGeomUtils.isParallel( CoordinateSystemOfRouting.BasisZDirection, newBasisZ , 0.1))
            {
                // This test comes first, so a direction close to the run axis never reaches the
                // plane tests below. That holds within the 0.1 tolerance given to isParallel, even
                // though such a direction also has small X and Y parts.
                return DrawCableTrayAlongLengthDirection(ref newMEPCurve, ref newConnector);
            }

			// 获取新的终结点在路由坐标系下的XYZ
			double lengthX = newBasisZ.DotProduct(CoordinateSystemOfRouting.BasisXDirection);
			// These are the direction cosines of OP in the routing frame. For example, OP = (0,
			// 0.6, 0.8) gives lengthX = 0 and picks YOZ. The tests run in X, Y, Z order, so a
			// direction near two planes goes to the first one matched.
			double lengthY = newBasisZ.DotProduct(CoordinateSystemOfRouting.BasisYDirection);
			double lengthZ = newBasisZ.DotProduct(CoordinateSystemOfRouting.BasisZDirection);

			// 射线OP在路由坐标系YOZ平面
			if ( System.Math.Abs(lengthX) < ZeroTolerance )
			{
				return DrawCableTrayOnYOZWorkingPlane(ref newMEPCurve, ref newConnector);
			}

			// 射线OP在路由坐标系XOZ平面
			if ( System.Math.Abs(lengthY) < ZeroTolerance )
			{
				return DrawCableTrayOnXOZWorkingPlane(ref newMEPCurve, ref newConnector);
			}

			// 射线OP在路由坐标系XOY平面
			if ( System.Math.Abs(lengthZ) < ZeroTolerance)
			{
				return DrawCableTrayOnXOYWorkingPlane(ref newMEPCurve, ref newConnector);
			}

			// 射线OP存在于立体空间中
			return DrawCableTrayAlongAnyDirection(ref newMEPCurve, ref newConnector);
		}

		// 路由路径沿着电缆桥架长度方向
		private bool DrawCableTrayAlongLengthDirection(ref MEPCurve newMEPCurve, ref Connector newConnector)
		{
			// 沿着长度方向：新创建的电缆桥架与选定的电缆桥架的宽度和高度相等，获取选定的电缆桥架偏置，重新计算连接件的坐标
			CRevConnector refConnector = new CRevConnector(CurrentConnector);
			// If the selected size equals the current connector's size, no tray or fitting is
			// created. At most the connector moves, and newMEPCurve and newConnector come back as
			// the caller passed them.
			if (refConnector.Dimensions.Equals(NewMEPCurveDataStruct.selectedSize))
			{
                // 连接MEP Curve的起点
                if(CoordinateSystemOfRouting.RoutingPathStartFrom == RoutingStartFrom.ConnectorOfMEPCurve && CurrentMEPCurve != null)
                {
                    // The justification offsets are worked out on the selected size after
                    // converting it from millimetres to feet.
                    Welvidor.RevitAPI.Common.DimensionData dimensionInFeet    = NewMEPCurveDataStruct.selectedSize.Converted(UnitTypeId.Millimeters, UnitTypeId.Feet);

                    double offsetFromTopHeightInFeet = Welvidor.RevitAPI.Common.DimensionUtils.CalculateOffsetByJustification(dimensionInFeet, VerticalJustification);
                    double offsetFromLeftWidthInFeet = Welvidor.RevitAPI.Common.DimensionUtils.CalculateOffsetByJustification(dimensionInFeet, HorizontalJustification);

                    XYZ verticalOffset = offsetFromTopHeightInFeet * XYZ.BasisZ;

                    XYZ horizontalOffset = new XYZ(0.0, 0.0, 0.0);
                    // If the connector points straight up or down, its own BasisX gives the
                    // sideways direction. Otherwise world Z crossed with the connector axis gives
                    // the horizontal direction across the run. The cross product is normalized
                    // because the two vectors are not perpendicular in general.
                    if ( CRevGeomUtils.isParallel( XYZ.BasisZ, CurrentConnector.CoordinateSystem.BasisZ , 0.1) )
                    {
                        XYZ BasisX   = CurrentConnector.CoordinateSystem.BasisX;
                        horizontalOffset    = offsetFromLeftWidthInFeet * (CurrentConnector.CoordinateSystem.BasisX);
                    }
                    else
                    {
                        XYZ BasisX   = XYZ.BasisZ.CrossProduct(CurrentConnector.CoordinateSystem.BasisZ);
                        BasisX       = BasisX.Normalize();
                        horizontalOffset = offsetFromLeftWidthInFeet * BasisX;
                    }
                    
                    // The current connector moves to the picked end point, shifted by both
                    // justification offsets, instead of a new run being added.
                    CurrentConnector.Origin = EndPointOfNewMEPCurve + verticalOffset + horizontalOffset;
                }

                return true;
			}

			// A different size along the same axis is bridged with a transition fitting, created
			// with rotation.
			return CreateMEPCurveAndTransitionFittingWithRotate(ref newMEPCurve, ref newConnector);
		}

		// 路由路径在YOZ平面上方向
		private bool DrawCableTrayOnYOZWorkingPlane(ref MEPCurve newMEPCurve, ref Connector newConnector)
		{
			// 直接在YOZ平面上可以画出：1、所有角度均存在的弯头
			if (FittingAngleUsageType == FittingAngleUsage.UseAllAngles)
			{
				// In UseAllAngles mode any elbow angle is allowed; every other mode goes through
				// the variant restricted to the big specific angles.
				return CreateMEPCurveAndElbowFittingWithRotate(ref newMEPCurve, ref newConnector);
			}

			// 直接在YOZ平面上可以画出：2、90度弯头，其角度为各个指定的大角度
			return CreateMEPCurveAndElbowFittingOfBigSpecificAngleWithRotate(ref newMEPCurve, ref newConnector);
		}

		// 路由路径在XOZ平面上方向
		private bool DrawCableTrayOnXOZWorkingPlane(ref MEPCurve newMEPCurve, ref Connector newConnector)
		{
			// 直接在XOZ平面上可以画出：1、所有角度均存在的弯头
			if (FittingAngleUsageType == FittingAngleUsage.UseAllAngles)
			{
				return CreateMEPCurveAndElbowFittingWithRotate(ref newMEPCurve, ref newConnector);
			}

			// 直接在XOZ平面上可以画出：2、90度弯头，其角度为各个指定的大角度
			return CreateMEPCurveAndElbowFittingOfBigSpecificAngleWithRotate(ref newMEPCurve, ref newConnector);
		}

		// 路由路径在XOY平面方向
		private bool DrawCableTrayOnXOYWorkingPlane(ref MEPCurve newMEPCurve, ref Connector newConnector)
		{
			// 先计算数据
			XYZ startPoint = CoordinateSystemOfRouting.OriginPoint;
			XYZ endPoint = EndPointOfNewMEPCurve;
			XYZ basisZ = (endPoint - startPoint).Normalize();
			// AngleOnPlaneTo gives an angle in [0, 2π) about the routing Z axis, and the bands
			// snap OP to one axis direction. 45–135 degrees gives +X, 135–225 gives −Y and 225–315
			// gives −X. Anything else keeps +Y, including 315–360 and 0–45. For example, 100
			// degrees picks +X.
			double angle = basisZ.AngleOnPlaneTo(CoordinateSystemOfRouting.BasisYDirection, CoordinateSystemOfRouting.BasisZDirection);
			XYZ direction = CoordinateSystemOfRouting.BasisYDirection;
			if (angle >= 45.0 * System.Math.PI / 180.0 && angle < 135.0 * System.Math.PI / 180.0)
			{
				direction = CoordinateSystemOfRouting.BasisXDirection;
			}
			else if (angle >= 135.0 * System.Math.PI / 180.0 && angle < 225.0 * System.Math.PI / 180.0)
			{
				direction = -CoordinateSystemOfRouting.BasisYDirection;
			}
			else if (angle >= 225.0 * System.Math.PI / 180.0 && angle < 315.0 * System.Math.PI / 180.0)
			{
				direction = -CoordinateSystemOfRouting.BasisXDirection;
			}
			// pointA lies one elbow space from the origin along the snapped axis. elbowSpace is
			// divided by CRevConstants.feetToMM before it is added to the model point.
			double elbowSpace = CalculateElbowSpace(direction, CoordinateSystemOfRouting.BasisYDirection);
			XYZ pointA = startPoint + elbowSpace * direction / CRevConstants.feetToMM;

			// The end point is replaced for now, so the first create call draws only the stub to
			// pointA.
			EndPointOfNewMEPCurve = pointA;

			// 直接在XOY平面上可以画出：1、所有角度均存在的弯头
			if (!CreateMEPCurveAndElbowFittingWithRotate(ref newMEPCurve, ref newConnector))
			{
				return false;
			}

			// 沿着XOY平面方向的弯头：更新路由坐标系和开始绘制的信息
			CoordinateSystemOfRouting.UpdateCoordinateSystemData(RoutingStartFrom.ConnectorOfMEPCurve,
																 pointA,
																 newConnector.CoordinateSystem.BasisX,
																 newConnector.CoordinateSystem.BasisY,
																 newConnector.CoordinateSystem.BasisZ);
			// Restoring P and making the stub current must come before the second create call.
			// Otherwise that call would start from the old connector and aim at pointA again.
			EndPointOfNewMEPCurve = endPoint;
			CurrentMEPCurve = newMEPCurve;
			CurrentConnector = newConnector;

			// 直接在XOY平面上可以画出：1、所有角度均存在的弯头
			if (FittingAngleUsageType == FittingAngleUsage.UseAllAngles)
			{
				// The stub always uses the all-angles creator; only this second run follows the
				// restricted-angle mode.
				return CreateMEPCurveAndElbowFittingWithRotate(ref newMEPCurve, ref newConnector);
			}

			// 计算正交平面上可以画出：2、90度弯头，其角度为各个指定的大角度
			return CreateMEPCurveAndElbowFittingOfBigSpecificAngleWithRotate(ref newMEPCurve, ref newConnector);
		}

		// 路由路径渐变长度方向
		private bool DrawCableTrayAlongAnyDirection(ref MEPCurve newMEPCurve, ref Connector newConnector)
		{
			// 先计算数据
			XYZ startPoint = CoordinateSystemOfRouting.OriginPoint;
			XYZ endPoint = EndPointOfNewMEPCurve;
			XYZ basisZ = endPoint - startPoint;
			double lengthZ = basisZ.DotProduct(CoordinateSystemOfRouting.BasisZDirection);
			// pointA is P with its rise along routing Z removed, so dirCenterToA is the horizontal
			// direction of OP within the routing XOY plane.
			XYZ pointA = endPoint - lengthZ * CoordinateSystemOfRouting.BasisZDirection;
			XYZ dirCenterToA = (pointA - startPoint).Normalize();

			// 先在XOY平面画出弯头
			XYZ direction = CoordinateSystemOfRouting.BasisXDirection;
			double angle = dirCenterToA.AngleOnPlaneTo(CoordinateSystemOfRouting.BasisYDirection, CoordinateSystemOfRouting.BasisZDirection);
			// The band test is the reverse of the XOY case. For 45–135 or 225–315 degrees the Y
			// axis is chosen, otherwise X, and the component along that axis is then removed.
			if ((angle >= 45.0 * System.Math.PI / 180.0 && angle < 135.0 * System.Math.PI / 180.0) ||
					(angle >= 225.0 * System.Math.PI / 180.0 && angle < 315.0 * System.Math.PI / 180.0))
			{
				direction = CoordinateSystemOfRouting.BasisYDirection;
			}
			double lengthXY = basisZ.DotProduct(direction);
			// Example with world-aligned routing axes, O = (0,0,0), P = (10,2,5) and Y chosen:
			// lengthXY is 2, pointSecond is (10,0,5), and the first run heads from O toward
			// (10,0,5).
			XYZ pointSecond = endPoint - lengthXY * direction;
			XYZ dirFirstToSecond = (pointSecond - startPoint).Normalize();
			double elbowSpace = CalculateElbowSpace(direction, CoordinateSystemOfRouting.BasisXDirection);

            // 沿着任意方向的弯头：先在XOY平面分两段画出管道
            if (FittingAngleUsageType == FittingAngleUsage.UseAllAngles)
			{
				// 1. 画出第一段管道：
				XYZ endPointFirstSegment = startPoint + dirFirstToSecond * elbowSpace / CRevConstants.feetToMM;
				// With all angles allowed, a stub elbowSpace long is drawn toward pointSecond. The
				// frame then moves to the stub end, and a second run goes straight to P.
				EndPointOfNewMEPCurve = endPointFirstSegment;
				if (!CreateMEPCurveAndElbowFittingWithRotate(ref newMEPCurve, ref newConnector))
				{
					return false;
				}

				// 更新路由坐标系和开始绘制的信息
				CoordinateSystemOfRouting.UpdateCoordinateSystemData(RoutingStartFrom.ConnectorOfMEPCurve,
																	 endPointFirstSegment,
																	 newConnector.CoordinateSystem.BasisX,
																	 newConnector.CoordinateSystem.BasisY,
																	 newConnector.CoordinateSystem.BasisZ);
				EndPointOfNewMEPCurve = endPoint;
				CurrentMEPCurve = newMEPCurve;
				CurrentConnector = newConnector;

				// 2. 画出第二段
				return CreateMEPCurveAndElbowFittingWithRotate(ref newMEPCurve, ref newConnector);
			}

			// 2. 计算选定的大角度覆盖本例坐标点的值，并推进调整新管道的终点位置
			EndPointOfNewMEPCurve = pointSecond;
			double adjustHeight = 0.0;
			XYZ OriginPoint = new XYZ(0.0, 0.0, 0.0);
			XYZ EndPoint = new XYZ(0.0, 0.0, 0.0);
			if (!AdjustNewMEPCurveWithBigSpecificAngle(ref adjustHeight,
													   ref OriginPoint,
													   ref EndPoint))
			{
				return false;
			}

			// At a height of 0.001 or less, only the current connector and the routing origin move
			// to the adjusted points, and no stub is drawn. Above that, a stub elbowSpace long is
			// drawn from the adjusted origin toward pointSecond.
			if (adjustHeight <= 0.001)
			{
				// 1、画出第一段
				CurrentConnector.Origin = EndPoint;
				CoordinateSystemOfRouting.OriginPoint = OriginPoint;
			}
			else
			{
				// 1、画出第一段
				CurrentConnector.Origin = EndPoint;
				CoordinateSystemOfRouting.OriginPoint = OriginPoint;
				dirFirstToSecond = (pointSecond - OriginPoint).Normalize();
				XYZ endPointFirstSegment = OriginPoint + dirFirstToSecond * elbowSpace / CRevConstants.feetToMM;
				EndPointOfNewMEPCurve = endPointFirstSegment;
				if (!CreateMEPCurveAndElbowFittingWithRotate(ref newMEPCurve, ref newConnector))
				{
					return false;
				}
			}

			// 更新路由坐标系和开始绘制的信息
			CoordinateSystemOfRouting.UpdateCoordinateSystemData(RoutingStartFrom.ConnectorOfMEPCurve, newConnector.CoordinateSystem);
			EndPointOfNewMEPCurve = endPoint;
			CurrentMEPCurve = newMEPCurve;
			CurrentConnector = newConnector;

			// 2、计算调整后正交平面上可以画出：2、90度弯头
			return CreateMEPCurveAndElbowFittingOfBigSpecificAngleWithRotate(ref newMEPCurve, ref newConnector);
		}
	}
}
