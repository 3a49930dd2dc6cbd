// Stand-in for the spreadsheet program's automation library (Microsoft.Office.Interop.Excel), not served; the workbook work is handed to EPPlus: one workbook file.
using System.IO;
using OfficeOpenXml;

namespace Microsoft.Office.Interop.Excel
{
    public class Workbook
    {
        private ExcelPackage package;

        internal Workbook(string fileName)
        {
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException(fileName);
            }
            package = new ExcelPackage(new FileInfo(fileName));
            Sheets = new Sheets(package);
        }

        public Sheets Sheets { get; private set; }

        public bool Saved { get; set; }

        public void Save()
        {
            package.Save();
            Saved = true;
        }

        /// <summary>
        /// Writes the workbook as it stands to another file; this workbook stays on its own file.
        /// </summary>
        public void SaveCopyAs(object Filename)
        {
            using (FileStream stream = File.Create((string)Filename))
            {
                package.SaveAs(stream);
            }
        }

        public void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null)
        {
            if (package != null)
            {
                package.Dispose();
                package = null;
            }
        }
    }
}
