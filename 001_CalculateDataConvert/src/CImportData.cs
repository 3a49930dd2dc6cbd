using System.Runtime.InteropServices;

namespace CalculateDataConvert
{
    /// <summary>
    /// Managed replacement of the native analysis import block that AnalysisSapData owns: the
    /// same 16 bytes, which the managed analysis (AnalysisExchange.InnerExecuteCalulation) does
    /// not need to read.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct CImportData
    {
        private long m_first;
        private long m_second;
    }
}
