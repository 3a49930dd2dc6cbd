using System;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Geometry;

namespace Welvidor.BelviLix.Common.Data
{
    /// <summary>
    /// This struct (value type) describes distance based on the start and end points.
    /// </summary>
    public struct DistanceMeasurement
    {
        public DistanceMeasurement( XYZ sp, XYZ ep)
        {
            // An ArgumentException is thrown instead of ArgumentNullException for null points.
            if( sp == null || ep == null)
                throw new ArgumentException("Arguments cannot be null");

            StartPoint = sp; 
            EndPoint = ep;
        }

        public static DistanceMeasurement Zero
        {
            get
            {
                return new DistanceMeasurement(new XYZ(0, 0, 0), new XYZ(0, 0, 0));
            }
        }

        public XYZ StartPoint { get; private set; }

        public XYZ EndPoint { get; private set; }

        public XYZ Direction
        {
            get
            {
                // When the points coincide the vector has zero length, so it cannot give a usable
                // direction.
                return (EndPoint.Subtract(StartPoint)).Normalize();
            }
        }

        public bool IsZero
        {
            get
            {
                // The tolerance is in feet, Revit's internal length unit; 0.00001 ft is about
                // 0.003 mm.
                return Distance(UnitTypeId.Feet) < 0.00001;
            }
        }

        /// <summary>
        /// Calculates distance in given unit.
        /// </summary>
        /// <param name="unit">Unit to use.</param>
        /// <returns>Distance in given unit.</returns>
        public double Distance(ForgeTypeId unit)
        {
            // Rejects non-length units, such as area units, which would convert to a wrong value.
            if (!UnitUtils.IsValidUnit(SpecTypeId.Length, unit))
            {
                throw new ArgumentException("Unit not valid for length unit type.");
            }

            double distForgeUnit = StartPoint.DistanceTo(EndPoint);
            return UnitUtils.ConvertFromInternalUnits( distForgeUnit, unit);
        }

        /// <summary>
        /// Creates a new DistanceMeasurement instance with a new end point by using 
        /// given distance value and its unit. End point depends from start point and 
        /// travel direction from start point to end point.
        /// </summary>
        /// <param name="dist">Distance value.</param>
        /// <param name="unit">Unit for distance.</param>
        /// <returns>New DistanceMeasurement instance.</returns>
        public DistanceMeasurement NewByDistange(double dist, ForgeTypeId unit)
        {
            double distForgeUnit = UnitUtils.ConvertToInternalUnits(dist, unit);

            // Keeps the start point and direction and moves only the end, e.g. 1000 mm along +X
            // from the origin ends near (3.28, 0, 0) in feet.
            XYZ newEndPoint = StartPoint.Add(Direction.Multiply(distForgeUnit));

            return new DistanceMeasurement(StartPoint, newEndPoint);
        }

        public Line GetLine(bool bound)
        {
            if (bound)
            {
                // A bound line needs distinct points, so this fails for a zero measurement.
                return Line.CreateBound(StartPoint, EndPoint);
            }

            return Line.CreateUnbound(StartPoint, Direction);
        }

        public XYZ GetIntersection(DistanceMeasurement other, bool bound)
        {
            // Check if lines are not parallel.
            if (Direction.IsAlmostEqualTo(other.Direction) || Direction.IsAlmostEqualTo(other.Direction.Negate()))
            {
                return null;
            }

            return GeometryUtils.GetIntersectionPoint(GetLine(bound), other.GetLine(bound));
        }

        /// <summary>
        /// Finds an intersection point if lines or vectors in question are perpendicular i.e. L shaped point
        /// </summary>
        /// <param name="other">Other distance</param>
        /// <param name="normal">Normal from which orientation to check the vectors. 
        /// The orientation is important if data source positions is not guaranteed and can have directions variations in all XYZ axis</param>
        /// <returns>Intersection point or null</returns>
        public XYZ GetIntersectionPerpendicular(DistanceMeasurement other, XYZ normal)
        {
            // Check if the vectors from which the lines are createre are not parallel.
            if (Direction.IsAlmostEqualTo(other.Direction) || Direction.IsAlmostEqualTo(other.Direction.Negate()))
            {
                return null;
            }

            Plane plane = PlaneExtension.Create(Direction, EndPoint);
            // The other line is turned 90 degrees about the normal, giving the perpendicular leg
            // of the L from its end point.
            XYZ direction = other.Direction.CrossProduct(normal).Normalize();
            Autodesk.Revit.DB.Line linebound = Autodesk.Revit.DB.Line.CreateUnbound(other.EndPoint, direction);


            // The plane is normal to this direction through this end point, so the hit lies level
            // with where this measurement ends.
            return plane.Intersect(linebound);
        }
    }
}
