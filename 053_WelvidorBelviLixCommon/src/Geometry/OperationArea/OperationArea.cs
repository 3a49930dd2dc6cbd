/*
 * Models the operation areas drawn around a family instance and the line style for each one.
 * OperationAreaOrientation describes one shape, circle, sector, diamond or rectangle, by origin,
 * size and angles. Providers add these shapes to an OperationAreaArrangement, which keeps them
 * sorted by radius. Reading OperationAreas pairs each stored shape, by its sorted position, with a
 * style from OperationAreaLineStyle chosen by the instance's domain and that position, so the
 * smallest radius gets the first style. Sprinkler instances allow only one area, while electrical
 * positions after the second all share the third style.
 */
using Autodesk.Revit.DB;

using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.Geometry;

using System;
using System.Collections.Generic;
using System.Linq;
namespace Welvidor.BelviLix.Common.Geometry.OperationArea
{
	using View = Autodesk.Revit.DB.View;

	/// <summary>
	/// Builds the named, coloured line style for an operation area. Every style uses weight 1, the
	/// Solid pattern and the projection graphics style type.
	/// </summary>
	public static class OperationAreaLineStyle
	{
		private static readonly string ElecName1 = "MC Electrical Operation Area 1";
		private static readonly string ElecName2 = "MC Electrical Operation Area 2";
		private static readonly string ElecName3 = "MC Electrical Operation Area 3";
		private static readonly string SprinklerName = "MC Sprinkler Operation Area";

		private static readonly Color ElecColor1 = new Color(255, 0, 0);
		private static readonly Color ElecColor2 = new Color(255, 128, 0);
		private static readonly Color ElecColor3 = new Color(255, 255, 0);
		private static readonly Color SprinklerColor = new Color(0, 0, 255);

		private static readonly int DefaultWeight = 1;
		private static readonly string DefaultPattern = "Solid";

		public static LineStyle Create(OperationAreaDomain domain, OperationAreaSequenceOrder order)
		{
			switch (domain)
			{
				case OperationAreaDomain.Electrical:
					return CreateElectrical(order);

				case OperationAreaDomain.Sprinkler:
					// Sprinkler areas have a single style, so any order other than First throws
					// InvalidOperationException. That happens when a sprinkler arrangement holds
					// more than one area.
					if (order != OperationAreaSequenceOrder.First)
						throw new InvalidOperationException("Sprinkler doesn't support the given order (" + order.ToString("G") + ").");
					return CreateSprinkler();
			}
			// Reached only for a domain value not handled by the cases above.
			throw new ArgumentOutOfRangeException(nameof(domain), domain, null);
		}

		private static LineStyle CreateElectrical(OperationAreaSequenceOrder order)
		{
			string name;
			Color color;
			switch (order)
			{
				case OperationAreaSequenceOrder.First:
					name = ElecName1;
					color = ElecColor1;
					break;
				case OperationAreaSequenceOrder.Second:
					name = ElecName2;
					color = ElecColor2;
					break;
				// Every order after Second lands here and shares the third name and colour.
				default:
					name = ElecName3;
					color = ElecColor3;
					break;
			}
			return new LineStyle(name, color, DefaultWeight, DefaultPattern, GraphicsStyleType.Projection);
		}

		private static LineStyle CreateSprinkler()
		{
			return new LineStyle(SprinklerName, SprinklerColor, DefaultWeight, DefaultPattern, GraphicsStyleType.Projection);
		}

	}

	public class OperationArea
	{
		public OperationArea(OperationAreaOrientation arrangement, LineStyle ls)
		{
			Orientation = arrangement;
			LineStyle = ls;
		}

		public OperationAreaOrientation Orientation { get; private set; }

		public LineStyle LineStyle { get; private set; }
	}

	public class OperationAreaArrangement
	{
		/// <summary>
		/// Category id compared with CategoryOf64 to tell sprinkler instances from all others.
		/// </summary>
		private const long SprinklerInstanceCategory = -2008099L;

		public OperationAreaArrangement(FamilyInstance fi)
		{
			Instance = fi;
		}

		public FamilyInstance Instance { get; private set; }

		/// <summary>
		/// Null when the instance or its document is null.
		/// </summary>
		public View TargetView { get { return Instance?.Document?.ActiveView; } }

		/// <summary>
		/// Ordered by OperationAreaOrientation.CompareTo, which means ascending Radius. An area
		/// whose radius equals one already stored counts as a duplicate and is not added, so
		/// rectangles, which keep Radius 0, survive at most once.
		/// </summary>
		private readonly SortedSet<OperationAreaOrientation> operAreas = new SortedSet<OperationAreaOrientation>(Comparer<OperationAreaOrientation>.Default);

		public IEnumerable<OperationArea> OperationAreas
		{
			get
			{
				// A new list is built on every read. Index i picks both the stored area and its
				// sequence order, so the sort by radius decides which style each area gets.
				List<OperationArea> ret = new List<OperationArea>(operAreas.Count);
				for (int i = 0; i < operAreas?.Count; i++)
				{
					var seqOrder = OrderByIndex(i);
					var domain = ElementDomain(Instance);
					var ls = OperationAreaLineStyle.Create(domain, seqOrder);
					var opAr = new OperationArea(operAreas.ElementAt(i), ls);
					ret.Add(opAr);
				}
				return ret;
			}
		}

