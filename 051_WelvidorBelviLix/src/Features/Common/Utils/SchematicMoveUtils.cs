/*
 * Geometry helpers for moving schematic lines and their end points. They read a Revit element's
 * location as a straight Line, find which end points of two lines touch, and decide whether a
 * moved end needs a rebuilt line. New lines must be longer than 3 mm. All tolerance checks go
 * through CRevGeomUtils. Trace output passes through DebugPrint, which writes only when MOVEDEBUG
 * is true.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Interop.Utils;


namespace Welvidor.BelviLix.Features.Common.Utils
{
    public class SchematicMoveUtils
    {

        /// <summary>
        /// Strict minimum length in millimetres. CreateNewLine returns null for anything of this
        /// length or shorter.
        /// </summary>
        private const int MinLineLenghtMm = 3;

        private static readonly bool MOVEDEBUG = false;

        public static Line GetLine(SchematicPart part)
        {
            LocationCurve tempCurve = null;
            return GetLine(part, out tempCurve);
        }

        public static Line GetLine(Element element)
        {
            LocationCurve tempCurve = null;
            return GetLine(element, out tempCurve);
        }

        public static Line GetLine(SchematicPart part, out LocationCurve curve)
        {
            return GetLine(part?.ApiElement, out curve);
        }

        /// <summary>
        /// Null in any step gives null: no element, a location that is not a curve, or a curve that
        /// is not a straight Line. The out curve is still set when the element has a location curve
        /// that is not a Line.
        /// </summary>
        public static Line GetLine(Element element, out LocationCurve curve)
        {
            Line line = null;

            curve = element?.Location as LocationCurve;
            line = curve?.Curve as Line;

            return line;
        }

        /// <summary>
        /// Reports which end (0 or 1) of each line is involved where they meet, and leaves -1 where
        /// none is found. Parallel lines must share end points within 0.2, checked in a fixed pair
        /// order; the first match sets both results. For other lines, each line's ends are tested
        /// against the other line's start point and direction. In a T shape, only the end of the
        /// stem is set.
        /// </summary>
        public static void GetIntersectionEndPoints(Line line1, Line line2, out int line1EndPoint, out int line2EndPoint)
        {
            line1EndPoint = -1;
            line2EndPoint = -1;

            if (line1 == null || line2 == null)
            {
                return;
            }

            if (CRevGeomUtils.isParallel(line1.Direction, line2.Direction, 0.1))
            {
                if (CRevGeomUtils.isAlmostEqualPoint(line1.GetEndPoint(0), line2.GetEndPoint(0), 0.2))
                {
                    line1EndPoint = 0;
                    line2EndPoint = 0;
                    return;
                }
                if (CRevGeomUtils.isAlmostEqualPoint(line1.GetEndPoint(0), line2.GetEndPoint(1), 0.2))
                {
                    line1EndPoint = 0;
                    line2EndPoint = 1;
                    return;
                }
                if (CRevGeomUtils.isAlmostEqualPoint(line1.GetEndPoint(1), line2.GetEndPoint(0), 0.2))
                {
                    line1EndPoint = 1;
                    line2EndPoint = 0;
                    return;
                }
                if (CRevGeomUtils.isAlmostEqualPoint(line1.GetEndPoint(1), line2.GetEndPoint(1), 0.2))
                {
                    line1EndPoint = 1;
                    line2EndPoint = 1;
                    return;
                }
            }
            else if(line1 != null && line2 != null)
            {
                // Only the first matching end of line2 is kept.
                if (CRevGeomUtils.isPointInLine(line1.GetEndPoint(0), line1.Direction, line2.GetEndPoint(0), 0.2))
                {
                    line2EndPoint = 0;
                }
                else if (CRevGeomUtils.isPointInLine(line1.GetEndPoint(0), line1.Direction, line2.GetEndPoint(1), 0.2))
                {
                    line2EndPoint = 1;
                }

                if (CRevGeomUtils.isPointInLine(line2.GetEndPoint(0), line2.Direction, line1.GetEndPoint(0), 0.2))
                {
                    line1EndPoint = 0;
                    return;
                }
                else if (CRevGeomUtils.isPointInLine(line2.GetEndPoint(0), line2.Direction, line1.GetEndPoint(1), 0.2))
                {
                    line1EndPoint = 1;
                    return;
                }
            }
        }

        public static bool PartIsValid(SchematicPart part)
        {
            return part?.IsValid == true;
        }

        /// <summary>
        /// Moves only the end at endIndex and keeps the other end; a null newPoint keeps both ends.
        /// Example: (0,0)-(10,0) with endIndex 1 and newPoint (12,0) becomes (0,0)-(12,0). The
        /// result is true whenever an update was needed, even if newLine stays null because the
        /// line would be too short.
        /// </summary>
        public static bool CreateNewLineIfNeeded(Line oldLine, int endIndex, XYZ newPoint, out Line newLine)
        {
            newLine = null;

            if (oldLine == null)
            {
                return false;
            }

            if (LineUpdateNeeded(oldLine, endIndex, newPoint))
            {
                XYZ newP0 = (endIndex == 0 && newPoint != null ? newPoint : oldLine.GetEndPoint(0));
                XYZ newP1 = (endIndex == 1 && newPoint != null ? newPoint : oldLine.GetEndPoint(1));
                newLine = CreateNewLine(newP0, newP1);

                if (newLine == null)
                {
                    DebugPrint("CreateNewLineIfNeeded: Line creation failed ");
                }

                DebugPrint("CreateNewLineIfNeeded: New line ok");
                return true;
            }

            DebugPrint("CreateNewLineIfNeeded: No update needed");
            return false;
        }

        public static Line CreateNewLine(XYZ newPoint0, XYZ newPoint1)
        {
            // Positions are in Revit internal units, so the length is converted to millimetres
            // before the comparison.
            double length = UnitUtils.ConvertFromInternalUnits(newPoint0.DistanceTo(newPoint1),
                  UnitTypeId.Millimeters);
            if (length > MinLineLenghtMm)
            {
                return Line.CreateBound(newPoint0, newPoint1);
            }

            return null;
        }

        public static bool LineUpdateNeeded(Line line, int endIndex, XYZ newPoint)
        {
            // Short-circuit order keeps GetEndPoint from being called with -1, the index a symbol
            // connection uses.
            if (!SchematicConnection.IsLineEnd(endIndex) ||
                CRevGeomUtils.isAlmostEqualPoint(line.GetEndPoint(endIndex), newPoint, 0.010))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True if either end moves beyond 0.010, so moving one end is enough to require a new
        /// line.
        /// </summary>
        public static bool LineUpdateNeeded(Line line, XYZ newP0, XYZ newP1)
        {
            if (CRevGeomUtils.isAlmostEqualPoint(line.GetEndPoint(0), newP0, 0.010)
                && CRevGeomUtils.isAlmostEqualPoint(line.GetEndPoint(1), newP1, 0.010))
            {
                DebugPrint("LineUpdateNeeded/No update needed (two same points)");
                return false;
            }

            return true;
        }

        public static bool IsLine(Element elem)
        {
            return SchematicMoveUtils.GetLine(elem) != null;
        }

        public static List<Autodesk.Revit.DB.BuiltInCategory> SchematicMoveCategories()
        {
            // Starts from the shared schematic category list and adds the molding template
            // category before returning it.
            List<Autodesk.Revit.DB.BuiltInCategory> categories = CRevSchematicUtils.schemaCategories;

            // Add molding categories
            const Autodesk.Revit.DB.BuiltInCategory OST_Elec_Molding_Templ_Conduits = (Autodesk.Revit.DB.BuiltInCategory)(-2000051); // Molding0 Template
            categories.Add(OST_Elec_Molding_Templ_Conduits);

            return categories;
        }

        public static void DebugPrint(string text)
        {
            // MOVEDEBUG is a readonly false, so tracing stays off unless that value changes.
            if (MOVEDEBUG)
            {
                MTrace.WriteLine(MTrace.Note, text);
            }
        }
    }
}
