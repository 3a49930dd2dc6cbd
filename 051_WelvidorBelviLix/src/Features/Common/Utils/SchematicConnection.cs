/*
 * Holds how one schematic line end or one attached symbol is linked to a line, and keeps a symbol
 * at the same offset from that line when the line moves. A connection is built either for a line
 * end (index 0 or 1, no part) or for a symbol part (index -1). For a symbol, SetDistanceToLine
 * must run first to record an axis and a signed offset. SymbolAdjustmentVectorToLine later reuses
 * both to compute how far the symbol must shift. Until then the offset is zero along X.
 */
using Autodesk.Revit.DB;
using System;


namespace Welvidor.BelviLix.Features.Common.Utils
{
    public class SchematicConnection
    {
        public int LineEndIndex { get; set; }       // zero or one
        public SchematicPart ConnectedPart { get; private set; } // Connected symbol item, if any
        public XYZ ConnectionPointVector { get; set; }
        public double LineRatioForSymbol { get; set; }

        /*
         * These are very highly experimental
         * feature to move symbols also and update
         * its position to remain within the line.
         * 
         */
        private double distanceAlongAxisForSymbol;
        private bool distanceIsAlongX;

        /// <summary>
        /// Connection to a symbol part: index -1 marks it as not being a line end, so IsInLineEnd
        /// is false, and the point vector stays null.
        /// </summary>
        public SchematicConnection(ref SchematicPart part)
        {
            LineEndIndex = -1;
            ConnectionPointVector = null;
            ConnectedPart = part;
            distanceAlongAxisForSymbol = 0;
            distanceIsAlongX = true;
        }

        /// <summary>
        /// Call with 0 or 1
        /// </summary>
        /// <param name="index"></param>
        public SchematicConnection(int index)
        {
            LineEndIndex = index;
            ConnectionPointVector = new XYZ();
            ConnectedPart = null;
            distanceAlongAxisForSymbol = 0;
            distanceIsAlongX = true;
        }

        public bool IsInLineEnd
        {
            get
            {
                return IsLineEnd(LineEndIndex);
            }
        }

        public static bool IsLineEnd(int index)
        {
            return index == 0 || index == 1;
        }

        /// <summary>
        /// Records the symbol's signed offset from intersLine, measured along the axis across the
        /// part's own line. Example: a mostly horizontal part line gives the Y axis. Location (5,3)
        /// and a horizontal intersLine at y=1 meet at (5,1), so the stored distance is 2.
        /// </summary>
        public void SetDistanceToLine(XYZ locationPoint, Line intersLine)
        {
            Line line1 = SchematicMoveUtils.GetLine(ConnectedPart);
            if (line1 == null)
            {
                return;
            }

            // A line nearer the X direction yields false here, so the offset is measured across
            // the line on Y, and the other way round.
            distanceIsAlongX = !IsCloserToXAxis(line1.Direction);

            XYZ lineAxisVector = new XYZ(1, 0, 0);
            if (!distanceIsAlongX)
            {
                lineAxisVector = new XYZ(0, 1, 0);
            }

            // A unit segment along the chosen axis, used only as a direction for the 2D
            // intersection.
            Line dirLine = Line.CreateBound(locationPoint, locationPoint + lineAxisVector);
            XYZ intersectionPoint = CRevGeomUtils.intersectionPointIn2D(intersLine, dirLine);

            if (distanceIsAlongX)
            {
                distanceAlongAxisForSymbol = locationPoint.Subtract(intersectionPoint).X;
            }
            else
            {
                distanceAlongAxisForSymbol = locationPoint.Subtract(intersectionPoint).Y;
            }

            SchematicMoveUtils.DebugPrint(string.Format("SetDistanceToLine {0} alongX {1} distance {2}",
                ConnectedPart.Id64, distanceIsAlongX, distanceAlongAxisForSymbol));
        }

        /// <summary>
        /// Returns the shift that puts a symbol at newLocation back at its recorded offset from the
        /// part's current line. Example, with Y axis and distance 2: newLocation (8,6), line at
        /// y=2, intersection (8,2), vector (0,-4) plus (0,2) gives (0,-2), so the symbol lands at
        /// (8,4).
        /// </summary>
        public XYZ SymbolAdjustmentVectorToLine(XYZ newLocation)
        {
            XYZ lineAxisVector = new XYZ(1, 0, 0);
            if (!distanceIsAlongX)
            {
                lineAxisVector = new XYZ(0, 1, 0);
            }
            Line dirLine = Line.CreateBound(newLocation, newLocation + lineAxisVector);

            Line line = SchematicMoveUtils.GetLine(ConnectedPart);
            if (line == null)
            {
                return XYZ.Zero;
            }

            XYZ lineIntersection = CRevGeomUtils.intersectionPointIn2D(line, dirLine);

            XYZ lineSymbolAdjustmentVector = lineIntersection.Subtract(newLocation);

            return lineSymbolAdjustmentVector.Add(DistanceToAxisVector());
        }

        private XYZ DistanceToAxisVector()
        {
            if (distanceIsAlongX)
            {
                return new XYZ(distanceAlongAxisForSymbol, 0, 0);
            }
            else
            {
                return new XYZ(0, distanceAlongAxisForSymbol, 0);
            }

        }

        /// <summary>
        /// True when the angle to +X lies within pi/4 of 0 or pi, so both directions of a
        /// near-horizontal line count as X.
        /// </summary>
        private bool IsCloserToXAxis(XYZ direction)
        {
            XYZ lineAxisVector = new XYZ(1, 0, 0);
            double angle = lineAxisVector.AngleTo(direction);

            // 0 to pi/4, 3pi/4 to 5pi/4, 7pi/4 to 2pi
            if ((angle >= 0 && angle < Math.PI / 4) ||
               (angle > 3 * Math.PI / 4 && angle < 5 * Math.PI / 4) ||
               (angle > 7 * Math.PI / 4 && angle <= 2 * Math.PI)) 
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
