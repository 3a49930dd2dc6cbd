/*
 * Runs the support logic behind the dialogs and commands on hand-built supports. It covers
 * choosing the lightest passing steel section, writing detail and summary drawings as DXF, picking
 * families from a product file and numbering services by layer, sizing a hanger to its roots,
 * computing service loads, and arraying or removing a support after its services change. Tests
 * that talk to the host put a Moq mock on the SHInteractionManager singleton and set it back to
 * null at the end, and the load test sets it to null first.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using BrabeRex;
using Qdraw;
using Xunit;
using ZalveZo;

namespace QuanoZo.Tests
{
    /// <summary>The logic the dialogs and commands call: section choice, drawings, family choice.</summary>
    public class LogicTests
    {
        /// <summary>
        /// Matches the ref signature of getSHInstance, so the mock's Returns callback can hand back
        /// a support through its ref argument.
        /// </summary>
        private delegate bool GetSH(string id, ref SHInstance sh, bool dealPart);

        /// <summary>
        /// Only builds a unique path and does not create the folder.
        /// </summary>
        private static string TempDir() => Path.Combine(Path.GetTempPath(), "QuanoZoLogic" + Path.GetRandomFileName());

        [Fact]
        public void ModelSelectionTakesTheLightestSectionThatPassesAndNoneWhenAllFail()
        {
            SHInstance sh = Support.Hanger();
            SHSteel h100 = Support.Steel();
            // The H100 section weighs 9.1 kg/m and the S20 flat 1.6 kg/m, so S20 would be chosen
            // if it passed the checks.
            h100.SymbolData.UnitWeight = 9.1;
            SHSteel flat = Support.Steel();
            flat.SymbolData = new SHSteelSymbolProperty
            {
                Specification = "S20", UnitWeight = 1.6, MechanicalData = Support.Q235(),
                SectionData = new SectionProperty("S20", 200, 5.0e3, 2.0e3, 5.0e3, 2.0e3, 10, 20, 5, 10, 1.0e3, 2.0e2, 2, 2),
            };
            var groups = new List<List<SHSteel>> { new List<SHSteel> { h100, flat } };

            CalculationModel model = new SHGenCalModel(new List<SHInstance> { sh }, Support.Members(sh), Support.Pipe(200)).GetCalculationModel();
            List<string> chosen = StressCalLogic.ModelSelection(model, Support.Q235(), Support.CheckConfig(), groups, new List<int> { 0 });
            // Only H100 is returned, so the lighter S20 failed under this load.
            Assert.Equal(new List<string> { "H100x50x5x7" }, chosen);
            // The model keeps its own steel; the caller applies the choice.
            Assert.Equal("H100x50x5x7", model.m_calElements[1].BusiEle.SteelData.SymbolData.Specification);

            CalculationModel heavy = new SHGenCalModel(new List<SHInstance> { sh }, Support.Members(sh), Support.Pipe(8000)).GetCalculationModel();
            // With the larger load argument no candidate passes and the result is null, not an
            // empty list.
            Assert.Null(StressCalLogic.ModelSelection(heavy, Support.Q235(), Support.CheckConfig(), groups, new List<int> { 0 }));
        }

        [Fact]
        public void DetailAndSummaryDrawingsAreWrittenAsDxf()
        {
            SHInstance sh = Support.Hanger();
            // Two member lines, each with six coordinates and a trailing number.
            sh.FamilyData.QmodelBufferfor3D = Encoding.ASCII.GetBytes("member 0 0 0 0 0 1000 1\nmember 0 0 1000 800 0 1000 2\n").ToList();
            string dir = TempDir();
            var row = new OutRowData { RowNum = "1", RowParas = new Dictionary<string, OutCellData> { ["SHCode"] = new OutCellData { SingleData = "h1" } } };
            var columns = new ObservableCollection<ColumnHeaderDef> { new ColumnHeaderDef { Name = "SHCode", Description = "Code" } };
            C3dGeometry geo = null;
            string classification = null;
            // geo and classification come back through ref: the name of the written file, and the
            // geometry reused for the summary below.
            Assert.True(SHDrawingLogic.exportDetailDxf(new List<SHInstance> { sh }, new List<DrawingViewType> { DrawingViewType.FrontView, DrawingViewType.RightView },
                new Dictionary<string, OutRowData> { ["g"] = row }, columns, dir, new DrawingSetting { TextHeight = 5, PlotScale = 1 },
                ref geo, ref classification, new SortedDictionary<string, bool> { ["7(1234)"] = true }));
            // The file is named by the family code h1 followed by _1.
            Assert.Equal("h1_1", classification);
            string detail = File.ReadAllText(Path.Combine(dir, "h1_1.dxf"));
            // Two members in each of two views.
            Assert.Equal(4, detail.Split('\n').Count(l => l == "LINE"));
            // The key of the sorted dictionary is written as text in the drawing, as is the column
            // description Code.
            Assert.Contains("\n7(1234)\n", detail);
            Assert.Contains("\nCode\n", detail);
            // A DXF file ends with group code 0 and the EOF marker.
            Assert.EndsWith("0\nEOF\n", detail);

            Assert.True(SHDrawingLogic.exportSummaryDxf(new Dictionary<string, List<string>> { ["h1"] = new List<string> { "7(1234)" } },
                new Dictionary<string, C3dGeometry> { ["h1"] = geo }, new Dictionary<string, int> { ["h1"] = 3 }, dir, 5));
            // Summary.dxf labels each family with its count, h1 x 3 from the count map, and draws
            // its geometry once: two lines for the two members.
            string summary = File.ReadAllText(Path.Combine(dir, "Summary.dxf"));
            Assert.Contains("\nh1 x 3\n", summary);
            Assert.Equal(2, summary.Split('\n').Count(l => l == "LINE"));
        }

        [Fact]
        public void FamiliesAreChosenFromTheProductLibraryAndServicesNumberedByLayer()
        {
            string dir = TempDir();
            Directory.CreateDirectory(dir);
            // The product file is a DataContract-serialized list of families.
            string qsh = Path.Combine(dir, "M1.qsh");
            var families = new List<SHFamilyProperty>
            {
                new SHFamilyProperty { ID = "F1", Code = "one", MEPCount = 1 },
                new SHFamilyProperty { ID = "F2", Code = "two", MEPCount = 2 },
            };
            using (var stream = File.Create(qsh))
                new DataContractSerializer(typeof(List<SHFamilyProperty>)).WriteObject(stream, families);

            SHFamilyList result = null;
            // Keeps families whose MEPCount is at least 2, so only F2 remains.
            var conditions = new Dictionary<string, ConditionMatch> { [SHConditionKey.MEPCOUNTKEY] = new IntConditionMatch(Operator.GreaterEqual, 2) };
            // The .qpd file is never created, yet the call succeeds on the .qsh file.
            Assert.True(SHInstallLogic.GetAllSHFamilyFromQPD(Path.Combine(dir, "M1.qpd"), qsh, conditions, ref result));
            Assert.Equal(new[] { "F2" }, result.Select(f => f.FamilyData.ID));
            // A missing .qsh file makes the call return false.
            Assert.False(SHInstallLogic.GetAllSHFamilyFromQPD(null, Path.Combine(dir, "none.qsh"), conditions, ref result));

            // Two services carried by the two-service family: the lower one is layer 0.
            SHInstance sh = SHInstallLogic.GenerateSHInstance(new SHFamily { FamilyData = families[1] }, null);
            Placement plc = sh.InstancePlacement;
            plc.AxisX = new Vector3D(1, 0, 0);
            sh.InstancePlacement = plc;
            // Both pipes run along Y through x 0, the upper at height 3000 and the lower at 2500.
            var upper = new PipeData { Id = "up", StartPoint = new Point3D(0, -500, 3000), EndPoint = new Point3D(0, 500, 3000) };
            var lower = new PipeData { Id = "low", StartPoint = new Point3D(0, -500, 2500), EndPoint = new Point3D(0, 500, 2500) };
            var meps = new MEPDataList { upper, lower };
            Dictionary<int, MEPModelData> layers = SHInstallLogic.GetMEPPipeLayersBySH(sh, meps);
            Assert.Equal(new[] { "low", "up" }, layers.OrderBy(l => l.Key).Select(l => l.Value.Id));
            meps.Add(new PipeData { Id = "third", StartPoint = upper.StartPoint, EndPoint = upper.EndPoint });
            // A third service is more than the family's MEPCount of 2 and throws
            // SHOutOfRangeException.
            Assert.Throws<SHOutOfRangeException>(() => SHInstallLogic.GetMEPPipeLayersBySH(sh, meps));
        }

        [Fact]
        public void SupportIsSizedToItsRoots()
        {
            SHInstance sh = Support.Hanger();
            // The two roots in the model buffer match the root points below: (-400,0,500) and
            // (400,0,500) with direction (0,0,1).
            sh.FamilyData.QmodelBufferfor3D = Encoding.ASCII.GetBytes("root -400 0 500 0 0 1\nroot 400 0 500 0 0 1\n").ToList();
            Placement plc = sh.InstancePlacement;
            plc.AxisX = new Vector3D(1, 0, 0);
            sh.InstancePlacement = plc;

            // Both roots under a ceiling 800 mm above the pipe: left and right 300 mm.
            var ceiling = new Plane { OrginalPt = new Point3D(0, 0, 800), Normal = new Vector3D(0, 0, -1) };
            // Roots are matched by Code, 0 and 1, which also key RootPlanes after the call.
            var roots = new Dictionary<RootPoint, PlaneReference>
            {
                [new RootPoint(new Point3D(-400, 0, 500), new Vector3D(0, 0, 1), true) { Code = "0" }] = new PlaneReference { GeometryPlane = ceiling, RootType = RootPartType.Ceiling },
                [new RootPoint(new Point3D(400, 0, 500), new Vector3D(0, 0, 1), true) { Code = "1" }] = new PlaneReference { GeometryPlane = ceiling, RootType = RootPartType.Ceiling },
            };
            var pipe = new PipeData { Id = "p", StartPoint = new Point3D(0, -500, 0), EndPoint = new Point3D(0, 500, 0) };
            // The cross-section plane at y 0, normal to the pipe, which runs along Y.
            var across = new Plane { OrginalPt = new Point3D(0, 0, 0), Normal = new Vector3D(0, 1, 0) };
            Assert.True(SHInstallLogic.CalculateSH(new MEPDataList { pipe }, roots, across, false, sh));
            // Root height 500 under the ceiling at z 800 gives 800 - 500 = 300 on each side.
            Assert.Equal(300, sh.GetAllParameters()["LT"], 6);
            Assert.Equal(300, sh.GetAllParameters()["RT"], 6);
            Assert.Equal(RootPartType.Ceiling, sh.InstanceData.RootPlanes["1"].RootType);
        }

        [Fact]
        public void ServiceLoadsAreTheUnitMassOverTheSpanAtTheSupport()
        {
            string config = TempDir() + "/";
            Directory.CreateDirectory(config);
            // Gives the run a fresh, empty configuration folder.
            SHCommonSettings.SHConfigurationsPath = config;
            SHInstance sh = Support.Hanger();
            var pipe = new PipeData { Id = "p", StartPoint = new Point3D(300, -1000, 3000), EndPoint = new Point3D(300, 1000, 3000) };
            // Registered as the support's service number 0.
            sh.MEPPipeNoList[0] = pipe;
            // No host: the pipe's mass comes from the unit mass the user kept for it (kg/m).
            AlveVia.SHInteractionManager.GetInstance().SHInteraction = null;
            // Keyed by the pipe's Id, p, so the value of 20 applies to this pipe.
            SHMepLoadComfig.SaveAllMepLoadTemplates(new List<XMLMepLoadTem> { new XMLMepLoadTem { MepElementId = "p", UserDefineValue = 20 } },
                StressCalLogic.SHHistoryLoadConfigFileName());

            List<MEPLoad> loads = new SHGenMepLoad(new List<SHInstance> { sh }, 0, false, 0).GetMepLoads();
            MEPLoad load = Assert.Single(loads);
            // The pipe is 2000 mm long, so 20 kg/m over 2 m gives 40.
            Assert.Equal(40, load.m_loadList[(int)MepLoadType.MepLoadType_SL].LoadMass, 6);
            // The load is placed on the pipe at y 0, the middle of its run from -1000 to 1000.
            Assert.Equal(new Point3D(300, 0, 3000), load.LoadPos);
            // The load keeps the same PipeData instance, not a copy.
            Assert.Same(pipe, load.MepModelData);
        }

        [Fact]
        public void ArrayPlacesAlongTheSupportsServicesAndASupportLosingAllServicesIsDeleted()
        {
            var host = new Moq.Mock<AlveVia.ISHInteraction>();
            SHInstance sh = Support.Hanger();
            Placement plc = sh.InstancePlacement;
            plc.Location = new Point3D(100, 0, 3000);
            sh.InstancePlacement = plc;
            // Any call for SH-1 hands back sh through the ref argument via the GetSH delegate.
            host.Setup(h => h.getSHInstance("SH-1", ref Moq.It.Ref<SHInstance>.IsAny, Moq.It.IsAny<bool>()))
                .Returns(new GetSH((string id, ref SHInstance found, bool deal) => { found = sh; return true; }));
            var meps = new MEPDataList { new PipeData { Id = "p1", LinkInstanceID = "" }, new PipeData { Id = "p2", LinkInstanceID = "" } };
            host.Setup(h => h.getMepDatasBySH(sh)).Returns(meps);
            List<ElementIdentify> asked = null;
            // Matched only when the location passed equals the support's location, (100,0,3000);
            // the callback keeps the service ids it was given.
            host.Setup(h => h.CalculateArraySHNum(Moq.It.IsAny<List<ElementIdentify>>(), sh.InstancePlacement.Location, Moq.It.IsAny<SHArrayData>(),
                    Moq.It.IsAny<Dictionary<Point3D, List<ElementIdentify>>>()))
                .Callback((List<ElementIdentify> ids, Point3D at, SHArrayData d, Dictionary<Point3D, List<ElementIdentify>> pos) => asked = ids)
                .Returns(true);
            AlveVia.SHInteractionManager.GetInstance().SHInteraction = host.Object;

            // Both services of SH-1 are passed to the host for the array.
            Assert.True(SHEditLogic.getArraySHPosition("SH-1", new SHArrayData(500, 3, false), new Dictionary<Point3D, List<ElementIdentify>>()));
            Assert.Equal(2, asked.Count);

            // Both services deleted: the support goes; one kept: it is laid again.
            host.Setup(h => h.deleteSHInTransaction("SH-1", true)).Returns(true);
            host.Setup(h => h.resetSHInTransaction(sh, null)).Returns(true);
            Assert.True(SHEditLogic.deleteOrResetSH("SH-1", new HashSet<string> { "p1", "p2" }));
            // Both of the support's services are in the deleted set, so it is deleted once.
            host.Verify(h => h.deleteSHInTransaction("SH-1", true), Moq.Times.Once());
            Assert.True(SHEditLogic.deleteOrResetSH("SH-1", new HashSet<string> { "p1" }));
            // The reset is verified only after the second call, so Times.Once also shows that the
            // first call did not reset.
            host.Verify(h => h.resetSHInTransaction(sh, null), Moq.Times.Once());
            // Cleared so the mock does not reach later tests.
            AlveVia.SHInteractionManager.GetInstance().SHInteraction = null;
        }
    }
}
