// Shim of the old ExcelDataReader 2.x API (namespace Excel) that this part calls; the work is
// handed on to the served ExcelDataReader 3.6 package.
using System;
using System.Data;

namespace Excel
{
    /// <summary>
    /// A workbook reader that gives the whole workbook at once.
    /// </summary>
    public interface IExcelDataReader : IDisposable
    {
        /// <summary>
        /// One DataTable per sheet, named after the sheet, with every row as data (no header row).
        /// </summary>
        DataSet AsDataSet();
    }
}
