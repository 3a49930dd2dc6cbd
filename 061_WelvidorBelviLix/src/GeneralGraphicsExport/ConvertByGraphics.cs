/*
 * Lays out the first worksheet of an EPPlus workbook as pages of positioned cells, then paints one
 * page at a time onto a System.Drawing Graphics. Initilize calls toParseContent, which scales
 * column widths to fit the printable width and walks the rows top to bottom. For each visible cell
 * or merged block it builds a CellForGraphics with borders, colors, font, text and anchored
 * picture, and it starts a new page when the next row would cross the bottom margin. GetPageCount
 * and Render then read the per-page lists in m_pageCellsList, with page numbers starting at 1. An
 * optional ProgressManager, set through SetProgressManager before Initilize, gets one segment for
 * parsing rows and one for drawing pages.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using OfficeOpenXml.Drawing;
using Welvidor.BelviLix.GeneralExcelExport;

namespace Welvidor.BelviLix.GeneralGraphicsExport
{
    partial class ConvertByGraphics
    {
        ExcelPackage m_excel;
        Size m_pageSize;

        /// <summary>
        /// Margins are in the same units as m_pageSize and bound the printable area used for both
        /// scaling and page breaks.
        /// </summary>
        float m_marginLeft;  //邊距
        float m_marginRight;
        float m_marginTop;
        float m_marginBottom;

        /// <summary>
        /// One list per page, holding cells in row order and left to right within a row; it is null
        /// until Initilize runs, and Render and GetPageCount treat null as no pages.
        /// </summary>
        List<List<CellForGraphics>> m_pageCellsList;

        /// <summary>
        /// When true, images are drawn after cell texts and so cover them; when false, texts are
        /// drawn over images.
        /// </summary>
        bool m_bImageTop = false;

        ProgressManager m_ProgressManager;
        /// <summary>
        /// Share of the whole progress bar this converter uses, of which parsing takes 30% and
        /// drawing 70%; e.g. ratio 0.5 gives parsing 15 and drawing 35 of the 100 units.
        /// </summary>
        double m_ratio = 1;
        double ProgressExcelRatio = 3.0 / 10.0;  //Excel部分占比30%
        double ProgressDrawRatio = 7.0 / 10.0;   //Draw部分占比70%

        public ConvertByGraphics(ExcelPackage excel, Size pageSize, float marginLeft, float marginRight, float marginTop, float marginBottom)
        {
            this.m_excel = excel;
            this.m_pageSize = pageSize;
            this.m_marginLeft = marginLeft;
            this.m_marginRight = marginRight;
            this.m_marginTop = marginTop;
            this.m_marginBottom = marginBottom;
        }

        /// <summary>
        /// Uses 36 for every margin and reports no progress.
        /// </summary>
        public ConvertByGraphics(ExcelPackage excel, Size pageSize)
        {
            this.m_excel = excel;
            this.m_pageSize = pageSize;
            this.m_marginLeft = 36;
            this.m_marginRight = 36;
            this.m_marginTop = 36;
            this.m_marginBottom = 36;

            this.m_ProgressManager = null;
            this.m_ratio = 1;
        }



        //初始化--excel单元格解析
        public void Initilize()
        {
            //获取第一张sheet
            ExcelWorksheet excelSheet = null;

            // Only the first worksheet in enumeration order is converted.
            foreach (var item in this.m_excel.Workbook.Worksheets)
            {
                excelSheet = item;
                break;
            }

            float scale = 1.0f;

            try
            {
                this.toParseContent(excelSheet, ref scale);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Paints one page by drawing backgrounds first, then images and texts in the order set by
        /// m_bImageTop, so each later layer covers the earlier ones; it returns false when nothing
        /// was parsed or page exceeds the page count.
        /// </summary>
        public bool Render(Graphics gfx, int page)
        {

            var list = this.m_pageCellsList;

            if (list == null)
            {
                return false;
            }
            else if (page > list.Count)
            {
                return false;
            }
            else
            {
                // The drawing progress segment, sized to the page count, is opened only when page
                // 1 is rendered, so each later page adds one step to it.
                if (page == 1)
                {
                    if (this.m_ProgressManager != null)
                    {
                        m_ProgressManager.ProgressSeparateNewRange(list.Count, this.m_ratio * ProgressDrawRatio);
                    }
                }

                foreach (CellForGraphics cell in this.m_pageCellsList[page - 1])
                {
                    cell.DrawBackGround(gfx);
                }

                if (this.m_bImageTop)
                {
                    this.DrawCellTexts(page, gfx);
                    foreach (CellForGraphics cell in this.m_pageCellsList[page - 1])
                    {
                        cell.DrawImage(gfx);
                    }
                }
                else
                {
                    foreach (CellForGraphics cell in this.m_pageCellsList[page - 1])
                    {
                        cell.DrawImage(gfx);
                    }
                    this.DrawCellTexts(page, gfx);
                }

                if (this.m_ProgressManager != null)
                {
                    m_ProgressManager.ProgressIncrement();
                }

                return true;
            }
        }

        /// <summary>
        /// For each cell of the page in list order, draws its cover, border and text; the text
        /// width is limited by the nearest following cell on the same row that has text, so text
        /// can run on over empty neighbors.
        /// </summary>
        public void DrawCellTexts(int page, Graphics gfx)
        {

            List<CellForGraphics> listcell = this.m_pageCellsList[page - 1];
            CellForGraphics cell = null;
            for (int i = 0; i < listcell.Count; i++)
            {
                cell = listcell[i];
                if (!string.IsNullOrWhiteSpace(cell.CellText))
                {
                    cell.CoverCell(gfx);
                }
                cell.DrawBorder(gfx);

                bool bCanPrintText = false;
                double cutLeft = -1;
                var cellrect = cell.GetRect();
                CellForGraphics rightcell;
                // Scans the cells after this one in list order, skipping empty neighbors on the
                // same row until one with text is found or the row ends.
                for (int j = i + 1; j < listcell.Count; j++)
                {
                    rightcell = listcell[j];
                    var rrect = rightcell.GetRect();
                    // A cell that starts left of this one must belong to a later row, so this also
                    // ends the scan.
                    if (rrect.Top > cellrect.Bottom - 1 || rrect.Left < cellrect.Left)  //CELL的右边界的cell位置必须高于自己的下边界 --用-1抹除误差
                    {
                        bCanPrintText = false;
                        break;
                    }
                    else if (!string.IsNullOrWhiteSpace(rightcell.CellText))  //如果其右面的单元格不为空，则截断打印文本
                    {
                        // The text is cut at the neighbor's left edge; e.g. this cell at left 36
                        // and a text cell at left 136 give cutLeft 100.
                        cutLeft = rrect.Left - cellrect.Left;
                        bCanPrintText = true;
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }


                // When no text-bearing neighbor was found, including when the scan reached the end
                // of the list, -1 is passed instead of a width.
                if (!bCanPrintText)
                {
                    cutLeft = -1;
                }
                cell.DrawText(gfx, cutLeft);
            }
        }


        //取得PDF页数
        public int GetPageCount()
        {
            if (this.m_pageCellsList != null)
            {
                return this.m_pageCellsList.Count;
            }
            else
            {
                return 0;
            }
        }

        public bool IsInitlized()
        {
            return (this.m_pageCellsList != null && this.m_pageCellsList.Count > 0 ? true : false);
        }

        public void SetImageTop(bool bImageTop)
        {
            this.m_bImageTop = bImageTop;
        }

        /// <summary>
        /// Must be called before Initilize for parsing progress to be reported; ratio is this
        /// converter's share of the bar.
        /// </summary>
        internal void SetProgressManager(ProgressManager progressManager, double ratio)
        {
            this.m_ProgressManager = progressManager;
            this.m_ratio = ratio;
        }

        //解析excel sheet内容
        protected void toParseContent(ExcelWorksheet excelSheet, ref float scale)
        {


            //开始解析excel内容
            int iMinRow = 1; //excel的开始行、列一定是1，1
            int iMinCol = 1;
            // Rows and columns are counted from 1, so the totals equal the last used row and
            // column of the sheet's dimension.
            int iMaxRow = excelSheet.Dimension.End.Row;  //excel最大行、列
            int iMaxCol = excelSheet.Dimension.End.Column;

            int iTotalRows = iMaxRow - iMinRow + 1;
            int iTotalCols = iMaxCol - iMinCol + 1;


            // //算比例ratio and 所有的列宽（point）
            var columnLengthPrev = 0f;
            // Indexed by column number starting at 1; slot 0 is left unused.
            float[] columnPointWidthArr = new float[iTotalCols + 1];
            for (int j = iMinCol; j <= iTotalCols; j++)        //取得每列宽度，并统计excel宽度总和
            {
                float ieheight = EPPlusExcelCommon.GetColumnPixelWidth(excelSheet, j);
                columnLengthPrev += ieheight;
                columnPointWidthArr[j] = ieheight;
            }

            if (this.m_ProgressManager != null)
            {
                m_ProgressManager.ProgressSeparateNewRange(iTotalRows, m_ratio * ProgressExcelRatio);
            }

            scale = 1f;
            // Content is only shrunk, never enlarged; e.g. printable width 595 - 36 - 36 = 523
            // against 1046 summed column pixels gives scale 0.5.
            if (columnLengthPrev > this.m_pageSize.Width - this.m_marginLeft - this.m_marginRight)  //计算excel与pdf的缩放比例
            {
                scale = (float)((this.m_pageSize.Width - this.m_marginLeft - this.m_marginRight) / columnLengthPrev);
            }


            // Keyed by the 1-based column and then the row of each drawing's top-left anchor,
            // since From is zero-based; only the first drawing anchored to a given cell is kept.
            var htImages = new Dictionary<int, Dictionary<int, ExcelDrawing>>();
            for (int i = 0; i < excelSheet.Drawings.Count; i++)
            {
                var excelDraw = excelSheet.Drawings[i];
                ExcelDrawing.ExcelPosition excelPos = (ExcelDrawing.ExcelPosition)excelDraw.From;
                int pRow = excelPos.Row + 1;
                int pCol = excelPos.Column + 1;

                if (!htImages.ContainsKey(pCol))
                {
                    htImages.Add(pCol, new Dictionary<int, ExcelDrawing>());
                }

                if (!htImages[pCol].ContainsKey(pRow))
                {
                    htImages[pCol].Add(pRow, excelDraw);
                }
            }

            // lostY is the top of the current row on the page; newPage forces the first row to
            // open page one.
            double lostY = this.m_marginTop;
            bool newPage = true;

            this.m_pageCellsList = new List<List<CellForGraphics>>();
            List<CellForGraphics> pageCells = null;
            for (int i = iMinRow; i <= iTotalRows; i++)
            {
                //行实际高度
                double dhei = EPPlusExcelCommon.GetRowPixelHeight(excelSheet, i) * scale;
                //page split
                if (newPage || lostY + dhei > this.m_pageSize.Height - this.m_marginBottom)
                {
                    // Opening a page stores the filled list, if any, and restarts at the top
                    // margin; this check uses only the row's own height, while merged blocks are
                    // checked after the row is built.
                    newPage = false;
                    lostY = this.m_marginTop;
                    if (pageCells != null)
                    {
                        this.m_pageCellsList.Add(pageCells);
                    }

                    pageCells = new List<CellForGraphics>();
                }

                // Cells of the current row are held here so that the whole row can be discarded if
                // a merged block in it would overflow the page.
                List<CellForGraphics> tempRowCells = new List<CellForGraphics>();

                // Tallest block starting in this row, counting the rows it spans downward.
                double maxRowHeight = 0;

                for (int j = iMinCol; j <= iTotalCols; j++)
                {
                    CellForGraphics pdfcell;

                    //for merged cells which is not located in the first cell, skip it
                    if (this.isUsed(excelSheet, j, i))
                    {
                        // Skips cells inside a merge that lie below its first row; cells to the
                        // right within the first row are skipped by the span jump at the end of
                        // this loop.
                        continue;
                    }

                    int rowSapn = 1;
                    int colspan = 1;
                    this.getColspanRowspanByExcel(excelSheet, i, j, ref rowSapn, ref colspan);

                    //根据已知的行列关系，估算x,y的位置
                    double x = this.m_marginLeft;
                    // x is the left margin plus the scaled widths of all preceding columns.
                    for (int p = iMinCol; p < j; p++)
                    {
                        x += (columnPointWidthArr[p] * scale);
                    }

                    // y is the scaled width summed over the spanned columns and is passed as the
                    // cell width; e.g. widths 64 and 80 with scale 0.5 and colspan 2 give 72.
                    double y = 0F;
                    for (int n = j; n < j + colspan; n++)
                    {
                        y += (columnPointWidthArr[n] * scale);
                    }

                    // The height sums every spanned row, so a merged block can reach below the
                    // current row.
                    double cheight = 0d;
                    for (int m = i; m < i + rowSapn; m++)
                    {
                        cheight += EPPlusExcelCommon.GetRowPixelHeight(excelSheet, m) * scale;
                    }

                    //处理合并单元格
                    var cell = excelSheet.Cells[i, j];
                    // For merged blocks, the bottom-left, top-right and bottom-right corner cells
                    // also contribute borders, so edges stored on those far corners are drawn too.
                    ExcelRange excelCellForEnd = null;
                    if (rowSapn > 1)
                    {
                        excelCellForEnd = excelSheet.Cells[i + rowSapn - 1, j];
                    }

                    ExcelRange excelCellForColspanEnd = null;
                    if (colspan > 1)
                    {
                        excelCellForColspanEnd = excelSheet.Cells[i, j + colspan - 1];
                    }

                    ExcelRange excelCellForRowColspanEnd = null;
                    if (rowSapn > 1 && colspan > 1)
                    {
                        excelCellForRowColspanEnd = excelSheet.Cells[i + rowSapn - 1, j + colspan - 1];
                    }

                    // The cell's top is the row's lostY; background, alignment, text and font are
                    // all taken from the top-left cell only.
                    pdfcell = new CellForGraphics(x, lostY, y, cheight);
                    if (cheight > maxRowHeight)
                    {
                        maxRowHeight = cheight;
                    }

                    int[] color = this.getBackgroundColorByExcel(cell.Style);

                    pdfcell.BackGroundColor = color;
                    pdfcell.VerticalAlignment = this.getVAlignByExcel(cell.Style.VerticalAlignment);
                    pdfcell.HorizontalAlignment = this.getHAlignByExcel(cell.Style.HorizontalAlignment);

                    // Border calls accumulate, so a side enabled by any corner stays enabled.
                    this.addBorderByExcel(pdfcell, cell.Style);
                    if (excelCellForEnd != null)
                    {
                        this.addBorderByExcel(pdfcell, excelCellForEnd.Style);
                    }

                    if (excelCellForColspanEnd != null)
                    {
                        this.addBorderByExcel(pdfcell, excelCellForColspanEnd.Style);
                    }

                    if (excelCellForRowColspanEnd != null)
                    {
                        this.addBorderByExcel(pdfcell, excelCellForRowColspanEnd.Style);
                    }

                    //处理单元格文本
                    this.getTextByExcel(pdfcell, cell);

                    //Excel字体跟PDF字体大小有偏差
                    bool bHasChinese = GlobalFunctions.ContainsChinese(pdfcell.CellText);
                    // Text containing Chinese switches getFontByExcel to a fixed Chinese font
                    // family instead of the Excel font name.
                    this.getFontByExcel(pdfcell, cell.Style, scale, bHasChinese);

                    //处理单元格中的image
                    if (htImages.ContainsKey(j))
                    {
                        // The image lookup uses the top-left cell's column and row, so a picture
                        // anchored inside a merged block at any other cell is not attached.
                        var cols = htImages[j];
                        if (cols.ContainsKey(i))
                        {
                            var img = cols[i];
                            this.addImageByExcelCell(pdfcell, excelSheet, img, scale);
                        }
                    }

                    //需要显示的cell
                    bool bShow = false;

                    // A cell is kept only if it has something to draw: color entries 1 to 3 not
                    // all 255, any border side, non-blank text, or a picture; dropped cells still
                    // take up width, because later x values come from column widths.
                    if (pdfcell.BackGroundColor != null && (pdfcell.BackGroundColor[1] != 255 || pdfcell.BackGroundColor[2] != 255 || pdfcell.BackGroundColor[3] != 255))
                    {
                        bShow = true;
                    }
                    if (!bShow && (pdfcell.BorderItem.BEnableBorderLeft || pdfcell.BorderItem.BEnableBorderRight || pdfcell.BorderItem.BEnableBorderTop || pdfcell.BorderItem.BEnableBorderBottom))
                    {
                        bShow = true;
                    }
                    if (!bShow && !string.IsNullOrWhiteSpace(pdfcell.CellText))
                    {
                        bShow = true;
                    }
                    if (!bShow && pdfcell.CellImage != null)
                    {
                        bShow = true;
                    }

                    if (bShow)
                    {
                        tempRowCells.Add(pdfcell);
                    }

                    // Moves past the other columns of a horizontal merge; the loop's own increment
                    // adds the final 1.
                    j = j + (colspan - 1); //这样就跳过了span单元格中的其他单元格
                } //end of for

                // 如果没有找到可以加一行的页面的话，就加一个新页面
                if (lostY > this.m_marginTop && lostY + maxRowHeight > this.m_pageSize.Height - this.m_marginBottom)
                {
                    // A merged block taller than the remaining space pushes the whole row to a new
                    // page: the current page is stored, the built cells are dropped and i is
                    // decremented so the row is rebuilt at the top; the lostY > m_marginTop guard
                    // keeps a block taller than a full page from retrying forever.
                    lostY = this.m_marginTop;
                    if (pageCells != null)
                    {
                        this.m_pageCellsList.Add(pageCells);
                    }

                    pageCells = new List<CellForGraphics>();
                    tempRowCells.Clear();
                    i = i - 1;
                }
                else
                //将临时行缓存添加到page
                {
                    // Committing the row advances lostY by the row's own height only, and the
                    // lower rows of a merged block add their heights when they are reached;
                    // progress is counted once per committed row, so a retried row is not counted
                    // twice.
                    foreach (var cell in tempRowCells)
                    {
                        pageCells.Add(cell);
                    }
                    //每行做完累加y值
                    lostY += dhei;
                    if (this.m_ProgressManager != null)
                    {
                        m_ProgressManager.ProgressIncrement();
                    }
                }
            } //end of for
            // Stores the last page; a sheet with at least one row yields at least one page,
            // because the first row always opens one.
            if (pageCells != null)
            {
                this.m_pageCellsList.Add(pageCells);
            }
        } //end of method

        /// <summary>
        /// Both spans default to 1 and otherwise come from the merge range containing the cell;
        /// e.g. a merge over rows 3–4 and columns 2–4 gives rowSapn 2 and colspan 3.
        /// </summary>
        protected void getColspanRowspanByExcel(ExcelWorksheet excelSheet, int rowIndex, int colIndex, ref int rowSapn, ref int colspan)
        {

            rowSapn = 1;
            colspan = 1;

            int fromRowIndex = 0, fromColIndex = 0, toRowIndex = 0, toColIndex = 0;

            if (EPPlusExcelCommon.GetMergedCells(excelSheet, rowIndex, colIndex, ref fromRowIndex, ref toRowIndex, ref fromColIndex, ref toColIndex))
            {
                rowSapn = toRowIndex - fromRowIndex + 1;  //第几行到第几行（包含 = 跨行2）  跨行情况出现在 上一行有第三列，下一行没有第三列
                colspan = toColIndex - fromColIndex + 1;
            }
        }

        /// <summary>
        /// Returns true only for a cell that lies inside a merge range but below that range's first
        /// row.
        /// </summary>
        protected bool isUsed(ExcelWorksheet excelSheet, int colIndex, int rowIndex)
        {
            bool founded = false;
            int fromRowIndex = 0, fromColIndex = 0, toRowIndex = 0, toColIndex = 0;

            if (EPPlusExcelCommon.GetMergedCells(excelSheet, rowIndex, colIndex, ref fromRowIndex, ref toRowIndex, ref fromColIndex, ref toColIndex))
            {
                if (fromRowIndex < rowIndex && toRowIndex >= rowIndex && fromColIndex <= colIndex && toColIndex >= colIndex)
                {
                    founded = true;
                }
            }

            return founded;
        }

        //设置单元格背景色 transparent(透明)default
        protected int[] getBackgroundColorByExcel(ExcelStyle style)
        {
            // Returns a new four-entry array; when ConvertARGB yields null, all four entries
            // become 255, which the visibility check in toParseContent treats as having no
            // background.
            ExcelColor excelBackgroundColor = null;
            int[] pdfColor = null;

            excelBackgroundColor = style.Fill.BackgroundColor;
            pdfColor = new int[4] { 0, 0, 0, 0 };


            int[] backgroundColor = EPPlusExcelCommon.ConvertARGB(excelBackgroundColor);

            if (backgroundColor == null)
            {
                pdfColor[0] = 255;
                pdfColor[1] = 255;
                pdfColor[2] = 255;
                pdfColor[3] = 255;
            }
            else
            {
                pdfColor[0] = backgroundColor[0];
                pdfColor[1] = backgroundColor[1];
                pdfColor[2] = backgroundColor[2];
                pdfColor[3] = backgroundColor[3];
            }

            return pdfColor;
        }

        //设置单元格四个边框的属性 top（顶部）; bottom（底部）; left（左侧）; right（右侧）
        protected void addBorderByExcel(CellForGraphics pdfcell, ExcelStyle excelstyle)
        {
            // hasNoBorder marks the first call for this cell, where the enable flags are assigned
            // outright; later calls can only turn flags on.
            bool hasNoBorder = false;
            if (pdfcell.BorderItem == null)
            {
                pdfcell.BorderItem = new BorderForGraphics();
                hasNoBorder = true;
            }

            // Fallback for sides without a convertible color; each call overwrites all four
            // colors, so the last style passed decides them.
            int[] prevColor = new int[] { 255, 0, 0, 0 };

            //block of 左边
            int[] borderColorBottom = EPPlusExcelCommon.ConvertARGB(excelstyle.Border.Left.Color);

            if (borderColorBottom != null)
            {
                pdfcell.BorderItem.BorderColorLeft = borderColorBottom;
            }
            else
            {
                pdfcell.BorderItem.BorderColorLeft = prevColor;
            }

            //block of 右边
            int[] borderColorRight = EPPlusExcelCommon.ConvertARGB(excelstyle.Border.Right.Color);

            if (borderColorRight != null)
            {
                pdfcell.BorderItem.BorderColorRight = borderColorRight;
            }
            else
            {
                pdfcell.BorderItem.BorderColorRight = prevColor;
            }

            //block of 顶边
            int[] borderColorTop = EPPlusExcelCommon.ConvertARGB(excelstyle.Border.Top.Color);

            if (borderColorTop != null)
            {
                pdfcell.BorderItem.BorderColorTop = borderColorTop;
            }
            else
            {
                pdfcell.BorderItem.BorderColorTop = prevColor;
            }

            //block of 底边
            int[] borderColorM = EPPlusExcelCommon.ConvertARGB(excelstyle.Border.Bottom.Color);

            if (borderColorM != null)
            {
                pdfcell.BorderItem.BorderColorBottom = borderColorM;
            }
            else
            {
                pdfcell.BorderItem.BorderColorBottom = prevColor;
            }

            //边框线宽
            short bl = this.getBorderWidthByExcel(excelstyle.Border.Left.Style);
            short br = this.getBorderWidthByExcel(excelstyle.Border.Right.Style);
            short bt = this.getBorderWidthByExcel(excelstyle.Border.Top.Style);
            short bb = this.getBorderWidthByExcel(excelstyle.Border.Bottom.Style);


            // A side counts as enabled when getBorderWidthByExcel returns a positive width for its
            // style.
            if (hasNoBorder)
            {
                pdfcell.BorderItem.BEnableBorderLeft = bl > 0 ? true : false;
                pdfcell.BorderItem.BEnableBorderRight = br > 0 ? true : false;
                pdfcell.BorderItem.BEnableBorderTop = bt > 0 ? true : false;
                pdfcell.BorderItem.BEnableBorderBottom = bb > 0 ? true : false;
            }
            else
            {
                if (!pdfcell.BorderItem.BEnableBorderLeft)
                {
                    pdfcell.BorderItem.BEnableBorderLeft = bl > 0 ? true : false;
                }
                if (!pdfcell.BorderItem.BEnableBorderRight)
                {
                    pdfcell.BorderItem.BEnableBorderRight = br > 0 ? true : false;
                }
                if (!pdfcell.BorderItem.BEnableBorderTop)
                {
                    pdfcell.BorderItem.BEnableBorderTop = bt > 0 ? true : false;
                }
                if (!pdfcell.BorderItem.BEnableBorderBottom)
                {
                    pdfcell.BorderItem.BEnableBorderBottom = bb > 0 ? true : false;
                }
            }
        }

        //竖直排列方式
        protected int getVAlignByExcel(ExcelVerticalAlignment align)
        {
            // Maps to numeric codes Bottom 6, Center 5, Top 4 and Justify 3; any other value gives
            // 0.
            int palign = 0;

            if (align == ExcelVerticalAlignment.Bottom)
            {
                palign = 6;
            }
            if (align == ExcelVerticalAlignment.Center)
            {
                palign = 5;
            }
            if (align == ExcelVerticalAlignment.Justify)
            {
                palign = 3;
            }
            if (align == ExcelVerticalAlignment.Top)
            {
                palign = 4;
            }

            return palign;
        }

        //水平排列方式
        protected int getHAlignByExcel(ExcelHorizontalAlignment align)
        {
            // Maps to numeric codes Left 0, Center 1, Right 2 and Justify 3; any other value also
            // gives 0.
            int palign = 0;
            if (align == ExcelHorizontalAlignment.Left)
            {
                palign = 0;
            }
            if (align == ExcelHorizontalAlignment.Right)
            {
                palign = 2;
            }
            if (align == ExcelHorizontalAlignment.Justify)
            {
                palign = 3;
            }
            if (align == ExcelHorizontalAlignment.Center)
            {
                palign = 1;
            }
            return palign;
        }

        protected void getFontByExcel(CellForGraphics pdfcell, ExcelStyle excelstyle, float scale, bool bHasChinese)
        {
            ExcelFont excelFont = null;

            excelFont = excelstyle.Font;

            // Bold, italic and underline are combined as flags on one FontStyle.
            FontStyle fs = FontStyle.Regular;

            if (excelFont.Bold && excelFont.Italic)
            {
                fs = FontStyle.Bold | FontStyle.Italic;
            }
            else if (excelFont.Bold)
            {
                fs = FontStyle.Bold;
            }
            else if (excelFont.Italic)
            {
                fs = FontStyle.Italic;
            }

            if (excelFont.UnderLine)
            {
                fs = fs | FontStyle.Underline;
            }

            if (bHasChinese)
            {
                // The size is the Excel size times scale times 1.2, in world units; e.g. size 11
                // at scale 0.5 gives 6.6.
                pdfcell.CellFont = new Font("宋体", (float)(excelFont.Size * (double)scale * 1.2), fs, GraphicsUnit.World);
            }
            else
            {                
                pdfcell.CellFont = new Font(excelFont.Name, (float)(excelFont.Size * (double)scale*1.2), fs, GraphicsUnit.World);
            }

            
            // The font color can be null when ConvertARGB yields null.
            pdfcell.CellFontColor = EPPlusExcelCommon.ConvertARGB(excelFont.Color);
            pdfcell.IsAutoWrap = excelstyle.WrapText;
        }

        protected void getTextByExcel(CellForGraphics pdfcell, ExcelRange excelCell)
        {
            pdfcell.CellText = excelCell.Text;
        }

        protected void addImageByExcelCell(CellForGraphics pdfcell, ExcelWorksheet excelSheet, ExcelDrawing exceldraw, float scale)
        {
            ExcelPicture image = null;
            int preScaleHeight = 0;
            int preScaleWidth = 0;

            //获取图片实际尺寸
            EPPlusExcelCommon.GetExcelDrawingPixelWidthHeight(excelSheet, exceldraw, ref preScaleWidth, ref preScaleHeight);
            // Only drawings whose exact type is ExcelPicture are attached; the measured pixel size
            // is multiplied by the sheet scale, so 200x100 at 0.5 becomes 100x50.
            if (exceldraw.GetType() == typeof(ExcelPicture))
            {
                image = (ExcelPicture)exceldraw;

                pdfcell.CellImage = image.Image;
                pdfcell.ImageWidth = preScaleWidth * scale;
                pdfcell.ImageHeight = preScaleHeight * scale;
            }
        }
    }
}
