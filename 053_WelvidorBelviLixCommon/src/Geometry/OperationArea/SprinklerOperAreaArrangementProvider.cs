using Autodesk.Revit.DB;

using Welvidor.RevitAPI.Geometry;
using Welvidor.RevitCommonUtils;

using System;
namespace Welvidor.BelviLix.Common.Geometry.OperationArea
{
	/// <summary>
	/// Builds the single operation area of a sprinkler from its shared parameters.
	/// </summary>
	public class SprinklerOperAreaArrangementProvider : IOperationAreaArrangementProvider
	{
		private static SprinklerOperAreaArrangementProvider instance;

		private SprinklerOperAreaArrangementProvider()
		{
		}

		public static SprinklerOperAreaArrangementProvider Default
		{
			get
			{
				if (instance == null)
				{
					instance = new SprinklerOperAreaArrangementProvider();
				}
				return instance;
			}
		}

		public OperationAreaArrangement FetchArrangement(FamilyInstance fi)
		{
			double angle = 0;
			string operationAreaType = "";
			double flow = 0;
			double width = 0;
			double height = 0;
			double operationAreaLength = 0;
			double operationAreaWidth = 0;
			if (!CElementParameters.tryGetValue<double>(fi, CSharedParamId.SprinklerOperAreaRadius, out flow))
			{
				flow = 0;
			}

			// Without a stored area value there is nothing to draw and null is returned.
			if (flow == 0)
			{
				return null;
			}

			if (!CElementParameters.tryGetValue<string>(fi.Symbol, CSharedParamId.SprinklerOperAreaType, out operationAreaType))
			{
				operationAreaType = string.Empty;
			}
			if (string.IsNullOrEmpty(operationAreaType))
			{
				return null;
			}

			OperationAreaShape shape = OperationAreaShape.Undefined;
			// Codes other than "R", "S" and "RECT" leave the shape Undefined and fall into the
			// round branch.
			if (operationAreaType == "R")
			{
				shape = OperationAreaShape.Circle;
			}
			else if (operationAreaType == "S")
			{
				shape = OperationAreaShape.Sector;
			}
			else if (operationAreaType == "RECT")
			{
				shape = OperationAreaShape.Rectangle;
			}

			if (!CElementParameters.tryGetValue<double>(fi.Symbol, CSharedParamId.SprinklerOperAreaAngle, out angle))
			{
				angle = 0;
			}

			if (shape == OperationAreaShape.Circle)
			{
				// in case of circular area, the angle is by definition two pi
				angle = 2 * Math.PI;
			}
			// Create the operation area configuration object.
			// The operation area configuration object is a handle object that is used for drawing the operation area.
			OperationAreaArrangement conf = new OperationAreaArrangement(fi);
			// update the location information
			XYZ loc = (fi.Location as LocationPoint)?.Point;


			// if the area is not ractangular, calculate the radius and update the operation area configuration object
			if (shape != OperationAreaShape.Rectangle)
			{
				// the formula is area = angle * radius * radius / 2
				// radius = sqrt(area * 2/angle)
				double radius = Math.Sqrt(flow * 2 / angle);
				// The radius comes out in internal units and is converted to millimeters for
				// drawing.
				double convertedRadius = UnitUtils.ConvertFromInternalUnits(radius, UnitTypeId.Millimeters);
				// if the shape is sector, calculte the start angle for it
				if (shape == OperationAreaShape.Sector)
				{
					// calculate rotated angle
					double startAng = 0;
					// The Z sign of hand cross facing tells whether the instance is mirrored,
					// which changes how the start angle is taken.
					XYZ handOrientationVector = fi.HandOrientation.CrossProduct(fi.FacingOrientation);
					double ang = XYZ.BasisZ.AngleTo(handOrientationVector);
					if (ang < Math.PI / 2)
					{
						startAng = XYZ.BasisY.ToUV().AngleTo(fi.FacingOrientation.ToUV());
					}
					else
					{
						double wantedAngle = XYZ.BasisX.ToUV().AngleTo(fi.HandOrientation.ToUV());
						// In the mirrored case the sector ends at the hand direction, so it starts
						// one opening angle earlier.
						startAng = wantedAngle - angle;
					}
					OperationAreaOrientation taa = OperationAreaOrientation.CreateForSector(loc.FromInternalUnits(UnitTypeId.Millimeters), convertedRadius, startAng, startAng + angle);
					conf.AddOperationArea(taa);
				}
				// if the shape is circle, create circle shape
				else if (shape == OperationAreaShape.Circle)
				{
					conf.AddOperationArea(OperationAreaOrientation.CreateForCircle(loc.FromInternalUnits(UnitTypeId.Millimeters), convertedRadius));
				}
			}

			// if the shape is rectangle
			else
			{
				// read the operation area length and width values
				if (!CElementParameters.tryGetValue<double>(fi, CSharedParamId.SprinklerOperAreaLength, out operationAreaLength))
				{
					// A missing length or width defaults to 1 internal unit, that is 304.8 mm
					// after scaling.
					operationAreaLength = 1;
				}

				if (!CElementParameters.tryGetValue<double>(fi, CSharedParamId.SprinklerOperAreaWidth, out operationAreaWidth))
				{
					operationAreaWidth = 1;
				}
				// 304.8 turns feet into millimeters, e.g. 2 internal units give 609.6 mm.
				width = operationAreaLength * 304.8;
				height = operationAreaWidth * 304.8;
				// calculate the orientation of the rectangle
				double ang = XYZ.BasisY.ToUV().AngleTo(fi.HandOrientation.ToUV());
				// update the operation area configuration object
				OperationAreaOrientation taa = OperationAreaOrientation.CreateForRectangle(loc.FromInternalUnits(UnitTypeId.Millimeters), width, height, ang);
				conf.AddOperationArea(taa);
			}
			return conf;
		}
	}

}
