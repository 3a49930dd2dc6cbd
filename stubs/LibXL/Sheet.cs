// Stand-in for the LibXL spreadsheet library (native, not served): a worksheet, handed on to an NPOI sheet.
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace libxl
{
    public class Sheet
    {
        private readonly Book book;
        private readonly ISheet sheet;
        private IDrawing drawing;

        internal Sheet(Book book, ISheet sheet)
        {
            this.book = book;
            this.sheet = sheet;
        }

        public string name
        {
            get { return sheet.SheetName; }
        }

        // Rows firstRow() to lastRow() - 1 are in use.
        public int firstRow()
        {
            return sheet.PhysicalNumberOfRows == 0 ? 0 : sheet.FirstRowNum;
        }

        public int lastRow()
        {
            return sheet.PhysicalNumberOfRows == 0 ? 0 : sheet.LastRowNum + 1;
        }

        // Columns firstCol() to lastCol() - 1 are in use.
        public int firstCol()
        {
            int first = -1;
            foreach (IRow row in sheet)
            {
                if (row.FirstCellNum >= 0 && (first < 0 || row.FirstCellNum < first))
                {
                    first = row.FirstCellNum;
                }
            }
            return first < 0 ? 0 : first;
        }

        public int lastCol()
        {
            int last = 0;
            foreach (IRow row in sheet)
            {
                if (row.LastCellNum > last)
                {
                    last = row.LastCellNum;
                }
            }
            return last;
        }

        public CellType cellType(int row, int col)
        {
            ICell cell = GetCell(row, col, false);
            if (cell == null)
            {
                return CellType.Empty;
            }
            NPOI.SS.UserModel.CellType type = cell.CellType == NPOI.SS.UserModel.CellType.Formula ? cell.CachedFormulaResultType : cell.CellType;
            switch (type)
            {
                case NPOI.SS.UserModel.CellType.Numeric: return CellType.Number;
                case NPOI.SS.UserModel.CellType.String: return CellType.String;
                case NPOI.SS.UserModel.CellType.Boolean: return CellType.Boolean;
                case NPOI.SS.UserModel.CellType.Error: return CellType.Error;
                default: return CellType.Blank;
            }
        }

        public string readStr(int row, int col)
        {
            ICell cell = GetCell(row, col, false);
            return cell == null ? null : cell.StringCellValue;
        }

        public double readNum(int row, int col)
        {
            ICell cell = GetCell(row, col, false);
            return cell == null ? 0.0 : cell.NumericCellValue;
        }

        public bool readBool(int row, int col)
        {
            ICell cell = GetCell(row, col, false);
            return cell != null && cell.BooleanCellValue;
        }

        public void setCellFormat(int row, int col, Format format)
        {
            SetFormat(GetCell(row, col, true), format);
        }

        // The text printed at the top of each page.
        public string header
        {
            get { return sheet.Header.Center; }
            set { sheet.Header.Center = value; }
        }

        public Format cellFormat(int row, int col)
        {
            ICell cell = GetCell(row, col, false);
            return cell == null ? null : new Format(cell.CellStyle, book.workbook);
        }

        /// <summary>
        /// This method and the other write, set and merge methods always return true here, where
        /// LibXL returns false when the call fails.
        /// </summary>
        public bool writeStr(int row, int col, string value, Format format = null)
        {
            ICell cell = GetCell(row, col, true);
            cell.SetCellValue(value);
            SetFormat(cell, format);
            return true;
        }

        public bool writeNum(int row, int col, double value, Format format)
        {
            ICell cell = GetCell(row, col, true);
            cell.SetCellValue(value);
            SetFormat(cell, format);
            return true;
        }

        public bool writeBool(int row, int col, bool value, Format format)
        {
            ICell cell = GetCell(row, col, true);
            cell.SetCellValue(value);
            SetFormat(cell, format);
            return true;
        }

        public bool writeBlank(int row, int col, Format format)
        {
            ICell cell = GetCell(row, col, true);
            cell.SetBlank();
            SetFormat(cell, format);
            return true;
        }

        // Row height in points.
        public double rowHeight(int row)
        {
            IRow r = sheet.GetRow(row);
            return r == null ? sheet.DefaultRowHeightInPoints : r.HeightInPoints;
        }

        public bool setRow(int row, double height)
        {
            IRow r = sheet.GetRow(row) ?? sheet.CreateRow(row);
            r.HeightInPoints = (float)height;
            return true;
        }

        // Column width in characters.
        public double colWidth(int col)
        {
            return sheet.GetColumnWidth(col) / 256.0;
        }

        public bool setCol(int col, double width)
        {
            sheet.SetColumnWidth(col, (int)(width * 256));
            return true;
        }

        public int mergeSize()
        {
            return sheet.NumMergedRegions;
        }

        public bool merge(int index, out int rowFirst, out int rowLast, out int colFirst, out int colLast)
        {
            CellRangeAddress range = sheet.GetMergedRegion(index);
            rowFirst = range.FirstRow;
            rowLast = range.LastRow;
            colFirst = range.FirstColumn;
            colLast = range.LastColumn;
            return true;
        }

        public bool setMerge(int rowFirst, int rowLast, int colFirst, int colLast)
        {
            // a single cell is already whole: nothing to merge (NPOI refuses such a region)
            if (rowFirst == rowLast && colFirst == colLast)
                return true;
            sheet.AddMergedRegion(new CellRangeAddress(rowFirst, rowLast, colFirst, colLast));
            return true;
        }

        // Places picture pictureId (from Book.addPicture2) at its own size with its top left corner in the cell.
        public void setPicture(int row, int col, int pictureId)
        {
            if (drawing == null)
            {
                drawing = sheet.CreateDrawingPatriarch();
            }
            IClientAnchor anchor = book.workbook.GetCreationHelper().CreateClientAnchor();
            anchor.Row1 = row;
            anchor.Col1 = col;
            drawing.CreatePicture(anchor, pictureId).Resize();
        }

        // Places picture pictureId with its top left corner in the cell, scaled to width x height pixels.
        public void setPicture(int row, int col, int pictureId, int width, int height)
        {
            if (drawing == null)
            {
                drawing = sheet.CreateDrawingPatriarch();
            }
            IClientAnchor anchor = book.workbook.GetCreationHelper().CreateClientAnchor();
            anchor.Row1 = row;
            anchor.Col1 = col;
            IPicture picture = drawing.CreatePicture(anchor, pictureId);
            var size = picture.GetImageDimension();
            picture.Resize(width / (double)System.Math.Max(1, size.Width), height / (double)System.Math.Max(1, size.Height));
        }

        // Page break after the given row.
        public bool setHorPageBreak(int row)
        {
            sheet.SetRowBreak(row);
            return true;
        }

        private ICell GetCell(int row, int col, bool create)
        {
            IRow r = sheet.GetRow(row);
            if (r == null)
            {
                if (!create)
                {
                    return null;
                }
                r = sheet.CreateRow(row);
            }
            ICell cell = r.GetCell(col);
            if (cell == null && create)
            {
                cell = r.CreateCell(col);
            }
            return cell;
        }

        private static void SetFormat(ICell cell, Format format)
        {
            if (format != null)
            {
                cell.CellStyle = format.style;
            }
        }
    }
}
