using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelviLix.Plugins.SH.UI;
using BelviLix.Plugins.SH.UI.ViewModels;
using BrabeRex;
using SytaRa;
using Xunit;
using QuanoZo;
using ZalveZo;

namespace BelviLixPluginsSHUI.Tests
{
    // The dialogs' jobs through their view models, which hold their window (Mono has no WPF: the
    // WPF stand-ins copied beside the tests let them load).
    public class ViewModelTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with the resource texts
        /// loaded.
        /// </summary>
        public ViewModelTests()
        {
            SHCommonSettings.SHResourceManager = new System.Resources.ResourceManager("BelviLix.Plugins.SH.Res.SHRes", System.Reflection.Assembly.Load("BelviLix.Plugins.SH.Res"));
        }

        /// <summary>
        /// Builds a support whose family part list and instance specification list share each
        /// tuple's part number as key. A repeated number overwrites the earlier entry in both
        /// lists.
        /// </summary>
        private static SHInstance WithParts(string id, params (int no, string name, string spec, int count, double unitWeight)[] parts)
        {
            var sh = new SHInstance { InstanceID = id };
            sh.FamilyData.Code = "h1";
            sh.FamilyData.ManufacturerCode = "M1";
            foreach (var p in parts)
            {
                sh.FamilyData.SubPartList[p.no] = new SHSubPartProperty(p.no, p.name, null, "pcs", false, true, null, null, null, null, 0, false, new Dictionary<string, string>(), 0, null, 0, null);
                sh.InstanceData.SubPartSpecList[p.no] = new SubPartSpecProperty { ID = p.no, Specification = p.spec, Count = p.count, UnitWeight = p.unitWeight };
            }
            return sh;
        }

        /// <summary>A summary bill of materials: part, specification and count, merged and sorted by part.</summary>
        private static XMLTemplate Summary()
        {
            // The test expects parts merged on [PartName], with equal names summed and rows
            // ordered Channel before Rod.
            var template = new XMLTemplate { Name = "Summary", ReportType = XMLTemplate.SummaryType, ManufacturerCode = "M1" };
            template.Headers.Add(new XMLHeader { Name = "Part", Value = "[PartName]", Description = "Part" });
            template.Headers.Add(new XMLHeader { Name = "Spec", Value = "[PartSpec]", Description = "Spec" });
            template.Headers.Add(new XMLHeader { Name = "Qty", Value = "[PartNum]", Description = "Qty" });
            template.MergeAndSorts.Add(new XMLMergeAndSort { Name = "[PartName]", SortOp = 1 });
            return template;
        }

        [Fact]
        public void TheBillOfMaterialsDialogShowsThePartsRowsOfItsTemplate()
        {
            // The template goes through a real file and back through GetCurLangBomConfigList, so
            // the view model receives it as the config reader returns it, keyed by report type.
            // The file is only needed until it has been read.
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".bomcfg");
            Assert.True(SHBOMConfig.SaveBomTemplates(new List<XMLTemplate> { Summary() }, file));
            var configs = SHBOMConfig.GetCurLangBomConfigList(file);
            File.Delete(file);
            // Supports are keyed by manufacturer code. SH-1 and SH-2 each carry two M12 rods, so
            // merging on part name gives Rod|M12|4 (2 + 2), while Channel|C10|1 comes from SH-1
            // alone.
            var supports = new Dictionary<string, List<List<SHInstance>>>
            {
                ["M1"] = new List<List<SHInstance>>
                {
                    new List<SHInstance> { WithParts("SH-1", (1, "Rod", "M12", 2, 0.5), (2, "Channel", "C10", 1, 10)) },
                    new List<SHInstance> { WithParts("SH-2", (1, "Rod", "M12", 2, 0.5)) },
                },
            };

            var vm = new OutBOMVM(supports, new Dictionary<string, bool>(), configs[XMLTemplate.SummaryType]);

