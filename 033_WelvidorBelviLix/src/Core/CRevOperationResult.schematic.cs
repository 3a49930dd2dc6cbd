using Welvidor.BelviLix.Interop.Utils;

namespace Welvidor.BelviLix
{
    public partial class CRevOperationResult
    {
        /// <summary>Adds a message whose code is one of the common texts' ids.</summary>
        public CRevResultMessage addResultMessage(string message, CommonTxtId code, CRevResultMessage.ResultType type, object reference)
            => addResultMessage(message, (int)code, type, reference);
    }
}
