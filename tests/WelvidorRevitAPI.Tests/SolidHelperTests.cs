/*
 * Tests SolidHelper's point-containment and volume queries against a cube made by extruding a
 * square loop.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;
using Xunit;

namespace WelvidorRevitAPI.Tests
{
    public class SolidHelperTests
    {
        /// <summary>
        /// Extrudes a size-by-size square at the origin upward along Z by size, so Box(2) spans 0
        /// to 2 on every axis and has a volume of 2 * 2 * 2 = 8.
        /// </summary>
        private static Solid Box(double size)
        {
            var p = new[] { new XYZ(0, 0, 0), new XYZ(size, 0, 0), new XYZ(size, size, 0), new XYZ(0, size, 0) };
            var loop = CurveLoop.Create(new List<Curve> { Line.CreateBound(p[0], p[1]), Line.CreateBound(p[1], p[2]), Line.CreateBound(p[2], p[3]), Line.CreateBound(p[3], p[0]) });
            return GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { loop }, XYZ.BasisZ, size);
        }

        [Fact]
        public void A_point_is_inside_a_solid_only_when_the_tolerance_cube_adds_no_volume()
        {
            var solids = new[] { Box(2) };
            // (1,1,1) is the cube's centre, (3,1,1) lies one unit past the face at x = 2, and a
            // null solid list gives false rather than throwing.
            Assert.True(SolidHelper.IsPointInsideSolids(solids, new XYZ(1, 1, 1), 0.01));
            Assert.False(SolidHelper.IsPointInsideSolids(solids, new XYZ(3, 1, 1), 0.01));
            Assert.False(SolidHelper.IsPointInsideSolids(null, new XYZ(1, 1, 1), 0.01));
            // The volume is compared with 8 to six decimal places.
            Assert.Equal(8, SolidHelper.GetSolidVolume(Box(2)), 6);
        }
    }
}
