using System;
using Autodesk.Revit.DB;
using Welvidor.BelviLix;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    public class RoutingTests
    {
        /// <summary>
        /// Angle to Horizontal, as the routing tool runs it on the last drawn segment: the segment keeps its length and
        /// its end away from the drawing point, and the end at the point rises by the angle (45° by default).
        /// </summary>
        [Fact]
        public void AngleToHorizontalTiltsTheSegmentAboutItsFarEnd()
        {
            Document document = AddIn.Load("plan.txt");
            var duct = new CRevCurveElement(document, new ElementId(10L));
            double length = duct.length;

            var tilt = new CRevAngleToHorizontal(null);
            Assert.True(tilt.startAngleToHorizontal(duct, new XYZ(16.4042, 0, 9)));

            Line line = tilt.createdCurve.line;
            Assert.True(line.GetEndPoint(0).IsAlmostEqualTo(new XYZ(0, 0, 9)));
            double rise = length * Math.Sin(Math.PI / 4);
            Assert.True(line.GetEndPoint(1).IsAlmostEqualTo(new XYZ(length * Math.Cos(Math.PI / 4), 0, 9 + rise), 1e-6));
            Assert.False(tilt.startAngleToHorizontal(tilt.createdCurve, line.GetEndPoint(1)));
        }
    }
}
