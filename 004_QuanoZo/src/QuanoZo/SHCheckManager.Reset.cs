using BrabeRex;

namespace QuanoZo
{
    public partial class SHCheckManager
    {
        /// <summary>Points the manager at another calculation's model and results.</summary>
        public void Reset(CalculationModel calModel, CalculationResult calResult)
        {
            m_calModel = calModel;
            m_calResult = calResult;
        }
    }

    /// <summary>Keys of the report's Word templates (SHReport_&lt;key&gt;.docx).</summary>
    static class SHDocTempfileParam
    {
        public const string Tempfile_Main = "Main";
    }
}
