/*
 * Describes a box by two XYZ corners, taken either from given points or from a text note's
 * bounding box in a view, and measures how such boxes overlap. Intersects uses a Revit Outline in
 * three dimensions, while the overlap-size methods look only at X and Y. MoveDistance combines the
 * two: for every box in a list that the Outline test reports as intersecting, it takes the shorter
 * side of the XY overlap, and it returns the largest of these.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace ZenvaTo
{
    public class ClearanceTextPosInfo
    {
        /// <summary>
        /// These are the box corners; the XY overlap methods take the min and max of each axis
        /// themselves, so they still work if a coordinate of min exceeds that of max.
        /// </summary>
        public XYZ min;
        public XYZ max;

        //if the contianer have intersection with the given listTextPosInfo
        public bool Intersects(List<ClearanceTextPosInfo> listTextPosInfo)
        {
            // A null list counts as no intersection.
            if (null == listTextPosInfo)
                return false;

            foreach (var item in listTextPosInfo)
            {
                if (Intersects(item))
                    return true;
            }
            return false;
        }

        public bool Intersects(ClearanceTextPosInfo textPosInfo)
        {
            Outline outline = new Outline(textPosInfo.min, textPosInfo.max);
            Outline outlineToCheck = new Outline(this.min, this.max);
            return outlineToCheck.Intersects(outline, 0.0);
        }

        public double IntersectionDiagonalLength(ClearanceTextPosInfo textPosInfo)
        { 
            double xInter1 = this.min.X;
            double yInter1 = this.min.Y;
            double xInter2 = this.max.X;
            double yInter2 = this.max.Y;

            double xInter3 = textPosInfo.min.X;
            double yInter3 = textPosInfo.min.Y;
            double xInter4 = textPosInfo.max.X;
            double yInter4 = textPosInfo.max.Y;

            // The XY overlap runs from the larger of the two lower bounds to the smaller of the
            // two upper bounds, e.g. this box (0,0)-(4,2) and the other (3,1)-(6,5) give x 3..4
            // and y 1..2.
            double maxXMin = Math.Max(Math.Min(xInter1, xInter2), Math.Min(xInter3, xInter4));
            double maxYMin = Math.Max(Math.Min(yInter1, yInter2), Math.Min(yInter3, yInter4));
            double minXMax = Math.Min(Math.Max(xInter1, xInter2), Math.Max(xInter3, xInter4));
            double minYMax = Math.Min(Math.Max(yInter1, yInter2), Math.Max(yInter3, yInter4));

            // Strict comparisons mean boxes that only touch along an edge return 0; the example
            // above gives a diagonal of sqrt(2) ≈ 1.414, with Z set to 0.
            if (maxXMin < minXMax && maxYMin < minYMax)
            {
                XYZ minPoint = new XYZ(maxXMin, maxYMin, 0);
                XYZ maxPoint = new XYZ(minXMax, minYMax, 0);

                return minPoint.DistanceTo(maxPoint);
            }
            return 0;
        }

        public double IntersectionShortEdgeLength(ClearanceTextPosInfo textPosInfo)
        {
            double xInter1 = this.min.X;
            double yInter1 = this.min.Y;
            double xInter2 = this.max.X;
            double yInter2 = this.max.Y;

            double xInter3 = textPosInfo.min.X;
            double yInter3 = textPosInfo.min.Y;
            double xInter4 = textPosInfo.max.X;
            double yInter4 = textPosInfo.max.Y;

            double maxXMin = Math.Max(Math.Min(xInter1, xInter2), Math.Min(xInter3, xInter4));
            double maxYMin = Math.Max(Math.Min(yInter1, yInter2), Math.Min(yInter3, yInter4));
            double minXMax = Math.Min(Math.Max(xInter1, xInter2), Math.Max(xInter3, xInter4));
            double minYMax = Math.Min(Math.Max(yInter1, yInter2), Math.Max(yInter3, yInter4));

            if (maxXMin < minXMax && maxYMin < minYMax)
            {
                double lengthX = minXMax - maxXMin;
                double lengthY = minYMax - maxYMin;
                // Returns the shorter side of the overlap, 1 for the example boxes; shifting one
                // box that far along that axis leaves the two only touching.
                if (lengthX < lengthY)
                    return lengthX;
                else
                    return lengthY;
            }
            return 0;

        }
         
        public double MoveDistance(List<ClearanceTextPosInfo> listTextPosInfo)
        {
            if (null == listTextPosInfo)
                return 0.0;
            double dMax = 0.0;
            foreach (var item in listTextPosInfo)
            {
                // Only boxes passing the Outline test are measured; one that passes it but has no
                // XY overlap area adds 0, and an empty or null list gives 0.
                if (Intersects(item))
                {
                   double dCurrent = IntersectionShortEdgeLength(item);
                   if (dCurrent > dMax)
                       dMax = dCurrent;
                }
            }
            return dMax;
        }

        public bool isContaindedByOutLine(Outline outline)
        {
            Outline textPosOutLine = new Outline(min, max);
            // Allows a tolerance of 1e-06 when checking that this box lies inside the given
            // outline.
            return outline.ContainsOtherOutline(textPosOutLine, 1e-06);

        }

        public ClearanceTextPosInfo(XYZ minStart, XYZ maxEnd)
        {
            this.min = minStart;
            this.max = maxEnd;
        }


        public ClearanceTextPosInfo(TextNote textNote, View view)
        {
            // The corners come from the note's bounding box as seen in the given view.
            BoundingBoxXYZ bBox = textNote.get_BoundingBox(view);
            this.min = bBox.Min;
            this.max = bBox.Max;
        }

    }
}
