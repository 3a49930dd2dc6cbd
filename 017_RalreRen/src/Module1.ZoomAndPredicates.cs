/*
 * Holds static helpers for a Revit add-in: zooming a view onto an element, resolving assemblies
 * that are already loaded, and exact 2D and 3D orientation tests. exactinit fills the static
 * epsilon, splitter and error-bound fields, so it has to run before the orientation routines it
 * feeds are used. The triangle test and the determinant wrappers pass point pointers on to those
 * routines. The two range functions split a number line into aligned intervals whose width doubles
 * with each level.
 */
using NativeLayouts;
using ZenvaTo;
using System;
using System.Linq;
using System.Reflection;

using ggp;
using Autodesk.Revit.UI;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using System.Security.Cryptography;
using System.Drawing;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Plumbing;

internal partial class Module1
{
    //
    // Summary:
    //     Converts a value given in meters to Revit internal units.
    //
    // Parameters:
    //   value:
    //     The value in meters.
    //
    // Returns:
    //     The value in internal units.
    internal static double ToInternalMeters(double value)
    {
        return UnitUtils.ConvertToInternalUnits(value, UnitTypeId.Meters);
    }

    internal static bool ZoomToElement(Document doc, UIView uiView, ElementId elemId)
    {
        Element elem = doc.GetElement(elemId);
        if (elem == null)
            return false;

        // The location point starts as null and each element kind below may set it; whatever is
        // still null afterwards falls back to the bounding box.
        XYZ ptLoc = null;
        FamilyInstance inst = elem as FamilyInstance;
        if (inst != null)
        {
            LocationPoint locPt = inst.Location as LocationPoint;
            if (locPt != null)
                ptLoc = locPt.Point;
        }

        MEPCurve mepCurve = elem as MEPCurve;
        if (mepCurve != null)
        {
            LocationPoint locPt = mepCurve.Location as LocationPoint;
            if (locPt != null)
                ptLoc = locPt.Point;

            // A curve location overrides any point. The midpoint is taken in raw parameter space
            // (normalized is false), so it sits halfway between the end parameters, not
            // necessarily halfway along the arc length.
            LocationCurve locCrv = mepCurve.Location as LocationCurve;
            if (locCrv != null)
            {
                double dEndParameter = locCrv.Curve.GetEndParameter(0);
                double dEndParameter1 = locCrv.Curve.GetEndParameter(1);
                ptLoc = locCrv.Curve.Evaluate((dEndParameter + dEndParameter1) * 0.5, false);
            }
        }

        if (ptLoc == null)
        {
            // Passing null asks for the model bounding box rather than one tied to a view; this
            // covers elements that are neither family instances nor MEP curves.
            BoundingBoxXYZ boundingBox = elem.get_BoundingBox(null);
            if (boundingBox != null)
            {
                XYZ boundsCenter = (boundingBox.Max + boundingBox.Min) * 0.5;
                ptLoc = new XYZ(boundsCenter.X, boundsCenter.Y, boundsCenter.Z);
            }
        }

        if (ptLoc == null)
            return false;

        // The zoom box reaches one meter from the located point on every axis, giving a two-meter
        // cube around it.
        double zoomCloseness = UnitUtils.ConvertToInternalUnits(1.0, UnitTypeId.Meters);

        XYZ sceenPt1 = new XYZ(ptLoc.X - zoomCloseness, ptLoc.Y - zoomCloseness, ptLoc.Z - zoomCloseness);
        XYZ screenPt2 = new XYZ(ptLoc.X + zoomCloseness, ptLoc.Y + zoomCloseness, ptLoc.Z + zoomCloseness);

        uiView.ZoomAndCenterRectangle(sceenPt1, screenPt2);

        return true;
    }

    // Returns the already loaded assembly whose full name matches the requested one
    internal static Assembly ResolveAssemblyByName(object sender, ResolveEventArgs args)
    {
        // Names are compared exactly, so an assembly with a different version or key in its full
        // name does not match. Returning null leaves the load unresolved.
        Assembly[] domains = AppDomain.CurrentDomain.GetAssemblies();
        for (int i = 0; i < domains.Length; ++i)
        {
            System.Reflection.Assembly asm = domains[i];
            if (asm.FullName == args.Name)
            {
                return domains[i];
            }
        }
        return null;
    }

