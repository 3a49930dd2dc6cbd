/*
 * Builds a summary bill-of-materials template, saves it and reads it back per language, then
 * generates the table for two supports of manufacturer M1. The rows must drop the filtered part,
 * merge equal parts across supports and sort by name and specification. Each cell is written from
 * its header template.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using BrabeRex;
using SytaRa;
using Xunit;

namespace QuanoZo.Tests
{
    public class BomTests
    {
        /// <summary>
        /// Each part goes into the family's SubPartList and the instance's SubPartSpecList under
        /// the same number: name and unit on one side, specification, count and unit weight on the
        /// other.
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

        [Fact]
        public void SummaryBomFiltersMergesAndSortsThePartsByTheTemplate()
        {
            SHCommonSettings.SHResourceManager = new ResourceManager("BelviLix.Plugins.SH.Res.SHRes", Assembly.Load("BelviLix.Plugins.SH.Res"));
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".bomcfg");
            var template = new XMLTemplate { Name = "Summary", ReportType = XMLTemplate.SummaryType, ManufacturerCode = "M1" };
            template.Headers.Add(new XMLHeader { Name = "Part", Value = "[PartName]" });
            template.Headers.Add(new XMLHeader { Name = "Spec", Value = "[PartSpec]" });
            template.Headers.Add(new XMLHeader { Name = "Qty", Value = "[PartNum]" });
            template.Headers.Add(new XMLHeader { Name = "Weight", Value = "[PartWeight] kg" });
            // Drops rows whose specification is M10, which removes the nut of SH-2.
            template.Filters.Add(new XMLFilter { Name = "[PartSpec]", Condition = "[PartSpec]!=M10" });
            template.MergeAndSorts.Add(new XMLMergeAndSort { Name = "[PartName]", SortOp = 1 });
            template.MergeAndSorts.Add(new XMLMergeAndSort { Name = "[PartSpec]", SortOp = 1 });
            Assert.True(SHBOMConfig.SaveBomTemplates(new List<XMLTemplate> { template }, file));

            // The language-neutral template comes back with a copy for the current language.
            Dictionary<string, Dictionary<string, SHBOMConfig>> configs = SHBOMConfig.GetCurLangBomConfigList(file);
            // The file is deleted as soon as it has been read, because the rest works on the
            // loaded configs.
            File.Delete(file);
            var factoryToSHs = new Dictionary<string, List<List<SHInstance>>>
            {
                ["M1"] = new List<List<SHInstance>>
                {
                    new List<SHInstance> { WithParts("SH-1", (1, "Rod", "M12", 2, 0.5), (2, "Channel", "C10", 1, 10)) },
                    new List<SHInstance> { WithParts("SH-2", (1, "Rod", "M12", 2, 0.5), (3, "Nut", "M10", 4, 0.1)) },
                },
            };
            Dictionary<string, ObservableCollection<OutRowData>> rows = null;
            Dictionary<string, ObservableCollection<ColumnHeaderDef>> headers = null;
            // Starts true, so the assertion below shows that the call cleared it.
            bool hasGLic = true;
            SHGenBOMLogic.GetOutBOMData(factoryToSHs, configs[XMLTemplate.SummaryType], ref rows, ref headers, ref hasGLic);

            Assert.False(hasGLic);
            Assert.Equal(new[] { "Part", "Spec", "Qty", "Weight" }, headers["M1"].Select(h => h.Name));
            // RowParas are keyed by the column index as text, so each row is joined in header
            // order.
            var table = rows["M1"].Select(r => string.Join("|", headers["M1"].Select(h => r.RowParas[headers["M1"].IndexOf(h).ToString()].SingleData))).ToList();
            // Rod M12 appears twice with count 2 and unit weight 0.5, giving 2 + 2 = 4 pieces and
            // 4 x 0.5 = 2.0 kg; Channel gives 1 x 10 = 10.0 kg, and sorting by name puts Channel
            // first.
            Assert.Equal(new[] { "Channel|C10|1|10.0 kg", "Rod|M12|4|2.0 kg" }, table);
            // The merged Rod row, second after sorting, lists both supports it came from.
            Assert.Equal(new[] { "SH-1", "SH-2" }, rows["M1"][1].groupSHIDList.Single());
        }
    }
}
