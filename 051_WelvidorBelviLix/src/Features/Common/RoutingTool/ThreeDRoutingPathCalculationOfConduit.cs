using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
    /// <summary>
    /// 电缆管的3D多段路由路径的计算
    /// </summary>
	public class ThreeDRoutingPathCalculationOfConduit : ThreeDRoutingPathCalculationBase
	{
		/// <summary>
		///  构造
		/// </summary>
		/// <param name="coordinateSystem"></param>
		/// <param name="refLevelId"></param>
		public ThreeDRoutingPathCalculationOfConduit(ThreeDRoutingCoordinateSystem coordinateSystem,
													 XYZ endPoint,
													 CRevCurveDialogData newMEPCurveData,
													 ElementId refLevelId,
													 MEPCurve currentMEPCurve,
                                                     Connector currentConnector,
													 CRevCurveElement refRevCurve) : base(coordinateSystem, endPoint, newMEPCurveData, refLevelId, currentMEPCurve, currentConnector, refRevCurve)
		{
			
		}

		// 计算创建的MEPCurve和FamilyInstance
		public override bool CalculateRoutingPathForStartingFromConnectorOfMEPCurve(ref MEPCurve newMEPCurve, ref Connector newConnector)
		{
			// 连接两个圆形MEPCurve并且端点相同
			return ConnectTwoMEPCurvesWithSameEndPoint.CalculateRoutingPathOfRoundToRound(this, ref newMEPCurve, ref newConnector);
		}
	}
}
