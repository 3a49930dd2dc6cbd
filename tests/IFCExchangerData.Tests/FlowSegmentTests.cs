/*
 * Checks two helpers of the IFC exchanger data: the FlowSegment constructor that copies a
 * PipeSegment, and TiltBoxUtils, which fits a box around a set of corner points.
 */
using System.Collections.Generic;
using IFCExchanger;
using IFCExchangerData;
using Xunit;

namespace IFCExchangerData.Tests
{
    public class FlowSegmentTests
    {
        [Fact]
        public void PipeSegmentWithInsulationSurvivesTheCopyThroughFlowSegment()
        {
            PipeSegment pipe = new PipeSegment
            {
                Id = "P1",
                Diameter = 0.25,
                Length = 12,
                CenterPoint = new Point3D(1, 2, 3),
                Direction = new Vector3D(0, 0, 1),
                InsulationName = "Mineral wool",
                InsulationMaterial = "Wool",
                InsulationThickness = 0.05
            };
            pipe.Level.Name = "Base Level";
            pipe.MEPSystemType.Name = "IFC Piping System";
            pipe.MEPType.Name = "BelviLix Piping";
            pipe.PropetySet["DN"] = "250";

            // Copying through the base type must keep the pipe-specific type, so MEPType stays a
            // PipeType. It must also carry the insulation fields alongside the common geometry.
            FlowSegment copy = new FlowSegment(pipe);

            Assert.IsType<PipeType>(copy.MEPType);
            Assert.Equal("BelviLix Piping", copy.MEPType.Name);
            Assert.Equal("Base Level", copy.Level.Name);
            Assert.Equal(3, copy.CenterPoint.Z);
            Assert.Equal(1, copy.Direction.Z);
            Assert.Equal(12, copy.Length);
            Assert.Equal("Mineral wool", copy.InsulationName);
            Assert.Equal("Wool", copy.InsulationMaterial);
            Assert.Equal(0.05, copy.InsulationThickness);
            // The property set is shared, not copied.
            copy.PropetySet["PN"] = "16";
            Assert.Equal("16", pipe.PropetySet["PN"]);
        }

        [Fact]
        public void TiltBoxFollowsATurnedRun()
        {
            // The eight corners of a 10 x 2 x 1 box turned 90 degrees: its long side runs along Y.
            var points = new List<Point3D>();
            // x spans 2, y spans 10 and z spans 1, all shifted by 100 along X. So the box centre
            // is (100, 0, 0.5) and its long side lies along Y.
            foreach (double x in new[] { -1.0, 1.0 })
                foreach (double y in new[] { -5.0, 5.0 })
                    foreach (double z in new[] { 0.0, 1.0 })
                        points.Add(new Point3D(x + 100, y, z));
            Box3D box = new Box3D();

            Assert.True(TiltBoxUtils.GetTiltBoxInfo(ref points, ref box));
            Assert.Equal(10, box.Length, 6);
            Assert.Equal(2, box.Width, 6);
            Assert.Equal(1, box.Height, 6);
            // Abs accepts the axis pointing either way along Y, since the corners alone do not fix
            // its sign.
            Assert.Equal(1, System.Math.Abs(box.AxisX.Y), 6);
            Assert.Equal(100, box.CenterPoint.X, 6);
            Assert.Equal(0.5, box.CenterPoint.Z, 6);
        }
    }
}
