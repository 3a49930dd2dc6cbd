// Stand-in for the spreadsheet program's automation library (Microsoft.Office.Interop.Excel), not served; the workbook work is handed to EPPlus: one sheet.
using OfficeOpenXml;

namespace Microsoft.Office.Interop.Excel
{
    public class Worksheet
    {
        internal Worksheet(ExcelWorksheet sheet)
        {
            Cells = new Range(sheet);
        }

        public Range Cells { get; private set; }
    }
}
