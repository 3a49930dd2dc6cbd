/*
 * Reads the electrical operation-area parameters of a family instance and turns them into an
 * OperationAreaArrangement with one circle, sector or diamond for each radius above the threshold,
 * up to three. Parameters come from the family type, with the "_Tp" suffix, unless the instance's
 * "byInstance" value is positive; in that case unsuffixed instance parameters are read instead.
 * The shape code, direction, opening angle and three radii are read first. Each usable radius then
 * becomes an area placed at the instance location in millimetres. Default creates the single
 * provider object on first access and returns it afterwards.
 */
using Autodesk.Revit.DB;

using Welvidor.RevitAPI.Geometry;
using Welvidor.RevitCommonUtils;

using System.Collections.Generic;
namespace Welvidor.BelviLix.Common.Geometry.OperationArea
{
	public class ElectricalOperationAreaArrangementProvider : IOperationAreaArrangementProvider
	{
		#region Singleton definition
		private static ElectricalOperationAreaArrangementProvider instance;

		private ElectricalOperationAreaArrangementProvider()
		{
		}
		public static ElectricalOperationAreaArrangementProvider Default
		{
			get
			{
				if (instance == null)
				{
					instance = new ElectricalOperationAreaArrangementProvider();
				}
				return instance;
			}
		}
		#endregion

		public OperationAreaArrangement FetchArrangement(FamilyInstance fi)
		{
			Autodesk.Revit.DB.Element elem = fi.Symbol;             // by type
			string table_bin = "_Tp";
			if (CElementParameters.tryGetValue<int>(fi, "byInstance", out int i) && i > 0)
			{
				elem = fi;                                          // instances
				table_bin = string.Empty;
			}

			CElementParameters ce_parameters = new CElementParameters(elem);
			int operationType = 0;
			ce_parameters.tryGetValue<int>
				(
					"1Circ_2Sect_3Diam" + table_bin,
					out operationType
				);

			double direction = 0;
			ce_parameters.tryGetValue("Op_area_dir" + table_bin, out direction, UnitTypeId.Radians);

			double operation_angle = 0;
			// The opening angle is read only for sectors and stays 0 for other codes. A code other
			// than 1, 2 or 3 adds no area at all.
			if (operationType == 2)
			{
				ce_parameters.tryGetValue("Op_area_ang" + table_bin, out operation_angle, UnitTypeId.Radians);
			}
			XYZ location = (fi.Location as LocationPoint)?.Point;
			OperationAreaArrangement conf = new OperationAreaArrangement(fi);

			List<string> paramNames = new List<string>() { "Op_area_r1" + table_bin, "Op_area_r2" + table_bin, "Op_area_r3" + table_bin };
			paramNames.ForEach(pName =>
			{
				double length = 0;
				ce_parameters.tryGetValue(pName, out length, UnitTypeId.Millimeters);

				// A radius at or below the comparison threshold, zero included, adds no area. The
				// return only leaves this lambda call, so the next radius name is still processed.
				if (length <= ComparisonTreshold.DECIMAL_COMPARISON_TRESHOLD) { return; }

				if (operationType == 1)
				{
					OperationAreaOrientation areaOrientation = OperationAreaOrientation.CreateForCircle(location.FromInternalUnits(UnitTypeId.Millimeters), length);
					conf.AddOperationArea(areaOrientation);
				}
				else if (operationType == 2)
				{
					// The sector starts at the plan angle from the Y axis to the facing direction,
					// turned by direction and back by half the opening, so it is centred on facing
					// plus direction. Example: facing along Y with direction 0 and opening π/2
					// gives start -π/4 and end π/4.
					double elementOrientationAngle = XYZ.BasisY.ToUV().AngleTo(fi.FacingOrientation.ToUV());
					elementOrientationAngle += direction - operation_angle / 2;
					OperationAreaOrientation areaOrientation = OperationAreaOrientation.CreateForSector(location.FromInternalUnits(UnitTypeId.Millimeters), length, elementOrientationAngle, elementOrientationAngle + operation_angle);
					conf.AddOperationArea(areaOrientation);
				}
				else if (operationType == 3)
				{
					// The diamond receives direction unchanged as its rotation, and
					// CreateForDiamond derives its angle range from it.
					OperationAreaOrientation areaOrientation = OperationAreaOrientation.CreateForDiamond(location.FromInternalUnits(UnitTypeId.Millimeters), length, direction);
					conf.AddOperationArea(areaOrientation);
				}
			});

			return conf;
		}
	}

}
