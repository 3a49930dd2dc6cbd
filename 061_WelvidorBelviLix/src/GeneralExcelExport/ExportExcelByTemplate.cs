/*
 * Builds a single-sheet workbook from a template workbook and a tree of SheetComponent nodes, and
 * can save it to disk. CreateInnerExcel indexes the template's sheets by name, creates a new
 * package with one target sheet, and runs InsertTexts before InsertImages, because InsertImages
 * reads the image list that InsertTexts creates. TraverseComponentData walks the tree depth first
 * and stacks the blocks through a shared startRow. Sub-sheets marked inside a parent block are
 * placed at the marker instead of below the block. Each use of m_ProgressManager is guarded by a
 * null check, so progress reporting is optional.
 */
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using OfficeOpenXml.Table;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;

namespace Welvidor.BelviLix.GeneralExcelExport
{
    public partial class ExportExcelByTemplate
    {
        public enum RetError : int
        {
            OK = 1,
            NoExcelTemplate = 2,
            NoComponentData = 3,
            CannotOverwriteExcel = 4
        }

        public ExportExcelByTemplate(string excelTemplate, GeneralExcelExport.SheetComponent sheetComponentData)
        {
            m_excelTemplate = excelTemplate;
            m_sheetComponentData = sheetComponentData;
            m_ratio = 1;
        }

        /// <summary>
        /// Progress is closed on every exit path. An existing file at filePath is deleted first,
        /// and if that delete throws, CannotOverwriteExcel is returned instead of the exception.
        /// Error codes from CreateInnerExcel are returned unchanged, and any other exception is
        /// rethrown after progress is closed.
        /// </summary>
        public RetError SaveAs(string filePath, string sheetName)
        {
            if (m_ProgressManager != null)
                m_ProgressManager.ProgressStart();

            try
            {
                ExcelPackage excelPackage = null;
                RetError retError = CreateInnerExcel(sheetName, ref excelPackage);
                if(retError != RetError.OK)
                {
                    if (m_ProgressManager != null)
                        m_ProgressManager.ProgressClose();
                    return retError;
                }
                if (File.Exists(filePath))
                {
                    try
                    {
                        File.Delete(filePath);
                    }
                    catch(Exception)
                    {
                        if (m_ProgressManager != null)
                            m_ProgressManager.ProgressClose();
                        return RetError.CannotOverwriteExcel;
                    }
                }
                excelPackage.SaveAs(new FileInfo(filePath));
            }
            catch(Exception ec)
            {
                if (m_ProgressManager != null)
                    m_ProgressManager.ProgressClose();
                throw ec;
            }
            if (m_ProgressManager != null)
                m_ProgressManager.ProgressClose();
            return RetError.OK;
        }

        /// <summary>
        /// Wraps the caller's IProgress in a new manager and leaves m_ratio as it is, which is 1 by
        /// default.
        /// </summary>
        public void SetProgress(IProgress progressOP)
        {
            m_ProgressManager = new ProgressManager(progressOP);
        }

        /// <summary>
        /// A missing template file is reported before missing component data. If two template
        /// sheets share a name, the first one is kept. The package goes back through the ref
        /// parameter and is not saved here, so the caller decides whether to write it or use it in
        /// memory.
        /// </summary>
        internal RetError CreateInnerExcel(string sheetName, ref ExcelPackage excelPackage)
        {
            if (File.Exists(m_excelTemplate) == false)
                return RetError.NoExcelTemplate;
            if (m_sheetComponentData == null)
                return RetError.NoComponentData;
            ExcelPackage excelPackageTemplate = new ExcelPackage(new FileInfo(m_excelTemplate));
            m_sourceSheets = new Dictionary<string, ExcelWorksheet>();
            foreach (var worksheet in excelPackageTemplate.Workbook.Worksheets)
            {
                if (m_sourceSheets.ContainsKey(worksheet.Name) == false)
                    m_sourceSheets.Add(worksheet.Name, worksheet);
            }

            excelPackage = new ExcelPackage();
            m_targetSheet = excelPackage.Workbook.Worksheets.Add(sheetName);
            InsertTexts();
            InsertImages();
            return RetError.OK;
        }

