/*
 * Builds the fixtures the export tests share. NewFolder gives each test its own temp folder, and
 * WriteExcelTemplate writes an .xlsx template with EPPlus. ReportData builds the SheetComponent
 * tree whose keys match that template's placeholders, and Picture makes solid SteelBlue bitmaps.
 * In ReportData, "Main" carries the text and picture replacements plus two "Detail"
 * sub-components, one for each detail row that fills the place of the marker cell.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using OfficeOpenXml;
using Welvidor.BelviLix;
using Welvidor.BelviLix.GeneralExcelExport;

namespace WelvidorBelviLixExport.Tests
{
    /// <summary>
    /// A report template made for the tests: sheet "Main" with text and picture placeholders and a
    /// "$Sheet:Detail" marker, sheet "Detail" with one row per item; and the data that fills it.
    /// </summary>
    internal static class Templates
    {
        public static string NewFolder()
        {
            // A new Guid per call keeps tests that run in parallel, and repeated runs, from
            // sharing files.
            string folder = Path.Combine(Path.GetTempPath(), "061-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static string WriteExcelTemplate(string folder)
        {
            string path = Path.Combine(folder, "report-template.xlsx");
            using (var package = new ExcelPackage())
            {
                ExcelWorksheet main = package.Workbook.Worksheets.Add("Main");
                // The replacement keys in ReportData include the brackets, so the placeholders
                // appear here exactly as "[Title]" and so on.
                main.Cells["A1"].Value = "Report: [Title]";
                main.Cells["A1"].Style.Font.Bold = true;
                main.Cells["A2"].Value = "Author";
                main.Cells["B2"].Value = "[Author]";
                main.Cells["B2"].Style.Border.BorderAround(OfficeOpenXml.Style.ExcelBorderStyle.Thin);
                main.Cells["A3"].Value = "[Logo]";
                // The spreadsheet test reads this height (45) back from the output.
                main.Row(3).Height = 45;
                // IntegratedSheetPrefix followed by a sheet name marks where rows from that sheet
                // are filled in, once for each SubSheetComponent.
                main.Cells["A4"].Value = SheetComponent.IntegratedSheetPrefix + "Detail";
                main.Cells["A7"].Value = "Total [Total]";
                // A long note in a wrapping cell gives the renderers a text that has to break
                // across lines within column A.
                main.Cells["A8"].Value = "[Note]";
                main.Cells["A8"].Style.WrapText = true;
                main.Column(1).Width = 30;
                main.Column(2).Width = 20;
                // SetPosition takes a zero-based row, a row offset, a column and a column offset,
                // so the stamp sits at cell B7.
                main.Drawings.AddPicture("Stamp", Picture(30, 30)).SetPosition(6, 0, 1, 0);

                ExcelWorksheet detail = package.Workbook.Worksheets.Add("Detail");
                // This single row is filled once for each Detail component, with its own "[Name]"
                // and "[Qty]".
                detail.Cells["A1"].Value = "Item [Name]";
                detail.Cells["B1"].Value = "[Qty]";
                package.SaveAs(new FileInfo(path));
            }
            return path;
        }

        public static SheetComponent ReportData()
        {
            // SheetName has to match the template sheet that this component fills.
            var main = new SheetComponent { SheetName = "Main" };
            main.ReplaceStrList.Add("[Title]", "Pump room");
            main.ReplaceStrList.Add("[Author]", "Tester");
            main.ReplaceStrList.Add("[Total]", "3");
            main.ReplaceStrList.Add("[Note]", "Checked on site, valves and pipes according to the plan.");
            // Picture replacements map a placeholder to a Bitmap, not to a path.
            main.ReplacePicList.Add("[Logo]", Picture(80, 40));
            main.SubSheetComponents.Add(Detail("Valve", "2"));
            main.SubSheetComponents.Add(Detail("Pipe", "1"));
            return main;
        }

        private static SheetComponent Detail(string name, string quantity)
        {
            var detail = new SheetComponent { SheetName = "Detail" };
            detail.ReplaceStrList.Add("[Name]", name);
            detail.ReplaceStrList.Add("[Qty]", quantity);
            return detail;
        }

        public static Bitmap Picture(int width, int height)
        {
            var bitmap = new Bitmap(width, height);
            // A picture read from a file or a stream has a resolution; a new bitmap under libgdiplus
            // on x86_64 has none (0 dpi), which EPPlus's picture placement cannot size.
            bitmap.SetResolution(96, 96);
            using (Graphics g = Graphics.FromImage(bitmap))
                g.Clear(Color.SteelBlue);
            return bitmap;
        }
    }

    /// <summary>
    /// An IProgress that keeps each call name in order and adds up the counts passed to Increment.
    /// </summary>
    internal class RecordingProgress : IProgress
    {
        public readonly List<string> Calls = new List<string>();
        public int Total;

        public void Start() { Calls.Add("Start"); }

        public void Increment(int count)
        {
            Calls.Add("Increment");
            Total += count;
        }

        public void Close() { Calls.Add("Close"); }
    }
}
