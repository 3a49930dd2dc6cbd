// Shim of the old ExcelDataReader 2.x API (namespace Excel) that this part calls; the work is
// handed on to the served ExcelDataReader 3.6 package.
using System.IO;

namespace Excel
{
    /// <summary>
    /// Opens a binary (.xls) or OpenXml (.xlsx, .xlsm) workbook from a stream.
    /// </summary>
    public static class ExcelReaderFactory
    {
        public static IExcelDataReader CreateBinaryReader(Stream fileStream)
        {
            return new WorkbookDataReader(ExcelDataReader.ExcelReaderFactory.CreateBinaryReader(fileStream));
        }

        public static IExcelDataReader CreateOpenXmlReader(Stream fileStream)
        {
            return new WorkbookDataReader(ExcelDataReader.ExcelReaderFactory.CreateOpenXmlReader(fileStream));
        }
    }
}
