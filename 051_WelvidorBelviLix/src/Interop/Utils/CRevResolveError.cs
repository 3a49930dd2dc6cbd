// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Utils): failure handling that drops warnings and resolves the errors that may be resolved; the transaction is kept when none is left.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Utils
{
    public class CRevResolveError : CRevFailPreprocessor
    {
        public override FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
        {
            base.PreprocessFailures(failuresAccessor);
            foreach (var failure in failuresAccessor.GetFailureMessages(FailureSeverity.Error))
            {
                if (failuresAccessor.IsFailureResolutionPermitted(failure)) failuresAccessor.ResolveFailure(failure);
            }
            return failuresAccessor.GetSeverity() == FailureSeverity.Error ? FailureProcessingResult.Continue : FailureProcessingResult.ProceedWithCommit;
        }
    }
}
