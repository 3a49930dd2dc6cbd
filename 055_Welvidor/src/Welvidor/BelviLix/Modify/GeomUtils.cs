/*
 * Geometry helpers for MEP curve elements. They copy points and vectors into native structures,
 * build a replacement curve between two points, turn vertical rectangular runs, collect the solids
 * and edge points of an element, and derive millimetre-based tolerances for testing whether curves
 * share a plane or a line. isRectangularCurve feeds getAlignToleranceForTwoLines, which in turn
 * feeds isTwoElementOnLine. The Element overload of GetAllSolid builds default Options and passes
 * the element's geometry to the GeometryElement overload, which recurses into geometry instances.
 * GetCornerPtsOfEle reads edges from that result. CreateNewCurve and GetCornerPtsOfEle return null
 * instead of letting exceptions out.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Structure;
using BelviLix.Plugins.RevitEx;
using CalleRia;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common.Element;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace Welvidor.BelviLix.Modify {
    public class GeomUtils {
        /// <summary>
        /// Fills the caller-supplied native point with pt's coordinates and returns the same
        /// pointer, so the call can be used inline. The caller owns the memory.
        /// </summary>
        public static unsafe CGmPoint* ToGmPoint(CGmPoint* e, XYZ pt) {
            GeomNative.InitPoint(e, pt.X, pt.Y, pt.Z);
            return e;
        }

        public static unsafe CGmVector* ToGmVector(CGmVector* e, XYZ dir) {
            GeomNative.InitVector(e, dir.X, dir.Y, dir.Z);
            return e;
        }

        /// <summary>
        /// Returns true for rectangular ducts and for every cable tray, whatever its shape. Pipes
        /// and non-rectangular ducts give false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool isRectangularCurve(CRevCurveElement curveElement) {
            if (curveElement.isDuct() && curveElement.isRectangular()) {
                return true;
            }

            return curveElement.isCableTray() ? true : false;
        }

        public static CRevCurveElement CreateNewCurve(
          Document doc,
          Element oldCurve,
          XYZ pt1,
          XYZ pt2
        ) {
            CRevCurveElement revCurveElement1;
            ElementId pipeSystemElemTypeId = null;
            try {
                // Segments shorter than 10 mm, converted with CRevConstants.feetToMM, are not
                // built. Callers get null both for this case and for any exception below.
                if (pt1.DistanceTo(pt2) < 10.0 / CRevConstants.feetToMM)
                    return null;
                // Wraps the old element so its parameters can be copied onto the new curve
                // afterwards.
                CRevCurveElement revCurveElement2 = new CRevCurveElement(oldCurve);
                Element element = doc.GetElement(oldCurve.GetTypeId());
                pipeSystemElemTypeId = null;
                string typeName = null;
                // Fills pipeSystemElemTypeId from the old element, so the new curve is created
                // with the same system type id.
                RevitModifyInteraction.GetDuctPipeSystemTypeIdAndName(doc, oldCurve, ref pipeSystemElemTypeId, ref typeName);
                // Uses the old element's type and no level id. Parameters are inherited only when
                // creation succeeded.
                CRevCurveElement revCurveElement3 = CRevCurveElement.createNewCurve(element, (ElementId)null, pipeSystemElemTypeId, pt1, pt2);
                if (revCurveElement3 != null)
                    revCurveElement3.inheritParameters(revCurveElement2);
                revCurveElement1 = revCurveElement3;
            } catch (Exception ex) {
                return null;
            }
            return revCurveElement1;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool LocationAndRouteForVerticalRect(
          CRevCurveElement newCurve,
          XYZ refDirection
        ) {
            // Null, round or non-vertical curves are left as they are. The method returns true in
            // every case.
            if (newCurve != null && !newCurve.isRound() && newCurve.isVertical()) {
                // AngleOnPlaneTo measures from the element's normal to refDirection around the
                // curve's direction, giving a value from 0 up to 2π. A non-zero angle is then
                // applied through locationRotate.
                double angle = ((CRevElement)newCurve).normal.AngleOnPlaneTo(refDirection, newCurve.line.Direction);
                if (angle != 0.0)
                    newCurve.locationRotate(angle);
            }
            return true;
        }

        public static List<XYZ> GetCornerPtsOfEle(RevitElement ele) {
            try {
                Autodesk.Revit.DB.Element element = ele.CurElement;
                if (element == null)
                    return null;
                List<XYZ> cornerPts = new List<XYZ>();
                // Passing null options makes GetAllSolid read fine detail without references.
                foreach (Solid solid in GetAllSolid(element, (Options)null)) {
                    if (solid.Volume < 1E-06)
                        continue;
                    foreach (Edge edge in solid.Edges) {
                        // Every edge is tessellated, so vertices shared by several edges appear
                        // more than once, and curved edges add intermediate points.
                        foreach (XYZ pt in edge.Tessellate())
                            cornerPts.Add(pt);
                    }
                }
                return cornerPts;
            } catch (Autodesk.Revit.Exceptions.OperationCanceledException ex) {
                return null;
            } catch (Exception ex) {
                return null;
            }
        }

        public static double getZToleranceForCoplanarLines(List<CRevCurveElement> curveElementList) {
            foreach (CRevCurveElement curveElement in curveElementList) {
                // Any round non-duct curve in the list short-circuits to 0.05 before sizes are
                // compared.
                if (curveElement.isRound() && !((CRevElement)curveElement).isDuct()) {
                    return 0.05;
                }
            }
            double maxSize = 0.0;
            // These start values make an empty list give a negative spread, which the check below
            // turns into 0.05.
            double minSize = 5000.0;
            foreach (CRevCurveElement curveElement in curveElementList) {
                if (curveElement.isRound()) {
                    if (((CRevElement)curveElement).isDuct()) {
                        if (curveElement.diameter_mm > maxSize)
                            maxSize = curveElement.diameter_mm;
                        if (curveElement.diameter_mm < minSize)
                            minSize = curveElement.diameter_mm;
                    }
                } else {
                    if (curveElement.height_mm > maxSize)
                        maxSize = curveElement.height_mm;
                    if (curveElement.height_mm < minSize)
                        minSize = curveElement.height_mm;
                }
            }
            // Half the spread of sizes, converted from millimetres. For example, heights 200 and
            // 400 give 100 mm divided by feetToMM. Equal sizes give zero and fall back to 0.05.
            double tolerance = (maxSize - minSize) * 0.5 / CRevConstants.feetToMM;
            if (tolerance < 0.0001)
                tolerance = 0.05;
            return tolerance;
        }

        /// <summary>
        /// Returns a positive value in millimetres: the gap between the two sections' half sizes.
        /// Example: 400 by 200 against 300 by 200 gives half-width gap |200-150| = 50 and
        /// half-height gap 0, so sqrt(50²+0²)+0.1 = 50.1. Round curves use the gap between outer
        /// radii, and other shapes return 0.1. Only the first curve's shape is tested.
        /// </summary>
        public static double getAlignToleranceForTwoLines(
          CRevCurveElement firstCurve,
          CRevCurveElement secondCurve
        ) {
            double tolerance = 0.1;
            if (isRectangularCurve(firstCurve)) {
                double halfHeight = firstCurve.height_mm * 0.5;
                double heightDiff = Math.Abs(halfHeight - secondCurve.height_mm * 0.5);
                double halfWidth = firstCurve.width_mm * 0.5;
                double widthDiff = Math.Abs(halfWidth - secondCurve.width_mm * 0.5);
                tolerance = Math.Sqrt(widthDiff * widthDiff + heightDiff * heightDiff) + 0.1;
            } else {
                if (!firstCurve.isRound())
                    return tolerance;
                double halfDiameter = firstCurve.outerDiameter_mm * 0.5;
                tolerance = Math.Abs(halfDiameter - secondCurve.outerDiameter_mm * 0.5);
            }
            // Equal round diameters give zero, which is replaced by 0.1 so the line test still has
            // some slack.
            if (tolerance == 0.0)
                tolerance = 0.1;
            return tolerance;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool isTwoElementOnLine(
          CRevCurveElement curveEle1,
          CRevCurveElement curveEle2
        ) {
            double tolerance = getAlignToleranceForTwoLines(curveEle1, curveEle2);
            // Adds another 0.1 mm, so 50.1 becomes 50.2 mm, and converts to internal units. Only
            // curveEle2's start point is tested against the first curve's start point and
            // direction.
            return CRevGeomUtils.isPointInLine(curveEle1.startPoint, ((CRevElement)curveEle1).direction, curveEle2.startPoint, (tolerance + 0.1) / CRevConstants.feetToMM);
        }

        public static IList<Solid> GetAllSolid(
          GeometryElement inputValue,
          Autodesk.Revit.DB.Transform useTransform
        ) {
            List<Solid> solidList = new List<Solid>();
            // A null geometry element gives an empty list.
            if ((GeometryObject)null != (GeometryObject)inputValue) {
                GeometryElement geometryElement = inputValue;
                // When a transform is given, the whole geometry is transformed first, so the
                // collected solids come back already placed by it.
                if (null != (object)useTransform)
                    geometryElement = inputValue.GetTransformed(useTransform);
                foreach (GeometryObject current in geometryElement) {
                    if ((GeometryObject)null != current) {
                        Solid ele = current as Solid;
                        // Solids at or below 1E-06 volume are dropped. Geometry instances are
                        // searched recursively through their symbol geometry with their own
                        // transform, and curves and other objects are ignored.
                        if ((GeometryObject)null != (GeometryObject)ele && (double)ele.Volume > 1E-06)
                            solidList.Add(ele);
                        else if (current is GeometryInstance instance2)
                            solidList.AddRange((IEnumerable<Solid>)GetAllSolid(((GeometryElement)instance2.GetSymbolGeometry()), instance2.Transform));
                    }
                }
            }
            return (IList<Solid>)solidList;
        }

        public static IList<Solid> GetAllSolid(Autodesk.Revit.DB.Element element, Options opt) {
            if (element == null)
                return (IList<Solid>)new List<Solid>();
            // Without caller options, geometry is read at fine detail without references. A
            // supplied Options object is used unchanged.
            if (opt == null) {
                opt = new Options();
                opt.ComputeReferences = false;
                opt.DetailLevel = ViewDetailLevel.Fine;
            }
            return GetAllSolid(element.get_Geometry(opt), (Autodesk.Revit.DB.Transform)null);
        }
    }
}
