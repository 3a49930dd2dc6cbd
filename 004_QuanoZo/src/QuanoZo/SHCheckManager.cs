/*
 * Holds the data a support-check report is filled with and writes that report as a Word document.
 * Fill opens the main template from a folder chosen by design code and replaces its text. SaveAs
 * then stores the open document as an intermediate SHReport_ file, reopens it, swaps in the
 * pictures and saves to the caller's path. The SHExportReportLogic calls pass no document between
 * them, so each works on the one opened last, and SaveAs relies on Fill having run first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZalveZo;
using BrabeRex;

namespace QuanoZo
{
    public partial class SHCheckManager
    {
        private CalculationModel m_calModel;
        private CalculationResult m_calResult;
        public SHCheckManager(CalculationModel calModel, CalculationResult calResult)
        {
            Reset(calModel, calResult);
        }
    }

    /// <summary>
    /// Fill passes ReplaceStrList to ChangeTextForAll and SaveAs passes ReplacePicList to
    /// ChangePictureBytesForAll; either may be null, and that step is then skipped.
    /// </summary>
    class SHOutPut
    {
        public Dictionary<string, string> ReplaceStrList;
        public Dictionary<string, List<byte>> ReplacePicList;
    }

    class MEPOutPut
    {
        public Dictionary<string, string> ReplaceStrList;
    }

    class ElementOutPut
    {
        public MemberType ElementType;
        public Dictionary<string, string> ReplaceStrList;
        public Dictionary<string, string> ReplaceForceList;
    }

    class SHOutputDoc : IDisposable
    {
        SHCheckStandard m_eCode;
        
        SHOutPut m_shOutputData;

        /// <summary>The report of one support's check, written from the templates of the given design code.</summary>
        public SHOutputDoc(SHCheckStandard eCode, SHOutPut shOutputData)
        {
            m_eCode = eCode;
            m_shOutputData = shOutputData;
        }

        /// <summary>
        /// Opens the design code's main report template and replaces its placeholders with the
        /// report's texts. False when the template cannot be opened.
        /// </summary>
        public bool Fill()
        {
            // A failed open returns at once, so no text is replaced.
            if (!SHExportReportLogic.OpenTemplateFileNoDoc(ConstructCheckTempFileByKey(SHDocTempfileParam.Tempfile_Main)))
                return false;
            // A null text list still counts as success, and the opened template stays as it was.
            if (m_shOutputData.ReplaceStrList != null)
                SHExportReportLogic.ChangeTextForAll(m_shOutputData.ReplaceStrList);
            return true;
        }

        /// <summary>
        /// The screen's resolution in dots per inch, which pictures are sized by: the average of
        /// its horizontal and vertical resolution, as Module1.GetScreenDpi reads them from the
        /// Windows API, here through System.Drawing so that it is had on every platform.
        /// </summary>
        public static double GetDPI()
        {
            // A Graphics for a zero window handle belongs to the desktop, and using disposes it
            // once both values are read.
            using (var g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
                return (g.DpiX + g.DpiY) * 0.5;
        }

        private String ConstructCheckTempFileByKey(String strKey)
        {
            String strCodeTempfile;

            // Both GB 50017 editions and the AllowStress check share the GB_50017 folder; 03S402
            // and 18R4172 each have their own, and any other code gets an empty path.
            switch (m_eCode)
            {
                case SHCheckStandard.Check_GB50017_2003:
                    strCodeTempfile = ConstructCheckTempFileByKeyGB(strKey);
                    break;
                case SHCheckStandard.Check_03S402:
                    strCodeTempfile = ConstructCheckTempFileByKeyS402(strKey);
                    break;
                case SHCheckStandard.Check_AllowStress:
                    strCodeTempfile = ConstructCheckTempFileByKeyGB(strKey);
                    break;
                case SHCheckStandard.Check_GB50017_2017:
                    strCodeTempfile = ConstructCheckTempFileByKeyGB(strKey);
                    break;
                case SHCheckStandard.Check_18R4172:
                    strCodeTempfile = ConstructCheckTempFileByKeyR4172(strKey);
                    break;
                default:
                    strCodeTempfile = "";
                    break;
            }
            return strCodeTempfile;
        }
        private String ConstructCheckTempFileByKeyGB(String strKey)
        {
            String strCheckTempfile;

            strCheckTempfile = null;
            // No separator is added after SHConfigurationsPath, so it must end with one; key K
            // gives <config>Stress\CHN\Doc\GB_50017\K.docx.
            strCheckTempfile = SHCommonSettings.SHConfigurationsPath + "Stress\\CHN" + "\\Doc" +
                "\\GB_50017\\" + strKey + ".docx";

            return strCheckTempfile;
        }
        private String ConstructCheckTempFileByKeyS402(String strKey)
        {
            String strCheckTempfile;

            strCheckTempfile = null;
            strCheckTempfile = SHCommonSettings.SHConfigurationsPath + "Stress\\CHN" + "\\Doc" +
                "\\03S402\\" + strKey + ".docx";

            return strCheckTempfile;
        }

        private String ConstructCheckTempFileByKeyR4172(String strKey)
        {
            String strCheckTempfile;

            strCheckTempfile = null;
            strCheckTempfile = SHCommonSettings.SHConfigurationsPath + "Stress\\CHN" + "\\Doc" +
                "\\18R4172\\" + strKey + ".docx";

            return strCheckTempfile;
        }


        private String ConstructTempFileByKey(String strKey)
        {
            String strTempfile;

            strTempfile = null;
            // This path has no design-code folder, so every code writes the same
            // Doc\SHReport_<key>.docx intermediate file.
            strTempfile = SHCommonSettings.SHConfigurationsPath + "Stress\\CHN" + "\\Doc" + "\\SHReport_" + strKey + ".docx";

            return strTempfile;
        }

        /// <summary>
        /// Save output file
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool SaveAs(string filePath)
        {

            string TempFilePath = null;
            TempFilePath = ConstructTempFileByKey(SHDocTempfileParam.Tempfile_Main);
            // Any copy left by an earlier report is removed before the save below.
            if (File.Exists(TempFilePath))
            {
                File.Delete(TempFilePath);
            }
            // The filled document is stored and reopened, so the picture swap works on that copy;
            // only the final save's result reaches the caller.
            SHExportReportLogic.SaveDocumentToPathNoDoc(TempFilePath);
            SHExportReportLogic.OpenTemplateFileNoDoc(TempFilePath);


            Dictionary<string, List<byte>> ReplacePicList;
            ReplacePicList = m_shOutputData.ReplacePicList;
            if (ReplacePicList != null)
            {
                SHExportReportLogic.ChangePictureBytesForAll(ReplacePicList);
            }

            bool bRet = SHExportReportLogic.SaveDocumentToPathNoDoc(filePath);
            return bRet;

        }




        #region IDisposable Members

        /// <summary>
        /// No resources are held, so disposing does nothing besides suppressing finalization.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
