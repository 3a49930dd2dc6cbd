using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Geometry;

namespace Welvidor.BelviLix.Common.Geometry
{
    using View = Autodesk.Revit.DB.View;

    public static class ArrowTools
    {
        public static List<DetailCurve> DrawArrow(UIDocument uiDocument, XYZ startPoint, XYZ endPoint, double width, double angle, LineStyle lstyle)
        {
            double x = startPoint.X;
            double y = startPoint.Y;
            double z1 = endPoint.X;
            double z2 = endPoint.Y;
            // Z is dropped so the arrow lies in the XY plane regardless of input elevations.
            XYZ localStartPoint = new XYZ(x, y, 0);
            XYZ localEndPoint = new XYZ(z1, z2, 0);
            List<DetailCurve> arrowCurves = new List<DetailCurve>();

            // The shaft must be longer than 2 mm (2 / 304.8 ft) or nothing is drawn and an empty
            // list is returned.
            if (localStartPoint.DistanceTo(localEndPoint) > 0.006561679790026247)//2mm
            {
                Autodesk.Revit.DB.Line line = Autodesk.Revit.DB.Line.CreateBound(localStartPoint, localEndPoint);
                XYZ dir = localEndPoint.Subtract(localStartPoint).Normalize();
                // The arrowhead sits at the start point: m lies width·cos(angle) along the shaft,
                // and the two barbs are offset ±width·sin(angle) sideways. For example, width 1
                // and angle π/6 give 0.866 along and 0.5 to each side.
                XYZ m = localStartPoint.Add(dir.Multiply(width * Math.Cos(angle)));
                // Shaft direction crossed with Z gives the horizontal perpendicular used for the
                // barbs.
                XYZ n = dir.CrossProduct(XYZ.BasisZ);
                XYZ p;

                p = m.Add(n.Multiply(width * Math.Sin(angle)));
                XYZ p1 = m.Add(n.Negate().Multiply(width * Math.Sin(angle)));
                Autodesk.Revit.DB.Line arrow1 = Autodesk.Revit.DB.Line.CreateBound(localStartPoint, p);
                Autodesk.Revit.DB.Line arrow2 = Autodesk.Revit.DB.Line.CreateBound(localStartPoint, p1);
                DetailCurve dc = CurveUtils.CreateNewDetailCurve(uiDocument.ActiveView, line, lstyle, true);
                DetailCurve dc1 = CurveUtils.CreateNewDetailCurve(uiDocument.ActiveView, arrow1, lstyle, true);
                DetailCurve dc2 = CurveUtils.CreateNewDetailCurve(uiDocument.ActiveView, arrow2, lstyle, true);
                arrowCurves.Add(dc);
                arrowCurves.Add(dc1);
                arrowCurves.Add(dc2);

            }
            return arrowCurves;
        }

        /// <summary>
        /// Deletes arrows created with <see cref="ArrowTools.DrawArrow(UIDocument, XYZ, XYZ, double, double, LineStyle)"/>.
        /// If the given Id list is empty, deletes all detail lines of the view with the given line style instead.
        /// </summary>
        /// <param name="uiDocument">The Revit UI document from where to delete the arrows.</param>
        /// <param name="elements">List of detail curve element Ids of element that should be deleted.</param> 
        /// <param name="selectedView">Current active view to be take account when checking the arrow is within its limits</param>
        /// <param name="lineStyleName">Name of line style the deleted detail lines to have.</param>
        public static void DeleteArrows(UIDocument uiDocument, List<ElementId> elements, View selectedView, string lineStyleName)
        {
            // A non-empty id list deletes exactly those elements; an empty one falls back to
            // deleting every detail line in the view with the named style.
            if (elements.Count > 0)
            {
                uiDocument.Document.Delete(elements);
            }
            else
            {
                List<BuiltInCategory> bics = new List<BuiltInCategory>();
                bics.Add(BuiltInCategory.OST_Lines);
                List<Autodesk.Revit.DB.Element> existingLines = ElementIter.ElementInstances(uiDocument.Document, bics, selectedView.Id);
                List<ElementId> deleteList = new List<ElementId>();
                foreach (Autodesk.Revit.DB.Element line in existingLines)
                {
                    DetailLine dline = line as DetailLine;
                    if (dline != null && dline.LineStyle != null && dline.LineStyle.Name.Equals(lineStyleName))
                    {
                        deleteList.Add(line.Id);
                    }
                }
                uiDocument.Document.Delete(deleteList);
            }
        }

