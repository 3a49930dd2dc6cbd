/*
 * Converts EPPlus worksheet measurements and styles into pixel sizes, ARGB colour arrays and
 * border widths. A PDF renderer can then lay out the sheet. The pixel helpers build on the raw
 * width and height getters. GetExcelDrawingPixelWidthHeight sums those per-column and per-row
 * pixel sizes between a drawing's anchors. GetMergedCells walks outward from one cell to find the
 * bounds of its merged block. All members are static and keep no state, so they can be called in
 * any order.
 */
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using OfficeOpenXml.Style;
using System;

namespace Welvidor.BelviLix.GeneralExcelExport{
    class EPPlusExcelCommon{
        /// <summary>
        /// EPPlus keeps column width in its own character-based units, not pixels;
        /// GetColumnPixelWidth converts it.
        /// </summary>
        public static double GetColumnWidth( ExcelWorksheet ws, int col){
            double width =ws.Column( col ).Width;
            return width;
        }
        public static double GetRowHeight( ExcelWorksheet ws, int row){
            double height =ws.Row( row ).Height;
            return height;
        }

        public static int GetColumnPixelWidth(ExcelWorksheet ws, int col){
            int defaultPixels=256;
            int defaultColumnWidthPixel=128;
            // The width in pixels is trunc((256*width + trunc(128/maxDigit)) / 256 * maxDigit),
            // where maxDigit is the workbook's MaxFontWidth. For example, with maxDigit 7 and
            // width 10, the margin is trunc(18.28) = 18, and trunc((2560 + 18) / 256 * 7) =
            // trunc(70.49) = 70 pixels.
            decimal dColMaxDigitWidth = ws.Workbook.MaxFontWidth;
            int res=0;
            decimal dMarginPixel, dRes, dDivisor=0, dDividend=0;
            dDivisor=Convert.ToDecimal(defaultPixels);
            dDividend=Convert.ToDecimal(defaultColumnWidthPixel);
            dMarginPixel = decimal.Truncate( (dDividend / dColMaxDigitWidth) );
            decimal dCellWidth=Convert.ToDecimal(GetColumnWidth(ws, col));
            
            dRes = decimal.Truncate((decimal.Add((defaultPixels * dCellWidth), dMarginPixel) / dDivisor * dColMaxDigitWidth));
            res = Convert.ToInt32(dRes);
            return res;
        }
        public static int GetRowPixelHeight( ExcelWorksheet ws, int row){
            int defaultHeightPixel=0;
            double height=GetRowHeight(ws, row);
            // One pixel is 0.75 point at 96 DPI, so a row height of 15 points gives 20 pixels; the
            // int cast drops any fraction.
            defaultHeightPixel = (int)( height/0.75);
            return defaultHeightPixel;
        }
        /// <summary>
        /// Measures a drawing's pixel size from its From/To anchors, whose offsets are in EMUs
        /// (9525 per pixel). It adds the full pixel sizes of columns from.Column+1 to to.Column and
        /// rows from.Row+1 to to.Row, subtracts the start offset and adds the end offset. Results
        /// come back through the ref parameters, and the method always returns true.
        /// </summary>
        public static bool GetExcelDrawingPixelWidthHeight(ExcelWorksheet ws, ExcelDrawing _drawings, ref int _width, ref int _height){
            ExcelDrawing.ExcelPosition from = null;
            ExcelDrawing.ExcelPosition to = null;
            from= _drawings.From;
            to=_drawings.To;


            _width = -1 * from.ColumnOff/ 9525;
            for (int i = from.Column + 1; i <= to.Column; i++){
                _width += GetColumnPixelWidth(ws, i);
            }
            _width +=Convert.ToInt32( Math.Round( Convert.ToDouble(to.ColumnOff)/ 9525, 0));

            _height = -1 * from.RowOff/9525;
            for (int i = from.Row + 1; i <= to.Row; i++)
            {
                _height += GetRowPixelHeight(ws, i);
            }
            _height += Convert.ToInt32(Math.Round(Convert.ToDouble(to.RowOff) / 9525, 0));//must add this one, or it will not equal.

            return true;
        }

