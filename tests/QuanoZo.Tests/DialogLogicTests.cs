/*
 * Exercises the calculations behind the support dialogs with no window open: building an
 * integrated frame over parallel pipes, finding which services a one-rod frame carries, laying out
 * drill bolts on a root plane, and saving and reloading support spacing tables. The test that
 * needs a host sets a Moq mock on the SHInteractionManager singleton and clears it again. The
 * spacing test points the configuration paths at a temporary folder and restores them in finally.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BeldeNia;
using BrabeRex;
using Xunit;
using ZalveZo;

namespace QuanoZo.Tests
{
    // The logic the support dialogs (031) run below their windows: the automatic integrated frame,
    // the installation points, and the spacing tables of the settings.
    public class DialogLogicTests
    {
        /// <summary>
        /// A pipe running 5000 mm along Y at the given X and height, so a section at y 2500 cuts it
        /// in the middle.
        /// </summary>
        private static PipeData Pipe(double x, double z, double outDiameter) => new PipeData
        {
            StartPoint = new Point3D(x, 0, z),
            EndPoint = new Point3D(x, 5000, z),
            OutDiameter = outDiameter,
        };

        [Fact]
        public void IntegratedFrameCarriesEachLayerBetweenTwoClearRods()
        {
            // Two 100 mm pipes at heights 3000 and 3010, with a 60 mm pipe above them at 3400,
            // give two layers and so two arms.
            var meps = new MEPDataList { Pipe(0, 3000, 100), Pipe(300, 3010, 100), Pipe(150, 3400, 60) };

            List<List<SHSingleLine>> frames = SHAutoIntergratedLogic.CalculateMEPModelFrameLineDataOptimize(null, meps, new Point3D(0, 2500, 3000),
                true, 40, 40, 50, 0);

            List<SHSingleLine> frame = Assert.Single(frames);
            List<SHSingleLine> rods = frame.Where(l => l.IsVertical).ToList();
            List<SHSingleLine> arms = frame.Where(l => !l.IsVertical).ToList();
            Assert.Equal(2, rods.Count);
            Assert.Equal(2, arms.Count);
            // Rods clear the outer pipes by 50 plus half their width: -50-50-20 and 350+50+20 along the section.
            Assert.Equal(-120, rods.Min(r => r.m_startPt.X), 6);
            Assert.Equal(420, rods.Max(r => r.m_startPt.X), 6);
            // The lower layer (the two pipes within 50 mm) sits on one arm under its lowest bottom.
            SHSingleLine lower = arms.OrderBy(a => a.m_startPt.Z).First();
            Assert.Equal(2950 - 20, lower.m_startPt.Z, 6);
            Assert.Equal(2, lower.m_pipeDatas.Count);
            // With no services there is no frame, and an empty list is returned.
            Assert.Empty(SHAutoIntergratedLogic.CalculateMEPModelFrameLineDataOptimize(null, new MEPDataList(), new Point3D(), true, 40, 40, 50, 0));
        }

        [Fact]
        public void ACantileverOfOneRodCarriesTheServicesOfItsFrame()
        {
            var meps = new MEPDataList { Pipe(0, 3000, 100), Pipe(300, 3010, 100) };
            List<SHSingleLine> frame = Assert.Single(SHAutoIntergratedLogic.CalculateMEPModelFrameLineDataOptimize(null, meps, new Point3D(0, 2500, 3000),
                true, 40, 40, 50, 0));
            // The right rod left out: the arm hangs from the left rod alone.
            frame.Remove(frame.Where(l => l.IsVertical).OrderBy(l => l.m_startPt.X).Last());
            // Converts the lines into edges; the rod's position in that list is the key used for
            // boundary and carried below.
            List<SHSingleEdgeInstance> edges = SHAutoIntergratedLogic.ConvertToMEPModelFrameRelationData(frame);
            int rod = edges.FindIndex(e => e.IsVertical);
            var host = new Moq.Mock<AlveVia.ISHInteraction>();
            // The host mock is set on the singleton only for this call and cleared before the
            // assertions.
            AlveVia.SHInteractionManager.GetInstance().SHInteraction = host.Object;
            var boundary = new List<int>();
            var isLeftSide = new Dictionary<int, bool>();

            Dictionary<int, MEPDataList> carried = SHAutoIntergratedLogic.GetMEPDataForSingleLine(true, 40, 0, edges, meps, new Point3D(0, 2500, 3000),
                new Plane(new Point3D(0, 2500, 3000), new Vector3D(0, 1, 0)), ref boundary, ref isLeftSide);

            AlveVia.SHInteractionManager.GetInstance().SHInteraction = null;
            // The lone rod is the only boundary edge and carries both pipes of the frame.
            Assert.Equal(new[] { rod }, boundary);
            Assert.Equal(2, carried[rod].Count);
        }

        [Fact]
        public void DrilledRootGivesItsBoltsOnTheRootPlane()
        {
            var sh = Support.Hanger();
            // Only R1 gets a root plane, facing down at height 3000.
            sh.InstanceData.RootPlanes = new Dictionary<string, PlaneReference>
            {
                ["R1"] = new PlaneReference { GeometryPlane = new Plane(new Point3D(0, 0, 3000), new Vector3D(0, 0, -1)) },
            };
            // A 2 x 2 bolt grid spaced 100 along X and 60 across.
            var layout = new BoltRectangleLayout(2, 2, 100, 60, new Vector3D(1, 0, 0), 0, "", "", 20, 20, 0, 0);
            // R2 has install data but no root plane, so only R1 yields a ShRootInstallInfo, as
            // Assert.Single below requires.
            sh.InstanceData.InstallPointsList = new Dictionary<string, RootInstallInfo>
            {
                ["R1"] = new RootInstallInfo(InstallConnectionMode.Drill) { CurBoltLayout = layout },
                ["R2"] = new RootInstallInfo(InstallConnectionMode.Drill) { CurBoltLayout = layout },
            };

            Assert.True(new SHCalculateRootInstallInfo(sh).CalRootInstallInfo());

            ShRootInstallInfo root = Assert.Single(sh.ShRootInstallInfoList);
            Assert.Equal("R1", root.RootCode);
            Assert.Equal(4, root.DrillPointsList.Count);
            Assert.All(root.DrillPointsList, p => Assert.Equal(3000, p.Z, 6));
            // Half the spacings either side of the centre: 100/2 = 50 along X and 60/2 = 30 along
            // Y, all on the plane at z 3000.
            Assert.Equal(new[] { -50.0, 50.0 }, root.DrillPointsList.Select(p => p.X).Distinct().OrderBy(x => x).ToArray());
            Assert.Equal(new[] { -30.0, 30.0 }, root.DrillPointsList.Select(p => System.Math.Round(p.Y, 6)).Distinct().OrderBy(y => y).ToArray());

            var coord = new CoordSystem { OrginalPt = new Point3D(1000, 0, 0), XDir = new Vector3D(0, 1, 0), YDir = new Vector3D(-1, 0, 0), ZDir = new Vector3D(0, 0, 1) };
            // Relative to the origin (1000,0,0) the point is (0,200,3000); dotted with X (0,1,0)
            // that gives 200, with Y (-1,0,0) it gives 0, and with Z it gives 3000.
            Point3D local = SHCalculateRootInstallInfo.Point3DTransTo(new Point3D(1000, 200, 3000), coord);
            Assert.Equal(200, local.X, 6);
            Assert.Equal(0, local.Y, 6);
            Assert.Equal(3000, local.Z, 6);
        }

        [Fact]
        public void SpacingTablesAreSavedForTheUserAndReadBack()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir + "user");
            Directory.CreateDirectory(dir + "company");
            // Both global paths are saved here and restored in finally, so later tests see the
            // original folders.
            string userPath = SHCommonSettings.SHConfigurationsPath, dataPath = SHCommonSettings.SHConfigurationsDataPath;
            SHCommonSettings.SHConfigurationsPath = dir + "user" + Path.DirectorySeparatorChar;
            SHCommonSettings.SHConfigurationsDataPath = dir + "company";
            try
            {
                Assert.Empty(SHCommonLogic.readSupportSpacingQPD(false));
                int id = 1;
                // Sets id through ref; after QLGIn registers it, the same call yields id + 1, as
                // checked at the end.
                SHCommonLogic.getMaxSpacingQlgID(ref id);
                SHCommonLogic.QLGIn(id, "Steel", "Steel");
                var spacings = new Dictionary<int, Dictionary<int, List<SHSupportSpacing>>>
                {
                    [1] = new Dictionary<int, List<SHSupportSpacing>> { [id] = new List<SHSupportSpacing> { new SHSupportSpacing { Diameter = "50", HorSpacing = 3000, VerSpacing = 4000 } } },
                };

                // Stored under key 2 and read back under the same key, with the inner keys 1 and
                // id kept.
                SHCommonLogic.writeSHSupportSpacingToQPD(2, spacings);

                var read = SHCommonLogic.readSupportSpacingQPD(false);
                Assert.Equal(3000, read[2][1][id].Single().HorSpacing);
                // Reading with true still finds nothing, so the write reached only the tables read
                // with false.
                Assert.Empty(SHCommonLogic.readSupportSpacingQPD(true));
                int next = 1;
                SHCommonLogic.getMaxSpacingQlgID(ref next);
                Assert.Equal(id + 1, next);
            }
            finally
            {
                SHCommonSettings.SHConfigurationsPath = userPath;
                SHCommonSettings.SHConfigurationsDataPath = dataPath;
                Directory.Delete(dir, true);
            }
        }
    }
}