        /// <summary>
        /// Lets an outer export share its manager, with ratio as this export's share of the range.
        /// With ratio 0.3, texts get 0.3 × 0.4 = 0.12 of the whole and images get 0.3 × 0.6 = 0.18.
        /// </summary>
        internal void SetProgressManager(ProgressManager progressManager, double ratio)
        {
            m_ProgressManager = progressManager;
            m_ratio = ratio;
        }

        /// <summary>
        /// Sizes the range by every non-null node in the tree. The image list is recreated here, so
        /// this must run before InsertImages. startRow starts at row 1, and both startRow and
        /// resetColumnWidth are shared by reference across the traversal.
        /// </summary>
        private void InsertTexts()
        {
            if (m_ProgressManager != null)
            {
                int count = 0;
                GetComponentDataCount(m_sheetComponentData, ref count);
                m_ProgressManager.ProgressSeparateNewRange(count , m_ratio * ProgressTextsRatio);
            }
            m_imageDatas = new List<ImageData>();
            int startRow = 1;
            bool resetColumnWidth = true;
            TraverseComponentData(m_sheetComponentData, ref startRow, ref resetColumnWidth);
        }
        /// <summary>
        /// SetPosition takes a row, a row pixel offset, a column and a column pixel offset, so both
        /// offsets here are 1 pixel. SetSize takes a whole percentage, so a Scale of 75.9 becomes
        /// 75.
        /// </summary>
        private void InsertImages()
        {
            if (m_ProgressManager != null)
            {
                int count = 0;
                if (m_imageDatas != null)
                    count = m_imageDatas.Count;
                m_ProgressManager.ProgressSeparateNewRange(count, m_ratio * ProgressImagesRatio);
            }
            ImageData imageData = null;
            ExcelPicture excelPicture = null;
            int colPos = 1;
            for (int i = 0; i < m_imageDatas.Count; i++)
            {
                imageData = m_imageDatas[i];
                excelPicture = m_targetSheet.Drawings.AddPicture("ImageTemp" + i, imageData.image);
                excelPicture.SetPosition(imageData.RowPos, colPos, imageData.ColPos, colPos);
                excelPicture.SetSize((int)imageData.Scale);
                // EPPlus 4.5 places the picture's end anchor only on save; the PDF and graphics
                // exports read the unsaved workbook, so it is placed here.
                excelPicture.AdjustPositionAndSize();
                if (m_ProgressManager != null)
                    m_ProgressManager.ProgressIncrement();
            }
        }
 
        /// <summary>
        /// Each visited node counts one progress step. If the node's sheet exists in the template,
        /// that sheet is copied at startRow and scanned for markers. Each marker pulls the matching
        /// sub-components into the parent block, and their names are skipped in the later recursion
        /// so they are not emitted twice. A node with a blank or unknown sheet name adds nothing
        /// itself, but its children are still visited.
        /// </summary>
        private void TraverseComponentData(GeneralExcelExport.SheetComponent sheetComponentData, ref int startRow, ref bool resetColumnWidth)
        {
            if (sheetComponentData == null)
                return;

            if (m_ProgressManager != null)
                m_ProgressManager.ProgressIncrement();

            List<string> subSheetNames = new List<string>();
            if (string.IsNullOrWhiteSpace(sheetComponentData.SheetName) == false 
                && m_sourceSheets.ContainsKey(sheetComponentData.SheetName))
            {
                // Sub-sheets are positioned from where the parent block began, while startRow
                // itself goes by ref into the copy.
                int startRowTemp = startRow;
                ExcelWorksheet sourceSheet = m_sourceSheets[sheetComponentData.SheetName];
                CopySheetAndReplaceDatas(m_targetSheet, sourceSheet, sheetComponentData.ReplaceStrList, sheetComponentData.ReplacePicList, ref startRow, 1, true, ref resetColumnWidth);

                Dictionary<string, KeyValuePair<int,int>> integratedSheetNames = GetIntegratedSheetNames(sourceSheet);
                if (integratedSheetNames != null && integratedSheetNames.Count > 0)
                {
                    foreach (var pair in integratedSheetNames)
                    {
                        string subSheetName = pair.Key;
                        subSheetNames.Add(subSheetName);
                        int subStartRow = startRowTemp;
                        KeyValuePair<int, int> rowColToRepalce = pair.Value;
                        // A parent block starting at row 10 with a marker at row 3, column 5 gives
                        // subToRow 12 and subToCol 5.
                        int subToRow = subStartRow + rowColToRepalce.Key - 1;
                        int subToCol = rowColToRepalce.Value;
                        ExcelWorksheet subSourceSheet = m_sourceSheets[subSheetName];
                        if (sheetComponentData.SubSheetComponents != null)
                        foreach (var subSheetComponentData in sheetComponentData.SubSheetComponents)
                        {
                            if (subSheetComponentData.SheetName != subSheetName)
                                continue;
                            CopyIntegratedSheetAndReplaceDatas(m_targetSheet, subSourceSheet, subSheetComponentData.ReplaceStrList, subSheetComponentData.ReplacePicList, ref subToRow, subToCol);
                        }
                        // startRow keeps the larger of the rows left by the parent copy and by
                        // this sub-sheet, so the next block lands below both.
                        if (subToRow > startRow)
                            startRow = subToRow;
                    }
                }

            }

            if (sheetComponentData.SubSheetComponents != null)
            {
                foreach (var subComponent in sheetComponentData.SubSheetComponents)
                {
                    if (subSheetNames.Contains(subComponent.SheetName))
                        continue;
                    TraverseComponentData(subComponent, ref startRow, ref resetColumnWidth);
                }
            }
        }

