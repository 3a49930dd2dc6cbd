/*
 * Spaces picked MEP segments away from a reference segment or reference plane in two passes.
 * GroupSpacingElementsInFourDirection measures each segment's offset from the reference's unbound
 * axis and files it under one of four directions, keyed by its distance in feet.
 * CalculateAndSpacingSegments then walks each group in ascending distance and moves every segment
 * along that group's direction to its target, one transaction per move. Both passes build the axis
 * and side direction the same way, so they agree on which side is left.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using BelviLix.Plugins.RevitEx;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.Features1
{
    /// <summary>
    /// Spacing: the picked segments are grouped by the side of the reference they lie on (left or right of it in plan, above
    /// or below it), nearest first, and each is moved across the run so that it stands the spacing from the one before it:
    /// centre to centre, or edge to edge (outer sizes with insulation; the edge distance rounded up to the round value
    /// when one is given). Values in millimetres.
    /// </summary>
    public partial class SegmentAdjustmentInterface
    {
        private void GroupSpacingElementsInFourDirection(RevitElement refEle, List<Element> alignmentElements, ref Dictionary<SpacingDir, SortedDictionary<double, Element>> elementSpacingDict)
        {
            Line refLine = ReferenceLine(refEle);
            if (refLine == null || alignmentElements == null)
                return;
            // Every SpacingDir gets a dictionary even with no segments; groups already present are
            // kept and added to.
            foreach (SpacingDir dir in Enum.GetValues(typeof(SpacingDir)))
                if (!elementSpacingDict.ContainsKey(dir))
                    elementSpacingDict[dir] = new SortedDictionary<double, Element>();

            XYZ side = SideDirection(refLine);
            foreach (Element ele in alignmentElements)
            {
                CRevCurveElement curve = new CRevCurveElement(ele);
                if (curve.line == null)
                    continue;
                // Subtracting the point's projection on the unbound axis leaves the perpendicular
                // offset. For example, a start at (0, 3, 1) from an axis along X gives across 3
                // (side is +Y) and up 1, so the segment goes to sLeft at distance 3.
                XYZ offset = curve.startPoint - refLine.Project(curve.startPoint).XYZPoint;
                double across = offset.DotProduct(side);
                double up = offset.Z;
                // The larger of the plan and vertical offsets picks the direction; a tie goes to
                // left or right, and zero across counts as left.
                SpacingDir dir = Math.Abs(across) >= Math.Abs(up) ? (across >= 0 ? SpacingDir.sLeft : SpacingDir.sRight) : (up >= 0 ? SpacingDir.sUp : SpacingDir.sDown);
                double distance = Math.Abs(dir == SpacingDir.sLeft || dir == SpacingDir.sRight ? across : up);
                // A segment at the same distance as one already in its group is not added, so it
                // is never moved.
                if (!elementSpacingDict[dir].ContainsKey(distance))
                    elementSpacingDict[dir].Add(distance, ele);
            }
        }

        private void CalculateAndSpacingSegments(RevitElement refEle, Dictionary<SpacingDir, SortedDictionary<double, Element>> elementSpacingDict, bool isCenterToCenter, double spacing, double roundValue)
        {
            Line refLine = ReferenceLine(refEle);
            if (refLine == null || elementSpacingDict == null)
                return;
            XYZ side = SideDirection(refLine);
            // Only an unlinked segment reference adds its own half size to the first gap; a
            // reference plane or linked segment counts as zero width.
            Element refElement = refEle.CurElement is MEPCurve && !refEle.IsLinkedElement() ? refEle.CurElement : null;
            foreach (KeyValuePair<SpacingDir, SortedDictionary<double, Element>> group in elementSpacingDict)
            {
                bool horizontal = group.Key == SpacingDir.sLeft || group.Key == SpacingDir.sRight;
                XYZ unit = group.Key == SpacingDir.sLeft ? side : group.Key == SpacingDir.sRight ? side.Negate() : group.Key == SpacingDir.sUp ? XYZ.BasisZ : XYZ.BasisZ.Negate();
                double previousCentre = 0.0;
                double previousHalf = refElement == null ? 0.0 : HalfSize(new CRevCurveElement(refElement), horizontal);
                foreach (KeyValuePair<double, Element> item in group.Value)
                {
                    CRevCurveElement curve = new CRevCurveElement(item.Value);
                    double half = HalfSize(curve, horizontal);
                    double target;
                    if (isCenterToCenter)
                    {
                        target = previousCentre + spacing;
                    }
                    else
                    {
                        double gap = spacing;
                        if (roundValue > 0)
                            gap = Math.Ceiling(gap / roundValue) * roundValue;
                        target = previousCentre + previousHalf + gap + half;
                    }
                    // The key is the distance in feet from the grouping pass, so current is in mm,
                    // and the difference is turned back into feet for Move.
                    double current = item.Key * CRevConstants.feetToMM;
                    XYZ moveVec = unit * ((target - current) / CRevConstants.feetToMM);
                    if (moveVec.GetLength() > Geometry.Tolerance)
                    {
                        using (Transaction tr = new Transaction(_doc))
                        {
                            if (tr.Start("Spacing") == TransactionStatus.Started)
                            {
                                tr.SetErrorFailureHandling();
                                item.Value.Location.Move(moveVec);
                                tr.Commit();
                            }
                        }
                    }
                    // The target, not the measured position, feeds the next segment, so spacing
                    // carries on even when a segment was not moved.
                    previousCentre = target;
                    previousHalf = half;
                }
            }
        }

        /// <summary>The reference's axis in the host model: a segment's line, or a reference plane's bubble-to-free line.</summary>
        private static Line ReferenceLine(RevitElement refEle)
        {
            if (refEle?.CurElement == null)
                return null;
            XYZ start, end;
            if (refEle.CurElement is MEPCurve curve && (curve.Location as LocationCurve)?.Curve is Line line)
            {
                start = line.GetEndPoint(0);
                end = line.GetEndPoint(1);
            }
            else if (refEle.CurElement is ReferencePlane plane)
            {
                start = plane.BubbleEnd;
                end = plane.FreeEnd;
            }
            else
            {
                return null;
            }
            // A linked reference's points are carried into host coordinates so they compare with
            // the host segments' points.
            if (refEle.IsLinkedElement() && refEle.TotalTransform != null)
            {
                start = refEle.TotalTransform.OfPoint(start);
                end = refEle.TotalTransform.OfPoint(end);
            }
            // A zero-length reference yields null, which makes both passes return without changes.
            return start.DistanceTo(end) < Geometry.Tolerance ? null : Line.CreateUnbound(start, (end - start).Normalize());
        }

        /// <summary>The plan direction to the left of the reference's run.</summary>
        private static XYZ SideDirection(Line refLine)
        {
            // A vertical reference gives a zero cross product, so BasisX stands in; an axis along
            // +X gives +Y.
            XYZ side = XYZ.BasisZ.CrossProduct(refLine.Direction);
            return side.GetLength() < Geometry.Tolerance ? XYZ.BasisX : side.Normalize();
        }

        /// <summary>Half the segment's outer width (across in plan) or height (vertical), insulation included, in mm.</summary>
        private static double HalfSize(CRevCurveElement curve, bool horizontal)
        {
            // For example, a 300 mm wide segment with 25 mm insulation measures 175 across; a
            // round one uses its diameter both ways.
            double insulation = curve.iThickness * CRevConstants.feetToMM;
            double size = curve.isRound() ? curve.diameter_mm : horizontal ? curve.width_mm : curve.height_mm;
            return size / 2 + insulation;
        }
    }
}
