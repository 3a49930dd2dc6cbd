/*
 * Exercises the template-driven exports from end to end. Each test writes a fresh template through
 * Templates, fills it with Templates.ReportData, then reads the saved spreadsheet, PDF, bitmap or
 * Word file back with EPPlus, PdfPig or NPOI to check the placed texts, pictures and layout.
 * Printing is checked in two ways: the real print dialog is run on its own STA thread, and the
 * private page handler is invoked directly with hand-built event arguments. DarkPixels is the
 * shared test of whether a render drew anything. The Word tests call DocExport in its working
 * order: open the template, change texts and pictures, add tables or delete sections, then save.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NPOI.XWPF.UserModel;
using OfficeOpenXml;
using UglyToad.PdfPig;
using Welvidor;
using Welvidor.BelviLix.GeneralExcelExport;
using Welvidor.BelviLix.GeneralGraphicsExport;
using Welvidor.BelviLix.GeneralPDFExport;
using Xunit;

namespace WelvidorBelviLixExport.Tests
{
    public class ExportTests
    {
        [Fact]
        public void SpreadsheetReportFillsPlaceholdersPicturesAndSubSheets()
        {
            string folder = Templates.NewFolder();
            string template = Templates.WriteExcelTemplate(folder);
            string output = Path.Combine(folder, "report.xlsx");

            // The second argument names the sheet in the output, and the test reads it back by
            // that name; the template's "Main" sheet is what fills it.
            var result = new ExportExcelByTemplate(template, Templates.ReportData()).SaveAs(output, "Report");

            Assert.Equal(ExportExcelByTemplate.RetError.OK, result);
            using (var package = new ExcelPackage(new FileInfo(output)))
            {
                ExcelWorksheet sheet = package.Workbook.Worksheets["Report"];
                // "[Title]" is replaced inside the surrounding text, and the bold font set on the
                // template cell carries over.
                Assert.Equal("Report: Pump room", sheet.Cells["A1"].Text);
                Assert.True(sheet.Cells["A1"].Style.Font.Bold);
                Assert.Equal("Tester", sheet.Cells["B2"].Text);
                // A3 held only "[Logo]"; the picture takes the place of the text and leaves the
                // cell empty.
                Assert.Equal("", sheet.Cells["A3"].Text);
                // The two Detail sub-components fill rows 4 and 5 in the order they were added,
                // where the marker cell stood. The "Total" row still ends up at row 7.
                Assert.Equal("Item Valve", sheet.Cells["A4"].Text);
                Assert.Equal("2", sheet.Cells["B4"].Text);
                Assert.Equal("Item Pipe", sheet.Cells["A5"].Text);
                Assert.Equal("Total 3", sheet.Cells["A7"].Text);
                // The template's column width (30) and row height (45) carry over; the last
                // argument is the allowed precision.
                Assert.Equal(30, sheet.Column(1).Width, 1);
                Assert.Equal(45, sheet.Row(3).Height, 1);
                // The [Logo] picture in its cell, and the template's own picture where it stood.
                Assert.Equal(2, sheet.Drawings.Count);
                // EPPlus From positions are zero-based. "6,1" is the stamp placed with
                // SetPosition(6, 0, 1, 0), and "2,0" is A3 holding the logo. Sorting the strings
                // in descending order puts "6,1" first.
                Assert.Equal(new[] { "6,1", "2,0" }, sheet.Drawings.Cast<OfficeOpenXml.Drawing.ExcelDrawing>().Select(d => d.From.Row + "," + d.From.Column).OrderByDescending(p => p));
            }
        }

        [Fact]
        public void SpreadsheetReportWithoutTemplateLeavesNoFile()
        {
            string folder = Templates.NewFolder();
            string output = Path.Combine(folder, "report.xlsx");

            var result = new ExportExcelByTemplate(Path.Combine(folder, "missing.xlsx"), Templates.ReportData()).SaveAs(output, "Report");

            // A missing template is reported through the return value, and no output file is
            // created.
            Assert.Equal(ExportExcelByTemplate.RetError.NoExcelTemplate, result);
            Assert.False(File.Exists(output));
        }

        [Fact]
        public void PdfReportHasOnePageWithTheFilledTexts()
        {
            string folder = Templates.NewFolder();
            string template = Templates.WriteExcelTemplate(folder);
            string output = Path.Combine(folder, "report.pdf");

            var result = new ExportPDFByTemplate(template, Templates.ReportData()).SaveAs(output);

            Assert.Equal(ExportPDFByTemplate.RetError.OK, result);
            using (PdfDocument pdf = PdfDocument.Open(output))
            {
                Assert.Equal(1, pdf.NumberOfPages);
                // Spaces are removed before matching, so the check does not depend on how word
                // gaps come out among the extracted letters.
                string text = string.Concat(pdf.GetPage(1).Letters.Select(letter => letter.Value));
                Assert.Contains("Report:Pumproom", text.Replace(" ", ""));
                Assert.Contains("ItemValve", text.Replace(" ", ""));
                // The two pictures on the page are compared by rounded width, sorted ascending, so
                // the order in which they were drawn does not matter.
                Assert.Equal(new[] { 28, 78 }, pdf.GetPage(1).GetImages().Select(image => (int)System.Math.Round(image.Bounds.Width)).OrderBy(w => w));
            }
        }

        [Fact]
        public void GraphicsRenderDrawsThePageOntoABitmap()
        {
            string folder = Templates.NewFolder();
            var export = new ExportGraphicsByTemplate(Templates.WriteExcelTemplate(folder), Templates.ReportData());

            // Initilize runs before GetPageCount and Render, and its result must be OK for the
            // rest of the test to mean anything.
            Assert.Equal(ExportGraphicsByTemplate.RetError.OK, export.Initilize());
            Assert.Equal(1, export.GetPageCount());
            using (var bitmap = new Bitmap(595, 842))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                    // Pages are numbered from 1, since the template yields a page count of 1.
                    Assert.True(export.Render(g, 1));
                }
                // The bitmap was cleared to white, so more than 100 sampled dark pixels shows that
                // text or lines were drawn.
                Assert.True(DarkPixels(bitmap) > 100);
                // The [Logo] picture fills its place below "Author".
                Assert.Equal(Color.SteelBlue.ToArgb(), bitmap.GetPixel(60, 95).ToArgb());
            }
        }

        [Fact]
        public void PrintAcceptedInTheDialogReachesThePrintCall()
        {
            var printer = new ExportPrinterByTemplate(Templates.WriteExcelTemplate(Templates.NewFolder()), Templates.ReportData());
            Exception error = null;
            // The print dialog is a modal WinForms form. It needs an STA thread with its own
            // message loop, which this thread provides.
            var thread = new Thread(() =>
            {
                // A WinForms Timer ticks on the message loop of the thread that created it, so it
                // keeps firing while Print is blocked in the modal dialog.
                var timer = new System.Windows.Forms.Timer { Interval = 200 };
                timer.Tick += (sender, e) =>
                {
                    // Setting DialogResult closes the form and changes OpenForms, so the forms are
                    // copied to a list before the loop.
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                        form.DialogResult = DialogResult.OK;
                };
                timer.Start();
                // The exception is caught on the worker thread so the test thread can assert on it
                // after Join.
                try { printer.Print(); }
                catch (Exception e) { error = e; }
                timer.Stop();
            });
            // The apartment state has to be set before Start takes effect.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // The timeout fails the test instead of letting a dialog that never closes hang it.
            Assert.True(thread.Join(30000));

            // No printer here: PrintDocument.Print is reached and finds none.
            Assert.IsType<InvalidPrinterException>(error);
            // The stack trace shows the exception came from inside PrintDocument.Print, which is
            // only reached once the dialog has been accepted.
            Assert.Contains("PrintDocument.Print", error.StackTrace);
        }

        /// <summary>
        /// Print() asks the print dialog for a printer, and there is none here; the page handler it
        /// hands to PrintDocument is driven as PrintDocument.Print would drive it.
        /// </summary>
        [Fact]
        public void PrinterPageHandlerRendersTheTemplateAndEndsAfterTheLastPage()
        {
            string folder = Templates.NewFolder();
            var printer = new ExportPrinterByTemplate(Templates.WriteExcelTemplate(folder), Templates.ReportData());
            // The handler is found by its exact private name, so renaming it makes printPage null
            // and the test fails.
            MethodInfo printPage = typeof(ExportPrinterByTemplate).GetMethod("printDoc_PrintPage", BindingFlags.Instance | BindingFlags.NonPublic);
            using (var bitmap = new Bitmap(850, 1100))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                // PaperSize takes hundredths of an inch.
                var settings = new PageSettings { PaperSize = new PaperSize("A4", 827, 1169) };
                // The margin bounds sit 50 in from each edge of the 827 x 1169 page: 827 - 100 =
                // 727 and 1169 - 100 = 1069.
                var args = new PrintPageEventArgs(g, new Rectangle(50, 50, 727, 1069), new Rectangle(0, 0, 827, 1169), settings);

                // A fresh PrintDocument stands in as the sender, as PrintDocument.Print would pass
                // itself.
                printPage.Invoke(printer, new object[] { new PrintDocument(), args });

                // The template has one page, so the handler must not ask for another.
                Assert.False(args.HasMorePages);
                Assert.True(DarkPixels(bitmap) > 100);
            }
        }

        [Fact]
        public void WordDocumentTemplateGetsTextsPictureAndTable()
        {
            string folder = Templates.NewFolder();
            string template = Path.Combine(folder, "template.docx");
            var doc = new XWPFDocument();
            doc.CreateParagraph().CreateRun().SetText("Load factor: [SH_LoadFactor]");
            // The picture placeholder stands alone in its own paragraph.
            doc.CreateParagraph().CreateRun().SetText("[SHPicture_SHModel]");
            using (var stream = File.Create(template))
                doc.Write(stream);
            string picture = Path.Combine(folder, "model.png");
            // ChangePictureForAll maps placeholders to file paths, so the picture is written to
            // disk first.
            Templates.Picture(120, 60).Save(picture);
            string output = Path.Combine(folder, "report.docx");

            var export = new DocExport();
            Assert.True(export.OpenTemplateFileNoDoc(template));
            Assert.True(export.ChangeTextForAll(new Dictionary<string, string> { { "[SH_LoadFactor]", "1.35" } }));
            Assert.True(export.ChangePictureForAll(new Dictionary<string, string> { { "[SHPicture_SHModel]", picture } }));
            // Each inner list is one row of cell texts; row 1, cell 1 (zero-based) is "12.5".
            Assert.True(export.AddTable("Loads", new List<List<string>> { new List<string> { "Case", "kN" }, new List<string> { "Dead", "12.5" } }));
            Assert.True(export.SaveDocumentToPathNoDoc(output));

            using (var stream = File.OpenRead(output))
            {
                var result = new XWPFDocument(stream);
                Assert.Equal("Load factor: 1.35", result.Paragraphs[0].Text);
                // Once the picture replaces the placeholder, the paragraph's text is empty.
                Assert.Equal("", result.Paragraphs[1].Text);
                Assert.Single(result.AllPictures);
                Assert.Equal("12.5", result.Tables[0].GetRow(1).GetCell(1).GetText());
            }
        }

        [Fact]
        public void WordTextReplacedAcrossRunsAndMarkedSectionDeleted()
        {
            string template = Path.Combine(Templates.NewFolder(), "template.docx");
            var doc = new XWPFDocument();
            XWPFParagraph first = doc.CreateParagraph();
            // The placeholder is split across two runs, so replacement has to work on the
            // paragraph's joined text rather than run by run.
            first.CreateRun().SetText("Load [SH_");
            first.CreateRun().SetText("LoadFactor] kN");
            // The markers and the text between them are each in a separate paragraph.
            foreach (string text in new[] { "BEGIN", "optional part", "END", "kept" })
                doc.CreateParagraph().CreateRun().SetText(text);
            using (var stream = File.Create(template))
                doc.Write(stream);

            var export = new DocExport();
            export.OpenTemplateFileNoDoc(template);
            export.ChangeTextForAll(new Dictionary<string, string> { { "[SH_LoadFactor]", "1.35" } });

            // The first call removes the marker paragraphs and everything between them, as the
            // final paragraphs show. The markers are then gone, so the second call finds nothing
            // and returns false.
            Assert.True(export.DeleteAllTextBetweenTwoStrings("BEGIN", "END"));
            Assert.False(export.DeleteAllTextBetweenTwoStrings("BEGIN", "END"));
            string output = Path.Combine(Path.GetDirectoryName(template), "report.docx");
            export.SaveDocumentToPathNoDoc(output);
            using (var stream = File.OpenRead(output))
                Assert.Equal(new[] { "Load 1.35 kN", "kept" }, new XWPFDocument(stream).Paragraphs.Select(p => p.Text));
        }

        [Fact]
        public void WordExportFailsOnAMissingTemplate()
        {
            // A template that does not exist is reported as false rather than thrown.
            Assert.False(new DocExport().OpenTemplateFileNoDoc(Path.Combine(Templates.NewFolder(), "none.docx")));
        }

        [Fact]
        public void ProgressStartsStepsToTheFullBarAndCloses()
        {
            string folder = Templates.NewFolder();
            var export = new ExportExcelByTemplate(Templates.WriteExcelTemplate(folder), Templates.ReportData());
            // RecordingProgress logs the order of the calls and adds up the increments.
            var progress = new RecordingProgress();
            export.SetProgress(progress);

            export.SaveAs(Path.Combine(folder, "report.xlsx"), "Report");

            // Progress is started before any step and closed after the last one; the increments
            // add up to exactly 100.
            Assert.Equal("Start", progress.Calls.First());
            Assert.Equal("Close", progress.Calls.Last());
            Assert.True(progress.Calls.Count(call => call == "Increment") > 2);
            Assert.Equal(100, progress.Total);
        }

        [Fact]
        public void WrappedPiecesOfALineStartingWithWideLettersFitTheWidth()
        {
            using (var bitmap = new Bitmap(10, 10))
            using (Graphics g = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, 10))
            {
                // 20 wide letters followed by 60 narrow ones. Dividing the whole width by 2.5
                // forces at least three pieces, and the first piece breaks among the wide letters.
                string text = new string('W', 20) + new string('i', 60);
                float width = g.MeasureString(text, font).Width / 2.5f;

                List<string> pieces = MutiTextGraphics.SplitStringAutoWrap(text, g, font, width);

                // Joining the pieces gives back the text, so no character is dropped or repeated
                // at a break.
                Assert.Equal(text, string.Concat(pieces));
                // The last piece takes what is left; every other one fits the width.
                Assert.All(pieces.Take(pieces.Count - 1), piece => Assert.True(g.MeasureString(piece, font).Width <= width, piece));
            }
        }

        /// <summary>
        /// Samples every second pixel in each direction, a quarter of the bitmap, and counts those
        /// with brightness below 0.6. A white background has brightness 1 and never counts.
        /// </summary>
        private static int DarkPixels(Bitmap bitmap)
        {
            int count = 0;
            for (int x = 0; x < bitmap.Width; x += 2)
                for (int y = 0; y < bitmap.Height; y += 2)
                    if (bitmap.GetPixel(x, y).GetBrightness() < 0.6f)
                        count++;
            return count;
        }
    }
}
