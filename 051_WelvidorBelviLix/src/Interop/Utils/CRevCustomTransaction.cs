// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Utils): a transaction whose failures go through the given handling.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Utils
{
    public class CRevCustomTransaction : Transaction, IFailuresPreprocessor
    {
        private readonly IFailuresPreprocessor m_preprocessor;

        public CRevCustomTransaction(IFailuresPreprocessor preprocessor, Document document, string name)
            : base(document, name)
        {
            m_preprocessor = preprocessor;
            SetFailureHandlingOptions(GetFailureHandlingOptions().SetFailuresPreprocessor(this));
        }

        /// <summary>When set, the warnings left after the given handling are dropped, so none is shown.</summary>
        public bool silentMode { get; set; }

        /// <summary>When set, errors left after the given handling roll the transaction back without being shown.</summary>
        public bool hideUnignorableErrors { get; set; }

        public FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
        {
            FailureProcessingResult result = m_preprocessor?.PreprocessFailures(failuresAccessor) ?? FailureProcessingResult.Continue;
            if (result != FailureProcessingResult.Continue)
                return result;
            if (silentMode)
                failuresAccessor.DeleteAllWarnings();
            if (hideUnignorableErrors && failuresAccessor.GetFailureMessages(FailureSeverity.Error).Count > 0)
                return FailureProcessingResult.ProceedWithRollBack;
            return FailureProcessingResult.Continue;
        }
    }
}
