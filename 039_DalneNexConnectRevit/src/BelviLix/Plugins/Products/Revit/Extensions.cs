using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Models.Spaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;

namespace BelviLix.Plugins.Products.Revit
{
	/// <summary>
	/// This class contains all additional extensions for Revit - plugin interaction in this project.
	/// </summary>
	public static class Extensions
	{
		/// <summary>
		/// Converts an Autodesk.Revit.DB.XYZ object into an System.Windows.Media.Media3D.Point3D object.
		/// </summary>
		/// <param name="point">An Autodesk.Revit.DB.XYZ object.</param>
		/// <returns>An System.Windows.Media.Media3D.Point3D object or an empty System.Windows.Media.Media3D.Point3D if the conversion fails.</returns>
		public static Point3D ToPoint3D(this XYZ point)
		{
			// A null point throws here and is turned into the origin, so callers cannot tell a
			// failed conversion from a real point at (0,0,0).
			try
			{
				return new Point3D
				{
					X = point.X,
					Y = point.Y,
					Z = point.Z
				};
			}
			catch
			{
				return new Point3D();
			}
		}
		/// <summary>
		/// Converts an Autodesk.Revit.DB.XYZ object into an System.Windows.Media.Media3D.Vector3D object.
		/// </summary>
		/// <param name="point">An Autodesk.Revit.DB.XYZ object.</param>
		/// <returns>An System.Windows.Media.Media3D.Vector3D object or an empty System.Windows.Media.Media3D.Vector3D if the conversion fails.</returns>
		public static Vector3D ToVector3D(this XYZ point)
		{
			// A null point falls back to the zero vector, just as ToPoint3D falls back to the
			// origin.
			try
			{
				return new Vector3D
				{
					X = point.X,
					Y = point.Y,
					Z = point.Z
				};
			}
			catch
			{
				return new Vector3D();
			}
		}
		/// <summary>
		/// Converts an System.Windows.Media.Media3D.Point3D object into an Autodesk.Revit.DB.XYZ object.
		/// </summary>
		/// <param name="point">An System.Windows.Media.Media3D.Point3D object.</param>
		/// <returns>An Autodesk.Revit.DB.XYZ object or an empty Autodesk.Revit.DB.XYZ if the conversion fails.</returns>
		public static XYZ ToXYZ(this Point3D point)
		{
			// Point3D is a struct, so this catch only covers the XYZ constructor throwing.
			try
			{
				return new XYZ(point.X, point.Y, point.Z);
			}
			catch
			{
				return new XYZ();
			}
		}
		/// <summary>
		/// Converts an System.Windows.Media.Media3D.Vector3D object into an Autodesk.Revit.DB.XYZ object.
		/// </summary>
		/// <param name="vector">An System.Windows.Media.Media3D.Vector3D object.</param>
		/// <returns>An Autodesk.Revit.DB.XYZ object or an empty Autodesk.Revit.DB.XYZ if the conversion fails.</returns>
		public static XYZ ToXYZ(this Vector3D vector)
		{
			try
			{
				return new XYZ(vector.X, vector.Y, vector.Z);
			}
			catch
			{
				return new XYZ();
			}
		}
		/// <summary>
		/// Converts an Autodesk.Revit.DB.Mechanical.Space object into a BelviLix.Plugins.Models.Spaces.Space object.
		/// </summary>
		/// <param name="mechanicalSpace">An Autodesk.Revit.DB.Mechanical.Space object.</param>
		/// <returns>A BelviLix.Plugins.Models.Spaces.Space object or an empty BelviLix.Plugins.Models.Spaces.Space if the conversion fails.</returns>
		public static Space ToPluginSpace(this Autodesk.Revit.DB.Mechanical.Space mechanicalSpace)
		{
			try
			{
				var pluginSpace = new Space();
				pluginSpace.Id = mechanicalSpace.UniqueId;
				pluginSpace.Name = mechanicalSpace.Name;
				pluginSpace.SupplyAirFlow = mechanicalSpace.DesignSupplyAirflow;
				pluginSpace.ExtractAirflow = mechanicalSpace.DesignExhaustAirflow;
				pluginSpace.CoolingDemand = mechanicalSpace.DesignCoolingLoad;
				pluginSpace.HeatingDemand = mechanicalSpace.DesignHeatingLoad;
				// The height is stored in millimetres while the airflow and load values keep
				// whatever units DesignSupplyAirflow and the related properties return.
				pluginSpace.Height = UnitUtils.ConvertFromInternalUnits(mechanicalSpace.UnboundedHeight, UnitTypeId.Millimeters);
				pluginSpace.Curves = new List<SpaceCurve>();

				// Get space level:
				var level = mechanicalSpace.Level;
				pluginSpace.Level = level;

				// Get space boundaries:
				var options = new SpatialElementBoundaryOptions();
				// With default options Revit returns one list per closed loop, outer boundary and
				// any holes, and all of them are flattened into Curves below.
				var segmentsList = mechanicalSpace.GetBoundarySegments(options);

				foreach (var segments in segmentsList)
				{
					foreach (var segment in segments)
					{
						// Only the two end points are kept, so arcs are stored as straight chords
						// and every curve is typed "Line".
						var curve = segment.GetCurve();

						var startPoint = curve.GetEndPoint(0);
						var endPoint = curve.GetEndPoint(1);

						// The points are converted to millimetres before leaving Revit units, so 1
						// foot becomes 304.8 mm.
						var startPointMillimeters = ConvertFeetToMillimeters(startPoint);
						var endPointMillimeters = ConvertFeetToMillimeters(endPoint);

						var spaceCurve = new SpaceCurve
						{
							StartPoint = startPointMillimeters.ToPoint3D(),
							EndPoint = endPointMillimeters.ToPoint3D(),
							Type = "Line"
						};
						pluginSpace.Curves.Add(spaceCurve);
					}
				}
				return pluginSpace;
			}
			catch
			{
				// Any failure yields an empty Space with no Id, which ToPluginSpace(Space,
				// UIDocument) cannot match back to an element.
				return new Space();
			}
		}