        /// <summary>
        /// Deletes detail lines that fall inside all the given curves .
        /// Will only delete the line types that are of style give in linestyle argument
        /// </summary>
        /// <param name="uiDocument">The Revit UI document from where to delete the arrows.</param>
        /// <param name="compareCurveList">List of curves that are compared against the Endpoints of the detail curves</param> 
        /// <param name="selectedView">Current active view to be take account when checking the arrow is within its limits</param>
        /// <param name="lineStyleName">Name of line style the deleted detail lines to have.</param>
        public static void DeleteArrows(UIDocument uiDocument, List<Curve> compareCurveList, View selectedView, string lineStyleName)
        {
            List<BuiltInCategory> bics = new List<BuiltInCategory>();
            bics.Add(BuiltInCategory.OST_Lines);
            List<Autodesk.Revit.DB.Element> existingLines = ElementIter.ElementInstances(uiDocument.Document, bics, selectedView.Id);

            List<ElementId> deleteList = new List<ElementId>();
            if (compareCurveList.Count > 0)
            {
                var lines = existingLines.OfType<DetailLine>();
                foreach (var line in lines)
                {
                    // LineStyle is not null-checked here, unlike in the fallback branch.
                    if (line.LineStyle.Name.Equals(lineStyleName))
                    {
                        LocationCurve lcurve = line.Location as LocationCurve;

                        foreach (Curve c in compareCurveList)
                        {
                            XYZ end0 = c.GetEndPoint(0);
                            XYZ end1 = c.GetEndPoint(1);
                            bool check = false;

                            XYZ lineEnd0 = lcurve.Curve.GetEndPoint(0);
                            XYZ lineEnd1 = lcurve.Curve.GetEndPoint(1);
                            // Endpoints are compared only in XY: the line endpoint takes the curve
                            // endpoint's Z before the almost-equal test.
                            XYZ tempEnd = new XYZ(lineEnd0.X, lineEnd0.Y, end0.Z);
                            XYZ tempEnd2 = new XYZ(lineEnd1.X, lineEnd1.Y, end0.Z);

                            if (end0.IsAlmostEqualTo(tempEnd))
                            {
                                check = true;
                            }
                            if (end0.IsAlmostEqualTo(tempEnd2))
                            {
                                check = true;
                            }

                            tempEnd = new XYZ(lineEnd0.X, lineEnd0.Y, end1.Z);
                            tempEnd2 = new XYZ(lineEnd1.X, lineEnd1.Y, end1.Z);
                            if (end1.IsAlmostEqualTo(tempEnd))
                            {
                                check = true;
                            }
                            if (end1.IsAlmostEqualTo(tempEnd2))
                            {
                                check = true;
                            }
                            // A line is deleted if either of its endpoints meets either endpoint
                            // of any compared curve; the first match ends the search for that
                            // line.
                            if (check)
                            {
                                deleteList.Add(line.Id);
                                break;
                            }
                        }

                    }
                }
            }
            else
            {
                foreach (Autodesk.Revit.DB.Element line in existingLines)
                {
                    DetailLine dline = line as DetailLine;
                    if (dline != null && dline.LineStyle != null && dline.LineStyle.Name.Equals(lineStyleName))
                    {
                        deleteList.Add(line.Id);
                    }
                }
            }
            uiDocument.Document.Delete(deleteList);

        }
    }
}
