using OfficeOpenXml.Style;
using Welvidor.BelviLix.GeneralExcelExport;

namespace Welvidor.BelviLix.GeneralPDFExport
{
    internal partial class PdfConvertByPdfSharp
    {
        /// <summary>
        /// Width of a cell side's border; 0 means the side has no line.
        /// </summary>
        protected short getBorderWidthByExcel(ExcelBorderStyle style)
        {
            return EPPlusExcelCommon.GetBorderWidth(style);
        }
    }
}
