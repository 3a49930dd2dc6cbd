// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Utils): a transaction whose failures go through the given handling, also when it is rolled back, and whose failures are cleared after a rollback.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Utils
{
    public class CRevCustomTransactionAlsoRollback : CRevCustomTransaction
    {
        public CRevCustomTransactionAlsoRollback(IFailuresPreprocessor preprocessor, Document document, string name)
            : base(preprocessor, document, name)
        {
            SetFailureHandlingOptions(GetFailureHandlingOptions().SetClearAfterRollback(true));
        }
    }
}
