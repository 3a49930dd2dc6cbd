using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The messages of an operation, in the order they were added, and the number of its parts.
    /// </summary>
    public partial class CRevOperationResult : List<CRevResultMessage>
    {
        public enum OperationResultCode
        {
            OK,
            Warning,
            Error,
            FAIL = Error,
        }

        /// <summary>How many parts (elements, items) the operation handled.</summary>
        public int totalOperationCount { get; set; }

        public CRevResultMessage lastResultMessage => Count == 0 ? null : this[Count - 1];

        /// <summary>True when no message is an error.</summary>
        public bool isOverallSuccess => !this.Any(m => m.isError);

        /// <summary>True when there are errors and no part of the operation succeeded.</summary>
        public bool allFailed
        {
            get
            {
                int errors = this.Count(m => m.isError);
                return errors > 0 && errors >= totalOperationCount;
            }
        }

        public OperationResultCode overAllResult =>
            !isOverallSuccess ? OperationResultCode.Error
            : this.Any(m => m.type == CRevResultMessage.ResultType.warning) ? OperationResultCode.Warning
            : OperationResultCode.OK;

        public CRevResultMessage addResultMessage(CRevResultMessage message)
        {
            Add(message);
            return message;
        }

        public CRevResultMessage addResultMessage(string message, int code, CRevResultMessage.ResultType type)
        {
            return addResultMessage(message, code, type, null);
        }

        public CRevResultMessage addResultMessage(string message, int code, CRevResultMessage.ResultType type, object reference)
        {
            var result = new CRevResultMessage(message, code, type, reference);
            Add(result);
            return result;
        }

        /// <summary>Adds another operation's messages and parts to this one.</summary>
        public void append(CRevOperationResult other)
        {
            if (other == null)
            {
                return;
            }
            AddRange(other);
            totalOperationCount += other.totalOperationCount;
        }

        /// <summary>True when a message is about one of the objects.</summary>
        public bool containsReferences(IEnumerable<object> references)
        {
            return this.Any(m => m.reference != null && references.Contains(m.reference));
        }
    }
}
