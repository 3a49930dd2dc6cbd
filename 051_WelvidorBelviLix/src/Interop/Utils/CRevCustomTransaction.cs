// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Utils): a transaction whose failures go through the given handling.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Utils
{
    public class CRevCustomTransaction : Transaction
    {
        public CRevCustomTransaction(IFailuresPreprocessor preprocessor, Document document, string name)
            : base(document, name)
        {
            SetFailureHandlingOptions(GetFailureHandlingOptions().SetFailuresPreprocessor(preprocessor));
        }
    }
}
