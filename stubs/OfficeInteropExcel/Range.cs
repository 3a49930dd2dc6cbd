// Stand-in for the spreadsheet program's automation library (Microsoft.Office.Interop.Excel), not served; the workbook work is handed to EPPlus: a sheet's cells, by row and column counted from 1.
using OfficeOpenXml;

namespace Microsoft.Office.Interop.Excel
{
    public class Range
    {
        private readonly ExcelWorksheet sheet;

        internal Range(ExcelWorksheet sheet)
        {
            this.sheet = sheet;
        }

        public object this[object RowIndex, object ColumnIndex]
        {
            get { return sheet.Cells[(int)RowIndex, (int)ColumnIndex].Value; }
            set { sheet.Cells[(int)RowIndex, (int)ColumnIndex].Value = value; }
        }
    }
}
