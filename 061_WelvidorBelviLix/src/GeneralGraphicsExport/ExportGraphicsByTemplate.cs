/*
 * Renders a template-driven export onto System.Drawing surfaces page by page. Initilize builds the
 * workbook in memory through ExportExcelByTemplate in a sheet named "Tempsheet" and hands it to
 * ConvertByGraphics with a fixed 595 by 842 size. Render, GetPageCount and IsInitlized forward to
 * that converter and return false or 0 until it exists. SetProgress and SetImageTop must be called
 * before Initilize, because their values are passed to the builder and the converter there.
 */
using System;
using System.Drawing;
using PdfSharp.Drawing;
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using OfficeOpenXml.Table;
using OfficeOpenXml.Drawing.Chart;
using OfficeOpenXml.Style;

namespace Welvidor.BelviLix.GeneralGraphicsExport
{
    public class ExportGraphicsByTemplate
    {
        public enum RetError : int
        {
            Unknow = -1,  // unknow error
            OK = 1,
            NoExcelTemplate = 2,
            NoComponentData = 3,
            CannotOverwriteExcel = 4
        }

        public ExportGraphicsByTemplate(string excelTemplate, GeneralExcelExport.SheetComponent sheetComponentData)
        {
            m_bImageTop = false;
            m_excelTemplate = excelTemplate;
            m_sheetComponentData = sheetComponentData;
            m_bImageTop = false;
        }

        /// <summary>
        /// Progress is started here and is closed here only on failure; on success it stays open
        /// for Render to close. The builder gets 0.3 of the range and the conversion gets 0.7.
        /// Build errors other than a missing template or missing data are reported as Unknow, and
        /// exceptions are rethrown after progress is closed.
        /// </summary>
        public RetError Initilize()
        {
            if (m_ProgressManager != null)
                m_ProgressManager.ProgressStart();

            try
            {   
                GeneralExcelExport.ExportExcelByTemplate excelOp = new GeneralExcelExport.ExportExcelByTemplate(m_excelTemplate, m_sheetComponentData);
                double exportXLSRatio = 0.3;
                double graphicsConvertRatio = 0.7;
                if (m_ProgressManager != null)
                    excelOp.SetProgressManager(m_ProgressManager, exportXLSRatio);
                ExcelPackage excelPackage = null;
                GeneralExcelExport.ExportExcelByTemplate.RetError retError = excelOp.CreateInnerExcel("Tempsheet", ref excelPackage);
                if (retError != GeneralExcelExport.ExportExcelByTemplate.RetError.OK)
                {
                    if (m_ProgressManager != null)
                        m_ProgressManager.ProgressClose();
                    if(retError == GeneralExcelExport.ExportExcelByTemplate.RetError.NoExcelTemplate)
                        return RetError.NoExcelTemplate;
                    else if(retError == GeneralExcelExport.ExportExcelByTemplate.RetError.NoComponentData)
                        return RetError.NoComponentData;
                    return RetError.Unknow;
                }
                Size size = new Size(595, 842);
                GraphicsConvert = new ConvertByGraphics(excelPackage, size);
                GraphicsConvert.SetImageTop(m_bImageTop);
                if (m_ProgressManager != null)
                    GraphicsConvert.SetProgressManager(m_ProgressManager, graphicsConvertRatio);
                GraphicsConvert.Initilize();
            }
            catch (Exception e)
            {
                if (m_ProgressManager != null)
                    m_ProgressManager.ProgressClose();
                throw e;
            }
            return RetError.OK;
        }

        /// <summary>
        /// Progress closes once pageNo reaches or passes the page count, so with 3 pages, rendering
        /// page 3 closes it. The converter's result is returned either way.
        /// </summary>
        public bool Render(Graphics gfx, int pageNo)
        {
            if(GraphicsConvert != null)
            {
                bool bRet = GraphicsConvert.Render(gfx, pageNo);
                if(pageNo >= GetPageCount())
                {
                    if (m_ProgressManager != null)
                        m_ProgressManager.ProgressClose();
                }
                return bRet;
            }
            else 
                return false;
        }

        public void SetProgress(IProgress progressOP)
        {
            m_ProgressManager = new ProgressManager(progressOP);
        }

        public int GetPageCount()
        {
            if (GraphicsConvert != null)
                return GraphicsConvert.GetPageCount();
            else
                return 0;
        }

        public bool IsInitlized()
        {
            if (GraphicsConvert != null)
                return GraphicsConvert.IsInitlized();
            else
                return false;
        }

        /// <summary>
        /// Only stored here; it reaches the converter during Initilize, so later calls do not
        /// affect a converter that already exists.
        /// </summary>
        public void SetImageTop(bool bImageTop)
        {
            m_bImageTop = bImageTop;
        }
        private ConvertByGraphics GraphicsConvert;

        private string m_excelTemplate;
        private GeneralExcelExport.SheetComponent m_sheetComponentData;
        private ProgressManager m_ProgressManager;
        private bool m_bImageTop;
    }
}
