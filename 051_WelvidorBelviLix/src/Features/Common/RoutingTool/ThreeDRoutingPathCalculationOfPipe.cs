/*
 * Sets up pipe routing. The constructor passes everything to the base class and, when dialog data
 * is present, takes the elbow angle mode from the document's pipe settings and builds the
 * allowed-angle list for restricted modes. Path calculation from a pipe connector is handed whole
 * to ConnectTwoMEPCurvesWithSameEndPoint.CalculateRoutingPathOfRoundToRound, which receives this
 * instance.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using System.Collections.Generic;

namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
    /// <summary>
    /// 管道的3D多段路由路径的计算
    /// </summary>
    public class ThreeDRoutingPathCalculationOfPipe : ThreeDRoutingPathCalculationBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="coordinateSystem"></param>
		/// <param name="refLevelId"></param>
		public ThreeDRoutingPathCalculationOfPipe(	ThreeDRoutingCoordinateSystem coordinateSystem,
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
				PipeSettings pipeSetting = PipeSettings.GetPipeSettings(RevitDocument);
				// The list is in ascending degrees, for example 0, 15, 30, 45, 60, 90 for specific
				// angles. If NewMEPCurveDataStruct is null, neither the mode nor the list is set
				// here.
				FittingAngleUsageType = pipeSetting.FittingAngleUsage;
				if (FittingAngleUsageType == FittingAngleUsage.UseSpecificAngles ||
					FittingAngleUsageType == FittingAngleUsage.UseJustNinetyDegrees)
				{
					// 创建铰接的角度值
					SpecificFittingAngles = new List<double>();
					// A fixed angle list in degrees is used; ninety-degree mode keeps only 0 and 90. In
					// all-angles mode SpecificFittingAngles is not set here.
					SpecificFittingAngles.Add(0.0);
					if (FittingAngleUsageType == FittingAngleUsage.UseSpecificAngles)
					{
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
			// 连接两个圆形MEPCurve并且端点相同
			return ConnectTwoMEPCurvesWithSameEndPoint.CalculateRoutingPathOfRoundToRound(this, ref newMEPCurve, ref newConnector);
		}
	}
}
