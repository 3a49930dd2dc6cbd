/*
 * Stress checks run on a hanger model. SHGenCalModel turns one support and a pipe load into a
 * calculation model. StressCalLogic computes section forces with Q235, checks them against a check
 * config, and fills Word and XLS report templates that are placed under the configurations path.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BrabeRex;
using NPOI.HSSF.UserModel;
using NPOI.XWPF.UserModel;
using Verification;
using Xunit;
using ZalveZo;

namespace QuanoZo.Tests
{
    public class StressTests
    {
        /// <summary>
        /// The pipe load is given as a mass in kg; the single support is wrapped in a one-item
        /// list.
        /// </summary>
        private static CalculationModel Model(SHInstance sh, double pipeKg)
        {
            var shList = new List<SHInstance> { sh };
            return new SHGenCalModel(shList, Support.Members(sh), Support.Pipe(pipeKg)).GetCalculationModel();
        }

        /// <summary>
        /// CalculateStressSH must succeed and fill result through the ref argument before
        /// CheckSHByConfig can read it. The return value maps element ids to check results.
        /// </summary>
        private static Dictionary<int, XMLElemCheckResult> Check(CalculationModel model, out CalculationResult result)
        {
            result = null;
            Assert.True(StressCalLogic.CalculateStressSH(model, Support.Q235(), ref result));
            return StressCalLogic.CheckSHByConfig(model, result, Support.CheckConfig(), false);
        }

        [Fact]
        public void SupportPassesUnderALightPipeAndFailsUnderAHeavyOne()
        {
            SHInstance sh = Support.Hanger();
            CalculationModel model = Model(sh, 200);
            // Two fixed root nodes, one element between them carrying the pipe load.
            Assert.Equal(2, model.m_nodeList.Count);
            Assert.Single(model.m_calElements);
            // Elements are keyed from 1, and the only element carries pipe load index 0.
            Assert.Equal(new List<int> { 0 }, model.m_calElements[1].LoadIndexs);

            CalculationResult result;
            Dictionary<int, XMLElemCheckResult> light = Check(model, out result);
            // Fixed-fixed beam, P = 2000 N at mid-span: end moment P·L/8 = 2.5e5 N·mm.
            double endMoment = result.EleCalResults[1].LoadCaseToSecForce[1].Max(f => System.Math.Abs(f.dMy));
            Assert.Equal(2.5e5, endMoment, 0);
            Assert.NotEmpty(light[1].CheckDatas);
            Assert.All(light[1].CheckDatas, r => Assert.True(r.bValid));

            // 8000 kg is 40 times the load, so the linear moment is 40 times as large, 1e7 N·mm,
            // and at least one check exceeds its limit.
            Dictionary<int, XMLElemCheckResult> heavy = Check(Model(sh, 8000), out result);
            Assert.Contains(heavy[1].CheckDatas, r => !r.bValid && r.ResultValue > r.LimitValue);
        }

        [Fact]
        public void StressReportFillsTheWordAndSpreadsheetTemplates()
        {
            string config = Path.Combine(Path.GetTempPath(), "QuanoZoReport" + Path.GetRandomFileName()) + "/";
            SHCommonSettings.SHConfigurationsPath = config;
            // The check code selects the template folder, so the template must sit at
            // Stress/CHN/Doc/GB_50017/Main.docx under the configurations path.
            SHCommonSettings.CurrentCheckCode = (int)SHCheckStandard.Check_GB50017_2017;
            string template = config + "Stress/CHN/Doc/GB_50017/Main.docx";
            Directory.CreateDirectory(Path.GetDirectoryName(template));
            using (var doc = new XWPFDocument())
            {
                // The bracketed tokens are the placeholders the export replaces with the support's
                // values.
                doc.CreateParagraph().CreateRun().SetText("Support [SH_ID]: [SH_CheckConclusion], M max [SH_MaxMoment] N.mm");
                using (var stream = File.Create(template))
                    doc.Write(stream);
            }

            CalculationModel model = Model(Support.Hanger(), 200);
            CalculationResult result;
            Dictionary<int, XMLElemCheckResult> checks = Check(model, out result);
            string report = config + "report.docx";
            // The last argument is false here for the Word export and true below for the
            // spreadsheet one.
            Assert.True(StressCalLogic.ExportCalculationExcel(model, result, checks, Support.CheckConfig(), "SH-1", false, report, null, false));

            using (var stream = File.OpenRead(report))
            {
                string text = string.Join("\n", new XWPFDocument(stream).Paragraphs.Select(p => p.Text));
                // Factored with 1.35: 2.5e5 · 1.35 = 337500 N·mm, at the ends and (opposite) at mid-span.
                Assert.Matches(@"^Support SH-1: OK, M max -?337500\.0 N\.mm$", text);
            }

            // The spreadsheet form, from the template the stress output config names.
            XMLCheckConfig config2 = Support.CheckConfig();
            // The manufacturer code chooses the folder Stress/M1, and FileConfig names the
            // template file inside it.
            config2.ManufacturerCode = "M1";
            config2.StressOutputConfig = new XMLStressOutput { FileConfig = "Report.xls" };
            Directory.CreateDirectory(config + "Stress/M1");
            using (var book = new HSSFWorkbook())
            {
                var row = book.CreateSheet("SH").CreateRow(0);
                row.CreateCell(0).SetCellValue("[SH_ID]");
                row.CreateCell(1).SetCellValue("[SH_CheckConclusion]");
                // A numeric cell with no placeholder comes back unchanged as 7.5.
                row.CreateCell(2).SetCellValue(7.5);
                using (var stream = File.Create(config + "Stress/M1/Report.xls"))
                    book.Write(stream);
            }
            Assert.True(StressCalLogic.ExportCalculationExcel(model, result, checks, config2, "SH-1", false, config + "report.xls", null, true));
            using (var stream = File.OpenRead(config + "report.xls"))
            {
                var row = new HSSFWorkbook(stream).GetSheet("SH").GetRow(0);
                Assert.Equal(new[] { "SH-1", "OK" }, new[] { row.GetCell(0).StringCellValue, row.GetCell(1).StringCellValue });
                Assert.Equal(7.5, row.GetCell(2).NumericCellValue);
            }
            Directory.Delete(config, true);
        }
    }
}
