/*
 * Checks that MeshUtil.GetTriangles turns a host Mesh into triangles, keeping real ones and
 * skipping ones whose three points lie on a line. HostMesh fills the mesh's private vertex and
 * triangle lists by reflection, so it depends on those field names.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Geometry.Pfv;
using Xunit;

namespace WelvidorBelviLixCommon.Tests
{
    public class MeshTests
    {
        /// <summary>A mesh as the host hands it over (the stand-in has no public way to build one).</summary>
        private static Mesh HostMesh(List<XYZ> vertices, params int[][] triangles)
        {
            var mesh = (Mesh)Activator.CreateInstance(typeof(Mesh), true);
            var flags = BindingFlags.NonPublic | BindingFlags.Instance;
            ((List<XYZ>)typeof(Mesh).GetField("vertices", flags).GetValue(mesh)).AddRange(vertices);
            ((List<int[]>)typeof(Mesh).GetField("triangles", flags).GetValue(mesh)).AddRange(triangles);
            return mesh;
        }

        [Fact]
        public void Mesh_triangles_are_read_and_degenerate_ones_dropped()
        {
            // CompareTolerance is static, so the value set here holds for every later test in the
            // same process.
            Vertex.CompareTolerance = 1e-6;
            // Triangle 0,1,3 runs along the X axis only and has no area, so exactly one triangle
            // survives.
            var mesh = HostMesh(new List<XYZ> { new XYZ(0, 0, 0), new XYZ(1, 0, 0), new XYZ(0, 1, 0), new XYZ(2, 0, 0) },
                new[] { 0, 1, 2 }, new[] { 0, 1, 3 });

            var triangle = Assert.Single(MeshUtil.GetTriangles(mesh));
            // Points ordered counter-clockwise as seen from +Z still give a -Z normal.
            Assert.True(triangle.Normal.IsAlmostEqualTo(XYZ.BasisZ.Negate()));
            // A mesh with no vertices gives null, not an empty list.
            Assert.Null(MeshUtil.GetTriangles(HostMesh(new List<XYZ>())));
        }
    }
}
