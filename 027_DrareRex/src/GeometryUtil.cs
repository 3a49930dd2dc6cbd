/*
 * Searches an element's geometry for planar faces. Faces walks solids and recurses into instance
 * geometry lazily, so the two public searches stop at the first match and return its reference
 * through a ref parameter. Both return false and leave the ref values alone when nothing matches.
 */
using Autodesk.Revit.DB;

namespace DrareRex
{
    /// <summary>Faces of an element's geometry found by direction or by a point on them.</summary>
    internal static class GeometryUtil
    {
        private static System.Collections.Generic.IEnumerable<PlanarFace> Faces(GeometryElement geometry)
        {
            if (geometry == null)
                yield break;
            foreach (GeometryObject obj in geometry)
            {
                if (obj is Solid solid)
                {
                    foreach (Face face in solid.Faces)
                        if (face is PlanarFace planar)
                            yield return planar;
                }
                else if (obj is GeometryInstance instance)
                {
                    // GetInstanceGeometry gives the nested geometry already placed in the
                    // surrounding coordinates, so all faces share one frame.
                    foreach (PlanarFace face in Faces(instance.GetInstanceGeometry()))
                        yield return face;
                }
            }
        }

        /// <summary>The first plane face facing along dir (either way): its origin and reference.</summary>
        public static bool traverseGeometry(GeometryElement geometry, XYZ dir, ref XYZ pt, ref Reference reference)
        {
            foreach (PlanarFace face in Faces(geometry))
            {
                // A near-zero cross product means the normal is parallel to dir in either sense.
                // Faces without a reference, as when geometry was read without computed
                // references, are skipped.
                if (face.Reference != null && face.FaceNormal.CrossProduct(dir).GetLength() < 1e-6)
                {
                    pt = face.Origin;
                    reference = face.Reference;
                    return true;
                }
            }
            return false;
        }

        /// <summary>The plane face that location lies on.</summary>
        public static bool traverseSurfaceInstanceGeometry(GeometryElement geometry, XYZ location, ref Reference reference)
        {
            foreach (PlanarFace face in Faces(geometry))
            {
                // Tests the distance to the face's unbounded plane, not whether location lies
                // within the face's edges.
                if (face.Reference != null && System.Math.Abs((location - face.Origin).DotProduct(face.FaceNormal)) < 1e-6)
                {
                    reference = face.Reference;
                    return true;
                }
            }
            return false;
        }
    }
}
