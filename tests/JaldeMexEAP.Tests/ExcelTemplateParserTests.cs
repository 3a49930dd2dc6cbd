using System.IO;
using JaldeMex.EAP.Plugin.Helpers;
using OfficeOpenXml;
using Xunit;

namespace JaldeMexEAP.Tests
{
    /// <summary>The plug-in's own reader of network templates (workbooks of sources and loads).</summary>
    public class ExcelTemplateParserTests
    {
        /// <summary>A text file, once named as text and once named as a workbook, is checked and then opened again.</summary>
        [Fact]
        public void AFileThatIsNoWorkbookIsLeftFreeAfterItsCheck()
        {
            foreach (string extension in new[] { ".csv", ".xlsx" })
            {
                string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + extension);
                File.WriteAllText(path, "Un;Ik3max" + System.Environment.NewLine + "400;25");

                new ExcelTemplateParser().ValidateTemplate(path);

                // Opened again for exclusive reading, as the check opens it.
                using (File.Open(path, FileMode.Open, FileAccess.Read, FileShare.None)) { }
                File.Delete(path);
            }
        }

        [Fact]
        public void AMissingFileIsNoTemplate()
        {
            Assert.False(new ExcelTemplateParser().ValidateTemplate(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xlsx")));
        }

        /// <summary>A workbook named "….XLSX", with the source's voltage on its source sheet, is checked and read.</summary>
        [Fact]
        public void AWorkbookWithAnUpperCaseExtensionIsRead()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".XLSX");
            using (var package = new ExcelPackage(new FileInfo(path)))
            {
                ExcelWorksheet source = package.Workbook.Worksheets.Add("EcodialSource");
                string[] keys = { "Un", "Ik3max", "Ik1min", "If", "Earthing", "Frequency" };
                for (int column = 1; column <= keys.Length; column++)
                {
                    source.Cells[1, column].Value = "Source";
                    source.Cells[3, column].Value = keys[column - 1];
                    source.Cells[4, column].Value = column == 1 ? "400" : "0";
                }
                ExcelWorksheet load = package.Workbook.Worksheets.Add("EcodialLoad");
                load.Cells[1, 1].Value = "Loads";
                load.Cells[6, 2].Value = "End";
                package.Save();
            }
            var parser = new ExcelTemplateParser();

            Assert.True(parser.ValidateTemplate(path));
            Assert.Equal("400", parser.ReadTemplateFile(path).SourceDictionary["Un"]);
            File.Delete(path);
        }
    }
}