		/// <summary>
		/// Converts a BelviLix.Plugins.Models.Spaces.Space object into an Autodesk.Revit.DB.Mechanical.Space object.
		/// </summary>
		/// <param name="pluginSpace">A BelviLix.Plugins.Models.Spaces.Space object.</param>
		/// <param name="uiDocument">An Autodesk.Revit.UI.UIDocument object.</param>
		/// <returns>An Autodesk.Revit.DB.Mechanical.Space object or null if the conversion fails.</returns>
		public static Autodesk.Revit.DB.Mechanical.Space ToPluginSpace(this Space pluginSpace, UIDocument uiDocument)
		{
			try
			{
				// Single throws when no spatial element, or more than one, has this UniqueId, and
				// the catch turns that into null. A matching Room that is not a mechanical Space
				// also gives null through the cast.
				var mechanicalSpace = new FilteredElementCollector(uiDocument.Document)
					.OfClass(typeof(SpatialElement))
					.Single(s => s.UniqueId == pluginSpace.Id) as Autodesk.Revit.DB.Mechanical.Space;

				if (mechanicalSpace != null)
				{
					return mechanicalSpace;
				}
			}
			catch (Exception ex)
			{
				return null;
			}

			return null;
		}
		/// <summary>
		/// Converts a point in model space units from feet to millimeters.
		/// </summary>
		/// <param name="point">A point in model space units measured in feet.</param>
		/// <returns>A new point with coordinates converted to millimeters.</returns>
		public static XYZ ConvertFeetToMillimeters(XYZ point)
		{
			// Revit's internal length unit is feet, so the input is taken to be in feet whatever
			// the model's display units are.
			var x = UnitUtils.ConvertFromInternalUnits(point.X, UnitTypeId.Millimeters);
			var y = UnitUtils.ConvertFromInternalUnits(point.Y, UnitTypeId.Millimeters);
			var z = UnitUtils.ConvertFromInternalUnits(point.Z, UnitTypeId.Millimeters);
			return new XYZ(x, y, z);
		}

		/// <summary>
		/// Converts a point in model space units from millimeters to feet.
		/// </summary>
		/// <param name="point">A point in model space units measured in millimeters.</param>
		/// <returns>A new point with coordinates converted to feet.</returns>
		public static XYZ ConvertMillimetersToFeet(XYZ point)
		{
			// This is the inverse of ConvertFeetToMillimeters, so 304.8 mm becomes 1 foot.
			var x = UnitUtils.ConvertToInternalUnits(point.X, UnitTypeId.Millimeters);
			var y = UnitUtils.ConvertToInternalUnits(point.Y, UnitTypeId.Millimeters);
			var z = UnitUtils.ConvertToInternalUnits(point.Z, UnitTypeId.Millimeters);
			return new XYZ(x, y, z);
		}
	}
}
