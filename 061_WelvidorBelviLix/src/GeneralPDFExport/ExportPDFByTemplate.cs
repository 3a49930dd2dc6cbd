/*
 * Turns an Excel template filled with sheet component data into a PDF file. SaveAs has
 * ExportExcelByTemplate build an in-memory ExcelPackage, and PdfConvertByPdfSharp then renders
 * that package onto A4 pages of a PdfSharp document, which is saved to the given path. An optional
 * progress manager gets 30 percent of the progress for the Excel step and 70 percent for the PDF
 * step. Expected failures come back as RetError values and exceptions are rethrown, with the
 * progress window closed on every exit. SetProgress and SetImageTop take effect only if called
 * before SaveAs.
 */
using System;
using System.Text;
using OfficeOpenXml;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using Welvidor.BelviLix.GeneralExcelExport;
using System.IO;

using Welvidor.BelviLix;

using Welvidor.BelviLix.GeneralGraphicsExport;

namespace Welvidor.BelviLix.GeneralPDFExport
{
    public class ExportPDFByTemplate
    {
        /// <summary>
        /// The values not given explicitly continue from OK, so NoExcelTemplate is 2,
        /// NoComponentData 3 and CannotOverwritePdf 4.
        /// </summary>
        public enum RetError {
            Unknow = -1,
            OK = 1,
            NoExcelTemplate,
            NoComponentData,
            CannotOverwritePdf
        }

        /// <summary>
        /// No progress manager is set here, so SaveAs reports no progress unless SetProgress is
        /// called first.
        /// </summary>
        public ExportPDFByTemplate(string excelTemplate, SheetComponent sheetComponentData)
        {
            m_bImageTop = false;
            m_excelTemplate = excelTemplate;
            m_sheetComponentData = sheetComponentData;
            m_bImageTop = false;
        }

        public RetError SaveAs(string filePath)
        {
            ExportExcelByTemplate ee = null;
            PdfDocument outputDDocument = null;

            ExportExcelByTemplate.RetError retError2;
            PdfConvertByPdfSharp excelToPdf = null;


            if (m_ProgressManager != null)
                m_ProgressManager.ProgressStart();

            try
            {
                ee = new ExportExcelByTemplate(m_excelTemplate, m_sheetComponentData);
                int totalStep = 100;
                int buildExcelStep = 30;
                int buildPDFStep = totalStep - buildExcelStep;

                // The Excel step gets 30 / 100 = 0.3 of the progress range, and the PDF step gets
                // the remaining 0.7.
                if (m_ProgressManager != null)
                    ee.SetProgressManager(m_ProgressManager, (double)buildExcelStep / (double)totalStep);
                ExcelPackage package = null;
                retError2 = ee.CreateInnerExcel("Tempsheet", ref package);
                if (retError2 != ExportExcelByTemplate.RetError.OK)
                {
                    // 進捗管理用ウィンドウを消す
                    if (m_ProgressManager != null)
                        m_ProgressManager.ProgressClose();
                    // Excel errors other than a missing template or missing component data are all
                    // reported as Unknow.
                    if (retError2 == ExportExcelByTemplate.RetError.NoExcelTemplate) return RetError.NoExcelTemplate;
                    if (retError2 == ExportExcelByTemplate.RetError.NoComponentData) return RetError.NoComponentData;
                    return RetError.Unknow;
                }

                {
                    //
                    // 上書きをチェック
                    if (File.Exists(filePath))
                    {
                        try
                        {
                            File.Delete(filePath);
                        }
                        catch (System.Exception)
                        {
                            // 進捗管理用ウィンドウを消す
                            if (m_ProgressManager != null)
                                m_ProgressManager.ProgressClose();
                            // Any failure to delete the existing file is reported as
                            // CannotOverwritePdf, and no PDF work is done.
                            return RetError.CannotOverwritePdf;
                        }
                    }
                }
                // Called before the PdfSharp document is created, so it is in place before the
                // conversion draws any text.
                SystemFontResolver.Install();
                outputDDocument = new PdfDocument();
                // The converter fills outputDDocument from the package built above, using A4 as
                // the page size.
                excelToPdf = new PdfConvertByPdfSharp(package, outputDDocument, PageSize.A4);
                excelToPdf.SetImageTop(m_bImageTop);

                if (m_ProgressManager != null)
                    excelToPdf.SetProgressManager(m_ProgressManager, (double)buildPDFStep / (double)totalStep);

                excelToPdf.Convert();
                // The document is saved before it is closed; an exception from either goes to the
                // catch below.
                outputDDocument.Save(filePath);
                outputDDocument.Close();
            }
            catch (Exception exErr)
            {
                // 進捗管理用ウィンドウを消す
                if (m_ProgressManager != null)
                    m_ProgressManager.ProgressClose();
                throw exErr;
            }

            // 進捗管理用ウィンドウを消す
            if (m_ProgressManager != null)
                m_ProgressManager.ProgressClose();

            return RetError.OK;
        }

        // 進捗管理
        public void SetProgress(IProgress progressOP)
        {
            // Each call replaces the earlier manager with a new one that wraps the given
            // IProgress.
            m_ProgressManager = new ProgressManager(progressOP);
        }

        // 躯体を最上部に
        public void SetImageTop(bool bImageTop)
        {
            // Stored here and passed to the converter in SaveAs through SetImageTop.
            m_bImageTop = bImageTop;
        }

        private string m_excelTemplate;
        private SheetComponent m_sheetComponentData;



        private ProgressManager m_ProgressManager;     // 途中経過表示

        private bool m_bImageTop;

    }
}