    // Computes the machine epsilon, the splitter and the error bounds used by the exact predicates
    internal static void exactinit()
    {
        double check;
        double lastcheck;
        bool everyOther = true;

        epsilon = 1.0;
        splitter = 1.0;
        check = 1.0;
        // Epsilon halves until adding it to 1.0 no longer changes the sum. The splitter doubles on
        // every second pass, so it ends near the square root of the inverse epsilon.
        do
        {
            lastcheck = check;
            epsilon = epsilon * 0.5;
            if (everyOther)
            {
                splitter = splitter * 2.0;
                everyOther = false;
            }
            else
            {
                everyOther = true;
            }
            check = epsilon + 1.0;
        } while (check != 1.0 && check != lastcheck);

        // The error bounds below are all fixed multiples of epsilon and epsilon squared, so they
        // are only valid once the loop has finished.
        splitter = splitter + 1.0;
        resulterrbound = (epsilon * 8.0 + 3.0) * epsilon;
        ccwerrboundA = (epsilon * 16.0 + 3.0) * epsilon;
        ccwerrboundB = (epsilon * 12.0 + 2.0) * epsilon;
        ccwerrboundC = (epsilon * 64.0 + 9.0) * epsilon * epsilon;
        o3derrboundA = (epsilon * 56.0 + 7.0) * epsilon;
        o3derrboundB = (epsilon * 28.0 + 3.0) * epsilon;
        o3derrboundC = (epsilon * 288.0 + 26.0) * epsilon * epsilon;
        iccerrboundA = (epsilon * 96.0 + 10.0) * epsilon;
        iccerrboundB = (epsilon * 48.0 + 4.0) * epsilon;
        iccerrboundC = (epsilon * 576.0 + 44.0) * epsilon * epsilon;
        isperrboundA = (epsilon * 224.0 + 16.0) * epsilon;
        isperrboundB = (epsilon * 72.0 + 5.0) * epsilon;
        isperrboundC = (epsilon * 1408.0 + 71.0) * epsilon * epsilon;
    }

    internal static unsafe double Determinant3(Point2d* a, Point2d* b, Point2d* c)
    {
        // The point's memory is read as doubles by the exact routine, so Point2d must hold its
        // coordinates as consecutive doubles.
        return orient2dexact((double*)a, (double*)b, (double*)c);
    }

    internal static unsafe double Determinant4(Point3d* a, Point3d* b, Point3d* c, Point3d* d)
    {
        return orient3dexact((double*)a, (double*)b, (double*)c, (double*)d);
    }

    internal static unsafe void RangeContainValueAtLevel(int level, double value, int* start, int* size)
    {
        // The interval is 2^level wide and offset by half-1. For level 2 and value 5, half is 2
        // and full is 4, so start is floor(4/4)*4+1 = 5 and the range is 5 to 9. For value 0 it is
        // floor(-1/4)*4+1 = -3.
        int half = 1 << (level - 1);
        int full = half << 1;
        *size = full;
        *start = (int)Math.Floor((value - (half - 1)) / full) * full + half - 1;
    }

    internal static int RangeIndexAtLevel(int level, double value)
    {
        int half = 1 << (level - 1);
        // This is the same floor used for start above, so start equals this index times full plus
        // half-1. Level 2 and value 5 give index 1.
        return (int)Math.Floor((value - (half - 1)) / (half << 1));
    }

    internal static unsafe bool IsPointInTriangle(CMeshCollisionDetect* d, Point2d* a, Point2d* b, Point2d* c, Point2d* pt, bool bReversed)
    {
        // All three edge tests must be strictly positive for counter-clockwise input, so a point
        // on an edge or vertex counts as outside. Reversed input flips every sign for clockwise
        // triangles.
        if (!bReversed)
        {
            if (orient2dexact((double*)a, (double*)b, (double*)pt) <= 0.0)
                return false;
            if (orient2dexact((double*)b, (double*)c, (double*)pt) <= 0.0)
                return false;
            return orient2dexact((double*)c, (double*)a, (double*)pt) > 0.0;
        }

        if (orient2dexact((double*)a, (double*)b, (double*)pt) >= 0.0)
            return false;
        if (orient2dexact((double*)b, (double*)c, (double*)pt) >= 0.0)
            return false;
        return orient2dexact((double*)c, (double*)a, (double*)pt) < 0.0;
    }
}