        /// <summary>
        /// Counts the root and all its descendants. A root with two children, one of which has a
        /// child, gives 4.
        /// </summary>
        private void GetComponentDataCount(GeneralExcelExport.SheetComponent sheetComponentData, ref int Count)
        {
            if (sheetComponentData == null)
                return;
            Count++;
            if (sheetComponentData.SubSheetComponents != null)
            {
                foreach (var subComponent in sheetComponentData.SubSheetComponents)
                {
                    GetComponentDataCount(subComponent, ref Count);
                }
            }
        }
        /// <summary>
        /// Scans the used range for cell text containing IntegratedSheetPrefix. The text after its
        /// first occurrence is the sub-sheet name, and it maps to that cell's row and column.
        /// Dictionary.Add throws on a duplicate key, so a name may be marked only once per sheet. A
        /// null sheet returns null, and a sheet with no markers returns an empty dictionary.
        /// </summary>
        private Dictionary<string, KeyValuePair<int,int>> GetIntegratedSheetNames(ExcelWorksheet excelSheet)
        {
            Dictionary<string, KeyValuePair<int, int>> subSheetNameDict = new Dictionary<string, KeyValuePair<int, int>>();
            if (excelSheet == null)
                return null;
            var startRow = excelSheet.Dimension.Start.Row;
            var startCol = excelSheet.Dimension.Start.Column;
            var endRow = excelSheet.Dimension.End.Row;
            var endCol = excelSheet.Dimension.End.Column;
            ExcelRange excelRange = null;
            string txt = null;
            for (int i = startRow; i <= endRow; i++)
            {
                for (int j = startCol; j <= endCol; j++)
                {
                    excelRange = excelSheet.Cells[i, j];
                    if (excelRange.Value == null)
                        continue;
                    txt = excelRange.Value.ToString();
                    int prefixIndex = txt.IndexOf(GeneralExcelExport.SheetComponent.IntegratedSheetPrefix);
                    if(prefixIndex >= 0)
                    {
                        string subSheetName = txt.Substring(prefixIndex + GeneralExcelExport.SheetComponent.IntegratedSheetPrefix.Length);
                        KeyValuePair<int,int> rowColpair = new KeyValuePair<int, int>(i, j);
                        subSheetNameDict.Add(subSheetName, rowColpair);
                    }
                }
            }
            return subSheetNameDict;
        }
        private double m_ratio = 1.0;
        private string m_excelTemplate;
        private GeneralExcelExport.SheetComponent m_sheetComponentData;
        private Dictionary<string, ExcelWorksheet> m_sourceSheets;
        private ExcelWorksheet m_targetSheet;
        private List<ImageData> m_imageDatas;
        private ProgressManager m_ProgressManager;

        /// <summary>
        /// The weights sum to 1.0 and split this export's share 40 to 60 between texts and images.
        /// </summary>
        private double ProgressTextsRatio = 0.4;
        private double ProgressImagesRatio = 0.6;
    }
}
