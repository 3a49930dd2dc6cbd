using System;
using System.Collections.Generic;
using System.IO;
using libxl;
using BrabeRex;

namespace QuanoZo
{
    partial class SHOutputExcel
    {
        private Dictionary<IntPtr, Format> m_formatList;

        /// <summary>
        /// Opens the report template that the output config names (FileConfig, in the
        /// manufacturer's folder of the stress configurations) as the source book, and starts an
        /// empty destination book.
        /// </summary>
        private void Init(string manufacturerCode)
        {
            m_srcBook = new BinBook();
            string template = Path.Combine(SHCommonSettings.SHConfigurationsPath, "Stress", manufacturerCode ?? "", m_stressOutputConfig?.FileConfig ?? "");
            if (File.Exists(template))
                m_srcBook.load(template);
            m_dstBook = new BinBook();
            m_dstSheets = new Dictionary<int, Sheet>();
            m_currentRows = new Dictionary<int, int>();
        }
    }
}
