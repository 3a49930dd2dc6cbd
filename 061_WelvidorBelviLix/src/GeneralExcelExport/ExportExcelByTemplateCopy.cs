using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Welvidor.BelviLix.GeneralExcelExport
{
    public partial class ExportExcelByTemplate
    {
        /// <summary>
        /// Copies the whole used area of a template sheet into the target at (startRow, startCol):
        /// values, styles and merges, the template's own pictures, text placeholders replaced and
        /// picture placeholders turned into pictures. With copyRowHeight the template's row heights
        /// are set on the target rows; resetColumnWidth sets the column widths once, from the first
        /// sheet copied. startRow then points at the first row below the copy.
        /// </summary>
        private void CopySheetAndReplaceDatas(ExcelWorksheet targetSheet, ExcelWorksheet sourceSheet, Dictionary<string, string> replaceStrList, Dictionary<string, Image> replacePicList, ref int startRow, int startCol, bool copyRowHeight, ref bool resetColumnWidth)
        {
            if (sourceSheet.Dimension == null)
                return;
            int endRow = sourceSheet.Dimension.End.Row;
            int endCol = sourceSheet.Dimension.End.Column;
            if (copyRowHeight)
            {
                for (int i = 1; i <= endRow; i++)
                    targetSheet.Row(startRow + i - 1).Height = sourceSheet.Row(i).Height;
            }
            if (resetColumnWidth)
            {
                for (int j = 1; j <= endCol; j++)
                    targetSheet.Column(startCol + j - 1).Width = sourceSheet.Column(j).Width;
                resetColumnWidth = false;
            }
            CopyAndReplace(targetSheet, sourceSheet, replaceStrList, replacePicList, startRow, startCol);
            startRow += endRow;
        }

        /// <summary>
        /// Embeds a sub-sheet at (startRow, startCol) inside a block already copied: the target keeps
        /// its row heights and column widths. startRow then points below the embedded rows.
        /// </summary>
        private void CopyIntegratedSheetAndReplaceDatas(ExcelWorksheet targetSheet, ExcelWorksheet sourceSheet, Dictionary<string, string> replaceStrList, Dictionary<string, Image> replacePicList, ref int startRow, int startCol)
        {
            if (sourceSheet.Dimension == null)
                return;
            CopyAndReplace(targetSheet, sourceSheet, replaceStrList, replacePicList, startRow, startCol);
            startRow += sourceSheet.Dimension.End.Row;
        }

        private void CopyAndReplace(ExcelWorksheet targetSheet, ExcelWorksheet sourceSheet, Dictionary<string, string> replaceStrList, Dictionary<string, Image> replacePicList, int startRow, int startCol)
        {
            int endRow = sourceSheet.Dimension.End.Row;
            int endCol = sourceSheet.Dimension.End.Column;
            sourceSheet.Cells[1, 1, endRow, endCol].Copy(targetSheet.Cells[startRow, startCol]);

            for (int i = 1; i <= endRow; i++)
            {
                for (int j = 1; j <= endCol; j++)
                {
                    ExcelRange targetCell = targetSheet.Cells[startRow + i - 1, startCol + j - 1];
                    string text = targetCell.Value as string;
                    if (text == null)
                        continue;
                    // A sub-sheet marker is only a position; the embedded sheet takes its place.
                    if (text.Contains(SheetComponent.IntegratedSheetPrefix))
                    {
                        targetCell.Value = null;
                        continue;
                    }
                    if (replacePicList != null)
                    {
                        foreach (var pair in replacePicList)
                        {
                            if (pair.Value == null || text.Contains(pair.Key) == false)
                                continue;
                            text = text.Replace(pair.Key, "");
                            AddPictureInCell(sourceSheet, i, j, pair.Value, startRow + i - 1, startCol + j - 1);
                        }
                    }
                    if (replaceStrList != null)
                    {
                        foreach (var pair in replaceStrList)
                        {
                            if (text.Contains(pair.Key))
                                text = text.Replace(pair.Key, pair.Value ?? "");
                        }
                    }
                    targetCell.Value = text;
                }
            }

            // The template's own pictures keep their place relative to the copied block.
            foreach (ExcelDrawing drawing in sourceSheet.Drawings)
            {
                ExcelPicture picture = drawing as ExcelPicture;
                if (picture == null || picture.Image == null)
                    continue;
                int width = 0, height = 0;
                EPPlusExcelCommon.GetExcelDrawingPixelWidthHeight(sourceSheet, picture, ref width, ref height);
                m_imageDatas.Add(new ImageData
                {
                    image = picture.Image,
                    RowPos = startRow - 1 + picture.From.Row,
                    ColPos = startCol - 1 + picture.From.Column,
                    Scale = width > 0 ? 100.0 * width / picture.Image.Width : 100
                });
            }
        }

        /// <summary>
        /// Queues a picture for the cell (or its merged area) of the template at (row, col), scaled
        /// to fit inside it and never enlarged.
        /// </summary>
        private void AddPictureInCell(ExcelWorksheet sourceSheet, int row, int col, Image image, int targetRow, int targetCol)
        {
            int rowFirst = row, rowLast = row, colFirst = col, colLast = col;
            EPPlusExcelCommon.GetMergedCells(sourceSheet, row, col, ref rowFirst, ref rowLast, ref colFirst, ref colLast);
            double width = 0, height = 0;
            for (int j = colFirst; j <= colLast; j++)
                width += EPPlusExcelCommon.GetColumnPixelWidth(sourceSheet, j);
            for (int i = rowFirst; i <= rowLast; i++)
                height += EPPlusExcelCommon.GetRowPixelHeight(sourceSheet, i);
            double scale = Math.Min(1.0, Math.Min(width / image.Width, height / image.Height));
            m_imageDatas.Add(new ImageData
            {
                image = image,
                RowPos = targetRow - 1 - (row - rowFirst),
                ColPos = targetCol - 1 - (col - colFirst),
                Scale = scale * 100
            });
        }
    }
}
