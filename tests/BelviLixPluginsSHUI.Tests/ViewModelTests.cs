using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelviLix.Plugins.SH.UI.ViewModels;
using BrabeRex;
using SytaRa;
using Xunit;
using ZalveZo;

namespace BelviLixPluginsSHUI.Tests
{
    // The dialogs' jobs through their view models, which hold their window (Mono has no WPF: the
    // WPF stand-ins copied beside the tests let them load).
    public class ViewModelTests
    {
        public ViewModelTests()
        {
            SHCommonSettings.SHResourceManager = new System.Resources.ResourceManager("BelviLix.Plugins.SH.Res.SHRes", System.Reflection.Assembly.Load("BelviLix.Plugins.SH.Res"));
        }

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

        [Fact]
        public void TheBillOfMaterialsDialogShowsThePartsRowsOfItsTemplate()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".bomcfg");
            var template = new XMLTemplate { Name = "Summary", ReportType = XMLTemplate.SummaryType, ManufacturerCode = "M1" };
            template.Headers.Add(new XMLHeader { Name = "Part", Value = "[PartName]", Description = "Part" });
            template.Headers.Add(new XMLHeader { Name = "Spec", Value = "[PartSpec]", Description = "Spec" });
            template.Headers.Add(new XMLHeader { Name = "Qty", Value = "[PartNum]", Description = "Qty" });
            template.MergeAndSorts.Add(new XMLMergeAndSort { Name = "[PartName]", SortOp = 1 });
            Assert.True(SHBOMConfig.SaveBomTemplates(new List<XMLTemplate> { template }, file));
            var configs = SHBOMConfig.GetCurLangBomConfigList(file);
            File.Delete(file);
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
            Assert.Equal(new[] { "Channel|C10|1", "Rod|M12|4" }, vm.BomData.Select(r => string.Join("|", vm.BOMColumnHeaders.Select(h => r.RowParas[h.Name].SingleData))));
        }
    }
}
