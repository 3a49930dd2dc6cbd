/*
 * Renders the first worksheet of an EPPlus workbook into a PdfSharp document as a grid of
 * positioned cells. Convert runs two passes. First, toParseContent walks the sheet row by row,
 * scales columns to the page width and breaks pages by height. It builds one PDFCellForPdfSharp
 * per visible cell or merged block, and keeps in m_cells only those with fill, border, text or a
 * picture. Then drawPdf paints every background, then images and texts in the order set by
 * SetImageTop. SetImageTop and SetProgressManager only take effect when called before Convert,
 * because both passes read the fields they set.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Text;

using OfficeOpenXml;
using OfficeOpenXml.Style;
using OfficeOpenXml.Drawing;

using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Pdf;


namespace Welvidor.BelviLix.GeneralPDFExport
{
    internal partial class PdfConvertByPdfSharp
    {

        #region field
        /// <summary>
        /// Source workbook; only its first worksheet is ever read.
        /// </summary>
        protected ExcelPackage m_excel;
        protected PdfSharp.Pdf.PdfDocument m_pdfdocument;
        protected PdfSharp.PageSize m_pageSize;
        /// <summary>
        /// Margins are in PDF points, the unit of PdfSharp page sizes, and are subtracted from page
        /// width and height during layout.
        /// </summary>
        protected float m_marginLeft;
        protected float m_marginRight;
        protected float m_marginTop;
        protected float m_marginBottom;

        //和excelsheet对应的PDFPage等对象
        protected List<PDFCellForPdfSharp> m_cells;

        /// <summary>
        /// Starts true and is cleared after the first failed attempt to load the private Chinese
        /// font file, so later cells go straight to the other fonts instead of retrying the file.
        /// </summary>
        bool m_bHasChineseFont = true;

        /// <summary>
        /// When true, texts are drawn before images, so pictures end up painted over text; when
        /// false, texts are painted over images.
        /// </summary>
        bool m_bImageTop = false;

        ProgressManager m_ProgressManager;

        /// <summary>
        /// Fraction of the progress manager's range this conversion may use; it is multiplied into
        /// every range opened here.
        /// </summary>
        double m_ratio = 1.0;

        /// <summary>
        /// Split of m_ratio between parsing (0.3) and drawing (0.7); the drawing share is further
        /// split 0.2 for texts and 0.8 for images.
        /// </summary>
        double ProgressExcelRatio = 0.3;
        double ProgressDrawRatio = 0.7;

        #endregion field

        #region method

        /// <summary>
        /// Takes explicit margins in points, so the printable area is the page size minus these
        /// four values.
        /// </summary>
        public PdfConvertByPdfSharp(ExcelPackage excel, PdfSharp.Pdf.PdfDocument pdfdocument, PdfSharp.PageSize pageSize, float marginLeft, float marginRight, float marginTop, float marginBottom)
        {
            m_excel = excel;
            m_pdfdocument = pdfdocument;
            m_pageSize = pageSize;
            m_marginLeft = marginLeft;
            m_marginRight = marginRight;
            m_marginTop = marginTop;
            m_marginBottom = marginBottom;
            m_ProgressManager = null;
            m_ratio = 1.0;

            m_bHasChineseFont = true;
        }
        /// <summary>
        /// Same as the other constructor, with a 36-point margin on every side.
        /// </summary>
        public PdfConvertByPdfSharp(ExcelPackage excel, PdfSharp.Pdf.PdfDocument pdfdocument, PdfSharp.PageSize pageSize)
        {
            m_excel = excel;
            m_pdfdocument = pdfdocument;
            m_pageSize = pageSize;
            m_marginLeft = 36;
            m_marginRight = 36;
            m_marginTop = 36;
            m_marginBottom = 36;
            m_ProgressManager = null;
            m_ratio = 1.0;

            m_bHasChineseFont = true;
        }

        /// <summary>
        /// The loop takes the first worksheet and stops, so later sheets are ignored. Parsing must
        /// finish before drawPdf, because drawing walks the complete m_cells list and looks ahead
        /// in it for text overflow room. Exceptions from either step are rethrown to the caller.
        /// </summary>
        public void Convert()
        {
            ExcelWorksheet excelsheet = null;
            foreach (ExcelWorksheet sheet in m_excel.Workbook.Worksheets)
            {
                excelsheet = sheet;
                break;
            }

            float itotalScale = 1;
            try
            {
                toParseContent(excelsheet, ref itotalScale);
                drawPdf();
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// The flag is read only by drawPdf.
        /// </summary>
        public void SetImageTop(bool bImageTop)
        {
            m_bImageTop = bImageTop;
        }

        /// <summary>
        /// With no manager set, the progress calls are skipped; ratio scales the size of each range
        /// opened on the manager.
        /// </summary>
        internal void SetProgressManager(ProgressManager progressManager, double ratio)
        {
            this.m_ProgressManager = progressManager;
            m_ratio = ratio;
        }

        /// <summary>
        /// Lays out the cells from the first row and column to the end of the used range onto PDF
        /// pages, appending to m_cells in row order, left to right. Horizontal positions use scale,
        /// while vertical sizes use imageScaleH, which is 90 percent of scale. The scale parameter
        /// returns the width-fit factor.
        /// </summary>
        protected void toParseContent(OfficeOpenXml.ExcelWorksheet excelSheet, ref float scale)
        {
            // Dimension.End gives the last used row and column; because the walk starts at 1,
            // leading blank rows and columns still take space on the page.
            int intEndRow = excelSheet.Dimension.End.Row;
            int intEndColumn = excelSheet.Dimension.End.Column;

            int intStartRow = 1;
            int intStartColumn = 1;

            int iTotalRows = intEndRow - intStartRow + 1;
            int iTotalCols = intEndColumn - intStartColumn + 1;

            scale = 1.0f;

            float allPixelwidth = 0;
            // Indexed by 1-based column number; element 0 stays unused.
            float[] widthArray = new float[iTotalCols + 1];

            for (int i = intStartColumn; i <= iTotalCols; i++)
            {
                float iItemWidth = Welvidor.BelviLix.GeneralExcelExport.EPPlusExcelCommon.GetColumnPixelWidth(excelSheet, i);
                allPixelwidth = allPixelwidth + iItemWidth;
                widthArray[i] = iItemWidth;
            }
            if (m_ProgressManager != null)
            {
                // Opens one progress step per sheet row, worth 30 percent of m_ratio.
                m_ProgressManager.ProgressSeparateNewRange(iTotalRows, m_ratio * ProgressExcelRatio);
            }

            // Only shrinks, never enlarges. If the summed column widths exceed the printable
            // width, scale becomes printable width divided by that sum. For example, 1000 px of
            // columns on a page with 500 points between the margins gives a scale of 0.5.
            if (allPixelwidth > PdfSharp.PageSizeConverter.ToSize(m_pageSize).Width - m_marginLeft - m_marginRight)
            {
                scale = (float)((PdfSharp.PageSizeConverter.ToSize(m_pageSize).Width - m_marginLeft - m_marginRight) / allPixelwidth);
            }

            // Row heights and picture heights use 90 percent of the width scale; with scale 0.5, a
            // 20 px row becomes 9 points tall.
            float imageScaleH = scale * (float)0.9;

            // Pictures are indexed by their anchor cell, with the column as the outer key and the
            // row as the inner key. EPPlus From positions are zero-based, hence the +1 to match
            // the 1-based loop indexes. If several drawings share one anchor cell, only the first
            // is kept.
            Dictionary<int, Dictionary<int, ExcelDrawing>> dicTablePic = new Dictionary<int, Dictionary<int, ExcelDrawing>>();

            for (int i = 0; i < excelSheet.Drawings.Count; i++)
            {
                var drawing = excelSheet.Drawings[i];

                ExcelDrawing.ExcelPosition from = drawing.From;

                int iRowPos = from.Row + 1;
                int iColPos = from.Column + 1;

                if (!dicTablePic.ContainsKey(iColPos))
                {
                    dicTablePic.Add(iColPos, new Dictionary<int, ExcelDrawing>());
                }

                if (!dicTablePic[iColPos].ContainsKey(iRowPos))
                {
                    dicTablePic[iColPos].Add(iRowPos, drawing);
                }
            }


            // totalHeight is the y of the next row's top edge on the current page.
            double totalHeight = m_marginTop;
            PdfSharp.Pdf.PdfPage pdfCurPage = null;
            XGraphics xCurGraphic = null;
            
            for (int i = intStartRow; i <= iTotalRows; i++)
            {
                double allRowHeight = (float)Welvidor.BelviLix.GeneralExcelExport.EPPlusExcelCommon.GetRowPixelHeight(excelSheet, i) * imageScaleH;
                // Starts a new page before the first row, and whenever this row's own height would
                // pass the bottom margin. Taller merged blocks are checked after the row's cells
                // are built.
                if (pdfCurPage == null || totalHeight + allRowHeight > PdfSharp.PageSizeConverter.ToSize(m_pageSize).Height - m_marginBottom)
                {
                    pdfCurPage = m_pdfdocument.AddPage();
                    pdfCurPage.Size = m_pageSize;
                    xCurGraphic = XGraphics.FromPdfPage(pdfCurPage);
                    totalHeight = m_marginTop;
                }

                // The row's cells are buffered so the whole row can be dropped and rebuilt on a
                // new page if a spanning cell does not fit.
                List<PDFCellForPdfSharp> tempCellsList = new List<PDFCellForPdfSharp>();

                double columnHeight = 0.0;
                for (int j = intStartColumn; j <= iTotalCols; j++)
                {
                    // Cells below the first row of a merged block are skipped here; cells to the
                    // right in the block's first row are skipped by the j advance at the loop end.
                    if(isUsed(excelSheet, j, i))
                    {
                        continue;
                    }
                    int iTempColspan = 1, iTempRowspan = 1;

                    getColspanRowspanByExcel(excelSheet, i, j, ref iTempRowspan, ref iTempColspan);

                    // x is the left margin plus the scaled widths of all columns to the left.
                    // Widths 100 and 80 with scale 0.5 and margin 36 put column 3 at 36 + 50 + 40
                    // = 126.
                    double curBaseX = m_marginLeft;
                    for (int nn = intStartColumn; nn < j; nn ++)
                    {
                        curBaseX = curBaseX + widthArray[nn] * scale;
                    }

                    double pWidth = 0;
                    // A merged block's width and height cover all of its spanned columns and rows.
                    for (int nn = j; nn < (j + iTempColspan); nn ++)
                    {
                        pWidth = pWidth + widthArray[nn] * scale;
                    }
                    double pHeight = 0;
                    for (int mm = i; mm < (i + iTempRowspan); mm ++)
                    {
                        pHeight = pHeight + (float)Welvidor.BelviLix.GeneralExcelExport.EPPlusExcelCommon.GetRowPixelHeight(excelSheet, mm) * imageScaleH;
                    }

                    // For merged blocks, the bottom-left, top-right and bottom-right corner cells
                    // are read as well. Their border styles are merged into the block, so borders
                    // set on any corner cell are drawn.
                    ExcelRange excelCell = excelSheet.Cells[i, j];
                    ExcelRange excelCell1 = null;
                    if(iTempRowspan > 1)
                    {
                        excelCell1 = excelSheet.Cells[i + iTempRowspan - 1, j];
                    }
                    ExcelRange excelCell2 = null;
                    if(iTempColspan > 1)
                    {
                        excelCell2 = excelSheet.Cells[i, j + iTempColspan - 1];
                    }
                    ExcelRange excelCell3 = null;
                    if(iTempRowspan > 1 && iTempColspan > 1)
                    {
                        excelCell3 = excelSheet.Cells[i + iTempRowspan - 1, j + iTempColspan - 1];
                    }

                    // The cell binds to the current page's graphics object and y position, so it
                    // must be built after any page change.
                    PDFCellForPdfSharp pdfCell = new PDFCellForPdfSharp(xCurGraphic, curBaseX, totalHeight, pWidth, pHeight);

                    // columnHeight tracks the tallest cell in this row, including row spans, for
                    // the page-fit check after the loop.
                    if (pHeight > columnHeight)
                    {
                        columnHeight = pHeight;
                    }

                    int[] backGroundColorExcel = getBackgroundColorByExcel(excelCell.Style);
                    pdfCell.BackGroundColor = backGroundColorExcel;
                    pdfCell.VerticalAlignment = getVAlignByExcel(excelCell.Style.VerticalAlignment);
                    pdfCell.HorizontalAlignment = getHAlignByExcel(excelCell.Style.HorizontalAlignment);

                    addBorderByExcel(pdfCell, excelCell.Style);
                    if (excelCell1 != null)
                    {
                        addBorderByExcel(pdfCell, excelCell1.Style);
                    }
                    if (excelCell2 != null)
                    {
                        addBorderByExcel(pdfCell, excelCell2.Style);
                    }
                    if (excelCell3 != null)
                    {
                        addBorderByExcel(pdfCell, excelCell3.Style);
                    }

                    getTextByExcel(pdfCell, excelCell);

                    // Text is read before the font is chosen because the font choice depends on
                    // whether the text contains Chinese characters.
                    getFontByExcel(pdfCell, excelCell.Style, scale, CheckStringChinese(pdfCell.CellText));

                    // A picture is attached only when one is anchored exactly at this cell's
                    // top-left; pictures anchored in cells hidden by a merge are never looked up.
                    if (dicTablePic.ContainsKey(j))
                    {
                        var itemDic = dicTablePic[j];
                        if (itemDic.ContainsKey(i))
                        {
                            var drawing = itemDic[i];
                            addImageByExcelCell(pdfCell, excelSheet, drawing, scale, imageScaleH);
                        }
                    }

                    {
                        // Keeps the cell only if it has something to draw: a background whose
                        // elements 1 to 3 are not all 255, any enabled border, non-blank text, or
                        // a picture. Empty cells add nothing to m_cells.
                        bool bValid = false;
                        if (pdfCell.BackGroundColor != null)
                        {
                            if (pdfCell.BackGroundColor[1] != 255
                                || pdfCell.BackGroundColor[2] != 255
                                || pdfCell.BackGroundColor[3] != 255)
                            {
                                bValid = true;
                            }
                        }
                        if(!bValid)
                        {
                            if (pdfCell.BorderItem.BEnableBorderLeft
                                || pdfCell.BorderItem.BEnableBorderRight
                                || pdfCell.BorderItem.BEnableBorderTop
                                || pdfCell.BorderItem.BEnableBorderBottom)
                            {
                                bValid = true;
                            }
                        }
                        if (!bValid)
                        {
                            if (!string.IsNullOrWhiteSpace(pdfCell.CellText))
                            {
                                bValid = true;
                            }
                        }
                        if(!bValid)
                        {
                            if (pdfCell.CellImage != null)
                            {
                                bValid = true;
                            }
                        }

                        if (bValid)
                        {
                            tempCellsList.Add(pdfCell);
                        }
                    }
                    // Skips the remaining columns of a merged block; the for loop's j++ supplies
                    // the last step.
                    j = j + (iTempColspan - 1);
                }

                // If a cell spanning several rows would cross the bottom margin, the row is redone
                // on a fresh page. Its cells are discarded because they are tied to the old page,
                // and i - 1 cancels the loop increment. The totalHeight > m_marginTop test lets a
                // block taller than a page sit at the top of a page instead of looping forever.
                if (totalHeight > m_marginTop && totalHeight + columnHeight > PdfSharp.PageSizeConverter.ToSize(m_pageSize).Height - m_marginBottom)
                {
                    pdfCurPage = m_pdfdocument.AddPage();
                    pdfCurPage.Size = m_pageSize;
                    xCurGraphic = XGraphics.FromPdfPage(pdfCurPage);
                    totalHeight = m_marginTop;
                    tempCellsList.Clear();
                    i = i - 1;
                    continue;
                }

                foreach (var temp in tempCellsList)
                {
                    addCellsToList(temp);
                }

                // Advances only by this row's own height; rows covered by a row-spanning cell
                // advance it in turn as they are visited.
                totalHeight = totalHeight + allRowHeight;

                if (m_ProgressManager != null)
                {
                    m_ProgressManager.ProgressIncrement();
                }
            }
            
        }
        /// <summary>
        /// Gives 1 and 1 unless the cell lies in a merged range, in which case it gives that
        /// range's row and column counts; a merge over B2:D3 yields 2 rows and 3 columns.
        /// </summary>
        protected void getColspanRowspanByExcel(OfficeOpenXml.ExcelWorksheet excelSheet, int rowIndex, int colIndex, ref int rowSapn, ref int colspan)
        {
            rowSapn = 1;
            colspan = 1;
            int fromCol = 0, toCol = 0, fromRow = 0, toRow = 0;
            if (Welvidor.BelviLix.GeneralExcelExport.EPPlusExcelCommon.GetMergedCells(excelSheet, rowIndex, colIndex, ref fromRow, ref toRow, ref fromCol, ref toCol))
            {
                rowSapn = toRow - fromRow + 1;
                colspan = toCol - fromCol + 1;
            }
        }

        /// <summary>
        /// True only for cells inside a merged range below its first row. Cells in the range's top
        /// row, including those right of its top-left corner, return false.
        /// </summary>
        protected bool isUsed(OfficeOpenXml.ExcelWorksheet excelSheet, int colIndex,int rowIndex)
        {
            bool bUsed = false;
            int fromCol12 = 0, toCol12 = 0, fromRow12 = 0, toRow12 = 0;
            if (Welvidor.BelviLix.GeneralExcelExport.EPPlusExcelCommon.GetMergedCells(excelSheet, rowIndex, colIndex, ref fromRow12, ref toRow12, ref fromCol12, ref toCol12))
            {
                if(fromRow12 < rowIndex && toRow12 >= rowIndex
                    && fromCol12 <= colIndex && toCol12 >= colIndex)
                {
                    bUsed = true;
                }
            }
            return bUsed;
        }

        /// <summary>
        /// Always returns a new four-element array holding copies of the converter's values. When
        /// ConvertARGB yields null, all four elements are 255, which the keep-test in
        /// toParseContent treats as no background.
        /// </summary>
        protected int[] getBackgroundColorByExcel(ExcelStyle style)
        {
            ExcelColor backro = style.Fill.BackgroundColor;
            int[] bb = new int[4];
            int[] bbnew = Welvidor.BelviLix.GeneralExcelExport.EPPlusExcelCommon.ConvertARGB(backro);
            if (bbnew == null)
            {
                bb[0] = 255;
                bb[1] = 255;
                bb[2] = 255;
                bb[3] = 255;
            }
            else
            {
                bb[0] = bbnew[0];
                bb[1] = bbnew[1];
                bb[2] = bbnew[2];
                bb[3] = bbnew[3];
            }
            return bb;
        }

        /// <summary>
        /// May be called up to four times for one cell. Enable flags accumulate: once a side is on,
        /// later calls keep it on. Colours are replaced on every call, so the last style passed in
        /// decides them. A missing colour falls back to {255, 0, 0, 0}.
        /// </summary>
        protected void addBorderByExcel(PDFCellForPdfSharp pdfcell, ExcelStyle excelstyle)
        {
            bool add = false;
            if (pdfcell.BorderItem == null)
            {
                pdfcell.BorderItem = new Welvidor.BelviLix.GeneralPDFExport.BorderForPdfSharp();
                add = true;
            }

            

            int[] defaultc = new int[4];
            defaultc[0] = 255;
            defaultc[1] = 0;
            defaultc[2] = 0;
            defaultc[3] = 0;
            int[] cLeft = Welvidor.BelviLix.GeneralExcelExport.EPPlusExcelCommon.ConvertARGB(excelstyle.Border.Left.Color);
            if (cLeft != null)
            {
                pdfcell.BorderItem.BorderColorLeft = cLeft;
            }
            else
            {
                pdfcell.BorderItem.BorderColorLeft = defaultc;
            }

            int[] cRight = Welvidor.BelviLix.GeneralExcelExport.EPPlusExcelCommon.ConvertARGB(excelstyle.Border.Right.Color);
            if (cRight != null)
            {
                pdfcell.BorderItem.BorderColorRight = cRight;
            }
            else
            {
                pdfcell.BorderItem.BorderColorRight = defaultc;
            }

            int[] cTop = Welvidor.BelviLix.GeneralExcelExport.EPPlusExcelCommon.ConvertARGB(excelstyle.Border.Top.Color);
            if (cTop != null)
            {
                pdfcell.BorderItem.BorderColorTop = cTop;
            }
            else
            {
                pdfcell.BorderItem.BorderColorTop = defaultc;
            }
            
            int[] cBottom = Welvidor.BelviLix.GeneralExcelExport.EPPlusExcelCommon.ConvertARGB(excelstyle.Border.Bottom.Color);
            if (cBottom != null)
            {
                pdfcell.BorderItem.BorderColorBottom = cBottom;
            }
            else
            {
                pdfcell.BorderItem.BorderColorBottom = defaultc;
            }



            // A side counts as bordered when getBorderWidthByExcel returns more than 0 for its
            // style.
            short leftWidth = getBorderWidthByExcel(excelstyle.Border.Left.Style);
            short rightWidth = getBorderWidthByExcel(excelstyle.Border.Right.Style);
            short topWidth = getBorderWidthByExcel(excelstyle.Border.Top.Style);
            short bottomWidth = getBorderWidthByExcel(excelstyle.Border.Bottom.Style);
            if (add)
            {
                pdfcell.BorderItem.BEnableBorderLeft = (leftWidth > 0) ? true : false;
                pdfcell.BorderItem.BEnableBorderRight = (rightWidth > 0) ? true : false;
                pdfcell.BorderItem.BEnableBorderTop = (topWidth > 0) ? true : false;
                pdfcell.BorderItem.BEnableBorderBottom = (bottomWidth > 0) ? true : false;
            }
            else
            {
                if (!pdfcell.BorderItem.BEnableBorderLeft)
                {
                    pdfcell.BorderItem.BEnableBorderLeft = (leftWidth > 0) ? true : false;
                }
                if (!pdfcell.BorderItem.BEnableBorderRight)
                {
                    pdfcell.BorderItem.BEnableBorderRight = (rightWidth > 0) ? true : false;
                }
                if (!pdfcell.BorderItem.BEnableBorderTop)
                {
                    pdfcell.BorderItem.BEnableBorderTop = (topWidth > 0) ? true : false;
                }
                if (!pdfcell.BorderItem.BEnableBorderBottom)
                {
                    pdfcell.BorderItem.BEnableBorderBottom = (bottomWidth > 0) ? true : false;
                }
            }
        }

        /// <summary>
        /// Maps EPPlus vertical alignment to the integer codes stored on PDFCellForPdfSharp; any
        /// alignment not listed gives 0.
        /// </summary>
        protected int getVAlignByExcel(ExcelVerticalAlignment align)
        {
            int nAlign = 0;
            if (align == ExcelVerticalAlignment.Bottom)
            {
                nAlign = 6;
            }
            if (align == ExcelVerticalAlignment.Center)
            {
                nAlign = 5;
            }
            if (align == ExcelVerticalAlignment.Justify)
            {
                nAlign = 3;
            }
            if (align == ExcelVerticalAlignment.Top)
            {
                nAlign = 4;
            }
            return nAlign;
        }

        /// <summary>
        /// Unlisted values, such as General, give 0, the same code as Left.
        /// </summary>
        protected int getHAlignByExcel(ExcelHorizontalAlignment align)
        {
            int nAlign = 0;
            if (align == ExcelHorizontalAlignment.Left)
            {
                nAlign = 0;
            }
            if (align == ExcelHorizontalAlignment.Right)
            {
                nAlign = 2;
            }
            if (align == ExcelHorizontalAlignment.Justify)
            {
                nAlign = 3;
            }
            if (align == ExcelHorizontalAlignment.Center)
            {
                nAlign = 1;
            }
            return nAlign;
        }

        /// <summary>
        /// For text with Chinese characters, tries the private font file, then Arial Unicode MS.
        /// Otherwise, or if both fail, uses the cell's own font name, with Times New Roman as the
        /// last fallback. Size is Excel size × scale × 1.2, so 11 at scale 0.5 gives 6.6. Bold and
        /// italic pick the base style, and underline is ORed on as a flag.
        /// </summary>
        protected void getFontByExcel(PDFCellForPdfSharp pdfcell, ExcelStyle excelstyle, float scale, bool bHasChinese)
        {
            ExcelFont font = excelstyle.Font;

            XFontStyleEx xstyle = XFontStyleEx.Regular;
            //定义横线类型
            if (font.Bold && font.Italic)
            {
                xstyle = XFontStyleEx.BoldItalic;
            }
            else if (font.Bold)
            {
                xstyle = XFontStyleEx.Bold;
            }
            else if (font.Italic)
            {
                xstyle = XFontStyleEx.Italic;
            }
            if (font.UnderLine)
            {
                xstyle |= PdfSharp.Drawing.XFontStyleEx.Underline;
            }


            bool bCreatedFont = false;
            if (bHasChinese)
            {
                if (m_bHasChineseFont)
                {
                    try
                    {
                        // The family name is taken from the loaded file. Any exception while
                        // loading or creating the font clears m_bHasChineseFont, so this file is
                        // not tried again for later cells.
                        PrivateFontCollection pfcoll = new System.Drawing.Text.PrivateFontCollection();
                        string fontpath = "C:/Windows/Fonts/msyh.ttf";
                        pfcoll.AddFontFile(fontpath);
                        PdfSharp.Drawing.XPdfFontOptions xfont = new XPdfFontOptions(PdfFontEncoding.Unicode, PdfFontEmbedding.Default);
                        pdfcell.CellFont = new XFont(pfcoll.Families[0].Name, font.Size * scale * 1.2, xstyle, xfont);
                        bCreatedFont = true;
                    }
                    catch (System.Exception)
                    {
                        m_bHasChineseFont = false;
                    }
                }
                if (!bCreatedFont)
                {
                    try
                    {
                        PdfSharp.Drawing.XPdfFontOptions xfont = new XPdfFontOptions(PdfFontEncoding.Unicode, PdfFontEmbedding.Default);
                        pdfcell.CellFont = new XFont("Arial Unicode MS",
                            font.Size * scale * 1.2, xstyle, xfont);
                        bCreatedFont = true;
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
            if(!bCreatedFont)
            {
                // This structure is used to specify details about PDF font creation and processing.
                PdfSharp.Drawing.XPdfFontOptions xfont = new XPdfFontOptions(PdfFontEncoding.Unicode, PdfFontEmbedding.Default);
        
                try
                {
                    // If a font with the sheet's font name cannot be created, Times New Roman is
                    // used instead.
                    pdfcell.CellFont = new XFont(font.Name, font.Size * scale * 1.2, xstyle, xfont);
                }
                catch(Exception)
                {
                    pdfcell.CellFont = new XFont("Times New Roman", font.Size * scale * 1.2, xstyle, xfont);
                }
            }

            //字体颜色
            pdfcell.CellFontColor = Welvidor.BelviLix.GeneralExcelExport.EPPlusExcelCommon.ConvertARGB(font.Color);

            // Stores the cell's wrap setting for text drawing.
            pdfcell.IsAutoWrap = excelstyle.WrapText;
        }

        protected void getTextByExcel(PDFCellForPdfSharp pdfcell, OfficeOpenXml.ExcelRange excelCell)
        {
            pdfcell.CellText = excelCell.Text;
        }

        /// <summary>
        /// Only drawings whose exact runtime type is ExcelPicture attach an image; other drawing
        /// kinds leave the cell without one. Width scales by scale and height by scaleH, matching
        /// the cell grid.
        /// </summary>
        protected void addImageByExcelCell(PDFCellForPdfSharp pdfcell, OfficeOpenXml.ExcelWorksheet excelSheet, OfficeOpenXml.Drawing.ExcelDrawing exceldraw, float scale, float scaleH)
        {
            ExcelPicture excelpic = null;
            int originalht = 0, originalWidth = 0;
            Welvidor.BelviLix.GeneralExcelExport.EPPlusExcelCommon.GetExcelDrawingPixelWidthHeight(excelSheet, exceldraw, ref originalWidth, ref originalht);

            if (exceldraw.GetType() == typeof(ExcelPicture))
            {
                excelpic = exceldraw as ExcelPicture;
                pdfcell.CellImage = excelpic.Image;
                pdfcell.ImageWidth = originalWidth * scale;
                pdfcell.ImageHeight = originalht * scaleH;
            }
        }

        /// <summary>
        /// Creates the list lazily, so m_cells stays null when no cell is kept; drawPdf checks for
        /// that.
        /// </summary>
        protected void addCellsToList(PDFCellForPdfSharp cell)
        {
            if (m_cells == null)
            {
                m_cells = new List<PDFCellForPdfSharp>();
            }
            m_cells.Add(cell);
        }


        /// <summary>
        /// Backgrounds for all cells are painted first, so no later background can cover another
        /// cell's text or picture.
        /// </summary>
        protected void drawPdf()
        {
            if (m_cells == null)
            {
                return;
            }
            foreach (var cell in m_cells)
            {
                cell.DrawBackGround();
            }
            // The pass drawn second ends up on top.
            if(m_bImageTop)
            {
                DrawCellTexts();
                DrawCellImages();
            }
            else
            {
                DrawCellImages();
                DrawCellTexts();
            }
        }

        /// <summary>
        /// Walks m_cells in row order. For each cell it calls CoverCell when there is text, draws
        /// the border, then draws the text with a width limit. To find the limit, it scans the
        /// following cells while they start above this cell's bottom and not left of it. The first
        /// one with non-blank text sets maxWidth to the gap between the two left edges. If none is
        /// found, -1 is passed.
        /// </summary>
        protected void DrawCellTexts()
        {
            if (m_ProgressManager != null)
            {
                // Texts get 20 percent of the drawing share of progress.
                m_ProgressManager.ProgressSeparateNewRange(m_cells.Count, m_ratio * this.ProgressDrawRatio * 0.2);
            }
            for (int i = 0; i < m_cells.Count; i++)
            {
                PDFCellForPdfSharp cur = m_cells[i];

                if (!string.IsNullOrWhiteSpace(cur.CellText))
                {
                    cur.CoverCell();
                }
                cur.DrawBorder();

                bool bBlank = false;
                PdfSharp.Drawing.XRect rectcur = cur.GetRect();
                double maxWidth = -1;
                for (int j = i + 1; j < m_cells.Count; j++)
                {
                    PDFCellForPdfSharp next = m_cells[j];

                    PdfSharp.Drawing.XRect rectnext = next.GetRect();

                    // The 1-point tolerance stops the scan at the next row, whose top equals this
                    // cell's bottom.
                    if (rectnext.Top > rectcur.Bottom - 1 || rectnext.Left < rectcur.Left)
                    {
                        bBlank = false;
                        break;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(next.CellText))
                        {
                            // Left edges at 36 and 136 give a maxWidth of 100.
                            maxWidth = rectnext.Left - rectcur.Left;
                            bBlank = true;
                            break;
                        }
                        continue;
                    }
                }
                if (!bBlank)
                {
                    maxWidth = -1;
                }

                cur.DrawText(maxWidth);

                if (m_ProgressManager != null)
                {
                    m_ProgressManager.ProgressIncrement();
                }
            }
        }

        /// <summary>
        /// Draws each cell's image in list order; this pass gets 80 percent of the drawing share of
        /// progress.
        /// </summary>
        protected void DrawCellImages()
        {
            if (m_ProgressManager != null)
            {
                m_ProgressManager.ProgressSeparateNewRange(m_cells.Count, m_ratio * this.ProgressDrawRatio * 0.8);
            }
            for (int i = 0; i < m_cells.Count; i++)
            {
                PDFCellForPdfSharp cur = m_cells[i];
                cur.DrawImage();
                if (m_ProgressManager != null)
                {
                    m_ProgressManager.ProgressIncrement();
                }
            }
        }

        /// <summary>
        /// Returns true as soon as one character falls in U+4E00 to U+9FA5, the CJK unified
        /// ideographs range; null or blank text gives false. Each character is tested on its own.
        /// </summary>
        protected bool CheckStringChinese(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }
            for(int i = 0; i < text.Length; i ++)
            {
                char a = text[i];
                if (System.Text.RegularExpressions.Regex.IsMatch(a.ToString(), "[\u4e00-\u9fa5]+$"))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion method


    }
}
