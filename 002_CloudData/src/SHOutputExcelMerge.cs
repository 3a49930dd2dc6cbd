/*
 * Copies the used area of a template sheet into a target sheet with libxl, shifting rows by an
 * offset and filling placeholders. MergeSheet visits each cell once, maps its format through
 * GetDstFormat, and returns the next free row, so repeated calls stack template blocks one below
 * another. Column widths and the format map are fields shared across calls. As a result, a column
 * only ever widens, and each template format is copied into the target book once.
 */
using System.Collections.Generic;
using libxl;

namespace CloudData
{
    public partial class SHOutputExcel
    {
        /// <summary>
        /// Appends the used area of a template sheet to the target sheet from row curRowNo on, with its
        /// formats, row heights, widest column widths and merged cells. Each text gets its placeholders
        /// replaced; a cell whose text is a picture placeholder gets that picture instead. Returns the
        /// row after the last one written.
        /// </summary>
        private int MergeSheet(int curRowNo, Sheet srcSheet, Sheet dstSheet, Dictionary<string, string> replaceStrings, Dictionary<string, List<byte>> replacePictures)
        {
            // lastRow and lastCol are one past the last used row and column, so the loops stop
            // before them and lastRow − firstRow is the row count.
            int firstRow = srcSheet.firstRow();
            int lastRow = srcSheet.lastRow();
            int firstCol = srcSheet.firstCol();
            int lastCol = srcSheet.lastCol();
            for (int col = firstCol; col < lastCol; col++)
            {
                double width = srcSheet.colWidth(col);
                double dstWidth;
                // A column's width is set only when no earlier template set it or this one is
                // wider.
                if (!m_dstColWidths.TryGetValue(col, out dstWidth) || width > dstWidth)
                {
                    m_dstColWidths[col] = width;
                    dstSheet.setCol(col, width);
                }
            }
            for (int row = firstRow; row < lastRow; row++)
            {
                // Example: curRowNo 10 and firstRow 2 put template row 2 at row 10 and row 5 at
                // row 13.
                int dstRow = curRowNo + row - firstRow;
                dstSheet.setRow(dstRow, srcSheet.rowHeight(row));
                for (int col = firstCol; col < lastCol; col++)
                {
                    Format format = GetDstFormat(srcSheet.cellFormat(row, col));
                    switch (srcSheet.cellType(row, col))
                    {
                        case CellType.Number:
                            dstSheet.writeNum(dstRow, col, srcSheet.readNum(row, col), format);
                            break;
                        case CellType.Boolean:
                            dstSheet.writeBool(dstRow, col, srcSheet.readBool(row, col), format);
                            break;
                        case CellType.String:
                            string text = srcSheet.readStr(row, col);
                            List<byte> picture = null;
                            // A picture placeholder must be the cell's whole text. The cell is
                            // written blank with its format and the picture is placed there; null
                            // or empty bytes leave it blank.
                            if (replacePictures != null && replacePictures.TryGetValue(text, out picture))
                            {
                                dstSheet.writeBlank(dstRow, col, format);
                                if (picture != null && picture.Count > 0)
                                {
                                    dstSheet.setPicture(dstRow, col, m_dstBook.addPicture2(picture.ToArray()));
                                }
                            }
                            else
                            {
                                if (replaceStrings != null)
                                {
                                    // Replacements run in dictionary order on the running text, so
                                    // a later key can also match inside an earlier replacement's
                                    // value.
                                    foreach (var strReplace in replaceStrings)
                                    {
                                        text = text.Replace(strReplace.Key, strReplace.Value);
                                    }
                                }
                                dstSheet.writeStr(dstRow, col, text, format);
                            }
                            break;
                        // Error cells become blanks; cell types not listed are not written.
                        case CellType.Blank:
                        case CellType.Error:
                            dstSheet.writeBlank(dstRow, col, format);
                            break;
                    }
                }
            }
            for (int i = 0; i < srcSheet.mergeSize(); i++)
            {
                int rowFirst, rowLast, colFirst, colLast;
                srcSheet.merge(i, out rowFirst, out rowLast, out colFirst, out colLast);
                // Merged ranges shift by the same row offset as the cells; their columns stay as
                // in the template.
                dstSheet.setMerge(curRowNo + rowFirst - firstRow, curRowNo + rowLast - firstRow, colFirst, colLast);
            }
            return curRowNo + lastRow - firstRow;
        }

        /// <summary>
        /// The target book's copy of a template format, made once per template format.
        /// </summary>
        private Format GetDstFormat(Format srcFormat)
        {
            // A cell without a format is written without one.
            if (srcFormat == null)
            {
                return null;
            }
            Format dstFormat;
            // Keyed by the template format's handle, so cells and calls reusing one template
            // format share a single target format.
            if (!m_formatList.TryGetValue(srcFormat.handle, out dstFormat))
            {
                dstFormat = m_dstBook.addFormat(srcFormat);
                m_formatList.Add(srcFormat.handle, dstFormat);
            }
            return dstFormat;
        }
    }
}
