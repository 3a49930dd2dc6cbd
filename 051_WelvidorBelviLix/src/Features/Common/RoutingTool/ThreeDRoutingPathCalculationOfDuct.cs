/*
 * Routes a duct from the current connector toward a picked end point. When dialog data is present,
 * the constructor reads the document's duct settings to fix the elbow angle mode and, for
 * restricted modes, a fixed list of allowed angles. The override sends a direction along the
 * routing Z axis to a same-size or transition step. Any case with a round section is drawn in one
 * elbow step. Only non-round to non-round is split by routing plane into one or two runs. Two-run
 * cases draw a stub, rebase CoordinateSystemOfRouting on the stub's end connector and make the
 * stub current before the second create call.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using System.Collections.Generic;

namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
    /// <summary>
    /// 风管的3D多段路由路径的计算
    /// </summary>
    public class ThreeDRoutingPathCalculationOfDuct : ThreeDRoutingPathCalculationBase
	{
		/// <summary>
		///  构造
		/// </summary>
		/// <param name="coordinateSystem">路由坐标系</param>
		/// <param name="endPoint">MEPCurve的端点</param>
		/// <param name="newMEPCurveData">新的MEPCurve的数据</param>
		/// <param name="refLevelId">MEPCurve的标高ID</param>
		public ThreeDRoutingPathCalculationOfDuct(	ThreeDRoutingCoordinateSystem coordinateSystem,
													XYZ endPoint,
													CRevCurveDialogData newMEPCurveData,
													ElementId refLevelId,
													MEPCurve currentMEPCurve,
                                                    Connector currentConnector,
													CRevCurveElement refRevCurve) 
												: base(coordinateSystem, endPoint, newMEPCurveData, refLevelId, currentMEPCurve, currentConnector, refRevCurve)
		{
			// 获取项目的配置，包括铰接角度类型和指定小角度
			if (NewMEPCurveDataStruct != null)
			{
				// 获取连接配置参数类型
				DuctSettings ductSetting = DuctSettings.GetDuctSettings(RevitDocument);
				// The mode comes from the document's duct settings and overrides the base value.
				// If NewMEPCurveDataStruct is null, neither the mode nor the list is set here.
				FittingAngleUsageType = ductSetting.FittingAngleUsage;
				if (FittingAngleUsageType == FittingAngleUsage.UseSpecificAngles ||
					FittingAngleUsageType == FittingAngleUsage.UseJustNinetyDegrees)
				{
					// 创建铰接的角度值
					SpecificFittingAngles = new List<double>();
					// The allowed angle list is a fixed set in degrees, not the project's own angle
					// list; ninety-degree mode keeps only 0 and 90. It is built only for the
					// specific-angles and ninety-degree modes.
					SpecificFittingAngles.Add(0.0);
					if (FittingAngleUsageType == FittingAngleUsage.UseSpecificAngles)
					{
						// The list is in ascending degrees: 0, 15, 30, 45, 60, 90 for specific
						// angles.
						SpecificFittingAngles.Add(15.0);
						SpecificFittingAngles.Add(30.0);
						SpecificFittingAngles.Add(45.0);
						SpecificFittingAngles.Add(60.0);
					}
					SpecificFittingAngles.Add(90.0);
				}
			}
		}

		// 计算MEPCurve和FamilyInstance路由路径
		public override bool CalculateRoutingPathForStartingFromConnectorOfMEPCurve(ref MEPCurve newMEPCurve, ref Connector newConnector)
		{
			// 获取新的终结点进行判断:新的终结点在路由坐标系Z轴所在的直线上；平面上或空间的任意点
			// OP为路由坐标系的Z轴，P为新的路径的终点
			XYZ newOriginPoint = CoordinateSystemOfRouting.OriginPoint;
			XYZ newEndPoint = EndPointOfNewMEPCurve;
			XYZ newBasisZ = (newEndPoint - newOriginPoint).Normalize();
			// The current and new profile shapes decide which creator is used, and they are
			// checked before any plane test.
			ConnectorProfileType connectorProfileType = CurrentConnector.Shape;
			ConnectorProfileType newConnectorProfileType = NewMEPCurveDataStruct.selectedSize.Shape;
			// 射线OP与路由坐标系Z轴平行
			if (CRevGeomUtils.isParallel(CoordinateSystemOfRouting.BasisZDirection, newBasisZ, 0.1))
			{
				// A direction along the run axis is handled first, whatever the shapes.
				return DrawDuctAlongLengthDirection(ref newMEPCurve, ref newConnector);
			}

			// 创建的圆形风管
			if (newConnectorProfileType == ConnectorProfileType.Round)
			{
				// A round new duct is created in one step without rotation, whatever plane OP lies
				// in. UseAllAngles picks the unrestricted elbow; other modes use the
				// big-specific-angle variant.
				if (FittingAngleUsageType == FittingAngleUsage.UseAllAngles)
				{
					return CreateMEPCurveAndElbowFittingWithoutRotate(ref newMEPCurve, ref newConnector);
				}

				return CreateMEPCurveAndElbowFittingOfBigSpecificAngleWithoutRotate(ref newMEPCurve, ref newConnector);
			}

			// 3种为转换匹配的情况
			// 回旋管道为圆形，那么创建第一个不带旋转角度的弯头
			if (connectorProfileType == ConnectorProfileType.Round)
			{
				// A round current connector with a non-round new size also takes one step, but
				// through the rotating creators.
				if (FittingAngleUsageType == FittingAngleUsage.UseAllAngles)
				{
					return CreateMEPCurveAndElbowFittingWithRotate(ref newMEPCurve, ref newConnector);
				}

				return CreateMEPCurveAndElbowFittingOfBigSpecificAngleWithRotate(ref newMEPCurve, ref newConnector);
			}

			// 射线OP在路由坐标系YOZ平面
			double lengthX = newBasisZ.DotProduct(CoordinateSystemOfRouting.BasisXDirection);
			// Only non-round to non-round gets this far. For example, OP = (0.6, 0, 0.8) gives
			// lengthY = 0 and picks XOZ. The tests run in X, Y, Z order, so a direction near two
			// planes goes to the first one matched.
			double lengthY = newBasisZ.DotProduct(CoordinateSystemOfRouting.BasisYDirection);
			double lengthZ = newBasisZ.DotProduct(CoordinateSystemOfRouting.BasisZDirection);
			if (System.Math.Abs(lengthX) < ZeroTolerance)
			{
				return DrawDuctOnYOZWorkingPlane(ref newMEPCurve, ref newConnector);
			}

			// 射线OP在路由坐标系XOZ平面
			if (System.Math.Abs(lengthY) < ZeroTolerance)
			{
				return DrawDuctOnXOZWorkingPlane(ref newMEPCurve, ref newConnector);
			}

			// 射线OP在路由坐标系XOY平面
			if (System.Math.Abs(lengthZ) < ZeroTolerance)
			{
				return DrawDuctOnXOYWorkingPlane(ref newMEPCurve, ref newConnector);
			}

			// 射线OP存在于立体空间中
			return DrawDuctAlongAnyDirection(ref newMEPCurve, ref newConnector);
		}

		// 路由路径沿着风管长度方向
		private bool DrawDuctAlongLengthDirection(ref MEPCurve newMEPCurve, ref Connector newConnector)
		{
			// 沿着长度方向：新创建的风管与选定的风管的宽度和高度相等，
			// 获取选定的风管偏置，重新计算连接件的坐标
			CRevConnector refConnector = new CRevConnector(CurrentConnector);
			ConnectorProfileType connectorProfileType = CurrentConnector.Shape;
			ConnectorProfileType newConnectorProfileType = NewMEPCurveDataStruct.selectedSize.Shape;
			// If the selected size equals the current connector's size, no duct or fitting is
			// created, and only the connector may move.
			if (refConnector.Dimensions.Equals(NewMEPCurveDataStruct.selectedSize))
			{
				// 连接MEP Curve的起点
				if (CoordinateSystemOfRouting.RoutingPathStartFrom == RoutingStartFrom.ConnectorOfMEPCurve && CurrentMEPCurve != null)
				{
					// The justification offsets are worked out on the selected size after
					// converting it from millimetres to feet.
					Welvidor.RevitAPI.Common.DimensionData dimensionInFeet = NewMEPCurveDataStruct.selectedSize.Converted(UnitTypeId.Millimeters, UnitTypeId.Feet);


					double offsetFromTopHeightInFeet = Welvidor.RevitAPI.Common.DimensionUtils.CalculateOffsetByJustification(dimensionInFeet, VerticalJustification);
					double offsetFromLeftWidthInFeet = Welvidor.RevitAPI.Common.DimensionUtils.CalculateOffsetByJustification(dimensionInFeet, HorizontalJustification);

					XYZ verticalOffset = offsetFromTopHeightInFeet * XYZ.BasisZ;
					XYZ horizontalOffset = new XYZ(0.0, 0.0, 0.0);
					// If the connector points straight up or down, its own BasisX gives the
					// sideways direction. Otherwise world Z crossed with the connector axis,
					// normalized, gives the horizontal direction across the run.
					if (CRevGeomUtils.isParallel(XYZ.BasisZ, CurrentConnector.CoordinateSystem.BasisZ, 0.1))
					{
						XYZ BasisX = CurrentConnector.CoordinateSystem.BasisX;
						horizontalOffset = offsetFromLeftWidthInFeet * (CurrentConnector.CoordinateSystem.BasisX);
					}
					else
					{
						XYZ BasisX = XYZ.BasisZ.CrossProduct(CurrentConnector.CoordinateSystem.BasisZ);
						BasisX = BasisX.Normalize();
						horizontalOffset = offsetFromLeftWidthInFeet * BasisX;
					}

					// The current connector moves to the picked end point, shifted by both
					// justification offsets.
					CurrentConnector.Origin = EndPointOfNewMEPCurve + verticalOffset + horizontalOffset;
				}

				// newMEPCurve and newConnector are left as passed. For a different size, a
				// transition is used: without rotation if either end is round, with rotation if
				// both are non-round.
				return true;
			}

			// 其次：通过过渡接头方式转换
			if (connectorProfileType == ConnectorProfileType.Round || newConnectorProfileType == ConnectorProfileType.Round)
			{
				// 沿着长度方向的过渡接头；放置创建的MEPCurve及添加过渡接头的信息
				return CreateMEPCurveAndTransitionFittingWithoutRotate(ref newMEPCurve, ref newConnector);
			}

			// 沿着长度方向的过渡接头及旋转角度；保障创建的MEPCurve及添加过渡接头的信息
			return CreateMEPCurveAndTransitionFittingWithRotate(ref newMEPCurve, ref newConnector);
		}

		// 路由路径在YOZ平面上方向
		private bool DrawDuctOnYOZWorkingPlane(ref MEPCurve newMEPCurve, ref Connector newConnector)
		{
			// 直接在YOZ平面上可以画出：1、所有角度均存在的弯头
			if (FittingAngleUsageType == FittingAngleUsage.UseAllAngles)
			{
				// In UseAllAngles mode any elbow angle is allowed; other modes use the
				// big-specific-angle variant. The XOZ case below works the same way.
				return CreateMEPCurveAndElbowFittingWithRotate(ref newMEPCurve, ref newConnector);
			}

			// 直接在YOZ平面上可以画出：2、90度弯头，其角度为各个指定的大角度
			return CreateMEPCurveAndElbowFittingOfBigSpecificAngleWithRotate(ref newMEPCurve, ref newConnector);
		}

		// 路由路径在XOZ平面上方向
		private bool DrawDuctOnXOZWorkingPlane(ref MEPCurve newMEPCurve, ref Connector newConnector)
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
		private bool DrawDuctOnXOYWorkingPlane(ref MEPCurve newMEPCurve, ref Connector newConnector)
		{
			// 先计算数据
			XYZ startPoint = CoordinateSystemOfRouting.OriginPoint;
			XYZ endPoint = EndPointOfNewMEPCurve;
			XYZ basisZ = (endPoint - startPoint).Normalize();
			// AngleOnPlaneTo gives an angle in [0, 2π) about the routing Z axis. 45–135 degrees
			// snaps to +X, 135–225 to −Y and 225–315 to −X. Anything else keeps +Y; for example,
			// 300 degrees picks −X.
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

			// The end point is replaced for now, so the first create call draws only the stub.
			EndPointOfNewMEPCurve = pointA;
		
			// 直接在XOY平面上可以画出：1、所有角度均存在的弯头
			if (!CreateMEPCurveAndElbowFittingWithRotate(ref newMEPCurve, ref newConnector))
			{
				return false;
			}

			// 沿着XOY平面方向的弯头：更新路由坐标系和开始绘制的信息
			CoordinateSystemOfRouting.UpdateCoordinateSystemData(	RoutingStartFrom.ConnectorOfMEPCurve,
																	pointA,
																	newConnector.CoordinateSystem.BasisX,
																	newConnector.CoordinateSystem.BasisY,
																	newConnector.CoordinateSystem.BasisZ);
			// Restoring P and making the stub current must come before the second call. Otherwise
			// it would start from the old connector and aim at pointA again.
			EndPointOfNewMEPCurve = endPoint;
			CurrentMEPCurve = newMEPCurve;
			CurrentConnector = newConnector;

			// 直接在XOY平面上可以画出：1、所有角度均存在的弯头
			if (FittingAngleUsageType == FittingAngleUsage.UseAllAngles)
			{
				// The stub always uses the all-angles creator; only this second run follows the
				// restricted mode.
				return CreateMEPCurveAndElbowFittingWithRotate(ref newMEPCurve, ref newConnector);
			}

			// 计算正交平面上可以画出：2、90度弯头，其角度为各个指定的大角度
			return CreateMEPCurveAndElbowFittingOfBigSpecificAngleWithRotate(ref newMEPCurve, ref newConnector);
		}

		// 路由路径渐变长度方向
		private bool DrawDuctAlongAnyDirection(ref MEPCurve newMEPCurve, ref Connector newConnector)
		{
			// 先计算数据
			XYZ startPoint = CoordinateSystemOfRouting.OriginPoint;
			XYZ endPoint = EndPointOfNewMEPCurve;
			XYZ basisZ = endPoint - startPoint;
			double lengthZ = basisZ.DotProduct(CoordinateSystemOfRouting.BasisZDirection);
			// pointA is P with its rise along routing Z removed, so dirCenterToA is OP's
			// horizontal direction in the routing XOY plane.
			XYZ pointA = endPoint - lengthZ * CoordinateSystemOfRouting.BasisZDirection;
			XYZ dirCenterToA = (pointA - startPoint).Normalize();

			// 先在XOY平面画出弯头
			XYZ direction = CoordinateSystemOfRouting.BasisXDirection;
			double angle = dirCenterToA.AngleOnPlaneTo(CoordinateSystemOfRouting.BasisYDirection, CoordinateSystemOfRouting.BasisZDirection);
			// The band test is the reverse of the XOY case. For 45–135 or 225–315 degrees Y is
			// chosen, otherwise X, and the component along that axis is then removed.
			if ((angle >= 45.0 * System.Math.PI / 180.0 && angle < 135.0 * System.Math.PI / 180.0) ||
					(angle >= 225.0 * System.Math.PI / 180.0 && angle < 315.0 * System.Math.PI / 180.0))
			{
				direction = CoordinateSystemOfRouting.BasisYDirection;
			}
			double lengthXY = basisZ.DotProduct(direction);
			// Example with world-aligned axes, O = (0,0,0), P = (10,2,5) and Y chosen: lengthXY is
			// 2 and pointSecond is (10,0,5). That keeps the full rise of 5 for the first run.
			XYZ pointSecond = endPoint - lengthXY * direction;
			XYZ dirFirstToSecond = (pointSecond - startPoint).Normalize();
			double elbowSpace = CalculateElbowSpace(direction, CoordinateSystemOfRouting.BasisXDirection);

			// 沿着任意方向的弯头：先在XOY平面分两段画出管道
			if (FittingAngleUsageType == FittingAngleUsage.UseAllAngles)
			{
				// 1. 画出第一段管道：
				XYZ endPointFirstSegment = startPoint + dirFirstToSecond * elbowSpace / CRevConstants.feetToMM;
				// With all angles allowed, a stub elbowSpace long goes toward pointSecond. The
				// frame then moves to its end, and a second run goes straight to P.
				EndPointOfNewMEPCurve = endPointFirstSegment;
				if (!CreateMEPCurveAndElbowFittingWithRotate(ref newMEPCurve, ref newConnector))
				{
					return false;
				}

				// 更新路由坐标系和开始绘制的信息
				CoordinateSystemOfRouting.UpdateCoordinateSystemData(	RoutingStartFrom.ConnectorOfMEPCurve,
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

			// At a height of 0.001 or less, only the connector and the routing origin move and no
			// stub is drawn. Above that, a stub elbowSpace long is drawn from the adjusted origin
			// toward pointSecond.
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
			CoordinateSystemOfRouting.UpdateCoordinateSystemData(	RoutingStartFrom.ConnectorOfMEPCurve,
																	newConnector.CoordinateSystem);
			// The frame was just rebased on newConnector's coordinate system. Restoring P and
			// making it current lets the final call reach P with a big-specific-angle elbow.
			EndPointOfNewMEPCurve = endPoint;
			CurrentMEPCurve = newMEPCurve;
			CurrentConnector = newConnector;

			// 2、计算调整后正交平面上可以画出：2、90度弯头
			return CreateMEPCurveAndElbowFittingOfBigSpecificAngleWithRotate(ref newMEPCurve, ref newConnector);
		}
	}
}
