// Stand-in for the spreadsheet program's automation library (Microsoft.Office.Interop.Excel), not served; the workbook work is handed to EPPlus: a workbook's sheets, counted from 1.
using OfficeOpenXml;

namespace Microsoft.Office.Interop.Excel
{
    public class Sheets
    {
        private readonly ExcelPackage package;

        internal Sheets(ExcelPackage package)
        {
            this.package = package;
        }

        public Worksheet this[object index]
        {
            get { return new Worksheet(package.Workbook.Worksheets[(int)index]); }
        }
    }
}