        /// <summary>
        /// MergedCells[row, col] gives the address of the merged range containing the cell, or
        /// null. The method steps up, down, left and right while the neighbour reports the same
        /// address. It scans only along the given row and column. For example, cell row 3, column 2
        /// inside B2:C4 yields rows 2-4 and columns 2-3. When it returns false, the ref outputs are
        /// left unchanged.
        /// </summary>
        public static bool GetMergedCells(ExcelWorksheet ws, int row, int col, ref int rowFirst, ref int rowLast, ref int colFirst, ref int colLast){
            string ref0=null;
            string refs1=null;
            string refs2 = null;
            string refs3 = null;
            string refs4 = null;
            ref0 = ws.MergedCells[row, col];
            if (ref0 == null){//the cell is not merged.
                return false;
            }
            rowFirst = row;
            while (rowFirst >= 1){
                rowFirst -= 1;
                refs3 = ws.MergedCells[rowFirst, col];
                if (refs3 == null || refs3 != ref0){
                    rowFirst += 1;
                    break;
                }
            }
            rowLast = row;
            while (true){
                rowLast += 1;
                refs1 = ws.MergedCells[rowLast, col];
                if (refs1 == null || refs1 != ref0){
                    rowLast -= 1;
                    break;
                }
            }
            colFirst = col;
            while (colFirst >= 1)
            {
                colFirst -= 1;
                refs2 = ws.MergedCells[row, colFirst];
                if (refs2 == null || refs2 != ref0)
                {
                    colFirst += 1;
                    break;
                }
            }
            colLast = col;
            while (true)
            {
                colLast += 1;
                refs4 = ws.MergedCells[row, colLast];
                if (refs4 == null || refs4 != ref0)
                {
                    colLast -= 1;
                    break;
                }
            }
            return true;
        }
        /// <summary>
        /// Splits the 8-digit hex Rgb string into four ints, in the alpha, red, green, blue order
        /// that XColor.FromArgb takes. For example, "FF102030" gives [255, 16, 32, 48]. It returns
        /// null for an empty or null string, and a string shorter than 8 characters makes Substring
        /// throw.
        /// </summary>
        public static int[] ConvertARGB( OfficeOpenXml.Style.ExcelColor excelColor){
            int[] arr;
            string val=null;
            arr = null;
            val = excelColor.Rgb;
            if (string.IsNullOrEmpty(val)){
                return null;
            }
            arr = new int[4];
            int i1, i2, i3, i4;
            i1 = Convert.ToInt32(val.Substring(0, 2), 16);
            i2 = Convert.ToInt32(val.Substring(2, 2), 16);//green
            i3 = Convert.ToInt32(val.Substring(4, 2), 16);
            i4 = Convert.ToInt32(val.Substring(6, 2), 16);
            arr[0] = i1;
            arr[1] = i2;
            arr[2] = i3;
            arr[3] = i4;
            return arr;
        }
        /// <summary>
        /// Line width of an Excel border style: 0 none, 1 thin lines (hair, dotted, dashed), 2 medium
        /// and double lines, 3 thick.
        /// </summary>
        public static short GetBorderWidth(ExcelBorderStyle style){
            switch (style){
                case ExcelBorderStyle.None:
                    return 0;
                case ExcelBorderStyle.Medium:
                case ExcelBorderStyle.MediumDashed:
                case ExcelBorderStyle.MediumDashDot:
                case ExcelBorderStyle.MediumDashDotDot:
                case ExcelBorderStyle.Double:
                    return 2;
                case ExcelBorderStyle.Thick:
                    return 3;
                default:
                    return 1;
            }
        }
    }

}
