using System.IO;
using JaldeMex.EAP.Plugin.Helpers;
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
    }
}
