/*
 * Sets up the Excel report writer with the report-wide, MEP and per-element output data and the
 * output config. It also creates an empty format cache and column-width map and reads the screen
 * DPI before calling Init with the manufacturer code. Init runs before m_progresspf is assigned,
 * so anything Init calls sees no progress reporter.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using libxl;
using BrabeRex;

using ZalveZo;


namespace QuanoZo
{
    partial class SHOutputExcel
    {

        private XMLStressOutput m_stressOutputConfig = null;
        private Book m_srcBook = null;
        private Book m_dstBook = null;
        private Dictionary<int, Sheet> m_dstSheets = null;
        private Dictionary<int, int> m_currentRows = null;
        private Dictionary<int, double> m_dstColWidths = null;
        private SHOutPut m_shOutputData;
        private Dictionary<int, MEPOutPut> m_mepOutputDatas;
        private Dictionary<int, ElementOutPut> m_eleOutputDatas = null;
        private double DPI;
        private IProgressBase m_progresspf;
        public SHOutputExcel(SHOutPut shOutputData,Dictionary<int, MEPOutPut> mepOutputDatas, Dictionary<int, ElementOutPut> eleOutputDatas, XMLStressOutput stressOutput, String manufacturerCode, IProgressBase progresspf)
        {
            m_stressOutputConfig = stressOutput;

            m_formatList = new Dictionary<IntPtr, Format>();

            
            m_shOutputData = shOutputData;
            m_mepOutputDatas = mepOutputDatas;
            m_eleOutputDatas = eleOutputDatas;

            m_dstColWidths = new Dictionary<int, double>();
            DPI = SHOutputDoc.GetDPI();
            Init(manufacturerCode);
            m_progresspf = progresspf;
        }
    }
}
