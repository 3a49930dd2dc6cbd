/*
 * Feeds Revit geometry into a native CGmModel that the caller passes in; this code only appends to
 * it. Each vertex is mapped through the link transform, or the identity when there is none, and
 * copied into a stack CGmPoint through PointSetCoordinates. An MEP curve becomes one edge between
 * the end points of its location curve, while a solid is triangulated face by face and each
 * triangle is added.
 */
using Autodesk.Revit.DB;

namespace RalreRen
{
    partial class ClashImageExport
    {
        /// <summary>
        /// A curve element is drawn as its centre line, as wide as its diameter or width; other elements
        /// are left to the solid path (false).
        /// </summary>
        private unsafe bool DrawMEPByC3dGeometry(Element ele, Transform linkTransform, CGmModel* gmMain)
        {
            MEPCurve mepCurve = ele as MEPCurve;
            LocationCurve location = ele.Location as LocationCurve;
            if (mepCurve == null || location == null)
            {
                return false;
            }
            // Diameter is tried first and width second, so a round curve uses its diameter and one
            // without a diameter uses its width; with neither, the edge gets width 0.
            Parameter size = ele.get_Parameter(BuiltInParameter.RBS_CURVE_DIAMETER_PARAM) ?? ele.get_Parameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM);
            double width = size == null ? 0 : size.AsDouble();
            Transform t = linkTransform ?? Transform.Identity;
            CGmPoint start, end;
            SetPoint(&start, t.OfPoint(location.Curve.GetEndPoint(0)));
            SetPoint(&end, t.OfPoint(location.Curve.GetEndPoint(1)));
            // Only the width is multiplied by ScaleValue; the end points go in unscaled. The
            // native call's result is returned unchanged.
            return Module1.ModelAddEdge(gmMain, &start, &end, width * ScaleValue, 0, 0);
        }

        /// <summary>
        /// Adds the triangles of every face of the solid.
        /// </summary>
        private unsafe void DrawSolidByC3dGeometry(Solid solid, Transform linkTransform, CGmModel* gmMain)
        {
            foreach (Face face in solid.Faces)
            {
                DrawMeshByC3dGeometry(face.Triangulate(), linkTransform, gmMain);
            }
        }

        private unsafe void DrawMeshByC3dGeometry(Mesh mesh, Transform linkTransform, CGmModel* gmMain)
        {
            Transform t = linkTransform ?? Transform.Identity;
            // Every triangle uses the same transform, and an empty mesh adds nothing to the model.
            for (int i = 0; i < mesh.NumTriangles; i++)
            {
                MeshTriangle triangle = mesh.get_Triangle(i);
                CGmPoint p0, p1, p2;
                SetPoint(&p0, t.OfPoint(triangle.get_Vertex(0)));
                SetPoint(&p1, t.OfPoint(triangle.get_Vertex(1)));
                SetPoint(&p2, t.OfPoint(triangle.get_Vertex(2)));
                Module1.ModelAddTriangle(gmMain, &p0, 0, &p1, 0, &p2, 0);
            }
        }

        private unsafe static void SetPoint(CGmPoint* point, XYZ xyz)
        {
            Module1.PointSetCoordinates(point, xyz.X, xyz.Y, xyz.Z);
        }
    }
}
