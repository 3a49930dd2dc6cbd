// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Utils): handles the failures of a transaction: warnings are dropped, errors go on to Revit's own handling.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Utils
{
    public class CRevFailPreprocessor : IFailuresPreprocessor
    {
        public virtual FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
        {
            failuresAccessor.DeleteAllWarnings();
            return FailureProcessingResult.Continue;
        }
    }
}