            Assert.Equal(new[] { "Part", "Spec", "Qty" }, vm.BOMColumnHeaders.Select(h => h.Name));
            // Each row's cells are keyed by their column's index as a string, so the joined text
            // follows header order: Part|Spec|Qty.
            Assert.Equal(new[] { "Channel|C10|1", "Rod|M12|4" }, vm.BomData.Select(r => string.Join("|", vm.BOMColumnHeaders.Select(h => r.RowParas[vm.BOMColumnHeaders.IndexOf(h).ToString()].SingleData))));
        }

        [Fact]
        public void AManufacturerImportedInTheDrawingTemplateEditorIsOfferedByTheNextEditor()
        {
            // One temp folder serves as both the configurations path and the app-data path, so the
            // part-list config file lands in it.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + "/";
            Directory.CreateDirectory(dir);
            SHCommonSettings.SHConfigurationsPath = dir;
            SHCommonSettings.SHAppDataPath = dir;
            // A loose Moq mock answers every host call with default values. It is cleared at the
            // end so later tests don't see it.
            AlveVia.SHInteractionManager.GetInstance().SHInteraction = new Moq.Mock<AlveVia.ISHInteraction>().Object;
            XMLTemplate PartList(string manufacturer) => new XMLTemplate { Name = "Parts", ReportType = XMLTemplate.DetailedType, ManufacturerCode = manufacturer,
                Headers = { new XMLHeader { Name = "Part", Value = "[PartName]", Description = "Part" } } };
            // The saved part-list config holds only M1. The imported file adds M2, so M2 can only
            // reach the editor through the import.
            Assert.True(SHBOMConfig.SaveBomTemplates(new List<XMLTemplate> { PartList("M1") }, SHCommonSettings.SHPListConfigFileName()));
            string imported = dir + "imported.plistcfg";
            Assert.True(SHBOMConfig.SaveBomTemplates(new List<XMLTemplate> { PartList("M1"), PartList("M2") }, imported));
            var vm = new ExportDXFVM(SHBOMConfig.GetCurLangBomConfigList(SHCommonSettings.SHPListConfigFileName()), new Dictionary<string, string>(), new List<string>(), false);
            // Every enqueued action runs on the next window shown, so it must be queued before
            // TemplateModifyCommandExecute opens the editor.
            var user = (Queue<System.Action<System.Windows.Window>>)typeof(System.Windows.Window).GetField("UserActions").GetValue(null);

            // the user imports a template file with a second manufacturer and presses OK, then opens the editor again
            user.Enqueue(w =>
            {
                // The editor's load step runs first, then Reset reads the imported file and OK
                // accepts it.
                var editor = (ReportTemplateVM)w.DataContext;
                editor.Window_Loaded(w, null);
                editor.Reset(imported);
                editor.OnOkClicked(null, null);
            });
            vm.TemplateModifyCommandExecute();
            string[] offered = null;
            // The second editor only records the manufacturers it offers. Seeing M2 there shows
            // the first editor's OK kept the import.
            user.Enqueue(w => offered = ((ReportTemplateVM)w.DataContext).TemplateManuList.Select(m => m.Value).ToArray());
            vm.TemplateModifyCommandExecute();

            Assert.Equal(new[] { "M1", "M2" }, offered);
            AlveVia.SHInteractionManager.GetInstance().SHInteraction = null;
            Directory.Delete(dir, true);
        }

        [Fact]
        public void TheManufacturerSectionDialogShowsTheSectionsDimensionColumns()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + "/";
            Directory.CreateDirectory(dir);
            // The catalogue's file name comes from the product path plus the QSTL name mapped to
            // S1, so both settings must be set before SHQSTLFullName is called.
            SHCommonSettings.SHDataProductPath = dir;
            SHCommonSettings.SteelManuCodeToQSTLName = new Dictionary<string, string> { ["S1"] = "steel" };
            var channel = new SHSteelFamily { FamilyData = new SHSteelFamilyProperty { Code = "C", ManufacturerCode = "S1" } };
            channel.SymbolDataList["C10"] = new SHSteelSymbolProperty { ID = "C10", Specification = "C10", ParaValues = { ["H"] = 100, ["B"] = 48 } };
            using (var stream = File.Create(SHCommonSettings.SHQSTLFullName("steel")))
                new System.Runtime.Serialization.DataContractSerializer(typeof(List<SHSteelFamily>)).WriteObject(stream, new List<SHSteelFamily> { channel });
            var sh = new SHInstance { InstanceID = "SH-1" };
            var part = new SHSubPartProperty(1, "Channel", null, "pcs", false, true, null, null, null, null, 0, false, new Dictionary<string, string>(), 0, null, 0, null);
            // The part names family C of manufacturer S1, which leads the view model to the C10
            // entry in that catalogue.
            part.PartFamily = "C";
            part.PartManufacturerCode = "S1";
            sh.FamilyData.SubPartList[1] = part;

            var vm = new SelectManuSteelVM(sh, 1, "C10");

            // The expected columns are the C10 symbol's parameter names, in the order H, B in
            // which they were added.
            Assert.Equal(new[] { "H", "B" }, vm.HeaderList.Select(h => h.Name));
            Assert.Equal(new[] { "H", "B" }, vm.TitleList);
            Assert.Equal("C10", vm.SelectedSpec.Specification);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void TheTestSettingDialogWithNoProjectsChecksAllWithoutFailing()
        {
            // No projects are present, so checking all must leave the list empty and must not
            // throw.
            var vm = new AutoTestSettingVM(null);

            vm.CheckAllProjectBtn_Click(null, null);

            Assert.Empty(vm.ProjectList);
        }

        [Fact]
        public void SettingsConfirmedInTheDialogAreSavedAndReadBackByTheNextOne()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + "/";
            SHCommonSettings.SHConfigurationsPath = dir;
            SHCommonSettings.SHTempPath = dir + "Temp/";
            Directory.CreateDirectory(dir);
            // one presupplied steel catalogue, the standard in use
            SHCommonSettings.SHDataProductPath = dir;
            SHCommonSettings.SteelManuCodeToQSTLName = new Dictionary<string, string> { ["S1"] = "steel" };
            SHCommonSettings.SteelManuCodeToName = new Dictionary<string, string> { ["S1"] = "Steel standard" };
            SHCommonSettings.CurrentSteelStandard = "S1";
            // The steel standard S1 maps to this catalogue file, which holds one presupplied
            // family.
            var catalogue = new List<SHSteelFamily> { new SHSteelFamily { FamilyData = new SHSteelFamilyProperty { Code = "H", SourceType = SHSourceType.Presupplied } } };
            using (var stream = File.Create(SHCommonSettings.SHQSTLFullName("steel")))
                new System.Runtime.Serialization.DataContractSerializer(catalogue.GetType()).WriteObject(stream, catalogue);
            SHCommonSettings.LocalManufacturerToCode = new Dictionary<string, string>();
            // the common check configuration of the steel code, as the installer ships it
            CodeSettingVM.SaveCheckConfigToXML(SHCheckStandard.Standard_GB50017, new List<XMLCheckConfig> { new XMLCheckConfig_GB50017 { ManufacturerCode = XMLCheckCommon.CommonManufacturerCode } }, null);
            Assert.True(SHBOMConfig.SaveBomTemplates(new List<XMLTemplate> { Summary() }, SHCommonSettings.SHBomConfigFileName()));
            // Loads the settings from the files just written. The dialog below reads these values,
            // so this call must succeed first.
            Assert.True(SHSettingsLogic.initSHSettingsValues());

            // the settings button's window (the WPF stand-in's queues): the user changes two settings, then presses OK
            ((Queue<System.Action<System.Windows.Window>>)typeof(System.Windows.Window).GetField("UserActions").GetValue(null)).Enqueue(w =>
            {
                var dialog = (SHSettingsVM)w.DataContext;
                dialog.DistanceToBeam = 850;
                dialog.SeismicCalculate = !SHCommonSettings.SeismicCalculate;
            });
            ((Queue<bool?>)typeof(System.Windows.Window).GetField("Answers").GetValue(null)).Enqueue(true);
            Assert.True(new SHSettingsDirector().showDialog(System.IntPtr.Zero, AvailableTabs.General));

            Assert.Equal(850, SHSettingsLogic.ReadSettings(SHCommonSettings.SHConfigFileName()).distToBeam);
            // Zeroing the in-memory value means that the 850 seen after re-reading can only come
            // from the saved config file.
            SHCommonSettings.CaptureDistToBeam = 0;
            Assert.True(SHSettingsLogic.initSHSettingsValues());
            Assert.Equal(850, new SHSettingsVM().DistanceToBeam);
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// A support on one pipe as the host hands it to the stress dialog: its family's model (one
        /// 1000 mm beam between two root points), the beam's part a steel of the catalogue, placed
        /// 3 m up, and a pipe of 50 kg/m (the user's value) over a 4 m span crossing it at mid-span.
        /// </summary>
        [Fact]
        public void TheStressDialogCalculatesAndChecksThePlacedSupport()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + "/";
            Directory.CreateDirectory(dir);
            SHCommonSettings.SHConfigurationsPath = dir;
            SHCommonSettings.SHDataProductPath = dir;
            SHCommonSettings.SteelManuCodeToQSTLName = new Dictionary<string, string> { ["S1"] = "steel" };
            var q235 = new BrabeRex.MechanicalProperty(235, 370, 125, 206000, 79000, 140, 140, 85, true);
            var beam = new SHSteelFamily { FamilyData = new SHSteelFamilyProperty { Code = "H", ManufacturerCode = "S1" } };
            beam.SymbolDataList["H100x50x5x7"] = new SHSteelSymbolProperty { Specification = "H100x50x5x7", MechanicalData = q235,
                SectionData = new SectionProperty("H100", 1160, 1.87e6, 1.48e5, 1.87e6, 1.48e5, 50, 100, 25, 50, 2.1e4, 3.0e3, 5, 7) };
            using (var stream = File.Create(SHCommonSettings.SHQSTLFullName("steel")))
                new System.Runtime.Serialization.DataContractSerializer(typeof(List<SHSteelFamily>)).WriteObject(stream, new List<SHSteelFamily> { beam });
            SHCommonSettings.CurrentCheckCode = (int)SHCheckStandard.GB50017_S;
            SHCommonSettings.CurrentCheckMaterial = "Q235";
            // The material named by CurrentCheckMaterial, so the check can find its strengths.
            XMLCheckMaterialConfig.Serialize(new XMLCheckMaterialConfig { CheckConfigs = { new XMLCheckMaterial { MaterialName = "Q235", YieldStrength = 235, BendingStrength = 215, ShearingStrength = 125, ElasticModulus = 206000, ShearModulus = 79000 } } });
            CodeSettingVM.SaveCheckConfigToXML(SHCheckStandard.Standard_GB50017, new List<XMLCheckConfig> { new XMLCheckConfig_GB50017 {
                ManufacturerCode = XMLCheckCommon.CommonManufacturerCode, SlenderValuePull = 300, SlenderValuePush = 150, DeflectionValue = 250,
                StrengthValueCoeff = 1, StrengthLimitCoeff = 1, NetSectCoeff = 1, WorkingConditions = new List<XMLWorkingCondition> { new XMLWorkingCondition { SHloadFactor = 1.35 } } } }, null);
            // The load template is keyed by MepElementId, which matches the pipe's Id below, so
            // that pipe is given the user value of 50.
            SHMepLoadComfig.SaveAllMepLoadTemplates(new List<XMLMepLoadTem> { new XMLMepLoadTem { MepElementId = "pipe-1", UserDefineValue = 50 } }, StressCalLogic.SHHistoryLoadConfigFileName());

            var sh = new SHInstance { InstanceID = "SH-1" };
            sh.FamilyData.Code = "h1";
            sh.FamilyData.ManufacturerCode = "M1";
            // One member runs 1000 mm along X from the origin. The two roots at its ends point up
            // along Z.
            sh.FamilyData.QmodelBufferfor3D = System.Text.Encoding.ASCII.GetBytes("member 0 0 0 1000 0 0 1\nroot 0 0 0 0 0 1\nroot 1000 0 0 0 0 1\n").ToList();
            var part = new SHSubPartProperty(1, "Beam", null, "pcs", false, true, null, null, null, null, 0, false, new Dictionary<string, string>(), 0, null, 0, null);
            part.PartFamily = "H";
            part.PartManufacturerCode = "S1";
            sh.FamilyData.SubPartList[1] = part;
            sh.InstanceData.SubPartSpecList[1] = new SubPartSpecProperty { ID = 1, Specification = "H100x50x5x7", Count = 1 };
            var placement = sh.InstancePlacement;
            // Places the support 3000 mm up, at the pipe's height.
            placement.Location = new Point3D(0, 0, 3000);
            sh.InstancePlacement = placement;
            // The pipe runs along Y from -2000 to 2000 at x = 500, which is the midpoint of the
            // 1000 mm beam. That gives the 4 m span crossing at mid-span.
            sh.MEPPipeNoList[1] = new PipeData { Id = "pipe-1", StartPoint = new Point3D(500, -2000, 3000), EndPoint = new Point3D(500, 2000, 3000) };

            var vm = new SHStressCalculateVM(new List<SHInstance> { sh });

            // The single grid row is the beam's part, showing the specification the support was
            // given.
            Assert.Equal("H100x50x5x7", vm.ElementGridDatas.Single().OldSpecification);
            // The expected 1 and the export flag mean the beam passed the check.
            Assert.Equal(1, vm.SHIsSatisfied);
            Assert.True(vm.CanExportFlag);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ClearedSpacingCellsAreSavedAsZero()
        {
            // Spacings are nested under the keys 1 and then 2. SetSupportSpacingInfo writes back
            // into this same structure, read at m_supportSpacingDict[1][2].
            var spacings = new Dictionary<int, Dictionary<int, List<SHSupportSpacing>>>
            {
                [1] = new Dictionary<int, List<SHSupportSpacing>> { [2] = new List<SHSupportSpacing> {
                    new SHSupportSpacing { Diameter = "50", Material = "Steel", System = "Rod", HorSpacing = 3, HorInsSpacing = 2.5, VerSpacing = 4, VerInsSpacing = 3.5 } } },
            };
            var vm = new SHSpacingSettingsVM(null, spacings, 1, 1, 2);
            var row = vm.SupportSpacingDataView[0].Row;
            // DBNull is what an emptied table cell holds.
            row[SpacingTableKey.SupportSpacing_HorInsSpacing] = System.DBNull.Value;
            row[SpacingTableKey.SupportSpacing_VerInsSpacing] = System.DBNull.Value;

            Assert.True(vm.SetSupportSpacingInfo());

            var saved = vm.m_supportSpacingDict[1][2].Single();
            // The two cleared installation spacings come back as 0, while the untouched 3 and 4
            // are kept.
            Assert.Equal(new[] { 3.0, 0, 4, 0 }, new[] { saved.HorSpacing, saved.HorInsSpacing, saved.VerSpacing, saved.VerInsSpacing });
        }
    }
}
