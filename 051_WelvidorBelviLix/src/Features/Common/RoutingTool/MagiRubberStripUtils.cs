/*
 * Builds and refreshes the drawing aids used by the routing tool's rubber strip in Revit: a sorted
 * level table, named line and text styles, an angle ruler drawn as one DirectShape plus text
 * notes, and linear, spot and angular dimensions. The three dimension helpers share one pattern:
 * point the active view at the given sketch plane, create a reference DirectShape once and reshape
 * it on every call, regenerate, and only on the first call read curve references from it to build
 * the dimension. The ref parameters let a caller hold the DirectShape and dimension between calls.
 * Every element-creating method needs an open transaction and an active view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Geometry;
using Welvidor.BelviLix.Interop.Utils;

namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
    /// <summary>
    /// Stateless static helpers with no fields; each method works only on the Document and
    /// arguments it is given.
    /// </summary>
    public class MagiRubberStripUtils
    {
        /// <summary>
        /// Get all levels information in the sorted list.
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static SortedList<double, ElementId> GetAllLevel(Document doc)
        {
            // Keyed by ProjectElevation, so iterating the list walks the levels from lowest to
            // highest elevation.
            SortedList<double, ElementId> levels = new SortedList<double, ElementId>();
            FilteredElementCollector levelCollector = new FilteredElementCollector(doc);
            ICollection<Element> levelCollection = levelCollector.OfClass(typeof(Level)).ToElements();
            foreach (Element e in levelCollection)
            {
                Level level = e as Level;
                if (level != null)
                {
                    double height = level.ProjectElevation;
                    // Levels that share an elevation keep only the first one the collector
                    // returns; later ones are skipped instead of throwing on a duplicate key.
                    if (!levels.ContainsKey(height))
                    {
                        levels.Add(height, level.Id);
                    }
                }
            }
            return levels;
        }
        /// <summary>
        /// Get graphic line style by the input line type.
        /// Create a new one if the input type graphic line style does not exist.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="lineType"></param>
        /// <returns></returns>
        public static GraphicsStyle GetLineGraphicsStyle(Document doc, LineType lineType)
        {
            Autodesk.Revit.DB.Color color = null;
            String lineName = null;
            int linePatten = 0;

            // Each of the four local-axis types maps to a fixed colour, style name and pattern: X
            // red, Y green and Z blue, all dashed, and the circle type black and solid.
            if (lineType == LineType.LocalAxisXType)
            {
                color = new Autodesk.Revit.DB.Color(255, 0, 0);
                lineName = "Magi_AxisX";
                linePatten = (int)BuiltInLinePattern.Dash;
            }
            else if (lineType == LineType.LocalAxisYType)
            {
                color = new Autodesk.Revit.DB.Color(0, 255, 0);
                lineName = "Magi_AxisY";
                linePatten = (int)BuiltInLinePattern.Dash;
            }
            else if (lineType == LineType.LocalAxisZType)
            {
                color = new Autodesk.Revit.DB.Color(0, 0, 255);
                lineName = "Magi_AxisZ";
                linePatten = (int)BuiltInLinePattern.Dash;
            }
            else if (lineType == LineType.LocalAxisCircleType)
            {
                color = new Autodesk.Revit.DB.Color(0, 0, 0);
                lineName = "Magi_AxisCircle";
                linePatten = (int)BuiltInLinePattern.Solid;
            }
            else
            {
                // Any other LineType returns null without touching the document.
                return null;
            }

            try
            {
                string lineNameForBuiltIn = lineName;
                // The same name is passed both as the style name and as the built-in name
                // argument.
                LineStyle ls = new LineStyle(lineName, color, linePatten, lineNameForBuiltIn, GraphicsStyleType.Projection);
                return LineStyleUtils.CreateGraphicsStyle(doc, BuiltInCategory.OST_Lines, ls, false);
            }
            catch (Exception ex)
            {
                // Any failure while building or creating the style is logged and turned into a
                // null result rather than propagated.
                MTrace.WriteLine(MTrace.Error, "GetLineGraphicsStyle failed, exception: %s" + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Create angleRuler DirectShape.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="categoryOfMEPCurve"></param>
        /// <param name="startPt"></param>
        /// <param name="referenceDir"></param>
        /// <param name="sketchPlane"></param>
        /// <param name="angleRulerR1"></param>
        /// <param name="angleRulerR2"></param>
        /// <param name="angleRulerR3"></param>
        /// <returns></returns>
        public static List<ElementId> CreateAngleRuler(Document doc, BuiltInCategory categoryOfMEPCurve, XYZ startPt, XYZ referenceDir, SketchPlane sketchPlane, double angleRulerR1 = 80, double angleRulerR2 = 130, double angleRulerR3 = 180)
        {
            // The radius parameters are in millimetres: each is multiplied by the routing scale
            // and divided by feetToMM to get Revit internal feet. Example: angleRulerR2 = 130 with
            // a scale of 2 gives 260 mm, expressed in feet.
            double scaleCoefficient = ThreeDRoutingCoordinateSystem.ScaleCoefficient;
            double innerCircleRadius = scaleCoefficient * angleRulerR1 / CRevConstants.feetToMM; 
            double measuringCircleRadius = scaleCoefficient * angleRulerR2 / CRevConstants.feetToMM;
            double outerCircleRadius = scaleCoefficient * angleRulerR3 / CRevConstants.feetToMM;

            // Fixed tick layout per quarter turn: 6 sectors of 15° for the outer band, 9 divisions
            // of 10° for the inner stop lines, each division halved for a 5° subline.
            int angleOfAngleRuler = 6;
            int circleDivisions = 9;
            int subDivisionsPerEachDivision = 2;
            // Despite its name, textMoveDis is the length of the inward stop lines (180 mm
            // scaled); subDivisionLength is the shorter 60 mm length of the sublines.
            double textMoveDis = scaleCoefficient * 180 / CRevConstants.feetToMM;
            double subDivisionLength = scaleCoefficient * 60 / CRevConstants.feetToMM;

            GraphicsStyle gsOfCircle = GetLineGraphicsStyle(doc, LineType.LocalAxisCircleType);
            // Every rotation below turns about this normal through startPt, so all ruler geometry
            // is laid out around the sketch plane's normal.
            XYZ normal = sketchPlane.GetPlane().Normal;
            List<ElementId> shapeIds = new List<ElementId>();
            IList<GeometryObject> lineList = new List<GeometryObject>();

            DirectShape ds;

            // outV is referenceDir turned -90° and outVToOutV is referenceDir turned +90°. They
            // give the two ends of each semicircle, and referenceDir gives its middle point.
            // Example: referenceDir +X and normal +Z give outV -Y and outVToOutV +Y, so each arc
            // runs from -Y through +X to +Y.
            Transform trRotateToV = Transform.CreateRotationAtPoint(normal, -Math.PI / 2, startPt);
            XYZ outV = trRotateToV.OfVector(referenceDir).Normalize();
            Transform trRotateToOutV = Transform.CreateRotationAtPoint(normal, Math.PI / 2, startPt);
            XYZ outVToOutV = trRotateToOutV.OfVector(referenceDir).Normalize();
            XYZ innerCircleStartPt = startPt + outV * innerCircleRadius;
            XYZ innerCircleEndPt = startPt + outVToOutV * innerCircleRadius;
            XYZ innerCircleArcCenterPt = startPt + referenceDir * innerCircleRadius;
            // Arc.Create takes both ends and a point on the arc, so the three points yield a half
            // circle centred on startPt at the inner radius; the measuring and outer arcs below
            // repeat this at their radii.
            Arc arcOfInnerCircle = Arc.Create(innerCircleStartPt, innerCircleEndPt, innerCircleArcCenterPt);
            lineList.Add(arcOfInnerCircle);

            XYZ measuringCircleStartPt = startPt + outV * measuringCircleRadius;
            XYZ measuringCircleEndPt = startPt + outVToOutV * measuringCircleRadius;
            XYZ measuringCircleArcCenterPt = startPt + referenceDir * measuringCircleRadius;
            Arc arcOfMeasuringCircle = Arc.Create(measuringCircleStartPt, measuringCircleEndPt, measuringCircleArcCenterPt);
            lineList.Add(arcOfMeasuringCircle);

            XYZ outCircleStartPt = startPt + outV * outerCircleRadius;
            XYZ outCircleEndPt = startPt + outVToOutV * outerCircleRadius;
            XYZ outCircleArcCenterPt = startPt + referenceDir * outerCircleRadius;
            Arc arcOfOutCircle = Arc.Create(outCircleStartPt, outCircleEndPt, outCircleArcCenterPt);
            lineList.Add(arcOfOutCircle);

            // The chord between the inner arc's ends passes through startPt and closes the inner
            // semicircle.
            Line firstLineBetweenMeasuringAndLageCircle = Line.CreateBound(innerCircleStartPt, innerCircleEndPt);
            lineList.Add(firstLineBetweenMeasuringAndLageCircle);

            //Create line in angle part
            double partAngle = Math.PI / 2 / angleOfAngleRuler;
            // The inclusive bound gives 7 angles per side (0°, 15°, … 90°), drawn as ticks between
            // the measuring and outer arcs. At i = 0 both sides produce the same line along
            // referenceDir, and at i = 6 the ticks meet the arc ends.
            for (int i = 0; i <= angleOfAngleRuler; i++)
            {
                Transform trRotateToInCircleLine = Transform.CreateRotationAtPoint(normal, -partAngle * i, startPt);
                XYZ inCircleLineDir = trRotateToInCircleLine.OfVector(referenceDir).Normalize();
                XYZ inCircleLineStartPt = startPt + inCircleLineDir * measuringCircleRadius;
                XYZ inCircleLineEndPt = startPt + inCircleLineDir * outerCircleRadius;
                Line inCircleLine = Line.CreateBound(inCircleLineStartPt, inCircleLineEndPt);
                lineList.Add(inCircleLine);

                Transform trRotateToOutCircleLine = Transform.CreateRotationAtPoint(normal, partAngle * i, startPt);
                XYZ outCircleLineDir = trRotateToOutCircleLine.OfVector(referenceDir).Normalize();
                XYZ outCircleLineStartPt = startPt + outCircleLineDir * measuringCircleRadius;
                XYZ outCircleLineEndPt = startPt + outCircleLineDir * outerCircleRadius;
                Line outCircleLine = Line.CreateBound(outCircleLineStartPt, outCircleLineEndPt);
                lineList.Add(outCircleLine);
            }

            //Create lines and text of division lines.
            double partPartForDiv = Math.PI / 2 / circleDivisions;
            // The exclusive bound gives 9 stop lines per side at 0°, 10°, … 80°, so no stop line
            // is drawn at 90°.
            for (int i = 0; i < circleDivisions; i++)
            {
                Transform trRotateToStopLine = Transform.CreateRotationAtPoint(normal, -partPartForDiv * i, startPt);
                XYZ stopLinesDir = trRotateToStopLine.OfVector(referenceDir).Normalize();

                //Set stop line
                XYZ stopLineStartPt = startPt + stopLinesDir * innerCircleRadius;
                // Subtract moves the end toward startPt. With the default radii and a scale of 1,
                // the line starts 80 mm out and runs 180 mm inward, so it crosses startPt and ends
                // 100 mm beyond it on the opposite side.
                XYZ stopLineEndPt = stopLineStartPt.Subtract(stopLinesDir * textMoveDis);
                Line stopLine = Line.CreateBound(stopLineStartPt, stopLineEndPt);
                lineList.Add(stopLine);

                //Set stop line
                Transform trRotateToOutStopLine = Transform.CreateRotationAtPoint(normal, partPartForDiv * i, startPt);
                XYZ outStopLinesDir = trRotateToOutStopLine.OfVector(referenceDir).Normalize();
                XYZ outStopLineStartPt = startPt + outStopLinesDir * innerCircleRadius;
                XYZ outStopLineEndPt = outStopLineStartPt.Subtract(outStopLinesDir * textMoveDis);
                Line outStopLine = Line.CreateBound(outStopLineStartPt, outStopLineEndPt);
                lineList.Add(outStopLine);

                //Create subLines of division lines.
                double partOfSubline = partPartForDiv / subDivisionsPerEachDivision;
                // With subDivisionsPerEachDivision = 2, j only takes the value 1. That gives one
                // subline halfway through each division, at ±5°, ±15°, … ±85°, each 60 mm long
                // (scaled) pointing inward from the inner arc.
                for (int j = 1; j < subDivisionsPerEachDivision; j++)
                {
                    Transform trRotateToSubdivisionLine = Transform.CreateRotationAtPoint(normal, -partPartForDiv * i - partOfSubline * j, startPt);
                    XYZ subdivisionLineDir = trRotateToSubdivisionLine.OfVector(referenceDir).Normalize();
                    XYZ subdivisionLineStartPt = startPt + subdivisionLineDir * innerCircleRadius;
                    XYZ subdivisionLineEndPt = subdivisionLineStartPt.Subtract(subdivisionLineDir * subDivisionLength);
                    Line subdivisionLine = Line.CreateBound(subdivisionLineStartPt, subdivisionLineEndPt);
                    lineList.Add(subdivisionLine);

                    Transform trRotateToOutSubdivisionLine = Transform.CreateRotationAtPoint(normal, partPartForDiv * i + partOfSubline * j, startPt);
                    XYZ outSubdivisionLineDir = trRotateToOutSubdivisionLine.OfVector(referenceDir).Normalize();
                    XYZ outSubdivisionLineStartPt = startPt + outSubdivisionLineDir * innerCircleRadius;
                    XYZ outSubdivisionLineEndPt = outSubdivisionLineStartPt.Subtract(outSubdivisionLineDir * subDivisionLength);
                    Line outSubdivisionLine = Line.CreateBound(outSubdivisionLineStartPt, outSubdivisionLineEndPt);
                    lineList.Add(outSubdivisionLine);
                }
            }

            //Direction guide
            Dictionary<XYZ, String> dirStrings = new Dictionary<XYZ, string>();
            // A world axis gets ± labels only when it lies in the sketch plane, meaning its dot
            // product with the normal is within 1e-6 of zero. A +Z normal yields ±X and ±Y; a +X
            // normal yields ±Y and ±Z.
            if (Math.Abs(XYZ.BasisX.DotProduct(normal)) < 0.000001)
            {
                dirStrings.Add(XYZ.BasisX, "+X");
                dirStrings.Add(XYZ.BasisX.Negate(), "-X");
            }

            if (Math.Abs(XYZ.BasisY.DotProduct(normal)) < 0.000001)
            {
                dirStrings.Add(XYZ.BasisY, "+Y");
                dirStrings.Add(XYZ.BasisY.Negate(), "-Y");
            }

            if (Math.Abs(XYZ.BasisZ.DotProduct(normal)) < 0.000001)
            {
                dirStrings.Add(XYZ.BasisZ, "+Z");
                dirStrings.Add(XYZ.BasisZ.Negate(), "-Z");
            }

            // normal × Z is the horizontal direction in the plane, and it is zero for a horizontal
            // plane. It is labelled "H" both ways only when it is not along a world axis; a plane
            // that already carries ±X or ±Y labels gets no H, because its horizontal direction is
            // that axis.
            if (!normal.CrossProduct(XYZ.BasisZ).IsZeroLength())
            {
                XYZ dir = normal.CrossProduct(XYZ.BasisZ).Normalize();
                if (!dir.CrossProduct(XYZ.BasisX).IsZeroLength() && !dir.CrossProduct(XYZ.BasisY).IsZeroLength() && !dir.CrossProduct(XYZ.BasisZ).IsZeroLength())
                {
                    dirStrings.Add(dir, "H");
                    dirStrings.Add(dir.Negate(), "H");
                }
            }

            //Create text guide
            ElementId textNoteTypeId = null;
            // The label type comes from GetTextNoteType, which may create or resize a type; if
            // that returns null, the document's default text note type is used.
            TextNoteType textNoteType = GetTextNoteType(doc);

            if (textNoteType == null)
            {
                textNoteTypeId = doc.GetDefaultElementTypeId(ElementTypeGroup.TextNoteType);
            }
            else
            {
                textNoteTypeId = textNoteType.Id;
            }
            TextNoteOptions txNoteOpts = new TextNoteOptions();
            txNoteOpts.TypeId = textNoteTypeId;
            // Centred alignment makes each label straddle its base point on the guide line.
            txNoteOpts.HorizontalAlignment = HorizontalTextAlignment.Center;

            foreach (KeyValuePair<XYZ, String> dirPair in dirStrings)
            {
                XYZ dir = dirPair.Key;
                // Each label sits at half the measuring radius along its direction (65 mm scaled
                // with the defaults), and a guide line runs from startPt to that point.
                XYZ textBasePoint = startPt + (dir * measuringCircleRadius / 2);
                // Labels are separate view-specific text notes in the active view, not part of the
                // DirectShape; their ids are returned alongside the shape id.
                TextNote textNote = TextNote.Create(doc, doc.ActiveView.Id, textBasePoint, dirPair.Value, txNoteOpts);
                shapeIds.Add(textNote.Id);

                //Create line of text guide
                Line lineOfGuide = Line.CreateBound(startPt, textBasePoint);
                lineList.Add(lineOfGuide);
            }

            // All arcs, ticks and guide lines go into one DirectShape in the category of the MEP
            // curve being routed. The returned list holds the text note ids first and the
            // DirectShape id last.
            ds = DirectShape.CreateElement(doc, new ElementId((int)categoryOfMEPCurve));
            ds.ApplicationId = "CreateAngleRuler id";
            ds.ApplicationDataId = "CreateAngleRuler method id";
            ds.SetShape(lineList);
            shapeIds.Add(ds.Id);
            // Regenerate brings the document up to date with the new shape and notes before the
            // ids are returned.
            doc.Regenerate();
            return shapeIds;
        }

        /// <summary>
        /// Get textNoteType for rubber strip. Create a new one if input textNoteType type does not exist.
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static TextNoteType GetTextNoteType(Document doc)
        {
            // The same routing scale that sizes the ruler also sizes the text of this type.
            double scaleCoefficient = ThreeDRoutingCoordinateSystem.ScaleCoefficient;
            String textNoteTypeName = "Magi_RubberTextNoteType";

            TextNoteType tnType = null;
            try
            {
                TextNoteType firstTnType = null;
                FilteredElementCollector tnFec = new FilteredElementCollector(doc);
                tnFec.OfClass(typeof(TextNoteType));
                IList<Element> tnTypes = tnFec.ToElements();
                // firstTnType is reassigned on every pass, so when no type has the wanted name it
                // ends up as the last type collected, which then serves as the template.
                foreach (Element tt in tnTypes)
                {
                    firstTnType = tt as TextNoteType;
                    if (tt.Name == textNoteTypeName)
                    {
                        tnType = firstTnType;
                        break;
                    }
                }
                // When no type has the name, one is duplicated from the template. When the
                // document has no text note types at all, null is returned.
                if (tnType == null && firstTnType != null)
                {
                    tnType = firstTnType.Duplicate(textNoteTypeName) as TextNoteType;

                    // WIDTH_FACTOR
                    Parameter param = tnType.get_Parameter(BuiltInParameter.TEXT_WIDTH_SCALE);
                    if (param != null && (!param.IsReadOnly))
                    {
                        param.Set(1);
                    }

                    // COLOR
                    param = tnType.get_Parameter(BuiltInParameter.LINE_COLOR);
                    if (param != null && (!param.IsReadOnly))
                    {
                        param.Set(0);
                    }

                    param = tnType.get_Parameter(BuiltInParameter.TEXT_SIZE);
                    if (param != null && (!param.IsReadOnly))
                    {
                        // The scale is clamped to [0.253, 413.64] and read as millimetres before
                        // converting to feet. Example: a scale of 0.1 becomes 0.253 mm and a scale
                        // of 500 becomes 413.64 mm.
                        if (scaleCoefficient < 0.253)
                        {
                            scaleCoefficient = 0.253;
                        }
                        else if (scaleCoefficient > 413.64)
                        {
                            scaleCoefficient = 413.64;
                        }
                        param.Set(scaleCoefficient * 1 / CRevConstants.feetToMM);
                    }

                    param = tnType.get_Parameter(BuiltInParameter.TEXT_STYLE_BOLD);
                    if (param != null && (!param.IsReadOnly))
                    {
                        param.Set(0);
                    }

                    param = tnType.get_Parameter(BuiltInParameter.TEXT_FONT);
                    if (param != null && (!param.IsReadOnly))
                    {
                        param.Set(0);
                    }
                }
                else if (tnType != null)
                {
                    // An existing named type only has its text size reapplied, so the shared type
                    // follows the current scale on every call. This changes every note already
                    // using the type.
                    Parameter param = tnType.get_Parameter(BuiltInParameter.TEXT_SIZE);
                    if (param != null && (!param.IsReadOnly))
                    {
                        if (scaleCoefficient < 0.253)
                        {
                            scaleCoefficient = 0.253;
                        }
                        else if (scaleCoefficient > 413.64)
                        {
                            scaleCoefficient = 413.64;
                        }
                        param.Set(scaleCoefficient * 1 / CRevConstants.feetToMM);
                    }
                }
            }
            catch (Exception ex)
            {
                // After an exception, whatever tnType held is returned: null, or a duplicated type
                // that may have only some of its parameters set.
                MTrace.WriteLine(MTrace.Error, "GetTextNoteType failed, exception: %s" + ex.Message);
            }

            return tnType;
        }

        /// <summary>
        /// Places one left-aligned note at originPt in the active view, using the same type lookup
        /// and default fallback as the ruler labels.
        /// </summary>
        public static TextNote CreateTextNote(Document doc, XYZ originPt, String textString)
        { 
            ElementId textNoteTypeId = null;
            TextNoteType textNoteType = GetTextNoteType(doc);

            if (textNoteType == null)
            {
                textNoteTypeId = doc.GetDefaultElementTypeId(ElementTypeGroup.TextNoteType);
            }
            else
            {
                textNoteTypeId = textNoteType.Id;
            }
            TextNoteOptions txNoteOpts = new TextNoteOptions();
            txNoteOpts.TypeId = textNoteTypeId;
            txNoteOpts.HorizontalAlignment = HorizontalTextAlignment.Left;
            TextNote textNote = TextNote.Create(doc, doc.ActiveView.Id, originPt, textString, txNoteOpts);

            return textNote;
        }

        /// <summary>
        /// Update dimension reference and create linear dimensions;
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="categoryOfMEPCurve"></param>
        /// <param name="startPt"></param>
        /// <param name="endPt"></param>
        /// <param name="sketchPlane"></param>
        /// <param name="rubberLinearType"></param>
        /// <param name="linearDimension"></param>
        /// <param name="dimensionReference"></param>
        /// <returns></returns>
        public static Dimension UpdateAndCreateLinearDimension(Document doc, BuiltInCategory categoryOfMEPCurve, XYZ startPt, XYZ endPt, SketchPlane sketchPlane, DimensionType rubberLinearType, Dimension linearDimension, ref DirectShape dimensionReference)
        {
            // The active view's sketch plane is switched to the given plane while the dimension is
            // built, and restored to the saved plane before the normal return.
            SketchPlane oldSketchPlane = doc.ActiveView.SketchPlane;
            doc.ActiveView.SketchPlane = sketchPlane;

            // Crossing the plane normal with the segment gives an in-plane direction perpendicular
            // to the segment. The dimension line is offset by 5 × scale in internal feet along it.
            // Example: normal +Z and a segment along +X give +Y, so the dimension sits on the +Y
            // side.
            XYZ normal = sketchPlane.GetPlane().Normal.CrossProduct(endPt - startPt);
            normal = normal.Normalize();
            XYZ dimStart = startPt + normal * 5 * ThreeDRoutingCoordinateSystem.ScaleCoefficient;
            XYZ dimEnd = endPt + normal * 5 * ThreeDRoutingCoordinateSystem.ScaleCoefficient;

            //Create linear dimension
            Line dimLine = Line.CreateBound(dimStart, dimEnd);

            //Update dimension reference
            Line refLine = Line.CreateBound(startPt, endPt);
            // The reference DirectShape is created only once; because the parameter is ref, the
            // caller receives it and later calls reshape the same element.
            if (dimensionReference == null)
            {
                dimensionReference = DirectShape.CreateElement(doc, new ElementId((int)categoryOfMEPCurve));
                dimensionReference.ApplicationId = "Linear Dimension id";
                dimensionReference.ApplicationDataId = "Linear Dimension id";
            }

            List<GeometryObject> lineList = new List<GeometryObject>();
            lineList.Add(refLine);
            // SetShape replaces the previous geometry, so the reference line always matches the
            // current start and end points.
            dimensionReference.SetShape(lineList);
            // Regenerate before reading geometry, so the references come from the new shape.
            doc.Regenerate();

            // A new dimension is built only when none was passed in. An existing one is returned
            // as given, with only its reference shape replaced.
            if (linearDimension == null)
            {
                Options gos = new Options();
                // ComputeReferences must be on, or the curves would carry no references to
                // dimension to.
                gos.ComputeReferences = true;
                gos.DetailLevel = ViewDetailLevel.Fine;
                gos.IncludeNonVisibleObjects = true;
                GeometryElement tempge = dimensionReference.get_Geometry(gos);
                if (tempge == null)
                {
                    return linearDimension;
                }

                ReferenceArray refArray = new ReferenceArray();
                // Only the first curve found is used, and its two end-point references become the
                // dimension's witness references.
                foreach (GeometryObject go in tempge)
                {
                    Curve curve = go as Curve;
                    if (curve != null)
                    {
                        refArray.Append(curve.GetEndPointReference(0));
                        refArray.Append(curve.GetEndPointReference(1));
                        break;
                    }
                }
                // If the geometry holds no curve, the array stays empty and no dimension is
                // created, so null is returned.
                if (refArray.Size != 0)
                {
                    linearDimension = doc.Create.NewDimension(doc.ActiveView, dimLine, refArray, rubberLinearType);
                }
            }

            doc.ActiveView.SketchPlane = oldSketchPlane;
            return linearDimension;
        }

        /// <summary>
        /// Update DimensionReference and Create spot dimensions.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="categoryOfMEPCurve"></param>
        /// <param name="endPt1"></param>
        /// <param name="endPt2"></param>
        /// <param name="elevationValue"></param>
        /// <param name="sketchPlane"></param>
        /// <param name="dimensionReference"></param>
        /// <param name="spotDimension"></param>
        /// <returns></returns>
        public static bool UpdateAndCreateSpotDim(Document doc, BuiltInCategory categoryOfMEPCurve, XYZ endPt1, XYZ endPt2, double elevationValue, SketchPlane sketchPlane, ref DirectShape dimensionReference, ref SpotDimension spotDimension)
        {
            SketchPlane oldSketchPlane = doc.ActiveView.SketchPlane;
            doc.ActiveView.SketchPlane = sketchPlane;

            // Both endpoints are flattened to elevationValue, so the reference line is horizontal
            // at the elevation being reported.
            XYZ pt1 = new XYZ(endPt1.X, endPt1.Y, elevationValue);
            XYZ pt2 = new XYZ(endPt2.X, endPt2.Y, elevationValue);
            Line refLine = Line.CreateBound(pt1, pt2);

            //Update dimension reference
            if (dimensionReference == null)
            {
                dimensionReference = DirectShape.CreateElement(doc, new ElementId((int)categoryOfMEPCurve));
                dimensionReference.ApplicationId = "Spot Dimension id";
                dimensionReference.ApplicationDataId = "Spot Dimension id";
            }

            List<GeometryObject> lineList = new List<GeometryObject>();
            lineList.Add(refLine);
            dimensionReference.SetShape(lineList);
            doc.Regenerate();

            if (spotDimension == null)
            {
                Options gos = new Options();
                gos.ComputeReferences = true;
                gos.DetailLevel = ViewDetailLevel.Fine;
                gos.IncludeNonVisibleObjects = true;
                GeometryElement tempge = dimensionReference.get_Geometry(gos);
                if (tempge == null)
                {
                    return false;
                }

                Reference refer = null;
                foreach (GeometryObject go in tempge)
                {
                    Curve curve = go as Curve;
                    if (curve != null)
                    {
                        // The spot dimension needs only one reference, so the first curve's own
                        // reference is taken.
                        refer = curve.Reference;
                        break;
                    }        
                }

                if (refer != null)
                {
                    // The midpoint of the two flattened ends; its Z always equals elevationValue.
                    XYZ refPt = new XYZ((pt1.X + pt2.X) / 2, (pt1.Y + pt2.Y) / 2, (pt1.Z + pt2.Z) / 2);
                    // pt1 is the origin, the midpoint is the bend point, and pt2 is both the
                    // leader end and the reference point, with a leader shown.
                    spotDimension = doc.Create.NewSpotElevation(doc.ActiveView, refer, pt1, refPt, pt2, pt2, true);
                }
            }

            doc.ActiveView.SketchPlane = oldSketchPlane;
            // True when a spot dimension exists after the call, including one passed in; false
            // when no curve reference could be found.
            return spotDimension != null;
        }

        /// <summary>
        /// Update DimensionReference and create AngularDim.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="categoryOfMEPCurve"></param>
        /// <param name="centerPt"></param>
        /// <param name="end0"></param>
        /// <param name="end1"></param>
        /// <param name="pointOnArc"></param>
        /// <param name="sketchPlane"></param>
        /// <param name="rubberAngularType"></param>
        /// <param name="angularDimension"></param>
        /// <param name="dimensionReference"></param>
        /// <returns></returns>
        public static Dimension UpdateAndCreateAngularDim(Document doc, BuiltInCategory categoryOfMEPCurve, XYZ centerPt, XYZ end0, XYZ end1, XYZ pointOnArc, SketchPlane sketchPlane, DimensionType rubberAngularType, Dimension angularDimension, ref DirectShape dimensionReference)
        {
            SketchPlane oldSketchPlane = doc.ActiveView.SketchPlane;
            doc.ActiveView.SketchPlane = sketchPlane;
            // The arc through end0, pointOnArc and end1 fixes where the angular dimension's arc is
            // drawn.
            Arc arc = Arc.Create(end0, end1, pointOnArc);
            
            if (dimensionReference == null)
            {
                dimensionReference = DirectShape.CreateElement(doc, new ElementId((int)categoryOfMEPCurve));
                dimensionReference.ApplicationId = "Angular Dimension id";
                dimensionReference.ApplicationDataId = "Angular Dimension id";
            }
            
            // The two rays from centerPt to each end are the arms of the angle, and their
            // references become the dimension's references.
            List<GeometryObject> lineList = new List<GeometryObject>();
            lineList.Add(Line.CreateBound(centerPt, end0));
            lineList.Add(Line.CreateBound(centerPt, end1));
            
            dimensionReference.SetShape(lineList);
            doc.Regenerate();

            if (angularDimension == null)
            {
                Options gos = new Options();
                gos.ComputeReferences = true;
                gos.DetailLevel = ViewDetailLevel.Fine;
                gos.IncludeNonVisibleObjects = true;
                GeometryElement tempge = dimensionReference.get_Geometry(gos);
                if (tempge == null)
                {
                    return angularDimension;
                }

                List<Reference> referListForAngularD = new List<Reference>();
                // Unlike the linear case, every curve's reference is collected, which gives one
                // reference for each ray.
                foreach (GeometryObject go in tempge)
                {
                    Curve curve = go as Curve;
                    if (curve != null)
                    {
                        referListForAngularD.Add(curve.Reference);
                    }
                }
                
                if (referListForAngularD.Count != 0)
                {
                    // Created only on the first call; later calls pass the existing dimension
                    // through after its reference rays are reshaped.
                    angularDimension = AngularDimension.Create(doc, doc.ActiveView, arc, referListForAngularD, rubberAngularType);
                }
            }

            doc.ActiveView.SketchPlane = oldSketchPlane;
            return angularDimension;
        }
    }
}
