/*
 * Holds one diagram item's layout state. LocationRight and LocationUp are the X and Y of its
 * point, DirectionX and DirectionY are direction signs, and the rest are adjusted symbol size,
 * origin shift and the flip and moved-to-level flags.
 */
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Electrical.RiserDiagram
{
    public class SchematicOrientation
    {
        private Transform transformDrawDir;

        public SchematicOrientation(double locationUpIn, double locationRightIn, double directionX, double directionY)
        {
            LocationRight = locationRightIn;
            LocationUp = locationUpIn;
            DirectionX = directionX;
            DirectionY = directionY;
            AdjustedLength = 0;
            AdjustedWidth = 0;
            OriginExtraShift = 0;
            DrawingDirectionTransform = null;
            IsFlipped = false;
            IsMovedToLevels = false;
        }

        public double LocationRight { get; set; }
        public double LocationUp { get; set; }
        public double OriginExtraShift { get; set; }
        public double DirectionX { get; set; }
        public double DirectionY { get; set; }
        /// <summary>
        /// Setting a non-null transform moves the current location through it at once and drops Z.
        /// Locations written afterwards are not transformed, and setting a transform twice applies
        /// both. Example: a 90° rotation about the origin maps (3, 1) to (-1, 3). Assigning null,
        /// as the constructor does, leaves the location unchanged.
        /// </summary>
        public Transform DrawingDirectionTransform
        {
            get { return transformDrawDir; }
            set
            {
                transformDrawDir = value;
                if (value != null)
                {
                    XYZ pt = new XYZ(LocationRight, LocationUp, 0);
                    XYZ pt2 = transformDrawDir.OfPoint(pt);
                    LocationRight = pt2.X;
                    LocationUp = pt2.Y;
                }
            }
        }
        public double AdjustedLength { get; set; }
        public double AdjustedWidth { get; set; }
        public bool IsFlipped { get; set; }
        public bool IsMovedToLevels { get; set; }
    }
}