		public static OperationAreaSequenceOrder OrderByIndex(int index)
		{
			// Enum.GetValues lists the members sorted by their underlying values, so index 0 maps
			// to the lowest one. An index past the last member makes ElementAt throw
			// ArgumentOutOfRangeException.
			return Enum.GetValues(typeof(OperationAreaSequenceOrder)).Cast<OperationAreaSequenceOrder>().ElementAt(index);
		}

		public static OperationAreaDomain ElementDomain(FamilyInstance fi)
		{
			// Every instance outside that category is treated as electrical.
			if (ElementBase.CategoryOf64(fi) == SprinklerInstanceCategory)
				return OperationAreaDomain.Sprinkler;
			return OperationAreaDomain.Electrical;
		}

		public void AddOperationArea(OperationAreaOrientation oao)
		{
			// SortedSet.Add leaves the set unchanged when an area of equal radius is already
			// present.
			operAreas.Add(oao);
		}

		public void ClearOperationAreas()
		{
			operAreas.Clear();
		}
	}
	/// <summary>
	/// Has no public setters. The private constructors fill in shape and size, and each Create
	/// method then sets the angles that suit its shape.
	/// </summary>
	public class OperationAreaOrientation : IComparable<OperationAreaOrientation>
	{
		private OperationAreaOrientation(XYZ origin, double radius_mm, OperationAreaShape shape)
		{
			Radius = radius_mm;
			Origin = origin;
			AreaShape = shape;
		}

		private OperationAreaOrientation(XYZ origin, double width_mm, double height_mm)
		{
			RectangleWidth = width_mm;
			RectangleHeight = height_mm;
			Origin = origin;
			AreaShape = OperationAreaShape.Rectangle;
		}


		/// <summary>
		/// Get the radius.
		/// </summary>
		/// <returns>double, the radius in millimeters</returns>
		public double Radius { get; private set; }

		/// <summary>
		/// Get the origin.
		/// </summary>
		/// <returns>XYZ, the origin in millimeters</returns>
		public XYZ Origin { get; private set; }

		/// <summary>
		/// Get the starting angle in a sector shape.
		/// </summary>
		/// <returns>double, the angle as radians, 0 if not applicable</returns>
		public double StartAngle { get; private set; }

		/// <summary>
		/// Get the ending angle in a sector shape.
		/// </summary>
		/// <returns>double, the angle as radians, 0 if not applicable</returns>
		public double EndAngle { get; private set; }
		
		/// <summary>
		/// Get the rectangle width.
		/// </summary>
		/// <returns>double, the width in millimeters</returns>
		public double RectangleWidth { get; private set; }

		/// <summary>
		/// Get the rectangle height.
		/// </summary>
		/// <returns>double, the height in millimeters</returns>
		public double RectangleHeight { get; private set; }
		
		
		/// <summary>
		/// Get the value of AreaShape
		/// </summary>
		public OperationAreaShape AreaShape { get; private set; }

		public static OperationAreaOrientation CreateForCircle(XYZ origin, double radius)
		{
			var area_shape = new OperationAreaOrientation(origin, radius, OperationAreaShape.Circle);
			area_shape.StartAngle = 0;
			area_shape.EndAngle = 2 * Math.PI;
			return area_shape;
		}

		/// <summary>
		/// Angles are stored as given, in radians, with no normalisation.
		/// </summary>
		public static OperationAreaOrientation CreateForSector(XYZ origin, double radius, double startAng, double endAng)
		{
			var area_shape = new OperationAreaOrientation(origin, radius, OperationAreaShape.Sector);
			area_shape.StartAngle = startAng;
			area_shape.EndAngle = endAng;
			return area_shape;
		}

		/// <summary>
		/// The length l becomes Radius, so diamonds are sorted together with circles and sectors by
		/// that value. The angle range is a full turn starting at dir.
		/// </summary>
		public static OperationAreaOrientation CreateForDiamond(XYZ origin, double l, double dir)
		{
			var area_shape = new OperationAreaOrientation(origin, l, OperationAreaShape.Diamond);
			area_shape.StartAngle = dir;
			area_shape.EndAngle = dir + 2 * Math.PI;
			return area_shape;
		}
		/// <summary>
		/// Only StartAngle is set, so for a rectangle both EndAngle and Radius stay 0.
		/// </summary>
		public static OperationAreaOrientation CreateForRectangle(XYZ origin, double w, double h, double dir)
		{
			var area_shape = new OperationAreaOrientation(origin, w, h);
			area_shape.StartAngle = dir;
			return area_shape;
		}

		/// <summary>
		/// Compares by Radius alone and ignores shape, origin and angles. The arrangement's sorted
		/// set uses this as both its ordering and its duplicate test.
		/// </summary>
		public int CompareTo(OperationAreaOrientation other)
		{
			return Radius.CompareTo(other.Radius);
		}
	}
}
